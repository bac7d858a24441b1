namespace Backup.Controls.SettingsTabControls
{
    partial class GeneralSettingsControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblGeneralSettings = new System.Windows.Forms.Label();
            this.fpnl_OuterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fpnl_CDP1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cdpCheckBoxTextLabel = new System.Windows.Forms.Label();
            this.chkCDP = new UserControls.Custom.BlueThemeCustomSwitch();
            this.Lbl_CDP_OnOff = new System.Windows.Forms.Label();
            this.pictCDPHelp = new System.Windows.Forms.PictureBox();
            this.pictCDPDis = new System.Windows.Forms.PictureBox();
            this.fpnl_CDP2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCDPFreq = new System.Windows.Forms.Label();
            this.cmbCDPFreq = new System.Windows.Forms.ComboBox();
            this.fpnlStartAutoBkp = new System.Windows.Forms.Panel();
            this.chkStartAutoBkp = new System.Windows.Forms.CheckBox();
            this.pictStartAutoBkp = new System.Windows.Forms.PictureBox();
            this.UpDnStartAutoBkpInMinutes = new System.Windows.Forms.NumericUpDown();
            this.lblAutoBkp = new System.Windows.Forms.Label();
            this.fpnl_VerifySelection = new System.Windows.Forms.Panel();
            this.lblVerifyBkpSet = new System.Windows.Forms.Label();
            this.pictVerifyLock = new System.Windows.Forms.PictureBox();
            this.btn_VerifySelectionNow = new UserControls.CustomButton();
            this.UpDownVerifySelection = new System.Windows.Forms.NumericUpDown();
            this.pictVerifyBkpSet = new System.Windows.Forms.PictureBox();
            this.lblAt = new System.Windows.Forms.Label();
            this.lblOR = new System.Windows.Forms.Label();
            this.DTPickerVerifySelection = new System.Windows.Forms.DateTimePicker();
            this.pnlOpenFile = new System.Windows.Forms.Panel();
            this.flowLayoutPanel13 = new System.Windows.Forms.FlowLayoutPanel();
            this.openFileBackupTextLabel = new System.Windows.Forms.Label();
            this.Lbl_OpenFiles_OnOff = new System.Windows.Forms.Label();
            this.pictOpenFile = new System.Windows.Forms.PictureBox();
            this.picOpenBkpLock = new System.Windows.Forms.PictureBox();
            this.chkVSSforOPenfiles = new UserControls.Custom.BlueThemeCustomSwitch();
            this.flowLayoutPanel14 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCache = new System.Windows.Forms.Label();
            this.txtVSStemppath = new System.Windows.Forms.TextBox();
            this.btnVSStemppath = new UserControls.CustomButton();
            this.pictOpenFileBrowse = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbChooseLanguages = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlOptions = new System.Windows.Forms.Panel();
            this.pictFailPercLock = new System.Windows.Forms.PictureBox();
            this.chkMultiEngine = new System.Windows.Forms.CheckBox();
            this.pictMultiEngineHelp = new System.Windows.Forms.PictureBox();
            this.chkSleepMode = new System.Windows.Forms.CheckBox();
            this.picMutliChunksLock = new System.Windows.Forms.PictureBox();
            this.fpnl_StopBkpBattery = new System.Windows.Forms.Panel();
            this.checkBoxpowerstat = new System.Windows.Forms.CheckBox();
            this.numericUpDownPower = new System.Windows.Forms.NumericUpDown();
            this.checkBoxdntslp = new System.Windows.Forms.CheckBox();
            this.ComboVerifySelection = new System.Windows.Forms.ComboBox();
            this.pictSleepModeHelp = new System.Windows.Forms.PictureBox();
            this.chkshutdown = new System.Windows.Forms.CheckBox();
            this.pictSleepModDis = new System.Windows.Forms.PictureBox();
            this.pictShutDownDis = new System.Windows.Forms.PictureBox();
            this.flowPanelAllowBriveDorForProfile = new System.Windows.Forms.Panel();
            this.chkMultiProfile = new System.Windows.Forms.CheckBox();
            this.allowCurrentProfLock = new System.Windows.Forms.PictureBox();
            this.pictMultiProfileHelp = new System.Windows.Forms.PictureBox();
            this.chk7DaysAlert = new System.Windows.Forms.CheckBox();
            this.pictAlertDis = new System.Windows.Forms.PictureBox();
            this.chkRestoreDest = new System.Windows.Forms.CheckBox();
            this.UpDnNotify = new System.Windows.Forms.NumericUpDown();
            this.pictRestoreHelp = new System.Windows.Forms.PictureBox();
            this.pictAlert7days = new System.Windows.Forms.PictureBox();
            this.chkIgnoreErrors = new System.Windows.Forms.CheckBox();
            this.lblAlertMsg = new System.Windows.Forms.Label();
            this.pictRestoreDis = new System.Windows.Forms.PictureBox();
            this.pictIgnoreErrorsHelp = new System.Windows.Forms.PictureBox();
            this.chkFailPerc = new System.Windows.Forms.CheckBox();
            this.pictIgnoreErrorsDis = new System.Windows.Forms.PictureBox();
            this.UpDnFailPerc = new System.Windows.Forms.NumericUpDown();
            this.chkEnableAutoUpdate = new System.Windows.Forms.CheckBox();
            this.lblFailPerc = new System.Windows.Forms.Label();
            this.pictEnableAutoUpdate = new System.Windows.Forms.PictureBox();
            this.pictFailPerc = new System.Windows.Forms.PictureBox();
            this.flowLayoutPnlOptimize = new System.Windows.Forms.FlowLayoutPanel();
            this.chkDedupEnable = new System.Windows.Forms.CheckBox();
            this.pictUpdateDis = new System.Windows.Forms.PictureBox();
            this.chkoptintwrk = new System.Windows.Forms.CheckBox();
            this.pictoptintwrkUpdate = new System.Windows.Forms.PictureBox();
            this.pnlKnowMore = new System.Windows.Forms.Panel();
            this.pictMoreClose = new System.Windows.Forms.PictureBox();
            this.lblknowMore = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.fpnl_OuterPanel.SuspendLayout();
            this.fpnl_CDP1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictCDPHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictCDPDis)).BeginInit();
            this.fpnl_CDP2.SuspendLayout();
            this.fpnlStartAutoBkp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictStartAutoBkp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnStartAutoBkpInMinutes)).BeginInit();
            this.fpnl_VerifySelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVerifySelection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyBkpSet)).BeginInit();
            this.pnlOpenFile.SuspendLayout();
            this.flowLayoutPanel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOpenFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOpenBkpLock)).BeginInit();
            this.flowLayoutPanel14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOpenFileBrowse)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.pnlOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictFailPercLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictMultiEngineHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMutliChunksLock)).BeginInit();
            this.fpnl_StopBkpBattery.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSleepModeHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSleepModDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictShutDownDis)).BeginInit();
            this.flowPanelAllowBriveDorForProfile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.allowCurrentProfLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictMultiProfileHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAlertDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnNotify)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAlert7days)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictIgnoreErrorsHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictIgnoreErrorsDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnFailPerc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictEnableAutoUpdate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictFailPerc)).BeginInit();
            this.flowLayoutPnlOptimize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictUpdateDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictoptintwrkUpdate)).BeginInit();
            this.pnlKnowMore.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMoreClose)).BeginInit();
            this.SuspendLayout();
            // 
            // lblGeneralSettings
            // 
            this.lblGeneralSettings.AutoSize = true;
            this.lblGeneralSettings.BackColor = System.Drawing.Color.Transparent;
            this.lblGeneralSettings.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblGeneralSettings.Location = new System.Drawing.Point(16, 3);
            this.lblGeneralSettings.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.lblGeneralSettings.Name = "lblGeneralSettings";
            this.lblGeneralSettings.Size = new System.Drawing.Size(125, 16);
            this.lblGeneralSettings.TabIndex = 120;
            this.lblGeneralSettings.Text = "General Settings";
            // 
            // fpnl_OuterPanel
            // 
            this.fpnl_OuterPanel.AutoScroll = true;
            this.fpnl_OuterPanel.BackColor = System.Drawing.Color.Transparent;
            this.fpnl_OuterPanel.Controls.Add(this.lblGeneralSettings);
            this.fpnl_OuterPanel.Controls.Add(this.fpnl_CDP1);
            this.fpnl_OuterPanel.Controls.Add(this.fpnl_VerifySelection);
            this.fpnl_OuterPanel.Controls.Add(this.pnlOpenFile);
            this.fpnl_OuterPanel.Controls.Add(this.flowLayoutPanel1);
            this.fpnl_OuterPanel.Controls.Add(this.label1);
            this.fpnl_OuterPanel.Controls.Add(this.pnlOptions);
            this.fpnl_OuterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpnl_OuterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.fpnl_OuterPanel.Location = new System.Drawing.Point(0, 0);
            this.fpnl_OuterPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.fpnl_OuterPanel.Name = "fpnl_OuterPanel";
            this.fpnl_OuterPanel.Size = new System.Drawing.Size(802, 515);
            this.fpnl_OuterPanel.TabIndex = 0;
            this.fpnl_OuterPanel.WrapContents = false;
            this.fpnl_OuterPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.fpnl_OuterPanel_Scroll);
            this.fpnl_OuterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            this.fpnl_OuterPanel.Resize += new System.EventHandler(this.fpnl_OuterPanel_Resize);
            // 
            // fpnl_CDP1
            // 
            this.fpnl_CDP1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpnl_CDP1.AutoSize = true;
            this.fpnl_CDP1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fpnl_CDP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.fpnl_CDP1.Controls.Add(this.cdpCheckBoxTextLabel);
            this.fpnl_CDP1.Controls.Add(this.chkCDP);
            this.fpnl_CDP1.Controls.Add(this.Lbl_CDP_OnOff);
            this.fpnl_CDP1.Controls.Add(this.pictCDPHelp);
            this.fpnl_CDP1.Controls.Add(this.pictCDPDis);
            this.fpnl_CDP1.Controls.Add(this.fpnl_CDP2);
            this.fpnl_CDP1.Controls.Add(this.fpnlStartAutoBkp);
            this.fpnl_CDP1.Location = new System.Drawing.Point(16, 27);
            this.fpnl_CDP1.Margin = new System.Windows.Forms.Padding(16, 5, 3, 3);
            this.fpnl_CDP1.Name = "fpnl_CDP1";
            this.fpnl_CDP1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.fpnl_CDP1.Size = new System.Drawing.Size(565, 77);
            this.fpnl_CDP1.TabIndex = 139;
            this.fpnl_CDP1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            this.fpnl_CDP1.Resize += new System.EventHandler(this.fpnl_CDP1_Resize);
            // 
            // cdpCheckBoxTextLabel
            // 
            this.cdpCheckBoxTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cdpCheckBoxTextLabel.AutoSize = true;
            this.cdpCheckBoxTextLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cdpCheckBoxTextLabel.Location = new System.Drawing.Point(10, 13);
            this.cdpCheckBoxTextLabel.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
            this.cdpCheckBoxTextLabel.Name = "cdpCheckBoxTextLabel";
            this.cdpCheckBoxTextLabel.Size = new System.Drawing.Size(200, 16);
            this.cdpCheckBoxTextLabel.TabIndex = 130;
            this.cdpCheckBoxTextLabel.Text = "Continuous Data Protection";
            // 
            // chkCDP
            // 
            this.chkCDP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCDP.Checked = true;
            this.chkCDP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCDP.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkCDP.Location = new System.Drawing.Point(213, 10);
            this.chkCDP.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.chkCDP.Name = "chkCDP";
            this.chkCDP.Padding = new System.Windows.Forms.Padding(2);
            this.chkCDP.Size = new System.Drawing.Size(45, 20);
            this.chkCDP.TabIndex = 128;
            this.chkCDP.Text = "blueThemeCustomSwitch";
            this.chkCDP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkCDP.UseVisualStyleBackColor = true;
            // 
            // Lbl_CDP_OnOff
            // 
            this.Lbl_CDP_OnOff.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Lbl_CDP_OnOff.AutoSize = true;
            this.Lbl_CDP_OnOff.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Lbl_CDP_OnOff.Location = new System.Drawing.Point(261, 13);
            this.Lbl_CDP_OnOff.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.Lbl_CDP_OnOff.Name = "Lbl_CDP_OnOff";
            this.Lbl_CDP_OnOff.Size = new System.Drawing.Size(30, 15);
            this.Lbl_CDP_OnOff.TabIndex = 131;
            this.Lbl_CDP_OnOff.Text = "OFF";
            // 
            // pictCDPHelp
            // 
            this.pictCDPHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictCDPHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictCDPHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictCDPHelp.Location = new System.Drawing.Point(294, 15);
            this.pictCDPHelp.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.pictCDPHelp.Name = "pictCDPHelp";
            this.pictCDPHelp.Size = new System.Drawing.Size(11, 11);
            this.pictCDPHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictCDPHelp.TabIndex = 45;
            this.pictCDPHelp.TabStop = false;
            this.pictCDPHelp.Click += new System.EventHandler(this.pictCDPHelp_Click);
            this.pictCDPHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictCDPHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // pictCDPDis
            // 
            this.pictCDPDis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictCDPDis.BackColor = System.Drawing.Color.Transparent;
            this.pictCDPDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictCDPDis.Location = new System.Drawing.Point(310, 13);
            this.pictCDPDis.Margin = new System.Windows.Forms.Padding(5, 3, 0, 0);
            this.pictCDPDis.Name = "pictCDPDis";
            this.pictCDPDis.Size = new System.Drawing.Size(12, 14);
            this.pictCDPDis.TabIndex = 46;
            this.pictCDPDis.TabStop = false;
            this.pictCDPDis.Visible = false;
            this.pictCDPDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictCDPDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // fpnl_CDP2
            // 
            this.fpnl_CDP2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpnl_CDP2.AutoSize = true;
            this.fpnl_CDP2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fpnl_CDP2.BackColor = System.Drawing.Color.Transparent;
            this.fpnl_CDP2.Controls.Add(this.lblCDPFreq);
            this.fpnl_CDP2.Controls.Add(this.cmbCDPFreq);
            this.fpnl_CDP2.Location = new System.Drawing.Point(337, 10);
            this.fpnl_CDP2.Margin = new System.Windows.Forms.Padding(15, 0, 3, 8);
            this.fpnl_CDP2.Name = "fpnl_CDP2";
            this.fpnl_CDP2.Size = new System.Drawing.Size(225, 23);
            this.fpnl_CDP2.TabIndex = 131;
            this.fpnl_CDP2.Visible = false;
            // 
            // lblCDPFreq
            // 
            this.lblCDPFreq.AutoSize = true;
            this.lblCDPFreq.BackColor = System.Drawing.Color.Transparent;
            this.lblCDPFreq.Enabled = false;
            this.lblCDPFreq.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblCDPFreq.Location = new System.Drawing.Point(25, 3);
            this.lblCDPFreq.Margin = new System.Windows.Forms.Padding(25, 3, 0, 0);
            this.lblCDPFreq.Name = "lblCDPFreq";
            this.lblCDPFreq.Size = new System.Drawing.Size(64, 15);
            this.lblCDPFreq.TabIndex = 44;
            this.lblCDPFreq.Text = "Frequency";
            // 
            // cmbCDPFreq
            // 
            this.cmbCDPFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCDPFreq.Enabled = false;
            this.cmbCDPFreq.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbCDPFreq.FormattingEnabled = true;
            this.cmbCDPFreq.Items.AddRange(new object[] {
            "Real time",
            "10 Minutes",
            "30 Minutes",
            "60 Minutes"});
            this.cmbCDPFreq.Location = new System.Drawing.Point(92, 0);
            this.cmbCDPFreq.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.cmbCDPFreq.Name = "cmbCDPFreq";
            this.cmbCDPFreq.Size = new System.Drawing.Size(133, 23);
            this.cmbCDPFreq.TabIndex = 43;
            this.cmbCDPFreq.SelectedIndexChanged += new System.EventHandler(this.cmbCDPFreq_SelectedIndexChanged);
            // 
            // fpnlStartAutoBkp
            // 
            this.fpnlStartAutoBkp.Controls.Add(this.chkStartAutoBkp);
            this.fpnlStartAutoBkp.Controls.Add(this.pictStartAutoBkp);
            this.fpnlStartAutoBkp.Controls.Add(this.UpDnStartAutoBkpInMinutes);
            this.fpnlStartAutoBkp.Controls.Add(this.lblAutoBkp);
            this.fpnlStartAutoBkp.Location = new System.Drawing.Point(3, 44);
            this.fpnlStartAutoBkp.Name = "fpnlStartAutoBkp";
            this.fpnlStartAutoBkp.Size = new System.Drawing.Size(540, 30);
            this.fpnlStartAutoBkp.TabIndex = 132;
            // 
            // chkStartAutoBkp
            // 
            this.chkStartAutoBkp.AutoSize = true;
            this.chkStartAutoBkp.BackColor = System.Drawing.Color.Transparent;
            this.chkStartAutoBkp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkStartAutoBkp.Location = new System.Drawing.Point(24, 3);
            this.chkStartAutoBkp.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkStartAutoBkp.Name = "chkStartAutoBkp";
            this.chkStartAutoBkp.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.chkStartAutoBkp.Size = new System.Drawing.Size(149, 22);
            this.chkStartAutoBkp.TabIndex = 115;
            this.chkStartAutoBkp.Text = "Start the backup within";
            this.chkStartAutoBkp.UseVisualStyleBackColor = false;
            // 
            // pictStartAutoBkp
            // 
            this.pictStartAutoBkp.BackColor = System.Drawing.Color.Transparent;
            this.pictStartAutoBkp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictStartAutoBkp.Location = new System.Drawing.Point(525, 8);
            this.pictStartAutoBkp.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.pictStartAutoBkp.Name = "pictStartAutoBkp";
            this.pictStartAutoBkp.Size = new System.Drawing.Size(11, 11);
            this.pictStartAutoBkp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictStartAutoBkp.TabIndex = 116;
            this.pictStartAutoBkp.TabStop = false;
            this.pictStartAutoBkp.Visible = false;
            this.pictStartAutoBkp.Click += new System.EventHandler(this.pictStartAutoBkp_Click);
            this.pictStartAutoBkp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictStartAutoBkp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // UpDnStartAutoBkpInMinutes
            // 
            this.UpDnStartAutoBkpInMinutes.AutoSize = true;
            this.UpDnStartAutoBkpInMinutes.BackColor = System.Drawing.SystemColors.Window;
            this.UpDnStartAutoBkpInMinutes.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.UpDnStartAutoBkpInMinutes.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.UpDnStartAutoBkpInMinutes.Location = new System.Drawing.Point(176, 3);
            this.UpDnStartAutoBkpInMinutes.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.UpDnStartAutoBkpInMinutes.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.UpDnStartAutoBkpInMinutes.Minimum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.UpDnStartAutoBkpInMinutes.Name = "UpDnStartAutoBkpInMinutes";
            this.UpDnStartAutoBkpInMinutes.ReadOnly = true;
            this.UpDnStartAutoBkpInMinutes.Size = new System.Drawing.Size(42, 21);
            this.UpDnStartAutoBkpInMinutes.TabIndex = 117;
            this.UpDnStartAutoBkpInMinutes.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // lblAutoBkp
            // 
            this.lblAutoBkp.AutoSize = true;
            this.lblAutoBkp.BackColor = System.Drawing.Color.Transparent;
            this.lblAutoBkp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblAutoBkp.Location = new System.Drawing.Point(218, 6);
            this.lblAutoBkp.Margin = new System.Windows.Forms.Padding(5, 6, 3, 3);
            this.lblAutoBkp.Name = "lblAutoBkp";
            this.lblAutoBkp.Size = new System.Drawing.Size(301, 15);
            this.lblAutoBkp.TabIndex = 118;
            this.lblAutoBkp.Text = "minutes of the changes made to the backup set (files)";
            // 
            // fpnl_VerifySelection
            // 
            this.fpnl_VerifySelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpnl_VerifySelection.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.fpnl_VerifySelection.Controls.Add(this.lblVerifyBkpSet);
            this.fpnl_VerifySelection.Controls.Add(this.pictVerifyLock);
            this.fpnl_VerifySelection.Controls.Add(this.UpDownVerifySelection);
            this.fpnl_VerifySelection.Controls.Add(this.pictVerifyBkpSet);
            this.fpnl_VerifySelection.Controls.Add(this.btn_VerifySelectionNow);
            this.fpnl_VerifySelection.Controls.Add(this.lblAt);
            this.fpnl_VerifySelection.Controls.Add(this.lblOR);
            this.fpnl_VerifySelection.Controls.Add(this.DTPickerVerifySelection);
            this.fpnl_VerifySelection.Location = new System.Drawing.Point(16, 114);
            this.fpnl_VerifySelection.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.fpnl_VerifySelection.Name = "fpnl_VerifySelection";
            this.fpnl_VerifySelection.Size = new System.Drawing.Size(565, 48);
            this.fpnl_VerifySelection.TabIndex = 140;
            this.fpnl_VerifySelection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // lblVerifyBkpSet
            // 
            this.lblVerifyBkpSet.BackColor = System.Drawing.Color.Transparent;
            this.lblVerifyBkpSet.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblVerifyBkpSet.Location = new System.Drawing.Point(8, 18);
            this.lblVerifyBkpSet.Margin = new System.Windows.Forms.Padding(4, 7, 3, 3);
            this.lblVerifyBkpSet.Name = "lblVerifyBkpSet";
            this.lblVerifyBkpSet.Size = new System.Drawing.Size(120, 15);
            this.lblVerifyBkpSet.TabIndex = 44;
            this.lblVerifyBkpSet.Text = "Verify backup set every";
            this.lblVerifyBkpSet.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictVerifyLock
            // 
            this.pictVerifyLock.BackColor = System.Drawing.Color.Transparent;
            this.pictVerifyLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictVerifyLock.Location = new System.Drawing.Point(491, 20);
            this.pictVerifyLock.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            this.pictVerifyLock.Name = "pictVerifyLock";
            this.pictVerifyLock.Size = new System.Drawing.Size(12, 14);
            this.pictVerifyLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictVerifyLock.TabIndex = 121;
            this.pictVerifyLock.TabStop = false;
            this.pictVerifyLock.Visible = false;
            this.pictVerifyLock.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictVerifyLock.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // btn_VerifySelectionNow
            // 
            this.btn_VerifySelectionNow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btn_VerifySelectionNow.BackColor = System.Drawing.Color.Transparent;
            this.btn_VerifySelectionNow.BorderThicknes = 1;
            this.btn_VerifySelectionNow.CornerRadius.All = 0;
            this.btn_VerifySelectionNow.CornerRadius.BottomLeft = 0;
            this.btn_VerifySelectionNow.CornerRadius.BottomRight = 0;
            this.btn_VerifySelectionNow.CornerRadius.TopLeft = 0;
            this.btn_VerifySelectionNow.CornerRadius.TopRight = 0;
            this.btn_VerifySelectionNow.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btn_VerifySelectionNow.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btn_VerifySelectionNow.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.btn_VerifySelectionNow.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btn_VerifySelectionNow.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btn_VerifySelectionNow.CustomStyle.EndPoint1 = 0;
            this.btn_VerifySelectionNow.CustomStyle.EndPoint2 = 0;
            this.btn_VerifySelectionNow.CustomStyle.HasMultiColor = false;
            this.btn_VerifySelectionNow.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btn_VerifySelectionNow.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.btn_VerifySelectionNow.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btn_VerifySelectionNow.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.btn_VerifySelectionNow.FlatAppearance.BorderSize = 0;
            this.btn_VerifySelectionNow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_VerifySelectionNow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_VerifySelectionNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_VerifySelectionNow.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btn_VerifySelectionNow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btn_VerifySelectionNow.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btn_VerifySelectionNow.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btn_VerifySelectionNow.ImageStyle.ShowImage = false;
            this.btn_VerifySelectionNow.Location = new System.Drawing.Point(392, 12);
            this.btn_VerifySelectionNow.Name = "btn_VerifySelectionNow";
            this.btn_VerifySelectionNow.Size = new System.Drawing.Size(100, 24);
            this.btn_VerifySelectionNow.TabIndex = 111;
            this.btn_VerifySelectionNow.Text = "Verify Now";
            this.btn_VerifySelectionNow.UseVisualStyleBackColor = false;
            this.btn_VerifySelectionNow.Click += new System.EventHandler(this.btn_VerifySelectionNow_Click);
            // 
            // UpDownVerifySelection
            // 
            this.UpDownVerifySelection.AutoSize = true;
            this.UpDownVerifySelection.BackColor = System.Drawing.SystemColors.Window;
            this.UpDownVerifySelection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.UpDownVerifySelection.Location = new System.Drawing.Point(166, 15);
            this.UpDownVerifySelection.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.UpDownVerifySelection.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.UpDownVerifySelection.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDownVerifySelection.Name = "UpDownVerifySelection";
            this.UpDownVerifySelection.ReadOnly = true;
            this.UpDownVerifySelection.Size = new System.Drawing.Size(42, 21);
            this.UpDownVerifySelection.TabIndex = 109;
            this.UpDownVerifySelection.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // pictVerifyBkpSet
            // 
            this.pictVerifyBkpSet.BackColor = System.Drawing.Color.Transparent;
            this.pictVerifyBkpSet.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictVerifyBkpSet.Location = new System.Drawing.Point(474, 21);
            this.pictVerifyBkpSet.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pictVerifyBkpSet.Name = "pictVerifyBkpSet";
            this.pictVerifyBkpSet.Size = new System.Drawing.Size(11, 11);
            this.pictVerifyBkpSet.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictVerifyBkpSet.TabIndex = 119;
            this.pictVerifyBkpSet.TabStop = false;
            this.pictVerifyBkpSet.Visible = false;
            this.pictVerifyBkpSet.Click += new System.EventHandler(this.pictVerifyBkpSet_Click);
            this.pictVerifyBkpSet.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictVerifyBkpSet.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // lblAt
            // 
            this.lblAt.AutoSize = true;
            this.lblAt.BackColor = System.Drawing.Color.Transparent;
            this.lblAt.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblAt.Location = new System.Drawing.Point(222, 19);
            this.lblAt.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblAt.Name = "lblAt";
            this.lblAt.Size = new System.Drawing.Size(49, 15);
            this.lblAt.TabIndex = 44;
            this.lblAt.Text = "days at ";
            // 
            // lblOR
            // 
            this.lblOR.AutoSize = true;
            this.lblOR.BackColor = System.Drawing.Color.Transparent;
            this.lblOR.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblOR.Location = new System.Drawing.Point(371, 19);
            this.lblOR.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblOR.Name = "lblOR";
            this.lblOR.Size = new System.Drawing.Size(18, 15);
            this.lblOR.TabIndex = 120;
            this.lblOR.Text = "or";
            // 
            // DTPickerVerifySelection
            // 
            this.DTPickerVerifySelection.CustomFormat = "";
            this.DTPickerVerifySelection.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.DTPickerVerifySelection.Location = new System.Drawing.Point(274, 15);
            this.DTPickerVerifySelection.Margin = new System.Windows.Forms.Padding(4);
            this.DTPickerVerifySelection.Name = "DTPickerVerifySelection";
            this.DTPickerVerifySelection.ShowUpDown = true;
            this.DTPickerVerifySelection.Size = new System.Drawing.Size(92, 20);
            this.DTPickerVerifySelection.TabIndex = 110;
            this.DTPickerVerifySelection.Value = new System.DateTime(2012, 7, 19, 23, 45, 0, 0);
            // 
            // pnlOpenFile
            // 
            this.pnlOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOpenFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlOpenFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlOpenFile.Controls.Add(this.flowLayoutPanel13);
            this.pnlOpenFile.Controls.Add(this.flowLayoutPanel14);
            this.pnlOpenFile.Location = new System.Drawing.Point(16, 169);
            this.pnlOpenFile.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.pnlOpenFile.Name = "pnlOpenFile";
            this.pnlOpenFile.Size = new System.Drawing.Size(565, 78);
            this.pnlOpenFile.TabIndex = 141;
            this.pnlOpenFile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // flowLayoutPanel13
            // 
            this.flowLayoutPanel13.AutoSize = true;
            this.flowLayoutPanel13.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel13.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel13.Controls.Add(this.openFileBackupTextLabel);
            this.flowLayoutPanel13.Controls.Add(this.chkVSSforOPenfiles);
            this.flowLayoutPanel13.Controls.Add(this.Lbl_OpenFiles_OnOff);
            this.flowLayoutPanel13.Controls.Add(this.pictOpenFile);
            this.flowLayoutPanel13.Controls.Add(this.picOpenBkpLock);
            this.flowLayoutPanel13.Location = new System.Drawing.Point(8, 6);
            this.flowLayoutPanel13.Name = "flowLayoutPanel13";
            this.flowLayoutPanel13.Size = new System.Drawing.Size(247, 26);
            this.flowLayoutPanel13.TabIndex = 120;
            // 
            // openFileBackupTextLabel
            // 
            this.openFileBackupTextLabel.AutoSize = true;
            this.openFileBackupTextLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.openFileBackupTextLabel.ForeColor = System.Drawing.Color.Black;
            this.openFileBackupTextLabel.Location = new System.Drawing.Point(1, 6);
            this.openFileBackupTextLabel.Margin = new System.Windows.Forms.Padding(1, 6, 1, 0);
            this.openFileBackupTextLabel.Name = "openFileBackupTextLabel";
            this.openFileBackupTextLabel.Size = new System.Drawing.Size(131, 16);
            this.openFileBackupTextLabel.TabIndex = 131;
            this.openFileBackupTextLabel.Text = "Open File Backup";
            // 
            // Lbl_OpenFiles_OnOff
            // 
            this.Lbl_OpenFiles_OnOff.AutoSize = true;
            this.Lbl_OpenFiles_OnOff.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Lbl_OpenFiles_OnOff.Location = new System.Drawing.Point(187, 6);
            this.Lbl_OpenFiles_OnOff.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.Lbl_OpenFiles_OnOff.Name = "Lbl_OpenFiles_OnOff";
            this.Lbl_OpenFiles_OnOff.Size = new System.Drawing.Size(25, 15);
            this.Lbl_OpenFiles_OnOff.TabIndex = 132;
            this.Lbl_OpenFiles_OnOff.Text = "ON";
            // 
            // pictOpenFile
            // 
            this.pictOpenFile.BackColor = System.Drawing.Color.Transparent;
            this.pictOpenFile.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictOpenFile.Location = new System.Drawing.Point(215, 9);
            this.pictOpenFile.Margin = new System.Windows.Forms.Padding(0, 9, 3, 3);
            this.pictOpenFile.Name = "pictOpenFile";
            this.pictOpenFile.Size = new System.Drawing.Size(11, 11);
            this.pictOpenFile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictOpenFile.TabIndex = 98;
            this.pictOpenFile.TabStop = false;
            this.pictOpenFile.Click += new System.EventHandler(this.pictOpenFile_Click);
            this.pictOpenFile.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictOpenFile.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // picOpenBkpLock
            // 
            this.picOpenBkpLock.BackColor = System.Drawing.Color.Transparent;
            this.picOpenBkpLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.picOpenBkpLock.Location = new System.Drawing.Point(232, 8);
            this.picOpenBkpLock.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.picOpenBkpLock.Name = "picOpenBkpLock";
            this.picOpenBkpLock.Size = new System.Drawing.Size(12, 14);
            this.picOpenBkpLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picOpenBkpLock.TabIndex = 119;
            this.picOpenBkpLock.TabStop = false;
            this.picOpenBkpLock.Visible = false;
            this.picOpenBkpLock.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.picOpenBkpLock.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // chkVSSforOPenfiles
            // 
            this.chkVSSforOPenfiles.Checked = true;
            this.chkVSSforOPenfiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkVSSforOPenfiles.Location = new System.Drawing.Point(136, 3);
            this.chkVSSforOPenfiles.Name = "chkVSSforOPenfiles";
            this.chkVSSforOPenfiles.Padding = new System.Windows.Forms.Padding(2);
            this.chkVSSforOPenfiles.Size = new System.Drawing.Size(45, 20);
            this.chkVSSforOPenfiles.TabIndex = 130;
            this.chkVSSforOPenfiles.Text = "blueThemeCustomSwitch1";
            this.chkVSSforOPenfiles.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkVSSforOPenfiles.UseVisualStyleBackColor = true;
            this.chkVSSforOPenfiles.Click += new System.EventHandler(this.chkVSSforOPenfiles_Click);
            // 
            // flowLayoutPanel14
            // 
            this.flowLayoutPanel14.AutoSize = true;
            this.flowLayoutPanel14.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel14.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel14.Controls.Add(this.lblCache);
            this.flowLayoutPanel14.Controls.Add(this.txtVSStemppath);
            this.flowLayoutPanel14.Controls.Add(this.btnVSStemppath);
            this.flowLayoutPanel14.Controls.Add(this.pictOpenFileBrowse);
            this.flowLayoutPanel14.Location = new System.Drawing.Point(8, 42);
            this.flowLayoutPanel14.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.flowLayoutPanel14.Name = "flowLayoutPanel14";
            this.flowLayoutPanel14.Size = new System.Drawing.Size(517, 27);
            this.flowLayoutPanel14.TabIndex = 121;
            // 
            // lblCache
            // 
            this.lblCache.AutoSize = true;
            this.lblCache.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblCache.Location = new System.Drawing.Point(3, 7);
            this.lblCache.Margin = new System.Windows.Forms.Padding(3, 7, 0, 0);
            this.lblCache.Name = "lblCache";
            this.lblCache.Size = new System.Drawing.Size(43, 15);
            this.lblCache.TabIndex = 97;
            this.lblCache.Text = "Cache";
            // 
            // txtVSStemppath
            // 
            this.txtVSStemppath.BackColor = System.Drawing.Color.White;
            this.txtVSStemppath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtVSStemppath.Location = new System.Drawing.Point(49, 5);
            this.txtVSStemppath.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtVSStemppath.Name = "txtVSStemppath";
            this.txtVSStemppath.ReadOnly = true;
            this.txtVSStemppath.ShortcutsEnabled = false;
            this.txtVSStemppath.Size = new System.Drawing.Size(415, 21);
            this.txtVSStemppath.TabIndex = 96;
            // 
            // btnVSStemppath
            // 
            this.btnVSStemppath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(147)))), ((int)(((byte)(177)))));
            this.btnVSStemppath.BorderThicknes = 0;
            this.btnVSStemppath.CornerRadius.All = 0;
            this.btnVSStemppath.CornerRadius.BottomLeft = 0;
            this.btnVSStemppath.CornerRadius.BottomRight = 0;
            this.btnVSStemppath.CornerRadius.TopLeft = 0;
            this.btnVSStemppath.CornerRadius.TopRight = 0;
            this.btnVSStemppath.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnVSStemppath.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(94)))), ((int)(((byte)(121)))));
            this.btnVSStemppath.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(94)))), ((int)(((byte)(121)))));
            this.btnVSStemppath.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnVSStemppath.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnVSStemppath.CustomStyle.EndPoint1 = 0;
            this.btnVSStemppath.CustomStyle.EndPoint2 = 0;
            this.btnVSStemppath.CustomStyle.HasMultiColor = false;
            this.btnVSStemppath.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
            this.btnVSStemppath.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(163)))), ((int)(((byte)(189)))));
            this.btnVSStemppath.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(147)))), ((int)(((byte)(177)))));
            this.btnVSStemppath.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(147)))), ((int)(((byte)(177)))));
            this.btnVSStemppath.FlatAppearance.BorderSize = 0;
            this.btnVSStemppath.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnVSStemppath.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnVSStemppath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVSStemppath.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnVSStemppath.ForeColor = System.Drawing.Color.White;
            this.btnVSStemppath.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnVSStemppath.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnVSStemppath.ImageStyle.ShowImage = false;
            this.btnVSStemppath.Location = new System.Drawing.Point(467, 3);
            this.btnVSStemppath.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.btnVSStemppath.Name = "btnVSStemppath";
            this.btnVSStemppath.Size = new System.Drawing.Size(30, 24);
            this.btnVSStemppath.TabIndex = 100;
            this.btnVSStemppath.Text = "...";
            this.btnVSStemppath.UseVisualStyleBackColor = false;
            this.btnVSStemppath.Click += new System.EventHandler(this.btnVSStemppath_Click);
            // 
            // pictOpenFileBrowse
            // 
            this.pictOpenFileBrowse.BackColor = System.Drawing.Color.Transparent;
            this.pictOpenFileBrowse.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictOpenFileBrowse.Location = new System.Drawing.Point(503, 10);
            this.pictOpenFileBrowse.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pictOpenFileBrowse.Name = "pictOpenFileBrowse";
            this.pictOpenFileBrowse.Size = new System.Drawing.Size(11, 11);
            this.pictOpenFileBrowse.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictOpenFileBrowse.TabIndex = 99;
            this.pictOpenFileBrowse.TabStop = false;
            this.pictOpenFileBrowse.Click += new System.EventHandler(this.pictOpenFileBrowse_Click);
            this.pictOpenFileBrowse.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictOpenFileBrowse.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel4);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(16, 260);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(16, 13, 3, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(565, 33);
            this.flowLayoutPanel1.TabIndex = 144;
            this.flowLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel4.Controls.Add(this.label4);
            this.flowLayoutPanel4.Controls.Add(this.cmbChooseLanguages);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(8, 3);
            this.flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(173, 27);
            this.flowLayoutPanel4.TabIndex = 129;
            this.flowLayoutPanel4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(0, 7);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.label4.MaximumSize = new System.Drawing.Size(300, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 0);
            this.label4.TabIndex = 127;
            this.label4.Text = " Language";
            // 
            // cmbChooseLanguages
            // 
            this.cmbChooseLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbChooseLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChooseLanguages.FormattingEnabled = true;
            this.cmbChooseLanguages.Location = new System.Drawing.Point(69, 3);
            this.cmbChooseLanguages.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.cmbChooseLanguages.Name = "cmbChooseLanguages";
            this.cmbChooseLanguages.Size = new System.Drawing.Size(94, 21);
            this.cmbChooseLanguages.TabIndex = 126;
            this.cmbChooseLanguages.SelectedIndexChanged += new System.EventHandler(this.cmbChooseLanguages_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(14, 300);
            this.label1.Margin = new System.Windows.Forms.Padding(14, 7, 3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 16);
            this.label1.TabIndex = 145;
            this.label1.Text = "More";
            // 
            // pnlOptions
            // 
            this.pnlOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOptions.BackColor = System.Drawing.Color.White;
            this.pnlOptions.Controls.Add(this.pictFailPercLock);
            this.pnlOptions.Controls.Add(this.chkMultiEngine);
            this.pnlOptions.Controls.Add(this.pictMultiEngineHelp);
            this.pnlOptions.Controls.Add(this.chkSleepMode);
            this.pnlOptions.Controls.Add(this.picMutliChunksLock);
            this.pnlOptions.Controls.Add(this.fpnl_StopBkpBattery);
            this.pnlOptions.Controls.Add(this.checkBoxdntslp);
            this.pnlOptions.Controls.Add(this.ComboVerifySelection);
            this.pnlOptions.Controls.Add(this.pictSleepModeHelp);
            this.pnlOptions.Controls.Add(this.chkshutdown);
            this.pnlOptions.Controls.Add(this.pictSleepModDis);
            this.pnlOptions.Controls.Add(this.pictShutDownDis);
            this.pnlOptions.Controls.Add(this.flowPanelAllowBriveDorForProfile);
            this.pnlOptions.Controls.Add(this.chk7DaysAlert);
            this.pnlOptions.Controls.Add(this.pictAlertDis);
            this.pnlOptions.Controls.Add(this.chkRestoreDest);
            this.pnlOptions.Controls.Add(this.UpDnNotify);
            this.pnlOptions.Controls.Add(this.pictRestoreHelp);
            this.pnlOptions.Controls.Add(this.pictAlert7days);
            this.pnlOptions.Controls.Add(this.chkIgnoreErrors);
            this.pnlOptions.Controls.Add(this.lblAlertMsg);
            this.pnlOptions.Controls.Add(this.pictRestoreDis);
            this.pnlOptions.Controls.Add(this.pictIgnoreErrorsHelp);
            this.pnlOptions.Controls.Add(this.chkFailPerc);
            this.pnlOptions.Controls.Add(this.pictIgnoreErrorsDis);
            this.pnlOptions.Controls.Add(this.UpDnFailPerc);
            this.pnlOptions.Controls.Add(this.chkEnableAutoUpdate);
            this.pnlOptions.Controls.Add(this.pictUpdateDis);
            this.pnlOptions.Controls.Add(this.lblFailPerc);
            this.pnlOptions.Controls.Add(this.pictEnableAutoUpdate);
            this.pnlOptions.Controls.Add(this.pictFailPerc);
            this.pnlOptions.Controls.Add(this.flowLayoutPnlOptimize);
            this.pnlOptions.Location = new System.Drawing.Point(16, 319);
            this.pnlOptions.Margin = new System.Windows.Forms.Padding(16, 0, 3, 0);
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.Size = new System.Drawing.Size(565, 310);
            this.pnlOptions.TabIndex = 146;
            this.pnlOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // pictFailPercLock
            // 
            this.pictFailPercLock.BackColor = System.Drawing.Color.Transparent;
            this.pictFailPercLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictFailPercLock.Location = new System.Drawing.Point(617, 72);
            this.pictFailPercLock.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pictFailPercLock.Name = "pictFailPercLock";
            this.pictFailPercLock.Size = new System.Drawing.Size(12, 14);
            this.pictFailPercLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictFailPercLock.TabIndex = 131;
            this.pictFailPercLock.TabStop = false;
            this.pictFailPercLock.Visible = false;
            this.pictFailPercLock.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictFailPercLock.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // chkMultiEngine
            // 
            this.chkMultiEngine.AutoSize = true;
            this.chkMultiEngine.BackColor = System.Drawing.Color.Transparent;
            this.chkMultiEngine.Checked = true;
            this.chkMultiEngine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMultiEngine.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkMultiEngine.Location = new System.Drawing.Point(0, 245);
            this.chkMultiEngine.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkMultiEngine.Name = "chkMultiEngine";
            this.chkMultiEngine.Size = new System.Drawing.Size(262, 19);
            this.chkMultiEngine.TabIndex = 12;
            this.chkMultiEngine.Text = "Upload multiple file chunks simultaneously";
            this.chkMultiEngine.UseVisualStyleBackColor = false;
            // 
            // pictMultiEngineHelp
            // 
            this.pictMultiEngineHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictMultiEngineHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictMultiEngineHelp.Location = new System.Drawing.Point(293, 248);
            this.pictMultiEngineHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictMultiEngineHelp.Name = "pictMultiEngineHelp";
            this.pictMultiEngineHelp.Size = new System.Drawing.Size(11, 11);
            this.pictMultiEngineHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictMultiEngineHelp.TabIndex = 116;
            this.pictMultiEngineHelp.TabStop = false;
            this.pictMultiEngineHelp.Click += new System.EventHandler(this.pictMultiEngineHelp_Click);
            this.pictMultiEngineHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictMultiEngineHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chkSleepMode
            // 
            this.chkSleepMode.AutoSize = true;
            this.chkSleepMode.BackColor = System.Drawing.Color.Transparent;
            this.chkSleepMode.Checked = true;
            this.chkSleepMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSleepMode.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkSleepMode.Location = new System.Drawing.Point(0, 215);
            this.chkSleepMode.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkSleepMode.Name = "chkSleepMode";
            this.chkSleepMode.Size = new System.Drawing.Size(310, 19);
            this.chkSleepMode.TabIndex = 11;
            this.chkSleepMode.Text = "Wake up the computer from Hibernate / Sleep mode";
            this.chkSleepMode.UseVisualStyleBackColor = false;
            // 
            // picMutliChunksLock
            // 
            this.picMutliChunksLock.BackColor = System.Drawing.Color.Transparent;
            this.picMutliChunksLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.picMutliChunksLock.Location = new System.Drawing.Point(310, 246);
            this.picMutliChunksLock.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.picMutliChunksLock.Name = "picMutliChunksLock";
            this.picMutliChunksLock.Size = new System.Drawing.Size(12, 14);
            this.picMutliChunksLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMutliChunksLock.TabIndex = 119;
            this.picMutliChunksLock.TabStop = false;
            this.picMutliChunksLock.Visible = false;
            this.picMutliChunksLock.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.picMutliChunksLock.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // fpnl_StopBkpBattery
            // 
            this.fpnl_StopBkpBattery.Controls.Add(this.checkBoxpowerstat);
            this.fpnl_StopBkpBattery.Controls.Add(this.numericUpDownPower);
            this.fpnl_StopBkpBattery.Location = new System.Drawing.Point(367, 239);
            this.fpnl_StopBkpBattery.Name = "fpnl_StopBkpBattery";
            this.fpnl_StopBkpBattery.Size = new System.Drawing.Size(287, 29);
            this.fpnl_StopBkpBattery.TabIndex = 130;
            this.fpnl_StopBkpBattery.Visible = false;
            // 
            // checkBoxpowerstat
            // 
            this.checkBoxpowerstat.AutoSize = true;
            this.checkBoxpowerstat.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxpowerstat.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.checkBoxpowerstat.Location = new System.Drawing.Point(0, 5);
            this.checkBoxpowerstat.Margin = new System.Windows.Forms.Padding(25, 5, 3, 3);
            this.checkBoxpowerstat.Name = "checkBoxpowerstat";
            this.checkBoxpowerstat.Size = new System.Drawing.Size(214, 19);
            this.checkBoxpowerstat.TabIndex = 111;
            this.checkBoxpowerstat.Text = "Stop backup when battery reaches";
            this.checkBoxpowerstat.UseVisualStyleBackColor = false;
            this.checkBoxpowerstat.Visible = false;
            // 
            // numericUpDownPower
            // 
            this.numericUpDownPower.AutoSize = true;
            this.numericUpDownPower.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownPower.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.numericUpDownPower.Location = new System.Drawing.Point(245, 3);
            this.numericUpDownPower.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.numericUpDownPower.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownPower.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownPower.Name = "numericUpDownPower";
            this.numericUpDownPower.Size = new System.Drawing.Size(42, 21);
            this.numericUpDownPower.TabIndex = 125;
            this.numericUpDownPower.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownPower.Visible = false;
            // 
            // checkBoxdntslp
            // 
            this.checkBoxdntslp.AutoSize = true;
            this.checkBoxdntslp.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxdntslp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.checkBoxdntslp.Location = new System.Drawing.Point(419, 278);
            this.checkBoxdntslp.Margin = new System.Windows.Forms.Padding(28, 3, 3, 3);
            this.checkBoxdntslp.Name = "checkBoxdntslp";
            this.checkBoxdntslp.Size = new System.Drawing.Size(378, 19);
            this.checkBoxdntslp.TabIndex = 124;
            this.checkBoxdntslp.Text = "Do not let your computer go to sleep when backup is in progress";
            this.checkBoxdntslp.UseVisualStyleBackColor = false;
            this.checkBoxdntslp.Visible = false;
            // 
            // ComboVerifySelection
            // 
            this.ComboVerifySelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboVerifySelection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ComboVerifySelection.FormattingEnabled = true;
            this.ComboVerifySelection.Items.AddRange(new object[] {
            "Days",
            "Hours"});
            this.ComboVerifySelection.Location = new System.Drawing.Point(700, 25);
            this.ComboVerifySelection.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.ComboVerifySelection.Name = "ComboVerifySelection";
            this.ComboVerifySelection.Size = new System.Drawing.Size(70, 23);
            this.ComboVerifySelection.TabIndex = 43;
            this.ComboVerifySelection.Visible = false;
            // 
            // pictSleepModeHelp
            // 
            this.pictSleepModeHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictSleepModeHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictSleepModeHelp.Location = new System.Drawing.Point(340, 217);
            this.pictSleepModeHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictSleepModeHelp.Name = "pictSleepModeHelp";
            this.pictSleepModeHelp.Size = new System.Drawing.Size(11, 11);
            this.pictSleepModeHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSleepModeHelp.TabIndex = 111;
            this.pictSleepModeHelp.TabStop = false;
            this.pictSleepModeHelp.Click += new System.EventHandler(this.pictSleepModeHelp_Click);
            this.pictSleepModeHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictSleepModeHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chkshutdown
            // 
            this.chkshutdown.AutoSize = true;
            this.chkshutdown.BackColor = System.Drawing.Color.Transparent;
            this.chkshutdown.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkshutdown.Location = new System.Drawing.Point(0, 187);
            this.chkshutdown.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this.chkshutdown.Name = "chkshutdown";
            this.chkshutdown.Size = new System.Drawing.Size(365, 19);
            this.chkshutdown.TabIndex = 10;
            this.chkshutdown.Text = "Automatic power off after the completion of the scheduled jobs";
            this.chkshutdown.UseVisualStyleBackColor = false;
            // 
            // pictSleepModDis
            // 
            this.pictSleepModDis.BackColor = System.Drawing.Color.Transparent;
            this.pictSleepModDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictSleepModDis.Location = new System.Drawing.Point(357, 216);
            this.pictSleepModDis.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictSleepModDis.Name = "pictSleepModDis";
            this.pictSleepModDis.Size = new System.Drawing.Size(12, 14);
            this.pictSleepModDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSleepModDis.TabIndex = 113;
            this.pictSleepModDis.TabStop = false;
            this.pictSleepModDis.Visible = false;
            this.pictSleepModDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictSleepModDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // pictShutDownDis
            // 
            this.pictShutDownDis.BackColor = System.Drawing.Color.Transparent;
            this.pictShutDownDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictShutDownDis.Location = new System.Drawing.Point(398, 189);
            this.pictShutDownDis.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictShutDownDis.Name = "pictShutDownDis";
            this.pictShutDownDis.Size = new System.Drawing.Size(12, 14);
            this.pictShutDownDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictShutDownDis.TabIndex = 118;
            this.pictShutDownDis.TabStop = false;
            this.pictShutDownDis.Visible = false;
            this.pictShutDownDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictShutDownDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // flowPanelAllowBriveDorForProfile
            // 
            this.flowPanelAllowBriveDorForProfile.Controls.Add(this.chkMultiProfile);
            this.flowPanelAllowBriveDorForProfile.Controls.Add(this.allowCurrentProfLock);
            this.flowPanelAllowBriveDorForProfile.Controls.Add(this.pictMultiProfileHelp);
            this.flowPanelAllowBriveDorForProfile.Location = new System.Drawing.Point(0, 266);
            this.flowPanelAllowBriveDorForProfile.Name = "flowPanelAllowBriveDorForProfile";
            this.flowPanelAllowBriveDorForProfile.Size = new System.Drawing.Size(465, 32);
            this.flowPanelAllowBriveDorForProfile.TabIndex = 130;
            // 
            // chkMultiProfile
            // 
            this.chkMultiProfile.AutoSize = true;
            this.chkMultiProfile.BackColor = System.Drawing.Color.Transparent;
            this.chkMultiProfile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkMultiProfile.Location = new System.Drawing.Point(0, 9);
            this.chkMultiProfile.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkMultiProfile.Name = "chkMultiProfile";
            this.chkMultiProfile.Size = new System.Drawing.Size(240, 19);
            this.chkMultiProfile.TabIndex = 13;
            this.chkMultiProfile.Text = "Allow BriveDor only for current profile (test)";
            this.chkMultiProfile.UseVisualStyleBackColor = false;
            // 
            // allowCurrentProfLock
            // 
            this.allowCurrentProfLock.BackColor = System.Drawing.Color.Transparent;
            this.allowCurrentProfLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.allowCurrentProfLock.Location = new System.Drawing.Point(284, 10);
            this.allowCurrentProfLock.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.allowCurrentProfLock.Name = "allowCurrentProfLock";
            this.allowCurrentProfLock.Size = new System.Drawing.Size(12, 14);
            this.allowCurrentProfLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.allowCurrentProfLock.TabIndex = 120;
            this.allowCurrentProfLock.TabStop = false;
            this.allowCurrentProfLock.Visible = false;
            // 
            // pictMultiProfileHelp
            // 
            this.pictMultiProfileHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictMultiProfileHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictMultiProfileHelp.Location = new System.Drawing.Point(267, 11);
            this.pictMultiProfileHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictMultiProfileHelp.Name = "pictMultiProfileHelp";
            this.pictMultiProfileHelp.Size = new System.Drawing.Size(11, 11);
            this.pictMultiProfileHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictMultiProfileHelp.TabIndex = 116;
            this.pictMultiProfileHelp.TabStop = false;
            this.pictMultiProfileHelp.Click += new System.EventHandler(this.pictMultiProfileHelp_Click);
            this.pictMultiProfileHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictMultiProfileHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chk7DaysAlert
            // 
            this.chk7DaysAlert.AutoCheck = true;
            this.chk7DaysAlert.AutoSize = true;
            this.chk7DaysAlert.BackColor = System.Drawing.Color.Transparent;
            this.chk7DaysAlert.Checked = true;
            this.chk7DaysAlert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk7DaysAlert.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chk7DaysAlert.Location = new System.Drawing.Point(0, 159);
            this.chk7DaysAlert.Margin = new System.Windows.Forms.Padding(25, 3, 0, 0);
            this.chk7DaysAlert.Name = "chk7DaysAlert";
            this.chk7DaysAlert.Size = new System.Drawing.Size(247, 19);
            this.chk7DaysAlert.TabIndex = 8;
            this.chk7DaysAlert.Text = "Alert me if the scheduled backup fails for";
            this.chk7DaysAlert.UseVisualStyleBackColor = false;
            // 
            // pictAlertDis
            // 
            this.pictAlertDis.BackColor = System.Drawing.Color.Transparent;
            this.pictAlertDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictAlertDis.Location = new System.Drawing.Point(367, 163);
            this.pictAlertDis.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pictAlertDis.Name = "pictAlertDis";
            this.pictAlertDis.Size = new System.Drawing.Size(12, 14);
            this.pictAlertDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictAlertDis.TabIndex = 110;
            this.pictAlertDis.TabStop = false;
            this.pictAlertDis.Visible = false;
            this.pictAlertDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictAlertDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // chkRestoreDest
            // 
            this.chkRestoreDest.AutoSize = true;
            this.chkRestoreDest.BackColor = System.Drawing.Color.Transparent;
            this.chkRestoreDest.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkRestoreDest.Location = new System.Drawing.Point(0, 130);
            this.chkRestoreDest.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkRestoreDest.Name = "chkRestoreDest";
            this.chkRestoreDest.Size = new System.Drawing.Size(278, 19);
            this.chkRestoreDest.TabIndex = 7;
            this.chkRestoreDest.Text = "Ask where to save files / folders before restore";
            this.chkRestoreDest.UseVisualStyleBackColor = false;
            // 
            // UpDnNotify
            // 
            this.UpDnNotify.AutoSize = true;
            this.UpDnNotify.BackColor = System.Drawing.SystemColors.Window;
            this.UpDnNotify.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.UpDnNotify.Location = new System.Drawing.Point(274, 159);
            this.UpDnNotify.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.UpDnNotify.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.UpDnNotify.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDnNotify.Name = "UpDnNotify";
            this.UpDnNotify.Size = new System.Drawing.Size(42, 21);
            this.UpDnNotify.TabIndex = 9;
            this.UpDnNotify.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.UpDnNotify.ValueChanged += new System.EventHandler(this.UpDnNotify_ValueChanged);
            this.UpDnNotify.Leave += new System.EventHandler(this.UpDnNotify_Leave);
            // 
            // pictRestoreHelp
            // 
            this.pictRestoreHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictRestoreHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictRestoreHelp.Location = new System.Drawing.Point(308, 132);
            this.pictRestoreHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictRestoreHelp.Name = "pictRestoreHelp";
            this.pictRestoreHelp.Size = new System.Drawing.Size(11, 11);
            this.pictRestoreHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRestoreHelp.TabIndex = 114;
            this.pictRestoreHelp.TabStop = false;
            this.pictRestoreHelp.Click += new System.EventHandler(this.pictRestoreHelp_Click);
            this.pictRestoreHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictRestoreHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // pictAlert7days
            // 
            this.pictAlert7days.BackColor = System.Drawing.Color.Transparent;
            this.pictAlert7days.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictAlert7days.Location = new System.Drawing.Point(350, 163);
            this.pictAlert7days.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pictAlert7days.Name = "pictAlert7days";
            this.pictAlert7days.Size = new System.Drawing.Size(11, 11);
            this.pictAlert7days.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictAlert7days.TabIndex = 109;
            this.pictAlert7days.TabStop = false;
            this.pictAlert7days.Click += new System.EventHandler(this.pictAlert7days_Click);
            this.pictAlert7days.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictAlert7days.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chkIgnoreErrors
            // 
            this.chkIgnoreErrors.AutoSize = true;
            this.chkIgnoreErrors.BackColor = System.Drawing.Color.Transparent;
            this.chkIgnoreErrors.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkIgnoreErrors.Location = new System.Drawing.Point(0, 98);
            this.chkIgnoreErrors.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkIgnoreErrors.Name = "chkIgnoreErrors";
            this.chkIgnoreErrors.Size = new System.Drawing.Size(333, 19);
            this.chkIgnoreErrors.TabIndex = 5;
            this.chkIgnoreErrors.Text = "Ignore file / folder level access rights / permission errors";
            this.chkIgnoreErrors.UseVisualStyleBackColor = false;
            // 
            // lblAlertMsg
            // 
            this.lblAlertMsg.AutoSize = true;
            this.lblAlertMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblAlertMsg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblAlertMsg.Location = new System.Drawing.Point(314, 159);
            this.lblAlertMsg.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.lblAlertMsg.Name = "lblAlertMsg";
            this.lblAlertMsg.Size = new System.Drawing.Size(33, 15);
            this.lblAlertMsg.TabIndex = 108;
            this.lblAlertMsg.Text = "days";
            // 
            // pictRestoreDis
            // 
            this.pictRestoreDis.BackColor = System.Drawing.Color.Transparent;
            this.pictRestoreDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictRestoreDis.Location = new System.Drawing.Point(325, 131);
            this.pictRestoreDis.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictRestoreDis.Name = "pictRestoreDis";
            this.pictRestoreDis.Size = new System.Drawing.Size(12, 14);
            this.pictRestoreDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRestoreDis.TabIndex = 115;
            this.pictRestoreDis.TabStop = false;
            this.pictRestoreDis.Visible = false;
            this.pictRestoreDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictRestoreDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // pictIgnoreErrorsHelp
            // 
            this.pictIgnoreErrorsHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictIgnoreErrorsHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictIgnoreErrorsHelp.Location = new System.Drawing.Point(363, 100);
            this.pictIgnoreErrorsHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictIgnoreErrorsHelp.Name = "pictIgnoreErrorsHelp";
            this.pictIgnoreErrorsHelp.Size = new System.Drawing.Size(11, 11);
            this.pictIgnoreErrorsHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictIgnoreErrorsHelp.TabIndex = 111;
            this.pictIgnoreErrorsHelp.TabStop = false;
            this.pictIgnoreErrorsHelp.Click += new System.EventHandler(this.pictIgnoreErrorsHelp_Click);
            this.pictIgnoreErrorsHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictIgnoreErrorsHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chkFailPerc
            // 
            this.chkFailPerc.AutoCheck = false;
            this.chkFailPerc.AutoSize = true;
            this.chkFailPerc.BackColor = System.Drawing.Color.Transparent;
            this.chkFailPerc.Checked = true;
            this.chkFailPerc.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFailPerc.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkFailPerc.Location = new System.Drawing.Point(0, 69);
            this.chkFailPerc.Margin = new System.Windows.Forms.Padding(25, 3, 0, 0);
            this.chkFailPerc.Name = "chkFailPerc";
            this.chkFailPerc.Size = new System.Drawing.Size(364, 19);
            this.chkFailPerc.TabIndex = 3;
            this.chkFailPerc.Text = "Notify as \'Failure\' if the total files failed for backup is more than";
            this.chkFailPerc.UseVisualStyleBackColor = false;
            // 
            // pictIgnoreErrorsDis
            // 
            this.pictIgnoreErrorsDis.BackColor = System.Drawing.Color.Transparent;
            this.pictIgnoreErrorsDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictIgnoreErrorsDis.Location = new System.Drawing.Point(380, 99);
            this.pictIgnoreErrorsDis.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictIgnoreErrorsDis.Name = "pictIgnoreErrorsDis";
            this.pictIgnoreErrorsDis.Size = new System.Drawing.Size(12, 14);
            this.pictIgnoreErrorsDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictIgnoreErrorsDis.TabIndex = 113;
            this.pictIgnoreErrorsDis.TabStop = false;
            this.pictIgnoreErrorsDis.Visible = false;
            this.pictIgnoreErrorsDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictIgnoreErrorsDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // UpDnFailPerc
            // 
            this.UpDnFailPerc.AutoSize = true;
            this.UpDnFailPerc.BackColor = System.Drawing.SystemColors.Window;
            this.UpDnFailPerc.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.UpDnFailPerc.Location = new System.Drawing.Point(394, 69);
            this.UpDnFailPerc.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.UpDnFailPerc.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.UpDnFailPerc.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.UpDnFailPerc.Name = "UpDnFailPerc";
            this.UpDnFailPerc.Size = new System.Drawing.Size(42, 21);
            this.UpDnFailPerc.TabIndex = 4;
            this.UpDnFailPerc.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.UpDnFailPerc.ValueChanged += new System.EventHandler(this.UpDnFailPerc_ValueChanged);
            this.UpDnFailPerc.Leave += new System.EventHandler(this.UpDnFailPerc_Leave);
            // 
            // chkEnableAutoUpdate
            // 
            this.chkEnableAutoUpdate.AutoSize = true;
            this.chkEnableAutoUpdate.BackColor = System.Drawing.Color.Transparent;
            this.chkEnableAutoUpdate.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkEnableAutoUpdate.Location = new System.Drawing.Point(0, 40);
            this.chkEnableAutoUpdate.Margin = new System.Windows.Forms.Padding(25, 3, 0, 3);
            this.chkEnableAutoUpdate.Name = "chkEnableAutoUpdate";
            this.chkEnableAutoUpdate.Size = new System.Drawing.Size(191, 19);
            this.chkEnableAutoUpdate.TabIndex = 2;
            this.chkEnableAutoUpdate.Text = "Update software automatically";
            this.chkEnableAutoUpdate.UseVisualStyleBackColor = false;
            // 
            // lblFailPerc
            // 
            this.lblFailPerc.AutoSize = true;
            this.lblFailPerc.BackColor = System.Drawing.Color.Transparent;
            this.lblFailPerc.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblFailPerc.Location = new System.Drawing.Point(434, 71);
            this.lblFailPerc.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lblFailPerc.Name = "lblFailPerc";
            this.lblFailPerc.Size = new System.Drawing.Size(163, 15);
            this.lblFailPerc.TabIndex = 113;
            this.lblFailPerc.Text = "% of the total files backed up";
            // 
            // pictEnableAutoUpdate
            // 
            this.pictEnableAutoUpdate.BackColor = System.Drawing.Color.Transparent;
            this.pictEnableAutoUpdate.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictEnableAutoUpdate.Location = new System.Drawing.Point(201, 42);
            this.pictEnableAutoUpdate.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictEnableAutoUpdate.Name = "pictEnableAutoUpdate";
            this.pictEnableAutoUpdate.Size = new System.Drawing.Size(11, 11);
            this.pictEnableAutoUpdate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictEnableAutoUpdate.TabIndex = 118;
            this.pictEnableAutoUpdate.TabStop = false;
            this.pictEnableAutoUpdate.Click += new System.EventHandler(this.pictEnableAutoUpdate_Click);
            this.pictEnableAutoUpdate.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictEnableAutoUpdate.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // pictFailPerc
            // 
            this.pictFailPerc.BackColor = System.Drawing.Color.Transparent;
            this.pictFailPerc.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictFailPerc.Location = new System.Drawing.Point(600, 73);
            this.pictFailPerc.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pictFailPerc.Name = "pictFailPerc";
            this.pictFailPerc.Size = new System.Drawing.Size(11, 11);
            this.pictFailPerc.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictFailPerc.TabIndex = 114;
            this.pictFailPerc.TabStop = false;
            this.pictFailPerc.Click += new System.EventHandler(this.pictFailPerc_Click);
            this.pictFailPerc.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictFailPerc.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // flowLayoutPnlOptimize
            // 
            this.flowLayoutPnlOptimize.Controls.Add(this.chkDedupEnable);
            this.flowLayoutPnlOptimize.Controls.Add(this.chkoptintwrk);
            this.flowLayoutPnlOptimize.Controls.Add(this.pictoptintwrkUpdate);
            this.flowLayoutPnlOptimize.Location = new System.Drawing.Point(0, 6);
            this.flowLayoutPnlOptimize.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPnlOptimize.Name = "flowLayoutPnlOptimize";
            this.flowLayoutPnlOptimize.Size = new System.Drawing.Size(524, 31);
            this.flowLayoutPnlOptimize.TabIndex = 134;
            // 
            // chkDedupEnable
            // 
            this.chkDedupEnable.AutoSize = true;
            this.chkDedupEnable.BackColor = System.Drawing.Color.Transparent;
            this.chkDedupEnable.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkDedupEnable.Location = new System.Drawing.Point(0, 3);
            this.chkDedupEnable.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.chkDedupEnable.Name = "chkDedupEnable";
            this.chkDedupEnable.Size = new System.Drawing.Size(162, 19);
            this.chkDedupEnable.TabIndex = 1;
            this.chkDedupEnable.Text = "Optimize CPU resources";
            this.chkDedupEnable.UseVisualStyleBackColor = false;
            this.chkDedupEnable.CheckedChanged += new System.EventHandler(this.chkDedupEnable_CheckedChanged);
            // 
            // pictUpdateDis
            // 
            this.pictUpdateDis.BackColor = System.Drawing.Color.Transparent;
            this.pictUpdateDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictUpdateDis.Location = new System.Drawing.Point(218, 35);
            this.pictUpdateDis.Margin = new System.Windows.Forms.Padding(10, 5, 3, 3);
            this.pictUpdateDis.Name = "pictUpdateDis";
            this.pictUpdateDis.Size = new System.Drawing.Size(12, 14);
            this.pictUpdateDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictUpdateDis.TabIndex = 119;
            this.pictUpdateDis.TabStop = false;
            this.pictUpdateDis.Visible = false;
            this.pictUpdateDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictUpdateDis.MouseLeave += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // chkoptintwrk
            // 
            this.chkoptintwrk.AutoSize = true;
            this.chkoptintwrk.BackColor = System.Drawing.Color.Transparent;
            this.chkoptintwrk.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkoptintwrk.Location = new System.Drawing.Point(187, 3);
            this.chkoptintwrk.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.chkoptintwrk.Name = "chkoptintwrk";
            this.chkoptintwrk.Size = new System.Drawing.Size(179, 19);
            this.chkoptintwrk.TabIndex = 132;
            this.chkoptintwrk.Text = "Optimize network resources";
            this.chkoptintwrk.UseVisualStyleBackColor = false;
            // 
            // pictoptintwrkUpdate
            // 
            this.pictoptintwrkUpdate.BackColor = System.Drawing.Color.Transparent;
            this.pictoptintwrkUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictoptintwrkUpdate.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictoptintwrkUpdate.Location = new System.Drawing.Point(371, 5);
            this.pictoptintwrkUpdate.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.pictoptintwrkUpdate.Name = "pictoptintwrkUpdate";
            this.pictoptintwrkUpdate.Size = new System.Drawing.Size(11, 11);
            this.pictoptintwrkUpdate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictoptintwrkUpdate.TabIndex = 133;
            this.pictoptintwrkUpdate.TabStop = false;
            this.pictoptintwrkUpdate.Click += new System.EventHandler(this.pictoptintwrkUpdate_Click);
            // 
            // pnlKnowMore
            // 
            this.pnlKnowMore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKnowMore.BackColor = System.Drawing.SystemColors.Info;
            this.pnlKnowMore.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlKnowMore.Controls.Add(this.pictMoreClose);
            this.pnlKnowMore.Controls.Add(this.lblknowMore);
            this.pnlKnowMore.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.pnlKnowMore.Location = new System.Drawing.Point(450, 300);
            this.pnlKnowMore.Name = "pnlKnowMore";
            this.pnlKnowMore.Size = new System.Drawing.Size(392, 120);
            this.pnlKnowMore.TabIndex = 148;
            this.pnlKnowMore.Visible = false;
            // 
            // pictMoreClose
            // 
            this.pictMoreClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictMoreClose.BackColor = System.Drawing.Color.Transparent;
            this.pictMoreClose.Image = global::Backup.Properties.Resources.ide_pic_Close_nor;
            this.pictMoreClose.Location = new System.Drawing.Point(376, 5);
            this.pictMoreClose.Name = "pictMoreClose";
            this.pictMoreClose.Size = new System.Drawing.Size(9, 10);
            this.pictMoreClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictMoreClose.TabIndex = 87;
            this.pictMoreClose.TabStop = false;
            this.pictMoreClose.Click += new System.EventHandler(this.pictMoreClose_Click);
            // 
            // lblknowMore
            // 
            this.lblknowMore.BackColor = System.Drawing.Color.Transparent;
            this.lblknowMore.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblknowMore.Location = new System.Drawing.Point(5, 5);
            this.lblknowMore.Name = "lblknowMore";
            this.lblknowMore.Size = new System.Drawing.Size(366, 138);
            this.lblknowMore.TabIndex = 0;
            this.lblknowMore.Text = "CDP - know more message";
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 3000;
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // GeneralSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fpnl_OuterPanel);
            this.Controls.Add(this.pnlKnowMore);
            this.Name = "GeneralSettingsControl";
            this.Size = new System.Drawing.Size(802, 515);
            this.Load += new System.EventHandler(this.GeneralSettingsControl_Load);
            this.fpnl_OuterPanel.ResumeLayout(false);
            this.fpnl_OuterPanel.PerformLayout();
            this.fpnl_CDP1.ResumeLayout(false);
            this.fpnl_CDP1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictCDPHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictCDPDis)).EndInit();
            this.fpnl_CDP2.ResumeLayout(false);
            this.fpnl_CDP2.PerformLayout();
            this.fpnlStartAutoBkp.ResumeLayout(false);
            this.fpnlStartAutoBkp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictStartAutoBkp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnStartAutoBkpInMinutes)).EndInit();
            this.fpnl_VerifySelection.ResumeLayout(false);
            this.fpnl_VerifySelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownVerifySelection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyBkpSet)).EndInit();
            this.pnlOpenFile.ResumeLayout(false);
            this.pnlOpenFile.PerformLayout();
            this.flowLayoutPanel13.ResumeLayout(false);
            this.flowLayoutPanel13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOpenFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOpenBkpLock)).EndInit();
            this.flowLayoutPanel14.ResumeLayout(false);
            this.flowLayoutPanel14.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOpenFileBrowse)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.pnlOptions.ResumeLayout(false);
            this.pnlOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictFailPercLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictMultiEngineHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMutliChunksLock)).EndInit();
            this.fpnl_StopBkpBattery.ResumeLayout(false);
            this.fpnl_StopBkpBattery.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSleepModeHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictSleepModDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictShutDownDis)).EndInit();
            this.flowPanelAllowBriveDorForProfile.ResumeLayout(false);
            this.flowPanelAllowBriveDorForProfile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.allowCurrentProfLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictMultiProfileHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAlertDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnNotify)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAlert7days)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictIgnoreErrorsHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictIgnoreErrorsDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpDnFailPerc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictEnableAutoUpdate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictFailPerc)).EndInit();
            this.flowLayoutPnlOptimize.ResumeLayout(false);
            this.flowLayoutPnlOptimize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictUpdateDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictoptintwrkUpdate)).EndInit();
            this.pnlKnowMore.ResumeLayout(false);
            this.pnlKnowMore.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictMoreClose)).EndInit();
            this.ResumeLayout(false);

        }

        public System.Windows.Forms.Label lblGeneralSettings;
        private System.Windows.Forms.FlowLayoutPanel fpnl_OuterPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbChooseLanguages;
        private System.Windows.Forms.PictureBox pictEnableAutoUpdate;
        public System.Windows.Forms.CheckBox chkMultiEngine;
        private System.Windows.Forms.CheckBox chkEnableAutoUpdate;
        private System.Windows.Forms.CheckBox chkIgnoreErrors;
        private System.Windows.Forms.CheckBox chkFailPerc;
        private System.Windows.Forms.PictureBox pictFailPerc;
        private System.Windows.Forms.PictureBox pictIgnoreErrorsHelp;
        private System.Windows.Forms.PictureBox pictMultiEngineHelp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown UpDnFailPerc;
        private System.Windows.Forms.Label lblFailPerc;
        private System.Windows.Forms.Label lblknowMore;
        private System.Windows.Forms.PictureBox pictIgnoreErrorsDis;
        private System.Windows.Forms.PictureBox pictUpdateDis;
        private System.Windows.Forms.PictureBox pictCDPHelp;
        private System.Windows.Forms.PictureBox pictCDPDis;
        private System.Windows.Forms.PictureBox pictMoreClose;
        public System.Windows.Forms.CheckBox chkRestoreDest;
        public System.Windows.Forms.NumericUpDown UpDnNotify;
        public System.Windows.Forms.CheckBox chk7DaysAlert;
        public System.Windows.Forms.CheckBox chkSleepMode;
        public System.Windows.Forms.CheckBox chkshutdown;
        private System.Windows.Forms.Label lblStartBkp;
        private System.Windows.Forms.ComboBox cmbCDPFreq;
        private System.Windows.Forms.Label lblCDPFreq;
        private System.Windows.Forms.PictureBox pictAlert7days;
        private System.Windows.Forms.Label lblAlertMsg;
        private System.Windows.Forms.PictureBox pictRestoreHelp;
        private System.Windows.Forms.PictureBox pictRestoreDis;
        private System.Windows.Forms.PictureBox pictAlertDis;
        private System.Windows.Forms.PictureBox pictShutDownDis;
        private System.Windows.Forms.PictureBox pictSleepModDis;
        private System.Windows.Forms.ComboBox ComboVerifySelection;
        private System.Windows.Forms.DateTimePicker DTPickerVerifySelection;
        private System.Windows.Forms.NumericUpDown UpDownVerifySelection;
        private System.Windows.Forms.PictureBox pictSleepModeHelp;
        private System.Windows.Forms.CheckBox checkBoxdntslp;
        public System.Windows.Forms.CheckBox checkBoxpowerstat;
        private System.Windows.Forms.NumericUpDown numericUpDownPower;
        private System.Windows.Forms.Label lblVerifyBkpSet;
        private System.Windows.Forms.Label lblAt;
        private System.Windows.Forms.PictureBox pictVerifyBkpSet;
        private System.Windows.Forms.Label lblOR;
        private System.Windows.Forms.Panel fpnl_StopBkpBattery;
        private System.Windows.Forms.PictureBox pictVerifyLock;
        private System.Windows.Forms.PictureBox picOpenBkpLock;
        private System.Windows.Forms.PictureBox picMutliChunksLock;
        private System.Windows.Forms.PictureBox allowCurrentProfLock;
        public System.Windows.Forms.CheckBox chkMultiProfile;
        private System.Windows.Forms.PictureBox pictMultiProfileHelp;
        private System.Windows.Forms.Panel flowPanelAllowBriveDorForProfile;
        private System.Windows.Forms.PictureBox pictFailPercLock;
        private System.Windows.Forms.TextBox txtVSStemppath;
        private System.Windows.Forms.PictureBox pictOpenFile;
        private System.Windows.Forms.Label lblCache;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel14;
        private System.Windows.Forms.PictureBox pictOpenFileBrowse;
        private System.Windows.Forms.Panel pnlKnowMore;
        private UserControls.CustomButton btn_VerifySelectionNow;
        private UserControls.CustomButton btnVSStemppath;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel pnlOptions;
        private System.Windows.Forms.Panel pnlOpenFile;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel13;
        public System.Windows.Forms.Label openFileBackupTextLabel;
        private System.Windows.Forms.Label Lbl_OpenFiles_OnOff;
        public UserControls.Custom.BlueThemeCustomSwitch chkVSSforOPenfiles;
        private System.Windows.Forms.Label lblAutoBkp;
        public System.Windows.Forms.NumericUpDown UpDnStartAutoBkpInMinutes;
        public System.Windows.Forms.CheckBox chkStartAutoBkp;
        private System.Windows.Forms.PictureBox pictStartAutoBkp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel fpnlStartAutoBkp;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPnlOptimize;
        private System.Windows.Forms.CheckBox chkDedupEnable;
        private System.Windows.Forms.CheckBox chkoptintwrk;
        private System.Windows.Forms.PictureBox pictoptintwrkUpdate;
        private System.Windows.Forms.FlowLayoutPanel fpnl_CDP1;
        private System.Windows.Forms.FlowLayoutPanel fpnl_CDP2;
        private System.Windows.Forms.Panel fpnl_VerifySelection;
        public System.Windows.Forms.Label cdpCheckBoxTextLabel;
        private UserControls.Custom.BlueThemeCustomSwitch chkCDP;
        private System.Windows.Forms.Label Lbl_CDP_OnOff;
    }
}
