/*
 * Handles the backup panel's user actions and the helpers behind them. It picks and checks a
 * portable drive for local backup, switches the panel between online and local mode, and adds,
 * removes, renames and selects backup sets in the combo box. It also toggles the progress views
 * and fetches the used-space figure on worker threads. State shared between the handlers includes
 * SelectedDrive, backupSetName, backupsetType, objUtil and the bool kept in pic_ShowBkPrgs.Tag.
 * Most results reach the hosting window through events rather than return values;
 * ShowDriveBrowseWindow is the exception and returns a display name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Backup.Forms;
using Backup.Properties;
using Backup.Utility;
using GarviNix.AppResource;
using Client;
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using UserControls;
using UserControls.Utility;
using WifiDetails = GarviNix.Wifi.WifiDetails;

namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        /// <summary>
        /// Turns the drive chosen in a browse dialog into a usable drive and returns its display
        /// name. It returns "" when nothing was chosen, when the drive is not ready, or when the
        /// portable folder on it cannot be written; a message box is shown in the last two cases.
        /// </summary>
        public string ShowDriveBrowseWindow(DriveBrowse drivebrowsedialog)
        {
            DriveDetails selectedDrive = null;

            // Maps each mapped network drive to its share path for the NetworkShare branch below.
            // Dictionary.Add throws ArgumentException if NetworkDrivesList holds the same entry
            // twice.
            Dictionary<string, string> networkDrives = new Dictionary<string, string>();

            foreach (string networkDrive in drivebrowsedialog.NetworkDrivesList)
            {
                networkDrives.Add(networkDrive,
                                  NetworkResourceEnumerator.NetResourceEnum.GetNetworkSharePathofDrive(networkDrive));
            }

            if (drivebrowsedialog.SelectedDrive != null)
            {
                // The Wi-Fi details are read for every selection but only the Wifi branch uses
                // them.
                WifiDetails wifidetails = drivebrowsedialog.WifiDevice;
                if (drivebrowsedialog.SelectedDrive.DriveConnectionType == DriveConnectionType.Wifi)
                {
                    selectedDrive = ConnectToWifi(wifidetails, drivebrowsedialog.SelectedDrive);
                }
                else if (drivebrowsedialog.SelectedDrive.DriveConnectionType == DriveConnectionType.NetworkShare)
                {
                    selectedDrive = ConnectToWifi(drivebrowsedialog.SelectedDrive, networkDrives);
                }
                else
                {
                    // Every other connection type is used as chosen, with no connect step.
                    selectedDrive = drivebrowsedialog.SelectedDrive;
                }
            }

            if (selectedDrive != null)
            {
                DriveInfo drive = new DriveInfo(selectedDrive.Path);

                // IsReady is false when the volume behind the path is not mounted or not
                // reachable, so a drive that connected but is not available stops here.
                if (!drive.IsReady)
                {
                    // WifiDrive entries get a separate "not connected" message; both messages show
                    // DisplayName.
                    if (selectedDrive.DriveConnectionType == DriveConnectionType.WifiDrive)
                    {
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_WIFI_NOT_CONNECTED"), selectedDrive.DisplayName), "", MessageBoxFormButtons.OK);
                    }
                    else
                    {
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), selectedDrive.DisplayName), "", MessageBoxFormButtons.OK);
                    }

                    return "";
                }
                else
                {
                    // objUtil is created lazily from the log and exe paths; the write-access check
                    // and later handlers rely on it being set.
                    if (objUtil == null)
                    {
                        Client.Utility.GlobalOperation objGlobal = new GlobalOperation();
                        objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                    }
                    // Write access is tested on the portable folder under the drive, not on the
                    // drive root. For example, Path "E:" gives "E:\" + strPortablePath + "\".
                    if (!objUtil.ChkforWriteAccess_Folder(selectedDrive.Path + "\\" + UserDetails.strPortablePath + "\\"))
                    {
                        if (selectedDrive.DriveConnectionType == DriveConnectionType.WifiDrive)
                        {
                            displaydrivename = selectedDrive.DisplayName;
                        }
                        else
                        {
                            // Trailing backslashes and colons are trimmed for the message. For
                            // example, "E:\" becomes "E".
                            displaydrivename = selectedDrive.Path.TrimEnd(new char[] { '\\', ':' });
                        }

                        MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), displaydrivename), "", MessageBoxFormButtons.OK);
                        return "";
                    }
                    // Display names are compared ignoring case. Only a first selection or a
                    // different drive restarts the quota fetch and raises SelectedDriveChanged;
                    // choosing the same drive again skips both but still logs over TCP below.
                    if (SelectedDrive == null || string.Compare(SelectedDrive.DisplayName, selectedDrive.DisplayName, true) != 0)
                    {
                        // The quota fetch runs on its own thread so the folder-size query does not
                        // block the UI thread.
                        new Thread(GetPortableQuato).Start();
                        SelectedDrive = selectedDrive;
                        if (SelectedDriveChanged != null)
                            SelectedDriveChanged();
                    }

                    if (selectedDrive != null)
                    {
                        string displayname = string.Empty;
                        // The name returned and logged follows the same rule as the permission
                        // message: DisplayName for WifiDrive, otherwise the trimmed path.
                        if (SelectedDrive.DriveConnectionType == DriveConnectionType.WifiDrive)
                        {
                            displayname = selectedDrive.DisplayName;
                        }
                        else
                        {
                            displayname = selectedDrive.Path.TrimEnd(new char[] { '\\', ':' });
                        }
                        TCPClient instanceTCPCl = TCPClientWrapper.Instance;
                        // IsProfileSpecific is false, so the accessibility log is sent without
                        // tying it to the current profile.
                        TCPCommand objTCPcmd = new TCPCommand(Commands.LOG_PORTABLEDRIVE_ACCESSIBLE, displayname) { IsProfileSpecific = false };
                        instanceTCPCl.SendMessage(objTCPcmd);
                        return displayname;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            else
            {
                return "";
            }
        }

        private void LocalBackup_Resize(object sender, EventArgs e)
        {
            AlignLocalBackupControls();
        }

        /// <summary>
        /// Raised with true for online backup and false for local backup after a radio button
        /// change.
        /// </summary>
        public event BackupTypeChangedHandler BackupTypeChanged;

        /// <summary>
        /// Reconfigures the panel for BackupControlType whenever a mode radio button is checked or
        /// unchecked. The bLoading guard makes the handler do nothing while the control is loading.
        /// </summary>
        internal void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            string portableDrive = string.Empty;
            if (bLoading)
                return;

            if (sender is RadioButton)
            {
                // The details panel is emptied before either mode rebuilds its state.
                pnl_BackupDetails.Controls.Clear();

                if (BackupControlType == Util.BackupControlType.OnlineBackup)
                {
                    cstmdtgdBkpSetContent.SelectedBackupSetType = BackupSetType.Default;
                    backupsetType = BackupSetType.Default;
                    // Only the prefix is set here; the profile name is appended at 195, giving for
                    // example "Default BackupSet_" + profile.
                    backupSetName = "Default BackupSet_";
                }
                else if (BackupControlType == Util.BackupControlType.LocalBackup)
                {
                    cstmdtgdBkpSetContent.SelectedBackupSetType = BackupSetType.LocalBackup;
                    lblBackupLocation_BkpCtrl.Visible = true;

                    // The multiple-backup-set panel is removed in local mode, so sets cannot be
                    // switched there.
                    if (pnlBackupButtons.Controls.Contains(fpnl_MultiBkpSet))
                        pnlBackupButtons.Controls.Remove(fpnl_MultiBkpSet);

                    // The last portable drive is read from the ini file under the log path. A
                    // single-letter value such as "E" becomes "E:" before parsing.
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref portableDrive);
                    if (!string.IsNullOrEmpty(portableDrive))
                    {
                        string portableNameandType = string.Empty;
                        objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref portableNameandType);
                        SelectedDrive = DriveDetails.ParseDriveString(portableDrive.Length == 1 ? portableDrive + ":" : portableDrive, portableNameandType);
                    }
                    else if (!ShowDriveBrowseWindow())
                    {
                        bLoading = true;
                        bLoading = false;
                        return;
                    }

                    backupsetType = BackupSetType.LocalBackup;
                    backupSetName = "LocalBackupSet_";

                    lblBackupLocation_BkpCtrl.Text = LocalizationUtility.GetLocalizedMessage("MSG_BKP_LOCATION");
                    if (cstbtnBackupNow.HasToolTip)
                    {
                        cstbtnBackupNow.ToolTipText = LocalizationUtility.GetLocalizedMessage("TT_MSG_LOCAL_BACKUPNOW");
                    }

                    if (pnl_BkpProgress_BkpCtrl.Visible == false)
                    {
                        ShowBackupProgress(false);
                    }

                    // The quota is refreshed in the background each time local mode is entered,
                    // even when the drive came from the ini file.
                    new Thread(GetPortableQuato).Start();
                }

                // GetCurrentProfilename is appended to whichever prefix was set above.
                backupSetName += Util.GetCurrentProfilename();

                RadioButton objrbtn = (RadioButton)sender;
                // The sender is restyled from its current font: bold blue (0,113,188) when
                // checked, reset to regular black in the else branch.
                objrbtn.Font = new Font(objrbtn.Font, FontStyle.Bold);
                objrbtn.ForeColor = Color.FromArgb(0, 113, 188);
                if (objrbtn.Checked == true)
                {
                    // Layout and initialisation run only for the button that became checked, not
                    // for the one being unchecked.
                    ArrangeControls(BackupControlType == Util.BackupControlType.OnlineBackup);
                    InitializeBackupControl();
                }
                else
                {
                    objrbtn.Font = new Font(objrbtn.Font, FontStyle.Regular);
                    objrbtn.ForeColor = Color.Black;
                }

                // Subscribers are told the mode on both the check and the uncheck call of the
                // pair.
                if (BackupTypeChanged != null)
                    BackupTypeChanged(BackupControlType == Util.BackupControlType.OnlineBackup);
                // The archive-cleanup option in the set grid is offered only in online mode.
                cstmdtgdBkpSetContent.DisplayArchiveCleanup = BackupControlType == Util.BackupControlType.OnlineBackup;
            }
        }

        /// <summary>
        /// Asks EVSGetFolderSize for the size of the root "/" and shows it through SetLocalQuota,
        /// using "0 KB" when the result is empty. It runs on worker threads (from 98, 192, 335) and
        /// on the UI thread from the label click. Every exception is swallowed; on a worker thread
        /// an unhandled one would end the process.
        /// </summary>
        private void GetPortableQuato()
        {
            EVSGlobals objClsEVSGlobals = new EVSGlobals();
            string TotalSize = "";

            try
            {
                Client.ClientEVSOperations.EVSGetFolderSize objEVSGetFolderSize = new Client.ClientEVSOperations.EVSGetFolderSize(@"/", objClsEVSGlobals, true);

                TotalSize = objEVSGetFolderSize.cont_GetFolderSize(false);

                if (TotalSize == "")
                {
                    TotalSize = "0 KB";
                }

                SetLocalQuota(TotalSize);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the drive-browse button and space label only in local mode and resizes the
        /// location box around them.
        /// </summary>
        private void ArrangeControls(bool isOnlineBackup)
        {
            cstbtnDriveBrowse.Visible = !isOnlineBackup;
            lblSpaceUsed_BkpCtrl.Visible = !isOnlineBackup;

            if (isOnlineBackup)
            {
                // Online mode widens the box so its right edge reaches where the hidden browse
                // button's right edge is.
                txtBackupLocation.Width += cstbtnDriveBrowse.Right - txtBackupLocation.Right;
            }
            else
            {
                // Local mode narrows the box by the button width plus a 5 px gap. The change is
                // relative to the current width.
                txtBackupLocation.Width = txtBackupLocation.Width - cstbtnDriveBrowse.Width - 5;
            }
        }

        /// <summary>
        /// Forwards the click unchanged to the ShowBackupSettings subscribers.
        /// </summary>
        private void cstbtnBkpSettings_Click(object sender, EventArgs e)
        {
            if (ShowBackupSettings != null)
                ShowBackupSettings(sender, e);
        }

        /// <summary>
        /// Asks the client manager to send an error report. If no window with the preferred title
        /// exists, it starts the tray exe with "senderr" when the file is present. Otherwise it
        /// checks the service, sends WM_ERR_REP over TCP and brings that window forward. Errors are
        /// only traced.
        /// </summary>
        private void cstbtnSendErrReport_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation objGlobal = new GlobalOperation();
                int iWnd = 0;
                string strTrayExeName = "";

                // FindWindow returns 0 when no top-level window has this title; 0 is what selects
                // the process-start branch.
                iWnd = UtilDeclare.FindWindow(null, UserDetails.strPrefWindow);
                strTrayExeName = UserDetails.strTrayExeName;

                if (iWnd == 0)
                {
                    //Restart Client Manager Exe
                    if (File.Exists(objGlobal.sEXEPath + strTrayExeName))
                    {
                        Process.Start(objGlobal.sEXEPath + strTrayExeName, "senderr");
                    }
                }
                else  //Send TCP Message
                {
                    // When the service is stopped no TCP message is sent; HandleServiceStopped is
                    // raised instead.
                    if (Util.IsServiceStopped())
                    {
                        if (HandleServiceStopped != null)
                            HandleServiceStopped(this, new EventArgs());
                        return;
                    }

                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.MSG_TO_CLIENTMANAGER, "WM_ERR_REP"));
                    UtilDeclare.SetForegroundWindow(iWnd);

                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in cstbtnSendErrReport_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// The Tag must hold a bool; unboxing a null or non-bool Tag throws.
        /// </summary>
        public bool IsProgressShown
        {
            get
            {
                return ((bool)(pic_ShowBkPrgs.Tag));
            }
        }
        public event EventHandler ShowProgressPanel;
        /// <summary>
        /// Flips the bool in the Tag when one is present. It always hides the progress panel and
        /// the Backup Now picture, shows the button panel, then raises ShowProgressPanel.
        /// </summary>
        private void pic_ShowBkPrgs_Click(object sender, EventArgs e)
        {
            if (pic_ShowBkPrgs.Tag is bool)
            {
                bool _isProgressshown = (bool)pic_ShowBkPrgs.Tag;
                pic_ShowBkPrgs.Tag = !_isProgressshown;
            }

            pnl_BkpProgress_BkpCtrl.Visible = false;
            pnlBackupButtons.Visible = true;
            pictBoxBackupNow.Visible = false;

            if (ShowProgressPanel != null)
                ShowProgressPanel(sender, e);
        }
        /// <summary>
        /// In local mode, with the location box enabled, reloads the stored portable drive from the
        /// ini values into SelectedDrive and restarts the quota fetch. The argument is not read;
        /// the drive always comes from the ini file.
        /// </summary>
        public void RefreshLocalBackupControls(string selectedDrive)
        {
            if (BackupControlType == Util.BackupControlType.LocalBackup)
            {
                if (txtBackupLocation.Enabled)
                {
                    GlobalOperation objGlobal = new GlobalOperation();
                    string portableDrive = string.Empty;
                    objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref portableDrive);
                    string portableNameandType = string.Empty;
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref portableNameandType);
                    // The stored value is parsed as read, without the ":" that 169 appends to a
                    // single letter.
                    DriveDetails drive = DriveDetails.ParseDriveString(portableDrive, portableNameandType);
                    SelectedDrive = drive;
                    new Thread(GetPortableQuato).Start();
                }
            }
        }
        private void pnl_BackupDetails_Paint(object sender, PaintEventArgs e)
        {

        }

        private void cstBtnBandwidthThrottle_Click(object sender, EventArgs e)
        {
            BandwidthSettingsForm objBandwidthSettingsForm = new BandwidthSettingsForm();
            objBandwidthSettingsForm.ShowDialog();
        }

        private void cstBtnViewExcludeList_Click(object sender, EventArgs e)
        {
            ExcludeList exListForm = new ExcludeList();
            exListForm.ShowDialog();
        }

        /// <summary>
        /// Shows the multiple-set panel and moves the stats label 66 px right at width 140.
        /// pic_MultipleBkpset_Click undoes exactly this, so the two offsets must stay equal.
        /// </summary>
        private void cstbtnMultiBkpset_Click(object sender, EventArgs e)
        {
            try
            {
                cstbtnMultiBkpset.Hide();
                pnl_MultelmeRaset.Show();
                var offset = lblBkpSetStats_BkpCtrl.Left;
                lblBkpSetStats_BkpCtrl.Width = 140;
                lblBkpSetStats_BkpCtrl.Left = offset + 66;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Reverses cstbtnMultiBkpset_Click: the label goes back 66 px left at width 205.
        /// </summary>
        private void pic_MultipleBkpset_Click(object sender, EventArgs e)
        {
            try
            {
                cstbtnMultiBkpset.Show();
                pnl_MultelmeRaset.Hide();
                var offset = lblBkpSetStats_BkpCtrl.Left;
                lblBkpSetStats_BkpCtrl.Width = 205;
                lblBkpSetStats_BkpCtrl.Left = offset - 66;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a backup set. If the profile's default set is missing from the combo, it is added,
        /// selected and written to XML directly. Otherwise a naming dialog is shown, and only a set
        /// the XML accepted is added and announced through OnBackupsetAdded. Exceptions end the
        /// handler silently.
        /// </summary>
        private void pic_BkpsetAdd_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            // A local Util built from sAppPath is used here instead of the objUtil field.
            Util objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
            try
            {
                pic_BkpsetAdd.Image = Resources.ib_ico_bsetadd_nor;

                List<string> lstBackupsets = cmbbox_BackupsetName.Items.Cast<string>().ToList();

                // The match ignores case. For example, DEFAULT_BKPSET "X" and profile "P" match a
                // combo item "x_p".
                if (!lstBackupsets.Any(s => ((s.ToLowerInvariant()) == ((DEFAULT_BKPSET.ToLowerInvariant()) + "_" + Util.GetCurrentProfilename().ToLowerInvariant()))))
                {
                    cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.Add(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename());
                    objUtil.WriteBackupSetXML(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename(), objGlobal.sUsername, BackupSetType.BACKUP);
                }
                else
                {
                    List<string> lstBkpSet = new List<string>();
                    // The dialog is given the set names read from XML for the user, not the combo
                    // items.
                    objUtil.ReadXMLBackupset(objGlobal.sUsername, ref lstBkpSet, -1);
                    Client.Forms.frmMultipleBackupset objMultipleBackupset = new Client.Forms.frmMultipleBackupset(lstBkpSet, true, "");

                    if (objMultipleBackupset.ShowDialog() == DialogResult.OK)
                    {
                        string szBkpSetName = objMultipleBackupset.BackupsetName.Trim();
                        bool bAppended = objUtil.WriteBackupSetXML(szBkpSetName, objGlobal.sUsername, BackupSetType.BACKUP);
                        // The combo only changes when WriteBackupSetXML reports the set was
                        // appended, so a rejected name leaves the list as it was.
                        if (bAppended)
                        {
                            cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.Add(szBkpSetName);
                            if (OnBackupsetAdded != null)
                                OnBackupsetAdded(szBkpSetName);
                        }
                    }
                }

                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Asks OnDeleteBackupSet subscribers to delete the selected set; the combo itself is
        /// changed later through RemoveBackupSet. The profile's default set, matched ignoring case,
        /// is refused with a message. With no selection and non-default text, nothing happens.
        /// </summary>
        private void pic_BkpsetRemove_Click(object sender, EventArgs e)
        {

            if (cmbbox_BackupsetName.SelectedIndex >= 0 && (cmbbox_BackupsetName.Text.ToLowerInvariant() != DEFAULT_BKPSET.ToLowerInvariant() + "_" + Util.GetCurrentProfilename().ToLowerInvariant()))
            {
                if (OnDeleteBackupSet != null)
                    OnDeleteBackupSet(cmbbox_BackupsetName.Text);
            }
            else if (cmbbox_BackupsetName.Text.ToLowerInvariant() == DEFAULT_BKPSET.ToLowerInvariant() + "_" + Util.GetCurrentProfilename().ToLowerInvariant())
            {
                MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DEFAULT_DELETE"), cmbbox_BackupsetName.Text), "", MessageBoxFormButtons.OK);
            }


        }
        /// <summary>
        /// The name must be in the list; if it is not, IndexOf gives -1 and RemoveAt throws
        /// ArgumentOutOfRangeException. Afterwards the first item is selected, which also runs
        /// SelectedIndexChanged, and backupSetName is synced to it. When the list becomes empty,
        /// backupSetName keeps the removed name.
        /// </summary>
        public void RemoveBackupSet(string bkpsetname)
        {
            cmbbox_BackupsetName.Items.RemoveAt(cmbbox_BackupsetName.Items.IndexOf(bkpsetname));
            if (cmbbox_BackupsetName.Items.Count > 0)
            {
                cmbbox_BackupsetName.SelectedIndex = 0;
                backupSetName = cmbbox_BackupsetName.Text;
            }
        }
        /// <summary>
        /// Renames the current backup set when Enter is pressed on non-blank text. The built-in
        /// default, local and mapped-drive online sets, and any running backup, block every key:
        /// the key is suppressed and focus leaves the combo. A rename proceeds only past the
        /// reserved-name, duplicate and invalid-character checks.
        /// </summary>
        private void cmbbox_BackupsetName_KeyDown(object sender, KeyEventArgs e)
        {
            string strBkpsetName = cmbbox_BackupsetName.Text;
            // The reserved names are upper-cased so the comparison at 472 ignores case. The SQL
            // prefix test there is case-sensitive.
            List<string> reservedwords = new List<string> { Constants.EXCH_BKPSET.ToUpper(), Constants.EXCH_BRICK_BKPSET.ToUpper(), Constants.ORACLE_BKPSET_NAME.ToUpper(), Constants.SHP_BKPSET.ToUpper(), Constants.SYSST_BKPSET.ToUpper() };
            GlobalOperation objGlobal = new GlobalOperation();
            string PressedKey = (strBkpsetName + e.KeyData.ToString());

            if (((strBkpsetName.ToLowerInvariant() == (DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename()).ToLowerInvariant()) ||
                    (strBkpsetName.ToLowerInvariant() == ("LocalBackupset_" + Util.GetCurrentProfilename()).ToLowerInvariant()) ||
                    (strBkpsetName.ToLowerInvariant() == ("MappeddriveBackupset_Online_" + Util.GetCurrentProfilename()).ToLowerInvariant())) || Client.Forms.Main_UI.bBackupIsRunning)
            {
                // SuppressKeyPress also stops the matching KeyPress, so typing cannot alter a
                // protected name.
                e.SuppressKeyPress = true;
                this.Focus();
                return;
            }


            if ((e.KeyData == Keys.Return) && (!string.IsNullOrEmpty(strBkpsetName.Trim())))
            {
                if (reservedwords.Contains(strBkpsetName.ToUpper()) || strBkpsetName.StartsWith(Constants.SQL_BKPSET))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_RESVRD_NAME"), "", MessageBoxFormButtons.OK);
                    return;
                }

                // A name already in the combo is rejected, which includes Enter pressed on the
                // unchanged current name.
                if (Client.Forms.ComboBoxExtensions.ContainsString(cmbbox_BackupsetName.Items, strBkpsetName, true))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_DUPLICATE_NAME"), "", MessageBoxFormButtons.OK);
                    return;
                }

                // Any character in GetInvalidFileNameChars rejects the name, because set names
                // must be usable as file names.
                if (strBkpsetName.Trim().IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    char[] invalidchars = Path.GetInvalidFileNameChars();
                    string strinvalidchars = new string(invalidchars);
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_INAVLID_NAME"), "", MessageBoxFormButtons.OK);
                    return;
                }

                // The XML is updated before the list. The list item is found by the current
                // backupSetName, so that name must be in the list or RemoveAt(-1) throws.
                // Subscribers get the old name and the new one.
                // (kept: choosing the renamed item below makes it the current set)
                string strPrevBkpset = backupSetName;
                objUtil.UpdateBackupSetXML(backupSetName, strBkpsetName, objGlobal.sUsername);
                int itemindex = cmbbox_BackupsetName.Items.IndexOf(backupSetName);
                cmbbox_BackupsetName.Items.RemoveAt(itemindex);
                cmbbox_BackupsetName.Items.Insert(itemindex, strBkpsetName);
                cmbbox_BackupsetName.SelectedIndex = itemindex;

                if (OnBackupSetNameRenamed != null)
                    OnBackupSetNameRenamed(strPrevBkpset, strBkpsetName);
            }
        }

        /// <summary>
        /// Rewrites the size shown for each listed folder from a map of folder path to byte count,
        /// then recomputes the set total and repaints. Off the UI thread it re-invokes itself
        /// through Invoke, and any Invoke exception is ignored. On the UI thread it uses TryEnter,
        /// so a call made while lockObject is held elsewhere is dropped, not queued.
        /// </summary>
        internal void ReloadBackupSetForPermissionDenied(Dictionary<string, long> snapshotFolderStats)
        {
            if (this.cstmdtgdBkpSetContent.InvokeRequired)
            {
                try
                {
                    this.cstmdtgdBkpSetContent.Invoke(new delegateLoadBkSet(delegate ()
                    {
                        ReloadBackupSetForPermissionDenied(snapshotFolderStats);
                    }));
                }
                catch { }
            }
            else
            {
                if (Monitor.TryEnter(lockObject))
                {
                    objUtil.Write_Trace("Entered Lock : ReloadBackupSetForPermissionDenied");
                    try
                    {
                        objUtil.Write_Trace("Starting ReloadBackupSetForPermissionDenied");
                        if (objUtil == null)
                        {
                            GlobalOperation objGlobal = new GlobalOperation();
                            objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                        }

                        foreach (FileDetails file in cstmdtgdBkpSetContent.PathCollection)
                        {
                            // Paths absent from the map keep their old size; keys must match
                            // FileDetails.Path exactly, since the dictionary's default comparer is
                            // case-sensitive.
                            if (snapshotFolderStats.ContainsKey(file.Path))
                            {
                                objUtil.Write_Trace("Updating size for " + file.Path);
                                long FolderSize = snapshotFolderStats[file.Path];
                                file.Size = Util.FormatSize(FolderSize);
                            }
                        }

                        // The total is recalculated only after every entry has been updated, so it
                        // reflects all new sizes.
                        cstmdtgdBkpSetContent.CalculateBackupsetSize();
                        cstmdtgdBkpSetContent.Refresh();
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace("ReloadBackupSetForPermissionDenied: " + ex.ToString());
                    }
                    finally
                    {
                        // The cursor reset and lock release run even when the update throws, so
                        // the next reload can enter.
                        cstmdtgdBkpSetContent.Cursor = Cursors.Default;
                        Monitor.Exit(lockObject);
                        objUtil.Write_Trace("Exit Lock : ReloadBackupSetForPermissionDenied");
                    }
                }
            }
        }

        /// <summary>
        /// When the combo is left with empty text, the current set is selected again, or the
        /// profile default when no set is current. A name not in the list gives IndexOf -1, which
        /// clears the selection.
        /// </summary>
        private void cmbbox_BackupsetName_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cmbbox_BackupsetName.Text))
            {
                if (!string.IsNullOrEmpty(backupSetName))
                {
                    cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.IndexOf(backupSetName);
                }
                else
                {
                    cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.IndexOf(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename());
                }
            }
        }

        private void cmbbox_BackupsetName_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (cmbbox_BackupsetName.Text == DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename())
                {
                }
            }
        }

        /// <summary>
        /// A right click on the profile's default set gives the combo an empty ContextMenu,
        /// replacing its default right-click menu.
        /// </summary>
        private void cmbbox_BackupsetName_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (cmbbox_BackupsetName.Text == DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename())
                {
                    ContextMenu context = new ContextMenu();
                    cmbbox_BackupsetName.ContextMenu = context;
                }
            }
        }

        /// <summary>
        /// Typing a space restores the current set's name, so names with spaces cannot be typed.
        /// This applies only while backupSetName is set.
        /// </summary>
        private void cmbbox_BackupsetName_TextUpdate(object sender, EventArgs e)
        {
            if (cmbbox_BackupsetName.Text.Contains(" ") && !String.IsNullOrEmpty(backupSetName))
            {
                cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.IndexOf(backupSetName);
                cmbbox_BackupsetName.Text = backupSetName;
            }
        }

        private void cstbtnChangeBkpSet_BkpCtrl_MouseLeave(object sender, EventArgs e)
        {
            this.toolTip1.RemoveAll();
        }

        /// <summary>
        /// The lock help tooltip appears only when the set for the current mode is locked and a
        /// localized text exists; MouseLeave clears it.
        /// </summary>
        private void cstbtnChangeBkpSet_BkpCtrl_MouseHover(object sender, EventArgs e)
        {
            if ((isOnlineBkpSetLocked && BackupControlType == Util.BackupControlType.OnlineBackup) ||
                (isLocalBkpSetLocked && BackupControlType == Util.BackupControlType.LocalBackup))
            {
                string strTooltipMsg = ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                if (!String.IsNullOrEmpty(strTooltipMsg))
                    toolTip1.SetToolTip(cstbtnChangeBkpSet_BkpCtrl, strTooltipMsg);
            }
        }



        private void tablelayout_Backupcntrl_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {

        }

        private void cstbtnChangeBkpSet_BkpCtrl_Click(object sender, EventArgs e)
        {
            ShowLocalTreeView();
        }

        /// <summary>
        /// Forwards to AlignBackupControls subscribers; any exception they throw is swallowed.
        /// </summary>
        private void picMinusStrip_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (AlignBackupControls != null)
                    AlignBackupControls(sender, e);
            }
            catch { }

        }

        /// <summary>
        /// Draws a 3 px border starting 38 px from the top, so the area above y = 38 gets no
        /// border. It draws on a new Graphics from CreateGraphics, and errors are ignored.
        /// </summary>
        private void BackupCntrl_Paint(object sender, PaintEventArgs e)
        {

            try
            {
                Graphics g = this.CreateGraphics();


                Pen borderColor = new Pen(Color.FromArgb(143, 172, 187), 3);


                g.DrawRectangle(borderColor, 1, 38, Width - 1, Height - 38);

                g.Dispose();
            }
            catch { }

        }

        /// <summary>
        /// The chosen set becomes the panel's: its items are listed, and Change, Schedule, remove
        /// and a rename (Enter) act on it; the window hears of it (OnBackupsetChanged).
        /// </summary>
        private void cmbbox_BackupsetName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting nothing, or the set that is already current, does nothing. This avoids a
            // second OnBackupsetChanged and reload when code has already set backupSetName to the
            // selected item.
            if (cmbbox_BackupsetName.SelectedItem == null || cmbbox_BackupsetName.SelectedItem.ToString() == backupSetName)
                return;
            backupSetName = cmbbox_BackupsetName.SelectedItem.ToString();
            if (OnBackupsetChanged != null)
                OnBackupsetChanged(backupSetName);
            LoadBackupSet(userName);
        }
        public event EventHandler HideProgressPanel;
        /// <summary>
        /// Raises HideProgressPanel and then sets ShowProgress to true; exceptions from either are
        /// swallowed.
        /// </summary>
        private void BackupProgressClick(object sender, EventArgs e)
        {
            try
            {
                if (HideProgressPanel != null)
                    HideProgressPanel(sender, e);
                ShowProgress = true;
            }
            catch { }

        }

        /// <summary>
        /// Mirrors prgsbar_LocalBackup into the circular bar and its text. For example, value 75
        /// shows "75%"; while the timer runs the text is "0%".
        /// </summary>
        private void prgsbar_LocalBackup_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.timer_BackupProgress.Enabled)//backup completed
                    this.circularProgressBar1.Value = this.prgsbar_LocalBackup.Value;
                else // backup is running and here some synchronization issue happens, so making it 0
                {
                    this.circularProgressBar1.Value = 0;
                    // Subscribers receive "0%" with true in ProgressStateEventArgs so their
                    // display matches the reset.
                    if (UpdatePrgrsPercentage != null)
                        UpdatePrgrsPercentage(this, new GarviNix.Utility.Util.ProgressStateEventArgs("0%", true));
                }
                this.circularProgressBar1.Text = Convert.ToString(this.circularProgressBar1.Value) + "%";
            }

            catch
            {
            }
        }

        /// <summary>
        /// The scanning label and its tooltip icon are hidden whenever the round progress panel
        /// appears; they are not shown again here.
        /// </summary>
        private void pnlRoundProgress_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.pnlRoundProgress.Visible)
                {
                    this.toolTipScanning.Visible = this.lblScanning.Visible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes sure the current set exists in the XML for backupsetType before the scheduler
        /// opens. APP_ID "4" reads only the sets for the current profile, with special characters
        /// stripped from the profile name. The name match is exact and case-sensitive. On any
        /// exception the scheduler is not launched.
        /// </summary>
        private void pictBoxSchedule_Click(object sender, EventArgs e)
        {
            Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
            try
            {
                List<string> lstBackupsets = new List<string>();
                if (APP_ID != "4")
                    objUtil.ReadXMLBackupset(objGlobal.sUsername, ref lstBackupsets, (int)backupsetType);
                else
                    objUtil.ReadXMLBackupsetWithProfile(objGlobal.sUsername, ref lstBackupsets, (int)backupsetType, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                if (!lstBackupsets.Any(k => k.Equals(backupSetName)))
                    objUtil.WriteBackupSetXML(backupSetName, objGlobal.sUsername, backupsetType);

                if (LaunchSchedulerScreen != null)
                    LaunchSchedulerScreen(backupSetName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the progress panel appears, rows 3 and 4 switch to AutoSize and the button panel is
        /// hidden. When it disappears, only the buttons are shown again; the row styles are left as
        /// they are.
        /// </summary>
        private void pnl_BkpProgress_BkpCtrl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (pnl_BkpProgress_BkpCtrl.Visible)
                {
                    tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;
                    this.pnlBackupButtons.Hide();
                    tablelayout_Backupcntrl.RowStyles[3].SizeType = SizeType.AutoSize;
                }
                else
                {
                    this.pnlBackupButtons.Show();
                }
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the full scanning label text as the icon's tooltip; MouseHover reuses this with
        /// null arguments, and MouseLeave clears every tooltip of toolTip1.
        /// </summary>
        private void pictToolTip_Click(object sender, EventArgs e)
        {
            try
            {
                this.toolTip1.SetToolTip(this.toolTipScanning, lblScanning.Text);
            }
            catch
            {
            }
        }
        private void pictToolTip_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictToolTip_Click(null, null);
            }
            catch
            {
            }
        }

        private void pictToolTip_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.toolTip1.RemoveAll();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Unlike the other callers, this runs the quota fetch on the UI thread, which waits for
        /// the folder-size query to finish.
        /// </summary>
        private void lblSpaceUsed_BkpCtrl_Click(object sender, EventArgs e)
        {
            try
            {
                GetPortableQuato();
            }
            catch
            {
            }
        }

        public void UpdateArchiveCleanup(string content)
        {

        }

        private void pnlTitle_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Update repaints any invalidated part of the title panel at once instead of waiting for
        /// the next paint message.
        /// </summary>
        private void pnlTitle_Resize(object sender, EventArgs e)
        {
            try
            {
                pnlTitle.Update();
            }
            catch { }
        }

        /// <summary>
        /// Keeps lblSystemBackupProgress's left edge aligned with customButton1 after each resize.
        /// </summary>
        private void BackupCntrl_Resize(object sender, EventArgs e)
        {
            try
            {
                lblSystemBackupProgress.Left = customButton1.Left;
                this.Update();
            }
            catch { }
        }

        /// <summary>
        /// Sizes the location box to the measured width of its text, clamped to 50..200 px. For
        /// example, 123.6 px gives 124, 30 gives 50, and 260 gives 200. This replaces any width
        /// ArrangeControls set earlier.
        /// </summary>
        private void txtBackupLocation_TextChanged(object sender, EventArgs e)
        {
            SizeF s = new SizeF();
            Font f = txtBackupLocation.Font;
            int w = 0;
            using (Graphics g = this.CreateGraphics())
            {
                s = g.MeasureString(this.txtBackupLocation.Text, f);
            }

            w = (int)Math.Round(s.Width);

            if (w < 50)
                w = 50;
            else if (w > 200)
                w = 200;
            this.txtBackupLocation.Width = w;
        }

        /// <summary>
        /// Passes the mouse-up straight to LaunchArchiveCleanupWindow with the same sender and
        /// arguments.
        /// </summary>
        private void pictureBox_ArchiveCleanup_MouseUp(object sender, MouseEventArgs e)
        {
            this.LaunchArchiveCleanupWindow(sender, e);
        }

        /// <summary>
        /// On a disposing call, the designer's components container is disposed before the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
