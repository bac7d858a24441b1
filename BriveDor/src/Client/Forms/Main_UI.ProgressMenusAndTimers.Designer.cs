namespace Client.Forms
{
    public partial class Main_UI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Continues InitializeComponent after pic_TabSeparator2's location: the progress panels
        /// of the left pane, the context menus and their items, the timers, tooltips, the
        /// visual-help overlays, the caption strip and the verification panel.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main_UI));
            this.pic_TabSeparator2.Name = "pic_TabSeparator2";
            this.pic_TabSeparator2.Size = new System.Drawing.Size(177, 1);
            this.pic_TabSeparator2.TabIndex = 1;
            this.pic_TabSeparator2.TabStop = false;
            // 
            // pic_TabSeparator1
            // 
            this.pic_TabSeparator1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pic_TabSeparator1.Location = new System.Drawing.Point(4, 6);
            this.pic_TabSeparator1.Name = "pic_TabSeparator1";
            this.pic_TabSeparator1.Size = new System.Drawing.Size(177, 1);
            this.pic_TabSeparator1.TabIndex = 0;
            this.pic_TabSeparator1.TabStop = false;
            // 
            // pnl_BkpMainUI_Progress
            // 
            this.pnl_BkpMainUI_Progress.BackColor = System.Drawing.Color.Transparent;
            this.pnl_BkpMainUI_Progress.Controls.Add(this.lbl_BkpPerctDispaly);
            this.pnl_BkpMainUI_Progress.Controls.Add(this.pictBackupPauseRes);
            this.pnl_BkpMainUI_Progress.Controls.Add(this.pictStopBackup);
            this.pnl_BkpMainUI_Progress.Controls.Add(this.pic_ShowBkPrgs);
            this.pnl_BkpMainUI_Progress.Controls.Add(this.lbl_BkpMsgDisplay);
            this.pnl_BkpMainUI_Progress.Controls.Add(this.pic_TabSeperator);
            this.pnl_BkpMainUI_Progress.Location = new System.Drawing.Point(4, 455);
            this.pnl_BkpMainUI_Progress.Name = "pnl_BkpMainUI_Progress";
            this.pnl_BkpMainUI_Progress.Size = new System.Drawing.Size(185, 72);
            this.pnl_BkpMainUI_Progress.TabIndex = 14;
            this.pnl_BkpMainUI_Progress.Visible = false;
            // 
            // lbl_BkpPerctDispaly
            // 
            this.lbl_BkpPerctDispaly.BackColor = System.Drawing.Color.Transparent;
            this.lbl_BkpPerctDispaly.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_BkpPerctDispaly.AutoSize = true;
            this.lbl_BkpPerctDispaly.ForeColor = System.Drawing.Color.White;
            this.lbl_BkpPerctDispaly.Location = new System.Drawing.Point(8, 42);
            this.lbl_BkpPerctDispaly.Name = "lbl_BkpPerctDispaly";
            this.lbl_BkpPerctDispaly.Size = new System.Drawing.Size(60, 15);
            this.lbl_BkpPerctDispaly.TabIndex = 3;
            this.lbl_BkpPerctDispaly.Text = "0%";
            // 
            // pictBackupPauseRes
            // 
            this.pictBackupPauseRes.BackColor = System.Drawing.Color.Transparent;
            this.pictBackupPauseRes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictBackupPauseRes.Image = global::Backup.Properties.Resources.pause_btn;
            this.pictBackupPauseRes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictBackupPauseRes.Visible = false;
            this.pictBackupPauseRes.Location = new System.Drawing.Point(120, 40);
            this.pictBackupPauseRes.Name = "pictBackupPauseRes";
            this.pictBackupPauseRes.Size = new System.Drawing.Size(16, 16);
            this.pictBackupPauseRes.TabIndex = 2;
            this.pictBackupPauseRes.TabStop = false;
            // 
            // pictStopBackup
            // 
            this.pictStopBackup.BackColor = System.Drawing.Color.Transparent;
            this.pictStopBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictStopBackup.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictStopBackup.Visible = false;
            this.pictStopBackup.Location = new System.Drawing.Point(142, 40);
            this.pictStopBackup.Name = "pictStopBackup";
            this.pictStopBackup.Size = new System.Drawing.Size(16, 16);
            this.pictStopBackup.TabIndex = 1;
            this.pictStopBackup.TabStop = false;
            // 
            // pic_ShowBkPrgs
            // 
            this.pic_ShowBkPrgs.BackColor = System.Drawing.Color.Transparent;
            this.pic_ShowBkPrgs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_ShowBkPrgs.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_ShowBkPrgs.Location = new System.Drawing.Point(164, 40);
            this.pic_ShowBkPrgs.Name = "pic_ShowBkPrgs";
            this.pic_ShowBkPrgs.Size = new System.Drawing.Size(16, 16);
            this.pic_ShowBkPrgs.TabIndex = 4;
            this.pic_ShowBkPrgs.TabStop = false;
            this.pic_ShowBkPrgs.Click += new System.EventHandler(this.pic_ShowBkPrgs_Click);
            this.pic_ShowBkPrgs.MouseHover += new System.EventHandler(this.pic_ShowBkPrgs_MouseHover);
            // 
            // lbl_BkpMsgDisplay
            // 
            this.lbl_BkpMsgDisplay.BackColor = System.Drawing.Color.Transparent;
            this.lbl_BkpMsgDisplay.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_BkpMsgDisplay.ForeColor = System.Drawing.Color.White;
            this.lbl_BkpMsgDisplay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_BkpMsgDisplay.Location = new System.Drawing.Point(8, 14);
            this.lbl_BkpMsgDisplay.Name = "lbl_BkpMsgDisplay";
            this.lbl_BkpMsgDisplay.Size = new System.Drawing.Size(170, 28);
            this.lbl_BkpMsgDisplay.TabIndex = 0;
            this.lbl_BkpMsgDisplay.Text = "Backup in progress...";
            this.lbl_BkpMsgDisplay.Click += new System.EventHandler(this.pic_ShowBkPrgs_Click);
            // 
            // pic_TabSeperator
            // 
            this.pic_TabSeperator.BackColor = System.Drawing.Color.Transparent;
            this.pic_TabSeperator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_TabSeperator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pic_TabSeperator.Location = new System.Drawing.Point(4, 2);
            this.pic_TabSeperator.Name = "pic_TabSeperator";
            this.pic_TabSeperator.Size = new System.Drawing.Size(177, 1);
            this.pic_TabSeperator.TabIndex = 5;
            this.pic_TabSeperator.TabStop = false;
            // 
            // lbl_TabControlPatch
            // 
            this.lbl_TabControlPatch.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TabControlPatch.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_TabControlPatch.BackColor = System.Drawing.Color.White;
            this.lbl_TabControlPatch.Location = new System.Drawing.Point(188, 112);
            this.lbl_TabControlPatch.Name = "lbl_TabControlPatch";
            this.lbl_TabControlPatch.Size = new System.Drawing.Size(3, 30);
            this.lbl_TabControlPatch.TabIndex = 15;
            this.lbl_TabControlPatch.Text = "";
            // 
            // Menu_Restore
            // 
            this.Menu_Restore.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_RefreshFolder,
            this.searchToolStripMenuItem,
            this.shareToolStripMenuItem,
            this.mnu_Rename,
            this.mnu_GetFolderSize,
            this.mnu_RestoreVersions,
            this.mnu_Version,
            this.mnu_CreateFolder,
            this.mnu_Reindex,
            this.mnu_RecreateDB});
            this.Menu_Restore.Name = "Menu_Restore";
            this.Menu_Restore.Size = new System.Drawing.Size(194, 202);
            this.Menu_Restore.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Restore_Opening);
            // 
            // mnu_RefreshFolder
            // 
            this.mnu_RefreshFolder.Name = "mnu_RefreshFolder";
            this.mnu_RefreshFolder.Size = new System.Drawing.Size(193, 22);
            this.mnu_RefreshFolder.Text = "Refresh";
            this.mnu_RefreshFolder.Image = global::Backup.Properties.Resources.blueTheme_refresh_icon;
            this.mnu_RefreshFolder.Click += new System.EventHandler(this.mnu_RefreshFolder_Click);
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.searchToolStripMenuItem.Text = "Search";
            this.searchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_SearchTextBox});
            // 
            // mnu_SearchTextBox
            // 
            this.mnu_SearchTextBox.Font = new System.Drawing.Font("Arial", 9F);
            this.mnu_SearchTextBox.Name = "mnu_SearchTextBox";
            this.mnu_SearchTextBox.Size = new System.Drawing.Size(150, 23);
            this.mnu_SearchTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mnu_SearchTextBox_KeyPress);
            // 
            // shareToolStripMenuItem
            // 
            this.shareToolStripMenuItem.Name = "shareToolStripMenuItem";
            this.shareToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.shareToolStripMenuItem.Text = "Share";
            this.shareToolStripMenuItem.Click += new System.EventHandler(this.shareToolStripMenuItem_Click);
            // 
            // mnu_Rename
            // 
            this.mnu_Rename.Name = "mnu_Rename";
            this.mnu_Rename.Size = new System.Drawing.Size(193, 22);
            this.mnu_Rename.Text = "Rename";
            this.mnu_Rename.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_RenameTextbox});
            this.mnu_Rename.MouseHover += new System.EventHandler(this.mnu_Rename_MouseHover);
            // 
            // mnu_RenameTextbox
            // 
            this.mnu_RenameTextbox.Font = new System.Drawing.Font("Arial", 9F);
            this.mnu_RenameTextbox.Name = "mnu_RenameTextbox";
            this.mnu_RenameTextbox.Size = new System.Drawing.Size(150, 23);
            this.mnu_RenameTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mnu_RenameTextbox_KeyPress);
            this.mnu_RenameTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mnu_TextBox_KeyPressed);
            this.mnu_RenameTextbox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mnu_TextBox_KeyUp);
            this.mnu_RenameTextbox.VisibleChanged += new System.EventHandler(this.mnu_RenameTextbox_VisibleChanged);
            // 
            // mnu_GetFolderSize
            // 
            this.mnu_GetFolderSize.Name = "mnu_GetFolderSize";
            this.mnu_GetFolderSize.Size = new System.Drawing.Size(193, 22);
            this.mnu_GetFolderSize.Text = "Get Folder Size";
            this.mnu_GetFolderSize.Click += new System.EventHandler(this.mnu_GetFolderSize_Click);
            // 
            // mnu_RestoreVersions
            // 
            this.mnu_RestoreVersions.Name = "mnu_RestoreVersions";
            this.mnu_RestoreVersions.Size = new System.Drawing.Size(193, 22);
            this.mnu_RestoreVersions.Text = "Restore Versions";
            this.mnu_RestoreVersions.Image = global::Backup.Properties.Resources.restore_version_tiny_icon;
            this.mnu_RestoreVersions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.latestToolStripMenuItem,
            this.secondLastToolStripMenuItem,
            this.thirdLastToolStripMenuItem,
            this.versionsCombo});
            // 
            // latestToolStripMenuItem
            // 
            this.latestToolStripMenuItem.Name = "latestToolStripMenuItem";
            this.latestToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.latestToolStripMenuItem.Text = "Most Recent";
            this.latestToolStripMenuItem.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.latestToolStripMenuItem.Tag = "0";
            this.latestToolStripMenuItem.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // secondLastToolStripMenuItem
            // 
            this.secondLastToolStripMenuItem.Name = "secondLastToolStripMenuItem";
            this.secondLastToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.secondLastToolStripMenuItem.Text = "2nd Most Recent";
            this.secondLastToolStripMenuItem.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.secondLastToolStripMenuItem.Tag = "1";
            this.secondLastToolStripMenuItem.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // thirdLastToolStripMenuItem
            // 
            this.thirdLastToolStripMenuItem.Name = "thirdLastToolStripMenuItem";
            this.thirdLastToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.thirdLastToolStripMenuItem.Text = "3rd Most Recent";
            this.thirdLastToolStripMenuItem.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.thirdLastToolStripMenuItem.Tag = "2";
            this.thirdLastToolStripMenuItem.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // versionsCombo
            // 
            this.versionsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.versionsCombo.Name = "versionsCombo";
            this.versionsCombo.Size = new System.Drawing.Size(121, 23);
            this.versionsCombo.SelectedIndexChanged += new System.EventHandler(this.versionsCombo_SelectedIndexChanged);
            // 
            // mnu_Version
            // 
            this.mnu_Version.Name = "mnu_Version";
            this.mnu_Version.Size = new System.Drawing.Size(193, 22);
            this.mnu_Version.Text = "Versions";
            this.mnu_Version.Click += new System.EventHandler(this.mnu_Version_Click);
            // 
            // mnu_CreateFolder
            // 
            this.mnu_CreateFolder.Name = "mnu_CreateFolder";
            this.mnu_CreateFolder.Size = new System.Drawing.Size(193, 22);
            this.mnu_CreateFolder.Text = "Create Folder";
            this.mnu_CreateFolder.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_CreateDirTextbox});
            this.mnu_CreateFolder.Click += new System.EventHandler(this.mnu_CreateFolder_Click);
            // 
            // mnu_CreateDirTextbox
            // 
            this.mnu_CreateDirTextbox.Font = new System.Drawing.Font("Arial", 9F);
            this.mnu_CreateDirTextbox.Name = "mnu_CreateDirTextbox";
            this.mnu_CreateDirTextbox.Size = new System.Drawing.Size(150, 23);
            this.mnu_CreateDirTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mnu_CreateDirTextbox_KeyPress);
            this.mnu_CreateDirTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mnu_TextBox_KeyPressed);
            this.mnu_CreateDirTextbox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mnu_TextBox_KeyUp);
            // 
            // mnu_Reindex
            // 
            this.mnu_Reindex.Name = "mnu_Reindex";
            this.mnu_Reindex.Size = new System.Drawing.Size(193, 22);
            this.mnu_Reindex.Text = "Reindex";
            this.mnu_Reindex.Image = ((System.Drawing.Image)(resources.GetObject("mnu_Reindex.Image")));
            this.mnu_Reindex.Click += new System.EventHandler(this.mnu_Reindex_Click);
            // 
            // imageListFilesDir
            // 
            this.imageListFilesDir.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListFilesDir.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListFilesDir.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Menu_Search
            // 
            this.Menu_Search.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSearchShare,
            this.mnuSearchVersion,
            this.mnuSearchFolderInfo});
            this.Menu_Search.Name = "Menu_Search";
            this.Menu_Search.Size = new System.Drawing.Size(194, 70);
            this.Menu_Search.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Search_Opening);
            // 
            // mnuSearchShare
            // 
            this.mnuSearchShare.Name = "mnuSearchShare";
            this.mnuSearchShare.Size = new System.Drawing.Size(193, 22);
            this.mnuSearchShare.Text = "Share";
            this.mnuSearchShare.Click += new System.EventHandler(this.mnuSearchShare_Click);
            // 
            // mnuSearchVersion
            // 
            this.mnuSearchVersion.Name = "mnuSearchVersion";
            this.mnuSearchVersion.Size = new System.Drawing.Size(193, 22);
            this.mnuSearchVersion.Text = "Versions";
            this.mnuSearchVersion.Click += new System.EventHandler(this.mnuSearchVersion_Click);
            // 
            // mnuSearchFolderInfo
            // 
            this.mnuSearchFolderInfo.Name = "mnuSearchFolderInfo";
            this.mnuSearchFolderInfo.Size = new System.Drawing.Size(193, 22);
            this.mnuSearchFolderInfo.Text = "Folder Size";
            this.mnuSearchFolderInfo.Click += new System.EventHandler(this.mnuSearchFolderInfo_Click);
            // 
            // pnl_MainUI_ProgRest
            // 
            this.pnl_MainUI_ProgRest.BackColor = System.Drawing.Color.Transparent;
            this.pnl_MainUI_ProgRest.Controls.Add(this.pictRestorePauseRes);
            this.pnl_MainUI_ProgRest.Controls.Add(this.pictStopRestore);
            this.pnl_MainUI_ProgRest.Controls.Add(this.lbl_RestPercDispaly);
            this.pnl_MainUI_ProgRest.Controls.Add(this.pic_ShowRestPrgs1);
            this.pnl_MainUI_ProgRest.Controls.Add(this.lbl_RestMsgDisplay);
            this.pnl_MainUI_ProgRest.Controls.Add(this.pictureBox7);
            this.pnl_MainUI_ProgRest.Location = new System.Drawing.Point(4, 380);
            this.pnl_MainUI_ProgRest.Name = "pnl_MainUI_ProgRest";
            this.pnl_MainUI_ProgRest.Size = new System.Drawing.Size(185, 72);
            this.pnl_MainUI_ProgRest.TabIndex = 16;
            this.pnl_MainUI_ProgRest.Visible = false;
            // 
            // pictRestorePauseRes
            // 
            this.pictRestorePauseRes.BackColor = System.Drawing.Color.Transparent;
            this.pictRestorePauseRes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictRestorePauseRes.Image = global::Backup.Properties.Resources.pause_btn;
            this.pictRestorePauseRes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictRestorePauseRes.Visible = false;
            this.pictRestorePauseRes.Location = new System.Drawing.Point(120, 40);
            this.pictRestorePauseRes.Name = "pictRestorePauseRes";
            this.pictRestorePauseRes.Size = new System.Drawing.Size(16, 16);
            this.pictRestorePauseRes.TabIndex = 2;
            this.pictRestorePauseRes.TabStop = false;
            // 
            // pictStopRestore
            // 
            this.pictStopRestore.BackColor = System.Drawing.Color.Transparent;
            this.pictStopRestore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictStopRestore.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictStopRestore.Visible = false;
            this.pictStopRestore.Location = new System.Drawing.Point(142, 40);
            this.pictStopRestore.Name = "pictStopRestore";
            this.pictStopRestore.Size = new System.Drawing.Size(16, 16);
            this.pictStopRestore.TabIndex = 1;
            this.pictStopRestore.TabStop = false;
            // 
            // lbl_RestPercDispaly
            // 
            this.lbl_RestPercDispaly.BackColor = System.Drawing.Color.Transparent;
            this.lbl_RestPercDispaly.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_RestPercDispaly.AutoSize = true;
            this.lbl_RestPercDispaly.ForeColor = System.Drawing.Color.White;
            this.lbl_RestPercDispaly.Location = new System.Drawing.Point(8, 42);
            this.lbl_RestPercDispaly.Name = "lbl_RestPercDispaly";
            this.lbl_RestPercDispaly.Size = new System.Drawing.Size(60, 15);
            this.lbl_RestPercDispaly.TabIndex = 3;
            this.lbl_RestPercDispaly.Text = "0%";
            // 
            // pic_ShowRestPrgs1
            // 
            this.pic_ShowRestPrgs1.BackColor = System.Drawing.Color.Transparent;
            this.pic_ShowRestPrgs1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_ShowRestPrgs1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_ShowRestPrgs1.Location = new System.Drawing.Point(164, 40);
            this.pic_ShowRestPrgs1.Name = "pic_ShowRestPrgs1";
            this.pic_ShowRestPrgs1.Size = new System.Drawing.Size(16, 16);
            this.pic_ShowRestPrgs1.TabIndex = 4;
            this.pic_ShowRestPrgs1.TabStop = false;
            this.pic_ShowRestPrgs1.Click += new System.EventHandler(this.pic_ShowRestPrgs1_Click);
            this.pic_ShowRestPrgs1.MouseHover += new System.EventHandler(this.pic_ShowRestPrgs1_MouseHover);
            // 
            // lbl_RestMsgDisplay
            // 
            this.lbl_RestMsgDisplay.BackColor = System.Drawing.Color.Transparent;
            this.lbl_RestMsgDisplay.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_RestMsgDisplay.ForeColor = System.Drawing.Color.White;
            this.lbl_RestMsgDisplay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_RestMsgDisplay.Location = new System.Drawing.Point(8, 14);
            this.lbl_RestMsgDisplay.Name = "lbl_RestMsgDisplay";
            this.lbl_RestMsgDisplay.Size = new System.Drawing.Size(170, 28);
            this.lbl_RestMsgDisplay.TabIndex = 0;
            this.lbl_RestMsgDisplay.Text = "Restore in progress...";
            this.lbl_RestMsgDisplay.Click += new System.EventHandler(this.pic_ShowRestPrgs1_Click);
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictureBox7.Location = new System.Drawing.Point(4, 2);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(177, 1);
            this.pictureBox7.TabIndex = 5;
            this.pictureBox7.TabStop = false;
            // 
            // timer_BkpProgress
            // 
            this.timer_BkpProgress.Interval = 1000;
            // 
            // lblSearchPath
            // 
            this.lblSearchPath.BackColor = System.Drawing.Color.Transparent;
            this.lblSearchPath.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSearchPath.AutoEllipsis = true;
            this.lblSearchPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(84)))), ((int)(((byte)(98)))));
            this.lblSearchPath.Visible = false;
            this.lblSearchPath.Location = new System.Drawing.Point(210, 112);
            this.lblSearchPath.Name = "lblSearchPath";
            this.lblSearchPath.Size = new System.Drawing.Size(500, 15);
            this.lblSearchPath.TabIndex = 17;
            this.lblSearchPath.Text = "";
            // 
            // Menu_Local
            // 
            this.Menu_Local.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_LocalRefresh,
            this.mnu_ExcludeItem,
            this.mnu_CreateDir});
            this.Menu_Local.Name = "Menu_Local";
            this.Menu_Local.Size = new System.Drawing.Size(194, 70);
            this.Menu_Local.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Local_Opening);
            // 
            // mnu_LocalRefresh
            // 
            this.mnu_LocalRefresh.Name = "mnu_LocalRefresh";
            this.mnu_LocalRefresh.Size = new System.Drawing.Size(193, 22);
            this.mnu_LocalRefresh.Text = "Refresh";
            this.mnu_LocalRefresh.Image = global::Backup.Properties.Resources.blueTheme_refresh_icon;
            // 
            // mnu_ExcludeItem
            // 
            this.mnu_ExcludeItem.Name = "mnu_ExcludeItem";
            this.mnu_ExcludeItem.Size = new System.Drawing.Size(193, 22);
            this.mnu_ExcludeItem.Text = "Exclude";
            // 
            // mnu_CreateDir
            // 
            this.mnu_CreateDir.Name = "mnu_CreateDir";
            this.mnu_CreateDir.Size = new System.Drawing.Size(193, 22);
            this.mnu_CreateDir.Text = "Create Folder";
            this.mnu_CreateDir.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_txtBoxCreateDir});
            this.mnu_CreateDir.MouseHover += new System.EventHandler(this.mnu_CreateDir_MouseHover);
            // 
            // mnu_txtBoxCreateDir
            // 
            this.mnu_txtBoxCreateDir.Font = new System.Drawing.Font("Arial", 9F);
            this.mnu_txtBoxCreateDir.Name = "mnu_txtBoxCreateDir";
            this.mnu_txtBoxCreateDir.Size = new System.Drawing.Size(150, 23);
            // 
            // timer_RestoreProgress
            // 
            this.timer_RestoreProgress.Interval = 1000;
            this.timer_RestoreProgress.Tick += new System.EventHandler(this.timer_RestoreProgress_Tick);
            // 
            // pic_Back
            // 
            this.pic_Back.BackColor = System.Drawing.Color.Transparent;
            this.pic_Back.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_Back.Visible = false;
            this.pic_Back.Location = new System.Drawing.Point(12, 112);
            this.pic_Back.Name = "pic_Back";
            this.pic_Back.Size = new System.Drawing.Size(24, 24);
            this.pic_Back.TabIndex = 18;
            this.pic_Back.TabStop = false;
            this.pic_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_Back_MouseDown);
            this.pic_Back.MouseHover += new System.EventHandler(this.pic_Back_MouseHover);
            this.pic_Back.MouseLeave += new System.EventHandler(this.pic_Back_MouseLeave);
            this.pic_Back.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_Back_MouseUp);
            // 
            // pic_Logo
            // 
            this.pic_Logo.BackColor = System.Drawing.Color.Transparent;
            this.pic_Logo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_Logo.Location = new System.Drawing.Point(20, 20);
            this.pic_Logo.Name = "pic_Logo";
            this.pic_Logo.Size = new System.Drawing.Size(160, 50);
            this.pic_Logo.TabIndex = 19;
            this.pic_Logo.TabStop = false;
            this.pic_Logo.Click += new System.EventHandler(this.pic_Logo_Click);
            this.pic_Logo.MouseHover += new System.EventHandler(this.pic_Logo_MouseHover);
            this.pic_Logo.MouseLeave += new System.EventHandler(this.pic_Logo_MouseLeave);
            // 
            // timer_Message
            // 
            this.timer_Message.Interval = 5000;
            this.timer_Message.Tick += new System.EventHandler(this.timer_Message_Tick);
            // 
            // mnu_Empty
            // 
            this.mnu_Empty.Name = "mnu_Empty";
            this.mnu_Empty.Size = new System.Drawing.Size(61, 4);
            // 
            // timer_BackupMsg
            // 
            this.timer_BackupMsg.Interval = 3000;
            this.timer_BackupMsg.Tick += new System.EventHandler(this.timer_BackupMsg_Tick);
            // 
            // timer_SchStatus
            // 
            this.timer_SchStatus.Interval = 60000;
            this.timer_SchStatus.Tick += new System.EventHandler(this.timer_SchStatus_Tick);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(150, 15);
            this.label7.TabIndex = 0;
            this.label7.Text = "label7";
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.label8);
            this.splitContainer3.Panel1.Controls.Add(this.treeControl1);
            this.splitContainer3.Panel1.Controls.Add(this.panel1);
            this.splitContainer3.Panel2.Controls.Add(this.listViewControl2);
            this.splitContainer3.Panel2.Controls.Add(this.panel2);
            this.splitContainer3.Size = new System.Drawing.Size(780, 420);
            this.splitContainer3.SplitterDistance = 360;
            this.splitContainer3.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label8.Dock = System.Windows.Forms.DockStyle.Top;
            this.label8.Location = new System.Drawing.Point(0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(360, 20);
            this.label8.TabIndex = 0;
            this.label8.Text = "My Computer";
            // 
            // treeControl1
            // 
            this.treeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeControl1.Location = new System.Drawing.Point(0, 20);
            this.treeControl1.Name = "treeControl1";
            this.treeControl1.Size = new System.Drawing.Size(360, 360);
            this.treeControl1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.pictureBox6);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 380);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 40);
            this.panel1.TabIndex = 2;
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(30, 12);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(300, 15);
            this.label9.TabIndex = 0;
            this.label9.Text = "";
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox6.Location = new System.Drawing.Point(6, 10);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(20, 20);
            this.pictureBox6.TabIndex = 1;
            this.pictureBox6.TabStop = false;
            // 
            // listViewControl2
            // 
            this.listViewControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewControl2.Location = new System.Drawing.Point(0, 0);
            this.listViewControl2.Name = "listViewControl2";
            this.listViewControl2.Size = new System.Drawing.Size(416, 340);
            this.listViewControl2.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.bufferedPanel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 340);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(416, 80);
            this.panel2.TabIndex = 1;
            // 
            // bufferedPanel1
            // 
            this.bufferedPanel1.Controls.Add(this.pictureBox8);
            this.bufferedPanel1.Controls.Add(this.progressBar1);
            this.bufferedPanel1.Controls.Add(this.pictureBox9);
            this.bufferedPanel1.Controls.Add(this.checkBox1);
            this.bufferedPanel1.Controls.Add(this.label10);
            this.bufferedPanel1.Controls.Add(this.label12);
            this.bufferedPanel1.Controls.Add(this.label13);
            this.bufferedPanel1.Controls.Add(this.label14);
            this.bufferedPanel1.Controls.Add(this.label15);
            this.bufferedPanel1.Controls.Add(this.pictureBox11);
            this.bufferedPanel1.Controls.Add(this.pictureBox14);
            this.bufferedPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bufferedPanel1.Location = new System.Drawing.Point(0, 0);
            this.bufferedPanel1.Name = "bufferedPanel1";
            this.bufferedPanel1.Size = new System.Drawing.Size(416, 80);
            this.bufferedPanel1.TabIndex = 0;
            // 
            // pictureBox8
            // 
            this.pictureBox8.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox8.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox8.Image = global::Backup.Properties.Resources.pause_btn;
            this.pictureBox8.Location = new System.Drawing.Point(380, 6);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(16, 16);
            this.pictureBox8.TabIndex = 0;
            this.pictureBox8.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(10, 28);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(396, 10);
            this.progressBar1.TabIndex = 1;
            // 
            // pictureBox9
            // 
            this.pictureBox9.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox9.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox9.Location = new System.Drawing.Point(360, 6);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new System.Drawing.Size(16, 16);
            this.pictureBox9.TabIndex = 2;
            this.pictureBox9.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Text = "Auto pause";
            this.checkBox1.Location = new System.Drawing.Point(10, 50);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(150, 20);
            this.checkBox1.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(10, 6);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(160, 15);
            this.label10.TabIndex = 4;
            this.label10.Text = "";
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(10, 58);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(160, 15);
            this.label12.TabIndex = 5;
            this.label12.Text = "";
            // 
            // label13
            // 
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(180, 58);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(160, 15);
            this.label13.TabIndex = 6;
            this.label13.Text = "";
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(10, 42);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(160, 15);
            this.label14.TabIndex = 7;
            this.label14.Text = "";
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(180, 42);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(160, 15);
            this.label15.TabIndex = 8;
            this.label15.Text = "";
            // 
            // pictureBox11
            // 
            this.pictureBox11.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox11.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox11.Location = new System.Drawing.Point(340, 6);
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.Size = new System.Drawing.Size(16, 16);
            this.pictureBox11.TabIndex = 9;
            this.pictureBox11.TabStop = false;
            // 
            // pictureBox14
            // 
            this.pictureBox14.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox14.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox14.Location = new System.Drawing.Point(320, 6);
            this.pictureBox14.Name = "pictureBox14";
            this.pictureBox14.Size = new System.Drawing.Size(16, 16);
            this.pictureBox14.TabIndex = 10;
            this.pictureBox14.TabStop = false;
            // 
            // pict_VisualBkp1
            // 
            this.pict_VisualBkp1.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualBkp1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualBkp1.Visible = false;
            this.pict_VisualBkp1.Location = new System.Drawing.Point(200, 150);
            this.pict_VisualBkp1.Name = "pict_VisualBkp1";
            this.pict_VisualBkp1.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualBkp1.TabIndex = 20;
            this.pict_VisualBkp1.TabStop = false;
            this.pict_VisualBkp1.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualBkp3
            // 
            this.pict_VisualBkp3.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualBkp3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualBkp3.Visible = false;
            this.pict_VisualBkp3.Location = new System.Drawing.Point(210, 230);
            this.pict_VisualBkp3.Name = "pict_VisualBkp3";
            this.pict_VisualBkp3.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualBkp3.TabIndex = 21;
            this.pict_VisualBkp3.TabStop = false;
            this.pict_VisualBkp3.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualBkp4
            // 
            this.pict_VisualBkp4.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualBkp4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualBkp4.Visible = false;
            this.pict_VisualBkp4.Location = new System.Drawing.Point(220, 310);
            this.pict_VisualBkp4.Name = "pict_VisualBkp4";
            this.pict_VisualBkp4.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualBkp4.TabIndex = 22;
            this.pict_VisualBkp4.TabStop = false;
            this.pict_VisualBkp4.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualBkp2
            // 
            this.pict_VisualBkp2.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualBkp2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualBkp2.Visible = false;
            this.pict_VisualBkp2.Location = new System.Drawing.Point(230, 390);
            this.pict_VisualBkp2.Name = "pict_VisualBkp2";
            this.pict_VisualBkp2.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualBkp2.TabIndex = 23;
            this.pict_VisualBkp2.TabStop = false;
            this.pict_VisualBkp2.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // Menu_BkpSet
            // 
            this.Menu_BkpSet.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDeleteItem,
            this.mnuDeleteAllItems,
            this.mnuViewExclusions,
            this.mnuCopy,
            this.mnuPaste,
            this.mnuArchiveCleanup});
            this.Menu_BkpSet.Name = "Menu_BkpSet";
            this.Menu_BkpSet.Size = new System.Drawing.Size(194, 136);
            this.Menu_BkpSet.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_BkpSet_Opening);
            this.OnlineBackupControl.Controls.Find("cstmdtgdBkpSetContent", true)[0].ContextMenuStrip = this.Menu_BkpSet;
            // 
            // mnuDeleteItem
            // 
            this.mnuDeleteItem.Name = "mnuDeleteItem";
            this.mnuDeleteItem.Size = new System.Drawing.Size(193, 22);
            this.mnuDeleteItem.Text = "Remove";
            this.mnuDeleteItem.Click += new System.EventHandler(this.mnuDeleteItem_Click);
            // 
            // mnuDeleteAllItems
            // 
            this.mnuDeleteAllItems.Name = "mnuDeleteAllItems";
            this.mnuDeleteAllItems.Size = new System.Drawing.Size(193, 22);
            this.mnuDeleteAllItems.Text = "Remove All";
            this.mnuDeleteAllItems.Click += new System.EventHandler(this.mnuDeleteAllItems_Click);
            // 
            // mnuViewExclusions
            // 
            this.mnuViewExclusions.Name = "mnuViewExclusions";
            this.mnuViewExclusions.Size = new System.Drawing.Size(193, 22);
            this.mnuViewExclusions.Text = "View Exclusions";
            this.mnuViewExclusions.Click += new System.EventHandler(this.mnuViewExclusions_Click);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(193, 22);
            this.mnuCopy.Text = "Copy";
            // 
            // mnuPaste
            // 
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.Size = new System.Drawing.Size(193, 22);
            this.mnuPaste.Text = "Paste";
            // 
            // mnuArchiveCleanup
            // 
            this.mnuArchiveCleanup.Name = "mnuArchiveCleanup";
            this.mnuArchiveCleanup.Size = new System.Drawing.Size(193, 22);
            this.mnuArchiveCleanup.Text = "Archive Cleanup";
            this.mnuArchiveCleanup.Click += new System.EventHandler(this.mnuArchiveCleanup_Click);
            // 
            // toolTips
            // 
            this.toolTips.AutoPopDelay = 5000;
            this.toolTips.InitialDelay = 500;
            this.toolTips.ReshowDelay = 100;
            // 
            // lbl_BackupProgress
            // 
            this.lbl_BackupProgress.BackColor = System.Drawing.Color.Transparent;
            this.lbl_BackupProgress.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_BackupProgress.ForeColor = System.Drawing.Color.White;
            this.lbl_BackupProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_BackupProgress.Visible = false;
            this.lbl_BackupProgress.Location = new System.Drawing.Point(0, 34);
            this.lbl_BackupProgress.Name = "lbl_BackupProgress";
            this.lbl_BackupProgress.Size = new System.Drawing.Size(185, 15);
            this.lbl_BackupProgress.TabIndex = 4;
            this.lbl_BackupProgress.Text = "";
            // 
            // timer_PanelRelocation
            // 
            this.timer_PanelRelocation.Interval = 100;
            this.timer_PanelRelocation.Tick += new System.EventHandler(this.timer_PanelRelocation_Tick);
            // 
            // toolTipBalloon
            // 
            this.toolTipBalloon.IsBalloon = true;
            // 
            // timer_BkpElapsed
            // 
            this.timer_BkpElapsed.Interval = 1000;
            this.timer_BkpElapsed.Tick += new System.EventHandler(this.timer_BkpElapsed_Tick);
            // 
            // timer_RstElapsed
            // 
            this.timer_RstElapsed.Interval = 1000;
            this.timer_RstElapsed.Tick += new System.EventHandler(this.timer_RstElapsed_Tick);
            // 
            // lbl_Maximize
            // 
            this.lbl_Maximize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Maximize.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Maximize.Location = new System.Drawing.Point(190, 0);
            this.lbl_Maximize.Name = "lbl_Maximize";
            this.lbl_Maximize.Size = new System.Drawing.Size(700, 30);
            this.lbl_Maximize.TabIndex = 21;
            this.lbl_Maximize.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbl_Maximize_MouseDoubleClick);
            this.lbl_Maximize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbl_Maximize_MouseDown);
            this.lbl_Maximize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbl_Maximize_MouseMove);
            this.lbl_Maximize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbl_Maximize_MouseUp);
            this.lbl_Maximize.Move += new System.EventHandler(this.lbl_Maximize_Move);
            // 
            // timer_Demo
            // 
            this.timer_Demo.Interval = 3000;
            this.timer_Demo.Tick += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualRest1
            // 
            this.pict_VisualRest1.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualRest1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualRest1.Visible = false;
            this.pict_VisualRest1.Location = new System.Drawing.Point(200, 150);
            this.pict_VisualRest1.Name = "pict_VisualRest1";
            this.pict_VisualRest1.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualRest1.TabIndex = 24;
            this.pict_VisualRest1.TabStop = false;
            this.pict_VisualRest1.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualRest3
            // 
            this.pict_VisualRest3.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualRest3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualRest3.Visible = false;
            this.pict_VisualRest3.Location = new System.Drawing.Point(210, 230);
            this.pict_VisualRest3.Name = "pict_VisualRest3";
            this.pict_VisualRest3.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualRest3.TabIndex = 25;
            this.pict_VisualRest3.TabStop = false;
            this.pict_VisualRest3.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pict_VisualRest2
            // 
            this.pict_VisualRest2.BackColor = System.Drawing.Color.Transparent;
            this.pict_VisualRest2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_VisualRest2.Visible = false;
            this.pict_VisualRest2.Location = new System.Drawing.Point(220, 310);
            this.pict_VisualRest2.Name = "pict_VisualRest2";
            this.pict_VisualRest2.Size = new System.Drawing.Size(300, 80);
            this.pict_VisualRest2.TabIndex = 26;
            this.pict_VisualRest2.TabStop = false;
            this.pict_VisualRest2.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pic_RefreshTooltip
            // 
            this.pic_RefreshTooltip.BackColor = System.Drawing.Color.Transparent;
            this.pic_RefreshTooltip.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_RefreshTooltip.Visible = false;
            this.pic_RefreshTooltip.Location = new System.Drawing.Point(200, 140);
            this.pic_RefreshTooltip.Name = "pic_RefreshTooltip";
            this.pic_RefreshTooltip.Size = new System.Drawing.Size(300, 60);
            this.pic_RefreshTooltip.TabIndex = 27;
            this.pic_RefreshTooltip.TabStop = false;
            this.pic_RefreshTooltip.Click += new System.EventHandler(this.pic_RefreshTooltip_Click);
            // 
            // timer_MPCDisplay
            // 
            this.timer_MPCDisplay.Interval = 5000;
            this.timer_MPCDisplay.Tick += new System.EventHandler(this.timer_MPCDisplay_Tick);
            // 
            // Menu_Resume
            // 
            this.Menu_Resume.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_SchResume});
            this.Menu_Resume.Name = "Menu_Resume";
            this.Menu_Resume.Size = new System.Drawing.Size(194, 26);
            // 
            // mnu_SchResume
            // 
            this.mnu_SchResume.Name = "mnu_SchResume";
            this.mnu_SchResume.Size = new System.Drawing.Size(193, 22);
            this.mnu_SchResume.Text = "Resume Schedule";
            this.mnu_SchResume.Click += new System.EventHandler(this.mnu_SchResume_Click);
            // 
            // Menu_SchEnable
            // 
            this.Menu_SchEnable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_SchEnable});
            this.Menu_SchEnable.Name = "Menu_SchEnable";
            this.Menu_SchEnable.Size = new System.Drawing.Size(194, 26);
            // 
            // mnu_SchEnable
            // 
            this.mnu_SchEnable.Name = "mnu_SchEnable";
            this.mnu_SchEnable.Size = new System.Drawing.Size(193, 22);
            this.mnu_SchEnable.Text = "Enable Schedule";
            this.mnu_SchEnable.Click += new System.EventHandler(this.mnu_SchEnable_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(30, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(30, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(30, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(150, 15);
            this.label4.TabIndex = 0;
            this.label4.Text = "";
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(30, 66);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(150, 15);
            this.label11.TabIndex = 0;
            this.label11.Text = "";
            // 
            // pictureBox23
            // 
            this.pictureBox23.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox23.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox23.Location = new System.Drawing.Point(6, 4);
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.Size = new System.Drawing.Size(18, 18);
            this.pictureBox23.TabIndex = 1;
            this.pictureBox23.TabStop = false;
            // 
            // pictureBox24
            // 
            this.pictureBox24.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox24.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox24.Location = new System.Drawing.Point(6, 24);
            this.pictureBox24.Name = "pictureBox24";
            this.pictureBox24.Size = new System.Drawing.Size(18, 18);
            this.pictureBox24.TabIndex = 1;
            this.pictureBox24.TabStop = false;
            // 
            // pictureBox27
            // 
            this.pictureBox27.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox27.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox27.Location = new System.Drawing.Point(6, 44);
            this.pictureBox27.Name = "pictureBox27";
            this.pictureBox27.Size = new System.Drawing.Size(18, 18);
            this.pictureBox27.TabIndex = 1;
            this.pictureBox27.TabStop = false;
            // 
            // pictureBox28
            // 
            this.pictureBox28.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox28.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox28.Location = new System.Drawing.Point(6, 64);
            this.pictureBox28.Name = "pictureBox28";
            this.pictureBox28.Size = new System.Drawing.Size(18, 18);
            this.pictureBox28.TabIndex = 1;
            this.pictureBox28.TabStop = false;
            // 
            // pic_BriveDorOnlineBackup
            // 
            this.pic_BriveDorOnlineBackup.BackColor = System.Drawing.Color.Transparent;
            this.pic_BriveDorOnlineBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_BriveDorOnlineBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pic_BriveDorOnlineBackup.Location = new System.Drawing.Point(20, 620);
            this.pic_BriveDorOnlineBackup.Name = "pic_BriveDorOnlineBackup";
            this.pic_BriveDorOnlineBackup.Size = new System.Drawing.Size(150, 24);
            this.pic_BriveDorOnlineBackup.TabIndex = 28;
            this.pic_BriveDorOnlineBackup.TabStop = false;
            this.pic_BriveDorOnlineBackup.Click += new System.EventHandler(this.pic_BriveDorOnlineBackup_Click);
            // 
            // lblStorageSpace
            // 
            this.lblStorageSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblStorageSpace.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblStorageSpace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStorageSpace.AutoSize = true;
            this.lblStorageSpace.ForeColor = System.Drawing.Color.White;
            this.lblStorageSpace.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblStorageSpace.Location = new System.Drawing.Point(20, 600);
            this.lblStorageSpace.Name = "lblStorageSpace";
            this.lblStorageSpace.Size = new System.Drawing.Size(160, 15);
            this.lblStorageSpace.TabIndex = 29;
            this.lblStorageSpace.Text = "";
            this.lblStorageSpace.Click += new System.EventHandler(this.lblStorageSpace_Click);
            this.lblStorageSpace.SizeChanged += new System.EventHandler(this.lblStorageSpace_SizeChanged);
            // 
            // pnl_Verificationprogress
            // 
            this.pnl_Verificationprogress.BackColor = System.Drawing.Color.White;
            this.pnl_Verificationprogress.Controls.Add(this.pictureBox31);
            this.pnl_Verificationprogress.Controls.Add(this.label23);
            this.pnl_Verificationprogress.Controls.Add(this.pictureBox32);
            this.pnl_Verificationprogress.Location = new System.Drawing.Point(300, 250);
            this.pnl_Verificationprogress.Name = "pnl_Verificationprogress";
            this.pnl_Verificationprogress.Size = new System.Drawing.Size(420, 90);
            this.pnl_Verificationprogress.TabIndex = 30;
            this.pnl_Verificationprogress.Visible = false;
            // 
            // pictureBox31
            // 
            this.pictureBox31.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox31.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox31.Location = new System.Drawing.Point(10, 30);
            this.pictureBox31.Name = "pictureBox31";
            this.pictureBox31.Size = new System.Drawing.Size(32, 32);
            this.pictureBox31.TabIndex = 0;
            this.pictureBox31.TabStop = false;
            // 
            // label23
            // 
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label23.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(84)))), ((int)(((byte)(98)))));
            this.label23.Location = new System.Drawing.Point(50, 35);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(350, 20);
            this.label23.TabIndex = 1;
            this.label23.Text = "Verifying...";
            // 
            // pictureBox32
            // 
            this.pictureBox32.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox32.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox32.Location = new System.Drawing.Point(400, 4);
            this.pictureBox32.Name = "pictureBox32";
            this.pictureBox32.Size = new System.Drawing.Size(16, 16);
            this.pictureBox32.TabIndex = 2;
            this.pictureBox32.TabStop = false;
            // 
            // lbl_VisualHelp
            // 
            this.lbl_VisualHelp.BackColor = System.Drawing.Color.Transparent;
            this.lbl_VisualHelp.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_VisualHelp.AutoSize = true;
            this.lbl_VisualHelp.ForeColor = System.Drawing.Color.White;
            this.lbl_VisualHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_VisualHelp.Location = new System.Drawing.Point(60, 614);
            this.lbl_VisualHelp.Name = "lbl_VisualHelp";
            this.lbl_VisualHelp.Size = new System.Drawing.Size(120, 15);
            this.lbl_VisualHelp.TabIndex = 31;
            this.lbl_VisualHelp.Text = "Visual Help";
            this.lbl_VisualHelp.Click += new System.EventHandler(this.lbl_VisualHelp_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.Visible = false;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 20);
            this.label2.TabIndex = 32;
            this.label2.Text = "Trash";
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label2_MouseDown);
            this.label2.MouseHover += new System.EventHandler(this.label2_MouseHover);
            this.label2.MouseLeave += new System.EventHandler(this.label2_MouseLeave);
            this.label2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.label2_MouseUp);
            // 
            // Menu_Restoreset
            // 
            this.Menu_Restoreset.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_RstsetSelItemsDelete,
            this.mnu_RstsetAllItemsDelete,
            this.mnu_GetProperties});
            this.Menu_Restoreset.Name = "Menu_Restoreset";
            this.Menu_Restoreset.Size = new System.Drawing.Size(194, 70);
            // 
            // mnu_RstsetSelItemsDelete
            // 
            this.mnu_RstsetSelItemsDelete.Name = "mnu_RstsetSelItemsDelete";
            this.mnu_RstsetSelItemsDelete.Size = new System.Drawing.Size(193, 22);
            this.mnu_RstsetSelItemsDelete.Text = "Remove";
            this.mnu_RstsetSelItemsDelete.Click += new System.EventHandler(this.mnuDeleteItem_Click);
            // 
            // mnu_RstsetAllItemsDelete
            // 
            this.mnu_RstsetAllItemsDelete.Name = "mnu_RstsetAllItemsDelete";
            this.mnu_RstsetAllItemsDelete.Size = new System.Drawing.Size(193, 22);
            this.mnu_RstsetAllItemsDelete.Text = "Remove All";
            this.mnu_RstsetAllItemsDelete.Click += new System.EventHandler(this.mnuDeleteAllItems_Click);
            // 
            // mnu_GetProperties
            // 
            this.mnu_GetProperties.Name = "mnu_GetProperties";
            this.mnu_GetProperties.Size = new System.Drawing.Size(193, 22);
            this.mnu_GetProperties.Text = "Properties";
            this.mnu_GetProperties.Click += new System.EventHandler(this.mnuSearchFolderInfo_Click);
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictureBox5.Location = new System.Drawing.Point(4, 6);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(177, 1);
            this.pictureBox5.TabIndex = 1;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictureBox2.Location = new System.Drawing.Point(4, 68);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(177, 1);
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // lbl_schstatus
            // 
            this.lbl_schstatus.BackColor = System.Drawing.Color.Transparent;
            this.lbl_schstatus.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
        }
    }
}
