using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using UserControls.Utility;

namespace Backup.Forms
{
    /// <summary>
    /// The two-step check at sign-in: asks the account server whether the account has it on and
    /// has it send a code (by mail, or to the backup phone number), then takes the code the user
    /// types and has the server verify it. The account's name and password go AES-encrypted.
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
            AttemptsExceeded,
            InvalidCode,
            Other
        }

        public const string SendPage = "/service/twofa/v1/sendOTP";
        public const string VerifyPage = "/service/twofa/v1/verifyOTP";

        public string userName = string.Empty;
        public string password = string.Empty;
        public bool validationSucess;
        public ErrorMessage errorMessage = ErrorMessage.None;

        protected readonly Util objUtil;
        protected readonly string appPath;
        protected readonly string exePath;
        protected string twofaType = "email";
        protected readonly Label lblInfo = new Label();
        protected readonly TextBox txtCode = new TextBox();
        protected readonly Button btnVerify = new Button();
        protected readonly Button btnCancel = new Button();

        public OTPVerifyWindow(string strEmailUser, string exePath, string appPath)
        {
            userName = strEmailUser;
            this.exePath = exePath;
            this.appPath = appPath;
            objUtil = new Util(appPath, exePath);
            Name = "OTPVerifyWindow";
            Text = Util.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 150);
            lblInfo.SetBounds(15, 12, 370, 40);
            txtCode.SetBounds(15, 60, 200, 24);
            btnVerify.SetBounds(200, 105, 90, 28);
            btnCancel.SetBounds(295, 105, 90, 28);
            btnVerify.Text = LocalizationUtility.GetLocalizationString("CONTINUE");
            btnCancel.Text = LocalizationUtility.GetLocalizationString("CANCEL");
            btnVerify.Click += btnVerify_Click;
            btnCancel.Click += (s, e) => Close();
            AcceptButton = btnVerify;
            Controls.AddRange(new Control[] { lblInfo, txtCode, btnVerify, btnCancel });
        }

        /// <summary>Places the window over the sign-in window.</summary>
        public void SetPositions()
        {
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// True when the account has the two-step check on and a code was sent; otherwise
        /// errorMessage says why.
        /// </summary>
        public bool Check2FAEnable()
        {
            JObject reply = Post(SendPage, "&first=true");
            if (reply == null)
                return false;
            string error = (string)reply["error"] ?? "0";
            if (error == "1")
            {
                errorMessage = ErrorMessage.TwoFAdisabled;
                return false;
            }
            if (error == "2")
            {
                errorMessage = ErrorMessage.TwoFAdetailsfailed;
                return false;
            }
            if (error == "3")
            {
                errorMessage = ErrorMessage.AttemptsExceeded;
                return false;
            }
            if ((string)reply["enabled"] != "true")
                return false;
            string status = (string)reply["status"] ?? string.Empty;
            if (status == "0")
            {
                errorMessage = ErrorMessage.TwoFAstatusZero;
                return false;
            }
            if (status == "1" && string.IsNullOrEmpty((string)reply["email"]))
            {
                errorMessage = ErrorMessage.TwoFAEmailnull;
                return false;
            }
            twofaType = status == "3" ? "backup_no" : "email";
            lblInfo.Text = "Enter the verification code sent to " + ((string)reply["email"] ?? (string)reply["phono"]) + ".";
            return true;
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            if (txtCode.Text.Trim().Length == 0)
                return;
            JObject reply = Post(VerifyPage, "&twofatype=" + twofaType + "&otp=" + HttpUtility.UrlEncode(txtCode.Text.Trim()));
            validationSucess = reply != null && ((string)reply["error"] ?? "0") == "0" && (string)reply["status"] == "SUCCESS";
            if (validationSucess)
            {
                objUtil.Set2FAValue(userName, "0");
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            errorMessage = ErrorMessage.InvalidCode;
            lblInfo.Text = "The verification code is not valid. Try again.";
            txtCode.Clear();
        }

        /// <summary>The server's JSON answer to a request signed with the account; null when none came.</summary>
        protected JObject Post(string page, string parameters)
        {
            try
            {
                byte[] iv;
                string key = Util.GetAESKey();
                string body = "username=" + HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(userName), Encoding.UTF8.GetBytes(key), out iv)) +
                              "&password=" + HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(key), out iv)) + parameters;
                string response;
                new HttpConnect(appPath, exePath).ExecutePost(ResourceDictionary.Resources.GetResource("ServerName"), page, body, false, "POST", out response, "application/x-www-form-urlencoded");
                if (string.IsNullOrEmpty(response))
                {
                    errorMessage = ErrorMessage.NameResolutionFailure;
                    return null;
                }
                return JObject.Parse(response);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("OTPVerifyWindow " + page + ": " + ex.Message);
                errorMessage = ErrorMessage.Other;
                return null;
            }
        }
    }

    /// <summary>
    /// Trusts this computer for restores (Main_UI.IstrustedDevice): a code is sent to the
    /// signed-in account's mail and checked like the sign-in's two-step code.
    /// </summary>
    public class TrustComputerWnd : OTPVerifyWindow
    {
        public TrustComputerWnd()
            : this(new Client.Utility.GlobalOperation())
        {
        }

        private TrustComputerWnd(Client.Utility.GlobalOperation globalOp)
            : base(globalOp.sUsername, globalOp.sEXEPath, globalOp.sAppPath)
        {
            Name = "TrustComputerWnd";
            password = globalOp.sPassword;
        }

        /// <summary>Has a code sent (again with bResend); false when the server sent none.</summary>
        public bool SendOtp(bool bResend)
        {
            JObject reply = Post(SendPage, bResend ? "&twofatype=email" : "&first=true&trust=1");
            if (reply == null || ((string)reply["error"] ?? "0") != "0")
                return false;
            twofaType = "email";
            lblInfo.Text = "Enter the verification code sent to " + (string)reply["email"] + ".";
            return true;
        }
    }
}
