/*
 * Drives the sign-in side of the login control: a Wi-Fi passthrough connect handler, a throttle on
 * repeated failed sign-ins, and the main server connection routine, plus small helpers for the OS
 * version, JSON error codes, the SSO panel layout, email checks and a polling timer callback.
 * ConnectServer may first resolve an email address to an account name on a worker thread, then run
 * the continuous login on a second worker thread, pumping UI messages while each runs. The results
 * come back through shared fields (m_EmailUserName, m_ContLogin_Error, m_bContLogin_retVal), which
 * are read only after the worker ends. Failed attempts are counted per user under LTRY_ keys in
 * the profile, and LTRYTIME_ keys hold when the limit was reached; GetLoginFailedBlockTime reads
 * and stamps those times.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using UserControls;
using UserControls.Utility;
using Client.Forms;
using Microsoft.Win32;
using System.Runtime;
using System.Management;
using GarviNix;
using GarviNix.Utility;
using System.Web;
using System.Web.SessionState;
using GarviNix.Wifi;
using Client.Utility;

namespace Backup.Controls
{
    public partial class LoginControl : UserControl
    {

        #region Intialization

        /// <summary>
        /// Joins the Wi-Fi network picked in the list and, once the network gives back a local IP,
        /// runs a normal or SSO login through Login_Click with the credentials captured before
        /// anything else runs.
        /// </summary>
        private void btnWifiConnect2_Lgn_Click(object sender, EventArgs e)
        {
            // The stored user name comes from the common profile first, because the SSO flag is
            // kept in that user's own server profile folder. IsItSSO is a field, so this read also
            // changes what ConnectServer sees later.
            string strUserName = string.Empty;
            GlobalOperation GlobalOp = new GlobalOperation();
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
            // An empty user name box falls back to the stored profile name. Both values are
            // captured before the disconnect handler runs below.
            string strOrgUserName = textBox_Username.Text == "" ? strUserName : textBox_Username.Text;
            string strOrgUserPassword = textBox_Password.Text;

            try
            {
                ResetSetWinSizes();

                lblWifiConnecting2_Lgn.Show();
                pictWifiConnecting2_Lgn.Show();

                // Device authentication runs only until one passthrough has succeeded. After that
                // the flag stays true, and later clicks go straight to network authentication.
                if (bWifiPassthroughSuccess == false)
                {
                    objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text, txtWifiPassword.Text);
                }


                // With nothing selected the cast gives null and the next line throws. The empty
                // catch at the end then ends the handler without a message.
                WifiSSIDDetails objSelectedSSIDDetails = (WifiSSIDDetails)listBox_WifiList.SelectedValue;

                string strOutLocalIp = objWifiPass.AuthenticateWifiNetwork(objSelectedSSIDDetails.SSID, objSelectedSSIDDetails.MACID,
                                                txtWifiNetworkPassword.Text.Trim());


                // A non-empty local IP is the only sign that network authentication worked. An
                // empty or null result takes the failure branch.
                if (string.IsNullOrEmpty(strOutLocalIp) == false)
                {
                    objUtil.Write_Trace("Device is mapped to local IP: " + strOutLocalIp);
                    // A left-button mouse-up is built by hand so that the disconnect picture's
                    // handler can be reused with a null sender.
                    MouseEventArgs e1 = new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0);
                    pictDisconnect_MouseUp(null, e1);

                    // The captured credentials are written back after the disconnect handler, so
                    // Login_Click uses them and not whatever that handler left in the boxes.
                    textBox_Username.Text = strOrgUserName;
                    textBox_Password.Text = strOrgUserPassword;
                    LoginSource senderFlag = LoginSource.FROM_LOGIN_BUTTON;
                    // An SSO account logs in as FROM_SSO_LOGIN. It disables the SSO entry controls
                    // and moves the separator and sign-up link 162 pixels below the normal panel.
                    // The other branch disables the normal login controls instead. Both branches
                    // turn auto login off.
                    if (IsItSSO == "1")
                    {
                        senderFlag = LoginSource.FROM_SSO_LOGIN;

                        sso_UserName.Enabled = false;
                        panel3.BackColor = Color.FromArgb(240, 240, 240);
                        normalLoginPanel.Enabled = false;
                        ssoSignup.Enabled = false;

                        lblSeperator4.Top = normalLoginPanel.Bottom + 162;
                        ssoSignup.Top = lblSeperator4.Bottom + 15;

                        edit_SSOUser.Enabled = false;
                        bAutoLogin = false;
                    }
                    else
                    {
                        btnLogin_Lgn.Enabled = false;
                        sso_Panel.Enabled = false;
                        lblForgotPassword_Lgn.Enabled = false;
                        lblSwitchAcc.Enabled = false;
                        // The separator sits 15 pixels under a visible SSO panel and 18 pixels
                        // under a hidden one.
                        lblSeperator3.Top = sso_Panel.Visible == true ? sso_Panel.Bottom + 15 : sso_Panel.Bottom + 18;
                        bAutoLogin = false;
                    }
                    checkBox_RememberMe_Lgn.Enabled = false;

                    // Login_Click runs synchronously between the disable and re-enable steps, so
                    // the controls come back only after it returns.
                    Login_Click(senderFlag);
                    checkBox_RememberMe_Lgn.Enabled = true;
                    if (IsItSSO == "1")
                    {
                        sso_UserName.Enabled = true;
                        panel3.BackColor = Color.White;
                        normalLoginPanel.Enabled = true;
                        ssoLoginBtn.Visible = true;
                        ssoSignup.Enabled = true;
                    }
                    else
                    {
                        btnLogin_Lgn.Visible = true;
                        btnLogin_Lgn.Enabled = true;
                        lblForgotPassword_Lgn.Enabled = true;
                        lblSwitchAcc.Enabled = true;
                        // On re-enable the SSO panel is usable only when APP_ID is "1".
                        sso_Panel.Enabled = APP_ID == "1" ? true : false;
                    }

                    // The flag is set before joining the network, so a later click skips device
                    // authentication. The machine then connects to the chosen SSID with the same
                    // trimmed password that authenticated it.
                    bWifiPassthroughSuccess = true;
                    objWifiPass.ConnectToSelectedWifiNetwork(objSelectedSSIDDetails.SSID, txtWifiNetworkPassword.Text.Trim());
                }
                else
                {
                    lblMessage_Loginfrm.Text = "Authentication failed.";
                    // A zero-length LinkArea keeps the failure text from showing any clickable
                    // part.
                    lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    lblMessage_Loginfrm.Show();
                    SetWinSizeProper();
                    // Clearing the flag makes the next attempt authenticate the device again.
                    bWifiPassthroughSuccess = false;
                }

                // The connecting indicators are hidden after both outcomes, but not when an
                // exception reaches the catch.
                lblWifiConnecting2_Lgn.Hide();
                pictWifiConnecting2_Lgn.Hide();
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Returns how many minutes have passed since the stored try time for the user: the
        /// LTRYTIME_ key for a password login, PTRYTIME_ when bIsPvtKey is true. When no usable
        /// time is stored, it stamps the current time under that key and returns 0. Any exception
        /// is traced and also returns 0.
        /// </summary>
        public double GetLoginFailedBlockTime(string sUsername, bool bIsPvtKey)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objLocalUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);

            try
            {
                string strTime = string.Empty;

                if (bIsPvtKey == false)
                    objLocalUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, ref strTime);
                else
                    objLocalUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUsername, ref strTime);

                // The stored form is month/day/year/hour/minute/second with "/" between fields.
                // That is why index 2 is passed as the year, 0 as the month and 1 as the day.
                if (string.IsNullOrEmpty(strTime) == false)
                {
                    string[] sArrDate = strTime.Split("/".ToCharArray());
                    // A stored value with fewer than five fields is treated as absent and is
                    // overwritten by the stamp below.
                    if (sArrDate.Length >= 5)
                    {
                        DateTime LTry = new DateTime(int.Parse(Util.ConvertToType("Int32", sArrDate[2])), int.Parse(Util.ConvertToType("Int32", sArrDate[0])), int.Parse(Util.ConvertToType("Int32", sArrDate[1])),
                                                    int.Parse(Util.ConvertToType("Int32", sArrDate[3])), int.Parse(Util.ConvertToType("Int32", sArrDate[4])), int.Parse(Util.ConvertToType("Int32", sArrDate[5])));
                        // Now is rebuilt without milliseconds, so both sides have whole-second
                        // precision. For example, a stamp made four and a half minutes ago gives
                        // 4.5, which ConnectServer treats as still blocked because it is under 5.
                        TimeSpan diff = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) - LTry;

                        return diff.TotalMinutes;
                    }
                }

                // This stamps the current time under the same key that was read. A later call with
                // the same key then measures from this moment.
                objLocalUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, (bIsPvtKey ? "PTRYTIME_" : "LTRYTIME_") + sUsername, DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);

                // On a first call the result is 0, which ConnectServer also reads as blocked. The
                // wait therefore counts from this new stamp.
                return 0d;
            }
            catch (Exception ex)
            {
                objLocalUtil.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);
                return 0d;
            }
        }

        /// <summary>
        /// Signs the user in and returns true only when the continuous login leaves no error text.
        /// For an email address it first resolves the address to an account name. It keeps a
        /// per-user failed-attempt counter, blocking the user for five minutes after ten failures.
        /// Every false result carries its reason in sErrorMsg, or bIsWifiLogin is set when a Wi-Fi
        /// passthrough took over. net45check is passed in and handed back after Checkfornet45error
        /// updates it.
        /// </summary>
        public bool ConnectServer(Util objUtil, GlobalOperation GlobalOp, string sUserName, string sPassword, ref string sErrorMsg,
                                    ref string strEmailUserName, bool bEmailLogin, bool bIsAutoLogin, ref bool bIsWifiLogin, ref int net45check)
        {
            // Both outputs are cleared first, so callers never see values from a previous call.
            strEmailUserName = "";
            bIsWifiLogin = false;

            try
            {
                // Email resolution runs only when the name contains "@", the call is not already
                // an email login, and the account is not SSO ("0" or unset).
                if (sUserName.Contains("@") && bEmailLogin == false && (IsItSSO == "0" || string.IsNullOrEmpty(IsItSSO)))
                {
                    if (ValidateMailId(sUserName) == false)
                    {
                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_VALID_EMAIL");
                        return false;
                    }
                    strEmailUserName = "";
                    // ExecutePost runs on a worker thread. The UI thread sleeps 2 ms and pumps
                    // messages on each pass until the worker ends, so the form stays responsive.
                    // The reply is then taken from m_EmailUserName.
                    Thread workerThread = new Thread(() => ExecutePost(sUserName.Trim(), bIsAutoLogin));
                    workerThread.Start();

                    do
                    {
                        Thread.Sleep(2);
                        Application.DoEvents();
                    }
                    while (workerThread.IsAlive);

                    strEmailUserName = m_EmailUserName;
                    // An empty reply means the lookup got no answer. A Wi-Fi passthrough is tried,
                    // and the method returns false either way; bIsWifiLogin tells the caller that
                    // the passthrough took over.
                    if (string.IsNullOrEmpty(strEmailUserName))
                    {
                        if (ExecuteWifiPassthrough())
                            bIsWifiLogin = true;
                        else
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");

                        return false;
                    }
                    else
                    {
                        if (strEmailUserName.ToLowerInvariant().Contains("sendfailure"))
                        {
                            // A send failure goes to Checkfornet45error. When that gives a
                            // positive count, the continuous-login error text is used as the
                            // message.
                            net45check = Checkfornet45error(objUtil, GlobalOp, net45check);
                            if (net45check > 0)
                                sErrorMsg = m_ContLogin_Error;

                            // The field is cleared together with the local copy, so a stale reply
                            // cannot be reused on the next attempt.
                            strEmailUserName = m_EmailUserName = string.Empty;
                            if (string.IsNullOrEmpty(sErrorMsg))
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                            return false;
                        }

                        if (strEmailUserName.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_EMAIL_CONTAIN_INVALID_CHARS");
                            return false;
                        }
                        else
                        {
                            // Carriage returns and line feeds are removed before the prefix checks
                            // below, so markers such as "an unknown error occured" are matched at
                            // the start of the text.
                            strEmailUserName = strEmailUserName.Replace("\n", "").Trim();
                            strEmailUserName = strEmailUserName.Replace("\r", "").Trim();
                        }
                        if (strEmailUserName.ToLowerInvariant().StartsWith("an unknown error occured"))
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");
                            return false;
                        }
                        // "not found" and "too many rows" each get their own message. Any other
                        // reply starting with "error: " falls to the multiple-accounts message.
                        if (strEmailUserName.ToLowerInvariant().StartsWith("error: ") || strEmailUserName.Trim().ToLowerInvariant().Contains("not found") || strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                        {
                            if (strEmailUserName.Trim().ToLowerInvariant().Contains("not found"))
                            {
                                strEmailUserName = string.Empty;
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ENSURE_ASS_EMAIL");
                                return false;
                            }
                            else
                                if (strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                                {
                                    strEmailUserName = string.Empty;
                                    sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                                    return false;
                                }
                                else
                                    sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                            return false;
                        }
                        else
                            if (!string.IsNullOrEmpty(strEmailUserName))
                                if (((strEmailUserName.ToLowerInvariant().StartsWith("success:")) && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 4 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)) ||
                                    (!string.IsNullOrEmpty(strEmailUserName) && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2)))
                                {
                                    // This Replace is case-sensitive and removes only "Success:"
                                    // spelled exactly so.
                                    strEmailUserName = strEmailUserName.Replace("Success:", "");
                                    strEmailUserName = strEmailUserName.Trim();
                                    string[] separators = { "\r", "\n", " " };
                                    // The reply becomes whitespace-separated tokens of the form
                                    // name:status. For example, "Success: alpha:active
                                    // beta:cancel" gives the tokens "alpha:active" and
                                    // "beta:cancel". Only alpha is added to the combo below, so
                                    // the login continues as "alpha".
                                    string[] strAccDetails = strEmailUserName.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                                    if (strAccDetails.Length > 1 && strEmailUserName.ToLowerInvariant().Contains("invalid characters in email") == false)
                                    {
                                        cmbUserNames.Items.Clear();
                                        cmbUserNames.Text = "";
                                        foreach (string acc in strAccDetails)
                                        {
                                            // The match and the stored name are lowercased, so the
                                            // combo always holds lowercase account names.
                                            if (acc.ToLowerInvariant().Contains(":active"))
                                            {
                                                cmbUserNames.Items.Add(acc.ToLowerInvariant().Replace(":active", ""));
                                            }
                                        }
                                        if (cmbUserNames.Items.Count == 1)
                                        {
                                            sUserName = cmbUserNames.Items[0].ToString();
                                        }
                                        else
                                            if (cmbUserNames.Items.Count == 0)
                                            {
                                                textBox_Username.Text = sUserName;
                                                sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName.ToLowerInvariant().Replace(":cancel", ""));
                                                return false;
                                            }
                                            else
                                            {

                                                // With several active accounts, the combo is laid
                                                // over the user name box showing the first one, and
                                                // it takes the tab stop. The method returns false so
                                                // that the user can pick an account and sign in
                                                // again.
                                                cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                                                cmbUserNames.Top = textBox_Username.Top;
                                                cmbUserNames.Visible = true;
                                                cmbUserNames.TabStop = true;
                                                textBox_Username.TabStop = false;
                                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                                                cmbUserNames.Location = new Point(panel1.Location.X + 1, panel1.Location.Y + 3);
                                                cmbUserNames.BringToFront();
                                                SetComboBoxHeight(cmbUserNames.Handle, 22);
                                                cmbUserNames.Refresh();
                                                return false;
                                            }
                                    }
                                    else
                                    {
                                        // A single token decides alone: ":active" gives the
                                        // account name and ":cancel" gives the cancelled-account
                                        // message. A token with neither leaves sUserName as the
                                        // email address.
                                        if (strEmailUserName.ToLowerInvariant().Contains(":active"))
                                        {
                                            sUserName = strEmailUserName.ToLowerInvariant().Replace(":active", "");
                                        }
                                        else if (strEmailUserName.ToLowerInvariant().Contains(":cancel"))
                                        {
                                            sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), strEmailUserName.ToLowerInvariant().Replace(":cancel", ""));
                                            return false;
                                        }
                                    }
                                }
                    }
                }
                #region Connecting Server
                
                string strErrorMsg = string.Empty;
                string strErrorMsg1 = string.Empty;

                string accountStatus = string.Empty;
                string accoutBlocked = string.Empty;
                bLoginContinue = false;

                // strPvtUserName takes the resolved account name, not the typed email.
                strPvtUserName = sUserName;

                // As the WPF sign-in (LoginBase.GrantPermissions): the account's folders that this
                // user can't write get a grant request to the service through the file writer pipe.
                foreach (string folder in new[] { "LDBNEW", "IDSyncData", "ContextMenu" })
                {
                    string path = GlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\" + folder;
                    if (!Util.HasWritePermission(path))
                        GarviNix.NamedPipes.FileWriterPipeClient.Instance.Send(new GarviNix.NamedPipes.FileWriterMessage { Command = GarviNix.NamedPipes.FileWriterCommand.GrantPermission, FolderPath = path }, true);
                }

                string sLoginTry = string.Empty;
                int iLoginTry = 0;
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                                            IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, ref sLoginTry);
                // The counter is kept per user name under LTRY_ in the log-path profile. For
                // example, at 10 failures with a stamp 3 minutes old the login is refused. At 7
                // minutes, with bAllowLogin true, the counter and stamp are reset and the login
                // goes ahead.
                if (!string.IsNullOrEmpty(sLoginTry))
                {
                    iLoginTry = Convert.ToInt16(Util.ConvertToType("int16", sLoginTry));
                    if (iLoginTry >= 10)
                    {
                        if (GetLoginFailedBlockTime(sUserName, false) < 5 || bAllowLogin == false)
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_SIGNIN_ATTEMPTS");
                            return false;
                        }
                        else
                        {
                            iLoginTry = 0;
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");
                        }
                    }
                }

                // sUserName is a captured local, so the ref passed to Execute_Cont_Login points at
                // the closure's variable. Any change the worker makes to it is seen below, which
                // the Google login branch relies on.
                Thread workerThread1 = new Thread(() => Execute_Cont_Login(ref sUserName, sPassword, bIsAutoLogin));
                workerThread1.Start();
                DateTime currentTime = DateTime.Now;

                do
                {
                    Thread.Sleep(10);
                    Application.DoEvents();

                    // After about three minutes each pass also waits briefly on the worker; the
                    // form keeps processing messages, so the cancel buttons still end the wait.
                    if ((DateTime.Now - currentTime).Minutes >= 3)
                    {
                        workerThread1.Join(10);
                    }
                }
                while (workerThread1.IsAlive && bCancelSSOLogin == false);

                // A cancelled SSO login returns before the counter logic, so it is never counted
                // as a failed attempt.
                if (bCancelSSOLogin)
                {
                    objUtil.Write_Trace("SSO Login cancelled by User.");
                    textBox_Username.Focus();
                    return false;
                }

                // A Google cancel only moves focus. The result is still evaluated below.
                if (bCancelGoogleLogin)
                    textBox_Username.Focus();

                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    strPvtUserName = sUserName;

                // The INVALID_CERT code becomes the generic unable-to-connect message.
                if (!string.IsNullOrEmpty(m_ContLogin_Error) && m_ContLogin_Error.Equals("INVALID_CERT"))
                    m_ContLogin_Error = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");

                else if (!string.IsNullOrEmpty(m_ContLogin_Error))
                {
                    // Error codes are decoded only for non-SSO accounts. SSO errors pass through
                    // as they arrived.
                    if (IsItSSO == "0" || string.IsNullOrEmpty(IsItSSO))
                    {
                        // The error has the form KEY::acc1::acc2. For example,
                        // "MSG_X::alpha::beta" looks up MSG_X and formats it with "alpha,beta".
                        string[] saErrorSplit = m_ContLogin_Error.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                        string sAccs = string.Empty;
                        if (saErrorSplit.Length > 1)
                        {
                            for (int i = 1; i < saErrorSplit.Length; i++)
                                sAccs += saErrorSplit[i] + ",";

                            sAccs = sAccs.TrimEnd(',');

                            m_ContLogin_Error = string.Format(LocalizationUtility.GetLocalizedMessage(saErrorSplit[0]), sAccs);
                        }
                        else
                            if (m_ContLogin_Error.Equals("sendfailure"))
                            {
                                // A send failure updates net45check, deletes the user's _chk file
                                // and clears the error. The attempt then goes to the empty-error
                                // branch below and is not counted as a failure.
                                net45check = Checkfornet45error(objUtil, GlobalOp, net45check);

                                Util.Delete(false, GlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\" + sUserName + "_chk");
                                m_ContLogin_Error = string.Empty;
                            }
                            else
                            {
                                // A single part is used as a localization key. The password-reset
                                // error also gets a note added when IsSchDataAvailable is true for
                                // the user.
                                m_ContLogin_Error = LocalizationUtility.GetLocalizedMessage(saErrorSplit[0]);

                                if ((saErrorSplit[0] == "MSG_EVS_LOGIN_ERR_USER_PWD_RESET") && objUtil.IsSchDataAvailable(sUserName))
                                    m_ContLogin_Error = m_ContLogin_Error + Environment.NewLine + Environment.NewLine + LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE");
                            }
                    }
                }

                strErrorMsg = m_ContLogin_Error;

                if (m_bContLogin_retVal == false)
                {
                    // With no error text, the reason comes from the user's server profile.
                    // ACCSTATUS C, E and M select the cancelled, expired and maintenance messages,
                    // and ACCBLOCKED is checked only when the status is none of these. If nothing
                    // matches, sErrorMsg stays empty.
                    if (string.IsNullOrEmpty(strErrorMsg))
                    {
                        objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCSTATUS", ref accountStatus);
                        objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", ref accoutBlocked);
                        if (accountStatus == "C")
                        {
                            sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName);
                        }
                        else
                        {
                            if (accountStatus == "E")
                            {
                                sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_EXPIRE"), sUserName);
                            }
                            else
                            {
                                if (accountStatus == "M")
                                {
                                    sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_UNDER_MAINT"), sUserName);
                                }
                                else
                                {
                                    if (accoutBlocked.ToLowerInvariant() == "y")
                                    {
                                        sErrorMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_SUB_ACCT_BLOCKED"), sUserName);
                                    }
                                }
                            }
                        }
                        strErrorMsg = sErrorMsg;
                    }

                    // Only a non-empty error increments the counter. An error found above is not
                    // prefixed. Otherwise the prefix is added unless net45check is positive.
                    if (strErrorMsg != string.Empty)
                    {
                        if (string.IsNullOrEmpty(sErrorMsg))
                        {
                            if (net45check > 0)
                                sErrorMsg = strErrorMsg;
                            else
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + strErrorMsg;
                        }
                        iLoginTry += 1;
                        objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                            IBWINIDRIVEINI,
                            ELMERAIDRIVE,
                            "LTRY_" + sUserName, iLoginTry.ToString());
                        // The equality check means only the tenth failure stamps the block time,
                        // disables login and starts timer_LoginCheck. Later failures only raise
                        // the counter.
                        if (iLoginTry == 10)
                        {
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                                IBWINIDRIVEINI,
                                ELMERAIDRIVE,
                                "LTRYTIME_" + sUserName, DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);

                            bAllowLogin = false;
                            timer_LoginCheck.Enabled = true;
                            timer_LoginCheck.Start();
                        }
                    }
                    else
                        if (strErrorMsg == "")
                        {
                            // Application types 1 and 2 read OLDIDRIVEUSER, where 1, 2 and 3
                            // select prior-account messages. Any other value tries a Wi-Fi
                            // passthrough.
                            if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2)
                            {

                                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                                        IBWINIDRIVEINI,
                                        ELMERAIDRIVE,
                                        "OLDIDRIVEUSER", ref strErrorMsg1);

                                if (strErrorMsg1 == "1")
                                {
                                    sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD");
                                }

                                else
                                {
                                    if (strErrorMsg1 == "2")
                                    {
                                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR");
                                    }
                                    else if (strErrorMsg1 == "3")
                                    {
                                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC");
                                    }
                                    else
                                    {
                                        // The else branches bind to the nearest if. When the
                                        // passthrough fails, non-SSO, non-Google logins get the
                                        // localized unable-to-connect message. Google logins get
                                        // the proxy text unless cancelled, and SSO logins get the
                                        // username text unless cancelled.
                                        if (ExecuteWifiPassthrough())
                                            bIsWifiLogin = true;
                                        else
                                            if (IsItSSO != "1" && currentLoginSource != LoginSource.FROM_GOOGLE_LOGIN)
                                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                                        else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                                        {
                                            if (!bCancelGoogleLogin)
                                            {
                                                sErrorMsg = "Unable to connect to server.\n\nLogin may also fail if the application has not been granted the necessary firewall privileges. If you are behind a proxy server, click here to set the relevant proxy server setting parameters.";
                                            }
                                        }
                                        else
                                        {
                                            if (!bCancelSSOLogin)
                                            {
                                                sErrorMsg = "Unable to connect to server as the username / email address is incorrect.\n\nLogin may also fail if the application has not been granted the necessary firewall privileges. If you are behind a proxy server, click here to set the relevant proxy server setting parameters.";
                                            }
                                        }
                                    }
                                }
                            }

                            else
                            {
                                // Types 3 and 4 read OLDELMERAUSER instead. A value of 1 selects
                                // the support message, and any other value tries the passthrough.
                                // Other application types leave sErrorMsg as it is.
                                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 3 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                                {
                                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                                        IBWINIDRIVEINI,
                                        ELMERAIDRIVE,
                                        "OLDELMERAUSER", ref strErrorMsg1);

                                    if (strErrorMsg1 == "1")
                                    {
                                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_APPN_SUPPORT_ONLY_AFTER");
                                    }
                                    else if (ExecuteWifiPassthrough())
                                        bIsWifiLogin = true;
                                    else
                                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                                }
                            }
                        }
                    // bLoginContinue was cleared before the worker started. Unless it was set
                    // during the wait, a failed login ends here.
                    if (!bLoginContinue)
                        return false;
                }

                #region error on login
                // sErrorMsg is replaced by the trimmed strErrorMsg, so the outcome from here
                // depends only on strErrorMsg. Success resets the counter, clears the stamp and
                // returns the resolved account name in strEmailUserName.
                sErrorMsg = strErrorMsg.Trim();
                if (sErrorMsg == "")
                {
                    strEmailUserName = sUserName;
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                        IBWINIDRIVEINI,
                        ELMERAIDRIVE,
                        "LTRY_" + sUserName, "0");
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                        IBWINIDRIVEINI,
                        ELMERAIDRIVE,
                        "LTRYTIME_" + sUserName, "");
                    return true;
                }
                else
                    return false;
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the flow is traced and reported as a failed login with no
                // message set here.
                objUtil.Write_Trace("Login.ConnectServer: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses Environment.OSVersion. An exception while reading it is traced and gives false.
        /// </summary>
        public bool IsOSismorethanVista()
        {
            try
            {
                // Only the major.minor version is examined. For example, 6.0 gives false, 6.1
                // gives true, and 10.0 gives true because its major number is above 6.
                if ((Environment.OSVersion.Version.Major > 6) || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor != 0))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("IsOSismorethanVista: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the JSON reply carries an error_code other than "0". For example,
        /// "400" gives true, while "0" or an empty value gives false, as does any exception.
        /// </summary>
        private bool CheckErrorCode400(string outResponse)
        {
            try
            {
                string errorcode = Util.GetJsonAttribValue("error_code", outResponse);
                if (errorcode != "" && errorcode != "0")
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Switches the control to the SSO layout. The SSO controls are reset and enabled, the SSO
        /// panel is shown where the login panel was, and the remember-me box moves under the SSO
        /// user name box. Exceptions are ignored.
        /// </summary>
        private void SSOLoginSettings()
        {
            try
            {
                AcceptButton = ssoLoginBtn;
                lblMessage_Loginfrm.Text = "";
                ssoLoginBtn.Enabled = true;
                sso_Progress.Visible = false;
                label1.Visible = false;
                button_CancelSSOSignIN.Visible = false;
                // The window type is set before InitialPanelSettings, which receives it at the
                // end.
                g_strWindowType = "SSO";
                sso_UserName.Text = "";
                sso_UserName.Enabled = true;
                panel3.BackColor = Color.White;
                edit_SSOUser.Visible = false;
                // This offset of 108 pixels is the idle layout. The Wi-Fi handler uses 162 while a
                // login runs.
                lblSeperator4.Top = normalLoginPanel.Bottom + 108;
                ssoSignup.Top = lblSeperator4.Bottom + 15;
                this.Size = mainParent.dynamicPanel.Size;

                // The checkbox is reparented first because Location is relative to the parent, so
                // the new point is measured inside ssoPanel.
                checkBox_RememberMe_Lgn.Parent = ssoPanel;
                checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);


                ssoPanel.Location = panel_Login_Lgn.Location;
                ssoLoginBtn.Visible = true;
                ssoLoginBtn.Enabled = true;

                lblSeperator4.Enabled = true;
                ssoSignup.Enabled = true;
                normalLoginPanel.Enabled = true;

                panel_Login_Lgn.Hide();
                ssoPanel.Show();
                sso_UserName.Focus();
                OtpWindowNote.Visible = false;

                InitialPanelSettings(g_strWindowType, "");
            }
            catch (Exception)
            {
            }
        }

        private bool ValidateMailId(string strMailId)
        {
            if (string.IsNullOrEmpty(strMailId))
                return false;

            int index = 0;
            try
            {
                index = strMailId.IndexOf('@');

                if (index == 0)
                    return false;

                if (strMailId.Substring(index + 1, 1) == ".")
                    return false;

                if (!strMailId.Substring(index + 1).Contains("."))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ValidateMailId: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Timer callback that posts to strServer once and sets the AutoResetEvent passed as state
        /// when the reply carries a non-zero error_code, when it contains "secret", or when two
        /// minutes have passed since currentTime.
        /// </summary>
        public void CheckStatus(Object stateInfo)
        {
            AutoResetEvent autoEvent = (AutoResetEvent)stateInfo;
            GarviNix.Connect.HttpConnect webRequest = new GarviNix.Connect.HttpConnect(LOCALPATH, FILEPATHNAME);
            // The scheme is removed from the field itself. Later calls find nothing to remove, so
            // they post to the same host.
            strServer = strServer.Replace("https://", "");
            webRequest.ExecutePost(strServer, "", "", false, "POST", out outResponse, "application/x-www-form-urlencoded");

            // The three checks are independent, so one call may Set the event more than once. An
            // AutoResetEvent stays signalled until a waiter is released, so repeat Sets have the
            // same effect as one.
            if (CheckErrorCode400(outResponse))
            {
                autoEvent.Set();
            }

            if (!string.IsNullOrEmpty(outResponse) && outResponse.Contains("secret"))
            {
                autoEvent.Set();
            }

            DateTime simulatedTime = currentTime.AddMinutes(2);
            if (DateTime.Now >= simulatedTime)
            {
                autoEvent.Set();
            }
        }
    }
}
