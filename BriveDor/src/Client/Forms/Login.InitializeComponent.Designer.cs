namespace Client.Forms
{
    partial class Login
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Login));
            this.panel_Login_Lgn = new System.Windows.Forms.Panel();
            this.flowLoginConnecting = new System.Windows.Forms.FlowLayoutPanel();
            this.lblConnecting_Lgn = new System.Windows.Forms.Label();
            this.pictConnecting_Lgn = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.btn_downloadnet45 = new UserControls.CustomButton();
            this.pnlSignInOptions = new System.Windows.Forms.Panel();
            this.pctVertical = new System.Windows.Forms.PictureBox();
            this.pctGoogleSignIn = new System.Windows.Forms.PictureBox();
            this.lblGoogleSignIn = new System.Windows.Forms.Label();
            this.lblNewSignup_Lgn = new System.Windows.Forms.Label();
            this.lbl_SSO = new System.Windows.Forms.Label();
            this.lblSwitchAcc = new System.Windows.Forms.Label();
            this.flowPnlForgotPassword = new System.Windows.Forms.FlowLayoutPanel();
            this.lblForgotPassword_Lgn = new System.Windows.Forms.Label();
            this.pictHelp = new System.Windows.Forms.PictureBox();
            this.btnLogin_Lgn = new UserControls.CustomButton();
            this.cmbUserNames = new System.Windows.Forms.ComboBox();
            this.checkBox_RememberMe_Lgn = new System.Windows.Forms.CheckBox();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.Menu_PwdPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.lblPassword_Lgn = new System.Windows.Forms.Label();
            this.textBox_Username = new System.Windows.Forms.TextBox();
            this.lblUsername_Lgn = new System.Windows.Forms.Label();
            this.Menu_Empty = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel_PrivateKey = new System.Windows.Forms.Panel();
            this.pictSeperator3 = new System.Windows.Forms.PictureBox();
            this.btnContinue_Lgn = new UserControls.CustomButton();
            this.textBox_PvtKeyCnf = new System.Windows.Forms.TextBox();
            this.lblWarning_Lgn = new System.Windows.Forms.Label();
            this.lblNote_Lgn = new System.Windows.Forms.Label();
            this.textBox_PvtKey = new System.Windows.Forms.TextBox();
            this.Menu_PvtPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_pvtPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.lblPrivateKeyMsg_Lgn = new System.Windows.Forms.Label();
            this.rbPrivateKey_Lgn = new System.Windows.Forms.RadioButton();
            this.rbDefaultKey_Lgn = new System.Windows.Forms.RadioButton();
            this.lblDefaultKeyMsg_Lgn = new System.Windows.Forms.Label();
            this.lblEncKeyTitle_Lgn = new System.Windows.Forms.Label();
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
            this.lblMessage_Old = new System.Windows.Forms.Label();
            this.pict_close = new System.Windows.Forms.PictureBox();
            this.lblMessage_Loginfrm = new System.Windows.Forms.LinkLabel();
            this.pictArrowCap = new System.Windows.Forms.PictureBox();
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
            this.edit_SSOUser = new System.Windows.Forms.PictureBox();
            this.sso_UserName = new System.Windows.Forms.TextBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.normalLogin = new System.Windows.Forms.Label();
            this.sso_Progress = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ssoHelp = new System.Windows.Forms.PictureBox();
            this.ssoLoginBtn = new UserControls.CustomButton();
            this.ssoSignup = new System.Windows.Forms.Label();
            this.lbl_ssoUname = new System.Windows.Forms.Label();
            this.panel_Login_Lgn.SuspendLayout();
            this.flowLoginConnecting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pnlSignInOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctVertical)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctGoogleSignIn)).BeginInit();
            this.flowPnlForgotPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelp)).BeginInit();
            this.Menu_PwdPaste.SuspendLayout();
            this.panel_PrivateKey.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator3)).BeginInit();
            this.Menu_PvtPaste.SuspendLayout();
            this.panel_DisConnect.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDisconnectLgn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictArrowCap)).BeginInit();
            this.panel_WifiLogin1_Lgn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).BeginInit();
            this.panel_WifiLogin2_Lgn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).BeginInit();
            this.ssoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.sso_Progress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssoHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_Login_Lgn
            // 
            this.panel_Login_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.panel_Login_Lgn.Controls.Add(this.flowLoginConnecting);
            this.panel_Login_Lgn.Controls.Add(this.pictureBox3);
            this.panel_Login_Lgn.Controls.Add(this.btn_downloadnet45);
            this.panel_Login_Lgn.Controls.Add(this.pnlSignInOptions);
            this.panel_Login_Lgn.Controls.Add(this.lbl_SSO);
            this.panel_Login_Lgn.Controls.Add(this.lblSwitchAcc);
            this.panel_Login_Lgn.Controls.Add(this.flowPnlForgotPassword);
            this.panel_Login_Lgn.Controls.Add(this.pictHelp);
            this.panel_Login_Lgn.Controls.Add(this.btnLogin_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.cmbUserNames);
            this.panel_Login_Lgn.Controls.Add(this.checkBox_RememberMe_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.textBox_Password);
            this.panel_Login_Lgn.Controls.Add(this.lblPassword_Lgn);
            this.panel_Login_Lgn.Controls.Add(this.textBox_Username);
            this.panel_Login_Lgn.Controls.Add(this.lblUsername_Lgn);
            this.panel_Login_Lgn.Location = new System.Drawing.Point(410, 27);
            this.panel_Login_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_Login_Lgn.Name = "panel_Login_Lgn";
            this.panel_Login_Lgn.Size = new System.Drawing.Size(352, 242);
            this.panel_Login_Lgn.TabIndex = 21;
            this.panel_Login_Lgn.Visible = false;
            this.panel_Login_Lgn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // flowLoginConnecting
            // 
            this.flowLoginConnecting.Controls.Add(this.lblConnecting_Lgn);
            this.flowLoginConnecting.Controls.Add(this.pictConnecting_Lgn);
            this.flowLoginConnecting.Location = new System.Drawing.Point(224, 153);
            this.flowLoginConnecting.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLoginConnecting.Name = "flowLoginConnecting";
            this.flowLoginConnecting.Size = new System.Drawing.Size(120, 19);
            this.flowLoginConnecting.TabIndex = 125;
            this.flowLoginConnecting.Visible = false;
            // 
            // lblConnecting_Lgn
            // 
            this.lblConnecting_Lgn.AutoSize = true;
            this.lblConnecting_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblConnecting_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblConnecting_Lgn.Location = new System.Drawing.Point(7, 0);
            this.lblConnecting_Lgn.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
            this.lblConnecting_Lgn.Name = "lblConnecting_Lgn";
            this.lblConnecting_Lgn.Size = new System.Drawing.Size(77, 16);
            this.lblConnecting_Lgn.TabIndex = 39;
            this.lblConnecting_Lgn.Text = "Connecting ";
            // 
            // pictConnecting_Lgn
            // 
            this.pictConnecting_Lgn.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictConnecting_Lgn.Location = new System.Drawing.Point(88, 7);
            this.pictConnecting_Lgn.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictConnecting_Lgn.Name = "pictConnecting_Lgn";
            this.pictConnecting_Lgn.Size = new System.Drawing.Size(23, 5);
            this.pictConnecting_Lgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictConnecting_Lgn.TabIndex = 42;
            this.pictConnecting_Lgn.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.Image = global::Backup.Properties.Resources.ide_socialSignin_separator;
            this.pictureBox3.Location = new System.Drawing.Point(-16, 191);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(372, 7);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 128;
            this.pictureBox3.TabStop = false;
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
            this.btn_downloadnet45.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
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
            this.btn_downloadnet45.Location = new System.Drawing.Point(130, 164);
            this.btn_downloadnet45.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_downloadnet45.Name = "btn_downloadnet45";
            this.btn_downloadnet45.Size = new System.Drawing.Size(121, 28);
            this.btn_downloadnet45.TabIndex = 126;
            this.btn_downloadnet45.Text = "&Download .NET 4.5";
            this.btn_downloadnet45.UseVisualStyleBackColor = true;
            this.btn_downloadnet45.Visible = false;
            this.btn_downloadnet45.Click += new System.EventHandler(this.btn_downloadnet45_Click);
            // 
            // pnlSignInOptions
            // 
            this.pnlSignInOptions.Controls.Add(this.pctVertical);
            this.pnlSignInOptions.Controls.Add(this.pctGoogleSignIn);
            this.pnlSignInOptions.Controls.Add(this.lblGoogleSignIn);
            this.pnlSignInOptions.Controls.Add(this.lblNewSignup_Lgn);
            this.pnlSignInOptions.Location = new System.Drawing.Point(6, 201);
            this.pnlSignInOptions.Name = "pnlSignInOptions";
            this.pnlSignInOptions.Size = new System.Drawing.Size(334, 30);
            this.pnlSignInOptions.TabIndex = 129;
            // 
            // pctVertical
            // 
            this.pctVertical.Image = global::Backup.Properties.Resources.ide_menuseprtr02;
            this.pctVertical.Location = new System.Drawing.Point(163, 6);
            this.pctVertical.Name = "pctVertical";
            this.pctVertical.Size = new System.Drawing.Size(1, 20);
            this.pctVertical.TabIndex = 131;
            this.pctVertical.TabStop = false;
            // 
            // pctGoogleSignIn
            // 
            this.pctGoogleSignIn.Image = global::Backup.Properties.Resources.gmail_icon_windows;
            this.pctGoogleSignIn.Location = new System.Drawing.Point(11, 8);
            this.pctGoogleSignIn.Name = "pctGoogleSignIn";
            this.pctGoogleSignIn.Size = new System.Drawing.Size(20, 20);
            this.pctGoogleSignIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pctGoogleSignIn.TabIndex = 130;
            this.pctGoogleSignIn.TabStop = false;
            // 
            // lblGoogleSignIn
            // 
            this.lblGoogleSignIn.AutoSize = true;
            this.lblGoogleSignIn.BackColor = System.Drawing.Color.Transparent;
            this.lblGoogleSignIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGoogleSignIn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblGoogleSignIn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblGoogleSignIn.Location = new System.Drawing.Point(36, 8);
            this.lblGoogleSignIn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGoogleSignIn.Name = "lblGoogleSignIn";
            this.lblGoogleSignIn.Size = new System.Drawing.Size(124, 16);
            this.lblGoogleSignIn.TabIndex = 129;
            this.lblGoogleSignIn.Text = "Sign In with Google ";
            this.lblGoogleSignIn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblGoogleSignIn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblGoogleSignIn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblGoogleSignIn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lblNewSignup_Lgn
            // 
            this.lblNewSignup_Lgn.AutoSize = true;
            this.lblNewSignup_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblNewSignup_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNewSignup_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNewSignup_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblNewSignup_Lgn.Location = new System.Drawing.Point(183, 8);
            this.lblNewSignup_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNewSignup_Lgn.Name = "lblNewSignup_Lgn";
            this.lblNewSignup_Lgn.Size = new System.Drawing.Size(123, 16);
            this.lblNewSignup_Lgn.TabIndex = 27;
            this.lblNewSignup_Lgn.Text = "Create new account";
            this.lblNewSignup_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblNewSignup_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblNewSignup_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblNewSignup_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lbl_SSO
            // 
            this.lbl_SSO.AutoSize = true;
            this.lbl_SSO.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SSO.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_SSO.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SSO.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lbl_SSO.Location = new System.Drawing.Point(8, 153);
            this.lbl_SSO.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SSO.Name = "lbl_SSO";
            this.lbl_SSO.Size = new System.Drawing.Size(135, 16);
            this.lbl_SSO.TabIndex = 127;
            this.lbl_SSO.Text = "Single Sign-On (SSO)";
            this.lbl_SSO.Visible = false;
            this.lbl_SSO.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lbl_SSO.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lbl_SSO.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbl_SSO_MouseUp);
            // 
            // lblSwitchAcc
            // 
            this.lblSwitchAcc.AutoSize = true;
            this.lblSwitchAcc.BackColor = System.Drawing.Color.Transparent;
            this.lblSwitchAcc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSwitchAcc.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSwitchAcc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblSwitchAcc.Location = new System.Drawing.Point(8, 155);
            this.lblSwitchAcc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSwitchAcc.Name = "lblSwitchAcc";
            this.lblSwitchAcc.Size = new System.Drawing.Size(146, 16);
            this.lblSwitchAcc.TabIndex = 69;
            this.lblSwitchAcc.Text = "Login as a different user";
            this.lblSwitchAcc.Visible = false;
            this.lblSwitchAcc.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblSwitchAcc_MouseUp);
            // 
            // flowPnlForgotPassword
            // 
            this.flowPnlForgotPassword.Controls.Add(this.lblForgotPassword_Lgn);
            this.flowPnlForgotPassword.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowPnlForgotPassword.Location = new System.Drawing.Point(154, 113);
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
            this.lblForgotPassword_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblForgotPassword_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblForgotPassword_Lgn.Location = new System.Drawing.Point(83, 0);
            this.lblForgotPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblForgotPassword_Lgn.Name = "lblForgotPassword_Lgn";
            this.lblForgotPassword_Lgn.Size = new System.Drawing.Size(107, 15);
            this.lblForgotPassword_Lgn.TabIndex = 25;
            this.lblForgotPassword_Lgn.Text = "Forgot password?";
            this.lblForgotPassword_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
            this.lblForgotPassword_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.lblForgotPassword_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.lblForgotPassword_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // pictHelp
            // 
            this.pictHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictHelp.Image = global::Backup.Properties.Resources.ide_ico_helpsm_nor;
            this.pictHelp.Location = new System.Drawing.Point(334, 3);
            this.pictHelp.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictHelp.Name = "pictHelp";
            this.pictHelp.Size = new System.Drawing.Size(16, 16);
            this.pictHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictHelp.TabIndex = 68;
            this.pictHelp.TabStop = false;
            this.pictHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseDown);
            this.pictHelp.MouseLeave += new System.EventHandler(this.pictHelp_MouseLeave);
            this.pictHelp.MouseHover += new System.EventHandler(this.pictHelp_MouseHover);
            this.pictHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseUp);
            // 
            // btnLogin_Lgn
            // 
            this.btnLogin_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.BorderThicknes = 0;

            this.btnLogin_Lgn.CornerRadius.All = 4;
            this.btnLogin_Lgn.CornerRadius.BottomLeft = 4;
            this.btnLogin_Lgn.CornerRadius.BottomRight = 4;
            this.btnLogin_Lgn.CornerRadius.TopLeft = 4;
            this.btnLogin_Lgn.CornerRadius.TopRight = 4;
            this.btnLogin_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(114)))), ((int)(((byte)(159)))));
            this.btnLogin_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnLogin_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnLogin_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnLogin_Lgn.CustomStyle.HasMultiColor = false;
            this.btnLogin_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnLogin_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(144)))), ((int)(((byte)(196)))));
            this.btnLogin_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.btnLogin_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnLogin_Lgn.FlatAppearance.BorderSize = 0;
            this.btnLogin_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLogin_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLogin_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnLogin_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnLogin_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnLogin_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnLogin_Lgn.ImageStyle.ShowImage = false;
            this.btnLogin_Lgn.Location = new System.Drawing.Point(250, 146);
            this.btnLogin_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnLogin_Lgn.Name = "btnLogin_Lgn";
            this.btnLogin_Lgn.Size = new System.Drawing.Size(90, 30);
            this.btnLogin_Lgn.TabIndex = 38;
            this.btnLogin_Lgn.Text = "&Login";
            this.btnLogin_Lgn.UseVisualStyleBackColor = true;
            this.btnLogin_Lgn.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // cmbUserNames
            // 
            this.cmbUserNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserNames.FormattingEnabled = true;
            this.cmbUserNames.Location = new System.Drawing.Point(11, 52);
            this.cmbUserNames.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbUserNames.Name = "cmbUserNames";
            this.cmbUserNames.Size = new System.Drawing.Size(329, 23);
            this.cmbUserNames.TabIndex = 29;
            this.cmbUserNames.Visible = false;
            // 
            // checkBox_RememberMe_Lgn
            // 
            this.checkBox_RememberMe_Lgn.AutoSize = true;
            this.checkBox_RememberMe_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.checkBox_RememberMe_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(11, 113);
            this.checkBox_RememberMe_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.checkBox_RememberMe_Lgn.Name = "checkBox_RememberMe_Lgn";
            this.checkBox_RememberMe_Lgn.Size = new System.Drawing.Size(110, 19);
            this.checkBox_RememberMe_Lgn.TabIndex = 24;
            this.checkBox_RememberMe_Lgn.Text = "Remember me";
            this.checkBox_RememberMe_Lgn.UseVisualStyleBackColor = false;
            this.checkBox_RememberMe_Lgn.Click += new System.EventHandler(this.checkBox_RememberMe_Click);
            this.checkBox_RememberMe_Lgn.MouseHover += new System.EventHandler(this.checkBox_RememberMe_MouseHover);
            // 
            // textBox_Password
            // 
            this.textBox_Password.ContextMenuStrip = this.Menu_PwdPaste;
            this.textBox_Password.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_Password.Location = new System.Drawing.Point(11, 82);
            this.textBox_Password.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_Password.MaxLength = 128;
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(329, 21);
            this.textBox_Password.TabIndex = 23;
            this.textBox_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Password_KeyDown);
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
            // lblPassword_Lgn
            // 
            this.lblPassword_Lgn.AutoSize = true;
            this.lblPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPassword_Lgn.Location = new System.Drawing.Point(8, 64);
            this.lblPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPassword_Lgn.Name = "lblPassword_Lgn";
            this.lblPassword_Lgn.Size = new System.Drawing.Size(63, 15);
            this.lblPassword_Lgn.TabIndex = 22;
            this.lblPassword_Lgn.Text = "Password";
            // 
            // textBox_Username
            // 
            this.textBox_Username.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBox_Username.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBox_Username.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_Username.Location = new System.Drawing.Point(11, 27);
            this.textBox_Username.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_Username.MaxLength = 128;
            this.textBox_Username.Name = "textBox_Username";
            this.textBox_Username.Size = new System.Drawing.Size(329, 21);
            this.textBox_Username.TabIndex = 21;
            this.textBox_Username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Username_KeyDown);
            // 
            // lblUsername_Lgn
            // 
            this.lblUsername_Lgn.AutoSize = true;
            this.lblUsername_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblUsername_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUsername_Lgn.Location = new System.Drawing.Point(8, 9);
            this.lblUsername_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUsername_Lgn.Name = "lblUsername_Lgn";
            this.lblUsername_Lgn.Size = new System.Drawing.Size(107, 15);
            this.lblUsername_Lgn.TabIndex = 20;
            this.lblUsername_Lgn.Text = "Username / Email";
            // 
            // Menu_Empty
            // 
            this.Menu_Empty.Name = "Menu_Empty";
            this.Menu_Empty.Size = new System.Drawing.Size(61, 4);
            // 
            // panel_PrivateKey
            // 
            this.panel_PrivateKey.BackColor = System.Drawing.Color.Transparent;
            this.panel_PrivateKey.Controls.Add(this.pictSeperator3);
            this.panel_PrivateKey.Controls.Add(this.btnContinue_Lgn);
            this.panel_PrivateKey.Controls.Add(this.textBox_PvtKeyCnf);
            this.panel_PrivateKey.Controls.Add(this.lblWarning_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblNote_Lgn);
            this.panel_PrivateKey.Controls.Add(this.textBox_PvtKey);
            this.panel_PrivateKey.Controls.Add(this.lblPrivateKeyMsg_Lgn);
            this.panel_PrivateKey.Controls.Add(this.rbPrivateKey_Lgn);
            this.panel_PrivateKey.Controls.Add(this.rbDefaultKey_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblDefaultKeyMsg_Lgn);
            this.panel_PrivateKey.Controls.Add(this.lblEncKeyTitle_Lgn);
            this.panel_PrivateKey.Location = new System.Drawing.Point(5, 39);
            this.panel_PrivateKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_PrivateKey.Name = "panel_PrivateKey";
            this.panel_PrivateKey.Size = new System.Drawing.Size(395, 355);
            this.panel_PrivateKey.TabIndex = 23;
            this.panel_PrivateKey.Visible = false;
            this.panel_PrivateKey.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // pictSeperator3
            // 
            this.pictSeperator3.BackColor = System.Drawing.Color.Transparent;
            this.pictSeperator3.Image = global::Backup.Properties.Resources.ide_menuseprtr01;
            this.pictSeperator3.Location = new System.Drawing.Point(20, 280);
            this.pictSeperator3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictSeperator3.Name = "pictSeperator3";
            this.pictSeperator3.Size = new System.Drawing.Size(288, 1);
            this.pictSeperator3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSeperator3.TabIndex = 63;
            this.pictSeperator3.TabStop = false;
            // 
            // btnContinue_Lgn
            // 
            this.btnContinue_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.BorderThicknes = 0;
            this.btnContinue_Lgn.CornerRadius.All = 4;
            this.btnContinue_Lgn.CornerRadius.BottomLeft = 4;
            this.btnContinue_Lgn.CornerRadius.BottomRight = 4;
            this.btnContinue_Lgn.CornerRadius.TopLeft = 4;
            this.btnContinue_Lgn.CornerRadius.TopRight = 4;
            this.btnContinue_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(114)))), ((int)(((byte)(159)))));
            this.btnContinue_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnContinue_Lgn.CustomStyle.EndPoint1 = 0;
            this.btnContinue_Lgn.CustomStyle.EndPoint2 = 0;
            this.btnContinue_Lgn.CustomStyle.HasMultiColor = false;
            this.btnContinue_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnContinue_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(144)))), ((int)(((byte)(196)))));
            this.btnContinue_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.btnContinue_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(236)))), ((int)(((byte)(244)))));
            this.btnContinue_Lgn.FlatAppearance.BorderSize = 0;
            this.btnContinue_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnContinue_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnContinue_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnContinue_Lgn.ForeColor = System.Drawing.SystemColors.Window;
            this.btnContinue_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnContinue_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnContinue_Lgn.ImageStyle.ShowImage = false;
            this.btnContinue_Lgn.Location = new System.Drawing.Point(243, 204);
            this.btnContinue_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnContinue_Lgn.Name = "btnContinue_Lgn";
            this.btnContinue_Lgn.Size = new System.Drawing.Size(90, 30);
            this.btnContinue_Lgn.TabIndex = 37;
            this.btnContinue_Lgn.Text = "&Continue";
            this.btnContinue_Lgn.UseVisualStyleBackColor = true;
            this.btnContinue_Lgn.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // textBox_PvtKeyCnf
            // 
            this.textBox_PvtKeyCnf.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_PvtKeyCnf.Location = new System.Drawing.Point(35, 178);
            this.textBox_PvtKeyCnf.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_PvtKeyCnf.MaxLength = 255;
            this.textBox_PvtKeyCnf.Name = "textBox_PvtKeyCnf";
            this.textBox_PvtKeyCnf.PasswordChar = '*';
            this.textBox_PvtKeyCnf.ShortcutsEnabled = false;
            this.textBox_PvtKeyCnf.Size = new System.Drawing.Size(297, 21);
            this.textBox_PvtKeyCnf.TabIndex = 36;
            this.textBox_PvtKeyCnf.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_PvtKeyCnf_KeyPress);
            this.textBox_PvtKeyCnf.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox_PvtKeyCnf_MouseDown);
            // 
            // lblWarning_Lgn
            // 
            this.lblWarning_Lgn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblWarning_Lgn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblWarning_Lgn.Location = new System.Drawing.Point(14, 291);
            this.lblWarning_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWarning_Lgn.Name = "lblWarning_Lgn";
            this.lblWarning_Lgn.Size = new System.Drawing.Size(361, 60);
            this.lblWarning_Lgn.TabIndex = 34;
            this.lblWarning_Lgn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNote_Lgn
            // 
            this.lblNote_Lgn.AutoSize = true;
            this.lblNote_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblNote_Lgn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNote_Lgn.Location = new System.Drawing.Point(14, 248);
            this.lblNote_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNote_Lgn.MaximumSize = new System.Drawing.Size(320, 0);
            this.lblNote_Lgn.Name = "lblNote_Lgn";
            this.lblNote_Lgn.Size = new System.Drawing.Size(313, 14);
            this.lblNote_Lgn.TabIndex = 33;
            this.lblNote_Lgn.Text = "Note: Files / folders sharing allowed only for default encryption.";
            // 
            // textBox_PvtKey
            // 
            this.textBox_PvtKey.ContextMenuStrip = this.Menu_PvtPaste;
            this.textBox_PvtKey.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_PvtKey.Location = new System.Drawing.Point(35, 152);
            this.textBox_PvtKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.textBox_PvtKey.MaxLength = 255;
            this.textBox_PvtKey.Name = "textBox_PvtKey";
            this.textBox_PvtKey.PasswordChar = '*';
            this.textBox_PvtKey.Size = new System.Drawing.Size(297, 21);
            this.textBox_PvtKey.TabIndex = 32;
            this.textBox_PvtKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_PvtKeyClick);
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
            // lblPrivateKeyMsg_Lgn
            // 
            this.lblPrivateKeyMsg_Lgn.AutoSize = true;
            this.lblPrivateKeyMsg_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblPrivateKeyMsg_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPrivateKeyMsg_Lgn.Location = new System.Drawing.Point(31, 116);
            this.lblPrivateKeyMsg_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPrivateKeyMsg_Lgn.MaximumSize = new System.Drawing.Size(305, 0);
            this.lblPrivateKeyMsg_Lgn.Name = "lblPrivateKeyMsg_Lgn";
            this.lblPrivateKeyMsg_Lgn.Size = new System.Drawing.Size(305, 15);
            this.lblPrivateKeyMsg_Lgn.TabIndex = 31;
            this.lblPrivateKeyMsg_Lgn.Text = "Enter your private encryption key to encrypt all your data";
            // 
            // rbPrivateKey_Lgn
            // 
            this.rbPrivateKey_Lgn.AutoSize = true;
            this.rbPrivateKey_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.rbPrivateKey_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.rbPrivateKey_Lgn.Location = new System.Drawing.Point(14, 92);
            this.rbPrivateKey_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.rbPrivateKey_Lgn.Name = "rbPrivateKey_Lgn";
            this.rbPrivateKey_Lgn.Size = new System.Drawing.Size(142, 19);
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
            this.rbDefaultKey_Lgn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbDefaultKey_Lgn.Location = new System.Drawing.Point(14, 31);
            this.rbDefaultKey_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.rbDefaultKey_Lgn.Name = "rbDefaultKey_Lgn";
            this.rbDefaultKey_Lgn.Size = new System.Drawing.Size(144, 19);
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
            this.lblDefaultKeyMsg_Lgn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDefaultKeyMsg_Lgn.Location = new System.Drawing.Point(31, 56);
            this.lblDefaultKeyMsg_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDefaultKeyMsg_Lgn.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblDefaultKeyMsg_Lgn.Name = "lblDefaultKeyMsg_Lgn";
            this.lblDefaultKeyMsg_Lgn.Size = new System.Drawing.Size(300, 15);
            this.lblDefaultKeyMsg_Lgn.TabIndex = 28;
            this.lblDefaultKeyMsg_Lgn.Text = "BriveDor will set an encryption key to encrypt all your data";
            // 
            // lblEncKeyTitle_Lgn
            // 
            this.lblEncKeyTitle_Lgn.AutoSize = true;
            this.lblEncKeyTitle_Lgn.BackColor = System.Drawing.Color.Transparent;
            this.lblEncKeyTitle_Lgn.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblEncKeyTitle_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblEncKeyTitle_Lgn.Location = new System.Drawing.Point(11, 4);
            this.lblEncKeyTitle_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEncKeyTitle_Lgn.Name = "lblEncKeyTitle_Lgn";
            this.lblEncKeyTitle_Lgn.Size = new System.Drawing.Size(115, 18);
            this.lblEncKeyTitle_Lgn.TabIndex = 27;
            this.lblEncKeyTitle_Lgn.Text = "Encryption Key";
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
            this.panel_DisConnect.Location = new System.Drawing.Point(421, 330);
            this.panel_DisConnect.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_DisConnect.Name = "panel_DisConnect";
            this.panel_DisConnect.Size = new System.Drawing.Size(341, 161);
            this.panel_DisConnect.TabIndex = 24;
            this.panel_DisConnect.Visible = false;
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
            // lblMessage_Old
            // 
            this.lblMessage_Old.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage_Old.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblMessage_Old.ForeColor = System.Drawing.Color.Red;
            this.lblMessage_Old.Location = new System.Drawing.Point(17, 426);
            this.lblMessage_Old.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMessage_Old.Name = "lblMessage_Old";
            this.lblMessage_Old.Size = new System.Drawing.Size(350, 27);
            this.lblMessage_Old.TabIndex = 31;
            this.lblMessage_Old.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pict_close
            // 
            this.pict_close.BackColor = System.Drawing.Color.Transparent;
            this.pict_close.Image = global::Backup.Properties.Resources.ide_ico_miniclose;
            this.pict_close.Location = new System.Drawing.Point(354, 19);
            this.pict_close.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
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
            this.lblMessage_Loginfrm.Location = new System.Drawing.Point(27, 410);
            this.lblMessage_Loginfrm.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMessage_Loginfrm.Name = "lblMessage_Loginfrm";
            this.lblMessage_Loginfrm.Size = new System.Drawing.Size(337, 27);
            this.lblMessage_Loginfrm.TabIndex = 32;
            this.lblMessage_Loginfrm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblMessage_LinkClicked);
            // 
            // pictArrowCap
            // 
            this.pictArrowCap.BackColor = System.Drawing.Color.Transparent;
            this.pictArrowCap.Image = ((System.Drawing.Image)(resources.GetObject("pictArrowCap.Image")));
            this.pictArrowCap.Location = new System.Drawing.Point(258, 3);
            this.pictArrowCap.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictArrowCap.Name = "pictArrowCap";
            this.pictArrowCap.Size = new System.Drawing.Size(41, 11);
            this.pictArrowCap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictArrowCap.TabIndex = 34;
            this.pictArrowCap.TabStop = false;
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
            this.panel_WifiLogin1_Lgn.Location = new System.Drawing.Point(776, 8);
            this.panel_WifiLogin1_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_WifiLogin1_Lgn.Name = "panel_WifiLogin1_Lgn";
            this.panel_WifiLogin1_Lgn.Size = new System.Drawing.Size(360, 216);
            this.panel_WifiLogin1_Lgn.TabIndex = 35;
            this.panel_WifiLogin1_Lgn.Visible = false;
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
            this.btnWifiConnect1_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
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
            this.panel_WifiLogin2_Lgn.Location = new System.Drawing.Point(776, 239);
            this.panel_WifiLogin2_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panel_WifiLogin2_Lgn.Name = "panel_WifiLogin2_Lgn";
            this.panel_WifiLogin2_Lgn.Size = new System.Drawing.Size(360, 360);
            this.panel_WifiLogin2_Lgn.TabIndex = 36;
            this.panel_WifiLogin2_Lgn.Visible = false;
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
            this.btnWifiRefresh_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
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
            this.btnWifiConnect2_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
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
            this.ssoPanel.Controls.Add(this.edit_SSOUser);
            this.ssoPanel.Controls.Add(this.sso_UserName);
            this.ssoPanel.Controls.Add(this.pictureBox4);
            this.ssoPanel.Controls.Add(this.label2);
            this.ssoPanel.Controls.Add(this.normalLogin);
            this.ssoPanel.Controls.Add(this.sso_Progress);
            this.ssoPanel.Controls.Add(this.ssoHelp);
            this.ssoPanel.Controls.Add(this.ssoLoginBtn);
            this.ssoPanel.Controls.Add(this.ssoSignup);
            this.ssoPanel.Controls.Add(this.lbl_ssoUname);
            this.ssoPanel.Location = new System.Drawing.Point(19, 448);
            this.ssoPanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ssoPanel.Name = "ssoPanel";
            this.ssoPanel.Size = new System.Drawing.Size(352, 242);
            this.ssoPanel.TabIndex = 128;
            this.ssoPanel.Visible = false;
            this.ssoPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            // 
            // edit_SSOUser
            // 
            this.edit_SSOUser.Image = global::Backup.Properties.Resources.edit_default;
            this.edit_SSOUser.Location = new System.Drawing.Point(322, 81);
            this.edit_SSOUser.Name = "edit_SSOUser";
            this.edit_SSOUser.Size = new System.Drawing.Size(17, 17);
            this.edit_SSOUser.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.edit_SSOUser.TabIndex = 134;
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
            this.sso_UserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.sso_UserName.Location = new System.Drawing.Point(11, 79);
            this.sso_UserName.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.sso_UserName.MaxLength = 128;
            this.sso_UserName.Name = "sso_UserName";
            this.sso_UserName.Size = new System.Drawing.Size(329, 21);
            this.sso_UserName.TabIndex = 135;
            this.sso_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sso_UsernameKeyDown);
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox4.Image = global::Backup.Properties.Resources.ide_menuseprtr01;
            this.pictureBox4.Location = new System.Drawing.Point(31, 191);
            this.pictureBox4.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(288, 1);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 132;
            this.pictureBox4.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.label2.Location = new System.Drawing.Point(88, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(171, 19);
            this.label2.TabIndex = 131;
            this.label2.Text = "Single Sign-On (SSO)";
            // 
            // normalLogin
            // 
            this.normalLogin.AutoSize = true;
            this.normalLogin.BackColor = System.Drawing.Color.Transparent;
            this.normalLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.normalLogin.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.normalLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.normalLogin.Location = new System.Drawing.Point(11, 153);
            this.normalLogin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.normalLogin.Name = "normalLogin";
            this.normalLogin.Size = new System.Drawing.Size(162, 20);
            this.normalLogin.TabIndex = 133;
            this.normalLogin.Text = "Login to non-SSO account";
            this.normalLogin.UseCompatibleTextRendering = true;
            this.normalLogin.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.normalLogin.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.normalLogin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.normalLogin_MouseUp);
            // 
            // sso_Progress
            // 
            this.sso_Progress.Controls.Add(this.label1);
            this.sso_Progress.Controls.Add(this.pictureBox1);
            this.sso_Progress.Location = new System.Drawing.Point(235, 153);
            this.sso_Progress.Name = "sso_Progress";
            this.sso_Progress.Size = new System.Drawing.Size(117, 25);
            this.sso_Progress.TabIndex = 125;
            this.sso_Progress.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.label1.Location = new System.Drawing.Point(7, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 16);
            this.label1.TabIndex = 39;
            this.label1.Text = "Connecting ";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictureBox1.Location = new System.Drawing.Point(88, 7);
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
            this.ssoHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ssoHelp_MouseDown);
            this.ssoHelp.MouseLeave += new System.EventHandler(this.ssoHelp_MouseLeave);
            this.ssoHelp.MouseHover += new System.EventHandler(this.ssoHelp_MouseHover);
            this.ssoHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ssoHelp_MouseUp);
            // 
            // ssoLoginBtn
            // 
            this.ssoLoginBtn.BackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.BorderThicknes = 0;

            this.ssoLoginBtn.CornerRadius.All = 4;
            this.ssoLoginBtn.CornerRadius.BottomLeft = 4;
            this.ssoLoginBtn.CornerRadius.BottomRight = 4;
            this.ssoLoginBtn.CornerRadius.TopLeft = 4;
            this.ssoLoginBtn.CornerRadius.TopRight = 4;
            this.ssoLoginBtn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(114)))), ((int)(((byte)(159)))));
            this.ssoLoginBtn.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.ssoLoginBtn.CustomStyle.EndPoint1 = 0;
            this.ssoLoginBtn.CustomStyle.EndPoint2 = 0;
            this.ssoLoginBtn.CustomStyle.HasMultiColor = false;
            this.ssoLoginBtn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.ssoLoginBtn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(144)))), ((int)(((byte)(196)))));
            this.ssoLoginBtn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.ssoLoginBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.ssoLoginBtn.FlatAppearance.BorderSize = 0;
            this.ssoLoginBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.ssoLoginBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ssoLoginBtn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ssoLoginBtn.ForeColor = System.Drawing.SystemColors.Window;
            this.ssoLoginBtn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.ssoLoginBtn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.ssoLoginBtn.ImageStyle.ShowImage = false;
            this.ssoLoginBtn.Location = new System.Drawing.Point(250, 146);
            this.ssoLoginBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ssoLoginBtn.Name = "ssoLoginBtn";
            this.ssoLoginBtn.Size = new System.Drawing.Size(90, 30);
            this.ssoLoginBtn.TabIndex = 38;
            this.ssoLoginBtn.Text = "&Login";
            this.ssoLoginBtn.UseVisualStyleBackColor = true;
            this.ssoLoginBtn.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // ssoSignup
            // 
            this.ssoSignup.AutoSize = true;
            this.ssoSignup.BackColor = System.Drawing.Color.Transparent;
            this.ssoSignup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ssoSignup.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ssoSignup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.ssoSignup.Location = new System.Drawing.Point(103, 204);
            this.ssoSignup.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ssoSignup.Name = "ssoSignup";
            this.ssoSignup.Size = new System.Drawing.Size(123, 16);
            this.ssoSignup.TabIndex = 27;
            this.ssoSignup.Text = "Create new account";
            this.ssoSignup.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
            this.ssoSignup.MouseHover += new System.EventHandler(this.Labels_MouseHover);
            this.ssoSignup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
            // 
            // lbl_ssoUname
            // 
            this.lbl_ssoUname.AutoSize = true;
            this.lbl_ssoUname.BackColor = System.Drawing.Color.Transparent;
            this.lbl_ssoUname.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_ssoUname.Location = new System.Drawing.Point(8, 61);
            this.lbl_ssoUname.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_ssoUname.Name = "lbl_ssoUname";
            this.lbl_ssoUname.Size = new System.Drawing.Size(107, 15);
            this.lbl_ssoUname.TabIndex = 20;
            this.lbl_ssoUname.Text = "Username / Email";
            // 
            // Login
            // 
            this.AcceptButton = this.btnLogin_Lgn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1150, 772);
            this.ControlBox = false;
            this.Controls.Add(this.ssoPanel);
            this.Controls.Add(this.panel_WifiLogin2_Lgn);
            this.Controls.Add(this.panel_WifiLogin1_Lgn);
            this.Controls.Add(this.pictArrowCap);
            this.Controls.Add(this.lblMessage_Loginfrm);
            this.Controls.Add(this.lblMessage_Old);
            this.Controls.Add(this.panel_DisConnect);
            this.Controls.Add(this.panel_Login_Lgn);
            this.Controls.Add(this.panel_PrivateKey);
            this.Controls.Add(this.pict_close);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Login";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.Login_Activated);
            this.Load += new System.EventHandler(this.Login_Load);
            this.VisibleChanged += new System.EventHandler(this.Login_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Login_KeyDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
            this.panel_Login_Lgn.ResumeLayout(false);
            this.panel_Login_Lgn.PerformLayout();
            this.flowLoginConnecting.ResumeLayout(false);
            this.flowLoginConnecting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pnlSignInOptions.ResumeLayout(false);
            this.pnlSignInOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctVertical)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctGoogleSignIn)).EndInit();
            this.flowPnlForgotPassword.ResumeLayout(false);
            this.flowPnlForgotPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelp)).EndInit();
            this.Menu_PwdPaste.ResumeLayout(false);
            this.panel_PrivateKey.ResumeLayout(false);
            this.panel_PrivateKey.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictSeperator3)).EndInit();
            this.Menu_PvtPaste.ResumeLayout(false);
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
            ((System.ComponentModel.ISupportInitialize)(this.pictArrowCap)).EndInit();
            this.panel_WifiLogin1_Lgn.ResumeLayout(false);
            this.panel_WifiLogin1_Lgn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).EndInit();
            this.panel_WifiLogin2_Lgn.ResumeLayout(false);
            this.panel_WifiLogin2_Lgn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).EndInit();
            this.ssoPanel.ResumeLayout(false);
            this.ssoPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.sso_Progress.ResumeLayout(false);
            this.sso_Progress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ssoHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
