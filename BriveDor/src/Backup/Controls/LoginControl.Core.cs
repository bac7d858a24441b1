using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.LDB;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Wifi;
using Microsoft.Win32;
using Sync;
using UserControls;
using UserControls.Utility;
using AppResource = GarviNix.AppResource;

namespace Backup.Controls
{
    public partial class LoginControl : UserControl
    {
        #region Declaration Section

        string FILEPATHNAME = "";
        string LOCALPATH = "";
        string IBWINSERVERINI = "";
        string IBWINIDRIVEINI = "";
        string APPDATA_PATH = "";
        string EXEPATH = "";
        string ELMERAIDRIVE = "";
        string SCH_TERM_FILE = "";
        string IBCOMMON = "";
        string strPvtUserName = "";
        string APP_ID = string.Empty;
        string PVT_KEY = "";
        string m_EmailUserName = "";
        string SUPPORT_FILE = "avoidbackupforsupport";
        string IDREGPATH = string.Empty;
        string strCurLanguageCode = string.Empty;

        bool bWifiPassthroughSuccess = true;
        bool bAutoLogin;
        bool bLoginContinue;
        DateTime currentTime = System.DateTime.Now;

        private GarviNix.Utility.Util objUtil;
        public string prevuser;
        public bool IsUserChanged = false;
        public string g_strWindowType = String.Empty;

        /// <summary>
        /// The main window this control signs in for; its dynamic panel hosts the control.
        /// </summary>
        private Main_UI mainParent;

        /// <summary>
        /// Error text of the last sign-in, read by ConnectServer.
        /// </summary>
        string m_ContLogin_Error = "";
        private bool m_bContLogin_retVal;
        string strServer = string.Empty;
        string outResponse = string.Empty;
        string secretPwd = string.Empty;

        bool IsDisconnected = false;
        bool bAllowLogin = true;
        bool bCancelSSOLogin = false;
        bool bCancelGoogleLogin = false;
        string IsItSSO = "0";
        string IsItGoogleAccount = "0";
        private LoginSource currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;
        private LoginSource currentPanel = LoginSource.FROM_LOGIN_BUTTON;

        Dictionary<String, WifiSSIDDetails> m_WifiList;
        Backup.Utility.WifiPassThrough objWifiPass;

        /// <summary>
        /// The button Enter presses; the host window forwards Enter through OnEnterKeyPress.
        /// </summary>
        private IButtonControl AcceptButton;

        #endregion

        #region Events

        public event EventHandler HandleServiceStopped;
        public event EventHandler<Util.UserChangedEventArgs> LoginChanged;
        public event EventHandler<Util.UpdateStatusEventArgs> UpdateSaveStatus;
        public event EventHandler LoginCompleted;
        public event LoginStatusChangedHandler LoginStatusChanged;
        public event LoginSourceChangedHandler LoginSourceChanged;

        #endregion

        #region DLLImports
        public const int WM_NCLBUTTONDOWN = 0xA1;
        [DllImport("User32", SetLastError = true)]
        private static extern bool SetForegroundWindow(int hWnd);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        #endregion

        #region Constructor

        public LoginControl(Main_UI mainUI)
        {
            mainParent = mainUI;
            GlobalOperation gOpr = new GlobalOperation();
            objUtil = new GarviNix.Utility.Util(gOpr.sLogPath, gOpr.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            APPDATA_PATH = gOpr.sLogPath;
            EXEPATH = gOpr.sEXEPath;
            LOCALPATH = gOpr.sLogPath;
            FILEPATHNAME = gOpr.sAppPath + "\\";

            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            PVT_KEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            APP_ID = ResourceDictionary.Resources.GetResource("Id");
            IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
            m_WifiList = new Dictionary<string, WifiSSIDDetails>();
            objWifiPass = new Backup.Utility.WifiPassThrough(gOpr.sEXEPath, gOpr.sAppPath);

            try
            {
                InitializeComponent();
                textBox_Password.UseSystemPasswordChar = true;
                textBox_PvtKey.UseSystemPasswordChar = true;
                textBox_PvtKeyCnf.UseSystemPasswordChar = true;
                mainParent.HandleWindowResize += MainParent_HandleWindowResize;

                string autoCompPwd = string.Empty;
                objUtil.ReadFromIni(gOpr.sLogPath + IBCOMMON + Path.DirectorySeparatorChar, "AutoComp.ini", "AppLogin", "UserName", ref autoCompPwd);
                if (!string.IsNullOrEmpty(autoCompPwd))
                {
                    var stringSource = new AutoCompleteStringCollection();
                    stringSource.AddRange(autoCompPwd.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    textBox_Username.AutoCompleteCustomSource = sso_UserName.AutoCompleteCustomSource = stringSource;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in LoginControl(): " + ex.Message);
            }
        }

        #endregion

        #region ParentLogin API

        public void SetErrorMessage(string msg)
        {
            this.lblMessage_Loginfrm.Text = msg;
            // A zero-length link area makes the whole message plain text.
            this.lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
            this.lblMessage_Loginfrm.Show();
        }

        /// <summary>
        /// Enter in the host window presses the button of the screen now shown.
        /// </summary>
        public void OnEnterKeyPress()
        {
            if (AcceptButton != null && ((Control)AcceptButton).Visible && ((Control)AcceptButton).Enabled)
                AcceptButton.PerformClick();
        }

        /// <summary>
        /// Hides the help icons; the disconnect window has no help.
        /// </summary>
        public void HideHelp()
        {
            pic_Help.Hide();
            pic_Help1.Hide();
            pic_Help2.Hide();
            pic_Help3.Hide();
            pic_Help4.Hide();
        }

        #endregion

        #region Layout

        private void MainParent_HandleWindowResize(object sender, EventArgs e)
        {
            switch (g_strWindowType.Trim().ToLowerInvariant())
            {
                case "login":
                    MainParent_HandleWindowResize("NormalLogin");
                    MainParent_HandleWindowResize("NewAccountPanel");
                    break;
                case "sso":
                    MainParent_HandleWindowResize("SS0");
                    MainParent_HandleWindowResize("NewAccountPanel");
                    break;
                case "privatekey":
                    MainParent_HandleWindowResize("panel_PrivateKey");
                    MainParent_HandleWindowResize("privateKeyBottomPanel");
                    break;
                case "wifiscreen1":
                case "wifiscreen2":
                    MainParent_HandleWindowResize(g_strWindowType);
                    break;
            }
        }

        /// <summary>
        /// Places one screen of the control in the host's dynamic panel: the sign-in panels are
        /// centred (the login panel 100 pixels above the middle), the two bottom strips span the
        /// panel's width along its bottom.
        /// </summary>
        private void MainParent_HandleWindowResize(string panelName)
        {
            try
            {
                Size client = mainParent.dynamicPanel.ClientSize;
                this.Size = mainParent.dynamicPanel.Size;
                switch (panelName)
                {
                    case "NormalLogin":
                        panel_Login_Lgn.Location = new Point((client.Width - panel_Login_Lgn.Width) / 2, (client.Height - panel_Login_Lgn.Height) / 2 - 100);
                        break;
                    case "SS0":
                        ssoPanel.Location = new Point((client.Width - ssoPanel.Width) / 2, (client.Height - ssoPanel.Height) / 2 - 100);
                        break;
                    case "NewAccountPanel":
                        NewAccountPanel.Location = new Point(0, client.Height - 100);
                        NewAccountPanel.Size = new Size(client.Width, 100);
                        break;
                    case "panel_PrivateKey":
                        panel_PrivateKey.Location = new Point((client.Width - panel_PrivateKey.Width) / 2, (client.Height - panel_PrivateKey.Height) / 2);
                        break;
                    case "privateKeyBottomPanel":
                        privateKeyBottomPanel.Location = new Point(0, client.Height - 120);
                        privateKeyBottomPanel.Size = new Size(client.Width, 130);
                        break;
                    case "WifiScreen1":
                        panel_WifiLogin1_Lgn.Location = new Point((client.Width - panel_WifiLogin1_Lgn.Width) / 2, (client.Height - panel_WifiLogin1_Lgn.Height) / 2);
                        break;
                    case "WifiScreen2":
                        panel_WifiLogin2_Lgn.Location = new Point((client.Width - panel_WifiLogin2_Lgn.Width) / 2, (client.Height - panel_WifiLogin2_Lgn.Height) / 2);
                        break;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in LoginControl.MainParent_HandleWindowResize: " + ex.Message);
            }
        }

        private void OnPanelResize(object sender, EventArgs e)
        {
            MainParent_HandleWindowResize(sender, e);
        }

        private void OnNewAccountResize(object sender, EventArgs e)
        {
            NewAccountPanel.Invalidate();
        }

        private void OnPrivateNoteResize(object sender, EventArgs e)
        {
            privateKeyBottomPanel.Invalidate();
        }

        /// <summary>
        /// The bottom strips get a one-pixel rule along their top edge.
        /// </summary>
        private void NewAccountPanel_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(217, 230, 241)))
                e.Graphics.DrawLine(pen, 0, 0, ((Control)sender).Width, 0);
        }

        private void OnPrivateKeyNotePaint(object sender, PaintEventArgs e)
        {
            NewAccountPanel_Paint(sender, e);
        }

        /// <summary>
        /// Locks the sign-in fields and shows the connecting indicator while Login_Click runs.
        /// </summary>
        /// <summary>
        /// The disconnect links run from the pop-up window that hosts this control; that window
        /// is hidden before the link's action.
        /// </summary>
        private void HideDisconnectWindow()
        {
            Form host = FindForm();
            if (host != null && host != mainParent)
                host.Hide();
            else
                Hide();
        }

        /// <summary>
        /// Shows the two-step note under the sign-in panel.
        /// </summary>
        private void SetOtpNotelocation()
        {
            OtpWindowNote.Parent = this;
            OtpWindowNote.Size = new Size(600, 60);
            OtpWindowNote.Location = new Point((Width - OtpWindowNote.Width) / 2, panel_Login_Lgn.Bottom + 10);
            OtpWindowNote.BringToFront();
        }

        private void VisibilitiesOnLoginClick()
        {
            lblMessage_Loginfrm.Visible = false;
            btnLogin_Lgn.Enabled = false;
            lbl_SSO.Enabled = false;
            lblForgotPassword_Lgn.Enabled = false;
            lblSwitchAcc.Enabled = false;
            checkBox_RememberMe_Lgn.Enabled = false;
            GoogleSigninButton.Enabled = false;
            NewAccountPanel.Enabled = false;
        }

        #endregion

        #region Event handlers

        private void textBox_Username_TextChanged(object sender, EventArgs e)
        {
            // A new name clears the message of the last attempt.
            if (lblMessage_Loginfrm.Visible && textBox_Username.Focused)
                lblMessage_Loginfrm.Visible = false;
        }

        private void textBox_Password_TextChanged(object sender, EventArgs e)
        {
            if (lblMessage_Loginfrm.Visible && textBox_Password.Focused)
                lblMessage_Loginfrm.Visible = false;
        }

        private void sso_UserName_TextChanged(object sender, EventArgs e)
        {
            ssoLoginBtn.Enabled = sso_UserName.Text.Trim().Length > 0;
        }

        private void TextBox_Username_GotFocus(object sender, EventArgs e)
        {
            textBox_Username.SelectAll();
        }

        /// <summary>
        /// Stops waiting for the browser step of an SSO sign-in; Login_Click ends its wait on it.
        /// </summary>
        private void button_CancelSSOSignIN_Click(object sender, EventArgs e)
        {
            bCancelSSOLogin = true;
            button_CancelSSOSignIN.Visible = false;
        }

        private void button_CancelSSOSignIN_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(button_CancelSSOSignIN, "Cancel");
        }

        /// <summary>
        /// Stops waiting for the browser step of a Google sign-in.
        /// </summary>
        private void buttonCloseConnecting_Lgn_Click(object sender, EventArgs e)
        {
            bCancelGoogleLogin = true;
            buttonCloseConnecting_Lgn.Visible = false;
        }

        private void buttonCloseConnecting_Lgn_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(buttonCloseConnecting_Lgn, "Cancel");
        }

        private void pictDisconnect_MouseHover(object sender, EventArgs e)
        {
            pictDisconnectLgn.ForeColor = Color.FromArgb(106, 159, 197);
        }

        private void pictDisconnect_MouseLeave(object sender, EventArgs e)
        {
            pictDisconnectLgn.ForeColor = Color.FromArgb(0, 113, 188);
        }

        private void pic_Help_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip((Control)sender, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
        }

        /// <summary>
        /// The help icons open the page for the screen shown, as the main window's help does.
        /// </summary>
        private void LoginHelpIconClick(object sender, EventArgs e)
        {
            try
            {
                if (ssoPanel.Visible)
                    Process.Start(Util.HelpURL + "single_sign_on.htm");
                else if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    Process.Start(Util.HelpURL + ResourceDictionary.Resources.GetResource("LoginLink"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in LoginControl.LoginHelpIconClick: " + ex.Message);
            }
        }

        private void NewAccountPanel_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                    StartProcess();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in LoginControl.NewAccountPanel_MouseUp: " + ex.Message);
            }
        }

        private void OnlineHelpClick(object sender, MouseEventArgs e)
        {
            Labels_MouseUp(lblHelp_Lgn, e);
        }

        private void VideoTutorialsClick(object sender, MouseEventArgs e)
        {
            Labels_MouseUp(label_VideoTutorials, e);
        }

        private void AccountSettingsClick(object sender, MouseEventArgs e)
        {
            Labels_MouseUp(lblAccSettings_Lgn, e);
        }

        #endregion

        private void MouseMove_DefaultCursor(object sender, MouseEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
            }
            catch (Exception excp)
            {
                objUtil.Write_Trace(@"Error in Login.MouseMove_DefaultCursor: " + excp.Message);
            }
        }
        private bool CheckLoginData()
        {
            try
            {
                if(currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    return true;
                }

                if (ssoPanel.Visible || currentPanel == LoginSource.FROM_SSO_LOGIN)
                {
                    if (String.IsNullOrEmpty(sso_UserName.Text))
                    {
                        lblMessage_Loginfrm.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, AppResource.ResourceDictionary.Resources.GetResource("Server"));
                        int index = lblMessage_Loginfrm.Text.IndexOf(AppResource.ResourceDictionary.Resources.GetResource("Server"));
                        if (index > 0 && index <= lblMessage_Loginfrm.Text.Length)
                            lblMessage_Loginfrm.LinkArea = new LinkArea(index, 15);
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
        public string Encrypt128(string Plaintext, string Password, string Iv)
        {
            // Instantiate encryption class with password (converted to byte array) and IV (converted to byte array)
            var se = new CsharpAes.SimpleAes(Encoding.UTF8.GetBytes(Password), Encoding.UTF8.GetBytes(Iv));
            // Encrypt plaintext into array of bytes using AES.
            // Convert the array of bytes into base64 encoded string.
            return Convert.ToBase64String(se.Encrypt(Plaintext));
        }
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
        private void CheckSSOAccount(string strEmailOrUserName, ref bool status)
        {
            try
            {
                secretPwd = "";
                string strRequestParams = string.Empty;
                string strResponse = string.Empty;
                bool proxyStatus = false;
                GlobalOperation objBinding = new GlobalOperation();
                proxyStatus = objBinding.GetProxyStatus();
                HttpConnect objHttpConnect = new HttpConnect(APPDATA_PATH, EXEPATH);

                strServer = "www.backup-service.example";
                strRequestParams = "/sso/token?username=" + HttpUtility.UrlEncode(sso_UserName.Text.Trim()) + "&auth=" + HttpUtility.UrlEncode(Encrypt128(sso_UserName.Text.Trim(), "YOUR_AES_KEY_16B", "YOUR_AES_IV_16BY"))+ "&from=desktop";
                if (IsProxyValid(proxyStatus, objHttpConnect) && objHttpConnect.ExecutePost(strServer, strRequestParams, "", proxyStatus, "GET", out strResponse, "application/x-www-form-urlencoded"))
                {
                    strResponse = strResponse.Trim('\n', '\r');
                    strServer = Util.GetJsonAttribValue("result", "token_url", strResponse);
                    Uri tokenUri;
                    if (!string.IsNullOrEmpty(strServer)
                        && Uri.TryCreate(strServer, UriKind.Absolute, out tokenUri)
                        && (tokenUri.Scheme == Uri.UriSchemeHttps || tokenUri.Scheme == Uri.UriSchemeHttp))
                    {
                        objUtil.Write_Trace("[result1] : " + Util.EncryptContent(strServer));
                        Util.OpenServerUrl(tokenUri.AbsoluteUri);
                        Thread.Sleep(3000);
                        currentTime = DateTime.Now;
                        AutoResetEvent autoEvent = new AutoResetEvent(false);
                        System.Threading.Timer _timer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckStatus), autoEvent, 0, 5000);
                        autoEvent.WaitOne();
                        _timer.Dispose();
                        Thread.Sleep(1500);
                        if (!String.IsNullOrEmpty(outResponse))
                        {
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
                GarviNix.Utility.EVSEncode mthEVSEncode =
                    new GarviNix.Utility.EVSEncode(Client.Utility.UserDetails.GetUserDetailsObj().sUsername,
                                                      sOptType,
                                                      objUtil,
                                                      Client.Utility.UserDetails.IDRIVEAPPLICATION,
                                                      Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser);

                // The result is not used. Only the side effects of the encode call count, and
                // errors are traced and then swallowed.
                mthEVSEncode.cont_EVSEncode();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(string.Concat("Error in Encode_EVS, Reason: ", ex.Message));
            }
        }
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
        /// Execute the authentication
        /// </summary>
        /// <param name="sUserName">Username from the UI</param>
        /// <param name="sPassword">Password from the UI</param>
        /// <param name="bIsAutoLogin">Auto login true or false</param>
        public void Execute_Cont_Login(ref string sUserName, string sPassword, bool bIsAutoLogin)
        {
            string retStr = "";
            bool retb = false;
            bool bProxyStatus = false;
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
                    LoginWithGoogleAccount(out sUserName, out secretPwd, ref sgfUserloginStatus);
                    m_EmailUserName = sUserName;

                    sPassword = secretPwd;

                    if (sgfUserloginStatus == false)
                    {
                        m_bContLogin_retVal = false;
                        return;
                    }
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "1");
                }
                retb = objAuth.Cont_login(sUserName, sPassword, bProxyStatus, ref retStr, ref objSync, "AppLogin");

                //This flag is read by ConnectServer to find the outcome of ConnectServer()
                m_bContLogin_retVal = retb;

                //This string is read by ConnectServer to find the errorCode upon failure
                m_ContLogin_Error = retStr;
                if (IsItSSO == "1" && m_ContLogin_Error == "MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH")
                {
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
                objUtil.Write_Trace("Error in Login.Execute_Cont_Login: " + e.Message);
            }
        }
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
                    strServer = "www.backupservice.example";
                    tempOuputResponse = "/brivedor/login/social/client_token";
                    byte[] bs = Encoding.UTF8.GetBytes(objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename());

                    String Data = "{ \"machineId\":\"" + objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename() + "\",\"auth\":\"" + GarviNix.Utility.Util.AESEncrypt(bs, Encoding.UTF8.GetBytes("PLACEHOLDER_KEY1"), out encryptionKey) + "\"}";
                    string postDataTorevokeToken = "{ \"machineId\":\"" + objUtil.GetUUID(true) + GarviNix.Utility.Util.GetCurrentProfilename() + "\",\"auth\":\"" + GarviNix.Utility.Util.AESEncrypt(bs, Encoding.UTF8.GetBytes("PLACEHOLDER_KEY1"), out encryptionKey) + "\",\"delete\":\"yes\"}";
                    status = false;
                    objUtil.Write_Trace("[LoginWithGoogleAccount] : Running Google Login Script with MachineDetails");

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
                            GarviNix.Utility.Util.OpenServerUrl(url);

                            strServer = strServer.Replace("https://", "");
                            objUtil.Write_Trace("Started Waiting for Google Login!");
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
                objHttps.ExecutePost((GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerName"))
                            , (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIPath"))
                            , ((GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CGIParam")) + HttpUtility.UrlEncode(sUserName.Trim()))
                            , bProxy, "POST", out outMessage, "application/x-www-form-urlencoded");

                m_EmailUserName = outMessage;

            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Login.ExecutePost: " + e.Message);
            }
        }
        /// <summary>
        /// Stores the signed-in user's state in memory and, when bWrittoINIFile is true, on disk.
        /// It also detects a change of user, updates the autocomplete list, manages the web-manage
        /// helper and copies proxy and mail settings into the sync config. Every exception is
        /// traced and swallowed, so a failure partway leaves the earlier steps applied.
        /// </summary>
        private void SetUserDetails(string strUsername, string strPassword, string pvtkey, bool bLogin, bool bWrittoINIFile)
        {
            GlobalOperation objGO = new GlobalOperation();
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            string acctype = "";
            String rsyncEnc = string.Empty;
            try
            {
                UserDetails.GetUserDetailsObj().sUsername = strUsername;
                UserDetails.GetUserDetailsObj().sPassword = strPassword;
                UserDetails.GetUserDetailsObj().sPvtKey = pvtkey;
                UserDetails.GetUserDetailsObj().bLogedin = bLogin;

                if (!String.IsNullOrEmpty(strUsername))
                {
                    // Usernames are compared case-insensitively and trimmed, so "Bob " and "bob"
                    // count as the same user and trigger no switch.
                    if (!String.IsNullOrEmpty(prevuser) && prevuser.ToLowerInvariant() != strUsername.Trim().ToLowerInvariant())
                    {
                        GarviNix.Scheduler.SchBackup objSchBackup = new GarviNix.Scheduler.SchBackup(objGO.sLogPath, FILEPATHNAME);
                        objSchBackup.DeletePrevUserRecord(strUsername, Util.StripSpecialChars(Environment.UserName));
                        string DataStrCommand = Util.StripSpecialChars(Environment.UserName);
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NEW_LOGIN_DETAIL, DataStrCommand));

                        // The event fires before prevuser is overwritten, so handlers still
                        // receive the outgoing user's name.
                        if (LoginChanged != null)
                            LoginChanged(this, new Util.UserChangedEventArgs(prevuser, strPvtUserName));

                        // prevuser takes strPvtUserName, not strUsername. The next comparison is
                        // against that field, whatever it currently holds.
                        prevuser = strPvtUserName;
                        IsUserChanged = true;
                    }
                    else if (String.IsNullOrEmpty(prevuser) && !String.IsNullOrEmpty(strUsername)) //for user first time login
                    {
                        // The first login with no previous user still counts as a change, so code
                        // that depends on IsUserChanged runs once for the new user.
                        IsUserChanged = true; //should be true for the first time
                    }
                    else
                    {
                        IsUserChanged = false;
                    }
                }

                if(UserDetails.IDRIVEAPPLICATION == (int)Config.ELMERA)
                { 
                    if (utilObj.ReadServerProfile(objGO.sLogPath + IBCOMMON +"\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", strUsername, strPassword, ref acctype))
                    {
                        // Only an ACCTYPE of exactly "IBWIN" (case-sensitive) marks an rsync user.
                        // Any other value, or a failed read, leaves the user as non-rsync or
                        // unchanged.
                        if (acctype != "" && acctype == "IBWIN")
                        {
                            UserDetails.GetUserDetailsObj().bIsRsyncUser = true;
                            // This reads from the folder of objGO.sUsername, not strUsername.
                            // objGO is created before the new username is written, so it may point
                            // at the previous user's profile.
                            utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + objGO.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref rsyncEnc);
                            if (rsyncEnc == "1")
                            {
                                UserDetails.GetUserDetailsObj().bRsyncEncStorage = true;
                            }
                            else
                            {
                                UserDetails.GetUserDetailsObj().bRsyncEncStorage = false;
                            }
                            Clientutil ClntUtil = new Clientutil();
                            ClntUtil.RecalculateListing("Login");
                        }
                        else
                        {
                            UserDetails.GetUserDetailsObj().bIsRsyncUser = false;
                        }
                    }
                }

                // This assumes Main_UI is open. If it is not, the cast yields null, the next call
                // throws, and the outer catch skips everything after this line.
                Main_UI objMainForm = (Main_UI)Application.OpenForms["Main_UI"];
                objMainForm.UpdateRemoteManageLockSettings(strUsername);

                //to Hide Bind warning msg in Main_UI login screen
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC || UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_BACKUP || UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    objMainForm.bIsSyncCGICalled = false;
                }
              
                if (bWrittoINIFile)
                {
                    //Below code for locadb 1-N renaming error
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", textBox_Username.Text.Trim());

                    // The stored "UserName" is read before line 162 overwrites it. The old value
                    // decides whether sync must restart and is passed to the LoginCommand.
                    string preUsername = string.Empty;
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref preUsername);

                    #region SYNC SPECIFIC
                    if (UserDetails.IDRIVEAPPLICATION == (int)Config.BACKUP)
                    {
                        //encryption key storing for sync
                        if (!string.IsNullOrEmpty(pvtkey))
                        {
                            // "DEFAULT" is matched in any case and stored as the enum's name. Any
                            // other key is stored as it is.
                            var encKey = pvtkey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.DEFAULT.ToString() : pvtkey;

                            string strUserConfigPath = PathEngine.GetSyncConfigFullFilePath(UserDetails.GetUserDetailsObj().sUsername);
                            // If PathEngine gives no config path, fall back to
                            // <logpath>\<common>\<user>\<sync config file name>.
                            if (string.IsNullOrEmpty(strUserConfigPath))
                                strUserConfigPath = objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath);

                            UserSettingsReaderWriter.SetConfigurationValue(
                                strUserConfigPath,
                              ConfigurationKey.ENCRYPTION_KEY_STORING_TYPE, encKey);
                        }

                        // Only a real change of stored user restarts the sync engine. Re-logging
                        // in as the same user (case-insensitive) skips the restart.
                        if (!string.IsNullOrEmpty(strUsername) && string.Compare(preUsername, strUsername, true) != 0)
                        {
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "1");
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.RESTART_WORKING_FOLDER_LOCATION_UPDATE, "1")); // Restart engine when user toggle 
                        }

                        //sync password reset flag
                        string sSyncPasswordReset = string.Empty;
                        utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", ref sSyncPasswordReset);
                        // A pending password reset clears the keep-alive interval, re-enables sync
                        // and lowers the flag, so this block runs only once per reset.
                        if (sSyncPasswordReset == "1")
                        {
                            Sync.UserSettingsReaderWriter.SetConfigurationValue(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath), ConfigurationKey.KA_INTERVAL, string.Empty);

                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "1");
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", "0");
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SYNC_FOLDER_CONG_RELOAD, "0"));
                        }
                    }
                    #endregion

                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", strUsername);

                    // The password file is named after the trimmed username, <user>.txt.
                    // Login_Load reads back the same file name to prefill the password.
                    utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", strUsername.Trim() + ".txt", Util.EncryptPwd(strPassword), Encoding.Unicode);

                    // The key file is written only for a non-empty key. An earlier key file for
                    // this user is left in place.
                    if (pvtkey != "")
                        utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", PVT_KEY, Util.EncryptPwd(pvtkey), Encoding.Unicode);

                    // The TCP login message is sent only after the new username and credentials
                    // are on disk.
                    TCPClientWrapper.Instance.SendMessage(new LoginCommand(true, strUsername, preUsername));

                    ManageDBWrapper.Instance.AddDBManager(Util.StripSpecialChars(Util.GetCurrentProfilename()), strUsername);

                    // StatusKey records Remember Me. SetLogin reads it to decide DB_STORING on
                    // logout.
                    if (checkBox_RememberMe_Lgn.Checked)
                        utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "1");
                    else
                        utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "0");

                    objMainForm.SetUserName(strUsername);

                    //Multiple PC support
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");

                    //Local DB Support
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalDBVer", "1");

                    //Capturing user login information in registry
                    GarviNix.Utility.Util.WriteIntoRegistry(Registry.CurrentUser.Name, @"SOFTWARE\" + IDREGPATH, "CurrLogin", strUsername.Trim(), "String");
                    // The same value goes under HKCU and HKLM. The HKLM write may need elevation,
                    // and a failure there falls to the outer catch.
                    GarviNix.Utility.Util.WriteIntoRegistry(Registry.LocalMachine.Name, @"SOFTWARE\" + IDREGPATH, "CurrLogin", strUsername.Trim(), "String");

                    // A new sign-in takes back a computer deleted from the account (the marks
                    // DeleteComputerUtil.DeleteComputer leaves) and starts its remote management.
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", "0");
                    GarviNix.Utility.Util.WriteIntoRegistry(Registry.LocalMachine.Name, @"SOFTWARE\" + IDREGPATH + "\\" + strUsername.Trim() + "\\", Util.StripSpecialChars(Util.GetCurrentProfilename()) + "_RMDelete", "0", "String");
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(strUsername, "0"));
                }

                #region Autocomplete Username
                //Write "Usernames" in AutoComp.ini file
                try
                {
                    // AutoComp.ini holds a comma-separated list, for example "a,b". Adding "c"
                    // gives ",a,b,c" before trimming, and "a,b,c" is stored.
                    string usernames = string.Empty;
                    utilObj.ReadFromIni(objGO.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref usernames);

                    List<string> usernameList = new List<string>(usernames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    // The duplicate check is case-sensitive and uses the raw textbox text, so
                    // "Bob" and "bob" are both kept.
                    if (!usernameList.Contains(textBox_Username.Text))
                    {
                        usernames = usernames + "," + textBox_Username.Text;
                        utilObj.WriteIntoIni(objGO.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", usernames.Trim(new char[] { ',' }));
                    }

                    textBox_Username.Invalidate();

                    // The autocomplete source is replaced only when at least one name exists. An
                    // empty list keeps the previous source.
                    if (!string.IsNullOrEmpty(usernames.Trim(new char[] { ',' })))
                    {
                        string[] autocompleteuser = usernames.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection collection = new AutoCompleteStringCollection();
                        collection.AddRange(autocompleteuser);

                        textBox_Username.AutoCompleteCustomSource = collection;
                    }

                    usernameList.Clear();

                }
                catch
                { }
                #endregion
                //this condition should be checked only if bLogin value as true
                if (bLogin && APP_ID == "4")
                {
                    string strWebMngAccStatus = "";
                    string strOSUname = string.Empty;
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref strOSUname);
                    // Users who are not IBWIN never keep the web-manage helper. Any running
                    // instance is closed.
                    if (strOSUname.ToLowerInvariant() != "ibwin")
                    {
                        //Close Web Manage process
                        Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                    }
                    else
                    {
                        // When this returns true, both the error flag and WebManage are reset to
                        // "0", which stops the launch below.
                        if (ProceedWithOperation())
                        {
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                            //Close Web Manage process
                            Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                        }
                        // Launch OLWA Exe

                        utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", ref strWebMngAccStatus);
                        // An empty WebManage value counts as enabled, so a profile without the key
                        // still launches the helper.
                        if (strWebMngAccStatus == "" || strWebMngAccStatus == "1")
                        {
                            if (File.Exists(objGO.sEXEPath + ResourceDictionary.Resources.GetResource("WEBEXE")))
                            {
                                utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                                utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");
                                //Close Web Manage process
                                Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                // The short pause and message pump give the closed helper time to
                                // exit before a new one starts.
                                Thread.Sleep(100);
                                Application.DoEvents();

                                ProcessStartInfo processInfo = new ProcessStartInfo();
                                processInfo.FileName = objGO.sEXEPath + ResourceDictionary.Resources.GetResource("WEBEXE");
                                // The helper receives the application edition number as its only
                                // argument.
                                processInfo.Arguments = UserDetails.IDRIVEAPPLICATION.ToString();
                                processInfo.CreateNoWindow = true;
                                processInfo.UseShellExecute = false;
                                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                if (File.Exists(processInfo.FileName))
                                {
                                    Process.Start(processInfo);
                                }
                            }
                        }
                    }
                }
                try
                {
                    // acctype is reused here. A missing DATACENTER value leaves it holding the
                    // earlier ACCTYPE, which never equals "PRIVATECLOUD".
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref acctype);
                    if (!string.IsNullOrEmpty(acctype) && acctype.ToUpper() == "PRIVATECLOUD")
                        UserDetails.GetUserDetailsObj().bPrivateCloud = true;
                    else
                        UserDetails.GetUserDetailsObj().bPrivateCloud = false;

                    //set Sync detalis for adminenc
                    if (bLogin && UserDetails.IDRIVEAPPLICATION == (int)Config.BACKUP && !UserDetails.GetUserDetailsObj().bPrivateCloud)
                    {
                        // encryption key storing for sync
                        string strUserConfigPath = PathEngine.GetSyncConfigFullFilePath(strUsername);
                        // The path is looked up by strUsername, but the fallback is built from the
                        // in-memory sUsername. Both were set to the same value at the top of this
                        // method.
                        if (string.IsNullOrEmpty(strUserConfigPath))
                            strUserConfigPath = objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath);

                        if (!string.IsNullOrEmpty(pvtkey))
                        {
                            var encKey = pvtkey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.DEFAULT.ToString() : pvtkey;
                            UserSettingsReaderWriter.SetConfigurationValue(
                                strUserConfigPath,
                                ConfigurationKey.ENCRYPTION_KEY_STORING_TYPE, encKey);
                        }

                        string newSmtpServer = string.Empty, smtpServerUserName = string.Empty, smtpServerPort = string.Empty, proxyType = string.Empty;
                        //smtp

                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
                        // The proxy host is copied as the SMTP server name, so mail notifications
                        // go through the configured proxy.
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref newSmtpServer);
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref smtpServerUserName);
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref smtpServerPort);

                        // Empty INI values are skipped, so earlier config values survive rather
                        // than being blanked.
                        if (!string.IsNullOrEmpty(newSmtpServer))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_NAME, newSmtpServer);

                        if (!string.IsNullOrEmpty(smtpServerUserName))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_USER_NAME, smtpServerUserName);

                        if (!string.IsNullOrEmpty(smtpServerPort))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_PORT, smtpServerPort);

                        if (!string.IsNullOrEmpty(proxyType))
                        {
                            // "Manual" and "Auto" are matched in any case. Any other text maps to
                            // no proxy.
                            ConfigurationValue pxyType = proxyType.Equals("Manual", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.PROXY_TYPE_MANUAL
                                : proxyType.Equals("Auto", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.PROXY_TYPE_AUTO : ConfigurationValue.PROXY_TYPE_NONE;

                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.PROXY_TYPE, pxyType.ToString());
                        }

                        //enabling smtp mail notification
                        UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_MAIL_NOTIF, bool.TrueString);

                        string strPwd = string.Empty;

                        utilObj.Read_File(LOCALPATH + IBCOMMON + "\\", "ibpwtemptxt", ref strPwd);
                        // The stored proxy password is decrypted before it is saved into the sync
                        // config.
                        if (!string.IsNullOrEmpty(strPwd))
                        {
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                              ConfigurationKey.SMTP_SERVER_PASSWORD, Util.DecryptPwd(strPwd));
                        }

                        UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                               ConfigurationKey.ENCRYPTION_KEY_TYPE, UserSettings.EncryptionKeyType.TDS_NOHASH.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Sync-setting errors are traced here so that the credential encoding below
                    // still runs.
                    utilObj.Write_Trace("Error in Set sync details: " + ex.ToString());
                }

                // Classic sync keeps a separate sync account. Its credentials are written under
                // the sync username's folder.
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC && utilObj.IsSyncEnabled(strUsername))
                {
                    utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\", UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + ".txt", Util.EncryptPwd(UserDetails.GetUserDetailsObj().sSyncPassword), Encoding.Unicode);

                    if (pvtkey != "")
                        utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\", PVT_KEY, Util.EncryptPwd(pvtkey), Encoding.Unicode);

                    if (UserDetails.GetUserDetailsObj().sSyncUsername != string.Empty && UserDetails.GetUserDetailsObj().sSyncPassword != string.Empty)
                    {
                        // The key is encoded only when no ibwtempenctxt exists for that user, so
                        // an existing encoded key is not redone.
                        Encode_EVS(utilObj, "stringencodepswd");
                        if (!File.Exists(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\ibwtempenctxt"))
                        {
                            Encode_EVS(utilObj, "stringencodekey");
                        }
                    }
                }

                    // Both a non-empty username and password are required. With either empty,
                    // nothing is encoded for the main account.
                    if (strUsername != "" && strPassword != "")
                    {
                        Encode_EVS(utilObj, "stringencodepswd");
                        if (!File.Exists(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\ibwtempenctxt"))
                        {
                            Encode_EVS(utilObj, "stringencodekey");
                        }
                    }
                // Fields are cleared after a Google sign-in so its credentials are not left
                // visible on the form.
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    this.textBox_Username.Text = "";
                    this.textBox_Password.Text = "";
                    this.textBox_PvtKey.Text = "";
                    this.textBox_PvtKeyCnf.Text = "";
                }
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.SetUserDetails: " + ex.Message);
            }

        }
        /// <summary>
        /// Records the logged-in flag and switches the main window's controls. It also sets
        /// DB_STORING: always "false" while logged in. After logout it is "true" only when Remember
        /// Me was off (StatusKey "0").
        /// </summary>
        public void SetLogin(bool bLogin)
        {
            GlobalOperation objGO = new GlobalOperation();
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            try
            {
                Main_UI objMainForm = (Main_UI)Application.OpenForms["Main_UI"];
                if (bLogin)
                {
                    utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "1");
                    objMainForm.IsForcedLogin = bLoginContinue;
                    objMainForm.EnableControls(true);
                    objMainForm.LoadUserDetails();
                }
                else
                {
                    utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                    objMainForm.EnableControls(false);
                }
                // The window follows the signed-in state (its tabs open after a sign-in).
                if (LoginStatusChanged != null)
                    LoginStatusChanged(bLogin);
                try
                {
                    string storageKey = string.Empty;
                    string username = objGO.sUsername;
                    // This falls back to the last stored UserName when no user is in memory, for
                    // example after logout.
                    if (string.IsNullOrEmpty(username))
                    {
                        utilObj.ReadUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
                    }
                    if (!string.IsNullOrEmpty(username))
                    {
                        if (bLogin)
                        {
                            // This clears any pending delete notification for the user who has
                            // just logged in.
                            utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", string.Empty);
                        }
                    }

                    var userConfigPath = PathEngine.GetSyncConfigFullFilePath(username);
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref storageKey);
                    // Both a username and a resolvable sync config are needed. Otherwise
                    // DB_STORING is left unchanged.
                    if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(userConfigPath))
                        UserSettingsReaderWriter.SetConfigurationValue(
                            userConfigPath,
                            ConfigurationKey.DB_STORING, bLogin ? "false" : storageKey == "0" ? "true" : "false");
                }
                catch
                { }
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.SetLogin: " + ex.Message);
            }

        }
        /// <summary>
        /// Prefills the last user and locks the username field unless this is SSO. userStatusKey is
        /// read from StatusKey. Unless it is "0", the saved password is restored and
        /// Remember Me starts checked.
        /// </summary>
        private void Login_Load(object sender, EventArgs e)
        {
            string userStatusKey = "";
            string appinUse = "";
            string strtemp = "";
            GlobalOperation objGO = new GlobalOperation();            
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            
            try
            {
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC ||UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_BACKUP)
                {
                    pic_ShowBW.Hide();
                    lblAccSettings_Lgn.Hide();
                }
                picSwitchUser.Visible = false;
                lbl_SSO.Visible = true;
                //Auto Fill Login User details If exists

                appinUse = "";
                utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref appinUse);
                utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref userStatusKey);

                // With a stored user, the form offers switch-user instead of SSO and keeps the
                // username read-only.
                if (appinUse.Trim() != "" && IsItSSO!="1")
                {
                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BackColor = Color.White;
                    lbl_SSO.Visible = false;
                    this.textBox_Username.Text = appinUse.Trim();
                    textBox_Username.Enabled = false;

                    panel1.BackColor = Color.FromArgb(240, 240, 240);
                    this.textBox_Username.BackColor = Color.FromArgb(240, 240, 240);

                    if (userStatusKey == "1" || userStatusKey == "")
                    {
                        string strTemp = string.Empty;
                        utilObj.Read_File(objGO.sLogPath + IBCOMMON + "\\" + appinUse.Trim() + "\\", appinUse.Trim() + ".txt", ref strTemp);

                        
                        if (strTemp.Trim() != "")
                        {
                            this.textBox_Password.Text = "";
                            string isGoogleAccount = string.Empty;
                            utilObj.ReadUserProfile(objGO.sAppPath + IBCOMMON + "\\" + textBox_Username.Text + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref isGoogleAccount);
                            // Google accounts have no stored password to restore, so the user must
                            // type one.
                            if(isGoogleAccount.Trim()== "1")
                            {
                                textBox_Password.Text = "";
                                textBox_Password.Enabled = true;
                            }
                            else
                            {
                                this.textBox_Password.Text = Util.DecryptPwd(strTemp);
                            }                            
                        }
                    }
                    else
                    {
                        this.textBox_Password.Text = "";
                    }
                }
                if (userStatusKey == "0")
                {
                    this.checkBox_RememberMe_Lgn.Checked = false;
                }
                else
                {
                    this.checkBox_RememberMe_Lgn.Checked = true;
                }
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.Login_Load: " + ex.Message);
            }
        }
        private void panel_DisConnect_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// If no preferences window exists, the tray exe is started with "senderr". Otherwise the
        /// running service is asked over TCP. If the exe is missing or the service is stopped,
        /// nothing is sent. The login form is hidden first in every case.
        /// </summary>
        private void lblSendErrReportClick()
        {
            try
            {
                Application.DoEvents();
                HideDisconnectWindow();
                Application.DoEvents();
                GlobalOperation objGlobalDetails = new GlobalOperation();
                int iWinORWinRuning = 0;
                String strWinExeName = "";
                // FindWindow returns 0 when no window has the preferences title.
                iWinORWinRuning = UtilDeclare.FindWindow(null, UserDetails.strPrefWindow);
                strWinExeName = UserDetails.strTrayExeName;
                if (iWinORWinRuning == 0)
                {
                    if (File.Exists(objGlobalDetails.sEXEPath + strWinExeName))
                    {
                        Application.DoEvents();
                        Process.Start(objGlobalDetails.sEXEPath + strWinExeName, "senderr");
                        Application.DoEvents();
                    }
                }
                else
                {
                    if (IsServiceRunning())
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SENDERRREP, "WM_ERR_REP"));
                        SetForegroundWindow(iWinORWinRuning);
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.lblSendErrReport_Click: " + ex.Message);
                HideDisconnectWindow();
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread queued from Labels_MouseUp, and its argument is ignored.
        /// The form is hidden on the UI thread before queuing, so the HTTP post never blocks the
        /// window.
        /// </summary>
        private void Click_AccountSettings(object ignored)
        {
            GlobalOperation objGlobalDetails = new GlobalOperation();
            string strHTMLResult = "";
            bool bIsProxyEnabled = false;
            string serverName = "", strConfigServerName = "";
            string strServerParam = string.Empty;

            try
            {
                if (APP_ID == "1")
                {
                    serverName = ResourceDictionary.Resources.GetResource("TomcatServerName");
                }
                else
                {
                    serverName = ResourceDictionary.Resources.GetResource("Server");
                }
                // Username and password are URL-encoded so an '&' or '=' in them cannot split the
                // form fields. For example, "a&b" is sent as "a%26b".
                strServerParam = ResourceDictionary.Resources.GetResource("ServerParameters") + HttpUtility.UrlEncode(objGlobalDetails.sUsername) + "&pwd=" + HttpUtility.UrlEncode(objGlobalDetails.sPassword) + "&op_type=account";
                // For application types 3 and 4, the server named in the user's own server ini
                // replaces the resource server. Rsync users also switch to the rsync parameter
                // template. With no configured server and a non-empty HomeLink, the home page
                // opens and no post is made. With an empty HomeLink, the post still goes to the
                // resource server.
                if (UserDetails.IDRIVEAPPLICATION == 3 || UserDetails.IDRIVEAPPLICATION == 4)
                {
                    objUtil.ReadUserProfile(objGlobalDetails.sAppPath + IBCOMMON + "\\" + objGlobalDetails.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref strConfigServerName);
                    if (!string.IsNullOrEmpty(strConfigServerName))
                    {
                        if(!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            if(strConfigServerName.ToLowerInvariant() == "www.secondary-vendor.example")
                            {
                                serverName = "www5.secondary-vendor.example";
                            }
                            else
                            {
                                serverName = strConfigServerName;
                            }
                        }
                        else
                        {
                            serverName = "www5.secondary-vendor.example";
                            strServerParam = ResourceDictionary.Resources.GetResource("ServerParametersrsync") + HttpUtility.UrlEncode(objGlobalDetails.sUsername) + "&pwd=" + HttpUtility.UrlEncode(objGlobalDetails.sPassword) + "&op_type=account";
                        }
                    }
                    else if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                        return;
                    }
                }
                bIsProxyEnabled = objGlobalDetails.GetProxyStatus();

                HttpConnect httpConnect = new HttpConnect(LOCALPATH, FILEPATHNAME);
                if (httpConnect.ExecutePost(serverName, strServerParam, "", bIsProxyEnabled, "POST", out strHTMLResult, "application/x-www-form-urlencoded"))
                {
                    // Only newlines are trimmed. After the marker is removed, the rest is appended
                    // to the success link, so "SUCCESS:abc\r\n" becomes "abc".
                    strHTMLResult = strHTMLResult.Trim(new char[] { '\n', '\r' });
                    if (strHTMLResult.Contains("SUCCESS:"))
                    {
                        strHTMLResult = strHTMLResult.Replace("SUCCESS:", "");
                        if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                            {
                                if (UserDetails.IDRIVEAPPLICATION == 4)
                                {
                                    System.Diagnostics.Process.Start("https://" + serverName + ResourceDictionary.Resources.GetResource("SuccessLink") + strHTMLResult);
                                }
                                if (UserDetails.IDRIVEAPPLICATION == 1)
                                {
                                    // An empty language string leaves no split entries, so
                                    // indexing throws into the catch below and no page opens.
                                    System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), strHTMLResult, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                }
                            }
                        }
                        else
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                            {
                                System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + strHTMLResult);
                            }
                        }
                    }
                    else
                    {
                        // A reply without the marker, or a failed post, falls back to the home
                        // page.
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                    }
                }
                else
                {
                    Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Click_AccountSettings: " + ex.Message);
            }
        }
        /// <summary>
        /// The login form is hidden first. If the preferences window exists but the service is
        /// stopped, HandleServiceStopped is raised and no command is sent.
        /// </summary>
        private void lblPreferencesClick()
        {
            try
            {
                HideDisconnectWindow();
                GlobalOperation objGlobalDetails = new GlobalOperation();
                int iWinORWinRuning = 0;
                String strWinExeName = "";
                iWinORWinRuning = UtilDeclare.FindWindow(null, UserDetails.strPrefWindow);
                strWinExeName = UserDetails.strTrayExeName;
                if (iWinORWinRuning == 0)
                {
                    if (File.Exists(objGlobalDetails.sEXEPath + strWinExeName))
                    {
                        Process.Start(objGlobalDetails.sEXEPath + strWinExeName);
                    }
                }
                else
                {
                    if (Util.IsServiceStopped())
                    {
                        if (HandleServiceStopped != null)
                            HandleServiceStopped(this, new EventArgs());
                        return;
                    }
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NEWSUSER, "WM_PREF"));
                    TCPServer.WriteLog("Preference Sent from mainui" + Environment.NewLine);
                    SetForegroundWindow(iWinORWinRuning);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.lblPreferences_Click: " + ex.Message);
            }
        }
        public void setLoginDetails(string strUserNameParam, string strPasswordParam, bool bRememberMe)
        {
            try
            {
                textBox_Username.Text = strUserNameParam;
                // Kept apart from the textbox so the re-activate link uses this name even if the
                // box is edited.
                strPvtUserName = strUserNameParam;
                textBox_Password.Text = strPasswordParam;
                checkBox_RememberMe_Lgn.Checked = bRememberMe;
                // This overload always turns auto-login off.
                bAutoLogin = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.setLoginDetails: " + ex.Message);
            }
        }
        public void setLoginDetails(string strUserNameParam, string strPasswordParam, bool bRememberMe, bool bAutoLoginParam)
        {
            try
            {
                textBox_Username.Text = strUserNameParam;
                strPvtUserName = strUserNameParam;
                textBox_Password.Text = strPasswordParam;
                checkBox_RememberMe_Lgn.Checked = bRememberMe;
                bAutoLogin = bAutoLoginParam;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.setLoginDetails: " + ex.Message);
            }
        }
        private void textBox_Password_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Typed spaces are swallowed. This handles keystrokes only, not pasted text.
                if (e.KeyCode == Keys.Space)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                if (e.Control && e.KeyCode == Keys.V)
                {
                    // A Ctrl+V of more than 255 characters is suppressed, a warning is shown, and
                    // the box is cleared. Exactly 255 is allowed, matching PasswordPaste.
                    if ((Clipboard.ContainsText()) && (Clipboard.GetText().Length > 255))
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PWDCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                        textBox_Password.Text = "";
                    }
                }
                if (e.Control && (e.KeyCode == Keys.A))
                {
                    textBox_Password.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Password_KeyDown: " + ex.Message);
            }
        }
        private void rbDefaultKey_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both radio handlers clear both key boxes, so switching options always discards
                // typed keys. The two handlers are mirror images and must stay in step.
                textBox_PvtKey.Text = "";
                textBox_PvtKeyCnf.Text = "";
                if (rbDefaultKey_Lgn.Checked)
                {
                    textBox_PvtKey.Enabled = false;
                    panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                    textBox_PvtKeyCnf.Enabled = false;
                    panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                }
                else
                {
                    textBox_PvtKey.Enabled = true;
                    panel_PvtKey.BackColor = Color.White;
                    textBox_PvtKeyCnf.Enabled = true;
                    panel_PvtKeyCnf.BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.rbDefaultKey_CheckedChanged: " + ex.Message);
            }
        }
        private void rbPrivateKey_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                textBox_PvtKey.Text = "";
                textBox_PvtKeyCnf.Text = "";
                if (rbPrivateKey_Lgn.Checked)
                {
                    textBox_PvtKey.Enabled = true;
                    panel_PvtKey.BackColor = Color.White;
                    textBox_PvtKeyCnf.Enabled = true;
                    panel_PvtKeyCnf.BackColor = Color.White;
                }
                else
                {
                    textBox_PvtKey.Enabled = false;
                    panel_PvtKey.BackColor = Color.FromArgb(240, 240, 240);
                    textBox_PvtKeyCnf.Enabled = false;
                    panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.rbPrivateKey_CheckedChanged: " + ex.Message);
            }
        }
        private void checkBox_RememberMe_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(checkBox_RememberMe_Lgn, ToolTips.GetLocalizationString("TT_REMEMBER"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.checkBox_RememberMe_MouseHover: " + ex.Message);
            }

        }
        private void textBox_Username_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && (e.KeyCode == Keys.A))
                {
                    textBox_Username.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Username_KeyDown: " + ex.Message);
            }
        }
        private void Labels_MouseHover(object sender, EventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(106, 159, 197);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseHover: " + ex.Message);
            }
        }
        private void Labels_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(0, 113, 188);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseLeave: " + ex.Message);
            }
        }
        private void Labels_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Label).ForeColor = Color.FromArgb(0, 66, 109);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseDown: " + ex.Message);
            }
        }
        /// <summary>
        /// The action is chosen by control Name, so designer names must match these strings
        /// exactly. Only the left button acts, and the normal link colour is restored first for
        /// every button.
        /// </summary>
        private void Labels_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                Label label = sender as Label;
                label.ForeColor = Color.FromArgb(0, 113, 188);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    switch (label.Name)
                    {
                        case "NewAccount":
                            StartProcess();
                            break;
                        case "ssoSignup":
                            StartProcess();
                            break;
                        case "lblForgotPassword_Lgn":
                            Process.Start(ResourceDictionary.Resources.GetResource("ForgotPasswordLink"));
                            break;
                        case "lblHelp_Lgn":
                            Application.DoEvents();
                            HideDisconnectWindow();
                            Application.DoEvents();
                            // Help opens only when both the base URL and the default link are
                            // non-empty. The form is hidden either way.
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpDefaultLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Process.Start(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpDefaultLink"));
                            }
                            break;
                        case "lblSendErrReport_Lgn":
                            lblSendErrReportClick();
                            break;
                        case "lblAccSettings_Lgn":
                            Application.DoEvents();
                            HideDisconnectWindow();
                            Application.DoEvents();
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(Click_AccountSettings));
                            break;
                        case "lblProxySettings_Lgn":
                            lblPreferencesClick();
                            break;
                        case "label_VideoTutorials":
                            HideDisconnectWindow();
                            Util.OpenHelpUrl("https://www.backupvendor.example/videos");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Labels_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// The product sign-up link takes priority, with the resource link as fallback. An
        /// exception here propagates to the caller's catch.
        /// </summary>
        private void StartProcess()
        {
            string url = Util.ProductSignUpLink;

            if (string.IsNullOrEmpty(url))
            {
                url = ResourceDictionary.Resources.GetResource("SignupLink");
            }
            System.Diagnostics.Process.Start(url);
        }
        public bool ProceedWithOperation()
        {
            try
            {
                // Any one of the four locations is enough. Missing files in all of them, or an
                // error, give false.
                if ((File.Exists(FILEPATHNAME + SUPPORT_FILE)) ||
                   (File.Exists(FILEPATHNAME + IBCOMMON + "\\" + SUPPORT_FILE)) ||
                   (File.Exists(LOCALPATH + SUPPORT_FILE)) ||
                   (File.Exists(LOCALPATH + IBCOMMON + "\\" + SUPPORT_FILE)))
                {
                    return (true);
                }
                return (false);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ProceedWithOperation: " + ex.Message);
                return (false);
            }
        }
        private void checkBox_RememberMe_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobalDetails = new GlobalOperation();
            Util objUtil = new Util(objGlobalDetails.sLogPath, objGlobalDetails.sEXEPath);
            try
            {
                // Only unticking writes the flag; ticking changes nothing here.
                if (!checkBox_RememberMe_Lgn.Checked)
                {
                    objUtil.WriteUserProfile(objGlobalDetails.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "0");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.checkBox_RememberMe_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Locks every input while Login_Click runs and re-enables the inputs afterwards. This
        /// keeps the credentials from being edited or submitted twice during sign-in.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                OtpWindowNote.Visible = false;
                if (ssoPanel.Visible)
                {
                    this.sso_UserName.Enabled = false;
                    this.panel3.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.normalLogin.Enabled = false;
                    ssoLoginBtn.Visible = false;
                    this.ssoSignup.Enabled = false;
                    this.lblSeperator4.Top = this.lblMessage_Loginfrm.Bottom + 15;
                    this.ssoSignup.Top = this.lblSeperator4.Bottom + 15;
                    if (this.edit_SSOUser.Visible)
                    {
                        this.edit_SSOUser.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                        this.edit_SSOUser.Enabled = false;
                    }
                    this.bAutoLogin = false;
                    this.Size = mainParent.dynamicPanel.Size;
                }
                else
                {
                    this.btnLogin_Lgn.Visible = false;
                    this.lbl_SSO.Enabled = false;
                    lblForgotPassword_Lgn.Enabled = false;
                    NewAccountPanel.Enabled = false;
                    lblSwitchAcc.Enabled = false;
                    this.bAutoLogin = false;
                    this.lgnMultiAccCancel.Visible = false;
                    this.textBox_Username.Enabled = false;
                    this.panel1.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Username.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Password.Enabled = false;
                    this.panel_pwd.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Password.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.GoogleSigninButton.Enabled = false;
                    if (this.picSwitchUser.Visible)
                    {
                        this.picSwitchUser.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                        this.picSwitchUser.Enabled = false;
                    }
                    this.Size = mainParent.dynamicPanel.Size;
                }
                this.checkBox_RememberMe_Lgn.Enabled = false;
                // A Google sign-in always wins. Otherwise an SSO panel stays SSO, and every other
                // case is a normal button login.
                currentPanel = currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN ? LoginSource.FROM_GOOGLE_LOGIN : (currentPanel == LoginSource.FROM_SSO_LOGIN ? LoginSource.FROM_SSO_LOGIN : LoginSource.FROM_LOGIN_BUTTON);
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    // A Google sign-in does not use the typed credentials, so they are cleared
                    // before the request is made.
                    cmbUserNames.Items.Clear();
                    textBox_Username.Clear();
                    textBox_Password.Clear();
                    textBox_Username.Enabled = false;
                    textBox_Password.Enabled = false;
                }
                Login_Click(currentPanel);
                this.checkBox_RememberMe_Lgn.Enabled = true;
                if (ssoPanel.Visible)
                {
                    this.sso_UserName.Enabled = true;
                    this.panel3.BackColor = System.Drawing.Color.White;
                    this.normalLogin.Enabled = true;
                    ssoLoginBtn.Visible = true;
                    this.ssoSignup.Enabled = true;
                }
                else
                {
                    this.textBox_Password.Enabled = true;
                    this.panel_pwd.BackColor = System.Drawing.Color.White;
                    this.textBox_Password.BackColor = System.Drawing.Color.White;
                    this.GoogleSigninButton.Enabled = true;
                    this.btnLogin_Lgn.Visible = true;
                    this.btnLogin_Lgn.Enabled = true;
                    lblForgotPassword_Lgn.Enabled = true;
                    NewAccountPanel.Enabled = true;
                    lblSwitchAcc.Enabled = true;
                    // The SSO link is enabled again only for the application whose APP_ID is "1".
                    this.lbl_SSO.Enabled = (APP_ID == "1") ? true : false;
                    ActiveControl = null;
                }
                // The OTP note can be shown by Login_Click. It is positioned after the panels have
                // been laid out again.
                if (OtpWindowNote.Visible)
                    SetOtpNotelocation();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace("Error in Login.btnLogin_Click: " + ex.Message);
            }
        }
        private void lblSwitchAcc_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                UserControls.MessageBoxForm msgBox = new UserControls.MessageBoxForm();
                msgBox.SetMessage(string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                msgBox.Owner = FindForm();
                msgBox.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    this.lblMessage_Loginfrm.Text = "";
                    this.textBox_Username.Text = "";
                    this.textBox_Username.Focus();
                    this.textBox_Username.Enabled = true;
                    this.panel1.BackColor = System.Drawing.Color.White;
                    this.textBox_Username.BackColor = System.Drawing.Color.White;
                    this.textBox_Password.Text = "";
                    this.textBox_Password.Enabled = true;
                    this.lblSwitchAcc.Visible = false;

                    Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
                    // The value "3" is written to the scheduler terminate file when the user
                    // switches account.
                    objUtil.WriteintoUTF8file(globalOperation.sAppPath, SCH_TERM_FILE, "3", true);
                    this.lbl_SSO.Visible = (APP_ID == "1") ? true : false;
                    this.lbl_SSO.Enabled = true;
                    if (OtpWindowNote.Visible)
                    {
                        OtpWindowNote.Visible = false;
                        this.Size = mainParent.dynamicPanel.Size;
                    }
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);

            }
        }
        public void Disconnect_Cancel()
        {
            try
            {
                flowLoginConnecting.Visible = false;
                sso_Progress.Visible = false;
                this.IsDisconnected = true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Disconnect_Cancel: " + ex.Message);
            }
        }
        private void DefaultLoginSettings()
        {
            AcceptButton = btnLogin_Lgn;
            IsDisconnected = false;

            textBox_Username.Enabled = true;
            panel1.BackColor = Color.White;
            textBox_Username.BackColor = Color.White;
            textBox_Username.Visible = true;
            textBox_Username.Text = "";
            textBox_Password.Enabled = true;
            textBox_Password.Text = "";

            cmbUserNames.Items.Clear();
            cmbUserNames.Visible = false;                 
            lgnMultiAccCancel.Visible = false;
            currentPanel = LoginSource.FROM_LOGIN_BUTTON;
            lblMessage_Loginfrm.Text = "";
            // The checkbox is moved into panel_Login_Lgn before it is placed. Its coordinates then
            // share the same origin as textBox_Password.
            checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
            checkBox_RememberMe_Lgn.Location = new Point(textBox_Password.Left, textBox_Password.Bottom + 10);
            MainParent_HandleWindowResize("NormalLogin");

            ssoPanel.Hide();
            panel_Login_Lgn.Show();                       

            lblCommonHeader.Text = "Sign in to BriveDor";
            g_strWindowType = "Login".ToLowerInvariant();
            lbl_SSO.Visible = (APP_ID == "1");
            lbl_SSO.Enabled = true;
            lblForgotPassword_Lgn.Enabled = true;
            NewAccountPanel.Enabled = true;
            lblSeperator3.Enabled = true;
            lblMessage_Loginfrm.Enabled = true;
            btnLogin_Lgn.Width = 170;
            lblSwitchAcc.Visible = false;
            this.Size = mainParent.dynamicPanel.Size;

            lblSeperator3.Top = lbl_SSO.Bottom + (100);
            this.btnLogin_Lgn.Enabled = true;
            this.picSwitchUser.Visible = false;
            this.lbl_SSO.Visible = true;
            // panel2 is moved into the login panel before it is positioned, so Left and Top are
            // measured inside that panel.
            this.panel2.Parent = this.panel_Login_Lgn;
            this.panel2.Left = this.lbl_SSO.Left + 2;
            this.panel2.Top = this.btnLogin_Lgn.Bottom + 20;
            this.panel2.Visible = true;
            this.GoogleSigninButton.Enabled = true;
            this.OtpWindowNote.Visible = false;
          
        }
        private void lbl_SSO_MouseUp(object sender, MouseEventArgs e)
        {
            currentPanel = LoginSource.FROM_SSO_LOGIN;
            SSOLoginSettings();
        }
        private void LoginThinClient_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The control took mouse capture on button down, so it must be released first.
                // Then the caption message can start the system move loop, which drags the
                // borderless window.
                ReleaseCapture();
                // The wParam 2 is the Win32 hit-test value for the title bar. Windows handles this
                // press as a caption drag until the button is released.
                SendMessage(FindForm().Handle, WM_NCLBUTTONDOWN, 2, 0);
            }
            catch
            {
            }
        }
        private void OtpWindowNote_Paint(object sender, PaintEventArgs e)
        {
            // The note's height is fixed at 60 on every paint. Its labels are placed from that
            // height.
            OtpWindowNote.Height = 60;

            this.pictureBox8.Location = new Point((this.otpinfo3.Location.X + this.otpinfo3.Width) + 5, 4);

            // The first row is centred vertically using otpinfo4's height. For example, a height
            // of 15 gives (60 - 35) / 2 = 12.
            this.OtpInfo1.Location = new Point(OtpWindowNote.Left, (OtpWindowNote.Height - (this.otpinfo4.Height + 20)) / 2);

            // The small negative offsets pull each label left, so the text reads as one line.
            this.OtpInfo2.Location = new Point((this.OtpInfo1.Location.X + this.OtpInfo1.Width) - 3, this.OtpInfo1.Location.Y);

            this.otpinfo3.Location = new Point((this.OtpInfo2.Location.X + this.OtpInfo2.Width) - 1, this.OtpInfo1.Location.Y);

            // The second row sits 18 pixels below the first.
            this.otpinfo4.Location = new Point(this.OtpInfo1.Location.X, this.OtpInfo1.Location.Y + 18);

            this.OtpInfo5.Location = new Point((this.OtpInfo1.Location.X + this.otpinfo4.Width) - 3, this.OtpInfo1.Location.Y + 18);
        }
        private void OtpInfo2_Click(object sender, EventArgs e)
        {
            string link = "https://www.vendor-portal.example/account/login/loginForm";
            Process.Start(link);
        }
        private void OtpInfo5_Click(object sender, EventArgs e)
        {
            string article = "https://www.vendor-portal.example/help/Windows/two_step_verification";
            Process.Start(article);
        }
        private void PictureBox8_Click(object sender, EventArgs e)
        {
            OtpWindowNote.Visible = false;
            this.Size = mainParent.dynamicPanel.Size;
        }
        private void btnCancelPvtKey_Click(object sender, EventArgs e)
        {
            try
            {
                // Defaults are restored first. Then every other panel is hidden, so only the login
                // panel remains.
                this.DefaultLoginSettings();

                flowLoginConnecting.Visible = false;
                panel_PrivateKey.Visible = false;
                panel_DisConnect.Visible = false;
                panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
            }
            catch
            {
            }
        }
        private void picSwitchUser_Click(object sender, EventArgs e)
        {
            PictureBox obj = sender as PictureBox;
            UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
            confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
            confirmationform.StartPosition = FormStartPosition.CenterParent;
            if (confirmationform.ShowDialog() == DialogResult.Yes)
            {
                Client.Utility.GlobalOperation _objGlobalOperation = new Client.Utility.GlobalOperation();
                // The logged-out state is written before the fields are cleared. After confirming,
                // the next start sees no logged-in user even if the window is closed right away.
                objUtil.WriteintoUTF8file(_objGlobalOperation.sAppPath, SCH_TERM_FILE, "3", true);
                objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                textBox_Username.Text = "";
                textBox_Username.Enabled = true;
                panel1.BackColor = Color.White;
                textBox_Username.BackColor = Color.White;
                textBox_Password.Text = "";
                textBox_Password.Enabled = true;
                picSwitchUser.Visible = false;
                lbl_SSO.Visible = true;
                lblMessage_Loginfrm.Text = "";
                textBox_Username.Focus();

                if (OtpWindowNote.Visible)
                {
                    OtpWindowNote.Visible = false;
                }
                // The size is reset whether or not the two-step note was showing.
                this.Size = mainParent.dynamicPanel.Size;
            }
            obj.BorderStyle = BorderStyle.FixedSingle;
        }
        private void picSwitchUser_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(picSwitchUser, ToolTips.GetLocalizationString("TT_DIFFERENTUSER"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.picSwitchUser_MouseHover: " + ex.Message);
            }
        }
        private void picSwitchUser_MouseDown(object sender, MouseEventArgs e)
        {
            // The cast gives null if the sender is not a PictureBox.
            PictureBox obj = sender as PictureBox;
            obj.BorderStyle = BorderStyle.Fixed3D;
        }
        private void GoogleSigninButton_MouseHover(object sender, EventArgs e)
        {
            GoogleSigninButton.Image = Backup.Properties.Resources.google_sign_btn_hover;
        }
        private void GoogleSigninButton_MouseLeave(object sender, EventArgs e)
        {
            GoogleSigninButton.Image = Backup.Properties.Resources.google_sign_btn;
        }
        private void googleSignButton_Click(object sender, EventArgs e)
        {
            // Disabling the button first stops a second click from starting another sign-in while
            // the confirmation dialog or login is still running.
            GoogleSigninButton.Enabled = false;

            // currentLoginSource stays FROM_GOOGLE_LOGIN only while btnLogin_Click runs below. The
            // finally block restores the earlier value even if the login throws or the user
            // answers No.
            var previousSource = currentLoginSource;

            // change the current login source
            currentLoginSource = LoginSource.FROM_GOOGLE_LOGIN;
            try
            {
                if (picSwitchUser.Visible)
                {
                    UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
                    confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                    confirmationform.StartPosition = FormStartPosition.CenterParent;
                    if (confirmationform.ShowDialog() == DialogResult.Yes)
                    {
                        objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                        textBox_Username.Text = "";
                        textBox_Username.Enabled = true;
                        panel1.BackColor = Color.White;
                        textBox_Username.BackColor = Color.White;
                        textBox_Password.Text = "";
                        textBox_Password.Enabled = true;
                        picSwitchUser.Visible = false;
                        lbl_SSO.Visible = true;
                        lblMessage_Loginfrm.Text = "";
                        if (OtpWindowNote.Visible)
                        {
                            OtpWindowNote.Visible = false;
                            this.Size = mainParent.dynamicPanel.Size;
                        }
                        textBox_Username.Focus();

                        // Login only runs after the user confirms the switch. Answering No leaves
                        // the current user and fields unchanged.
                        btnLogin_Click(sender, e);

                    }
                    picSwitchUser.BorderStyle = BorderStyle.FixedSingle;
                }
                else
                {
                    btnLogin_Click(sender, e);
                }
            }
            finally
            {
                currentLoginSource = previousSource;
                GoogleSigninButton.Enabled = true;
            }
        }
        /// <summary>
        /// Contian operation on continue button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContinue_Click(object sender, System.EventArgs e)
        {
            String strKeystatus = "";
            String strArguments = "";
            String strWebserver = "";
            String strResponse = "";
            string sMessage;
            string sDesc;
            string sConfigstatus;
            string sConfigtype;
            string sWebserver;
            string sAppserver;
            string sIsConfig = "/evs/configureAccount?";
            bool bProxyStatus;
            String strpassword = "";
            GlobalOperation goptions = new GlobalOperation();
            HttpConnect objHttpConnect = new HttpConnect(goptions.sLogPath, goptions.sEXEPath);
            GarviNix.Utility.Util oUtil = new GarviNix.Utility.Util(goptions.sLogPath, goptions.sEXEPath);
            string strPort = string.Empty;
            string strDataCenter = string.Empty;
            try
            {
                Main_UI objMain = (Main_UI)Application.OpenForms["Main_UI"];
                
                // Status is read before OkClick so that the branches below use the same stored
                // value that OkClick validated against.
                oUtil.ReadUserProfile(goptions.sLogPath+IBCOMMON + @"\" + strPvtUserName.Trim()+ @"\", IBWINSERVERINI,ELMERAIDRIVE , "KEYSTATUS", ref strKeystatus);
                if (!OkClick())
                {
                    return;
                }

                bProxyStatus = goptions.GetProxyStatus();
                // Only the exact uppercase "SET" takes this branch, while OkClick compares status
                // values case-insensitively after trimming. A status such as " set " passes
                // validation but skips both branches here, leaving strArguments empty for the post
                // below.
                if (strKeystatus == "SET")
                {

                    // With a key already on the account, the entered key is saved encrypted for
                    // both the login user and the sync user, then under both registry hives.
                    // Nothing is sent to the server on this path.
                    oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), System.Text.Encoding.Unicode);
                    oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), System.Text.Encoding.Unicode);
                    GarviNix.Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), "String");
                    GarviNix.Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), "String");
                    string strEncPass = "";
                    oUtil.Read_File(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", strPvtUserName.Trim() + ".txt", ref strEncPass);
                    // When already logged in, the password comes from the stored encrypted file
                    // rather than the password box.
                    strEncPass = GarviNix.Utility.Util.DecryptPwd(strEncPass);
                    objMain.ShowHideVisualImg(false, "backup", false);
                    objMain.IsShowUpgrade();//Check Product Is Upgraded Or Not
                    objMain.SetAfterLoginVisibilties();

                    this.Hide();
                    if (UserDetails.GetUserDetailsObj().bLogedin == false)
                    {
                        strpassword = textBox_Password.Text.Trim();
                    }
                    else
                    {
                        strpassword = strEncPass.Trim();
                    }
                    // The session is updated and the method returns early, so the visual and
                    // upgrade refresh at the end is not repeated.
                    SetUserDetails(strPvtUserName.Trim(), strpassword, textBox_PvtKey.Text.Trim(), true, true);
                    SetLogin(true);
                    return;
                }
                else if (strKeystatus == "NOT SET")
                {
                    if (rbDefaultKey_Lgn.Checked == true)
                    {
                        // Values are URL-encoded because the body is sent as
                        // application/x-www-form-urlencoded. For example, a password "a&b" becomes
                        // "a%26b".
                        strArguments = "uid=" + HttpUtility.UrlEncode(strPvtUserName.Trim()) + "&pwd=" + HttpUtility.UrlEncode(textBox_Password.Text.Trim()) + "&enctype=default";
                    }
                    else
                    {
                        // The key is taken from the confirmation box. OkClick has already checked
                        // that it matches the key box after trimming.
                        strArguments = "uid=" + HttpUtility.UrlEncode(strPvtUserName.Trim()) + "&pwd=" + HttpUtility.UrlEncode(textBox_Password.Text.Trim()) + "&enctype=private&pvtkey=" + HttpUtility.UrlEncode(textBox_PvtKeyCnf.Text.Trim());
                    }

                }
                // The quota server is the default target for configuring the account.
                oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
              
                oUtil.ReadUserProfile(goptions.sLogPath + @"\" + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref strDataCenter);
                if (!string.IsNullOrEmpty(strDataCenter) && strDataCenter.ToUpper() == "PRIVATECLOUD")
                {
                    string strDataCenterType = string.Empty;
                    oUtil.ReadUserProfile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTERTYPE", ref strDataCenterType);
                    if ((!string.IsNullOrEmpty(strDataCenterType)) && (strDataCenterType.ToUpper() == "LOCALPRIVATECLOUD"))
                    {
                        oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVERIP", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
                    }
                    oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "WEBPORT", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strPort);
                    if (!string.IsNullOrEmpty(strPort)) strWebserver = strWebserver + ":" + strPort;
                }
                // For this app id, the quota server is read again, except for a private cloud,
                // whose host and port set above stay. The request path also gains the "/sc"
                // prefix.
                if (APP_ID == "1")
                {
                    if (string.IsNullOrEmpty(strDataCenter) || strDataCenter.ToUpper() != "PRIVATECLOUD")
                        oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
                    sIsConfig = "/sc" + sIsConfig;
                }
                objHttpConnect.ExecutePost(strWebserver, sIsConfig, strArguments, bProxyStatus, "POST", out strResponse, "application/x-www-form-urlencoded");
                // The response is parsed in config mode, so only message and desc are required.
                if (ConfigInfoParsing(strResponse, out sMessage, out sDesc, out sConfigstatus, out sConfigtype, out sWebserver, out sAppserver, true))
                {
                    if (sMessage == "SUCCESS")
                    {
                        // The server profile is written only after the server reports SUCCESS, so
                        // a failed request leaves KEYSTATUS unchanged.
                        if (rbDefaultKey_Lgn.Checked == true)
                        {
                            oUtil.WriteUserServerProfile("KEYSTATUS", "SET", strPvtUserName.Trim());
                            oUtil.WriteUserServerProfile("KEYTYPE", "DEFAULT", strPvtUserName.Trim());
                            SetUserDetails(strPvtUserName.Trim(), textBox_Password.Text.Trim(), "DEFAULTACCOUNT", true, true);
                            SetLogin(true);
                        }
                        else
                        {
                            // A newly configured private key is stored on disk and in the registry
                            // before KEYSTATUS is marked SET.
                            oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), System.Text.Encoding.Unicode);
                            GarviNix.Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), "String");
                            GarviNix.Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), "String");
                            oUtil.WriteUserServerProfile("KEYSTATUS", "SET", strPvtUserName.Trim());
                            oUtil.WriteUserServerProfile("KEYTYPE", "PRIVATE", strPvtUserName.Trim());
                            SetUserDetails(strPvtUserName.Trim(), textBox_Password.Text.Trim(), textBox_PvtKeyCnf.Text.Trim(), true, true);
                            SetLogin(true);
                        }

                        string strIsPrivateUsed = string.Empty;
                        oUtil.ReadUserProfile(goptions.sLogPath + @"\" + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref strIsPrivateUsed);
                        // For private-cloud accounts, a login is repeated after configuration.
                        if (!string.IsNullOrEmpty(strDataCenter) && strDataCenter.ToUpper() == "PRIVATECLOUD")
                        {
                            Authentication objAuthen = new Authentication(goptions.sLogPath, goptions.sEXEPath);
                            GlobalOperation objGlobOper = new GlobalOperation();
                            string sMessageId = string.Empty;
                            SyncLoginOutData objSyncLoginOutData = new SyncLoginOutData();
                            objAuthen.Cont_login(strPvtUserName.Trim(), textBox_Password.Text.Trim(), bProxyStatus, ref sMessageId, ref objSyncLoginOutData,"AppLogin");
                           
                        }
                    }
                    else
                    {
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), "", MessageBoxFormButtons.OK);
                        return;
                    }
                }
                else
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), "", MessageBoxFormButtons.OK);
                    return;
                }
                // This point is reached only after a successful configuration.
                objMain.ShowHideVisualImg(false, "backup", false);
                objMain.IsShowUpgrade();//Check Product Is Upgraded Or Not
                objMain.SetAfterLoginVisibilties();
                this.Hide();

            }
            catch (Exception ex)
            {
                oUtil.Write_Trace("Error in Login.btnContinue_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads a from an xml response.
        /// </summary>
        /// <param name="sXMLResponse">contains the xml response</param>
        /// <param name="sMessage">SUCCESS or FAILURE</param>
        /// /// <param name="sDesc">Description</param>
        /// <returns> true/false</returns>
        private bool ConfigInfoParsing(string sXMLResponse, out string sMessage, out string sDesc, out string sConfigstatus, out string sConfigtype, out string sWebserver, out string sAppserver, bool bConfig)
        {
            GlobalOperation goptions = new GlobalOperation();
            GarviNix.Utility.Util oUtil = new GarviNix.Utility.Util(goptions.sLogPath, goptions.sEXEPath);
            try
            {
                sMessage = "";
                sDesc = "";
                sConfigstatus = "";
                sConfigtype = "";
                sWebserver = "";
                sAppserver = "";
                sMessage = GarviNix.Utility.Util.GetAttributeValue("message=\"", sXMLResponse);
                if (sMessage == "")
                {
                    return false;
                }

                sDesc = GarviNix.Utility.Util.GetAttributeValue("desc=\"", sXMLResponse);
                if (sDesc == "")
                {
                    return false;
                }

                // With bConfig true, only message and desc are required, which is the shape of the
                // configure-account response.
                if (sMessage == "SUCCESS" && !bConfig)
                {
                    sConfigstatus = GarviNix.Utility.Util.GetAttributeValue("configstatus=\"", sXMLResponse);
                    if (sConfigstatus == "")
                    {
                        return false;
                    }
                }
                if (!bConfig)
                {

                    sConfigtype = GarviNix.Utility.Util.GetAttributeValue("configtype=\"", sXMLResponse);
                    if (sConfigtype == "")
                    {
                        return false;
                    }

                    sWebserver = GarviNix.Utility.Util.GetAttributeValue("webserver=\"", sXMLResponse);
                    if (sWebserver == "")
                    {
                        return false;
                    }

                    sAppserver = GarviNix.Utility.Util.GetAttributeValue("appserver=\"", sXMLResponse);
                    if (sAppserver == "")
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                sMessage = "";
                sDesc = "";
                sConfigstatus = "";
                sConfigtype = "";
                sWebserver = "";
                sAppserver = "";
                oUtil.Write_Trace("Error in Login.ConfigInfoParsing: " + ex.Message);
                return false;
            }
        }
    }
}
