namespace Backup.Controls.SettingsTabControls
{
    partial class MapDriveSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.fpnl_OuterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlHeader_MappedDriveSetup = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.pictMapDriveHelp = new System.Windows.Forms.PictureBox();
            this.pnlMapped = new System.Windows.Forms.Panel();
            this.lblAuthentication = new System.Windows.Forms.Label();
            this.Lbl_OnOff_Auth = new System.Windows.Forms.Label();
            this.pictMapSetupHelp = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel15 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel20 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDrives = new System.Windows.Forms.Label();
            this.cmbMapDriveList = new System.Windows.Forms.ComboBox();
            this.lblShareName = new System.Windows.Forms.Label();
            this.txtShareName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel18 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtMapUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtMapPassword = new System.Windows.Forms.TextBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.chkAuthentication = new UserControls.Custom.BlueThemeCustomSwitch();
            this.btnVerifyConnection = new UserControls.CustomButton();
            this.fpnl_OuterPanel.SuspendLayout();
            this.pnlHeader_MappedDriveSetup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMapDriveHelp)).BeginInit();
            this.pnlMapped.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMapSetupHelp)).BeginInit();
            this.flowLayoutPanel20.SuspendLayout();
            this.flowLayoutPanel18.SuspendLayout();
            this.SuspendLayout();
            // 
            // fpnl_OuterPanel
            // 
            this.fpnl_OuterPanel.AutoScroll = true;
            this.fpnl_OuterPanel.BackColor = System.Drawing.Color.Transparent;
            this.fpnl_OuterPanel.Controls.Add(this.pnlHeader_MappedDriveSetup);
            this.fpnl_OuterPanel.Controls.Add(this.pnlMapped);
            this.fpnl_OuterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpnl_OuterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.fpnl_OuterPanel.Location = new System.Drawing.Point(0, 0);
            this.fpnl_OuterPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.fpnl_OuterPanel.Name = "fpnl_OuterPanel";
            this.fpnl_OuterPanel.Size = new System.Drawing.Size(753, 564);
            this.fpnl_OuterPanel.TabIndex = 1;
            this.fpnl_OuterPanel.WrapContents = false;
            // 
            // pnlHeader_MappedDriveSetup
            // 
            this.pnlHeader_MappedDriveSetup.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader_MappedDriveSetup.Controls.Add(this.label3);
            this.pnlHeader_MappedDriveSetup.Controls.Add(this.pictMapDriveHelp);
            this.pnlHeader_MappedDriveSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeader_MappedDriveSetup.Location = new System.Drawing.Point(16, 7);
            this.pnlHeader_MappedDriveSetup.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.pnlHeader_MappedDriveSetup.Name = "pnlHeader_MappedDriveSetup";
            this.pnlHeader_MappedDriveSetup.Size = new System.Drawing.Size(723, 41);
            this.pnlHeader_MappedDriveSetup.TabIndex = 147;
            this.pnlHeader_MappedDriveSetup.Tag = "ExpandCollapse";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(0, 13);
            this.label3.Margin = new System.Windows.Forms.Padding(25, 14, 0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(152, 16);
            this.label3.TabIndex = 45;
            this.label3.Text = "Mapped Drive Setup";
            // 
            // pictMapDriveHelp
            // 
            this.pictMapDriveHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictMapDriveHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictMapDriveHelp.Location = new System.Drawing.Point(133, 16);
            this.pictMapDriveHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictMapDriveHelp.Name = "pictMapDriveHelp";
            this.pictMapDriveHelp.Size = new System.Drawing.Size(11, 11);
            this.pictMapDriveHelp.TabIndex = 43;
            this.pictMapDriveHelp.TabStop = false;
            this.pictMapDriveHelp.Click += new System.EventHandler(this.pictMapDriveHelp_Click);
            this.pictMapDriveHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictMapDriveHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // pnlMapped
            // 
            this.pnlMapped.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlMapped.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlMapped.Controls.Add(this.chkAuthentication);
            this.pnlMapped.Controls.Add(this.lblAuthentication);
            this.pnlMapped.Controls.Add(this.Lbl_OnOff_Auth);
            this.pnlMapped.Controls.Add(this.pictMapSetupHelp);
            this.pnlMapped.Controls.Add(this.btnVerifyConnection);
            this.pnlMapped.Controls.Add(this.flowLayoutPanel15);
            this.pnlMapped.Controls.Add(this.flowLayoutPanel20);
            this.pnlMapped.Controls.Add(this.flowLayoutPanel18);
            this.pnlMapped.Controls.Add(this.lblMessage);
            this.pnlMapped.Location = new System.Drawing.Point(16, 48);
            this.pnlMapped.Margin = new System.Windows.Forms.Padding(16, 0, 3, 7);
            this.pnlMapped.Name = "pnlMapped";
            this.pnlMapped.Size = new System.Drawing.Size(723, 200);
            this.pnlMapped.TabIndex = 148;
            // 
            // lblAuthentication
            // 
            this.lblAuthentication.AutoSize = true;
            this.lblAuthentication.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblAuthentication.Location = new System.Drawing.Point(25, 94);
            this.lblAuthentication.Name = "lblAuthentication";
            this.lblAuthentication.Size = new System.Drawing.Size(110, 16);
            this.lblAuthentication.TabIndex = 125;
            this.lblAuthentication.Text = "Authentication";
            // 
            // Lbl_OnOff_Auth
            // 
            this.Lbl_OnOff_Auth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Lbl_OnOff_Auth.AutoSize = true;
            this.Lbl_OnOff_Auth.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Lbl_OnOff_Auth.Location = new System.Drawing.Point(170, 93);
            this.Lbl_OnOff_Auth.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.Lbl_OnOff_Auth.Name = "Lbl_OnOff_Auth";
            this.Lbl_OnOff_Auth.Size = new System.Drawing.Size(30, 15);
            this.Lbl_OnOff_Auth.TabIndex = 126;
            this.Lbl_OnOff_Auth.Text = "OFF";
            // 
            // pictMapSetupHelp
            // 
            this.pictMapSetupHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictMapSetupHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictMapSetupHelp.Location = new System.Drawing.Point(185, 98);
            this.pictMapSetupHelp.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.pictMapSetupHelp.Name = "pictMapSetupHelp";
            this.pictMapSetupHelp.Size = new System.Drawing.Size(11, 11);
            this.pictMapSetupHelp.TabIndex = 79;
            this.pictMapSetupHelp.TabStop = false;
            this.pictMapSetupHelp.Click += new System.EventHandler(this.pictMapSetupHelp_Click);
            this.pictMapSetupHelp.Paint += new System.Windows.Forms.PaintEventHandler(this.pictMapSetupHelp_Paint);
            this.pictMapSetupHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictMapSetupHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // flowLayoutPanel15
            // 
            this.flowLayoutPanel15.AutoSize = true;
            this.flowLayoutPanel15.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel15.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel15.Location = new System.Drawing.Point(25, 10);
            this.flowLayoutPanel15.Name = "flowLayoutPanel15";
            this.flowLayoutPanel15.Size = new System.Drawing.Size(0, 0);
            this.flowLayoutPanel15.TabIndex = 120;
            // 
            // flowLayoutPanel20
            // 
            this.flowLayoutPanel20.AutoSize = true;
            this.flowLayoutPanel20.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel20.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel20.Controls.Add(this.lblDrives);
            this.flowLayoutPanel20.Controls.Add(this.cmbMapDriveList);
            this.flowLayoutPanel20.Controls.Add(this.lblShareName);
            this.flowLayoutPanel20.Controls.Add(this.txtShareName);
            this.flowLayoutPanel20.Location = new System.Drawing.Point(25, 14);
            this.flowLayoutPanel20.Name = "flowLayoutPanel20";
            this.flowLayoutPanel20.Size = new System.Drawing.Size(534, 29);
            this.flowLayoutPanel20.TabIndex = 121;
            this.flowLayoutPanel20.WrapContents = false;
            // 
            // lblDrives
            // 
            this.lblDrives.AutoSize = true;
            this.lblDrives.BackColor = System.Drawing.Color.Transparent;
            this.lblDrives.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDrives.Location = new System.Drawing.Point(3, 6);
            this.lblDrives.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblDrives.Name = "lblDrives";
            this.lblDrives.Size = new System.Drawing.Size(42, 15);
            this.lblDrives.TabIndex = 74;
            this.lblDrives.Text = "Drives";
            // 
            // cmbMapDriveList
            // 
            this.cmbMapDriveList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMapDriveList.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbMapDriveList.FormattingEnabled = true;
            this.cmbMapDriveList.Location = new System.Drawing.Point(51, 3);
            this.cmbMapDriveList.MaxDropDownItems = 25;
            this.cmbMapDriveList.Name = "cmbMapDriveList";
            this.cmbMapDriveList.Size = new System.Drawing.Size(113, 23);
            this.cmbMapDriveList.TabIndex = 73;
            this.cmbMapDriveList.SelectedIndexChanged += new System.EventHandler(this.cmbMapDriveList_SelectedIndexChanged);
            // 
            // lblShareName
            // 
            this.lblShareName.AutoSize = true;
            this.lblShareName.BackColor = System.Drawing.Color.Transparent;
            this.lblShareName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblShareName.Location = new System.Drawing.Point(237, 6);
            this.lblShareName.Margin = new System.Windows.Forms.Padding(70, 6, 3, 3);
            this.lblShareName.Name = "lblShareName";
            this.lblShareName.Size = new System.Drawing.Size(75, 15);
            this.lblShareName.TabIndex = 76;
            this.lblShareName.Text = "Share name";
            // 
            // txtShareName
            // 
            this.txtShareName.BackColor = System.Drawing.SystemColors.Window;
            this.txtShareName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtShareName.Location = new System.Drawing.Point(318, 3);
            this.txtShareName.Name = "txtShareName";
            this.txtShareName.ReadOnly = true;
            this.txtShareName.ShortcutsEnabled = false;
            this.txtShareName.Size = new System.Drawing.Size(213, 21);
            this.txtShareName.TabIndex = 75;
            // 
            // flowLayoutPanel18
            // 
            this.flowLayoutPanel18.AutoSize = true;
            this.flowLayoutPanel18.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel18.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel18.Controls.Add(this.lblUsername);
            this.flowLayoutPanel18.Controls.Add(this.txtMapUsername);
            this.flowLayoutPanel18.Controls.Add(this.lblPassword);
            this.flowLayoutPanel18.Controls.Add(this.txtMapPassword);
            this.flowLayoutPanel18.Location = new System.Drawing.Point(25, 120);
            this.flowLayoutPanel18.Name = "flowLayoutPanel18";
            this.flowLayoutPanel18.Size = new System.Drawing.Size(534, 27);
            this.flowLayoutPanel18.TabIndex = 126;
            this.flowLayoutPanel18.WrapContents = false;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.BackColor = System.Drawing.Color.Transparent;
            this.lblUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUsername.Location = new System.Drawing.Point(3, 6);
            this.lblUsername.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(66, 15);
            this.lblUsername.TabIndex = 81;
            this.lblUsername.Text = "Username";
            // 
            // txtMapUsername
            // 
            this.txtMapUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtMapUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtMapUsername.Enabled = false;
            this.txtMapUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtMapUsername.Location = new System.Drawing.Point(75, 3);
            this.txtMapUsername.MaxLength = 128;
            this.txtMapUsername.Name = "txtMapUsername";
            this.txtMapUsername.ShortcutsEnabled = false;
            this.txtMapUsername.Size = new System.Drawing.Size(142, 21);
            this.txtMapUsername.TabIndex = 80;
            this.txtMapUsername.TextChanged += new System.EventHandler(this.txtMapUsername_TextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(295, 6);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(75, 6, 3, 3);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(63, 15);
            this.lblPassword.TabIndex = 83;
            this.lblPassword.Text = "Password";
            // 
            // txtMapPassword
            // 
            this.txtMapPassword.Enabled = false;
            this.txtMapPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtMapPassword.Location = new System.Drawing.Point(364, 3);
            this.txtMapPassword.MaxLength = 128;
            this.txtMapPassword.Name = "txtMapPassword";
            this.txtMapPassword.PasswordChar = '*';
            this.txtMapPassword.ShortcutsEnabled = false;
            this.txtMapPassword.Size = new System.Drawing.Size(167, 21);
            this.txtMapPassword.TabIndex = 82;
            this.txtMapPassword.TextChanged += new System.EventHandler(this.txtMapPassword_TextChanged);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(25, 57);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(486, 15);
            this.lblMessage.TabIndex = 77;
            this.lblMessage.Text = "Authenticate to allow the scheduled backup of the mapped drive in system Log-off mode";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkAuthentication
            // 
            this.chkAuthentication.Location = new System.Drawing.Point(120, 90);
            this.chkAuthentication.Name = "chkAuthentication";
            this.chkAuthentication.Padding = new System.Windows.Forms.Padding(2);
            this.chkAuthentication.Size = new System.Drawing.Size(45, 20);
            this.chkAuthentication.TabIndex = 123;
            this.chkAuthentication.Text = "blueThemeCustomSwitch1";
            this.chkAuthentication.UseVisualStyleBackColor = true;
            this.chkAuthentication.Click += new System.EventHandler(this.chkAuthentication_Click);
            // 
            // btnVerifyConnection
            // 
            this.btnVerifyConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnVerifyConnection.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnVerifyConnection.BorderThicknes = 0;
            this.btnVerifyConnection.CornerRadius.All = 0;
            this.btnVerifyConnection.CornerRadius.BottomLeft = 0;
            this.btnVerifyConnection.CornerRadius.BottomRight = 0;
            this.btnVerifyConnection.CornerRadius.TopLeft = 0;
            this.btnVerifyConnection.CornerRadius.TopRight = 0;
            this.btnVerifyConnection.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnVerifyConnection.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnVerifyConnection.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnVerifyConnection.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnVerifyConnection.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnVerifyConnection.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnVerifyConnection.CustomStyle.EndPoint1 = 0;
            this.btnVerifyConnection.CustomStyle.EndPoint2 = 0;
            this.btnVerifyConnection.CustomStyle.HasMultiColor = false;
            this.btnVerifyConnection.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
            this.btnVerifyConnection.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnVerifyConnection.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnVerifyConnection.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnVerifyConnection.FlatAppearance.BorderSize = 0;
            this.btnVerifyConnection.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnVerifyConnection.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnVerifyConnection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVerifyConnection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnVerifyConnection.ForeColor = System.Drawing.SystemColors.Window;
            this.btnVerifyConnection.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnVerifyConnection.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnVerifyConnection.ImageStyle.ShowImage = false;
            this.btnVerifyConnection.Location = new System.Drawing.Point(446, 167);
            this.btnVerifyConnection.Margin = new System.Windows.Forms.Padding(5, 2, 0, 0);
            this.btnVerifyConnection.Name = "btnVerifyConnection";
            this.btnVerifyConnection.Size = new System.Drawing.Size(110, 21);
            this.btnVerifyConnection.TabIndex = 77;
            this.btnVerifyConnection.Text = "Verify Connection";
            this.btnVerifyConnection.UseVisualStyleBackColor = false;
            this.btnVerifyConnection.Click += new System.EventHandler(this.BtnVerifyConnection_Click);
            // 
            // MapDriveSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fpnl_OuterPanel);
            this.Name = "MapDriveSettingsControl";
            this.Size = new System.Drawing.Size(753, 564);
            this.Load += new System.EventHandler(this.MapDriveSettingsControl_Load);
            this.Resize += new System.EventHandler(this.MapDriveSettingsControl_Resize);
            this.fpnl_OuterPanel.ResumeLayout(false);
            this.pnlHeader_MappedDriveSetup.ResumeLayout(false);
            this.pnlHeader_MappedDriveSetup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMapDriveHelp)).EndInit();
            this.pnlMapped.ResumeLayout(false);
            this.pnlMapped.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMapSetupHelp)).EndInit();
            this.flowLayoutPanel20.ResumeLayout(false);
            this.flowLayoutPanel20.PerformLayout();
            this.flowLayoutPanel18.ResumeLayout(false);
            this.flowLayoutPanel18.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.FlowLayoutPanel fpnl_OuterPanel;
        private System.Windows.Forms.Panel pnlHeader_MappedDriveSetup;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictMapDriveHelp;
        private System.Windows.Forms.Panel pnlMapped;
        private System.Windows.Forms.Label lblAuthentication;
        private System.Windows.Forms.PictureBox pictMapSetupHelp;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel15;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel20;
        private System.Windows.Forms.Label lblDrives;
        private System.Windows.Forms.ComboBox cmbMapDriveList;
        private System.Windows.Forms.Label lblShareName;
        private System.Windows.Forms.TextBox txtShareName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel18;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox txtMapUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtMapPassword;
        private System.Windows.Forms.Label lblMessage;
        private UserControls.Custom.BlueThemeCustomSwitch chkAuthentication;
        private System.Windows.Forms.Label Lbl_OnOff_Auth;
        private UserControls.CustomButton btnVerifyConnection;
    }
}
