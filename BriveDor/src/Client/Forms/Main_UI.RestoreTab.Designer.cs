#pragma warning disable 109

using System.Drawing;
using System.Windows.Forms;

namespace Client.Forms
{
    partial class Main_UI
    {
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main_UI));
            this.cmbbox_PortableDrive.DropDown += new System.EventHandler(cmbbox_PortableDrive_DropDown);
            this.cmbbox_PortableDrive.SelectedIndexChanged += new System.EventHandler(cmbbox_PortableDrive_SelectedIndexChanged);
            this.cmbbox_PortableDrive.DropDownClosed += new System.EventHandler(cmbbox_PortableDrive_DropDownClosed);
            this.cmbbox_PortableDrive.Click += new System.EventHandler(cmbbox_PortableDrive_Click_1);
            //
            // pic_SelectDrive
            //
            this.pic_SelectDrive.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pic_SelectDrive.Image = ((System.Drawing.Image)(resources.GetObject("pic_SelectDrive.Image")));
            this.pic_SelectDrive.Location = new System.Drawing.Point(3, 4);
            this.pic_SelectDrive.Name = "pic_SelectDrive";
            this.pic_SelectDrive.Size = new System.Drawing.Size(262, 36);
            this.pic_SelectDrive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_SelectDrive.TabIndex = 65;
            this.pic_SelectDrive.TabStop = false;
            //
            // lbl_MPC
            //
            this.lbl_MPC.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbl_MPC.AutoSize = true;
            this.lbl_MPC.BackColor = System.Drawing.Color.Transparent;
            this.lbl_MPC.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_MPC.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lbl_MPC.Location = new System.Drawing.Point(126, 468);
            this.lbl_MPC.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_MPC.Name = "lbl_MPC";
            this.lbl_MPC.Size = new System.Drawing.Size(213, 15);
            this.lbl_MPC.TabIndex = 68;
            this.lbl_MPC.Text = "Application is configured to backup to ";
            this.lbl_MPC.Visible = false;
            //
            // pic_MultipleBackupset
            //
            pic_MultipleBackupset.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pic_MultipleBackupset.Image = Backup.Properties.Resources.ib_btn_backupset_nor;
            this.pic_MultipleBackupset.Location = new System.Drawing.Point(7, 461);
            this.pic_MultipleBackupset.Name = "pic_MultipleBackupset";
            this.pic_MultipleBackupset.Size = new System.Drawing.Size(114, 30);
            this.pic_MultipleBackupset.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_MultipleBackupset.TabIndex = 71;
            this.pic_MultipleBackupset.TabStop = false;
            this.pic_MultipleBackupset.VisibleChanged += new System.EventHandler(this.pic_MultipleBackupset_VisibleChanged);
            this.pic_MultipleBackupset.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_MultipleBackupset_MouseDown);
            this.pic_MultipleBackupset.MouseLeave += new System.EventHandler(this.pic_MultipleBackupset_MouseLeave);
            this.pic_MultipleBackupset.MouseHover += new System.EventHandler(this.pic_MultipleBackupset_MouseHover);
            this.pic_MultipleBackupset.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_MultipleBackupset_MouseUp);
            //
            // RestoreNow_pnl
            //
            RestoreNow_pnl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                       | System.Windows.Forms.AnchorStyles.Right));
            RestoreNow_pnl.Controls.Add(this.chkRestoreOrigLoc);
            RestoreNow_pnl.Controls.Add(this.btnRestoreNow_MainUI_Rstfrm);
            this.Restoretabpage.Controls.Add(this.pnl_SearchPage);
            RestoreNow_pnl.Controls.Add(this.pic_Processing);
            RestoreNow_pnl.Controls.Add(this.pnl_RestoreDestSelect);
            RestoreNow_pnl.Controls.Add(this.pnl_OpMessage);
            RestoreNow_pnl.Size = new System.Drawing.Size(690, 50);
            RestoreNow_pnl.AutoSize = false;
            RestoreNow_pnl.Margin = new System.Windows.Forms.Padding(0);
            RestoreNow_pnl.Name = "RestoreNowpanle";
            RestoreNow_pnl.TabIndex = 12;
            RestoreNow_pnl.BackColor = System.Drawing.Color.Transparent;
            RestoreNow_pnl.Resize += new System.EventHandler(this.RestoreNow_pnl_Resize);
            RestoreNow_pnl.Paint += new System.Windows.Forms.PaintEventHandler(this.RestoreNow_pnl_Paint);
            //
            // Restoretabpage
            //
            Restoretabpage.BackColor = System.Drawing.Color.Transparent;
            Restoretabpage.Controls.Add(this.fpnlRestoreFrom);
            Restoretabpage.Controls.Add(this.splitContainer2);
            Restoretabpage.Controls.Add(RestoreNow_pnl);
            Restoretabpage.Location = new System.Drawing.Point(195, 4);
            Restoretabpage.Margin = new System.Windows.Forms.Padding(0);
            Restoretabpage.Name = "Restoretabpage";
            Restoretabpage.Size = new System.Drawing.Size(739, 509);
            Restoretabpage.TabIndex = 2;
            Restoretabpage.Text = "tabPage2";
            Restoretabpage.Click += new System.EventHandler(this.Restoretabpage_Click);
            Restoretabpage.Paint += new System.Windows.Forms.PaintEventHandler(this.Restoretabpage_Paint);
            //
            // fpnlRestoreFrom
            //
            this.fpnlRestoreFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.fpnlRestoreFrom.Controls.Add(this.rbOnlineRestore);
            this.fpnlRestoreFrom.Controls.Add(this.rbLocalRestore);
            this.fpnlRestoreFrom.Controls.Add(this.cmbbox_drivelist);
            this.fpnlRestoreFrom.Location = new System.Drawing.Point(25, 1);
            this.fpnlRestoreFrom.Name = "fpnlRestoreFrom";
            this.fpnlRestoreFrom.Size = new System.Drawing.Size(690, 28);
            this.fpnlRestoreFrom.TabIndex = 95;
            this.fpnlRestoreFrom.WrapContents = false;
            //
            // rbOnlineRestore
            //
            this.rbOnlineRestore.AutoSize = true;
            this.rbOnlineRestore.Checked = true;
            this.rbOnlineRestore.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.rbOnlineRestore.ForeColor = System.Drawing.Color.FromArgb(68, 106, 131);
            this.rbOnlineRestore.Location = new System.Drawing.Point(3, 3);
            this.rbOnlineRestore.Name = "rbOnlineRestore";
            this.rbOnlineRestore.Size = new System.Drawing.Size(281, 20);
            this.rbOnlineRestore.TabIndex = 5;
            this.rbOnlineRestore.TabStop = true;
            this.rbOnlineRestore.Text = "Restore files from my BriveDor account";
            this.rbOnlineRestore.UseVisualStyleBackColor = true;
            this.rbOnlineRestore.CheckedChanged += new System.EventHandler(this.rbOnlineRestore_CheckedChanged);
            //
            // rbLocalRestore
            //
            this.rbLocalRestore.AutoSize = true;
            this.rbLocalRestore.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.rbLocalRestore.ForeColor = System.Drawing.Color.FromArgb(68, 106, 131);
            this.rbLocalRestore.Location = new System.Drawing.Point(312, 3);
            this.rbLocalRestore.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this.rbLocalRestore.Name = "rbLocalRestore";
            this.rbLocalRestore.Size = new System.Drawing.Size(343, 20);
            this.rbLocalRestore.TabIndex = 5;
            this.rbLocalRestore.Text = "Restore files from Local, Wi-Fi or Express device";
            this.rbLocalRestore.UseVisualStyleBackColor = true;
            this.rbLocalRestore.CheckedChanged += new System.EventHandler(this.rbLocalRestore_CheckedChanged);
            //
            // chkRestoreOrigLoc
            //
            this.chkRestoreOrigLoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkRestoreOrigLoc.AutoSize = true;
            this.chkRestoreOrigLoc.Location = new System.Drawing.Point(10, 10);
            this.chkRestoreOrigLoc.Name = "chkRestoreOrigLoc";
            this.chkRestoreOrigLoc.Size = new System.Drawing.Size(250, 19);
            this.chkRestoreOrigLoc.TabIndex = 0;
            this.chkRestoreOrigLoc.Text = "Restore to original location";
            this.chkRestoreOrigLoc.BackColor = System.Drawing.Color.Transparent;
            this.chkRestoreOrigLoc.ForeColor = Color.Black;
            this.chkRestoreOrigLoc.Click += new System.EventHandler(this.chkRestoreOrigLoc_Click);
            //
            // btnRestoreNow_MainUI_Rstfrm
            //
            this.btnRestoreNow_MainUI_Rstfrm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnRestoreNow_MainUI_Rstfrm.AutoSize = false;
            this.btnRestoreNow_MainUI_Rstfrm.BackColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnRestoreNow_MainUI_Rstfrm.BorderThicknes = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CornerRadius.All = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CornerRadius.BottomLeft = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CornerRadius.BottomRight = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CornerRadius.TopLeft = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CornerRadius.TopRight = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.Color1 = System.Drawing.Color.Transparent;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.Color2 = System.Drawing.Color.Transparent;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.EndPoint1 = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.EndPoint2 = 0;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.HasMultiColor = false;
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnRestoreNow_MainUI_Rstfrm.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnRestoreNow_MainUI_Rstfrm.FlatAppearance.BorderSize = 0;
            this.btnRestoreNow_MainUI_Rstfrm.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRestoreNow_MainUI_Rstfrm.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRestoreNow_MainUI_Rstfrm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestoreNow_MainUI_Rstfrm.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRestoreNow_MainUI_Rstfrm.ForeColor = System.Drawing.Color.White;
            this.btnRestoreNow_MainUI_Rstfrm.HasToolTip = true;
            this.btnRestoreNow_MainUI_Rstfrm.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnRestoreNow_MainUI_Rstfrm.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnRestoreNow_MainUI_Rstfrm.ImageStyle.ShowImage = false;
            this.btnRestoreNow_MainUI_Rstfrm.Location = new System.Drawing.Point(603, 13);
            this.btnRestoreNow_MainUI_Rstfrm.Name = "btnRestoreNow_MainUI_Rstfrm";
            this.btnRestoreNow_MainUI_Rstfrm.Size = new System.Drawing.Size(129, 27);
            this.btnRestoreNow_MainUI_Rstfrm.TabIndex = 73;
            this.btnRestoreNow_MainUI_Rstfrm.Text = "&Restore Now";
            this.btnRestoreNow_MainUI_Rstfrm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnRestoreNow_MainUI_Rstfrm.UseVisualStyleBackColor = false;
            this.btnRestoreNow_MainUI_Rstfrm.Click += new System.EventHandler(this.btnRestoreNow_Click);
            //
            // splitContainer2
            //
            splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            splitContainer2.BackColor = System.Drawing.Color.White;
            splitContainer2.ForeColor = System.Drawing.Color.Transparent;
            splitContainer2.Location = new System.Drawing.Point(28, 43);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            // splitContainer2.Panel1
            //
            splitContainer2.Panel1.BackColor = System.Drawing.Color.White;
            splitContainer2.Panel1.Controls.Add(this.tableLayoutPanel1);
            splitContainer2.Panel1.Controls.Add(this.lblNoItems);
            //
            // splitContainer2.Panel2
            //
            splitContainer2.Panel2.Controls.Add(this.pnl_VersionHistory);
            splitContainer2.Panel2.Controls.Add(this.panelRestoreProg);
            splitContainer2.Panel2.Controls.Add(this.Sch_LV_Restoreset_Ctrl);
            splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            splitContainer2.Size = new System.Drawing.Size(690, 421);
            splitContainer2.SplitterDistance = 328;
            splitContainer2.TabIndex = 37;
            splitContainer2.Panel1MinSize = 300;
            splitContainer2.Panel2MinSize = 100;
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.pnlRestoreTitle, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.bufferedPanel7, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(684, 218);
            this.tableLayoutPanel1.TabIndex = 22;
            //
            // bufferedPanel7
            //
            this.bufferedPanel7.Controls.Add(this.TreeView_Remote);
            this.bufferedPanel7.Controls.Add(this.listView_Search);
            this.bufferedPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bufferedPanel7.Location = new System.Drawing.Point(0, 0);
            this.bufferedPanel7.Name = "bufferedPanel7";
            this.bufferedPanel7.Size = new System.Drawing.Size(684, 186);
            this.bufferedPanel7.TabIndex = 0;
            this.bufferedPanel7.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.bufferedPanel7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            //
            // pnlRestoreTitle
            //
            this.pnlRestoreTitle.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.pnlRestoreTitle.AutoSize = false;
            this.pnlRestoreTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRestoreTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.pnlRestoreTitle.Location = new System.Drawing.Point(3, 0);
            this.pnlRestoreTitle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pnlRestoreTitle.Name = "pnlRestoreTitle";
            this.pnlRestoreTitle.Size = new System.Drawing.Size(684, 34);
            this.pnlRestoreTitle.TabIndex = 0;
            this.pnlRestoreTitle.SizeChanged += new System.EventHandler(this.PnlRestoreTitle_SizeChanged);
            this.pnlRestoreTitle.Controls.Add(this.pnl_BlueStrip);
            //
            // cmbbox_DeviceList
            //
            this.cmbbox_DeviceList.BackColor = System.Drawing.Color.White;
            this.cmbbox_DeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_DeviceList.DropDownWidth = 200;
            this.cmbbox_DeviceList.Enabled = false;
            this.cmbbox_DeviceList.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbbox_DeviceList.FormattingEnabled = true;
            this.cmbbox_DeviceList.Location = new System.Drawing.Point(96, 5);
            this.cmbbox_DeviceList.Name = "cmbbox_DeviceList";
            this.cmbbox_DeviceList.Size = new System.Drawing.Size(125, 24);
            this.cmbbox_DeviceList.TabIndex = 1;
            this.cmbbox_DeviceList.SelectedIndexChanged += new System.EventHandler(this.cmbbox_DeviceList_SelectedIndexChanged);
            //
            // cmbbox_drivelist
            //
            this.cmbbox_drivelist.BackColor = System.Drawing.Color.White;
            this.cmbbox_drivelist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_drivelist.DropDownWidth = 90;
            this.cmbbox_drivelist.Enabled = true;
            this.cmbbox_drivelist.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbbox_drivelist.FormattingEnabled = true;
            this.cmbbox_drivelist.Location = new System.Drawing.Point(1, 3);
            this.cmbbox_drivelist.Name = "cmbbox_drivelist";
            this.cmbbox_drivelist.Size = new System.Drawing.Size(99, 24);
            this.cmbbox_drivelist.Visible = false;
            this.cmbbox_drivelist.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.cmbbox_drivelist.SelectedIndexChanged += new System.EventHandler(this.Cmbbox_drivelist_SelectedIndexChanged);
            //
            // bufferedPanel7
            //
            this.bufferedPanel7.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.bufferedPanel7.Controls.Add(this.TreeView_Remote);
            this.bufferedPanel7.Controls.Add(this.listView_Search);
            this.bufferedPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bufferedPanel7.Location = new System.Drawing.Point(0, 34);
            this.bufferedPanel7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.bufferedPanel7.Name = "bufferedPanel7";
            this.bufferedPanel7.Size = new System.Drawing.Size(1, 1);
            this.bufferedPanel7.TabIndex = 0;
            //
            // TreeView_Remote
            //
            this.TreeView_Remote.AutoSize = true;
            this.TreeView_Remote.ContextMenuStrip = this.Menu_Restore;
            this.TreeView_Remote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeView_Remote.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.TreeView_Remote.Location = new System.Drawing.Point(0, 0);
            this.TreeView_Remote.Name = "TreeView_Remote";
            this.TreeView_Remote.Size = new System.Drawing.Size(684, 186);
            this.TreeView_Remote.TabIndex = 2;
            //
            // listView_Search
            //
            this.listView_Search.ChkSelectAll = false;
            this.listView_Search.ContextMenuStrip = this.Menu_Search;
            this.listView_Search.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Search.EnableDynamicColumns = false;
            this.listView_Search.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.listView_Search.IsSorting = true;
            this.listView_Search.Location = new System.Drawing.Point(0, 0);
            this.listView_Search.Name = "listView_Search";
            this.listView_Search.Size = new System.Drawing.Size(684, 186);
            this.listView_Search.TabIndex = 21;
            this.listView_Search.Visible = false;
            this.listView_Search.Load += new System.EventHandler(this.listView_Search_Load);
            this.listView_Search.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_Search_MouseMove);
            this.listView_Search.SizeChanged += new System.EventHandler(this.ListView_Search_SizeChanged);
            this.listView_Search.m_ListViewControl.HideSelection = false;
            //
            // lblNoItems
            //
            this.lblNoItems.BackColor = System.Drawing.Color.White;
            this.lblNoItems.Font = new System.Drawing.Font("Arial", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblNoItems.ForeColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblNoItems.Location = new System.Drawing.Point(3, 210);
            this.lblNoItems.Name = "lblNoItems";
            this.lblNoItems.Size = new System.Drawing.Size(600, 33);
            this.lblNoItems.TabIndex = 20;
            this.lblNoItems.Text = "No items found";
            this.lblNoItems.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblNoItems.Visible = false;
            //
            // pnl_VersionHistory
            //
            this.pnl_VersionHistory.Size = new System.Drawing.Size(690, 249);
            this.lbl_WaterMarkRstset_Mainfrm.Location = new System.Drawing.Point(231, 120);
            this.pnl_VersionHistory.BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
            this.pnl_VersionHistory.Controls.Add(this.lblVersionFileName);
            this.pnl_VersionHistory.Controls.Add(this.pict_CloseVerHistory);
            this.pnl_VersionHistory.Controls.Add(this.listview_VersionHistory);
            this.pnl_VersionHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_VersionHistory.Location = new System.Drawing.Point(0, 0);
            this.pnl_VersionHistory.Name = "pnl_VersionHistory";
            this.pnl_VersionHistory.Size = new System.Drawing.Size(669, 249);
            this.pnl_VersionHistory.TabIndex = 33;
            this.pnl_VersionHistory.Visible = false;
            this.pnl_VersionHistory.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_VersionHistory_Paint);
            this.pnl_VersionHistory.Resize += new System.EventHandler(this.pnl_VersionHistory_Resize);
            //
            // lblVersionFileName
            //
            this.lblVersionFileName.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.lblVersionFileName.AutoSize = true;
            this.lblVersionFileName.BackColor = System.Drawing.Color.Transparent;
            this.lblVersionFileName.ForeColor = System.Drawing.Color.Black;
            this.lblVersionFileName.Location = new System.Drawing.Point(4, 4);
            this.lblVersionFileName.Name = "lblVersionFileName";
            this.lblVersionFileName.Size = new System.Drawing.Size(70, 15);
            this.lblVersionFileName.TabIndex = 15;
            this.lblVersionFileName.Text = "File Name: ";
            //
            // pict_CloseVerHistory
            //
            this.pict_CloseVerHistory.Image = ((System.Drawing.Image)(resources.GetObject("pict_CloseVerHistory.Image")));
            this.pict_CloseVerHistory.Location = new System.Drawing.Point(710, 5);
            this.pict_CloseVerHistory.Name = "pict_CloseVerHistory";
            this.pict_CloseVerHistory.Size = new System.Drawing.Size(9, 10);
            this.pict_CloseVerHistory.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_CloseVerHistory.TabIndex = CSIDL_MYVIDEO;
            this.pict_CloseVerHistory.TabStop = false;
            this.pict_CloseVerHistory.Click += new System.EventHandler(this.pict_CloseVerHistory_Click);
            //
            // listview_VersionHistory
            //
            this.listview_VersionHistory.ChkSelectAll = true;
            this.listview_VersionHistory.EnableDynamicColumns = false;
            this.listview_VersionHistory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.listview_VersionHistory.IsSorting = true;
            this.listview_VersionHistory.Location = new System.Drawing.Point(5, 22);
            this.listview_VersionHistory.Name = "listview_VersionHistory";
            this.listview_VersionHistory.Size = new System.Drawing.Size(671, 123);
            this.listview_VersionHistory.TabIndex = 13;
            //
            // panelRestoreProg
            //
            this.panelRestoreProg.BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
            this.panelRestoreProg.Controls.Add(this.flowRestTimeElapsed);
            this.panelRestoreProg.Controls.Add(this.flowRestTimeLeft);
            this.panelRestoreProg.Controls.Add(this.pnl_PrgsResStopRest);
            this.panelRestoreProg.Controls.Add(this.progressBarRest);
            this.panelRestoreProg.Controls.Add(this.pictRestProgHide);
            this.panelRestoreProg.Controls.Add(this.chkRestAutoPause);
            this.panelRestoreProg.Controls.Add(this.lblProgPercRest);
            this.panelRestoreProg.Controls.Add(this.lblRestoreProg);
            this.panelRestoreProg.Controls.Add(this.lblRestFilePath);
            this.panelRestoreProg.Location = new System.Drawing.Point(1, -1);
            this.panelRestoreProg.Name = "panelRestoreProg";
            this.panelRestoreProg.Size = new System.Drawing.Size(323, 104);
            this.panelRestoreProg.TabIndex = 30;
            this.panelRestoreProg.Visible = false;
            this.panelRestoreProg.Click += new System.EventHandler(this.panelRestoreProg_Click);
            this.panelRestoreProg.Paint += new System.Windows.Forms.PaintEventHandler(this.panelRestoreProg_Paint);
            this.panelRestoreProg.Resize += new System.EventHandler(this.panelRestoreProg_Resize);
            //
            // flowRestTimeElapsed
            //
            this.flowRestTimeElapsed.Controls.Add(this.lblRestTimeElapsed);
            this.flowRestTimeElapsed.Controls.Add(this.lblRestTimeElapsedVal);
            this.flowRestTimeElapsed.Location = new System.Drawing.Point(15, 75);
            this.flowRestTimeElapsed.Name = "flowRestTimeElapsed";
            this.flowRestTimeElapsed.Size = new System.Drawing.Size(249, 19);
            this.flowRestTimeElapsed.TabIndex = 12;
            this.flowRestTimeElapsed.Visible = false;
            //
            // lblRestTimeElapsed
            //
            this.lblRestTimeElapsed.AutoSize = true;
            this.lblRestTimeElapsed.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestTimeElapsed.ForeColor = System.Drawing.Color.Black;
            this.lblRestTimeElapsed.Location = new System.Drawing.Point(3, 0);
            this.lblRestTimeElapsed.Name = "lblRestTimeElapsed";
            this.lblRestTimeElapsed.Size = new System.Drawing.Size(90, 15);
            this.lblRestTimeElapsed.TabIndex = 3;
            this.lblRestTimeElapsed.Text = "Time Elapsed: ";
            //
            // lblRestTimeElapsedVal
            //
            this.lblRestTimeElapsedVal.AutoSize = true;
            this.lblRestTimeElapsedVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestTimeElapsedVal.ForeColor = System.Drawing.Color.Black;
            this.lblRestTimeElapsedVal.Location = new System.Drawing.Point(99, 0);
            this.lblRestTimeElapsedVal.Name = "lblRestTimeElapsedVal";
            this.lblRestTimeElapsedVal.Size = new System.Drawing.Size(55, 15);
            this.lblRestTimeElapsedVal.TabIndex = 3;
            this.lblRestTimeElapsedVal.Text = "00:00:15";
            //
            // flowRestTimeLeft
            //
            this.flowRestTimeLeft.Controls.Add(this.lblRestTimeLeftVal);
            this.flowRestTimeLeft.Controls.Add(this.lblRestTimeLeft);
            this.flowRestTimeLeft.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowRestTimeLeft.Location = new System.Drawing.Point(235, 75);
            this.flowRestTimeLeft.Name = "flowRestTimeLeft";
            this.flowRestTimeLeft.Size = new System.Drawing.Size(272, 23);
            this.flowRestTimeLeft.TabIndex = 13;
            this.flowRestTimeLeft.Visible = false;
            //
            // lblRestTimeLeftVal
            //
            this.lblRestTimeLeftVal.AutoSize = true;
            this.lblRestTimeLeftVal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestTimeLeftVal.ForeColor = System.Drawing.Color.Black;
            this.lblRestTimeLeftVal.Location = new System.Drawing.Point(214, 0);
            this.lblRestTimeLeftVal.Name = "lblRestTimeLeftVal";
            this.lblRestTimeLeftVal.Size = new System.Drawing.Size(55, 15);
            this.lblRestTimeLeftVal.TabIndex = 4;
            this.lblRestTimeLeftVal.Text = "00:00:15";
            //
            // lblRestTimeLeft
            //
            this.lblRestTimeLeft.AutoSize = true;
            this.lblRestTimeLeft.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestTimeLeft.ForeColor = System.Drawing.Color.Black;
            this.lblRestTimeLeft.Location = new System.Drawing.Point(85, 0);
            this.lblRestTimeLeft.Name = "lblRestTimeLeft";
            this.lblRestTimeLeft.Size = new System.Drawing.Size(123, 15);
            this.lblRestTimeLeft.TabIndex = 4;
            this.lblRestTimeLeft.Text = "Estimated Time Left: ";
            //
            // pnl_PrgsResStopRest
            //
            this.pnl_PrgsResStopRest.Controls.Add(this.rststop);
            this.pnl_PrgsResStopRest.Location = new System.Drawing.Point(540, 75);
            this.pnl_PrgsResStopRest.Name = "pnl_PrgsResStopRest";
            this.pnl_PrgsResStopRest.Size = new System.Drawing.Size(62, 25);
            this.pnl_PrgsResStopRest.TabIndex = 11;
            this.pnl_PrgsResStopRest.MouseHover += new System.EventHandler(this.pnl_PrgsResStopRest_MouseHover);
            //
            // rststop
            //
            this.rststop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.rststop.BackColor = System.Drawing.Color.Transparent;
            this.rststop.BorderThicknes = 1;
            this.rststop.CornerRadius.All = 0;
            this.rststop.CornerRadius.BottomLeft = 0;
            this.rststop.CornerRadius.BottomRight = 0;
            this.rststop.CornerRadius.TopLeft = 0;
            this.rststop.CornerRadius.TopRight = 0;
            this.rststop.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.rststop.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.rststop.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(169, 214, 244);
            this.rststop.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.rststop.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.rststop.CustomStyle.EndPoint1 = 0;
            this.rststop.CustomStyle.EndPoint2 = 0;
            this.rststop.CustomStyle.HasMultiColor = false;
            this.rststop.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.rststop.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(220, 241, 255);
            this.rststop.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.rststop.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.rststop.FlatAppearance.BorderSize = 0;
            this.rststop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.rststop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.rststop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rststop.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.rststop.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.rststop.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.rststop.ImageStyle.ShowImage = false;
            this.rststop.Location = new System.Drawing.Point(0, 2);
            this.rststop.Name = "rststop";
            this.rststop.Size = new System.Drawing.Size(60, 23);
            this.rststop.TabIndex = 8;
            this.rststop.Text = "Stop";
            this.rststop.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.rststop.UseVisualStyleBackColor = false;
            this.rststop.Click += new System.EventHandler(this.pictReststop_Click);
            //
            // progressBarRest
            //
            this.progressBarRest.BackColor = System.Drawing.Color.Transparent;
            this.progressBarRest.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.progressBarRest.Location = new System.Drawing.Point(54, 44);
            this.progressBarRest.Name = "progressBarRest";
            this.progressBarRest.ProgressTextLocation = new System.Drawing.Point(0, 0);
            this.progressBarRest.RedEnd = false;
            this.progressBarRest.Size = new System.Drawing.Size(515, 15);
            this.progressBarRest.TabIndex = 10;
            //
            // pictRestProgHide
            //
            this.pictRestProgHide.Image = global::Backup.Properties.Resources.collapse_icon;
            this.pictRestProgHide.Location = new System.Drawing.Point(702, 3);
            this.pictRestProgHide.Name = "pictRestProgHide";
            this.pictRestProgHide.Size = new System.Drawing.Size(16, 16);
            this.pictRestProgHide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictRestProgHide.TabIndex = 9;
            this.pictRestProgHide.TabStop = false;
            this.pictRestProgHide.Click += new System.EventHandler(this.pictRestProgHide_Click);
            this.pictRestProgHide.MouseHover += new System.EventHandler(this.pictRestProgHide_MouseHover);
            this.pictRestProgHide.MouseLeave += new System.EventHandler(this.pictRestProgHide_Mouseleave);
            //
            // chkRestAutoPause
            //
            this.chkRestAutoPause.AutoSize = true;
            this.chkRestAutoPause.ForeColor = Color.Black;
            this.chkRestAutoPause.Location = new System.Drawing.Point(322, 122);
            this.chkRestAutoPause.Name = "chkRestAutoPause";
            this.chkRestAutoPause.Size = new System.Drawing.Size(90, 19);
            this.chkRestAutoPause.TabIndex = 5;
            this.chkRestAutoPause.Text = "Auto-Pause";
            this.chkRestAutoPause.UseVisualStyleBackColor = true;
            this.chkRestAutoPause.Visible = false;
            //
            // lblProgPercRest
            //
            this.lblProgPercRest.AutoSize = true;
            this.lblProgPercRest.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblProgPercRest.ForeColor = System.Drawing.Color.Black;
            this.lblProgPercRest.Location = new System.Drawing.Point(16, 42);
            this.lblProgPercRest.Name = "lblProgPercRest";
            this.lblProgPercRest.Size = new System.Drawing.Size(30, 16);
            this.lblProgPercRest.TabIndex = 2;
            this.lblProgPercRest.Text = "0 %";
            //
            // lblRestoreProg
            //
            this.lblRestoreProg.AutoSize = true;
            this.lblRestoreProg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestoreProg.ForeColor = System.Drawing.Color.Black;
            this.lblRestoreProg.Location = new System.Drawing.Point(16, 10);
            this.lblRestoreProg.Name = "lblRestoreProg";
            this.lblRestoreProg.Size = new System.Drawing.Size(107, 15);
            this.lblRestoreProg.TabIndex = 0;
            this.lblRestoreProg.Text = "Restore progress";
            this.lblRestoreProg.Visible = false;
            //
            // lblRestFilePath
            //
            this.lblRestFilePath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblRestFilePath.ForeColor = System.Drawing.Color.Black;
            this.lblRestFilePath.Location = new System.Drawing.Point(16, 5);
            this.lblRestFilePath.Name = "lblRestFilePath";
            this.lblRestFilePath.Size = new System.Drawing.Size(680, 33);
            this.lblRestFilePath.TabIndex = 1;
            //
            // Sch_LV_Restoreset_Ctrl
            //
            this.Sch_LV_Restoreset_Ctrl.AutoSize = true;
            this.Sch_LV_Restoreset_Ctrl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Sch_LV_Restoreset_Ctrl.ChkSelectAll = false;
            this.Sch_LV_Restoreset_Ctrl.ContextMenuStrip = this.Menu_Restoreset;
            this.Sch_LV_Restoreset_Ctrl.Controls.Add(this.lbl_WaterMarkRstset_Mainfrm);
            this.Sch_LV_Restoreset_Ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Sch_LV_Restoreset_Ctrl.EnableDynamicColumns = false;
            this.Sch_LV_Restoreset_Ctrl.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Sch_LV_Restoreset_Ctrl.IsSorting = true;
            this.Sch_LV_Restoreset_Ctrl.Location = new System.Drawing.Point(0, 0);
            this.Sch_LV_Restoreset_Ctrl.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.Sch_LV_Restoreset_Ctrl.Name = "Sch_LV_Restoreset_Ctrl";
            this.Sch_LV_Restoreset_Ctrl.Size = new System.Drawing.Size(718, 100);
            this.Sch_LV_Restoreset_Ctrl.TabIndex = 12;
            this.Sch_LV_Restoreset_Ctrl.Visible = false;
            //
            // lbl_WaterMarkRstset_Mainfrm
            //
            this.lbl_WaterMarkRstset_Mainfrm.Anchor = ((AnchorStyles.Left) | (AnchorStyles.Right));
            this.lbl_WaterMarkRstset_Mainfrm.AutoSize = true;
            this.lbl_WaterMarkRstset_Mainfrm.BackColor = System.Drawing.Color.White;
            this.lbl_WaterMarkRstset_Mainfrm.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_WaterMarkRstset_Mainfrm.ForeColor = System.Drawing.SystemColors.ActiveBorder;
            this.lbl_WaterMarkRstset_Mainfrm.Location = new System.Drawing.Point(231, 46);
            this.lbl_WaterMarkRstset_Mainfrm.Name = "lbl_WaterMarkRstset_Mainfrm";
            this.lbl_WaterMarkRstset_Mainfrm.Size = new System.Drawing.Size(273, 22);
            this.lbl_WaterMarkRstset_Mainfrm.TabIndex = 34;
            this.lbl_WaterMarkRstset_Mainfrm.Text = "Add files / folders for restore";
            this.lbl_WaterMarkRstset_Mainfrm.Visible = false;
            this.lbl_WaterMarkRstset_Mainfrm.VisibleChanged += new System.EventHandler(this.lbl_WaterMarkRstset_VisibleChanged);
            //
            // lbl_NotSelected
            //
            this.lbl_NotSelected.AutoSize = true;
            this.lbl_NotSelected.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_NotSelected.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lbl_NotSelected.Location = new System.Drawing.Point(206, 456);
            this.lbl_NotSelected.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_NotSelected.Name = "lbl_NotSelected";
            this.lbl_NotSelected.Size = new System.Drawing.Size(107, CSIDL_MYVIDEO);
            this.lbl_NotSelected.TabIndex = 36;
            this.lbl_NotSelected.Text = "No items selected";
            this.lbl_NotSelected.Visible = false;
            //
            // pic_Processing
            //
            pic_Processing.BackColor = System.Drawing.Color.Transparent;
            this.pic_Processing.Image = ((System.Drawing.Image)(resources.GetObject("pic_Processing.Image")));
            this.pic_Processing.Location = new System.Drawing.Point(353, 238);
            this.pic_Processing.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_Processing.Name = "pic_Processing";
            this.pic_Processing.Size = new System.Drawing.Size(32, 32);
            this.pic_Processing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Processing.TabIndex = 17;
            this.pic_Processing.TabStop = false;
            this.pic_Processing.Visible = false;
            //
            // pnl_RestoreDestSelect
            //
            this.pnl_RestoreDestSelect.AutoSize = true;
            this.pnl_RestoreDestSelect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.pnl_RestoreDestSelect.Controls.Add(this.btnRestoreLocal);
            this.pnl_RestoreDestSelect.Controls.Add(this.txtbox_RestoreDestination);
            this.pnl_RestoreDestSelect.Controls.Add(this.lbl_RestoreLocation_MainUIRstfrm);
            this.pnl_RestoreDestSelect.Location = new System.Drawing.Point(5, 472);
            this.pnl_RestoreDestSelect.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_RestoreDestSelect.Name = "pnl_RestoreDestSelect";
            this.pnl_RestoreDestSelect.Size = new System.Drawing.Size(437, 35);
            this.pnl_RestoreDestSelect.TabIndex = 33;
            this.pnl_RestoreDestSelect.BackColor = Color.Transparent;
            this.pnl_RestoreDestSelect.SizeChanged += new System.EventHandler(this.pnl_RestoreDestSelect_SizeChanged);
            //
            // btnRestoreLocal
            //
            this.btnRestoreLocal.AutoSize = false;
            this.btnRestoreLocal.BackColor = System.Drawing.Color.FromArgb(102, 147, 177);
            this.btnRestoreLocal.BorderThicknes = 0;
            this.btnRestoreLocal.CornerRadius.All = 0;
            this.btnRestoreLocal.CornerRadius.BottomLeft = 0;
            this.btnRestoreLocal.CornerRadius.BottomRight = 0;
            this.btnRestoreLocal.CornerRadius.TopLeft = 0;
            this.btnRestoreLocal.CornerRadius.TopRight = 0;
            this.btnRestoreLocal.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(102, 147, 177);
            this.btnRestoreLocal.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(54, 94, 121);
            this.btnRestoreLocal.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(54, 94, 121);
            this.btnRestoreLocal.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnRestoreLocal.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnRestoreLocal.CustomStyle.EndPoint1 = 0;
            this.btnRestoreLocal.CustomStyle.EndPoint2 = 0;
            this.btnRestoreLocal.CustomStyle.HasMultiColor = false;
            this.btnRestoreLocal.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnRestoreLocal.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(123, 163, 189);
            this.btnRestoreLocal.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(102, 147, 177);
            this.btnRestoreLocal.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(102, 147, 177);
            this.btnRestoreLocal.FlatAppearance.BorderSize = 0;
            this.btnRestoreLocal.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRestoreLocal.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRestoreLocal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestoreLocal.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRestoreLocal.ForeColor = System.Drawing.Color.White;
            this.btnRestoreLocal.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnRestoreLocal.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnRestoreLocal.ImageStyle.ShowImage = false;
            this.btnRestoreLocal.Location = new System.Drawing.Point(402, 6);
            this.btnRestoreLocal.Name = "btnRestoreLocal";
            this.btnRestoreLocal.Size = new System.Drawing.Size(32, 23);
            this.btnRestoreLocal.TabIndex = 112;
            this.btnRestoreLocal.Text = "...";
            this.btnRestoreLocal.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnRestoreLocal.UseVisualStyleBackColor = false;
            this.btnRestoreLocal.Click += new System.EventHandler(this.btnRestoreLocal_Click);
            this.btnRestoreLocal.MouseHover += new System.EventHandler(this.btnRestoreLocal_MouseHover);
            //
            // txtbox_RestoreDestination
            //
            this.txtbox_RestoreDestination.ContextMenuStrip = this.mnu_Empty;
            this.txtbox_RestoreDestination.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtbox_RestoreDestination.Location = new System.Drawing.Point(107, 8);
            this.txtbox_RestoreDestination.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtbox_RestoreDestination.Name = "txtbox_RestoreDestination";
            this.txtbox_RestoreDestination.Size = new System.Drawing.Size(272, 21);
            this.txtbox_RestoreDestination.TabIndex = 34;
            this.txtbox_RestoreDestination.TabStop = false;
            this.txtbox_RestoreDestination.Click += new System.EventHandler(this.txtbox_RestoreDestination_Click);
            this.txtbox_RestoreDestination.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbox_RestoreDestination_KeyDown);
            this.txtbox_RestoreDestination.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtbox_RestoreDestination_KeyPress);
            this.txtbox_RestoreDestination.MouseHover += new System.EventHandler(this.txtbox_RestoreDestination_MouseHover);
            //
            // lbl_RestoreLocation_MainUIRstfrm
            //
            this.lbl_RestoreLocation_MainUIRstfrm.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_RestoreLocation_MainUIRstfrm.Location = new System.Drawing.Point(-2, -1);
            this.lbl_RestoreLocation_MainUIRstfrm.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_RestoreLocation_MainUIRstfrm.MaximumSize = new System.Drawing.Size(100, 0);
            this.lbl_RestoreLocation_MainUIRstfrm.Name = "lbl_RestoreLocation_MainUIRstfrm";
            this.lbl_RestoreLocation_MainUIRstfrm.Size = new System.Drawing.Size(97, 36);
            this.lbl_RestoreLocation_MainUIRstfrm.TabIndex = 33;
            this.lbl_RestoreLocation_MainUIRstfrm.Text = "Restore location";
            this.lbl_RestoreLocation_MainUIRstfrm.ForeColor = Color.Black;
            this.lbl_RestoreLocation_MainUIRstfrm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // pnl_SearchPage
            //
            this.pnl_SearchPage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_SearchPage.BackColor = System.Drawing.Color.Transparent;
            this.pnl_SearchPage.Controls.Add(this.lbl_SepratorSrchPg);
            this.pnl_SearchPage.Controls.Add(this.lbl_SrchPgNo2);
            this.pnl_SearchPage.Controls.Add(this.lbl_SrchPgNo1);
            this.pnl_SearchPage.Controls.Add(this.lbl_SrchPgNo3);
            this.pnl_SearchPage.Controls.Add(this.pictSearchPrev);
            this.pnl_SearchPage.Controls.Add(this.pictSearchNext);
            this.pnl_SearchPage.Location = new System.Drawing.Point(630, 13);
            this.pnl_SearchPage.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_SearchPage.Name = "pnl_SearchPage";
            this.pnl_SearchPage.Size = new System.Drawing.Size(276, 24);
            this.pnl_SearchPage.TabIndex = 15;
            this.pnl_SearchPage.Visible = false;
            this.pnl_SearchPage.VisibleChanged += new System.EventHandler(this.pnl_SearchPage_VisibleChanged);
            //
            // lbl_SepratorSrchPg
            //
            this.lbl_SepratorSrchPg.AutoSize = true;
            this.lbl_SepratorSrchPg.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SepratorSrchPg.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SepratorSrchPg.Location = new System.Drawing.Point(84, 4);
            this.lbl_SepratorSrchPg.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SepratorSrchPg.Name = "lbl_SepratorSrchPg";
            this.lbl_SepratorSrchPg.Size = new System.Drawing.Size(11, 15);
            this.lbl_SepratorSrchPg.TabIndex = 12;
            this.lbl_SepratorSrchPg.Text = "-";
            this.lbl_SepratorSrchPg.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lbl_SrchPgNo2
            //
            this.lbl_SrchPgNo2.AutoSize = true;
            this.lbl_SrchPgNo2.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SrchPgNo2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SrchPgNo2.Location = new System.Drawing.Point(91, 5);
            this.lbl_SrchPgNo2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SrchPgNo2.Name = "lbl_SrchPgNo2";
            this.lbl_SrchPgNo2.Size = new System.Drawing.Size(56, 15);
            this.lbl_SrchPgNo2.TabIndex = 11;
            this.lbl_SrchPgNo2.Text = "1234567";
            this.lbl_SrchPgNo2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lbl_SrchPgNo1
            //
            this.lbl_SrchPgNo1.AutoSize = true;
            this.lbl_SrchPgNo1.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SrchPgNo1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SrchPgNo1.Location = new System.Drawing.Point(26, 5);
            this.lbl_SrchPgNo1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SrchPgNo1.Name = "lbl_SrchPgNo1";
            this.lbl_SrchPgNo1.Size = new System.Drawing.Size(56, 15);
            this.lbl_SrchPgNo1.TabIndex = 10;
            this.lbl_SrchPgNo1.Text = "1234567";
            this.lbl_SrchPgNo1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lbl_SrchPgNo3
            //
            this.lbl_SrchPgNo3.AutoSize = true;
            this.lbl_SrchPgNo3.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SrchPgNo3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SrchPgNo3.Location = new System.Drawing.Point(151, 5);
            this.lbl_SrchPgNo3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_SrchPgNo3.Name = "lbl_SrchPgNo3";
            this.lbl_SrchPgNo3.Size = new System.Drawing.Size(69, 15);
            this.lbl_SrchPgNo3.TabIndex = 9;
            this.lbl_SrchPgNo3.Text = "of 1234567";
            this.lbl_SrchPgNo3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // pictSearchPrev
            //
            this.pictSearchPrev.BackColor = System.Drawing.Color.Transparent;
            this.pictSearchPrev.Enabled = false;
            this.pictSearchPrev.Image = ((System.Drawing.Image)(resources.GetObject("pictSearchPrev.Image")));
            this.pictSearchPrev.Location = new System.Drawing.Point(235, 5);
            this.pictSearchPrev.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictSearchPrev.Name = "pictSearchPrev";
            this.pictSearchPrev.Size = new System.Drawing.Size(17, 17);
            this.pictSearchPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSearchPrev.TabIndex = 7;
            this.pictSearchPrev.TabStop = false;
            this.pictSearchPrev.EnabledChanged += new System.EventHandler(this.pictSearchPrev_EnabledChanged);
            this.pictSearchPrev.Click += new System.EventHandler(this.pictSearchPrev_Click);
            this.pictSearchPrev.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictSearchPrev_MouseDown);
            this.pictSearchPrev.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictSearchPrev_MouseUp);
            //
            // pictSearchNext
            //
            pictSearchNext.BackColor = System.Drawing.Color.Transparent;
            this.pictSearchNext.Image = ((System.Drawing.Image)(resources.GetObject("pictSearchNext.Image")));
            this.pictSearchNext.Location = new System.Drawing.Point(255, 5);
            this.pictSearchNext.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictSearchNext.Name = "pictSearchNext";
            this.pictSearchNext.Size = new System.Drawing.Size(17, 17);
            this.pictSearchNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSearchNext.TabIndex = 8;
            this.pictSearchNext.TabStop = false;
            this.pictSearchNext.EnabledChanged += new System.EventHandler(this.pictSearchNext_EnabledChanged);
            this.pictSearchNext.Click += new System.EventHandler(this.pictSearchNext_Click);
            this.pictSearchNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictSearchNext_MouseDown);
            this.pictSearchNext.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictSearchNext_MouseUp);
            //
            // pnl_OpMessage
            //
            this.pnl_OpMessage.AutoSize = true;
            this.pnl_OpMessage.Controls.Add(this.pic_OnProcess);
            this.pnl_OpMessage.Controls.Add(this.pic_StopOperartion);
            this.pnl_OpMessage.Controls.Add(this.lbl_OpeartionMessage);
            this.pnl_OpMessage.Location = new System.Drawing.Point(44, 459);
            this.pnl_OpMessage.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_OpMessage.Name = "pnl_OpMessage";
            this.pnl_OpMessage.Size = new System.Drawing.Size(183, 30);
            this.pnl_OpMessage.TabIndex = 35;
            this.pnl_OpMessage.Visible = false;
            this.pnl_OpMessage.VisibleChanged += new System.EventHandler(this.pnl_OpMessage_VisibleChanged);
            //
            // pic_OnProcess
            //
            this.pic_OnProcess.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pic_OnProcess.Location = new System.Drawing.Point(85, CSIDL_MYVIDEO);
            this.pic_OnProcess.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_OnProcess.Name = "pic_OnProcess";
            this.pic_OnProcess.Size = new System.Drawing.Size(23, 5);
            this.pic_OnProcess.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_OnProcess.TabIndex = 35;
            this.pic_OnProcess.TabStop = false;
            //
            // pic_StopOperartion
            //
            this.pic_StopOperartion.Image = ((System.Drawing.Image)(resources.GetObject("pic_StopOperartion.Image")));
            this.pic_StopOperartion.Location = new System.Drawing.Point(116, 6);
            this.pic_StopOperartion.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_StopOperartion.Name = "pic_StopOperartion";
            this.pic_StopOperartion.Size = new System.Drawing.Size(18, 18);
            this.pic_StopOperartion.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_StopOperartion.TabIndex = 35;
            this.pic_StopOperartion.TabStop = false;
            this.pic_StopOperartion.Visible = false;
            this.pic_StopOperartion.Click += new System.EventHandler(this.pic_StopOperartion_Click);
            this.pic_StopOperartion.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_StopOperartion_MouseDown);
            this.pic_StopOperartion.MouseLeave += new System.EventHandler(this.pic_StopOperartion_MouseLeave);
            this.pic_StopOperartion.MouseHover += new System.EventHandler(this.pic_StopOperartion_MouseHover);
            this.pic_StopOperartion.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pic_StopOperartion_MouseMove);
            //
            // lbl_OpeartionMessage
            //
            this.lbl_OpeartionMessage.AutoSize = true;
            this.lbl_OpeartionMessage.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_OpeartionMessage.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lbl_OpeartionMessage.Location = new System.Drawing.Point(2, 9);
            this.lbl_OpeartionMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_OpeartionMessage.Name = "lbl_OpeartionMessage";
            this.lbl_OpeartionMessage.Size = new System.Drawing.Size(85, CSIDL_MYVIDEO);
            this.lbl_OpeartionMessage.TabIndex = 34;
            this.lbl_OpeartionMessage.Text = "OperationMsg";
            this.lbl_OpeartionMessage.SizeChanged += new System.EventHandler(this.lbl_OpeartionMessage_SizeChanged);
            //
            // Schtabpage
            //
            this.Schtabpage.BackColor = Color.FromArgb(251, 253, 254);
            this.Schtabpage.Controls.Add(this.pic_VisHlpSch4);
            this.Schtabpage.Controls.Add(this.pic_VisHlpSch3);
            this.Schtabpage.Controls.Add(this.pic_VisHlpSch2);
            this.Schtabpage.Controls.Add(this.pic_VisHlpSch1);
            this.Schtabpage.Controls.Add(this.lbl_SchNote);
            this.Schtabpage.Controls.Add(this.schControl);
            this.Schtabpage.Location = new System.Drawing.Point(104, 4);
            this.Schtabpage.Margin = new System.Windows.Forms.Padding(0);
            this.Schtabpage.Name = "Schtabpage";
            this.Schtabpage.Size = new System.Drawing.Size(92, 92);
            this.Schtabpage.TabIndex = 3;
            this.Schtabpage.Text = "tabPage3";
            //
            // pic_VisHlpSch4
            //
            this.pic_VisHlpSch4.BackColor = Color.Transparent;
            this.pic_VisHlpSch4.Image = Backup.Properties.Resources.ide_sched_vh04;
            this.pic_VisHlpSch4.Location = new System.Drawing.Point(445, 260);
            this.pic_VisHlpSch4.Name = "pic_VisHlpSch4";
            this.pic_VisHlpSch4.Size = new System.Drawing.Size(174, 34);
            this.pic_VisHlpSch4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_VisHlpSch4.TabIndex = 5;
            this.pic_VisHlpSch4.TabStop = false;
            this.pic_VisHlpSch4.Tag = "ide_sched_vh04";
            this.pic_VisHlpSch4.Visible = false;
            this.pic_VisHlpSch4.Click += new System.EventHandler(this.timer_Demo_Tick);
            //
            // pic_VisHlpSch3
            //
            this.pic_VisHlpSch3.BackColor = Color.Transparent;
        }
    }
}
