namespace Backup.Forms
{
    partial class DiskImageMapDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskImageMapDetails));
            this.lblDriveLetter = new System.Windows.Forms.Label();
            this.lblUNCPath = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtMapUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.txtUNCPath = new System.Windows.Forms.TextBox();
            this.txtMapPassword = new System.Windows.Forms.TextBox();
            this.txtDriveLetter = new System.Windows.Forms.TextBox();
            this.btnAuthenticate = new UserControls.CustomButton();
            this.flowPanelConnecting = new System.Windows.Forms.FlowLayoutPanel();
            this.lblAuthenticating = new System.Windows.Forms.Label();
            this.pictAuthenticatingDots = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            this.flowPanelConnecting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictAuthenticatingDots)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDriveLetter
            // 
            this.lblDriveLetter.AutoSize = true;
            this.lblDriveLetter.BackColor = System.Drawing.Color.Transparent;
            this.lblDriveLetter.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDriveLetter.Location = new System.Drawing.Point(51, 97);
            this.lblDriveLetter.Name = "lblDriveLetter";
            this.lblDriveLetter.Size = new System.Drawing.Size(72, 15);
            this.lblDriveLetter.TabIndex = 0;
            this.lblDriveLetter.Text = "Drive Letter:";
            // 
            // lblUNCPath
            // 
            this.lblUNCPath.AutoSize = true;
            this.lblUNCPath.BackColor = System.Drawing.Color.Transparent;
            this.lblUNCPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUNCPath.Location = new System.Drawing.Point(58, 137);
            this.lblUNCPath.Name = "lblUNCPath";
            this.lblUNCPath.Size = new System.Drawing.Size(65, 15);
            this.lblUNCPath.TabIndex = 0;
            this.lblUNCPath.Text = "UNC Path:";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUserName.Location = new System.Drawing.Point(52, 177);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(71, 15);
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "UserName:";
            // 
            // txtMapUserName
            // 
            this.txtMapUserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtMapUserName.Location = new System.Drawing.Point(127, 174);
            this.txtMapUserName.Name = "txtMapUserName";
            this.txtMapUserName.Size = new System.Drawing.Size(239, 21);
            this.txtMapUserName.TabIndex = 3;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(57, 217);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(66, 15);
            this.lblPassword.TabIndex = 0;
            this.lblPassword.Text = "Password:";
            // 
            // pic_Close
            // 
            this.pic_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_Close.BackColor = System.Drawing.Color.Transparent;
            this.pic_Close.Image = ((System.Drawing.Image)(resources.GetObject("pic_Close.Image")));
            this.pic_Close.Location = new System.Drawing.Point(396, 12);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(9, 10);
            this.pic_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Close.TabIndex = 43;
            this.pic_Close.TabStop = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHeader.Location = new System.Drawing.Point(13, 16);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(228, 19);
            this.lblHeader.TabIndex = 44;
            this.lblHeader.Text = "Network drive authentication";
            // 
            // txtUNCPath
            // 
            this.txtUNCPath.BackColor = System.Drawing.SystemColors.Window;
            this.txtUNCPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtUNCPath.Location = new System.Drawing.Point(127, 134);
            this.txtUNCPath.Name = "txtUNCPath";
            this.txtUNCPath.ReadOnly = true;
            this.txtUNCPath.ShortcutsEnabled = false;
            this.txtUNCPath.Size = new System.Drawing.Size(239, 21);
            this.txtUNCPath.TabIndex = 2;
            // 
            // txtMapPassword
            // 
            this.txtMapPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtMapPassword.Location = new System.Drawing.Point(127, 214);
            this.txtMapPassword.MaxLength = 128;
            this.txtMapPassword.Name = "txtMapPassword";
            this.txtMapPassword.PasswordChar = '*';
            this.txtMapPassword.ShortcutsEnabled = false;
            this.txtMapPassword.Size = new System.Drawing.Size(239, 21);
            this.txtMapPassword.TabIndex = 4;
            // 
            // txtDriveLetter
            // 
            this.txtDriveLetter.BackColor = System.Drawing.SystemColors.Window;
            this.txtDriveLetter.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtDriveLetter.Location = new System.Drawing.Point(127, 94);
            this.txtDriveLetter.Name = "txtDriveLetter";
            this.txtDriveLetter.ReadOnly = true;
            this.txtDriveLetter.ShortcutsEnabled = false;
            this.txtDriveLetter.Size = new System.Drawing.Size(239, 21);
            this.txtDriveLetter.TabIndex = 1;
            // 
            // btnAuthenticate
            // 
            this.btnAuthenticate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAuthenticate.AutoSize = true;
            this.btnAuthenticate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAuthenticate.BackColor = System.Drawing.Color.Transparent;
            this.btnAuthenticate.BorderThicknes = 0;
            this.btnAuthenticate.CornerRadius.All = 4;
            this.btnAuthenticate.CornerRadius.BottomLeft = 4;
            this.btnAuthenticate.CornerRadius.BottomRight = 4;
            this.btnAuthenticate.CornerRadius.TopLeft = 4;
            this.btnAuthenticate.CornerRadius.TopRight = 4;
            this.btnAuthenticate.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnAuthenticate.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnAuthenticate.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(114)))), ((int)(((byte)(159)))));
            this.btnAuthenticate.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnAuthenticate.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnAuthenticate.CustomStyle.EndPoint1 = 0;
            this.btnAuthenticate.CustomStyle.EndPoint2 = 0;
            this.btnAuthenticate.CustomStyle.HasMultiColor = false;
            this.btnAuthenticate.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.btnAuthenticate.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(144)))), ((int)(((byte)(196)))));
            this.btnAuthenticate.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(119)))), ((int)(((byte)(177)))));
            this.btnAuthenticate.FlatAppearance.BorderSize = 0;
            this.btnAuthenticate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAuthenticate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAuthenticate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAuthenticate.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnAuthenticate.ForeColor = System.Drawing.SystemColors.Window;
            this.btnAuthenticate.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnAuthenticate.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnAuthenticate.ImageStyle.ShowImage = false;
            this.btnAuthenticate.Location = new System.Drawing.Point(268, 270);
            this.btnAuthenticate.Name = "btnAuthenticate";
            this.btnAuthenticate.Size = new System.Drawing.Size(98, 26);
            this.btnAuthenticate.TabIndex = 5;
            this.btnAuthenticate.Text = "Authenticate";
            this.btnAuthenticate.UseVisualStyleBackColor = false;
            this.btnAuthenticate.Click += new System.EventHandler(this.btnAuthenticate_Click);
            // 
            // flowPanelConnecting
            // 
            this.flowPanelConnecting.BackColor = System.Drawing.Color.Transparent;
            this.flowPanelConnecting.Controls.Add(this.lblAuthenticating);
            this.flowPanelConnecting.Controls.Add(this.pictAuthenticatingDots);
            this.flowPanelConnecting.Location = new System.Drawing.Point(57, 268);
            this.flowPanelConnecting.Name = "flowPanelConnecting";
            this.flowPanelConnecting.Size = new System.Drawing.Size(146, 28);
            this.flowPanelConnecting.TabIndex = 130;
            this.flowPanelConnecting.Visible = false;
            // 
            // lblAuthenticating
            // 
            this.lblAuthenticating.AutoSize = true;
            this.lblAuthenticating.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblAuthenticating.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblAuthenticating.Location = new System.Drawing.Point(5, 5);
            this.lblAuthenticating.Margin = new System.Windows.Forms.Padding(5);
            this.lblAuthenticating.Name = "lblAuthenticating";
            this.lblAuthenticating.Size = new System.Drawing.Size(77, 16);
            this.lblAuthenticating.TabIndex = 130;
            this.lblAuthenticating.Text = "Connecting ";
            // 
            // pictAuthenticatingDots
            // 
            this.pictAuthenticatingDots.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictAuthenticatingDots.Location = new System.Drawing.Point(87, 12);
            this.pictAuthenticatingDots.Margin = new System.Windows.Forms.Padding(0, 12, 5, 5);
            this.pictAuthenticatingDots.Name = "pictAuthenticatingDots";
            this.pictAuthenticatingDots.Size = new System.Drawing.Size(23, 5);
            this.pictAuthenticatingDots.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictAuthenticatingDots.TabIndex = 131;
            this.pictAuthenticatingDots.TabStop = false;
            // 
            // DiskImageMapDetails
            // 
            this.AcceptButton = this.btnAuthenticate;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(417, 328);
            this.Controls.Add(this.flowPanelConnecting);
            this.Controls.Add(this.btnAuthenticate);
            this.Controls.Add(this.txtDriveLetter);
            this.Controls.Add(this.txtUNCPath);
            this.Controls.Add(this.txtMapPassword);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.txtMapUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblUNCPath);
            this.Controls.Add(this.lblDriveLetter);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DiskImageMapDetails";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DiskImageMapDetails";
            this.Load += new System.EventHandler(this.DiskImageMapDetails_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiskImageMapDetails_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            this.flowPanelConnecting.ResumeLayout(false);
            this.flowPanelConnecting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictAuthenticatingDots)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDriveLetter;
        private System.Windows.Forms.Label lblUNCPath;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtMapUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.PictureBox pic_Close;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.TextBox txtUNCPath;
        private System.Windows.Forms.TextBox txtMapPassword;
        private System.Windows.Forms.TextBox txtDriveLetter;
        private UserControls.CustomButton btnAuthenticate;
        private System.Windows.Forms.FlowLayoutPanel flowPanelConnecting;
        private System.Windows.Forms.Label lblAuthenticating;
        private System.Windows.Forms.PictureBox pictAuthenticatingDots;
    }
}
