/*
 * Lays out the login window for each screen mode and handles its link labels, message links and
 * keyboard or paste input. ResetSetWinSizes places controls according to g_strWindowType and then
 * clears the message label. Mouse events on labels are routed through Labels_MouseUp, which
 * switches on the clicked label's Name. Depending on the label, it opens a web page, runs a
 * bandwidth test, toggles the bandwidth labels, or reaches the tray application. To reach the tray
 * application, several handlers look for a window titled UserDetails.strPrefWindow. If none
 * exists, they start the tray executable. Otherwise they send it a TCP command and bring it to the
 * front. Each handler catches its own exceptions and writes them to the trace log rather than
 * letting them escape.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Resources;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Management;
using System.Management.Automation;

using Microsoft.Win32;
using System.Management.Automation.Runspaces;
using UserControls;
using UserControls.Utility;
using GarviNix;
using GarviNix.Utility;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Connect;
using Client;
using Client.Utility;
using Client.ClientEVSOperations;
using GarviNix.Localization;
using Newtonsoft.Json.Linq;
using System.Web;

namespace Client.Forms
{
    public partial class LoginThinClient : ParentLogin
    {
        /// <summary>
        /// Repositions controls for the screen named by g_strWindowType, which is trimmed and
        /// compared without regard to case. The method ends by clearing and hiding
        /// lblMessage_Loginfrm, so callers must set any message after this call. The Login branch
        /// still reads that message before it is cleared.
        /// </summary>
        private void ResetSetWinSizes()
        {
            try
            {
                // Every branch below overwrites the form's height, by setting either Size or
                // Height, so this label-based height survives only when g_strWindowType matches
                // none of the four modes.
                this.Height = CalcLabelHeight(lblMessage_Loginfrm);

                if (g_strWindowType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    btn_downloadnet45.Visible = false;
                    this.Size = new Size(630, 470);
                    // Where the SSO label goes depends on whether a message is showing. With a
                    // message it sits 10 px under the message label; with none it sits 25 px under
                    // the remember-me checkbox.
                    if (lblMessage_Loginfrm.Text != "")
                    {
                        lbl_SSO.Top = lblMessage_Loginfrm.Bottom + 10;
                        lblSwitchAcc.Visible = false;
                    }
                    else
                    {
                        lblSwitchAcc.Visible = false;
                        lbl_SSO.Top = checkBox_RememberMe_Lgn.Bottom + 25;
                    }
                    btnLogin_Lgn.Enabled = true;

                    // The separator sits under the switch-account label when that label is
                    // visible, and under the login button otherwise. The signup link is then
                    // placed 15 px under the separator, so these lines must run in this order.
                    if (lblSwitchAcc.Visible)
                    {
                        lblSwitchAcc.Top = lbl_SSO.Bottom + 10;
                        lblSeperator3.Top = lblSwitchAcc.Bottom + 15;
                    }
                    else
                    {
                        lblSeperator3.Top = btnLogin_Lgn.Bottom + 10;
                    }
                    lblNewSignup_Lgn.Top = lblSeperator3.Bottom + 15;
                    this.Size = lblSwitchAcc.Visible ? new Size(630, 470) : new Size(630, 470);
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "PrivateKey".ToLowerInvariant())
                {
                    this.Size = new Size(630, 470);
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {

                    // Each value here is derived from the one before it. The connect button goes
                    // 25 px under the password box, the panel ends 28 px under the button, and the
                    // form ends 10 px under the panel. For example, a password box ending at 200
                    // puts the button top at 225. The width is left unchanged.
                    btnWifiConnect1_Lgn.Top = txtWifiPassword.Bottom + 25;
                    panel_WifiLogin1_Lgn.Height = btnWifiConnect1_Lgn.Bottom + 28;
                    this.Height = panel_WifiLogin1_Lgn.Bottom + 10;
                    lblWifiConnecting1_Lgn.Hide();
                    pictWifiConnecting1_Lgn.Hide();

                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    lblWifiConnecting2_Lgn.Hide();
                    pictWifiConnecting2_Lgn.Hide();

                    // The connect button goes 20 px under the password box when that box is shown,
                    // and 20 px under the network list otherwise. In both cases the message label
                    // is lined up 4 px left of the password box.
                    if (txtWifiNetworkPassword.Visible)
                    {
                        btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                        lblMessage_Loginfrm.Location = new Point((txtWifiNetworkPassword.Left) - 4, txtWifiNetworkPassword.Bottom + 25);
                    }
                    else
                    {
                        btnWifiConnect2_Lgn.Top = listBox_WifiList.Bottom + 20;
                        lblMessage_Loginfrm.Location = new Point((txtWifiNetworkPassword.Left) - 4, btnWifiConnect2_Lgn.Bottom + 15);
                    }
                    this.Size = new Size(630, 470);
                    // The refresh button and the connecting indicators take their positions from
                    // the connect button's top, so the button must be positioned first. The Height
                    // set below replaces the height from the Size assignment just above, while the
                    // width of 630 is kept.
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top;
                    lblWifiConnecting2_Lgn.Top = btnWifiConnect2_Lgn.Top + 16;
                    pictWifiConnecting2_Lgn.Top = btnWifiConnect2_Lgn.Top + 23;
                    panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 30;
                    this.Height = panel_WifiLogin2_Lgn.Bottom + 10;

                }

                // Leaves the message label empty and hidden for every mode. Any message text shown
                // earlier is lost here.
                lblMessage_Loginfrm.Text = "";
                lblMessage_Loginfrm.Visible = false;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Login.ResetSetWinSizes: " + e.Message);
            }
        }

        /// <summary>
        /// Asks the tray application to send an error report, after first hiding this form.
        /// FindWindow returns 0 when no preferences window is open. In that case the tray
        /// executable is started with the "senderr" argument, but only if it exists under sEXEPath.
        /// Otherwise the SENDERRREP command goes over TCP, only while IsServiceRunning is true, and
        /// that window is brought forward.
        /// </summary>
        private void lblSendErrReportClick()
        {
            try
            {
                // The DoEvents calls around Hide let pending window messages run, so the form is
                // actually hidden before the lookup and the process start.
                Application.DoEvents();
                this.Hide();
                Application.DoEvents();
                GlobalOperation objGlobalDetails = new GlobalOperation();
                int iWinORWinRuning = 0;
                String strWinExeName = "";
                iWinORWinRuning = FindWindow(null, UserDetails.strPrefWindow);
                strWinExeName = UserDetails.strTrayExeName;
                if (iWinORWinRuning == 0)
                {
                    if (File.Exists(objGlobalDetails.sEXEPath + strWinExeName))
                    {
                        Application.DoEvents();
                        Process.Start(objGlobalDetails.sEXEPath + strWinExeName, "senderr");
                        Application.DoEvents();
                    }
                }
                else
                {
                    if (IsServiceRunning())
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SENDERRREP, "WM_ERR_REP"));
                        SetForegroundWindow(iWinORWinRuning);
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.lblSendErrReport_Click: " + ex.Message);
                // The form is hidden again on failure, so the window disappears even when the
                // lookup or the process start throws.
                this.Hide();
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Runs on a thread pool thread, queued by Labels_MouseUp. The state argument is not used.
        /// The method picks a server, posts the user's credentials to it, and opens a browser page
        /// built from the token that the server returns. Whenever the post fails or the reply lacks
        /// the success marker, it falls back to opening HomeLink.
        /// </summary>
        private void Click_AccountSettings(object ignored)
        {
            GlobalOperation objGlobalDetails = new GlobalOperation();
            string strHTMLResult = "";
            bool bIsProxyEnabled = false;
            string serverName = "", strConfigServerName = "";
            string strServerParam = string.Empty;

            try
            {
                // An APP_ID of "1" selects the TomcatServerName resource. Every other value
                // selects the Server resource, which the profile lookup below may still replace.
                if (APP_ID == "1")
                {
                    serverName = ResourceDictionary.Resources.GetResource("TomcatServerName");
                }
                else
                {
                    serverName = ResourceDictionary.Resources.GetResource("Server");
                }
                // Builds the form body from the ServerParameters prefix followed by the
                // URL-encoded user name, password and op_type. HttpUtility.UrlEncode turns a space
                // into "+" and "&" into "%26", so "a b&c" is sent as "a+b%26c".
                strServerParam = ResourceDictionary.Resources.GetResource("ServerParameters") + HttpUtility.UrlEncode(objGlobalDetails.sUsername) + "&pwd=" + HttpUtility.UrlEncode(objGlobalDetails.sPassword) + "&op_type=account";
                // Application kinds 3 and 4 read SERVERNAME from the user's own profile folder,
                // which is sAppPath, then IBCOMMON, then the user name.
                if (UserDetails.IDRIVEAPPLICATION == 3 || UserDetails.IDRIVEAPPLICATION == 4)
                {
                    objUtil.ReadUserProfile(objGlobalDetails.sAppPath + IBCOMMON + "\\" + objGlobalDetails.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref strConfigServerName);
                    if (!string.IsNullOrEmpty(strConfigServerName))
                    {
                        if(!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // The server name is lower-cased before comparing, so one configured
                            // host matches in any letter case. That host is swapped for a fixed
                            // host; any other configured name is used as it is.
                            if(strConfigServerName.ToLowerInvariant() == "www.secondary-vendor.example")
                            {
                                serverName = "www5.secondary-vendor.example";
                            }
                            else
                            {
                                serverName = strConfigServerName;
                            }
                        }
                        else
                        {
                            // Rsync users always use the fixed host. They also get a different
                            // parameter prefix, ServerParametersrsync, while keeping the same
                            // credential fields.
                            serverName = "www5.secondary-vendor.example";
                            strServerParam = ResourceDictionary.Resources.GetResource("ServerParametersrsync") + HttpUtility.UrlEncode(objGlobalDetails.sUsername) + "&pwd=" + HttpUtility.UrlEncode(objGlobalDetails.sPassword) + "&op_type=account";
                        }
                    }
                    else if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        // When the profile has no server name and HomeLink is configured, that
                        // link is opened with the language code and the method returns without
                        // posting. If HomeLink is empty, the post still goes ahead.
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                        return;
                    }
                }
                bIsProxyEnabled = objGlobalDetails.GetProxyStatus();

                HttpConnect httpConnect = new HttpConnect(LOCALPATH, FILEPATHNAME);
                if (httpConnect.ExecutePost(serverName, strServerParam, "", bIsProxyEnabled, "POST", out strHTMLResult, "application/x-www-form-urlencoded"))
                {
                    // Only leading and trailing CR and LF characters are removed. The marker test
                    // uses Contains, so the marker may appear anywhere, and Replace removes every
                    // occurrence. For example, "SUCCESS:abc\r\n" becomes "abc".
                    strHTMLResult = strHTMLResult.Trim(new char[] { '\n', '\r' });
                    if (strHTMLResult.Contains("SUCCESS:"))
                    {
                        strHTMLResult = strHTMLResult.Replace("SUCCESS:", "");
                        if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                            {
                                if (UserDetails.IDRIVEAPPLICATION == 4)
                                {
                                    System.Diagnostics.Process.Start("https://" + serverName + ResourceDictionary.Resources.GetResource("SuccessLink") + strHTMLResult);
                                }
                                if (UserDetails.IDRIVEAPPLICATION == 1)
                                {
                                    // The language prefix is the part before the first hyphen, so
                                    // "en-US" yields "en".
                                    System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), strHTMLResult, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                }
                            }
                        }
                        else
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                            {
                                System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + strHTMLResult);
                            }
                        }
                    }
                    else
                    {
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                    }
                }
                else
                {
                    Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Click_AccountSettings: " + ex.Message);
            }
        }
        /// <summary>
        /// Hides the form, then opens the tray application's preferences. If no preferences window
        /// exists, the tray executable is started with no argument. If the window exists but the
        /// service is stopped, OnServiceStopped runs and nothing is sent or focused. Otherwise the
        /// NEWSUSER command is sent, the send is logged, and the window is brought forward.
        /// </summary>
        private void lblPreferencesClick()
        {
            try
            {
                this.Hide();
                GlobalOperation objGlobalDetails = new GlobalOperation();
                int iWinORWinRuning = 0;
                String strWinExeName = "";
                iWinORWinRuning = FindWindow(null, UserDetails.strPrefWindow);
                strWinExeName = UserDetails.strTrayExeName;
                if (iWinORWinRuning == 0)
                {
                    if (File.Exists(objGlobalDetails.sEXEPath + strWinExeName))
                    {
                        Process.Start(objGlobalDetails.sEXEPath + strWinExeName);
                    }
                }
                else
                {
                    if (Util.IsServiceStopped())
                    {
                        OnServiceStopped();
                        return;
                    }
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NEWSUSER, "WM_PREF"));
                    TCPServer.WriteLog("Preference Sent from mainui" + Environment.NewLine);
                    SetForegroundWindow(iWinORWinRuning);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.lblPreferences_Click: " + ex.Message);
            }
        }
        private void Login_VisibleChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Fills the credential fields and the remember-me box, and always turns auto-login off.
        /// The user name is also kept in strPvtUserName. lblMessage_LinkClicked prefers that stored
        /// value over the text box when it builds the reactivation link.
        /// </summary>
        public override void setLoginDetails(string strUserNameParam, string strPasswordParam, bool bRememberMe)
        {
            try
            {
                textBox_Username.Text = strUserNameParam;
                strPvtUserName = strUserNameParam;
                textBox_Password.Text = strPasswordParam;
                checkBox_RememberMe_Lgn.Checked = bRememberMe;
                bAutoLogin = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.setLoginDetails: " + ex.Message);
            }
        }
        /// <summary>
        /// Same as the three-argument overload, except that auto-login is taken from the caller
        /// instead of being forced off.
        /// </summary>
        public override void setLoginDetails(string strUserNameParam, string strPasswordParam, bool bRememberMe, bool bAutoLoginParam)
        {
            try
            {
                textBox_Username.Text = strUserNameParam;
                strPvtUserName = strUserNameParam;
                textBox_Password.Text = strPasswordParam;
                checkBox_RememberMe_Lgn.Checked = bRememberMe;
                bAutoLogin = bAutoLoginParam;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.setLoginDetails: " + ex.Message);
            }
        }
        /// <summary>
        /// Moves focus back to the user name box each time the form is activated.
        /// </summary>
        private void Login_Activated(object sender, EventArgs e)
        {
            try
            {
                textBox_Username.Focus();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Login_Activated: " + ex.Message);
            }
        }
        /// <summary>
        /// Chooses an action by the localized phrases found in the message text. The tests run in
        /// order and the first match wins, so text containing both the preferences phrase and a
        /// later phrase takes the proxy branch.
        /// </summary>
        private void lblMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                GlobalOperation objGlobalDetails = new GlobalOperation();
                if (lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_PREF"))
                    || lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE")))
                {
                    int iWinORWinRuning = 0;
                    iWinORWinRuning = FindWindow(null, UserDetails.strPrefWindow);
                    // With no preferences window open, the tray executable is started straight on
                    // its proxy tab. Otherwise the PREFPROXY command is sent, only while the
                    // service runs, and the window is focused either way.
                    if (iWinORWinRuning == 0)
                    {
                        Process.Start(objGlobalDetails.sEXEPath + UserDetails.strTrayExeName, "proxytab");
                    }
                    else
                    {
                        if (IsServiceRunning())
                        {
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.PREFPROXY, "WM_PREF_PROXY"));
                        }
                        SetForegroundWindow(iWinORWinRuning);
                    }

                }
                else if (lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM")))
                {
                    System.Diagnostics.Process.Start("http://www.primary-vendor.example/index.html");
                }
                else if (lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_WWW_IB_COM")))
                {
                    System.Diagnostics.Process.Start("http://www.secondary-vendor.example/index.html");
                }
                else if (lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_CLICK")))
                {
                    System.Diagnostics.Process.Start("http://www.primary-vendor.example/downloads/VendorSetup.exe");
                }
                else if (lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_CONTACT")) &&
                    lblMessage_Loginfrm.Text.Contains(LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE")))
                {
                    // The stored user name from setLoginDetails is used when it is set; otherwise
                    // the text box is used. The trimmed name is appended to ReActivateLink without
                    // encoding.
                    if (string.IsNullOrEmpty(strPvtUserName))
                    {
                        System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("ReActivateLink") + textBox_Username.Text.Trim());
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("ReActivateLink") + strPvtUserName.Trim());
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
        /// Handles special keys in the password box. A Space keystroke is swallowed. Ctrl+V is
        /// blocked when the clipboard text is longer than 255 characters; in that case a message is
        /// shown and the box is cleared. Text of exactly 255 characters still pastes. Ctrl+A
        /// selects all.
        /// </summary>
        private void textBox_Password_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Space)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                if (e.Control && e.KeyCode == Keys.V)
                {
                    if ((Clipboard.ContainsText()) && (Clipboard.GetText().Length > 255))
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PWDCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                        textBox_Password.Text = "";
                    }
                }
                if (e.Control && (e.KeyCode == Keys.A))
                {
                    textBox_Password.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Password_KeyDown: " + ex.Message);
            }
        }
        /// <summary>
        /// Shared paste helper for the password and key boxes. Clipboard text of up to 255
        /// characters is pasted after the text colour is set to black. Longer text is refused with
        /// a message chosen by the box's Name: any box other than textBox_Password gets the
        /// private-key message. Non-text clipboard contents do nothing.
        /// </summary>
        private void PasswordPaste(TextBox textbox)
        {
            try
            {
                if (Clipboard.ContainsText())
                {
                    if (Clipboard.GetText().Length <= 255)
                    {
                        textbox.ForeColor = Color.Black;
                        textbox.Paste();
                    }
                    else
                    {
                        if (textbox.Name == "textBox_Password")
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PWDCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                        }
                        else
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in PasswordPaste: " + ex.Message);
            }
        }
        /// <summary>
        /// Clears the confirm box when its text still exactly matches the literal prompt, so the
        /// typed character starts an empty value. The text colour is switched to black on every
        /// keypress.
        /// </summary>
        private void textBox_PvtKeyCnf_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                textBox_PvtKeyCnf.ForeColor = Color.Black;
                Application.DoEvents();
                if (textBox_PvtKeyCnf.Text == "Confirm Encryption Key")
                {
                    textBox_PvtKeyCnf.Text = "";
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_PvtKeyCnf_KeyPress: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs a bandwidth test of the given type, lower-cased to "download" or "upload", while
        /// the progress label is visible. The result is shown only when it is non-empty, is not the
        /// in-progress message, and the user is logged in.
        /// </summary>
        private void SpeedTest(string sType)
        {
            string strSpeed = "";
            lblBWTestProgress_Lgn.Visible = true;
            EVSGlobals objEvsGlobal = new EVSGlobals();
            GlobalOperation objGlobalDetails = new GlobalOperation();

            // This local Util hides the form's objUtil field, so the profile read and the catch
            // below both use this instance.
            Util objUtil = new Util(objGlobalDetails.sAppPath, objGlobalDetails.sEXEPath);
            string strPwdStatus = "";
            try
            {
                Backup.Controls.LoginControl objLogin;
                // Main_UI is fetched from OpenForms by name. If that form is not open, the next
                // line throws and the catch logs it.
                Main_UI frmMain = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                // Writes "0" to BWTest_term.txt through Main_UI before the test starts.
                frmMain.WriteTerminateFile("BWTest_term.txt", "0");
                EVSBWTest objBWTest = new EVSBWTest();
                strSpeed = objBWTest.cont_BWTest(sType.ToLowerInvariant());
                if ((strSpeed != "") && (strSpeed != LocalizationUtility.GetLocalizedMessage("MSG_BW_INPRGS")) && (UserDetails.GetUserDetailsObj().bLogedin))
                {
                    System.Windows.Forms.Application.DoEvents();
                    this.Hide();
                    System.Windows.Forms.Application.DoEvents();
                    // Looks for the key-verification failure phrase without regard to case, by
                    // lower-casing both strings. On a match, the private key screen replaces the
                    // usual result box.
                    if (strSpeed.ToLowerInvariant().LastIndexOf("encryption key verification has failed".ToLowerInvariant()) >= 0)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        objLogin = frmMain.frmLogin;
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "", MessageBoxFormButtons.OK);
                        objUtil.ReadUserProfile(objGlobalDetails.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref strPwdStatus);
                        // The private key screen opens with true when StatusKey is "1", empty or
                        // missing, and with false when it is "0". Any other value opens nothing.
                        // checkBox_RememberMe_Click writes the "0".
                        if (strPwdStatus == "1" || strPwdStatus == "" || strPwdStatus == null)
                        {
                            frmMain.ShowPrivateKeyScreen(objLogin, objGlobalDetails.sUsername, objGlobalDetails.sPassword, true, true);
                        }
                        else if (strPwdStatus == "0")
                        {
                            frmMain.ShowPrivateKeyScreen(objLogin, objGlobalDetails.sUsername, objGlobalDetails.sPassword, false, true);
                        }
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else
                    {
                        System.Windows.Forms.Application.DoEvents();
                        if (UserDetails.GetUserDetailsObj().bLogedin)
                        {
                            MessageBoxForm.Show(strSpeed, "", MessageBoxFormButtons.OK);
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }
                lblBWTestProgress_Lgn.Visible = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SpeedTest: " + ex.Message);
            }
        }
        /// <summary>
        /// Toggles the two bandwidth labels, with bBWTest tracking their state. Rsync users get no
        /// change at all.
        /// </summary>
        private void pic_ShowBWClick()
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    return;
                }
                if (!bBWTest)
                {
                    lblBWUpRate_Lgn.Visible = true;
                    lblBWDnRate_Lgn.Visible = true;
                    bBWTest = true;
                    // The upload label is right-aligned with the download label through its left
                    // margin. For example, a download label whose Right is 300 and an upload label
                    // 80 wide give a margin of 220.
                    lblBWUpRate_Lgn.Margin = new Padding((lblBWDnRate_Lgn.Right - lblBWUpRate_Lgn.Width), 0, 0, 0);
                }
                else
                {
                    lblBWUpRate_Lgn.Visible = false;
                    lblBWDnRate_Lgn.Visible = false;
                    bBWTest = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pic_ShowBW_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Both key fields are cleared on every change. Choosing the default key disables the two
        /// key boxes and greys their panels; clearing this choice enables them on white.
        /// </summary>
        private void rbDefaultKey_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                textBox_PvtKey.Text = "";
                textBox_PvtKeyCnf.Text = "";
                if (rbDefaultKey_Lgn.Checked)
                {
                    textBox_PvtKey.Enabled = false;
                    panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                    textBox_PvtKeyCnf.Enabled = false;
                    panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                }
                else
                {
                    textBox_PvtKey.Enabled = true;
                    panel_PvtKey.BackColor = Color.White;
                    textBox_PvtKeyCnf.Enabled = true;
                    panel_PvtKeyCnf.BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.rbDefaultKey_CheckedChanged: " + ex.Message);
            }
        }
        /// <summary>
        /// Mirrors rbDefaultKey_CheckedChanged for the other radio button. Both handlers run on
        /// each switch, and each clears the key fields.
        /// </summary>
        private void rbPrivateKey_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                textBox_PvtKey.Text = "";
                textBox_PvtKeyCnf.Text = "";
                if (rbPrivateKey_Lgn.Checked)
                {
                    textBox_PvtKey.Enabled = true;
                    panel_PvtKey.BackColor = Color.White;
                    textBox_PvtKeyCnf.Enabled = true;
                    panel_PvtKeyCnf.BackColor = Color.White;
                }
                else
                {
                    textBox_PvtKey.Enabled = false;
                    panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                    textBox_PvtKeyCnf.Enabled = false;
                    panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.rbPrivateKey_CheckedChanged: " + ex.Message);
            }
        }
        /// <summary>
        /// The tooltip text is set again on every hover, taken from the localized string.
        /// </summary>
        private void checkBox_RememberMe_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(checkBox_RememberMe_Lgn, ToolTips.GetLocalizationString("TT_REMEMBER"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.checkBox_RememberMe_MouseHover: " + ex.Message);
            }

        }
        private void pict_close_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(pict_close, ToolTips.GetLocalizationString("TT_CLOSE"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pict_close_MouseHover: " + ex.Message);
            }
        }
        /// <summary>
        /// Ctrl+A selects all text in the user name box.
        /// </summary>
        private void textBox_Username_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && (e.KeyCode == Keys.A))
                {
                    textBox_Username.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Username_KeyDown: " + ex.Message);
            }
        }
        /// <summary>
        /// The four Labels_Mouse handlers give the link labels their hover, normal and pressed
        /// colours. Because sender is cast with "as", a sender that is not a Label throws, and the
        /// catch logs it.
        /// </summary>
        private void Labels_MouseHover(object sender, EventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(106, 159, 197);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseHover: " + ex.Message);
            }
        }
        private void Labels_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(0, 113, 188);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseLeave: " + ex.Message);
            }
        }
        private void Labels_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(0, 66, 109);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseDown: " + ex.Message);
            }
        }
        /// <summary>
        /// Restores the normal colour, then acts only on a left-button release, switching on the
        /// label's Name. Names not listed here do nothing.
        /// </summary>
        private void Labels_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                Label label = sender as Label;
                label.ForeColor = Color.FromArgb(0, 113, 188);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    switch (label.Name)
                    {
                        case "lblNewSignup_Lgn":
                            StartProcess();
                            break;
                        case "ssoSignup":
                            StartProcess();
                            break;
                        case "lblForgotPassword_Lgn":
                            Process.Start(ResourceDictionary.Resources.GetResource("ForgotPasswordLink"));
                            break;
                        case "lblHelp_Lgn":
                            Application.DoEvents();
                            this.Hide();
                            Application.DoEvents();
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpDefaultLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Process.Start(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpDefaultLink"));
                            }
                            break;
                        case "lblSendErrReport_Lgn":
                            lblSendErrReportClick();
                            break;
                        case "lblAccSettings_Lgn":
                            Application.DoEvents();
                            this.Hide();
                            Application.DoEvents();
                            // Account settings is queued to the thread pool, so its HTTP post runs
                            // off the UI thread. The form is hidden first.
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(Click_AccountSettings));
                            break;
                        case "lblProxySettings_Lgn":
                            lblPreferencesClick();
                            break;
                        case "lblBWRate_Lgn":
                            pic_ShowBWClick();
                            break;
                        case "lblBWDnRate_Lgn":
                            // These lines pass the type already lower-cased. SpeedTest lower-cases
                            // it again, which has no further effect.
                            SpeedTest("Download".ToLowerInvariant());
                            break;
                        case "lblBWUpRate_Lgn":
                            SpeedTest("Upload".ToLowerInvariant());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseUp: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens Util.ProductSignUpLink, or the SignupLink resource when that value is null or
        /// empty. Exceptions are not caught here, so they reach the caller's catch in
        /// Labels_MouseUp.
        /// </summary>
        private void StartProcess()
        {
            string url = Util.ProductSignUpLink;

            if (string.IsNullOrEmpty(url))
            {
                url = ResourceDictionary.Resources.GetResource("SignupLink");
            }
            System.Diagnostics.Process.Start(url);
        }


        /// <summary>
        /// Returns true when SUPPORT_FILE exists in any of four places: FILEPATHNAME, its IBCOMMON
        /// subfolder, LOCALPATH, or its IBCOMMON subfolder. The checks stop at the first hit. Any
        /// exception yields false.
        /// </summary>
        public override bool ProceedWithOperation()
        {
            try
            {
                if ((File.Exists(FILEPATHNAME + SUPPORT_FILE)) ||
                   (File.Exists(FILEPATHNAME + IBCOMMON + "\\" + SUPPORT_FILE)) ||
                   (File.Exists(LOCALPATH + SUPPORT_FILE)) ||
                   (File.Exists(LOCALPATH + IBCOMMON + "\\" + SUPPORT_FILE)))
                {
                    return (true);
                }
                return (false);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ProceedWithOperation: " + ex.Message);
                return (false);
            }
        }
        /// <summary>
        /// Only unchecking the box writes anything: StatusKey "0" in the IBCOMMON profile under
        /// sLogPath. SpeedTest reads this value later. Checking the box writes nothing.
        /// </summary>
        private void checkBox_RememberMe_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobalDetails = new GlobalOperation();
            Util objUtil = new Util(objGlobalDetails.sLogPath, objGlobalDetails.sEXEPath);
            try
            {
                if (!checkBox_RememberMe_Lgn.Checked)
                {
                    objUtil.WriteUserProfile(objGlobalDetails.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "0");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.checkBox_RememberMe_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Only a left-button release acts. In PrivateKey mode, confirming ends the whole process;
        /// declining leaves the form open. Every other mode simply hides the form. The mode
        /// comparison here is exact and case-sensitive.
        /// </summary>
        private void pict_close_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                GlobalOperation objGlobalDetails = new GlobalOperation();
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (g_strWindowType == "PrivateKey")
                    {
                        if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOGINNOTSUCCESSFUL"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        {
                            System.Windows.Forms.Application.ExitThread();
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                            System.Windows.Forms.Application.Exit();
                        }
                    }
                    else
                    {
                        this.Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pict_close_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// Before login, asks whether to quit and exits the application on Yes. After login, it
        /// only hides the form. Any exception is swallowed without being logged.
        /// </summary>
        private void CloseForm()
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bLogedin == false)
                {
                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOGINNOTSUCCESSFUL"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        System.Windows.Forms.Application.Exit();
                    }
                }
                else
                {
                    this.Hide();
                }
            }
            catch
            {
            }
        }
    }
}
