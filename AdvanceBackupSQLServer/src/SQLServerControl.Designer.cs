namespace AdvanceBackup.SQLServer
{
    partial class SQLServerControl
    {
        #region Component Designer generated code

        /// <summary>
        /// Two panels on one place, one shown at a time (Launch): the backup panel (backup kind,
        /// databases, backup type, progress, destination, buttons) and the restore panel (.dmp
        /// files, the chosen file's details and where it is restored to, restore progress).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlSqlServer = new System.Windows.Forms.Panel();
            this.pnlSqlBackup = new System.Windows.Forms.Panel();
            this.lblTopMessage = new System.Windows.Forms.Label();
            this.pnlBackupOptions = new global::UserControls.BufferedPanel();
            this.rbOnlineBkp = new System.Windows.Forms.RadioButton();
            this.pictOnlineBkpHelp = new System.Windows.Forms.PictureBox();
            this.rbLocalBkp = new System.Windows.Forms.RadioButton();
            this.cmbLocalEncrypt = new System.Windows.Forms.ComboBox();
            this.pictLocalBkpHelp = new System.Windows.Forms.PictureBox();
            this.rbBothBackup = new System.Windows.Forms.RadioButton();
            this.lvwBkpDatabases = new global::UserControls.ListViewControl();
            this.lblBkpSize = new System.Windows.Forms.Label();
            this.lblBkpSizeValue = new System.Windows.Forms.Label();
            this.lblTotalSize = new System.Windows.Forms.Label();
            this.pnlBackupType = new System.Windows.Forms.Panel();
            this.lblBkpType = new System.Windows.Forms.Label();
            this.rbDiff = new System.Windows.Forms.RadioButton();
            this.pictDiffHelp = new System.Windows.Forms.PictureBox();
            this.rbInc = new System.Windows.Forms.RadioButton();
            this.pictIncHelp = new System.Windows.Forms.PictureBox();
            this.pnlProgress = new global::UserControls.BufferedPanel();
            this.lblDiskImgBkpProg = new System.Windows.Forms.Label();
            this.progressBarBkp = new global::UserControls.ProgressBar();
            this.lblBkpProgressPerc_BkpCtrl = new System.Windows.Forms.Label();
            this.pictpauseresume = new System.Windows.Forms.PictureBox();
            this.btnStop = new global::UserControls.CustomButton();
            this.lblDiskImgFilePath = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeElapsed = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.lblTimeElapsed_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeEstimated = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeRemaining = new System.Windows.Forms.Label();
            this.lblTimeRemaining_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_CompletedFiles = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCompletedFiles = new System.Windows.Forms.Label();
            this.lblCompletedFiles_Val = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_RemainingFiles = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRemainingFiles = new System.Windows.Forms.Label();
            this.lblRemainingFiles_Val = new System.Windows.Forms.Label();
            this.lblSQLLocalBkpPath = new System.Windows.Forms.Label();
            this.txtBackupDest = new System.Windows.Forms.TextBox();
            this.btnBrowsePath = new global::UserControls.CustomButton();
            this.btnSqlBkpSchNow = new global::UserControls.CustomButton();
            this.btnSaveBkpset = new global::UserControls.CustomButton();
            this.btnDeleteBkpset = new global::UserControls.CustomButton();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pnlSqlRestore = new System.Windows.Forms.Panel();
            this.LBLSELDBFILE = new System.Windows.Forms.Label();
            this.lvwRstDatabases = new global::UserControls.ListViewControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnBrowseDMP = new global::UserControls.CustomButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.bufferedPanel1 = new global::UserControls.BufferedPanel();
            this.LBLDBFILEDETAILS = new System.Windows.Forms.Label();
            this.LBLFILENAME = new System.Windows.Forms.Label();
            this.lblDMPFileName = new System.Windows.Forms.Label();
            this.LBLDATAFILE = new System.Windows.Forms.Label();
            this.txtDataFileName = new System.Windows.Forms.TextBox();
            this.LBLLOGFILE = new System.Windows.Forms.Label();
            this.txtLogFileName = new System.Windows.Forms.TextBox();
            this.bufferedPanel2 = new global::UserControls.BufferedPanel();
            this.LBLRESTOREDBDETAILS = new System.Windows.Forms.Label();
            this.LBLDBNAME = new System.Windows.Forms.Label();
            this.txtDatabaseName = new System.Windows.Forms.TextBox();
            this.LBLDATAFILELOC = new System.Windows.Forms.Label();
            this.txtRstDataFileName = new System.Windows.Forms.TextBox();
            this.btnDataBrowse = new global::UserControls.CustomButton();
            this.LBLTXNLOGLOC = new System.Windows.Forms.Label();
            this.txtRstLogFileName = new System.Windows.Forms.TextBox();
            this.btnLogBrowse = new global::UserControls.CustomButton();
            this.bufferedFlowLayoutPanel1 = new global::UserControls.BufferedFlowLayoutPanel();
            this.btnRestore = new global::UserControls.CustomButton();
            this.BTNVIEWERRORLOG = new global::UserControls.CustomButton();
            this.lblRestoreProgress = new System.Windows.Forms.Label();
            this.pnlProgressRestore = new global::UserControls.BufferedPanel();
            this.lblDiskImgFilePath_Restore = new System.Windows.Forms.Label();
            this.progressBarRestore = new global::UserControls.ProgressBar();
            this.lblResProgressPerc_BkpCtrl = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeElapsed_Restore = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeElapsed_Restore = new System.Windows.Forms.Label();
            this.lblTimeElapsed_Val_Restore = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_TimeEstimated_Restore = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeRemaining_Restore = new System.Windows.Forms.Label();
            this.lblTimeRemaining_Val_Restore = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_CompletedFiles_Restore = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCompletedFiles_Restore = new System.Windows.Forms.Label();
            this.lblCompletedFiles_Val_Restore = new System.Windows.Forms.Label();
            this.flow_DiskImgProg_RemainingFiles_Restore = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRemainingFiles_Restore = new System.Windows.Forms.Label();
            this.lblRemainingFiles_Val_Restore = new System.Windows.Forms.Label();
            this.flow_DiskImgRstProg_SizeRemaining = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSizeRemaining = new System.Windows.Forms.Label();
            this.tooltipLocalBkp = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtBoxToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlSqlServer.SuspendLayout();
            this.pnlSqlBackup.SuspendLayout();
            this.pnlBackupOptions.SuspendLayout();
            this.pnlBackupType.SuspendLayout();
            this.pnlProgress.SuspendLayout();
            this.pnlSqlRestore.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlProgressRestore.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlSqlServer
            //
            this.pnlSqlServer.Controls.Add(this.pnlSqlBackup);
            this.pnlSqlServer.Controls.Add(this.pnlSqlRestore);
            this.pnlSqlServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSqlServer.Name = "pnlSqlServer";
            //
            // pnlSqlBackup
            //
            this.pnlSqlBackup.Controls.Add(this.lblTopMessage);
            this.pnlSqlBackup.Controls.Add(this.pnlBackupOptions);
            this.pnlSqlBackup.Controls.Add(this.lvwBkpDatabases);
            this.pnlSqlBackup.Controls.Add(this.lblBkpSize);
            this.pnlSqlBackup.Controls.Add(this.lblBkpSizeValue);
            this.pnlSqlBackup.Controls.Add(this.lblTotalSize);
            this.pnlSqlBackup.Controls.Add(this.pnlBackupType);
            this.pnlSqlBackup.Controls.Add(this.pnlProgress);
            this.pnlSqlBackup.Controls.Add(this.lblSQLLocalBkpPath);
            this.pnlSqlBackup.Controls.Add(this.txtBackupDest);
            this.pnlSqlBackup.Controls.Add(this.btnBrowsePath);
            this.pnlSqlBackup.Controls.Add(this.btnSqlBkpSchNow);
            this.pnlSqlBackup.Controls.Add(this.btnSaveBkpset);
            this.pnlSqlBackup.Controls.Add(this.btnDeleteBkpset);
            this.pnlSqlBackup.Controls.Add(this.lblInfo);
            this.pnlSqlBackup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSqlBackup.Name = "pnlSqlBackup";
            this.pnlSqlBackup.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlSqlBackup_Paint);
            this.pnlSqlBackup.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlSqlBackup_MouseMove);
            //
            // lblTopMessage
            //
            this.lblTopMessage.AutoSize = true;
            this.lblTopMessage.Location = new System.Drawing.Point(20, 15);
            this.lblTopMessage.Name = "lblTopMessage";
            this.lblTopMessage.Text = "Select the SQL Server databases to back up.";
            //
            // pnlBackupOptions
            //
            this.pnlBackupOptions.Controls.Add(this.rbOnlineBkp);
            this.pnlBackupOptions.Controls.Add(this.pictOnlineBkpHelp);
            this.pnlBackupOptions.Controls.Add(this.rbLocalBkp);
            this.pnlBackupOptions.Controls.Add(this.cmbLocalEncrypt);
            this.pnlBackupOptions.Controls.Add(this.pictLocalBkpHelp);
            this.pnlBackupOptions.Controls.Add(this.rbBothBackup);
            this.pnlBackupOptions.Location = new System.Drawing.Point(20, 40);
            this.pnlBackupOptions.Name = "pnlBackupOptions";
            this.pnlBackupOptions.Size = new System.Drawing.Size(680, 30);
            //
            // rbOnlineBkp
            //
            this.rbOnlineBkp.AutoSize = true;
            this.rbOnlineBkp.Checked = true;
            this.rbOnlineBkp.Location = new System.Drawing.Point(0, 5);
            this.rbOnlineBkp.Name = "rbOnlineBkp";
            this.rbOnlineBkp.TabStop = true;
            this.rbOnlineBkp.Text = "Online backup";
            this.rbOnlineBkp.CheckedChanged += new System.EventHandler(this.rbOnlineBackup_CheckedChanged);
            //
            // pictOnlineBkpHelp
            //
            this.pictOnlineBkpHelp.Location = new System.Drawing.Point(115, 7);
            this.pictOnlineBkpHelp.Name = "pictOnlineBkpHelp";
            this.pictOnlineBkpHelp.Size = new System.Drawing.Size(16, 16);
            this.pictOnlineBkpHelp.Click += new System.EventHandler(this.pictOnlineBkpHelp_Click);
            //
            // rbLocalBkp
            //
            this.rbLocalBkp.AutoSize = true;
            this.rbLocalBkp.Location = new System.Drawing.Point(210, 5);
            this.rbLocalBkp.Name = "rbLocalBkp";
            this.rbLocalBkp.Text = "Local backup";
            this.rbLocalBkp.CheckedChanged += new System.EventHandler(this.rbLocalBackup_CheckedChanged);
            //
            // cmbLocalEncrypt
            //
            this.cmbLocalEncrypt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocalEncrypt.Items.AddRange(new object[] { "Not encrypted", "Encrypted" });
            this.cmbLocalEncrypt.Location = new System.Drawing.Point(320, 3);
            this.cmbLocalEncrypt.Name = "cmbLocalEncrypt";
            this.cmbLocalEncrypt.Size = new System.Drawing.Size(120, 21);
            this.cmbLocalEncrypt.SelectedIndexChanged += new System.EventHandler(this.cmbLocalEncrypt_SelectedIndexChanged);
            //
            // pictLocalBkpHelp
            //
            this.pictLocalBkpHelp.Location = new System.Drawing.Point(445, 7);
            this.pictLocalBkpHelp.Name = "pictLocalBkpHelp";
            this.pictLocalBkpHelp.Size = new System.Drawing.Size(16, 16);
            this.pictLocalBkpHelp.Click += new System.EventHandler(this.pictLocalBkpHelp_Click);
            //
            // rbBothBackup
            //
            this.rbBothBackup.AutoSize = true;
            this.rbBothBackup.Location = new System.Drawing.Point(520, 5);
            this.rbBothBackup.Name = "rbBothBackup";
            this.rbBothBackup.Text = "Both";
            //
            // lvwBkpDatabases
            //
            this.lvwBkpDatabases.Location = new System.Drawing.Point(20, 80);
            this.lvwBkpDatabases.Name = "lvwBkpDatabases";
            this.lvwBkpDatabases.Size = new System.Drawing.Size(680, 220);
            //
            // lblBkpSize
            //
            this.lblBkpSize.AutoSize = true;
            this.lblBkpSize.Location = new System.Drawing.Point(560, 305);
            this.lblBkpSize.Name = "lblBkpSize";
            this.lblBkpSize.Text = "Total size:";
            //
            // lblBkpSizeValue
            //
            this.lblBkpSizeValue.AutoSize = true;
            this.lblBkpSizeValue.Location = new System.Drawing.Point(640, 305);
            this.lblBkpSizeValue.Name = "lblBkpSizeValue";
            this.lblBkpSizeValue.Text = "0 B";
            //
            // lblTotalSize
            //
            this.lblTotalSize.Name = "lblTotalSize";
            this.lblTotalSize.Text = "TotalSize";
            this.lblTotalSize.Visible = false;
            //
            // pnlBackupType
            //
            this.pnlBackupType.Controls.Add(this.lblBkpType);
            this.pnlBackupType.Controls.Add(this.rbDiff);
            this.pnlBackupType.Controls.Add(this.pictDiffHelp);
            this.pnlBackupType.Controls.Add(this.rbInc);
            this.pnlBackupType.Controls.Add(this.pictIncHelp);
            this.pnlBackupType.Location = new System.Drawing.Point(16, 305);
            this.pnlBackupType.Name = "pnlBackupType";
            this.pnlBackupType.Size = new System.Drawing.Size(500, 28);
            //
            // lblBkpType
            //
            this.lblBkpType.AutoSize = true;
            this.lblBkpType.Location = new System.Drawing.Point(4, 6);
            this.lblBkpType.Name = "lblBkpType";
            this.lblBkpType.Text = "Backup type:";
            //
            // rbDiff
            //
            this.rbDiff.AutoSize = true;
            this.rbDiff.Checked = true;
            this.rbDiff.Location = new System.Drawing.Point(100, 4);
            this.rbDiff.Name = "rbDiff";
            this.rbDiff.TabStop = true;
            this.rbDiff.Text = "Differential";
            //
            // pictDiffHelp
            //
            this.pictDiffHelp.Location = new System.Drawing.Point(195, 6);
            this.pictDiffHelp.Name = "pictDiffHelp";
            this.pictDiffHelp.Size = new System.Drawing.Size(16, 16);
            this.pictDiffHelp.Click += new System.EventHandler(this.pictDiffHelp_Click);
            //
            // rbInc
            //
            this.rbInc.AutoSize = true;
            this.rbInc.Location = new System.Drawing.Point(240, 4);
            this.rbInc.Name = "rbInc";
            this.rbInc.Text = "Incremental (log)";
            //
            // pictIncHelp
            //
            this.pictIncHelp.Location = new System.Drawing.Point(370, 6);
            this.pictIncHelp.Name = "pictIncHelp";
            this.pictIncHelp.Size = new System.Drawing.Size(16, 16);
            this.pictIncHelp.Click += new System.EventHandler(this.pictIncHelp_Click);
            //
            // pnlProgress
            //
            this.pnlProgress.Controls.Add(this.lblDiskImgBkpProg);
            this.pnlProgress.Controls.Add(this.progressBarBkp);
            this.pnlProgress.Controls.Add(this.lblBkpProgressPerc_BkpCtrl);
            this.pnlProgress.Controls.Add(this.pictpauseresume);
            this.pnlProgress.Controls.Add(this.btnStop);
            this.pnlProgress.Controls.Add(this.lblDiskImgFilePath);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_TimeElapsed);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_TimeEstimated);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_CompletedFiles);
            this.pnlProgress.Controls.Add(this.flow_DiskImgProg_RemainingFiles);
            this.pnlProgress.Location = new System.Drawing.Point(20, 312);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(680, 90);
            this.pnlProgress.Visible = false;
            //
            // lblDiskImgBkpProg
            //
            this.lblDiskImgBkpProg.AutoSize = true;
            this.lblDiskImgBkpProg.Location = new System.Drawing.Point(0, 2);
            this.lblDiskImgBkpProg.Name = "lblDiskImgBkpProg";
            this.lblDiskImgBkpProg.Text = "SQL backup is in progress...";
            //
            // progressBarBkp
            //
            this.progressBarBkp.Location = new System.Drawing.Point(0, 22);
            this.progressBarBkp.Name = "progressBarBkp";
            this.progressBarBkp.Size = new System.Drawing.Size(540, 18);
            //
            // lblBkpProgressPerc_BkpCtrl
            //
            this.lblBkpProgressPerc_BkpCtrl.AutoSize = true;
            this.lblBkpProgressPerc_BkpCtrl.Location = new System.Drawing.Point(550, 24);
            this.lblBkpProgressPerc_BkpCtrl.Name = "lblBkpProgressPerc_BkpCtrl";
            this.lblBkpProgressPerc_BkpCtrl.Text = "0%";
            //
            // pictpauseresume
            //
            this.pictpauseresume.Location = new System.Drawing.Point(600, 22);
            this.pictpauseresume.Name = "pictpauseresume";
            this.pictpauseresume.Size = new System.Drawing.Size(18, 18);
            this.pictpauseresume.Click += new System.EventHandler(this.pic_PauseResume_Click);
            this.pictpauseresume.MouseHover += new System.EventHandler(this.Pictpauseresume_MouseHover);
            //
            // btnStop
            //
            this.btnStop.Location = new System.Drawing.Point(625, 19);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(55, 24);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            //
            // lblDiskImgFilePath
            //
            this.lblDiskImgFilePath.AutoEllipsis = true;
            this.lblDiskImgFilePath.Location = new System.Drawing.Point(0, 44);
            this.lblDiskImgFilePath.Name = "lblDiskImgFilePath";
            this.lblDiskImgFilePath.Size = new System.Drawing.Size(680, 16);
            //
            // flow_DiskImgProg_TimeElapsed
            //
            this.flow_DiskImgProg_TimeElapsed.AutoSize = true;
            this.flow_DiskImgProg_TimeElapsed.Controls.Add(this.lblTimeElapsed);
            this.flow_DiskImgProg_TimeElapsed.Controls.Add(this.lblTimeElapsed_Val);
            this.flow_DiskImgProg_TimeElapsed.Location = new System.Drawing.Point(0, 64);
            this.flow_DiskImgProg_TimeElapsed.Name = "flow_DiskImgProg_TimeElapsed";
            this.lblTimeElapsed.AutoSize = true;
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Text = "Time elapsed:";
            this.lblTimeElapsed_Val.AutoSize = true;
            this.lblTimeElapsed_Val.Name = "lblTimeElapsed_Val";
            this.lblTimeElapsed_Val.Text = "00:00:00";
            //
            // flow_DiskImgProg_TimeEstimated
            //
            this.flow_DiskImgProg_TimeEstimated.AutoSize = true;
            this.flow_DiskImgProg_TimeEstimated.Controls.Add(this.lblTimeRemaining);
            this.flow_DiskImgProg_TimeEstimated.Controls.Add(this.lblTimeRemaining_Val);
            this.flow_DiskImgProg_TimeEstimated.Location = new System.Drawing.Point(170, 64);
            this.flow_DiskImgProg_TimeEstimated.Name = "flow_DiskImgProg_TimeEstimated";
            this.lblTimeRemaining.AutoSize = true;
            this.lblTimeRemaining.Name = "lblTimeRemaining";
            this.lblTimeRemaining.Text = "Time left:";
            this.lblTimeRemaining_Val.AutoSize = true;
            this.lblTimeRemaining_Val.Name = "lblTimeRemaining_Val";
            //
            // flow_DiskImgProg_CompletedFiles
            //
            this.flow_DiskImgProg_CompletedFiles.AutoSize = true;
            this.flow_DiskImgProg_CompletedFiles.Controls.Add(this.lblCompletedFiles);
            this.flow_DiskImgProg_CompletedFiles.Controls.Add(this.lblCompletedFiles_Val);
            this.flow_DiskImgProg_CompletedFiles.Location = new System.Drawing.Point(340, 64);
            this.flow_DiskImgProg_CompletedFiles.Name = "flow_DiskImgProg_CompletedFiles";
            this.lblCompletedFiles.AutoSize = true;
            this.lblCompletedFiles.Name = "lblCompletedFiles";
            this.lblCompletedFiles.Text = "Backed up:";
            this.lblCompletedFiles_Val.AutoSize = true;
            this.lblCompletedFiles_Val.Name = "lblCompletedFiles_Val";
            //
            // flow_DiskImgProg_RemainingFiles
            //
            this.flow_DiskImgProg_RemainingFiles.AutoSize = true;
            this.flow_DiskImgProg_RemainingFiles.Controls.Add(this.lblRemainingFiles);
            this.flow_DiskImgProg_RemainingFiles.Controls.Add(this.lblRemainingFiles_Val);
            this.flow_DiskImgProg_RemainingFiles.Location = new System.Drawing.Point(510, 64);
            this.flow_DiskImgProg_RemainingFiles.Name = "flow_DiskImgProg_RemainingFiles";
            this.lblRemainingFiles.AutoSize = true;
            this.lblRemainingFiles.Name = "lblRemainingFiles";
            this.lblRemainingFiles.Text = "Remaining:";
            this.lblRemainingFiles_Val.AutoSize = true;
            this.lblRemainingFiles_Val.Name = "lblRemainingFiles_Val";
            //
            // lblSQLLocalBkpPath
            //
            this.lblSQLLocalBkpPath.AutoSize = true;
            this.lblSQLLocalBkpPath.Location = new System.Drawing.Point(20, 418);
            this.lblSQLLocalBkpPath.Name = "lblSQLLocalBkpPath";
            this.lblSQLLocalBkpPath.Text = "Local backup location:";
            //
            // txtBackupDest
            //
            this.txtBackupDest.Location = new System.Drawing.Point(160, 415);
            this.txtBackupDest.Name = "txtBackupDest";
            this.txtBackupDest.Size = new System.Drawing.Size(450, 20);
            this.txtBackupDest.MouseHover += new System.EventHandler(this.TextBox_MouseHover);
            this.txtBackupDest.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            //
            // btnBrowsePath
            //
            this.btnBrowsePath.Location = new System.Drawing.Point(620, 413);
            this.btnBrowsePath.Name = "btnBrowsePath";
            this.btnBrowsePath.Size = new System.Drawing.Size(80, 24);
            this.btnBrowsePath.Text = "Browse";
            this.btnBrowsePath.Click += new System.EventHandler(this.btnBrowsePath_Click);
            //
            // btnSqlBkpSchNow
            //
            this.btnSqlBkpSchNow.Location = new System.Drawing.Point(20, 455);
            this.btnSqlBkpSchNow.Name = "btnSqlBkpSchNow";
            this.btnSqlBkpSchNow.Size = new System.Drawing.Size(160, 28);
            this.btnSqlBkpSchNow.Text = "Schedule / Backup now";
            this.btnSqlBkpSchNow.Click += new System.EventHandler(this.btnSqlBkpSchNow_Click);
            //
            // btnSaveBkpset
            //
            this.btnSaveBkpset.Location = new System.Drawing.Point(520, 455);
            this.btnSaveBkpset.Name = "btnSaveBkpset";
            this.btnSaveBkpset.Size = new System.Drawing.Size(85, 28);
            this.btnSaveBkpset.Text = "Save";
            this.btnSaveBkpset.Visible = false;
            this.btnSaveBkpset.Click += new System.EventHandler(this.btnSaveBkpset_Click);
            //
            // btnDeleteBkpset
            //
            this.btnDeleteBkpset.Location = new System.Drawing.Point(615, 455);
            this.btnDeleteBkpset.Name = "btnDeleteBkpset";
            this.btnDeleteBkpset.Size = new System.Drawing.Size(85, 28);
            this.btnDeleteBkpset.Text = "Delete";
            this.btnDeleteBkpset.Visible = false;
            this.btnDeleteBkpset.Click += new System.EventHandler(this.btnDeleteBkpset_Click);
            //
            // lblInfo
            //
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(20, 495);
            this.lblInfo.Name = "lblInfo";
            //
            // pnlSqlRestore
            //
            this.pnlSqlRestore.Controls.Add(this.LBLSELDBFILE);
            this.pnlSqlRestore.Controls.Add(this.lvwRstDatabases);
            this.pnlSqlRestore.Controls.Add(this.btnBrowseDMP);
            this.pnlSqlRestore.Controls.Add(this.tableLayoutPanel1);
            this.pnlSqlRestore.Controls.Add(this.lblRestoreProgress);
            this.pnlSqlRestore.Controls.Add(this.pnlProgressRestore);
            this.pnlSqlRestore.Controls.Add(this.bufferedFlowLayoutPanel1);
            this.pnlSqlRestore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSqlRestore.Name = "pnlSqlRestore";
            this.pnlSqlRestore.Visible = false;
            //
            // LBLSELDBFILE
            //
            this.LBLSELDBFILE.AutoSize = true;
            this.LBLSELDBFILE.Location = new System.Drawing.Point(20, 15);
            this.LBLSELDBFILE.Name = "LBLSELDBFILE";
            this.LBLSELDBFILE.Text = "Select the database backup files (.dmp) to restore.";
            //
            // lvwRstDatabases
            //
            this.lvwRstDatabases.ContextMenuStrip = this.contextMenuStrip1;
            this.lvwRstDatabases.Location = new System.Drawing.Point(20, 40);
            this.lvwRstDatabases.Name = "lvwRstDatabases";
            this.lvwRstDatabases.Size = new System.Drawing.Size(700, 150);
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.deleteToolStripMenuItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            //
            // btnBrowseDMP
            //
            this.btnBrowseDMP.Location = new System.Drawing.Point(20, 195);
            this.btnBrowseDMP.Name = "btnBrowseDMP";
            this.btnBrowseDMP.Size = new System.Drawing.Size(110, 26);
            this.btnBrowseDMP.Text = "Add .dmp file";
            this.btnBrowseDMP.Click += new System.EventHandler(this.btnBrowseDMP_Click);
            //
            // tableLayoutPanel1: the chosen file's details, then where it is restored to
            //
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel1.Controls.Add(this.bufferedPanel1, 0, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.bufferedPanel1, 3);
            this.tableLayoutPanel1.Controls.Add(this.LBLFILENAME, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblDMPFileName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.LBLDATAFILE, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtDataFileName, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.LBLLOGFILE, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtLogFileName, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.bufferedPanel2, 0, 4);
            this.tableLayoutPanel1.SetColumnSpan(this.bufferedPanel2, 3);
            this.tableLayoutPanel1.Controls.Add(this.LBLDBNAME, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.txtDatabaseName, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.LBLDATAFILELOC, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.txtRstDataFileName, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.btnDataBrowse, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.LBLTXNLOGLOC, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.txtRstLogFileName, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.btnLogBrowse, 2, 7);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 228);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            for (int row = 0; row < 8; row++)
                this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(700, 216);
            //
            // bufferedPanel1, bufferedPanel2: the two headings
            //
            this.bufferedPanel1.Controls.Add(this.LBLDBFILEDETAILS);
            this.bufferedPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bufferedPanel1.Name = "bufferedPanel1";
            this.LBLDBFILEDETAILS.AutoSize = true;
            this.LBLDBFILEDETAILS.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            this.LBLDBFILEDETAILS.Location = new System.Drawing.Point(0, 6);
            this.LBLDBFILEDETAILS.Name = "LBLDBFILEDETAILS";
            this.LBLDBFILEDETAILS.Text = "Database backup file details";
            this.bufferedPanel2.Controls.Add(this.LBLRESTOREDBDETAILS);
            this.bufferedPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bufferedPanel2.Name = "bufferedPanel2";
            this.LBLRESTOREDBDETAILS.AutoSize = true;
            this.LBLRESTOREDBDETAILS.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            this.LBLRESTOREDBDETAILS.Location = new System.Drawing.Point(0, 6);
            this.LBLRESTOREDBDETAILS.Name = "LBLRESTOREDBDETAILS";
            this.LBLRESTOREDBDETAILS.Text = "Restore to";
            //
            // the file's details (read only)
            //
            this.LBLFILENAME.AutoSize = true;
            this.LBLFILENAME.Name = "LBLFILENAME";
            this.LBLFILENAME.Text = "File name:";
            this.lblDMPFileName.AutoSize = true;
            this.lblDMPFileName.Name = "lblDMPFileName";
            this.LBLDATAFILE.AutoSize = true;
            this.LBLDATAFILE.Name = "LBLDATAFILE";
            this.LBLDATAFILE.Text = "Data file:";
            this.txtDataFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDataFileName.Name = "txtDataFileName";
            this.txtDataFileName.ReadOnly = true;
            this.txtDataFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_AvoidKeyEvents);
            this.txtDataFileName.MouseHover += new System.EventHandler(this.TextBox_MouseHover);
            this.txtDataFileName.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            this.LBLLOGFILE.AutoSize = true;
            this.LBLLOGFILE.Name = "LBLLOGFILE";
            this.LBLLOGFILE.Text = "Transaction log file:";
            this.txtLogFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogFileName.Name = "txtLogFileName";
            this.txtLogFileName.ReadOnly = true;
            this.txtLogFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_AvoidKeyEvents);
            this.txtLogFileName.MouseHover += new System.EventHandler(this.TextBox_MouseHover);
            this.txtLogFileName.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            //
            // where it is restored to
            //
            this.LBLDBNAME.AutoSize = true;
            this.LBLDBNAME.Name = "LBLDBNAME";
            this.LBLDBNAME.Text = "Database name:";
            this.txtDatabaseName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.Leave += new System.EventHandler(this.txtDatabaseName_Leave);
            this.LBLDATAFILELOC.AutoSize = true;
            this.LBLDATAFILELOC.Name = "LBLDATAFILELOC";
            this.LBLDATAFILELOC.Text = "Data file location:";
            this.txtRstDataFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRstDataFileName.Name = "txtRstDataFileName";
            this.txtRstDataFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_AvoidKeyEvents);
            this.txtRstDataFileName.MouseHover += new System.EventHandler(this.TextBox_MouseHover);
            this.txtRstDataFileName.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            this.btnDataBrowse.Name = "btnDataBrowse";
            this.btnDataBrowse.Size = new System.Drawing.Size(80, 22);
            this.btnDataBrowse.Text = "Browse";
            this.btnDataBrowse.Click += new System.EventHandler(this.btnDataBrowse_Click);
            this.LBLTXNLOGLOC.AutoSize = true;
            this.LBLTXNLOGLOC.Name = "LBLTXNLOGLOC";
            this.LBLTXNLOGLOC.Text = "Transaction log location:";
            this.LBLTXNLOGLOC.Click += new System.EventHandler(this.LBLTXNLOGLOC_Click);
            this.txtRstLogFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRstLogFileName.Name = "txtRstLogFileName";
            this.txtRstLogFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_AvoidKeyEvents);
            this.txtRstLogFileName.MouseHover += new System.EventHandler(this.TextBox_MouseHover);
            this.txtRstLogFileName.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            this.btnLogBrowse.Name = "btnLogBrowse";
            this.btnLogBrowse.Size = new System.Drawing.Size(80, 22);
            this.btnLogBrowse.Text = "Browse";
            this.btnLogBrowse.Click += new System.EventHandler(this.btnLogBrowse_Click);
            //
            // bufferedFlowLayoutPanel1: restore and the error log
            //
            this.bufferedFlowLayoutPanel1.Controls.Add(this.btnRestore);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.BTNVIEWERRORLOG);
            this.bufferedFlowLayoutPanel1.Location = new System.Drawing.Point(135, 193);
            this.bufferedFlowLayoutPanel1.Name = "bufferedFlowLayoutPanel1";
            this.bufferedFlowLayoutPanel1.Size = new System.Drawing.Size(585, 34);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(110, 28);
            this.btnRestore.Text = "Restore";
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            this.BTNVIEWERRORLOG.Name = "BTNVIEWERRORLOG";
            this.BTNVIEWERRORLOG.Size = new System.Drawing.Size(130, 28);
            this.BTNVIEWERRORLOG.Text = "View error log";
            this.BTNVIEWERRORLOG.Visible = false;
            this.BTNVIEWERRORLOG.Click += new System.EventHandler(this.btnViewErrorLog_Click);
            //
            // lblRestoreProgress
            //
            this.lblRestoreProgress.AutoSize = true;
            this.lblRestoreProgress.Name = "lblRestoreProgress";
            this.lblRestoreProgress.Text = "Restore is in progress...";
            this.lblRestoreProgress.Visible = false;
            //
            // pnlProgressRestore
            //
            this.pnlProgressRestore.Controls.Add(this.lblDiskImgFilePath_Restore);
            this.pnlProgressRestore.Controls.Add(this.progressBarRestore);
            this.pnlProgressRestore.Controls.Add(this.lblResProgressPerc_BkpCtrl);
            this.pnlProgressRestore.Controls.Add(this.flow_DiskImgProg_TimeElapsed_Restore);
            this.pnlProgressRestore.Controls.Add(this.flow_DiskImgProg_TimeEstimated_Restore);
            this.pnlProgressRestore.Controls.Add(this.flow_DiskImgProg_CompletedFiles_Restore);
            this.pnlProgressRestore.Controls.Add(this.flow_DiskImgProg_RemainingFiles_Restore);
            this.pnlProgressRestore.Controls.Add(this.flow_DiskImgRstProg_SizeRemaining);
            this.pnlProgressRestore.Location = new System.Drawing.Point(20, 228);
            this.pnlProgressRestore.Name = "pnlProgressRestore";
            this.pnlProgressRestore.Size = new System.Drawing.Size(700, 90);
            this.pnlProgressRestore.Visible = false;
            this.lblDiskImgFilePath_Restore.AutoSize = true;
            this.lblDiskImgFilePath_Restore.Location = new System.Drawing.Point(0, 2);
            this.lblDiskImgFilePath_Restore.Name = "lblDiskImgFilePath_Restore";
            this.progressBarRestore.Location = new System.Drawing.Point(0, 22);
            this.progressBarRestore.Name = "progressBarRestore";
            this.progressBarRestore.Size = new System.Drawing.Size(600, 18);
            this.lblResProgressPerc_BkpCtrl.AutoSize = true;
            this.lblResProgressPerc_BkpCtrl.Location = new System.Drawing.Point(610, 24);
            this.lblResProgressPerc_BkpCtrl.Name = "lblResProgressPerc_BkpCtrl";
            this.lblResProgressPerc_BkpCtrl.Text = "0%";
            this.flow_DiskImgProg_TimeElapsed_Restore.AutoSize = true;
            this.flow_DiskImgProg_TimeElapsed_Restore.Controls.Add(this.lblTimeElapsed_Restore);
            this.flow_DiskImgProg_TimeElapsed_Restore.Controls.Add(this.lblTimeElapsed_Val_Restore);
            this.flow_DiskImgProg_TimeElapsed_Restore.Location = new System.Drawing.Point(0, 46);
            this.flow_DiskImgProg_TimeElapsed_Restore.Name = "flow_DiskImgProg_TimeElapsed_Restore";
            this.lblTimeElapsed_Restore.AutoSize = true;
            this.lblTimeElapsed_Restore.Name = "lblTimeElapsed_Restore";
            this.lblTimeElapsed_Restore.Text = "Time elapsed:";
            this.lblTimeElapsed_Val_Restore.AutoSize = true;
            this.lblTimeElapsed_Val_Restore.Name = "lblTimeElapsed_Val_Restore";
            this.flow_DiskImgProg_TimeEstimated_Restore.AutoSize = true;
            this.flow_DiskImgProg_TimeEstimated_Restore.Controls.Add(this.lblTimeRemaining_Restore);
            this.flow_DiskImgProg_TimeEstimated_Restore.Controls.Add(this.lblTimeRemaining_Val_Restore);
            this.flow_DiskImgProg_TimeEstimated_Restore.Location = new System.Drawing.Point(170, 46);
            this.flow_DiskImgProg_TimeEstimated_Restore.Name = "flow_DiskImgProg_TimeEstimated_Restore";
            this.lblTimeRemaining_Restore.AutoSize = true;
            this.lblTimeRemaining_Restore.Name = "lblTimeRemaining_Restore";
            this.lblTimeRemaining_Restore.Text = "Time left:";
            this.lblTimeRemaining_Val_Restore.AutoSize = true;
            this.lblTimeRemaining_Val_Restore.Name = "lblTimeRemaining_Val_Restore";
            this.flow_DiskImgProg_CompletedFiles_Restore.AutoSize = true;
            this.flow_DiskImgProg_CompletedFiles_Restore.Controls.Add(this.lblCompletedFiles_Restore);
            this.flow_DiskImgProg_CompletedFiles_Restore.Controls.Add(this.lblCompletedFiles_Val_Restore);
            this.flow_DiskImgProg_CompletedFiles_Restore.Location = new System.Drawing.Point(340, 46);
            this.flow_DiskImgProg_CompletedFiles_Restore.Name = "flow_DiskImgProg_CompletedFiles_Restore";
            this.lblCompletedFiles_Restore.AutoSize = true;
            this.lblCompletedFiles_Restore.Name = "lblCompletedFiles_Restore";
            this.lblCompletedFiles_Restore.Text = "Restored:";
            this.lblCompletedFiles_Val_Restore.AutoSize = true;
            this.lblCompletedFiles_Val_Restore.Name = "lblCompletedFiles_Val_Restore";
            this.flow_DiskImgProg_RemainingFiles_Restore.AutoSize = true;
            this.flow_DiskImgProg_RemainingFiles_Restore.Controls.Add(this.lblRemainingFiles_Restore);
            this.flow_DiskImgProg_RemainingFiles_Restore.Controls.Add(this.lblRemainingFiles_Val_Restore);
            this.flow_DiskImgProg_RemainingFiles_Restore.Location = new System.Drawing.Point(510, 46);
            this.flow_DiskImgProg_RemainingFiles_Restore.Name = "flow_DiskImgProg_RemainingFiles_Restore";
            this.lblRemainingFiles_Restore.AutoSize = true;
            this.lblRemainingFiles_Restore.Name = "lblRemainingFiles_Restore";
            this.lblRemainingFiles_Restore.Text = "Remaining:";
            this.lblRemainingFiles_Val_Restore.AutoSize = true;
            this.lblRemainingFiles_Val_Restore.Name = "lblRemainingFiles_Val_Restore";
            this.flow_DiskImgRstProg_SizeRemaining.AutoSize = true;
            this.flow_DiskImgRstProg_SizeRemaining.Controls.Add(this.label1);
            this.flow_DiskImgRstProg_SizeRemaining.Controls.Add(this.lblSizeRemaining);
            this.flow_DiskImgRstProg_SizeRemaining.Location = new System.Drawing.Point(0, 66);
            this.flow_DiskImgRstProg_SizeRemaining.Name = "flow_DiskImgRstProg_SizeRemaining";
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.Text = "Size remaining:";
            this.lblSizeRemaining.AutoSize = true;
            this.lblSizeRemaining.Name = "lblSizeRemaining";
            //
            // SQLServerControl
            //
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlSqlServer);
            this.Name = "SQLServerControl";
            this.Size = new System.Drawing.Size(740, 545);
            this.pnlSqlServer.ResumeLayout(false);
            this.pnlSqlBackup.ResumeLayout(false);
            this.pnlSqlBackup.PerformLayout();
            this.pnlBackupOptions.ResumeLayout(false);
            this.pnlBackupOptions.PerformLayout();
            this.pnlBackupType.ResumeLayout(false);
            this.pnlBackupType.PerformLayout();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.pnlSqlRestore.ResumeLayout(false);
            this.pnlSqlRestore.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlProgressRestore.ResumeLayout(false);
            this.pnlProgressRestore.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
