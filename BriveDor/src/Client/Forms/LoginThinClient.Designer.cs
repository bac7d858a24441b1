namespace Client.Forms
{
    public partial class LoginThinClient : ParentLogin
    {

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginThinClient));
            this.Menu_PwdPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Empty = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel_PrivateKey = new System.Windows.Forms.Panel();
            this.lblPvtKey_Warn = new System.Windows.Forms.Label();
            this.pictLoading = new System.Windows.Forms.PictureBox();
            this.panel_PvtKeyCnf = new System.Windows.Forms.Panel();
            this.textBox_PvtKeyCnf = new System.Windows.Forms.TextBox();
            this.Menu_PvtPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_pvtPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.panel_PvtKey = new System.Windows.Forms.Panel();
            this.textBox_PvtKey = new System.Windows.Forms.TextBox();
            this.btnCancelPvtKey = new UserControls.CustomButton();
            this.lblSeperator5 = new System.Windows.Forms.Label();
            this.btnContinue_Lgn = new UserControls.CustomButton();
            this.lblWarning_Lgn = new System.Windows.Forms.Label();
            this.lblNote_Lgn = new System.Windows.Forms.Label();
            this.lblPrivateKeyMsg_Lgn = new System.Windows.Forms.Label();
            this.rbPrivateKey_Lgn = new System.Windows.Forms.RadioButton();
            this.rbDefaultKey_Lgn = new System.Windows.Forms.RadioButton();
            this.lblDefaultKeyMsg_Lgn = new System.Windows.Forms.Label();
            this.lblCommonHeader = new System.Windows.Forms.Label();
            this.panel_DisConnect = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblProxySettings_Lgn = new System.Windows.Forms.Label();
            this.lblAccSettings_Lgn = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblHelp_Lgn = new System.Windows.Forms.Label();
            this.lblSendErrReport_Lgn = new System.Windows.Forms.Label();
            this.lblBWRate_Lgn = new System.Windows.Forms.Label();
            this.lblBWUpRate_Lgn = new System.Windows.Forms.Label();
            this.lblBWDnRate_Lgn = new System.Windows.Forms.Label();
            this.pic_ShowBW = new System.Windows.Forms.PictureBox();
            this.pictSeperator2 = new System.Windows.Forms.PictureBox();
            this.pictSeperator1 = new System.Windows.Forms.PictureBox();
            this.lblBWTestProgress_Lgn = new System.Windows.Forms.Label();
            this.pictDisconnectLgn = new System.Windows.Forms.PictureBox();
            this.lblWifiLabel22 = new System.Windows.Forms.Label();
            this.lblWifiLabel = new System.Windows.Forms.Label();
            this.pict_close = new System.Windows.Forms.PictureBox();
            this.lblMessage_Loginfrm = new System.Windows.Forms.LinkLabel();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.timer_LoginCheck = new System.Windows.Forms.Timer(this.components);
            this.panel_WifiLogin1_Lgn = new System.Windows.Forms.Panel();
            this.lblSeperator = new System.Windows.Forms.Label();
            this.lblWifiTitle1 = new System.Windows.Forms.Label();
            this.lblWifiConnecting1_Lgn = new System.Windows.Forms.Label();
            this.pictWifiConnecting1_Lgn = new System.Windows.Forms.PictureBox();
            this.btnWifiConnect1_Lgn = new UserControls.CustomButton();
            this.txtWifiPassword = new System.Windows.Forms.TextBox();
            this.lblWifiPassword_Lgn = new System.Windows.Forms.Label();
            this.txtWifiUsername = new System.Windows.Forms.TextBox();
            this.lblWifiUsername_Lgn = new System.Windows.Forms.Label();
            this.panel_WifiLogin2_Lgn = new System.Windows.Forms.Panel();
            this.listBox_WifiList = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblWifiTitle2 = new System.Windows.Forms.Label();
            this.lblWifiConnecting2_Lgn = new System.Windows.Forms.Label();
            this.pictWifiConnecting2_Lgn = new System.Windows.Forms.PictureBox();
            this.btnWifiRefresh_Lgn = new UserControls.CustomButton();
            this.btnWifiConnect2_Lgn = new UserControls.CustomButton();
            this.txtWifiNetworkPassword = new System.Windows.Forms.TextBox();
            this.lblWifiPassword2_Lgn = new System.Windows.Forms.Label();
            this.ssoPanel = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.edit_SSOUser = new System.Windows.Forms.PictureBox();
            this.sso_UserName = new System.Windows.Forms.TextBox();
            this.lblSeperator4 = new System.Windows.Forms.Label();
            this.normalLogin = new System.Windows.Forms.Label();
            this.sso_Progress = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ssoHelp = new System.Windows.Forms.PictureBox();
            this.ssoLoginBtn = new UserControls.CustomButton();
            this.ssoSignup = new System.Windows.Forms.Label();
            this.lbl_ssoUname = new System.Windows.Forms.Label();
            this.lblUname_Lgn = new System.Windows.Forms.Label();
            this.textBox_Username = new System.Windows.Forms.TextBox();
            this.lblPassword_Lgn = new System.Windows.Forms.Label();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.checkBox_RememberMe_Lgn = new System.Windows.Forms.CheckBox();
            this.cmbUserNames = new System.Windows.Forms.ComboBox();
            this.btnLogin_Lgn = new UserControls.CustomButton();
            this.pictHelp_thin = new System.Windows.Forms.PictureBox();
            this.flowPnlForgotPassword = new System.Windows.Forms.FlowLayoutPanel();
            this.lblForgotPassword_Lgn = new System.Windows.Forms.Label();
            this.lblSwitchAcc = new System.Windows.Forms.Label();
            this.lbl_SSO = new System.Windows.Forms.Label();
            this.btn_downloadnet45 = new UserControls.CustomButton();
            this.flowLoginConnecting = new System.Windows.Forms.FlowLayoutPanel();
            this.lblConnecting_Lgn = new System.Windows.Forms.Label();
            this.pictConnecting_Lgn = new System.Windows.Forms.PictureBox();
            this.panel_Login_Lgn = new System.Windows.Forms.Panel();
            this.lgnMultiAccCancel = new UserControls.CustomButton();
            this.panel_pwd = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picSwitchUser = new System.Windows.Forms.PictureBox();
            this.lblSeperator3 = new System.Windows.Forms.Label();
            this.lblNewSignup_Lgn = new System.Windows.Forms.Label();
            this.pnl_Title = new System.Windows.Forms.Panel();
            this.lbl_version = new System.Windows.Forms.Label();
            this.pictMinimise = new System.Windows.Forms.PictureBox();
            this.picClose = new System.Windows.Forms.PictureBox();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.googleSignButton = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.OtpWindowNote = new System.Windows.Forms.Panel();
            this.OtpInfo2 = new System.Windows.Forms.Label();
            this.OtpInfo5 = new System.Windows.Forms.Label();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.OtpInfo1 = new System.Windows.Forms.Label();
            this.otpinfo3 = new System.Windows.Forms.Label();
            this.otpinfo4 = new System.Windows.Forms.Label();
            this.Menu_PwdPaste.SuspendLayout();
            this.panel_PrivateKey.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictLoading)).BeginInit();
            this.panel_PvtKeyCnf.SuspendLayout();
            this.Menu_PvtPaste.SuspendLayout();
            this.panel_PvtKey.SuspendLayout();
            this.panel_DisConnect.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDisconnectLgn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_close)).BeginInit();
            this.panel_WifiLogin1_Lgn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).BeginInit();
            this.panel_WifiLogin2_Lgn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).BeginInit();
            this.ssoPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).BeginInit();
            this.sso_Progress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssoHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelp_thin)).BeginInit();
            this.flowPnlForgotPassword.SuspendLayout();
            this.flowLoginConnecting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).BeginInit();
            this.panel_Login_Lgn.SuspendLayout();
            this.panel_pwd.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSwitchUser)).BeginInit();
            this.pnl_Title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMinimise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.OtpWindowNote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            this.SuspendLayout();
            // 
            // Menu_PwdPaste
            // 
            this.Menu_PwdPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_Paste});
            this.Menu_PwdPaste.Name = "Menu_Paste";
            this.Menu_PwdPaste.Size = new System.Drawing.Size(103, 26);
            // 
            // mnu_Paste
            // 
            this.mnu_Paste.Image = global::Backup.Properties.Resources.paste;
            this.mnu_Paste.Name = "mnu_Paste";
            this.mnu_Paste.Size = new System.Drawing.Size(102, 22);
            this.mnu_Paste.Text = "Paste";
            this.mnu_Paste.Click += new System.EventHandler(this.mnu_Paste_Click);
            // 
            // Menu_Empty
            // 
            this.Menu_Empty.Name = "Menu_Empty";
            this.Menu_Empty.Size = new System.Drawing.Size(61, 4);
            // 
            // panel_PrivateKey
            // 
            this.panel_PrivateKey.BackColor = System.Drawing.Color.Transparent;
            this.panel_PrivateKey.Controls.Add(this.lblPvtKey_Warn);
            this.panel_PrivateKey.Controls.Add(this.pictLoading);
            this.panel_PrivateKey.Controls.Add(this.panel_PvtKeyCnf);
            this.panel_PrivateKey.Controls.Add(this.panel_PvtKey);
            this.panel_PrivateKey.Controls.Add(this.btnCancelPvtKey);
            this.panel_PrivateKey.Controls.Add(this.lblSeperator5);
            this.panel_PrivateKey.Controls.Add(this.btnContinue_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblWarning_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblNote_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblPrivateKeyMsg_Lgn);
            this.panel_PrivateKey.Controls.Add(this.rbPrivateKey_Lgn);
            this.panel_PrivateKey.Controls.Add(this.rbDefaultKey_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblDefaultKeyMsg_Lgn);
            this.panel_PrivateKey.Location = new System.Drawing.Point(5, 23);
            this.panel_PrivateKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_PrivateKey.Name = "panel_PrivateKey";
            this.panel_PrivateKey.Size = new System.Drawing.Size(581, 400);
            this.panel_PrivateKey.TabIndex = 23;
            this.panel_PrivateKey.Visible = false;
            this.panel_PrivateKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            this.panel_PrivateKey.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // lblPvtKey_Warn
            // 
            this.lblPvtKey_Warn.AutoSize = true;
            this.lblPvtKey_Warn.Location = new System.Drawing.Point(92, 302);
            this.lblPvtKey_Warn.Name = "lblPvtKey_Warn";
            this.lblPvtKey_Warn.Size = new System.Drawing.Size(409, 15);
            this.lblPvtKey_Warn.TabIndex = 143;
            this.lblPvtKey_Warn.Text = "Do not share the Encryption Key with anybody to ensure your data security.";
            this.lblPvtKey_Warn.Visible = false;
            // 
            // pictLoading
            // 
            this.pictLoading.Image = global::Backup.Properties.Resources.loading;
            this.pictLoading.Location = new System.Drawing.Point(272, 251);
            this.pictLoading.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictLoading.Name = "pictLoading";
            this.pictLoading.Size = new System.Drawing.Size(20, 20);
            this.pictLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictLoading.TabIndex = 142;
            this.pictLoading.TabStop = false;
            this.pictLoading.Visible = false;
            // 
            // panel_PvtKeyCnf
            // 
            this.panel_PvtKeyCnf.BackColor = System.Drawing.Color.White;
            this.panel_PvtKeyCnf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_PvtKeyCnf.Controls.Add(this.textBox_PvtKeyCnf);
            this.panel_PvtKeyCnf.Location = new System.Drawing.Point(108, 164);
            this.panel_PvtKeyCnf.Name = "panel_PvtKeyCnf";
            this.panel_PvtKeyCnf.Size = new System.Drawing.Size(410, 25);
            this.panel_PvtKeyCnf.TabIndex = 141;
            // 
            // textBox_PvtKeyCnf
            // 
            this.textBox_PvtKeyCnf.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_PvtKeyCnf.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_PvtKeyCnf.ContextMenuStrip = this.Menu_PvtPaste;
            this.textBox_PvtKeyCnf.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_PvtKeyCnf.ForeColor = System.Drawing.Color.Black;
            this.textBox_PvtKeyCnf.Location = new System.Drawing.Point(3, 3);
            this.textBox_PvtKeyCnf.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_PvtKeyCnf.MaxLength = 255;
            this.textBox_PvtKeyCnf.Name = "textBox_PvtKeyCnf";
            this.textBox_PvtKeyCnf.PasswordChar = '*';
            this.textBox_PvtKeyCnf.Size = new System.Drawing.Size(402, 17);
            this.textBox_PvtKeyCnf.TabIndex = 32;
            // 
            // Menu_PvtPaste
            // 
            this.Menu_PvtPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_pvtPaste});
            this.Menu_PvtPaste.Name = "Menu_Paste";
            this.Menu_PvtPaste.Size = new System.Drawing.Size(103, 26);
            // 
            // mnu_pvtPaste
            // 
            this.mnu_pvtPaste.Image = global::Backup.Properties.Resources.paste;
            this.mnu_pvtPaste.Name = "mnu_pvtPaste";
            this.mnu_pvtPaste.Size = new System.Drawing.Size(102, 22);
            this.mnu_pvtPaste.Text = "Paste";
            this.mnu_pvtPaste.Click += new System.EventHandler(this.mnu_pvtPaste_Click);
            // 
            // panel_PvtKey
            // 
            this.panel_PvtKey.BackColor = System.Drawing.Color.White;
            this.panel_PvtKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_PvtKey.Controls.Add(this.textBox_PvtKey);
            this.panel_PvtKey.Location = new System.Drawing.Point(108, 134);
            this.panel_PvtKey.Name = "panel_PvtKey";
            this.panel_PvtKey.Size = new System.Drawing.Size(410, 25);
            this.panel_PvtKey.TabIndex = 140;
            // 
            // textBox_PvtKey
            // 
            this.textBox_PvtKey.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_PvtKey.ContextMenuStrip = this.Menu_PvtPaste;
            this.textBox_PvtKey.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_PvtKey.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_PvtKey.Location = new System.Drawing.Point(3, 3);
            this.textBox_PvtKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_PvtKey.MaxLength = 255;
            this.textBox_PvtKey.Name = "textBox_PvtKey";
            this.textBox_PvtKey.PasswordChar = '*';
            this.textBox_PvtKey.Size = new System.Drawing.Size(402, 17);
            this.textBox_PvtKey.TabIndex = 32;
            this.textBox_PvtKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_PvtKeyClick);
            // 
            // btnCancelPvtKey
            // 
            this.btnCancelPvtKey.BackColor = System.Drawing.Color.Transparent;
            this.btnCancelPvtKey.BorderThicknes = 1;
            this.btnCancelPvtKey.CornerRadius.All = 0;
            this.btnCancelPvtKey.CornerRadius.BottomLeft = 0;
            this.btnCancelPvtKey.CornerRadius.BottomRight = 0;
            this.btnCancelPvtKey.CornerRadius.TopLeft = 0;
            this.btnCancelPvtKey.CornerRadius.TopRight = 0;
            this.btnCancelPvtKey.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancelPvtKey.CustomStyle.ClickColor = System.Drawing.Color.White;
            this.btnCancelPvtKey.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnCancelPvtKey.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnCancelPvtKey.CustomStyle.EndPoint1 = 0;
            this.btnCancelPvtKey.CustomStyle.EndPoint2 = 0;
            this.btnCancelPvtKey.CustomStyle.HasMultiColor = false;
            this.btnCancelPvtKey.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnCancelPvtKey.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnCancelPvtKey.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.btnCancelPvtKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnCancelPvtKey.FlatAppearance.BorderSize = 0;
            this.btnCancelPvtKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCancelPvtKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnCancelPvtKey.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelPvtKey.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnCancelPvtKey.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancelPvtKey.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnCancelPvtKey.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnCancelPvtKey.ImageStyle.ShowImage = false;
            this.btnCancelPvtKey.Location = new System.Drawing.Point(390, 207);
            this.btnCancelPvtKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCancelPvtKey.Name = "btnCancelPvtKey";
            this.btnCancelPvtKey.Size = new System.Drawing.Size(128, 30);
            this.btnCancelPvtKey.TabIndex = 138;
            this.btnCancelPvtKey.Text = "Ca&ncel";
            this.btnCancelPvtKey.UseVisualStyleBackColor = true;
            this.btnCancelPvtKey.Click += new System.EventHandler(this.btnCancelPvtKey_Click);
            // 
            // lblSeperator5
            // 
            this.lblSeperator5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(195)))), ((int)(((byte)(205)))));
            this.lblSeperator5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSeperator5.Location = new System.Drawing.Point(22, 284);
            this.lblSeperator5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSeperator5.Name = "lblSeperator5";
            this.lblSeperator5.Size = new System.Drawing.Size(549, 1);
            this.lblSeperator5.TabIndex = 137;
            // 
            // btnContinue_Lgn
            // 
            this.btnContinue_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.BorderThicknes = 0;
            this.btnContinue_Lgn.CornerRadius.All = 0;
            this.btnContinue_Lgn.CornerRadius.BottomLeft = 0;
            this.btnContinue_Lgn.CornerRadius.BottomRight = 0;
            this.btnContinue_Lgn.CornerRadius.TopLeft = 0;
            this.btnContinue_Lgn.CornerRadius.TopRight = 0;
            this.btnContinue_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btnContinue_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnContinue_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnContinue_Lgn.CustomStyle.HasMultiColor = false;
            this.btnContinue_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnContinue_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnContinue_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.btnContinue_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(236)))), ((int)(((byte)(244)))));
            this.btnContinue_Lgn.FlatAppearance.BorderSize = 0;
            this.btnContinue_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnContinue_Lgn.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnContinue_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnContinue_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnContinue_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnContinue_Lgn.ImageStyle.ShowImage = false;
            this.btnContinue_Lgn.Location = new System.Drawing.Point(253, 207);
            this.btnContinue_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnContinue_Lgn.Name = "btnContinue_Lgn";
            this.btnContinue_Lgn.Size = new System.Drawing.Size(128, 30);
            this.btnContinue_Lgn.TabIndex = 37;
            this.btnContinue_Lgn.Text = "&Continue";
            this.btnContinue_Lgn.UseVisualStyleBackColor = true;
            this.btnContinue_Lgn.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // lblWarning_Lgn
            // 
            this.lblWarning_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblWarning_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWarning_Lgn.Location = new System.Drawing.Point(25, 297);
            this.lblWarning_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWarning_Lgn.Name = "lblWarning_Lgn";
            this.lblWarning_Lgn.Size = new System.Drawing.Size(538, 65);
            this.lblWarning_Lgn.TabIndex = 34;
            this.lblWarning_Lgn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNote_Lgn
            // 
            this.lblNote_Lgn.AutoSize = true;
            this.lblNote_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblNote_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNote_Lgn.Location = new System.Drawing.Point(107, 375);
            this.lblNote_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNote_Lgn.Name = "lblNote_Lgn";
            this.lblNote_Lgn.Size = new System.Drawing.Size(360, 15);
            this.lblNote_Lgn.TabIndex = 33;
            this.lblNote_Lgn.Text = "Note: Files / folders sharing allowed only for default encryption.";
            // 
            // lblPrivateKeyMsg_Lgn
            // 
            this.lblPrivateKeyMsg_Lgn.AutoSize = true;
            this.lblPrivateKeyMsg_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblPrivateKeyMsg_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPrivateKeyMsg_Lgn.Location = new System.Drawing.Point(105, 110);
            this.lblPrivateKeyMsg_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPrivateKeyMsg_Lgn.MaximumSize = new System.Drawing.Size(450, 0);
            this.lblPrivateKeyMsg_Lgn.Name = "lblPrivateKeyMsg_Lgn";
            this.lblPrivateKeyMsg_Lgn.Size = new System.Drawing.Size(335, 16);
            this.lblPrivateKeyMsg_Lgn.TabIndex = 31;
            this.lblPrivateKeyMsg_Lgn.Text = "Enter your private encryption key to encrypt all your data";
            // 
            // rbPrivateKey_Lgn
            // 
            this.rbPrivateKey_Lgn.AutoSize = true;
            this.rbPrivateKey_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.rbPrivateKey_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.rbPrivateKey_Lgn.Location = new System.Drawing.Point(88, 86);
            this.rbPrivateKey_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.rbPrivateKey_Lgn.Name = "rbPrivateKey_Lgn";
            this.rbPrivateKey_Lgn.Size = new System.Drawing.Size(183, 20);
            this.rbPrivateKey_Lgn.TabIndex = 30;
            this.rbPrivateKey_Lgn.Text = "Private encryption key";
            this.rbPrivateKey_Lgn.UseVisualStyleBackColor = false;
            this.rbPrivateKey_Lgn.CheckedChanged += new System.EventHandler(this.rbPrivateKey_CheckedChanged);
            // 
            // rbDefaultKey_Lgn
            // 
            this.rbDefaultKey_Lgn.AutoSize = true;
            this.rbDefaultKey_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.rbDefaultKey_Lgn.Checked = true;
            this.rbDefaultKey_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.rbDefaultKey_Lgn.Location = new System.Drawing.Point(88, 31);
            this.rbDefaultKey_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.rbDefaultKey_Lgn.Name = "rbDefaultKey_Lgn";
            this.rbDefaultKey_Lgn.Size = new System.Drawing.Size(183, 20);
            this.rbDefaultKey_Lgn.TabIndex = 29;
            this.rbDefaultKey_Lgn.TabStop = true;
            this.rbDefaultKey_Lgn.Text = "Default encryption key";
            this.rbDefaultKey_Lgn.UseVisualStyleBackColor = false;
            this.rbDefaultKey_Lgn.CheckedChanged += new System.EventHandler(this.rbDefaultKey_CheckedChanged);
            // 
            // lblDefaultKeyMsg_Lgn
            // 
            this.lblDefaultKeyMsg_Lgn.AutoSize = true;
            this.lblDefaultKeyMsg_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblDefaultKeyMsg_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDefaultKeyMsg_Lgn.Location = new System.Drawing.Point(105, 56);
            this.lblDefaultKeyMsg_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDefaultKeyMsg_Lgn.MaximumSize = new System.Drawing.Size(450, 0);
            this.lblDefaultKeyMsg_Lgn.Name = "lblDefaultKeyMsg_Lgn";
            this.lblDefaultKeyMsg_Lgn.Size = new System.Drawing.Size(327, 16);
            this.lblDefaultKeyMsg_Lgn.TabIndex = 28;
            this.lblDefaultKeyMsg_Lgn.Text = "BriveDor will set an encryption key to encrypt all your data";
            // 
            // lblCommonHeader
            // 
            this.lblCommonHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCommonHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(240)))), ((int)(((byte)(250)))));
            this.lblCommonHeader.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblCommonHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCommonHeader.Location = new System.Drawing.Point(0, 76);
            this.lblCommonHeader.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCommonHeader.Name = "lblCommonHeader";
            this.lblCommonHeader.Size = new System.Drawing.Size(131, 35);
            this.lblCommonHeader.TabIndex = 27;
            this.lblCommonHeader.Text = "Encryption Key";
            this.lblCommonHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel_DisConnect
            // 
            this.panel_DisConnect.BackColor = System.Drawing.Color.Transparent;
            this.panel_DisConnect.Controls.Add(this.flowLayoutPanel2);
            this.panel_DisConnect.Controls.Add(this.flowLayoutPanel1);
            this.panel_DisConnect.Controls.Add(this.pictSeperator2);
            this.panel_DisConnect.Controls.Add(this.pictSeperator1);
            this.panel_DisConnect.Controls.Add(this.lblBWTestProgress_Lgn);
            this.panel_DisConnect.Controls.Add(this.pictDisconnectLgn);
            this.panel_DisConnect.Location = new System.Drawing.Point(515, 448);
            this.panel_DisConnect.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_DisConnect.Name = "panel_DisConnect";
            this.panel_DisConnect.Size = new System.Drawing.Size(400, 161);
            this.panel_DisConnect.TabIndex = 24;
            this.panel_DisConnect.Visible = false;
            this.panel_DisConnect.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            this.panel_DisConnect.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.lblProxySettings_Lgn);
            this.flowLayoutPanel2.Controls.Add(this.lblAccSettings_Lgn);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(185, 6);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(150, 100);
            this.flowLayoutPanel2.TabIndex = 65;
            // 
            // lblProxySettings_Lgn
            // 
            this.lblProxySettings_Lgn.AutoSize = true;
            this.lblProxySettings_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblProxySettings_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblProxySettings_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblProxySettings_Lgn.Location = new System.Drawing.Point(2, 15);
            this.lblProxySettings_Lgn.Margin = new System.Windows.Forms.Padding(2, 15, 2, 0);
            this.lblProxySettings_Lgn.Name = "lblProxySettings_Lgn";
            this.lblProxySettings_Lgn.Size = new System.Drawing.Size(94, 16);
            this.lblProxySettings_Lgn.TabIndex = 66;
            this.lblProxySettings_Lgn.Text = "Proxy Settings";
            this.lblProxySettings_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblProxySettings_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblProxySettings_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblProxySettings_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblAccSettings_Lgn
            // 
            this.lblAccSettings_Lgn.AutoSize = true;
            this.lblAccSettings_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAccSettings_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblAccSettings_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblAccSettings_Lgn.Location = new System.Drawing.Point(2, 48);
            this.lblAccSettings_Lgn.Margin = new System.Windows.Forms.Padding(2, 17, 2, 0);
            this.lblAccSettings_Lgn.Name = "lblAccSettings_Lgn";
            this.lblAccSettings_Lgn.Size = new System.Drawing.Size(108, 16);
            this.lblAccSettings_Lgn.TabIndex = 47;
            this.lblAccSettings_Lgn.Text = "Account Settings";
            this.lblAccSettings_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblAccSettings_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblAccSettings_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblAccSettings_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblHelp_Lgn);
            this.flowLayoutPanel1.Controls.Add(this.lblSendErrReport_Lgn);
            this.flowLayoutPanel1.Controls.Add(this.lblBWRate_Lgn);
            this.flowLayoutPanel1.Controls.Add(this.lblBWUpRate_Lgn);
            this.flowLayoutPanel1.Controls.Add(this.lblBWDnRate_Lgn);
            this.flowLayoutPanel1.Controls.Add(this.pic_ShowBW);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 7);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(167, 100);
            this.flowLayoutPanel1.TabIndex = 63;
            // 
            // lblHelp_Lgn
            // 
            this.lblHelp_Lgn.AutoSize = true;
            this.lblHelp_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblHelp_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblHelp_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblHelp_Lgn.Location = new System.Drawing.Point(2, 15);
            this.lblHelp_Lgn.Margin = new System.Windows.Forms.Padding(2, 15, 2, 0);
            this.lblHelp_Lgn.Name = "lblHelp_Lgn";
            this.lblHelp_Lgn.Size = new System.Drawing.Size(75, 16);
            this.lblHelp_Lgn.TabIndex = 49;
            this.lblHelp_Lgn.Text = "Online Help";
            this.lblHelp_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblHelp_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblHelp_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblHelp_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblSendErrReport_Lgn
            // 
            this.lblSendErrReport_Lgn.AutoSize = true;
            this.lblSendErrReport_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSendErrReport_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSendErrReport_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblSendErrReport_Lgn.Location = new System.Drawing.Point(2, 48);
            this.lblSendErrReport_Lgn.Margin = new System.Windows.Forms.Padding(2, 17, 2, 0);
            this.lblSendErrReport_Lgn.Name = "lblSendErrReport_Lgn";
            this.lblSendErrReport_Lgn.Size = new System.Drawing.Size(112, 16);
            this.lblSendErrReport_Lgn.TabIndex = 50;
            this.lblSendErrReport_Lgn.Text = "Send Error Report";
            this.lblSendErrReport_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblSendErrReport_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblSendErrReport_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblSendErrReport_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblBWRate_Lgn
            // 
            this.lblBWRate_Lgn.AutoSize = true;
            this.lblBWRate_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBWRate_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBWRate_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblBWRate_Lgn.Location = new System.Drawing.Point(2, 81);
            this.lblBWRate_Lgn.Margin = new System.Windows.Forms.Padding(2, 17, 2, 0);
            this.lblBWRate_Lgn.MaximumSize = new System.Drawing.Size(125, 0);
            this.lblBWRate_Lgn.Name = "lblBWRate_Lgn";
            this.lblBWRate_Lgn.Size = new System.Drawing.Size(96, 16);
            this.lblBWRate_Lgn.TabIndex = 69;
            this.lblBWRate_Lgn.Text = "Bandwidth Test";
            this.lblBWRate_Lgn.Visible = false;
            this.lblBWRate_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblBWRate_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblBWRate_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblBWRate_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblBWUpRate_Lgn
            // 
            this.lblBWUpRate_Lgn.AutoSize = true;
            this.lblBWUpRate_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBWUpRate_Lgn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBWUpRate_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblBWUpRate_Lgn.Location = new System.Drawing.Point(57, 102);
            this.lblBWUpRate_Lgn.Margin = new System.Windows.Forms.Padding(57, 5, 2, 0);
            this.lblBWUpRate_Lgn.Name = "lblBWUpRate_Lgn";
            this.lblBWUpRate_Lgn.Size = new System.Drawing.Size(40, 14);
            this.lblBWUpRate_Lgn.TabIndex = 72;
            this.lblBWUpRate_Lgn.Text = "Upload";
            this.lblBWUpRate_Lgn.Visible = false;
            this.lblBWUpRate_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblBWUpRate_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblBWUpRate_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblBWUpRate_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblBWDnRate_Lgn
            // 
            this.lblBWDnRate_Lgn.AutoSize = true;
            this.lblBWDnRate_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBWDnRate_Lgn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBWDnRate_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblBWDnRate_Lgn.Location = new System.Drawing.Point(40, 121);
            this.lblBWDnRate_Lgn.Margin = new System.Windows.Forms.Padding(40, 5, 2, 0);
            this.lblBWDnRate_Lgn.Name = "lblBWDnRate_Lgn";
            this.lblBWDnRate_Lgn.Size = new System.Drawing.Size(56, 14);
            this.lblBWDnRate_Lgn.TabIndex = 71;
            this.lblBWDnRate_Lgn.Text = "Download";
            this.lblBWDnRate_Lgn.Visible = false;
            this.lblBWDnRate_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblBWDnRate_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblBWDnRate_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblBWDnRate_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // pic_ShowBW
            // 
            this.pic_ShowBW.Image = global::Backup.Properties.Resources.ide_win_arrow01;
            this.pic_ShowBW.Location = new System.Drawing.Point(99, 140);
            this.pic_ShowBW.Margin = new System.Windows.Forms.Padding(1, 24, 2, 3);
            this.pic_ShowBW.Name = "pic_ShowBW";
            this.pic_ShowBW.Size = new System.Drawing.Size(8, 4);
            this.pic_ShowBW.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_ShowBW.TabIndex = 70;
            this.pic_ShowBW.TabStop = false;
            this.pic_ShowBW.Visible = false;
            // 
            // pictSeperator2
            // 
            this.pictSeperator2.BackColor = System.Drawing.Color.Transparent;
            this.pictSeperator2.Image = global::Backup.Properties.Resources.ide_menuseprtr01;
            this.pictSeperator2.Location = new System.Drawing.Point(15, 113);
            this.pictSeperator2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictSeperator2.Name = "pictSeperator2";
            this.pictSeperator2.Size = new System.Drawing.Size(288, 1);
            this.pictSeperator2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSeperator2.TabIndex = 62;
            this.pictSeperator2.TabStop = false;
            // 
            // pictSeperator1
            // 
            this.pictSeperator1.BackColor = System.Drawing.Color.Transparent;
            this.pictSeperator1.Image = global::Backup.Properties.Resources.ide_menuseprtr02;
            this.pictSeperator1.Location = new System.Drawing.Point(179, 21);
            this.pictSeperator1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictSeperator1.Name = "pictSeperator1";
            this.pictSeperator1.Size = new System.Drawing.Size(1, 69);
            this.pictSeperator1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSeperator1.TabIndex = 61;
            this.pictSeperator1.TabStop = false;
            // 
            // lblBWTestProgress_Lgn
            // 
            this.lblBWTestProgress_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBWTestProgress_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBWTestProgress_Lgn.ForeColor = System.Drawing.Color.Red;
            this.lblBWTestProgress_Lgn.Location = new System.Drawing.Point(6, 118);
            this.lblBWTestProgress_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBWTestProgress_Lgn.Name = "lblBWTestProgress_Lgn";
            this.lblBWTestProgress_Lgn.Size = new System.Drawing.Size(207, 33);
            this.lblBWTestProgress_Lgn.TabIndex = 60;
            this.lblBWTestProgress_Lgn.Text = "Speed test is underway...";
            this.lblBWTestProgress_Lgn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBWTestProgress_Lgn.Visible = false;
            // 
            // pictDisconnectLgn
            // 
            this.pictDisconnectLgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDisconnectLgn.Image = global::Backup.Properties.Resources.ide_ico_disconnect;
            this.pictDisconnectLgn.Location = new System.Drawing.Point(218, 129);
            this.pictDisconnectLgn.Name = "pictDisconnectLgn";
            this.pictDisconnectLgn.Size = new System.Drawing.Size(89, 15);
            this.pictDisconnectLgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDisconnectLgn.TabIndex = 59;
            this.pictDisconnectLgn.TabStop = false;
            this.pictDisconnectLgn.Tag = "ide_ico_disconnect";
            this.pictDisconnectLgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictDisconnect_MouseUp);
            // 
            // lblWifiLabel22
            // 
            this.lblWifiLabel22.AutoSize = true;
            this.lblWifiLabel22.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiLabel22.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiLabel22.Location = new System.Drawing.Point(112, 145);
            this.lblWifiLabel22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiLabel22.Name = "lblWifiLabel22";
            this.lblWifiLabel22.Size = new System.Drawing.Size(61, 15);
            this.lblWifiLabel22.TabIndex = 66;
            this.lblWifiLabel22.Text = "Wifi Label";
            this.lblWifiLabel22.Click += new System.EventHandler(this.lblWifiLabel22_Click);
            // 
            // lblWifiLabel
            // 
            this.lblWifiLabel.AutoSize = true;
            this.lblWifiLabel.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiLabel.Location = new System.Drawing.Point(9, 145);
            this.lblWifiLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiLabel.Name = "lblWifiLabel";
            this.lblWifiLabel.Size = new System.Drawing.Size(61, 15);
            this.lblWifiLabel.TabIndex = 66;
            this.lblWifiLabel.Text = "Wifi Label";
            this.lblWifiLabel.Click += new System.EventHandler(this.lblWifiLabel_Click);
            // 
            // pict_close
            // 
            this.pict_close.BackColor = System.Drawing.Color.Transparent;
            this.pict_close.Image = global::Backup.Properties.Resources.ide_ico_miniclose;
            this.pict_close.Location = new System.Drawing.Point(354, 19);
            this.pict_close.Name = "pict_close";
            this.pict_close.Size = new System.Drawing.Size(16, 16);
            this.pict_close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_close.TabIndex = 17;
            this.pict_close.TabStop = false;
            this.pict_close.Click += new System.EventHandler(this.pict_close_Click);
            this.pict_close.MouseHover += new System.EventHandler(this.pict_close_MouseHover);
            this.pict_close.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pict_close_MouseUp);
            // 
            // lblMessage_Loginfrm
            // 
            this.lblMessage_Loginfrm.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage_Loginfrm.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblMessage_Loginfrm.ForeColor = System.Drawing.Color.Red;
            this.lblMessage_Loginfrm.Location = new System.Drawing.Point(14, 463);
            this.lblMessage_Loginfrm.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMessage_Loginfrm.Name = "lblMessage_Loginfrm";
            this.lblMessage_Loginfrm.Size = new System.Drawing.Size(425, 32);
            this.lblMessage_Loginfrm.TabIndex = 32;
            this.lblMessage_Loginfrm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblMessage_LinkClicked);
            // 
            // toolTips
            // 
            this.toolTips.ShowAlways = true;
            // 
            // timer_LoginCheck
            // 
            this.timer_LoginCheck.Interval = 600000;
            this.timer_LoginCheck.Tick += new System.EventHandler(this.timer_LoginCheck_Tick);
            // 
            // panel_WifiLogin1_Lgn
            // 
            this.panel_WifiLogin1_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.panel_WifiLogin1_Lgn.Controls.Add(this.lblSeperator);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiTitle1);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiConnecting1_Lgn);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.pictWifiConnecting1_Lgn);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.btnWifiConnect1_Lgn);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.txtWifiPassword);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiPassword_Lgn);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.txtWifiUsername);
            this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiUsername_Lgn);
            this.panel_WifiLogin1_Lgn.Location = new System.Drawing.Point(907, 8);
            this.panel_WifiLogin1_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_WifiLogin1_Lgn.Name = "panel_WifiLogin1_Lgn";
            this.panel_WifiLogin1_Lgn.Size = new System.Drawing.Size(400, 216);
            this.panel_WifiLogin1_Lgn.TabIndex = 35;
            this.panel_WifiLogin1_Lgn.Visible = false;
            this.panel_WifiLogin1_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            // 
            // lblSeperator
            // 
            this.lblSeperator.BackColor = System.Drawing.Color.LightBlue;
            this.lblSeperator.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSeperator.Location = new System.Drawing.Point(13, 30);
            this.lblSeperator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSeperator.Name = "lblSeperator";
            this.lblSeperator.Size = new System.Drawing.Size(330, 2);
            this.lblSeperator.TabIndex = 130;
            // 
            // lblWifiTitle1
            // 
            this.lblWifiTitle1.AutoSize = true;
            this.lblWifiTitle1.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiTitle1.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiTitle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblWifiTitle1.Location = new System.Drawing.Point(8, 0);
            this.lblWifiTitle1.Name = "lblWifiTitle1";
            this.lblWifiTitle1.Size = new System.Drawing.Size(212, 19);
            this.lblWifiTitle1.TabIndex = 129;
            this.lblWifiTitle1.Text = "WiFi Device Authentication";
            // 
            // lblWifiConnecting1_Lgn
            // 
            this.lblWifiConnecting1_Lgn.AutoSize = true;
            this.lblWifiConnecting1_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiConnecting1_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblWifiConnecting1_Lgn.Location = new System.Drawing.Point(9, 172);
            this.lblWifiConnecting1_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiConnecting1_Lgn.Name = "lblWifiConnecting1_Lgn";
            this.lblWifiConnecting1_Lgn.Size = new System.Drawing.Size(77, 16);
            this.lblWifiConnecting1_Lgn.TabIndex = 126;
            this.lblWifiConnecting1_Lgn.Text = "Connecting ";
            this.lblWifiConnecting1_Lgn.Visible = false;
            // 
            // pictWifiConnecting1_Lgn
            // 
            this.pictWifiConnecting1_Lgn.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictWifiConnecting1_Lgn.Location = new System.Drawing.Point(93, 179);
            this.pictWifiConnecting1_Lgn.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictWifiConnecting1_Lgn.Name = "pictWifiConnecting1_Lgn";
            this.pictWifiConnecting1_Lgn.Size = new System.Drawing.Size(23, 5);
            this.pictWifiConnecting1_Lgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictWifiConnecting1_Lgn.TabIndex = 127;
            this.pictWifiConnecting1_Lgn.TabStop = false;
            this.pictWifiConnecting1_Lgn.Visible = false;
            // 
            // btnWifiConnect1_Lgn
            // 
            this.btnWifiConnect1_Lgn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnWifiConnect1_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect1_Lgn.BorderThicknes = 0;
            this.btnWifiConnect1_Lgn.CornerRadius.All = 4;
            this.btnWifiConnect1_Lgn.CornerRadius.BottomLeft = 4;
            this.btnWifiConnect1_Lgn.CornerRadius.BottomRight = 4;
            this.btnWifiConnect1_Lgn.CornerRadius.TopLeft = 4;
            this.btnWifiConnect1_Lgn.CornerRadius.TopRight = 4;
            this.btnWifiConnect1_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnWifiConnect1_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btnWifiConnect1_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnWifiConnect1_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnWifiConnect1_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnWifiConnect1_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnWifiConnect1_Lgn.CustomStyle.HasMultiColor = false;
            this.btnWifiConnect1_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnWifiConnect1_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiConnect1_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiConnect1_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnWifiConnect1_Lgn.FlatAppearance.BorderSize = 0;
            this.btnWifiConnect1_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect1_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect1_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWifiConnect1_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnWifiConnect1_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnWifiConnect1_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnWifiConnect1_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnWifiConnect1_Lgn.ImageStyle.ShowImage = false;
            this.btnWifiConnect1_Lgn.Location = new System.Drawing.Point(261, 160);
            this.btnWifiConnect1_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnWifiConnect1_Lgn.Name = "btnWifiConnect1_Lgn";
            this.btnWifiConnect1_Lgn.Size = new System.Drawing.Size(80, 28);
            this.btnWifiConnect1_Lgn.TabIndex = 38;
            this.btnWifiConnect1_Lgn.Text = "&Connect";
            this.btnWifiConnect1_Lgn.UseVisualStyleBackColor = true;
            this.btnWifiConnect1_Lgn.Click += new System.EventHandler(this.btnWifiConnect1_Lgn_Click);
            // 
            // txtWifiPassword
            // 
            this.txtWifiPassword.ContextMenuStrip = this.Menu_PwdPaste;
            this.txtWifiPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtWifiPassword.Location = new System.Drawing.Point(11, 121);
            this.txtWifiPassword.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtWifiPassword.MaxLength = 128;
            this.txtWifiPassword.Name = "txtWifiPassword";
            this.txtWifiPassword.PasswordChar = '*';
            this.txtWifiPassword.Size = new System.Drawing.Size(330, 21);
            this.txtWifiPassword.TabIndex = 23;
            // 
            // lblWifiPassword_Lgn
            // 
            this.lblWifiPassword_Lgn.AutoSize = true;
            this.lblWifiPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiPassword_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiPassword_Lgn.Location = new System.Drawing.Point(8, 103);
            this.lblWifiPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiPassword_Lgn.Name = "lblWifiPassword_Lgn";
            this.lblWifiPassword_Lgn.Size = new System.Drawing.Size(103, 15);
            this.lblWifiPassword_Lgn.TabIndex = 22;
            this.lblWifiPassword_Lgn.Text = "Device Password";
            // 
            // txtWifiUsername
            // 
            this.txtWifiUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtWifiUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtWifiUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtWifiUsername.Location = new System.Drawing.Point(11, 66);
            this.txtWifiUsername.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtWifiUsername.MaxLength = 128;
            this.txtWifiUsername.Name = "txtWifiUsername";
            this.txtWifiUsername.Size = new System.Drawing.Size(330, 21);
            this.txtWifiUsername.TabIndex = 21;
            // 
            // lblWifiUsername_Lgn
            // 
            this.lblWifiUsername_Lgn.AutoSize = true;
            this.lblWifiUsername_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiUsername_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiUsername_Lgn.Location = new System.Drawing.Point(8, 48);
            this.lblWifiUsername_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiUsername_Lgn.Name = "lblWifiUsername_Lgn";
            this.lblWifiUsername_Lgn.Size = new System.Drawing.Size(106, 15);
            this.lblWifiUsername_Lgn.TabIndex = 20;
            this.lblWifiUsername_Lgn.Text = "Device Username";
            // 
            // panel_WifiLogin2_Lgn
            // 
            this.panel_WifiLogin2_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.panel_WifiLogin2_Lgn.Controls.Add(this.listBox_WifiList);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.label3);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.lblWifiTitle2);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.lblWifiConnecting2_Lgn);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.pictWifiConnecting2_Lgn);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.btnWifiRefresh_Lgn);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.btnWifiConnect2_Lgn);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.txtWifiNetworkPassword);
            this.panel_WifiLogin2_Lgn.Controls.Add(this.lblWifiPassword2_Lgn);
            this.panel_WifiLogin2_Lgn.Location = new System.Drawing.Point(908, 243);
            this.panel_WifiLogin2_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_WifiLogin2_Lgn.Name = "panel_WifiLogin2_Lgn";
            this.panel_WifiLogin2_Lgn.Size = new System.Drawing.Size(400, 360);
            this.panel_WifiLogin2_Lgn.TabIndex = 36;
            this.panel_WifiLogin2_Lgn.Visible = false;
            this.panel_WifiLogin2_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            // 
            // listBox_WifiList
            // 
            this.listBox_WifiList.FormattingEnabled = true;
            this.listBox_WifiList.ItemHeight = 15;
            this.listBox_WifiList.Location = new System.Drawing.Point(6, 49);
            this.listBox_WifiList.Name = "listBox_WifiList";
            this.listBox_WifiList.Size = new System.Drawing.Size(350, 199);
            this.listBox_WifiList.TabIndex = 133;
            this.listBox_WifiList.SelectedIndexChanged += new System.EventHandler(this.listBox_WifiList_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.LightBlue;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(9, 28);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(340, 2);
            this.label3.TabIndex = 132;
            // 
            // lblWifiTitle2
            // 
            this.lblWifiTitle2.AutoSize = true;
            this.lblWifiTitle2.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiTitle2.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiTitle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblWifiTitle2.Location = new System.Drawing.Point(6, 0);
            this.lblWifiTitle2.Name = "lblWifiTitle2";
            this.lblWifiTitle2.Size = new System.Drawing.Size(244, 19);
            this.lblWifiTitle2.TabIndex = 130;
            this.lblWifiTitle2.Text = "Select WiFi network to connect";
            // 
            // lblWifiConnecting2_Lgn
            // 
            this.lblWifiConnecting2_Lgn.AutoSize = true;
            this.lblWifiConnecting2_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiConnecting2_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblWifiConnecting2_Lgn.Location = new System.Drawing.Point(11, 325);
            this.lblWifiConnecting2_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiConnecting2_Lgn.Name = "lblWifiConnecting2_Lgn";
            this.lblWifiConnecting2_Lgn.Size = new System.Drawing.Size(77, 16);
            this.lblWifiConnecting2_Lgn.TabIndex = 126;
            this.lblWifiConnecting2_Lgn.Text = "Connecting ";
            this.lblWifiConnecting2_Lgn.Visible = false;
            // 
            // pictWifiConnecting2_Lgn
            // 
            this.pictWifiConnecting2_Lgn.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictWifiConnecting2_Lgn.Location = new System.Drawing.Point(92, 332);
            this.pictWifiConnecting2_Lgn.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictWifiConnecting2_Lgn.Name = "pictWifiConnecting2_Lgn";
            this.pictWifiConnecting2_Lgn.Size = new System.Drawing.Size(23, 5);
            this.pictWifiConnecting2_Lgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictWifiConnecting2_Lgn.TabIndex = 127;
            this.pictWifiConnecting2_Lgn.TabStop = false;
            this.pictWifiConnecting2_Lgn.Visible = false;
            // 
            // btnWifiRefresh_Lgn
            // 
            this.btnWifiRefresh_Lgn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnWifiRefresh_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnWifiRefresh_Lgn.BorderThicknes = 0;
            this.btnWifiRefresh_Lgn.CornerRadius.All = 4;
            this.btnWifiRefresh_Lgn.CornerRadius.BottomLeft = 4;
            this.btnWifiRefresh_Lgn.CornerRadius.BottomRight = 4;
            this.btnWifiRefresh_Lgn.CornerRadius.TopLeft = 4;
            this.btnWifiRefresh_Lgn.CornerRadius.TopRight = 4;
            this.btnWifiRefresh_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnWifiRefresh_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btnWifiRefresh_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnWifiRefresh_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnWifiRefresh_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnWifiRefresh_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnWifiRefresh_Lgn.CustomStyle.HasMultiColor = false;
            this.btnWifiRefresh_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnWifiRefresh_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiRefresh_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiRefresh_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnWifiRefresh_Lgn.FlatAppearance.BorderSize = 0;
            this.btnWifiRefresh_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnWifiRefresh_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnWifiRefresh_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWifiRefresh_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnWifiRefresh_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnWifiRefresh_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnWifiRefresh_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnWifiRefresh_Lgn.ImageStyle.ShowImage = false;
            this.btnWifiRefresh_Lgn.Location = new System.Drawing.Point(192, 309);
            this.btnWifiRefresh_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnWifiRefresh_Lgn.Name = "btnWifiRefresh_Lgn";
            this.btnWifiRefresh_Lgn.Size = new System.Drawing.Size(80, 28);
            this.btnWifiRefresh_Lgn.TabIndex = 38;
            this.btnWifiRefresh_Lgn.Text = "&Refresh";
            this.btnWifiRefresh_Lgn.UseVisualStyleBackColor = true;
            this.btnWifiRefresh_Lgn.Click += new System.EventHandler(this.btnWifiRefresh_Lgn_Click);
            // 
            // btnWifiConnect2_Lgn
            // 
            this.btnWifiConnect2_Lgn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnWifiConnect2_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect2_Lgn.BorderThicknes = 0;
            this.btnWifiConnect2_Lgn.CornerRadius.All = 4;
            this.btnWifiConnect2_Lgn.CornerRadius.BottomLeft = 4;
            this.btnWifiConnect2_Lgn.CornerRadius.BottomRight = 4;
            this.btnWifiConnect2_Lgn.CornerRadius.TopLeft = 4;
            this.btnWifiConnect2_Lgn.CornerRadius.TopRight = 4;
            this.btnWifiConnect2_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnWifiConnect2_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btnWifiConnect2_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnWifiConnect2_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnWifiConnect2_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnWifiConnect2_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnWifiConnect2_Lgn.CustomStyle.HasMultiColor = false;
            this.btnWifiConnect2_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnWifiConnect2_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiConnect2_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnWifiConnect2_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnWifiConnect2_Lgn.FlatAppearance.BorderSize = 0;
            this.btnWifiConnect2_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect2_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnWifiConnect2_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWifiConnect2_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnWifiConnect2_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnWifiConnect2_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnWifiConnect2_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnWifiConnect2_Lgn.ImageStyle.ShowImage = false;
            this.btnWifiConnect2_Lgn.Location = new System.Drawing.Point(276, 309);
            this.btnWifiConnect2_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnWifiConnect2_Lgn.Name = "btnWifiConnect2_Lgn";
            this.btnWifiConnect2_Lgn.Size = new System.Drawing.Size(80, 28);
            this.btnWifiConnect2_Lgn.TabIndex = 38;
            this.btnWifiConnect2_Lgn.Text = "&Connect";
            this.btnWifiConnect2_Lgn.UseVisualStyleBackColor = true;
            this.btnWifiConnect2_Lgn.Click += new System.EventHandler(this.btnWifiConnect2_Lgn_Click);
            // 
            // txtWifiNetworkPassword
            // 
            this.txtWifiNetworkPassword.ContextMenuStrip = this.Menu_PwdPaste;
            this.txtWifiNetworkPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtWifiNetworkPassword.Location = new System.Drawing.Point(6, 272);
            this.txtWifiNetworkPassword.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtWifiNetworkPassword.MaxLength = 128;
            this.txtWifiNetworkPassword.Name = "txtWifiNetworkPassword";
            this.txtWifiNetworkPassword.PasswordChar = '*';
            this.txtWifiNetworkPassword.Size = new System.Drawing.Size(350, 21);
            this.txtWifiNetworkPassword.TabIndex = 23;
            this.txtWifiNetworkPassword.Visible = false;
            // 
            // lblWifiPassword2_Lgn
            // 
            this.lblWifiPassword2_Lgn.AutoSize = true;
            this.lblWifiPassword2_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblWifiPassword2_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWifiPassword2_Lgn.Location = new System.Drawing.Point(3, 254);
            this.lblWifiPassword2_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWifiPassword2_Lgn.Name = "lblWifiPassword2_Lgn";
            this.lblWifiPassword2_Lgn.Size = new System.Drawing.Size(90, 15);
            this.lblWifiPassword2_Lgn.TabIndex = 22;
            this.lblWifiPassword2_Lgn.Text = "WiFi Password";
            this.lblWifiPassword2_Lgn.Visible = false;
            // 
            // ssoPanel
            // 
            this.ssoPanel.BackColor = System.Drawing.Color.Transparent;
            this.ssoPanel.Controls.Add(this.panel3);
            this.ssoPanel.Controls.Add(this.lblSeperator4);
            this.ssoPanel.Controls.Add(this.normalLogin);
            this.ssoPanel.Controls.Add(this.sso_Progress);
            this.ssoPanel.Controls.Add(this.ssoHelp);
            this.ssoPanel.Controls.Add(this.ssoLoginBtn);
            this.ssoPanel.Controls.Add(this.ssoSignup);
            this.ssoPanel.Controls.Add(this.lbl_ssoUname);
            this.ssoPanel.Location = new System.Drawing.Point(14, 445);
            this.ssoPanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ssoPanel.Name = "ssoPanel";
            this.ssoPanel.Size = new System.Drawing.Size(500, 370);
            this.ssoPanel.TabIndex = 128;
            this.ssoPanel.Visible = false;
            this.ssoPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            this.ssoPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.edit_SSOUser);
            this.panel3.Controls.Add(this.sso_UserName);
            this.panel3.Location = new System.Drawing.Point(40, 112);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(420, 30);
            this.panel3.TabIndex = 137;
            // 
            // edit_SSOUser
            // 
            this.edit_SSOUser.BackColor = System.Drawing.Color.White;
            this.edit_SSOUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.edit_SSOUser.Image = global::Backup.Properties.Resources.switch_user_icon;
            this.edit_SSOUser.Location = new System.Drawing.Point(389, -1);
            this.edit_SSOUser.Name = "edit_SSOUser";
            this.edit_SSOUser.Size = new System.Drawing.Size(30, 30);
            this.edit_SSOUser.TabIndex = 138;
            this.edit_SSOUser.TabStop = false;
            this.edit_SSOUser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.edit_SSOUser_MouseDown);
            this.edit_SSOUser.MouseLeave += new System.EventHandler(this.edit_SSOUser_MouseLeave);
            this.edit_SSOUser.MouseHover += new System.EventHandler(this.edit_SSOUser_MouseHover);
            this.edit_SSOUser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.edit_SSOUser_MouseUp);
            // 
            // sso_UserName
            // 
            this.sso_UserName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.sso_UserName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.sso_UserName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sso_UserName.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.sso_UserName.Location = new System.Drawing.Point(4, 6);
            this.sso_UserName.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.sso_UserName.MaxLength = 128;
            this.sso_UserName.Name = "sso_UserName";
            this.sso_UserName.Size = new System.Drawing.Size(410, 17);
            this.sso_UserName.TabIndex = 135;
            this.sso_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sso_UsernameKeyDown);
            // 
            // lblSeperator4
            // 
            this.lblSeperator4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(195)))), ((int)(((byte)(205)))));
            this.lblSeperator4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSeperator4.Location = new System.Drawing.Point(30, 309);
            this.lblSeperator4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSeperator4.Name = "lblSeperator4";
            this.lblSeperator4.Size = new System.Drawing.Size(440, 1);
            this.lblSeperator4.TabIndex = 136;
            this.lblSeperator4.Visible = false;
            // 
            // normalLogin
            // 
            this.normalLogin.AutoSize = true;
            this.normalLogin.BackColor = System.Drawing.Color.Transparent;
            this.normalLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.normalLogin.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.normalLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.normalLogin.Location = new System.Drawing.Point(37, 188);
            this.normalLogin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.normalLogin.Name = "normalLogin";
            this.normalLogin.Size = new System.Drawing.Size(162, 20);
            this.normalLogin.TabIndex = 133;
            this.normalLogin.Text = "Sign in to non-SSO account";
            this.normalLogin.UseCompatibleTextRendering = true;
            this.normalLogin.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.normalLogin.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.normalLogin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.normalLogin_MouseUp);
            // 
            // sso_Progress
            // 
            this.sso_Progress.Controls.Add(this.label1);
            this.sso_Progress.Controls.Add(this.pictureBox1);
            this.sso_Progress.Location = new System.Drawing.Point(185, 246);
            this.sso_Progress.Name = "sso_Progress";
            this.sso_Progress.Size = new System.Drawing.Size(135, 20);
            this.sso_Progress.TabIndex = 125;
            this.sso_Progress.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.label1.Location = new System.Drawing.Point(7, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 17);
            this.label1.TabIndex = 39;
            this.label1.Text = "Connecting ";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictureBox1.Location = new System.Drawing.Point(97, 7);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 5);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 42;
            this.pictureBox1.TabStop = false;
            // 
            // ssoHelp
            // 
            this.ssoHelp.BackColor = System.Drawing.Color.Transparent;
            this.ssoHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ssoHelp.Image = global::Backup.Properties.Resources.ide_ico_helpsm_nor;
            this.ssoHelp.Location = new System.Drawing.Point(334, 3);
            this.ssoHelp.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ssoHelp.Name = "ssoHelp";
            this.ssoHelp.Size = new System.Drawing.Size(16, 16);
            this.ssoHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ssoHelp.TabIndex = 68;
            this.ssoHelp.TabStop = false;
            this.ssoHelp.Visible = false;
            this.ssoHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssoHelp_MouseDown);
            this.ssoHelp.MouseLeave += new System.EventHandler(this.ssoHelp_MouseLeave);
            this.ssoHelp.MouseHover += new System.EventHandler(this.ssoHelp_MouseHover);
            this.ssoHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssoHelp_MouseUp);
            // 
            // ssoLoginBtn
            // 
            this.ssoLoginBtn.BackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.BorderThicknes = 0;
            this.ssoLoginBtn.CornerRadius.All = 0;
            this.ssoLoginBtn.CornerRadius.BottomLeft = 0;
            this.ssoLoginBtn.CornerRadius.BottomRight = 0;
            this.ssoLoginBtn.CornerRadius.TopLeft = 0;
            this.ssoLoginBtn.CornerRadius.TopRight = 0;
            this.ssoLoginBtn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.ssoLoginBtn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.EndPoint1 = 0;
            this.ssoLoginBtn.CustomStyle.EndPoint2 = 0;
            this.ssoLoginBtn.CustomStyle.HasMultiColor = false;
            this.ssoLoginBtn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.ssoLoginBtn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.ssoLoginBtn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.ssoLoginBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.ssoLoginBtn.FlatAppearance.BorderSize = 0;
            this.ssoLoginBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ssoLoginBtn.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ssoLoginBtn.ForeColor = System.Drawing.SystemColors.Window;
            this.ssoLoginBtn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.ssoLoginBtn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.ssoLoginBtn.ImageStyle.ShowImage = false;
            this.ssoLoginBtn.Location = new System.Drawing.Point(186, 240);
            this.ssoLoginBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ssoLoginBtn.Name = "ssoLoginBtn";
            this.ssoLoginBtn.Size = new System.Drawing.Size(128, 30);
            this.ssoLoginBtn.TabIndex = 38;
            this.ssoLoginBtn.Text = "&Sign in";
            this.ssoLoginBtn.UseVisualStyleBackColor = true;
            this.ssoLoginBtn.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // ssoSignup
            // 
            this.ssoSignup.AutoSize = true;
            this.ssoSignup.BackColor = System.Drawing.Color.Transparent;
            this.ssoSignup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ssoSignup.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ssoSignup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.ssoSignup.Location = new System.Drawing.Point(130, 322);
            this.ssoSignup.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ssoSignup.Name = "ssoSignup";
            this.ssoSignup.Size = new System.Drawing.Size(226, 17);
            this.ssoSignup.TabIndex = 27;
            this.ssoSignup.Text = "New to BriveDor? Create an account";
            this.ssoSignup.Visible = false;
            this.ssoSignup.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.ssoSignup.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.ssoSignup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lbl_ssoUname
            // 
            this.lbl_ssoUname.AutoSize = true;
            this.lbl_ssoUname.BackColor = System.Drawing.Color.Transparent;
            this.lbl_ssoUname.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_ssoUname.Location = new System.Drawing.Point(37, 87);
            this.lbl_ssoUname.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_ssoUname.Name = "lbl_ssoUname";
            this.lbl_ssoUname.Size = new System.Drawing.Size(118, 16);
            this.lbl_ssoUname.TabIndex = 20;
            this.lbl_ssoUname.Text = "Username / Email";
            // 
            // lblUname_Lgn
            // 
            this.lblUname_Lgn.AutoSize = true;
            this.lblUname_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblUname_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUname_Lgn.Location = new System.Drawing.Point(37, 33);
            this.lblUname_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUname_Lgn.Name = "lblUname_Lgn";
            this.lblUname_Lgn.Size = new System.Drawing.Size(118, 16);
            this.lblUname_Lgn.TabIndex = 20;
            this.lblUname_Lgn.Text = "Username / Email";
            // 
            // textBox_Username
            // 
            this.textBox_Username.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBox_Username.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBox_Username.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Username.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_Username.Location = new System.Drawing.Point(4, 6);
            this.textBox_Username.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_Username.MaxLength = 128;
            this.textBox_Username.Name = "textBox_Username";
            this.textBox_Username.Size = new System.Drawing.Size(410, 17);
            this.textBox_Username.TabIndex = 21;
            this.textBox_Username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Username_KeyDown);
            // 
            // lblPassword_Lgn
            // 
            this.lblPassword_Lgn.AutoSize = true;
            this.lblPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPassword_Lgn.Location = new System.Drawing.Point(37, 102);
            this.lblPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPassword_Lgn.Name = "lblPassword_Lgn";
            this.lblPassword_Lgn.Size = new System.Drawing.Size(69, 16);
            this.lblPassword_Lgn.TabIndex = 22;
            this.lblPassword_Lgn.Text = "Password";
            // 
            // textBox_Password
            // 
            this.textBox_Password.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Password.ContextMenuStrip = this.Menu_PwdPaste;
            this.textBox_Password.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_Password.Location = new System.Drawing.Point(4, 6);
            this.textBox_Password.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_Password.MaxLength = 128;
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(410, 17);
            this.textBox_Password.TabIndex = 23;
            this.textBox_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Password_KeyDown);
            // 
            // checkBox_RememberMe_Lgn
            // 
            this.checkBox_RememberMe_Lgn.AutoSize = true;
            this.checkBox_RememberMe_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.checkBox_RememberMe_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(39, 274);
            this.checkBox_RememberMe_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.checkBox_RememberMe_Lgn.Name = "checkBox_RememberMe_Lgn";
            this.checkBox_RememberMe_Lgn.Size = new System.Drawing.Size(119, 20);
            this.checkBox_RememberMe_Lgn.TabIndex = 24;
            this.checkBox_RememberMe_Lgn.Text = "Remember me";
            this.checkBox_RememberMe_Lgn.UseVisualStyleBackColor = false;
            this.checkBox_RememberMe_Lgn.Visible = false;
            this.checkBox_RememberMe_Lgn.Click += new System.EventHandler(this.checkBox_RememberMe_Click);
            this.checkBox_RememberMe_Lgn.MouseHover += new System.EventHandler(this.checkBox_RememberMe_MouseHover);
            // 
            // cmbUserNames
            // 
            this.cmbUserNames.BackColor = System.Drawing.SystemColors.Window;
            this.cmbUserNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbUserNames.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbUserNames.FormattingEnabled = true;
            this.cmbUserNames.Location = new System.Drawing.Point(41, 60);
            this.cmbUserNames.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbUserNames.Name = "cmbUserNames";
            this.cmbUserNames.Size = new System.Drawing.Size(418, 24);
            this.cmbUserNames.TabIndex = 29;
            this.cmbUserNames.Visible = false;
            // 
            // btnLogin_Lgn
            // 
            this.btnLogin_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.BorderThicknes = 0;
            this.btnLogin_Lgn.CornerRadius.All = 0;
            this.btnLogin_Lgn.CornerRadius.BottomLeft = 0;
            this.btnLogin_Lgn.CornerRadius.BottomRight = 0;
            this.btnLogin_Lgn.CornerRadius.TopLeft = 0;
            this.btnLogin_Lgn.CornerRadius.TopRight = 0;
            this.btnLogin_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btnLogin_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnLogin_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnLogin_Lgn.CustomStyle.HasMultiColor = false;
            this.btnLogin_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnLogin_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnLogin_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.btnLogin_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnLogin_Lgn.FlatAppearance.BorderSize = 0;
            this.btnLogin_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLogin_Lgn.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnLogin_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnLogin_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnLogin_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnLogin_Lgn.ImageStyle.ShowImage = false;
            this.btnLogin_Lgn.Location = new System.Drawing.Point(160, 220);
            this.btnLogin_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnLogin_Lgn.Name = "btnLogin_Lgn";
            this.btnLogin_Lgn.Size = new System.Drawing.Size(170, 30);
            this.btnLogin_Lgn.TabIndex = 38;
            this.btnLogin_Lgn.Text = "&Sign in";
            this.btnLogin_Lgn.UseVisualStyleBackColor = true;
            this.btnLogin_Lgn.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // pictHelp_thin
            // 
            this.pictHelp_thin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictHelp_thin.BackColor = System.Drawing.Color.Transparent;
            this.pictHelp_thin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictHelp_thin.Image = global::Backup.Properties.Resources.ide_ico_helpsm_nor;
            this.pictHelp_thin.Location = new System.Drawing.Point(218, 5);
            this.pictHelp_thin.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictHelp_thin.Name = "pictHelp_thin";
            this.pictHelp_thin.Size = new System.Drawing.Size(16, 16);
            this.pictHelp_thin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictHelp_thin.TabIndex = 68;
            this.pictHelp_thin.TabStop = false;
            this.pictHelp_thin.Click += new System.EventHandler(this.pictHelp_Click);
            this.pictHelp_thin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseDown);
            this.pictHelp_thin.MouseLeave += new System.EventHandler(this.pictHelp_MouseLeave);
            this.pictHelp_thin.MouseHover += new System.EventHandler(this.pictHelp_MouseHover);
            this.pictHelp_thin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseUp);
            // 
            // flowPnlForgotPassword
            // 
            this.flowPnlForgotPassword.Controls.Add(this.lblForgotPassword_Lgn);
            this.flowPnlForgotPassword.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowPnlForgotPassword.Location = new System.Drawing.Point(275, 187);
            this.flowPnlForgotPassword.Name = "flowPnlForgotPassword";
            this.flowPnlForgotPassword.Size = new System.Drawing.Size(192, 25);
            this.flowPnlForgotPassword.TabIndex = 124;
            // 
            // lblForgotPassword_Lgn
            // 
            this.lblForgotPassword_Lgn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblForgotPassword_Lgn.AutoSize = true;
            this.lblForgotPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblForgotPassword_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblForgotPassword_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblForgotPassword_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblForgotPassword_Lgn.Location = new System.Drawing.Point(68, 0);
            this.lblForgotPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblForgotPassword_Lgn.Name = "lblForgotPassword_Lgn";
            this.lblForgotPassword_Lgn.Size = new System.Drawing.Size(122, 16);
            this.lblForgotPassword_Lgn.TabIndex = 25;
            this.lblForgotPassword_Lgn.Text = "Forgot password?";
            this.lblForgotPassword_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblForgotPassword_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblForgotPassword_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblForgotPassword_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblSwitchAcc
            // 
            this.lblSwitchAcc.AutoSize = true;
            this.lblSwitchAcc.BackColor = System.Drawing.Color.Transparent;
            this.lblSwitchAcc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSwitchAcc.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSwitchAcc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblSwitchAcc.Location = new System.Drawing.Point(309, 344);
            this.lblSwitchAcc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSwitchAcc.Name = "lblSwitchAcc";
            this.lblSwitchAcc.Size = new System.Drawing.Size(146, 16);
            this.lblSwitchAcc.TabIndex = 69;
            this.lblSwitchAcc.Text = "Login as a different user";
            this.lblSwitchAcc.Visible = false;
            this.lblSwitchAcc.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblSwitchAcc_MouseUp);
            // 
            // lbl_SSO
            // 
            this.lbl_SSO.AutoSize = true;
            this.lbl_SSO.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SSO.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_SSO.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_SSO.ForeColor = System.Drawing.Color.Black;
            this.lbl_SSO.Location = new System.Drawing.Point(37, 188);
            this.lbl_SSO.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SSO.Name = "lbl_SSO";
            this.lbl_SSO.Size = new System.Drawing.Size(135, 16);
            this.lbl_SSO.TabIndex = 127;
            this.lbl_SSO.Text = "Single Sign-On (SSO)";
            this.lbl_SSO.Visible = false;
            this.lbl_SSO.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbl_SSO_MouseUp);
            // 
            // btn_downloadnet45
            // 
            this.btn_downloadnet45.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btn_downloadnet45.BackColor = System.Drawing.Color.Transparent;
            this.btn_downloadnet45.BorderThicknes = 0;
            this.btn_downloadnet45.CornerRadius.All = 4;
            this.btn_downloadnet45.CornerRadius.BottomLeft = 4;
            this.btn_downloadnet45.CornerRadius.BottomRight = 4;
            this.btn_downloadnet45.CornerRadius.TopLeft = 4;
            this.btn_downloadnet45.CornerRadius.TopRight = 4;
            this.btn_downloadnet45.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btn_downloadnet45.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(94)))), ((int)(((byte)(155)))));
            this.btn_downloadnet45.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btn_downloadnet45.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btn_downloadnet45.CustomStyle.EndPoint1 = 0;
            this.btn_downloadnet45.CustomStyle.EndPoint2 = 0;
            this.btn_downloadnet45.CustomStyle.HasMultiColor = false;
            this.btn_downloadnet45.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btn_downloadnet45.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btn_downloadnet45.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btn_downloadnet45.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btn_downloadnet45.FlatAppearance.BorderSize = 0;
            this.btn_downloadnet45.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_downloadnet45.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_downloadnet45.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_downloadnet45.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btn_downloadnet45.ForeColor = System.Drawing.SystemColors.Window;
            this.btn_downloadnet45.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btn_downloadnet45.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btn_downloadnet45.ImageStyle.ShowImage = false;
            this.btn_downloadnet45.Location = new System.Drawing.Point(17, 338);
            this.btn_downloadnet45.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_downloadnet45.Name = "btn_downloadnet45";
            this.btn_downloadnet45.Size = new System.Drawing.Size(121, 28);
            this.btn_downloadnet45.TabIndex = 126;
            this.btn_downloadnet45.Text = "&Download .NET 4.5";
            this.btn_downloadnet45.UseVisualStyleBackColor = true;
            this.btn_downloadnet45.Visible = false;
            this.btn_downloadnet45.Click += new System.EventHandler(this.btn_downloadnet45_Click);
            // 
            // flowLoginConnecting
            // 
            this.flowLoginConnecting.Controls.Add(this.lblConnecting_Lgn);
            this.flowLoginConnecting.Controls.Add(this.pictConnecting_Lgn);
            this.flowLoginConnecting.Location = new System.Drawing.Point(160, 230);
            this.flowLoginConnecting.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLoginConnecting.Name = "flowLoginConnecting";
            this.flowLoginConnecting.Size = new System.Drawing.Size(135, 20);
            this.flowLoginConnecting.TabIndex = 125;
            this.flowLoginConnecting.Visible = false;
            // 
            // lblConnecting_Lgn
            // 
            this.lblConnecting_Lgn.AutoSize = true;
            this.lblConnecting_Lgn.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblConnecting_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblConnecting_Lgn.Location = new System.Drawing.Point(7, 0);
            this.lblConnecting_Lgn.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
            this.lblConnecting_Lgn.Name = "lblConnecting_Lgn";
            this.lblConnecting_Lgn.Size = new System.Drawing.Size(86, 17);
            this.lblConnecting_Lgn.TabIndex = 39;
            this.lblConnecting_Lgn.Text = "Connecting ";
            // 
            // pictConnecting_Lgn
            // 
            this.pictConnecting_Lgn.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictConnecting_Lgn.Location = new System.Drawing.Point(97, 7);
            this.pictConnecting_Lgn.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictConnecting_Lgn.Name = "pictConnecting_Lgn";
            this.pictConnecting_Lgn.Size = new System.Drawing.Size(23, 5);
            this.pictConnecting_Lgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictConnecting_Lgn.TabIndex = 42;
            this.pictConnecting_Lgn.TabStop = false;
            // 
            // panel_Login_Lgn
            // 
            this.panel_Login_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.panel_Login_Lgn.Controls.Add(this.lgnMultiAccCancel);
            this.panel_Login_Lgn.Controls.Add(this.cmbUserNames);
            this.panel_Login_Lgn.Controls.Add(this.panel_pwd);
            this.panel_Login_Lgn.Controls.Add(this.panel1);
            this.panel_Login_Lgn.Controls.Add(this.lblSeperator3);
            this.panel_Login_Lgn.Controls.Add(this.flowLoginConnecting);
            this.panel_Login_Lgn.Controls.Add(this.btn_downloadnet45);
            this.panel_Login_Lgn.Controls.Add(this.lbl_SSO);
            this.panel_Login_Lgn.Controls.Add(this.lblSwitchAcc);
            this.panel_Login_Lgn.Controls.Add(this.flowPnlForgotPassword);
            this.panel_Login_Lgn.Controls.Add(this.btnLogin_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.lblNewSignup_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.checkBox_RememberMe_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.lblPassword_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.lblUname_Lgn);
            this.panel_Login_Lgn.Location = new System.Drawing.Point(658, 44);
            this.panel_Login_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_Login_Lgn.Name = "panel_Login_Lgn";
            this.panel_Login_Lgn.Size = new System.Drawing.Size(500, 370);
            this.panel_Login_Lgn.TabIndex = 21;
            this.panel_Login_Lgn.Visible = false;
            this.panel_Login_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            this.panel_Login_Lgn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // lgnMultiAccCancel
            // 
            this.lgnMultiAccCancel.BackColor = System.Drawing.Color.Transparent;
            this.lgnMultiAccCancel.BorderThicknes = 1;
            this.lgnMultiAccCancel.CornerRadius.All = 0;
            this.lgnMultiAccCancel.CornerRadius.BottomLeft = 0;
            this.lgnMultiAccCancel.CornerRadius.BottomRight = 0;
            this.lgnMultiAccCancel.CornerRadius.TopLeft = 0;
            this.lgnMultiAccCancel.CornerRadius.TopRight = 0;
            this.lgnMultiAccCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lgnMultiAccCancel.CustomStyle.ClickColor = System.Drawing.Color.White;
            this.lgnMultiAccCancel.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.lgnMultiAccCancel.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.lgnMultiAccCancel.CustomStyle.EndPoint1 = 0;
            this.lgnMultiAccCancel.CustomStyle.EndPoint2 = 0;
            this.lgnMultiAccCancel.CustomStyle.HasMultiColor = false;
            this.lgnMultiAccCancel.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.lgnMultiAccCancel.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.lgnMultiAccCancel.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.lgnMultiAccCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.lgnMultiAccCancel.FlatAppearance.BorderSize = 0;
            this.lgnMultiAccCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.lgnMultiAccCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.lgnMultiAccCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lgnMultiAccCancel.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lgnMultiAccCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lgnMultiAccCancel.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.lgnMultiAccCancel.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.lgnMultiAccCancel.ImageStyle.ShowImage = false;
            this.lgnMultiAccCancel.Location = new System.Drawing.Point(300, 220);
            this.lgnMultiAccCancel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.lgnMultiAccCancel.Name = "lgnMultiAccCancel";
            this.lgnMultiAccCancel.Size = new System.Drawing.Size(150, 30);
            this.lgnMultiAccCancel.TabIndex = 143;
            this.lgnMultiAccCancel.Text = "Ca&ncel";
            this.lgnMultiAccCancel.UseVisualStyleBackColor = true;
            this.lgnMultiAccCancel.Visible = false;
            this.lgnMultiAccCancel.Click += new System.EventHandler(this.btnCancelPvtKey_Click);
            // 
            // panel_pwd
            // 
            this.panel_pwd.BackColor = System.Drawing.Color.White;
            this.panel_pwd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_pwd.Controls.Add(this.textBox_Password);
            this.panel_pwd.Location = new System.Drawing.Point(40, 126);
            this.panel_pwd.Name = "panel_pwd";
            this.panel_pwd.Size = new System.Drawing.Size(420, 30);
            this.panel_pwd.TabIndex = 133;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.picSwitchUser);
            this.panel1.Controls.Add(this.textBox_Username);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel1.Location = new System.Drawing.Point(40, 57);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(420, 30);
            this.panel1.TabIndex = 132;
            // 
            // picSwitchUser
            // 
            this.picSwitchUser.BackColor = System.Drawing.Color.White;
            this.picSwitchUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picSwitchUser.Image = global::Backup.Properties.Resources.switch_user_icon;
            this.picSwitchUser.Location = new System.Drawing.Point(389, -1);
            this.picSwitchUser.Name = "picSwitchUser";
            this.picSwitchUser.Size = new System.Drawing.Size(30, 30);
            this.picSwitchUser.TabIndex = 134;
            this.picSwitchUser.TabStop = false;
            this.picSwitchUser.Click += new System.EventHandler(this.picSwitchUser_Click);
            this.picSwitchUser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSwitchUser_MouseDown);
            this.picSwitchUser.MouseHover += new System.EventHandler(this.picSwitchUser_MouseHover);
            // 
            // lblSeperator3
            // 
            this.lblSeperator3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(195)))), ((int)(((byte)(205)))));
            this.lblSeperator3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSeperator3.Location = new System.Drawing.Point(30, 297);
            this.lblSeperator3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSeperator3.Name = "lblSeperator3";
            this.lblSeperator3.Size = new System.Drawing.Size(440, 1);
            this.lblSeperator3.TabIndex = 131;
            this.lblSeperator3.Visible = false;
            // 
            // lblNewSignup_Lgn
            // 
            this.lblNewSignup_Lgn.AutoSize = true;
            this.lblNewSignup_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblNewSignup_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNewSignup_Lgn.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNewSignup_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblNewSignup_Lgn.Location = new System.Drawing.Point(130, 318);
            this.lblNewSignup_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNewSignup_Lgn.Name = "lblNewSignup_Lgn";
            this.lblNewSignup_Lgn.Size = new System.Drawing.Size(226, 17);
            this.lblNewSignup_Lgn.TabIndex = 27;
            this.lblNewSignup_Lgn.Text = "New to BriveDor? Create an account";
            this.lblNewSignup_Lgn.Visible = false;
            this.lblNewSignup_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblNewSignup_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblNewSignup_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblNewSignup_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // pnl_Title
            // 
            this.pnl_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pnl_Title.Controls.Add(this.lbl_version);
            this.pnl_Title.Controls.Add(this.pictMinimise);
            this.pnl_Title.Controls.Add(this.picClose);
            this.pnl_Title.Controls.Add(this.pictBoxLogo);
            this.pnl_Title.Controls.Add(this.lblCommonHeader);
            this.pnl_Title.Controls.Add(this.pictHelp_thin);
            this.pnl_Title.Location = new System.Drawing.Point(470, 639);
            this.pnl_Title.Name = "pnl_Title";
            this.pnl_Title.Size = new System.Drawing.Size(290, 111);
            this.pnl_Title.TabIndex = 130;
            this.pnl_Title.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            // 
            // lbl_version
            // 
            this.lbl_version.AutoSize = true;
            this.lbl_version.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_version.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(205)))), ((int)(((byte)(230)))));
            this.lbl_version.Location = new System.Drawing.Point(16, 60);
            this.lbl_version.Name = "lbl_version";
            this.lbl_version.Size = new System.Drawing.Size(37, 13);
            this.lbl_version.TabIndex = 134;
            this.lbl_version.Text = "label2";
            // 
            // pictMinimise
            // 
            this.pictMinimise.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictMinimise.BackColor = System.Drawing.Color.Transparent;
            this.pictMinimise.Image = ((System.Drawing.Image)(resources.GetObject("pictMinimise.Image")));
            this.pictMinimise.Location = new System.Drawing.Point(246, 8);
            this.pictMinimise.Name = "pictMinimise";
            this.pictMinimise.Size = new System.Drawing.Size(10, 10);
            this.pictMinimise.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictMinimise.TabIndex = 133;
            this.pictMinimise.TabStop = false;
            this.pictMinimise.Click += new System.EventHandler(this.pictMinimise_Click);
            // 
            // picClose
            // 
            this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = global::Backup.Properties.Resources.id_thinclient_close;
            this.picClose.Location = new System.Drawing.Point(269, 8);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(10, 10);
            this.picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picClose.TabIndex = 132;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.Image = global::Backup.Properties.Resources.brivedor_logo_wht;
            this.pictBoxLogo.Location = new System.Drawing.Point(6, 7);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(145, 55);
            this.pictBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBoxLogo.TabIndex = 130;
            this.pictBoxLogo.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.googleSignButton);
            this.panel2.Controls.Add(this.pictureBox2);
            this.panel2.Location = new System.Drawing.Point(100, 421);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(438, 61);
            this.panel2.TabIndex = 131;
            // 
            // googleSignButton
            // 
            this.googleSignButton.Image = global::Backup.Properties.Resources.google_sign_btn;
            this.googleSignButton.Location = new System.Drawing.Point(120, 20);
            this.googleSignButton.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.googleSignButton.Name = "googleSignButton";
            this.googleSignButton.Size = new System.Drawing.Size(170, 30);
            this.googleSignButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.googleSignButton.TabIndex = 1;
            this.googleSignButton.TabStop = false;
            this.googleSignButton.Click += new System.EventHandler(this.googleSignButton_Click);
            this.googleSignButton.MouseLeave += new System.EventHandler(this.GoogleSigninButton_MouseLeave);
            this.googleSignButton.MouseHover += new System.EventHandler(this.GoogleSigninButton_MouseHover);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Backup.Properties.Resources.ide_socialSignin_separator;
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(372, 7);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // OtpWindowNote
            // 
            this.OtpWindowNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left))));
            this.OtpWindowNote.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.OtpWindowNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.OtpWindowNote.Controls.Add(this.otpinfo4);
            this.OtpWindowNote.Controls.Add(this.otpinfo3);
            this.OtpWindowNote.Controls.Add(this.OtpInfo2);
            this.OtpWindowNote.Controls.Add(this.pictureBox8);
            this.OtpWindowNote.Controls.Add(this.OtpInfo1);
            this.OtpWindowNote.Controls.Add(this.OtpInfo5);
            this.OtpWindowNote.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OtpWindowNote.Location = new System.Drawing.Point(10, 500);
            this.OtpWindowNote.Name = "OtpWindowNote";
            this.OtpWindowNote.Size = new System.Drawing.Size(610, 100);
            this.OtpWindowNote.TabIndex = 134;
            this.OtpWindowNote.Visible = false;
            this.OtpWindowNote.Paint += new System.Windows.Forms.PaintEventHandler(this.OtpWindowNote_Paint);
            // 
            // OtpInfo2
            // 
            this.OtpInfo2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OtpInfo2.AutoSize = true;
            this.OtpInfo2.BackColor = System.Drawing.Color.Transparent;
            this.OtpInfo2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OtpInfo2.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OtpInfo2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.OtpInfo2.Location = new System.Drawing.Point(394, 30);
            this.OtpInfo2.Margin = new System.Windows.Forms.Padding(0);
            this.OtpInfo2.Name = "OtpInfo2";
            this.OtpInfo2.Size = new System.Drawing.Size(57, 18);
            this.OtpInfo2.TabIndex = 28;
            this.OtpInfo2.Text = "Sign in";
            this.OtpInfo2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.OtpInfo2.Click += new System.EventHandler(this.OtpInfo2_Click);
            // 
            // OtpInfo5
            // 
            this.OtpInfo5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OtpInfo5.AutoSize = true;
            this.OtpInfo5.BackColor = System.Drawing.Color.Transparent;
            this.OtpInfo5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OtpInfo5.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OtpInfo5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.OtpInfo5.Location = new System.Drawing.Point(10, 100);
            this.OtpInfo5.Margin = new System.Windows.Forms.Padding(0);
            this.OtpInfo5.Name = "OtpInfo5";
            this.OtpInfo5.Size = new System.Drawing.Size(57, 18);
            this.OtpInfo5.TabIndex = 28;
            this.OtpInfo5.Text = "Learn more";
            this.OtpInfo5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.OtpInfo5.Click += new System.EventHandler(this.OtpInfo5_Click);
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = global::Backup.Properties.Resources.ide_pic_Close_nor;
            this.pictureBox8.Location = new System.Drawing.Point(672, 7);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(9, 10);
            this.pictureBox8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox8.TabIndex = 30;
            this.pictureBox8.TabStop = false;
            this.pictureBox8.Click += new System.EventHandler(this.PictureBox8_Click);
            // 
            // OtpInfo1
            // 
            this.OtpInfo1.AutoSize = true;
            this.OtpInfo1.BackColor = System.Drawing.Color.Transparent;
            this.OtpInfo1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OtpInfo1.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OtpInfo1.ForeColor = System.Drawing.Color.Black;
            this.OtpInfo1.Location = new System.Drawing.Point(10, 32);
            this.OtpInfo1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.OtpInfo1.Name = "OtpInfo1";
            this.OtpInfo1.Size = new System.Drawing.Size(382, 17);
            this.OtpInfo1.TabIndex = 29;
            this.OtpInfo1.Text = "Admin has enabled two-step verification for your account.";
            this.OtpInfo1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // otpinfo3
            // 
            this.otpinfo3.AutoSize = true;
            this.otpinfo3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.otpinfo3.Location = new System.Drawing.Point(452, 34);
            this.otpinfo3.Name = "otpinfo3";
            this.otpinfo3.Size = new System.Drawing.Size(185, 16);
            this.otpinfo3.TabIndex = 31;
            this.otpinfo3.Text = "to your account via";
            // 
            // otpinfo4
            // 
            this.otpinfo4.AutoSize = true;
            this.otpinfo4.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.otpinfo4.Location = new System.Drawing.Point(14, 52);
            this.otpinfo4.Name = "otpinfo4";
            this.otpinfo4.Size = new System.Drawing.Size(215, 16);
            this.otpinfo4.TabIndex = 32;
            this.otpinfo4.Text = "web and complete the verification process.";
            // 
            // LoginThinClient
            // 
            this.AcceptButton = this.btnLogin_Lgn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1300, 756);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.OtpWindowNote);
            this.Controls.Add(this.panel_Login_Lgn);
            this.Controls.Add(this.panel_PrivateKey);
            this.Controls.Add(this.pnl_Title);
            this.Controls.Add(this.ssoPanel);
            this.Controls.Add(this.panel_WifiLogin2_Lgn);
            this.Controls.Add(this.panel_WifiLogin1_Lgn);
            this.Controls.Add(this.lblMessage_Loginfrm);
            this.Controls.Add(this.panel_DisConnect);
            this.Controls.Add(this.pict_close);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginThinClient";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sign In";
            this.Activated += new System.EventHandler(this.Login_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LoginThinClient_FormClosed);
            this.Load += new System.EventHandler(this.Login_Load);
            this.VisibleChanged += new System.EventHandler(this.Login_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Login_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            this.Resize += new System.EventHandler(this.LoginThinClient_Resize);
            this.Menu_PwdPaste.ResumeLayout(false);
            this.panel_PrivateKey.ResumeLayout(false);
            this.panel_PrivateKey.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictLoading)).EndInit();
            this.panel_PvtKeyCnf.ResumeLayout(false);
            this.panel_PvtKeyCnf.PerformLayout();
            this.Menu_PvtPaste.ResumeLayout(false);
            this.panel_PvtKey.ResumeLayout(false);
            this.panel_PvtKey.PerformLayout();
            this.panel_DisConnect.ResumeLayout(false);
            this.panel_DisConnect.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDisconnectLgn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_close)).EndInit();
            this.panel_WifiLogin1_Lgn.ResumeLayout(false);
            this.panel_WifiLogin1_Lgn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).EndInit();
            this.panel_WifiLogin2_Lgn.ResumeLayout(false);
            this.panel_WifiLogin2_Lgn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).EndInit();
            this.ssoPanel.ResumeLayout(false);
            this.ssoPanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).EndInit();
            this.sso_Progress.ResumeLayout(false);
            this.sso_Progress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssoHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelp_thin)).EndInit();
            this.flowPnlForgotPassword.ResumeLayout(false);
            this.flowPnlForgotPassword.PerformLayout();
            this.flowLoginConnecting.ResumeLayout(false);
            this.flowLoginConnecting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).EndInit();
            this.panel_Login_Lgn.ResumeLayout(false);
            this.panel_Login_Lgn.PerformLayout();
            this.panel_pwd.ResumeLayout(false);
            this.panel_pwd.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSwitchUser)).EndInit();
            this.pnl_Title.ResumeLayout(false);
            this.pnl_Title.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMinimise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.OtpWindowNote.ResumeLayout(false);
            this.OtpWindowNote.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
