using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Component Designer

        /// <summary>
        /// Builds every control with layout suspended until all are added; most panels start
        /// hidden, and both stop icons share one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskImageControl));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tooltipLocalBkp = new System.Windows.Forms.ToolTip(this.components);
            this.pictBackupTab = new System.Windows.Forms.PictureBox();
            this.pictRestoreTab = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer_BackupProgress = new System.Windows.Forms.Timer(this.components);
            this.pictRestoreTabHDD = new System.Windows.Forms.PictureBox();
            this.pictBackupTabHDD = new System.Windows.Forms.PictureBox();
            this.lblTitleHeading = new System.Windows.Forms.Label();
            this.pictBkpstop = new System.Windows.Forms.PictureBox();
            this.pnlDiskImage = new UserControls.BufferedPanel();
            this.pnlBackupOptions = new UserControls.BufferedPanel();
            this.lblEncryptLocalBackupData = new System.Windows.Forms.Label();
            this.cmbLocalEncrypt = new System.Windows.Forms.ComboBox();
            this.pictOnlineBkpHelp = new System.Windows.Forms.PictureBox();
            this.pictLocalBkpHelp = new System.Windows.Forms.PictureBox();
            this.rbLocalBkp = new System.Windows.Forms.RadioButton();
            this.rbOnlineBkp = new System.Windows.Forms.RadioButton();
            this.pictEncryptLocalBackup = new System.Windows.Forms.PictureBox();
            this.lblNoExternalDrive = new System.Windows.Forms.Label();
            this.lblImageRequires = new System.Windows.Forms.Label();
            this.lblLocationToStore = new System.Windows.Forms.Label();
            this.pnlProgress = new UserControls.BufferedPanel();
            this.flow_DiskImgRstProg_SizeRemaining = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRstSizeRemaining = new System.Windows.Forms.Label();
            this.lblRstSizeRemaining_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeEstimated = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeRemaining = new System.Windows.Forms.Label();
            this.lblTimeRemaining_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeElapsed = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.lblTimeElapsed_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_CompletedFiles = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCompletedFiles = new System.Windows.Forms.Label();
            this.lblCompletedFiles_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_RemainingFiles = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRemainingFiles = new System.Windows.Forms.Label();
            this.lblRemainingFiles_Val = new System.Windows.Forms.Label();
            this.lblDiskImgBkpProg = new System.Windows.Forms.Label();
            this.lblDiskImgFilePath = new System.Windows.Forms.Label();
            this.pictpauseresume = new System.Windows.Forms.PictureBox();
            this.btnStop = new UserControls.CustomButton();
            this.progressBarBkp = new UserControls.ProgressBar();
            this.lblBkpProgressPerc_BkpCtrl = new System.Windows.Forms.Label();
            this.pnlRestorepOptions1 = new UserControls.BufferedPanel();
            this.pictHelpGoToRestore = new System.Windows.Forms.PictureBox();
            this.btnOpenRestoreTab = new UserControls.CustomButton();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.lblStep1Restore = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.linkLabelRestore = new System.Windows.Forms.LinkLabel();
            this.pictVerifyNetworkRestore = new System.Windows.Forms.PictureBox();
            this.btnBrowseDiskImgFile = new UserControls.CustomButton();
            this.txtDiskImgFilePath = new System.Windows.Forms.TextBox();
            this.lblSelDiskImgFile = new System.Windows.Forms.Label();
            this.lblRestoreHDDDesc = new System.Windows.Forms.Label();
            this.lblDiskClone = new System.Windows.Forms.Label();
            this.pnlDestinationDrive = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDestinationDrive = new System.Windows.Forms.Label();
            this.cmbTargetDestDrive = new System.Windows.Forms.ComboBox();
            this.pictTargetDestDrive = new System.Windows.Forms.PictureBox();
            this.pnlDriveList = new UserControls.BufferedPanel();
            this.pictRefreshList = new System.Windows.Forms.PictureBox();
            this.lblDrivesList = new System.Windows.Forms.Label();
            this.lblSelectedPathDisplay = new System.Windows.Forms.Label();
            this.lvwBackupHDD = new UserControls.ListViewControl();
            this.pictVerifyNetworkBackup = new System.Windows.Forms.PictureBox();
            this.linkLabelEdit = new System.Windows.Forms.LinkLabel();
            this.lbSelectedPath = new System.Windows.Forms.Label();
            this.fpnlConnecting = new System.Windows.Forms.FlowLayoutPanel();
            this.lblConnecting = new System.Windows.Forms.Label();
            this.pictConnectingDots = new System.Windows.Forms.PictureBox();
            this.lblSelectedBackupPath = new System.Windows.Forms.Label();
            this.lvwRestoreHDD = new UserControls.ListViewControl();
            this.listView_DrivesList = new UserControls.ListViewControl();
            this.pnlDummyProg = new UserControls.BufferedPanel();
            this.lblDummyProg = new System.Windows.Forms.Label();
            this.pictBkpstopDummy = new System.Windows.Forms.PictureBox();
            this.progressBarDummy = new UserControls.ProgressBar();
            this.pnlHowTo = new System.Windows.Forms.Panel();
            this.pictDiskImgHelp6 = new System.Windows.Forms.PictureBox();
            this.pictDiskImgHelp5 = new System.Windows.Forms.PictureBox();
            this.pictDiskImgHelp4 = new System.Windows.Forms.PictureBox();
            this.pictDiskImgHelp3 = new System.Windows.Forms.PictureBox();
            this.pictDiskImgHelp2 = new System.Windows.Forms.PictureBox();
            this.pictHowTo = new System.Windows.Forms.PictureBox();
            this.btnResore = new UserControls.CustomButton();
            this.lblBackupDescrption = new System.Windows.Forms.Label();
            this.pnlRestorepOptions2 = new UserControls.BufferedPanel();
            this.lblChkDsk = new System.Windows.Forms.Label();
            this.btnScheduleNow = new UserControls.CustomButton();
            this.pnlBackupOptions1 = new UserControls.BufferedFlowLayoutPanel();
            this.lblRefreshMsg = new System.Windows.Forms.Label();
            this.cmbbox_Drives = new System.Windows.Forms.ComboBox();
            this.lblDrive = new System.Windows.Forms.Label();
            this.pictRefreshDrives = new System.Windows.Forms.PictureBox();
            this.btnRefreshDrives = new UserControls.CustomButton();
            this.pictRefreshHelp = new System.Windows.Forms.PictureBox();
            this.pnlGoToRestoreHelp = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabelKnowmore = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictBackupTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreTabHDD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBackupTabHDD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpstop)).BeginInit();
            this.pnlDiskImage.SuspendLayout();
            this.pnlBackupOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOnlineBkpHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictLocalBkpHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictEncryptLocalBackup)).BeginInit();
            this.pnlProgress.SuspendLayout();
            this.flow_DiskImgRstProg_SizeRemaining.SuspendLayout();
            this.flow_DiskImgProg_TimeEstimated.SuspendLayout();
            this.flow_DiskImgProg_TimeElapsed.SuspendLayout();
            this.flow_DiskImgProg_CompletedFiles.SuspendLayout();
            this.flow_DiskImgProg_RemainingFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictpauseresume)).BeginInit();
            this.pnlRestorepOptions1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelpGoToRestore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyNetworkRestore)).BeginInit();
            this.pnlDestinationDrive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictTargetDestDrive)).BeginInit();
            this.pnlDriveList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyNetworkBackup)).BeginInit();
            this.fpnlConnecting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnectingDots)).BeginInit();
            this.pnlDummyProg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpstopDummy)).BeginInit();
            this.pnlHowTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictHowTo)).BeginInit();
            this.pnlRestorepOptions2.SuspendLayout();
            this.pnlBackupOptions1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshDrives)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshHelp)).BeginInit();
            this.pnlGoToRestoreHelp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "LocalDrive.png");
            this.imageList1.Images.SetKeyName(1, "NetworkDrive.png");
            // 
            // tooltipLocalBkp
            // 
            this.tooltipLocalBkp.AutomaticDelay = 3000;
            this.tooltipLocalBkp.AutoPopDelay = 30000;
            this.tooltipLocalBkp.InitialDelay = 200;
            this.tooltipLocalBkp.IsBalloon = true;
            this.tooltipLocalBkp.ReshowDelay = 200;
            this.tooltipLocalBkp.ShowAlways = true;
            // 
            // pictBackupTab
            // 
            this.pictBackupTab.Image = ((System.Drawing.Image)(resources.GetObject("pictBackupTab.Image")));
            this.pictBackupTab.Location = new System.Drawing.Point(28, 0);
            this.pictBackupTab.Name = "pictBackupTab";
            this.pictBackupTab.Size = new System.Drawing.Size(185, 31);
            this.pictBackupTab.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBackupTab.TabIndex = 119;
            this.pictBackupTab.TabStop = false;
            this.pictBackupTab.Tag = "backup_diskimg_01";
            this.pictBackupTab.Click += new System.EventHandler(this.pictBackupTab_Click);
            // 
            // pictRestoreTab
            // 
            this.pictRestoreTab.Image = ((System.Drawing.Image)(resources.GetObject("pictRestoreTab.Image")));
            this.pictRestoreTab.Location = new System.Drawing.Point(383, 0);
            this.pictRestoreTab.Name = "pictRestoreTab";
            this.pictRestoreTab.Size = new System.Drawing.Size(185, 31);
            this.pictRestoreTab.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRestoreTab.TabIndex = 120;
            this.pictRestoreTab.TabStop = false;
            this.pictRestoreTab.Tag = "restore_diskimg_02";
            this.pictRestoreTab.Click += new System.EventHandler(this.pictRestoreTab_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer_BackupProgress
            // 
            this.timer_BackupProgress.Interval = 1000;
            this.timer_BackupProgress.Tick += new System.EventHandler(this.timer_BackupProgress_Tick);
            // 
            // pictRestoreTabHDD
            // 
            this.pictRestoreTabHDD.Image = ((System.Drawing.Image)(resources.GetObject("pictRestoreTabHDD.Image")));
            this.pictRestoreTabHDD.Location = new System.Drawing.Point(568, 0);
            this.pictRestoreTabHDD.Name = "pictRestoreTabHDD";
            this.pictRestoreTabHDD.Size = new System.Drawing.Size(185, 31);
            this.pictRestoreTabHDD.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRestoreTabHDD.TabIndex = 153;
            this.pictRestoreTabHDD.TabStop = false;
            this.pictRestoreTabHDD.Tag = "restore_diskimghdd_02";
            this.pictRestoreTabHDD.Click += new System.EventHandler(this.pictRestoreTabHDD_Click);
            // 
            // pictBackupTabHDD
            // 
            this.pictBackupTabHDD.Image = ((System.Drawing.Image)(resources.GetObject("pictBackupTabHDD.Image")));
            this.pictBackupTabHDD.Location = new System.Drawing.Point(213, 0);
            this.pictBackupTabHDD.Name = "pictBackupTabHDD";
            this.pictBackupTabHDD.Size = new System.Drawing.Size(185, 31);
            this.pictBackupTabHDD.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBackupTabHDD.TabIndex = 155;
            this.pictBackupTabHDD.TabStop = false;
            this.pictBackupTabHDD.Tag = "backup_diskimghdd_02";
            this.pictBackupTabHDD.Click += new System.EventHandler(this.pictBackupTabHDD_Click);
            // 
            // lblTitleHeading
            // 
            this.lblTitleHeading.AutoSize = true;
            this.lblTitleHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleHeading.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitleHeading.Location = new System.Drawing.Point(125, 5);
            this.lblTitleHeading.Name = "lblTitleHeading";
            this.lblTitleHeading.Size = new System.Drawing.Size(494, 16);
            this.lblTitleHeading.TabIndex = 156;
            this.lblTitleHeading.Text = "Schedule regular backup of entire drives and enable complete drive recovery";
            this.lblTitleHeading.Visible = false;
            // 
            // pictBkpstop
            // 
            this.pictBkpstop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictBkpstop.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictBkpstop.Image = global::Backup.Properties.Resources.ide_ico_stop_nor;
            this.pictBkpstop.Location = new System.Drawing.Point(666, 33);
            this.pictBkpstop.Name = "pictBkpstop";
            this.pictBkpstop.Size = new System.Drawing.Size(18, 18);
            this.pictBkpstop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpstop.TabIndex = 127;
            this.pictBkpstop.TabStop = false;
            this.pictBkpstop.Visible = false;
            this.pictBkpstop.Click += new System.EventHandler(this.pictBkpstop_Click);
            this.pictBkpstop.MouseHover += new System.EventHandler(this.pictBkpstop_MouseHover);
            // 
            // pnlDiskImage
            // 
            this.pnlDiskImage.BackColor = System.Drawing.Color.Transparent;
            this.pnlDiskImage.Controls.Add(this.pnlBackupOptions);
            this.pnlDiskImage.Controls.Add(this.lblNoExternalDrive);
            this.pnlDiskImage.Controls.Add(this.lblImageRequires);
            this.pnlDiskImage.Controls.Add(this.lblLocationToStore);
            this.pnlDiskImage.Controls.Add(this.pnlProgress);
            this.pnlDiskImage.Controls.Add(this.pnlRestorepOptions1);
            this.pnlDiskImage.Controls.Add(this.lblRestoreHDDDesc);
            this.pnlDiskImage.Controls.Add(this.lblDiskClone);
            this.pnlDiskImage.Controls.Add(this.pnlDestinationDrive);
            this.pnlDiskImage.Controls.Add(this.pnlDriveList);
            this.pnlDiskImage.Controls.Add(this.lblSelectedPathDisplay);
            this.pnlDiskImage.Controls.Add(this.lvwBackupHDD);
            this.pnlDiskImage.Controls.Add(this.pictVerifyNetworkBackup);
            this.pnlDiskImage.Controls.Add(this.linkLabelEdit);
            this.pnlDiskImage.Controls.Add(this.lbSelectedPath);
            this.pnlDiskImage.Controls.Add(this.fpnlConnecting);
            this.pnlDiskImage.Controls.Add(this.lblSelectedBackupPath);
            this.pnlDiskImage.Controls.Add(this.lvwRestoreHDD);
            this.pnlDiskImage.Controls.Add(this.listView_DrivesList);
            this.pnlDiskImage.Controls.Add(this.pnlDummyProg);
            this.pnlDiskImage.Controls.Add(this.pnlHowTo);
            this.pnlDiskImage.Controls.Add(this.btnResore);
            this.pnlDiskImage.Controls.Add(this.lblBackupDescrption);
            this.pnlDiskImage.Controls.Add(this.pnlRestorepOptions2);
            this.pnlDiskImage.Controls.Add(this.btnScheduleNow);
            this.pnlDiskImage.Controls.Add(this.pnlBackupOptions1);
            this.pnlDiskImage.Controls.Add(this.pnlGoToRestoreHelp);
            this.pnlDiskImage.Location = new System.Drawing.Point(5, 15);
            this.pnlDiskImage.Name = "pnlDiskImage";
            this.pnlDiskImage.Size = new System.Drawing.Size(710, 500);
            this.pnlDiskImage.TabIndex = 117;
            this.pnlDiskImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDiskImage_Paint);
            this.pnlDiskImage.Resize += new System.EventHandler(this.pnlDiskImage_Resize);
            // 
            // pnlBackupOptions
            // 
            this.pnlBackupOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlBackupOptions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlBackupOptions.Controls.Add(this.lblEncryptLocalBackupData);
            this.pnlBackupOptions.Controls.Add(this.cmbLocalEncrypt);
            this.pnlBackupOptions.Controls.Add(this.pictOnlineBkpHelp);
            this.pnlBackupOptions.Controls.Add(this.pictLocalBkpHelp);
            this.pnlBackupOptions.Controls.Add(this.rbLocalBkp);
            this.pnlBackupOptions.Controls.Add(this.rbOnlineBkp);
            this.pnlBackupOptions.Controls.Add(this.pictEncryptLocalBackup);
            this.pnlBackupOptions.Location = new System.Drawing.Point(30, 236);
            this.pnlBackupOptions.Name = "pnlBackupOptions";
            this.pnlBackupOptions.Size = new System.Drawing.Size(717, 36);
            this.pnlBackupOptions.TabIndex = 149;
            this.pnlBackupOptions.Visible = false;
            // 
            // lblEncryptLocalBackupData
            // 
            this.lblEncryptLocalBackupData.AutoSize = true;
            this.lblEncryptLocalBackupData.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblEncryptLocalBackupData.Location = new System.Drawing.Point(495, 11);
            this.lblEncryptLocalBackupData.Margin = new System.Windows.Forms.Padding(1, 7, 1, 0);
            this.lblEncryptLocalBackupData.Name = "lblEncryptLocalBackupData";
            this.lblEncryptLocalBackupData.Size = new System.Drawing.Size(146, 15);
            this.lblEncryptLocalBackupData.TabIndex = 133;
            this.lblEncryptLocalBackupData.Text = "Encrypt local backup data";
            this.lblEncryptLocalBackupData.Visible = false;
            // 
            // cmbLocalEncrypt
            // 
            this.cmbLocalEncrypt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocalEncrypt.Enabled = false;
            this.cmbLocalEncrypt.FormattingEnabled = true;
            this.cmbLocalEncrypt.Items.AddRange(new object[] {
            "Do not encrypt local backup data",
            "Encrypt local backup data"});
            this.cmbLocalEncrypt.Location = new System.Drawing.Point(78, 9);
            this.cmbLocalEncrypt.Margin = new System.Windows.Forms.Padding(6, 4, 2, 3);
            this.cmbLocalEncrypt.Name = "cmbLocalEncrypt";
            this.cmbLocalEncrypt.Size = new System.Drawing.Size(200, 23);
            this.cmbLocalEncrypt.TabIndex = 56;
            this.cmbLocalEncrypt.Visible = false;
            // 
            // pictOnlineBkpHelp
            // 
            this.pictOnlineBkpHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictOnlineBkpHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictOnlineBkpHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictOnlineBkpHelp.Image")));
            this.pictOnlineBkpHelp.Location = new System.Drawing.Point(185, 9);
            this.pictOnlineBkpHelp.Name = "pictOnlineBkpHelp";
            this.pictOnlineBkpHelp.Size = new System.Drawing.Size(13, 13);
            this.pictOnlineBkpHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictOnlineBkpHelp.TabIndex = 55;
            this.pictOnlineBkpHelp.TabStop = false;
            this.pictOnlineBkpHelp.Visible = false;
            this.pictOnlineBkpHelp.Click += new System.EventHandler(this.pictOnlineBkpHelp_Click);
            this.pictOnlineBkpHelp.MouseHover += new System.EventHandler(this.pictOnlineBkpHelp_MouseHover);
            // 
            // pictLocalBkpHelp
            // 
            this.pictLocalBkpHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictLocalBkpHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictLocalBkpHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictLocalBkpHelp.Image")));
            this.pictLocalBkpHelp.Location = new System.Drawing.Point(560, 9);
            this.pictLocalBkpHelp.Name = "pictLocalBkpHelp";
            this.pictLocalBkpHelp.Size = new System.Drawing.Size(13, 13);
            this.pictLocalBkpHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictLocalBkpHelp.TabIndex = 54;
            this.pictLocalBkpHelp.TabStop = false;
            this.pictLocalBkpHelp.Visible = false;
            this.pictLocalBkpHelp.Click += new System.EventHandler(this.pictLocalBkpHelp_Click);
            this.pictLocalBkpHelp.MouseHover += new System.EventHandler(this.pictLocalBkpHelp_MouseHover);
            // 
            // rbLocalBkp
            // 
            this.rbLocalBkp.AutoSize = true;
            this.rbLocalBkp.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.rbLocalBkp.Location = new System.Drawing.Point(235, 10);
            this.rbLocalBkp.Name = "rbLocalBkp";
            this.rbLocalBkp.Size = new System.Drawing.Size(105, 20);
            this.rbLocalBkp.TabIndex = 3;
            this.rbLocalBkp.Text = "Local Backup";
            this.rbLocalBkp.UseVisualStyleBackColor = true;
            this.rbLocalBkp.CheckedChanged += new System.EventHandler(this.rbLocalBackup_CheckedChanged);
            // 
            // rbOnlineBkp
            // 
            this.rbOnlineBkp.AutoSize = true;
            this.rbOnlineBkp.Checked = true;
            this.rbOnlineBkp.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.rbOnlineBkp.Location = new System.Drawing.Point(11, 10);
            this.rbOnlineBkp.Name = "rbOnlineBkp";
            this.rbOnlineBkp.Size = new System.Drawing.Size(202, 20);
            this.rbOnlineBkp.TabIndex = 2;
            this.rbOnlineBkp.TabStop = true;
            this.rbOnlineBkp.Text = "Local Backup + Cloud Backup";
            this.rbOnlineBkp.UseVisualStyleBackColor = true;
            this.rbOnlineBkp.CheckedChanged += new System.EventHandler(this.rbOnlineBackup_CheckedChanged);
            // 
            // pictEncryptLocalBackup
            // 
            this.pictEncryptLocalBackup.AccessibleName = "off";
            this.pictEncryptLocalBackup.BackColor = System.Drawing.Color.Transparent;
            this.pictEncryptLocalBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_off;
            this.pictEncryptLocalBackup.Location = new System.Drawing.Point(441, 8);
            this.pictEncryptLocalBackup.Margin = new System.Windows.Forms.Padding(1, 5, 1, 3);
            this.pictEncryptLocalBackup.Name = "pictEncryptLocalBackup";
            this.pictEncryptLocalBackup.Size = new System.Drawing.Size(51, 24);
            this.pictEncryptLocalBackup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictEncryptLocalBackup.TabIndex = 132;
            this.pictEncryptLocalBackup.TabStop = false;
            this.pictEncryptLocalBackup.Visible = false;
            this.pictEncryptLocalBackup.Click += new System.EventHandler(this.pictEncryptLocalBackup_Click);
            // 
            // lblNoExternalDrive
            // 
            this.lblNoExternalDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoExternalDrive.AutoSize = true;
            this.lblNoExternalDrive.BackColor = System.Drawing.Color.Transparent;
            this.lblNoExternalDrive.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNoExternalDrive.ForeColor = System.Drawing.Color.Red;
            this.lblNoExternalDrive.Location = new System.Drawing.Point(24, 457);
            this.lblNoExternalDrive.Name = "lblNoExternalDrive";
            this.lblNoExternalDrive.Size = new System.Drawing.Size(176, 16);
            this.lblNoExternalDrive.TabIndex = 172;
            this.lblNoExternalDrive.Text = "No external drive is found.";
            this.lblNoExternalDrive.Visible = false;
            // 
            // lblImageRequires
            // 
            this.lblImageRequires.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblImageRequires.AutoSize = true;
            this.lblImageRequires.BackColor = System.Drawing.Color.Transparent;
            this.lblImageRequires.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblImageRequires.ForeColor = System.Drawing.Color.Red;
            this.lblImageRequires.Location = new System.Drawing.Point(197, 457);
            this.lblImageRequires.Name = "lblImageRequires";
            this.lblImageRequires.Size = new System.Drawing.Size(312, 16);
            this.lblImageRequires.TabIndex = 173;
            this.lblImageRequires.Text = "Image backup requires an external drive or a network\r\n";
            this.lblImageRequires.Visible = false;
            // 
            // lblLocationToStore
            // 
            this.lblLocationToStore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblLocationToStore.AutoSize = true;
            this.lblLocationToStore.BackColor = System.Drawing.Color.Transparent;
            this.lblLocationToStore.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblLocationToStore.ForeColor = System.Drawing.Color.Red;
            this.lblLocationToStore.Location = new System.Drawing.Point(27, 474);
            this.lblLocationToStore.Name = "lblLocationToStore";
            this.lblLocationToStore.Size = new System.Drawing.Size(411, 16);
            this.lblLocationToStore.TabIndex = 174;
            this.lblLocationToStore.Text = "location to store the image file locally before performing cloud backup.";
            this.lblLocationToStore.Visible = false;
            // 
            // pnlProgress
            // 
            this.pnlProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProgress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlProgress.Controls.Add(this.flow_DiskImgRstProg_SizeRemaining);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_TimeEstimated);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_TimeElapsed);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_CompletedFiles);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_RemainingFiles);
            this.pnlProgress.Controls.Add(this.lblDiskImgBkpProg);
            this.pnlProgress.Controls.Add(this.lblDiskImgFilePath);
            this.pnlProgress.Controls.Add(this.pictpauseresume);
            this.pnlProgress.Controls.Add(this.btnStop);
            this.pnlProgress.Controls.Add(this.progressBarBkp);
            this.pnlProgress.Controls.Add(this.lblBkpProgressPerc_BkpCtrl);
            this.pnlProgress.Location = new System.Drawing.Point(22, 237);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(721, 129);
            this.pnlProgress.TabIndex = 126;
            this.pnlProgress.Visible = false;
            this.pnlProgress.VisibleChanged += new System.EventHandler(this.pnlProgress_VisibleChanged);
            // 
            // flow_DiskImgRstProg_SizeRemaining
            // 
            this.flow_DiskImgRstProg_SizeRemaining.BackColor = System.Drawing.Color.Transparent;
            this.flow_DiskImgRstProg_SizeRemaining.Controls.Add(this.lblRstSizeRemaining);
            this.flow_DiskImgRstProg_SizeRemaining.Controls.Add(this.lblRstSizeRemaining_Val);
            this.flow_DiskImgRstProg_SizeRemaining.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.flow_DiskImgRstProg_SizeRemaining.Location = new System.Drawing.Point(451, 55);
            this.flow_DiskImgRstProg_SizeRemaining.Name = "flow_DiskImgRstProg_SizeRemaining";
            this.flow_DiskImgRstProg_SizeRemaining.Size = new System.Drawing.Size(170, 18);
            this.flow_DiskImgRstProg_SizeRemaining.TabIndex = 136;
            this.flow_DiskImgRstProg_SizeRemaining.Visible = false;
            // 
            // lblRstSizeRemaining
            // 
            this.lblRstSizeRemaining.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRstSizeRemaining.AutoSize = true;
            this.lblRstSizeRemaining.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRstSizeRemaining.Location = new System.Drawing.Point(1, 1);
            this.lblRstSizeRemaining.Margin = new System.Windows.Forms.Padding(1);
            this.lblRstSizeRemaining.Name = "lblRstSizeRemaining";
            this.lblRstSizeRemaining.Size = new System.Drawing.Size(95, 15);
            this.lblRstSizeRemaining.TabIndex = 129;
            this.lblRstSizeRemaining.Text = "Size remaining: ";
            // 
            // lblRstSizeRemaining_Val
            // 
            this.lblRstSizeRemaining_Val.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRstSizeRemaining_Val.AutoSize = true;
            this.lblRstSizeRemaining_Val.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRstSizeRemaining_Val.Location = new System.Drawing.Point(98, 1);
            this.lblRstSizeRemaining_Val.Margin = new System.Windows.Forms.Padding(1);
            this.lblRstSizeRemaining_Val.Name = "lblRstSizeRemaining_Val";
            this.lblRstSizeRemaining_Val.Size = new System.Drawing.Size(14, 15);
            this.lblRstSizeRemaining_Val.TabIndex = 129;
            this.lblRstSizeRemaining_Val.Text = "0";
            this.lblRstSizeRemaining_Val.Visible = false;
            // 
            // flow_DiskImgProg_TimeEstimated
            // 
            this.flow_DiskImgProg_TimeEstimated.BackColor = System.Drawing.Color.Transparent;
            this.flow_DiskImgProg_TimeEstimated.Controls.Add(this.lblTimeRemaining);
            this.flow_DiskImgProg_TimeEstimated.Controls.Add(this.lblTimeRemaining_Val);
            this.flow_DiskImgProg_TimeEstimated.Location = new System.Drawing.Point(145, 83);
            this.flow_DiskImgProg_TimeEstimated.Name = "flow_DiskImgProg_TimeEstimated";
            this.flow_DiskImgProg_TimeEstimated.Size = new System.Drawing.Size(153, 18);
            this.flow_DiskImgProg_TimeEstimated.TabIndex = 133;
            this.flow_DiskImgProg_TimeEstimated.Visible = false;
            // 
            // lblTimeRemaining
            // 
            this.lblTimeRemaining.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeRemaining.AutoSize = true;
            this.lblTimeRemaining.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTimeRemaining.Location = new System.Drawing.Point(1, 1);
            this.lblTimeRemaining.Margin = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.lblTimeRemaining.Name = "lblTimeRemaining";
            this.lblTimeRemaining.Size = new System.Drawing.Size(120, 15);
            this.lblTimeRemaining.TabIndex = 130;
            this.lblTimeRemaining.Text = "Estimated Time Left:";
            // 
            // lblTimeRemaining_Val
            // 
            this.lblTimeRemaining_Val.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeRemaining_Val.AutoSize = true;
            this.lblTimeRemaining_Val.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTimeRemaining_Val.Location = new System.Drawing.Point(121, 1);
            this.lblTimeRemaining_Val.Margin = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this.lblTimeRemaining_Val.Name = "lblTimeRemaining_Val";
            this.lblTimeRemaining_Val.Size = new System.Drawing.Size(14, 15);
            this.lblTimeRemaining_Val.TabIndex = 130;
            this.lblTimeRemaining_Val.Text = "0";
            // 
            // flow_DiskImgProg_TimeElapsed
            // 
            this.flow_DiskImgProg_TimeElapsed.BackColor = System.Drawing.Color.Transparent;
            this.flow_DiskImgProg_TimeElapsed.Controls.Add(this.lblTimeElapsed);
            this.flow_DiskImgProg_TimeElapsed.Controls.Add(this.lblTimeElapsed_Val);
            this.flow_DiskImgProg_TimeElapsed.Location = new System.Drawing.Point(2, 83);
            this.flow_DiskImgProg_TimeElapsed.Name = "flow_DiskImgProg_TimeElapsed";
            this.flow_DiskImgProg_TimeElapsed.Size = new System.Drawing.Size(128, 18);
            this.flow_DiskImgProg_TimeElapsed.TabIndex = 132;
            this.flow_DiskImgProg_TimeElapsed.Visible = false;
            // 
            // lblTimeElapsed
            // 
            this.lblTimeElapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeElapsed.AutoSize = true;
            this.lblTimeElapsed.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTimeElapsed.Location = new System.Drawing.Point(0, 1);
            this.lblTimeElapsed.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Size = new System.Drawing.Size(90, 15);
            this.lblTimeElapsed.TabIndex = 129;
            this.lblTimeElapsed.Text = "Time Elapsed: ";
            // 
            // lblTimeElapsed_Val
            // 
            this.lblTimeElapsed_Val.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeElapsed_Val.AutoSize = true;
            this.lblTimeElapsed_Val.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTimeElapsed_Val.Location = new System.Drawing.Point(90, 1);
            this.lblTimeElapsed_Val.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblTimeElapsed_Val.Name = "lblTimeElapsed_Val";
            this.lblTimeElapsed_Val.Size = new System.Drawing.Size(14, 15);
            this.lblTimeElapsed_Val.TabIndex = 129;
            this.lblTimeElapsed_Val.Text = "0";
            // 
            // flow_DiskImgProg_CompletedFiles
            // 
            this.flow_DiskImgProg_CompletedFiles.BackColor = System.Drawing.Color.Transparent;
            this.flow_DiskImgProg_CompletedFiles.Controls.Add(this.lblCompletedFiles);
            this.flow_DiskImgProg_CompletedFiles.Controls.Add(this.lblCompletedFiles_Val);
            this.flow_DiskImgProg_CompletedFiles.Location = new System.Drawing.Point(308, 83);
            this.flow_DiskImgProg_CompletedFiles.Name = "flow_DiskImgProg_CompletedFiles";
            this.flow_DiskImgProg_CompletedFiles.Size = new System.Drawing.Size(160, 18);
            this.flow_DiskImgProg_CompletedFiles.TabIndex = 135;
            // 
            // lblCompletedFiles
            // 
            this.lblCompletedFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCompletedFiles.AutoSize = true;
            this.lblCompletedFiles.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCompletedFiles.Location = new System.Drawing.Point(0, 1);
            this.lblCompletedFiles.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblCompletedFiles.Name = "lblCompletedFiles";
            this.lblCompletedFiles.Size = new System.Drawing.Size(97, 15);
            this.lblCompletedFiles.TabIndex = 130;
            this.lblCompletedFiles.Text = "Completed files:";
            // 
            // lblCompletedFiles_Val
            // 
            this.lblCompletedFiles_Val.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCompletedFiles_Val.AutoSize = true;
            this.lblCompletedFiles_Val.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCompletedFiles_Val.Location = new System.Drawing.Point(97, 1);
            this.lblCompletedFiles_Val.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblCompletedFiles_Val.Name = "lblCompletedFiles_Val";
            this.lblCompletedFiles_Val.Size = new System.Drawing.Size(14, 15);
            this.lblCompletedFiles_Val.TabIndex = 130;
            this.lblCompletedFiles_Val.Text = "0";
            this.lblCompletedFiles_Val.Visible = false;
            // 
            // flow_DiskImgProg_RemainingFiles
            // 
            this.flow_DiskImgProg_RemainingFiles.BackColor = System.Drawing.Color.Transparent;
            this.flow_DiskImgProg_RemainingFiles.Controls.Add(this.lblRemainingFiles);
            this.flow_DiskImgProg_RemainingFiles.Controls.Add(this.lblRemainingFiles_Val);
            this.flow_DiskImgProg_RemainingFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.flow_DiskImgProg_RemainingFiles.Location = new System.Drawing.Point(461, 83);
            this.flow_DiskImgProg_RemainingFiles.Name = "flow_DiskImgProg_RemainingFiles";
            this.flow_DiskImgProg_RemainingFiles.Size = new System.Drawing.Size(160, 18);
            this.flow_DiskImgProg_RemainingFiles.TabIndex = 134;
            // 
            // lblRemainingFiles
            // 
            this.lblRemainingFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRemainingFiles.AutoSize = true;
            this.lblRemainingFiles.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRemainingFiles.Location = new System.Drawing.Point(0, 1);
            this.lblRemainingFiles.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblRemainingFiles.Name = "lblRemainingFiles";
            this.lblRemainingFiles.Size = new System.Drawing.Size(100, 15);
            this.lblRemainingFiles.TabIndex = 129;
            this.lblRemainingFiles.Text = "Remaining files: ";
            // 
            // lblRemainingFiles_Val
            // 
            this.lblRemainingFiles_Val.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRemainingFiles_Val.AutoSize = true;
            this.lblRemainingFiles_Val.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRemainingFiles_Val.Location = new System.Drawing.Point(100, 1);
            this.lblRemainingFiles_Val.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblRemainingFiles_Val.Name = "lblRemainingFiles_Val";
            this.lblRemainingFiles_Val.Size = new System.Drawing.Size(14, 15);
            this.lblRemainingFiles_Val.TabIndex = 129;
            this.lblRemainingFiles_Val.Text = "0";
            this.lblRemainingFiles_Val.Visible = false;
            // 
            // lblDiskImgBkpProg
            // 
            this.lblDiskImgBkpProg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDiskImgBkpProg.AutoSize = true;
            this.lblDiskImgBkpProg.BackColor = System.Drawing.Color.Transparent;
            this.lblDiskImgBkpProg.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDiskImgBkpProg.ForeColor = System.Drawing.Color.Black;
            this.lblDiskImgBkpProg.Location = new System.Drawing.Point(3, 8);
            this.lblDiskImgBkpProg.Name = "lblDiskImgBkpProg";
            this.lblDiskImgBkpProg.Size = new System.Drawing.Size(256, 16);
            this.lblDiskImgBkpProg.TabIndex = 131;
            this.lblDiskImgBkpProg.Text = "Disk Image local backup is in progress . . .";
            this.lblDiskImgBkpProg.Visible = false;
            // 
            // lblDiskImgFilePath
            // 
            this.lblDiskImgFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDiskImgFilePath.AutoSize = true;
            this.lblDiskImgFilePath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDiskImgFilePath.Location = new System.Drawing.Point(3, 59);
            this.lblDiskImgFilePath.Name = "lblDiskImgFilePath";
            this.lblDiskImgFilePath.Size = new System.Drawing.Size(142, 15);
            this.lblDiskImgFilePath.TabIndex = 128;
            this.lblDiskImgFilePath.Text = "Preparing for disk image";
            this.lblDiskImgFilePath.Visible = false;
            // 
            // pictpauseresume
            // 
            this.pictpauseresume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictpauseresume.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictpauseresume.Image = global::Backup.Properties.Resources.pause_btn;
            this.pictpauseresume.Location = new System.Drawing.Point(695, 31);
            this.pictpauseresume.Name = "pictpauseresume";
            this.pictpauseresume.Size = new System.Drawing.Size(23, 23);
            this.pictpauseresume.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictpauseresume.TabIndex = 127;
            this.pictpauseresume.TabStop = false;
            this.pictpauseresume.Visible = false;
            this.pictpauseresume.Click += new System.EventHandler(this.pic_PauseResume_Click);
            this.pictpauseresume.MouseHover += new System.EventHandler(this.Pictpauseresume_MouseHover);
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.BackColor = System.Drawing.Color.Transparent;
            this.btnStop.BorderThicknes = 1;
            this.btnStop.CornerRadius.All = 0;
            this.btnStop.CornerRadius.BottomLeft = 0;
            this.btnStop.CornerRadius.BottomRight = 0;
            this.btnStop.CornerRadius.TopLeft = 0;
            this.btnStop.CornerRadius.TopRight = 0;
            this.btnStop.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnStop.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnStop.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.btnStop.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnStop.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnStop.CustomStyle.EndPoint1 = 0;
            this.btnStop.CustomStyle.EndPoint2 = 0;
            this.btnStop.CustomStyle.HasMultiColor = false;
            this.btnStop.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnStop.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.btnStop.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnStop.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.btnStop.FlatAppearance.BorderSize = 0;
            this.btnStop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnStop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStop.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnStop.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnStop.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnStop.ImageStyle.ShowImage = false;
            this.btnStop.Location = new System.Drawing.Point(672, 82);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(45, 18);
            this.btnStop.TabIndex = 36;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = false;
            this.btnStop.Click += new System.EventHandler(this.pic_StopBackup_Click);
            // 
            // progressBarBkp
            // 
            this.progressBarBkp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarBkp.BackColor = System.Drawing.Color.Transparent;
            this.progressBarBkp.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.progressBarBkp.Location = new System.Drawing.Point(5, 34);
            this.progressBarBkp.Name = "progressBarBkp";
            this.progressBarBkp.ProgressTextLocation = new System.Drawing.Point(0, 0);
            this.progressBarBkp.RedEnd = false;
            this.progressBarBkp.Size = new System.Drawing.Size(628, 15);
            this.progressBarBkp.TabIndex = 126;
            this.progressBarBkp.Visible = false;
            // 
            // lblBkpProgressPerc_BkpCtrl
            // 
            this.lblBkpProgressPerc_BkpCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBkpProgressPerc_BkpCtrl.AutoSize = true;
            this.lblBkpProgressPerc_BkpCtrl.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpProgressPerc_BkpCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblBkpProgressPerc_BkpCtrl.Location = new System.Drawing.Point(642, 33);
            this.lblBkpProgressPerc_BkpCtrl.Name = "lblBkpProgressPerc_BkpCtrl";
            this.lblBkpProgressPerc_BkpCtrl.Size = new System.Drawing.Size(29, 18);
            this.lblBkpProgressPerc_BkpCtrl.TabIndex = 2;
            this.lblBkpProgressPerc_BkpCtrl.Text = "1%";
            // 
            // pnlRestorepOptions1
            // 
            this.pnlRestorepOptions1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.pnlRestorepOptions1.Controls.Add(this.pictHelpGoToRestore);
            this.pnlRestorepOptions1.Controls.Add(this.btnOpenRestoreTab);
            this.pnlRestorepOptions1.Controls.Add(this.lblStep1);
            this.pnlRestorepOptions1.Controls.Add(this.lblStep1Restore);
            this.pnlRestorepOptions1.Controls.Add(this.lblStep2);
            this.pnlRestorepOptions1.Controls.Add(this.linkLabelRestore);
            this.pnlRestorepOptions1.Controls.Add(this.pictVerifyNetworkRestore);
            this.pnlRestorepOptions1.Controls.Add(this.btnBrowseDiskImgFile);
            this.pnlRestorepOptions1.Controls.Add(this.txtDiskImgFilePath);
            this.pnlRestorepOptions1.Controls.Add(this.lblSelDiskImgFile);
            this.pnlRestorepOptions1.Location = new System.Drawing.Point(27, 123);
            this.pnlRestorepOptions1.Name = "pnlRestorepOptions1";
            this.pnlRestorepOptions1.Size = new System.Drawing.Size(679, 84);
            this.pnlRestorepOptions1.TabIndex = 128;
            // 
            // pictHelpGoToRestore
            // 
            this.pictHelpGoToRestore.BackColor = System.Drawing.Color.Transparent;
            this.pictHelpGoToRestore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictHelpGoToRestore.Image = ((System.Drawing.Image)(resources.GetObject("pictHelpGoToRestore.Image")));
            this.pictHelpGoToRestore.Location = new System.Drawing.Point(627, 22);
            this.pictHelpGoToRestore.Name = "pictHelpGoToRestore";
            this.pictHelpGoToRestore.Size = new System.Drawing.Size(13, 13);
            this.pictHelpGoToRestore.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictHelpGoToRestore.TabIndex = 170;
            this.pictHelpGoToRestore.TabStop = false;
            this.pictHelpGoToRestore.Click += new System.EventHandler(this.pictHelpGoToRestore_Click);
            this.pictHelpGoToRestore.MouseHover += new System.EventHandler(this.pictHelpGoToRestore_MouseHover);
            // 
            // btnOpenRestoreTab
            // 
            this.btnOpenRestoreTab.BackColor = System.Drawing.Color.Transparent;
            this.btnOpenRestoreTab.BorderThicknes = 1;
            this.btnOpenRestoreTab.CornerRadius.All = 0;
            this.btnOpenRestoreTab.CornerRadius.BottomLeft = 0;
            this.btnOpenRestoreTab.CornerRadius.BottomRight = 0;
            this.btnOpenRestoreTab.CornerRadius.TopLeft = 0;
            this.btnOpenRestoreTab.CornerRadius.TopRight = 0;
            this.btnOpenRestoreTab.CustomStyle.BorderColor = System.Drawing.Color.Blue;
            this.btnOpenRestoreTab.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnOpenRestoreTab.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.btnOpenRestoreTab.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnOpenRestoreTab.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnOpenRestoreTab.CustomStyle.EndPoint1 = 0;
            this.btnOpenRestoreTab.CustomStyle.EndPoint2 = 0;
            this.btnOpenRestoreTab.CustomStyle.HasMultiColor = false;
            this.btnOpenRestoreTab.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnOpenRestoreTab.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.btnOpenRestoreTab.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnOpenRestoreTab.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.btnOpenRestoreTab.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(230)))), ((int)(((byte)(241)))));
            this.btnOpenRestoreTab.FlatAppearance.BorderSize = 0;
            this.btnOpenRestoreTab.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOpenRestoreTab.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOpenRestoreTab.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenRestoreTab.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnOpenRestoreTab.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnOpenRestoreTab.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnOpenRestoreTab.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnOpenRestoreTab.ImageStyle.ShowImage = false;
            this.btnOpenRestoreTab.Location = new System.Drawing.Point(511, 16);
            this.btnOpenRestoreTab.Margin = new System.Windows.Forms.Padding(0);
            this.btnOpenRestoreTab.Name = "btnOpenRestoreTab";
            this.btnOpenRestoreTab.Size = new System.Drawing.Size(105, 23);
            this.btnOpenRestoreTab.TabIndex = 169;
            this.btnOpenRestoreTab.Text = "Go to Restore tab";
            this.btnOpenRestoreTab.UseVisualStyleBackColor = true;
            this.btnOpenRestoreTab.Click += new System.EventHandler(this.btnOpenRestoreTab_Click);
            // 
            // lblStep1
            // 
            this.lblStep1.AutoSize = true;
            this.lblStep1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblStep1.Location = new System.Drawing.Point(2, 8);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(52, 16);
            this.lblStep1.TabIndex = 169;
            this.lblStep1.Text = "Step 1:";
            // 
            // lblStep1Restore
            // 
            this.lblStep1Restore.AutoSize = true;
            this.lblStep1Restore.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblStep1Restore.Location = new System.Drawing.Point(46, 8);
            this.lblStep1Restore.Name = "lblStep1Restore";
            this.lblStep1Restore.Size = new System.Drawing.Size(480, 32);
            this.lblStep1Restore.TabIndex = 168;
            this.lblStep1Restore.Text = "From the Restore tab, choose to restore from BriveDor account and\r\ndownload the IDri" +
    "veDiskImage / DrariRo folder containing the drive image file.";
            // 
            // lblStep2
            // 
            this.lblStep2.AutoSize = true;
            this.lblStep2.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblStep2.Location = new System.Drawing.Point(2, 65);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new System.Drawing.Size(52, 16);
            this.lblStep2.TabIndex = 167;
            this.lblStep2.Text = "Step 2:";
            // 
            // linkLabelRestore
            // 
            this.linkLabelRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestore.AutoSize = true;
            this.linkLabelRestore.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.linkLabelRestore.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(139)))), ((int)(((byte)(199)))));
            this.linkLabelRestore.Location = new System.Drawing.Point(400, 118);
            this.linkLabelRestore.Name = "linkLabelRestore";
            this.linkLabelRestore.Size = new System.Drawing.Size(260, 15);
            this.linkLabelRestore.TabIndex = 166;
            this.linkLabelRestore.TabStop = true;
            this.linkLabelRestore.Text = "Verify access to network location for restore";
            this.linkLabelRestore.Visible = false;
            this.linkLabelRestore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestore_LinkClicked);
            // 
            // pictVerifyNetworkRestore
            // 
            this.pictVerifyNetworkRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictVerifyNetworkRestore.BackColor = System.Drawing.Color.Transparent;
            this.pictVerifyNetworkRestore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictVerifyNetworkRestore.Image = ((System.Drawing.Image)(resources.GetObject("pictVerifyNetworkRestore.Image")));
            this.pictVerifyNetworkRestore.Location = new System.Drawing.Point(604, 84);
            this.pictVerifyNetworkRestore.Name = "pictVerifyNetworkRestore";
            this.pictVerifyNetworkRestore.Size = new System.Drawing.Size(13, 13);
            this.pictVerifyNetworkRestore.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictVerifyNetworkRestore.TabIndex = 165;
            this.pictVerifyNetworkRestore.TabStop = false;
            this.pictVerifyNetworkRestore.Click += new System.EventHandler(this.pictVerifyNetworkRestore_Click);
            this.pictVerifyNetworkRestore.MouseHover += new System.EventHandler(this.pictVerifyNetworkRestore_MouseHover);
            // 
            // btnBrowseDiskImgFile
            // 
            this.btnBrowseDiskImgFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDiskImgFile.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseDiskImgFile.BorderThicknes = 0;
            this.btnBrowseDiskImgFile.CornerRadius.All = 0;
            this.btnBrowseDiskImgFile.CornerRadius.BottomLeft = 0;
            this.btnBrowseDiskImgFile.CornerRadius.BottomRight = 0;
            this.btnBrowseDiskImgFile.CornerRadius.TopLeft = 0;
            this.btnBrowseDiskImgFile.CornerRadius.TopRight = 0;
            this.btnBrowseDiskImgFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowseDiskImgFile.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnBrowseDiskImgFile.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(208)))), ((int)(((byte)(121)))));
            this.btnBrowseDiskImgFile.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnBrowseDiskImgFile.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnBrowseDiskImgFile.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnBrowseDiskImgFile.CustomStyle.EndPoint1 = 0;
            this.btnBrowseDiskImgFile.CustomStyle.EndPoint2 = 0;
            this.btnBrowseDiskImgFile.CustomStyle.HasMultiColor = false;
            this.btnBrowseDiskImgFile.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(148)))), ((int)(((byte)(242)))));
            this.btnBrowseDiskImgFile.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnBrowseDiskImgFile.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnBrowseDiskImgFile.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnBrowseDiskImgFile.FlatAppearance.BorderSize = 0;
            this.btnBrowseDiskImgFile.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnBrowseDiskImgFile.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnBrowseDiskImgFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseDiskImgFile.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnBrowseDiskImgFile.ForeColor = System.Drawing.Color.White;
            this.btnBrowseDiskImgFile.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnBrowseDiskImgFile.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnBrowseDiskImgFile.ImageStyle.ShowImage = false;
            this.btnBrowseDiskImgFile.Location = new System.Drawing.Point(647, 61);
            this.btnBrowseDiskImgFile.Margin = new System.Windows.Forms.Padding(4, 3, 3, 3);
            this.btnBrowseDiskImgFile.Name = "btnBrowseDiskImgFile";
            this.btnBrowseDiskImgFile.Size = new System.Drawing.Size(32, 20);
            this.btnBrowseDiskImgFile.TabIndex = 15;
            this.btnBrowseDiskImgFile.Text = ". . .";
            this.btnBrowseDiskImgFile.UseVisualStyleBackColor = false;
            this.btnBrowseDiskImgFile.Click += new System.EventHandler(this.btnBrowseDiskImgFile_Click);
            // 
            // txtDiskImgFilePath
            // 
            this.txtDiskImgFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDiskImgFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.txtDiskImgFilePath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtDiskImgFilePath.Location = new System.Drawing.Point(267, 62);
            this.txtDiskImgFilePath.Name = "txtDiskImgFilePath";
            this.txtDiskImgFilePath.ReadOnly = true;
            this.txtDiskImgFilePath.Size = new System.Drawing.Size(355, 21);
            this.txtDiskImgFilePath.TabIndex = 14;
            // 
            // lblSelDiskImgFile
            // 
            this.lblSelDiskImgFile.AutoSize = true;
            this.lblSelDiskImgFile.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSelDiskImgFile.Location = new System.Drawing.Point(46, 65);
            this.lblSelDiskImgFile.Margin = new System.Windows.Forms.Padding(3, 0, 2, 0);
            this.lblSelDiskImgFile.Name = "lblSelDiskImgFile";
            this.lblSelDiskImgFile.Size = new System.Drawing.Size(230, 16);
            this.lblSelDiskImgFile.TabIndex = 13;
            this.lblSelDiskImgFile.Text = "Select the downloaded Drive image file";
            // 
            // lblRestoreHDDDesc
            // 
            this.lblRestoreHDDDesc.AutoSize = true;
            this.lblRestoreHDDDesc.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestoreHDDDesc.Location = new System.Drawing.Point(105, 36);
            this.lblRestoreHDDDesc.Name = "lblRestoreHDDDesc";
            this.lblRestoreHDDDesc.Size = new System.Drawing.Size(13, 15);
            this.lblRestoreHDDDesc.TabIndex = 167;
            this.lblRestoreHDDDesc.Text = "..";
            // 
            // lblDiskClone
            // 
            this.lblDiskClone.AutoSize = true;
            this.lblDiskClone.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDiskClone.Location = new System.Drawing.Point(20, 25);
            this.lblDiskClone.Name = "lblDiskClone";
            this.lblDiskClone.Size = new System.Drawing.Size(89, 18);
            this.lblDiskClone.TabIndex = 166;
            this.lblDiskClone.Text = "Disk Clone:";
            // 
            // pnlDestinationDrive
            // 
            this.pnlDestinationDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDestinationDrive.BackColor = System.Drawing.Color.Transparent;
            this.pnlDestinationDrive.Controls.Add(this.lblDestinationDrive);
            this.pnlDestinationDrive.Controls.Add(this.cmbTargetDestDrive);
            this.pnlDestinationDrive.Controls.Add(this.pictTargetDestDrive);
            this.pnlDestinationDrive.Location = new System.Drawing.Point(332, 57);
            this.pnlDestinationDrive.Name = "pnlDestinationDrive";
            this.pnlDestinationDrive.Size = new System.Drawing.Size(263, 30);
            this.pnlDestinationDrive.TabIndex = 157;
            this.pnlDestinationDrive.Visible = false;
            this.pnlDestinationDrive.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDestinationDrive_Paint);
            // 
            // lblDestinationDrive
            // 
            this.lblDestinationDrive.AutoSize = true;
            this.lblDestinationDrive.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDestinationDrive.Location = new System.Drawing.Point(2, 7);
            this.lblDestinationDrive.Margin = new System.Windows.Forms.Padding(2, 7, 1, 0);
            this.lblDestinationDrive.Name = "lblDestinationDrive";
            this.lblDestinationDrive.Size = new System.Drawing.Size(134, 15);
            this.lblDestinationDrive.TabIndex = 122;
            this.lblDestinationDrive.Text = "Target destination drive";
            // 
            // cmbTargetDestDrive
            // 
            this.cmbTargetDestDrive.BackColor = System.Drawing.SystemColors.Window;
            this.cmbTargetDestDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetDestDrive.FormattingEnabled = true;
            this.cmbTargetDestDrive.Location = new System.Drawing.Point(141, 3);
            this.cmbTargetDestDrive.Margin = new System.Windows.Forms.Padding(4, 3, 1, 3);
            this.cmbTargetDestDrive.Name = "cmbTargetDestDrive";
            this.cmbTargetDestDrive.Size = new System.Drawing.Size(79, 23);
            this.cmbTargetDestDrive.TabIndex = 123;
            this.cmbTargetDestDrive.DropDown += new System.EventHandler(this.cmbTargetDestDrive_DropDown);
            this.cmbTargetDestDrive.SelectedIndexChanged += new System.EventHandler(this.CmbTargetDestDrive_SelectedIndexChanged);
            // 
            // pictTargetDestDrive
            // 
            this.pictTargetDestDrive.BackColor = System.Drawing.Color.Transparent;
            this.pictTargetDestDrive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictTargetDestDrive.Image = ((System.Drawing.Image)(resources.GetObject("pictTargetDestDrive.Image")));
            this.pictTargetDestDrive.Location = new System.Drawing.Point(229, 8);
            this.pictTargetDestDrive.Margin = new System.Windows.Forms.Padding(8, 8, 3, 3);
            this.pictTargetDestDrive.Name = "pictTargetDestDrive";
            this.pictTargetDestDrive.Size = new System.Drawing.Size(13, 13);
            this.pictTargetDestDrive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictTargetDestDrive.TabIndex = 124;
            this.pictTargetDestDrive.TabStop = false;
            this.pictTargetDestDrive.Click += new System.EventHandler(this.pictTargetDestDrive_Click);
            this.pictTargetDestDrive.MouseHover += new System.EventHandler(this.pictTargetDestDrive_Click);
            // 
            // pnlDriveList
            // 
            this.pnlDriveList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlDriveList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlDriveList.Controls.Add(this.pictRefreshList);
            this.pnlDriveList.Controls.Add(this.lblDrivesList);
            this.pnlDriveList.Location = new System.Drawing.Point(27, 80);
            this.pnlDriveList.Name = "pnlDriveList";
            this.pnlDriveList.Size = new System.Drawing.Size(670, 36);
            this.pnlDriveList.TabIndex = 150;
            // 
            // pictRefreshList
            // 
            this.pictRefreshList.BackColor = System.Drawing.Color.Transparent;
            this.pictRefreshList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictRefreshList.Image = global::Backup.Properties.Resources.refresh;
            this.pictRefreshList.Location = new System.Drawing.Point(91, 4);
            this.pictRefreshList.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictRefreshList.Name = "pictRefreshList";
            this.pictRefreshList.Size = new System.Drawing.Size(20, 20);
            this.pictRefreshList.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRefreshList.TabIndex = 130;
            this.pictRefreshList.TabStop = false;
            this.pictRefreshList.Click += new System.EventHandler(this.pictRefreshList_Click);
            this.pictRefreshList.MouseHover += new System.EventHandler(this.pictRefreshList_MouseHover);
            // 
            // lblDrivesList
            // 
            this.lblDrivesList.AutoSize = true;
            this.lblDrivesList.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDrivesList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(103)))), ((int)(((byte)(116)))));
            this.lblDrivesList.Location = new System.Drawing.Point(3, 13);
            this.lblDrivesList.Name = "lblDrivesList";
            this.lblDrivesList.Size = new System.Drawing.Size(63, 15);
            this.lblDrivesList.TabIndex = 117;
            this.lblDrivesList.Text = "Drives list";
            // 
            // lblSelectedPathDisplay
            // 
            this.lblSelectedPathDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSelectedPathDisplay.AutoSize = true;
            this.lblSelectedPathDisplay.Location = new System.Drawing.Point(535, -23);
            this.lblSelectedPathDisplay.Name = "lblSelectedPathDisplay";
            this.lblSelectedPathDisplay.Size = new System.Drawing.Size(0, 15);
            this.lblSelectedPathDisplay.TabIndex = 165;
            this.lblSelectedPathDisplay.Visible = false;
            this.lblSelectedPathDisplay.TextChanged += new System.EventHandler(this.lblSelectedPathDisplay_TextChanged);
            this.lblSelectedPathDisplay.MouseHover += new System.EventHandler(this.lblSelectedPathDisplay_MouseHover);
            // 
            // lvwBackupHDD
            // 
            this.lvwBackupHDD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lvwBackupHDD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvwBackupHDD.ChkSelectAll = false;
            this.lvwBackupHDD.EnableDynamicColumns = true;
            this.lvwBackupHDD.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwBackupHDD.IsSorting = false;
            this.lvwBackupHDD.Location = new System.Drawing.Point(22, 165);
            this.lvwBackupHDD.Name = "lvwBackupHDD";
            this.lvwBackupHDD.Size = new System.Drawing.Size(505, 25);
            this.lvwBackupHDD.TabIndex = 163;
            this.lvwBackupHDD.Visible = false;
            // 
            // pictVerifyNetworkBackup
            // 
            this.pictVerifyNetworkBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictVerifyNetworkBackup.BackColor = System.Drawing.Color.Transparent;
            this.pictVerifyNetworkBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictVerifyNetworkBackup.Image = ((System.Drawing.Image)(resources.GetObject("pictVerifyNetworkBackup.Image")));
            this.pictVerifyNetworkBackup.Location = new System.Drawing.Point(486, 311);
            this.pictVerifyNetworkBackup.Name = "pictVerifyNetworkBackup";
            this.pictVerifyNetworkBackup.Size = new System.Drawing.Size(13, 13);
            this.pictVerifyNetworkBackup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictVerifyNetworkBackup.TabIndex = 162;
            this.pictVerifyNetworkBackup.TabStop = false;
            this.pictVerifyNetworkBackup.Visible = false;
            this.pictVerifyNetworkBackup.Click += new System.EventHandler(this.pictVerifyNetworkBackup_Click);
            this.pictVerifyNetworkBackup.MouseHover += new System.EventHandler(this.pictVerifyNetworkBackup_MouseHover);
            // 
            // linkLabelEdit
            // 
            this.linkLabelEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabelEdit.AutoSize = true;
            this.linkLabelEdit.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.linkLabelEdit.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(139)))), ((int)(((byte)(199)))));
            this.linkLabelEdit.Location = new System.Drawing.Point(500, 310);
            this.linkLabelEdit.Name = "linkLabelEdit";
            this.linkLabelEdit.Size = new System.Drawing.Size(260, 15);
            this.linkLabelEdit.TabIndex = 161;
            this.linkLabelEdit.TabStop = true;
            this.linkLabelEdit.Text = "Verify access to network location for backup";
            this.linkLabelEdit.Visible = false;
            this.linkLabelEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEdit_LinkClicked);
            // 
            // lbSelectedPath
            // 
            this.lbSelectedPath.AutoSize = true;
            this.lbSelectedPath.Location = new System.Drawing.Point(502, 90);
            this.lbSelectedPath.MaximumSize = new System.Drawing.Size(425, 20);
            this.lbSelectedPath.Name = "lbSelectedPath";
            this.lbSelectedPath.Size = new System.Drawing.Size(0, 15);
            this.lbSelectedPath.TabIndex = 159;
            this.lbSelectedPath.Visible = false;
            this.lbSelectedPath.TextChanged += new System.EventHandler(this.lbSelectedPath_TextChanged);
            this.lbSelectedPath.MouseLeave += new System.EventHandler(this.lbSelectedPath_MouseLeave);
            this.lbSelectedPath.MouseHover += new System.EventHandler(this.lbSelectedPath_MouseHover);
            // 
            // fpnlConnecting
            // 
            this.fpnlConnecting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fpnlConnecting.BackColor = System.Drawing.Color.Transparent;
            this.fpnlConnecting.Controls.Add(this.lblConnecting);
            this.fpnlConnecting.Controls.Add(this.pictConnectingDots);
            this.fpnlConnecting.Location = new System.Drawing.Point(27, 154);
            this.fpnlConnecting.Name = "fpnlConnecting";
            this.fpnlConnecting.Size = new System.Drawing.Size(146, 28);
            this.fpnlConnecting.TabIndex = 158;
            this.fpnlConnecting.Visible = false;
            // 
            // lblConnecting
            // 
            this.lblConnecting.AutoSize = true;
            this.lblConnecting.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblConnecting.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblConnecting.Location = new System.Drawing.Point(5, 5);
            this.lblConnecting.Margin = new System.Windows.Forms.Padding(5);
            this.lblConnecting.Name = "lblConnecting";
            this.lblConnecting.Size = new System.Drawing.Size(77, 16);
            this.lblConnecting.TabIndex = 130;
            this.lblConnecting.Text = "Connecting ";
            // 
            // pictConnectingDots
            // 
            this.pictConnectingDots.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictConnectingDots.Location = new System.Drawing.Point(87, 12);
            this.pictConnectingDots.Margin = new System.Windows.Forms.Padding(0, 12, 5, 5);
            this.pictConnectingDots.Name = "pictConnectingDots";
            this.pictConnectingDots.Size = new System.Drawing.Size(23, 5);
            this.pictConnectingDots.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictConnectingDots.TabIndex = 131;
            this.pictConnectingDots.TabStop = false;
            // 
            // lblSelectedBackupPath
            // 
            this.lblSelectedBackupPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSelectedBackupPath.AutoSize = true;
            this.lblSelectedBackupPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSelectedBackupPath.Location = new System.Drawing.Point(425, 411);
            this.lblSelectedBackupPath.Name = "lblSelectedBackupPath";
            this.lblSelectedBackupPath.Size = new System.Drawing.Size(130, 15);
            this.lblSelectedBackupPath.TabIndex = 16;
            this.lblSelectedBackupPath.Text = "Selected Backup Path:";
            this.lblSelectedBackupPath.Visible = false;
            this.lblSelectedBackupPath.VisibleChanged += new System.EventHandler(this.lblSelectedBackupPath_VisibleChanged);
            // 
            // lvwRestoreHDD
            // 
            this.lvwRestoreHDD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lvwRestoreHDD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvwRestoreHDD.ChkSelectAll = false;
            this.lvwRestoreHDD.EnableDynamicColumns = true;
            this.lvwRestoreHDD.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwRestoreHDD.IsSorting = false;
            this.lvwRestoreHDD.Location = new System.Drawing.Point(138, 188);
            this.lvwRestoreHDD.Name = "lvwRestoreHDD";
            this.lvwRestoreHDD.Size = new System.Drawing.Size(642, 75);
            this.lvwRestoreHDD.TabIndex = 154;
            this.lvwRestoreHDD.Visible = false;
            // 
            // listView_DrivesList
            // 
            this.listView_DrivesList.BackColor = System.Drawing.Color.White;
            this.listView_DrivesList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView_DrivesList.ChkSelectAll = false;
            this.listView_DrivesList.EnableDynamicColumns = true;
            this.listView_DrivesList.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.listView_DrivesList.IsSorting = false;
            this.listView_DrivesList.Location = new System.Drawing.Point(27, 115);
            this.listView_DrivesList.Name = "listView_DrivesList";
            this.listView_DrivesList.Size = new System.Drawing.Size(646, 170);
            this.listView_DrivesList.TabIndex = 150;
            // 
            // pnlDummyProg
            // 
            this.pnlDummyProg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDummyProg.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlDummyProg.BackColor = System.Drawing.Color.Transparent;
            this.pnlDummyProg.Controls.Add(this.lblDummyProg);
            this.pnlDummyProg.Controls.Add(this.pictBkpstopDummy);
            this.pnlDummyProg.Controls.Add(this.progressBarDummy);
            this.pnlDummyProg.Location = new System.Drawing.Point(135, 146);
            this.pnlDummyProg.Name = "pnlDummyProg";
            this.pnlDummyProg.Size = new System.Drawing.Size(331, 70);
            this.pnlDummyProg.TabIndex = 147;
            this.pnlDummyProg.Visible = false;
            // 
            // lblDummyProg
            // 
            this.lblDummyProg.AutoSize = true;
            this.lblDummyProg.BackColor = System.Drawing.Color.Transparent;
            this.lblDummyProg.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDummyProg.ForeColor = System.Drawing.Color.Blue;
            this.lblDummyProg.Location = new System.Drawing.Point(5, 8);
            this.lblDummyProg.Name = "lblDummyProg";
            this.lblDummyProg.Size = new System.Drawing.Size(256, 16);
            this.lblDummyProg.TabIndex = 131;
            this.lblDummyProg.Text = "Disk Image local backup is in progress . . .";
            // 
            // pictBkpstopDummy
            // 
            this.pictBkpstopDummy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictBkpstopDummy.Image = global::Backup.Properties.Resources.ide_ico_stop_nor;
            this.pictBkpstopDummy.Location = new System.Drawing.Point(300, 32);
            this.pictBkpstopDummy.Name = "pictBkpstopDummy";
            this.pictBkpstopDummy.Size = new System.Drawing.Size(18, 18);
            this.pictBkpstopDummy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpstopDummy.TabIndex = 127;
            this.pictBkpstopDummy.TabStop = false;
            this.pictBkpstopDummy.Click += new System.EventHandler(this.pictBkpstop_Click);
            // 
            // progressBarDummy
            // 
            this.progressBarDummy.BackColor = System.Drawing.Color.Transparent;
            this.progressBarDummy.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.progressBarDummy.Location = new System.Drawing.Point(5, 32);
            this.progressBarDummy.Name = "progressBarDummy";
            this.progressBarDummy.ProgressTextLocation = new System.Drawing.Point(0, 0);
            this.progressBarDummy.RedEnd = false;
            this.progressBarDummy.Size = new System.Drawing.Size(285, 19);
            this.progressBarDummy.TabIndex = 126;
            // 
            // pnlHowTo
            // 
            this.pnlHowTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlHowTo.BackColor = System.Drawing.Color.Transparent;
            this.pnlHowTo.Controls.Add(this.pictDiskImgHelp6);
            this.pnlHowTo.Controls.Add(this.pictDiskImgHelp5);
            this.pnlHowTo.Controls.Add(this.pictDiskImgHelp4);
            this.pnlHowTo.Controls.Add(this.pictDiskImgHelp3);
            this.pnlHowTo.Controls.Add(this.pictDiskImgHelp2);
            this.pnlHowTo.Controls.Add(this.pictHowTo);
            this.pnlHowTo.Location = new System.Drawing.Point(475, 115);
            this.pnlHowTo.Name = "pnlHowTo";
            this.pnlHowTo.Size = new System.Drawing.Size(226, 220);
            this.pnlHowTo.TabIndex = 145;
            // 
            // pictDiskImgHelp6
            // 
            this.pictDiskImgHelp6.BackColor = System.Drawing.Color.Transparent;
            this.pictDiskImgHelp6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDiskImgHelp6.Image = global::Backup.Properties.Resources.diskimg_help6;
            this.pictDiskImgHelp6.Location = new System.Drawing.Point(33, 106);
            this.pictDiskImgHelp6.Name = "pictDiskImgHelp6";
            this.pictDiskImgHelp6.Size = new System.Drawing.Size(177, 37);
            this.pictDiskImgHelp6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgHelp6.TabIndex = 152;
            this.pictDiskImgHelp6.TabStop = false;
            this.pictDiskImgHelp6.Tag = "diskimg_help6";
            this.pictDiskImgHelp6.Visible = false;
            this.pictDiskImgHelp6.Click += new System.EventHandler(this.pictDiskImgHelp6_Click);
            // 
            // pictDiskImgHelp5
            // 
            this.pictDiskImgHelp5.BackColor = System.Drawing.Color.Transparent;
            this.pictDiskImgHelp5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDiskImgHelp5.Image = global::Backup.Properties.Resources.diskimg_help5;
            this.pictDiskImgHelp5.Location = new System.Drawing.Point(25, 98);
            this.pictDiskImgHelp5.Name = "pictDiskImgHelp5";
            this.pictDiskImgHelp5.Size = new System.Drawing.Size(177, 37);
            this.pictDiskImgHelp5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgHelp5.TabIndex = 151;
            this.pictDiskImgHelp5.TabStop = false;
            this.pictDiskImgHelp5.Tag = "diskimg_help5";
            this.pictDiskImgHelp5.Click += new System.EventHandler(this.pictDiskImgHelp5_Click);
            // 
            // pictDiskImgHelp4
            // 
            this.pictDiskImgHelp4.BackColor = System.Drawing.Color.Transparent;
            this.pictDiskImgHelp4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDiskImgHelp4.Image = global::Backup.Properties.Resources.diskimg_help4;
            this.pictDiskImgHelp4.Location = new System.Drawing.Point(18, 160);
            this.pictDiskImgHelp4.Name = "pictDiskImgHelp4";
            this.pictDiskImgHelp4.Size = new System.Drawing.Size(191, 37);
            this.pictDiskImgHelp4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgHelp4.TabIndex = 150;
            this.pictDiskImgHelp4.TabStop = false;
            this.pictDiskImgHelp4.Tag = "diskimg_help4";
            this.pictDiskImgHelp4.Visible = false;
            this.pictDiskImgHelp4.Click += new System.EventHandler(this.pictDiskImgHelp4_Click);
            // 
            // pictDiskImgHelp3
            // 
            this.pictDiskImgHelp3.BackColor = System.Drawing.Color.Transparent;
            this.pictDiskImgHelp3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDiskImgHelp3.Image = global::Backup.Properties.Resources.diskimg_help3;
            this.pictDiskImgHelp3.Location = new System.Drawing.Point(18, 45);
            this.pictDiskImgHelp3.Name = "pictDiskImgHelp3";
            this.pictDiskImgHelp3.Size = new System.Drawing.Size(177, 37);
            this.pictDiskImgHelp3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgHelp3.TabIndex = 149;
            this.pictDiskImgHelp3.TabStop = false;
            this.pictDiskImgHelp3.Tag = "diskimg_help3";
            this.pictDiskImgHelp3.Visible = false;
            this.pictDiskImgHelp3.Click += new System.EventHandler(this.pictDiskImgHelp3_Click);
            // 
            // pictDiskImgHelp2
            // 
            this.pictDiskImgHelp2.BackColor = System.Drawing.Color.Transparent;
            this.pictDiskImgHelp2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictDiskImgHelp2.Image = global::Backup.Properties.Resources.diskimg_help2;
            this.pictDiskImgHelp2.Location = new System.Drawing.Point(18, 96);
            this.pictDiskImgHelp2.Name = "pictDiskImgHelp2";
            this.pictDiskImgHelp2.Size = new System.Drawing.Size(177, 51);
            this.pictDiskImgHelp2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictDiskImgHelp2.TabIndex = 148;
            this.pictDiskImgHelp2.TabStop = false;
            this.pictDiskImgHelp2.Tag = "diskimg_help2";
            this.pictDiskImgHelp2.Visible = false;
            this.pictDiskImgHelp2.Click += new System.EventHandler(this.pictDiskImgHelp2_Click);
            // 
            // pictHowTo
            // 
            this.pictHowTo.BackColor = System.Drawing.Color.Transparent;
            this.pictHowTo.Image = global::Backup.Properties.Resources.diskimg_howto;
            this.pictHowTo.Location = new System.Drawing.Point(2, 2);
            this.pictHowTo.Name = "pictHowTo";
            this.pictHowTo.Size = new System.Drawing.Size(221, 210);
            this.pictHowTo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictHowTo.TabIndex = 139;
            this.pictHowTo.TabStop = false;
            this.pictHowTo.Tag = "diskimg_howto";
            this.pictHowTo.Visible = false;
            // 
            // btnResore
            // 
            this.btnResore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResore.AutoSize = true;
            this.btnResore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnResore.BackColor = System.Drawing.Color.Transparent;
            this.btnResore.BorderThicknes = 0;
            this.btnResore.CornerRadius.All = 0;
            this.btnResore.CornerRadius.BottomLeft = 0;
            this.btnResore.CornerRadius.BottomRight = 0;
            this.btnResore.CornerRadius.TopLeft = 0;
            this.btnResore.CornerRadius.TopRight = 0;
            this.btnResore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnResore.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnResore.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(208)))), ((int)(((byte)(121)))));
            this.btnResore.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnResore.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnResore.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnResore.CustomStyle.EndPoint1 = 0;
            this.btnResore.CustomStyle.EndPoint2 = 0;
            this.btnResore.CustomStyle.HasMultiColor = false;
            this.btnResore.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(148)))), ((int)(((byte)(242)))));
            this.btnResore.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnResore.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnResore.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnResore.FlatAppearance.BorderSize = 0;
            this.btnResore.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnResore.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnResore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResore.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnResore.ForeColor = System.Drawing.Color.White;
            this.btnResore.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnResore.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnResore.ImageStyle.ShowImage = false;
            this.btnResore.Location = new System.Drawing.Point(615, 322);
            this.btnResore.Name = "btnResore";
            this.btnResore.Size = new System.Drawing.Size(98, 26);
            this.btnResore.TabIndex = 17;
            this.btnResore.Text = "&Restore Now";
            this.btnResore.UseVisualStyleBackColor = false;
            this.btnResore.Click += new System.EventHandler(this.btnResore_Click);
            // 
            // lblBackupDescrption
            // 
            this.lblBackupDescrption.AutoSize = true;
            this.lblBackupDescrption.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBackupDescrption.Location = new System.Drawing.Point(95, 15);
            this.lblBackupDescrption.Margin = new System.Windows.Forms.Padding(7, 7, 3, 0);
            this.lblBackupDescrption.Name = "lblBackupDescrption";
            this.lblBackupDescrption.Size = new System.Drawing.Size(503, 15);
            this.lblBackupDescrption.TabIndex = 131;
            this.lblBackupDescrption.Text = "Backup your entire drive with OS and all, restore the same to similar or dissimil" +
    "ar hardware";
            // 
            // pnlRestorepOptions2
            // 
            this.pnlRestorepOptions2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRestorepOptions2.Controls.Add(this.lblChkDsk);
            this.pnlRestorepOptions2.Location = new System.Drawing.Point(27, 398);
            this.pnlRestorepOptions2.Name = "pnlRestorepOptions2";
            this.pnlRestorepOptions2.Size = new System.Drawing.Size(380, 39);
            this.pnlRestorepOptions2.TabIndex = 129;
            this.pnlRestorepOptions2.Visible = false;
            this.pnlRestorepOptions2.VisibleChanged += new System.EventHandler(this.pnlRestorepOptions2_VisibleChanged);
            // 
            // lblChkDsk
            // 
            this.lblChkDsk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChkDsk.AutoSize = true;
            this.lblChkDsk.BackColor = System.Drawing.Color.Transparent;
            this.lblChkDsk.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblChkDsk.ForeColor = System.Drawing.Color.Blue;
            this.lblChkDsk.Location = new System.Drawing.Point(4, 12);
            this.lblChkDsk.Name = "lblChkDsk";
            this.lblChkDsk.Size = new System.Drawing.Size(301, 16);
            this.lblChkDsk.TabIndex = 18;
            this.lblChkDsk.Text = "Running check disk to check for and fix disk errors";
            this.lblChkDsk.Visible = false;
            // 
            // btnScheduleNow
            // 
            this.btnScheduleNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnScheduleNow.AutoSize = true;
            this.btnScheduleNow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnScheduleNow.BackColor = System.Drawing.Color.Transparent;
            this.btnScheduleNow.BorderThicknes = 0;
            this.btnScheduleNow.CornerRadius.All = 0;
            this.btnScheduleNow.CornerRadius.BottomLeft = 0;
            this.btnScheduleNow.CornerRadius.BottomRight = 0;
            this.btnScheduleNow.CornerRadius.TopLeft = 0;
            this.btnScheduleNow.CornerRadius.TopRight = 0;
            this.btnScheduleNow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnScheduleNow.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnScheduleNow.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(208)))), ((int)(((byte)(121)))));
            this.btnScheduleNow.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnScheduleNow.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnScheduleNow.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnScheduleNow.CustomStyle.EndPoint1 = 0;
            this.btnScheduleNow.CustomStyle.EndPoint2 = 0;
            this.btnScheduleNow.CustomStyle.HasMultiColor = false;
            this.btnScheduleNow.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(148)))), ((int)(((byte)(242)))));
            this.btnScheduleNow.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnScheduleNow.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnScheduleNow.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnScheduleNow.FlatAppearance.BorderSize = 0;
            this.btnScheduleNow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnScheduleNow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnScheduleNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScheduleNow.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnScheduleNow.ForeColor = System.Drawing.Color.White;
            this.btnScheduleNow.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnScheduleNow.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnScheduleNow.ImageStyle.ShowImage = false;
            this.btnScheduleNow.Location = new System.Drawing.Point(584, 442);
            this.btnScheduleNow.Name = "btnScheduleNow";
            this.btnScheduleNow.Size = new System.Drawing.Size(110, 26);
            this.btnScheduleNow.TabIndex = 125;
            this.btnScheduleNow.Text = "Schedule Now";
            this.btnScheduleNow.UseVisualStyleBackColor = false;
            this.btnScheduleNow.Click += new System.EventHandler(this.btnCreateDiskImg_Click);
            // 
            // pnlBackupOptions1
            // 
            this.pnlBackupOptions1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBackupOptions1.BackColor = System.Drawing.Color.Transparent;
            this.pnlBackupOptions1.Controls.Add(this.lblRefreshMsg);
            this.pnlBackupOptions1.Controls.Add(this.cmbbox_Drives);
            this.pnlBackupOptions1.Controls.Add(this.lblDrive);
            this.pnlBackupOptions1.Controls.Add(this.pictRefreshDrives);
            this.pnlBackupOptions1.Controls.Add(this.btnRefreshDrives);
            this.pnlBackupOptions1.Controls.Add(this.pictRefreshHelp);
            this.pnlBackupOptions1.Location = new System.Drawing.Point(20, 7);
            this.pnlBackupOptions1.Name = "pnlBackupOptions1";
            this.pnlBackupOptions1.Size = new System.Drawing.Size(655, 30);
            this.pnlBackupOptions1.TabIndex = 125;
            // 
            // lblRefreshMsg
            // 
            this.lblRefreshMsg.AutoSize = true;
            this.lblRefreshMsg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRefreshMsg.Location = new System.Drawing.Point(2, 7);
            this.lblRefreshMsg.Margin = new System.Windows.Forms.Padding(2, 7, 1, 0);
            this.lblRefreshMsg.Name = "lblRefreshMsg";
            this.lblRefreshMsg.Size = new System.Drawing.Size(310, 15);
            this.lblRefreshMsg.TabIndex = 121;
            this.lblRefreshMsg.Text = "Please connect an external hard drive and click Refresh";
            // 
            // cmbbox_Drives
            // 
            this.cmbbox_Drives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_Drives.FormattingEnabled = true;
            this.cmbbox_Drives.Location = new System.Drawing.Point(314, 3);
            this.cmbbox_Drives.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.cmbbox_Drives.Name = "cmbbox_Drives";
            this.cmbbox_Drives.Size = new System.Drawing.Size(79, 23);
            this.cmbbox_Drives.TabIndex = 119;
            this.cmbbox_Drives.DropDown += new System.EventHandler(this.cmbbox_Drives_DropDown);
            this.cmbbox_Drives.SelectedIndexChanged += new System.EventHandler(this.cmbbox_Drives_SelectedIndexChanged);
            this.cmbbox_Drives.SelectionChangeCommitted += new System.EventHandler(this.cmbbox_Drives_SelectionChangeCommitted);
            this.cmbbox_Drives.DropDownClosed += new System.EventHandler(this.cmbbox_Drives_DropDownClosed);
            // 
            // lblDrive
            // 
            this.lblDrive.AutoSize = true;
            this.lblDrive.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDrive.Location = new System.Drawing.Point(395, 7);
            this.lblDrive.Margin = new System.Windows.Forms.Padding(1, 7, 1, 0);
            this.lblDrive.Name = "lblDrive";
            this.lblDrive.Size = new System.Drawing.Size(33, 15);
            this.lblDrive.TabIndex = 123;
            this.lblDrive.Text = "drive";
            this.lblDrive.Visible = false;
            // 
            // pictRefreshDrives
            // 
            this.pictRefreshDrives.BackColor = System.Drawing.Color.Transparent;
            this.pictRefreshDrives.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictRefreshDrives.Image = global::Backup.Properties.Resources.refresh;
            this.pictRefreshDrives.Location = new System.Drawing.Point(430, 5);
            this.pictRefreshDrives.Margin = new System.Windows.Forms.Padding(1, 5, 1, 3);
            this.pictRefreshDrives.Name = "pictRefreshDrives";
            this.pictRefreshDrives.Size = new System.Drawing.Size(20, 20);
            this.pictRefreshDrives.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRefreshDrives.TabIndex = 131;
            this.pictRefreshDrives.TabStop = false;
            this.pictRefreshDrives.Visible = false;
            this.pictRefreshDrives.Click += new System.EventHandler(this.btnRefreshDrives_Click);
            // 
            // btnRefreshDrives
            // 
            this.btnRefreshDrives.AutoSize = true;
            this.btnRefreshDrives.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnRefreshDrives.BackColor = System.Drawing.Color.Transparent;
            this.btnRefreshDrives.BorderThicknes = 0;
            this.btnRefreshDrives.CornerRadius.All = 0;
            this.btnRefreshDrives.CornerRadius.BottomLeft = 0;
            this.btnRefreshDrives.CornerRadius.BottomRight = 0;
            this.btnRefreshDrives.CornerRadius.TopLeft = 0;
            this.btnRefreshDrives.CornerRadius.TopRight = 0;
            this.btnRefreshDrives.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefreshDrives.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnRefreshDrives.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(208)))), ((int)(((byte)(121)))));
            this.btnRefreshDrives.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnRefreshDrives.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnRefreshDrives.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnRefreshDrives.CustomStyle.EndPoint1 = 0;
            this.btnRefreshDrives.CustomStyle.EndPoint2 = 0;
            this.btnRefreshDrives.CustomStyle.HasMultiColor = false;
            this.btnRefreshDrives.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(148)))), ((int)(((byte)(242)))));
            this.btnRefreshDrives.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnRefreshDrives.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnRefreshDrives.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnRefreshDrives.FlatAppearance.BorderSize = 0;
            this.btnRefreshDrives.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRefreshDrives.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRefreshDrives.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefreshDrives.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRefreshDrives.ForeColor = System.Drawing.Color.White;
            this.btnRefreshDrives.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnRefreshDrives.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnRefreshDrives.ImageStyle.ShowImage = false;
            this.btnRefreshDrives.Location = new System.Drawing.Point(454, 2);
            this.btnRefreshDrives.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this.btnRefreshDrives.Name = "btnRefreshDrives";
            this.btnRefreshDrives.Size = new System.Drawing.Size(62, 25);
            this.btnRefreshDrives.TabIndex = 120;
            this.btnRefreshDrives.Text = "&Refresh";
            this.btnRefreshDrives.UseVisualStyleBackColor = false;
            this.btnRefreshDrives.Visible = false;
            this.btnRefreshDrives.Click += new System.EventHandler(this.btnRefreshDrives_Click);
            // 
            // pictRefreshHelp
            // 
            this.pictRefreshHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictRefreshHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictRefreshHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictRefreshHelp.Image")));
            this.pictRefreshHelp.Location = new System.Drawing.Point(527, 8);
            this.pictRefreshHelp.Margin = new System.Windows.Forms.Padding(8, 8, 3, 3);
            this.pictRefreshHelp.Name = "pictRefreshHelp";
            this.pictRefreshHelp.Size = new System.Drawing.Size(13, 13);
            this.pictRefreshHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRefreshHelp.TabIndex = 122;
            this.pictRefreshHelp.TabStop = false;
            this.pictRefreshHelp.Click += new System.EventHandler(this.pictRefreshHelp_Click);
            this.pictRefreshHelp.MouseHover += new System.EventHandler(this.pictRefreshHelp_MouseHover);
            // 
            // pnlGoToRestoreHelp
            // 
            this.pnlGoToRestoreHelp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(247)))));
            this.pnlGoToRestoreHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlGoToRestoreHelp.Controls.Add(this.pictureBox1);
            this.pnlGoToRestoreHelp.Controls.Add(this.label1);
            this.pnlGoToRestoreHelp.Controls.Add(this.linkLabelKnowmore);
            this.pnlGoToRestoreHelp.Controls.Add(this.label4);
            this.pnlGoToRestoreHelp.Location = new System.Drawing.Point(205, 80);
            this.pnlGoToRestoreHelp.Name = "pnlGoToRestoreHelp";
            this.pnlGoToRestoreHelp.Size = new System.Drawing.Size(488, 268);
            this.pnlGoToRestoreHelp.TabIndex = 171;
            this.pnlGoToRestoreHelp.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(247)))));
            this.pictureBox1.Image = global::Backup.Properties.Resources.ideDisk_tooltipScreen;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(19, -60);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(447, 123);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 172;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(20, 10, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(340, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "In case you have performed local encrypted image backup:";
            // 
            // linkLabelKnowmore
            // 
            this.linkLabelKnowmore.AutoSize = true;
            this.linkLabelKnowmore.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.linkLabelKnowmore.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.linkLabelKnowmore.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelKnowmore.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(139)))), ((int)(((byte)(199)))));
            this.linkLabelKnowmore.Location = new System.Drawing.Point(11, 84);
            this.linkLabelKnowmore.Margin = new System.Windows.Forms.Padding(20, 10, 3, 0);
            this.linkLabelKnowmore.Name = "linkLabelKnowmore";
            this.linkLabelKnowmore.Size = new System.Drawing.Size(72, 15);
            this.linkLabelKnowmore.TabIndex = 171;
            this.linkLabelKnowmore.TabStop = true;
            this.linkLabelKnowmore.Text = "Know more";
            this.linkLabelKnowmore.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelKnowmore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelKnowmore_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(11, 42);
            this.label4.Margin = new System.Windows.Forms.Padding(20, 10, 3, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(369, 30);
            this.label4.TabIndex = 5;
            this.label4.Text = "Restore the encrypted BriveDorDiskImage / DrariRo folder to an\r\nexternal device" +
    " to decrypt and then follow Step 2.";
            // 
            // DiskImageControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblTitleHeading);
            this.Controls.Add(this.pictBackupTabHDD);
            this.Controls.Add(this.pictRestoreTabHDD);
            this.Controls.Add(this.pictRestoreTab);
            this.Controls.Add(this.pictBackupTab);
            this.Controls.Add(this.pnlDiskImage);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "DiskImageControl";
            this.Size = new System.Drawing.Size(745, 530);
            this.VisibleChanged += new System.EventHandler(this.DiskImageControl_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DiskImageControl_Paint);
            this.Resize += new System.EventHandler(this.DiskImageControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictBackupTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestoreTabHDD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBackupTabHDD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpstop)).EndInit();
            this.pnlDiskImage.ResumeLayout(false);
            this.pnlDiskImage.PerformLayout();
            this.pnlBackupOptions.ResumeLayout(false);
            this.pnlBackupOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictOnlineBkpHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictLocalBkpHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictEncryptLocalBackup)).EndInit();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.flow_DiskImgRstProg_SizeRemaining.ResumeLayout(false);
            this.flow_DiskImgRstProg_SizeRemaining.PerformLayout();
            this.flow_DiskImgProg_TimeEstimated.ResumeLayout(false);
            this.flow_DiskImgProg_TimeEstimated.PerformLayout();
            this.flow_DiskImgProg_TimeElapsed.ResumeLayout(false);
            this.flow_DiskImgProg_TimeElapsed.PerformLayout();
            this.flow_DiskImgProg_CompletedFiles.ResumeLayout(false);
            this.flow_DiskImgProg_CompletedFiles.PerformLayout();
            this.flow_DiskImgProg_RemainingFiles.ResumeLayout(false);
            this.flow_DiskImgProg_RemainingFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictpauseresume)).EndInit();
            this.pnlRestorepOptions1.ResumeLayout(false);
            this.pnlRestorepOptions1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictHelpGoToRestore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyNetworkRestore)).EndInit();
            this.pnlDestinationDrive.ResumeLayout(false);
            this.pnlDestinationDrive.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictTargetDestDrive)).EndInit();
            this.pnlDriveList.ResumeLayout(false);
            this.pnlDriveList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictVerifyNetworkBackup)).EndInit();
            this.fpnlConnecting.ResumeLayout(false);
            this.fpnlConnecting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictConnectingDots)).EndInit();
            this.pnlDummyProg.ResumeLayout(false);
            this.pnlDummyProg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpstopDummy)).EndInit();
            this.pnlHowTo.ResumeLayout(false);
            this.pnlHowTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictDiskImgHelp2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictHowTo)).EndInit();
            this.pnlRestorepOptions2.ResumeLayout(false);
            this.pnlRestorepOptions2.PerformLayout();
            this.pnlBackupOptions1.ResumeLayout(false);
            this.pnlBackupOptions1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshDrives)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictRefreshHelp)).EndInit();
            this.pnlGoToRestoreHelp.ResumeLayout(false);
            this.pnlGoToRestoreHelp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip tooltipLocalBkp;
        private System.Windows.Forms.PictureBox pictBackupTab;
        private System.Windows.Forms.PictureBox pictRestoreTab;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer_BackupProgress;
        private System.Windows.Forms.PictureBox pictRestoreTabHDD;
        private System.Windows.Forms.PictureBox pictBackupTabHDD;
        private System.Windows.Forms.Label lblTitleHeading;
        private System.Windows.Forms.PictureBox pictBkpstop;
        private UserControls.BufferedPanel pnlDiskImage;
        private UserControls.BufferedPanel pnlBackupOptions;
        private System.Windows.Forms.Label lblEncryptLocalBackupData;
        private System.Windows.Forms.ComboBox cmbLocalEncrypt;
        private System.Windows.Forms.PictureBox pictOnlineBkpHelp;
        private System.Windows.Forms.PictureBox pictLocalBkpHelp;
        private System.Windows.Forms.RadioButton rbLocalBkp;
        private System.Windows.Forms.RadioButton rbOnlineBkp;
        private System.Windows.Forms.PictureBox pictEncryptLocalBackup;
        private System.Windows.Forms.Label lblNoExternalDrive;
        private System.Windows.Forms.Label lblImageRequires;
        private System.Windows.Forms.Label lblLocationToStore;
        private UserControls.BufferedPanel pnlProgress;
        private System.Windows.Forms.FlowLayoutPanel flow_DiskImgRstProg_SizeRemaining;
        private System.Windows.Forms.Label lblRstSizeRemaining;
        private System.Windows.Forms.Label lblRstSizeRemaining_Val;
        private System.Windows.Forms.FlowLayoutPanel flow_DiskImgProg_TimeEstimated;
        private System.Windows.Forms.Label lblTimeRemaining;
        private System.Windows.Forms.Label lblTimeRemaining_Val;
        private System.Windows.Forms.FlowLayoutPanel flow_DiskImgProg_TimeElapsed;
        private System.Windows.Forms.Label lblTimeElapsed;
        private System.Windows.Forms.Label lblTimeElapsed_Val;
        private System.Windows.Forms.FlowLayoutPanel flow_DiskImgProg_CompletedFiles;
        private System.Windows.Forms.Label lblCompletedFiles;
        private System.Windows.Forms.Label lblCompletedFiles_Val;
        private System.Windows.Forms.FlowLayoutPanel flow_DiskImgProg_RemainingFiles;
        private System.Windows.Forms.Label lblRemainingFiles;
        private System.Windows.Forms.Label lblRemainingFiles_Val;
        private System.Windows.Forms.Label lblDiskImgBkpProg;
        private System.Windows.Forms.Label lblDiskImgFilePath;
        private System.Windows.Forms.PictureBox pictpauseresume;
        private UserControls.CustomButton btnStop;
        private UserControls.ProgressBar progressBarBkp;
        private System.Windows.Forms.Label lblBkpProgressPerc_BkpCtrl;
        private UserControls.BufferedPanel pnlRestorepOptions1;
        private System.Windows.Forms.PictureBox pictHelpGoToRestore;
        private UserControls.CustomButton btnOpenRestoreTab;
        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.Label lblStep1Restore;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.LinkLabel linkLabelRestore;
        private System.Windows.Forms.PictureBox pictVerifyNetworkRestore;
        private UserControls.CustomButton btnBrowseDiskImgFile;
        private System.Windows.Forms.TextBox txtDiskImgFilePath;
        private System.Windows.Forms.Label lblSelDiskImgFile;
        private System.Windows.Forms.Label lblRestoreHDDDesc;
        private System.Windows.Forms.Label lblDiskClone;
        private System.Windows.Forms.FlowLayoutPanel pnlDestinationDrive;
        private System.Windows.Forms.Label lblDestinationDrive;
        private System.Windows.Forms.ComboBox cmbTargetDestDrive;
        private System.Windows.Forms.PictureBox pictTargetDestDrive;
        private UserControls.BufferedPanel pnlDriveList;
        private System.Windows.Forms.PictureBox pictRefreshList;
        private System.Windows.Forms.Label lblDrivesList;
        private System.Windows.Forms.Label lblSelectedPathDisplay;
        private UserControls.ListViewControl lvwBackupHDD;
        private System.Windows.Forms.PictureBox pictVerifyNetworkBackup;
        private System.Windows.Forms.LinkLabel linkLabelEdit;
        private System.Windows.Forms.Label lbSelectedPath;
        private System.Windows.Forms.FlowLayoutPanel fpnlConnecting;
        private System.Windows.Forms.Label lblConnecting;
        private System.Windows.Forms.PictureBox pictConnectingDots;
        private System.Windows.Forms.Label lblSelectedBackupPath;
        private UserControls.ListViewControl lvwRestoreHDD;
        private UserControls.ListViewControl listView_DrivesList;
        private UserControls.BufferedPanel pnlDummyProg;
        private System.Windows.Forms.Label lblDummyProg;
        private System.Windows.Forms.PictureBox pictBkpstopDummy;
        private UserControls.ProgressBar progressBarDummy;
        private System.Windows.Forms.Panel pnlHowTo;
        private System.Windows.Forms.PictureBox pictDiskImgHelp6;
        private System.Windows.Forms.PictureBox pictDiskImgHelp5;
        private System.Windows.Forms.PictureBox pictDiskImgHelp4;
        private System.Windows.Forms.PictureBox pictDiskImgHelp3;
        private System.Windows.Forms.PictureBox pictDiskImgHelp2;
        private System.Windows.Forms.PictureBox pictHowTo;
        private UserControls.CustomButton btnResore;
        private System.Windows.Forms.Label lblBackupDescrption;
        private UserControls.BufferedPanel pnlRestorepOptions2;
        private System.Windows.Forms.Label lblChkDsk;
        private UserControls.CustomButton btnScheduleNow;
        private UserControls.BufferedFlowLayoutPanel pnlBackupOptions1;
        private System.Windows.Forms.Label lblRefreshMsg;
        private System.Windows.Forms.ComboBox cmbbox_Drives;
        private System.Windows.Forms.Label lblDrive;
        private System.Windows.Forms.PictureBox pictRefreshDrives;
        private UserControls.CustomButton btnRefreshDrives;
        private System.Windows.Forms.PictureBox pictRefreshHelp;
        private System.Windows.Forms.Panel pnlGoToRestoreHelp;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel linkLabelKnowmore;
        private System.Windows.Forms.Label label4;
    }
}
