/*
 * Signs a user in against the server from the Login form, running each network call on a worker
 * thread while the UI thread pumps messages until that thread ends. ConnectServer first resolves
 * an address containing '@' into account names through ExecutePost, unless email login or SSO mode
 * is set. It then runs Execute_Cont_Login and interprets its result. The workers hand results back
 * only through the shared fields m_EmailUserName, m_ContLogin_Error and m_bContLogin_retVal, which
 * ConnectServer reads after the thread has finished. A per-user failure counter and timestamp,
 * kept in the common profile file, block sign-in after ten failures. Checkfornet45error and
 * ExecuteWifiPassthrough supply fallback messages and screens, and the last two methods handle
 * encryption key input.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Web;

using GarviNix.Utility;


namespace Client.Forms
{
    public partial class Login : Form
    {
        #region This procedure will connect to server and returns the userprofile for the given user

        /// <summary>
        /// Returns true only when the server call succeeds, or an offline fallback allows it, and
        /// the final trimmed status text is empty. On success strEmailUserName receives the
        /// resolved account name. bIsWifiLogin is set when a Wi-Fi setup screen was shown instead.
        /// net45check comes in from the caller and can be raised by Checkfornet45error. A caller
        /// that passes it back on the next call keeps the framework state across attempts.
        /// </summary>
        public bool ConnectServer(GarviNix.Utility.Util objUtil, Client.Utility.GlobalOperation GlobalOp, string sUserName, string sPassword, ref string sErrorMsg, ref string strEmailUserName, bool bEmailLogin, bool bIsAutoLogin, ref bool bIsWifiLogin, ref int net45check)
        {
            strEmailUserName = "";
            bIsWifiLogin = false;
            try
            {
                // The address lookup runs only for a name with '@' that the caller has not flagged
                // as an email login, and only outside SSO mode (IsItSSO "0" or empty). Any other
                // name goes straight to the server login below, unchanged.
                if (sUserName.Contains('@') && !bEmailLogin)
                {
                    if (IsItSSO == "0" || String.IsNullOrEmpty(IsItSSO))
                    {
                        if (!ValidateMailId(sUserName))
                        {
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_VALID_EMAIL");
                            return false;
                        }
                        strEmailUserName = "";
                        // ExecutePost runs on its own thread. The loop below sleeps 2 ms and calls
                        // DoEvents each pass so the form keeps repainting. It has no timeout, so
                        // it waits as long as the post is running, and m_EmailUserName is read
                        // only after the thread ends.
                        Thread tInvokeCGI = new Thread(delegate()
                       {
                           ExecutePost(sUserName.Trim(), bIsAutoLogin);
                       });
                        tInvokeCGI.Start();
                        do
                        {
                            Thread.Sleep(2);
                            Application.DoEvents();
                        }
                        while (tInvokeCGI.IsAlive);
                        strEmailUserName = m_EmailUserName;
                        // An empty response is treated as no connection. Each path in this block
                        // returns false. When a Wi-Fi gateway is detected, the setup screen
                        // replaces the error text and the caller sees bIsWifiLogin instead.
                        if (String.IsNullOrEmpty(strEmailUserName))
                        {
                            bool bWifiLogin = ExecuteWifiPassthrough();
                            if (bWifiLogin)
                            {
                                bIsWifiLogin = true;
                            }
                            else
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");
                            }
                            return false;
                        }

                        // A "sendfailure" response goes to the framework check. sErrorMsg is taken
                        // from its message only when the check returns a positive value. The
                        // shared field is also cleared so the next attempt does not read the old
                        // response.
                        if (strEmailUserName.ToLowerInvariant().Contains("sendfailure"))
                        {
                            net45check = Checkfornet45error(objUtil, GlobalOp, net45check);
                            if (net45check > 0)
                                sErrorMsg = m_ContLogin_Error;
                            strEmailUserName = m_EmailUserName = string.Empty;
                            return false;
                        }

                        if (strEmailUserName.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EMAIL_CONTAIN_INVALID_CHARS");

                            return false;
                        }

                        // Removes CR and LF characters so the prefix checks below match from the
                        // first character of the response. After this step only spaces are left as
                        // separators for the split further down.
                        strEmailUserName = strEmailUserName.Replace("\n", "").Trim();
                        strEmailUserName = strEmailUserName.Replace("\r", "").Trim();

                        // The prefix is compared in lower case, so any capitalisation of this
                        // server text maps to the no-connection message.
                        if (strEmailUserName.ToLowerInvariant().StartsWith("an unknown error occured"))
                        {
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");
                            return false;
                        }
                        // "not found" and "too many rows" each get their own message and clear the
                        // output name. Any other "error: " response falls through to the
                        // multiple-account message, and strEmailUserName keeps the raw text.
                        if (strEmailUserName.ToLowerInvariant().StartsWith("error: ") || strEmailUserName.Trim().ToLowerInvariant().Contains("not found") || strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                        {
                            if (strEmailUserName.Trim().ToLowerInvariant().Contains("not found"))
                            {
                                strEmailUserName = string.Empty;
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ENSURE_ASS_EMAIL");
                                return false;
                            }
                            else if (strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                            {
                                strEmailUserName = string.Empty;
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");

                                return false;
                            }
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                            return false;
                        }
                        else if (!string.IsNullOrEmpty(strEmailUserName) && strEmailUserName.ToLowerInvariant().StartsWith("success:") && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 4 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3) ||
                                 !string.IsNullOrEmpty(strEmailUserName) && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2))
                        {
                            // This branch is entered for a "success:" response when
                            // IDRIVEAPPLICATION is 3 or 4, or for any non-empty response when it
                            // is 1 or 2. The Replace is case-sensitive, so only the exact
                            // "Success:" prefix is removed. The rest is then split on CR, LF and
                            // spaces into account tokens.
                            strEmailUserName = strEmailUserName.Replace("Success:", "");
                            strEmailUserName = strEmailUserName.Trim();
                            string[] containsLF = new string[] { "\r", "\n", " " };
                            string[] splitWords = strEmailUserName.Split(containsLF, StringSplitOptions.RemoveEmptyEntries);

                            // With several tokens, the combo box is refilled with every token
                            // marked ":active", in lower case and with the suffix removed. For
                            // tokens "alice:active bob:cancel" the combo holds only "alice", so
                            // the count is 1, sUserName becomes "alice" and login continues. With
                            // no active token the cancelled message is returned. With two or more,
                            // the combo is shown over the username box for the user to choose, and
                            // the method returns false.
                            if (splitWords.Length > 1 && !strEmailUserName.ToLowerInvariant().Contains("invalid characters in email"))
                            {
                                cmbUserNames.Items.Clear();
                                cmbUserNames.Text = "";
                                foreach (string str in splitWords)
                                {
                                    if (str.ToLowerInvariant().Contains(":active"))
                                    {
                                        cmbUserNames.Items.Add(str.ToLowerInvariant().Replace(":active", ""));
                                    }
                                }
                                if (cmbUserNames.Items.Count == 1)
                                {                                  
                                    // Replacing the local sUserName makes every later profile key
                                    // and the server login use the resolved account name, not the
                                    // typed address.
                                    sUserName = cmbUserNames.Items[0].ToString();
                                }
                                else if (cmbUserNames.Items.Count == 0)
                                {
                                    textBox_Username.Text = sUserName;
                                    // The message uses the address the user typed, with any
                                    // ":cancel" text removed.
                                    sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName.ToLowerInvariant().Replace(":cancel", ""));
                                    return false;
                                }
                                else
                                {
                                    cmbUserNames.Text = (cmbUserNames.Items[0].ToString());
                                    cmbUserNames.Top = textBox_Username.Top;
                                    cmbUserNames.Visible = true;
                                    sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                                    return false;
                                }
                            }
                            else
                            {
                                // A single token marked ":active" becomes the login name. One
                                // marked ":cancel" stops with the cancelled message. A token with
                                // neither marker leaves sUserName as typed, and login continues
                                // with it.
                                if (strEmailUserName.ToLowerInvariant().Contains(":active"))
                                {
                                    sUserName = strEmailUserName.ToLowerInvariant().Replace(":active", "");
                                }
                                else if (strEmailUserName.ToLowerInvariant().Contains(":cancel"))
                                {
                                    sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), strEmailUserName.ToLowerInvariant().Replace(":cancel", ""));
                                    return false;
                                }
                            }
                        }
                    }
                }
                #region "To ConnectServer"
                string sStatus = string.Empty;
                string sBlocked = string.Empty;
                string sStatusMsg = string.Empty;
                // bLoginContinue starts false. Only the offline checksum fallback below sets it,
                // and that lets a failed server call still end in success.
                bLoginContinue = false;
                strPvtUserName = sUserName;
                string sLoginTries = string.Empty;
                int iLoginTries = 0;
                // The failure counter is stored as LTRY_<user> in the common profile under the log
                // path and parsed as a 16-bit integer.
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, ref sLoginTries);
                if (!String.IsNullOrEmpty(sLoginTries))
                {
                    iLoginTries = (Convert.ToInt16(Util.ConvertToType("int16", sLoginTries)));
                    // At ten or more stored failures, login stays blocked while
                    // GetLoginFailedBlockTime returns under 10 or bAllowLogin is false. Once both
                    // checks pass, the counter is reset to "0" and the block timestamp is cleared
                    // before the attempt proceeds.
                    if (iLoginTries >= 10)
                    {
                        if (GetLoginFailedBlockTime(sUserName, false) < 10 || !bAllowLogin)
                        {
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_SIGNIN_ATTEMPTS");
                            return false;
                        }
                        else
                        {
                            iLoginTries = 0;
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");
                        }
                    }
                }
                // The anonymous delegate captures sUserName, so passing it by ref lets
                // Execute_Cont_Login replace it, as the Google path does. The new value is visible
                // here after the thread ends.
                Thread tInvokUserAuth = new Thread(delegate()
                {
                    Execute_Cont_Login(ref sUserName, sPassword, bIsAutoLogin);
                });
                tInvokUserAuth.Start();
                DateTime dtUsrAuth = DateTime.Now;
                do
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                    // The elapsed time is read through the Minutes component of the TimeSpan, so
                    // the check fires once three or more whole minutes have passed. Join then
                    // waits briefly on the authentication thread, and DoEvents still runs on
                    // each pass.
                    if ((DateTime.Now - dtUsrAuth).Minutes >= 3)
                    {
                        tInvokUserAuth.Join(10);
                    }
                } while (tInvokUserAuth.IsAlive);  
                // For Google sign-in, strPvtUserName is refreshed because the worker may have
                // swapped in the account name returned by that login.
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    strPvtUserName = sUserName;
                }
                // Error codes are turned into text here only for non-Google, non-SSO logins. In
                // the other cases the raw server text stays as the status message. A response such
                // as "MSG_X::a::b" splits into the code "MSG_X" and the arguments "a" and "b". The
                // localized text for MSG_X is then formatted with "a,b" as its {0}.
                if (!string.IsNullOrEmpty(m_ContLogin_Error) && !(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN))
                {
                    if (!string.IsNullOrEmpty(m_ContLogin_Error))
                    {
                        if (IsItSSO == "0" || String.IsNullOrEmpty(IsItSSO))
                        {
                            string[] arrErr = m_ContLogin_Error.Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                            string strEvsError = string.Empty;
                            if (arrErr.Length > 1)
                            {
                                for (int count = 1; count < arrErr.Length; count++)
                                {
                                    strEvsError += arrErr[count] + ",";
                                }
                                strEvsError = strEvsError.TrimEnd(new char[] { ',' });
                                m_ContLogin_Error = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage(arrErr[0]), strEvsError);
                            }
                            else if (m_ContLogin_Error.Equals("sendfailure"))
                            {
                                // An exact "sendfailure" deletes the "_chk" file in the user's
                                // folder under the app path. It then empties the error, which
                                // discards any message Checkfornet45error set. The empty status
                                // then sends the failure into the offline fallback checks below.
                                net45check = Checkfornet45error(objUtil, GlobalOp, net45check);
                                Util.Delete(false, GlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\" + sUserName + "_chk");
                                m_ContLogin_Error = string.Empty;
                            }
                            else
                            {
                                // A single code without arguments is localized as it stands. The
                                // password-reset code gets an extra note appended when
                                // IsSchDataAvailable reports data for the user.
                                m_ContLogin_Error = UserControls.Utility.LocalizationUtility.GetLocalizedMessage(arrErr[0]);
                                if (arrErr[0] == "MSG_EVS_LOGIN_ERR_USER_PWD_RESET")
                                {
                                    if (objUtil.IsSchDataAvailable(sUserName))
                                        m_ContLogin_Error = m_ContLogin_Error + Environment.NewLine + Environment.NewLine + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE");
                                }
                            }
                        }
                    }
                }
                sStatusMsg = m_ContLogin_Error;

                // This block runs only when the server call failed. Cancelled,
                // expired, maintenance and blocked states are read from the server profile file.
                // A failure that carries a server message increments the failure counter here.
                if (!m_bContLogin_retVal)
                {
                    // ACCSTATUS and ACCBLOCKED come from the per-user server profile under the log
                    // path. They are checked in order: cancelled "C", expired "E", maintenance
                    // "M", then blocked "y" in any case. None of these four raises the failure
                    // counter. Only a failure that carries a server message does.
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCSTATUS", ref sStatus);
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", ref sBlocked);
                    if (sStatus == "C")
                        sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName);
                    else if (sStatus == "E")
                        sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_EXPIRE"), sUserName);
                    else if (sStatus == "M")
                        sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_UNDER_MAINT"), sUserName);
                    else if (sBlocked.ToLowerInvariant() == "y")
                        sErrorMsg = Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_SUB_ACCT_BLOCKED"), sUserName);
                    else if (sStatusMsg != string.Empty)
                    {
                        // A positive net45check means the status text is already the framework
                        // message, so it is shown without the generic unable-to-connect prefix.
                        if (net45check > 0)
                        {
                            sErrorMsg = sStatusMsg;
                        }
                        else
                        {
                            sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + sStatusMsg;
                        }
                        // The counter rises by one per failed attempt. When it reaches exactly 10,
                        // for example stored 9 becomes 10, a timestamp is written as
                        // month/day/year/hour/minute/second. Month and day are two digits and the
                        // year four; hour, minute and second have no padding. bAllowLogin is
                        // cleared and timer_LoginCheck is started.
                        iLoginTries = iLoginTries + 1;
                        objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, iLoginTries.ToString());
                        if (iLoginTries == 10)
                        {
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, (System.DateTime.Now.Month).ToString("00") + "/" + (System.DateTime.Now.Day).ToString("00") + "/" + (System.DateTime.Now.Year).ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                            bAllowLogin = false;
                            timer_LoginCheck.Enabled = true;
                        }
                    }
                    else if (sStatusMsg == "")
                    {
                        // With no server message, IDRIVEAPPLICATION 1 or 2 reads OLDIDRIVEUSER,
                        // where 1, 2 and 3 each select an older-account message. Otherwise the
                        // Wi-Fi gateway check comes first, and then the local checksum test. Only
                        // a passing checksum sets bLoginContinue.
                        if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2)
                        {
                            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "OLDIDRIVEUSER", ref sStatus);
                            if (sStatus == "1")
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD");
                            }
                            else if (sStatus == "2")
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR");
                            }
                            else if (sStatus == "3")
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC");
                            }
                            else if (ExecuteWifiPassthrough())
                            {
                                bIsWifiLogin = true;
                            }
                            else if (!objUtil.CheckForFileChecksum_Login(sUserName, sPassword))
                            {
                                // Non-SSO, non-Google logins get the localized message. Google
                                // sign-in gets fixed text about the connection. The remaining
                                // case, SSO, gets fixed text that also names a wrong username or
                                // address.
                                if (IsItSSO != "1" && (!(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)))
                                {
                                    sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                                }
                                else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                                {
                                    sErrorMsg = "Unable to connect to server.\n\nLogin may also fail if the application has not been granted the necessary firewall privileges. If you are behind a proxy server, click here to set the relevant proxy server setting parameters.";
                                }
                                else
                                {
                                    sErrorMsg = "Unable to connect to server as the username / email address is incorrect.\n\nLogin may also fail if the application has not been granted the necessary firewall privileges. If you are behind a proxy server, click here to set the relevant proxy server setting parameters.";
                                }                                
                            }
                            else
                            {
                                bLoginContinue = true;
                            }
                        }
                        else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 3 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                        {
                            // IDRIVEAPPLICATION 3 or 4 reads OLDELMERAUSER instead. There, only
                            // the value "1" has its own message before the same Wi-Fi and checksum
                            // fallbacks run.
                            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "OLDELMERAUSER", ref sStatus);
                            if (sStatus == "1")
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_APPN_SUPPORT_ONLY_AFTER");
                            }
                            else if (ExecuteWifiPassthrough())
                            {                                
                                bIsWifiLogin = true;
                            }
                            else if (!objUtil.CheckForFileChecksum_Login(sUserName, sPassword))
                            {
                                sErrorMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                            }
                            else
                            {
                                bLoginContinue = true;
                            }
                        }
                    }
                    // Any error text chosen above stays in sErrorMsg for the caller, because the
                    // method returns here before it would be overwritten.
                    if (!bLoginContinue)
                    {
                        return false;
                    }
                }
                // Even when the server call succeeded, non-empty response text counts as failure
                // and becomes the error. After a passing offline fallback the status is empty, so
                // that path returns true.
                sErrorMsg = sStatusMsg.Trim();

                if (sErrorMsg == "")
                {
                    // A successful login resets the failure counter to "0" and clears the block
                    // timestamp.
                    strEmailUserName = sUserName;
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");
                    return true;
                }
                else
                    return false;

                
            }
    #endregion
            catch (Exception Ex)
            {
                // Exceptions are traced with the method name and give false. Outputs keep whatever
                // values were set before the throw.
                objUtil.Write_Trace("Login.ConnectServer: " + Ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Acts only when IsOSismorethanVista is true; otherwise the input value and
        /// m_ContLogin_Error are left as they are. Without .NET Framework 4.5 it sets a message,
        /// writes updatedotnet=1 to the app-path profile and returns 1. With 4.5 present, a stored
        /// flag of "1", or a System.Core reference version starting with "3.5", gives a reinstall
        /// message and returns 2. Otherwise the error is cleared and the input value is returned
        /// unchanged, not reset to zero.
        /// </summary>
        private int Checkfornet45error(GarviNix.Utility.Util objUtil, Client.Utility.GlobalOperation GlobalOp, int net45check)
        {
            if (IsOSismorethanVista())
            {
                if (!Util.CheckNet45OrHigh())
                {
                    m_ContLogin_Error = "Unable to connect to server. Install .NET Framework 4.5 and try again.";
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", "1");
                    net45check = 1;
                }
                else
                {
                    string sDotNet = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", ref sDotNet);
                    // First throws when the executing assembly has no System.Core reference.
                    // Called from ConnectServer, that exception reaches ConnectServer's catch
                    // block and the login returns false.
                    string sdotnetver = Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(x => x.Name == "System.Core").First().Version.ToString();
                    if (sDotNet == "1" || sdotnetver.StartsWith("3.5"))
                    {
                        m_ContLogin_Error = "To be compatible with the latest .NET Framework, reinstall the " + ELMERAIDRIVE + " application.";
                        net45check = 2;
                    }
                    else
                        m_ContLogin_Error = string.Empty;
                }
            }
            return net45check;
        }

        /// <summary>
        /// Returns true whenever the connected Wi-Fi network reports the fixed gateway address,
        /// whichever screen is then shown. It returns false for any other network, no network or an
        /// exception. Device authentication is tried with fixed credentials. On failure the first
        /// Wi-Fi screen is shown. On success the fields are prefilled and the second screen is
        /// shown with a refreshed network list.
        /// </summary>
        private bool ExecuteWifiPassthrough()
        {
            try
            {
                GarviNix.Wifi.WifiDetails wifiInfo = GarviNix.Wifi.WifiManager.Instance.GetConnectedWifiDetails();
                if (wifiInfo != null && wifiInfo.GatewayIP == "10.10.10.254")
                {
                    if (!objWifiPass.AuthenticateWifiDevice("admin", ""))
                    {
                        ShowWifiScreen("WifiScreen1");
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

        #region "This procedure will connect to server and check continue login"

        /// <summary>
        /// Runs on the worker thread started by ConnectServer and reports only through
        /// m_bContLogin_retVal and m_ContLogin_Error. For SSO or Google sign-in that is not an auto
        /// login, the account step runs first. It replaces the password with secretPwd and records
        /// the account name in m_EmailUserName. If that step fails, only the return flag is set
        /// before returning.
        /// </summary>
        public void Execute_Cont_Login(ref string sUserName, string sPassword, bool bIsAutoLogin)
        {
            string sServerResponse = "";
            bool bRetVal = false;
            bool bProxyStatus = false;
            Client.Utility.GlobalOperation objGlobalOp = new Client.Utility.GlobalOperation();
            try
            {
                Client.Utility.GlobalOperation m_objGlobalOp = new Client.Utility.GlobalOperation();
                GarviNix.Connect.Authentication objAuth = new GarviNix.Connect.Authentication(m_objGlobalOp.sLogPath, m_objGlobalOp.sEXEPath);
                bProxyStatus = m_objGlobalOp.GetProxyStatus();
                objAuth.IsAutoLogin = bIsAutoLogin;
                GarviNix.Connect.SyncLoginOutData outParam = new GarviNix.Connect.SyncLoginOutData();
                if (IsItSSO == "1" && !bIsAutoLogin)
                {
                    Boolean retval = false;
                    CheckSSOAccount(sUserName, ref retval);
                    m_EmailUserName = sUserName;
                    sPassword = secretPwd;
                    if (!retval)
                    {
                        m_bContLogin_retVal = retval;
                        return;
                    }
                }
                else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN && !bIsAutoLogin)
                {
                    Boolean retval = false;
                    // The out parameter overwrites sUserName, which is ConnectServer's captured
                    // variable, so the Google account name flows back to the caller.
                    // ISGOOGLEACCOUNT=1 is written only after this step succeeds.
                    LoginWithGoogleAccount(out sUserName, out secretPwd, ref retval);
                    m_EmailUserName = sUserName;
                    sPassword = secretPwd;
                    if (!retval)
                    {
                        m_bContLogin_retVal = retval;
                        return;
                    }
                    objUtil.WriteUserProfile(objGlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "1");
                }
                // The server response text is stored as the error even when the call succeeds.
                // ConnectServer treats any non-empty text as a failure.
                bRetVal = objAuth.Cont_login(sUserName, sPassword, bProxyStatus, ref sServerResponse, ref outParam, "AppLogin");
                m_bContLogin_retVal = bRetVal;
                m_ContLogin_Error = sServerResponse;
                // In SSO mode ConnectServer does not localize codes, so this one mismatch code is
                // replaced with readable text here.
                if (IsItSSO == "1" && m_ContLogin_Error == "MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH")
                {
                    m_ContLogin_Error = "Username or password mismatch";
                }
                // After a successful login, a mapped sync user writes the override key, the client
                // id and the receiver pipe name to the user's sync configuration. It also records
                // SYNCUSER and HasSyncAccount=1 in the Sync section of the server profile. Without
                // a mapped user only HasSyncAccount=0 is written. The password and the PNS value
                // are stored independently when present.
                if (bRetVal)
                {
                    string syncConfigFilePath = Sync.PathEngine.GetSyncConfigFullFilePath(sUserName);
                    if (!string.IsNullOrEmpty(outParam.strMappedSyncUser))
                    {
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(syncConfigFilePath, Sync.ConfigurationKey.OVERRIDE_MASTER_KEY, "TDS_NOHASH");
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(syncConfigFilePath, Sync.ConfigurationKey.CLIENTID, outParam.strMappedSyncUser);
                        // The pipe name joins the pipe prefix with "SyncReceiver" and the current
                        // user. If Util.CurrentUser returned "u1", the name would be
                        // \\.\pipe\SyncReceiveru1.
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(syncConfigFilePath, Sync.ConfigurationKey.SYNCRECEIVER_PIPENAME, @"\\.\pipe\" + string.Format("SyncReceiver{0}", Util.CurrentUser(m_objGlobalOp.sAppPath)));
                        objUtil.WriteUserProfile(m_objGlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SYNCUSER", outParam.strMappedSyncUser);
                        objUtil.WriteUserProfile(m_objGlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "1");
                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncUsername = outParam.strMappedSyncUser;
                    }
                    else
                    {
                        objUtil.WriteUserProfile(m_objGlobalOp.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "0");
                    }

                    if (!string.IsNullOrEmpty(outParam.strMappedSyncUserPwd))
                    {
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(syncConfigFilePath, Sync.ConfigurationKey.PASSWORD, outParam.strMappedSyncUserPwd);
                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncPassword = outParam.strMappedSyncUserPwd;
                    }

                    if (!string.IsNullOrEmpty(outParam.strSyncPNS))
                    {
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(syncConfigFilePath, Sync.ConfigurationKey.SLAVE_SYNCID, outParam.strSyncPNS);
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Login.Execute_Cont_Login: " + Ex.Message);
            }

            
        }

        #region This procedure will connect to proxy server and sends email address to server to get the associated usernames
        /// <summary>
        /// Posts the trimmed, URL-encoded address appended to the CGIParam resource, as form data,
        /// to the ServerName host and CGIPath. The whole response text goes to m_EmailUserName,
        /// which ConnectServer parses once the thread ends. When an exception is caught,
        /// m_EmailUserName is not assigned.
        /// </summary>
        public void ExecutePost(string sUserName, bool bIsAutoLogin)
        {
            string strResponse = "";
            bool bProxyStatus = false;
            GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
            try
            {
                Client.Utility.GlobalOperation objGlobalOp = new Client.Utility.GlobalOperation();
                GarviNix.Connect.HttpConnect objPost = new GarviNix.Connect.HttpConnect(objGlobalOp.sLogPath, objGlobalOp.sEXEPath);
                bProxyStatus = objGlobalOp.GetProxyStatus();
                objPost.IsAutoLogin = bIsAutoLogin;
                objPost.ExecutePost(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerName"), GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIPath"), GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIParam") + HttpUtility.UrlEncode(sUserName.Trim()), bProxyStatus, "POST", out strResponse, "application/x-www-form-urlencoded");
                m_EmailUserName = strResponse;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Login.ExecutePost: " + Ex.Message);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Accepts a key of 4 to 254 characters. Empty, 1 to 3, and 255 or more characters each
        /// show their own message, put focus back on the key box and return false.
        /// </summary>
        private bool ValidatePrivateKey()
        {
            try
            {
                if (textBox_PvtKey.Text == "")
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY"), "", UserControls.MessageBoxFormButtons.OK);
                    textBox_PvtKey.Focus();
                    return false;
                }

                if (textBox_PvtKey.Text.Length < 4)
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", UserControls.MessageBoxFormButtons.OK);
                    textBox_PvtKey.Focus();
                    return false;
                }
                if (textBox_PvtKey.Text.Length >= 255)
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINUPTO255"), "", UserControls.MessageBoxFormButtons.OK);
                    textBox_PvtKey.Focus();
                    return false;
                }

                return true;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Login.ValidatePrivateKey: " + Ex.Message);
                return false;
            }
        }

        #endregion

        #region Textbox events
        /// <summary>
        /// The key confirmation box is switched to black text on every mouse press. The text is
        /// cleared only when it still equals the exact placeholder wording, so anything the user
        /// has typed is kept.
        /// </summary>
        private void textBox_PvtKeyCnf_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                textBox_PvtKeyCnf.ForeColor = Color.Black;
                Application.DoEvents();
                if (textBox_PvtKeyCnf.Text == "Confirm Encryption Key")
                {
                    textBox_PvtKeyCnf.Text = "";
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_PvtKeyCnf_MouseDown: " + Ex.Message);
            }
        }
        #endregion
    }
}
