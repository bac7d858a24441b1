namespace Backup.Controls.SettingsTabControls
{
    partial class ExclusionSettingControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExclusionSettingControl));
            this.fpnl_OuterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlHeader_ExcludeFromBackup = new System.Windows.Forms.Panel();
            this.pictExclDis = new System.Windows.Forms.PictureBox();
            this.pictExclHelp = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlExclude = new System.Windows.Forms.Panel();
            this.lvwExclFullPath = new System.Windows.Forms.ListView();
            this.colmn1 = new System.Windows.Forms.ColumnHeader();
            this.lvwExclPartPath = new System.Windows.Forms.ListView();
            this.mnu_lvwExclFullPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuExclInsertFullPathFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExclDeleteFullPath = new System.Windows.Forms.ToolStripMenuItem();
            this.lvwExclPartPath = new System.Windows.Forms.ListView();
            this.mnu_lvwExclPartPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuExclInserPartPathFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExclInsertPartPathDir = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExclDeletePartPath = new System.Windows.Forms.ToolStripMenuItem();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.flowLyt_RadioButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.PREF_EXCLUDE_LSTVIEW_HEADER1 = new System.Windows.Forms.RadioButton();
            this.PREF_EXCLUDE_LSTVIEW_HEADER2 = new System.Windows.Forms.RadioButton();
            this.lblExclInfo = new System.Windows.Forms.Label();
            this.imageListFilesDir = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.fpnl_OuterPanel.SuspendLayout();
            this.pnlHeader_ExcludeFromBackup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclDis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclHelp)).BeginInit();
            this.pnlExclude.SuspendLayout();
            this.mnu_lvwExclFullPath.SuspendLayout();
            this.mnu_lvwExclPartPath.SuspendLayout();
            this.flowLyt_RadioButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // fpnl_OuterPanel
            // 
            this.fpnl_OuterPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpnl_OuterPanel.AutoScroll = true;
            this.fpnl_OuterPanel.BackColor = System.Drawing.Color.White;
            this.fpnl_OuterPanel.Controls.Add(this.pnlHeader_ExcludeFromBackup);
            this.fpnl_OuterPanel.Controls.Add(this.pnlExclude);
            this.fpnl_OuterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.fpnl_OuterPanel.Location = new System.Drawing.Point(0, 0);
            this.fpnl_OuterPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.fpnl_OuterPanel.Name = "fpnl_OuterPanel";
            this.fpnl_OuterPanel.Size = new System.Drawing.Size(850, 515);
            this.fpnl_OuterPanel.TabIndex = 0;
            this.fpnl_OuterPanel.WrapContents = false;
            // 
            // pnlHeader_ExcludeFromBackup
            // 
            this.pnlHeader_ExcludeFromBackup.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader_ExcludeFromBackup.Controls.Add(this.pictExclDis);
            this.pnlHeader_ExcludeFromBackup.Controls.Add(this.pictExclHelp);
            this.pnlHeader_ExcludeFromBackup.Controls.Add(this.label2);
            this.pnlHeader_ExcludeFromBackup.Location = new System.Drawing.Point(10, 0);
            this.pnlHeader_ExcludeFromBackup.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.pnlHeader_ExcludeFromBackup.Name = "pnlHeader_ExcludeFromBackup";
            this.pnlHeader_ExcludeFromBackup.Size = new System.Drawing.Size(723, 41);
            this.pnlHeader_ExcludeFromBackup.TabIndex = 145;
            this.pnlHeader_ExcludeFromBackup.Tag = "ExpandCollapse";
            // 
            // pictExclDis
            // 
            this.pictExclDis.BackColor = System.Drawing.Color.Transparent;
            this.pictExclDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictExclDis.Location = new System.Drawing.Point(298, 14);
            this.pictExclDis.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictExclDis.Name = "pictExclDis";
            this.pictExclDis.Size = new System.Drawing.Size(12, 14);
            this.pictExclDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictExclDis.TabIndex = 116;
            this.pictExclDis.TabStop = false;
            this.pictExclDis.Visible = false;
            this.pictExclDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictExclDis.MouseLeave += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // pictExclHelp
            // 
            this.pictExclHelp.BackColor = System.Drawing.Color.Transparent;
            this.pictExclHelp.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictExclHelp.Location = new System.Drawing.Point(281, 15);
            this.pictExclHelp.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pictExclHelp.Name = "pictExclHelp";
            this.pictExclHelp.Size = new System.Drawing.Size(11, 11);
            this.pictExclHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictExclHelp.TabIndex = 44;
            this.pictExclHelp.TabStop = false;
            this.pictExclHelp.Click += new System.EventHandler(this.pictExclHelp_Click);
            this.pictExclHelp.Paint += new System.Windows.Forms.PaintEventHandler(this.pictExclHelp_Paint);
            this.pictExclHelp.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictExclHelp.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(15, 12);
            this.label2.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(260, 16);
            this.label2.TabIndex = 119;
            this.label2.Text = "Exclude Files / Folders from Backup";
            // 
            // pnlExclude
            // 
            this.pnlExclude.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left);
            this.pnlExclude.BackColor = System.Drawing.Color.White;
            this.pnlExclude.Controls.Add(this.lvwExclFullPath);
            this.pnlExclude.Controls.Add(this.lvwExclPartPath);
            this.pnlExclude.Controls.Add(this.flowLyt_RadioButtons);
            this.pnlExclude.Controls.Add(this.lblExclInfo);
            this.pnlExclude.Location = new System.Drawing.Point(0, 41);
            this.pnlExclude.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pnlExclude.Name = "pnlExclude";
            this.pnlExclude.Size = new System.Drawing.Size(778, 427);
            this.pnlExclude.TabIndex = 136;
            // 
            // lvwExclFullPath
            // 
            this.lvwExclFullPath.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.lvwExclFullPath.AllowColumnReorder = true;
            this.lvwExclFullPath.BackColor = System.Drawing.SystemColors.Window;
            this.lvwExclFullPath.CheckBoxes = true;
            this.lvwExclFullPath.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colmn1});
            this.lvwExclFullPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwExclFullPath.FullRowSelect = true;
            this.lvwExclFullPath.GridLines = true;
            this.lvwExclFullPath.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvwExclFullPath.HideSelection = false;
            this.lvwExclFullPath.Location = new System.Drawing.Point(20, 45);
            this.lvwExclFullPath.Name = "lvwExclFullPath";
            this.lvwExclFullPath.ShowGroups = false;
            this.lvwExclFullPath.Size = new System.Drawing.Size(684, 331);
            this.lvwExclFullPath.TabIndex = 128;
            this.lvwExclFullPath.UseCompatibleStateImageBehavior = false;
            this.lvwExclFullPath.View = System.Windows.Forms.View.Details;
            this.lvwExclFullPath.ContextMenuStrip = this.mnu_lvwExclFullPath;
            this.lvwExclFullPath.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvwExclFullPath_ColumnClick);
            this.lvwExclFullPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvwExclFullPath_KeyUp);
            // 
            // colmn1
            // 
            this.colmn1.Text = "Files / Folders with full path names";
            this.colmn1.Width = 1200;
            // 
            // mnu_lvwExclFullPath
            // 
            this.mnu_lvwExclFullPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuExclInsertFullPathFile,
            this.mnuExclDeleteFullPath});
            this.mnu_lvwExclFullPath.Name = "mnu_lvwExclFullPath";
            this.mnu_lvwExclFullPath.Size = new System.Drawing.Size(179, 48);
            // 
            // mnuExclInsertFullPathFile
            // 
            this.mnuExclInsertFullPathFile.Image = global::Backup.Properties.Resources.insert_files_folder;
            this.mnuExclInsertFullPathFile.Name = "mnuExclInsertFullPathFile";
            this.mnuExclInsertFullPathFile.Size = new System.Drawing.Size(178, 22);
            this.mnuExclInsertFullPathFile.Text = "Insert Files / Folders";
            this.mnuExclInsertFullPathFile.Click += new System.EventHandler(this.mnuExclInsertFullPathFile_Click);
            // 
            // mnuExclDeleteFullPath
            // 
            this.mnuExclDeleteFullPath.Image = global::Backup.Properties.Resources.delete_icons;
            this.mnuExclDeleteFullPath.Name = "mnuExclDeleteFullPath";
            this.mnuExclDeleteFullPath.Size = new System.Drawing.Size(178, 22);
            this.mnuExclDeleteFullPath.Text = "Delete";
            this.mnuExclDeleteFullPath.Click += new System.EventHandler(this.mnuExclDeleteFullPath_Click);
            // 
            // lvwExclPartPath
            // 
            this.lvwExclPartPath.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.lvwExclPartPath.AllowColumnReorder = true;
            this.lvwExclPartPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwExclPartPath.CheckBoxes = true;
            this.lvwExclPartPath.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvwExclPartPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwExclPartPath.FullRowSelect = true;
            this.lvwExclPartPath.GridLines = true;
            this.lvwExclPartPath.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvwExclPartPath.HideSelection = false;
            this.lvwExclPartPath.LabelEdit = true;
            this.lvwExclPartPath.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ShouldEdit);
            this.lvwExclPartPath.Location = new System.Drawing.Point(20, 45);
            this.lvwExclPartPath.Name = "lvwExclPartPath";
            this.lvwExclPartPath.ShowGroups = false;
            this.lvwExclPartPath.Size = new System.Drawing.Size(684, 331);
            this.lvwExclPartPath.TabIndex = 127;
            this.lvwExclPartPath.UseCompatibleStateImageBehavior = false;
            this.lvwExclPartPath.View = System.Windows.Forms.View.Details;
            this.lvwExclPartPath.ContextMenuStrip = this.mnu_lvwExclPartPath;
            this.lvwExclPartPath.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvwExclPartPath_ColumnClick);
            this.lvwExclPartPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvwExclPartPath_KeyUp);
            this.lvwExclPartPath.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvwExclPartPath_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Files / Folders with partial names";
            this.columnHeader1.Width = 1200;
            // 
            // mnu_lvwExclPartPath
            // 
            this.mnu_lvwExclPartPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuExclInserPartPathFile,
            this.mnuExclInsertPartPathDir,
            this.mnuExclDeletePartPath});
            this.mnu_lvwExclPartPath.Name = "mnu_lvwFileFullPath";
            this.mnu_lvwExclPartPath.Size = new System.Drawing.Size(207, 70);
            // 
            // mnuExclInserPartPathFile
            // 
            this.mnuExclInserPartPathFile.Image = global::Backup.Properties.Resources.insert_files_folder;
            this.mnuExclInserPartPathFile.Name = "mnuExclInserPartPathFile";
            this.mnuExclInserPartPathFile.Size = new System.Drawing.Size(206, 22);
            this.mnuExclInserPartPathFile.Text = "Insert partial file name";
            this.mnuExclInserPartPathFile.Click += new System.EventHandler(this.mnuExclInserPartPathFile_Click);
            // 
            // mnuExclInsertPartPathDir
            // 
            this.mnuExclInsertPartPathDir.Image = global::Backup.Properties.Resources.insert_files_folders;
            this.mnuExclInsertPartPathDir.Name = "mnuExclInsertPartPathDir";
            this.mnuExclInsertPartPathDir.Size = new System.Drawing.Size(206, 22);
            this.mnuExclInsertPartPathDir.Text = "Insert partial folder name";
            this.mnuExclInsertPartPathDir.Click += new System.EventHandler(this.mnuExclInsertPartPathDir_Click);
            // 
            // mnuExclDeletePartPath
            // 
            this.mnuExclDeletePartPath.Image = global::Backup.Properties.Resources.delete_icons;
            this.mnuExclDeletePartPath.Name = "mnuExclDeletePartPath";
            this.mnuExclDeletePartPath.Size = new System.Drawing.Size(206, 22);
            this.mnuExclDeletePartPath.Text = "Delete";
            this.mnuExclDeletePartPath.Click += new System.EventHandler(this.mnuExclDeletePartPath_Click);
            // 
            // flowLyt_RadioButtons
            // 
            this.flowLyt_RadioButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLyt_RadioButtons.AutoSize = true;
            this.flowLyt_RadioButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLyt_RadioButtons.BackColor = System.Drawing.Color.Transparent;
            this.flowLyt_RadioButtons.Controls.Add(this.PREF_EXCLUDE_LSTVIEW_HEADER1);
            this.flowLyt_RadioButtons.Controls.Add(this.PREF_EXCLUDE_LSTVIEW_HEADER2);
            this.flowLyt_RadioButtons.Location = new System.Drawing.Point(21, 9);
            this.flowLyt_RadioButtons.Name = "flowLyt_RadioButtons";
            this.flowLyt_RadioButtons.Size = new System.Drawing.Size(462, 26);
            this.flowLyt_RadioButtons.TabIndex = 126;
            this.flowLyt_RadioButtons.WrapContents = false;
            // 
            // PREF_EXCLUDE_LSTVIEW_HEADER1
            // 
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.AutoSize = true;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.BackColor = System.Drawing.Color.Transparent;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Checked = true;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Location = new System.Drawing.Point(10, 3);
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Name = "PREF_EXCLUDE_LSTVIEW_HEADER1";
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Size = new System.Drawing.Size(223, 20);
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.TabIndex = 1;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.TabStop = true;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.Text = "Files / folders with full path names";
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.UseVisualStyleBackColor = false;
            this.PREF_EXCLUDE_LSTVIEW_HEADER1.CheckedChanged += new System.EventHandler(this.rbFullPathExclude_CheckedChanged);
            // 
            // PREF_EXCLUDE_LSTVIEW_HEADER2
            // 
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.AutoSize = true;
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.BackColor = System.Drawing.Color.Transparent;
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Location = new System.Drawing.Point(246, 3);
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Name = "PREF_EXCLUDE_LSTVIEW_HEADER2";
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Size = new System.Drawing.Size(213, 20);
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.TabIndex = 2;
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.Text = "Files / folders with partial names";
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.UseVisualStyleBackColor = false;
            this.PREF_EXCLUDE_LSTVIEW_HEADER2.CheckedChanged += new System.EventHandler(this.rbPartialPathExclude_CheckedChanged);
            // 
            // lblExclInfo
            // 
            this.lblExclInfo.AutoSize = true;
            this.lblExclInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblExclInfo.ForeColor = System.Drawing.Color.Black;
            this.lblExclInfo.Location = new System.Drawing.Point(18, 337);
            this.lblExclInfo.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.lblExclInfo.Name = "lblExclInfo";
            this.lblExclInfo.Size = new System.Drawing.Size(164, 13);
            this.lblExclInfo.TabIndex = 123;
            this.lblExclInfo.Text = "*Right click to add / delete items.";
            // 
            // imageListFilesDir
            // 
            this.imageListFilesDir.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFilesDir.ImageStream")));
            this.imageListFilesDir.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListFilesDir.Images.SetKeyName(0, "dorrinor_ico_file.bmp");
            this.imageListFilesDir.Images.SetKeyName(1, "dorrinor_ico_folder.bmp");
            this.imageListFilesDir.Images.SetKeyName(2, "dorrinor_ico_drive.bmp");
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
            // ExclusionSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fpnl_OuterPanel);
            this.Name = "ExclusionSettingControl";
            this.Size = new System.Drawing.Size(865, 430);
            this.Load += new System.EventHandler(this.ExclusionSettingControl_Load);
            this.Resize += new System.EventHandler(this.ExclusionSettingControl_Resize);
            this.fpnl_OuterPanel.ResumeLayout(false);
            this.pnlHeader_ExcludeFromBackup.ResumeLayout(false);
            this.pnlHeader_ExcludeFromBackup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclDis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclHelp)).EndInit();
            this.pnlExclude.ResumeLayout(false);
            this.pnlExclude.PerformLayout();
            this.flowLyt_RadioButtons.ResumeLayout(false);
            this.flowLyt_RadioButtons.PerformLayout();
            this.mnu_lvwExclFullPath.ResumeLayout(false);
            this.mnu_lvwExclPartPath.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel fpnl_OuterPanel;
        private System.Windows.Forms.Panel pnlExclude;
        private System.Windows.Forms.ListView lvwExclFullPath;
        private System.Windows.Forms.ColumnHeader colmn1;
        private System.Windows.Forms.ListView lvwExclPartPath;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.FlowLayoutPanel flowLyt_RadioButtons;
        private System.Windows.Forms.RadioButton PREF_EXCLUDE_LSTVIEW_HEADER1;
        private System.Windows.Forms.RadioButton PREF_EXCLUDE_LSTVIEW_HEADER2;
        private System.Windows.Forms.Label lblExclInfo;
        private System.Windows.Forms.Panel pnlHeader_ExcludeFromBackup;
        private System.Windows.Forms.PictureBox pictExclDis;
        private System.Windows.Forms.PictureBox pictExclHelp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ImageList imageListFilesDir;
        private System.Windows.Forms.ContextMenuStrip mnu_lvwExclPartPath;
        private System.Windows.Forms.ToolStripMenuItem mnuExclInserPartPathFile;
        private System.Windows.Forms.ToolStripMenuItem mnuExclInsertPartPathDir;
        private System.Windows.Forms.ToolStripMenuItem mnuExclDeletePartPath;
        private System.Windows.Forms.ContextMenuStrip mnu_lvwExclFullPath;
        private System.Windows.Forms.ToolStripMenuItem mnuExclInsertFullPathFile;
        private System.Windows.Forms.ToolStripMenuItem mnuExclDeleteFullPath;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
