/*
 * Runs the main window's language switching, account-cancellation handling, backup-tab layout and
 * several backup and restore control handlers. A language change starts in the combo's selection
 * handler. After the user confirms, ChangeApplicationLanguage saves the choice, switches the
 * thread's UI culture and sends a TCP notice, and the app then restarts and closes. The
 * isChangeLanguageLoading flag is shared by every method that sets the combo from code, so the
 * selection handler returns early instead of prompting again. AlignBackupControl is the single
 * layout routine for the backup tab: the plus icons, the control callbacks and the backup radio
 * buttons all route through it, and it records the last mode in BkpCtrlLastVal.
 */
#pragma warning disable 467
#region Using directives
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Reflection.Emit;
using System.Security.Cryptography;
using GarviNix;
using GarviNix.Localization;
using GarviNix.TCP;
using Backup.Forms;
using System.Net.Sockets;
using Client;
using Backup.Controls;
using Client.Forms;
using UserControls;
using UserControls.Utility;
using System.Globalization;
using System.Security.Principal;
using Microsoft.Win32;
using BriveDor;
using Backup.Utility;
using System.Security;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics.SymbolStore;
using System.Management;
using GarviNix.Utility;
#endregion
namespace Client.Forms
{
public partial class Main_UI : System.Windows.Forms.Form
{
    /// <summary>
    /// Hover, leave and mouse-down swap the refresh icon between its hover, normal and pressed
    /// images; the sender must be a PictureBox, or the null result of the cast throws on the Image
    /// assignment.
    /// </summary>
    private void pictRefreshDeviceList_MouseHover(System.Object sender, System.EventArgs e)
    {
        (sender as PictureBox).Image = Backup.Properties.Resources.ide_main_ico_refresh_ovr;
    }
    
    private void pictRefreshDeviceList_MouseLeave(System.Object sender, System.EventArgs e)
    {
        (sender as PictureBox).Image = Backup.Properties.Resources.ide_main_ico_refresh_nor;
    }
    
    private void pictRefreshDeviceList_MouseDown(System.Object sender, MouseEventArgs e)
    {
        (sender as PictureBox).Image = Backup.Properties.Resources.ide_main_ico_refresh_clk;
    }
    
    private void pictRefreshDeviceList_MouseLeave(Object sender, MouseEventArgs e)
    {
        
    }

    #region Language Selection Methods

    /// <summary>
    /// Returns without doing anything when the requested language already matches the stored one.
    /// Otherwise it records the previous language, stores and persists the new one, sets the UI
    /// culture and reselects the combo. Only when the call does not come from the main UI does it
    /// also send CHANGE_APP_LANGUAGE through the TCP client; the combo handler passes false, so a
    /// user pick from the combo does send it.
    /// </summary>
    private void ChangeApplicationLanguage(string selectedLanguage, bool isFromMainUI)
    {
        if (LocalizationResourceManager.Instance.UserChosenLanguage != selectedLanguage)
        {
            Client.Utility.GlobalOperation clsGlobalOperation = new Client.Utility.GlobalOperation();
            // The Util instance is built from the app path, the exe path and the profile name with
            // special characters stripped, and it is used here only for the profile write below.
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(clsGlobalOperation.sAppPath, clsGlobalOperation.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(clsGlobalOperation.sprofilename));
            string token = selectedLanguage.ToString();

            // The previous value must be copied before it is overwritten, so that both the old and
            // the new language stay available.
            LocalizationResourceManager.Instance.UserChosenPrevLanguage = LocalizationResourceManager.Instance.UserChosenLanguage;
            LocalizationResourceManager.Instance.UserChosenLanguage = token;
            // Persists the choice under the key CurrentLanguage in the ini file in the common
            // folder beneath the app path, so the language survives the restart that follows.
            objUtil.WriteUserProfile(clsGlobalOperation.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", token);
            // CultureInfo throws for a name it does not recognise; the profile has already been
            // written by then, and the combo handler's catch swallows the exception.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
            // The flag is raised around the programmatic selection, so
            // cmbChooseLanguages_SelectedIndexChanged sees it and returns instead of showing the
            // restart prompt again.
            isChangeLanguageLoading = true;
            cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
            isChangeLanguageLoading = false;
            if (!isFromMainUI)
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CHANGE_APP_LANGUAGE, token));
        }
    }

    /// <summary>
    /// The flag stays set for the whole method, because assigning DataSource and SelectedValue can
    /// both raise SelectedIndexChanged. Each item is a KeyValuePair whose Key is the culture name
    /// the combo returns as its value and whose Value is the display text.
    /// </summary>
    private void BindLanguages()
    {
        isChangeLanguageLoading = true;
        cmbChooseLanguages.DataSource = new BindingSource(LocalizationLanguages.dictLanguages, null);
        cmbChooseLanguages.DisplayMember = "Value";
        cmbChooseLanguages.ValueMember = "Key";

        // When no language has been stored yet, for example an empty string, the combo falls back
        // to en-US.
        if (string.IsNullOrEmpty(LocalizationResourceManager.Instance.UserChosenLanguage))
            cmbChooseLanguages.SelectedValue = "en-US";
        else
            cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
        isChangeLanguageLoading = false;
    }

    private void cmbChooseLanguages_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // A null SelectedValue, which can occur while the combo is being bound, is ignored.
            if (cmbChooseLanguages.SelectedValue != null)
            {
                // The cast is valid because the DataSource items are KeyValuePair<string,string>;
                // lang.Value supplies the language display name for the prompt.
                KeyValuePair<string, string> lang = (KeyValuePair<string, string>)cmbChooseLanguages.SelectedItem;

                // This guard skips both programmatic changes and reselection of the language
                // already in use, so only a real user change reaches the prompt.
                if (isChangeLanguageLoading || LocalizationResourceManager.Instance.UserChosenLanguage == cmbChooseLanguages.SelectedValue.ToString())
                    return;

                // The UI culture is forced to en-US for the duration of the prompt and set back to
                // the stored language immediately afterwards.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                // The localized message is formatted with the chosen language's display name as
                // {0} and the product name as {1}.
                DialogResult dlgRes = MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_RESTART_APP"), lang.Value, GarviNix.Utility.Util.ProductName), "", MessageBoxFormButtons.YesNo);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                
                // On Yes the choice is persisted and announced, a restart is requested,
                // LanguageChanged subscribers are raised, and the current instance closes.
                if (dlgRes == DialogResult.Yes)
                {
                    ChangeApplicationLanguage(cmbChooseLanguages.SelectedValue.ToString(), false);
                    GarviNix.Utility.Util.RestartApp();
                    // The null check covers the case where nothing has subscribed to
                    // LanguageChanged.
                    if(LanguageChanged != null)
                        LanguageChanged(this, e);
                    ApplicationClose();
                }
                else
                {
                    // On No the combo is put back to the stored language under the guard flag, so
                    // the revert does not trigger another prompt.
                    isChangeLanguageLoading = true;
                    cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                    isChangeLanguageLoading = false;
                }
            }
        }
        catch (Exception) { }
    }
    #endregion

    #region Backup Quota Information
    /// <summary>
    /// Reacts only to the message "account has been cancelled", compared case-insensitively through
    /// ToLowerInvariant, so "Account Has Been Cancelled" also matches; every other message is
    /// ignored. A null sErrorMsg throws inside the try and is swallowed. On a match it stops the
    /// running operation, disconnects the login form, writes the user's 2FA value as "1" and then
    /// brings the login form back.
    /// </summary>
    public void UserStatusMessage(string sErrorMsg,string sUserName)
    {
        try
        {
            if (sErrorMsg.ToLowerInvariant() == "account has been cancelled")
            {
                MessageBoxForm.Show("Your Account has been cancelled. Contact support for re-activation.","", MessageBoxFormButtons.Ok);
                StopOperation();
                frmLogin.Disconnect_Cancel();
                Client.Utility.GlobalOperation objGlobalOp = new Client.Utility.GlobalOperation();
                // sTempVal starts empty, so the Login tab is used unless the profile read sets it
                // to "1".
                string sTempVal = "";
                string LoginTabName = "Login";
                objUtil.Set2FAValue(sUserName, "1");
                // Reads ISSSOACCOUNT from the server ini in the user's own folder under the common
                // folder; a value of "1" opens the SSO tab instead of Login.
                objUtil.ReadUserProfile(objGlobalOp.sAppPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref sTempVal);
                if (sTempVal == "1")
                {
                    LoginTabName = "SSO";
                }
                frmLogin.InitialPanelSettings(LoginTabName, string.Empty);
                LoginLocation(frmLogin);
                frmLogin.Show();
            }
        }
        catch (Exception ex)
        {
        }
    }
    #endregion
    
    private void tableLayout_Backuptab_CellPaint(Object sender, TableLayoutCellPaintEventArgs e)
    {
    }
    
    #region Backup Control EventCallFunctions
    /// <summary>
    /// The local control's align request resets the tab to the None layout, and the network
    /// control's request selects the Network layout; any exceptions are discarded.
    /// </summary>
    private void LocalBackupControl_AlignBackupControls(System.Object sender, System.EventArgs e)
    {
        try
        {
            AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.None);
        }
        catch
        {
        }
    }
    
   private void NetworkBackupControl_AlignBackupControls(System.Object sender, System.EventArgs e)
            {
        try
        {
            AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.Network);
        }
        catch
        {
        }
           }
    
    /// <summary>
    /// The hand cursor on hover and the arrow on leave mark the plus icon as clickable.
    /// </summary>
    private void picNetworkBackupPlus_MouseHover(System.Object sender, System.EventArgs e)
    {
        this.Cursor = Cursors.Hand;
    }
    
    private void picNetworkBackupPlus_MouseLeave(System.Object sender, System.EventArgs e)
    {
        this.Cursor = Cursors.Arrow;
    }
    
    /// <summary>
    /// The network plus icon switches to the Online layout, which shows the online and network
    /// controls in a 60/40 split.
    /// </summary>
    private void picNetworkBackupPlus_Click(System.Object sender, System.EventArgs e)
    {
        try
        {
            AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.Online);
        }
        catch
        {
        }
    }
    
    /// <summary>
    /// The local plus icon switches to the Local layout, where the local control fills the tab.
    /// </summary>
    private void picLocalBackupPlus_Click(System.Object sender, System.EventArgs e)
    {
        try
        {
            AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.Local);
        }
        catch
        {
            return;
        }
    }
    #endregion
    
    #region Backup Control Alignment
    /// <summary>
    /// Returns the named image from the localization resource manager. The result is null when the
    /// name is missing, and also when the lookup or the Bitmap cast throws, in which case the
    /// exception text goes to the console. Callers must handle a null result.
    /// </summary>
    private Bitmap GetResourceObject(string imgName)
    {
        Bitmap Obj = null;
        try
        {
            Obj = (Bitmap)LocalizationResourceManager.Instance.resourceManager.GetObject(imgName);
        }
        catch (Exception ee)
        {
            Console.WriteLine(ee.ToString());
        }
        return Obj;
    }
    
    /// <summary>
    /// In this code each RowStyles index is sized together with the control it holds: 1 online
    /// control, 2 pnl_Dummy1, 3 network control, 4 pnl_Dummy3, 5 local control, 6 pnl_dummy5 or the
    /// network strip, and 7 pnl_dummy7. Rows that are set to AutoSize and hold hidden controls
    /// collapse, and Percent rows share the height that remains. BkpCtrlLastVal is written first,
    /// so the requested mode is recorded even if the layout work then throws.
    /// </summary>
    private void AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign BkpControlAlign)
    {
        try
        {
            BkpCtrlLastVal = BkpControlAlign;
            // Layout is suspended so that the many row changes produce a single layout pass; the
            // finally block always resumes and refreshes, so the table is never left suspended.
            tableLayout_Backuptab.SuspendLayout();
            switch (BkpControlAlign)
            {
                // Online mode: rows 1 and 3 split the free height 60:40, with a fixed 15-pixel gap
                // in row 2 between them. The network strip is hidden because the network control
                // itself is visible.
                case GarviNix.Utility.Util.BackupControlAlign.Online:
                    tableLayout_Backuptab.RowStyles[1].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[1].Height = 60;
                    OnlineBackupControl.Show();
                    tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.Absolute;
                    tableLayout_Backuptab.RowStyles[2].Height = 15;
                    tableLayout_Backuptab.RowStyles[3].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[3].Height = 40;
                    NetworkBackupControl.Show();
                    tableLayout_Backuptab.RowStyles[4].SizeType = SizeType.AutoSize;
                    pnl_Dummy3.Hide();
                    tableLayout_Backuptab.RowStyles[5].SizeType = SizeType.AutoSize;
                    LocalBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.AutoSize;
                    pnl_dummy5.Hide();
                    tableLayout_Backuptab.RowStyles[7].SizeType = SizeType.AutoSize;
                    pnl_dummy7.Hide();
                    pnl_NetworkBackupStrip.Hide();
                break;
                // Local mode: row 5 is the only Percent row, at 100, so the local control takes
                // all of the remaining height.
                case GarviNix.Utility.Util.BackupControlAlign.Local:
                    tableLayout_Backuptab.RowStyles[1].SizeType = SizeType.AutoSize;
                    OnlineBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.AutoSize;
                    pnl_Dummy1.Hide();
                    tableLayout_Backuptab.RowStyles[3].SizeType = SizeType.AutoSize;
                    NetworkBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[4].SizeType = SizeType.AutoSize;
                    pnl_Dummy3.Hide();
                    tableLayout_Backuptab.RowStyles[5].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[5].Height = 100;
                    LocalBackupControl.Show();
                    tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.AutoSize;
                    pnl_dummy5.Hide();
                    tableLayout_Backuptab.RowStyles[7].SizeType = SizeType.AutoSize;
                    pnl_dummy7.Hide();
                    tableLayout_Backuptab.RowStyles[8].SizeType = SizeType.AutoSize;
                    pnl_NetworkBackupStrip.Hide();
                break;
                // Maximus mode: the online control fills the tab. Row 6 and the network strip are
                // shown first when a mapped drive exists, but the check after ShowNetworkControl
                // collapses them again unless the application value is 4. The strip therefore
                // stays visible only when both conditions hold.
                case GarviNix.Utility.Util.BackupControlAlign.Maximus:
                    tableLayout_Backuptab.RowStyles[1].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[1].Height = 100;
                    OnlineBackupControl.Show();
                    tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.AutoSize;
                    pnl_Dummy1.Hide();
                    tableLayout_Backuptab.RowStyles[3].SizeType = SizeType.AutoSize;
                    NetworkBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[4].SizeType = SizeType.AutoSize;
                    pnl_Dummy3.Hide();
                    tableLayout_Backuptab.RowStyles[5].SizeType = SizeType.AutoSize;
                    LocalBackupControl.Hide();
                    if (bOnlineBkpHasMapDrive)
                    {
                        tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.Absolute;
                        tableLayout_Backuptab.RowStyles[6].Height = 15;
                        pnl_NetworkBackupStrip.Show();
                    }
                    ShowNetworkControl();
                    if (Client.Utility.UserDetails.IDRIVEAPPLICATION != 4)
                    {
                        tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.AutoSize;
                        pnl_dummy5.Hide();
                        pnl_NetworkBackupStrip.Hide();
                    }
                    tableLayout_Backuptab.RowStyles[7].SizeType = SizeType.AutoSize;
                    pnl_dummy7.Hide();
                break;
                // Network mode: the online control fills the tab. A 15-pixel spacer in row 2
                // appears only when the online backup has a mapped drive, and the network strip's
                // visibility follows the same flag.
                case GarviNix.Utility.Util.BackupControlAlign.Network:
                    tableLayout_Backuptab.RowStyles[1].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[1].Height = 100;
                    OnlineBackupControl.Show();
                    
                    if (bOnlineBkpHasMapDrive)
                    {
                        tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.Absolute;
                        tableLayout_Backuptab.RowStyles[2].Height = 15;
                        pnl_Dummy1.Show();
                    }
                    else
                    {
                        tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.AutoSize;
                        pnl_Dummy1.Hide();
                    }
                    tableLayout_Backuptab.RowStyles[3].SizeType = SizeType.AutoSize;
                    NetworkBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[4].SizeType = SizeType.AutoSize;
                    pnl_Dummy3.Hide();
                    tableLayout_Backuptab.RowStyles[5].SizeType = SizeType.AutoSize;
                    LocalBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.AutoSize;
                    pnl_dummy5.Hide();
                    tableLayout_Backuptab.RowStyles[8].SizeType = SizeType.AutoSize;
                    pnl_dummy7.Hide();
                    pnl_NetworkBackupStrip.Visible = bOnlineBkpHasMapDrive;
                    break;
                // None mode matches Network except that row 2 is always collapsed; only the online
                // control and, when there is a mapped drive, the strip remain visible.
                case GarviNix.Utility.Util.BackupControlAlign.None:
                    tableLayout_Backuptab.RowStyles[1].SizeType = SizeType.Percent;
                    tableLayout_Backuptab.RowStyles[1].Height = 100;
                    OnlineBackupControl.Show();
                    tableLayout_Backuptab.RowStyles[2].SizeType = SizeType.AutoSize;
                    pnl_Dummy1.Hide();
                    tableLayout_Backuptab.RowStyles[3].SizeType = SizeType.AutoSize;
                    NetworkBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[4].SizeType = SizeType.AutoSize;
                    pnl_Dummy3.Hide();
                    tableLayout_Backuptab.RowStyles[5].SizeType = SizeType.AutoSize;
                    LocalBackupControl.Hide();
                    tableLayout_Backuptab.RowStyles[6].SizeType = SizeType.AutoSize;
                    pnl_dummy5.Hide();
                    tableLayout_Backuptab.RowStyles[7].SizeType = SizeType.AutoSize;
                    pnl_dummy7.Hide();
                    pnl_NetworkBackupStrip.Visible = bOnlineBkpHasMapDrive;
                    break;
            }
        }
        catch
        {
        }
        finally
        {
            tableLayout_Backuptab.ResumeLayout();
            tableLayout_Backuptab.Refresh();
        }
    }
    #endregion
    
    #region Main UI customised Event Handlers
    /// <summary>
    /// The name is read from GlobalOperation rather than from the label. Names of 20 or more
    /// characters are shortened to their first 14 characters, then "...", then their last 3; a
    /// 25-character name is shown as 20 characters. The full name goes into Tag and the tooltip.
    /// </summary>
    private void Lbl_UserName_TextChanged(System.Object sender, System.EventArgs e)
    {
        Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
        string username = objGlobal.sUsername;
        if(username.Length>=20)
        {
            string strPart1 = username.Substring(0,14);
            string strPart2 = username.Substring((username.Length-3),3);
            lbl_UserName.Text = strPart1+"..."+strPart2;
        }
        lbl_UserName.Tag = username;
        LabelToolTip.SetToolTip(lbl_UserName, objGlobal.sUsername);
        // The name panel sits to the left of pnl_Upgrade. For example, with the upgrade panel at
        // X=800, a name panel 200 wide and a button 100 wide, it lands at 580 when the button is
        // visible (800-200-20). When the button is hidden it lands at 685 (800-200-15+100), moving
        // into the button's space. In both cases it sits 8 pixels below the upgrade panel's top.
        if (btnUpgrade_Mainfrm.Visible)
        {
            this.UserName_Panel.Location = new Point((pnl_Upgrade.Location.X - this.UserName_Panel.Width) - 20, pnl_Upgrade.Location.Y + 8);
        }
        else
        {
            this.UserName_Panel.Location = new Point(((pnl_Upgrade.Location.X - this.UserName_Panel.Width) - 15) + btnUpgrade_Mainfrm.Width, pnl_Upgrade.Location.Y + 8);
        }        
    }

    private void BackupPanelStrip_Paint(System.Object sender, PaintEventArgs e)
    {
        try
        {
            System.Windows.Forms.Panel pnl = sender as System.Windows.Forms.Panel;
            // All four corner radii are 0, so the rounded-rectangle helper fills a plain rectangle
            // in the strip colour over the panel's bounds.
            UserControls.Utility.GraphicsExtension.FillRoundedRectangle(e.Graphics, new SolidBrush(Color.FromArgb(234, 240, 244)), pnl.Bounds, new Point(0, 0), new UserControls.Utility.CornerRadius { TopLeft = 0, TopRight = 0, BottomRight = 0, BottomLeft = 0 });
        }
        catch
        {
        }
    }
   
    /// <summary>
    /// Acts only when the radio becomes checked: it hides the drive list, bolds and colours the
    /// selected radio, resets the other one, and selects restore tree type 0. Unchecking has no
    /// effect here, because the partner radio's handler does the restyling.
    /// </summary>
    private void rbOnlineRestore_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if(rbOnlineRestore.Checked==true)
            {
                cmbbox_drivelist.Visible = false;
                rbOnlineRestore.Font = new System.Drawing.Font(rbOnlineRestore.Font, FontStyle.Bold);
                rbOnlineRestore.ForeColor = Color.FromArgb(68, 106, 131);
                rbLocalRestore.Font = new System.Drawing.Font(rbLocalRestore.Font, FontStyle.Regular);
                rbLocalRestore.ForeColor = Color.FromArgb(62, 84, 98);
                pic_Snapshots.ForeColor = Color.FromArgb(163, 201, 227);
                cmbbox_RestoreTreeType.SelectedIndex=0;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// When checked it hides the restore visual image, closes the version history if it is open,
    /// and selects tree type 1. When unchecked it clears the module string through
    /// UpdateModuleString.
    /// </summary>
    private void rbLocalRestore_CheckedChanged(Object sender, EventArgs e)
    {
        try
        {
            if(rbLocalRestore.Checked==true)
            {
                ShowHideVisualImg(false, "restore", false);
                rbLocalRestore.Font = new System.Drawing.Font(rbLocalRestore.Font, FontStyle.Bold);
                rbLocalRestore.ForeColor = Color.FromArgb(68, 106, 131);
                rbOnlineRestore.Font = new System.Drawing.Font(rbOnlineRestore.Font, FontStyle.Regular);
                rbOnlineRestore.ForeColor = Color.FromArgb(62, 84, 98);
                if (pnl_VersionHistory.Visible)
                {
                    CloseVersionHistory();
                }
                cmbbox_RestoreTreeType.SelectedIndex=1;
            }
            else
            {
                GarviNix.Utility.Util.UpdateModuleString(string.Empty);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// When checked it switches to the Maximus layout, applies the selected styling, and shows the
    /// sync panel only when _NoMirrorPath is false.
    /// </summary>
    private void rdbOnlineBackup_CheckedChanged(Object sender, EventArgs e)
    {
        try
        {
            if (rdbOnlineBackup.Checked == true)
            {
                AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.Maximus);
                rdbOnlineBackup.Font = new System.Drawing.Font(rdbOnlineBackup.Font, FontStyle.Bold);
                rdbOnlineBackup.ForeColor = Color.FromArgb(68, 106, 131);
                rdbLocalBackup.Font = new System.Drawing.Font(rdbLocalBackup.Font, FontStyle.Regular);
                rdbLocalBackup.ForeColor = Color.FromArgb(62, 84, 98);
                if (_NoMirrorPath == false)
                {
                    pnl_Sync.Visible = true;
                }
                else
                {
                    pnl_Sync.Visible = false;
                }
                // The sync panel is right-aligned against the help icon. For example, a strip 900
                // wide, a sync panel 120 wide and a help icon 24 wide give X = 900 - (120+15) - 24
                // = 741, with Y fixed at 5.
                pnl_Sync.Location = new Point(pnl_BlueStrip.Width - (pnl_Sync.Width + 15) - pictHelp.Width, 5);
                OnlineBackupControl.Focus();
                backupControl_BackupTypeChanged(true);

                // While a backup runs or local backup is unfinished, the main progress panel is
                // always shown for a local backup, because this tab does not show it. For an
                // online backup it is shown only when the online control is not already showing
                // its own progress.
                if (Main_UI.bBackupIsRunning || !m_OperComplete.IsLocalBackupComplete)
                {
                    if (bkptype == GarviNix.TCP.BackupType.LocalBackup)
                    {
                        pnl_BkpMainUI_Progress.Visible = true;
                    }
                    if (bkptype == GarviNix.TCP.BackupType.Backup)
                    {
                        pnl_BkpMainUI_Progress.Visible = !(OnlineBackupControl.IsProgressShown);
                    }
                }
            }
        }
        catch
        { }
    }

    /// <summary>
    /// This is the local counterpart of the online handler. It also fills the restore tree with
    /// local drives when the tree is not already local, and it forwards the event to
    /// LocalBackupControl with rdbLocalBackup as the sender.
    /// </summary>
    private void rdbLocalBackup_CheckedChanged(Object sender, EventArgs e)
    {
        try
        {
            if (rdbLocalBackup.Checked == true)
            {
                ShowHideVisualImg(false, "backup", false);
                AlignBackupControl(GarviNix.Utility.Util.BackupControlAlign.Local);
                rdbLocalBackup.Font = new System.Drawing.Font(rdbLocalBackup.Font, FontStyle.Bold);
                rdbLocalBackup.ForeColor = Color.FromArgb(68, 106, 131);
                rdbOnlineBackup.Font = new System.Drawing.Font(rdbOnlineBackup.Font, FontStyle.Regular);
                rdbOnlineBackup.ForeColor = Color.FromArgb(62, 84, 98);
                pnl_Sync.Hide();
                if (!IsLocalTreeview)
                {
                    SetLocalDriveinRestoreTree();
                }
                LocalBackupControl.Focus();
                LocalBackupControl.radioButton_CheckedChanged(rdbLocalBackup, e);
                backupControl_BackupTypeChanged(false);
                if (Main_UI.bBackupIsRunning || !m_OperComplete.IsLocalBackupComplete)
                {
                    if (bkptype == GarviNix.TCP.BackupType.LocalBackup)
                    {
                        // The progress rule is the mirror of the online handler's: a local backup
                        // shows the main panel only when the local control is not showing its own
                        // progress, and an online backup always shows it.
                        pnl_BkpMainUI_Progress.Visible = !(LocalBackupControl.IsProgressShown);
                    }
                    if (bkptype == GarviNix.TCP.BackupType.Backup)
                    {
                        pnl_BkpMainUI_Progress.Visible = true;
                    }
                }
            }
            // This height reset runs whether the radio was checked or unchecked, keeping the table
            // 10 pixels shorter than the tab page.
            tableLayout_Backuptab.Height = Backuptabpage.Height - 10;
        }
        catch
        {
        }
    }
    
    /// <summary>
    /// Draws three gray lines for the left edge, the right edge at Width-1 and the top edge, with
    /// no bottom line; the coordinates are built from the panel's Location.
    /// </summary>
    private void pnl_VersionHistory_Paint(Object sender, PaintEventArgs e)
    {
        e.Graphics.DrawLine(new Pen(Color.Gray), this.pnl_VersionHistory.Location.X, this.pnl_VersionHistory.Location.Y, this.pnl_VersionHistory.Location.X, this.pnl_VersionHistory.Location.Y + this.pnl_VersionHistory.Height);
        e.Graphics.DrawLine(new Pen(Color.Gray), this.pnl_VersionHistory.Location.X + this.pnl_VersionHistory.Width - 1, this.pnl_VersionHistory.Location.Y, this.pnl_VersionHistory.Location.X + this.pnl_VersionHistory.Width - 1, this.pnl_VersionHistory.Location.Y + this.pnl_VersionHistory.Height);
        e.Graphics.DrawLine(new Pen(Color.Gray), this.pnl_VersionHistory.Location.X, this.pnl_VersionHistory.Location.Y, this.pnl_VersionHistory.Location.X + this.pnl_VersionHistory.Width - 1, this.pnl_VersionHistory.Location.Y);
    }
    
    private void btnChange_Click(object sender, EventArgs e)
    {
        // Delegates to the snapshot mouse-down handler with a null sender and null arguments, so
        // that handler must not dereference either of them.
        pic_Snapshots_MouseDown(null, null);
    }

    private void pic_Snapshots_MouseHover(Object sender, EventArgs e)
    {
        toolTips.SetToolTip(pic_Snapshots, "Snapshots");
        this.Cursor = Cursors.Hand;
    }

    private void pnl_NetworkBackupStrip_Resize(Object sender, EventArgs e)
    {
        try
        {
            // Update forces an immediate repaint of any invalidated area of the strip after a
            // resize.
            pnl_NetworkBackupStrip.Update();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Enter is forwarded to the login form only while both the dynamic panel and the login form
    /// are visible.
    /// </summary>
    public void LoginEnter_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            if (dynamicPanel.Visible && frmLogin.Visible)
            {
                frmLogin.OnEnterKeyPress();
            }
        }
    }

    private void mnu_RestoreTimeMachineVersions_Click(Object sender, EventArgs e)
    {
        try
        {
            bRestoreVersionClicked = true;//188701 - LR Thumbs.db in Users directory/Subfolder restore to different location failed
            // The menu item's text is shown in the confirmation, and its Tag carries the version
            // value passed to StartRestore; a null Tag throws and the exception is swallowed.
            ToolStripMenuItem lbl = (ToolStripMenuItem)sender;
            if (CheckToVersionRestore(lbl.Text) == DialogResult.Yes)
            {
                m_RestoreOrigLoc.IsFromRestoreButton = true;
                StartRestore(false, lbl.Tag.ToString(),false,true,false);
            }
        }
        catch (Exception ex)
        {
        }
    }

    private void mnuTimeMachineRstVersionsCombo_Click(Object sender, EventArgs e)
    {
        try
        {
            mnuTimeMachineRstVersionsCombo.DroppedDown = true;
        }
        catch
        {
        }
    }

    private void mnuCmbBoxTimeRestore_DropDownClosed(Object sender, EventArgs e)
    {
        try
        {
            Menu_Restore.Close();
        }
        catch
        {
        }
    }

    private void mnuTimeMachineRstVersionsCombo_DropDown(Object sender, EventArgs e)
    {
        try
        {
            // The version list is rebound before every opening. The handler is removed and then
            // added again, so exactly one subscription exists however many times the list opens,
            // because removing a handler that is not attached does nothing.
            bindVersionDetailToComboTimeMachineRst();
            mnuTimeMachineRstVersionsCombo.SelectedIndexChanged -= new EventHandler(MnuTimeMachineRstVersionsCombo_SelectedIndexChanged);
            mnuTimeMachineRstVersionsCombo.SelectedIndexChanged += new EventHandler(MnuTimeMachineRstVersionsCombo_SelectedIndexChanged);
        }
        catch
        {
        }
    }
    
    private void MnuTimeMachineRstVersionsCombo_SelectedIndexChanged(Object sender, EventArgs e)
    {
        try
        {
            // The handler detaches itself first, so a single selection starts at most one restore;
            // the next drop-down attaches it again.
            mnuTimeMachineRstVersionsCombo.SelectedIndexChanged -= new EventHandler(MnuTimeMachineRstVersionsCombo_SelectedIndexChanged);
            bRestoreVersionClicked = true;//188701 - LR Thumbs.db in Users directory/Subfolder restore to different location failed
            // The selected item must be a VersionDetails; otherwise the as-cast yields null, the
            // property access throws, and the catch ends the handler.
            if (mnuTimeMachineRstVersionsCombo.SelectedIndex >= 0 && CheckToVersionRestore((mnuTimeMachineRstVersionsCombo.SelectedItem as VersionDetails).VersionString)== DialogResult.Yes)
            {
                m_RestoreOrigLoc.IsFromRestoreButton = true;
                // The version value passed on is the list index plus 3, so index 0 sends "3" and
                // index 2 sends "5".
                StartRestore(false, (mnuTimeMachineRstVersionsCombo.SelectedIndex + 3).ToString(),false,true,false);

            }
        }
        catch
        {
        }
    }

    private void pic_Snapshots_MouseLeave(Object sender, EventArgs e)
    {
        this.Cursor = Cursors.Arrow;
    }    

    /// <summary>
    /// Enter pressed while the login form is showing is handed to the login form and reported as
    /// handled by returning true, so the focused control never receives it; every other key goes
    /// through the default processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Enter)
        {
            if (dynamicPanel.Visible && frmLogin.Visible)
            {
                frmLogin.OnEnterKeyPress();
                return true;
            }
        }
        return base.ProcessCmdKey(ref  msg, keyData);
    }
    
    private void mnu_RecreateDB_Click(object sender, EventArgs e)
    {
        Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
        // Sends the command for archive cleanup and database recreation with the user, the profile
        // and the default backup set. The initializer then replaces ProfileName with the current
        // profile name stripped of special characters. No reply is handled here.
        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new StartArchiveCleanupDBRecreationCommand(objGlobal.sUsername, objGlobal.sprofilename, DEFAULT_BKPSET, string.Empty)
        {
            ProfileName = GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()),
        });
    }

    /// <summary>
    /// Mouse-up and mouse-down switch the system backup icon between its normal and selected
    /// images.
    /// </summary>
    private void pic_SystemBackup_MouseUp(Object sender, MouseEventArgs e)
    {
        try
        {
            pic_SystemBackup.Image = Backup.Properties.Resources.sys_backup_nor;
        }
        catch
        { }
    }
    
    private void pic_SystemBackup_MouseDown(Object sender, MouseEventArgs e)
    {
        try
        {
            pic_SystemBackup.Image = Backup.Properties.Resources.sys_backup_sel;
        }
        catch
        { }
    }

    private void pic_SystemBackup_Click(Object sender, System.EventArgs e)
    {
        try
        {
            // A stopped service is handed to HandleServiceStop and nothing else runs.
            if (GarviNix.Utility.Util.IsServiceStopped())
            {
                HandleServiceStop();
                return;
            }
            bool bPowershellfound = false;
            try
            {
                // An exception while checking for PowerShell is traced and then treated the same
                // as PowerShell not being found, which leads to the message and the early return.
                bPowershellfound = IsPowershellInstalled();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Unable to load Windows Powershell." + objUtil.FormatExceptionData(ex));
            }
            if (!bPowershellfound)
            {
                MessageBoxForm.Show("Unable to load Windows Powershell, Please install latest Powershell version to run Disk Image.");
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            this.Cursor = Cursors.Default;

            // The main progress panel is shown while local backup is not complete.
            if (!m_OperComplete.IsLocalBackupComplete)
            {
                pnl_BkpMainUI_Progress.Visible = true;
            }
        }
        catch (System.Exception ee)
        {
            MessageBoxForm.Show("Error: " + ee.Message.ToString());
        }
    }
    #endregion
    
    #region Dispose[Overridden]
    
    protected override void Dispose(bool disposing)
    {
        // Designer components are released only on an explicit dispose (disposing true) and only
        // when the container exists; the base form is disposed in every case.
        if (disposing && components != null) 
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
}
}
