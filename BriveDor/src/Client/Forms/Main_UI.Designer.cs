namespace Client.Forms
{
    public partial class Main_UI : System.Windows.Forms.Form
    {
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main_UI));
            this.lbl_schstatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lbl_schstatus.Location = new System.Drawing.Point(0, 34);
            this.lbl_schstatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_schstatus.Name = "lbl_schstatus";
            this.lbl_schstatus.Size = new System.Drawing.Size(185, 15);
            this.lbl_schstatus.TabIndex = 3;
            this.lbl_schstatus.Text = "View BriveDor Tray for details";
            this.lbl_schstatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_schstatus.Click += new System.EventHandler(this.SchBackup_Click);
            this.lbl_schstatus.MouseHover += new System.EventHandler(this.lbl_schstatus_MouseHover);
            this.lbl_schstatus.Visible = false;
            // 
            // pnl_SchBackup
            // 
            this.pnl_SchBackup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_SchBackup.BackColor = System.Drawing.Color.Transparent;
            this.pnl_SchBackup.Controls.Add(this.pnl_StoppingSch);
            this.pnl_SchBackup.Controls.Add(this.pic_SchStop);
            this.pnl_SchBackup.Controls.Add(this.lbl_schstatus);
            this.pnl_SchBackup.Controls.Add(this.lbl_BackupProgress);
            this.pnl_SchBackup.Controls.Add(this.pictureBox2);
            this.pnl_SchBackup.Controls.Add(this.pictureBox5);
            this.pnl_SchBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnl_SchBackup.Location = new System.Drawing.Point(13, 640);
            this.pnl_SchBackup.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_SchBackup.Name = "pnl_SchBackup";
            this.pnl_SchBackup.Size = new System.Drawing.Size(185, 59);
            this.pnl_SchBackup.TabIndex = 14;
            this.pnl_SchBackup.Visible = false;
            this.pnl_SchBackup.VisibleChanged += new System.EventHandler(this.pnl_SchBackup_VisibleChanged);
            this.pnl_SchBackup.Click += new System.EventHandler(this.SchBackup_Click);
            this.pnl_SchBackup.MouseHover += new System.EventHandler(this.pnl_SchBackup_MouseHover);
            // 
            // pnl_StoppingSch
            // 
            this.pnl_StoppingSch.AutoSize = true;
            this.pnl_StoppingSch.Controls.Add(this.lbl_CurrentSchStatus);
            this.pnl_StoppingSch.Controls.Add(this.pictureBox30);
            this.pnl_StoppingSch.Location = new System.Drawing.Point(46, 32);
            this.pnl_StoppingSch.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_StoppingSch.Name = "pnl_StoppingSch";
            this.pnl_StoppingSch.Size = new System.Drawing.Size(91, 17);
            this.pnl_StoppingSch.TabIndex = 36;
            this.pnl_StoppingSch.Visible = false;
            // 
            // lbl_CurrentSchStatus
            // 
            this.lbl_CurrentSchStatus.AutoSize = true;
            this.lbl_CurrentSchStatus.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_CurrentSchStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lbl_CurrentSchStatus.Location = new System.Drawing.Point(2, 0);
            this.lbl_CurrentSchStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_CurrentSchStatus.Name = "lbl_CurrentSchStatus";
            this.lbl_CurrentSchStatus.Size = new System.Drawing.Size(56, 14);
            this.lbl_CurrentSchStatus.TabIndex = 34;
            this.lbl_CurrentSchStatus.Text = "Stopping";
            // 
            // pictureBox30
            // 
            this.pictureBox30.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictureBox30.Location = new System.Drawing.Point(62, 7);
            this.pictureBox30.Margin = new System.Windows.Forms.Padding(2, 7, 2, 3);
            this.pictureBox30.Name = "pictureBox30";
            this.pictureBox30.Size = new System.Drawing.Size(23, 5);
            this.pictureBox30.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox30.TabIndex = 35;
            this.pictureBox30.TabStop = false;
            // 
            // pic_SchStop
            // 
            this.pic_SchStop.Image = global::Backup.Properties.Resources.ib_ico_schedstop_nor;
            this.pic_SchStop.Location = new System.Drawing.Point(158, 14);
            this.pic_SchStop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_SchStop.Name = "pic_SchStop";
            this.pic_SchStop.Size = new System.Drawing.Size(14, 14);
            this.pic_SchStop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_SchStop.TabIndex = 9;
            this.pic_SchStop.TabStop = false;
            this.pic_SchStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_SchStop_MouseDown);
            this.pic_SchStop.MouseLeave += new System.EventHandler(this.pic_SchStop_MouseLeave);
            this.pic_SchStop.MouseHover += new System.EventHandler(this.pic_SchStop_MouseHover);
            this.pic_SchStop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_SchStop_MouseUp);
            this.pic_SchStop.Visible = false;
            // 
            // pic_QuotaAlert
            // 
            this.pic_QuotaAlert.BackColor = System.Drawing.Color.Transparent;
            this.pic_QuotaAlert.Image = global::Backup.Properties.Resources.ide_mini_alert_nor;
            this.pic_QuotaAlert.Location = new System.Drawing.Point(501, 48);
            this.pic_QuotaAlert.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_QuotaAlert.Name = "pic_QuotaAlert";
            this.pic_QuotaAlert.Size = new System.Drawing.Size(12, 12);
            this.pic_QuotaAlert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_QuotaAlert.TabIndex = 77;
            this.pic_QuotaAlert.TabStop = false;
            this.pic_QuotaAlert.Visible = false;
            this.pic_QuotaAlert.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_QuotaAlert_MouseDown);
            this.pic_QuotaAlert.MouseLeave += new System.EventHandler(this.pic_QuotaAlert_MouseLeave);
            this.pic_QuotaAlert.MouseHover += new System.EventHandler(this.pic_QuotaAlert_MouseHover);
            this.pic_QuotaAlert.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_QuotaAlert_MouseUp);
            // 
            // timer_SyncRefresh
            // 
            this.timer_SyncRefresh.Interval = 2000;
            this.timer_SyncRefresh.Tick += new System.EventHandler(this.timer_SyncRefresh_Tick);
            // 
            // pnl_bkpset
            // 
            this.pnl_bkpset.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_bkpset.Location = new System.Drawing.Point(0, 0);
            this.pnl_bkpset.Name = "pnl_bkpset";
            this.pnl_bkpset.Size = new System.Drawing.Size(725, 150);
            this.pnl_bkpset.TabIndex = 48;
            // 
            // pnl_bkpset_footer
            // 
            this.pnl_bkpset_footer.Controls.Add(this.lblBkpEstTotalSize);
            this.pnl_bkpset_footer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnl_bkpset_footer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnl_bkpset_footer.Location = new System.Drawing.Point(0, 129);
            this.pnl_bkpset_footer.Name = "pnl_bkpset_footer";
            this.pnl_bkpset_footer.Size = new System.Drawing.Size(725, 21);
            this.pnl_bkpset_footer.TabIndex = 3;
            this.pnl_bkpset_footer.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_bkpset_footer_Paint);
            // 
            // lblBkpEstTotalSize
            // 
            this.lblBkpEstTotalSize.AutoSize = true;
            this.lblBkpEstTotalSize.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpEstTotalSize.Location = new System.Drawing.Point(400, 2);
            this.lblBkpEstTotalSize.Name = "lblBkpEstTotalSize";
            this.lblBkpEstTotalSize.Size = new System.Drawing.Size(291, 14);
            this.lblBkpEstTotalSize.TabIndex = 2;
            this.lblBkpEstTotalSize.Text = "Size of the files / folders selected for backup: Calculating...";
            this.lblBkpEstTotalSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_WaterMarkBkpset_MainUIfrm
            // 
            this.lbl_WaterMarkBkpset_MainUIfrm.Location = new System.Drawing.Point(0, 0);
            this.lbl_WaterMarkBkpset_MainUIfrm.Name = "lbl_WaterMarkBkpset_MainUIfrm";
            this.lbl_WaterMarkBkpset_MainUIfrm.Size = new System.Drawing.Size(100, 23);
            this.lbl_WaterMarkBkpset_MainUIfrm.TabIndex = 0;
            // 
            // panelBackupProg
            // 
            this.panelBackupProg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.panelBackupProg.Controls.Add(this.flowBkpTimeEstimated);
            this.panelBackupProg.Controls.Add(this.flowBkpTimeElapsed);
            this.panelBackupProg.Controls.Add(this.lbl_BkpFilePath);
            this.panelBackupProg.Controls.Add(this.pnl_BkpPrgsResumeStop);
            this.panelBackupProg.Controls.Add(this.pictBkpHide);
            this.panelBackupProg.Controls.Add(this.chkAutoPause);
            this.panelBackupProg.Controls.Add(this.lbl_BkpProgPerc);
            this.panelBackupProg.Controls.Add(this.lblBkpRestProg);
            this.panelBackupProg.Controls.Add(this.pnl_BandwidthThrottle);
            this.panelBackupProg.Location = new System.Drawing.Point(0, 0);
            this.panelBackupProg.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelBackupProg.Name = "panelBackupProg";
            this.panelBackupProg.Size = new System.Drawing.Size(725, 147);
            this.panelBackupProg.TabIndex = 26;
            this.panelBackupProg.Visible = false;
            this.panelBackupProg.VisibleChanged += new System.EventHandler(this.panelBackupProg_VisibleChanged);
            this.panelBackupProg.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBackupProg_Paint);
            this.panelBackupProg.Resize += new System.EventHandler(this.panelBackupProg_Resize);
            // 
            // flowBkpTimeEstimated
            // 
            this.flowBkpTimeEstimated.Controls.Add(this.lblBkpTimeLeft);
            this.flowBkpTimeEstimated.Controls.Add(this.lblBkpTimeLeftVal);
            this.flowBkpTimeEstimated.Location = new System.Drawing.Point(570, 126);
            this.flowBkpTimeEstimated.Name = "flowBkpTimeEstimated";
            this.flowBkpTimeEstimated.Size = new System.Drawing.Size(251, 19);
            this.flowBkpTimeEstimated.TabIndex = 5;
            this.flowBkpTimeEstimated.Visible = false;
            // 
            // lblBkpTimeLeft
            // 
            this.lblBkpTimeLeft.AutoSize = true;
            this.lblBkpTimeLeft.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpTimeLeft.Location = new System.Drawing.Point(0, 0);
            this.lblBkpTimeLeft.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.lblBkpTimeLeft.Name = "lblBkpTimeLeft";
            this.lblBkpTimeLeft.Size = new System.Drawing.Size(123, 15);
            this.lblBkpTimeLeft.TabIndex = 4;
            this.lblBkpTimeLeft.Text = "Estimated Time Left: ";
            // 
            // lblBkpTimeLeftVal
            // 
            this.lblBkpTimeLeftVal.AutoSize = true;
            this.lblBkpTimeLeftVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpTimeLeftVal.Location = new System.Drawing.Point(127, 0);
            this.lblBkpTimeLeftVal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBkpTimeLeftVal.Name = "lblBkpTimeLeftVal";
            this.lblBkpTimeLeftVal.Size = new System.Drawing.Size(55, 15);
            this.lblBkpTimeLeftVal.TabIndex = 4;
            this.lblBkpTimeLeftVal.Text = "00:00:15";
            // 
            // flowBkpTimeElapsed
            // 
            this.flowBkpTimeElapsed.Controls.Add(this.lblBkpTimeElapsed);
            this.flowBkpTimeElapsed.Controls.Add(this.lblBkpTimeElapsedVal);
            this.flowBkpTimeElapsed.Location = new System.Drawing.Point(367, 126);
            this.flowBkpTimeElapsed.Name = "flowBkpTimeElapsed";
            this.flowBkpTimeElapsed.Size = new System.Drawing.Size(200, 19);
            this.flowBkpTimeElapsed.TabIndex = 5;
            this.flowBkpTimeElapsed.Visible = false;
            // 
            // lblBkpTimeElapsed
            // 
            this.lblBkpTimeElapsed.AutoSize = true;
            this.lblBkpTimeElapsed.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpTimeElapsed.Location = new System.Drawing.Point(2, 0);
            this.lblBkpTimeElapsed.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBkpTimeElapsed.Name = "lblBkpTimeElapsed";
            this.lblBkpTimeElapsed.Size = new System.Drawing.Size(90, 15);
            this.lblBkpTimeElapsed.TabIndex = 3;
            this.lblBkpTimeElapsed.Text = "Time Elapsed: ";
            this.lblBkpTimeElapsed.VisibleChanged += new System.EventHandler(this.lblBkpTimeElapsed_VisibleChanged);
            // 
            // lblBkpTimeElapsedVal
            // 
            this.lblBkpTimeElapsedVal.AutoSize = true;
            this.lblBkpTimeElapsedVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpTimeElapsedVal.Location = new System.Drawing.Point(96, 0);
            this.lblBkpTimeElapsedVal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBkpTimeElapsedVal.Name = "lblBkpTimeElapsedVal";
            this.lblBkpTimeElapsedVal.Size = new System.Drawing.Size(55, 15);
            this.lblBkpTimeElapsedVal.TabIndex = 3;
            this.lblBkpTimeElapsedVal.Text = "00:00:15";
            this.lblBkpTimeElapsedVal.VisibleChanged += new System.EventHandler(this.lblBkpTimeElapsed_VisibleChanged);
            // 
            // lbl_BkpFilePath
            // 
            this.lbl_BkpFilePath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_BkpFilePath.Location = new System.Drawing.Point(16, 40);
            this.lbl_BkpFilePath.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_BkpFilePath.Name = "lbl_BkpFilePath";
            this.lbl_BkpFilePath.Size = new System.Drawing.Size(698, 33);
            this.lbl_BkpFilePath.TabIndex = 1;
            // 
            // pnl_BkpPrgsResumeStop
            // 
            this.pnl_BkpPrgsResumeStop.Controls.Add(this.pictBkpPauseRes);
            this.pnl_BkpPrgsResumeStop.Controls.Add(this.pictBkpstop);
            this.pnl_BkpPrgsResumeStop.Location = new System.Drawing.Point(571, 84);
            this.pnl_BkpPrgsResumeStop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_BkpPrgsResumeStop.Name = "pnl_BkpPrgsResumeStop";
            this.pnl_BkpPrgsResumeStop.Size = new System.Drawing.Size(56, 25);
            this.pnl_BkpPrgsResumeStop.TabIndex = 11;
            this.pnl_BkpPrgsResumeStop.MouseHover += new System.EventHandler(this.pnl_BkpPrgsResumeStop_MouseHover);
            // 
            // pictBkpPauseRes
            // 
            this.pictBkpPauseRes.Image = ((System.Drawing.Image)(resources.GetObject("pictBkpPauseRes.Image")));
            this.pictBkpPauseRes.Location = new System.Drawing.Point(6, 4);
            this.pictBkpPauseRes.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictBkpPauseRes.Name = "pictBkpPauseRes";
            this.pictBkpPauseRes.Size = new System.Drawing.Size(18, 18);
            this.pictBkpPauseRes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpPauseRes.TabIndex = 7;
            this.pictBkpPauseRes.TabStop = false;
            this.pictBkpPauseRes.Click += new System.EventHandler(this.pictBkpPauseRes_Click);
            this.pictBkpPauseRes.MouseLeave += new System.EventHandler(this.pictBkpPauseRes_MouseLeave);
            this.pictBkpPauseRes.MouseHover += new System.EventHandler(this.pictBkpPauseRes_MouseHover);
            // 
            // pictBkpstop
            // 
            this.pictBkpstop.Image = ((System.Drawing.Image)(resources.GetObject("pictBkpstop.Image")));
            this.pictBkpstop.Location = new System.Drawing.Point(32, 4);
            this.pictBkpstop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictBkpstop.Name = "pictBkpstop";
            this.pictBkpstop.Size = new System.Drawing.Size(18, 18);
            this.pictBkpstop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpstop.TabIndex = 8;
            this.pictBkpstop.TabStop = false;
            this.pictBkpstop.Click += new System.EventHandler(this.pictBkpstop_Click);
            this.pictBkpstop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictBkpstop_MouseDown);
            this.pictBkpstop.MouseLeave += new System.EventHandler(this.pictBkpstop_MouseLeave);
            this.pictBkpstop.MouseHover += new System.EventHandler(this.pictBkpstop_MouseHover);
            this.pictBkpstop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictBkpstop_MouseUp);
            // 
            // pictBkpHide
            // 
            this.pictBkpHide.Image = ((System.Drawing.Image)(resources.GetObject("pictBkpHide.Image")));
            this.pictBkpHide.Location = new System.Drawing.Point(702, 3);
            this.pictBkpHide.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictBkpHide.Name = "pictBkpHide";
            this.pictBkpHide.Size = new System.Drawing.Size(16, 16);
            this.pictBkpHide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpHide.TabIndex = 9;
            this.pictBkpHide.TabStop = false;
            this.pictBkpHide.Click += new System.EventHandler(this.pictBkpHide_Click);
            this.pictBkpHide.MouseHover += new System.EventHandler(this.pictBkpHide_MouseHover);
            // 
            // chkAutoPause
            // 
            this.chkAutoPause.AutoSize = true;
            this.chkAutoPause.Location = new System.Drawing.Point(238, 12);
            this.chkAutoPause.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.chkAutoPause.Name = "chkAutoPause";
            this.chkAutoPause.Size = new System.Drawing.Size(81, 17);
            this.chkAutoPause.TabIndex = 5;
            this.chkAutoPause.Text = "Auto-Pause";
            this.chkAutoPause.UseVisualStyleBackColor = true;
            this.chkAutoPause.Visible = false;
            // 
            // lbl_BkpProgPerc
            // 
            this.lbl_BkpProgPerc.AutoSize = true;
            this.lbl_BkpProgPerc.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_BkpProgPerc.Location = new System.Drawing.Point(16, 90);
            this.lbl_BkpProgPerc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_BkpProgPerc.Name = "lbl_BkpProgPerc";
            this.lbl_BkpProgPerc.Size = new System.Drawing.Size(30, 16);
            this.lbl_BkpProgPerc.TabIndex = 2;
            this.lbl_BkpProgPerc.Text = "0 %";
            this.lbl_BkpProgPerc.Visible = false;
            // 
            // lblBkpRestProg
            // 
            this.lblBkpRestProg.AutoSize = true;
            this.lblBkpRestProg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpRestProg.Location = new System.Drawing.Point(16, 10);
            this.lblBkpRestProg.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBkpRestProg.Name = "lblBkpRestProg";
            this.lblBkpRestProg.Size = new System.Drawing.Size(105, 15);
            this.lblBkpRestProg.TabIndex = 0;
            this.lblBkpRestProg.Text = "Backup progress";
            // 
            // pnl_BandwidthThrottle
            // 
            this.pnl_BandwidthThrottle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnl_BandwidthThrottle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_BandwidthThrottle.Controls.Add(this.lblBwUsage);
            this.pnl_BandwidthThrottle.Controls.Add(this.sliderBandwidth);
            this.pnl_BandwidthThrottle.Controls.Add(this.lbl_BWPercentage);
            this.pnl_BandwidthThrottle.Controls.Add(this.pic_BWHelp);
            this.pnl_BandwidthThrottle.Controls.Add(this.pic_AutoPauseHelp);
            this.pnl_BandwidthThrottle.Location = new System.Drawing.Point(8, 124);
            this.pnl_BandwidthThrottle.Name = "pnl_BandwidthThrottle";
            this.pnl_BandwidthThrottle.Size = new System.Drawing.Size(355, 31);
            this.pnl_BandwidthThrottle.TabIndex = 47;
            // 
            // lblBwUsage
            // 
            this.lblBwUsage.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBwUsage.Location = new System.Drawing.Point(0, 3);
            this.lblBwUsage.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblBwUsage.Name = "lblBwUsage";
            this.lblBwUsage.Size = new System.Drawing.Size(108, 30);
            this.lblBwUsage.TabIndex = 48;
            this.lblBwUsage.Text = "Bandwidth Usage:";
            this.lblBwUsage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // sliderBandwidth
            // 
            this.sliderBandwidth.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sliderBandwidth.AutoSize = false;
            this.sliderBandwidth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.sliderBandwidth.Location = new System.Drawing.Point(108, 3);
            this.sliderBandwidth.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sliderBandwidth.Maximum = 100;
            this.sliderBandwidth.Minimum = 1;
            this.sliderBandwidth.MinimumSize = new System.Drawing.Size(0, 21);
            this.sliderBandwidth.Name = "sliderBandwidth";
            this.sliderBandwidth.Size = new System.Drawing.Size(112, 30);
            this.sliderBandwidth.TabIndex = 50;
            this.sliderBandwidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this.sliderBandwidth.Value = 100;
            this.sliderBandwidth.Scroll += new System.EventHandler(this.sliderBandwidth_Scroll);
            this.sliderBandwidth.ValueChanged += new System.EventHandler(this.sliderBandwidth_ValueChanged);
            // 
            // lbl_BWPercentage
            // 
            this.lbl_BWPercentage.AutoSize = true;
            this.lbl_BWPercentage.Location = new System.Drawing.Point(220, 3);
            this.lbl_BWPercentage.Margin = new System.Windows.Forms.Padding(0, 3, 2, 0);
            this.lbl_BWPercentage.Name = "lbl_BWPercentage";
            this.lbl_BWPercentage.Size = new System.Drawing.Size(33, 13);
            this.lbl_BWPercentage.TabIndex = 49;
            this.lbl_BWPercentage.Text = "100%";
            // 
            // pic_BWHelp
            // 
            this.pic_BWHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pic_BWHelp.Location = new System.Drawing.Point(255, 5);
            this.pic_BWHelp.Margin = new System.Windows.Forms.Padding(0, 5, 2, 0);
            this.pic_BWHelp.Name = "pic_BWHelp";
            this.pic_BWHelp.Size = new System.Drawing.Size(11, 11);
            this.pic_BWHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_BWHelp.TabIndex = 51;
            this.pic_BWHelp.TabStop = false;
            this.pic_BWHelp.Click += new System.EventHandler(this.pic_BWHelp_Click);
            // 
            // pic_AutoPauseHelp
            // 
            this.pic_AutoPauseHelp.Image = global::Backup.Properties.Resources.ide_ico_alert12;
            this.pic_AutoPauseHelp.Location = new System.Drawing.Point(271, 5);
            this.pic_AutoPauseHelp.Margin = new System.Windows.Forms.Padding(3, 5, 2, 0);
            this.pic_AutoPauseHelp.Name = "pic_AutoPauseHelp";
            this.pic_AutoPauseHelp.Size = new System.Drawing.Size(12, 12);
            this.pic_AutoPauseHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_AutoPauseHelp.TabIndex = 52;
            this.pic_AutoPauseHelp.TabStop = false;
            this.pic_AutoPauseHelp.Visible = false;
            this.pic_AutoPauseHelp.Click += new System.EventHandler(this.pic_AutoPauseHelp_Click);
            // 
            // pict_VisualSyncExp
            // 
            this.pict_VisualSyncExp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pict_VisualSyncExp.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualSyncExp.Location = new System.Drawing.Point(950, 450);
            this.pict_VisualSyncExp.Name = "pict_VisualSyncExp";
            this.pict_VisualSyncExp.Size = new System.Drawing.Size(25, 25);
            this.pict_VisualSyncExp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_VisualSyncExp.TabIndex = 85;
            this.pict_VisualSyncExp.TabStop = false;
            this.pict_VisualSyncExp.Visible = false;
            // 
            // timer_VisualHelpSyncExp
            // 
            this.timer_VisualHelpSyncExp.Interval = 5000;
            // 
            // cmbbox_RestoreTreeType
            // 
            this.cmbbox_RestoreTreeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_RestoreTreeType.FormattingEnabled = true;
            this.cmbbox_RestoreTreeType.Items.AddRange(new object[] {
            "Online Account",
            "Local Device"});
            this.cmbbox_RestoreTreeType.Location = new System.Drawing.Point(471, 87);
            this.cmbbox_RestoreTreeType.Name = "cmbbox_RestoreTreeType";
            this.cmbbox_RestoreTreeType.Size = new System.Drawing.Size(120, 23);
            this.cmbbox_RestoreTreeType.TabIndex = 87;
            this.cmbbox_RestoreTreeType.Visible = false;
            // 
            // pnl_DiskImgProgress
            // 
            this.pnl_DiskImgProgress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_DiskImgProgress.BackColor = System.Drawing.Color.Transparent;
            this.pnl_DiskImgProgress.Controls.Add(this.pictDiskImgProgress);
            this.pnl_DiskImgProgress.Controls.Add(this.lblDiskImgProgress);
            this.pnl_DiskImgProgress.Controls.Add(this.pictureBox37);
            this.pnl_DiskImgProgress.Location = new System.Drawing.Point(4, 489);
            this.pnl_DiskImgProgress.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_DiskImgProgress.Name = "pnl_DiskImgProgress";
            this.pnl_DiskImgProgress.Size = new System.Drawing.Size(190, 41);
            this.pnl_DiskImgProgress.TabIndex = 88;
            this.pnl_DiskImgProgress.Visible = false;
            // 
            // pictDiskImgProgress
            // 
            this.pictDiskImgProgress.Image = global::Backup.Properties.Resources.blueTheme_ProgressCollapse;
            this.pictDiskImgProgress.Location = new System.Drawing.Point(175, 10);
            this.pictDiskImgProgress.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictDiskImgProgress.Name = "pictDiskImgProgress";
            this.pictDiskImgProgress.Size = new System.Drawing.Size(16, 16);
            this.pictDiskImgProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgProgress.TabIndex = 21;
            this.pictDiskImgProgress.TabStop = false;
            this.pictDiskImgProgress.Click += new System.EventHandler(this.pictDiskImgProgress_Click);
            // 
            // lblDiskImgProgress
            // 
            this.lblDiskImgProgress.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDiskImgProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblDiskImgProgress.Location = new System.Drawing.Point(4, 1);
            this.lblDiskImgProgress.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDiskImgProgress.Name = "lblDiskImgProgress";
            this.lblDiskImgProgress.Size = new System.Drawing.Size(153, 39);
            this.lblDiskImgProgress.TabIndex = 20;
            this.lblDiskImgProgress.Text = "DiskImage Backup is underway...";
            this.lblDiskImgProgress.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictureBox37
            // 
            this.pictureBox37.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox37.Location = new System.Drawing.Point(4, 4);
            this.pictureBox37.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox37.Name = "pictureBox37";
            this.pictureBox37.Size = new System.Drawing.Size(178, 1);
            this.pictureBox37.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox37.TabIndex = 19;
            this.pictureBox37.TabStop = false;
            // 
            // pnlSaveStatus
            // 
            this.pnlSaveStatus.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlSaveStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(251)))), ((int)(((byte)(224)))));
            this.pnlSaveStatus.Controls.Add(this.picSaveStatusClose);
            this.pnlSaveStatus.Controls.Add(this.picSaveStatus);
            this.pnlSaveStatus.Controls.Add(this.label25);
            this.pnlSaveStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlSaveStatus.Location = new System.Drawing.Point(296, 292);
            this.pnlSaveStatus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlSaveStatus.Name = "pnlSaveStatus";
            this.pnlSaveStatus.Size = new System.Drawing.Size(183, 123);
            this.pnlSaveStatus.TabIndex = 90;
            this.pnlSaveStatus.Visible = false;
            this.pnlSaveStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlSaveStatus_Paint);
            // 
            // picSaveStatusClose
            // 
            this.picSaveStatusClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.picSaveStatusClose.Image = global::Backup.Properties.Resources.close;
            this.picSaveStatusClose.Location = new System.Drawing.Point(163, 2);
            this.picSaveStatusClose.Margin = new System.Windows.Forms.Padding(0);
            this.picSaveStatusClose.Name = "picSaveStatusClose";
            this.picSaveStatusClose.Size = new System.Drawing.Size(17, 17);
            this.picSaveStatusClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSaveStatusClose.TabIndex = 5;
            this.picSaveStatusClose.TabStop = false;
            this.picSaveStatusClose.Click += new System.EventHandler(this.picSaveStatusClose_Click);
            // 
            // picSaveStatus
            // 
            this.picSaveStatus.Image = global::Backup.Properties.Resources.success_ico;
            this.picSaveStatus.Location = new System.Drawing.Point(44, 10);
            this.picSaveStatus.Margin = new System.Windows.Forms.Padding(0);
            this.picSaveStatus.Name = "picSaveStatus";
            this.picSaveStatus.Size = new System.Drawing.Size(95, 63);
            this.picSaveStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSaveStatus.TabIndex = 4;
            this.picSaveStatus.TabStop = false;
            // 
            // label25
            // 
            this.label25.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label25.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label25.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(124)))), ((int)(((byte)(140)))));
            this.label25.Location = new System.Drawing.Point(6, 73);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(172, 44);
            this.label25.TabIndex = 3;
            this.label25.Text = "Changes saved successfully";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pic_DiskImage
            // 
            this.pic_DiskImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pic_DiskImage.AutoSize = true;
            this.pic_DiskImage.BackColor = System.Drawing.Color.Transparent;
            this.pic_DiskImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_DiskImage.Image = ((System.Drawing.Image)(GetResourceObject("ide_btn_DiskImgBck_norm")));
            this.pic_DiskImage.Location = new System.Drawing.Point(958, 328);
            this.pic_DiskImage.Name = "pic_DiskImage";
            this.pic_DiskImage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pic_DiskImage.Size = new System.Drawing.Size(177, 35);
            this.pic_DiskImage.TabIndex = 138;
            this.pic_DiskImage.TabStop = false;
            this.pic_DiskImage.Tag = "";
            this.pic_DiskImage.Click += new System.EventHandler(this.pic_DiskImage_Click);
            this.pic_DiskImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_DiskImage_MouseDown);
            this.pic_DiskImage.MouseLeave += new System.EventHandler(this.pic_DiskImage_MouseLeave);
            this.pic_DiskImage.MouseHover += new System.EventHandler(this.pic_DiskImage_MouseHover);
            this.pic_DiskImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_DiskImage_MouseUp);
            this.pic_DiskImage.EnabledChanged += new System.EventHandler(Pic_DiskImage_EnabledChanged);
            // 
            // pic_WorkSpaceNavigator
            // 
            this.pic_WorkSpaceNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pic_WorkSpaceNavigator.AutoSize = true;
            this.pic_WorkSpaceNavigator.BackColor = System.Drawing.Color.Transparent;
            this.pic_WorkSpaceNavigator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_WorkSpaceNavigator.Image = ((System.Drawing.Image)(GetResourceObject("ide_btn_DiskImgBck_norm")));
            this.pic_WorkSpaceNavigator.Name = "pic_WorkSpaceNavigator";
            this.pic_WorkSpaceNavigator.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pic_WorkSpaceNavigator.Size = new System.Drawing.Size(177, 70);
            this.pic_WorkSpaceNavigator.TabIndex = 138;
            this.pic_WorkSpaceNavigator.TabStop = false;
            this.pic_WorkSpaceNavigator.Tag = "";
            this.pic_WorkSpaceNavigator.BringToFront();
            this.pic_WorkSpaceNavigator.EnabledChanged += new System.EventHandler(Pic_WorkSpaceNavigator_EnabledChanged);
            this.pic_WorkSpaceNavigator.MouseClick += new System.Windows.Forms.MouseEventHandler(Pic_WorkSpaceNavigator_MouseClick);
            this.pic_WorkSpaceNavigator.MouseMove += new System.Windows.Forms.MouseEventHandler(Pic_WorkSpaceNavigator_MouseHover);
            this.pic_WorkSpaceNavigator.MouseUp += new System.Windows.Forms.MouseEventHandler(Pic_WorkSpaceNavigator_MouseUp);
            this.pic_WorkSpaceNavigator.MouseDown += new System.Windows.Forms.MouseEventHandler(Pic_WorkSpaceNavigator_MouseDown);
            this.pic_WorkSpaceNavigator.MouseLeave += new System.EventHandler(Pic_WorkSpaceNavigator_MouseLeave);
            // 
            // pnl_AdvBkpVersions
            // 
            this.pnl_AdvBkpVersions.AutoSize = true;
            this.pnl_AdvBkpVersions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_AdvBkpVersions.BackColor = System.Drawing.Color.Transparent;
            this.pnl_AdvBkpVersions.Controls.Add(this.lblRetainLast);
            this.pnl_AdvBkpVersions.Controls.Add(this.cmbbox_AdvBkpVersions);
            this.pnl_AdvBkpVersions.Controls.Add(this.lblVersionsforLocalBkp);
            this.pnl_AdvBkpVersions.Location = new System.Drawing.Point(465, 82);
            this.pnl_AdvBkpVersions.Name = "pnl_AdvBkpVersions";
            this.pnl_AdvBkpVersions.Size = new System.Drawing.Size(269, 30);
            this.pnl_AdvBkpVersions.TabIndex = 1;
            this.pnl_AdvBkpVersions.Visible = false;
            // 
            // lblRetainLast
            // 
            this.lblRetainLast.AutoSize = true;
            this.lblRetainLast.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRetainLast.Location = new System.Drawing.Point(0, 7);
            this.lblRetainLast.Margin = new System.Windows.Forms.Padding(0, 7, 3, 0);
            this.lblRetainLast.Name = "lblRetainLast";
            this.lblRetainLast.Size = new System.Drawing.Size(67, 15);
            this.lblRetainLast.TabIndex = 0;
            this.lblRetainLast.Text = "Retain last";
            // 
            // cmbbox_AdvBkpVersions
            // 
            this.cmbbox_AdvBkpVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_AdvBkpVersions.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbbox_AdvBkpVersions.FormattingEnabled = true;
            this.cmbbox_AdvBkpVersions.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.cmbbox_AdvBkpVersions.Location = new System.Drawing.Point(73, 3);
            this.cmbbox_AdvBkpVersions.Name = "cmbbox_AdvBkpVersions";
            this.cmbbox_AdvBkpVersions.Size = new System.Drawing.Size(40, 24);
            this.cmbbox_AdvBkpVersions.TabIndex = 1;
            // 
            // lblVersionsforLocalBkp
            // 
            this.lblVersionsforLocalBkp.AutoSize = true;
            this.lblVersionsforLocalBkp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblVersionsforLocalBkp.Location = new System.Drawing.Point(116, 7);
            this.lblVersionsforLocalBkp.Margin = new System.Windows.Forms.Padding(0, 7, 3, 0);
            this.lblVersionsforLocalBkp.Name = "lblVersionsforLocalBkp";
            this.lblVersionsforLocalBkp.Size = new System.Drawing.Size(150, 15);
            this.lblVersionsforLocalBkp.TabIndex = 2;
            this.lblVersionsforLocalBkp.Text = "versions for local backup";
            // 
            // pnl_BackupSyncSwitch
            // 
            this.pnl_BackupSyncSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnl_BackupSyncSwitch.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BackupSyncSwitch.Controls.Add(this.pictSwichBtn);
            this.pnl_BackupSyncSwitch.Controls.Add(this.pictBkpSyncBkgd);
            this.pnl_BackupSyncSwitch.Location = new System.Drawing.Point(950, 350);
            this.pnl_BackupSyncSwitch.Name = "pnl_BackupSyncSwitch";
            this.pnl_BackupSyncSwitch.Size = new System.Drawing.Size(182, 88);
            this.pnl_BackupSyncSwitch.TabIndex = 84;
            this.pnl_BackupSyncSwitch.Visible = false;
            // 
            // pictSwichBtn
            // 
            this.pictSwichBtn.BackColor = System.Drawing.Color.Transparent;
            this.pictSwichBtn.Image = global::Backup.Properties.Resources.switchbtn_backup_nor;
            this.pictSwichBtn.Location = new System.Drawing.Point(70, 14);
            this.pictSwichBtn.Name = "pictSwichBtn";
            this.pictSwichBtn.Size = new System.Drawing.Size(65, 32);
            this.pictSwichBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSwichBtn.TabIndex = 1;
            this.pictSwichBtn.TabStop = false;
            // 
            // pictBkpSyncBkgd
            // 
            this.pictBkpSyncBkgd.BackColor = System.Drawing.Color.Transparent;
            this.pictBkpSyncBkgd.Image = global::Backup.Properties.Resources.switchbg_backup;
            this.pictBkpSyncBkgd.Location = new System.Drawing.Point(1, 1);
            this.pictBkpSyncBkgd.Name = "pictBkpSyncBkgd";
            this.pictBkpSyncBkgd.Size = new System.Drawing.Size(180, 86);
            this.pictBkpSyncBkgd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpSyncBkgd.TabIndex = 0;
            this.pictBkpSyncBkgd.TabStop = false;
            // 
            // pnl_BriveDorSync
            // 
            this.pnl_BriveDorSync.AutoSize = false;
            this.pnl_BriveDorSync.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_BriveDorSync.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BriveDorSync.Controls.Add(this.OnlineTour);
            this.pnl_BriveDorSync.Location = new System.Drawing.Point(625, 700);
            this.pnl_BriveDorSync.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_BriveDorSync.Name = "pnl_BriveDorSync";
            this.pnl_BriveDorSync.Size = new System.Drawing.Size(81, 26);
            this.pnl_BriveDorSync.TabIndex = 79;
            this.pnl_BriveDorSync.Visible = false;
            // 
            // OnlineTour
            // 
            this.OnlineTour.AutoSize = false;
            this.OnlineTour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OnlineTour.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OnlineTour.Location = new System.Drawing.Point(0, 0);
            this.OnlineTour.Name = "OnlineTour";
            this.OnlineTour.Text = "Online Tour";
            this.OnlineTour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.OnlineTour.Height = 19;
            this.OnlineTour.Width = 81;
            this.OnlineTour.TabIndex = 4;
            this.OnlineTour.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.OnlineTour.BackColor = System.Drawing.Color.Transparent;
            this.OnlineTour.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OnlineTour.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_BriveDorSync_MouseDown);
            this.OnlineTour.MouseLeave += new System.EventHandler(this.pic_BriveDorSync_MouseLeave);
            this.OnlineTour.MouseHover += new System.EventHandler(this.pic_BriveDorSync_MouseHover);
            this.OnlineTour.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_BriveDorSync_MouseUp);
            // 
            // pnl_RestoreSch
            // 
            this.pnl_RestoreSch.AutoSize = true;
            this.pnl_RestoreSch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_RestoreSch.BackColor = System.Drawing.Color.Transparent;
            this.pnl_RestoreSch.Controls.Add(this.pic_RestoreSch);
            this.pnl_RestoreSch.Controls.Add(this.label5);
            this.pnl_RestoreSch.Controls.Add(this.pictureBox33);
            this.pnl_RestoreSch.Location = new System.Drawing.Point(879, 711);
            this.pnl_RestoreSch.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_RestoreSch.Name = "pnl_RestoreSch";
            this.pnl_RestoreSch.Size = new System.Drawing.Size(128, 27);
            this.pnl_RestoreSch.TabIndex = 76;
            // 
            // pic_RestoreSch
            // 
            this.pic_RestoreSch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_RestoreSch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pic_RestoreSch.Image = global::Backup.Properties.Resources.ib_schedrestore_nor;
            this.pic_RestoreSch.Location = new System.Drawing.Point(0, 0);
            this.pic_RestoreSch.Name = "pic_RestoreSch";
            this.pic_RestoreSch.Size = new System.Drawing.Size(128, 27);
            this.pic_RestoreSch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_RestoreSch.TabIndex = 4;
            this.pic_RestoreSch.TabStop = false;
            this.pic_RestoreSch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_RestoreSch_MouseDown);
            this.pic_RestoreSch.MouseLeave += new System.EventHandler(this.pic_RestoreSch_MouseLeave);
            this.pic_RestoreSch.MouseHover += new System.EventHandler(this.pic_RestoreSch_MouseHover);
            this.pic_RestoreSch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_RestoreSch_MouseUp);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(25, 2);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(99, 15);
            this.label5.TabIndex = 3;
            this.label5.Text = "Archive Cleanup";
            // 
            // pictureBox33
            // 
            this.pictureBox33.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox33.Image")));
            this.pictureBox33.Location = new System.Drawing.Point(5, 0);
            this.pictureBox33.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox33.Name = "pictureBox33";
            this.pictureBox33.Size = new System.Drawing.Size(19, 20);
            this.pictureBox33.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox33.TabIndex = 2;
            this.pictureBox33.TabStop = false;
            // 
            // pnl_BackupLocation
            // 
            this.pnl_BackupLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_BackupLocation.AutoSize = true;
            this.pnl_BackupLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_BackupLocation.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BackupLocation.Controls.Add(this.pic_BackupLocationBrowse);
            this.pnl_BackupLocation.Controls.Add(this.txt_BackupLocation);
            this.pnl_BackupLocation.Controls.Add(this.label24);
            this.pnl_BackupLocation.Location = new System.Drawing.Point(223, 647);
            this.pnl_BackupLocation.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_BackupLocation.Name = "pnl_BackupLocation";
            this.pnl_BackupLocation.Size = new System.Drawing.Size(440, 27);
            this.pnl_BackupLocation.TabIndex = 75;
            this.pnl_BackupLocation.Visible = false;
            // 
            // pic_BackupLocationBrowse
            // 
            this.pic_BackupLocationBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_BackupLocationBrowse.BackColor = System.Drawing.Color.Transparent;
            this.pic_BackupLocationBrowse.Image = ((System.Drawing.Image)(resources.GetObject("pic_BackupLocationBrowse.Image")));
            this.pic_BackupLocationBrowse.Location = new System.Drawing.Point(411, 3);
            this.pic_BackupLocationBrowse.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_BackupLocationBrowse.Name = "pic_BackupLocationBrowse";
            this.pic_BackupLocationBrowse.Size = new System.Drawing.Size(27, 21);
            this.pic_BackupLocationBrowse.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_BackupLocationBrowse.TabIndex = 35;
            this.pic_BackupLocationBrowse.TabStop = false;
            this.pic_BackupLocationBrowse.VisibleChanged += new System.EventHandler(this.pic_BackupLocationBrowse_VisibleChanged);
            this.pic_BackupLocationBrowse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_BackupLocationBrowse_MouseUp);
            // 
            // txt_BackupLocation
            // 
            this.txt_BackupLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_BackupLocation.ContextMenuStrip = this.mnu_Empty;
            this.txt_BackupLocation.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txt_BackupLocation.Location = new System.Drawing.Point(103, 3);
            this.txt_BackupLocation.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txt_BackupLocation.Name = "txt_BackupLocation";
            this.txt_BackupLocation.Size = new System.Drawing.Size(304, 21);
            this.txt_BackupLocation.TabIndex = 34;
            this.txt_BackupLocation.TabStop = false;
            this.txt_BackupLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_RestoreDestination_KeyDown);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label24.Location = new System.Drawing.Point(-2, 6);
            this.label24.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(94, 15);
            this.label24.TabIndex = 33;
            this.label24.Text = "Backup location";
            // 
            // pnl_LogFilter
            // 
            this.pnl_LogFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_LogFilter.AutoSize = true;
            this.pnl_LogFilter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.pnl_LogFilter.BackColor = System.Drawing.Color.Transparent;
            this.pnl_LogFilter.Controls.Add(this.FilterLogFiles);
            this.pnl_LogFilter.Controls.Add(this.lbl_LogFilter);
            this.pnl_LogFilter.Location = new System.Drawing.Point(481, 86);
            this.pnl_LogFilter.Name = "pnl_LogFilter";
            this.pnl_LogFilter.Size = new System.Drawing.Size(434, 27);
            this.pnl_LogFilter.TabIndex = 74;
            // 
            // FilterLogFiles
            // 
            this.FilterLogFiles.AllowDrop = true;
            this.FilterLogFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FilterLogFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FilterLogFiles.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FilterLogFiles.FormattingEnabled = true;
            this.FilterLogFiles.Items.AddRange(new object[] {
            "the past 1 week",
            "the past 2 weeks",
            "the past 1 month",
            "the beginning of time"});
            this.FilterLogFiles.Location = new System.Drawing.Point(117, 1);
            this.FilterLogFiles.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.FilterLogFiles.Name = "FilterLogFiles";
            this.FilterLogFiles.Size = new System.Drawing.Size(180, 23);
            this.FilterLogFiles.TabIndex = 27;
            this.FilterLogFiles.SelectedIndexChanged += new System.EventHandler(this.FilterLogFiles_SelectedIndexChanged);
            // 
            // lbl_LogFilter
            // 
            this.lbl_LogFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_LogFilter.AutoSize = true;
            this.lbl_LogFilter.BackColor = System.Drawing.Color.Transparent;
            this.lbl_LogFilter.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_LogFilter.Location = new System.Drawing.Point(139, 4);
            this.lbl_LogFilter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_LogFilter.Name = "lbl_LogFilter";
            this.lbl_LogFilter.Size = new System.Drawing.Size(103, 16);
            this.lbl_LogFilter.TabIndex = 37;
            this.lbl_LogFilter.Text = "View logs from";
            // 
            // pnl_BlueStrip
            // 
            this.pnl_BlueStrip.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BlueStrip.Controls.Add(this.lbl_snapshotdate);
            this.pnl_BlueStrip.Controls.Add(this.customButton2);
            this.pnl_BlueStrip.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnl_BlueStrip.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.pnl_BlueStrip.Location = new System.Drawing.Point(0, 0);
            this.pnl_BlueStrip.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.pnl_BlueStrip.Name = "pnl_BlueStrip";
            this.pnl_BlueStrip.Size = new System.Drawing.Size(684, 40);
            this.pnl_BlueStrip.TabIndex = 3;
            this.pnl_BlueStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.lbl_BlueStrip_Paint);
            this.pnl_BlueStrip.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lbl_BlueStrip_MouseClick);
            // 
            // lbl_snapshotdate
            // 
            this.lbl_snapshotdate.AutoSize = true;
            this.lbl_snapshotdate.BackColor = System.Drawing.Color.Transparent;
            this.lbl_snapshotdate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_snapshotdate.ForeColor = System.Drawing.Color.Black;
            this.lbl_snapshotdate.Location = new System.Drawing.Point(180, 0);
            this.lbl_snapshotdate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_snapshotdate.Name = "lbl_snapshotdate";
            this.lbl_snapshotdate.Size = new System.Drawing.Size(150, 16);
            this.lbl_snapshotdate.TabIndex = 145;
            this.lbl_snapshotdate.Text = "[Backed up on or before]";
            this.lbl_snapshotdate.Visible = false;
            // 
            // customButton2
            // 
            this.customButton2.BackColor = System.Drawing.Color.Transparent;
            this.customButton2.BorderThicknes = 0;
            this.customButton2.CornerRadius.All = 13;
            this.customButton2.CornerRadius.BottomLeft = 13;
            this.customButton2.CornerRadius.BottomRight = 13;
            this.customButton2.CornerRadius.TopLeft = 13;
            this.customButton2.CornerRadius.TopRight = 13;
            this.customButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.customButton2.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.customButton2.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
            this.customButton2.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.customButton2.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.customButton2.CustomStyle.EndPoint1 = 0;
            this.customButton2.CustomStyle.EndPoint2 = 0;
            this.customButton2.CustomStyle.HasMultiColor = false;
            this.customButton2.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            this.customButton2.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(180)))), ((int)(((byte)(197)))));
            this.customButton2.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(180)))), ((int)(((byte)(197)))));
            this.customButton2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(228)))), ((int)(((byte)(239)))));
            this.customButton2.FlatAppearance.BorderSize = 0;
            this.customButton2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.customButton2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.customButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.customButton2.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.customButton2.ForeColor = System.Drawing.SystemColors.Window;
            this.customButton2.Image = global::Backup.Properties.Resources.help_icon;
            this.customButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.customButton2.ImageStyle.ImageSize = new System.Drawing.Size(26, 26);
            this.customButton2.ImageStyle.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.customButton2.ImageStyle.ShowImage = true;
            this.customButton2.Location = new System.Drawing.Point(290, 5);
            this.customButton2.Name = "customButton2";
            this.customButton2.Size = new System.Drawing.Size(31, 31);
            this.customButton2.TabIndex = 144;
            this.customButton2.UseVisualStyleBackColor = false;
            this.customButton2.Visible = false;
            // 
            // pnl_Help
            // 
            this.pnl_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_Help.AutoSize = true;
            this.pnl_Help.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_Help.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Help.Controls.Add(this.pictHelp);
            this.pnl_Help.Controls.Add(this.pictureBox29);
            this.pnl_Help.Location = new System.Drawing.Point(828, 710);
            this.pnl_Help.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_Help.Name = "pnl_Help";
            this.pnl_Help.Size = new System.Drawing.Size(28, 28);
            this.pnl_Help.TabIndex = 67;
            // 
            // pictHelp
            // 
            this.pictHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictHelp.Image = global::Backup.Properties.Resources.ide_ico_help_nor;
            this.pictHelp.Location = new System.Drawing.Point(0, 0);
            this.pictHelp.Name = "pictHelp";
            this.pictHelp.Size = new System.Drawing.Size(25, 25);
            this.pictHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictHelp.TabIndex = 4;
            this.pictHelp.TabStop = false;
            this.pictHelp.Click += new System.EventHandler(this.pictHelp_Click);
            this.pictHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseDown);
            this.pictHelp.MouseLeave += new System.EventHandler(this.pictHelp_MouseLeave);
            this.pictHelp.MouseHover += new System.EventHandler(this.pictHelp_MouseHover);
            this.pictHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictHelp_MouseUp);
            this.pictHelp.Visible = false;
            // 
            // pictureBox29
            // 
            this.pictureBox29.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox29.Image")));
            this.pictureBox29.Location = new System.Drawing.Point(5, 0);
            this.pictureBox29.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox29.Name = "pictureBox29";
            this.pictureBox29.Size = new System.Drawing.Size(19, 20);
            this.pictureBox29.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox29.TabIndex = 2;
            this.pictureBox29.TabStop = false;
            this.pictureBox29.Visible = false;
            // 
            // pnl_RestorePortable
            // 
            this.pnl_RestorePortable.Controls.Add(this.pic_RefreshPortable);
            this.pnl_RestorePortable.Controls.Add(this.pic_DeletePortable);
            this.pnl_RestorePortable.Location = new System.Drawing.Point(732, 709);
            this.pnl_RestorePortable.Name = "pnl_RestorePortable";
            this.pnl_RestorePortable.Size = new System.Drawing.Size(67, 24);
            this.pnl_RestorePortable.TabIndex = 60;
            this.pnl_RestorePortable.Visible = false;
            // 
            // pic_RefreshPortable
            // 
            this.pic_RefreshPortable.Image = ((System.Drawing.Image)(resources.GetObject("pic_RefreshPortable.Image")));
            this.pic_RefreshPortable.Location = new System.Drawing.Point(2, 1);
            this.pic_RefreshPortable.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_RefreshPortable.Name = "pic_RefreshPortable";
            this.pic_RefreshPortable.Height = 22;
            this.pic_RefreshPortable.Width = 17;
        }
    }
}
