/*
 * Part of the login form: it paints the form's background, checks that the active login mode has
 * the fields it needs, and reads the per-user key settings to decide how encryption proceeds after
 * a login. It also runs two browser-based sign-ins, Google and SSO, where the server returns a URL
 * that is opened in the browser and then polled until credentials or a secret come back. The
 * sign-in methods share the fields strServer, postBody, outResponse, currentTime, secretPwd,
 * m_ContLogin_Error and g_strWindowType. strServer starts as the service host and is then replaced
 * by the returned URL. The timer callbacks CheckStatus and CheckGoogleStatus rely on strServer,
 * postBody and currentTime being set before the timer starts.
 */
#region namespaces
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.Utility;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using NetServ.Net.Json;
using Client.Utility;
using System.Web;
using UserControls.Utility;
#endregion
namespace Client.Forms
{
    public partial class Login : Form
    {
        #region Paint
        /// <summary>
        /// Fills the client area with a vertical gradient from near-white to pale blue, then draws
        /// a rounded outline over it. Any exception during drawing is swallowed, so a failure here
        /// never escapes the paint cycle.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                Rectangle rect = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
                Rectangle Border = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle BorderLeft = new Rectangle(0, 0, 1, Height);
                Rectangle BorderTop = new Rectangle(0, 0, Width, 1);
                Rectangle BorderRight = new Rectangle(Width - 1, 0, 1, Height);
                // LinearGradientBrush throws on a rectangle of zero width or height, for example
                // while the form is minimized, so the fill is skipped in that case.
                if (rect.Width > 0 && rect.Height > 0)
                {
                    LinearGradientBrush brush = new LinearGradientBrush(rect, Color.FromArgb(255, 251, 253, 254), Color.FromArgb(255, 210, 226, 238), LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(brush, rect);
                }
                Graphics g = e.Graphics;
                // The outline starts one pixel left of the client area and 12 pixels down, so its
                // height is the form height minus 12. For example, a 255-high form gets an outline
                // 243 pixels high, drawn with corner value 10 and a transparent fill.
                Rectangle rect1 = new Rectangle(-1, 12, Width, Height - 12);
                Pen pen = new Pen(Color.FromArgb(120, 150, 166));
                Graphics graph = this.CreateGraphics();
                DrawRoundedRectangle(g, rect1, 10, pen, Color.Transparent);
                pen.Dispose();
                graph.Dispose();
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region For cursor change
        /// <summary>
        /// Resets the pointer to the default arrow whenever the mouse moves over a control wired to
        /// this handler. Failures are written to the trace log.
        /// </summary>
        private void MouseMove_DefaultCursor(object sender, MouseEventArgs e)
        {
            try
            {
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.MouseMove_DefaultCursor: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// This function stores the First Time Login Setting after a successful Login
        /// [Private Key/ Default]
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="objUtil"></param>
        /// <param name="strPvtKey"></param>
        /// <returns></returns>
        public int SetGetPvtKey(string strUserName, string strPassword, Util objUtil, ref string strPvtKey)
        {
            // Return codes: 1 means blank credentials, no usable stored private key, or an
            // exception. 2 means the key is "NOT SET". 3 means the key type is DEFAULT. 4 means
            // the key is not set but the sub-account encryption flag is "y". 0 means a private key
            // was decrypted into strPvtKey, or KEYSTATUS or KEYTYPE held some other value.
            string strEncType = string.Empty; string strKeyStatus = string.Empty;
            // strPvtKey is cleared first, so every early return leaves it empty unless a key was
            // actually decrypted.
            strPvtKey = string.Empty;
            try
            {
                GlobalOperation globalOper = new GlobalOperation();
                // Whitespace-only input counts as blank. A null argument makes Trim throw, and the
                // catch below turns that into 1.
                if (strUserName.Trim() == string.Empty || strPassword.Trim() == string.Empty) return 1;
                // The username box is overwritten only when it holds no "@". An email address
                // typed by the user stays visible, while the profile lookups below use
                // strUserName.
                if (!textBox_Username.Text.Contains("@")) textBox_Username.Text = strUserName;
                textBox_Password.Text = strPassword;
                // Every profile read targets the per-user folder sLogPath + IBCOMMON + "\" +
                // username + "\" and the IBWINSERVERINI file, under ELMERAIDRIVE with the named
                // key.
                objUtil.ReadUserProfile(globalOper.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI,
                                        ELMERAIDRIVE, "KEYSTATUS",
                                        ref strKeyStatus);
                // The comparison ignores case and surrounding spaces, so "set" and " Set " both
                // match.
                if (strKeyStatus.Trim().ToLowerInvariant() == "SET".ToLowerInvariant())
                {
                    objUtil.ReadUserProfile(globalOper.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI,
                                            ELMERAIDRIVE, "KEYTYPE",
                                            ref strEncType);
                    if (strEncType.Trim().ToLowerInvariant() == "PRIVATE".Trim().ToLowerInvariant())
                    {
                        // The key file in the user's profile folder takes priority. The registry
                        // is consulted only when that file does not exist.
                        if (File.Exists(globalOper.sLogPath + IBCOMMON + @"\" + strUserName + @"\" + PVT_KEY))
                        {
                            objUtil.Read_File(globalOper.sLogPath + IBCOMMON + @"\" + strUserName + @"\", PVT_KEY,
                                              ref strPvtKey);
                            strPvtKey = Util.DecryptPwd(strPvtKey);
                            // An empty decryption result is treated the same as no key and yields
                            // 1.
                            if (strPvtKey == "") return 1;
                        }
                        else
                        {
                            object objKey = null;
                            strPvtKey = "";
                            // The registry value name is the trimmed username with "encw"
                            // appended, so user "user1" reads "user1encw". The current-user hive
                            // is tried first, then the local-machine hive.
                            objKey = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, strUserName.Trim() + "encw");
                            if (objKey == null)
                            {
                                objKey = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strUserName.Trim() + "encw");
                            }

                            if (objKey != null)
                            {
                                strPvtKey = objKey.ToString();
                                strPvtKey = Util.DecryptPwd(strPvtKey);
                                objKey = null;
                                if (strPvtKey == "") return 1;
                            }
                            else
                                return 1; // get key from server
                        }
                    }
                    else if (strEncType.Trim().ToLowerInvariant() == "DEFAULT".Trim().ToLowerInvariant())
                    {
                        return 3;
                    }
                }
                else if (strKeyStatus.Trim().ToLowerInvariant() == "NOT SET".ToLowerInvariant())
                {
                    string subAccountEncStatus = string.Empty;
                    objUtil.ReadUserProfile(globalOper.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI,
                       ELMERAIDRIVE, "SUBACC_ENC_FLAG",
                       ref subAccountEncStatus);
                    // The match is case-insensitive on the exact value "y". Empty or any other
                    // value gives 2.
                    if (subAccountEncStatus.ToLowerInvariant() == "y")
                        return 4;
                    return 2;
                }
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetGetPvtKey: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Google login needs no fields. SSO needs only its username box. Normal login needs a
        /// username, then a password. On a missing field, it shows a localized message, resizes the
        /// window, focuses the field and returns false. Exceptions also return false.
        /// </summary>
        private bool CheckLoginData()
        {
            try
            {
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN) return true;
                if (ssoPanel.Visible || currentLoginSource == LoginSource.FROM_SSO_LOGIN)
                {
                    if (string.IsNullOrEmpty(sso_UserName.Text))
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, ResourceDictionary.Resources.GetResource("Server"));
                        // The link covers 15 characters starting where the "Server" resource text
                        // appears in the message. A start of 0 or -1 (not found) leaves the
                        // label's previous link area unchanged.
                        int startIndex = lblMessage_Loginfrm.Text.IndexOf(ResourceDictionary.Resources.GetResource("Server"));
                        if ((startIndex > 0) && (startIndex <= lblMessage_Loginfrm.Text.Length))
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(startIndex, 15);
                        }
                        // The label is moved into the SSO panel so the message shows there while
                        // the normal login panel is hidden.
                        lblMessage_Loginfrm.Parent = ssoPanel;
                        lblMessage_Loginfrm.Visible = true;
                        SetWinSizeProper();
                        sso_UserName.Focus();
                        return false;
                    }
                    else
                        return true;
                }
                if (textBox_Username.Text.Trim() == "")
                {
                    if (Util.IsCoBrandProduct)
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL_COBRAND"), Util.ProductName);
                        // LinkArea(0, 0) clears any link left from an earlier message, because the
                        // co-brand message carries no server link.
                        lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    }
                    else
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, ResourceDictionary.Resources.GetResource("Server"));
                        int startIndex = lblMessage_Loginfrm.Text.IndexOf(ResourceDictionary.Resources.GetResource("Server"));
                        if ((startIndex > 0) && (startIndex <= lblMessage_Loginfrm.Text.Length))
                        {
                            lblMessage_Loginfrm.LinkArea = new LinkArea(startIndex, 15);
                        }
                    }
                    lblMessage_Loginfrm.Visible = true;
                    SetWinSizeProper();
                    textBox_Username.Focus();
                    return false;
                }
                else if (textBox_Password.Text.Trim() == "")
                {
                    lblMessage_Loginfrm.Text = LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD");
                    lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    lblMessage_Loginfrm.Visible = true;
                    SetWinSizeProper();
                    // The password box is re-enabled first, because Focus has no effect on a
                    // disabled control.
                    textBox_Password.Enabled = true;
                    textBox_Password.Focus();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.CheckLoginData: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Posts the machine id and its encrypted form to the social client_token path. The reply's
        /// result.token is a URL, which is opened in the default browser. The same body is then
        /// posted to that URL every 10 seconds, up to 12 times (about two minutes), until
        /// IsGoogleLoginSuccess accepts a reply. A delete request follows, and the received
        /// password is base64-decoded and AES-decrypted.
        /// </summary>
        private void LoginWithGoogleAccount(out string username, out string password, ref bool status)
        {
            // Both outs start empty, so every failure path returns empty strings. status is the
            // only success signal.
            username = "";
            password = "";
            try
            {
                string strPostPath = string.Empty;
                string strOut = string.Empty;
                bool ChkSuccess = false;

                string tempUserName = "";
                string tempPassword = "";
                byte[] IV = null;

                HttpConnect ObjHttp = new HttpConnect(LOCALPATH, FILEPATHNAME);
                strServer = "www.backup-service.example";
                strPostPath = "/brivedor/login/social/client_token";
                // The machine identity is the UUID plus the current profile name. It is sent both
                // as plain machineId and encrypted as auth.
                var objSource = System.Text.Encoding.UTF8.GetBytes(objUtil.GetUUID(true) + Util.GetCurrentProfilename());
                // IV is an output here and is overwritten by the second AESEncrypt call below. The
                // IV used for decryption at the end is the one from that second call.
                var AuthHeader = Util.AESEncrypt(objSource, System.Text.Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B"), out IV);
                // postBody and sPostDelToken are fields. postBody is reused on every poll and by
                // CheckGoogleStatus, while sPostDelToken is sent once after polling ends.
                postBody = "{ \"machineId\":\"" + objUtil.GetUUID(true) + Util.GetCurrentProfilename() + "\",\"auth\":\"" + AuthHeader + "\"}";
                sPostDelToken = "{ \"machineId\":\"" + objUtil.GetUUID(true) + Util.GetCurrentProfilename() + "\",\"auth\":\"" + Util.AESEncrypt(objSource, System.Text.Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B"), out IV) + "\",\"delete\":\"yes\"}";
                status = false;
                objUtil.Write_Trace("[LoginWithGoogleAccount] : Running Google Login Script with MachineDetails");

                if (!ObjHttp.ExecutePost(strServer, strPostPath, postBody, ChkSuccess,
                        "POST", out strOut, "application/json"))
                {
                    if (strOut != "")
                    {
                        CheckForError(strOut);
                    }
                    status = false;
                    objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script Failed error : " + strOut);
                }
                else
                {
                    // Leading and trailing newlines and carriage returns are stripped before the
                    // JSON lookup.
                    strOut = strOut.Trim(new char[] { '\n', '\r' });
                    // From here on, strServer holds the browser URL rather than the service host.
                    strServer = Util.GetJsonAttribValue("result", "token", strOut);

                    // Only an absolute http or https URL is launched, so a non-URL token is never
                    // handed to the shell.
                    if (!string.IsNullOrEmpty(strServer) && IsWebUrl(strServer))
                    {
                        string str = strServer;
                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo
                        {
                            FileName = str,
                            UseShellExecute = true
                        }; //open the result URL in browser
                        p.Start();
                        int count = 0;
                        strServer = strServer.Replace("https://", "");
                        objUtil.Write_Trace("Started Waiting for Google Login!");
                        // 12 iterations with a 10-second sleep before each post give roughly two
                        // minutes of polling. The result of each post arrives in the outResponse
                        // field.
                        for (count = 0; count < 12; count++)
                        {
                            Thread.Sleep(10 * 1000);
                            ObjHttp.ExecutePost(strServer, "", postBody, false, "POST", out outResponse, "application/json");
                            if (IsGoogleLoginSuccess(outResponse, out tempUserName, out tempPassword))
                            {
                                objUtil.Write_Trace("Quitting Google Login Loop");
                                status = true;
                                break;
                            }
                        }

                        // The delete request is sent whether or not polling succeeded.
                        string sDelTokenOut = string.Empty;
                        try
                        {
                            ObjHttp.ExecutePost(strServer, "", sPostDelToken, false, "POST", out sDelTokenOut, "application/json");
                            objUtil.Write_Trace("Google Login token Delete: " + sDelTokenOut);
                        }
                        catch (Exception) { objUtil.Write_Trace("Error in Delete token: " + Environment.NewLine + outResponse); }

                        if (status)
                        {
                            username = tempUserName;
                            password = tempPassword;
                            // The password arrives base64-encoded. It is decrypted with the same
                            // key and the IV produced during encryption above.
                            password = Util.AESDecrypt(Convert.FromBase64String(password), System.Text.Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B"), IV);
                        }
                        else
                        {
                            objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script With Polling failed.");
                        }
                        // After the browser round trip, the window type goes back to "login"
                        // whether or not polling succeeded.
                        g_strWindowType = "Login".ToLower();
                    }
                    else
                    {
                        status = false;
                        objUtil.Write_Trace("[LoginWithGoogleAccount] : Google Login Script Failed No Reason Empty output.");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("[LoginWithGoogleAccount] : Error: " + ex);
                status = false;
            }
        }

        /// <summary>
        /// Sends a GET to the SSO token path with the URL-encoded username and its encrypted form.
        /// The reply's result.token_url is opened in the browser. A timer then calls CheckStatus
        /// every 5 seconds until it signals. The secret is read from outResponse into secretPwd,
        /// and status is set from whether it was found.
        /// </summary>
        private void CheckSSOAccount(string strEmailOrUserName, ref bool status)
        {
            try
            {
                // secretPwd is cleared first, so a failed attempt never leaves an earlier secret
                // behind.
                secretPwd = "";
                string strPostPath = string.Empty;
                string sandBoxUserName = string.Empty;
                string strOut = string.Empty;
                bool ChkSuccess = false;

                HttpConnect ObjHttp = new HttpConnect(LOCALPATH, FILEPATHNAME);
                strServer = "www.backup-service.example";
                // The auth value is Encrypt128's base64 output, URL-encoded because base64 can
                // contain "+", "/" and "=".
                strPostPath = "/sso/token?username=" + HttpUtility.UrlEncode(sso_UserName.Text.Trim())
                    + "&auth=" + HttpUtility.UrlEncode(Encrypt128(sso_UserName.Text.Trim(), @"YOUR_SSO_KEY_16B", @"YOUR_SSO_IV_16B_"))
                    + "&from=desktop";

                if (!ObjHttp.ExecutePost(strServer, strPostPath, "", ChkSuccess,
                        "GET", out strOut, "application/x-www-form-urlencoded"))
                {
                    if (strOut != "")
                    {
                        CheckForError(strOut);
                    }
                    objUtil.Write_Trace("[result1] : Empty or Error");
                    status = false;
                    return;
                }
                strOut = strOut.Trim(new char[] { '\n', '\r' });
                strServer = Util.GetJsonAttribValue("result", "token_url", strOut);
                if (!string.IsNullOrEmpty(strServer) && IsWebUrl(strServer))
                {
                    // The URL is written to the trace only in encrypted form.
                    objUtil.Write_Trace("[result1] : " + Util.EncryptContent(strServer));
                    System.Diagnostics.Process.Start(strServer);
                    // After launching the browser there is a 3-second pause. currentTime is then
                    // stamped, and CheckStatus treats two minutes after that stamp as a timeout.
                    Thread.Sleep(3000);
                    currentTime = DateTime.Now;
                    AutoResetEvent autoEvent = new AutoResetEvent(false);
                    // Due time 0 makes the first CheckStatus run at once on a thread-pool thread,
                    // then every 5000 ms. This thread blocks on WaitOne until a callback sets the
                    // event because of an error code, a secret, or the timeout.
                    System.Threading.Timer t = new System.Threading.Timer(CheckStatus, autoEvent, 0, 5000);
                    autoEvent.WaitOne();
                    // Timer.Dispose returns without waiting for a callback already in progress,
                    // and such a callback can still assign outResponse.
                    t.Dispose();
                    Thread.Sleep(1500);
                    // An empty response leaves status at whatever value the caller passed in.
                    if (!string.IsNullOrEmpty(outResponse))
                    {
                        // If no secret is found, the top-level "message" of the response becomes
                        // the login error and status is set to false.
                        secretPwd = Util.GetJsonAttribValue("result", "secret", outResponse);
                        if (secretPwd == "")
                        {
                            CheckForError(outResponse);
                            status = false;
                        }
                        else
                        {
                            objUtil.Write_Trace("[pass] : received");
                            status = true;
                        }
                    }
                    else
                        objUtil.Write_Trace("[pass] : Response empty");
                    g_strWindowType = "Login".ToLower();
                }
                else
                {
                    CheckForError(strOut);
                    status = false;
                    objUtil.Write_Trace("[result1] : Value empty");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("[SSO] : Exception thrown, \n " + ex);
                status = false;
            }
        }
        /// <summary>
        /// Returns true only for an absolute http or https URI. Relative paths, other schemes and
        /// null give false, because Uri.TryCreate returns false for them.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
        }

		/// <summary>
		/// The key and IV are the UTF-8 bytes of the given strings, so a 16-character ASCII string
		/// gives 16 bytes, while non-ASCII characters take more. The result is the base64 of
		/// SimpleAes.Encrypt's output.
		/// </summary>
		public string Encrypt128(string Plaintext, string Password, string Iv)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(Password);
            byte[] bIv = Encoding.UTF8.GetBytes(Iv);
            var pass = new CsharpAes.SimpleAes(bKey, bIv);
            string encryptedPassword = Convert.ToBase64String(pass.Encrypt(Plaintext));
            return encryptedPassword;
        }
        

        /// <summary>
        /// If strOut parses as a JSON object containing "result", a fixed generic message is
        /// stored; the result value itself is not examined. A parse failure or missing key throws
        /// (the dictionary indexer throws KeyNotFoundException), is swallowed, and leaves the
        /// previous error unchanged.
        /// </summary>
        private void CheckForGoogleSignInError(string strOut)
        {
            try
            {
                Dictionary<string, IJsonType> objJsn = (new JsonParser(new StringReader(strOut), true)).ParseObject();
                IJsonType result = objJsn["result"];
                m_ContLogin_Error = "There was some problem.Try again later";
            }
            catch
            {

            }
        }

        /// <summary>
        /// For setting the Error Aatribute
        /// </summary>
        /// <param name="strOut"></param>
        private void CheckForError(string strOut)
        {
            // Only a non-empty top-level "message" replaces m_ContLogin_Error. Otherwise the
            // previous error is kept.
            try
            {
                string user_error = "";
                user_error = Util.GetJsonAttribValue("message", strOut);
                if (user_error != "")
                    m_ContLogin_Error = user_error;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows msg in the SSO panel with no link, resizes the window and returns focus to the SSO
        /// username box.
        /// </summary>
        private void SetErrorMsg(string msg)
        {
            lblMessage_Loginfrm.Text = msg;
            lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
            lblMessage_Loginfrm.Parent = ssoPanel;
            lblMessage_Loginfrm.Visible = true;
            SetWinSizeProper();
            sso_UserName.Focus();
        }

        /// <summary>
        /// Reads the ProgId of the current user's http UserChoice key and maps it by substring,
        /// checked in the order chrome, firefox, safari, opera, edge. It falls back to
        /// "iexplore.exe" when the key or value is missing or nothing matches. Only the executable
        /// name is returned; nothing is started.
        /// </summary>
        public string LaunchBrowser()
        {
            //current Executalbe
            string exeName = "iexplore.exe";
            using (Microsoft.Win32.RegistryKey userChoiceKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                if (userChoiceKey != null)
                {
                    object progIdValue = userChoiceKey.GetValue("Progid");
                    if (progIdValue != null)
                    {
                        if (progIdValue.ToString().ToLower().Contains("chrome"))
                            exeName = "chrome.exe";
                        else if (progIdValue.ToString().ToLower().Contains("firefox"))
                            exeName = "firefox.exe";
                        else if (progIdValue.ToString().ToLower().Contains("safari"))
                            exeName = "safari.exe";
                        else if (progIdValue.ToString().ToLower().Contains("opera"))
                            exeName = "opera.exe";
                        else if (progIdValue.ToString().ToLower().Contains("edge"))
                            exeName = "MicrosoftEdge.exe";
                    }
                }
            }

            return exeName;
        }

        /// <summary>
        /// The 256-character buffer means longer titles are truncated. null is returned when the
        /// foreground window has no title or GetWindowText fails, since both return 0.
        /// </summary>
        private static string GetActiveWindowTitle()
        {
            const int nChars = 256;
            var Buff = new StringBuilder(nChars);
            var handle = GetForegroundWindow();
            if (GetWindowText(handle, Buff, nChars) > 0)
            {
                return Buff.ToString();
            }
            else
                return null;
        }

        /// <summary>
        /// Timer callback for Google polling, using postBody. It signals the waiting thread on a
        /// nonzero error_code, on a response containing "username", or once a minute has passed
        /// since currentTime. The checks are independent, so one call may Set the event more than
        /// once; an AutoResetEvent simply stays signaled.
        /// </summary>
        public void CheckGoogleStatus(Object stateInfo)
        {
            var objEvent = (AutoResetEvent)stateInfo;
            HttpConnect ObjHttp = new HttpConnect(LOCALPATH, FILEPATHNAME);
            // Replace does nothing once the scheme is gone, so repeated ticks leave strServer
            // unchanged.
            strServer = strServer.Replace("https://", "");
            ObjHttp.ExecutePost(strServer, "", postBody, false,
                       "POST", out outResponse, "application/json");
            if (CheckErrorCode400(outResponse))
            {
                objEvent.Set();
            }
            if (!string.IsNullOrEmpty(outResponse) && outResponse.Contains("username"))
            {
                objEvent.Set();
            }
            var Time = currentTime.AddMinutes(1);
            if (DateTime.Now >= Time)
            {
                objEvent.Set();
            }

        }

        /// <summary>
        /// Timer callback for SSO polling, with an empty form body. It signals on a nonzero
        /// error_code, on a response whose raw text contains "secret", or two minutes after
        /// currentTime, which CheckSSOAccount stamps before starting the timer.
        /// </summary>
        public void CheckStatus(Object stateInfo)
        {
            var objEvent = (AutoResetEvent)stateInfo;
            HttpConnect ObjHttp = new HttpConnect(LOCALPATH, FILEPATHNAME);
            strServer = strServer.Replace("https://", "");
            ObjHttp.ExecutePost(strServer, "", "", false,
                       "POST", out outResponse, "application/x-www-form-urlencoded");
            if (CheckErrorCode400(outResponse))
            {
                objEvent.Set();
            }
            if (!string.IsNullOrEmpty(outResponse) && outResponse.Contains("secret"))
            {
                objEvent.Set();
            }
            var Time = currentTime.AddMinutes(2);
            if (DateTime.Now >= Time)
            {
                objEvent.Set();
            }

        }

        /// <summary>
        /// Succeeds only when the top-level "error" is exactly the string "false" and
        /// result.username and result.password are both non-blank. Any exception while reading
        /// returns false.
        /// </summary>
        private bool IsGoogleLoginSuccess(string content, out string tempUserName, out string tempPassword)
        {
            tempUserName = "";
            tempPassword = "";
            try
            {
                string output = Util.GetJsonAttribValue("error", content);
                tempUserName = Util.GetJsonAttribValue("result", "username", content);
                tempPassword = Util.GetJsonAttribValue("result", "password", content);
                if (output == "false" && !string.IsNullOrWhiteSpace(tempUserName) && !string.IsNullOrWhiteSpace(tempPassword))
                    return true;
                else
                    return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Returns true for any error_code other than empty or "0", so "400" and "401" both count.
        /// A parse exception returns false.
        /// </summary>
        private bool CheckErrorCode400(string outResponse)
        {
            try
            {
                string output = Util.GetJsonAttribValue("error_code", outResponse);
                if (output == "")
                    return false;
                else
                {
                    if (output == "0")
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception) { return false; }
        }

        #region SSO Functionality

        /// <summary>
        /// Switches the form to SSO mode. Enter triggers ssoLoginBtn, the message and username are
        /// cleared, and the remember-me checkbox moves into the SSO panel 15 pixels below the
        /// username box. The SSO panel takes the normal panel's place, the form is fixed at
        /// 375×255, and the normal panel is hidden.
        /// </summary>
        private void SSOLoginSettings()
        {
            try
            {
                this.AcceptButton = ssoLoginBtn;
                lblMessage_Loginfrm.Text = "";
                sso_Progress.Visible = false;
                g_strWindowType = "SSO";
                sso_UserName.Text = "";
                sso_UserName.Enabled = true;
                edit_SSOUser.Visible = false;
                // pictureBox4 is stacked 15 pixels below normalLogin, and ssoSignup 15 pixels
                // below pictureBox4.
                pictureBox4.Top = normalLogin.Bottom + 15;
                ssoSignup.Top = pictureBox4.Bottom + 15;
                Size = new Size(375, 255);
                checkBox_RememberMe_Lgn.Parent = ssoPanel;
                checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);
                ssoPanel.Location = panel_Login_Lgn.Location;
                panel_Login_Lgn.Hide();
                ssoPanel.Show();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        private bool ValidateMailId(string strMailId)
        {
            if (string.IsNullOrEmpty(strMailId))
                return false;

            int index = 0;
            try
            {
                index = strMailId.IndexOf('@');
                if (index <= 0)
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
    }
}
