/*
 * Runs a login attempt and handles what comes back from the server. Login_Click first validates
 * the input and updates the connecting UI. It writes SSO and Google flags into per-user ini
 * profiles and then calls ConnectServer. If that call fails, it parses the server message to fill
 * a multi-account picker and builds a clickable error label. If it succeeds, SetGetPvtKey reads
 * the stored encryption-key state and returns one of five codes, and each code opens a different
 * screen. IsOTPVerificationDone gates those screens behind a two-factor dialog, and the method
 * ends by sending commands over TCPClientWrapper. currentLoginSource, cmbUserNames, strPvtUserName
 * and secretPwd are shared across these steps, and the SSO-switch handlers at the end reset the
 * same login panels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backup;
using Newtonsoft.Json;
using Client.Utility;
using GarviNix.Logging;
using GarviNix.Utility;
using System.Security.Cryptography;
using GarviNix.TCP;
using Client.Controls;
using UserControls;
using UserControls.Utility;
using Client.Forms;
using Backup.Forms;
using System.Management;
using System.Web;
using Microsoft.Win32;

namespace Backup.Controls
{
    public partial class LoginControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Result codes of SetGetPvtKey, which Login_Click switches on. OtherError and
        /// InvalidCredentials both equal 1, so an exception inside SetGetPvtKey returns the same
        /// code as a missing or undecryptable key. Login_Click then shows the private-key entry
        /// screen for either case.
        /// </summary>
        enum ErrorMessage
        {
            LoginValidated = 0,
            OtherError = 1,
            InvalidCredentials = 1,
            NeedPassword = 2,
            OnlyPasswordNull = 3,
            RestServiceAccess = 4
        }

        /// <summary>
        /// Every exit path goes through the finally block, including early returns and caught
        /// exceptions. That block resets currentLoginSource to FROM_LOGIN_BUTTON, so each call must
        /// pass its own source again.
        /// </summary>
        public void Login_Click(LoginSource source)
        {
            string sOut = string.Empty;
            int iIsRecordUpdated = 0;
            bool isAutoLogin = false;
            m_ContLogin_Error = "";
            VisibilitiesOnLoginClick();
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath); // STH_WIN_016
            prevuser = string.Empty;
            // prevuser comes from the "username" key of the common ini under sLogPath. It is the
            // login name for automatic logins and the profile folder from which their SSO and
            // Google flags are read.
            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "username", ref prevuser);
            try
            {
                objUtil.Write_Trace("Login_Click calling from LoginControl: ");
                // The source is announced before CheckLoginData runs, so listeners see it even
                // when the input is then rejected.
                if (LoginSourceChanged != null)
                {
                    LoginSourceChanged(source);
                }
                // Clears the quota-origin key for the user held in GlobalOp.sUsername. The same
                // key is cleared for the server-confirmed name after a successful connect.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, GlobalOp.sUsername + "_QuotaFrom", "");
                lblMessage_Loginfrm.Text = "";
                lblMessage_Loginfrm.Visible = false;
                lblConnecting_Lgn.BringToFront();
                Cursor = Cursors.WaitCursor;
                FILEPATHNAME = GlobalOp.sAppPath + "\\";
                isAutoLogin = bAutoLogin;
                // Non-empty picker text means an account was chosen from the list filled by an
                // earlier failed attempt. That name is copied into the username box and the
                // attempt counts as automatic for ConnectServer. bAutoLogin keeps its own value,
                // so the profile and username choices below still follow bAutoLogin.
                if (cmbUserNames.Text != "")
                {
                    textBox_Username.Text = cmbUserNames.Text.Trim();
                    isAutoLogin = true;
                    cmbUserNames.Visible = false;
                }
                // When validation fails, the progress UI is rolled back and the picker is
                // re-enabled. IsDisconnected is cleared only if validation left a message in the
                // label.
                if (!CheckLoginData())
                {

                    if (lblMessage_Loginfrm.Text != "")
                    {
                        IsDisconnected = false;

                    }
                    sso_Progress.Visible = false;
                    label1.Visible = false;
                    flowLoginConnecting.Visible = false;

                    Cursor = Cursors.Default;
                    cmbUserNames.Enabled = true;
                    return;
                }
                if (APP_ID == "4")
                {
                    flowLoginConnecting.Visible = true;
                }
                // Manual attempts record per user whether the account is SSO, and the normal path
                // also clears the Google flag. Automatic attempts instead read these flags back
                // from prevuser's folder, where an earlier manual attempt stored them.
                if (!bAutoLogin)
                {
                    if (currentLoginSource == LoginSource.FROM_SSO_LOGIN || ssoPanel.Visible)
                    {
                        panel2.Visible = false;
                        sso_Progress.Visible = true;
                        label1.Visible = true;
                        button_CancelSSOSignIN.Visible = true;
                        bCancelSSOLogin = false;
                        IsItSSO = "1";
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sso_UserName.Text.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                    }
                    else
                    {
                        panel2.Visible = false;
                        lblConnecting_Lgn.Visible = true;
                        flowLoginConnecting.Visible = true;

                        if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                        {
                            buttonCloseConnecting_Lgn.Visible = true;
                            bCancelGoogleLogin = false;
                        }
                        // Places the animated indicator 5 px to the right of the "connecting"
                        // label.
                        flowLoginConnecting.Location = new Point(lblConnecting_Lgn.Right + 5, flowLoginConnecting.Location.Y);

                        IsItSSO = "0";
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + textBox_Username.Text.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + textBox_Username.Text.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "0");
                    }
                }
                else
                {
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + prevuser + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + prevuser + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);
                }

                string error = string.Empty;        // This holds the result from Connect function
                string outputmsg = string.Empty;    // This holds the result from Connect function
                bool bPwdLocked = false;
                // For an automatic login the name comes from prevuser. Otherwise it comes from the
                // SSO field when IsItSSO is "1", else from the username box. For Google sources it
                // is then blanked.
                string loginUsername = (bAutoLogin ? prevuser : (IsItSSO == "1" ? sso_UserName.Text.Trim() : textBox_Username.Text.Trim()));
                // These Google checks read currentLoginSource before it is assigned from source
                // below, so they see the value it held on entry to this point.
                if(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    loginUsername = string.Empty; //gmail login no need userid
                }
                secretPwd= textBox_Password.Text.Trim();
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    secretPwd = string.Empty;//gmail login no need password
                }
                currentLoginSource = source;
                // A false result means the connection failed, and error and outputmsg then hold
                // the server's messages. On success, outputmsg carries the account name, which is
                // used as the profile folder and as the key-lookup user from here on.
                if (!ConnectServer(objUtil, // this is the connect to server call
                                GlobalOp,
                                loginUsername,
                                textBox_Password.Text.Trim(),
                                ref error,
                                ref outputmsg,
                                isAutoLogin,
                                source == LoginSource.FROM_AUTO_LOGIN_OTHERS,
                                ref bPwdLocked,
                                ref iIsRecordUpdated))
                {
                    // A Google attempt can leave a non-email value in the username box. In that
                    // case the box is restored from strPvtUserName.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN && !textBox_Username.Text.Contains('@'))
                    {
                        textBox_Username.Text = strPvtUserName;
                    }
                    textBox_Password.Text = secretPwd.Trim();
                    cmbUserNames.Enabled = true;
                    panel1.BackColor = Color.White;
                    
                    // After a failed automatic or picked-account attempt, the account picker is
                    // shown again if it still has entries.
                    if (isAutoLogin && cmbUserNames.Items.Count > 0)
                    {
                        cmbUserNames.Visible = true;
                        lgnMultiAccCancel.Enabled = true;
                    }
                    // With the password locked, the control is only shown. The connecting
                    // indicators and error label are left as they are.
                    if (bPwdLocked)
                    {
                        Show();
                        return;
                    }

                    // Messages that look like server errors are skipped. Only informational text
                    // is parsed for account names.
                    if (!string.IsNullOrEmpty(outputmsg) && !outputmsg.Contains("An Unknown error occured") && !outputmsg.Contains("too many rows") && !outputmsg.Contains("Error:"))
                    {
                        string[] separator = new string[] { "\r", "\n", " " };
                        // "Success: " is 9 characters long, so Substring(9) removes exactly that
                        // prefix.
                        if (outputmsg.StartsWith("Success: "))
                        {
                            outputmsg = outputmsg.Substring(9);
                        }
                        string[] split = outputmsg.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        if (split.Length > 1 && !outputmsg.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            cmbUserNames.Items.Clear();
                            cmbUserNames.Text = "";
                            foreach (string item in split)
                            {
                                if (item.ToLowerInvariant().Contains(":active"))
                                {
                                    cmbUserNames.Items.Add(item.ToLowerInvariant().Replace(":active", ""));
                                }
                            }
                            if(cmbUserNames.Items.Count >= 1)
                            {
                                cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                            }
                            // With exactly one active account, the picker is emptied again and the
                            // name is kept in strPvtUserName. That name is the single active
                            // entry, lower-cased and without ":active".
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
                            else if(cmbUserNames.Items.Count > 1)
                            {
                                cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                                cmbUserNames.Top = textBox_Username.Top;
                                cmbUserNames.Visible = true;
                                cmbUserNames.Location = new Point(panel1.Location.X + 1, panel1.Location.Y + 3);

                                int desiredHeight = 22; // Desired visible height
                                SetComboBoxHeight(cmbUserNames.Handle, desiredHeight);
                                cmbUserNames.Refresh();
                                lgnMultiAccCancel.Visible = true;
                                lgnMultiAccCancel.Enabled = true;
                                btnLogin_Lgn.Location = new System.Drawing.Point(lgnMultiAccCancel.Location.X - btnLogin_Lgn.Width - 5, lgnMultiAccCancel.Location.Y);
                            }
                        }else if(outputmsg.ToLowerInvariant().Contains(":active"))
                        {
                            strPvtUserName = outputmsg = outputmsg.ToLowerInvariant().Replace(":active", "");
                        }
                        else if (outputmsg.ToLowerInvariant().Contains(":cancel"))
                        {
                            strPvtUserName = outputmsg = outputmsg.ToLowerInvariant().Replace(":cancel", "");
                        }
                    }

                    if (IsItSSO == "1")
                    {
                        sso_UserName.Focus();
                        sso_Progress.Visible = true;
                        label1.Visible = true;
                    }
                    else if(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    {
                        // In the Google case the login button takes the cancel button's position
                        // and both input boxes are re-enabled.
                        btnLogin_Lgn.Location = lgnMultiAccCancel.Location;
                        textBox_Password.Clear();//temporarily cleared after gmail changes
                        flowLoginConnecting.Visible = true;
                        textBox_Username.Enabled = true;
                        textBox_Password.Enabled = true;
                        textBox_Username.Focus();
                       
                    }
                    else
                    {
                        textBox_Username.Focus();
                        flowLoginConnecting.Visible = true;
                        lblConnecting_Lgn.Visible = true;
                    }
                    Cursor = Cursors.Default;
                    // The label is shown only when ConnectServer returned error text.
                    lblMessage_Loginfrm.Text = error;
                    lblMessage_Loginfrm.Visible = !string.IsNullOrEmpty(error);
                    // Only the first phrase found, in the order tested below, becomes a link. The
                    // start index must be above 0, so a phrase at the very beginning leaves
                    // LinkArea as it was. Example: a phrase of length 10 found at index 12 gives
                    // LinkArea(12, 10).
                    int iStart = 0;
                    string strPref = LocalizationUtility.GetLocalizedMessage("MSG_PREF");
                    string strToWww = LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM");
                    string strToTryCheck = LocalizationUtility.GetLocalizedMessage("MSG_CLICK");
                    string strToContact = LocalizationUtility.GetLocalizedMessage("MSG_CONTACT");
                    string strToReActivate = LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE");
                    string strTohere = LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE");
                    if (error.Contains(strPref))
                    {
                        iStart = error.IndexOf(strPref);
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, strPref.Length);
                        }
                    }
                    else if (error.Contains(strTohere))
                    {
                        iStart = error.IndexOf(strTohere);
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, strTohere.Length);
                        }
                    }
                    else if (error.Contains(strToWww))
                    {
                        iStart = error.IndexOf(strToWww);
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, strToWww.Length);
                        }
                    }
                    else if (error.Contains(strToTryCheck))
                    {
                        iStart = error.IndexOf(strToTryCheck);
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, strToTryCheck.Length);
                        }
                    }
                    else if (error.Contains(strToContact) && error.Contains(strToReActivate))
                    {
                        lblMessage_Loginfrm.Text = lblMessage_Loginfrm.Text.Insert(error.IndexOf(strToContact), Environment.NewLine);
                        iStart = error.IndexOf(strToContact);
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, lblMessage_Loginfrm.Text.Length - iStart);
                        }
                    }
                    else if (error.Contains("http://10.10.10.254"))
                    {
                        iStart = error.IndexOf("http://10.10.10.254");
                        if (iStart > 0 && iStart <= error.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, "http://10.10.10.254".Length);
                        }
                    }
                    else
                    {
                        lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    }

                    // When an automatic login fails with exactly this English message, the stored
                    // 2FA flag is set to "1". The next IsOTPVerificationDone call then asks the
                    // server about two-factor status.
                    if (bAutoLogin && error.Equals("Unable to connect to server. Reason: Username or password mismatch"))
                    {
                        objUtil.Set2FAValue(loginUsername, "1");
                    }
                    if (error != "")
                    {
                        IsDisconnected = false;
                    }
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    // Resets SSO progress or the normal connecting indicators and returns to the
                    // matching panel.
                    if (IsItSSO == "1")
                    {
                        InitialPanelSettings("SSO", "");
                        sso_Progress.Visible = false;
                        label1.Visible = false;
                        button_CancelSSOSignIN.Visible = false;
                        bCancelSSOLogin = false;
                    }
                    else
                    {
                        flowLoginConnecting.Visible = false;
                        lblConnecting_Lgn.Visible = false;
                        buttonCloseConnecting_Lgn.Visible = false;
                        panel_Login_Lgn.Visible = true;
                        InitialPanelSettings("Login", "");
                    }
                    // iIsRecordUpdated comes back from ConnectServer and sizes the window. The
                    // parent resize handler is then called with null arguments to redo the layout.
                    SetWinSizeProper(iIsRecordUpdated);
                    MainParent_HandleWindowResize(null, null);
                    Show();
                    return;
                }
                else
                {
                    // Puts secretPwd back into the box. For a Google source secretPwd was emptied
                    // earlier, so the box ends up blank.
                    textBox_Password.Text = secretPwd.Trim();

                    // sOut receives the decrypted private key when one is stored, otherwise an
                    // empty string. SetGetPvtKey may also overwrite the username and password
                    // boxes.
                    int iIsLoginValidated = SetGetPvtKey(outputmsg.Trim(), textBox_Password.Text.Trim(), objUtil, ref sOut);
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, outputmsg.Trim() + "_QuotaFrom", "");
                    // Each outcome below first runs the two-factor check, but only when
                    // mainParent.IsLoadComplete is true. During parent loading the check is
                    // skipped. A failed check returns early, re-showing the account picker for
                    // automatic attempts that still have entries.
                    if (iIsLoginValidated == 0)  //Login Validated
                    {
                        
                        if (mainParent.IsLoadComplete && !IsOTPVerificationDone(objUtil, outputmsg))
                        {
                            if (isAutoLogin && cmbUserNames.Items.Count > 0)
                            {
                                cmbUserNames.Visible = true;
                                lgnMultiAccCancel.Enabled = true;
                                picSwitchUser.Visible = false;
                            }
                            return;
                        }                       
                        // Completes the login with the key loaded into sOut and hides this
                        // control.
                        SetUserDetails(outputmsg, textBox_Password.Text.Trim(), sOut, true, true);                        
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                        mainParent.ShowHideVisualImg(false, "backup", false);
                        mainParent.IsShowUpgrade();
                        mainParent.SetAfterLoginVisibilties();
                        SetLogin(true);
                        Hide();
                    }
                    else if (iIsLoginValidated == 1) //Show Private Key Screen
                    {
                        if (mainParent.IsLoadComplete &&  !IsOTPVerificationDone(objUtil, outputmsg))
                        {
                            if (isAutoLogin && cmbUserNames.Items.Count > 0)
                            {
                                cmbUserNames.Visible = true;
                                lgnMultiAccCancel.Enabled = true;
                                picSwitchUser.Visible = false;
                            }
                            return;
                        }
                        Size = mainParent.dynamicPanel.Size;
                        panel_PvtKeyCnf.Visible = false;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        InitialPanelSettings("PrivateKey", "");                        
                        ChangeForPrivateEnc(true);
                        panel_DisConnect.Visible = false;
                        textBox_PvtKey.Focus();
                        panel_DisConnect.Visible = false;
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";

                    }
                    else if (iIsLoginValidated == 2 || iIsLoginValidated == 4) //Show Private Key Screen CONFIGURATION
                    {
                        if (mainParent.IsLoadComplete &&  !IsOTPVerificationDone(objUtil, outputmsg))
                        {
                            if (isAutoLogin && cmbUserNames.Items.Count > 0)
                            {
                                cmbUserNames.Visible = true;
                                lgnMultiAccCancel.Enabled = true;
                                picSwitchUser.Visible = false;
                            }
                            return;
                        }
                        panel_PvtKeyCnf.Visible = true;
                        rbDefaultKey_Lgn.Checked = true;
                        textBox_PvtKey.Enabled = false;
                        panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                        textBox_PvtKeyCnf.Enabled = false;
                        panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                        rbDefaultKey_Lgn.Enabled = true;
                        rbPrivateKey_Lgn.Enabled = true;

                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        ssoPanel.Visible = false;
                        if (iIsLoginValidated == 2)
                        {
                            InitialPanelSettings("PrivateKey", "");
                        }
                        else
                        {
                            InitialPanelSettings("ForcePrivateKey", "");
                        }
                        panel_DisConnect.Visible = false;
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                    }
                    else if (iIsLoginValidated == 3)
                    {
                        if (mainParent.IsLoadComplete && !IsOTPVerificationDone(objUtil, outputmsg))
                        {
                            if (isAutoLogin && cmbUserNames.Items.Count > 0)
                            {
                                cmbUserNames.Visible = true;
                                lgnMultiAccCancel.Enabled = true;
                                picSwitchUser.Visible = false;
                            }
                            return;
                        }
                        objUtil.Write_Trace("Calling SetUserDetails for default account");
                        SetUserDetails(outputmsg.Trim(), textBox_Password.Text.Trim(), "DEFAULTACCOUNT", true, true);
                        cmbUserNames.Visible = false;
                        cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                        mainParent.ShowHideVisualImg(false, "backup", false);
                        mainParent.IsShowUpgrade();
                        mainParent.SetAfterLoginVisibilties();
                        SetLogin(true);
                    }

                    // The steps below run after every outcome, including codes 1, 2 and 4, where
                    // key screens are still open. LoginCompleted is raised only when the common
                    // profile's Loggedin value is "1".
                    string sLoggedIn = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref sLoggedIn);
                    if (!string.IsNullOrEmpty(sLoggedIn) && sLoggedIn == "1")
                    {
                        if (LoginCompleted != null)
                            LoginCompleted(this, null);
                    }

                    // If a remote logout is flagged, the flag is cleared first, so the restore
                    // command with the disable/block payload is sent once. Without the flag, only
                    // manual, SSO and Google sources send the command, with an empty payload, and
                    // automatic sources send none.
                    string sRemoteLogout = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + outputmsg.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref sRemoteLogout);
                    if (sRemoteLogout == "1")
                    {
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + outputmsg.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", string.Empty);
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CLOUD_RESTORE_FIRST_LOGIN, "<item disable=\"0\" block=\"0\"/>"));
                    }
                    else
                    {
                        if (source == LoginSource.FROM_LOGIN_BUTTON || source == LoginSource.FROM_SSO_LOGIN || source == LoginSource.FROM_GOOGLE_LOGIN)
                        {
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CLOUD_RESTORE_FIRST_LOGIN, string.Empty));
                        }
                    }
                    // Sent every time a connect succeeds and no exception occurs.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.LOAD_USER_WINDOW, string.Empty));
                }
            }
            catch (Exception exception)
            {
                objUtil.Write_Trace("Error in Login.Login_Click: " + exception.Message);
            }
            finally
            {
                currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;
            }
        }

        /// <summary>
        /// Returns true when login may continue. Callers treat false as "stop here", and every
        /// false path has already reset the picker, password box and connecting indicators.
        /// </summary>
        bool IsOTPVerificationDone(Util objUtil, string strEmailUser)
        {
            using OTPVerifyWindow dlgOTPVeryWindow = new OTPVerifyWindow(strEmailUser, FILEPATHNAME, LOCALPATH);
            dlgOTPVeryWindow.userName = strEmailUser;
            dlgOTPVeryWindow.password = textBox_Password.Text.Trim();
            GlobalOperation GlobalOp = new GlobalOperation();
            // A pending computer-deletion notice sets the 2FA flag to "1" before it is read below,
            // which forces the server check.
            CheckComputerDeleted(strEmailUser, GlobalOp);
            string s2FAValue = objUtil.Get2FAValue(dlgOTPVeryWindow.userName);
            //To check if 2FA is enabled
            objUtil.Write_Trace(" Is2faenabled - " + s2FAValue);
            // A stored flag of "1", or none at all, triggers a server check. Any other stored
            // value returns true with no server contact.
            if (s2FAValue == "1" || string.IsNullOrEmpty(s2FAValue))
            {
                if (dlgOTPVeryWindow.Check2FAEnable())
                {
                    objUtil.Write_Trace("OTP enabled in server ");
                    // Errors while showing the dialog are ignored. The outcome then depends only
                    // on validationSucess as the dialog left it.
                    try
                    {
                        dlgOTPVeryWindow.SetPositions();
                        dlgOTPVeryWindow.ShowDialog(this);
                    }
                    catch (Exception)
                    {

                    }
                    if (!dlgOTPVeryWindow.validationSucess)
                    {
                        lblConnecting_Lgn.Visible = false;
                        picSwitchUser.Visible = true;
                        picSwitchUser.Enabled = true;
                        picSwitchUser.BorderStyle = BorderStyle.None;
                        picSwitchUser.BackColor = Color.White;
                        flowLoginConnecting.Visible = false;
                        textBox_Password.Text = string.Empty;
                        cmbUserNames.Enabled = true;
                        return false;
                    }
                }
                else
                {
                    // A server status of zero shows the OTP note and stops the login. The password
                    // box is cleared in this case too.
                    if (dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.TwoFAstatusZero)
                    {
                        lblConnecting_Lgn.Visible = false;
                        picSwitchUser.Visible = true;
                        picSwitchUser.Enabled = true;
                        picSwitchUser.BorderStyle = BorderStyle.None;
                        picSwitchUser.BackColor = Color.White;
                        flowLoginConnecting.Visible = false;
                        textBox_Password.Text = string.Empty;
                        OtpWindowNote.Visible = true;//ok button is pressed by defaut when this note is displayed, so no need to display again after pressing ok.
                        cmbUserNames.Enabled = true;
                        return false;
                    }
                    // Only the listed error codes stop the login. Any other errorMessage value
                    // falls through to return true.
                    if ((dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.NameResolutionFailure)
                        || (dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.TwoFAdetailsfailed)
                         || (dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.AttemptsExceeded)
                          || (dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.TwoFAEmailnull)
                        || (dlgOTPVeryWindow.errorMessage == OTPVerifyWindow.ErrorMessage.Other))
                    {
                        int iStart = 0;
                        string strTohere = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                        // The link covers "click here" only when that text appears after index 0
                        // in the localized message. For example, an index of 25 gives LinkArea(25,
                        // 10). If the text is absent, IndexOf returns -1 and no link is set.
                        iStart = strTohere.IndexOf("click here");
                        if (iStart > 0 && iStart <= strTohere.Length)
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(iStart, "click here".Length);
                        }
                        lblMessage_Loginfrm.Text = strTohere;
                        lblMessage_Loginfrm.Visible = true;
                        textBox_Password.Text = string.Empty;
                        lblConnecting_Lgn.Visible = false;
                        picSwitchUser.Visible = true;
                        picSwitchUser.Enabled = true;
                        picSwitchUser.BorderStyle = BorderStyle.None;
                        picSwitchUser.BackColor = Color.White;
                        flowLoginConnecting.Visible = false;
                        cmbUserNames.Enabled = true;
                        lblConnecting_Lgn.Visible = false;
                        buttonCloseConnecting_Lgn.Visible = false;
                        panel_Login_Lgn.Visible = true;
                        SetWinSizeProper();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the deletion-pending flag from the user's folder under sLogPath, using the
        /// control's objUtil field rather than a passed-in instance. A value of "1" sets the user's
        /// 2FA flag to "1".
        /// </summary>
        void CheckComputerDeleted(string strUsername, GlobalOperation GlobalOp)
        {
            string strDelBit = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", ref strDelBit);
            if (strDelBit == "1")
            {
                objUtil.Set2FAValue(strUsername, "1");
            }

        }

        private void SetComboBoxHeight(IntPtr comboBoxHandle, int comboBoxDesiredHeight)
        {
        }

        /// <summary>
        /// Maps stored key settings to an ErrorMessage code and writes the decrypted key to
        /// strPvtKey. Empty name or password gives 1. KEYSTATUS "set" with KEYTYPE "private" loads
        /// the key, or gives 1 if none can be loaded; with "default" it gives 3. KEYSTATUS "not
        /// set" gives 4 if SUBACC_ENC_FLAG is "y", otherwise 2. All other cases give 0.
        /// </summary>
        public int SetGetPvtKey(string strUserName, string strPassword, Util objUtil, ref string strPvtKey)
        {
            string sEncType = string.Empty;
            string sKeyStatus = string.Empty;
            strPvtKey = string.Empty;
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                if (strUserName.Trim() == string.Empty || strPassword.Trim() == string.Empty)
                {
                    return (int)ErrorMessage.InvalidCredentials;
                }
                // The username box is replaced by the profile name unless it already holds an
                // email-style value with '@'. The password box is always replaced.
                if (!textBox_Username.Text.Contains('@'))
                {
                    textBox_Username.Text = strUserName;
                }
                textBox_Password.Text = strPassword;
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref sKeyStatus);
                // Status and type comparisons ignore case and surrounding spaces. Exact equality
                // keeps "SET" and "NOT SET" apart.
                if (sKeyStatus.Trim().ToLowerInvariant() == "SET".ToLowerInvariant())
                {
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref sEncType);
                    if (sEncType.Trim().ToLowerInvariant() == "PRIVATE".Trim().ToLowerInvariant())
                    {
                        // The key file in the user's profile folder is tried first. An empty
                        // decryption result counts as no key.
                        if (File.Exists(GlobalOp.sLogPath + IBCOMMON + "\\" + strUserName + "\\" + PVT_KEY))
                        {
                            objUtil.Read_File(GlobalOp.sLogPath + IBCOMMON + "\\" + strUserName + "\\", PVT_KEY, ref strPvtKey);
                            strPvtKey = Util.DecryptPwd(strPvtKey);
                            if (strPvtKey == "")
                            {
                                return (int)ErrorMessage.InvalidCredentials;
                            }
                        }
                        else
                        {
                            object strPvtReg = null;
                            strPvtKey = "";
                            // Without the file, the value named user name plus "encw" is read from
                            // the current-user hive and then from the local-machine hive. If
                            // neither has it, or it decrypts to empty, the result is 1.
                            strPvtReg = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, strUserName.Trim() + "encw");
                            if (strPvtReg == null) //IBALERT_RC_092
                            {
                                strPvtReg = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strUserName.Trim() + "encw");
                            }
                            if (strPvtReg != null)
                            {
                                strPvtKey = strPvtReg.ToString();
                                strPvtKey = Util.DecryptPwd(strPvtKey);
                                strPvtReg = null;
                                if (strPvtKey == "")
                                {
                                    return (int)ErrorMessage.InvalidCredentials;
                                }
                            }
                            else
                            {
                                return (int)ErrorMessage.InvalidCredentials;
                            }
                        }
                    }
                    else if (sEncType.Trim().ToLowerInvariant() == "DEFAULT".ToLowerInvariant())
                    {
                        return (int)ErrorMessage.OnlyPasswordNull;
                    }
                }
                else if (sKeyStatus.Trim().ToLowerInvariant() == "NOT SET".ToLowerInvariant())
                {
                    string SubAccEncflag = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref SubAccEncflag);
                    if (SubAccEncflag.ToLowerInvariant() == "y")
                    {
                        return (int)ErrorMessage.RestServiceAccess;
                    }
                    else
                    {
                        return (int)ErrorMessage.NeedPassword;
                    }
                }
                // Reached when a private key was loaded, when KEYSTATUS is missing or
                // unrecognised, or when KEYTYPE is neither private nor default. In the last two
                // cases strPvtKey is left empty.
                return (int)ErrorMessage.LoginValidated;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Login.SetGetPvtKey: " + e.Message);
                return (int)ErrorMessage.OtherError;
            }
        }

        /// <summary>
        /// The border is pressed in while the mouse is down and restored at the end. A disabled SSO
        /// field holds a fixed account, so switching asks for confirmation first.
        /// </summary>
        private void edit_SSOUser_MouseDown(object sender, MouseEventArgs e)
        {
            edit_SSOUser.BorderStyle = BorderStyle.Fixed3D;
            // Accepting unlocks and clears the SSO field and hides the edit icon.
            if (!sso_UserName.Enabled)
            {
                MessageBoxForm dlgRebootNow = new MessageBoxForm();
                dlgRebootNow.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), "YesNo");
                if (dlgRebootNow.ShowDialog() == DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    panel3.BackColor = Color.White;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;
                }
            }
            edit_SSOUser.BorderStyle = BorderStyle.FixedSingle;
        }
        private void edit_SSOUser_MouseLeave(object sender, EventArgs e)
        {
        }
        private void edit_SSOUser_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(edit_SSOUser, "Sign in to a different SSO account");
        }
        /// <summary>
        /// If the MouseDown prompt was accepted, the field is already enabled, so this check is
        /// skipped.
        /// </summary>
        private void edit_SSOUser_MouseUp(object sender, MouseEventArgs e)
         {
            if (!sso_UserName.Enabled)
            {
                MessageBoxForm dlgRebootNow = new MessageBoxForm();
                dlgRebootNow.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), "YesNo");
                if (dlgRebootNow.ShowDialog() == DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    panel3.BackColor = Color.White;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;
                }
            }
            edit_SSOUser.BorderStyle = BorderStyle.FixedSingle;
        }

        private void sso_UsernameKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+A selects the whole SSO address. Other keys pass through untouched.
                if (e.Control && e.KeyCode == Keys.A) // Select all the content of the textbox if user press [Ctrl +A] in email address textbox
                {
                    sso_UserName.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Username_KeyDown: " + ex.Message);
            }
        }

        /// <summary>
        /// When the SSO field is editable, no account is locked in, so the control switches to
        /// normal login straight away. Otherwise the switch waits for the user to confirm.
        /// </summary>
        private void normalLogin_MouseUp(object sender, MouseEventArgs e)
        {
            if (sso_UserName.Enabled)
            {
                DefaultLoginSettings();
                return;
            }
            MessageBoxForm dlgRebootNow = new MessageBoxForm();
            dlgRebootNow.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), "YesNo");
            if (dlgRebootNow.ShowDialog() == DialogResult.Yes)
            {
                DefaultLoginSettings();
            }
        }

    }
}
