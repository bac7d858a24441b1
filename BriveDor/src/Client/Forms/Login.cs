/*
 * Sets up a borderless Windows Forms sign-in window that shows one of several panels: normal
 * login, SSO, private key, disconnect, or one of two Wi-Fi screens. The constructor caches
 * resource-key values in fields, sets the paint styles, localizes the controls through
 * RerenderWindow and loads autocomplete user names from AutoComp.ini. InitialPanelSettings reads
 * the stored user name and its SSO and Google flags from profile INI files, then picks a panel
 * from a window-type string. For that panel it sets which controls are visible, where they sit,
 * the form size and the AcceptButton. DrawRoundedRectangle is a standalone drawing helper that
 * fills and outlines a rounded path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

using GarviNix.Restore;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.Utility;
using UserControls;
using System.Runtime.InteropServices;
using UserControls.Utility;
using Microsoft.Win32;
using GarviNix.Wifi;
using CircularProgressBar;
using System.Text;
using Sync.Login;
using Backup.Utility;
using System.Net.Cache;
using Backup.Status_Update;
using Backup.Forms;
using System.Web;
using WinFormAnimation;
using UserControls.Extension;
using Backup.Properties;
using AdvanceBackup;
using Newtonsoft.Json.Linq;

namespace Client.Forms {
    public partial class Login: Form   {
        /// <summary>
        /// Public events that let subscribers react to login changes, service stops, login
        /// completion and save-status updates; the two generic ones carry payloads of type
        /// Util.UserChangedEventArgs and Util.UpdateStatusEventArgs.
        /// </summary>
        public event EventHandler <Util.UserChangedEventArgs> LoginChanged;
		public event EventHandler HandleServiceStopped;
        public event EventHandler LoginCompleted;
        public event EventHandler <Util.UpdateStatusEventArgs> UpdateSaveStatus;
        private Thread browserWatch = null;

        private string FILEPATHNAME = "";
        private string LOCALPATH = "";
        /// <summary>
        /// Resource-derived names that stay empty until the constructor assigns them from
        /// ResourceDictionary.
        /// </summary>
        private string IBWINSERVERINI = "";
		private string IBWINIDRIVEINI = "";
		private string ELMERAIDRIVE = "";
		private string SCH_TERM_FILE = "";
        private string IBCOMMON = "";
        /// <summary>
        /// Compared against "1" in InitialPanelSettings to decide whether the SSO link appears on
        /// the plain login panel.
        /// </summary>
        private string APP_ID = string.Empty;
        private string PVT_KEY = "";

        public const int WM_PREF = 39612;
        public const int WM_PREF_PROXY = 35516;
        public const int WM_ERR_REP = 6844;

        /// <summary>
        /// Win32 SetParent makes the given child window a child of the new parent handle; this
        /// declaration returns the previous parent as an int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        internal static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Captured once when the form instance is created and not refreshed by anything in this
        /// form.
        /// </summary>
        DateTime currentTime = System.DateTime.Now;

        /// <summary>
        /// These match the nCmdShow values Win32 ShowWindow-style calls accept, such as
        /// ShowWindowAsync below.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;

        [DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg);
        /// <summary>
        /// FindWindow's handle is declared as int here, so it can be passed straight to
        /// BringWindowToTop, ShowWindowAsync and SetForegroundWindow, which take int handles in
        /// these declarations.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool BringWindowToTop(int hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(int hWnd, int nCmdShow);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetForegroundWindow(int hWnd);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        /// <summary>
        /// GetWindowText copies at most count minus one characters plus a terminator into the
        /// StringBuilder, so count should not exceed the builder's capacity.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder text, int count);


        /// <summary>
        /// Created in the constructor before the try block, because the catch handlers in this form
        /// log through its Write_Trace.
        /// </summary>
        private GarviNix.Utility.Util objUtil;
        /// <summary>
        /// In the SSO branch of InitialPanelSettings this flag decides whether the SSO panel's
        /// parent is made visible and the stored user name is filled in.
        /// </summary>
        private bool bAutoLogin = false;
        private bool bLoginContinue = false;
        /// <summary>
        /// Keyed by string; the constructor creates it empty.
        /// </summary>
        private Dictionary<string, WifiSSIDDetails> m_WifiList = null;

        private string strServer = string.Empty;
        private WifiPassThrough objWifiPass = null;
        private bool bWifiPassthroughSuccess = true;
        private string outResponse = string.Empty;

        public bool IsUserChanged = false;
        private bool IsDisconnected = false;

        private string IDREGPATH = "";
        private string SUPPORT_FILE = "avoidbackupforsupport";
        private bool bBWTest = false;
        private string strPvtUserName = "";
        private string m_EmailUserName = "";

        private string m_ContLogin_Error = "";
        private bool m_bContLogin_retVal = false;
        private string secretPwd = string.Empty;

        /// <summary>
        /// Holds the normalized window type chosen by InitialPanelSettings: "Login" (also for
        /// "loginusername"), "PrivateKey" (also for "ForcePrivateKey"), "DisConnect",
        /// "WifiScreen1", "WifiScreen2" or "SSO"; an unmatched type leaves it unchanged.
        /// </summary>
        public string g_strWindowType = "";

        private string strCurLanguageCode = string.Empty;
        private ResourceManager resourceManager = Backup.Properties.Resources.ResourceManager;
        /// <summary>
        /// String flags, not booleans: InitialPanelSettings overwrites them by ref from the user's
        /// server INI, and only the exact value "1" is treated as set.
        /// </summary>
        private string IsItSSO = "0";
        private string IsItGoogleAccount = "0";
        private bool isGoogleSignIn = false;
        private string postBody = "";
        string sPostDelToken = string.Empty;

        private bool bAllowLogin = true;
        private string prevuser;
        /// <summary>
        /// DefaultValue only informs the designer and serializer; it does not initialize this
        /// auto-property, so a new form starts with default(LoginSource) until something assigns
        /// it.
        /// </summary>
        [DefaultValue(LoginSource.FROM_LOGIN_BUTTON)]
        public LoginSource currentLoginSource
        {
            get; set;
        }
        public Login()
        {
            // Supplies sLogPath (log and autocomplete files), sEXEPath and sAppPath (profile
            // files).
            Client.Utility.GlobalOperation globalopr = new Client.Utility.GlobalOperation();
            // The Windows user name is passed through StripSpecialChars before Util receives it.
            objUtil =new GarviNix.Utility.Util(globalopr.sLogPath, globalopr.sEXEPath, Util.StripSpecialChars(Environment.UserName));
			// Resource keys are looked up once here and cached in fields. InitialPanelSettings
			// builds profile paths from IBCOMMON, IBWINIDRIVEINI, IBWINSERVERINI and
			// ELMERAIDRIVE.
			IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
			IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
			ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
			SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            PVT_KEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            APP_ID = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
            // The Wi-Fi list and pass-through helper are created outside the try so they exist
            // even if control setup fails.
            m_WifiList = new Dictionary<string, WifiSSIDDetails>();
            objWifiPass = new WifiPassThrough(globalopr.sEXEPath, globalopr.sAppPath);

            try
            {
                InitializeComponent();
                this.Icon = Resources.form_icon;
                IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
                // With no system border the form paints itself; these styles turn on double
                // buffering and full user painting to avoid flicker on resize.
                this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.None;
                this.DoubleBuffered=true;
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
                
                // Masks the password and both private-key boxes.
                textBox_Password.UseSystemPasswordChar=true;
                textBox_PvtKey.UseSystemPasswordChar=true;
                textBox_PvtKeyCnf.UseSystemPasswordChar=true;

                // Places the bandwidth icon flush against the right edge of its label.
                pic_ShowBW.Left = lblBWRate_Lgn.Right;

                // Runs after InitializeComponent so that every control RerenderWindow relabels
                // already exists.
                RerenderWindow();

                //Autocomplete cache

                try
                {
                    // AutoComp.ini sits under sLogPath\IBCOMMON\ and holds comma-separated names;
                    // for example "user1,user2,," splits into two entries because empty entries
                    // are dropped.
                    string userNames = string.Empty;
                    objUtil.ReadFromIni(globalopr.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref userNames);

                    if (!string.IsNullOrEmpty(userNames))
                    {
                        string[] uNames = userNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection coll = new AutoCompleteStringCollection();
                        coll.AddRange(uNames);

                        // One collection is shared by the normal and SSO user-name boxes, so both
                        // offer the same suggestions.
                        textBox_Username.AutoCompleteCustomSource = sso_UserName.AutoCompleteCustomSource = coll;
                    }

                    // Cleared before the second read so that, if that read does not assign it, the
                    // AppLogin list is not carried over to the Wi-Fi box.
                    userNames = string.Empty;
                    objUtil.ReadFromIni(globalopr.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", ref userNames);

                    if (!string.IsNullOrEmpty(userNames))
                    {
                        string[] uNames = userNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection coll = new AutoCompleteStringCollection();
                        coll.AddRange(uNames);

                        txtWifiUsername.AutoCompleteCustomSource = coll;
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.Login(): " + ex.Message);
            }
        }

        /// <summary>
        /// The bounds shrink by the pen width rounded up on every side, so the stroke stays inside
        /// the original rectangle: a 1.5 pen gives an offset of 2, turning (0,0,100,50) into
        /// (2,2,96,46). CornerRadius is the width and height of each arc's ellipse, so the visible
        /// corner radius is half of it. The arcs run clockwise from the top-left, starting at 180,
        /// 270, 0 and 90 degrees, and CloseAllFigures joins them with straight edges. The caller's
        /// pen is modified, because its caps are set to round. Filling before drawing keeps the
        /// outline on top.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                DrawPen.StartCap = DrawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                System.Drawing.Drawing2D.GraphicsPath gfxPath = new System.Drawing.Drawing2D.GraphicsPath();

                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.DrawRoundedRectangle: " + ex.Message);
            }
        }

        public void RerenderWindow()
        {
            // The UI culture is set on every call, but controls are relabeled only when the chosen
            // language differs from the previous one; for example, if both are "en", the texts are
            // left as they are.
            LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
            if (LocalizationResourceManager.Instance.UserChosenLanguage != LocalizationResourceManager.Instance.UserChosenPrevLanguage)
            {
                LocalizationUtility.RenderControls(this);
                LocalizationUtility.RenderContextMenuControls(Menu_PvtPaste);
                LocalizationUtility.RenderContextMenuControls(Menu_PwdPaste);

                // The application title from resources fills the placeholder in each localized
                // message.
                lblWarning_Lgn.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_WARN_DOESNT_STORE_PVT_KEY"), ResourceDictionary.Resources.GetResource("Title"));
                lblDefaultKeyMsg_Lgn.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SET_PVT_KEY"), ResourceDictionary.Resources.GetResource("Title"));
                toolTips.SetToolTip(pictHelp, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
            }
        }


        /// <summary>
        /// strWinType picks the panel and is matched after trimming and lower-casing. encSet only
        /// matters for the private-key types. A null encSet in those branches, or any other
        /// exception, is caught and logged, which can leave the form partly configured.
        /// </summary>
        public void InitialPanelSettings(string strWinType, string encSet)
        {
            try
            {
                string strUserName = string.Empty;

                Client.Utility.GlobalOperation globalopr = new Client.Utility.GlobalOperation();
                // The last signed-in user name comes from the shared profile under
                // sAppPath\IBCOMMON\ (autocomplete uses sLogPath instead); the SSO and Google
                // flags are then read from that user's own subfolder.
                objUtil.ReadUserProfile(globalopr.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);

                objUtil.ReadUserProfile(globalopr.sAppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                objUtil.ReadUserProfile(globalopr.sAppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);

                if (strWinType.Trim().ToLowerInvariant() == "loginusername")
                {
                    g_strWindowType = "Login";
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    pict_close.Visible = false;

                    // With a stored user, the name is locked in either the SSO panel or the normal
                    // panel, depending on the SSO flag; without one, a blank login panel opens and
                    // the SSO link appears only when APP_ID is "1".
                    if (!string.IsNullOrEmpty(strUserName))
                    {
                        if (IsItSSO == "1")
                        {
                            ssoPanel.Visible = true;
                            ssoPanel.Location = new Point(10, 17);
                            sso_UserName.Text = strUserName;
                            sso_UserName.Enabled = false;
                            checkBox_RememberMe_Lgn.Parent = ssoPanel;
                            checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);
                            currentLoginSource = LoginSource.FROM_SSO_LOGIN;
                            
                            // The edit button shows exactly when the user-name box is disabled,
                            // and since it was disabled just above, it is shown here.
                            edit_SSOUser.Enabled = edit_SSOUser.Visible = !sso_UserName.Enabled;

                            AcceptButton = ssoLoginBtn;
                            ssoSignup.Text = "Create new account";

                        }
                        else
                        {
                            panel_Login_Lgn.Visible = true;
                            panel_Login_Lgn.Location = new Point(10, 17);
                            lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                            textBox_Username.Text = strUserName;
                            textBox_Username.Enabled = false;
                            checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
                            // Remember-me is moved into whichever panel is showing and placed
                            // under its last input field.
                            checkBox_RememberMe_Lgn.Location = new Point(textBox_Password.Left, textBox_Password.Bottom + 10);
                            lblSwitchAcc.Visible = true;
                            lbl_SSO.Visible = false;       
                            
                            AcceptButton = btnLogin_Lgn;
                            btnLogin_Lgn.TabIndex = 0;
                            flowLoginConnecting.Visible = false;
                            lblNewSignup_Lgn.Text = "Create new account";
                        }
                    }
                    else
                    {
                        panel_Login_Lgn.Visible = true;
                        panel_Login_Lgn.Location = new Point(10, 17);
                        this.Size = new Size(375, 255);

                        lbl_SSO.Visible = APP_ID == "1";

                        AcceptButton = btnLogin_Lgn;
                        btnLogin_Lgn.TabIndex = 0;
                        flowLoginConnecting.Visible = false;
                    }
                    // This size applies after every loginusername sub-branch, so the empty-user
                    // branch's own size setting is overridden with the same value.
                    this.Size = new Size(375, 255);

                }
                else if (strWinType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    g_strWindowType = "Login";
                    panel_Login_Lgn.Visible = true;
                    panel_Login_Lgn.Location = new Point(10, 17);

                    // A Google sign-in source unlocks both fields, so the switch-account link
                    // hides and the SSO link can show instead.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    {
                        textBox_Username.Enabled = true;
                        textBox_Password.Enabled = true;
                    }

                    // The two links are mutually exclusive: switch-account shows when the user
                    // name is locked; otherwise SSO shows if APP_ID is "1".
                    lblSwitchAcc.Visible = !textBox_Username.Enabled;
                    lbl_SSO.Visible = !lblSwitchAcc.Visible && APP_ID == "1";

                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    pict_close.Visible = false;
                    lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                    lblMessage_Loginfrm.Left = checkBox_RememberMe_Lgn.Left - 4;
                    lblMessage_Loginfrm.Top = checkBox_RememberMe_Lgn.Bottom + 15;

                    btnLogin_Lgn.Enabled = btnLogin_Lgn.Visible = true;

                    // Even on the normal panel, Enter triggers the SSO button when the stored
                    // account's SSO flag is "1"; the casts give both ternary arms the common type
                    // IButtonControl.
                    AcceptButton = (IsItSSO == "1") ? (IButtonControl)ssoLoginBtn : (IButtonControl)btnLogin_Lgn;
                    btnLogin_Lgn.TabIndex = 0;
                    this.Size = new Size(375, 255);

                    // Stacks the divider 19 px under the switch-account link and the sign-in
                    // options 2 px under the divider.
                    pictureBox3.Top = lblSwitchAcc.Bottom + 19;
                    pnlSignInOptions.Top = pictureBox3.Bottom + 2;


                    lblNewSignup_Lgn.Text = "Create new account";
                }
                else if ((strWinType.Trim().ToLowerInvariant() == "PrivateKey".ToLowerInvariant()) || (strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant()))
                {
                    g_strWindowType = "PrivateKey";
                    this.Size = new Size(375, 395);
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = true;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    panel_PrivateKey.Location = new Point(4, 35);
                    AcceptButton = btnContinue_Lgn;

                    textBox_PvtKey.Text = "";
                    textBox_PvtKeyCnf.Text = "";
                    // An encSet of "private" takes priority over ForcePrivateKey: it hides the
                    // confirmation box and puts Continue 38 px below the key box's top. Only
                    // ForcePrivateKey with any other encSet shows the confirmation box and puts
                    // Continue 30 px below that box's top. A plain PrivateKey with another encSet
                    // matches neither sub-branch, so the radio buttons keep their existing state.
                    if (encSet.ToLowerInvariant() == "private")
                    {
                        textBox_PvtKeyCnf.Visible = false;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        btnContinue_Lgn.Location = new Point(textBox_PvtKey.Right - btnContinue_Lgn.Width, textBox_PvtKey.Top + 38);
                        panel_Login_Lgn.Visible = false;
                        panel_PrivateKey.Visible = true;
                        panel_DisConnect.Visible = false;
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new Point(4, 35);
                        textBox_PvtKey.Focus();
                    }
                    else if (strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant())
                    {
                        textBox_PvtKeyCnf.Visible = true;
                        textBox_PvtKeyCnf.Enabled = true;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        btnContinue_Lgn.Location = new Point(textBox_PvtKey.Right - btnContinue_Lgn.Width, textBox_PvtKeyCnf.Top + 30);

                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        panel_DisConnect.Visible = false;
                        textBox_PvtKey.Focus();
                        panel_DisConnect.Visible = false;
                        panel_PrivateKey.Location = new Point(4, 35);
                    }
                    pict_close.Visible = true;

                    lblMessage_Loginfrm.Parent = panel_PrivateKey;
                    lblMessage_Loginfrm.Left = rbPrivateKey_Lgn.Left;
                    // The message is positioned relative to the confirmation box even when that
                    // box is hidden.
                    lblMessage_Loginfrm.Top = textBox_PvtKeyCnf.Bottom + 15;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "DisConnect".ToLowerInvariant())
                {
                    g_strWindowType = "DisConnect";
                    // The disconnect view is the smallest layout, and its bandwidth-test labels
                    // start hidden.
                    this.Size = new Size(325, 200);
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = true;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    panel_DisConnect.Location = new Point(0, 35);
                    pict_close.Visible = true;
                    pict_close.Visible = true;
                    lblBWTestProgress_Lgn.Visible = false;
                    lblBWDnRate_Lgn.Visible = false;
                    lblBWUpRate_Lgn.Visible = false;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen1";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    pict_close.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = true;
                    panel_WifiLogin2_Lgn.Visible = false;

                    lblMessage_Loginfrm.Parent = panel_WifiLogin1_Lgn;
                    lblMessage_Loginfrm.Location = new Point(txtWifiPassword.Left - 4, txtWifiPassword.Bottom + 15);

                    panel_WifiLogin1_Lgn.Location = new Point(4, 35);
                    // The form height follows the panel: panel height plus 20.
                    this.Size = new Size(375, panel_WifiLogin1_Lgn.Height + 20);

                    AcceptButton = btnWifiConnect1_Lgn;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen2";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    pict_close.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = true;

                    lblMessage_Loginfrm.Parent = panel_WifiLogin2_Lgn;

                    lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 15);

                    panel_WifiLogin2_Lgn.Location = new Point(4, 35);
                    this.Size = new Size(375, 371);

                    AcceptButton = btnWifiConnect2_Lgn;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "SSO".ToLowerInvariant())
                {
                    // Only during auto-login is the SSO panel's parent made visible and the stored
                    // user name copied in; otherwise whatever the box already holds is kept.
                    if (bAutoLogin)
                        ssoPanel.Parent.Visible = true;
                    ssoPanel.Visible = true;
                    ssoPanel.Location = new Point(10, 17);
                    g_strWindowType = "SSO";
                    this.Size = new Size(375, 255);

                    if (bAutoLogin)
                        sso_UserName.Text = strUserName;

                    normalLogin.Enabled = true;
                    ssoSignup.Enabled = true;
                    ssoLoginBtn.Visible = true;

                    
                    // The edit button mirrors the user-name box, showing only when that box is
                    // disabled.
                    edit_SSOUser.Enabled = edit_SSOUser.Visible = !sso_UserName.Enabled;

                    panel_Login_Lgn.Visible = false;
                    pict_close.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = false;

                    lblMessage_Loginfrm.Parent = ssoPanel;
                    lblMessage_Loginfrm.Location = new Point(normalLogin.Left, normalLogin.Bottom + 15);

                    checkBox_RememberMe_Lgn.Parent = ssoPanel;
                    checkBox_RememberMe_Lgn.Location = new Point(sso_UserName.Left, sso_UserName.Bottom + 15);
                    checkBox_RememberMe_Lgn.Enabled = true;
                    AcceptButton = ssoLoginBtn;
                    ssoSignup.Text = "Create new account";

                }
                // These positions use the final width, so they run after every branch: with a
                // width of 375 the arrow lands at 255, and a 20 px close button would land at 347.
                // For an unmatched type they use the current width.
                pictArrowCap.Left = this.Width - 120;
                pict_close.Left = this.Width - pict_close.Width - 8;
                // Update repaints invalidated areas at once, so the new layout shows before
                // control returns.
                this.Update();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.InitialPanelSettings: " + ex.Message);
            }
        }

    }
}
