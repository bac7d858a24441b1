using System;
using Backup.Controls;
using System.Windows.Forms;
using Backup;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using BriveDor;
using System.Drawing.Drawing2D;
using System.Data.OleDb;
using Newtonsoft.Json.Linq;
using Ionic.Zip;
using Newtonsoft.Json;
using System.Windows;
using System.Management;
using Sync;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main_UI));
            pic_RefreshPortable.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_RefreshPortable.TabIndex = 11;
            pic_RefreshPortable.TabStop = false;
            pic_RefreshPortable.Click += new System.EventHandler(this.RefreshClickFromRestoreTabHeader);
            pic_RefreshPortable.MouseDown += new MouseEventHandler(this.pictureBox1111_MouseDown);
            pic_RefreshPortable.MouseLeave += new EventHandler(this.pictureBox1111_MouseLeave);
            pic_RefreshPortable.MouseHover += new EventHandler(this.pictureBox1111_MouseHover);
            pic_RefreshPortable.MouseUp += new MouseEventHandler(this.pictureBox1111_MouseUp);

            pic_DeletePortable.Image = ((System.Drawing.Image)(resources.GetObject("pic_DeletePortable.Image")));
            pic_DeletePortable.Location = new System.Drawing.Point(44, 2);
            pic_DeletePortable.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pic_DeletePortable.Name = "pic_DeletePortable";
            pic_DeletePortable.Size = new System.Drawing.Size(20, 21);
            pic_DeletePortable.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_DeletePortable.TabIndex = 10;
            pic_DeletePortable.TabStop = false;
            pic_DeletePortable.Click += new System.EventHandler(this.pictureBox12_Click);
            pic_DeletePortable.MouseDown += new MouseEventHandler(this.pictureBox12_MouseDown);
            pic_DeletePortable.MouseLeave += new EventHandler(this.pictureBox12_MouseLeave);
            pic_DeletePortable.MouseHover += new EventHandler(this.pictureBox12_MouseHover);
            pic_DeletePortable.MouseUp += new MouseEventHandler(this.pictureBox12_MouseUp);

            label_Restore_SelectDevice.Font = new Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            label_Restore_SelectDevice.ForeColor = System.Drawing.Color.Transparent;
            label_Restore_SelectDevice.BackColor = System.Drawing.Color.Transparent;
            label_Restore_SelectDevice.Location = new System.Drawing.Point(130, 3);
            label_Restore_SelectDevice.Margin = new System.Windows.Forms.Padding(0,4, 0, 0);
            label_Restore_SelectDevice.Name = "label_Restore_SelectDevice";
            label_Restore_SelectDevice.Size = new System.Drawing.Size(100, 20);
            label_Restore_SelectDevice.TabIndex = 0;
            label_Restore_SelectDevice.TextAlign = ContentAlignment.MiddleLeft;
            label_Restore_SelectDevice.AutoSize = false;

            Restore_selectdrive.Font = new Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            Restore_selectdrive.ForeColor = System.Drawing.Color.Transparent;
            Restore_selectdrive.BackColor = System.Drawing.Color.Transparent;
            Restore_selectdrive.Location = new System.Drawing.Point(0, 3);
            Restore_selectdrive.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            Restore_selectdrive.Name = "Restore_selectdrive";
            Restore_selectdrive.Size = new System.Drawing.Size(330, 20);
            Restore_selectdrive.TabIndex = 0;
            Restore_selectdrive.TextAlign = ContentAlignment.MiddleLeft;
            Restore_selectdrive.AutoSize = false;

            pic_Snapshots.Location = new System.Drawing.Point(250, 3);
            pic_Snapshots.Margin = new System.Windows.Forms.Padding(0, 5, 10, 0);
            pic_Snapshots.Name = "pic_Snapshots";
            pic_Snapshots.Size = new System.Drawing.Size(87, 20);
            pic_Snapshots.Font = new Font("Arial", 10.0f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            pic_Snapshots.AutoSize = true;
            pic_Snapshots.Text = "Snapshots";
            pic_Snapshots.ForeColor = Color.FromArgb(0, 113, 188);


            pic_Snapshots.BackColor = System.Drawing.Color.Transparent;
            pic_Snapshots.TabIndex = 11;
            pic_Snapshots.TabStop = false;
            pic_Snapshots.Visible = false;
            pic_Snapshots.TextAlign = ContentAlignment.BottomCenter;


            pic_Snapshots.MouseDown += new MouseEventHandler(this.pic_Snapshots_MouseDown);
            pic_Snapshots.MouseUp += new MouseEventHandler(this.pic_Snapshots_MouseUp);
            pic_Snapshots.MouseHover += new EventHandler(this.pic_Snapshots_MouseHover);
            pic_Snapshots.MouseLeave += new EventHandler(this.pic_Snapshots_MouseLeave);

            pic_Refresh.Image = Backup.Properties.Resources.blueTheme_refresh_icon;
            pic_Refresh.Location = new System.Drawing.Point(19, 3);
            pic_Refresh.Margin = new System.Windows.Forms.Padding(0, 3, 20, 0);
            pic_Refresh.Name = "pic_Refresh";
            pic_Refresh.Size = new System.Drawing.Size(17, 22);
            pic_Refresh.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_Refresh.TabIndex = 12;
            pic_Refresh.TabStop = false;
            pic_Refresh.Click += new System.EventHandler(this.RefreshClickFromRestoreTabHeader);
            pic_Refresh.MouseDown += new MouseEventHandler(this.pictureBox1111_MouseDown);
            pic_Refresh.MouseLeave += new EventHandler(this.pictureBox1111_MouseLeave);
            pic_Refresh.MouseHover += new EventHandler(this.pictureBox1111_MouseHover);
            pic_Refresh.MouseUp += new MouseEventHandler(this.pictureBox1111_MouseUp);


            pic_Delete.Image = Backup.Properties.Resources.blueTheme_delete_icon;
            pic_Delete.Location = new System.Drawing.Point(58, 3);
            pic_Delete.Margin = new System.Windows.Forms.Padding(0, 3, 20, 0);
            pic_Delete.Name = "pic_Delete";
            pic_Delete.Size = new System.Drawing.Size(20, 21);
            pic_Delete.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_Delete.TabIndex = 11;
            pic_Delete.TabStop = false;
            pic_Delete.Click += new System.EventHandler(this.pictureBox12_Click);
            pic_Delete.MouseDown += new MouseEventHandler(this.pictureBox12_MouseDown);
            pic_Delete.MouseLeave += new EventHandler(this.pictureBox12_MouseLeave);
            pic_Delete.MouseHover += new EventHandler(this.pictureBox12_MouseHover);
            pic_Delete.MouseUp += new MouseEventHandler(this.pictureBox12_MouseUp);

            pictTreeViewShare.Image = Backup.Properties.Resources.blueTheme_share_icon;
            pictTreeViewShare.Location = new System.Drawing.Point(100, 3);
            pictTreeViewShare.Margin = new System.Windows.Forms.Padding(0, 3, 20, 0);
            pictTreeViewShare.Name = "pictTreeViewShare";
            pictTreeViewShare.Size = new System.Drawing.Size(17, 22);
            pictTreeViewShare.SizeMode = PictureBoxSizeMode.AutoSize;
            pictTreeViewShare.TabIndex = 10;
            pictTreeViewShare.TabStop = false;
            pictTreeViewShare.Click += new EventHandler(pictTreeViewShare_Click);
            pictTreeViewShare.MouseDown += new MouseEventHandler(pictTreeViewShare_MouseDown);
            pictTreeViewShare.MouseLeave += new EventHandler(pictTreeViewShare_MouseLeave);
            pictTreeViewShare.MouseHover += new EventHandler(pictTreeViewShare_MouseHover);
            pictTreeViewShare.MouseUp += new MouseEventHandler(pictTreeViewShare_MouseUp);

            pic_Trash.Location = new System.Drawing.Point(357, 3);
            pic_Trash.Margin = new System.Windows.Forms.Padding(0, 5, 10, 0);
            pic_Trash.Name = "pic_Trash";
            pic_Trash.Size = new System.Drawing.Size(55, 20);
            pic_Trash.Font = new Font("Arial", 10.0f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            pic_Trash.AutoSize = true;
            pic_Trash.Text = "View Trash";
            pic_Trash.ForeColor = Color.FromArgb(0, 113, 188);

            pic_Trash.BackColor = System.Drawing.Color.Transparent;
            pic_Trash.TabIndex = 6;
            pic_Trash.TabStop = false;
            pic_Trash.Tag = "ide_main_ico_trash_nor";
            pic_Trash.Click += new System.EventHandler(this.pictureBox1_Click);
            pic_Trash.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            pic_Trash.MouseLeave += new EventHandler(this.pictureBox1_MouseLeave);
            pic_Trash.MouseHover += new EventHandler(this.pictureBox1_MouseHover);
            pic_Trash.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);

            pnl_TrashIcons.Controls.Add(this.label_Empty_Trash);
            pnl_TrashIcons.Controls.Add(this.Restore_Trash);
            pnl_TrashIcons.Controls.Add(this.pic_TrashDelete);
            pnl_TrashIcons.Controls.Add(this.pic_TrashPutBack);
            pnl_TrashIcons.FlowDirection = FlowDirection.RightToLeft;
            pnl_TrashIcons.Location = new System.Drawing.Point(1, 17);
            pnl_TrashIcons.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pnl_TrashIcons.Name = "pnl_TrashIcons";
            pnl_TrashIcons.Size = new System.Drawing.Size(238, 29);
            pnl_TrashIcons.TabIndex = 28;
            pnl_TrashIcons.Visible = false;
            pnl_TrashIcons.BackColor = System.Drawing.Color.Transparent;

            //Empty Trash
            btn_Empty_Trash.AutoSize = true;
            btn_Empty_Trash.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btn_Empty_Trash.BackColor = System.Drawing.Color.Transparent;
            btn_Empty_Trash.BorderThicknes = 1;
            btn_Empty_Trash.CornerRadius.All = 2;
            btn_Empty_Trash.CornerRadius.BottomLeft = 2;
            btn_Empty_Trash.CornerRadius.BottomRight = 2;
            btn_Empty_Trash.CornerRadius.TopLeft = 2;
            btn_Empty_Trash.CornerRadius.TopRight = 2;
            btn_Empty_Trash.Cursor = Cursors.Default;
            btn_Empty_Trash.CustomStyle.BorderColor = System.Drawing.Color.White;
            btn_Empty_Trash.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
            btn_Empty_Trash.CustomStyle.Color1 = System.Drawing.Color.Empty;
            btn_Empty_Trash.CustomStyle.Color2 = System.Drawing.Color.Empty;
            btn_Empty_Trash.CustomStyle.EndPoint1 = 0;
            btn_Empty_Trash.CustomStyle.EndPoint2 = 0;
            btn_Empty_Trash.CustomStyle.HasMultiColor = false;
            btn_Empty_Trash.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            btn_Empty_Trash.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(94)))), ((int)(((byte)(104)))));
            btn_Empty_Trash.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(94)))), ((int)(((byte)(104)))));
            btn_Empty_Trash.FlatAppearance.BorderSize = 0;
            btn_Empty_Trash.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            btn_Empty_Trash.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            btn_Empty_Trash.FlatStyle = FlatStyle.Flat;
            btn_Empty_Trash.Font = new Font("Arial", 11F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            btn_Empty_Trash.ForeColor = System.Drawing.Color.White;
            btn_Empty_Trash.ImageStyle.ImageSize = new Size(0, 0);
            btn_Empty_Trash.ImageStyle.Padding = new Padding(0);
            btn_Empty_Trash.ImageStyle.ShowImage = false;
            btn_Empty_Trash.Location = new System.Drawing.Point(24, 1);
            btn_Empty_Trash.Name = "btn_Empty_Trash";
            btn_Empty_Trash.Size = new System.Drawing.Size(85, 24);
            btn_Empty_Trash.TabIndex = 134;
            btn_Empty_Trash.TabStop = false;
            btn_Empty_Trash.Tag = "ide_btn_archiveCleanup_nor";
            btn_Empty_Trash.Text = "Empty Trash";
            btn_Empty_Trash.UseVisualStyleBackColor = false;
            btn_Empty_Trash.Visible = false;
            btn_Empty_Trash.Click += new EventHandler(this.TrashDeleteClick);
            btn_Empty_Trash.Margin = new Padding(0, 0, 15, 0);

            //label empty trash
            label_Empty_Trash.AutoSize = true;
            label_Empty_Trash.BackColor = Color.Transparent;
            label_Empty_Trash.Font = new Font("Arial", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            label_Empty_Trash.Click += new EventHandler(this.TrashDeleteClick);
            label_Empty_Trash.Visible = false;
            label_Empty_Trash.Location = new System.Drawing.Point(24, 1);
            label_Empty_Trash.Size = new System.Drawing.Size(85, 24);
            label_Empty_Trash.Margin = new Padding(0, 5, 15, 0);
            label_Empty_Trash.Text = "Empty Trash";
            label_Empty_Trash.TextAlign = ContentAlignment.MiddleCenter;
            label_Empty_Trash.ForeColor = Color.FromArgb(0, 113, 188);
            label_Empty_Trash.MouseDown += new MouseEventHandler(this.Label_Empty_Trash_MouseDown);
            label_Empty_Trash.MouseUp += new MouseEventHandler(this.Label_Empty_Trash_MouseUp);
            label_Empty_Trash.MouseHover += new EventHandler(this.Label_Empty_Trash_MouseHover);
            label_Empty_Trash.MouseLeave += new EventHandler(this.Label_Empty_Trash_MouseLeave);

            //
            //Restore_Trash picture icon of Restore_Trash
            //
            Restore_Trash.Image = Backup.Properties.Resources.blueTheme_restore_icon;
            Restore_Trash.Location = new System.Drawing.Point(202, 3);
            Restore_Trash.Margin = new System.Windows.Forms.Padding(2, 4, 15, 2);
            Restore_Trash.Name = "Restore_Trash";
            Restore_Trash.Size = new System.Drawing.Size(20, 21);
            Restore_Trash.SizeMode = PictureBoxSizeMode.AutoSize;
            Restore_Trash.TabIndex = 8;
            Restore_Trash.TabStop = false;
            Restore_Trash.Click += new System.EventHandler(Restore_Trash_Click);
            Restore_Trash.MouseDown += new MouseEventHandler(this.Restore_Trash_MouseDown);
            Restore_Trash.MouseLeave += new EventHandler(this.Restore_Trash_MouseLeave);
            Restore_Trash.MouseHover += new EventHandler(this.Restore_Trash_MouseHover);
            Restore_Trash.MouseUp += new MouseEventHandler(this.Restore_Trash_MouseUp);
            //
            //pic_TrashPutBack picture icon of place in original place
            //
            pic_TrashPutBack.Image = Backup.Properties.Resources.blueTheme_putback_icon;
            pic_TrashPutBack.Location = new System.Drawing.Point(131, 4);
            pic_TrashPutBack.Margin = new System.Windows.Forms.Padding(2, 2, 15, 3);
            pic_TrashPutBack.Name = "pic_TrashPutBack";
            pic_TrashPutBack.Size = new System.Drawing.Size(19, 20);
            pic_TrashPutBack.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_TrashPutBack.TabIndex = 7;
            pic_TrashPutBack.TabStop = false;
            pic_TrashPutBack.Click += new System.EventHandler(this.MoveToOriginalClick);
            pic_TrashPutBack.MouseDown += new MouseEventHandler(this.pictureBox3_MouseDown);
            pic_TrashPutBack.MouseLeave += new EventHandler(this.pictureBox3_MouseLeave);
            pic_TrashPutBack.MouseHover += new EventHandler(this.pictureBox3_MouseHover);
            pic_TrashPutBack.MouseUp += new MouseEventHandler(this.pictureBox3_MouseUp);
            //
            //pic_TrashDelete picture icon of Delete in trash
            //
            pic_TrashDelete.Image = Backup.Properties.Resources.blueTheme_delete_icon;
            pic_TrashDelete.Location = new System.Drawing.Point(166, 4);
            pic_TrashDelete.Margin = new System.Windows.Forms.Padding(2, 4, 15, 2);
            pic_TrashDelete.Name = "pic_TrashDelete";
            pic_TrashDelete.Size = new System.Drawing.Size(20, 21);
            pic_TrashDelete.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_TrashDelete.TabIndex = 6;
            pic_TrashDelete.TabStop = false;
            pic_TrashDelete.Click += new System.EventHandler(this.TrashDeleteClick);
            pic_TrashDelete.MouseDown += new MouseEventHandler(this.pictureBox12_MouseDown);
            pic_TrashDelete.MouseLeave += new EventHandler(this.pictureBox12_MouseLeave);
            pic_TrashDelete.MouseHover += new EventHandler(this.pictureBox4_MouseHover);
            pic_TrashDelete.MouseUp += new MouseEventHandler(this.pictureBox12_MouseUp);

            //
            //pict_EmptyTrash picture icon for trash
            //
            pict_EmptyTrash.Image = Backup.Properties.Resources.ide_main_ico_emptytrash;
            pict_EmptyTrash.Location = new System.Drawing.Point(102, 4);
            pict_EmptyTrash.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pict_EmptyTrash.Name = "pict_EmptyTrash";
            pict_EmptyTrash.Size = new System.Drawing.Size(17, 22);
            pict_EmptyTrash.SizeMode = PictureBoxSizeMode.AutoSize;
            pict_EmptyTrash.TabIndex = 5;
            pict_EmptyTrash.TabStop = false;
            pict_EmptyTrash.Visible = false;

            //
            //pnl_SearchIcons Search icons panel
            //
            this.pnl_SearchIcons.Controls.Add(this.Restore_Search);
            this.pnl_SearchIcons.Controls.Add(this.pic_SearchDelete);
            this.pnl_SearchIcons.Controls.Add(this.pictSearchShare);
            this.pnl_SearchIcons.Location = new System.Drawing.Point(550, 664);
            this.pnl_SearchIcons.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnl_SearchIcons.Name = "pnl_SearchIcons";
            this.pnl_SearchIcons.Size = new System.Drawing.Size(109, 29);
            this.pnl_SearchIcons.TabIndex = 23;
            this.pnl_SearchIcons.Visible = false;
            //
            //Restore_Search Search icon of Restore in search result tab
            //
            Restore_Search.Image = Backup.Properties.Resources.blueTheme_restore_icon;
            Restore_Search.Location = new System.Drawing.Point(1, 4);
            Restore_Search.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            Restore_Search.Name = "Restore_Search";
            Restore_Search.Size = new System.Drawing.Size(28, 18);
            Restore_Search.SizeMode = PictureBoxSizeMode.AutoSize;
            Restore_Search.TabIndex = 7;
            Restore_Search.TabStop = false;
            Restore_Search.Click += new System.EventHandler(this.Restore_Search_Click);
            Restore_Search.MouseDown += new MouseEventHandler(this.Restore_Trash_MouseDown);
            Restore_Search.MouseLeave += new EventHandler(this.Restore_Trash_MouseLeave);
            Restore_Search.MouseHover += new EventHandler(this.Restore_Search_MouseHover);
            Restore_Search.MouseUp += new MouseEventHandler(this.Restore_Trash_MouseUp);

            //
            //pic_SearchDelete Search icon of delete in search result tab
            //
            pic_SearchDelete.Image = Backup.Properties.Resources.blueTheme_delete_icon;
            pic_SearchDelete.Location = new System.Drawing.Point(48, 4);
            pic_SearchDelete.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pic_SearchDelete.Name = "pic_SearchDelete";
            pic_SearchDelete.Size = new System.Drawing.Size(20, 21);
            pic_SearchDelete.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_SearchDelete.TabIndex = 6;
            pic_SearchDelete.TabStop = false;
            pic_SearchDelete.Click += new System.EventHandler(this.DeleteClickFromRestoreSerachResultTabHeader);
            pic_SearchDelete.MouseDown += new MouseEventHandler(this.pictureBox12_MouseDown);
            pic_SearchDelete.MouseLeave += new EventHandler(this.pictureBox12_MouseLeave);
            pic_SearchDelete.MouseHover += new EventHandler(this.pictureBox15_MouseHover);
            pic_SearchDelete.MouseUp += new MouseEventHandler(this.pictureBox12_MouseUp);
            //
            //picture box for share option
            //
            pictSearchShare.Image = Backup.Properties.Resources.blueTheme_share_icon;
            pictSearchShare.Location = new System.Drawing.Point(86, 3);
            pictSearchShare.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pictSearchShare.Name = "pictSearchShare";
            pictSearchShare.Size = new System.Drawing.Size(20, 21);
            pictSearchShare.SizeMode = PictureBoxSizeMode.AutoSize;
            pictSearchShare.TabIndex = 5;
            pictSearchShare.TabStop = false;
            pictSearchShare.Click += new EventHandler(mnuSearchShare_Click);
            pictSearchShare.MouseDown += new MouseEventHandler(pictTreeViewShare_MouseDown);
            pictSearchShare.MouseLeave += new EventHandler(pictTreeViewShare_MouseLeave);
            pictSearchShare.MouseHover += new EventHandler(pictSearchShare_MouseHover);
            pictSearchShare.MouseUp += new MouseEventHandler(pictTreeViewShare_MouseUp);

            //
            // pnl_Sync Sync panel control
            // 
            pnl_Sync.AutoSize = true;
            pnl_Sync.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnl_Sync.BackColor = System.Drawing.Color.Transparent;
            pnl_Sync.Controls.Add(this.pic_ArchiveCleanup);
            pnl_Sync.Controls.Add(this.label6);
            pnl_Sync.Controls.Add(this.pictureBox10);
            pnl_Sync.Location = new System.Drawing.Point(2, 2);
            pnl_Sync.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pnl_Sync.Name = "pnl_Sync";
            pnl_Sync.Size = new System.Drawing.Size(141, CSIDL_COMMON_FAVORITES);
            pnl_Sync.TabIndex = 1;
            //
            //pic_ArchiveCleanup
            //
            pic_ArchiveCleanup.BackColor = System.Drawing.Color.Transparent;
            pic_ArchiveCleanup.BorderThicknes = 1;
            pic_ArchiveCleanup.CornerRadius.All = 2;
            pic_ArchiveCleanup.CornerRadius.BottomLeft = 2;
            pic_ArchiveCleanup.CornerRadius.BottomRight = 2;
            pic_ArchiveCleanup.CornerRadius.TopLeft = 2;
            pic_ArchiveCleanup.CornerRadius.TopRight = 2;
            pic_ArchiveCleanup.Cursor = Cursors.Default;
            pic_ArchiveCleanup.CustomStyle.BorderColor = System.Drawing.Color.White;
            pic_ArchiveCleanup.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(62)))), ((int)(((byte)(143)))));
            pic_ArchiveCleanup.CustomStyle.Color1 = System.Drawing.Color.Empty;
            pic_ArchiveCleanup.CustomStyle.Color2 = System.Drawing.Color.Empty;
            pic_ArchiveCleanup.CustomStyle.EndPoint1 = 0F;
            pic_ArchiveCleanup.CustomStyle.EndPoint2 = 0F;
            pic_ArchiveCleanup.CustomStyle.HasMultiColor = false;
            pic_ArchiveCleanup.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(183)))), ((int)(((byte)(28)))));
            pic_ArchiveCleanup.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(94)))), ((int)(((byte)(104)))));
            pic_ArchiveCleanup.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(94)))), ((int)(((byte)(104)))));
            pic_ArchiveCleanup.FlatAppearance.BorderSize = 0;
            pic_ArchiveCleanup.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            pic_ArchiveCleanup.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            pic_ArchiveCleanup.FlatStyle = FlatStyle.Flat;
            pic_ArchiveCleanup.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            pic_ArchiveCleanup.ForeColor = System.Drawing.Color.White;
            pic_ArchiveCleanup.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            pic_ArchiveCleanup.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            pic_ArchiveCleanup.ImageStyle.ShowImage = false;
            pic_ArchiveCleanup.Location = new System.Drawing.Point(0, 0);
            pic_ArchiveCleanup.Name = "pic_ArchiveCleanup";
            pic_ArchiveCleanup.Size = new System.Drawing.Size(138, 28);
            pic_ArchiveCleanup.TabIndex = 4;
            pic_ArchiveCleanup.TabStop = false;
            pic_ArchiveCleanup.Tag = "ide_btn_archiveCleanup_nor";
            pic_ArchiveCleanup.Text = "Archive Cleanup";
            pic_ArchiveCleanup.UseVisualStyleBackColor = false;
            pic_ArchiveCleanup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_ArchiveCleanup_MouseDown);
            pic_ArchiveCleanup.MouseLeave += new System.EventHandler(this.pic_ArchiveCleanup_MouseLeave);
            pic_ArchiveCleanup.MouseHover += new System.EventHandler(this.pic_ArchiveCleanup_MouseHover);
            pic_ArchiveCleanup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_ArchiveCleanup_MouseUp);
            pic_ArchiveCleanup.Visible = false;
            //
            //label6
            //
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            label6.ForeColor = System.Drawing.Color.White;
            label6.Location = new System.Drawing.Point(25, 2);
            label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(99, 15);
            label6.TabIndex = 3;
            label6.Text = "Archive Cleanup";
            label6.Visible = false;
            label6.MouseHover += new System.EventHandler(this.label6_MouseHover);
            label6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.label6_MouseUp);

            //
            //pictureBox10
            //
            pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
            pictureBox10.Location = new System.Drawing.Point(5, 0);
            pictureBox10.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pictureBox10.Name = "pictureBox10";
            pictureBox10.Size = new System.Drawing.Size(19, 20);
            pictureBox10.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox10.TabIndex = 2;
            pictureBox10.TabStop = false;
            pictureBox10.Visible = false;
            pictureBox10.MouseHover += new System.EventHandler(this.pictureBox10_MouseHover);
            pictureBox10.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox10_MouseUp);
            pictureBox10.Visible = false;
            pictureBox10.BackColor = Color.Red;

            //
            //Search
            //
            this.SearchBar.BackColor = System.Drawing.Color.Transparent;
            this.SearchBar.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.SearchBar.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SearchBar.Location = new System.Drawing.Point(233, 10);
            this.SearchBar.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.SearchBar.Name = "SearchBar";
            this.SearchBar.SearchText = "";
            this.SearchBar.Size = new System.Drawing.Size(225, 32);
            this.SearchBar.TabIndex = 10;
            this.SearchBar.TabStop = false;
            //
            //tab_MainTabCntrl MainTab Control all the tab are defined here
            //
            this.tab_MainTabCntrl.Alignment = TabAlignment.Left;
            this.tab_MainTabCntrl.Controls.Add(this.DummyTabPage);
            this.tab_MainTabCntrl.Controls.Add(this.Backuptabpage);
            this.tab_MainTabCntrl.Controls.Add(this.Restoretabpage);
            this.tab_MainTabCntrl.Controls.Add(this.Schtabpage);
            this.tab_MainTabCntrl.Controls.Add(this.Synctabpage);
            this.tab_MainTabCntrl.Controls.Add(this.Servertabpage);
            this.tab_MainTabCntrl.Controls.Add(this.Settingstabpage);
            this.tab_MainTabCntrl.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tab_MainTabCntrl.HeaderAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tab_MainTabCntrl.HeaderFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tab_MainTabCntrl.HeaderHeight = 0;
            this.tab_MainTabCntrl.ItemSize = new System.Drawing.Size(42, 191);
            this.tab_MainTabCntrl.Location = new System.Drawing.Point(7, 66);
            this.tab_MainTabCntrl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tab_MainTabCntrl.Multiline = true;
            this.tab_MainTabCntrl.Name = "tab_MainTabCntrl";
            this.tab_MainTabCntrl.SelectedIndex = 1;
            this.tab_MainTabCntrl.Size = new System.Drawing.Size(938, 517);
            this.tab_MainTabCntrl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tab_MainTabCntrl.TabIndex = 0;
            this.tab_MainTabCntrl.SelectedIndexChanged += new System.EventHandler(this.tab_MainTabCntrl_SelectedIndexChanged);
            this.tab_MainTabCntrl.Selecting += new TabControlCancelEventHandler(tab_MainTabCntrl_Selecting);
            this.tab_MainTabCntrl.Selected += new TabControlEventHandler(this.tab_MainTabCntrl_Selected);
            this.tab_MainTabCntrl.Click += new EventHandler(tab_MainTabCntrl_Click);
            this.tab_MainTabCntrl.Resize += new EventHandler(tab_MainTabCntrl_Resize);
            this.tab_MainTabCntrl.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);

            //
            // DummyTabPage
            // 
            this.DummyTabPage.BackColor = System.Drawing.Color.FromArgb(251, 251, 251);
            this.DummyTabPage.Location = new System.Drawing.Point(195, 4);
            this.DummyTabPage.Name = "DummyTabPage";
            this.DummyTabPage.Size = new System.Drawing.Size(739, 509);
            this.DummyTabPage.TabIndex = 0;

            //
            // Backuptabpage
            // 
            this.Backuptabpage.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.Backuptabpage.Controls.Add(this.tableLayout_Backuptab);
            this.Backuptabpage.Controls.Add(this.btnBackupNow_Mainfrm);
            this.Backuptabpage.Controls.Add(this.pnl_MultelmeRaset);
            this.Backuptabpage.Controls.Add(this.textBox_MPC);
            this.Backuptabpage.Controls.Add(this.pictEditMPC);
            this.Backuptabpage.Controls.Add(this.pnl_SelectDrive);
            this.Backuptabpage.Controls.Add(this.lbl_MPC);
            this.Backuptabpage.Controls.Add(this.pic_MultipleBackupset);
            this.Backuptabpage.Controls.Add(this.pnl_BackupSyncSwitch);
            this.Backuptabpage.Location = new System.Drawing.Point(195, 0);
            this.Backuptabpage.Margin = new Padding(0);
            this.Backuptabpage.Name = "Backuptabpage";
            this.Backuptabpage.Size = new System.Drawing.Size(739, 509);
            this.Backuptabpage.TabIndex = 1;
            this.Backuptabpage.Text = "tabPage1";
            this.Backuptabpage.Click += new EventHandler(this.Backuptabpage_Click);

            //
            //tableLayout_Backuptab
            //
            tableLayout_Backuptab.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)
                | AnchorStyles.Right)));
            tableLayout_Backuptab.BackColor = Color.FromArgb(251, 253, 254);
            tableLayout_Backuptab.ColumnCount = 1;
            tableLayout_Backuptab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            tableLayout_Backuptab.Controls.Add(this.fpnl_BackupRadioButtons, 0, 0);
            tableLayout_Backuptab.Controls.Add(this.pnl_dummy5, 0, 6);            
            tableLayout_Backuptab.Controls.Add(this.pnl_Dummy3, 0, 4);
            tableLayout_Backuptab.Controls.Add(this.pnl_NetworkBackupStrip, 0, 9);
            tableLayout_Backuptab.Controls.Add(this.LocalBackupControl, 0, 5);
            tableLayout_Backuptab.Controls.Add(this.NetworkBackupControl, 0, 3);
            tableLayout_Backuptab.Controls.Add(this.OnlineBackupControl, 0, 1);
            tableLayout_Backuptab.Controls.Add(this.pnl_Dummy1, 0, 2);

            tableLayout_Backuptab.Location = new System.Drawing.Point(25, -4);
            tableLayout_Backuptab.Name = "tableLayout_Backuptab";
            tableLayout_Backuptab.RowCount = 10;
            tableLayout_Backuptab.RowStyles.Add(new RowStyle());
            tableLayout_Backuptab.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            tableLayout_Backuptab.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
            tableLayout_Backuptab.RowStyles.Add(new RowStyle());
            tableLayout_Backuptab.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
            tableLayout_Backuptab.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            tableLayout_Backuptab.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
            tableLayout_Backuptab.RowStyles.Add(new RowStyle());
            tableLayout_Backuptab.RowStyles.Add(new RowStyle());
            tableLayout_Backuptab.RowStyles.Add(new RowStyle());
            tableLayout_Backuptab.Size = new Size(700, 500);
            tableLayout_Backuptab.TabIndex = 86;
            tableLayout_Backuptab.CellPaint += new TableLayoutCellPaintEventHandler(this.tableLayout_Backuptab_CellPaint);

            //
            // fpnl_BackupRadioButtons
            // 
            this.fpnl_BackupRadioButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.fpnl_BackupRadioButtons.BackColor = Color.FromArgb(251, 253, 254);
            this.fpnl_BackupRadioButtons.Controls.Add(this.rdbOnlineBackup);
            this.fpnl_BackupRadioButtons.Controls.Add(this.rdbLocalBackup);
            this.fpnl_BackupRadioButtons.Dock = DockStyle.Top;
            this.fpnl_BackupRadioButtons.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.fpnl_BackupRadioButtons.Location = new System.Drawing.Point(3, 0);
            this.fpnl_BackupRadioButtons.Name = "fpnl_BackupRadioButtons";            
            this.fpnl_BackupRadioButtons.Size = new System.Drawing.Size(714, 25);
            this.fpnl_BackupRadioButtons.TabIndex = 11;
            this.fpnl_BackupRadioButtons.WrapContents = false;
            this.fpnl_BackupRadioButtons.Margin = new Padding(0, 0, 0, 8);
            //
            //rdbOnlineBackup Radio buton for Online backup on home page
            //
            this.rdbOnlineBackup.AutoSize = true;
            this.rdbOnlineBackup.Checked = false;
            this.rdbOnlineBackup.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.rdbOnlineBackup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(106)))), ((int)(((byte)(131)))));
            this.rdbOnlineBackup.Location = new System.Drawing.Point(3, 0);
            this.rdbOnlineBackup.Name = "rdbOnlineBackup";
            this.rdbOnlineBackup.Size = new System.Drawing.Size(259, 20);
            this.rdbOnlineBackup.TabIndex = 5;
            this.rdbOnlineBackup.TabStop = true;
            this.rdbOnlineBackup.Text = "Backup files to my BriveDor account";
            this.rdbOnlineBackup.UseVisualStyleBackColor = true;
            this.rdbOnlineBackup.CheckedChanged += new System.EventHandler(this.rdbOnlineBackup_CheckedChanged);

            //
            //rdbLocalBackup radio button for Local, Express or wifi Backup
            //
            this.rdbLocalBackup.AutoSize = true;
            this.rdbLocalBackup.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.rdbLocalBackup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(106)))), ((int)(((byte)(131)))));
            this.rdbLocalBackup.Location = new System.Drawing.Point(290, 0);
            this.rdbLocalBackup.Margin = new Padding(25, 3, 3, 3);
            this.rdbLocalBackup.Name = "rdbLocalBackup";
            this.rdbLocalBackup.Size = new System.Drawing.Size(324, 20);
            this.rdbLocalBackup.TabIndex = 5;
            this.rdbLocalBackup.Text = "Backup files to Local, Wi-Fi or Express device";
            this.rdbLocalBackup.UseVisualStyleBackColor = true;
            this.rdbLocalBackup.CheckedChanged += new System.EventHandler(this.rdbLocalBackup_CheckedChanged);

            //
            //pnl_dummy5
            //

            this.pnl_dummy5.BackColor = Color.Transparent;
            this.pnl_dummy5.Dock = DockStyle.Fill;
            this.pnl_dummy5.Location = new System.Drawing.Point(3, 446);
            this.pnl_dummy5.Name = "pnl_dummy5";
            this.pnl_dummy5.Size = new System.Drawing.Size(714, 9);
            this.pnl_dummy5.TabIndex = 9;

            //
            //pnl_Dummy3
            //
            this.pnl_Dummy3.BackColor = Color.Transparent;
            this.pnl_Dummy3.Dock = DockStyle.Fill;
            this.pnl_Dummy3.Location = new System.Drawing.Point(3, 305);
            this.pnl_Dummy3.Name = "pnl_Dummy3";
            this.pnl_Dummy3.Size = new System.Drawing.Size(714, 9);
            this.pnl_Dummy3.TabIndex = 8;

            //
            //pnl_NetworkBackupStrip panel for network backup set strip
            //            
            this.pnl_NetworkBackupStrip.BackColor = System.Drawing.Color.FromArgb(143, 172, 187);
            this.pnl_NetworkBackupStrip.Controls.Add(this.lblNetworkBackupStrip);
            this.pnl_NetworkBackupStrip.Controls.Add(this.picNetworkBackupPlus);
            this.pnl_NetworkBackupStrip.Cursor = Cursors.Hand;
            this.pnl_NetworkBackupStrip.Dock = DockStyle.Fill;
            this.pnl_NetworkBackupStrip.Location = new System.Drawing.Point(1, 459);
            this.pnl_NetworkBackupStrip.Margin = new System.Windows.Forms.Padding(1);
            this.pnl_NetworkBackupStrip.Name = "pnl_NetworkBackupStrip";
            this.pnl_NetworkBackupStrip.Size = new System.Drawing.Size(718, 40);
            this.pnl_NetworkBackupStrip.TabIndex = 5;
            this.pnl_NetworkBackupStrip.Visible = false;
            this.pnl_NetworkBackupStrip.Click += new EventHandler(picNetworkBackupPlus_Click);
            this.pnl_NetworkBackupStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.BackupPanelStrip_Paint);
            this.pnl_NetworkBackupStrip.Resize += new EventHandler(this.pnl_NetworkBackupStrip_Resize);

            //
            //lblNetworkBackupStrip
            //
            this.lblNetworkBackupStrip.AutoSize = true;
            this.lblNetworkBackupStrip.BackColor = System.Drawing.Color.Transparent;
            this.lblNetworkBackupStrip.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblNetworkBackupStrip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(106)))), ((int)(((byte)(131)))));
            this.lblNetworkBackupStrip.Location = new System.Drawing.Point(5, 8);
            this.lblNetworkBackupStrip.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.lblNetworkBackupStrip.Name = "lblNetworkBackupStrip";
            this.lblNetworkBackupStrip.Size = new System.Drawing.Size(286, 19);
            this.lblNetworkBackupStrip.TabIndex = 26;
            this.lblNetworkBackupStrip.Text = "Mapped and External drive files for Online backup";
            this.lblNetworkBackupStrip.Click += new EventHandler(picNetworkBackupPlus_Click);

            //
            //picNetworkBackupPlus
            //
            this.picNetworkBackupPlus.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.picNetworkBackupPlus.BackColor = System.Drawing.Color.Transparent;
            this.picNetworkBackupPlus.Image = global::Backup.Properties.Resources.expand_icon;
            this.picNetworkBackupPlus.Location = new System.Drawing.Point(687, 16);
            this.picNetworkBackupPlus.Margin = new Padding(550, 3, 2, 3);            
            this.picNetworkBackupPlus.Name = "picNetworkBackupPlus";
            this.picNetworkBackupPlus.Size = new System.Drawing.Size(23, 23);
            this.picNetworkBackupPlus.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picNetworkBackupPlus.TabIndex = 27;
            this.picNetworkBackupPlus.TabStop = false;
            this.picNetworkBackupPlus.Tag = "True";
            this.picNetworkBackupPlus.Click += new System.EventHandler(this.picNetworkBackupPlus_Click);
            this.picNetworkBackupPlus.MouseHover += new System.EventHandler(this.picNetworkBackupPlus_MouseHover);
            this.picNetworkBackupPlus.MouseLeave += new System.EventHandler(this.picNetworkBackupPlus_MouseLeave);

            //
            //LocalBackupControl
            //
            this.LocalBackupControl.AutoScroll = true;
            this.LocalBackupControl.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.LocalBackupControl.BackupControlType = GarviNix.Utility.Util.BackupControlType.LocalBackup;            
            this.LocalBackupControl.bDiskImageRunning =((Backup.Controls.DiskImageOpType.Backup));
            this.LocalBackupControl.ControlHeader = "Your local backup";
            this.LocalBackupControl.Dock = DockStyle.Fill;
            this.LocalBackupControl.Location = new System.Drawing.Point(1, 318);
            this.LocalBackupControl.Margin = new Padding(1);
            this.LocalBackupControl.Name = "LocalBackupControl";
            this.LocalBackupControl.ScheduleBkpRunning = false;
            this.LocalBackupControl.SelectedDrive = null;
            this.LocalBackupControl.Size = new System.Drawing.Size(718, 124);
            this.LocalBackupControl.strFileName = null;
            this.LocalBackupControl.strPregressText = null;
            this.LocalBackupControl.TabIndex = 1;
            this.LocalBackupControl.TotalSpaceUsed = "0 KB";
            this.LocalBackupControl.BackupsetType = GarviNix.Utility.BackupSetType.Regular;
            this.LocalBackupControl.BackupSetName = "Default BackupSet_Alex";
            this.LocalBackupControl.MPCName = "";

            //
            //NetworkBackupControl
            //
            this.NetworkBackupControl.AutoScroll = true;
            this.NetworkBackupControl.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.NetworkBackupControl.BackupControlType = GarviNix.Utility.Util.BackupControlType.NetworkBackup;
            this.NetworkBackupControl.bDiskImageRunning = Backup.Controls.DiskImageOpType.Backup;
            this.NetworkBackupControl.ControlHeader = "Backup from mapped drives";
            this.NetworkBackupControl.Dock = DockStyle.Fill;
            this.NetworkBackupControl.Location = new System.Drawing.Point(1, 236);
            this.NetworkBackupControl.Margin = new Padding(1);
            this.NetworkBackupControl.Name = "NetworkBackupControl";
            this.NetworkBackupControl.ScheduleBkpRunning = false;
            this.NetworkBackupControl.SelectedDrive = null;
            this.NetworkBackupControl.Size = new System.Drawing.Size(718, 65);
            this.NetworkBackupControl.strFileName = null;
            this.NetworkBackupControl.strPregressText = null;
            this.NetworkBackupControl.TabIndex = 3;
            this.NetworkBackupControl.TotalSpaceUsed = "0 KB";
            this.NetworkBackupControl.BackupsetType = GarviNix.Utility.BackupSetType.Regular;
            this.NetworkBackupControl.BackupSetName = "Default BackupSet_Alex";
            this.NetworkBackupControl.MPCName = "";
            this.NetworkBackupControl.Visible = false;

            //
            //OnlineBackupControl
            //
            this.OnlineBackupControl.AutoScroll = true;
            this.OnlineBackupControl.BackColor = System.Drawing.Color.FromArgb(234, 240, 244);
            this.OnlineBackupControl.BackupControlType = GarviNix.Utility.Util.BackupControlType.OnlineBackup;
            this.OnlineBackupControl.bDiskImageRunning = Backup.Controls.DiskImageOpType.Backup;
            this.OnlineBackupControl.ControlHeader = "Backup Control";
            this.OnlineBackupControl.Dock = DockStyle.Fill;
            this.OnlineBackupControl.Location = new System.Drawing.Point(1, 32);
            this.OnlineBackupControl.Margin = new Padding(0);
            this.OnlineBackupControl.Name = "OnlineBackupControl";
            this.OnlineBackupControl.ScheduleBkpRunning = false;
            this.OnlineBackupControl.SelectedDrive = null;
            this.OnlineBackupControl.Size = new System.Drawing.Size(718, 187);
            this.OnlineBackupControl.strFileName = null;
            this.OnlineBackupControl.strPregressText = null;
            this.OnlineBackupControl.TabIndex = 6;
            this.OnlineBackupControl.TotalSpaceUsed = "0 KB";
            this.OnlineBackupControl.BackupsetType = GarviNix.Utility.BackupSetType.Regular;
            this.OnlineBackupControl.BackupSetName = "Default BackupSet_Alex";
            this.OnlineBackupControl.MPCName = "";

            //
            //pnl_Dummy1
            //
            this.pnl_Dummy1.BackColor = Color.Transparent;
            this.pnl_Dummy1.Dock = DockStyle.Fill;
            this.pnl_Dummy1.Location = new System.Drawing.Point(3, 223);
            this.pnl_Dummy1.Name = "pnl_Dummy1";
            this.pnl_Dummy1.Size = new System.Drawing.Size(714, 9);
            this.pnl_Dummy1.TabIndex = 7;

            //
            // btnBackupNow_Mainfrm backup button on home page.
            //
            this.btnBackupNow_Mainfrm.BackColor = System.Drawing.Color.Transparent;
            this.btnBackupNow_Mainfrm.BorderThicknes = 0;
            this.btnBackupNow_Mainfrm.CornerRadius.All = 0;
            this.btnBackupNow_Mainfrm.CornerRadius.BottomLeft = 0;
            this.btnBackupNow_Mainfrm.CornerRadius.BottomRight = 0;
            this.btnBackupNow_Mainfrm.CornerRadius.TopLeft = 0;
            this.btnBackupNow_Mainfrm.CornerRadius.TopRight = 0;
            this.btnBackupNow_Mainfrm.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnBackupNow_Mainfrm.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnBackupNow_Mainfrm.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnBackupNow_Mainfrm.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnBackupNow_Mainfrm.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnBackupNow_Mainfrm.CustomStyle.EndPoint1 = 0F;
            this.btnBackupNow_Mainfrm.CustomStyle.EndPoint2 = 0F;
            this.btnBackupNow_Mainfrm.CustomStyle.HasMultiColor = false;
            this.btnBackupNow_Mainfrm.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnBackupNow_Mainfrm.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnBackupNow_Mainfrm.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnBackupNow_Mainfrm.FlatAppearance.BorderSize = 0;
            this.btnBackupNow_Mainfrm.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnBackupNow_Mainfrm.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnBackupNow_Mainfrm.FlatStyle = FlatStyle.Flat;
            this.btnBackupNow_Mainfrm.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnBackupNow_Mainfrm.ForeColor = System.Drawing.Color.White;
            this.btnBackupNow_Mainfrm.HasToolTip = true;
            this.btnBackupNow_Mainfrm.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnBackupNow_Mainfrm.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnBackupNow_Mainfrm.ImageStyle.ShowImage = false;
            this.btnBackupNow_Mainfrm.Location = new System.Drawing.Point(644, 373);
            this.btnBackupNow_Mainfrm.Name = "btnBackupNow_Mainfrm";
            this.btnBackupNow_Mainfrm.Size = new System.Drawing.Size(150, 39);
            this.btnBackupNow_Mainfrm.TabIndex = 72;
            this.btnBackupNow_Mainfrm.Text = "Backup &Now";
            this.btnBackupNow_Mainfrm.UseVisualStyleBackColor = false;
            this.btnBackupNow_Mainfrm.Visible = false;
            this.btnBackupNow_Mainfrm.Click += new System.EventHandler(this.btnBackupNow_Click);

            //
            // pnl_MultelmeRaset panel for multiple backup set 
            //           
            this.pnl_MultelmeRaset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pnl_MultelmeRaset.AutoSize = true;
            this.pnl_MultelmeRaset.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnl_MultelmeRaset.Controls.Add(this.cmbbox_BackupsetName);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_BkpsetRemove);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_BkpsetAdd);
            this.pnl_MultelmeRaset.Controls.Add(this.pic_MultipleBkpset);
            this.pnl_MultelmeRaset.Location = new System.Drawing.Point(6, 461);
            this.pnl_MultelmeRaset.Name = "pnl_MultelmeRaset";
            this.pnl_MultelmeRaset.Size = new System.Drawing.Size(273, 33);
            this.pnl_MultelmeRaset.TabIndex = 48;
            this.pnl_MultelmeRaset.Visible = false;

            this.cmbbox_BackupsetName.FormattingEnabled = true;
            this.cmbbox_BackupsetName.Location = new System.Drawing.Point(7, 4);
            this.cmbbox_BackupsetName.Name = "cmbbox_BackupsetName";
            this.cmbbox_BackupsetName.Size = new System.Drawing.Size(189, 23);
            this.cmbbox_BackupsetName.TabIndex = 77;
            this.cmbbox_BackupsetName.SelectedIndexChanged += new System.EventHandler(this.cmbbox_BackupsetName_SelectedIndexChanged);
            this.cmbbox_BackupsetName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbbox_BackupsetName_KeyDown);
            this.cmbbox_BackupsetName.KeyPress += new KeyPressEventHandler(this.cmbbox_BackupsetName_KeyPress);
            this.cmbbox_BackupsetName.Leave += new EventHandler(this.cmbbox_BackupsetName_Leave);

            //
            //pic_BkpsetRemove picture to remove backup set
            //
            this.pic_BkpsetRemove.BackColor = Color.FromArgb(181, 221, 245);
            this.pic_BkpsetRemove.Image = global::Backup.Properties.Resources.ib_ico_bsetdelete_nor;
            this.pic_BkpsetRemove.Location = new System.Drawing.Point(232, 8);
            this.pic_BkpsetRemove.Name = "pic_BkpsetRemove";
            this.pic_BkpsetRemove.Size = new System.Drawing.Size(CSIDL_MYVIDEO, CSIDL_MYVIDEO);
            this.pic_BkpsetRemove.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pic_BkpsetRemove.TabIndex = 76;
            this.pic_BkpsetRemove.TabStop = false;
            this.pic_BkpsetRemove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_BkpsetRemove_MouseDown);
            this.pic_BkpsetRemove.MouseLeave += new System.EventHandler(this.pic_BkpsetRemove_MouseLeave);
            this.pic_BkpsetRemove.MouseHover += new System.EventHandler(this.pic_BkpsetRemove_MouseHover);
            this.pic_BkpsetRemove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_BkpsetRemove_MouseUp);

            //
            //pic_BkpsetAdd picture to add backup set
            //
            this.pic_BkpsetAdd.BackColor = Color.FromArgb(181, 221, 245);
            this.pic_BkpsetAdd.Image = global::Backup.Properties.Resources.ib_ico_bsetadd_nor;
            this.pic_BkpsetAdd.Location = new System.Drawing.Point(213, 8);
            this.pic_BkpsetAdd.Name = "pic_BkpsetAdd";
            this.pic_BkpsetAdd.Size = new System.Drawing.Size(CSIDL_MYVIDEO, CSIDL_MYVIDEO);
            this.pic_BkpsetAdd.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pic_BkpsetAdd.TabIndex = 2;
            this.pic_BkpsetAdd.TabStop = false;
            this.pic_BkpsetAdd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_BkpsetAdd_MouseDown);
            this.pic_BkpsetAdd.MouseLeave += new System.EventHandler(this.pic_BkpsetAdd_MouseLeave);
            this.pic_BkpsetAdd.MouseHover += new System.EventHandler(this.pic_BkpsetAdd_MouseHover);
            this.pic_BkpsetAdd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_BkpsetAdd_MouseUp);
            //
            //pic_MultipleBkpset picture icon for backup set
            //
            this.pic_MultipleBkpset.BackColor = System.Drawing.Color.Transparent;
            this.pic_MultipleBkpset.Image = global::Backup.Properties.Resources.ib_bg_backupset;
            this.pic_MultipleBkpset.Location = new System.Drawing.Point(3, 0);
            this.pic_MultipleBkpset.Name = "pic_MultipleBkpset";
            this.pic_MultipleBkpset.Size = new System.Drawing.Size(267, 30);
            this.pic_MultipleBkpset.TabIndex = 71;
            this.pic_MultipleBkpset.TabStop = false;
            this.pic_MultipleBkpset.Click += new System.EventHandler(this.pic_MultipleBkpset_Click);

            //
            //textBox_MPC  text box for machine name
            //

            this.textBox_MPC.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.textBox_MPC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_MPC.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox_MPC.ForeColor = Color.Black;
            this.textBox_MPC.Location = new System.Drawing.Point(269, 466);
            this.textBox_MPC.MaxLength = 40;
            this.textBox_MPC.Name = "textBox_MPC";
            this.textBox_MPC.Size = new System.Drawing.Size(176, 21);
            this.textBox_MPC.TabIndex = 70;
            this.textBox_MPC.Visible = false;
            this.textBox_MPC.Click += new EventHandler(this.textBox_MPC_Click);
            this.textBox_MPC.KeyDown += new KeyEventHandler(this.textBox_MPC_KeyDown);
            this.textBox_MPC.KeyPress += new KeyPressEventHandler(this.textBox_MPC_KeyPress);
            this.textBox_MPC.KeyUp += new KeyEventHandler(this.textBox_MPC_KeyUp);
            this.textBox_MPC.Leave += new EventHandler(this.textBox_MPC_Leave);

            //
            //pictEditMPC Picture icon for edit machine name
            //
            this.pictEditMPC.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.pictEditMPC.Image = ((System.Drawing.Image)(resources.GetObject("pictEditMPC.Image")));
            this.pictEditMPC.Location = new System.Drawing.Point(450, 468);
            this.pictEditMPC.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictEditMPC.Name = "pictEditMPC";
            this.pictEditMPC.Size = new System.Drawing.Size(16, 16);
            this.pictEditMPC.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictEditMPC.TabIndex = 69;
            this.pictEditMPC.TabStop = false;
            this.pictEditMPC.Click += new System.EventHandler(this.pictEditMPC_Click);
            this.pictEditMPC.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictEditMPC_MouseDown);
            this.pictEditMPC.MouseLeave += new System.EventHandler(this.pictEditMPC_MouseLeave);
            this.pictEditMPC.MouseHover += new System.EventHandler(this.pictEditMPC_MouseHover);
            this.pictEditMPC.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictEditMPC_MouseUp);

            //
            //pnl_SelectDrive panel to choose express device for backup
            //
            this.pnl_SelectDrive.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.pnl_SelectDrive.AutoSize = true;
            this.pnl_SelectDrive.Controls.Add(this.cmbbox_PortableDrive);
            this.pnl_SelectDrive.Controls.Add(this.pic_SelectDrive);
            this.pnl_SelectDrive.Location = new System.Drawing.Point(471, 460);
            this.pnl_SelectDrive.Name = "pnl_SelectDrive";
            this.pnl_SelectDrive.Size = new System.Drawing.Size(284, 43);
            this.pnl_SelectDrive.TabIndex = 67;
            this.pnl_SelectDrive.Visible = false;

            this.cmbbox_PortableDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbox_PortableDrive.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmbbox_PortableDrive.FormattingEnabled = true;
            this.cmbbox_PortableDrive.Location = new System.Drawing.Point(206, 10);
            this.cmbbox_PortableDrive.Name = "cmbbox_PortableDrive";
            this.cmbbox_PortableDrive.Size = new System.Drawing.Size(75, 24);
            this.cmbbox_PortableDrive.TabIndex = 66;
        }
    }
}
