/*
 * Runs the login control's disconnect flow and its Wi-Fi device setup screens. A left-button
 * release on the disconnect picture settles reindexing and any running backup or restore through
 * Main_UI, then calls Disconnect. Disconnect clears the session, rereads the saved account from
 * INI profiles under the log and app paths, and rebuilds either the SSO panel or the password
 * login panel. The Wi-Fi flow normally goes from WifiScreen1, which authenticates against the
 * device through objWifiPass, to WifiScreen2, which lists networks from WifiManager and asks for a
 * password only for secured ones. ResetSetWinSizes and SetWinSizeProper branch on g_strWindowType
 * to lay out controls, and a link label dispatches on its localized text.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using Client.Forms;
using UserControls;
using Client.Utility;
using GarviNix;
using GarviNix.Utility;
using GarviNix.Wifi;
using Backup.Utility;
using GarviNix.TCP;
using GarviNix.AppResource;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Linq;

namespace Backup.Controls
{
    public partial class LoginControl : UserControl
    {
        #region Private Event Handlers
        /// <summary>
        /// Handles a mouse release on the disconnect picture and walks through the guards that must
        /// pass before Disconnect runs; any guard that says no returns early.
        /// </summary>
        private void pictDisconnect_MouseUp(object sender, MouseEventArgs e)
        {
            GlobalOperation obj = new GlobalOperation();
            GarviNix.Utility.Util objuti = new GarviNix.Utility.Util(obj.sLogPath, obj.sEXEPath);
            // IsDisconnected and bAutoLogin are changed before the button check, so even a
            // right-button release marks the control disconnected and turns auto login off.
            IsDisconnected = true;
            try
            {
                bAutoLogin = false;
                if (e.Button != MouseButtons.Left)
                    return;
                // Finds the main form by its name among the open forms; the calls through mainUI
                // below assume that form is open.
                Main_UI mainUI = (Main_UI)Application.OpenForms["Main_UI"];
                
                // While reindexing is unfinished the user must confirm. A Yes writes
                // terminate_reindex.txt into the current user's IDTEMP folder under the app path
                // and carries on, and a No abandons the whole disconnect.
                if (!Main_UI.m_OperComplete.IsReindexingComplete)
                {
                    if (MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        objuti.WriteFile(obj.sAppPath + Util.CurrentUser(obj.sAppPath) + @"\IDTEMP\", "terminate_reindex.txt", "2", System.Text.Encoding.Unicode);
                    }
                    else
                    {
                        return;
                    }
                }

                // With a restore or backup running, or the local backup unfinished, the control is
                // hidden while TerminateAllOperations runs. A false result stops the disconnect
                // and leaves the control hidden, and it is shown again only after termination
                // succeeds.
                if (Main_UI.bRestoreIsRunning || Main_UI.bBackupIsRunning || !Main_UI.m_OperComplete.IsLocalBackupComplete)
                {
                    Hide();

                    if(!mainUI.TerminateAllOperations())
                    {
                        return;
                    }

                    Show();
                }
                
                // CheckforOperationComplete is the last gate. When it returns false the control is
                // hidden and the session stays connected.
                if (!mainUI.CheckforOperationComplete())
                {
                    Hide();
                    return;
                }
                Disconnect(mainUI);
                mainParent.restoreCount = 0;
  
                // The Google flag is read from the folder of the saved account key, the same key
                // Disconnect uses to build the per-account paths.
                string strAccount = "";
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAccount);
                objuti.ReadUserProfile(obj.sAppPath + IBCOMMON + @"\" + strAccount + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);
                // Only a flag that reads exactly 1 after trimming locks the username and clears
                // the password for a fresh entry. Any other value, including an empty one, only
                // writes a trace line.
                if (IsItGoogleAccount.Trim() == "1")
                {
                    textBox_Username.Enabled = false;
                    textBox_Password.Text = "";
                    textBox_Password.Enabled = true;
                }
                else
                {
                    objuti.Write_Trace("[GSign] : Not able to clear the Google Username & Password");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are traced and swallowed, so a failure part way through leaves any
                // panels it already changed as they are.
                objuti.Write_Trace("Error in Login.pictDisconnect_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// Clears the logged-in session and rebuilds the login UI from the saved profile. The
        /// disconnect form's isDisconnectEnabled flag is raised at the start and lowered just
        /// before that form is closed near the end.
        /// </summary>
        public void Disconnect(Main_UI m_mainUI)
        {
            m_mainUI.disconnectForm.isDisconnectEnabled = true;
            // Marks the next login as coming from the login button.
            m_mainUI.currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;
            string sUserName, strUIDName, sIsDebug, remoteLogout;
            sUserName = strUIDName = sIsDebug = remoteLogout = string.Empty;

            GlobalOperation obj = new GlobalOperation();
            if (m_mainUI.DiskImageDynamicPanel.Visible == true)
            {
                m_mainUI.DiskImageDynamicPanel.Visible = false;
            }
            // This Util writes its trace under the current profile name with special characters
            // stripped.
            GarviNix.Utility.Util objuti = new Util(obj.sLogPath, obj.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            try
            {
                objuti.Write_Trace("Disconnect call: ");

                // The user details are emptied and the login state set to false before any panel
                // is rebuilt.
                SetUserDetails("", "", "", false, false);
                UserDetails.GetUserDetailsObj().bDeviceList = false;

                SetLogin(false);

                m_mainUI.SetUserName(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT"));
                panel_DisConnect.Visible = false;
                
                panel_PrivateKey.Visible = false;
                mainParent.dynamicPanel.Visible = true;

                flowLoginConnecting.Visible = false;
                lblConnecting_Lgn.Visible = false;
                buttonCloseConnecting_Lgn.Visible = false;
                sso_Progress.Visible = false;
                label1.Visible = false;
                cmbUserNames.Enabled = true;

                // The displayed name prefers EmailUserName and falls back to UserName. UserName
                // (strAccount) is also the folder key for the per-account files. For example, an
                // empty EmailUserName and a UserName of abc show abc and read files from the abc
                // subfolder.
                sUserName = "";
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", ref sUserName);
                string strAccount = "";
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAccount);
                if (sUserName.Trim() == "")
                {
                    sUserName = strAccount;
                }
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref sIsDebug);
                // ISSSOACCOUNT is read from the account folder under the app path, while
                // RemoteLogout comes from the same-named folder under the log path.
                objuti.ReadUserProfile(obj.sAppPath + IBCOMMON + "\\" + strAccount + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\" + strAccount + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref remoteLogout);
                // The SSO layout is chosen only when the flag is exactly 1. It shows the saved
                // name locked in the SSO panel, with the edit button enabled so the user can
                // change it.
                if (IsItSSO == "1")
                {
                    privateKeyBottomPanel.Visible = false;

                    ssoPanel.Parent.Visible = true;
                    ssoPanel.Visible = true;
                    ssoPanel.Location = new Point(80,126);
                    sso_UserName.Text = sUserName;
                    sso_UserName.Enabled = false;
                    panel3.BackColor = Color.FromArgb(240, 240, 240);
                    edit_SSOUser.Visible = true;
                    edit_SSOUser.Enabled = true;
                    edit_SSOUser.BackColor = Color.White;
                    InitialPanelSettings("SSO", "");

                }
                else
                {

                    // The password login path shows the standard login panel with the username
                    // locked and the switch-user picture available.
                    panel_Login_Lgn.Visible = true;

                    privateKeyBottomPanel.Visible = false;

                    lblSwitchAcc.Visible = false;

                    // The saved password lives in a file named after the account inside its folder
                    // and is decrypted with Util.DecryptPwd before use.
                    objuti.Read_File(obj.sLogPath + IBCOMMON + "\\" + strAccount.Trim() + "\\", strAccount.Trim() + ".txt", ref strUIDName);
                    strUIDName = Util.DecryptPwd(strUIDName);

                    textBox_Username.Text = sUserName;
                    textBox_Username.Enabled = false;

                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BorderStyle = BorderStyle.None;
                    picSwitchUser.BackColor = Color.White;
                    panel1.BackColor = Color.FromArgb(240, 240, 240);
                    // The decrypted password is prefilled only when StatusKey is 1 or empty and
                    // RemoteLogout is not 1. For example, an empty StatusKey with RemoteLogout set
                    // to 1 leaves the box blank, and any other StatusKey always blanks it.
                    if (sIsDebug == "1" || string.IsNullOrEmpty(sIsDebug))
                    {
                        if (remoteLogout != "1")
                        {
                            textBox_Password.Text = strUIDName;
                        }
                        else
                        {
                            textBox_Password.Text = "";
                        }
                    }
                    else
                    {
                        textBox_Password.Text = "";
                    }
                    // A username containing '@' keeps the combo box items and selects that name if
                    // any exist; other names empty the combo. In both cases the combo is hidden
                    // and removed from tab order below.
                    if (textBox_Username.Text.Contains('@'))
                    {
                        bAutoLogin = false;

                        if (cmbUserNames.Items.Count > 0)
                            cmbUserNames.Text = textBox_Username.Text;
                    }
                    else
                    {
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                    }
                    lgnMultiAccCancel.Visible = false;
                    // With the cancel button hidden, the login button takes over its position.
                    btnLogin_Lgn.Location = new Point(lgnMultiAccCancel.Location.X, lgnMultiAccCancel.Location.Y);
                    cmbUserNames.Visible = false;
                    cmbUserNames.TabStop = false;
                    InitialPanelSettings("Login", "");

                }

                // The main form is told to position this control, the disconnect form is closed,
                // and the main form's login visibilities are applied, all after the panels have
                // been rebuilt.
                m_mainUI.LoginLocation(this);
                m_mainUI.disconnectForm.isDisconnectEnabled = false;
                m_mainUI.disconnectForm.Close();
                m_mainUI.LoginVisibilitiesinMainUI();
                // Subscribers to UpdateSaveStatus are told the save status is now false.
                if (UpdateSaveStatus != null)
                {
                    UpdateSaveStatus(this, new Util.UpdateStatusEventArgs(false));
                }
                
                objuti.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAccount);
                // When a remote logout was recorded, the control is shown explicitly.
                if (remoteLogout == "1")
                {
                    Show();
                }
            }
            catch (Exception ex)
            {
                objuti.Write_Trace("Disconnect: " + ex.Message);
            }
            finally
            {
                // The restore counter is reset even when the rebuild throws.
                m_mainUI.restoreCount = 0;
            }
        }
        public void HideSwitchUserControl()
        {
            picSwitchUser.Hide();
        }
        /// <summary>
        /// Opens the network list screen. The layout is reset again after the list loads because
        /// loading can show or hide the password box, which the WifiScreen2 layout depends on.
        /// </summary>
        private void lblWifiLabel22_Click(object sender, EventArgs e)
        {
            try
            {
                ShowWifiScreen("WifiScreen2");

                Cursor = Cursors.WaitCursor;
                RefreshWifiList();
                Cursor = Cursors.Default;
                ResetSetWinSizes();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Layout is reset both before and after InitialPanelSettings, so the second pass sees
        /// whatever window type and panel state that call leaves. LoginLocation on the parent then
        /// places this control.
        /// </summary>
        private void ShowWifiScreen(string sScreenType)
        {
            ResetSetWinSizes();
            InitialPanelSettings(sScreenType, "");
            ResetSetWinSizes();
            mainParent.LoginLocation(this);

        }
        /// <summary>
        /// Lays out the current screen by comparing g_strWindowType, trimmed and case-insensitive,
        /// with each screen name. Every path ends by clearing and hiding the message label and
        /// sizing the control to the parent's dynamic panel.
        /// </summary>
        private void ResetSetWinSizes()
        {
            try
            {
                Height = CalcLabelHeight(lblMessage_Loginfrm);
                if (g_strWindowType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {

                    // In the login layout, sso_Panel goes 10 pixels below the message label when
                    // it has text, otherwise 25 below the remember-me box. With the switch-account
                    // label hidden, the separator sits 10 pixels below the login button.
                    Size = mainParent.dynamicPanel.Size;
                    if (lblMessage_Loginfrm.Text != "")
                    {
                        sso_Panel.Top = lblMessage_Loginfrm.Bottom + 10;
                        lblSwitchAcc.Visible = false;
                    }
                    else
                    {
                        lblSwitchAcc.Visible = false;
                        sso_Panel.Top = checkBox_RememberMe_Lgn.Bottom + 25;
                    }
                    btnLogin_Lgn.Enabled = true;
                    if (lblSwitchAcc.Visible)
                    {
                        lblSwitchAcc.Top = sso_Panel.Bottom + 10;
                        lblSeperator3.Top = lblSwitchAcc.Bottom + 15;
                    }
                    else
                    {
                        lblSeperator3.Top = btnLogin_Lgn.Bottom + 10;
                    }
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    // The credentials screen stacks the connect button 25 pixels below the
                    // password box, ends the panel 28 below the button and the control 10 below
                    // the panel, and hides the connecting indicators.
                    btnWifiConnect1_Lgn.Top = txtWifiPassword.Bottom + 25;
                    panel_WifiLogin1_Lgn.Height = btnWifiConnect1_Lgn.Bottom + 28;
                    Height = panel_WifiLogin1_Lgn.Bottom + 10;
                    lblWifiConnecting1_Lgn.Hide();
                    pictWifiConnecting1_Lgn.Hide();
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    lblWifiConnecting2_Lgn.Hide();
                    pictWifiConnecting2_Lgn.Hide();
                    // The network screen anchors the connect button 20 pixels below the password
                    // box when it is visible, otherwise 20 below the list. The refresh button
                    // shares that top, and the connecting indicators sit 16 and 23 pixels lower.
                    if (txtWifiNetworkPassword.Visible)
                    {
                        btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                        lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 25);
                    }
                    else
                    {
                        btnWifiConnect2_Lgn.Top = listBox_WifiList.Bottom + 20;
                        lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, btnWifiConnect2_Lgn.Bottom + 15);
                    }

                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top;
                    lblWifiConnecting2_Lgn.Top = btnWifiConnect2_Lgn.Top + 16;
                    pictWifiConnecting2_Lgn.Top = btnWifiConnect2_Lgn.Top + 23;

                    panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 30;
                    Height = panel_WifiLogin2_Lgn.Bottom + 10;
                }
                // The message is cleared after every layout pass, so a caller that wants to show
                // an error must set it after calling this, as the Wi-Fi connect handler does.
                lblMessage_Loginfrm.Text = "";
                lblMessage_Loginfrm.Visible = false;
                Size = mainParent.dynamicPanel.Size;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ResetSetWinSizes: " + ex.Message);
            }
        }
        /// <summary>
        /// Measures the label at its current client width with unbounded height, so wrapped text
        /// counts every line. The result is never below one font line, and vertical padding is
        /// added. For example, a preferred height of 10 with a font height of 15 and padding of 2
        /// top and bottom gives 19.
        /// </summary>
        public int CalcLabelHeight(System.Windows.Forms.Label lbl)
        {
            Size Max = new Size(lbl.ClientSize.Width, int.MaxValue);
            Max = lbl.GetPreferredSize(Max);
            int Height = Max.Height;
            if (Height < lbl.Font.Height) Height = lbl.Font.Height;

            return Height + lbl.Padding.Vertical;
        }
        /// <summary>
        /// When called off the UI thread it re-invokes itself on the control's thread. The binding
        /// shows each entry's Key and takes its Value as the selected value.
        /// </summary>
        private void RefreshWifiList()
        {
            try
            {
                if (listBox_WifiList.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)delegate { RefreshWifiList(); });
                }
                else
                {
                    m_WifiList = WifiManager.Instance.GetSSIDWithMacID();
                    listBox_WifiList.DataSource = new BindingSource(m_WifiList, null);
                    listBox_WifiList.DisplayMember = "Key";
                    listBox_WifiList.ValueMember = "Value";

                    // The explicit call keeps the password box in step with the first entry even
                    // when the index was already 0 and no change event fires. An empty list leaves
                    // the password box as it was.
                    if (listBox_WifiList.Items.Count > 0)
                    {
                        listBox_WifiList.SelectedIndex = 0;
                        ShowWiFiPasswordtextbox();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Casts the selected value to WifiSSIDDetails. A missing selection or another type throws,
        /// the catch swallows it, and the layout stays unchanged.
        /// </summary>
        private void ShowWiFiPasswordtextbox()
        {
            try
            {
                // A secured network shows the password box with both buttons 20 pixels below it
                // and focuses the box. An open network hides the box and puts the buttons 25 below
                // the list. The panel then ends 30 below the connect button.
                if (((WifiSSIDDetails)listBox_WifiList.SelectedValue).IsSecurityEnabled)
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = true;

                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                    txtWifiNetworkPassword.Focus();
                }
                else
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = false;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = listBox_WifiList.Bottom + 25;
                }
                lblMessage_Loginfrm.Hide();

                panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 30;
                Height = panel_WifiLogin2_Lgn.Bottom + 10;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the device credentials screen.
        /// </summary>
        private void lblWifiLabel_Click(object sender, EventArgs e)
        {
            try
            {
                ShowWifiScreen("WifiScreen1");
            }
            catch
            {
            }
        }

        private void pict_close_Click(object sender, EventArgs e)
        {

        }

        private void pict_close_MouseHover(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only left-button releases act. On the private key screen a Yes to the
        /// login-not-successful prompt ends the application and its process; a No, or any other
        /// screen, just hides the control.
        /// </summary>
        private void pict_close_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                new GlobalOperation();
                if (e.Button == MouseButtons.Left)
                {
                    if (g_strWindowType == "PrivateKey")
                    {
                        if (MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOGINNOTSUCCESSFUL"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        {
                            Application.ExitThread();
                            Process.GetCurrentProcess().Kill();
                            Application.Exit();
                        }
                    }
                    Hide();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pict_close_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// Picks an action by which localized phrase the message text contains. The checks run in
        /// order, so a message that matches an earlier phrase never reaches the later ones.
        /// </summary>
        private void lblMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                GlobalOperation obj = new GlobalOperation();
                if (lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PREF")) || lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE")))
                {
                    int hWnd = 0;
                    string sTrayExeName = "";
                    sTrayExeName = UserDetails.strTrayExeName;
                    // If the tray program is not running it is started from the EXE folder when
                    // the file exists. If it is running, the preferences command is sent over TCP,
                    // but only when the service process is also running.
                    if (!Util.IsExeRunning(sTrayExeName, false))
                    {
                        if (File.Exists(obj.sEXEPath + sTrayExeName))
                        {
                            Process.Start(obj.sEXEPath + sTrayExeName);
                        }
                    }
                    else
                    {
                        if (IsServiceRunning())
                        {
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CMD_WM_COMMAND, "WM_PREF"));
                        }
                        SetForegroundWindow(hWnd);
                    }
                }
                else if (lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM")))
                {
                    Process.Start("http://www.storagevendor.example/index.html");
                }
                else if (lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WWW_IB_COM")))
                {
                    Process.Start("http://www.archivevendor.example/index.html");
                }
                else if (lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK")))
                {
                    Process.Start("http://www.storagevendor.example/downloads/ClientSetup.exe");
                }
                else if (lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CONTACT")) && lblMessage_Loginfrm.Text.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE")))
                {
                    if (string.IsNullOrEmpty(strPvtUserName))
                    {
                        Process.Start(ResourceDictionary.Resources.GetResource("ReActivateLink") + textBox_Username.Text.Trim());
                    }
                    else
                    {
                        Process.Start(ResourceDictionary.Resources.GetResource("ReActivateLink") + strPvtUserName.Trim());
                    }
                }
                else if (lblMessage_Loginfrm.Text.Contains("http://10.10.10.254"))
                {
                    ExecuteWifiPassthrough();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.lblMessage_LinkClicked: " + ex.Message);
            }
        }
        /// <summary>
        /// Looks for the service process by its resource name. When it is missing,
        /// HandleServiceStopped is raised and false is returned, while an exception returns false
        /// without raising the event.
        /// </summary>
        private bool IsServiceRunning()
        {
            try
            {
                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {

                    if (HandleServiceStopped != null)
                    {
                        HandleServiceStopped(this, new EventArgs());
                    }
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the connected network's gateway is the device's fixed address,
        /// whether or not the device accepts the built-in default credentials. A rejection opens
        /// the credentials screen, and acceptance fills those credentials in and goes straight to
        /// the network list.
        /// </summary>
        private bool ExecuteWifiPassthrough()
        {
            try
            {
                WifiDetails iResult = WifiManager.Instance.GetConnectedWifiDetails();

                if (iResult != null && iResult.GatewayIP == "10.10.10.254")
                {
                    if (!(objWifiPass.AuthenticateWifiDevice("admin","")))
                    {
                        ShowWifiScreen("WifiScreen1");
                        // Lets the newly shown screen paint before the method returns.
                        Application.DoEvents();
                    }
                    else
                    {
                        txtWifiUsername.Text = "admin";
                        txtWifiPassword.Text = "";
                        ShowWifiScreen("WifiScreen2");
                        RefreshWifiList();
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ExecuteWifiPassthrough: " + ex.Message);
                return false;
            }
        }
        #endregion Private Event Handlers

        #region Timer Events
        /// <summary>
        /// Acts as a one-shot delay: the first tick allows login and disables the timer, so it
        /// never fires again until it is re-enabled elsewhere.
        /// </summary>
        private void timer_LoginCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                bAllowLogin = true;
                timer_LoginCheck.Enabled = false;
            }
            catch
            {
            }
        }
        #endregion Timer Events

        #region Public Methods
        public void SetWinSizeProper()
        {
            SetWinSizeProper(0);
        }
        /// <summary>
        /// Shows the message label placed for the current screen, the counterpart of
        /// ResetSetWinSizes, which hides it. The label's top and height are set first, and each
        /// screen branch then repositions it.
        /// </summary>
        public void SetWinSizeProper(int shownet45error)
        {
            try
            {
                lblMessage_Loginfrm.Top = panel2.Bottom+20;
                lblMessage_Loginfrm.Height = CalcLabelHeight(lblMessage_Loginfrm);
                if (g_strWindowType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    // On the login screen the label moves into the login panel, 5 pixels below
                    // panel2 and 15 pixels wider than the password box, with the separator 14
                    // below it. The username box becomes editable when there is no switch-user
                    // picture, otherwise the picture is re-enabled.
                    lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                    lblMessage_Loginfrm.Width = textBox_Password.Width + 15;
                    lblMessage_Loginfrm.Location = new Point(sso_Panel.Left, panel2.Bottom + 5);
                    lblMessage_Loginfrm.Visible = true;
                    lblSeperator3.Top = lblMessage_Loginfrm.Bottom + 14;
                    if (!picSwitchUser.Visible)
                    {
                        textBox_Username.Enabled = true;
                        panel1.BackColor = Color.White;
                    }
                    else
                    {
                        picSwitchUser.Enabled = true;
                        picSwitchUser.BorderStyle = BorderStyle.None;
                        picSwitchUser.BackColor = Color.White;
                    }
                    Size = mainParent.dynamicPanel.Size;
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "SSO".ToLowerInvariant())
                {
                    // The SSO screen changes only when there is a message. Because the name field
                    // is enabled just before, the edit button ends up hidden.
                    if (lblMessage_Loginfrm.Text != "")
                    {
                        lblMessage_Loginfrm.Parent = ssoPanel;
                        lblMessage_Loginfrm.Width = sso_UserName.Width + 15;
                        lblMessage_Loginfrm.Location = new Point(normalLoginPanel.Left, ssoLoginBtn.Bottom + 25);
                        lblMessage_Loginfrm.Visible = true;
                        sso_UserName.Enabled = true;
                        panel3.BackColor = Color.White;
                        edit_SSOUser.Visible = !sso_UserName.Enabled;
                        if (edit_SSOUser.Visible)
                        {
                            edit_SSOUser.Enabled = true;
                            edit_SSOUser.BackColor = Color.White;
                        }
                        Size = mainParent.dynamicPanel.Size;
                        ssoPanel.Visible = true;
                    }
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    // On the credentials screen the panel ends 20 pixels below the connect button,
                    // and the label sits 5 below it.
                    panel_WifiLogin1_Lgn.Height = btnWifiConnect1_Lgn.Bottom + 20;
                    lblMessage_Loginfrm.Top = btnWifiConnect1_Lgn.Bottom + 5;
                    Height = panel_WifiLogin1_Lgn.Bottom + 10;
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    // On the network screen the final connect position is 20 pixels below the
                    // password box. The control height includes the message label's height, so the
                    // message is not cut off.
                    lblMessage_Loginfrm.Parent = panel_WifiLogin2_Lgn;
                    lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 25);
                    btnWifiConnect2_Lgn.Enabled = btnWifiConnect2_Lgn.Visible = true;
                    btnWifiConnect2_Lgn.Top = lblMessage_Loginfrm.Bottom + 7;
                    btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                    btnWifiRefresh_Lgn.Visible = btnWifiRefresh_Lgn.Enabled = true;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top;
                    panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 10;
                    Height = panel_WifiLogin2_Lgn.Bottom + 10 + lblMessage_Loginfrm.Height;

                }
                Size = mainParent.dynamicPanel.Size;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetWinSizeProper: " + ex.Message);
            }
        }
        #endregion Public Methods

        #region WIFI Panel
        /// <summary>
        /// Resets the layout, which clears any earlier message, and shows the connecting indicators
        /// before authenticating with the trimmed username and password. Success opens the network
        /// list, and failure shows an unlinked message through SetWinSizeProper.
        /// </summary>
        private void btnWifiConnect1_Lgn_Click(object sender, EventArgs e)
        {
            try
            {
                ResetSetWinSizes();
                lblWifiConnecting1_Lgn.Show();
                pictWifiConnecting1_Lgn.Show();
                if (objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text.Trim(), txtWifiPassword.Text.Trim()))
                {
                    ShowWifiScreen("WifiScreen2");
                    RefreshWifiList();
                }
                else
                {
                    lblMessage_Loginfrm.Text = "Authentication failed.";
                    // An empty link area keeps any part of the failure text from acting as a link.
                    lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    lblMessage_Loginfrm.Show();
                    SetWinSizeProper();
                }
                lblWifiConnecting1_Lgn.Hide();
                pictWifiConnecting1_Lgn.Hide();
                // Records the typed username in a comma-separated list in AutoComp.ini, whether or
                // not authentication succeeded. For example, a stored a,b and a typed c become
                // a,b,c. An empty store gives ,c in memory, which is written trimmed as c.
                try
                {
                    string str2 = string.Empty;
                    GlobalOperation obj = new GlobalOperation();
                    objUtil.ReadFromIni(obj.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", ref str2);
                    List<string> NetList = new List<string>(str2.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    #region Store list of WiFi details
                    // The append happens only for a name not already in the list, so repeated
                    // logins add no duplicates.
                    if (!NetList.Contains(txtWifiUsername.Text))
                    {
                        str2 += "," + txtWifiUsername.Text;
                        objUtil.WriteIntoIni(obj.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", str2.Trim(new[] { ',' }));
                    }
                    #endregion
                    txtWifiUsername.Invalidate();
                    // Rebuilds the username autocomplete from the stored list. Splitting with
                    // empty entries removed drops the leading comma left by an empty store.
                    if (!string.IsNullOrEmpty(str2.Trim(new[] { ',' })))
                    {
                        string[] UserBuffer = str2.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection coll = new AutoCompleteStringCollection();
                        coll.AddRange(UserBuffer);
                        txtWifiUsername.AutoCompleteCustomSource = coll;
                    }
                    NetList.Clear();
                }
                catch { }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Each selection change re-runs the password box layout for the newly selected network.
        /// </summary>
        private void listBox_WifiList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowWiFiPasswordtextbox();
        }

        /// <summary>
        /// Reloads networks from WifiManager and selects the first one again.
        /// </summary>
        private void btnWifiRefresh_Lgn_Click(object sender, EventArgs e)
        {
            try
            {
                RefreshWifiList();
            }
            catch
            {
            }
        }
        #endregion

    }
}
