namespace Backup.Controls
{
    partial class BackupCntrl
    {
        #region Component Designer generated code

        /// <summary>
        /// The panel is a six-row table: title, backup set grid, backup location, progress panel,
        /// button row and the details panel. Rows 3 to 5 size to their panels, so a hidden panel
        /// takes no room.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tablelayout_Backupcntrl = new System.Windows.Forms.TableLayoutPanel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblControlHeader = new System.Windows.Forms.Label();
            this.picMinusStrip = new System.Windows.Forms.PictureBox();
            this.label_ArchiveCleanup = new System.Windows.Forms.Label();
            this.pnl_BackupContent = new UserControls.BufferedPanel();
            this.lbl_WaterMarkBkpset_BkpCtrl = new System.Windows.Forms.Label();
            this.cstmdtgdBkpSetContent = new UserControls.CustomDataGrid();
            this.flyPnlBkpLocn = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBackupLocation_BkpCtrl = new System.Windows.Forms.Label();
            this.txtBackupLocation = new System.Windows.Forms.TextBox();
            this.cstbtnDriveBrowse = new UserControls.CustomButton();
            this.lblSpaceUsed_BkpCtrl = new System.Windows.Forms.Label();
            this.pnl_BkpProgress_BkpCtrl = new UserControls.BufferedPanel();
            this.lblFilePathName = new System.Windows.Forms.Label();
            this.prgsbar_LocalBackup = new UserControls.ProgressBar();
            this.lblBkpProgressPerc_BkpCtrl = new System.Windows.Forms.Label();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.lblTimeElapsedVal = new System.Windows.Forms.Label();
            this.lblTimeLeft = new System.Windows.Forms.Label();
            this.lblTimeLeftVal = new System.Windows.Forms.Label();
            this.lblBackupeUpFiles = new System.Windows.Forms.Label();
            this.lblRemainingFiles = new System.Windows.Forms.Label();
            this.customButton1 = new UserControls.CustomButton();
            this.customButton2 = new UserControls.CustomButton();
            this.lblSystemBackupProgress = new System.Windows.Forms.Label();
            this.pic_ShowBkPrgs = new System.Windows.Forms.PictureBox();
            this.pnlBackupButtons = new System.Windows.Forms.Panel();
            this.lblBkpSetStats_BkpCtrl = new System.Windows.Forms.Label();
            this.lblScanning = new System.Windows.Forms.Label();
            this.toolTipScanning = new System.Windows.Forms.PictureBox();
            this.fpnl_MultiBkpSet = new System.Windows.Forms.FlowLayoutPanel();
            this.cstbtnMultiBkpset = new UserControls.CustomButton();
            this.pnl_MultelmeRaset = new UserControls.BufferedPanel();
            this.cmbbox_BackupsetName = new System.Windows.Forms.ComboBox();
            this.pic_BkpsetAdd = new System.Windows.Forms.PictureBox();
            this.pic_BkpsetRemove = new System.Windows.Forms.PictureBox();
            this.pic_MultipleBkpset = new System.Windows.Forms.PictureBox();
            this.fpnl_BackupButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.pictBoxBackupNow = new UserControls.CustomButton();
            this.cstbtnBackupNow = new UserControls.CustomButton();
            this.pnlRoundProgress = new System.Windows.Forms.Panel();
            this.circularProgressBar1 = new CircularProgressBar.CircularProgressBar();
            this.lblBackupProgress = new System.Windows.Forms.Label();
            this.pictBoxSchedule = new UserControls.CustomButton();
            this.cstbtnChangeBkpSet_BkpCtrl = new UserControls.CustomButton();
            this.pnl_BackupDetails = new UserControls.BufferedPanel();
            this.bufferedPanel1 = new UserControls.BufferedPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timer_BackupProgress = new System.Windows.Forms.Timer(this.components);
            this.timer_Demo = new System.Windows.Forms.Timer(this.components);
            this.tablelayout_Backupcntrl.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMinusStrip)).BeginInit();
            this.pnl_BackupContent.SuspendLayout();
            this.flyPnlBkpLocn.SuspendLayout();
            this.pnl_BkpProgress_BkpCtrl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBkPrgs)).BeginInit();
            this.pnlBackupButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolTipScanning)).BeginInit();
            this.fpnl_MultiBkpSet.SuspendLayout();
            this.pnl_MultelmeRaset.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_BkpsetAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_BkpsetRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_MultipleBkpset)).BeginInit();
            this.fpnl_BackupButtons.SuspendLayout();
            this.pnlRoundProgress.SuspendLayout();
            this.bufferedPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tablelayout_Backupcntrl
            // 
            this.tablelayout_Backupcntrl.BackColor = System.Drawing.Color.Transparent;
            this.tablelayout_Backupcntrl.ColumnCount = 1;
            this.tablelayout_Backupcntrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablelayout_Backupcntrl.Controls.Add(this.pnlTitle, 0, 0);
            this.tablelayout_Backupcntrl.Controls.Add(this.pnl_BackupContent, 0, 1);
            this.tablelayout_Backupcntrl.Controls.Add(this.flyPnlBkpLocn, 0, 2);
            this.tablelayout_Backupcntrl.Controls.Add(this.pnl_BkpProgress_BkpCtrl, 0, 3);
            this.tablelayout_Backupcntrl.Controls.Add(this.pnlBackupButtons, 0, 4);
            this.tablelayout_Backupcntrl.Controls.Add(this.pnl_BackupDetails, 0, 5);
            this.tablelayout_Backupcntrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablelayout_Backupcntrl.Location = new System.Drawing.Point(0, 0);
            this.tablelayout_Backupcntrl.Margin = new System.Windows.Forms.Padding(0);
            this.tablelayout_Backupcntrl.Name = "tablelayout_Backupcntrl";
            this.tablelayout_Backupcntrl.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.tablelayout_Backupcntrl.RowCount = 6;
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablelayout_Backupcntrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablelayout_Backupcntrl.Size = new System.Drawing.Size(718, 187);
            this.tablelayout_Backupcntrl.TabIndex = 0;
            this.tablelayout_Backupcntrl.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tablelayout_Backupcntrl_CellPaint);
            this.tablelayout_Backupcntrl.Resize += new System.EventHandler(this.LocalBackup_Resize);
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.Transparent;
            this.pnlTitle.Controls.Add(this.lblControlHeader);
            this.pnlTitle.Controls.Add(this.label_ArchiveCleanup);
            this.pnlTitle.Controls.Add(this.picMinusStrip);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTitle.Location = new System.Drawing.Point(3, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(712, 38);
            this.pnlTitle.TabIndex = 0;
            this.pnlTitle.Click += new System.EventHandler(this.Panels_Click);
            this.pnlTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTitle_Paint);
            this.pnlTitle.Resize += new System.EventHandler(this.pnlTitle_Resize);
            // 
            // lblControlHeader
            // 
            this.lblControlHeader.AutoSize = true;
            this.lblControlHeader.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblControlHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblControlHeader.Location = new System.Drawing.Point(8, 12);
            this.lblControlHeader.Name = "lblControlHeader";
            this.lblControlHeader.Size = new System.Drawing.Size(105, 17);
            this.lblControlHeader.TabIndex = 0;
            this.lblControlHeader.Text = "Backup Control";
            this.lblControlHeader.Click += new System.EventHandler(this.Panels_Click);
            // 
            // label_ArchiveCleanup
            // 
            this.label_ArchiveCleanup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_ArchiveCleanup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label_ArchiveCleanup.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label_ArchiveCleanup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.label_ArchiveCleanup.Location = new System.Drawing.Point(520, 12);
            this.label_ArchiveCleanup.Name = "label_ArchiveCleanup";
            this.label_ArchiveCleanup.Size = new System.Drawing.Size(150, 16);
            this.label_ArchiveCleanup.TabIndex = 1;
            this.label_ArchiveCleanup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_ArchiveCleanup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ArchiveCleanup_MouseUp);
            // 
            // picMinusStrip
            // 
            this.picMinusStrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picMinusStrip.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMinusStrip.Image = global::Backup.Properties.Resources.minus;
            this.picMinusStrip.Location = new System.Drawing.Point(682, 11);
            this.picMinusStrip.Name = "picMinusStrip";
            this.picMinusStrip.Size = new System.Drawing.Size(18, 18);
            this.picMinusStrip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picMinusStrip.TabIndex = 2;
            this.picMinusStrip.TabStop = false;
            this.picMinusStrip.Visible = false;
            this.picMinusStrip.Click += new System.EventHandler(this.picMinusStrip_Click);
            // 
            // pnl_BackupContent
            // 
            this.pnl_BackupContent.BackColor = System.Drawing.Color.White;
            this.pnl_BackupContent.Controls.Add(this.lbl_WaterMarkBkpset_BkpCtrl);
            this.pnl_BackupContent.Controls.Add(this.cstmdtgdBkpSetContent);
            this.pnl_BackupContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_BackupContent.Location = new System.Drawing.Point(3, 38);
            this.pnl_BackupContent.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_BackupContent.Name = "pnl_BackupContent";
            this.pnl_BackupContent.Size = new System.Drawing.Size(712, 60);
            this.pnl_BackupContent.TabIndex = 1;
            this.pnl_BackupContent.Click += new System.EventHandler(this.Panels_Click);
            // 
            // lbl_WaterMarkBkpset_BkpCtrl
            // 
            this.lbl_WaterMarkBkpset_BkpCtrl.AutoSize = true;
            this.lbl_WaterMarkBkpset_BkpCtrl.BackColor = System.Drawing.Color.White;
            this.lbl_WaterMarkBkpset_BkpCtrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_WaterMarkBkpset_BkpCtrl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_WaterMarkBkpset_BkpCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(150)))), ((int)(((byte)(150)))));
            this.lbl_WaterMarkBkpset_BkpCtrl.Location = new System.Drawing.Point(230, 22);
            this.lbl_WaterMarkBkpset_BkpCtrl.Name = "lbl_WaterMarkBkpset_BkpCtrl";
            this.lbl_WaterMarkBkpset_BkpCtrl.Size = new System.Drawing.Size(250, 15);
            this.lbl_WaterMarkBkpset_BkpCtrl.TabIndex = 1;
            this.lbl_WaterMarkBkpset_BkpCtrl.Text = "Click here to add files and folders for backup";
            this.lbl_WaterMarkBkpset_BkpCtrl.Visible = false;
            this.lbl_WaterMarkBkpset_BkpCtrl.VisibleChanged += new System.EventHandler(this.lbl_WaterMarkLocalBkpset_VisibleChanged);
            this.lbl_WaterMarkBkpset_BkpCtrl.Click += new System.EventHandler(this.lbl_WaterMarkLocalBkpset_Click);
            // 
            // cstmdtgdBkpSetContent
            // 
            this.cstmdtgdBkpSetContent.BackColor = System.Drawing.Color.White;
            this.cstmdtgdBkpSetContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cstmdtgdBkpSetContent.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cstmdtgdBkpSetContent.Location = new System.Drawing.Point(0, 0);
            this.cstmdtgdBkpSetContent.Name = "cstmdtgdBkpSetContent";
            this.cstmdtgdBkpSetContent.Size = new System.Drawing.Size(712, 60);
            this.cstmdtgdBkpSetContent.TabIndex = 0;
            // 
            // flyPnlBkpLocn
            // 
            this.flyPnlBkpLocn.AutoSize = true;
            this.flyPnlBkpLocn.Controls.Add(this.lblBackupLocation_BkpCtrl);
            this.flyPnlBkpLocn.Controls.Add(this.txtBackupLocation);
            this.flyPnlBkpLocn.Controls.Add(this.cstbtnDriveBrowse);
            this.flyPnlBkpLocn.Controls.Add(this.lblSpaceUsed_BkpCtrl);
            this.flyPnlBkpLocn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flyPnlBkpLocn.Location = new System.Drawing.Point(3, 98);
            this.flyPnlBkpLocn.Margin = new System.Windows.Forms.Padding(0);
            this.flyPnlBkpLocn.Name = "flyPnlBkpLocn";
            this.flyPnlBkpLocn.Padding = new System.Windows.Forms.Padding(5, 4, 0, 0);
            this.flyPnlBkpLocn.Size = new System.Drawing.Size(712, 34);
            this.flyPnlBkpLocn.TabIndex = 2;
            this.flyPnlBkpLocn.WrapContents = false;
            // 
            // lblBackupLocation_BkpCtrl
            // 
            this.lblBackupLocation_BkpCtrl.AutoSize = true;
            this.lblBackupLocation_BkpCtrl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBackupLocation_BkpCtrl.Location = new System.Drawing.Point(8, 10);
            this.lblBackupLocation_BkpCtrl.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblBackupLocation_BkpCtrl.Name = "lblBackupLocation_BkpCtrl";
            this.lblBackupLocation_BkpCtrl.Size = new System.Drawing.Size(105, 15);
            this.lblBackupLocation_BkpCtrl.TabIndex = 0;
            this.lblBackupLocation_BkpCtrl.Text = "Backup location :";
            // 
            // txtBackupLocation
            // 
            this.txtBackupLocation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.txtBackupLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBackupLocation.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtBackupLocation.Location = new System.Drawing.Point(119, 10);
            this.txtBackupLocation.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.txtBackupLocation.Name = "txtBackupLocation";
            this.txtBackupLocation.ReadOnly = true;
            this.txtBackupLocation.Size = new System.Drawing.Size(200, 14);
            this.txtBackupLocation.TabIndex = 1;
            this.txtBackupLocation.TabStop = false;
            this.txtBackupLocation.TextChanged += new System.EventHandler(this.txtBackupLocation_TextChanged);
            // 
            // cstbtnDriveBrowse
            // 
            this.cstbtnDriveBrowse.BackColor = System.Drawing.Color.Transparent;
            this.cstbtnDriveBrowse.BorderThicknes = 1;
            this.cstbtnDriveBrowse.CornerRadius.All = 0;
            this.cstbtnDriveBrowse.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnDriveBrowse.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.cstbtnDriveBrowse.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.cstbtnDriveBrowse.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.cstbtnDriveBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cstbtnDriveBrowse.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cstbtnDriveBrowse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnDriveBrowse.ImageStyle.ShowImage = false;
            this.cstbtnDriveBrowse.Location = new System.Drawing.Point(325, 4);
            this.cstbtnDriveBrowse.Name = "cstbtnDriveBrowse";
            this.cstbtnDriveBrowse.Size = new System.Drawing.Size(70, 26);
            this.cstbtnDriveBrowse.TabIndex = 2;
            this.cstbtnDriveBrowse.Text = "Change";
            this.cstbtnDriveBrowse.Visible = false;
            this.cstbtnDriveBrowse.Click += new System.EventHandler(this.cstbtnDriveBrowse_Click);
            // 
            // lblSpaceUsed_BkpCtrl
            // 
            this.lblSpaceUsed_BkpCtrl.AutoSize = true;
            this.lblSpaceUsed_BkpCtrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSpaceUsed_BkpCtrl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSpaceUsed_BkpCtrl.Location = new System.Drawing.Point(401, 10);
            this.lblSpaceUsed_BkpCtrl.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSpaceUsed_BkpCtrl.Name = "lblSpaceUsed_BkpCtrl";
            this.lblSpaceUsed_BkpCtrl.Size = new System.Drawing.Size(105, 15);
            this.lblSpaceUsed_BkpCtrl.TabIndex = 3;
            this.lblSpaceUsed_BkpCtrl.Text = "Space used : 0 KB";
            this.lblSpaceUsed_BkpCtrl.Visible = false;
            this.lblSpaceUsed_BkpCtrl.Click += new System.EventHandler(this.lblSpaceUsed_BkpCtrl_Click);
            // 
            // pnl_BkpProgress_BkpCtrl
            // 
            this.pnl_BkpProgress_BkpCtrl.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblFilePathName);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.prgsbar_LocalBackup);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblBkpProgressPerc_BkpCtrl);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblTimeElapsed);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblTimeElapsedVal);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblTimeLeft);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblTimeLeftVal);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblBackupeUpFiles);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblRemainingFiles);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.customButton1);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.customButton2);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.lblSystemBackupProgress);
            this.pnl_BkpProgress_BkpCtrl.Controls.Add(this.pic_ShowBkPrgs);
            this.pnl_BkpProgress_BkpCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_BkpProgress_BkpCtrl.Location = new System.Drawing.Point(3, 132);
            this.pnl_BkpProgress_BkpCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_BkpProgress_BkpCtrl.Name = "pnl_BkpProgress_BkpCtrl";
            this.pnl_BkpProgress_BkpCtrl.Size = new System.Drawing.Size(712, 100);
            this.pnl_BkpProgress_BkpCtrl.TabIndex = 3;
            this.pnl_BkpProgress_BkpCtrl.Visible = false;
            this.pnl_BkpProgress_BkpCtrl.VisibleChanged += new System.EventHandler(this.pnl_BkpProgress_BkpCtrl_VisibleChanged);
            // 
            // lblFilePathName
            // 
            this.lblFilePathName.AutoEllipsis = true;
            this.lblFilePathName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblFilePathName.Location = new System.Drawing.Point(10, 6);
            this.lblFilePathName.Name = "lblFilePathName";
            this.lblFilePathName.Size = new System.Drawing.Size(480, 16);
            this.lblFilePathName.TabIndex = 0;
            this.lblFilePathName.Text = "Preparing file list...";
            // 
            // prgsbar_LocalBackup
            // 
            this.prgsbar_LocalBackup.BackColor = System.Drawing.Color.Transparent;
            this.prgsbar_LocalBackup.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.prgsbar_LocalBackup.Location = new System.Drawing.Point(10, 30);
            this.prgsbar_LocalBackup.Name = "prgsbar_LocalBackup";
            this.prgsbar_LocalBackup.ProgressTextLocation = new System.Drawing.Point(0, 0);
            this.prgsbar_LocalBackup.RedEnd = false;
            this.prgsbar_LocalBackup.Size = new System.Drawing.Size(440, 15);
            this.prgsbar_LocalBackup.TabIndex = 1;
            this.prgsbar_LocalBackup.ValueChanged += new System.EventHandler(this.prgsbar_LocalBackup_ValueChanged);
            // 
            // lblBkpProgressPerc_BkpCtrl
            // 
            this.lblBkpProgressPerc_BkpCtrl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpProgressPerc_BkpCtrl.Location = new System.Drawing.Point(456, 29);
            this.lblBkpProgressPerc_BkpCtrl.Name = "lblBkpProgressPerc_BkpCtrl";
            this.lblBkpProgressPerc_BkpCtrl.Size = new System.Drawing.Size(45, 16);
            this.lblBkpProgressPerc_BkpCtrl.TabIndex = 2;
            this.lblBkpProgressPerc_BkpCtrl.Visible = false;
            // 
            // lblTimeElapsed
            // 
            this.lblTimeElapsed.AutoSize = true;
            this.lblTimeElapsed.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTimeElapsed.Location = new System.Drawing.Point(10, 54);
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Size = new System.Drawing.Size(85, 15);
            this.lblTimeElapsed.TabIndex = 3;
            this.lblTimeElapsed.Text = "Time elapsed :";
            this.lblTimeElapsed.Visible = false;
            // 
            // lblTimeElapsedVal
            // 
            this.lblTimeElapsedVal.AutoSize = true;
            this.lblTimeElapsedVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTimeElapsedVal.Location = new System.Drawing.Point(100, 54);
            this.lblTimeElapsedVal.Name = "lblTimeElapsedVal";
            this.lblTimeElapsedVal.Size = new System.Drawing.Size(60, 15);
            this.lblTimeElapsedVal.TabIndex = 4;
            this.lblTimeElapsedVal.Text = "00:00:00";
            this.lblTimeElapsedVal.Visible = false;
            // 
            // lblTimeLeft
            // 
            this.lblTimeLeft.AutoSize = true;
            this.lblTimeLeft.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTimeLeft.Location = new System.Drawing.Point(240, 54);
            this.lblTimeLeft.Name = "lblTimeLeft";
            this.lblTimeLeft.Size = new System.Drawing.Size(65, 15);
            this.lblTimeLeft.TabIndex = 5;
            this.lblTimeLeft.Text = "Time left :";
            this.lblTimeLeft.Visible = false;
            // 
            // lblTimeLeftVal
            // 
            this.lblTimeLeftVal.AutoSize = true;
            this.lblTimeLeftVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTimeLeftVal.Location = new System.Drawing.Point(310, 54);
            this.lblTimeLeftVal.Name = "lblTimeLeftVal";
            this.lblTimeLeftVal.Size = new System.Drawing.Size(60, 15);
            this.lblTimeLeftVal.TabIndex = 6;
            this.lblTimeLeftVal.Visible = false;
            // 
            // lblBackupeUpFiles
            // 
            this.lblBackupeUpFiles.AutoSize = true;
            this.lblBackupeUpFiles.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBackupeUpFiles.Location = new System.Drawing.Point(10, 76);
            this.lblBackupeUpFiles.Name = "lblBackupeUpFiles";
            this.lblBackupeUpFiles.Size = new System.Drawing.Size(110, 15);
            this.lblBackupeUpFiles.TabIndex = 7;
            this.lblBackupeUpFiles.Visible = false;
            // 
            // lblRemainingFiles
            // 
            this.lblRemainingFiles.AutoSize = true;
            this.lblRemainingFiles.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRemainingFiles.Location = new System.Drawing.Point(240, 76);
            this.lblRemainingFiles.Name = "lblRemainingFiles";
            this.lblRemainingFiles.Size = new System.Drawing.Size(110, 15);
            this.lblRemainingFiles.TabIndex = 8;
            this.lblRemainingFiles.Visible = false;
            // 
            // customButton1
            // 
            this.customButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.customButton1.BackColor = System.Drawing.Color.Transparent;
            this.customButton1.BorderThicknes = 1;
            this.customButton1.CornerRadius.All = 0;
            this.customButton1.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.customButton1.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.customButton1.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.customButton1.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.customButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.customButton1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.customButton1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.customButton1.ImageStyle.ShowImage = false;
            this.customButton1.Location = new System.Drawing.Point(520, 25);
            this.customButton1.Name = "customButton1";
            this.customButton1.Size = new System.Drawing.Size(85, 32);
            this.customButton1.TabIndex = 9;
            this.customButton1.Text = "Pause";
            this.customButton1.Click += new System.EventHandler(this.pic_PauseResume_Click);
            // 
            // customButton2
            // 
            this.customButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.customButton2.BackColor = System.Drawing.Color.Transparent;
            this.customButton2.BorderThicknes = 1;
            this.customButton2.CornerRadius.All = 0;
            this.customButton2.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.customButton2.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.customButton2.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.customButton2.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.customButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.customButton2.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.customButton2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.customButton2.ImageStyle.ShowImage = false;
            this.customButton2.Location = new System.Drawing.Point(613, 25);
            this.customButton2.Name = "customButton2";
            this.customButton2.Size = new System.Drawing.Size(85, 32);
            this.customButton2.TabIndex = 10;
            this.customButton2.Text = "Stop";
            this.customButton2.Click += new System.EventHandler(this.pic_StopBackup_Click);
            // 
            // lblSystemBackupProgress
            // 
            this.lblSystemBackupProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSystemBackupProgress.AutoSize = true;
            this.lblSystemBackupProgress.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSystemBackupProgress.Location = new System.Drawing.Point(520, 62);
            this.lblSystemBackupProgress.Name = "lblSystemBackupProgress";
            this.lblSystemBackupProgress.Size = new System.Drawing.Size(180, 14);
            this.lblSystemBackupProgress.TabIndex = 11;
            this.lblSystemBackupProgress.Visible = false;
            // 
            // pic_ShowBkPrgs
            // 
            this.pic_ShowBkPrgs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_ShowBkPrgs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_ShowBkPrgs.Image = global::Backup.Properties.Resources.blueTheme_ProgressCollapse;
            this.pic_ShowBkPrgs.Location = new System.Drawing.Point(690, 3);
            this.pic_ShowBkPrgs.Name = "pic_ShowBkPrgs";
            this.pic_ShowBkPrgs.Size = new System.Drawing.Size(16, 16);
            this.pic_ShowBkPrgs.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic_ShowBkPrgs.TabIndex = 12;
            this.pic_ShowBkPrgs.TabStop = false;
            this.pic_ShowBkPrgs.Click += new System.EventHandler(this.pic_ShowBkPrgs_Click);
            // 
            // pnlBackupButtons
            // 
            this.pnlBackupButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlBackupButtons.Controls.Add(this.fpnl_BackupButtons);
            this.pnlBackupButtons.Controls.Add(this.lblBkpSetStats_BkpCtrl);
            this.pnlBackupButtons.Controls.Add(this.lblScanning);
            this.pnlBackupButtons.Controls.Add(this.toolTipScanning);
            this.pnlBackupButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBackupButtons.Location = new System.Drawing.Point(3, 232);
            this.pnlBackupButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBackupButtons.Name = "pnlBackupButtons";
            this.pnlBackupButtons.Size = new System.Drawing.Size(712, 48);
            this.pnlBackupButtons.TabIndex = 4;
            // 
            // lblBkpSetStats_BkpCtrl
            // 
            this.lblBkpSetStats_BkpCtrl.AutoEllipsis = true;
            this.lblBkpSetStats_BkpCtrl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBkpSetStats_BkpCtrl.Location = new System.Drawing.Point(8, 16);
            this.lblBkpSetStats_BkpCtrl.Name = "lblBkpSetStats_BkpCtrl";
            this.lblBkpSetStats_BkpCtrl.Size = new System.Drawing.Size(205, 16);
            this.lblBkpSetStats_BkpCtrl.TabIndex = 0;
            this.lblBkpSetStats_BkpCtrl.Text = "Size: 0.00 B";
            // 
            // lblScanning
            // 
            this.lblScanning.AutoEllipsis = true;
            this.lblScanning.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblScanning.Location = new System.Drawing.Point(8, 16);
            this.lblScanning.Name = "lblScanning";
            this.lblScanning.Size = new System.Drawing.Size(205, 16);
            this.lblScanning.TabIndex = 1;
            this.lblScanning.Visible = false;
            // 
            // toolTipScanning
            // 
            this.toolTipScanning.Cursor = System.Windows.Forms.Cursors.Hand;
            this.toolTipScanning.Image = global::Backup.Properties.Resources.ide_refresh_tooltip;
            this.toolTipScanning.Location = new System.Drawing.Point(215, 16);
            this.toolTipScanning.Name = "toolTipScanning";
            this.toolTipScanning.Size = new System.Drawing.Size(16, 16);
            this.toolTipScanning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.toolTipScanning.TabIndex = 2;
            this.toolTipScanning.TabStop = false;
            this.toolTipScanning.Visible = false;
            this.toolTipScanning.Click += new System.EventHandler(this.pictToolTip_Click);
            this.toolTipScanning.MouseLeave += new System.EventHandler(this.pictToolTip_MouseLeave);
            this.toolTipScanning.MouseHover += new System.EventHandler(this.pictToolTip_MouseHover);
            // 
            // fpnl_MultiBkpSet
            // 
            this.fpnl_MultiBkpSet.AutoSize = true;
            this.fpnl_MultiBkpSet.Controls.Add(this.cstbtnMultiBkpset);
            this.fpnl_MultiBkpSet.Controls.Add(this.pnl_MultelmeRaset);
            this.fpnl_MultiBkpSet.Location = new System.Drawing.Point(235, 8);
            this.fpnl_MultiBkpSet.Name = "fpnl_MultiBkpSet";
            this.fpnl_MultiBkpSet.Size = new System.Drawing.Size(200, 32);
            this.fpnl_MultiBkpSet.TabIndex = 3;
            this.fpnl_MultiBkpSet.WrapContents = false;
            // 
            // cstbtnMultiBkpset
            // 
            this.cstbtnMultiBkpset.BackColor = System.Drawing.Color.Transparent;
            this.cstbtnMultiBkpset.BorderThicknes = 1;
            this.cstbtnMultiBkpset.CornerRadius.All = 0;
            this.cstbtnMultiBkpset.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnMultiBkpset.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.cstbtnMultiBkpset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cstbtnMultiBkpset.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cstbtnMultiBkpset.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnMultiBkpset.ImageStyle.ShowImage = false;
            this.cstbtnMultiBkpset.Location = new System.Drawing.Point(3, 3);
            this.cstbtnMultiBkpset.Name = "cstbtnMultiBkpset";
            this.cstbtnMultiBkpset.Size = new System.Drawing.Size(60, 26);
            this.cstbtnMultiBkpset.TabIndex = 0;
            this.cstbtnMultiBkpset.Text = "Sets";
            this.cstbtnMultiBkpset.Click += new System.EventHandler(this.cstbtnMultiBkpset_Click);
            // 
            // pnl_MultelmeRaset
            // 
            this.pnl_MultelmeRaset.Controls.Add(this.cmbbox_BackupsetName);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_BkpsetAdd);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_BkpsetRemove);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_MultipleBkpset);
            this.pnl_MultelmeRaset.Location = new System.Drawing.Point(69, 3);
            this.pnl_MultelmeRaset.Name = "pnl_MultelmeRaset";
            this.pnl_MultelmeRaset.Size = new System.Drawing.Size(228, 26);
            this.pnl_MultelmeRaset.TabIndex = 1;
            this.pnl_MultelmeRaset.Visible = false;
            // 
            // cmbbox_BackupsetName
            // 
            this.cmbbox_BackupsetName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbbox_BackupsetName.FormattingEnabled = true;
            this.cmbbox_BackupsetName.Location = new System.Drawing.Point(0, 2);
            this.cmbbox_BackupsetName.Name = "cmbbox_BackupsetName";
            this.cmbbox_BackupsetName.Size = new System.Drawing.Size(160, 23);
            this.cmbbox_BackupsetName.TabIndex = 0;
            this.cmbbox_BackupsetName.SelectedIndexChanged += new System.EventHandler(this.cmbbox_BackupsetName_SelectedIndexChanged);
            this.cmbbox_BackupsetName.TextUpdate += new System.EventHandler(this.cmbbox_BackupsetName_TextUpdate);
            this.cmbbox_BackupsetName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbbox_BackupsetName_KeyDown);
            this.cmbbox_BackupsetName.Leave += new System.EventHandler(this.cmbbox_BackupsetName_Leave);
            this.cmbbox_BackupsetName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cmbbox_BackupsetName_MouseClick);
            this.cmbbox_BackupsetName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmbbox_BackupsetName_MouseDown);
            // 
            // pic_BkpsetAdd
            // 
            this.pic_BkpsetAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_BkpsetAdd.Image = global::Backup.Properties.Resources.ib_ico_bsetadd_nor;
            this.pic_BkpsetAdd.Location = new System.Drawing.Point(164, 4);
            this.pic_BkpsetAdd.Name = "pic_BkpsetAdd";
            this.pic_BkpsetAdd.Size = new System.Drawing.Size(18, 18);
            this.pic_BkpsetAdd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic_BkpsetAdd.TabIndex = 1;
            this.pic_BkpsetAdd.TabStop = false;
            this.pic_BkpsetAdd.Click += new System.EventHandler(this.pic_BkpsetAdd_Click);
            // 
            // pic_BkpsetRemove
            // 
            this.pic_BkpsetRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_BkpsetRemove.Image = global::Backup.Properties.Resources.ib_ico_bsetdelete_nor;
            this.pic_BkpsetRemove.Location = new System.Drawing.Point(186, 4);
            this.pic_BkpsetRemove.Name = "pic_BkpsetRemove";
            this.pic_BkpsetRemove.Size = new System.Drawing.Size(18, 18);
            this.pic_BkpsetRemove.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic_BkpsetRemove.TabIndex = 2;
            this.pic_BkpsetRemove.TabStop = false;
            this.pic_BkpsetRemove.Click += new System.EventHandler(this.pic_BkpsetRemove_Click);
            // 
            // pic_MultipleBkpset
            // 
            this.pic_MultipleBkpset.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_MultipleBkpset.Image = global::Backup.Properties.Resources.ide_ico_miniclose;
            this.pic_MultipleBkpset.Location = new System.Drawing.Point(208, 4);
            this.pic_MultipleBkpset.Name = "pic_MultipleBkpset";
            this.pic_MultipleBkpset.Size = new System.Drawing.Size(18, 18);
            this.pic_MultipleBkpset.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic_MultipleBkpset.TabIndex = 3;
            this.pic_MultipleBkpset.TabStop = false;
            this.pic_MultipleBkpset.Click += new System.EventHandler(this.pic_MultipleBkpset_Click);
            // 
            // fpnl_BackupButtons
            // 
            this.fpnl_BackupButtons.AutoSize = true;
            this.fpnl_BackupButtons.Controls.Add(this.pictBoxBackupNow);
            this.fpnl_BackupButtons.Controls.Add(this.cstbtnBackupNow);
            this.fpnl_BackupButtons.Controls.Add(this.pnlRoundProgress);
            this.fpnl_BackupButtons.Controls.Add(this.pictBoxSchedule);
            this.fpnl_BackupButtons.Controls.Add(this.cstbtnChangeBkpSet_BkpCtrl);
            // The set choice left of the buttons (beside them the row has no room).
            this.fpnl_BackupButtons.Controls.Add(this.fpnl_MultiBkpSet);
            this.fpnl_BackupButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.fpnl_BackupButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.fpnl_BackupButtons.Location = new System.Drawing.Point(382, 0);
            this.fpnl_BackupButtons.Name = "fpnl_BackupButtons";
            this.fpnl_BackupButtons.Padding = new System.Windows.Forms.Padding(0, 4, 6, 0);
            this.fpnl_BackupButtons.Size = new System.Drawing.Size(330, 48);
            this.fpnl_BackupButtons.TabIndex = 4;
            this.fpnl_BackupButtons.WrapContents = false;
            // 
            // pictBoxBackupNow
            // 
            this.pictBoxBackupNow.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxBackupNow.BorderThicknes = 1;
            this.pictBoxBackupNow.CornerRadius.All = 0;
            this.pictBoxBackupNow.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxBackupNow.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.pictBoxBackupNow.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(155)))));
            this.pictBoxBackupNow.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxBackupNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pictBoxBackupNow.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.pictBoxBackupNow.ForeColor = System.Drawing.Color.White;
            this.pictBoxBackupNow.ImageStyle.ShowImage = false;
            this.pictBoxBackupNow.Location = new System.Drawing.Point(184, 7);
            this.pictBoxBackupNow.Name = "pictBoxBackupNow";
            this.pictBoxBackupNow.Size = new System.Drawing.Size(140, 36);
            this.pictBoxBackupNow.TabIndex = 0;
            this.pictBoxBackupNow.Text = "Backup Now";
            this.pictBoxBackupNow.Click += new System.EventHandler(this.cstbtnBackupNow_Click);
            // 
            // cstbtnBackupNow
            // 
            this.cstbtnBackupNow.HasToolTip = true;
            this.cstbtnBackupNow.ImageStyle.ShowImage = false;
            this.cstbtnBackupNow.Location = new System.Drawing.Point(178, 7);
            this.cstbtnBackupNow.Name = "cstbtnBackupNow";
            this.cstbtnBackupNow.Size = new System.Drawing.Size(0, 36);
            this.cstbtnBackupNow.TabIndex = 1;
            this.cstbtnBackupNow.Visible = false;
            this.cstbtnBackupNow.Click += new System.EventHandler(this.cstbtnBackupNow_Click);
            // 
            // pnlRoundProgress
            // 
            this.pnlRoundProgress.Controls.Add(this.circularProgressBar1);
            this.pnlRoundProgress.Controls.Add(this.lblBackupProgress);
            this.pnlRoundProgress.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlRoundProgress.Location = new System.Drawing.Point(38, 7);
            this.pnlRoundProgress.Name = "pnlRoundProgress";
            this.pnlRoundProgress.Size = new System.Drawing.Size(140, 38);
            this.pnlRoundProgress.TabIndex = 2;
            this.pnlRoundProgress.Visible = false;
            this.pnlRoundProgress.VisibleChanged += new System.EventHandler(this.pnlRoundProgress_VisibleChanged);
            this.pnlRoundProgress.Click += new System.EventHandler(this.BackupProgressClick);
            // 
            // circularProgressBar1
            // 
            this.circularProgressBar1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.circularProgressBar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.circularProgressBar1.Location = new System.Drawing.Point(0, 1);
            this.circularProgressBar1.Name = "circularProgressBar1";
            this.circularProgressBar1.Size = new System.Drawing.Size(36, 36);
            this.circularProgressBar1.TabIndex = 0;
            this.circularProgressBar1.Text = "0%";
            this.circularProgressBar1.Click += new System.EventHandler(this.BackupProgressClick);
            // 
            // lblBackupProgress
            // 
            this.lblBackupProgress.AutoEllipsis = true;
            this.lblBackupProgress.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBackupProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblBackupProgress.Location = new System.Drawing.Point(40, 11);
            this.lblBackupProgress.Name = "lblBackupProgress";
            this.lblBackupProgress.Size = new System.Drawing.Size(98, 16);
            this.lblBackupProgress.TabIndex = 1;
            this.lblBackupProgress.Text = "Backing up...";
            this.lblBackupProgress.Click += new System.EventHandler(this.BackupProgressClick);
            // 
            // pictBoxSchedule
            // 
            this.pictBoxSchedule.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxSchedule.BorderThicknes = 1;
            this.pictBoxSchedule.CornerRadius.All = 0;
            this.pictBoxSchedule.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxSchedule.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.pictBoxSchedule.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.pictBoxSchedule.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.pictBoxSchedule.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pictBoxSchedule.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.pictBoxSchedule.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxSchedule.ImageStyle.ShowImage = false;
            this.pictBoxSchedule.Location = new System.Drawing.Point(-68, 7);
            this.pictBoxSchedule.Name = "pictBoxSchedule";
            this.pictBoxSchedule.Size = new System.Drawing.Size(100, 36);
            this.pictBoxSchedule.TabIndex = 3;
            this.pictBoxSchedule.Text = "Schedule";
            this.pictBoxSchedule.Click += new System.EventHandler(this.pictBoxSchedule_Click);
            // 
            // cstbtnChangeBkpSet_BkpCtrl
            // 
            this.cstbtnChangeBkpSet_BkpCtrl.BackColor = System.Drawing.Color.Transparent;
            this.cstbtnChangeBkpSet_BkpCtrl.BorderThicknes = 1;
            this.cstbtnChangeBkpSet_BkpCtrl.CornerRadius.All = 0;
            this.cstbtnChangeBkpSet_BkpCtrl.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnChangeBkpSet_BkpCtrl.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.cstbtnChangeBkpSet_BkpCtrl.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.cstbtnChangeBkpSet_BkpCtrl.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.cstbtnChangeBkpSet_BkpCtrl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cstbtnChangeBkpSet_BkpCtrl.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cstbtnChangeBkpSet_BkpCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.cstbtnChangeBkpSet_BkpCtrl.Image = global::Backup.Properties.Resources.lock_ico;
            this.cstbtnChangeBkpSet_BkpCtrl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cstbtnChangeBkpSet_BkpCtrl.ImageStyle.ShowImage = false;
            this.cstbtnChangeBkpSet_BkpCtrl.Location = new System.Drawing.Point(-174, 7);
            this.cstbtnChangeBkpSet_BkpCtrl.Name = "cstbtnChangeBkpSet_BkpCtrl";
            this.cstbtnChangeBkpSet_BkpCtrl.Size = new System.Drawing.Size(100, 36);
            this.cstbtnChangeBkpSet_BkpCtrl.TabIndex = 4;
            this.cstbtnChangeBkpSet_BkpCtrl.Text = "Change";
            this.cstbtnChangeBkpSet_BkpCtrl.Click += new System.EventHandler(this.cstbtnChangeBkpSet_Click);
            this.cstbtnChangeBkpSet_BkpCtrl.MouseLeave += new System.EventHandler(this.cstbtnChangeBkpSet_BkpCtrl_MouseLeave);
            this.cstbtnChangeBkpSet_BkpCtrl.MouseHover += new System.EventHandler(this.cstbtnChangeBkpSet_BkpCtrl_MouseHover);
            // 
            // pnl_BackupDetails
            // 
            this.pnl_BackupDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_BackupDetails.Location = new System.Drawing.Point(3, 280);
            this.pnl_BackupDetails.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_BackupDetails.Name = "pnl_BackupDetails";
            this.pnl_BackupDetails.Size = new System.Drawing.Size(712, 30);
            this.pnl_BackupDetails.TabIndex = 5;
            this.pnl_BackupDetails.Visible = false;
            this.pnl_BackupDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_BackupDetails_Paint);
            // 
            // bufferedPanel1
            // 
            this.bufferedPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bufferedPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(172)))), ((int)(((byte)(187)))));
            this.bufferedPanel1.Controls.Add(this.label2);
            this.bufferedPanel1.Location = new System.Drawing.Point(0, 37);
            this.bufferedPanel1.Name = "bufferedPanel1";
            this.bufferedPanel1.Size = new System.Drawing.Size(718, 1);
            this.bufferedPanel1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(718, 1);
            this.label2.TabIndex = 0;
            // 
            // timer_BackupProgress
            // 
            this.timer_BackupProgress.Interval = 200;
            this.timer_BackupProgress.Tick += new System.EventHandler(this.timer_BackupProgress_Tick);
            // 
            // timer_Demo
            // 
            this.timer_Demo.Interval = 1000;
            this.timer_Demo.Tick += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // BackupCntrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.Controls.Add(this.bufferedPanel1);
            this.Controls.Add(this.tablelayout_Backupcntrl);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BackupCntrl";
            this.Size = new System.Drawing.Size(718, 187);
            this.Load += new System.EventHandler(this.BackupCntrl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BackupCntrl_Paint);
            this.Resize += new System.EventHandler(this.BackupCntrl_Resize);
            this.tablelayout_Backupcntrl.ResumeLayout(false);
            this.tablelayout_Backupcntrl.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMinusStrip)).EndInit();
            this.pnl_BackupContent.ResumeLayout(false);
            this.pnl_BackupContent.PerformLayout();
            this.flyPnlBkpLocn.ResumeLayout(false);
            this.flyPnlBkpLocn.PerformLayout();
            this.pnl_BkpProgress_BkpCtrl.ResumeLayout(false);
            this.pnl_BkpProgress_BkpCtrl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBkPrgs)).EndInit();
            this.pnlBackupButtons.ResumeLayout(false);
            this.pnlBackupButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolTipScanning)).EndInit();
            this.fpnl_MultiBkpSet.ResumeLayout(false);
            this.pnl_MultelmeRaset.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic_BkpsetAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_BkpsetRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_MultipleBkpset)).EndInit();
            this.fpnl_BackupButtons.ResumeLayout(false);
            this.pnlRoundProgress.ResumeLayout(false);
            this.bufferedPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
