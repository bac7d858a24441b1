using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.Connect;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using UserControls;

namespace Backup.Forms
{
    /// <summary>
    /// Two-step sign-in: asks the account server whether the account needs a code
    /// (Check2FAEnable, which also has the code sent), then takes the code the user received by
    /// mail, on the phone or from an authenticator app and has the server check it. The sign-in
    /// screens read validationSucess after the dialog closes, and errorMessage when
    /// Check2FAEnable says no code is asked for.
    /// </summary>
    public class OTPVerifyWindow : Form
    {
        public enum ErrorMessage
        {
            None,
            TwoFAdisabled,
            TwoFAdetailsfailed,
            TwoFAstatusZero,
            TwoFAEmailnull,
            NameResolutionFailure,
            TwoFAnullResponse,
            AttemptsExceeded,
            RateLimiter,
            InvalidCode,
            Other
        }

        /// <summary>Where the code goes: the server's status values.</summary>
        private const string TypeEmail = "1";
        private const string TypeAuthenticator = "2";
        private const string TypeMobile = "3";

        private const string ServerAddress = "www.cloudbackup.example";
        private const string SendPage = "/service/twofa/v1/sendOTP?";
        private const string VerifyPage = "/service/twofa/v1/verifyOTP?";
        private static readonly TimeSpan CallTimeout = TimeSpan.FromMinutes(2);
        private const int CodeLifeSeconds = 5 * 60;

        public string userName = string.Empty;
        public string password = string.Empty;
        public bool validationSucess;
        public ErrorMessage errorMessage = ErrorMessage.None;

        /// <summary>The masked mail address or phone number the code went to.</summary>
        public string MailId { get; private set; }
        /// <summary>The channel of the code the server sent: TypeEmail, TypeAuthenticator or TypeMobile.</summary>
        public string OTPType { get; private set; }
        public bool AltEmailAvailable { get; private set; }
        public bool AltMobileAvailable { get; private set; }

        private readonly string appPath;
        private readonly string exePath;
        private readonly Util objUtil;
        private string requestedType;
        private int secondsLeft;

        private readonly Label lblTitle;
        private readonly Label lblSentTo;
        private readonly TextBox txtCode;
        private readonly Label lblTimer;
        private readonly Label lblError;
        private readonly CheckBox chkTrust;
        private readonly LinkLabel lnkResend;
        private readonly LinkLabel lnkSendToMail;
        private readonly LinkLabel lnkSendToMobile;
        private readonly LinkLabel lnkUseAuthenticator;
        private readonly LinkLabel lnkSupport;
        private readonly CustomButton btnVerify;
        private readonly CustomButton btnCancel;
        private readonly System.Windows.Forms.Timer countdown;

        /// <summary>
        /// emailId is shown until the server names where it sent the code; appPath is the
        /// program's data folder (with its trailing backslash) and localPath its log folder.
        /// </summary>
        public OTPVerifyWindow(string emailId, string appPath, string localPath)
        {
            GlobalOperation globalOp = new GlobalOperation();
            this.appPath = string.IsNullOrEmpty(appPath) ? globalOp.sAppPath : appPath;
            exePath = globalOp.sEXEPath;
            objUtil = new Util(string.IsNullOrEmpty(localPath) ? globalOp.sLogPath : localPath, exePath);
            userName = emailId ?? string.Empty;
            MailId = emailId ?? string.Empty;
            OTPType = TypeEmail;

            lblTitle = new Label();
            lblSentTo = new Label();
            txtCode = new TextBox();
            lblTimer = new Label();
            lblError = new Label();
            chkTrust = new CheckBox();
            lnkResend = new LinkLabel();
            lnkSendToMail = new LinkLabel();
            lnkSendToMobile = new LinkLabel();
            lnkUseAuthenticator = new LinkLabel();
            lnkSupport = new LinkLabel();
            btnVerify = new CustomButton();
            btnCancel = new CustomButton();
            countdown = new System.Windows.Forms.Timer();
            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Arial", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            lblTitle.ForeColor = Color.FromArgb(0, 113, 188);
            lblTitle.Location = new Point(20, 18);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Two-step verification";

            lblSentTo.Location = new Point(20, 52);
            lblSentTo.Size = new Size(420, 36);
            lblSentTo.Name = "lblSentTo";

            txtCode.Location = new Point(20, 96);
            txtCode.Size = new Size(200, 24);
            txtCode.MaxLength = 10;
            txtCode.UseSystemPasswordChar = true;
            txtCode.Name = "txtCode";
            txtCode.TextChanged += txtCode_TextChanged;

            lblTimer.AutoSize = true;
            lblTimer.Location = new Point(236, 100);
            lblTimer.ForeColor = Color.FromArgb(102, 102, 102);
            lblTimer.Name = "lblTimer";

            lblError.Location = new Point(20, 126);
            lblError.Size = new Size(420, 34);
            lblError.ForeColor = Color.FromArgb(204, 0, 0);
            lblError.Name = "lblError";
            lblError.Visible = false;

            chkTrust.AutoSize = true;
            chkTrust.Location = new Point(20, 162);
            chkTrust.Name = "chkTrust";
            chkTrust.Text = "Trust this computer (no code is asked for here again)";
            chkTrust.CheckedChanged += chkTrust_CheckedChanged;

            SetupLink(lnkResend, "Resend code", new Point(20, 192));
            lnkResend.LinkClicked += lnkResend_LinkClicked;
            SetupLink(lnkSendToMail, "Send the code to my other mail address", new Point(20, 214));
            lnkSendToMail.LinkClicked += lnkSendToMail_LinkClicked;
            SetupLink(lnkSendToMobile, "Send the code to my other phone", new Point(20, 236));
            lnkSendToMobile.LinkClicked += lnkSendToMobile_LinkClicked;
            SetupLink(lnkUseAuthenticator, "Use my authenticator app", new Point(20, 258));
            lnkUseAuthenticator.LinkClicked += lnkUseAuthenticator_LinkClicked;
            SetupLink(lnkSupport, "Contact support", new Point(20, 290));
            lnkSupport.LinkClicked += lnkSupport_LinkClicked;

            SetupButton(btnVerify, "Verify", new Point(347, 282));
            btnVerify.Click += btnVerify_Click;
            SetupButton(btnCancel, "Cancel", new Point(244, 282));
            btnCancel.DialogResult = DialogResult.Cancel;

            countdown.Interval = 1000;
            countdown.Tick += countdown_Tick;

            Controls.Add(lblTitle);
            Controls.Add(lblSentTo);
            Controls.Add(txtCode);
            Controls.Add(lblTimer);
            Controls.Add(lblError);
            Controls.Add(chkTrust);
            Controls.Add(lnkResend);
            Controls.Add(lnkSendToMail);
            Controls.Add(lnkSendToMobile);
            Controls.Add(lnkUseAuthenticator);
            Controls.Add(lnkSupport);
            Controls.Add(btnCancel);
            Controls.Add(btnVerify);
            AcceptButton = btnVerify;
            CancelButton = btnCancel;
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(460, 330);
            Font = new Font("Arial", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "OTPVerifyWindow";
            Text = Util.ProductName;
            Shown += OTPVerifyWindow_Shown;
            FormClosed += (s, e) => countdown.Stop();
            ResumeLayout(false);
            PerformLayout();
        }

        private static void SetupLink(LinkLabel link, string text, Point location)
        {
            link.AutoSize = true;
            link.Location = location;
            link.Text = text;
            link.LinkColor = Color.FromArgb(0, 113, 188);
            link.Name = "lnk" + text.Replace(" ", string.Empty);
        }

        private static void SetupButton(CustomButton button, string text, Point location)
        {
            button.Text = text;
            button.Location = location;
            button.Size = new Size(93, 33);
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
        }

        #region Server

        /// <summary>
        /// Asks the server to send a code (to the alternate mail address or phone when asked).
        /// True when the account uses two-step sign-in and a code is on its way; false with
        /// errorMessage set otherwise (None when the account simply has no two-step sign-in).
        /// </summary>
        public bool Check2FAEnable()
        {
            return RequestCode(false, false);
        }

        private bool RequestCode(bool toAltMail, bool toAltMobile)
        {
            string parameters = "first=true";
            if (toAltMail)
                parameters += "&twofatype=email";
            else if (toAltMobile)
                parameters += "&twofatype=backup_no";

            string reply;
            if (!CallServer(SendPage, parameters, out reply))
            {
                errorMessage = ErrorMessage.Other;
                return false;
            }

            Dictionary<string, string> values = ParseReply(reply);
            if (values == null)
            {
                errorMessage = reply == "NameResolutionFailure" || reply == "ConnectFailure"
                    ? ErrorMessage.NameResolutionFailure : ErrorMessage.TwoFAnullResponse;
                return false;
            }

            switch (Value(values, "error"))
            {
                case "1":
                    errorMessage = ErrorMessage.TwoFAdisabled;
                    return false;
                case "2":
                    objUtil.Write_Trace("OTPVerifyWindow: the server could not read the account's two-step details.");
                    errorMessage = ErrorMessage.TwoFAdetailsfailed;
                    return false;
                case "3":
                    objUtil.Write_Trace("OTPVerifyWindow: " + Value(values, "message"));
                    errorMessage = ErrorMessage.AttemptsExceeded;
                    ShowError(RateLimitText(Value(values, "message")));
                    return false;
            }

            if (Value(values, "enabled") != "true")
            {
                errorMessage = ErrorMessage.None;
                return false;
            }

            string status = Value(values, "status");
            if (string.IsNullOrEmpty(status) && values.ContainsKey("alt_backup_no"))
                status = TypeMobile;
            switch (status)
            {
                case "0":
                    errorMessage = ErrorMessage.TwoFAstatusZero;
                    return false;
                case TypeEmail:
                    if (values.ContainsKey("email") && string.IsNullOrEmpty(values["email"]))
                    {
                        errorMessage = ErrorMessage.TwoFAEmailnull;
                        return false;
                    }
                    MailId = MaskMail(Value(values, "email"));
                    break;
                case TypeMobile:
                    MailId = MaskNumber(toAltMobile ? Value(values, "alt_backup_no") : Value(values, "phono"));
                    break;
                case TypeAuthenticator:
                    MailId = string.Empty;
                    break;
                default:
                    errorMessage = ErrorMessage.Other;
                    return false;
            }

            if (!toAltMail && !toAltMobile)
            {
                OTPType = status;
                AltEmailAvailable = Value(values, "alt_mail") == "true";
                AltMobileAvailable = Value(values, "alt_backup_no_opt") == "true";
            }
            requestedType = toAltMail ? TypeEmail : toAltMobile ? TypeMobile : status;
            errorMessage = ErrorMessage.None;
            return true;
        }

        /// <summary>
        /// Has the server check a code of the given channel. A wrong code or too many tries show
        /// their message and leave the dialog open.
        /// </summary>
        private bool VerifyCode(string code, string type)
        {
            string reply;
            if (!CallServer(VerifyPage, "twofatype=" + type + "&otp=" + HttpUtility.UrlEncode(code), out reply))
            {
                ShowError("The code could not be checked. Check your internet connection and try again.");
                return false;
            }
            Dictionary<string, string> values = ParseReply(reply);
            if (values == null)
            {
                ShowError("The code could not be checked. Try again.");
                return false;
            }
            if (Value(values, "error") == "3")
            {
                errorMessage = ErrorMessage.RateLimiter;
                ShowError(RateLimitText(Value(values, "message")));
                countdown.Stop();
                lblTimer.Visible = false;
                btnVerify.Enabled = false;
                return false;
            }
            if (reply.ToLowerInvariant().Contains("entered verification code is invalid.") || Value(values, "error") != "0")
            {
                errorMessage = ErrorMessage.InvalidCode;
                ShowError("The verification code you entered is not valid.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posts the user's name and password (AES-encrypted with the shared key) and the
        /// parameters, on a thread of its own that is given up after two minutes.
        /// </summary>
        private bool CallServer(string page, string parameters, out string reply)
        {
            string result = string.Empty;
            bool answered = false;
            Thread worker = new Thread(() =>
            {
                try
                {
                    string key = Util.GetAESKey();
                    byte[] iv;
                    string encodedUser = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(userName ?? string.Empty), Encoding.UTF8.GetBytes(key), out iv));
                    string encodedPassword = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(password ?? string.Empty), Encoding.UTF8.GetBytes(key), out iv));
                    string postData = string.Format("username={0}&password={1}&{2}", encodedUser, encodedPassword, parameters);
                    HttpConnect connect = new HttpConnect(appPath, exePath);
                    string response;
                    connect.ExecutePost(ServerAddress, page, postData, false, "POST", out response, "application/x-www-form-urlencoded");
                    result = response ?? string.Empty;
                    answered = true;
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("OTPVerifyWindow: " + page + " failed: " + ex.Message);
                }
            });
            worker.IsBackground = true;
            worker.Start();
            if (!worker.Join(CallTimeout))
            {
                objUtil.Write_Trace("OTPVerifyWindow: no answer from " + page + " in time.");
                reply = string.Empty;
                return false;
            }
            reply = result;
            return answered && !string.IsNullOrEmpty(result);
        }

        /// <summary>
        /// The server answers with a flat JSON object ({"error":"0","enabled":"true",...}); any
        /// other answer (a connection failure's name) gives null.
        /// </summary>
        internal static Dictionary<string, string> ParseReply(string reply)
        {
            if (string.IsNullOrEmpty(reply) || !reply.TrimStart().StartsWith("{"))
                return null;
            try
            {
                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var property in JObject.Parse(reply).Properties())
                    values[property.Name] = property.Value.Type == JTokenType.Boolean
                        ? property.Value.ToString().ToLowerInvariant() : property.Value.ToString();
                return values;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Value(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// Keeps one to three letters of the name part (by its length) and the domain:
        /// "johnsmith@example.com" becomes "joh******@example.com".
        /// </summary>
        internal static string MaskMail(string mail)
        {
            mail = (mail ?? string.Empty).Trim();
            int at = mail.LastIndexOf('@');
            if (at < 2)
                return mail;
            int shown = at <= 4 ? 1 : at <= 8 ? 2 : 3;
            return mail.Substring(0, shown) + new string('*', at - shown) + mail.Substring(at);
        }

        /// <summary>
        /// Keeps the first three and the last four digits: "9876543210" becomes "987***3210".
        /// </summary>
        internal static string MaskNumber(string number)
        {
            number = (number ?? string.Empty).Trim();
            if (number.Length <= 7)
                return number;
            return number.Substring(0, 3) + new string('*', number.Length - 7) + number.Substring(number.Length - 4);
        }

        private static string RateLimitText(string serverText)
        {
            if (string.IsNullOrEmpty(serverText) || serverText.Contains("exceeded the number of attempts"))
                return "You have exceeded the number of attempts. Try again after some time.";
            return serverText;
        }

        #endregion

        #region Window

        /// <summary>
        /// Shows where the code went and the other ways to get one, and starts the code's five
        /// minutes.
        /// </summary>
        public void SetPositions()
        {
            if (requestedType == TypeAuthenticator)
                lblSentTo.Text = "Enter the code shown in your authenticator app.";
            else if (string.IsNullOrEmpty(MailId))
                lblSentTo.Text = "Enter the verification code we sent you.";
            else
                lblSentTo.Text = "Enter the verification code sent to " + MailId + ".";

            lnkResend.Visible = requestedType != TypeAuthenticator;
            lnkSendToMail.Visible = AltEmailAvailable && requestedType != TypeEmail;
            lnkSendToMobile.Visible = AltMobileAvailable || (OTPType == TypeMobile && requestedType != TypeMobile);
            lnkUseAuthenticator.Visible = OTPType == TypeAuthenticator && requestedType != TypeAuthenticator;

            int top = lnkResend.Top;
            foreach (LinkLabel link in new[] { lnkResend, lnkSendToMail, lnkSendToMobile, lnkUseAuthenticator })
            {
                if (!link.Visible)
                    continue;
                link.Top = top;
                top += 22;
            }

            txtCode.Text = string.Empty;
            btnVerify.Enabled = true;
            secondsLeft = CodeLifeSeconds;
            ShowTimer();
            countdown.Start();

            if (Owner != null)
                StartPosition = FormStartPosition.CenterParent;
        }

        private void OTPVerifyWindow_Shown(object sender, EventArgs e)
        {
            txtCode.Focus();
        }

        private void ShowTimer()
        {
            lblTimer.Visible = true;
            lblTimer.ForeColor = Color.FromArgb(102, 102, 102);
            lblTimer.Text = string.Format("Code expires in {0:00}:{1:00}", secondsLeft / 60, secondsLeft % 60);
        }

        private void countdown_Tick(object sender, EventArgs e)
        {
            if (secondsLeft > 0)
                secondsLeft--;
            if (secondsLeft > 0)
            {
                ShowTimer();
                return;
            }
            countdown.Stop();
            lblTimer.ForeColor = Color.FromArgb(204, 0, 0);
            lblTimer.Text = "The code has expired. Resend it.";
            btnVerify.Enabled = false;
        }

        private void ShowError(string text)
        {
            lblError.ForeColor = Color.FromArgb(204, 0, 0);
            lblError.Text = text;
            lblError.Visible = !string.IsNullOrEmpty(text);
        }

        private void txtCode_TextChanged(object sender, EventArgs e)
        {
            if (errorMessage == ErrorMessage.InvalidCode)
                ShowError(string.Empty);
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            string code = txtCode.Text.Trim();
            if (code.Length == 0)
            {
                ShowError("Enter the verification code.");
                txtCode.Focus();
                return;
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                if (!VerifyCode(code, requestedType ?? OTPType))
                {
                    txtCode.SelectAll();
                    txtCode.Focus();
                    return;
                }
                // A trusted computer is not asked for a code again ("0"); otherwise it is ("1").
                objUtil.Set2FAValue(userName, chkTrust.Checked ? "0" : "1");
                validationSucess = true;
                errorMessage = ErrorMessage.None;
                DialogResult = DialogResult.OK;
                Close();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void chkTrust_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkTrust.Checked)
                return;
            if (MessageBox.Show(this, "Only trust a computer that you alone use. Trust this computer?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                chkTrust.Checked = false;
        }

        private void Resend(bool toAltMail, bool toAltMobile)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                if (RequestCode(toAltMail, toAltMobile))
                {
                    SetPositions();
                    ShowError("A new code has been sent.");
                    lblError.ForeColor = Color.FromArgb(0, 128, 0);
                }
                else if (errorMessage != ErrorMessage.AttemptsExceeded)
                {
                    ShowError("The code could not be sent. Try again.");
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void lnkResend_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Resend(requestedType == TypeEmail && OTPType != TypeEmail, requestedType == TypeMobile && OTPType != TypeMobile);
        }

        private void lnkSendToMail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Resend(true, false);
        }

        private void lnkSendToMobile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Resend(false, true);
        }

        private void lnkUseAuthenticator_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            requestedType = TypeAuthenticator;
            SetPositions();
        }

        private void lnkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Util.OpenHelpUrl(Util.HelpURL);
        }

        #endregion
    }
}
