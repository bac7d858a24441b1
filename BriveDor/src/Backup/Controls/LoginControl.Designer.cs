namespace Backup.Controls
{
    partial class LoginControl
    {
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginControl));
			this.mnu_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.panel_PrivateKey = new System.Windows.Forms.Panel();
			this.panel_PvtKeyCnf = new System.Windows.Forms.Panel();
			this.textBox_PvtKeyCnf = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.panel_PvtKey = new System.Windows.Forms.Panel();
			this.textBox_PvtKey = new System.Windows.Forms.TextBox();
			this.btnCancelPvtKey = new UserControls.CustomButton();
			this.btnContinue_Lgn = new UserControls.CustomButton();
			this.lblPrivateKeyMsg_Lgn = new System.Windows.Forms.Label();
			this.rbPrivateKey_Lgn = new System.Windows.Forms.RadioButton();
			this.rbDefaultKey_Lgn = new System.Windows.Forms.RadioButton();
			this.lblDefaultKeyMsg_Lgn = new System.Windows.Forms.Label();
			this.pic_Help2 = new System.Windows.Forms.PictureBox();
			this.mnu_pvtPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.panel_DisConnect = new System.Windows.Forms.Panel();
			this.pictDisconnectLgn = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblProxySettings_Lgn = new System.Windows.Forms.Label();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblAccSettings_Lgn = new System.Windows.Forms.Label();
			this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblHelp_Lgn = new System.Windows.Forms.Label();
			this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
			this.label_VideoTutorials = new System.Windows.Forms.Label();
			this.lblSendErrReport_Lgn = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pic_ShowBW = new System.Windows.Forms.PictureBox();
			this.pictSeperator2 = new System.Windows.Forms.PictureBox();
			this.pic_Help = new System.Windows.Forms.PictureBox();
			this.pic_Help1 = new System.Windows.Forms.PictureBox();
			this.pic_Help3 = new System.Windows.Forms.PictureBox();
			this.pic_Help4 = new System.Windows.Forms.PictureBox();
			this.lblBWTestProgress_Lgn = new System.Windows.Forms.Label();
			this.lblWifiLabel22 = new System.Windows.Forms.Label();
			this.lblWifiLabel = new System.Windows.Forms.Label();
			this.lblMessage_Loginfrm = new System.Windows.Forms.LinkLabel();
			this.panel_WifiLogin1_Lgn = new System.Windows.Forms.Panel();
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
			this.panel5 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.lblWifiTitle2 = new System.Windows.Forms.Label();
			this.lblWifiConnecting2_Lgn = new System.Windows.Forms.Label();
			this.pictWifiConnecting2_Lgn = new System.Windows.Forms.PictureBox();
			this.btnWifiRefresh_Lgn = new UserControls.CustomButton();
			this.btnWifiConnect2_Lgn = new UserControls.CustomButton();
			this.txtWifiNetworkPassword = new System.Windows.Forms.TextBox();
			this.lblWifiPassword2_Lgn = new System.Windows.Forms.Label();
			this.ssoPanel = new System.Windows.Forms.Panel();
			this.normalLoginPanel = new System.Windows.Forms.Panel();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.normalLogin = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.edit_SSOUser = new System.Windows.Forms.PictureBox();
			this.sso_UserName = new System.Windows.Forms.TextBox();
			this.lblSeperator4 = new System.Windows.Forms.Label();
			this.sso_Progress = new System.Windows.Forms.FlowLayoutPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.ssoLoginBtn = new UserControls.CustomButton();
			this.ssoSignup = new System.Windows.Forms.Label();
			this.lbl_ssoUname = new System.Windows.Forms.Label();
			this.NewAccount = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.NewAccountPanel = new System.Windows.Forms.Panel();
			this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.lblUname_Lgn = new System.Windows.Forms.Label();
			this.lblPassword_Lgn = new System.Windows.Forms.Label();
			this.checkBox_RememberMe_Lgn = new System.Windows.Forms.CheckBox();
			this.flowPnlForgotPassword = new System.Windows.Forms.FlowLayoutPanel();
			this.lblSwitchAcc = new System.Windows.Forms.Label();
			this.lbl_SSO = new System.Windows.Forms.Label();
			this.flowLoginConnecting = new System.Windows.Forms.FlowLayoutPanel();
			this.pictConnecting_Lgn = new System.Windows.Forms.PictureBox();
			this.lblSeperator3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.picSwitchUser = new System.Windows.Forms.PictureBox();
			this.textBox_Username = new System.Windows.Forms.TextBox();
			this.cmbUserNames = new System.Windows.Forms.ComboBox();
			this.panel_pwd = new System.Windows.Forms.Panel();
			this.textBox_Password = new System.Windows.Forms.TextBox();
			this.lblCommonHeader = new System.Windows.Forms.Label();
			this.lblConnecting_Lgn = new System.Windows.Forms.Label();
			this.lblForgotPassword_Lgn = new System.Windows.Forms.Label();
			this.panel_Login_Lgn = new System.Windows.Forms.Panel();
			this.buttonCloseConnecting_Lgn = new System.Windows.Forms.PictureBox();
			this.sso_Panel = new System.Windows.Forms.Panel();
			this.ssoIcon = new System.Windows.Forms.PictureBox();
			this.btnLogin_Lgn = new UserControls.CustomButton();
			this.lgnMultiAccCancel = new UserControls.CustomButton();
			this.privateKeyBottomPanel = new System.Windows.Forms.Panel();
			this.label9 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.GoogleSigninButton = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.timer_LoginCheck = new System.Windows.Forms.Timer(this.components);
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.OtpWindowNote = new System.Windows.Forms.Panel();
			this.otpinfo4 = new System.Windows.Forms.Label();
			this.otpinfo3 = new System.Windows.Forms.Label();
			this.OtpInfo2 = new System.Windows.Forms.Label();
			this.pictureBox8 = new System.Windows.Forms.PictureBox();
			this.OtpInfo1 = new System.Windows.Forms.Label();
			this.OtpInfo5 = new System.Windows.Forms.Label();
			this.button_CancelSSOSignIN = new System.Windows.Forms.PictureBox();
			this.panel_PrivateKey.SuspendLayout();
			this.panel_PvtKeyCnf.SuspendLayout();
			this.panel_PvtKey.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help2)).BeginInit();
			this.panel_DisConnect.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			this.flowLayoutPanel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_ShowBW)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictSeperator2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help4)).BeginInit();
			this.panel_WifiLogin1_Lgn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).BeginInit();
			this.panel_WifiLogin2_Lgn.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).BeginInit();
			this.ssoPanel.SuspendLayout();
			this.normalLoginPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).BeginInit();
			this.sso_Progress.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.NewAccountPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
			this.flowLoginConnecting.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSwitchUser)).BeginInit();
			this.panel_pwd.SuspendLayout();
			this.panel_Login_Lgn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonCloseConnecting_Lgn)).BeginInit();
			this.sso_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ssoIcon)).BeginInit();
			this.privateKeyBottomPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GoogleSigninButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.OtpWindowNote.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.button_CancelSSOSignIN)).BeginInit();
			this.SuspendLayout();
			// 
			// mnu_Paste
			// 
			this.mnu_Paste.Image = (System.Drawing.Image)(Backup.Properties.Resources.paste);
			this.mnu_Paste.Name = "mnu_Paste";
			this.mnu_Paste.Size = new System.Drawing.Size(102, 22);
			this.mnu_Paste.Text = "Paste";
			this.mnu_Paste.Click += new System.EventHandler(this.mnu_Paste_Click);
			// 
			// panel_PrivateKey
			// 
			this.panel_PrivateKey.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.panel_PrivateKey.Controls.Add(this.panel_PvtKeyCnf);
			this.panel_PrivateKey.Controls.Add(this.label6);
			this.panel_PrivateKey.Controls.Add(this.label5);
			this.panel_PrivateKey.Controls.Add(this.panel_PvtKey);
			this.panel_PrivateKey.Controls.Add(this.btnCancelPvtKey);
			this.panel_PrivateKey.Controls.Add(this.btnContinue_Lgn);
			this.panel_PrivateKey.Controls.Add(this.lblPrivateKeyMsg_Lgn);
			this.panel_PrivateKey.Controls.Add(this.rbPrivateKey_Lgn);
			this.panel_PrivateKey.Controls.Add(this.rbDefaultKey_Lgn);
			this.panel_PrivateKey.Controls.Add(this.lblDefaultKeyMsg_Lgn);
			this.panel_PrivateKey.Controls.Add(this.pic_Help2);
			this.panel_PrivateKey.Location = new System.Drawing.Point(5, 23);
			this.panel_PrivateKey.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panel_PrivateKey.Name = "panel_PrivateKey";
			this.panel_PrivateKey.Size = new System.Drawing.Size(623, 407);
			this.panel_PrivateKey.TabIndex = 23;
			this.panel_PrivateKey.Visible = false;
			this.panel_PrivateKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			this.panel_PrivateKey.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
			// 
			// panel_PvtKeyCnf
			// 
			this.panel_PvtKeyCnf.BackColor = System.Drawing.Color.White;
			this.panel_PvtKeyCnf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel_PvtKeyCnf.Controls.Add(this.textBox_PvtKeyCnf);
			this.panel_PvtKeyCnf.Location = new System.Drawing.Point(108, 251);
			this.panel_PvtKeyCnf.Name = "panel_PvtKeyCnf";
			this.panel_PvtKeyCnf.Size = new System.Drawing.Size(410, 35);
			this.panel_PvtKeyCnf.TabIndex = 141;
			// 
			// textBox_PvtKeyCnf
			// 
			this.textBox_PvtKeyCnf.BackColor = System.Drawing.SystemColors.Window;
			this.textBox_PvtKeyCnf.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox_PvtKeyCnf.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.textBox_PvtKeyCnf.ForeColor = System.Drawing.Color.Black;
			this.textBox_PvtKeyCnf.Location = new System.Drawing.Point(4, 8);
			this.textBox_PvtKeyCnf.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.textBox_PvtKeyCnf.MaxLength = 255;
			this.textBox_PvtKeyCnf.Name = "textBox_PvtKeyCnf";
			this.textBox_PvtKeyCnf.PasswordChar = '*';
			this.textBox_PvtKeyCnf.Size = new System.Drawing.Size(402, 17);
			this.textBox_PvtKeyCnf.TabIndex = 32;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label6.Location = new System.Drawing.Point(74, 47);
			this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(519, 25);
			this.label6.TabIndex = 147;
			this.label6.Text = "Authenticate your data by choosing default encryption or your own private encrypt" +
    "ion key";
			// 
			// label5
			// 
			this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
			this.label5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.label5.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label5.Location = new System.Drawing.Point(180, 4);
			this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(260, 30);
			this.label5.TabIndex = 146;
			this.label5.Text = "Encryption Key";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel_PvtKey
			// 
			this.panel_PvtKey.BackColor = System.Drawing.Color.White;
			this.panel_PvtKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel_PvtKey.Controls.Add(this.textBox_PvtKey);
			this.panel_PvtKey.Location = new System.Drawing.Point(108, 197);
			this.panel_PvtKey.Name = "panel_PvtKey";
			this.panel_PvtKey.Size = new System.Drawing.Size(410, 35);
			this.panel_PvtKey.TabIndex = 140;
			// 
			// textBox_PvtKey
			// 
			this.textBox_PvtKey.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox_PvtKey.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.textBox_PvtKey.ForeColor = System.Drawing.Color.LightGray;
			this.textBox_PvtKey.Location = new System.Drawing.Point(4, 8);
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
			this.btnCancelPvtKey.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnCancelPvtKey.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
			this.btnCancelPvtKey.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnCancelPvtKey.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnCancelPvtKey.CustomStyle.EndPoint1 = 0;
			this.btnCancelPvtKey.CustomStyle.EndPoint2 = 0;
			this.btnCancelPvtKey.CustomStyle.HasMultiColor = false;
			this.btnCancelPvtKey.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnCancelPvtKey.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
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
			this.btnCancelPvtKey.Location = new System.Drawing.Point(334, 318);
			this.btnCancelPvtKey.Margin = new System.Windows.Forms.Padding(0);
			this.btnCancelPvtKey.Name = "btnCancelPvtKey";
			this.btnCancelPvtKey.Size = new System.Drawing.Size(128, 27);
			this.btnCancelPvtKey.TabIndex = 138;
			this.btnCancelPvtKey.Text = "Ca&ncel";
			this.btnCancelPvtKey.UseVisualStyleBackColor = true;
			this.btnCancelPvtKey.Click += new System.EventHandler(this.btnCancelPvtKey_Click);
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
			this.btnContinue_Lgn.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.btnContinue_Lgn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnContinue_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnContinue_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnContinue_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnContinue_Lgn.CustomStyle.EndPoint1 = 0;
			this.btnContinue_Lgn.CustomStyle.EndPoint2 = 0;
			this.btnContinue_Lgn.CustomStyle.HasMultiColor = false;
			this.btnContinue_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.btnContinue_Lgn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
			this.btnContinue_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.btnContinue_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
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
			this.btnContinue_Lgn.Location = new System.Drawing.Point(164, 318);
			this.btnContinue_Lgn.Margin = new System.Windows.Forms.Padding(0);
			this.btnContinue_Lgn.Name = "btnContinue_Lgn";
			this.btnContinue_Lgn.Size = new System.Drawing.Size(128, 27);
			this.btnContinue_Lgn.TabIndex = 37;
			this.btnContinue_Lgn.Text = "&Continue";
			this.btnContinue_Lgn.UseVisualStyleBackColor = true;
			this.btnContinue_Lgn.Click += new System.EventHandler(this.btnContinue_Click);
			// 
			// lblPrivateKeyMsg_Lgn
			// 
			this.lblPrivateKeyMsg_Lgn.AutoSize = true;
			this.lblPrivateKeyMsg_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.lblPrivateKeyMsg_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblPrivateKeyMsg_Lgn.Location = new System.Drawing.Point(105, 164);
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
			this.rbPrivateKey_Lgn.Location = new System.Drawing.Point(88, 141);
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
			this.rbDefaultKey_Lgn.Location = new System.Drawing.Point(88, 83);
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
			this.lblDefaultKeyMsg_Lgn.Location = new System.Drawing.Point(105, 111);
			this.lblDefaultKeyMsg_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblDefaultKeyMsg_Lgn.MaximumSize = new System.Drawing.Size(450, 0);
			this.lblDefaultKeyMsg_Lgn.Name = "lblDefaultKeyMsg_Lgn";
			this.lblDefaultKeyMsg_Lgn.Size = new System.Drawing.Size(327, 16);
			this.lblDefaultKeyMsg_Lgn.TabIndex = 28;
			this.lblDefaultKeyMsg_Lgn.Text = "BriveDor will set an encryption key to encrypt all your data";
			// 
			// pic_Help2
			// 
			this.pic_Help2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_Help2.BackColor = System.Drawing.Color.Transparent;
			this.pic_Help2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_Help2.Image = global::Backup.Properties.Resources.help_icon1;
			this.pic_Help2.Location = new System.Drawing.Point(492, 5);
			this.pic_Help2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 3);
			this.pic_Help2.Name = "pic_Help2";
			this.pic_Help2.Size = new System.Drawing.Size(32, 32);
			this.pic_Help2.TabIndex = 2;
			this.pic_Help2.TabStop = false;
			this.pic_Help2.Click += new System.EventHandler(this.LoginHelpIconClick);
			this.pic_Help2.MouseHover += new System.EventHandler(this.pic_Help_MouseHover);
			// 
			// mnu_pvtPaste
			// 
			this.mnu_pvtPaste.Image = (System.Drawing.Image)(Backup.Properties.Resources.paste);
			this.mnu_pvtPaste.Name = "mnu_pvtPaste";
			this.mnu_pvtPaste.Size = new System.Drawing.Size(102, 22);
			this.mnu_pvtPaste.Text = "Paste";
			this.mnu_pvtPaste.Click += new System.EventHandler(this.mnu_pvtPaste_Click);
			// 
			// panel_DisConnect
			// 
			this.panel_DisConnect.AutoSize = true;
			this.panel_DisConnect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.panel_DisConnect.Controls.Add(this.pictDisconnectLgn);
			this.panel_DisConnect.Controls.Add(this.flowLayoutPanel1);
			this.panel_DisConnect.Controls.Add(this.pictureBox3);
			this.panel_DisConnect.Controls.Add(this.pictureBox2);
			this.panel_DisConnect.Controls.Add(this.pic_ShowBW);
			this.panel_DisConnect.Controls.Add(this.pictSeperator2);
			this.panel_DisConnect.Location = new System.Drawing.Point(518, 448);
			this.panel_DisConnect.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panel_DisConnect.Name = "panel_DisConnect";
			this.panel_DisConnect.Size = new System.Drawing.Size(208, 234);
			this.panel_DisConnect.TabIndex = 24;
			this.panel_DisConnect.Visible = false;
			this.panel_DisConnect.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_DisConnect_Paint);
			this.panel_DisConnect.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			this.panel_DisConnect.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
			// 
			// pictDisconnectLgn
			// 
			this.pictDisconnectLgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(252)))), ((int)(((byte)(254)))));
			this.pictDisconnectLgn.FlatAppearance.BorderSize = 0;
			this.pictDisconnectLgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pictDisconnectLgn.Image = (System.Drawing.Image)(Backup.Properties.Resources.logout_icon);
			this.pictDisconnectLgn.Location = new System.Drawing.Point(5, 200);
			this.pictDisconnectLgn.Name = "pictDisconnectLgn";
			this.pictDisconnectLgn.Size = new System.Drawing.Size(120, 29);
			this.pictDisconnectLgn.TabIndex = 64;
			this.pictDisconnectLgn.TabStop = false;
			this.pictDisconnectLgn.Text = "Disconnect";
			this.pictDisconnectLgn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.pictDisconnectLgn.UseVisualStyleBackColor = true;
			this.pictDisconnectLgn.MouseLeave += new System.EventHandler(this.pictDisconnect_MouseLeave);
			this.pictDisconnectLgn.MouseHover += new System.EventHandler(this.pictDisconnect_MouseHover);
			this.pictDisconnectLgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictDisconnect_MouseUp);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.Controls.Add(this.lblProxySettings_Lgn);
			this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
			this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel3);
			this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel4);
			this.flowLayoutPanel1.Controls.Add(this.lblSendErrReport_Lgn);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 7);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(145, 163);
			this.flowLayoutPanel1.TabIndex = 63;
			// 
			// lblProxySettings_Lgn
			// 
			this.lblProxySettings_Lgn.AutoSize = true;
			this.lblProxySettings_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblProxySettings_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblProxySettings_Lgn.ForeColor = System.Drawing.Color.Black;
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
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.Controls.Add(this.lblAccSettings_Lgn);
			this.flowLayoutPanel2.Location = new System.Drawing.Point(2, 31);
			this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(110, 33);
			this.flowLayoutPanel2.TabIndex = 74;
			// 
			// lblAccSettings_Lgn
			// 
			this.lblAccSettings_Lgn.AutoSize = true;
			this.lblAccSettings_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblAccSettings_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblAccSettings_Lgn.ForeColor = System.Drawing.Color.Black;
			this.lblAccSettings_Lgn.Location = new System.Drawing.Point(0, 17);
			this.lblAccSettings_Lgn.Margin = new System.Windows.Forms.Padding(0, 17, 2, 0);
			this.lblAccSettings_Lgn.Name = "lblAccSettings_Lgn";
			this.lblAccSettings_Lgn.Size = new System.Drawing.Size(108, 16);
			this.lblAccSettings_Lgn.TabIndex = 47;
			this.lblAccSettings_Lgn.Text = "Account Settings";
			this.lblAccSettings_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
			this.lblAccSettings_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
			this.lblAccSettings_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
			this.lblAccSettings_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
			// 
			// flowLayoutPanel3
			// 
			this.flowLayoutPanel3.AutoSize = true;
			this.flowLayoutPanel3.Controls.Add(this.lblHelp_Lgn);
			this.flowLayoutPanel3.Location = new System.Drawing.Point(2, 64);
			this.flowLayoutPanel3.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			this.flowLayoutPanel3.Size = new System.Drawing.Size(77, 31);
			this.flowLayoutPanel3.TabIndex = 75;
			// 
			// lblHelp_Lgn
			// 
			this.lblHelp_Lgn.AutoSize = true;
			this.lblHelp_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblHelp_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblHelp_Lgn.ForeColor = System.Drawing.Color.Black;
			this.lblHelp_Lgn.Location = new System.Drawing.Point(0, 15);
			this.lblHelp_Lgn.Margin = new System.Windows.Forms.Padding(0, 15, 2, 0);
			this.lblHelp_Lgn.Name = "lblHelp_Lgn";
			this.lblHelp_Lgn.Size = new System.Drawing.Size(75, 16);
			this.lblHelp_Lgn.TabIndex = 49;
			this.lblHelp_Lgn.Text = "Online Help";
			this.lblHelp_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
			this.lblHelp_Lgn.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
			this.lblHelp_Lgn.MouseHover += new System.EventHandler(this.Labels_MouseHover);
			this.lblHelp_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
			// 
			// flowLayoutPanel4
			// 
			this.flowLayoutPanel4.AutoSize = true;
			this.flowLayoutPanel4.Controls.Add(this.label_VideoTutorials);
			this.flowLayoutPanel4.Location = new System.Drawing.Point(2, 95);
			this.flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.flowLayoutPanel4.Name = "flowLayoutPanel4";
			this.flowLayoutPanel4.Size = new System.Drawing.Size(96, 33);
			this.flowLayoutPanel4.TabIndex = 76;
			// 
			// label_VideoTutorials
			// 
			this.label_VideoTutorials.AutoSize = true;
			this.label_VideoTutorials.Cursor = System.Windows.Forms.Cursors.Hand;
			this.label_VideoTutorials.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label_VideoTutorials.ForeColor = System.Drawing.Color.Black;
			this.label_VideoTutorials.Location = new System.Drawing.Point(0, 17);
			this.label_VideoTutorials.Margin = new System.Windows.Forms.Padding(0, 17, 2, 0);
			this.label_VideoTutorials.Name = "label_VideoTutorials";
			this.label_VideoTutorials.Size = new System.Drawing.Size(94, 16);
			this.label_VideoTutorials.TabIndex = 71;
			this.label_VideoTutorials.Text = "Video Tutorials";
			this.label_VideoTutorials.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
			this.label_VideoTutorials.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
			this.label_VideoTutorials.MouseHover += new System.EventHandler(this.Labels_MouseHover);
			this.label_VideoTutorials.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
			// 
			// lblSendErrReport_Lgn
			// 
			this.lblSendErrReport_Lgn.AutoSize = true;
			this.lblSendErrReport_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblSendErrReport_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblSendErrReport_Lgn.ForeColor = System.Drawing.Color.Black;
			this.lblSendErrReport_Lgn.Location = new System.Drawing.Point(2, 145);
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
			// pictureBox3
			// 
			this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox3.Image = (System.Drawing.Image)(Backup.Properties.Resources.new_window_icon);
			this.pictureBox3.Location = new System.Drawing.Point(138, 122);
			this.pictureBox3.Margin = new System.Windows.Forms.Padding(40, 17, 2, 3);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(11, 11);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox3.TabIndex = 73;
			this.pictureBox3.TabStop = false;
			this.pictureBox3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VideoTutorialsClick);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox2.Image = (System.Drawing.Image)(Backup.Properties.Resources.new_window_icon);
			this.pictureBox2.Location = new System.Drawing.Point(138, 90);
			this.pictureBox2.Margin = new System.Windows.Forms.Padding(59, 17, 2, 3);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(11, 11);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 72;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnlineHelpClick);
			// 
			// pic_ShowBW
			// 
			this.pic_ShowBW.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_ShowBW.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_ShowBW.Image = (System.Drawing.Image)(Backup.Properties.Resources.new_window_icon);
			this.pic_ShowBW.Location = new System.Drawing.Point(160, 60);
			this.pic_ShowBW.Margin = new System.Windows.Forms.Padding(0);
			this.pic_ShowBW.Name = "pic_ShowBW";
			this.pic_ShowBW.Size = new System.Drawing.Size(11, 11);
			this.pic_ShowBW.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pic_ShowBW.TabIndex = 70;
			this.pic_ShowBW.TabStop = false;
			this.pic_ShowBW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AccountSettingsClick);
			// 
			// pictSeperator2
			// 
			this.pictSeperator2.BackColor = System.Drawing.Color.Transparent;
			this.pictSeperator2.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_menuseprtr01);
			this.pictSeperator2.Location = new System.Drawing.Point(9, 190);
			this.pictSeperator2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.pictSeperator2.Name = "pictSeperator2";
			this.pictSeperator2.Size = new System.Drawing.Size(180, 1);
			this.pictSeperator2.TabIndex = 62;
			this.pictSeperator2.TabStop = false;
			// 
			// pic_Help
			// 
			this.pic_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_Help.BackColor = System.Drawing.Color.Transparent;
			this.pic_Help.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_Help.Image = (System.Drawing.Image)(Backup.Properties.Resources.help_icon1);
			this.pic_Help.Location = new System.Drawing.Point(430, 52);
			this.pic_Help.Margin = new System.Windows.Forms.Padding(2, 2, 2, 3);
			this.pic_Help.Name = "pic_Help";
			this.pic_Help.Size = new System.Drawing.Size(32, 32);
			this.pic_Help.TabIndex = 2;
			this.pic_Help.TabStop = false;
			this.pic_Help.Visible = false;
			this.pic_Help.Click += new System.EventHandler(this.LoginHelpIconClick);
			this.pic_Help.MouseHover += new System.EventHandler(this.pic_Help_MouseHover);
			// 
			// pic_Help1
			// 
			this.pic_Help1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_Help1.BackColor = System.Drawing.Color.Transparent;
			this.pic_Help1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_Help1.Image = (System.Drawing.Image)(Backup.Properties.Resources.help_icon1);
			this.pic_Help1.Location = new System.Drawing.Point(430, 22);
			this.pic_Help1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 3);
			this.pic_Help1.Name = "pic_Help1";
			this.pic_Help1.Size = new System.Drawing.Size(32, 32);
			this.pic_Help1.TabIndex = 2;
			this.pic_Help1.TabStop = false;
			this.pic_Help1.Click += new System.EventHandler(this.LoginHelpIconClick);
			this.pic_Help1.MouseHover += new System.EventHandler(this.pic_Help_MouseHover);
			// 
			// pic_Help3
			// 
			this.pic_Help3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_Help3.BackColor = System.Drawing.Color.Transparent;
			this.pic_Help3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_Help3.Image = (System.Drawing.Image)(Backup.Properties.Resources.help_icon1);
			this.pic_Help3.Location = new System.Drawing.Point(315, 0);
			this.pic_Help3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 3);
			this.pic_Help3.Name = "pic_Help3";
			this.pic_Help3.Size = new System.Drawing.Size(32, 32);
			this.pic_Help3.TabIndex = 2;
			this.pic_Help3.TabStop = false;
			this.pic_Help3.Click += new System.EventHandler(this.LoginHelpIconClick);
			this.pic_Help3.MouseHover += new System.EventHandler(this.pic_Help_MouseHover);
			// 
			// pic_Help4
			// 
			this.pic_Help4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pic_Help4.BackColor = System.Drawing.Color.Transparent;
			this.pic_Help4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pic_Help4.Image = (System.Drawing.Image)(Backup.Properties.Resources.help_icon1);
			this.pic_Help4.Location = new System.Drawing.Point(350, 5);
			this.pic_Help4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 3);
			this.pic_Help4.Name = "pic_Help4";
			this.pic_Help4.Size = new System.Drawing.Size(32, 32);
			this.pic_Help4.TabIndex = 2;
			this.pic_Help4.TabStop = false;
			this.pic_Help4.Click += new System.EventHandler(this.LoginHelpIconClick);
			this.pic_Help4.MouseHover += new System.EventHandler(this.pic_Help_MouseHover);
			// 
			// lblBWTestProgress_Lgn
			// 
			this.lblBWTestProgress_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblBWTestProgress_Lgn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblBWTestProgress_Lgn.ForeColor = System.Drawing.Color.Red;
			this.lblBWTestProgress_Lgn.Location = new System.Drawing.Point(-100, 26);
			this.lblBWTestProgress_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblBWTestProgress_Lgn.Name = "lblBWTestProgress_Lgn";
			this.lblBWTestProgress_Lgn.Size = new System.Drawing.Size(207, 33);
			this.lblBWTestProgress_Lgn.TabIndex = 60;
			this.lblBWTestProgress_Lgn.Text = "Speed test is underway...";
			this.lblBWTestProgress_Lgn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblBWTestProgress_Lgn.Visible = false;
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
			// lblMessage_Loginfrm
			// 
			this.lblMessage_Loginfrm.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage_Loginfrm.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblMessage_Loginfrm.ForeColor = System.Drawing.Color.Red;
			this.lblMessage_Loginfrm.Location = new System.Drawing.Point(14, 463);
			this.lblMessage_Loginfrm.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblMessage_Loginfrm.Name = "lblMessage_Loginfrm";
			this.lblMessage_Loginfrm.Size = new System.Drawing.Size(425, 32);
			this.lblMessage_Loginfrm.TabIndex = 5;
			this.lblMessage_Loginfrm.TabStop = true;
			this.lblMessage_Loginfrm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblMessage_LinkClicked);
			// 
			// panel_WifiLogin1_Lgn
			// 
			this.panel_WifiLogin1_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiTitle1);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiConnecting1_Lgn);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.pictWifiConnecting1_Lgn);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.btnWifiConnect1_Lgn);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.txtWifiPassword);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiPassword_Lgn);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.txtWifiUsername);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.lblWifiUsername_Lgn);
			this.panel_WifiLogin1_Lgn.Controls.Add(this.pic_Help3);
			this.panel_WifiLogin1_Lgn.Location = new System.Drawing.Point(907, 8);
			this.panel_WifiLogin1_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panel_WifiLogin1_Lgn.Name = "panel_WifiLogin1_Lgn";
			this.panel_WifiLogin1_Lgn.Size = new System.Drawing.Size(400, 216);
			this.panel_WifiLogin1_Lgn.TabIndex = 35;
			this.panel_WifiLogin1_Lgn.Visible = false;
			this.panel_WifiLogin1_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			// 
			// lblWifiTitle1
			// 
			this.lblWifiTitle1.AutoSize = true;
			this.lblWifiTitle1.BackColor = System.Drawing.Color.Transparent;
			this.lblWifiTitle1.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblWifiTitle1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblWifiTitle1.Location = new System.Drawing.Point(28, 5);
			this.lblWifiTitle1.Name = "lblWifiTitle1";
			this.lblWifiTitle1.Size = new System.Drawing.Size(269, 25);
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
			this.pictWifiConnecting1_Lgn.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_connecting2);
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
			this.btnWifiConnect1_Lgn.CornerRadius.All = 0;
			this.btnWifiConnect1_Lgn.CornerRadius.BottomLeft = 0;
			this.btnWifiConnect1_Lgn.CornerRadius.BottomRight = 0;
			this.btnWifiConnect1_Lgn.CornerRadius.TopLeft = 0;
			this.btnWifiConnect1_Lgn.CornerRadius.TopRight = 0;
			this.btnWifiConnect1_Lgn.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.btnWifiConnect1_Lgn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiConnect1_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiConnect1_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnWifiConnect1_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnWifiConnect1_Lgn.CustomStyle.EndPoint1 = 0;
			this.btnWifiConnect1_Lgn.CustomStyle.EndPoint2 = 0;
			this.btnWifiConnect1_Lgn.CustomStyle.HasMultiColor = false;
			this.btnWifiConnect1_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.btnWifiConnect1_Lgn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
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
			this.btnWifiConnect1_Lgn.Margin = new System.Windows.Forms.Padding(0);
			this.btnWifiConnect1_Lgn.Name = "btnWifiConnect1_Lgn";
			this.btnWifiConnect1_Lgn.Size = new System.Drawing.Size(80, 27);
			this.btnWifiConnect1_Lgn.TabIndex = 38;
			this.btnWifiConnect1_Lgn.Text = "&Connect";
			this.btnWifiConnect1_Lgn.UseVisualStyleBackColor = true;
			this.btnWifiConnect1_Lgn.Click += new System.EventHandler(this.btnWifiConnect1_Lgn_Click);
			// 
			// txtWifiPassword
			// 
			this.txtWifiPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.txtWifiPassword.Location = new System.Drawing.Point(11, 126);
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
			this.lblWifiPassword_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblWifiPassword_Lgn.Location = new System.Drawing.Point(8, 103);
			this.lblWifiPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblWifiPassword_Lgn.Name = "lblWifiPassword_Lgn";
			this.lblWifiPassword_Lgn.Size = new System.Drawing.Size(116, 16);
			this.lblWifiPassword_Lgn.TabIndex = 22;
			this.lblWifiPassword_Lgn.Text = "Device Password";
			// 
			// txtWifiUsername
			// 
			this.txtWifiUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.txtWifiUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.txtWifiUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.txtWifiUsername.Location = new System.Drawing.Point(11, 70);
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
			this.lblWifiUsername_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblWifiUsername_Lgn.Location = new System.Drawing.Point(8, 48);
			this.lblWifiUsername_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblWifiUsername_Lgn.Name = "lblWifiUsername_Lgn";
			this.lblWifiUsername_Lgn.Size = new System.Drawing.Size(119, 16);
			this.lblWifiUsername_Lgn.TabIndex = 20;
			this.lblWifiUsername_Lgn.Text = "Device Username";
			// 
			// panel_WifiLogin2_Lgn
			// 
			this.panel_WifiLogin2_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.panel_WifiLogin2_Lgn.Controls.Add(this.listBox_WifiList);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.panel5);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.panel4);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.lblWifiConnecting2_Lgn);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.pictWifiConnecting2_Lgn);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.btnWifiRefresh_Lgn);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.btnWifiConnect2_Lgn);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.txtWifiNetworkPassword);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.lblWifiPassword2_Lgn);
			this.panel_WifiLogin2_Lgn.Controls.Add(this.pic_Help4);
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
			this.listBox_WifiList.Location = new System.Drawing.Point(6, 58);
			this.listBox_WifiList.Name = "listBox_WifiList";
			this.listBox_WifiList.Size = new System.Drawing.Size(350, 184);
			this.listBox_WifiList.TabIndex = 133;
			this.listBox_WifiList.SelectedIndexChanged += new System.EventHandler(this.listBox_WifiList_SelectedIndexChanged);
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.White;
			this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel5.Controls.Add(this.label3);
			this.panel5.Enabled = false;
			this.panel5.Location = new System.Drawing.Point(6, 36);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(350, 22);
			this.panel5.TabIndex = 135;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(0, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(140, 15);
			this.label3.TabIndex = 0;
			this.label3.Text = "Available Wi-Fi networks";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.pictureBox5);
			this.panel4.Controls.Add(this.lblWifiTitle2);
			this.panel4.Location = new System.Drawing.Point(3, 7);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(350, 26);
			this.panel4.TabIndex = 134;
			// 
			// pictureBox5
			// 
			this.pictureBox5.Image = (System.Drawing.Image)(Backup.Properties.Resources.refresh_login_icon);
			this.pictureBox5.Location = new System.Drawing.Point(329, 4);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(18, 18);
			this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox5.TabIndex = 131;
			this.pictureBox5.TabStop = false;
			this.pictureBox5.Click += new System.EventHandler(this.btnWifiRefresh_Lgn_Click);
			// 
			// lblWifiTitle2
			// 
			this.lblWifiTitle2.AutoSize = true;
			this.lblWifiTitle2.BackColor = System.Drawing.Color.Transparent;
			this.lblWifiTitle2.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblWifiTitle2.ForeColor = System.Drawing.Color.Black;
			this.lblWifiTitle2.Location = new System.Drawing.Point(3, 4);
			this.lblWifiTitle2.Name = "lblWifiTitle2";
			this.lblWifiTitle2.Size = new System.Drawing.Size(222, 18);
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
			this.pictWifiConnecting2_Lgn.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_connecting2);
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
			this.btnWifiRefresh_Lgn.CornerRadius.All = 0;
			this.btnWifiRefresh_Lgn.CornerRadius.BottomLeft = 0;
			this.btnWifiRefresh_Lgn.CornerRadius.BottomRight = 0;
			this.btnWifiRefresh_Lgn.CornerRadius.TopLeft = 0;
			this.btnWifiRefresh_Lgn.CornerRadius.TopRight = 0;
			this.btnWifiRefresh_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
			this.btnWifiRefresh_Lgn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiRefresh_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiRefresh_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnWifiRefresh_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnWifiRefresh_Lgn.CustomStyle.EndPoint1 = 0;
			this.btnWifiRefresh_Lgn.CustomStyle.EndPoint2 = 0;
			this.btnWifiRefresh_Lgn.CustomStyle.HasMultiColor = false;
			this.btnWifiRefresh_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.btnWifiRefresh_Lgn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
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
			this.btnWifiConnect2_Lgn.CornerRadius.All = 0;
			this.btnWifiConnect2_Lgn.CornerRadius.BottomLeft = 0;
			this.btnWifiConnect2_Lgn.CornerRadius.BottomRight = 0;
			this.btnWifiConnect2_Lgn.CornerRadius.TopLeft = 0;
			this.btnWifiConnect2_Lgn.CornerRadius.TopRight = 0;
			this.btnWifiConnect2_Lgn.CustomStyle.BorderColor = System.Drawing.Color.Empty;
			this.btnWifiConnect2_Lgn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiConnect2_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnWifiConnect2_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnWifiConnect2_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnWifiConnect2_Lgn.CustomStyle.EndPoint1 = 0;
			this.btnWifiConnect2_Lgn.CustomStyle.EndPoint2 = 0;
			this.btnWifiConnect2_Lgn.CustomStyle.HasMultiColor = false;
			this.btnWifiConnect2_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.btnWifiConnect2_Lgn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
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
			this.ssoPanel.Controls.Add(this.button_CancelSSOSignIN);
			this.ssoPanel.Controls.Add(this.normalLoginPanel);
			this.ssoPanel.Controls.Add(this.label4);
			this.ssoPanel.Controls.Add(this.label1);
			this.ssoPanel.Controls.Add(this.panel3);
			this.ssoPanel.Controls.Add(this.lblSeperator4);
			this.ssoPanel.Controls.Add(this.sso_Progress);
			this.ssoPanel.Controls.Add(this.ssoLoginBtn);
			this.ssoPanel.Controls.Add(this.ssoSignup);
			this.ssoPanel.Controls.Add(this.lbl_ssoUname);
			this.ssoPanel.Controls.Add(this.pic_Help1);
			this.ssoPanel.Location = new System.Drawing.Point(14, 445);
			this.ssoPanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.ssoPanel.Name = "ssoPanel";
			this.ssoPanel.Size = new System.Drawing.Size(500, 370);
			this.ssoPanel.TabIndex = 128;
			this.ssoPanel.Visible = false;
			this.ssoPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			this.ssoPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
			// 
			// normalLoginPanel
			// 
			this.normalLoginPanel.Controls.Add(this.pictureBox6);
			this.normalLoginPanel.Controls.Add(this.normalLogin);
			this.normalLoginPanel.Location = new System.Drawing.Point(37, 203);
			this.normalLoginPanel.Name = "normalLoginPanel";
			this.normalLoginPanel.Size = new System.Drawing.Size(220, 27);
			this.normalLoginPanel.TabIndex = 139;
			// 
			// pictureBox6
			// 
			this.pictureBox6.Image = (System.Drawing.Image)(Backup.Properties.Resources.sso_login_icon);
			this.pictureBox6.Location = new System.Drawing.Point(1, 10);
			this.pictureBox6.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(5, 8);
			this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox6.TabIndex = 0;
			this.pictureBox6.TabStop = false;
			// 
			// normalLogin
			// 
			this.normalLogin.AutoSize = true;
			this.normalLogin.BackColor = System.Drawing.Color.Transparent;
			this.normalLogin.Cursor = System.Windows.Forms.Cursors.Hand;
			this.normalLogin.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.normalLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
			this.normalLogin.Location = new System.Drawing.Point(11, 6);
			this.normalLogin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.normalLogin.Name = "normalLogin";
			this.normalLogin.Size = new System.Drawing.Size(170, 20);
			this.normalLogin.TabIndex = 133;
			this.normalLogin.Text = "Sign in to non-SSO account";
			this.normalLogin.UseCompatibleTextRendering = true;
			this.normalLogin.MouseLeave += new System.EventHandler(this.Labels_MouseLeave);
			this.normalLogin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.normalLogin_MouseUp);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.label4.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label4.Location = new System.Drawing.Point(120, 18);
			this.label4.Margin = new System.Windows.Forms.Padding(0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(260, 35);
			this.label4.TabIndex = 138;
			this.label4.Text = "Single Sign-On (SSO)";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.label1.Location = new System.Drawing.Point(37, 250);
			this.label1.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 17);
			this.label1.TabIndex = 39;
			this.label1.Text = "Connecting ";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.White;
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.edit_SSOUser);
			this.panel3.Controls.Add(this.sso_UserName);
			this.panel3.Location = new System.Drawing.Point(37, 112);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(420, 30);
			this.panel3.TabIndex = 137;
			// 
			// edit_SSOUser
			// 
			this.edit_SSOUser.BackColor = System.Drawing.Color.White;
			this.edit_SSOUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.edit_SSOUser.Cursor = System.Windows.Forms.Cursors.Hand;
			this.edit_SSOUser.Image = (System.Drawing.Image)(Backup.Properties.Resources.switch_user_icon);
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
			this.sso_UserName.TextChanged += new System.EventHandler(this.sso_UserName_TextChanged);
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
			// sso_Progress
			// 
			this.sso_Progress.Controls.Add(this.pictureBox1);
			this.sso_Progress.Location = new System.Drawing.Point(125, 250);
			this.sso_Progress.Name = "sso_Progress";
			this.sso_Progress.Size = new System.Drawing.Size(135, 20);
			this.sso_Progress.TabIndex = 125;
			this.sso_Progress.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_connecting2);
			this.pictureBox1.Location = new System.Drawing.Point(2, 7);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(23, 5);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 42;
			this.pictureBox1.TabStop = false;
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
			this.ssoLoginBtn.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.ssoLoginBtn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.ssoLoginBtn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.ssoLoginBtn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.ssoLoginBtn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.ssoLoginBtn.CustomStyle.EndPoint1 = 0;
			this.ssoLoginBtn.CustomStyle.EndPoint2 = 0;
			this.ssoLoginBtn.CustomStyle.HasMultiColor = false;
			this.ssoLoginBtn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.ssoLoginBtn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
			this.ssoLoginBtn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.ssoLoginBtn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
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
			this.ssoLoginBtn.Location = new System.Drawing.Point(323, 200);
			this.ssoLoginBtn.Margin = new System.Windows.Forms.Padding(0);
			this.ssoLoginBtn.Name = "ssoLoginBtn";
			this.ssoLoginBtn.Size = new System.Drawing.Size(128, 27);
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
			// NewAccount
			// 
			this.NewAccount.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.NewAccount.AutoSize = true;
			this.NewAccount.BackColor = System.Drawing.Color.Transparent;
			this.NewAccount.Cursor = System.Windows.Forms.Cursors.Hand;
			this.NewAccount.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.NewAccount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.NewAccount.Location = new System.Drawing.Point(70, 16);
			this.NewAccount.Margin = new System.Windows.Forms.Padding(0);
			this.NewAccount.Name = "NewAccount";
			this.NewAccount.Size = new System.Drawing.Size(246, 18);
			this.NewAccount.TabIndex = 28;
			this.NewAccount.Text = "New to BriveDor? Create an account";
			this.NewAccount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.NewAccount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
			this.NewAccount.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.label2.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(24, 52);
			this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(333, 17);
			this.label2.TabIndex = 29;
			this.label2.Text = "Backup ALL your devices into ONE cloud account!";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NewAccountPanel_MouseUp);
			// 
			// NewAccountPanel
			// 
			this.NewAccountPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.NewAccountPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
			this.NewAccountPanel.Controls.Add(this.NewAccount);
			this.NewAccountPanel.Controls.Add(this.pictureBox7);
			this.NewAccountPanel.Controls.Add(this.label2);
			this.NewAccountPanel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.NewAccountPanel.Location = new System.Drawing.Point(619, 633);
			this.NewAccountPanel.Name = "NewAccountPanel";
			this.NewAccountPanel.Size = new System.Drawing.Size(382, 100);
			this.NewAccountPanel.TabIndex = 131;
			this.NewAccountPanel.Visible = false;
			this.NewAccountPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.NewAccountPanel_Paint);
			this.NewAccountPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NewAccountPanel_MouseUp);
			this.NewAccountPanel.Resize += new System.EventHandler(this.OnNewAccountResize);
			// 
			// pictureBox7
			// 
			this.pictureBox7.Image = (System.Drawing.Image)(Backup.Properties.Resources.createaccount_arrow);
			this.pictureBox7.Location = new System.Drawing.Point(319, 12);
			this.pictureBox7.Name = "pictureBox7";
			this.pictureBox7.Size = new System.Drawing.Size(16, 16);
			this.pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox7.TabIndex = 30;
			this.pictureBox7.TabStop = false;
			this.pictureBox7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NewAccountPanel_MouseUp);
			// 
			// lblUname_Lgn
			// 
			this.lblUname_Lgn.AutoSize = true;
			this.lblUname_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.lblUname_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblUname_Lgn.Location = new System.Drawing.Point(36, 111);
			this.lblUname_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblUname_Lgn.Name = "lblUname_Lgn";
			this.lblUname_Lgn.Size = new System.Drawing.Size(118, 16);
			this.lblUname_Lgn.TabIndex = 20;
			this.lblUname_Lgn.Text = "Username / Email";
			// 
			// lblPassword_Lgn
			// 
			this.lblPassword_Lgn.AutoSize = true;
			this.lblPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.lblPassword_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblPassword_Lgn.Location = new System.Drawing.Point(36, 179);
			this.lblPassword_Lgn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblPassword_Lgn.Name = "lblPassword_Lgn";
			this.lblPassword_Lgn.Size = new System.Drawing.Size(69, 16);
			this.lblPassword_Lgn.TabIndex = 22;
			this.lblPassword_Lgn.Text = "Password";
			// 
			// checkBox_RememberMe_Lgn
			// 
			this.checkBox_RememberMe_Lgn.AutoSize = true;
			this.checkBox_RememberMe_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.checkBox_RememberMe_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(36, 253);
			this.checkBox_RememberMe_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.checkBox_RememberMe_Lgn.Name = "checkBox_RememberMe_Lgn";
			this.checkBox_RememberMe_Lgn.Size = new System.Drawing.Size(119, 20);
			this.checkBox_RememberMe_Lgn.TabIndex = 2;
			this.checkBox_RememberMe_Lgn.Text = "Remember me";
			this.checkBox_RememberMe_Lgn.UseVisualStyleBackColor = false;
			this.checkBox_RememberMe_Lgn.Click += new System.EventHandler(this.checkBox_RememberMe_Click);
			this.checkBox_RememberMe_Lgn.MouseHover += new System.EventHandler(this.checkBox_RememberMe_MouseHover);
			// 
			// flowPnlForgotPassword
			// 
			this.flowPnlForgotPassword.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowPnlForgotPassword.Location = new System.Drawing.Point(282, 253);
			this.flowPnlForgotPassword.Name = "flowPnlForgotPassword";
			this.flowPnlForgotPassword.Size = new System.Drawing.Size(192, 25);
			this.flowPnlForgotPassword.TabIndex = 124;
			// 
			// lblSwitchAcc
			// 
			this.lblSwitchAcc.AutoSize = true;
			this.lblSwitchAcc.BackColor = System.Drawing.Color.Transparent;
			this.lblSwitchAcc.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblSwitchAcc.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblSwitchAcc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.lblSwitchAcc.Location = new System.Drawing.Point(339, 404);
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
			this.lbl_SSO.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
			this.lbl_SSO.Location = new System.Drawing.Point(13, 3);
			this.lbl_SSO.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lbl_SSO.Name = "lbl_SSO";
			this.lbl_SSO.Size = new System.Drawing.Size(135, 16);
			this.lbl_SSO.TabIndex = 127;
			this.lbl_SSO.Text = "Single Sign-On (SSO)";
			this.lbl_SSO.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbl_SSO_MouseUp);
			// 
			// flowLoginConnecting
			// 
			this.flowLoginConnecting.Controls.Add(this.pictConnecting_Lgn);
			this.flowLoginConnecting.Location = new System.Drawing.Point(117, 360);
			this.flowLoginConnecting.Margin = new System.Windows.Forms.Padding(0);
			this.flowLoginConnecting.Name = "flowLoginConnecting";
			this.flowLoginConnecting.Size = new System.Drawing.Size(100, 20);
			this.flowLoginConnecting.TabIndex = 125;
			this.flowLoginConnecting.Visible = false;
			// 
			// pictConnecting_Lgn
			// 
			this.pictConnecting_Lgn.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_connecting2);
			this.pictConnecting_Lgn.Location = new System.Drawing.Point(2, 7);
			this.pictConnecting_Lgn.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
			this.pictConnecting_Lgn.Name = "pictConnecting_Lgn";
			this.pictConnecting_Lgn.Size = new System.Drawing.Size(23, 5);
			this.pictConnecting_Lgn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictConnecting_Lgn.TabIndex = 42;
			this.pictConnecting_Lgn.TabStop = false;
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
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.picSwitchUser);
			this.panel1.Controls.Add(this.textBox_Username);
			this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panel1.Location = new System.Drawing.Point(36, 136);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(420, 30);
			this.panel1.TabIndex = 0;
			// 
			// picSwitchUser
			// 
			this.picSwitchUser.BackColor = System.Drawing.Color.White;
			this.picSwitchUser.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picSwitchUser.Image = global::Backup.Properties.Resources.switch_user_icon;
			this.picSwitchUser.InitialImage = ((System.Drawing.Image)(resources.GetObject("picSwitchUser.InitialImage")));
			this.picSwitchUser.Location = new System.Drawing.Point(389, 0);
			this.picSwitchUser.Margin = new System.Windows.Forms.Padding(0);
			this.picSwitchUser.Name = "picSwitchUser";
			this.picSwitchUser.Size = new System.Drawing.Size(30, 30);
			this.picSwitchUser.TabIndex = 134;
			this.picSwitchUser.TabStop = false;
			this.picSwitchUser.Visible = false;
			this.picSwitchUser.Click += new System.EventHandler(this.picSwitchUser_Click);
			this.picSwitchUser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSwitchUser_MouseDown);
			this.picSwitchUser.MouseHover += new System.EventHandler(this.picSwitchUser_MouseHover);
			// 
			// textBox_Username
			// 
			this.textBox_Username.AcceptsTab = true;
			this.textBox_Username.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.textBox_Username.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.textBox_Username.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox_Username.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.textBox_Username.Location = new System.Drawing.Point(4, 6);
			this.textBox_Username.Margin = new System.Windows.Forms.Padding(0);
			this.textBox_Username.MaxLength = 128;
			this.textBox_Username.Name = "textBox_Username";
			this.textBox_Username.Size = new System.Drawing.Size(410, 17);
			this.textBox_Username.TabIndex = 0;
			this.textBox_Username.TextChanged += new System.EventHandler(this.textBox_Username_TextChanged);
			this.textBox_Username.GotFocus += new System.EventHandler(this.TextBox_Username_GotFocus);
			this.textBox_Username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Username_KeyDown);
			// 
			// cmbUserNames
			// 
			this.cmbUserNames.BackColor = System.Drawing.Color.White;
			this.cmbUserNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbUserNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmbUserNames.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.cmbUserNames.FormattingEnabled = true;
			this.cmbUserNames.Location = new System.Drawing.Point(37, 137);
			this.cmbUserNames.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbUserNames.Name = "cmbUserNames";
			this.cmbUserNames.Size = new System.Drawing.Size(418, 24);
			this.cmbUserNames.TabIndex = 0;
			this.cmbUserNames.TabStop = false;
			this.cmbUserNames.Visible = false;
			// 
			// panel_pwd
			// 
			this.panel_pwd.BackColor = System.Drawing.Color.White;
			this.panel_pwd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel_pwd.Controls.Add(this.textBox_Password);
			this.panel_pwd.Location = new System.Drawing.Point(36, 202);
			this.panel_pwd.Name = "panel_pwd";
			this.panel_pwd.Size = new System.Drawing.Size(420, 30);
			this.panel_pwd.TabIndex = 1;
			// 
			// textBox_Password
			// 
			this.textBox_Password.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox_Password.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.textBox_Password.Location = new System.Drawing.Point(4, 6);
			this.textBox_Password.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.textBox_Password.MaxLength = 128;
			this.textBox_Password.Name = "textBox_Password";
			this.textBox_Password.PasswordChar = '*';
			this.textBox_Password.Size = new System.Drawing.Size(410, 17);
			this.textBox_Password.TabIndex = 0;
			this.textBox_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Password_KeyDown);
			this.textBox_Password.TextChanged += new System.EventHandler(this.textBox_Password_TextChanged);
			// 
			// lblCommonHeader
			// 
			this.lblCommonHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.lblCommonHeader.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblCommonHeader.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblCommonHeader.Location = new System.Drawing.Point(166, 50);
			this.lblCommonHeader.Margin = new System.Windows.Forms.Padding(0);
			this.lblCommonHeader.Name = "lblCommonHeader";
			this.lblCommonHeader.Size = new System.Drawing.Size(174, 35);
			this.lblCommonHeader.TabIndex = 27;
			this.lblCommonHeader.Text = "Sign in to BriveDor";
			this.lblCommonHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblConnecting_Lgn
			// 
			this.lblConnecting_Lgn.AutoSize = true;
			this.lblConnecting_Lgn.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblConnecting_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.lblConnecting_Lgn.Location = new System.Drawing.Point(33, 360);
			this.lblConnecting_Lgn.Margin = new System.Windows.Forms.Padding(7, 0, 2, 0);
			this.lblConnecting_Lgn.Name = "lblConnecting_Lgn";
			this.lblConnecting_Lgn.Size = new System.Drawing.Size(82, 17);
			this.lblConnecting_Lgn.TabIndex = 39;
			this.lblConnecting_Lgn.Text = "Connecting";
			this.lblConnecting_Lgn.Visible = false;
			// 
			// lblForgotPassword_Lgn
			// 
			this.lblForgotPassword_Lgn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblForgotPassword_Lgn.BackColor = System.Drawing.Color.Transparent;
			this.lblForgotPassword_Lgn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblForgotPassword_Lgn.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblForgotPassword_Lgn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.lblForgotPassword_Lgn.Location = new System.Drawing.Point(282, 253);
			this.lblForgotPassword_Lgn.Margin = new System.Windows.Forms.Padding(0);
			this.lblForgotPassword_Lgn.Name = "lblForgotPassword_Lgn";
			this.lblForgotPassword_Lgn.Size = new System.Drawing.Size(180, 16);
			this.lblForgotPassword_Lgn.TabIndex = 25;
			this.lblForgotPassword_Lgn.Text = "Forgot password?";
			this.lblForgotPassword_Lgn.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblForgotPassword_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseDown);
			this.lblForgotPassword_Lgn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Labels_MouseUp);
			// 
			// panel_Login_Lgn
			// 
			this.panel_Login_Lgn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.panel_Login_Lgn.Controls.Add(this.buttonCloseConnecting_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.sso_Panel);
			this.panel_Login_Lgn.Controls.Add(this.lblForgotPassword_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.cmbUserNames);
			this.panel_Login_Lgn.Controls.Add(this.lblConnecting_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.lblCommonHeader);
			this.panel_Login_Lgn.Controls.Add(this.panel_pwd);
			this.panel_Login_Lgn.Controls.Add(this.panel1);
			this.panel_Login_Lgn.Controls.Add(this.lblSeperator3);
			this.panel_Login_Lgn.Controls.Add(this.flowLoginConnecting);
			this.panel_Login_Lgn.Controls.Add(this.lblSwitchAcc);
			this.panel_Login_Lgn.Controls.Add(this.flowPnlForgotPassword);
			this.panel_Login_Lgn.Controls.Add(this.btnLogin_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.checkBox_RememberMe_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.lblPassword_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.lblUname_Lgn);
			this.panel_Login_Lgn.Controls.Add(this.lgnMultiAccCancel);
			this.panel_Login_Lgn.Controls.Add(this.pic_Help);
			this.panel_Login_Lgn.Location = new System.Drawing.Point(658, 44);
			this.panel_Login_Lgn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panel_Login_Lgn.Name = "panel_Login_Lgn";
			this.panel_Login_Lgn.Size = new System.Drawing.Size(500, 438);
			this.panel_Login_Lgn.TabIndex = 21;
			this.panel_Login_Lgn.Visible = false;
			this.panel_Login_Lgn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			this.panel_Login_Lgn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
			this.panel_Login_Lgn.Resize += new System.EventHandler(this.OnPanelResize);
			// 
			// buttonCloseConnecting_Lgn
			// 
			this.buttonCloseConnecting_Lgn.Cursor  = System.Windows.Forms.Cursors.Hand;
			this.buttonCloseConnecting_Lgn.Image = (System.Drawing.Image)(Backup.Properties.Resources.connecting_close_btn);
			this.buttonCloseConnecting_Lgn.Location = new System.Drawing.Point(153, 362);
			this.buttonCloseConnecting_Lgn.Name = "buttonCloseConnecting_Lgn";
			this.buttonCloseConnecting_Lgn.Size = new System.Drawing.Size(17, 17);
			this.buttonCloseConnecting_Lgn.TabIndex = 138;
			this.buttonCloseConnecting_Lgn.TabStop = false;
			this.buttonCloseConnecting_Lgn.Visible = false;
			this.buttonCloseConnecting_Lgn.Click += new System.EventHandler(this.buttonCloseConnecting_Lgn_Click);
			this.buttonCloseConnecting_Lgn.MouseHover += new System.EventHandler(this.buttonCloseConnecting_Lgn_MouseHover);
			// 
			// sso_Panel
			// 
			this.sso_Panel.Controls.Add(this.ssoIcon);
			this.sso_Panel.Controls.Add(this.lbl_SSO);
			this.sso_Panel.Location = new System.Drawing.Point(34, 312);
			this.sso_Panel.Name = "sso_Panel";
			this.sso_Panel.Size = new System.Drawing.Size(156, 21);
			this.sso_Panel.TabIndex = 136;
			this.sso_Panel.Visible = false;
			// 
			// ssoIcon
			// 
			this.ssoIcon.Image = (System.Drawing.Image)(Backup.Properties.Resources.sso_login_icon);
			this.ssoIcon.Location = new System.Drawing.Point(3, 7);
			this.ssoIcon.Name = "ssoIcon";
			this.ssoIcon.Size = new System.Drawing.Size(5, 8);
			this.ssoIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.ssoIcon.TabIndex = 135;
			this.ssoIcon.TabStop = false;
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
			this.btnLogin_Lgn.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnLogin_Lgn.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.btnLogin_Lgn.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.btnLogin_Lgn.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.btnLogin_Lgn.CustomStyle.EndPoint1 = 0;
			this.btnLogin_Lgn.CustomStyle.EndPoint2 = 0;
			this.btnLogin_Lgn.CustomStyle.HasMultiColor = false;
			this.btnLogin_Lgn.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
			this.btnLogin_Lgn.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
			this.btnLogin_Lgn.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.btnLogin_Lgn.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
			this.btnLogin_Lgn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.btnLogin_Lgn.FlatAppearance.BorderSize = 0;
			this.btnLogin_Lgn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnLogin_Lgn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(148)))), ((int)(((byte)(242)))));
			this.btnLogin_Lgn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnLogin_Lgn.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.btnLogin_Lgn.ForeColor = System.Drawing.SystemColors.Window;
			this.btnLogin_Lgn.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
			this.btnLogin_Lgn.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
			this.btnLogin_Lgn.ImageStyle.ShowImage = false;
			this.btnLogin_Lgn.Location = new System.Drawing.Point(328, 311);
			this.btnLogin_Lgn.Margin = new System.Windows.Forms.Padding(0);
			this.btnLogin_Lgn.Name = "btnLogin_Lgn";
			this.btnLogin_Lgn.Size = new System.Drawing.Size(129, 27);
			this.btnLogin_Lgn.TabIndex = 3;
			this.btnLogin_Lgn.Text = "&Sign in";
			this.btnLogin_Lgn.UseVisualStyleBackColor = true;
			this.btnLogin_Lgn.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// lgnMultiAccCancel
			// 
			this.lgnMultiAccCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
			this.lgnMultiAccCancel.BorderThicknes = 1;
			this.lgnMultiAccCancel.CornerRadius.All = 0;
			this.lgnMultiAccCancel.CornerRadius.BottomLeft = 0;
			this.lgnMultiAccCancel.CornerRadius.BottomRight = 0;
			this.lgnMultiAccCancel.CornerRadius.TopLeft = 0;
			this.lgnMultiAccCancel.CornerRadius.TopRight = 0;
			this.lgnMultiAccCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
			this.lgnMultiAccCancel.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.lgnMultiAccCancel.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
			this.lgnMultiAccCancel.CustomStyle.Color1 = System.Drawing.Color.Empty;
			this.lgnMultiAccCancel.CustomStyle.Color2 = System.Drawing.Color.Empty;
			this.lgnMultiAccCancel.CustomStyle.EndPoint1 = 0;
			this.lgnMultiAccCancel.CustomStyle.EndPoint2 = 0;
			this.lgnMultiAccCancel.CustomStyle.HasMultiColor = false;
			this.lgnMultiAccCancel.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
			this.lgnMultiAccCancel.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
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
			this.lgnMultiAccCancel.Location = new System.Drawing.Point(328, 312);
			this.lgnMultiAccCancel.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
			this.lgnMultiAccCancel.Name = "lgnMultiAccCancel";
			this.lgnMultiAccCancel.Size = new System.Drawing.Size(128, 27);
			this.lgnMultiAccCancel.TabIndex = 134;
			this.lgnMultiAccCancel.TabStop = false;
			this.lgnMultiAccCancel.Text = "&Cancel";
			this.lgnMultiAccCancel.UseVisualStyleBackColor = false;
			this.lgnMultiAccCancel.Visible = false;
			this.lgnMultiAccCancel.Click += new System.EventHandler(this.btnCancelPvtKey_Click);
			// 
			// privateKeyBottomPanel
			// 
			this.privateKeyBottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.privateKeyBottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
			this.privateKeyBottomPanel.Controls.Add(this.label9);
			this.privateKeyBottomPanel.Controls.Add(this.label7);
			this.privateKeyBottomPanel.Controls.Add(this.label8);
			this.privateKeyBottomPanel.Controls.Add(this.lblBWTestProgress_Lgn);
			this.privateKeyBottomPanel.Location = new System.Drawing.Point(619, 633);
			this.privateKeyBottomPanel.Name = "privateKeyBottomPanel";
			this.privateKeyBottomPanel.Size = new System.Drawing.Size(865, 100);
			this.privateKeyBottomPanel.TabIndex = 132;
			this.privateKeyBottomPanel.Visible = false;
			this.privateKeyBottomPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPrivateKeyNotePaint);
			this.privateKeyBottomPanel.Resize += new System.EventHandler(this.OnPrivateNoteResize);
			// 
			// label9
			// 
			this.label9.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label9.AutoSize = true;
			this.label9.BackColor = System.Drawing.Color.Transparent;
			this.label9.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.label9.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label9.ForeColor = System.Drawing.Color.Black;
			this.label9.Location = new System.Drawing.Point(126, 68);
			this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(437, 16);
			this.label9.TabIndex = 30;
			this.label9.Text = "Note: files/folders sharing allowed only for default encryption";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label7
			// 
			this.label7.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label7.AutoSize = true;
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.label7.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.ForeColor = System.Drawing.Color.Black;
			this.label7.Location = new System.Drawing.Point(41, 15);
			this.label7.Margin = new System.Windows.Forms.Padding(0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(711, 16);
			this.label7.TabIndex = 28;
			this.label7.Text = "The Private encryption key once assigned, cannot be changed or recovered as it is" +
    " not stored on BriveDor servers";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label8
			// 
			this.label8.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.label8.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Location = new System.Drawing.Point(111, 38);
			this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(460, 16);
			this.label8.TabIndex = 29;
			this.label8.Text = "We highly recommend you to safely archive your private encryption key.";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.panel2.Controls.Add(this.GoogleSigninButton);
			this.panel2.Controls.Add(this.pictureBox4);
			this.panel2.Location = new System.Drawing.Point(431, 348);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(438, 70);
			this.panel2.TabIndex = 133;
			this.panel2.Visible = false;
			// 
			// GoogleSigninButton
			// 
			this.GoogleSigninButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.GoogleSigninButton.Image = (System.Drawing.Image)(Backup.Properties.Resources.google_sign_btn);
			this.GoogleSigninButton.Location = new System.Drawing.Point(127, 32);
			this.GoogleSigninButton.Margin = new System.Windows.Forms.Padding(0);
			this.GoogleSigninButton.Name = "GoogleSigninButton";
			this.GoogleSigninButton.Size = new System.Drawing.Size(177, 32);
			this.GoogleSigninButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.GoogleSigninButton.TabIndex = 2;
			this.GoogleSigninButton.TabStop = false;
			this.GoogleSigninButton.Click += new System.EventHandler(this.googleSignButton_Click);
			this.GoogleSigninButton.MouseLeave += new System.EventHandler(this.GoogleSigninButton_MouseLeave);
			this.GoogleSigninButton.MouseHover += new System.EventHandler(this.GoogleSigninButton_MouseHover);
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_socialSignin_separator);
			this.pictureBox4.Location = new System.Drawing.Point(0, 0);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(420, 8);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox4.TabIndex = 0;
			this.pictureBox4.TabStop = false;
			// 
			// timer_LoginCheck
			// 
			this.timer_LoginCheck.Interval = 300000;
			this.timer_LoginCheck.Tick += new System.EventHandler(this.timer_LoginCheck_Tick);
			// 
			// toolTips
			// 
			this.toolTips.ShowAlways = true;
			// 
			// OtpWindowNote
			// 
			this.OtpWindowNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.OtpWindowNote.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
			this.OtpWindowNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.OtpWindowNote.Controls.Add(this.otpinfo4);
			this.OtpWindowNote.Controls.Add(this.otpinfo3);
			this.OtpWindowNote.Controls.Add(this.OtpInfo2);
			this.OtpWindowNote.Controls.Add(this.pictureBox8);
			this.OtpWindowNote.Controls.Add(this.OtpInfo1);
			this.OtpWindowNote.Controls.Add(this.OtpInfo5);
			this.OtpWindowNote.Controls.Add(this.pictureBox8);
			this.OtpWindowNote.Cursor = System.Windows.Forms.Cursors.Default;
			this.OtpWindowNote.Location = new System.Drawing.Point(523, 683);
			this.OtpWindowNote.Name = "OtpWindowNote";
			this.OtpWindowNote.Size = new System.Drawing.Size(779, 100);
			this.OtpWindowNote.TabIndex = 134;
			this.OtpWindowNote.Visible = false;
			this.OtpWindowNote.Paint += new System.Windows.Forms.PaintEventHandler(this.OtpWindowNote_Paint);
			// 
			// otpinfo4
			// 
			this.otpinfo4.AutoSize = true;
			this.otpinfo4.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.otpinfo4.Location = new System.Drawing.Point(14, 52);
			this.otpinfo4.Name = "otpinfo4";
			this.otpinfo4.Size = new System.Drawing.Size(215, 16);
			this.otpinfo4.TabIndex = 32;
			this.otpinfo4.Text = "complete the verification process.";
			// 
			// otpinfo3
			// 
			this.otpinfo3.AutoSize = true;
			this.otpinfo3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.otpinfo3.Location = new System.Drawing.Point(452, 34);
			this.otpinfo3.Name = "otpinfo3";
			this.otpinfo3.Size = new System.Drawing.Size(185, 16);
			this.otpinfo3.TabIndex = 31;
			this.otpinfo3.Text = "to your account via web and";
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
			// pictureBox8
			// 
			this.pictureBox8.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox8.Image = (System.Drawing.Image)(Backup.Properties.Resources.ide_pic_Close_nor);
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
			this.OtpInfo1.Size = new System.Drawing.Size(408, 17);
			this.OtpInfo1.TabIndex = 29;
			this.OtpInfo1.Text = "Admin has enabled two-factor authentication for your account.";
			this.OtpInfo1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.OtpInfo5.Size = new System.Drawing.Size(89, 18);
			this.OtpInfo5.TabIndex = 28;
			this.OtpInfo5.Text = "Learn more";
			this.OtpInfo5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.OtpInfo5.Click += new System.EventHandler(this.OtpInfo5_Click);
			// 
			// button_CancelSSOSignIN
			// 
			this.button_CancelSSOSignIN.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button_CancelSSOSignIN.Image = (System.Drawing.Image)(Backup.Properties.Resources.connecting_close_btn);
			this.button_CancelSSOSignIN.Location = new System.Drawing.Point(163, 251);
			this.button_CancelSSOSignIN.Name = "button_CancelSSOSignIN";
			this.button_CancelSSOSignIN.Size = new System.Drawing.Size(17, 17);
			this.button_CancelSSOSignIN.TabIndex = 140;
			this.button_CancelSSOSignIN.TabStop = false;
			this.button_CancelSSOSignIN.Visible = false;
			this.button_CancelSSOSignIN.Click += new System.EventHandler(this.button_CancelSSOSignIN_Click);
			this.button_CancelSSOSignIN.MouseHover += new System.EventHandler(this.button_CancelSSOSignIN_MouseHover);
			// 
			// LoginControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
			this.Controls.Add(this.OtpWindowNote);
			this.Controls.Add(this.NewAccountPanel);
			this.Controls.Add(this.panel_Login_Lgn);
			this.Controls.Add(this.panel_PrivateKey);
			this.Controls.Add(this.ssoPanel);
			this.Controls.Add(this.panel_WifiLogin2_Lgn);
			this.Controls.Add(this.panel_WifiLogin1_Lgn);
			this.Controls.Add(this.lblMessage_Loginfrm);
			this.Controls.Add(this.panel_DisConnect);
			this.Controls.Add(this.privateKeyBottomPanel);
			this.Controls.Add(this.panel2);
			this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.Name = "LoginControl";
			this.Size = new System.Drawing.Size(1300, 756);
			this.Load += new System.EventHandler(this.Login_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginThinClient_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_DefaultCursor);
			this.Resize += new System.EventHandler(this.OnPanelResize);
			this.panel_PrivateKey.ResumeLayout(false);
			this.panel_PrivateKey.PerformLayout();
			this.panel_PvtKeyCnf.ResumeLayout(false);
			this.panel_PvtKeyCnf.PerformLayout();
			this.panel_PvtKey.ResumeLayout(false);
			this.panel_PvtKey.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help2)).EndInit();
			this.panel_DisConnect.ResumeLayout(false);
			this.panel_DisConnect.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel3.PerformLayout();
			this.flowLayoutPanel4.ResumeLayout(false);
			this.flowLayoutPanel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_ShowBW)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictSeperator2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_Help4)).EndInit();
			this.panel_WifiLogin1_Lgn.ResumeLayout(false);
			this.panel_WifiLogin1_Lgn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting1_Lgn)).EndInit();
			this.panel_WifiLogin2_Lgn.ResumeLayout(false);
			this.panel_WifiLogin2_Lgn.PerformLayout();
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWifiConnecting2_Lgn)).EndInit();
			this.ssoPanel.ResumeLayout(false);
			this.ssoPanel.PerformLayout();
			this.normalLoginPanel.ResumeLayout(false);
			this.normalLoginPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.edit_SSOUser)).EndInit();
			this.sso_Progress.ResumeLayout(false);
			this.sso_Progress.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.NewAccountPanel.ResumeLayout(false);
			this.NewAccountPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
			this.flowLoginConnecting.ResumeLayout(false);
			this.flowLoginConnecting.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictConnecting_Lgn)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSwitchUser)).EndInit();
			this.panel_pwd.ResumeLayout(false);
			this.panel_pwd.PerformLayout();
			this.panel_Login_Lgn.ResumeLayout(false);
			this.panel_Login_Lgn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonCloseConnecting_Lgn)).EndInit();
			this.sso_Panel.ResumeLayout(false);
			this.sso_Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ssoIcon)).EndInit();
			this.privateKeyBottomPanel.ResumeLayout(false);
			this.privateKeyBottomPanel.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GoogleSigninButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.OtpWindowNote.ResumeLayout(false);
			this.OtpWindowNote.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.button_CancelSSOSignIN)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
    

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripMenuItem mnu_Paste;
		private System.Windows.Forms.Panel panel_PrivateKey;
		private System.Windows.Forms.Panel panel_PvtKeyCnf;
		private System.Windows.Forms.TextBox textBox_PvtKeyCnf;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel panel_PvtKey;
		private System.Windows.Forms.TextBox textBox_PvtKey;
		private UserControls.CustomButton btnCancelPvtKey;
		private UserControls.CustomButton btnContinue_Lgn;
		private System.Windows.Forms.Label lblPrivateKeyMsg_Lgn;
		private System.Windows.Forms.RadioButton rbPrivateKey_Lgn;
		private System.Windows.Forms.RadioButton rbDefaultKey_Lgn;
		private System.Windows.Forms.Label lblDefaultKeyMsg_Lgn;
		private System.Windows.Forms.PictureBox pic_Help2;
		private System.Windows.Forms.ToolStripMenuItem mnu_pvtPaste;
		public System.Windows.Forms.Panel panel_DisConnect;
		private System.Windows.Forms.Button pictDisconnectLgn;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Label lblProxySettings_Lgn;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.Label lblAccSettings_Lgn;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private System.Windows.Forms.Label lblHelp_Lgn;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
		private System.Windows.Forms.Label label_VideoTutorials;
		private System.Windows.Forms.Label lblSendErrReport_Lgn;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pic_ShowBW;
		private System.Windows.Forms.PictureBox pictSeperator2;
		private System.Windows.Forms.PictureBox pic_Help;
		private System.Windows.Forms.PictureBox pic_Help1;
		private System.Windows.Forms.PictureBox pic_Help3;
		private System.Windows.Forms.PictureBox pic_Help4;
		private System.Windows.Forms.Label lblBWTestProgress_Lgn;
		private System.Windows.Forms.Label lblWifiLabel22;
		private System.Windows.Forms.Label lblWifiLabel;
		private System.Windows.Forms.LinkLabel lblMessage_Loginfrm;
		private System.Windows.Forms.Panel panel_WifiLogin1_Lgn;
		private System.Windows.Forms.Label lblWifiTitle1;
		private System.Windows.Forms.Label lblWifiConnecting1_Lgn;
		private System.Windows.Forms.PictureBox pictWifiConnecting1_Lgn;
		private UserControls.CustomButton btnWifiConnect1_Lgn;
		private System.Windows.Forms.TextBox txtWifiPassword;
		private System.Windows.Forms.Label lblWifiPassword_Lgn;
		private System.Windows.Forms.TextBox txtWifiUsername;
		private System.Windows.Forms.Label lblWifiUsername_Lgn;
		private System.Windows.Forms.Panel panel_WifiLogin2_Lgn;
		private System.Windows.Forms.ListBox listBox_WifiList;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.Label lblWifiTitle2;
		private System.Windows.Forms.Label lblWifiConnecting2_Lgn;
		private System.Windows.Forms.PictureBox pictWifiConnecting2_Lgn;
		private UserControls.CustomButton btnWifiRefresh_Lgn;
		private UserControls.CustomButton btnWifiConnect2_Lgn;
		private System.Windows.Forms.TextBox txtWifiNetworkPassword;
		private System.Windows.Forms.Label lblWifiPassword2_Lgn;
		public System.Windows.Forms.Panel ssoPanel;
		private System.Windows.Forms.Panel normalLoginPanel;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.Label normalLogin;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.PictureBox edit_SSOUser;
		private System.Windows.Forms.TextBox sso_UserName;
		private System.Windows.Forms.Label lblSeperator4;
		private System.Windows.Forms.FlowLayoutPanel sso_Progress;
		private System.Windows.Forms.PictureBox pictureBox1;
		private UserControls.CustomButton ssoLoginBtn;
		private System.Windows.Forms.Label ssoSignup;
		private System.Windows.Forms.Label lbl_ssoUname;
		private System.Windows.Forms.Label NewAccount;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel NewAccountPanel;
		private System.Windows.Forms.PictureBox pictureBox7;
		private System.Windows.Forms.Label lblUname_Lgn;
		private System.Windows.Forms.Label lblPassword_Lgn;
		private System.Windows.Forms.CheckBox checkBox_RememberMe_Lgn;
		private System.Windows.Forms.FlowLayoutPanel flowPnlForgotPassword;
		private System.Windows.Forms.Label lblSwitchAcc;
		private System.Windows.Forms.Label lbl_SSO;
		private System.Windows.Forms.FlowLayoutPanel flowLoginConnecting;
		private System.Windows.Forms.PictureBox pictConnecting_Lgn;
		private System.Windows.Forms.Label lblSeperator3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox picSwitchUser;
		private System.Windows.Forms.TextBox textBox_Username;
		private System.Windows.Forms.ComboBox cmbUserNames;
		private System.Windows.Forms.Panel panel_pwd;
		public System.Windows.Forms.TextBox textBox_Password;
		private System.Windows.Forms.Label lblCommonHeader;
		private System.Windows.Forms.Label lblConnecting_Lgn;
		private System.Windows.Forms.Label lblForgotPassword_Lgn;
		public System.Windows.Forms.Panel panel_Login_Lgn;
		private System.Windows.Forms.PictureBox buttonCloseConnecting_Lgn;
		private System.Windows.Forms.Panel sso_Panel;
		private System.Windows.Forms.PictureBox ssoIcon;
		private UserControls.CustomButton btnLogin_Lgn;
		private UserControls.CustomButton lgnMultiAccCancel;
		private System.Windows.Forms.Panel privateKeyBottomPanel;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox GoogleSigninButton;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Timer timer_LoginCheck;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.Panel OtpWindowNote;
		private System.Windows.Forms.Label otpinfo4;
		private System.Windows.Forms.Label otpinfo3;
		private System.Windows.Forms.Label OtpInfo2;
		private System.Windows.Forms.PictureBox pictureBox8;
		private System.Windows.Forms.Label OtpInfo1;
		private System.Windows.Forms.Label OtpInfo5;
		private System.Windows.Forms.PictureBox button_CancelSSOSignIN;
    }
}
