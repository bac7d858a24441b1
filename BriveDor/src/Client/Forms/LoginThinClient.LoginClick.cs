/*
 * Handles one login attempt for the thin client form. It resets per-attempt state, checks the
 * input, settles whether the account is SSO and hands the username and password to ConnectServer.
 * On failure, the returned status text may be parsed into active account names offered in a combo.
 * The error label gets a clickable link range, and the login or SSO panel is rebuilt. On success,
 * the KeyStatus code from SetGetPvtKey chooses between finishing login (user details, Main_UI
 * setup, encryption check, TCP notifications) and showing the encryption key panel for further
 * input; profile values are read and written through Util at paths built from a base path plus
 * IBCOMMON and, for per-user values, the account folder.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using GarviNix;

namespace Client.Forms
{
    /// <summary>
    /// The LoginThinClient Form
    /// </summary>
    public partial class LoginThinClient : ParentLogin
    {
        /// <summary>
        /// method to perform login.
        /// </summary>
        /// <param name="source">value indicating the source of the call</param>
        public override void Login_Click(LoginSource source)
        {
            // szOldPvtKey is filled by SetGetPvtKey through ref and passed on to SetUserDetails on
            // the normal key path. errorType is set by ConnectServer and decides which download
            // button, if any, appears after a failure.
            string szOldPvtKey = string.Empty;
            int errorType = 0;
            // isAutoLogin starts as a copy of bAutoLogin, and a chosen combo account can raise it
            // to true. Only this copy goes to ConnectServer; bAutoLogin itself still decides the
            // username source and whether the SSO flag is read or written.
            bool isAutoLogin = false;

            //Init these values every time so we will be safe from multiple login clicks.
            m_ContLogin_Error = "";

            // GlobalOperation supplies the log, exe and app paths and the stored username from
            // which every profile path in this method is built.
            Client.Utility.GlobalOperation objGblOp = new Client.Utility.GlobalOperation();         
            Util objUtil = new Util(objGblOp.sLogPath, objGblOp.sEXEPath);

            //Get the previous user name
            prevuser = string.Empty;
            // This read runs before the try block, so an exception here is not traced by the
            // handler at the end. prevuser is the username stored in the common profile under the
            // log path, and on auto login it replaces whatever is typed.
            objUtil.ReadUserProfile(objGblOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "username", ref prevuser);
            try
            {
                // Clear the quotafrom details from previous Login attempt.
                objUtil.WriteUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\", IBWINIDRIVEINI, this.ELMERAIDRIVE, objGblOp.sUsername + "_QuotaFrom", "");
                // The label is cleared first so a message from the previous attempt is not left
                // showing while this one runs.
                lblMessage_Loginfrm.Text = "";
                lblMessage_Loginfrm.Visible = false;

                // The connecting label and wait cursor show progress. The validation failure path
                // and the main connection failure path set the cursor back to Default.
                this.lblConnecting_Lgn.BringToFront();
                this.Cursor = Cursors.WaitCursor;

                this.FILEPATHNAME = objGblOp.sAppPath + "\\";

                isAutoLogin = bAutoLogin;
                // Non-empty combo text means the user picked one of the accounts listed after an
                // earlier attempt returned several. That choice overwrites the username box and is
                // passed to ConnectServer as an auto login.
                if (cmbUserNames.Text != "")
                {
                    textBox_Username.Text = cmbUserNames.Text.Trim();
                    isAutoLogin = true;
                }

                // If CheckLoginData rejects the input, the progress controls are hidden and the
                // method returns before any server contact. IsDisconnected is cleared only when
                // the check left a message in the label.
                if (!CheckLoginData())
                {
                    if (lblMessage_Loginfrm.Text != "")
                        IsDisconnected = false;
                    sso_Progress.Visible = false;
                    flowLoginConnecting.Visible = false;
                    this.Cursor = Cursors.Default;
                    return;
                }
 
                // Only for APP_ID "4" is the connecting panel shown this early, whatever the
                // account kind.
                if (APP_ID == "4")
                    this.flowLoginConnecting.Visible = true;

                if (!bAutoLogin)
                {
                    if (currentPanel == LoginSource.FROM_SSO_LOGIN || ssoPanel.Visible)
                    {
                        sso_Progress.Visible = true;
                        IsItSSO = "1";
                        objUtil.WriteUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\" + this.sso_UserName.Text.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                    }
                    else
                    {
                        lblConnecting_Lgn.Visible = true;
                        flowLoginConnecting.Visible = true;
                        IsItSSO = "0";
                        objUtil.WriteUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\" + this.textBox_Username.Text.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISSSOACCOUNT", IsItSSO);
                    }
                }
                else
                {
                    objUtil.ReadUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\" + this.prevuser + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISSSOACCOUNT", ref this.IsItSSO);
                }

                //status messages
                string strErrMessage = "";
                string strStatusMessage = "";
                bool bConttLogin = false;
                // Username precedence: auto login takes prevuser; otherwise the SSO flag picks the
                // SSO field or the username box. secretPwd keeps the trimmed password so it can be
                // put back into the box after the call.
                string strLoginUserName = (bAutoLogin) ? prevuser : ((IsItSSO == "1") ? sso_UserName.Text.Trim() : textBox_Username.Text.Trim());
                secretPwd = textBox_Password.Text.Trim();

                // This check uses the source of the current attempt. For a Google login no
                // username or password is sent.
                if (source == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    strLoginUserName = string.Empty;
                    secretPwd = string.Empty;
                }

                //Store current source for error cases ..
                currentLoginSource = source;

                // A false result enters the failure branch. Through ref, ConnectServer fills
                // strErrMessage for the label, strStatusMessage with an account name or account
                // list, bConttLogin and errorType. The eighth argument is true only for
                // FROM_AUTO_LOGIN_OTHERS.
                if (!(ConnectServer(objUtil,
                                    objGblOp,
                                    strLoginUserName,
                                    textBox_Password.Text.Trim(),
                                    ref strErrMessage,
                                    ref strStatusMessage,
                                    isAutoLogin,
                                    source == LoginSource.FROM_AUTO_LOGIN_OTHERS,
                                    ref bConttLogin,
                                    ref errorType)))
                {
                    // After a failed Google login, a username box without an '@' is refilled with
                    // strPvtUserName, the account name kept from an earlier status message.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN && !this.textBox_Username.Text.Contains('@'))
                        this.textBox_Username.Text = strPvtUserName;

                    this.textBox_Password.Text = secretPwd.Trim();

                    // When ConnectServer sets bConttLogin, the form is only shown and activated.
                    // The label, panels and cursor stay as they are.
                    if (bConttLogin == true)
                    {
                        this.Show();
                        this.Activate();
                        return;
                    }

                    // The status text is parsed as account names only if it is non-empty and
                    // contains none of the three error markers.
                    if (!string.IsNullOrEmpty(strStatusMessage) && !strStatusMessage.Contains("An Unknown error occured") && !strStatusMessage.Contains("too many rows") && !strStatusMessage.Contains("Error:"))
                    {
                        string[] messageReplace = new string[3] { "\r", "\n", " " };
                        // The "Success: " prefix is nine characters long, so Substring(9) leaves
                        // only the names.
                        if (strStatusMessage.StartsWith("Success: "))
                        {
                            strStatusMessage = strStatusMessage.Substring(9);
                        }

                        string[] userNamesDelist = strStatusMessage.Split(messageReplace, StringSplitOptions.RemoveEmptyEntries);

                        if (userNamesDelist.Length > 1 && !strStatusMessage.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            this.btnLogin_Lgn.Width = 150;
                            this.cmbUserNames.Items.Clear();
                            this.cmbUserNames.Text = "";
                            foreach (string emailId in userNamesDelist)
                            {
                                if (emailId.ToLowerInvariant().Contains(":active"))
                                {
                                    this.cmbUserNames.Items.Add(emailId.ToLowerInvariant().Replace(":active", ""));
                                }
                            }

                            if (this.cmbUserNames.Items.Count >= 1)
                            {
                                this.cmbUserNames.Text = this.cmbUserNames.Items[0].ToString();
                            }

                            // With exactly one active account the combo is emptied again, so it is
                            // never shown for a single choice. That one active account name becomes
                            // the username to keep.
                            if (this.cmbUserNames.Items.Count == 1)
                            {
                                this.strPvtUserName = this.cmbUserNames.Items[0].ToString();
                                this.cmbUserNames.Text = "";
                                this.cmbUserNames.Items.Clear();
                            }
                            else if (this.cmbUserNames.Items.Count == 0)
                            {
                                this.strPvtUserName = this.textBox_Username.Text;
                            }
                            else if (this.cmbUserNames.Items.Count > 1)
                            {
                                // With several active accounts, the combo is laid over panel1 one
                                // pixel in, forced to 22 pixels high through SetComboBoxHeight,
                                // and shown with the cancel control. The user picks an account and
                                // clicks login again, and the start of this method turns that pick
                                // into an auto login.
                                this.cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                                this.cmbUserNames.Top = this.textBox_Username.Top;
                                this.cmbUserNames.Visible = true;
                                this.cmbUserNames.Location = new System.Drawing.Point(panel1.Location.X + 1, panel1.Location.Y + 1);
                                this.SetComboBoxHeight(cmbUserNames.Handle, 22);
                                this.cmbUserNames.Refresh();
                                this.lgnMultiAccCancel.Visible = true;
                            }
                        }
                        else
                        {
                            this.btnLogin_Lgn.Width = 170;
                            if (strStatusMessage.ToLowerInvariant().Contains(":active"))
                            {
                                strPvtUserName = strStatusMessage = strStatusMessage.ToLowerInvariant().Replace(":active", "");
                            }
                            else if (strStatusMessage.ToLowerInvariant().Contains(":cancel"))
                            {
                                strPvtUserName = strStatusMessage = strStatusMessage.ToLowerInvariant().Replace(":cancel", "");
                            }
                        }
                    }

                    // Focus and progress follow the account kind. The Google branch also empties
                    // the password box that was just refilled.
                    if (IsItSSO == "1")
                    {
                        this.sso_UserName.Focus();
                        this.sso_Progress.Visible = true;
                    }
                    else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    {
                        this.textBox_Username.Focus();
                        this.textBox_Password.Clear();
                        this.flowLoginConnecting.Visible = true;
                    }
                    else
                    {
                        this.textBox_Username.Focus();
                        this.flowLoginConnecting.Visible = true;
                    }

                    this.Cursor = Cursors.Default;

                    //Show error message after login
                    lblMessage_Loginfrm.Text = strErrMessage;
                    // The label is visible only when there is error text to show.
                    lblMessage_Loginfrm.Visible = !string.IsNullOrEmpty(strErrMessage);

                    #region Link sections for error message
                    // The localized phrases are tested in this fixed order, and the first one
                    // found in the message becomes the label's LinkArea, from its index over its
                    // own length. Example: "Please click here" with strSupport "click here" at
                    // index 7 gives LinkArea(7, 10). The index must be above zero, so a phrase at
                    // the very start of the message gets no link.
                    int index = 0;
                    string strPref = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PREF"), strWWWCom = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM"), strclick = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK"),
                           strContact = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CONTACT"), strReActivate = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE"), strSupport = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE");

                    if (strErrMessage.Contains(strPref))
                    {
                        index = strErrMessage.IndexOf(strPref);
                        if (index > 0 && index <= strErrMessage.Length)
                        {
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, strPref.Length);
                        }
                    }
                    else if (strErrMessage.Contains(strSupport))
                    {
                        index = strErrMessage.IndexOf(strSupport);
                        if (index > 0 && index <= strErrMessage.Length)
                        {
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, strSupport.Length);
                        }
                    }
                    else if (strErrMessage.Contains(strWWWCom))
                    {
                        index = strErrMessage.IndexOf(strWWWCom);
                        if (index > 0 && index <= strErrMessage.Length)
                        {
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, strWWWCom.Length);
                        }
                    }
                    else if (strErrMessage.Contains(strclick))
                    {
                        index = strErrMessage.IndexOf(strclick);
                        if (index > 0 && index <= strErrMessage.Length)
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, strclick.Length);
                    }
                    else if (strErrMessage.Contains(strContact) && strErrMessage.Contains(strReActivate))
                    {
                        // For the contact-and-reactivate message, the link runs from the contact
                        // phrase to the end of the label text. Example: contact phrase at 30 in a
                        // 60-character text gives LinkArea(30, 30).
                        index = strErrMessage.IndexOf(strContact);
                        if (index > 0 && index <= strErrMessage.Length)
                        {
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, lblMessage_Loginfrm.Text.Length - index);
                        }
                    }
                    else if (strErrMessage.Contains("http://10.10.10.254"))
                    {
                        // A fixed URL inside the message is linked over its own length.
                        index = strErrMessage.IndexOf("http://10.10.10.254");
                        if (index > 0 && index <= strErrMessage.Length)
                        {
                            this.lblMessage_Loginfrm.LinkArea = new LinkArea(index, "http://10.10.10.254".Length);
                        }
                    }
                    else
                    {
                        this.lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);  //To clean the last time linklabel hilight.
                    }
                    #endregion

                    // Any error text clears IsDisconnected; an empty message leaves it unchanged.
                    if (strErrMessage != "")
                    {
                        IsDisconnected = false;
                    }
                    // errorType 1 offers the runtime download and 2 offers a download named by
                    // ELMERAIDRIVE. Tag holds "1" or "2" to match the case; any other value hides
                    // the button.
                    if (errorType == 1)
                    {
                        btn_downloadnet45.Visible = true;
                        btn_downloadnet45.Text = "Download .NET 4.5";
                        btn_downloadnet45.Tag = "1";
                    }
                    else if (errorType == 2)
                    {
                        btn_downloadnet45.Visible = true;
                        btn_downloadnet45.Text = "Download " + ELMERAIDRIVE;
                        btn_downloadnet45.Tag = "2";
                    }
                    else
                    {
                        btn_downloadnet45.Visible = false;
                    }

                    // The open form named "Main_UI" is fetched and cast, and is used here only for
                    // the IsMspUser check.
                    Main_UI m_UI = (Main_UI)Application.OpenForms["Main_UI"];

                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;

                    // SSO failures return to the SSO panel. Other failures reset the login panel
                    // and its header, and for users who are not MSP the panel is moved to (10,
                    // 17). SetWinSizeProper then sizes the window from errorType.
                    if (IsItSSO == "1")
                    {
                        InitialPanelSettings("SSO");
                        sso_Progress.Visible = false;
                    }
                    else
                    {
                        this.flowLoginConnecting.Visible = false;
                        panel_Login_Lgn.Visible = true;
                        lblCommonHeader.Text = "Sign in to BriveDor";
                        InitialPanelSettings("Login");
                        if (!m_UI.IsMspUser)
                        {
                            panel_Login_Lgn.Location = new System.Drawing.Point(10, 17);
                        }
                    }
                    SetWinSizeProper(errorType);
                    this.Show();
                    this.Activate();
                    return;
                }
   
            // The success path begins here. The password box is restored, then SetGetPvtKey takes
            // the trimmed account name and password, returns a KeyStatus code and fills
            // szOldPvtKey.
            this.textBox_Password.Text = secretPwd.Trim();

                int errorCode = SetGetPvtKey(strStatusMessage.Trim(), textBox_Password.Text.Trim(), objUtil, ref szOldPvtKey);

                // The quota-from value is cleared again, this time under the account name returned
                // by the server rather than the stored username used before the call.
                objUtil.WriteUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, strStatusMessage.Trim() + "_QuotaFrom", "");


                // Only interactive logins, from the button or the SSO panel, reset WebUnlink to
                // "0" in the account's Sync section under the log path.
                if (source == LoginSource.FROM_LOGIN_BUTTON || source == LoginSource.FROM_SSO_LOGIN)
                {
                    objUtil.WriteUserProfile(objGblOp.sLogPath + this.IBCOMMON + "\\" + strStatusMessage + "\\", IBWINSERVERINI, "Sync", "WebUnlink", "0");
                }

                // When IsOTPVerificationDone returns false, the method stops here, before any key
                // handling or notification.
                if (!this.IsOTPVerificationDone(objUtil, strStatusMessage))
                {
                    return;
                }
 
                // For a normal key, user details are stored with the old private key, the account
                // picker is hidden, and Main_UI is refreshed and marked logged in.
                // encVerificationpassed is set true before CommonInitialisation; on a dedup server
                // the method returns if the flag is false afterwards, and otherwise the encryption
                // check goes to EVSGetQuota.
                if (errorCode == (int)KeyStatus.NORMAL)
                {
                    SetUserDetails(strStatusMessage, textBox_Password.Text.Trim(), szOldPvtKey, true, true);
                    cmbUserNames.Visible = false;
                    this.lgnMultiAccCancel.Visible = false;
                    Main_UI mainUi = (Main_UI)Application.OpenForms["Main_UI"];
                    mainUi.ShowHideVisualImg(false, "backup", false);
                    mainUi.IsShowUpgrade();
                    SetLogin(true);
                    mainUi.encVerificationpassed = true;

                    mainUi.CommonInitialisation();

                    if (UtilDedup.Instance.IsDedupServer)
                    {
                        if (!mainUi.encVerificationpassed)
                            return;
                    }
                    else
                    {
                        Client.ClientEVSOperations.EVSGetQuota objEVS = new Client.ClientEVSOperations.EVSGetQuota();
                        // A reply of "encryption verification failed" sends the user to the
                        // private key panel. The loading picture, separator, warning and note are
                        // stacked below the continue button, and the method returns without
                        // notifying anyone.
                        if (objEVS.cont_GetAuthList_ForThinClient() == "encryption verification failed")
                        {
                            MessageBoxForm.Show("Encryption key verification failed.");
                            pictLoading.Location = new System.Drawing.Point(this.btnContinue_Lgn.Left + this.pictLoading.Width - 8, this.btnContinue_Lgn.Bottom + 5);
                            lblSeperator5.Top = this.btnContinue_Lgn.Bottom + 30;
                            lblWarning_Lgn.Top = this.lblSeperator5.Bottom + 2;
                            lblNote_Lgn.Top = this.lblWarning_Lgn.Bottom + 1;
                            InitialPanelSettings("PrivateKey");
                            return;
                        }
                    }

                    // Once the check passes, the close-login notification carries "MSG_LOGGEDIN:"
                    // plus the account name, and the form hides. Control then falls through to the
                    // completion steps below.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NOTIFY_CLOSE_LOGINWIN, "MSG_LOGGEDIN:" + strStatusMessage));

                    this.Hide();

                }
                else if (errorCode == (int)KeyStatus.NEW_ACCOUNT)
                {
                    // A new account may only set a private key. The default key radio is disabled
                    // and the confirmation panel hidden. Cancel sits at the key panel's right
                    // edge, 20 pixels below it, and continue sits 20 pixels left of cancel.
                    // Example: key panel right edge 500 and cancel width 90 put cancel at x 410.
                    Size = new System.Drawing.Size(630, 470);
                    panel_PvtKeyCnf.Visible = false;
                    rbPrivateKey_Lgn.Enabled = true;
                    rbDefaultKey_Lgn.Enabled = false;
                    rbPrivateKey_Lgn.Checked = true;
                    btnCancelPvtKey.Location = new System.Drawing.Point(panel_PvtKey.Right - this.btnCancelPvtKey.Width, panel_PvtKey.Bottom + 20);
                    btnContinue_Lgn.Location = new System.Drawing.Point(btnCancelPvtKey.Left - this.btnContinue_Lgn.Width - 20, btnCancelPvtKey.Top);
                    pictLoading.Location = new System.Drawing.Point(this.btnContinue_Lgn.Left + pictLoading.Width - 8, this.btnContinue_Lgn.Bottom + 10);
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = true;
                    lblCommonHeader.Text = "Encryption Key";
                    InitialPanelSettings("PrivateKey");
                    panel_DisConnect.Visible = false;
                    textBox_PvtKey.Focus();
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Location = new System.Drawing.Point(25, this.pnl_Title.Bottom + 2);
                    cmbUserNames.Visible = false;
                    this.cmbUserNames.Items.Clear();
                    this.cmbUserNames.Text = "";
                    this.lgnMultiAccCancel.Visible = false;
                    lblPvtKey_Warn.Visible = true;
                    lblWarning_Lgn.Visible = false;
                }
                else if (errorCode == (int)KeyStatus.EXISTING_NOTEVS || errorCode == (int)KeyStatus.EXISTINGDEFAULT_ACCOUNT)
                {
                    // An existing account without EVS, or one on the default key, gets both radios
                    // enabled with default preselected. The key and confirmation boxes are
                    // disabled and greyed to RGB 240. EXISTING_NOTEVS opens the "PrivateKey" mode
                    // and EXISTINGDEFAULT_ACCOUNT opens "ForcePrivateKey", and the warning text is
                    // formatted with the Title resource.
                    Size = new System.Drawing.Size(630, 470);
                    panel_PvtKeyCnf.Visible = true;
                    rbDefaultKey_Lgn.Checked = true;
                    textBox_PvtKey.Enabled = false;
                    panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                    textBox_PvtKeyCnf.Enabled = false;
                    panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                    panel_PvtKeyCnf.Top = panel_PvtKey.Bottom + 5;
                    pictLoading.Location = new System.Drawing.Point(this.btnContinue_Lgn.Left + this.pictLoading.Width - 8, this.btnContinue_Lgn.Bottom + 5);
                    lblSeperator5.Top = this.btnContinue_Lgn.Bottom + 30;
                    lblWarning_Lgn.Top = this.lblSeperator5.Bottom + 2;
                    lblNote_Lgn.Top = this.lblWarning_Lgn.Bottom + 1;
                    rbDefaultKey_Lgn.Enabled = true;
                    rbPrivateKey_Lgn.Enabled = true;
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = true;
                    lblCommonHeader.Text = "Encryption Key";
                    ssoPanel.Visible = false;
                    this.lblPvtKey_Warn.Visible = false;
                    this.lblWarning_Lgn.Visible = true;
                    if (errorCode == (int)KeyStatus.EXISTING_NOTEVS)
                        InitialPanelSettings("PrivateKey");
                    else
                        InitialPanelSettings("ForcePrivateKey");
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Location = new System.Drawing.Point(25, this.pnl_Title.Bottom + 2);
                    cmbUserNames.Visible = false;
                    this.cmbUserNames.Items.Clear();
                    this.cmbUserNames.Text = "";
                    this.lgnMultiAccCancel.Visible = false;
                    this.lblWarning_Lgn.Text = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WARN_DOESNT_STORE_PVT_KEY"), ResourceDictionary.Resources.GetResource("Title"));
                }
                else if (errorCode == (int)KeyStatus.DEFAULT_ACCOUNT)
                {
                    // A default account follows the same finishing sequence as the normal key, but
                    // SetUserDetails receives "DEFAULTACCOUNT" instead of the old key. An
                    // encryption failure opens "ForcePrivateKey" without moving any controls.
                    SetUserDetails(strStatusMessage.Trim(), textBox_Password.Text.Trim(), "DEFAULTACCOUNT", true, true);
                    cmbUserNames.Visible = false;
                    this.lgnMultiAccCancel.Visible = false;
                    Main_UI mainUi = (Main_UI)Application.OpenForms["Main_UI"];
                    mainUi.ShowHideVisualImg(false, "backup", false);
                    mainUi.IsShowUpgrade();
                    SetLogin(true);
                    mainUi.encVerificationpassed = true;

                    mainUi.CommonInitialisation();

                    if (UtilDedup.Instance.IsDedupServer)
                    {
                        if (!mainUi.encVerificationpassed)
                            return;
                    }
                    else
                    {
                        Client.ClientEVSOperations.EVSGetQuota objEVS = new Client.ClientEVSOperations.EVSGetQuota();
                        if (objEVS.cont_GetAuthList_ForThinClient() == "encryption verification failed")
                        {
                            MessageBoxForm.Show("Encryption key verification failed.");
                            InitialPanelSettings("ForcePrivateKey");
                            return;
                        }
                    }
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NOTIFY_CLOSE_LOGINWIN, "MSG_LOGGEDIN:" + strStatusMessage));

                    this.Hide();
                }

               

                // The key setup branches only show a panel, so the method stops here for them while
                // the key panel awaits input. The rest only signals that login completed if the
                // profile says the user is logged in.
                if (errorCode == (int)KeyStatus.NEW_ACCOUNT || errorCode == (int)KeyStatus.EXISTING_NOTEVS || errorCode == (int)KeyStatus.EXISTINGDEFAULT_ACCOUNT)
                    return;
                // Only a Loggedin value of exactly "1" in the common profile triggers
                // OnLoginCompleted; an empty or any other value skips it.
                string m_szIsLogin = string.Empty;

                objUtil.ReadUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref m_szIsLogin);
                if (!string.IsNullOrEmpty(m_szIsLogin) && m_szIsLogin == "1")
                    OnLoginCompleted();

                // A pending RemoteLogout of "1" is cleared and answered with
                // NOTIFY_DISABLE_ACCOUNT carrying an item with disable and block set to "0".
                // Otherwise, only interactive logins send that command, with an empty payload.
                string _RemoteLogout = string.Empty;
                objUtil.ReadUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\" + strStatusMessage.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref _RemoteLogout);
                if (_RemoteLogout == "1")
                {
                    objUtil.WriteUserProfile(objGblOp.sAppPath + this.IBCOMMON + "\\" + strStatusMessage.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", string.Empty);
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NOTIFY_DISABLE_ACCOUNT, "<item disable=\"0\" block=\"0\"/>"));
                }
                else
                {
                    if (source == LoginSource.FROM_LOGIN_BUTTON || source == LoginSource.FROM_SSO_LOGIN)
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NOTIFY_DISABLE_ACCOUNT, string.Empty));
                    }
                }

                // NOTIFY_LOGGED_IN is sent on every path that reaches here: NORMAL and
                // DEFAULT_ACCOUNT after a passed encryption check, and any KeyStatus code no
                // branch above handles. Main_UI is then asked to close itself through
                // closeMainUIAfterLogin.
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NOTIFY_LOGGED_IN, string.Empty));
                Main_UI _parentForm = ((Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"]);

                _parentForm.closeMainUIAfterLogin();            
            }
            catch (Exception ex)
            {
                // An exception anywhere in the try is only written to the trace. The cursor,
                // panels and labels stay as they were when it was thrown.
                objUtil.Write_Trace("Error in Login.Login_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// method to encode EVS
        /// </summary>
        /// <param name="objUtil">object of util class</param>
        /// <param name="sOptType">opt type</param>
        private void Encode_EVS(GarviNix.Utility.Util objUtil, string sOptType)
        {

            try
            {
                string sResult = string.Empty;
                // The encoder is built for the current user from UserDetails, with the given
                // sOptType, the application constant and the rsync flag, and cont_EVSEncode runs
                // it. Any exception from building or running it is written to the trace with its
                // reason.
                GarviNix.Utility.EVSEncode mthEVSEncode =
                    new GarviNix.Utility.EVSEncode(Client.Utility.UserDetails.GetUserDetailsObj().sUsername,
                                                      sOptType,
                                                      objUtil,
                                                      Client.Utility.UserDetails.IDRIVEAPPLICATION,
                                                      Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser);

                sResult = mthEVSEncode.cont_EVSEncode().ToString();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(string.Concat("Error in Encode_EVS, Reason: ", ex.Message));
            }
        }


        /// <summary>
        /// TICK EVENT OF THE TIMER USED FOR LOGIN CHECKING
        /// WE ARE CHANGING THE BAOOL VALUE TO NOT ALLOW THE CONSUCTIVE LOGIN CLICKS
        /// THIS EVENT WILL GET TRIGGERED AFTER 3 SECONDS OF RELEASE OF THE LOGIN BUTTON AND CHANGE THE VALUE TO TRUE FORM FALSE
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_LoginCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                // bAllowLogin is set back to true and the timer is disabled, so each start of the
                // timer gives exactly one tick. The empty catch discards any exception from these
                // two steps.
                bAllowLogin = true;
                this.timer_LoginCheck.Enabled = false;
            }
            catch { }

        }
    }
}
