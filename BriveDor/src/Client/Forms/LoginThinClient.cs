/*
 * Builds and drives a borderless login window that moves between panels for the username/password
 * sign-in, SSO, encryption key entry, a disconnect screen and two Wi-Fi credential screens. The
 * constructor resolves INI file and folder names from the resource dictionary, creates the Util
 * helper used for INI reads and tracing, sets paint styles, localizes the controls through
 * RerenderWindow and loads user-name suggestions from AutoComp.ini. InitialPanelSettings is then
 * called with a window-type string; it reads the remembered user and that user's SSO flag from
 * profile INI files and shows the matching panel. It also moves the shared message label and
 * remember-me checkbox into that panel, sets the Enter-key button and fixes the form size.
 * SetErrorMessage writes into that shared label wherever it currently sits, so its position
 * depends on the last InitialPanelSettings call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Backup.Properties;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.Utility;
using GarviNix.Wifi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserControls;
using UserControls.Utility;
using System.Linq;

namespace Client.Forms
{
    public partial class LoginThinClient : ParentLogin
    {
        #region Declaration Section

        string FILEPATHNAME = "";
        string LOCALPATH = "";
        /// <summary>
        /// Resolved in the constructor; InitialPanelSettings reads the ISSSOACCOUNT key from this
        /// file inside the per-user folder.
        /// </summary>
        string IBWINSERVERINI = "";
        /// <summary>
        /// Resolved in the constructor; names the profile file that holds the remembered UserName
        /// and CurrentLanguage under the ELMERAIDRIVE section.
        /// </summary>
        string IBWINIDRIVEINI = "";
        string APPDATA_PATH = "";
        string EXEPATH = "";
        string ELMERAIDRIVE = "";
        string SCH_TERM_FILE = "";
        /// <summary>
        /// Folder name placed between a base path and a directory separator to form the common
        /// profile folder, for example &lt;logPath&gt;&lt;IBCOMMON&gt;\AutoComp.ini.
        /// </summary>
        string IBCOMMON = "";
        string strPvtUserName = "";
        /// <summary>
        /// Compared with "1" in InitialPanelSettings; only then is the SSO link label shown.
        /// </summary>
        string APP_ID = string.Empty;
        string PVT_KEY = "";
        string m_EmailUserName = "";

        bool bWifiPassthroughSuccess = true;
        bool bAutoLogin;
        bool bLoginContinue;
        /// <summary>
        /// Set once by the field initializer when the form is constructed and not refreshed by the
        /// code here.
        /// </summary>
        DateTime currentTime = System.DateTime.Now;

        /// <summary>
        /// Created in the constructor before the try block, so the constructor's catch can always
        /// trace through it; InitialPanelSettings also relies on it already existing.
        /// </summary>
        private GarviNix.Utility.Util objUtil;
        public string prevuser;

        /// <summary>
        /// Used to store error during SDLogin
        /// </summary>
        string m_ContLogin_Error = "";

        /// <summary>
        /// stores Server ip  
        /// </summary>
        string strServer = string.Empty;

        /// <summary>
        ///  stores SDLogin  response
        /// </summary>
        string outResponse = string.Empty;
        
        System.Threading.Thread browserWatch;
        /// <summary>
        /// Identifies it is from disconnect panel or not           
        /// </summary>
        bool IsDisconnected = false;
        bool bBWTest = false;
        private bool m_bContLogin_retVal;
        string secretPwd = string.Empty;
        private bool prevState = true;

        /// <summary>
        /// Identified from which panel is there in forgot password  link
        /// </summary>
        private LoginSource currentPanel = LoginSource.FROM_LOGIN_BUTTON;
        /// <summary>
        /// Filled in the constructor only after InitializeComponent succeeds; it stays empty if
        /// that call throws.
        /// </summary>
        string IDREGPATH = string.Empty;

        /// <summary>
        /// current language code
        /// </summary>
        string strCurLanguageCode = string.Empty;

        /// <summary>
        /// ResourceManager
        /// </summary>
        System.Resources.ResourceManager resourceManager = Backup.Properties.Resources.ResourceManager;

        /// <summary>
        /// Starts empty in the constructor; entries are keyed by a string to WifiSSIDDetails.
        /// </summary>
        Dictionary<String, WifiSSIDDetails> m_WifiList;
        Backup.Utility.WifiPassThrough objWifiPass;
        string SUPPORT_FILE = "avoidbackupforsupport";

        bool bAllowLogin = true;
        /// <summary>
        /// Holds the ISSSOACCOUNT profile value; every branch that reads it treats only "1" as an
        /// SSO account, and "0" is the starting value.
        /// </summary>
        string IsItSSO = "0";
        /// <summary>
        /// Checked against FROM_GOOGLE_LOGIN in the "Login" panel branch to re-enable the username
        /// and password boxes.
        /// </summary>
        private LoginSource currentLoginSource;

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pict_close;
        private System.Windows.Forms.Panel panel_PrivateKey;
        private System.Windows.Forms.Label lblWarning_Lgn;
        private System.Windows.Forms.Label lblNote_Lgn;
        private System.Windows.Forms.TextBox textBox_PvtKey;
        private System.Windows.Forms.Label lblPrivateKeyMsg_Lgn;
        private System.Windows.Forms.RadioButton rbPrivateKey_Lgn;
        private System.Windows.Forms.RadioButton rbDefaultKey_Lgn;
        private System.Windows.Forms.Label lblDefaultKeyMsg_Lgn;
        private System.Windows.Forms.Label lblCommonHeader;
        private System.Windows.Forms.Panel panel_DisConnect;
        private System.Windows.Forms.Label lblSendErrReport_Lgn;
        private System.Windows.Forms.Label lblHelp_Lgn;
        private System.Windows.Forms.Label lblAccSettings_Lgn;
        private System.Windows.Forms.LinkLabel lblMessage_Loginfrm;
        private System.Windows.Forms.PictureBox pictDisconnectLgn;
        private System.Windows.Forms.Label lblBWTestProgress_Lgn;
        private System.Windows.Forms.PictureBox pictSeperator2;
        private System.Windows.Forms.PictureBox pictSeperator1;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ContextMenuStrip Menu_Empty;
        private System.Windows.Forms.ContextMenuStrip Menu_PwdPaste;
        private System.Windows.Forms.ToolStripMenuItem mnu_Paste;
        private System.Windows.Forms.ContextMenuStrip Menu_PvtPaste;
        private System.Windows.Forms.ToolStripMenuItem mnu_pvtPaste;
        private UserControls.CustomButton btnContinue_Lgn;
        private System.Windows.Forms.Timer timer_LoginCheck;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Label lblProxySettings_Lgn;
        private System.Windows.Forms.Label lblBWRate_Lgn;
        private System.Windows.Forms.PictureBox pic_ShowBW;
        private System.Windows.Forms.Label lblBWDnRate_Lgn;
        private System.Windows.Forms.Label lblBWUpRate_Lgn;
        private System.Windows.Forms.Panel panel_WifiLogin1_Lgn;
        private System.Windows.Forms.Label lblWifiConnecting1_Lgn;
        private System.Windows.Forms.PictureBox pictWifiConnecting1_Lgn;
        private UserControls.CustomButton btnWifiConnect1_Lgn;
        public System.Windows.Forms.TextBox txtWifiPassword;
        private System.Windows.Forms.Label lblWifiPassword_Lgn;
        public System.Windows.Forms.TextBox txtWifiUsername;
        private System.Windows.Forms.Label lblWifiUsername_Lgn;
        private System.Windows.Forms.Panel panel_WifiLogin2_Lgn;
        private System.Windows.Forms.Label lblWifiConnecting2_Lgn;
        private System.Windows.Forms.PictureBox pictWifiConnecting2_Lgn;
        private UserControls.CustomButton btnWifiConnect2_Lgn;
        public System.Windows.Forms.TextBox txtWifiNetworkPassword;
        private System.Windows.Forms.Label lblWifiPassword2_Lgn;
        private System.Windows.Forms.Label lblWifiLabel;
        private System.Windows.Forms.Label lblWifiTitle1;
        private System.Windows.Forms.Label lblWifiTitle2;
        private System.Windows.Forms.Label lblWifiLabel22;
        private UserControls.CustomButton btnWifiRefresh_Lgn;
        private System.Windows.Forms.Label lblSeperator;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox listBox_WifiList;
        private System.Windows.Forms.Panel ssoPanel;
        private System.Windows.Forms.FlowLayoutPanel sso_Progress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox ssoHelp;
        private UserControls.CustomButton ssoLoginBtn;
        private System.Windows.Forms.Label ssoSignup;
        private System.Windows.Forms.Label lbl_ssoUname;
        private System.Windows.Forms.Label normalLogin;
        public System.Windows.Forms.TextBox sso_UserName;
        private System.Windows.Forms.Label lblUname_Lgn;
        public System.Windows.Forms.TextBox textBox_Username;
        private System.Windows.Forms.Label lblPassword_Lgn;
        public System.Windows.Forms.TextBox textBox_Password;
        private System.Windows.Forms.CheckBox checkBox_RememberMe_Lgn;
        private System.Windows.Forms.ComboBox cmbUserNames;
        private UserControls.CustomButton btnLogin_Lgn;
        private System.Windows.Forms.PictureBox pictHelp_thin;
        private System.Windows.Forms.FlowLayoutPanel flowPnlForgotPassword;
        private System.Windows.Forms.Label lblForgotPassword_Lgn;
        private System.Windows.Forms.Label lblSwitchAcc;
        private System.Windows.Forms.Label lbl_SSO;
        private UserControls.CustomButton btn_downloadnet45;
        private System.Windows.Forms.FlowLayoutPanel flowLoginConnecting;
        private System.Windows.Forms.Label lblConnecting_Lgn;
        private System.Windows.Forms.PictureBox pictConnecting_Lgn;
        private System.Windows.Forms.Panel panel_Login_Lgn;
        private System.Windows.Forms.Panel pnl_Title;
        private System.Windows.Forms.PictureBox pictBoxLogo;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.Label lblSeperator4;
        private System.Windows.Forms.Label lblSeperator5;
        private UserControls.CustomButton btnCancelPvtKey;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictMinimise;
        private System.Windows.Forms.Panel panel_pwd;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel_PvtKey;
        private System.Windows.Forms.Panel panel_PvtKeyCnf;
        private System.Windows.Forms.TextBox textBox_PvtKeyCnf;
        private System.Windows.Forms.PictureBox pictLoading;
        private System.Windows.Forms.PictureBox picSwitchUser;
        private System.Windows.Forms.PictureBox edit_SSOUser;
        private System.Windows.Forms.Label lblSeperator3;
        private System.Windows.Forms.Label lblNewSignup_Lgn;
        private UserControls.CustomButton lgnMultiAccCancel;
        private System.Windows.Forms.Label lblPvtKey_Warn;
        private System.Windows.Forms.Label lbl_version;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox googleSignButton;
        private System.Windows.Forms.Panel OtpWindowNote;
        private System.Windows.Forms.Label otpinfo4;
        private System.Windows.Forms.Label otpinfo3;
        private System.Windows.Forms.Label OtpInfo2;
        private System.Windows.Forms.Label OtpInfo5;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.Label OtpInfo1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public LoginThinClient()
        {
            // GlobalOperation provides both the log path, which doubles as APPDATA_PATH and the
            // base for AutoComp.ini, and the executable path.
            GlobalOperation gOpr = new GlobalOperation();
            // The Util instance is bound to the log path, the exe path and the current profile
            // name with special characters stripped.
            objUtil = new GarviNix.Utility.Util(gOpr.sLogPath, gOpr.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            APPDATA_PATH = gOpr.sLogPath;
            EXEPATH = gOpr.sEXEPath;

            // Resource keys are looked up before InitializeComponent, so these strings are ready
            // even if control creation fails.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            PVT_KEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            APP_ID = ResourceDictionary.Resources.GetResource("Id");
            m_WifiList = new Dictionary<string, WifiSSIDDetails>();
            objWifiPass = new Backup.Utility.WifiPassThrough(gOpr.sEXEPath, gOpr.sAppPath);

            // Any exception from control setup is traced and swallowed, so the form can still be
            // constructed with parts of its layout or text left unset.
            try
            {
                // InitializeComponent must run before any control is touched below; every later
                // line in this block dereferences designer-created controls.
                InitializeComponent();
                this.Icon = Resources.form_icon;

                IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
                // Without a system border there is no native caption bar, so moving, minimising
                // and closing depend on the form's own controls.
                this.FormBorderStyle = FormBorderStyle.None;
                // Double buffering plus AllPaintingInWmPaint paints into an off-screen buffer in
                // one pass, which avoids flicker; ResizeRedraw repaints the whole client area on
                // every resize.
                DoubleBuffered = true;
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
                cmbUserNames.AutoSize = false;

                // All three secret fields are masked with the system password character.
                textBox_Password.UseSystemPasswordChar = true;
                textBox_PvtKey.UseSystemPasswordChar = true;
                textBox_PvtKeyCnf.UseSystemPasswordChar = true;

                // Puts the bandwidth icon directly after the rate label, so its position follows
                // the label's designer width.
                pic_ShowBW.Left = lblBWRate_Lgn.Right;

                // Runs after InitializeComponent because it localizes the texts of controls that
                // must already exist.
                RerenderWindow();

                lbl_version.Text = "Version " + GarviNix.Utility.Util.GetAppVersion();
                try
                {
                    string autoCompPwd = string.Empty;
                    // AutoComp.ini stores user names as one comma-separated value; despite its
                    // name the variable holds names, not passwords.
                    objUtil.ReadFromIni(gOpr.sLogPath + IBCOMMON + Path.DirectorySeparatorChar, "AutoComp.ini", "AppLogin", "UserName", ref autoCompPwd);
                    if (!string.IsNullOrEmpty(autoCompPwd))
                    {
                        var arrUserName = autoCompPwd.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        var stringSource = new AutoCompleteStringCollection();
                        stringSource.AddRange(arrUserName);
                        // The same collection object is assigned to both the normal and SSO
                        // username boxes, so they offer identical suggestions.
                        textBox_Username.AutoCompleteCustomSource = sso_UserName.AutoCompleteCustomSource = stringSource;
                    }
                    // Reset before the second read so that, if the read leaves the value
                    // untouched, the first section's names cannot leak into the Wi-Fi username
                    // suggestions.
                    autoCompPwd = string.Empty;
                    objUtil.ReadFromIni(gOpr.sLogPath + IBCOMMON + Path.DirectorySeparatorChar, "AutoComp.ini", "AppLoginWifi", "UserName", ref autoCompPwd);
                    if (!string.IsNullOrEmpty(autoCompPwd))
                    {
                        var arrUserName = autoCompPwd.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        var stringSource = new AutoCompleteStringCollection();
                        stringSource.AddRange(arrUserName);
                        txtWifiUsername.AutoCompleteCustomSource = stringSource;
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Login(): " + ex.Message);
            }

        }

        #endregion

        #region Public Const
        /// <summary>
        /// Send a request to p/Invoke method for Mouse Movement
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// To move the window.
        /// </summary>
        public const int HT_CAPTION = 0x2; //to move application... 
        public const int WM_PREF = 0x9abc;
        public const int WM_PREF_PROXY = 0x8abc;
        public const int WM_ERR_REP = 0x1abc;
        #endregion Public Const

        #region DLLImports
        /// <summary>
        /// p/INvoke method for hiding IE
        /// </summary>
        /// <param name="hWndChild"></param>
        /// <param name="hWndNewParent"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        internal static extern Int32 SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        /// <summary>
        /// This overload and the private one below both bind user32 SendMessage; C# chooses between
        /// them by argument types, so a uint message argument selects the IntPtr-returning version.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Releasing mouse capture and then sending WM_NCLBUTTONDOWN with HT_CAPTION to the form is
        /// the standard Win32 way to let a borderless window be dragged as if by its title bar.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// Returns the window handle as an int, matching the int handle parameters of
        /// BringWindowToTop, ShowWindowAsync and SetForegroundWindow declared below.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, String lpWindowName);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool BringWindowToTop(int hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(int hWnd, int nCmdShow);
        [DllImport("User32", SetLastError = true)]
        private static extern bool SetForegroundWindow(int hWnd);
        /// <summary>
        /// nCmdShow values for ShowWindowAsync as defined by Win32: normal, minimized and
        /// maximized.
        /// </summary>
        const int SW_SHOWNORMAL = 1;
        const int SW_SHOWMINIMIZED = 2;
        const int SW_SHOWMAXIMIZED = 3;
        /// <summary>
        /// Win32 combo box message that sets the height of a combo box's items.
        /// </summary>
        const int CB_SETITEMHEIGHT = 0x153;
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);
        #endregion

        #region PublicMethods
        /// <summary>
        /// Shows the given error message
        /// </summary>
        public override void SetErrorMessage(string msg)
        {
            this.lblMessage_Loginfrm.Text = msg;
            // A LinkArea of start 0 and length 0 makes no part of the text clickable, so the
            // LinkLabel shows the error as plain text.
            this.lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
            // Show is needed because the label may have been hidden; it appears inside whichever
            // panel it was last re-parented to.
            this.lblMessage_Loginfrm.Show();
        }

        /// <summary>
        /// RerenderWindow
        /// </summary>
        public override void RerenderWindow()
        {
            // The read below needs a string to fill through its ref parameter.
            string _sLangCode = String.Empty;
            (new GarviNix.Utility.Util(LOCALPATH, string.Empty)).ReadUserProfile(LOCALPATH + this.IBCOMMON + Path.DirectorySeparatorChar, IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref _sLangCode);
            // The value read from the profile is replaced here, so the UI culture set below is
            // en-US on every call.
            _sLangCode = "en-US";
            LocalizationResourceManager.Instance.UserChosenLanguage = _sLangCode;
            // Clearing the previous language makes the comparison below differ from "en-US", so
            // controls are re-rendered on every call.
            LocalizationResourceManager.Instance.UserChosenPrevLanguage = string.Empty;
            // Setting the thread's UI culture makes resource lookups on this thread resolve
            // against en-US.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);

            if (LocalizationResourceManager.Instance.UserChosenLanguage != LocalizationResourceManager.Instance.UserChosenPrevLanguage)
            {
                // Controls are localized first and the context menus separately, since menu items
                // are not part of the form's control tree.
                UserControls.Utility.LocalizationUtility.RenderControls(this);

                UserControls.Utility.LocalizationUtility.RenderContextMenuControls(Menu_PvtPaste);
                UserControls.Utility.LocalizationUtility.RenderContextMenuControls(Menu_PwdPaste);

                // The localized message is a format string whose placeholder receives the product
                // title from the resource dictionary.
                lblDefaultKeyMsg_Lgn.Text = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SET_PVT_KEY"), ResourceDictionary.Resources.GetResource("Title"));
                toolTips.SetToolTip(pictHelp_thin, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
            }

        }

        /// <summary>
        /// Picks the panel to show from strWinType, trimmed and compared case-insensitively; encSet
        /// only matters for the private key types, where "private" selects single-key entry. A
        /// value matching no branch changes nothing except showing the close icon and repainting.
        /// Exceptions are traced, which can leave a panel switch half done.
        /// </summary>
        public override void InitialPanelSettings(string strWinType, string encSet = "")
        {
            try
            {
                string userName = string.Empty;
                Client.Utility.GlobalOperation gOpr = new Client.Utility.GlobalOperation();
                // Reads the remembered user name from the common profile folder under the
                // application path, which is a different base from the log path used for
                // AutoComp.ini.
                objUtil.ReadUserProfile(gOpr.sAppPath + IBCOMMON + Path.DirectorySeparatorChar, IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
                // The SSO flag is read from a folder named after the user; with an empty user name
                // the path collapses to the common folder itself.
                objUtil.ReadUserProfile(gOpr.sAppPath + IBCOMMON + Path.DirectorySeparatorChar + userName + Path.DirectorySeparatorChar, IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                // In every branch the form is set to 630 by 470 and the close icon is shown.
                if (strWinType.Trim().ToLowerInvariant() == "loginusername")
                {
                    g_strWindowType = "Login";
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    pict_close.Visible = true;
                    // A remembered user decides between the SSO panel and the normal login panel.
                    if (!string.IsNullOrEmpty(userName))
                    {
                        // For a remembered SSO account the name is filled in and locked, and the
                        // remember-me checkbox is moved into the SSO panel; assigning Parent moves
                        // a control, because a control has only one parent.
                        if (IsItSSO == "1")
                        {
                            ssoPanel.Visible = true;
                            lblCommonHeader.Text = "Single Sign-On (SSO)";
                            ssoPanel.Location = new Point(80, 126);
                            sso_UserName.Text = userName;
                            sso_UserName.Enabled = false;
                            panel3.BackColor = Color.FromArgb(240, 240, 240);
                            checkBox_RememberMe_Lgn.Parent = ssoPanel;
                            checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);
                            // Records that the user came from the SSO panel, which the
                            // forgot-password handling uses to tell panels apart.
                            currentPanel = LoginSource.FROM_SSO_LOGIN;
                            // AcceptButton makes Enter press the SSO sign-in button.
                            this.AcceptButton = ssoLoginBtn;
                            ssoSignup.Text = "New to BriveDor? Create an account";
                            panel2.Visible = false;
                        }
                        else
                        {
                            // The shared message label and checkbox are moved back into the login
                            // panel, since an earlier call may have placed them elsewhere.
                            lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                            textBox_Username.Text = userName;
                            checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
                            // The checkbox is anchored 10 px under the password box, so it follows
                            // any designer change to that box.
                            checkBox_RememberMe_Lgn.Location = new Point(textBox_Password.Left, textBox_Password.Bottom + 10);
                            lbl_SSO.Visible = false;
                            this.AcceptButton = btnLogin_Lgn;
                            btnLogin_Lgn.TabIndex = 0;
                            flowLoginConnecting.Visible = false;
                            lblNewSignup_Lgn.Text = "New to BriveDor? Create an account";
                            panel2.Visible = true;
                        }
                    }
                    else
                    {
                        // With no remembered user the plain login panel is shown near the top-left
                        // corner.
                        panel_Login_Lgn.Visible = true;
                        lblCommonHeader.Text = "Sign in to BriveDor";
                        panel_Login_Lgn.Location = new Point(10, 17);
                        // The SSO link is offered only when the application id resource is "1".
                        lbl_SSO.Visible = APP_ID == "1";
                        this.AcceptButton = btnLogin_Lgn;
                        btnLogin_Lgn.TabIndex = 0;
                        flowLoginConnecting.Visible = false;
                        panel2.Visible = true;
                    }

                    this.Size = new Size(630, 470);
                }
                else if (strWinType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    g_strWindowType = "Login";
                    panel_Login_Lgn.Visible = true;
                    lblCommonHeader.Text = "Sign in to BriveDor";
                    pictBoxLogo.Location = new Point(20, 10);
                    panel_Login_Lgn.Location = new Point(66, pnl_Title.Height + 15);
                    // After a Google sign-in attempt the manual username and password fields are
                    // enabled again and the saved-user combo box is hidden.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    {
                        textBox_Username.Enabled = true;
                        textBox_Password.Enabled = true;
                        cmbUserNames.Visible = false;
                    }
                    // The SSO link is hidden while the switch-account label is visible, even when
                    // APP_ID is "1".
                    lbl_SSO.Visible = !lblSwitchAcc.Visible && APP_ID == "1";
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    pict_close.Visible = true;
                    // These placements chain from top to bottom: panel2 sits 20 px under the login
                    // button and the message label 15 px under panel2. Reordering them would place
                    // the label using panel2's old position.
                    panel2.Parent = panel_Login_Lgn;
                    panel2.Left = lbl_SSO.Left + 2;
                    panel2.Top = btnLogin_Lgn.Bottom + 20;

                    lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                    lblMessage_Loginfrm.Left = lbl_SSO.Left;
                    lblMessage_Loginfrm.Top = panel2.Bottom + 15;

                    btnLogin_Lgn.Enabled = btnLogin_Lgn.Visible = true;
                    // Enter triggers the SSO button when the profile flag is "1", even though the
                    // normal login panel is what is shown here.
                    this.AcceptButton = (IsItSSO == "1") ? ssoLoginBtn : btnLogin_Lgn;
                    btnLogin_Lgn.TabIndex = 0;
                    this.Size = new Size(630, 470);
                    // The separator is placed 100 px under the SSO link, and the sign-up label 15
                    // px under the separator.
                    lblSeperator3.Top = lbl_SSO.Bottom + 100;
                    lblNewSignup_Lgn.Top = lblSeperator3.Bottom + 15;
                    lblNewSignup_Lgn.Text = "New to BriveDor? Create an account";

                    panel2.Visible = true;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "PrivateKey".ToLowerInvariant()
                         || strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant())
                {
                    panel2.Visible = false;
                    g_strWindowType = "PrivateKey";
                    this.Size = new Size(630, 470);
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = true;
                    lblCommonHeader.Text = "Encryption Key";
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    panel_PrivateKey.Location = new Point(25, pnl_Title.Bottom + 2);
                    this.AcceptButton = btnContinue_Lgn;
                    textBox_PvtKey.Text = "";
                    textBox_PvtKeyCnf.Text = "";
                    // encSet "private" is checked first, so it wins even when the type is
                    // ForcePrivateKey; the confirmation box is hidden and only the private key
                    // option can be chosen.
                    if (encSet.ToLowerInvariant() == "private")
                    {
                        panel_PvtKeyCnf.Visible = false;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        // Buttons are anchored right-aligned beneath the key box. For example, if
                        // panel_PvtKey.Bottom is 200, Cancel's top is 220, Continue sits 20 px to
                        // its left, and the loading image sits 50 px left of Continue and 5 px
                        // lower.
                        btnCancelPvtKey.Location = new Point(panel_PvtKey.Right - btnCancelPvtKey.Width, panel_PvtKey.Bottom + 20);
                        btnContinue_Lgn.Location = new Point(btnCancelPvtKey.Left - btnContinue_Lgn.Width - 20, btnCancelPvtKey.Top);
                        pictLoading.Location = new Point(btnContinue_Lgn.Left - pictLoading.Width - 50, btnContinue_Lgn.Top + 5);
                        panel_Login_Lgn.Visible = false;
                        panel_PrivateKey.Visible = true;
                        lblCommonHeader.Text = "Encryption Key";
                        panel_DisConnect.Visible = false;
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new Point(25, pnl_Title.Bottom + 2);
                        textBox_PvtKey.Focus();

                    }
                    else if (strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant())
                    {
                        panel_PvtKeyCnf.Visible = true;
                        textBox_PvtKeyCnf.Enabled = true;
                        panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        btnCancelPvtKey.Location = new Point(panel_PvtKeyCnf.Right - btnCancelPvtKey.Width, panel_PvtKeyCnf.Bottom + 10);
                        btnContinue_Lgn.Location = new Point(btnCancelPvtKey.Left - btnContinue_Lgn.Width - 20, btnCancelPvtKey.Top);
                        pictLoading.Location = new Point(btnContinue_Lgn.Left - pictLoading.Width - 50, btnContinue_Lgn.Top + 5);
                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        lblCommonHeader.Text = "Encryption Key";
                        panel_DisConnect.Visible = false;
                        textBox_PvtKey.Focus();
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new Point(25, pnl_Title.Bottom + 2);
                    }
                    pict_close.Visible = true;
                    lblMessage_Loginfrm.Parent = panel_PrivateKey;
                    lblMessage_Loginfrm.Left = rbPrivateKey_Lgn.Left;
                    // The message label is placed 15 px below the confirmation panel's bottom even
                    // when that panel is hidden, so the gap does not change between the two cases.
                    lblMessage_Loginfrm.Top = panel_PvtKeyCnf.Bottom + 15;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "DisConnect".ToLowerInvariant())
                {
                    g_strWindowType = "DisConnect";
                    this.Size = new Size(630, 470);
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = true;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    panel_DisConnect.Location = new Point(0, 35);
                    pict_close.Visible = true;
                    pict_close.Visible = true;

                    // The bandwidth test labels start hidden each time the disconnect panel is
                    // shown.
                    lblBWTestProgress_Lgn.Visible = false;
                    lblBWDnRate_Lgn.Visible = false;
                    lblBWUpRate_Lgn.Visible = false;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen1";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    pict_close.Visible = true;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = true;
                    panel_WifiLogin2_Lgn.Visible = false;
                    lblMessage_Loginfrm.Parent = panel_WifiLogin1_Lgn;
                    // The label sits 25 px under the Wi-Fi password box and 4 px left of it, so
                    // its text lines up with the box's edge.
                    lblMessage_Loginfrm.Location = new Point(txtWifiPassword.Left - 4, txtWifiPassword.Bottom + 25);
                    panel_WifiLogin1_Lgn.Location = new Point(4, 35);
                    this.Size = new Size(630, 470);
                    this.AcceptButton = btnWifiConnect1_Lgn;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen2";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    pict_close.Visible = true;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = true;
                    lblMessage_Loginfrm.Parent = panel_WifiLogin2_Lgn;
                    // Same placement as the first Wi-Fi screen, measured from this screen's
                    // network password box.
                    lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 25);
                    panel_WifiLogin2_Lgn.Location = new Point(4, 35);
                    this.Size = new Size(630, 470);
                    AcceptButton = btnWifiConnect2_Lgn;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "SSO".ToLowerInvariant())
                {
                    // The SSO panel's container is made visible first; a child control does not
                    // appear if its parent is hidden.
                    ssoPanel.Parent.Visible = true;
                    ssoPanel.Visible = true;
                    lblCommonHeader.Text = "Single Sign-On (SSO)";
                    // The SSO panel takes the login panel's position, and the login panel is
                    // hidden just below, so one replaces the other in place.
                    ssoPanel.Location = panel_Login_Lgn.Location;
                    g_strWindowType = "SSO";
                    ssoPanel.BringToFront();
                    this.Size = new Size(630, 470);
                    // The stored user name is filled in only for automatic login; otherwise the
                    // box keeps its current text.
                    if (bAutoLogin)
                    {
                        sso_UserName.Text = userName;
                    }
                    normalLogin.Enabled = true;
                    ssoSignup.Enabled = true;
                    ssoLoginBtn.Visible = true;
                    // The edit icon is shown and enabled only when the username box is locked,
                    // which lets a fixed name be changed.
                    edit_SSOUser.Enabled = edit_SSOUser.Visible = !sso_UserName.Enabled;
                    panel_Login_Lgn.Visible = false;

                    pict_close.Visible = true;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = false;
                    lblMessage_Loginfrm.Parent = ssoPanel;
                    lblMessage_Loginfrm.Location = new Point(normalLogin.Left, normalLogin.Bottom + 25);
                    checkBox_RememberMe_Lgn.Parent = ssoPanel;
                    checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);
                    checkBox_RememberMe_Lgn.Enabled = true;
                    AcceptButton = ssoLoginBtn;
                    ssoSignup.Text = "Create new account";
                    panel2.Visible = false;
                }
                // Runs after every branch, including unmatched types; Update repaints invalidated
                // areas at once, before the method returns.
                pict_close.Visible = true;
                Update();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.InitialPanelSettings: " + ex.Message);
            }
        }

        #endregion
    }
}
