/*
 * Paints the login form's white background and thin border, checks the credentials typed on the
 * normal and single sign-on panels, and turns per-user profile entries and registry values into a
 * status code for the private encryption key. SetGetPvtKey reads the user's profile folder under
 * the log path, CheckLoginData guards the entered fields, and IsOTPVerificationDone runs the
 * two-factor dialog and restores the panel's controls when it fails. On the single sign-on path,
 * CheckSSOAccount fetches a token URL, opens it in a browser and then blocks on an AutoResetEvent.
 * The CheckStatus timer callback signals that event and writes the shared outResponse field, which
 * CheckSSOAccount reads after the wait. Most failures are only traced or swallowed, so callers see
 * false, 1 or an unchanged value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using GarviNix;
using GarviNix.Utility;
using System.Web;
using System.Text;
using System.Linq;
using Client.Utility;
using GarviNix.Connect;
using UserControls.Utility;
using AppResource = GarviNix.AppResource;

namespace Client.Forms
{
    public partial class LoginThinClient : ParentLogin
    {
        /// <summary>
        /// Lays the form out to show the OTP note. The separator and signup link are stacked under
        /// the message label, the window height is set, the login panel grows by the note's height,
        /// and the note is pinned 90 pixels above the bottom. Size must be set before the note's
        /// Location because that line reads this.Height; for example, a signup bottom of 400 gives
        /// a height of 540 and puts the note at y=450.
        /// </summary>
        private void SetOtpNotelocation()
        {
            this.OtpWindowNote.Parent = this;
            OtpWindowNote.Size = new Size(600, 60);
            this.lblSeperator3.Top = this.lblMessage_Loginfrm.Bottom + 14;
            this.lblNewSignup_Lgn.Top = this.lblSeperator3.Bottom + 15;
            // The height is the signup link's bottom plus 140, but never below 470; a bottom of
            // 300 gives 440, which is raised to 470.
            this.Size = new Size(630, ((lblNewSignup_Lgn.Bottom + 140) < 470) ? 470 : (lblNewSignup_Lgn.Bottom + 140));
            this.panel_Login_Lgn.Height = this.panel_Login_Lgn.Height + this.OtpWindowNote.Height;
            this.OtpWindowNote.Location = new Point(15, this.Height - 90);
            // Keeps the note drawn above the login panel, which may now overlap it after growing.
            this.OtpWindowNote.BringToFront();

        }

        /// <summary>
        /// In the Win32 combo box message, an item index of -1 sets the height of the selection
        /// field rather than the height of the list items.
        /// </summary>
        private void SetComboBoxHeight(IntPtr comboBoxHandle, int comboBoxDesiredHeight)
        {
            SendMessage(comboBoxHandle, CB_SETITEMHEIGHT, -1, comboBoxDesiredHeight);
        }

        /// <summary>
        /// Fills and then outlines a rounded rectangle inside Bounds. CornerRadius is passed as
        /// each arc's width and height, so it acts as the corner's diameter. Any exception is only
        /// written to the trace.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                // The bounds shrink by the pen width, rounded up, on every side. A 1.5-pixel pen
                // insets by 2 pixels, so the stroke stays inside the caller's rectangle.
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                // This sets the caps on the caller's pen object itself, so they stay on it after
                // the call.
                DrawPen.EndCap = DrawPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

                System.Drawing.Drawing2D.GraphicsPath GraphPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Four quarter arcs run clockwise: top-left from 180 degrees, top-right from 270,
                // bottom-right from 0 and bottom-left from 90. CloseAllFigures then joins them
                // with the straight edges.
                GraphPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                GraphPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                GraphPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                GraphPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                GraphPath.CloseAllFigures();

                // The fill comes first so the outline drawn next is not covered by it.
                gfx.FillPath(new SolidBrush(FillColor), GraphPath);

                gfx.DrawPath(DrawPen, GraphPath);
            }
            catch (Exception e)
            {
                objUtil.Write_Trace(@"Error in Login.DrawRoundedRectangle: " + e.Message);
            }
        }

        // for painting rectangle control
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // The fill covers the whole client area in white and is skipped only when that
                // area has zero width or height.
                Rectangle rcFilled = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                Rectangle rcTop = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle rcLeft = new Rectangle(0, 0, 1, this.Height);
                Rectangle rcRight = new Rectangle(0, 0, this.Width, 1);
                Rectangle rcBottom = new Rectangle(this.Width - 1, 0, 1, this.Height);
                if ((rcFilled.Width > 0) && (rcFilled.Height > 0))
                {
                    SolidBrush brush = new SolidBrush(Color.White);
                    e.Graphics.FillRectangle(brush, rcFilled);
                }
                Graphics g = e.Graphics;
                // This rectangle starts one pixel outside the form on each side. After
                // DrawRoundedRectangle insets it by the 1-pixel pen, it becomes (0, 0, Width-1,
                // Height-1), so the border lands on the outermost pixels. A radius of 1 keeps the
                // corners nearly square.
                Rectangle r = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);

                Pen p = new Pen(Color.FromArgb(29, 176, 197));//color:: blue
                Graphics graphics = this.CreateGraphics();

                // A transparent fill leaves the white background showing, so only the border is
                // visible.
                DrawRoundedRectangle(g, r, 1, p, Color.Transparent);
                p.Dispose();
                graphics.Dispose();
            }
            catch (Exception)
            {
            }
        }

        // Changes cursor back to default cursor for all controls except Text Box.
        private void MouseMove_DefaultCursor(object sender, MouseEventArgs e)
        {
            try
            {
                // Resets the whole form's cursor; text boxes are left out because this handler is
                // not attached to them.
                this.Cursor = Cursors.Default;
            }
            catch (Exception excp)
            {
                objUtil.Write_Trace(@"Error in Login.MouseMove_DefaultCursor: " + excp.Message);
            }
        }

        // Method validate and stores user id and password.
        public int SetGetPvtKey(string strUserName, string strPassword, Util objUtil, ref string strPvtKey)
        {
            // The method returns a status code. It returns 1 for a blank name or password, an
            // empty decrypted key, a missing registry value or an exception. It returns 3 when
            // KEYTYPE is DEFAULT, and 2 or 4 when KEYSTATUS is NOT SET, depending on the
            // sub-account flag. It returns 0 when a private key was loaded into strPvtKey, or when
            // the profile values match none of the compared strings.
            string strKeyType = string.Empty;
            string strKeyLenght = string.Empty;
            // Cleared first so that a non-private outcome never hands back a key left over from an
            // earlier call.
            strPvtKey = string.Empty;

            try
            {
                GlobalOperation objGlobal = new GlobalOperation();
                // A name or password made only of whitespace counts as blank. A null argument
                // throws and ends in the catch, which returns 1.
                if (strUserName.Trim() == string.Empty || strPassword.Trim() == string.Empty)
                {
                    return 1;
                }
                // The user name box is overwritten only when it holds no '@', so an email address
                // already typed there is kept; the password box is always replaced.
                if (!textBox_Username.Text.Contains('@')) { textBox_Username.Text = strUserName; }
                textBox_Password.Text = strPassword;

                // Every profile read uses the folder sLogPath + IBCOMMON + "\" + user name + "\";
                // KEYSTATUS is compared trimmed and case-insensitively against SET and NOT SET.
                objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, @"KEYSTATUS", ref strKeyLenght);
                // To check Is Key Set or Not Set
                if (strKeyLenght.Trim().ToLowerInvariant() == @"SET".ToLowerInvariant())
                {
                    //read Ketsatts (Default key or private key) from Proffile.ini file.
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, @"KEYTYPE", ref strKeyType);
                    if (strKeyType.Trim().ToLowerInvariant() == @"PRIVATE".Trim().ToLowerInvariant())
                    {
                        // The key file in the profile folder takes priority; the registry is read
                        // only when that file does not exist.
                        if (System.IO.File.Exists(objGlobal.sLogPath + IBCOMMON + @"\" + strUserName + @"\" + PVT_KEY))
                        {
                            objUtil.Read_File(objGlobal.sLogPath + IBCOMMON + @"\" + strUserName + @"\", PVT_KEY, ref strPvtKey);
                            strPvtKey = Util.DecryptPwd(strPvtKey);

                            // An empty result after decryption is treated as a failed key read and
                            // reported as 1.
                            if (strPvtKey == "")
                                return 1;
                        }
                        //to get registry password key
                        else
                        {
                            object val = null;
                            strPvtKey = "";
                            // The value name is the trimmed user name followed by "encw". The
                            // current-user hive is tried first, and the local-machine hive only
                            // when that read returns null.
                            val = Util.ReadFromRegistry("HKEY_CURRENT_USER", @"Software\" + IDREGPATH, strUserName.Trim() + "encw"); // User key.
                            if (val == null)
                                val = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\" + IDREGPATH, strUserName.Trim() + "encw"); // Local Machine Key
                            if (val != null)
                            {
                                strPvtKey = val.ToString();
                                strPvtKey = Util.DecryptPwd(strPvtKey);
                                val = null;
                                if (strPvtKey == "")
                                    return 1;
                            }
                            else
                            {
                                return 1;
                            }

                        }
                    }
                    else if (strKeyType.Trim().ToLowerInvariant() == @"DEFAULT".ToLowerInvariant())
                    {
                        // return to login success...
                        return 3;
                    }
                }
                else if (strKeyLenght.Trim().ToLowerInvariant() == "NOT SET".ToLowerInvariant())
                {
                    string flag = string.Empty;
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\" + strUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref flag);
                    // The comparison ignores case but does not trim, so "Y" returns 4 while " y"
                    // returns 2.
                    if(flag.ToLowerInvariant()=="y")
                    {
                        return 4;
                    }
                    else
                    {
                        return 2;
                    }               
                }

                // Reached after a private key loads successfully, or when KEYSTATUS or KEYTYPE
                // holds any value not compared above.
                return 0;
            }
            catch (Exception excp)
            {
                objUtil.Write_Trace(@"Error in Login.SetGetPvtKey: " + excp.Message);
                return 1;
            }
        }

        // algorithm validate entered user id and password.
        private bool CheckLoginData()
        {
            try
            {
                // Returns true when the entered data is enough to go on. When a field is missing,
                // it shows a localized message, resizes the window through SetWinSizeProper,
                // focuses that field and returns false. The FROM_GOOGLE_LOGIN source skips every
                // field check.
                if(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    return true;
                }

                // On the SSO panel only the user name is required; the password box is not
                // checked.
                if (ssoPanel.Visible || currentPanel == LoginSource.FROM_SSO_LOGIN)
                {
                    if (String.IsNullOrEmpty(sso_UserName.Text))
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, AppResource.ResourceDictionary.Resources.GetResource("Server"));
                        // A 15-character link is placed where the "Server" resource text first
                        // appears. An index of 0 or -1 leaves LinkArea as it was.
                        int index = lblMessage_Loginfrm.Text.IndexOf(AppResource.ResourceDictionary.Resources.GetResource("Server"));
                        if (index > 0 && index <= lblMessage_Loginfrm.Text.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(index, 15);
                        // The label is moved onto ssoPanel so the message appears on the panel
                        // that is showing.
                        lblMessage_Loginfrm.Parent = ssoPanel; lblMessage_Loginfrm.Visible = true;
                        SetWinSizeProper();
                        sso_UserName.Focus(); return false;
                    }
                    return true;
                }

                if (textBox_Username.Text.Trim() == "")
                {
                    if (Util.IsCoBrandProduct)
                    {
                        // The co-brand message carries no link, and LinkArea(0, 0) clears any link
                        // left from an earlier message.
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL_COBRAND"), Util.ProductName);
                        lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    }
                    else
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, AppResource.ResourceDictionary.Resources.GetResource("Server"));;
                        int index = lblMessage_Loginfrm.Text.IndexOf(AppResource.ResourceDictionary.Resources.GetResource("Server"));
                        if (index > 0 && index <= lblMessage_Loginfrm.Text.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(index, 15);
                    }
                    lblMessage_Loginfrm.Visible = true;
                    SetWinSizeProper();
                    textBox_Username.Focus();

                    return false;
                }
                else if (textBox_Password.Text.Trim() == "")
                {
                    // The password is checked only once the user name is non-blank, so at most one
                    // message appears per call.
                    lblMessage_Loginfrm.Text = LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD");
                    lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
                    lblMessage_Loginfrm.Visible = true;
                    SetWinSizeProper();
                    textBox_Password.Focus();

                    return false;
                }
                return true;
            }
            catch (Exception excp)
            {
                objUtil.Write_Trace(@"Error in Login.CheckLoginData: " + excp.Message);
                return false;
            }
        }

        private void InitialiseLoginCredentials(AutoLoginUserDetails loginDetails)
        {
            // The text boxes receive the values unchanged, so a null name or password leaves that
            // box empty.
            this.textBox_Username.Text = loginDetails.UserName;
            this.textBox_Password.Text = loginDetails.Password;
        }

        /// <summary>
        /// Acts like a user would: it fills both boxes and calls the login click handler directly
        /// with null sender and arguments. If the private key panel is visible when that handler
        /// returns and the details carry a non-blank key, it fills that key in and calls the
        /// continue handler. A null PrivateEncKey throws on Trim, and the exception is traced.
        /// </summary>
        public void ExecuteAutoLogin(AutoLoginUserDetails loginDetails)
        {
            try
            {
                if (this.textBox_Username.Visible && this.textBox_Password.Visible)
                {
                    this.InitialiseLoginCredentials(loginDetails);
                    this.btnLogin_Click(null, null);

                    if (this.panel_PrivateKey.Visible && !string.IsNullOrEmpty(loginDetails.PrivateEncKey.Trim()))
                    {
                        this.textBox_PvtKey.Text = loginDetails.PrivateEncKey;
                        this.btnContinue_Click(null, null);
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(e));
            }
        }

        /// <summary>
        /// The key and IV bytes are the raw UTF-8 encodings of the strings, passed on without
        /// padding or trimming.
        /// </summary>
        public string Encrypt128(string Plaintext, string Password, string Iv)
        {
            // Instantiate encryption class with password (converted to byte array) and IV (converted to byte array)
            var se = new CsharpAes.SimpleAes(Encoding.UTF8.GetBytes(Password), Encoding.UTF8.GetBytes(Iv));
            // Encrypt plaintext into array of bytes using AES.
            // Convert the array of bytes into base64 encoded string.
            return Convert.ToBase64String(se.Encrypt(Plaintext));
        }

        /// <summary>
        /// Copies the JSON "message" attribute into m_ContLogin_Error only when it is non-empty, so
        /// an earlier error text survives a response without one. Parse failures are ignored.
        /// </summary>
        private void CheckForError(string strOut)
        {
            try
            {
                string strError = Util.GetJsonAttribValue("message", strOut);
                if (strError != "")
                {
                    m_ContLogin_Error = strError;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows msg without a link on the SSO panel, resizes the window and returns focus to the
        /// SSO user name box.
        /// </summary>
        private void SetErrorMsg(string msg)
        {
            lblMessage_Loginfrm.Text = msg;
            lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
            lblMessage_Loginfrm.Parent = ssoPanel; lblMessage_Loginfrm.Visible = true;
            SetWinSizeProper();
            sso_UserName.Focus();
        }

        // Method to identifies default browser
        public string LaunchBrowser()
        {
            // The result is only an executable name; nothing is launched. The current user's http
            // association ProgId is matched by substring, the first matching branch wins, and this
            // default is kept when the key, the value or a match is missing.
            string strAppName = "iexplore.exe";
            using (Microsoft.Win32.RegistryKey progIDKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                if (progIDKey != null)
                {
                    object progId = progIDKey.GetValue("Progid");
                    if (progId != null)
                    {
                        if (progId.ToString().ToLowerInvariant().Contains("chrome"))
                        {
                            strAppName = "chrome.exe";
                        }
                        else if (progId.ToString().ToLowerInvariant().Contains("firefox"))
                        {
                            strAppName = "firefox.exe";
                        }
                        else if (progId.ToString().ToLowerInvariant().Contains("safari"))
                        {
                            strAppName = "safari.exe";
                        }
                        else if (progId.ToString().ToLowerInvariant().Contains("opera"))
                        {
                            strAppName = "opera.exe";
                        }
                        else if (progId.ToString().ToLowerInvariant().Contains("edge"))
                        {
                            strAppName = "MicrosoftEdge.exe";
                        }
                    }
                }
            }
            return strAppName;
        }

        static string GetActiveWindowTitle()
        {
            // The buffer holds 255 characters plus the terminator. The method returns null when
            // GetWindowText copies nothing, such as for an untitled window.
            const int nChars = 256;
            StringBuilder Buff = new StringBuilder(nChars);
            IntPtr handle = GetForegroundWindow();

            if (GetWindowText(handle, Buff, nChars) > 0)
            {
                return Buff.ToString();
            }
            return null;
        }

        public void CheckStatus(Object stateInfo)
        {
            AutoResetEvent autoEvent = (AutoResetEvent)stateInfo;
            HttpConnect objHttpConnect = new HttpConnect(LOCALPATH, FILEPATHNAME);

            strServer = strServer.Replace(@"https://", "");
            objHttpConnect.ExecutePost(strServer, "", "", false, "POST", out outResponse, "application/x-www-form-urlencoded");
            if (CheckErrorCode400(outResponse))
            {
                autoEvent.Set();
            }
            if (!string.IsNullOrEmpty(outResponse) && outResponse.Contains("secret"))
            {
                autoEvent.Set();
            }
            // If currentTime is 10:00:00, the deadline is 10:02:00, and the first five-second tick
            // at or after that moment signals even when no secret has come back.
            DateTime now = currentTime;
            now = now.AddMinutes(2);
            if (DateTime.Now >= now)
            {
                autoEvent.Set();
            }
        }

        /// <summary>
        /// Despite the name, any non-empty error_code other than "0" returns true; a parse
        /// exception returns false.
        /// </summary>
        private bool CheckErrorCode400(string outResponse)
        {
            try
            {
                string message400 = Util.GetJsonAttribValue("error_code", outResponse);
                if (message400 != "" && message400 != "0") { return true; }
                else { return false; }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Switches the form to single sign-on. Enter now triggers ssoLoginBtn, the message and
        /// user name are cleared, and the remember-me box moves under the SSO user name. ssoPanel
        /// takes the login panel's place, and the window returns to 630x470 with the OTP note
        /// hidden.
        /// </summary>
        private void SSOLoginSettings()
        {
            try
            {
                this.AcceptButton = this.ssoLoginBtn;
                lblMessage_Loginfrm.Text = "";
                sso_Progress.Visible = false;
                g_strWindowType = "SSO";

                this.sso_UserName.Text = "";
                this.sso_UserName.Enabled = true;
                this.panel3.BackColor = Color.White;
                this.edit_SSOUser.Visible = false;
                // The separator sits 108 pixels below the normalLogin control, and the signup link
                // sits 15 pixels below the separator.
                this.lblSeperator4.Top = this.normalLogin.Bottom + 108;
                this.ssoSignup.Top = this.lblSeperator4.Bottom + 15;
                this.Size = new Size(630, 470);
                lblCommonHeader.Text = "Single Sign-On (SSO)";

                // The checkbox is reparented before it is positioned, so its location is measured
                // within ssoPanel.
                checkBox_RememberMe_Lgn.Parent = ssoPanel;
                checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);

                this.ssoPanel.Location = this.panel_Login_Lgn.Location;

                this.ssoLoginBtn.Visible = true;
                this.ssoLoginBtn.Enabled = true;
                this.lblSeperator4.Enabled = true;
                this.ssoSignup.Enabled = true;
                this.normalLogin.Enabled = true;

                panel_Login_Lgn.Hide();
                ssoPanel.Show();

                if (OtpWindowNote.Visible)
                {
                    OtpWindowNote.Visible = false;
                    this.Size = new Size(630, 470);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports through status, which becomes true only when a secret arrives. The method
        /// requests a token URL, opens it in the default browser, and then blocks the calling
        /// thread until CheckStatus signals. That wait ends at a secret, an error code or the
        /// two-minute deadline, after which secretPwd is read from outResponse.
        /// </summary>
        private void CheckSSOAccount(string strEmailOrUserName, ref bool status)
        {
            try
            {
                // Cleared so that every failing path leaves secretPwd empty.
                secretPwd = "";
                string strRequestParams = string.Empty;
                string strResponse = string.Empty;
                bool proxyStatus = false;
                GlobalOperation objBinding = new GlobalOperation();
                proxyStatus = objBinding.GetProxyStatus();
                HttpConnect objHttpConnect = new HttpConnect(APPDATA_PATH, EXEPATH);

                strServer = "www.backup-service.example";
                // The query carries the URL-encoded trimmed SSO user name, an auth value made by
                // Encrypt128 from that same name, and from=desktop.
                strRequestParams = "/sso/token?username=" + HttpUtility.UrlEncode(sso_UserName.Text.Trim()) + "&auth=" + HttpUtility.UrlEncode(Encrypt128(sso_UserName.Text.Trim(), "YOUR_AES_KEY_16B", "YOUR_AES_IV_16BY"))+ "&from=desktop";
                // The request goes out only when IsProxyValid succeeds, because && short-circuits;
                // ExecutePost is given "GET" as its method.
                if (IsProxyValid(proxyStatus, objHttpConnect) && objHttpConnect.ExecutePost(strServer, strRequestParams, "", proxyStatus, "GET", out strResponse, "application/x-www-form-urlencoded"))
                {
                    // Leading and trailing line breaks are removed before the nested
                    // "result"/"token_url" lookup.
                    strResponse = strResponse.Trim('\n', '\r');
                    // strServer now holds the token URL, and CheckStatus keeps polling that same
                    // field, so this assignment must happen before the timer starts.
                    strServer = Util.GetJsonAttribValue("result", "token_url", strResponse);
                    Uri tokenUri;
                    // Only an absolute http or https URL is opened; anything else takes the error
                    // branch.
                    if (!string.IsNullOrEmpty(strServer)
                        && Uri.TryCreate(strServer, UriKind.Absolute, out tokenUri)
                        && (tokenUri.Scheme == Uri.UriSchemeHttps || tokenUri.Scheme == Uri.UriSchemeHttp))
                    {
                        // The URL is written to the trace only in the form returned by
                        // EncryptContent.
                        objUtil.Write_Trace("[result1] : " + Util.EncryptContent(strServer));
                        System.Diagnostics.Process.Start(tokenUri.AbsoluteUri);
                        Thread.Sleep(3000);
                        // currentTime is taken after the three-second pause, so CheckStatus's
                        // two-minute window starts after the browser launch.
                        currentTime = DateTime.Now;
                        AutoResetEvent autoEvent = new AutoResetEvent(false);
                        // A due time of 0 makes the first poll immediate, and later polls follow
                        // every 5000 ms until the timer is disposed.
                        System.Threading.Timer _timer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckStatus), autoEvent, 0, 5000);
                        autoEvent.WaitOne();
                        _timer.Dispose();
                        Thread.Sleep(1500);
                        // When the response is empty, status is not assigned, so the caller's
                        // value stays as it was.
                        if (!String.IsNullOrEmpty(outResponse))
                        {
                            // The secret is read from inside the "result" object; when it is
                            // missing, the response's message becomes the login error.
                            secretPwd = Util.GetJsonAttribValue("result", "secret", outResponse);
                            if (secretPwd == "")
                            {
                                CheckForError(outResponse);
                                status = false;
                            }
                            else
                            {
                                objUtil.Write_Trace("[pass] : Secret received");
                                status = true;
                            }
                        }
                        else
                        {
                            objUtil.Write_Trace("[pass] : Response empty");
                        }
                        // Set to "login" after the wait whether or not a secret was received.
                        g_strWindowType = "Login".ToLowerInvariant();
                    }
                    else
                    {
                        CheckForError(strResponse);
                        status = false;
                        objUtil.Write_Trace("[result1] : Value empty");
                    }
                }
                else
                {
                    // Reached when the proxy check fails or the request fails; any body that did
                    // come back is still searched for an error message.
                    if (strResponse != "")
                    {
                        CheckForError(strResponse);
                    }
                    objUtil.Write_Trace("[result1] : Empty or Error");
                    status = false;
                }
            }
            catch (Exception exc)
            {
                objUtil.Write_Trace("[SSO] : Exception thrown, \n " + exc);
                status = false;
            }
        }

        private bool ValidateMailId(string strMailId)
        {
            if (String.IsNullOrEmpty(strMailId))
            {
                return false;
            }
            int atPosition = 0;
            try
            {
                atPosition = strMailId.IndexOf('@');

                if (atPosition == 0)
                {
                    return false;
                }
                if (strMailId.Substring(atPosition + 1, 1) == ".")
                {
                    return false;
                }
                if (strMailId.Substring(atPosition + 1).Contains(".") == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                objUtil.Write_Trace(@"Error in Login.ValidateMailId: " + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the two-factor dialog validates. Otherwise it returns false after
        /// putting the form back into its idle state, with the switch-user icon restored, the
        /// connecting indicator hidden and the password box cleared. When two-factor is not
        /// enabled, an error code of TwoFAstatusZero shows the OTP note, and the listed network and
        /// detail errors show an unable-to-connect message.
        /// </summary>
        private bool IsOTPVerificationDone(Util objUtil, string strEmailUser)
        {
            //OPT part
            Backup.Forms.OTPVerifyWindow otpWindow = new Backup.Forms.OTPVerifyWindow(strEmailUser, FILEPATHNAME, LOCALPATH);
            otpWindow.userName=strEmailUser;
            otpWindow.password=textBox_Password.Text.Trim();
            GlobalOperation globalOperation = new GlobalOperation();
            if (otpWindow.Check2FAEnable())
            {
                objUtil.Write_Trace("OTP enabled in server ");
                try
                {
                    otpWindow.SetPositions();
                    // Exceptions from showing the dialog are ignored; the result then rests on
                    // validationSucess alone.
                    otpWindow.ShowDialog(this);
                }
                catch (Exception) 
                {
                }
                if (otpWindow.validationSucess == false)
                {
                    lblConnecting_Lgn.Visible = false;
                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BorderStyle = BorderStyle.None;
                    picSwitchUser.BackColor = Color.White;
                    flowLoginConnecting.Visible = false;
                    // The multi-account cancel link reappears only when the account combo box is
                    // showing.
                    if (cmbUserNames.Visible)
                        lgnMultiAccCancel.Visible = true;
                    textBox_Password.Text = string.Empty;
                    return false;
                }
            }
            else
            {
                if (otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.TwoFAstatusZero)
                {
                    lblConnecting_Lgn.Visible = false;
                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BorderStyle = BorderStyle.None;
                    picSwitchUser.BackColor = Color.White;
                    flowLoginConnecting.Visible = false;
                    textBox_Password.Text = string.Empty;

                    // Showing the note also re-enables the account combo box so a different
                    // account can be chosen.
                    OtpWindowNote.Visible = true;
                    cmbUserNames.Enabled = true;
                    return false;
                }
                else if(otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.NameResolutionFailure
                    || otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.TwoFAdetailsfailed 
                    || otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.AttemptsExceeded
                    || otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.TwoFAEmailnull
                    || otpWindow.errorMessage == Backup.Forms.OTPVerifyWindow.ErrorMessage.Other)
                {
                    int linkIndex = 0;
                    string msg = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
                    // The "click here" link is set only when the phrase appears after the first
                    // character of the localized message.
                    linkIndex = msg.IndexOf("click here");
                    if (linkIndex > 0 && linkIndex <= msg.Length)
                        lblMessage_Loginfrm.LinkArea = new LinkArea(linkIndex, "click here".Length);
                    lblMessage_Loginfrm.Text = msg;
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
                    panel_Login_Lgn.Visible = true;
                    this.SetWinSizeProper();
                    return false;
                }
            }
            // Reached when the dialog validated, or when two-factor is off and errorMessage is
            // none of the values handled above.
            return true;
        }
    }
}
