/*
 * Runs the login form's full sign-in attempt and reacts to its result. Login_Click validates input
 * through CheckLoginData, records whether the account is SSO or not, and calls ConnectServer. On
 * success, SetGetPvtKey's return code decides whether to finish login or open the private-key
 * panel; the method then sends remote-logout and app-version commands over TCPClientWrapper. On
 * failure it parses the server result for a list of accounts, puts a link into the message label
 * and rebuilds the login or SSO panel. The class's currentLoginSource field is read during the
 * attempt and always reset to FROM_LOGIN_BUTTON in the finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Management;
using System.Windows;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

using Client.Properties;
using Client.BriveDor;
using Client.Utility;
using Client.BackupEngine;
using Client.Restore;
using Client.Common;

using GarviNix.TCP;
using GarviNix.EVS;
using GarviNix.Utility;
using System.ServiceProcess;

using AdvanceBackup;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using UserControls.Utility;
using StatusInfo = GarviNix.Utility.StatusInfo;
using UserControls;
using GarviNix.Comparer;
using System.Resources;

namespace Client.Forms
{
    public partial class Login : System.Windows.Forms.Form
    {
        /// <summary>
        /// The source argument decides whether the auto-login path is used, which remote-logout
        /// command is sent, and the value currentLoginSource takes once connecting starts.
        /// </summary>
        public void Login_Click(LoginSource source)
        {
            string sKeyError = string.Empty;
            int iPermission = 0;
            bool isAutoKickIn = false;
            // Per-attempt state is cleared first, so errors and usernames from an earlier attempt
            // do not leak into this one.
            m_ContLogin_Error = string.Empty;
            GlobalOperation gOpt = new GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(gOpt.sLogPath, gOpt.sEXEPath);
            prevuser = string.Empty;
            // The last signed-in username is read from the shared profile under the log path; the
            // auto-login branches below use it to find that account's own profile folder.
            objUtil.ReadUserProfile(gOpt.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "username", ref prevuser);

            try
            {
                // Clears the QuotaFrom key for the currently configured user; a matching clear for
                // the account that actually logs in runs after a successful connect.
                objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, gOpt.sUsername + "_QuotaFrom", "");
                lblMessage_Loginfrm.Text = string.Empty;
                lblMessage_Loginfrm.Visible = false;
                lblConnecting_Lgn.BringToFront();
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                FILEPATHNAME = gOpt.sAppPath + @"\";
                // active jobs found but user entered same username and password
                isAutoKickIn = bAutoLogin;
                // A non-empty combo means an earlier attempt returned several accounts and the
                // user picked one, so that choice replaces the typed username.
                if (cmbUserNames.Text != "")
                {
                    textBox_Username.Text = cmbUserNames.Text.Trim();
                    isAutoKickIn = true;
                }
                // On invalid input the waiting indicators are hidden and the method returns early;
                // the finally block still resets currentLoginSource.
                if (!CheckLoginData())
                {
                    if (lblMessage_Loginfrm.Text != "")
                        IsDisconnected = false;
                    sso_Progress.Visible = false;
                    flowLoginConnecting.Visible = false;
                    Cursor = System.Windows.Forms.Cursors.Default;
                    return;
                }
                if (APP_ID == "4")
                    flowLoginConnecting.Visible = true;
                // An interactive login records SSO (or non-SSO and non-Google) status under the
                // entered user's folder. Auto-login instead reads both flags back from the
                // previous user's folder.
                if (!bAutoLogin)
                {
                    if ((currentLoginSource == LoginSource.FROM_SSO_LOGIN) || ssoPanel.Visible)
                    {
                        sso_Progress.Visible = true;
                        IsItSSO = "1";
                        objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + sso_UserName.Text.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                    }
                    else
                    {
                        flowLoginConnecting.Visible = true;
                        IsItSSO = "0";
                        objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + textBox_Username.Text.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                        objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + textBox_Username.Text.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "0");
                    }
                }
                else
                {
                    objUtil.ReadUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + prevuser + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                    objUtil.ReadUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + prevuser + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);
                }
                string sMessage = string.Empty;
                string sTmpLoginResult = string.Empty;
                bool bIsLoginFail = false;
                // The username comes from the previous user for auto-login, from the SSO box for
                // SSO, and from the username box otherwise. Google login then blanks it.
                string username = "";
                if (bAutoLogin)
                    username = prevuser;
                else if (IsItSSO == "1")
                    username = sso_UserName.Text.Trim();
                else
                    username = textBox_Username.Text.Trim();
                // This reads currentLoginSource as it was set before this call. It is replaced by
                // source only afterwards, so the Google check reflects how the attempt was
                // started.
                bool isGoogleLogin = (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN) ? true : false;
                if (isGoogleLogin)
                    username = string.Empty;
                // secretPwd holds the password to put back into the box after the connect call.
                // For Google login it is empty, so the box is cleared.
                secretPwd = textBox_Password.Text.Trim();
                if (isGoogleLogin)
                    secretPwd = string.Empty;
                currentLoginSource = source;
                // ConnectServer gets the password box text, not secretPwd. It fills sMessage,
                // sTmpLoginResult, bIsLoginFail and iPermission through ref parameters. On success
                // sTmpLoginResult is used below as the account name and profile folder.
                if (ConnectServer(objUtil, gOpt, username, textBox_Password.Text.Trim(), ref sMessage, ref sTmpLoginResult, isAutoKickIn, source == LoginSource.FROM_AUTO_LOGIN_OTHERS ? true : false, ref bIsLoginFail, ref iPermission))
                {
                    textBox_Password.Text = secretPwd.Trim();
                    // SetGetPvtKey's result picks the next step: 0 and 3 complete the login, 1
                    // asks for an existing private key, and 2 or 4 offer a choice between default
                    // and private key.
                    int retval = SetGetPvtKey(sTmpLoginResult.Trim(), textBox_Password.Text.Trim(), objUtil, ref sKeyError);

                    // Clears the QuotaFrom key for the account name the server returned.
                    objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, sTmpLoginResult.Trim() + "_QuotaFrom", "");
                    if (retval == 0)
                    {
                        // Login is complete: user details are stored, the account combo is reset,
                        // the main window refreshes its backup image and upgrade state, and this
                        // form hides.
                        SetUserDetails(sTmpLoginResult, textBox_Password.Text.Trim(), sKeyError, true, true);
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                        Main_UI m_objUI = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                        m_objUI.ShowHideVisualImg(false, "backup", false);
                        m_objUI.IsShowUpgrade();
                        Hide();
                        SetLogin(true);
                    }
                    else if (retval == 1)
                    {
                        // retval 1 shows the private-key panel with the confirmation box hidden
                        // and only the private-key option enabled. The Continue button sits 38
                        // pixels below the key box.
                        Size = new System.Drawing.Size(375, 395);
                        textBox_PvtKeyCnf.Visible = false;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        btnContinue_Lgn.Location = new System.Drawing.Point(textBox_PvtKey.Right - btnContinue_Lgn.Width, textBox_PvtKey.Top + 38);
                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        InitialPanelSettings("PrivateKey", string.Empty);
                        panel_DisConnect.Visible = false;
                        textBox_PvtKey.Focus();
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new System.Drawing.Point(4, 35);
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                    }
                    else if (retval == 2 || retval == 4)
                    {
                        // retval 2 or 4 shows the key panel with both options enabled and default
                        // selected, so the key boxes start disabled. Continue sits 55 pixels down
                        // to leave room for the confirmation box.
                        Size = new System.Drawing.Size(375, 395);
                        textBox_PvtKeyCnf.Visible = true;
                        rbDefaultKey_Lgn.Checked = true;
                        textBox_PvtKey.Enabled = false;
                        textBox_PvtKeyCnf.Enabled = false;
                        btnContinue_Lgn.Location = new System.Drawing.Point(textBox_PvtKey.Right - btnContinue_Lgn.Width, textBox_PvtKey.Top + 55);
                        rbDefaultKey_Lgn.Enabled = true;
                        rbPrivateKey_Lgn.Enabled = true;
                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        ssoPanel.Visible = false;
                        // The two codes differ only in the panel mode passed on: 2 gives
                        // "PrivateKey" and 4 gives "ForcePrivateKey".
                        if (retval == 2)
                            InitialPanelSettings("PrivateKey", string.Empty);
                        else InitialPanelSettings("ForcePrivateKey", string.Empty);
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new System.Drawing.Point(4, 35);
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                    }
                    else if (retval == 3)
                    {
                        // retval 3 finishes login like retval 0, but passes "DEFAULTACCOUNT" in
                        // place of the key error text.
                        SetUserDetails(sTmpLoginResult.Trim(), textBox_Password.Text.Trim(), "DEFAULTACCOUNT", true, true);
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                        Main_UI mainUI = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                        mainUI.ShowHideVisualImg(false, "backup", false);
                        mainUI.IsShowUpgrade();
                        Hide();
                        SetLogin(true);
                    }

                    string isLoggedIn = string.Empty;
                    // This runs after any retval, including the private-key prompts.
                    // LoginCompleted is raised only when the shared profile's Loggedin value is
                    // exactly "1".
                    objUtil.ReadUserProfile(gOpt.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref isLoggedIn);

                    if (!string.IsNullOrEmpty(isLoggedIn) && isLoggedIn == "1")
                        if (LoginCompleted != null)
                            LoginCompleted(this, null);

                    string isRemoteLoggedOut = string.Empty;
                    objUtil.ReadUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + sTmpLoginResult.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref isRemoteLoggedOut);

                    // A pending RemoteLogout flag is cleared before the command is sent with its
                    // item payload, so it is handled only once.
                    if (isRemoteLoggedOut == "1")
                    {
                        objUtil.WriteUserProfile(gOpt.sAppPath + IBCOMMON + @"\" + sTmpLoginResult.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", string.Empty);
                        TCPCommand cmd = new TCPCommand(Commands.CLIENT_REMOTE_LOGOUT, @"<item disable=""0"" block=""0""/>");
                        TCPClientWrapper.Instance.SendMessage(cmd);
                    }
                    else
                    {
                        // With no pending flag, only the three interactive sources send the
                        // remote-logout command with an empty payload. Auto-login sources send
                        // nothing here.
                        switch (source)
                        {
                            case LoginSource.FROM_LOGIN_BUTTON:
                            case LoginSource.FROM_SSO_LOGIN:
                            case LoginSource.FROM_GOOGLE_LOGIN:
                                    TCPCommand cmd = new TCPCommand(Commands.CLIENT_REMOTE_LOGOUT, string.Empty);
                                    TCPClientWrapper.Instance.SendMessage(cmd);
                                break;
                        }
                    }
                    // The version request goes out after every successful connect, whatever path
                    // was taken above.
                    TCPCommand versioncmd = new TCPCommand(Commands.GET_APP_VERSION, string.Empty);
                    TCPClientWrapper.Instance.SendMessage(versioncmd);
                }
                else
                {
                    // For a Google attempt, a username box without "@" is refilled with the saved
                    // private username.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN && !textBox_Username.Text.Contains("@"))
                        textBox_Username.Text = strPvtUserName;
                    textBox_Password.Text = secretPwd.Trim();
                    // When ConnectServer reports a hard login failure, the form is just shown
                    // again. Message, link and panel setup below are skipped.
                    if (bIsLoginFail)
                    {
                        Show();
                        Activate();
                        return;
                    }

                    // Only a non-empty result without the listed error markers is read as an
                    // account list.
                    if (!string.IsNullOrEmpty(sTmpLoginResult) && !sTmpLoginResult.Contains("An Unknown error occured") && !sTmpLoginResult.Contains("too many rows") && !sTmpLoginResult.Contains("Error:"))
                    {
                        string[] separators = new string[] { "\r", "\n", " " };
                        // The 9 characters cut off are exactly the "Success: " prefix. Example:
                        // "Success: amy:active bo:cancel cy:active" becomes three tokens, and the
                        // combo gets "amy" and "cy".
                        if (sTmpLoginResult.StartsWith("Success: "))
                            sTmpLoginResult = sTmpLoginResult.Substring(9);
                        string[] accounts = sTmpLoginResult.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                        // With more than one token, only the tokens marked ":active" go into the
                        // combo, lowercased and with the marker removed.
                        if (accounts.Length > 1 && !sTmpLoginResult.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            cmbUserNames.Items.Clear();
                            cmbUserNames.Text = "";
                            foreach (string account in accounts)
                            {
                                if (account.ToLowerInvariant().Contains(":active"))
                                    cmbUserNames.Items.Add(account.ToLowerInvariant().Replace(":active", ""));
                            }
                            if (cmbUserNames.Items.Count >= 1)
                                cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                            // One active account is kept in strPvtUserName and the combo is
                            // emptied again. None keeps the typed username. Two or more show the
                            // combo over the username box, with the first one selected.
                            if (cmbUserNames.Items.Count == 1)
                            {
                                strPvtUserName = cmbUserNames.Items[0].ToString();
                                cmbUserNames.Text = "";
                                cmbUserNames.Items.Clear();
                            }
                            else if (cmbUserNames.Items.Count == 0)
                            {
                                strPvtUserName = textBox_Username.Text;
                            }
                            else if (cmbUserNames.Items.Count > 1)
                            {
                                cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                                cmbUserNames.Top = textBox_Username.Top;
                                cmbUserNames.Visible = true;
                            }
                        }
                        else if (sTmpLoginResult.ToLowerInvariant().Contains(":active"))
                        {
                            strPvtUserName = sTmpLoginResult = sTmpLoginResult.ToLowerInvariant().Replace(":active", "");
                        }
                        else if (sTmpLoginResult.ToLowerInvariant().Contains(":cancel"))
                        {
                            strPvtUserName = sTmpLoginResult = sTmpLoginResult.ToLowerInvariant().Replace(":cancel", "");
                        }
                    }

                    // Focus and the progress indicators follow the login type. Google also clears
                    // the password box.
                    if (IsItSSO == "1")
                    {
                        sso_UserName.Focus();
                        sso_Progress.Visible = true;
                    }
                    else
                    {
                        if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                        {
                            textBox_Username.Focus();
                            textBox_Password.Clear();
                            flowLoginConnecting.Visible = true;
                        }
                        else
                        {
                            textBox_Username.Focus();
                            flowLoginConnecting.Visible = true;
                        }
                    }
                    Cursor = System.Windows.Forms.Cursors.Default;
                    // The server message is shown only when it is non-empty.
                    lblMessage_Loginfrm.Text = sMessage;
                    lblMessage_Loginfrm.Visible = !string.IsNullOrEmpty(sMessage);

                    int NoIndex = 0;
                    #region LINK TEXT
                    var strPlan = LocalizationUtility.GetLocalizedMessage("MSG_PREF");

                    var strWWW = LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM");

                    var strClick = LocalizationUtility.GetLocalizedMessage("MSG_CLICK");

                    var strContact = LocalizationUtility.GetLocalizedMessage("MSG_CONTACT");

                    var strReActivate = LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE");

                    var strCliclkHere = LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE");

                    // The first localized phrase found in the message becomes the label's
                    // clickable area, checked in this order. A phrase found at index 0 fails the
                    // NoIndex > 0 test, so the earlier LinkArea is kept.
                    if (sMessage.Contains(strPlan))
                    {
                        NoIndex = sMessage.IndexOf(strPlan);
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, strPlan.Length);
                    }
                    else if (sMessage.Contains(strCliclkHere))
                    {
                        NoIndex = sMessage.IndexOf(strCliclkHere);
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, strCliclkHere.Length);
                    }
                    else if (sMessage.Contains(strWWW))
                    {
                        NoIndex = sMessage.IndexOf(strWWW);
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, strWWW.Length);
                    }
                    else if (sMessage.Contains(strClick))
                    {
                        NoIndex = sMessage.IndexOf(strClick);
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, strClick.Length);
                    }
                    else if (sMessage.Contains(strContact) && sMessage.Contains(strReActivate))
                    {
                        NoIndex = sMessage.IndexOf(strContact);
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, lblMessage_Loginfrm.Text.Length - NoIndex);
                    }
                    else if (sMessage.Contains("http://10.10.10.254"))
                    {
                        NoIndex = sMessage.IndexOf("http://10.10.10.254");
                        if (NoIndex > 0 && NoIndex <= sMessage.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(NoIndex, "http://10.10.10.254".Length);
                    }
                    else
                        lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    #endregion

                    if (sMessage != "")
                    {
                        IsDisconnected = false;
                    }

                    // iPermission 1 or 2 shows the download button for the runtime or the
                    // application, and the Tag records which one was meant. Any other value hides
                    // it.
                    if (iPermission == 1)
                    {
                        btn_downloadnet45.Visible = true;
                        btn_downloadnet45.Text = "Download .NET 4.5";
                        btn_downloadnet45.Tag = Convert.ToString("1");
                    }
                    else if (iPermission == 2)
                    {
                        btn_downloadnet45.Visible = true;
                        btn_downloadnet45.Text = "Download " + ELMERAIDRIVE;
                        btn_downloadnet45.Tag = Convert.ToString("2");
                    }
                    else
                        btn_downloadnet45.Visible = false;

                    Main_UI mainUI = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;

                    // SSO accounts rebuild the SSO panel and stop its progress bar. All others
                    // restore the standard login panel at its fixed position.
                    if (IsItSSO == "1")
                    {
                        InitialPanelSettings("SSO", string.Empty);
                        sso_Progress.Visible = false;
                    }
                    else
                    {
                        flowLoginConnecting.Visible = false;
                        panel_Login_Lgn.Visible = true;
                        InitialPanelSettings("Login", string.Empty);
                        panel_Login_Lgn.Location = new System.Drawing.Point(10, 17);
                    }
                    // The main window sets this form's position, and the size is then adjusted for
                    // the permission code, so the download button fits, before the form is shown.
                    mainUI.LoginLocation(this);
                    SetWinSizeProper(iPermission);
                    this.Show();
                    this.Activate();
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the trace log only and are not rethrown.
                objUtil.Write_Trace("Error in Login.Login_Click: " + ex.Message);
            }
            finally
            {
                // The reset runs on every exit path, so the next attempt starts as a login-button
                // attempt unless a caller sets the source first.
                currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;
            }
        }
        /// <summary>
        /// Builds an EVSEncode for the current user with the given operation type and application
        /// settings, then runs it. Failures are written to the trace log only.
        /// </summary>
        private void Encode_EVS(GarviNix.Utility.Util objUtil, string sOptType)
        {
            try
            {
                GarviNix.Utility.EVSEncode evsObj = new GarviNix.Utility.EVSEncode(UserDetails.GetUserDetailsObj().sUsername, sOptType, objUtil, UserDetails.IDRIVEAPPLICATION,UserDetails.GetUserDetailsObj().bIsRsyncUser);
                evsObj.cont_EVSEncode();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Encode_EVS, Reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs once per enabling: it allows login again and then turns its own timer off.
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
    }
}
