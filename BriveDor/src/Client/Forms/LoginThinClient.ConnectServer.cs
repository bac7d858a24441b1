/*
 * Authenticates a user of the login form against the server, running each network call on a worker
 * thread while the UI thread sleeps briefly and pumps messages. ConnectServer can first resolve an
 * email address to an account name through ExecutePost, then applies a ten-attempt lockout kept in
 * the user profile, runs Execute_Cont_Login on a thread and reads the outcome from the shared
 * fields m_EmailUserName, m_ContLogin_Error and m_bContLogin_retVal. Execute_Cont_Login takes SSO,
 * Google or typed credentials, calls the authentication object and, on success, writes sync
 * settings. LoginWithGoogleAccount opens a token URL in the browser and polls the server for
 * credentials. Checkfornet45error and ExecuteWifiPassthrough supply fallback messages or screens
 * when the connection fails.
 */
using System;
using System.Drawing;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Xml;
using System.Security.AccessControl;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Web;
using Client;
using System.Net.NetworkInformation;
using System.Drawing.Drawing2D;
using System.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserControls;
using UserControls.Utility;
using Backup;
using Backup.Utility;
namespace Client.Forms
{
    /// <summary>
    /// Login form for ThinClient Edition
    /// </summary>
    public partial class LoginThinClient : ParentLogin
    {
        /// <summary>
        /// Connect to the server for authentication
        /// </summary>
        /// <param name="objUtil"> Utility class object</param>
        /// <param name="GlobalOp">GlobalOp class object</param>
        /// <param name="sUserName">Username from the UI</param>
        /// <param name="sPassword">Password from the UI</param>
        /// <param name="sErrorMsg">Error string</param>
        /// <param name="strEmailUserName">Output username</param>
        /// <param name="bEmailLogin">Email login true or false</param>
        /// <param name="bIsAutoLogin">Auto login true or false</param>
        /// <param name="bIsWifiLogin">Is wifi login or not</param>
        /// <returns>Returns true for successful or false for unsuccessful</returns>
        public bool ConnectServer(GarviNix.Utility.Util objUtil, Client.Utility.GlobalOperation GlobalOp
                                  , string sUserName, string sPassword, ref string sErrorMsg
                                  , ref string strEmailUserName, bool bEmailLogin, bool bIsAutoLogin, ref bool bIsWifiLogin, ref int net45check)
        {
            // Both outputs are reset first, so every early return leaves them defined.
            // strEmailUserName gets the account name only on the success path at the end of the
            // method.
            strEmailUserName = "";
            bIsWifiLogin = false;
            //ThinClient VERSION
            try
            {
                // check for email-id or username
                // if username then send it to server and get the mapped email-id
                // if email-id then validate it and login further
                if (sUserName.Contains('@') && !bEmailLogin && IsItSSO == "0")
                {
                    // This branch runs only for a non-SSO login whose name contains '@' and whose
                    // caller did not set bEmailLogin. The address is resolved to one or more
                    // account names before authentication.
                    if (!ValidateMailId(sUserName))
                    {
                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_VALID_EMAIL");
                        return false;
                    }

                    strEmailUserName = "";
                    // ExecutePost writes its raw server reply into the m_EmailUserName field. The
                    // local strEmailUserName copies that field only after the thread has ended.
                    Thread thrExecPost = new Thread(delegate()
                    {
                        ExecutePost(sUserName.Trim(), bIsAutoLogin);
                    });
                    thrExecPost.Start();

                    //wait for thd to exec - till thd dies re-execute the loop
                    do
                    {
                        // Sleeping 2 ms and then pumping messages keeps the form responsive. There
                        // is no timeout, so this loop lasts as long as ExecutePost's HTTP call.
                        Thread.Sleep(2);
                        Application.DoEvents();
                    }
                    while (thrExecPost.IsAlive);

                    strEmailUserName = m_EmailUserName;
                    // An empty reply means ExecutePost got nothing back or threw before it stored
                    // a reply. If the wifi passthrough screen is shown instead, bIsWifiLogin tells
                    // the caller. Either way the method returns false.
                    if (string.IsNullOrEmpty(strEmailUserName))
                    {
                        if (ExecuteWifiPassthrough())
                        {
                            bIsWifiLogin = true;
                        }
                        else
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");
                        }
                        return false;
                    }
                    else if (strEmailUserName.ToLowerInvariant().Contains("sendfailure"))
                    {
                        // Checkfornet45error can replace m_ContLogin_Error with a framework
                        // message and return 1 or 2. Only a positive result surfaces that message;
                        // otherwise sErrorMsg keeps the value the caller passed in.
                        net45check = Checkfornet45error(objUtil, GlobalOp, net45check);
                        if (net45check > 0)
                        {
                            sErrorMsg = m_ContLogin_Error;
                        }

                        // The shared field is cleared too, so this reply is not read again by a
                        // later attempt.
                        strEmailUserName = m_EmailUserName = string.Empty;
                        return false;
                    }
                    else if (strEmailUserName.ToLowerInvariant().Contains("invalid characters in email"))
                    {
                        sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_EMAIL_CONTAIN_INVALID_CHARS");
                        return false;
                    }
                    else
                    {
                        // Line breaks are removed before the prefix tests. For example,
                        // "Success:\r\nabc:active" becomes "Success:abc:active".
                        strEmailUserName = strEmailUserName.Replace("\n", "").Trim();
                        strEmailUserName = strEmailUserName.Replace("\r", "").Trim();

                        if (strEmailUserName.ToLowerInvariant().StartsWith("an unknown error occured"))
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION");
                            return false;
                        }
                        else if (strEmailUserName.ToLowerInvariant().StartsWith("error: ")
                          || strEmailUserName.Trim().ToLowerInvariant().Contains("not found")
                          || strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                        {
                            // "not found" and "too many rows" each map to their own message. Any
                            // other reply starting with "error: " falls through to the
                            // multiple-account message below.
                            if (strEmailUserName.Trim().ToLowerInvariant().Contains("not found"))
                            {
                                strEmailUserName = string.Empty;
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ENSURE_ASS_EMAIL");
                                return false;
                            }
                            else if (strEmailUserName.Trim().ToLowerInvariant().Contains("too many rows"))
                            {
                                strEmailUserName = string.Empty;
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                                return false;
                            }

                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                            return false;
                        }
                        else if ((!string.IsNullOrEmpty(strEmailUserName) && strEmailUserName.ToLowerInvariant().StartsWith("success:")
                            && (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.RPS
                            || Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.BRIVEDOR))
                            || !string.IsNullOrEmpty(strEmailUserName)
                            && (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.EVS
                            || Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.ENGINE
                            ))
                        {
                            strEmailUserName = strEmailUserName.Replace("Success:", "");
                            strEmailUserName = strEmailUserName.Trim();

                            //check for multiple account
                            char[] rach = new char[] { '\r', '\n', ' ' };
                            // Entries are "name:status" tokens separated by spaces, since line
                            // breaks were already removed. Example: "Success: abc:active
                            // xyz:cancel" loses its prefix and splits into "abc:active" and
                            // "xyz:cancel".
                            string[] arrstrUserListStatus = strEmailUserName.Split(rach, StringSplitOptions.RemoveEmptyEntries);
                            if (arrstrUserListStatus.Length > 1 && !strEmailUserName.ToLowerInvariant().Contains("invalid characters in email"))
                            {
                                // The combo box is rebuilt from scratch each time, so accounts
                                // from an earlier attempt do not linger.
                                cmbUserNames.Items.Clear();
                                cmbUserNames.Text = "";
                                foreach (string usernameAndStatus in arrstrUserListStatus)
                                {
                                    //filter for ACTIVE users only
                                    if (usernameAndStatus.ToLowerInvariant().Contains(":active"))
                                    {
                                        cmbUserNames.Items.Add(usernameAndStatus.ToLowerInvariant().Replace(":active", ""));
                                    }
                                }

                                // With exactly one active account, its name replaces sUserName.
                                // That name is then used for the lockout keys and for
                                // authentication.
                                if (cmbUserNames.Items.Count == 1)
                                {
                                    sUserName = cmbUserNames.Items[0].ToString();
                                }//if no ACTIVE use is present, than all users are only in cancel mode
                                else if (cmbUserNames.Items.Count == 0)
                                {
                                    // The typed address is put back into the text box. It normally
                                    // contains no ":cancel", so the Replace leaves it unchanged in
                                    // the cancel message.
                                    textBox_Username.Text = sUserName;
                                    sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName.ToLowerInvariant().Replace(":cancel", ""));
                                    return false;
                                }
                                else
                                {
                                    // With several active accounts, the combo box is placed over
                                    // the username field with the first account selected. The
                                    // cancel control is shown, and false is returned so the user
                                    // can pick an account and log in again.
                                    cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                                    cmbUserNames.Top = textBox_Username.Top;
                                    cmbUserNames.Visible = true;
                                    sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                                    cmbUserNames.Location = new Point(panel1.Location.X + 1, panel1.Location.Y + 1);
                                    SetComboBoxHeight(cmbUserNames.Handle, 22);
                                    cmbUserNames.Refresh();
                                    lgnMultiAccCancel.Visible = true;
                                    return false;
                                }
                            }
                            else if (strEmailUserName.ToLowerInvariant().Contains(":active"))
                            {
                                // A single active entry is used directly. For example,
                                // "abc:active" becomes the account name "abc".
                                sUserName = strEmailUserName.ToLowerInvariant().Replace(":active", "");
                            }
                            else if (strEmailUserName.ToLowerInvariant().Contains(":cancel"))
                            {
                                // A single cancelled entry stops the login and names the account
                                // in the cancel message.
                                sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), strEmailUserName.ToLowerInvariant().Replace(":cancel", ""));
                                return false;
                            }//suppose to have got a respose with ACTIVE/CANCEL states only, but nothing came properly in post-response
                        }
                    }
                }
                string sStatus = string.Empty;
                string strTemp = string.Empty;
                string strTemp1 = string.Empty;

                // bLoginContinue is a form field. Resetting it here means a failed authentication
                // below can only continue if one of the fallback checks sets it again.
                bLoginContinue = false;
                strPvtUserName = sUserName;
                // check for failed login count
                string sTempCount = string.Empty;
                int nCount = 0;

                // LTRY_<user> in the shared profile under the log path counts consecutive failed
                // logins for this account name.
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, ref sTempCount);
                if (!string.IsNullOrEmpty(sTempCount))
                {
                    nCount = Convert.ToInt16(GarviNix.Utility.Util.ConvertToType("int16", sTempCount));
                    if (nCount >= 10)
                    {
                        // The login stays blocked while GetLoginFailedBlockTime reports less than
                        // 10 or while bAllowLogin is false. bAllowLogin is cleared when the tenth
                        // failure is recorded further down. Once the block has passed, the counter
                        // and its timestamp are reset.
                        if (GetLoginFailedBlockTime(sUserName, false) < 10 || bAllowLogin == false)
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_SIGNIN_ATTEMPTS");
                            return false;
                        }
                        else
                        {
                            nCount = 0;
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");
                        }
                    }
                }
                //start asynch call to permit timer countdown
                Thread thrExecPost1 = new Thread(delegate()
                {
                    // sUserName is captured by the delegate and passed by ref. A Google login can
                    // therefore replace the name that this method uses after the thread ends.
                    Execute_Cont_Login(ref sUserName, sPassword, bIsAutoLogin);
                });
                thrExecPost1.Start();
                // dtCurrent marks when the worker thread started, for the three-minute check in
                // the wait loop.
                DateTime dtCurrent = System.DateTime.Now;
                //wait for thd to exec - till thd dies re-execute the loop
                do
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                    // After three minutes, Join(10) only adds a 10 ms wait to each iteration. It
                    // does not stop the thread, so the loop still ends only when
                    // Execute_Cont_Login returns.
                    if ((System.DateTime.Now - dtCurrent).Minutes >= 3)
                    {
                        thrExecPost1.Join(10);
                    }
                }
                while (thrExecPost1.IsAlive);
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    // For a Google login the worker replaced sUserName with the account returned
                    // by the server, so strPvtUserName is refreshed to match it.
                    strPvtUserName = sUserName;
                }
                if (string.IsNullOrEmpty(m_ContLogin_Error)==false && currentLoginSource == LoginSource.FROM_SSO_LOGIN &&
                    m_ContLogin_Error.Equals("INVALID_CERT"))
                {
                    // For SSO, an INVALID_CERT code is turned into the general connection message.
                    // The non-SSO branch below does the same separately.
                    m_ContLogin_Error = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                }

                if (string.IsNullOrEmpty(m_ContLogin_Error) == false)
                {
                    // For non-SSO logins, the error text is a resource key, optionally followed by
                    // "::"-separated arguments.
                    if (IsItSSO == "0" || string.IsNullOrEmpty(IsItSSO))
                    {
                        // Example: "KEY::a::b" splits into "KEY", "a" and "b". strError becomes
                        // "a,b" and fills the {0} placeholder of the localized "KEY" message.
                        string[] strLoginError = m_ContLogin_Error.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                        string strError = string.Empty;
                        if (strLoginError.Length > 1)
                        {
                            for (int i = 1; i < strLoginError.Length; i++)
                                strError = strError + strLoginError[i] + ",";
                            strError = strError.TrimEnd(',');
                            m_ContLogin_Error = string.Format(LocalizationUtility.GetLocalizedMessage(strLoginError[0]), strError);
                        }
                        else if (m_ContLogin_Error.Equals("sendfailure"))
                        {
                            net45check = Checkfornet45error(objUtil, GlobalOp, net45check);
                            // After a send failure, the framework check runs and the user's
                            // "<user>_chk" file under the app path is deleted.
                            GarviNix.Utility.Util.Delete(false, GlobalOp.sAppPath + IBCOMMON + @"\" + sUserName + @"\" + sUserName + "_chk");
                        }
                        else if (m_ContLogin_Error.Equals("INVALID_CERT"))
                        {
                            m_ContLogin_Error = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                        }
                        else
                        {
                            // A single key is localized as it is. For the password-reset key, a
                            // note is appended when IsSchDataAvailable returns true for this user.
                            m_ContLogin_Error = LocalizationUtility.GetLocalizedMessage(strLoginError[0]);
                            if (strLoginError[0] == "MSG_EVS_LOGIN_ERR_USER_PWD_RESET" && objUtil.IsSchDataAvailable(sUserName))
                            {
                                m_ContLogin_Error = m_ContLogin_Error + System.Environment.NewLine + System.Environment.NewLine +
                                    LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE");
                            }
                        }
                    }
                }

                //read out the shared parameter with AppLink thread
                strTemp = m_ContLogin_Error;
                // strTemp now holds the translated error. This block decides between a specific
                // failure message and the fallback checks whenever authentication did not succeed.
                if (!m_bContLogin_retVal)
                {
                    //read the user profile FLASHVALUECENTER or EXPIRED flag restriction
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ACCSTATUS", ref sStatus);
                    // ACCSTATUS and ACCBLOCKED are read from the server profile in this user's own
                    // subfolder, not from the shared profile that holds the lockout counter.
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", ref strTemp1);

                    // The checks run in order: status C, then E, then M, then the blocked flag
                    // "y", then a generic error. The first match sets the message.
                    if (sStatus == "C")
                    {
                        sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), sUserName);
                    }
                    else if (sStatus == "E")
                    {
                        sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_EXPIRE"), sUserName);
                    }
                    else if (sStatus == "M")
                    {
                        sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_UNDER_MAINT"), sUserName);
                    }
                    else if (strTemp1.ToLowerInvariant() == "y")
                    {
                        sErrorMsg = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_SUB_ACCT_BLOCKED"), sUserName);
                    }
                    else if (strTemp != string.Empty)
                    {
                        // A positive net45check means strTemp is already a complete framework
                        // message, so the "unable to connect" prefix is skipped.
                        if (net45check > 0)
                        {
                            sErrorMsg = strTemp;
                        }
                        else
                        {
                            sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + strTemp;
                        }

                        // Only this generic-error branch counts toward the lockout. Status-based
                        // failures and failures with an empty error do not increase LTRY.
                        nCount++;
                        objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, nCount.ToString());
                        // At exactly ten failures, the time is stored as two-digit month and day,
                        // four-digit year, then hour, minute and second without padding, all
                        // joined by '/'. Login is then disallowed and timer_LoginCheck is enabled.
                        if (nCount == 10)
                        {
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName
                                , System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00") + "/" + System.DateTime.Now.Year.ToString("0000")
                                + "/" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute + "/" + DateTime.Now.Second);
                            bAllowLogin = false;
                            timer_LoginCheck.Enabled = true;
                        }
                    }
                    else if (strTemp == "")
                    {
                        // The server gave no error text, so the cause is unknown. Profile flags,
                        // the wifi device and a local checksum are tried in turn.
                        if (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.EVS
                          || Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.ENGINE)
                        {
                            // sStatus is reused here. OLDIDRIVEUSER values "1", "2" and "3" each
                            // select an explanatory message.
                            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "OLDIDRIVEUSER", ref sStatus);
                            if (sStatus == "1")
                            {
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD");
                            }
                            else if (sStatus == "2")
                            {
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR");
                            }
                            else if (sStatus == "3")
                            {
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC");
                            }
                            else if (ExecuteWifiPassthrough())
                            {
                                bIsWifiLogin = true;
                            }
                            //still dont know the reason for the error - just continue to version check
                            else if (!objUtil.CheckForFileChecksum_Login(sUserName, sPassword))
                            {
                                 // The message depends on the login source. The generic localized
                                 // message is used unless this is SSO or Google. Google and SSO
                                 // each get their own literal text.
                                 if (this.IsItSSO != "1" && currentLoginSource != LoginSource.FROM_GOOGLE_LOGIN)
                                {

                                    sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                                }
                                else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                                {
                                    sErrorMsg = ("Unable to connect to server.\n\nLogin may also fail if the application has " +
                                                "not been granted the necessary firewall privileges. If you are behind a proxy server, " +
                                                "click here to set the relevant proxy server setting parameters.");
                                }
                                else
                                {
                                    sErrorMsg = ("Unable to connect to server as the username / email address is incorrect.\n\nLogin may also fail if the application has " +
                                                    "not been granted the necessary firewall privileges. If you are behind a proxy server, " +
                                                    "click here to set the relevant proxy server setting parameters.");
                                }
                                
                            }
                            //only when version check is ok
                            else
                            {
                                bLoginContinue = true;
                            }
                        }
                        else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.BRIVEDOR
                          || Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Utility.ProductApplication.RPS)
                        {
                            // For these application kinds, only an OLDELMERAUSER value of "1" has
                            // its own message. The later steps mirror the branch above.
                            objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "OLDELMERAUSER", ref sStatus);
                            if (sStatus == "1")
                            {
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_APPN_SUPPORT_ONLY_AFTER");
                            }
                            else if (ExecuteWifiPassthrough())
                            {
                                bIsWifiLogin = true;
                            }//still dont know the reason for the error - just continue to version check
                            else if (!objUtil.CheckForFileChecksum_Login(sUserName, sPassword))
                            {
                                sErrorMsg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                            }//only when version check is ok
                            else
                            {
                                bLoginContinue = true;
                            }
                        }
                    }

                    // The method returns false unless a fallback check set bLoginContinue.
                    if (!(bLoginContinue))
                    {
                        return false;
                    }
                }

                // sErrorMsg is overwritten with the worker's error text. Even after a successful
                // authentication, any non-empty text makes the method return false.
                sErrorMsg = strTemp.Trim();
                if (sErrorMsg == "")
                {
                    // On success, the resolved account name is returned, and the failure counter
                    // and its timestamp are cleared.
                    strEmailUserName = sUserName;
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and the login fails. sErrorMsg keeps
                // whatever was set before the throw.
                objUtil.Write_Trace("Login.ConnectServer: " + ex.Message);
                return false;
            }
        }
/// <summary>
/// This runs only on systems where IsOSismorethanVista is true. It returns 1 when framework 4 or
/// higher is missing, and also records updatedotnet=1. It returns 2 when that flag is "1" or the
/// referenced System.Core version starts with "3.5". Otherwise it clears m_ContLogin_Error and
/// returns the incoming value unchanged.
/// </summary>
private int Checkfornet45error(GarviNix.Utility.Util objUtil, Client.Utility.GlobalOperation GlobalOp, int net45check)
{
if (IsOSismorethanVista())
{
if (GarviNix.Utility.Util.CheckNet4OrHigh(true) == false)
{
m_ContLogin_Error = "Unable to connect to server. Install .NET Framework 4.5 and try again.";
objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", "1");
net45check = 1;
}
else
{
string strnetinst = string.Empty;
objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", ref strnetinst);
// First() throws if System.Core is not among the referenced assemblies. Both callers run inside
// ConnectServer's try block, so that exception ends the login with false.
string sharedLibVersion = Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(x => x.Name == "System.Core").First().Version.ToString();

if (strnetinst == "1" || sharedLibVersion.StartsWith("3.5"))
{
m_ContLogin_Error = "To be compatible with the latest .NET Framework, reinstall the " + ELMERAIDRIVE + " application.";
net45check = 2;
}
else
{
m_ContLogin_Error = string.Empty;
}

}
}
return net45check;
}

        /// <summary>
        /// Executes wifi pass through
        /// </summary>
        /// <returns>Returns true or false</returns>
        private bool ExecuteWifiPassthrough()
        {
            try
            {
                // The passthrough applies only when the connected network's gateway equals the
                // fixed address tested below. On any other network, or with no connection, it
                // returns false.
                GarviNix.Wifi.WifiDetails connectedWifiDetails = GarviNix.Wifi.WifiManager.Instance.GetConnectedWifiDetails();

                if (connectedWifiDetails != null && connectedWifiDetails.GatewayIP == "10.10.10.254")
                {
                    // The device is tried with fixed default credentials. On failure the first
                    // wifi screen is shown; on success the credential fields are prefilled and the
                    // second screen shows the network list.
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
                    // True is returned whenever the gateway matches, whether or not device
                    // authentication worked. Callers treat true as "a wifi screen is now showing"
                    // and set bIsWifiLogin.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ExecuteWifiPassthrough: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Execute the authentication
        /// </summary>
        /// <param name="sUserName">Username from the UI</param>
        /// <param name="sPassword">Password from the UI</param>
        /// <param name="bIsAutoLogin">Auto login true or false</param>
        public void Execute_Cont_Login(ref string sUserName, string sPassword, bool bIsAutoLogin)
        {
            // This runs on the worker thread started by ConnectServer. Its results go back only
            // through m_bContLogin_retVal, m_ContLogin_Error, m_EmailUserName and the ref
            // sUserName.
            string retStr = "";
            bool retb = false;
            bool bProxyStatus = false;
            // GlobalOp is used only for the Google account profile path. Every other path and
            // setting comes from GlobalOp_temp.
            Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
            try
            {
                Client.Utility.GlobalOperation GlobalOp_temp = new Client.Utility.GlobalOperation();

                GarviNix.Connect.Authentication objAuth = new GarviNix.Connect.Authentication(GlobalOp_temp.sLogPath
                                                                              , GlobalOp_temp.sEXEPath);
                // Function returns the current proxy setting
                bProxyStatus = GlobalOp_temp.GetProxyStatus();
                objAuth.IsAutoLogin = bIsAutoLogin;


                GarviNix.Connect.SyncLoginOutData objSync = new GarviNix.Connect.SyncLoginOutData();
                // For an interactive SSO login, CheckSSOAccount validates the account. The
                // password sent is taken from the secretPwd field, not the typed one. A false
                // result stops here with m_bContLogin_retVal false.
                if (IsItSSO == "1" && !bIsAutoLogin)
                {
                    bool retVal = false;
                    CheckSSOAccount(sUserName, ref retVal);
                    m_EmailUserName = sUserName;

                    sPassword = secretPwd;

                    if (retVal == false)
                    {
                        m_bContLogin_retVal = false;
                        return;
                    }
                }
                else if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN && !bIsAutoLogin)
                {
                    bool sgfUserloginStatus = false;
                    // The out parameters replace sUserName, which flows back to ConnectServer, and
                    // the secretPwd field, which is then used as the password.
                    LoginWithGoogleAccount(out sUserName, out secretPwd, ref sgfUserloginStatus);
                    m_EmailUserName = sUserName;

                    sPassword = secretPwd;

                    if (sgfUserloginStatus == false)
                    {
                        m_bContLogin_retVal = false;
                        return;
                    }
                    // ISGOOGLEACCOUNT=1 is written to the account's server profile only after the
                    // Google credentials were obtained.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "1");
                }
                // Cont_login fills retStr with an error code on failure, and objSync with the sync
                // details used below.
                retb = objAuth.Cont_login(sUserName, sPassword, bProxyStatus, ref retStr, ref objSync, "AppLogin");

                //This flag is read by ConnectServer to find the outcome of ConnectServer()
                m_bContLogin_retVal = retb;

                //This string is read by ConnectServer to find the errorCode upon failure
                m_ContLogin_Error = retStr;
                if (IsItSSO == "1" && m_ContLogin_Error == "MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH")
                {
                    // For SSO, the password-mismatch key is replaced with plain text.
                    // ConnectServer's non-SSO key handling does not apply to SSO errors.
                    m_ContLogin_Error = "Username or password mismatch";
                }
                if (retb == true)
                {
                    // EVS Sync Device changes
                    string SyncXMlConfigPath = Sync.PathEngine.GetSyncConfigFullFilePath(sUserName);
                    if (!string.IsNullOrEmpty(objSync.strMappedSyncUser))
                    {
                        // Set Sync Up Xml
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(SyncXMlConfigPath, Sync.ConfigurationKey.HashType, "TDS_NOHASH");
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(SyncXMlConfigPath, Sync.ConfigurationKey.ApiID, objSync.strMappedSyncUser);
                        // The instance ID is a named pipe path of the form \\.\pipe\SyncReceiver
                        // followed by the current user from CurrentUser.
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(SyncXMlConfigPath, Sync.ConfigurationKey.InstanceID, "\\\\.\\pipe\\" + String.Format("SyncReceiver{0}", GarviNix.Utility.Util.CurrentUser(GlobalOp_temp.sAppPath)));

                        // Set the SYNCUSER value
                        objUtil.WriteUserProfile(GlobalOp_temp.sAppPath + IBCOMMON + @"\" + sUserName + @"\",
                        IBWINSERVERINI, "Sync", "SYNCUSER", objSync.strMappedSyncUser);

                        // Set the HasSyncAccount value
                        objUtil.WriteUserProfile(GlobalOp_temp.sAppPath + IBCOMMON + @"\" + sUserName + @"\",
                        IBWINSERVERINI, "Sync", "HasSyncAccount", "1");

                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncUsername = objSync.strMappedSyncUser;
                    }
                    else
                    {
                        // Set the HasSyncAccount value
                        objUtil.WriteUserProfile(GlobalOp_temp.sAppPath + IBCOMMON + @"\" + sUserName + @"\",
                        IBWINSERVERINI, "Sync", "HasSyncAccount", "0");
                    }
                    // The sync password and PNS value are written only when the server returned
                    // them. Absent values leave any earlier config entries untouched.
                    if (!string.IsNullOrEmpty(objSync.strMappedSyncUserPwd))
                    {
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(SyncXMlConfigPath, Sync.ConfigurationKey.ApiPassword, objSync.strMappedSyncUserPwd);
                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncPassword = objSync.strMappedSyncUserPwd;
                    }
                    if (!string.IsNullOrEmpty(objSync.strSyncPNS))
                    {
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(SyncXMlConfigPath, Sync.ConfigurationKey.TDSpns, objSync.strSyncPNS);
                    }
                }
            }
            catch (Exception e)
            {
                // When an exception occurs, m_bContLogin_retVal and m_ContLogin_Error are assigned
                // only if the throw came after Cont_login. Otherwise ConnectServer reads whatever
                // values they already held.
                objUtil.Write_Trace("Error in Login.Execute_Cont_Login: " + e.Message);
            }
        }

        /// <summary>
        /// Three steps: request a browser login URL for this machine, open it and poll for the
        /// credentials, then ask the server to delete the token. status is true only when the poll
        /// returned a username and password.
        /// </summary>
        private void LoginWithGoogleAccount(out string username, out string password, ref bool status)
        {
            username = "";
            password = "";
            {
                try
                {
                    string tempOuputResponse = string.Empty;
                    string outMessage = string.Empty;
                    bool bProxy = false;
                    string tempUserName = ""; string tempPassword = "";
                    byte[] encryptionKey = null;
                    Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
                    bProxy = GlobalOp.GetProxyStatus();
                    GarviNix.Connect.HttpConnect objHttps = new GarviNix.Connect.HttpConnect(APPDATA_PATH, EXEPATH);
                    // strServer is a form field. It is overwritten here with the fixed host, and
                    // later with the token URL.
                    strServer = "www.backupservice.example";
                    tempOuputResponse = "/brivedor/login/social/client_token";
                    // The machine identifier is the UUID followed by the current profile name. Its
                    // bytes are encrypted with AESEncrypt, which also returns the key later used
                    // to decrypt the password.
                    byte[] bs = Encoding.UTF8.GetBytes(objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename());

                    String Data = "{ \"machineId\":\"" + objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename() + "\",\"auth\":\"" + GarviNix.Utility.Util.AESEncrypt(bs, Encoding.UTF8.GetBytes("PLACEHOLDER_KEY1"), out encryptionKey) + "\"}";
                    // The revoke body matches Data plus "delete":"yes". Because AESEncrypt is
                    // called again, encryptionKey holds the value from this second call.
                    string postDataTorevokeToken = "{ \"machineId\":\"" + objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename() + "\",\"auth\":\"" + GarviNix.Utility.Util.AESEncrypt(bs, Encoding.UTF8.GetBytes("PLACEHOLDER_KEY1"), out encryptionKey) + "\",\"delete\":\"yes\"}";
                    status = false;
                    objUtil.Write_Trace("[LoginWithGoogleAccount] : Running Google Login Script with MachineDetails");

                    // The proxy check runs first, and the token request is skipped if it fails.
                    // Any failure message goes to CheckForError and the login reports failure.
                    if (!IsProxyValid(bProxy, objHttps) || !objHttps.ExecutePost(strServer, tempOuputResponse, Data, bProxy, "POST", out outMessage, "application/json"))
                    {
                        if (outMessage != "")
                        {
                            CheckForError(outMessage);
                        }
                        status = false;
                        objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script Failed error : " + outMessage);
                    }
                    else
                    {
                        outMessage = outMessage.Trim(new char[] { '\n', '\r' });
                        //parse the response automatically, and execute google login in default browser
                        strServer = GarviNix.Utility.Util.GetJsonAttribValue("result", "token", outMessage);

                        //just in case there is some mishaps, control is returned with empty response
                        if (!string.IsNullOrEmpty(strServer))
                        {
                            string url = strServer;
                            Process myProcess = new Process();
                            ProcessStartInfo myProcessStartInfo = new ProcessStartInfo();

                            myProcessStartInfo.FileName = url;
                            // UseShellExecute makes the operating system open the URL in the
                            // default browser.
                            myProcessStartInfo.UseShellExecute = true;
                            myProcess.StartInfo = myProcessStartInfo;
                            myProcess.Start();

                            // The scheme is removed because the poll passes the whole URL as the
                            // server argument with an empty path.
                            strServer = strServer.Replace("https://", "");
                            objUtil.Write_Trace("Started Waiting for Google Login!");
                            // The server is polled once a second, twelve times, so the user has
                            // about twelve seconds to finish in the browser. The reply lands in
                            // the outResponse field.
                            for (int i = 0; i < 12; i++)
                            {
                                Thread.Sleep(1000);
                                objHttps.ExecutePost(strServer, "", Data, bProxy, "POST", out outResponse, "application/json");
                                if (IsGoogleLoginSuccess(outResponse, out tempUserName, out tempPassword) == true)
                                {
                                    objUtil.Write_Trace("Quitting Google Login Loop");
                                    status = true;
                                    break;
                                }
                            }


                            string exception = string.Empty;
                            try
                            {
                                // The token delete request is always sent after polling, on
                                // success or timeout, and without the proxy. Its failure is only
                                // logged.
                                objHttps.ExecutePost(strServer, "", postDataTorevokeToken, false, "POST", out exception, "application/json");
                                objUtil.Write_Trace("Google Login token Delete: " + exception);
                            }
                            catch (Exception)
                            {
                                objUtil.Write_Trace("Error in Delete token.");
                            }
                            if (status)
                            {
                                username = tempUserName;
                                password = tempPassword;
                                // The returned password is Base64 text. It is decoded and
                                // decrypted with the key captured when the request bodies were
                                // built.
                                password = GarviNix.Utility.Util.AESDecrypt(Convert.FromBase64String(password), Encoding.UTF8.GetBytes("PLACEHOLDER_KEY1"), encryptionKey);
                                //login success with the mail provided in the browser - call the function to
                                //objAuth.Cont_login wiht password and the username
                            }
                            else
                            {
                                objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script With Polling failed.");
                                //login failed
                            }

                        }
                        else
                        {
                            status = false;
                            objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script Failed No Reason Empty output.");
                        }
                    }
                }
                catch (Exception e)
                {
                    objUtil.Write_Trace("[LoginWithGoogleAccount] : Error: " + e);
                    status = false;
                }
            }
        }

        /// <summary>
        /// If AvoidProxy is "1", the check is skipped. Otherwise a GET to ProxyCheckUrl must
        /// succeed; on failure its message is stored in m_ContLogin_Error for ConnectServer.
        /// </summary>
        private bool IsProxyValid(bool bProxy, GarviNix.Connect.HttpConnect objHttps)
        {
            string outMessage;
            if (!(objHttps.AvoidProxy.Equals("1")))
            {
                if (!objHttps.HttpPost(objHttps.ProxyCheckUrl, string.Empty, string.Empty, bProxy, "https://", "GET", out outMessage, "application/x-www-form-urlencoded", true))
                {
                    m_ContLogin_Error = outMessage;;
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Success needs the JSON "error" attribute to equal the string "false", plus a non-blank
        /// result.username and result.password. Any parsing exception counts as not yet logged in.
        /// </summary>
        private bool IsGoogleLoginSuccess(string content, out string tempUserName, out string tempPassword)
        {
            tempUserName = "";
            tempPassword = "";
            try
            {
                string status = GarviNix.Utility.Util.GetJsonAttribValue("error", content);
                tempUserName = GarviNix.Utility.Util.GetJsonAttribValue("result", "username", content);
                tempPassword = GarviNix.Utility.Util.GetJsonAttribValue("result", "password", content);
                return (status == "false" && !string.IsNullOrWhiteSpace(tempUserName) && !string.IsNullOrWhiteSpace(tempPassword));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Executes the post method for http connection
        /// Decodes the html - gets the cookie values and stores them in global values
        /// </summary>
        /// <param name="sUserName">Username from the UI</param>
        /// <param name="bIsAutoLogin">Auto login true or false</param>
        public void ExecutePost(string sUserName, bool bIsAutoLogin)
        {
            string outMessage="";
            bool bProxy = false;
            string resources = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
            try
            {
                Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
                GarviNix.Connect.HttpConnect objHttps = new GarviNix.Connect.HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                // Function returns the current proxy setting
                bProxy = GlobalOp.GetProxyStatus();
                objHttps.IsAutoLogin = bIsAutoLogin;
                // The server name, CGI path and parameter prefix come from the resource
                // dictionary. The body is that prefix followed by the URL-encoded, trimmed user
                // name.
                objHttps.ExecutePost((GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerName"))
                            , (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIPath"))
                            , ((GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIParam")) + HttpUtility.UrlEncode(sUserName.Trim()))
                            , bProxy, "POST", out outMessage, "application/x-www-form-urlencoded");

                // The raw reply is stored without interpretation. ConnectServer parses it after
                // this thread ends. If an exception is thrown earlier, m_EmailUserName is not
                // assigned here.
                m_EmailUserName = outMessage;

            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Login.ExecutePost: " + e.Message);
            }
        }
    }
}
