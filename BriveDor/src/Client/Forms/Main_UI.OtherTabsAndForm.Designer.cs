using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Backup;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main_UI));
            this.pic_VisHlpSch3.Image = global::Backup.Properties.Resources.ide_sched_vh03;
            this.pic_VisHlpSch3.Location = new System.Drawing.Point(595, 187);
            this.pic_VisHlpSch3.Name = "pic_VisHlpSch3";
            this.pic_VisHlpSch3.Size = new System.Drawing.Size(174, 34);
            this.pic_VisHlpSch3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_VisHlpSch3.TabIndex = 4;
            this.pic_VisHlpSch3.TabStop = false;
            this.pic_VisHlpSch3.Tag = "ide_sched_vh03";
            this.pic_VisHlpSch3.Visible = false;
            this.pic_VisHlpSch3.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pic_VisHlpSch2
            // 
            this.pic_VisHlpSch2.BackColor = System.Drawing.Color.FromArgb(235, 239, 246);
            this.pic_VisHlpSch2.Image = global::Backup.Properties.Resources.ide_sched_vh02;
            this.pic_VisHlpSch2.Location = new System.Drawing.Point(560, 100);
            this.pic_VisHlpSch2.Name = "pic_VisHlpSch2";
            this.pic_VisHlpSch2.Size = new System.Drawing.Size(163, 60);
            this.pic_VisHlpSch2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_VisHlpSch2.TabIndex = 3;
            this.pic_VisHlpSch2.TabStop = false;
            this.pic_VisHlpSch2.Tag = "ide_sched_vh02";
            this.pic_VisHlpSch2.Visible = false;
            this.pic_VisHlpSch2.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // pic_VisHlpSch1
            // 
            this.pic_VisHlpSch1.BackColor = System.Drawing.Color.FromArgb(235, 239, 246);
            this.pic_VisHlpSch1.Image = global::Backup.Properties.Resources.ide_sched_vh01;
            this.pic_VisHlpSch1.Location = new System.Drawing.Point(290, 30);
            this.pic_VisHlpSch1.Name = "pic_VisHlpSch1";
            this.pic_VisHlpSch1.Size = new System.Drawing.Size(260, 34);
            this.pic_VisHlpSch1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_VisHlpSch1.TabIndex = 2;
            this.pic_VisHlpSch1.TabStop = false;
            this.pic_VisHlpSch1.Tag = "ide_sched_vh01";
            this.pic_VisHlpSch1.Visible = false;
            this.pic_VisHlpSch1.Click += new System.EventHandler(this.timer_Demo_Tick);
            // 
            // lbl_SchNote
            // 
            this.lbl_SchNote.AutoSize = true;
            this.lbl_SchNote.Font = new System.Drawing.Font("Arial", 11.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_SchNote.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lbl_SchNote.Location = new System.Drawing.Point(26, 478);
            this.lbl_SchNote.Name = "lbl_SchNote";
            this.lbl_SchNote.Size = new System.Drawing.Size(513, 15);
            this.lbl_SchNote.TabIndex = 1;
            this.lbl_SchNote.Text = "Note: Changes to the scheduled job will not be saved as the scheduled backup is u" +
    "nderway. ";
            this.lbl_SchNote.Visible = false;
            // 
            // schControl
            // 
            this.schControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.schControl.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.schControl.BlockUpdateSch = false;
            this.schControl.bSettingsChanged = false;
            this.schControl.CurrentBackupsetName = "Default Backupset";
            this.schControl.CurrentBackupSetName_Lock = null;
            this.schControl.CurrentUserName = null;
            this.schControl.CutoffTime = new System.DateTime(2012, 7, 19, 5, 0, 0, 0);
            this.schControl.DesktopNotify = true;
            this.schControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schControl.EmailNotification = "Example: test@myworld.com;test@sample.com";
            this.schControl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.schControl.Location = new System.Drawing.Point(0, 0);
            this.schControl.MissedBackup = false;
            this.schControl.Name = "schControl";
            this.schControl.SchDateTime = new System.DateTime(2012, 7, 19, 23, 45, 0, 0);
            this.schControl.ShowBackupsetCmbBox = false;
            this.schControl.ShowMultiBkpset = false;
            this.schControl.ShowSchListview = false;
            this.schControl.Size = new System.Drawing.Size(92, 92);
            this.schControl.TabIndex = 0;
            this.schControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.schControl_MouseDown);
            // 
            // Synctabpage
            // 
            this.Synctabpage.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.Synctabpage.Location = new System.Drawing.Point(104, 4);
            this.Synctabpage.Name = "Synctabpage";
            this.Synctabpage.Size = new System.Drawing.Size(92, 92);
            this.Synctabpage.TabIndex = 6;
            this.Synctabpage.Text = "tabPage1";
            // 
            // Servertabpage
            // 
            this.Servertabpage.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.Servertabpage.Controls.Add(this.pnl_BlueStripAdvanceBackup);
            this.Servertabpage.Controls.Add(this.advancedBackup1);
            this.Servertabpage.Location = new System.Drawing.Point(195, 4);
            this.Servertabpage.Margin = new System.Windows.Forms.Padding(0);
            this.Servertabpage.Name = "Servertabpage";
            this.Servertabpage.Size = new System.Drawing.Size(739, 509);
            this.Servertabpage.TabIndex = 5;
            this.Servertabpage.Text = "tabPage5";
            this.Servertabpage.UseVisualStyleBackColor = true;
            // 
            // pnl_BlueStripAdvanceBackup
            // 
            this.pnl_BlueStripAdvanceBackup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_BlueStripAdvanceBackup.Location = new System.Drawing.Point(19, 0);
            this.pnl_BlueStripAdvanceBackup.Name = "pnl_BlueStripAdvanceBackup";
            this.pnl_BlueStripAdvanceBackup.Size = new System.Drawing.Size(699, 35);
            this.pnl_BlueStripAdvanceBackup.TabIndex = 141;
            // 
            // advancedBackup1
            // 
            this.advancedBackup1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.advancedBackup1.ApplicationDetails = null;
            this.advancedBackup1.CurrentScreen = AdvanceBackup.AdvanceScreen.SelectItems;
            this.advancedBackup1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.advancedBackup1.HeaderText = null;
            this.advancedBackup1.IsFromLocalBackup = false;
            this.advancedBackup1.Location = new System.Drawing.Point(0, 35);
            this.advancedBackup1.Margin = new System.Windows.Forms.Padding(4);
            this.advancedBackup1.Name = "advancedBackup1";
            this.advancedBackup1.Size = new System.Drawing.Size(739, 472);
            this.advancedBackup1.TabIndex = 0;
            // 
            // Settingstabpage
            // 
            this.Settingstabpage.Controls.Add(this.settingsControl);
            this.Settingstabpage.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.Settingstabpage.Location = new System.Drawing.Point(10, 0);
            this.Settingstabpage.Name = "Settingstabpage";
            this.Settingstabpage.Size = new System.Drawing.Size(92, 92);
            this.Settingstabpage.TabIndex = 8;
            this.Settingstabpage.Text = "tabPage1";
            this.Settingstabpage.UseVisualStyleBackColor = true;
            // 
            // settingsControl
            // 
            this.settingsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.settingsControl.BackColor = System.Drawing.Color.Transparent;
            this.settingsControl.bSettingsChanged = false;
            this.settingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsControl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.settingsControl.IsMPCEditable = true;
            this.settingsControl.Location = new System.Drawing.Point(0, 0);
            this.settingsControl.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.settingsControl.Name = "settingsControl";
            this.settingsControl.Size = new System.Drawing.Size(92, 92);
            this.settingsControl.TabIndex = 0;
            // 
            // listViewControl1
            // 
            this.listViewControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewControl1.ChkSelectAll = false;
            this.listViewControl1.ContextMenuStrip = this.Menu_Search;
            this.listViewControl1.EnableDynamicColumns = false;
            this.listViewControl1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.listViewControl1.IsSorting = false;
            this.listViewControl1.Location = new System.Drawing.Point(25, 161);
            this.listViewControl1.Name = "listViewControl1";
            this.listViewControl1.Size = new System.Drawing.Size(300, 63);
            this.listViewControl1.TabIndex = 4;
            this.listViewControl1.Visible = false;
            // 
            // bufferedPanel2
            // 
            this.bufferedPanel2.AutoSize = true;
            this.bufferedPanel2.Controls.Add(this.pictureBox18);
            this.bufferedPanel2.Controls.Add(this.pictureBox19);
            this.bufferedPanel2.Controls.Add(this.label16);
            this.bufferedPanel2.Location = new System.Drawing.Point(44, 459);
            this.bufferedPanel2.Name = "bufferedPanel2";
            this.bufferedPanel2.Size = new System.Drawing.Size(143, 30);
            this.bufferedPanel2.TabIndex = 35;
            this.bufferedPanel2.Visible = false;
            // 
            // pictureBox18
            // 
            this.pictureBox18.Image = global::Backup.Properties.Resources.ide_connecting2;
            this.pictureBox18.Location = new System.Drawing.Point(85, 15);
            this.pictureBox18.Name = "pictureBox18";
            this.pictureBox18.Size = new System.Drawing.Size(23, 5);
            this.pictureBox18.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox18.TabIndex = 35;
            this.pictureBox18.TabStop = false;
            // 
            // pictureBox19
            // 
            this.pictureBox19.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox19.Image")));
            this.pictureBox19.Location = new System.Drawing.Point(117, 6);
            this.pictureBox19.Name = "pictureBox19";
            this.pictureBox19.Size = new System.Drawing.Size(18, 18);
            this.pictureBox19.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox19.TabIndex = 35;
            this.pictureBox19.TabStop = false;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.label16.Location = new System.Drawing.Point(2, 8);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(87, 15);
            this.label16.TabIndex = 34;
            this.label16.Text = "OperationMsg";
            // 
            // bufferedPanel3
            // 
            this.bufferedPanel3.Controls.Add(this.pictureBox20);
            this.bufferedPanel3.Controls.Add(this.textBox1);
            this.bufferedPanel3.Controls.Add(this.label17);
            this.bufferedPanel3.Location = new System.Drawing.Point(5, 472);
            this.bufferedPanel3.Name = "bufferedPanel3";
            this.bufferedPanel3.Size = new System.Drawing.Size(467, 34);
            this.bufferedPanel3.TabIndex = 33;
            // 
            // pictureBox20
            // 
            this.pictureBox20.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox20.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox20.Image")));
            this.pictureBox20.Location = new System.Drawing.Point(402, 7);
            this.pictureBox20.Name = "pictureBox20";
            this.pictureBox20.Size = new System.Drawing.Size(27, 21);
            this.pictureBox20.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox20.TabIndex = 35;
            this.pictureBox20.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.ContextMenuStrip = this.mnu_Empty;
            this.textBox1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(107, 7);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(292, 21);
            this.textBox1.TabIndex = 34;
            this.textBox1.TabStop = false;
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(-3, 10);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(104, 18);
            this.label17.TabIndex = 33;
            this.label17.Text = "Restore Location";
            // 
            // bufferedPanel4
            // 
            this.bufferedPanel4.Controls.Add(this.label18);
            this.bufferedPanel4.Controls.Add(this.label19);
            this.bufferedPanel4.Controls.Add(this.label20);
            this.bufferedPanel4.Controls.Add(this.label21);
            this.bufferedPanel4.Controls.Add(this.pictureBox21);
            this.bufferedPanel4.Controls.Add(this.pictureBox22);
            this.bufferedPanel4.Location = new System.Drawing.Point(541, 477);
            this.bufferedPanel4.Name = "bufferedPanel4";
            this.bufferedPanel4.Size = new System.Drawing.Size(170, 25);
            this.bufferedPanel4.TabIndex = 15;
            this.bufferedPanel4.Visible = false;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.Location = new System.Drawing.Point(31, 6);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(10, 13);
            this.label18.TabIndex = 12;
            this.label18.Text = "-";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.Location = new System.Drawing.Point(45, 6);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(13, 13);
            this.label19.TabIndex = 11;
            this.label19.Text = "0";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.Location = new System.Drawing.Point(3, 7);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(13, 13);
            this.label20.TabIndex = 10;
            this.label20.Text = "1";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Location = new System.Drawing.Point(80, 6);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(44, 13);
            this.label21.TabIndex = 9;
            this.label21.Text = "of many";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pictureBox21
            // 
            this.pictureBox21.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox21.Enabled = false;
            this.pictureBox21.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox21.Image")));
            this.pictureBox21.Location = new System.Drawing.Point(128, 4);
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.Size = new System.Drawing.Size(17, 17);
            this.pictureBox21.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox21.TabIndex = 7;
            this.pictureBox21.TabStop = false;
            // 
            // pictureBox22
            // 
            this.pictureBox22.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox22.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox22.Image")));
            this.pictureBox22.Location = new System.Drawing.Point(148, 4);
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.Size = new System.Drawing.Size(17, 17);
            this.pictureBox22.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox22.TabIndex = 8;
            this.pictureBox22.TabStop = false;
            // 
            // bufferedPanel5
            // 
            this.bufferedPanel5.Controls.Add(this.pictureBox13);
            this.bufferedPanel5.Controls.Add(this.pictureBox16);
            this.bufferedPanel5.Location = new System.Drawing.Point(92, 33);
            this.bufferedPanel5.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.bufferedPanel5.Name = "bufferedPanel5";
            this.bufferedPanel5.Size = new System.Drawing.Size(56, 25);
            this.bufferedPanel5.TabIndex = 23;
            this.bufferedPanel5.Visible = false;
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox13.Image")));
            this.pictureBox13.Location = new System.Drawing.Point(6, 4);
            this.pictureBox13.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(18, 18);
            this.pictureBox13.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox13.TabIndex = 7;
            this.pictureBox13.TabStop = false;
            // 
            // pictureBox16
            // 
            this.pictureBox16.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox16.Image")));
            this.pictureBox16.Location = new System.Drawing.Point(32, 4);
            this.pictureBox16.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.Size = new System.Drawing.Size(18, 18);
            this.pictureBox16.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox16.TabIndex = 8;
            this.pictureBox16.TabStop = false;
            // 
            // bufferedPanel6
            // 
            this.bufferedPanel6.Controls.Add(this.pictureBox25);
            this.bufferedPanel6.Controls.Add(this.pictureBox26);
            this.bufferedPanel6.Location = new System.Drawing.Point(88, 35);
            this.bufferedPanel6.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.bufferedPanel6.Name = "bufferedPanel6";
            this.bufferedPanel6.Size = new System.Drawing.Size(56, 25);
            this.bufferedPanel6.TabIndex = 24;
            this.bufferedPanel6.Visible = false;
            // 
            // pictureBox25
            // 
            this.pictureBox25.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox25.Image")));
            this.pictureBox25.Location = new System.Drawing.Point(6, 4);
            this.pictureBox25.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox25.Name = "pictureBox25";
            this.pictureBox25.Size = new System.Drawing.Size(18, 18);
            this.pictureBox25.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox25.TabIndex = 7;
            this.pictureBox25.TabStop = false;
            // 
            // pictureBox26
            // 
            this.pictureBox26.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox26.Image")));
            this.pictureBox26.Location = new System.Drawing.Point(32, 4);
            this.pictureBox26.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pictureBox26.Name = "pictureBox26";
            this.pictureBox26.Size = new System.Drawing.Size(18, 18);
            this.pictureBox26.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox26.TabIndex = 8;
            this.pictureBox26.TabStop = false;
            // 
            // pnl_DeviceList
            // 
            this.pnl_DeviceList.AutoSize = true;
            this.pnl_DeviceList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_DeviceList.BackColor = System.Drawing.Color.Transparent;
            this.pnl_DeviceList.Controls.Add(this.cmbbox_DeviceList);
            this.pnl_DeviceList.Location = new System.Drawing.Point(53, 37);
            this.pnl_DeviceList.Name = "pnl_DeviceList";
            this.pnl_DeviceList.Size = new System.Drawing.Size(0, 0);
            this.pnl_DeviceList.TabIndex = 92;
            this.pnl_DeviceList.Visible = false;
            this.pnl_DeviceList.BackColor = Color.Transparent;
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
            // 
            // pnlChooseLanguage
            // 
            this.pnlChooseLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlChooseLanguage.Controls.Add(this.lblChooseLang);
            this.pnlChooseLanguage.Controls.Add(this.cmbChooseLanguages);
            this.pnlChooseLanguage.Location = new System.Drawing.Point(400, 325);
            this.pnlChooseLanguage.Name = "pnlChooseLanguage";
            this.pnlChooseLanguage.Size = new System.Drawing.Size(240, 28);
            this.pnlChooseLanguage.TabIndex = 130;
            this.pnlChooseLanguage.Visible = false;
            // 
            // lblChooseLang
            // 
            this.lblChooseLang.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChooseLang.AutoSize = true;
            this.lblChooseLang.BackColor = System.Drawing.Color.Transparent;
            this.lblChooseLang.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblChooseLang.Location = new System.Drawing.Point(0, 7);
            this.lblChooseLang.Margin = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.lblChooseLang.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblChooseLang.ForeColor = System.Drawing.Color.Black;
            this.lblChooseLang.Name = "lblChooseLang";
            this.lblChooseLang.Size = new System.Drawing.Size(110, 22);
            this.lblChooseLang.TabIndex = 127;
            this.lblChooseLang.Text = "Choose Language";
            // 
            // cmbChooseLanguages
            // 
            this.cmbChooseLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbChooseLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChooseLanguages.FormattingEnabled = true;
            this.cmbChooseLanguages.Location = new System.Drawing.Point(113, 3);
            this.cmbChooseLanguages.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.cmbChooseLanguages.Name = "cmbChooseLanguages";
            this.cmbChooseLanguages.Size = new System.Drawing.Size(94, 23);
            this.cmbChooseLanguages.TabIndex = 126;
            this.cmbChooseLanguages.Enabled = true;
            this.cmbChooseLanguages.SelectedIndexChanged += new System.EventHandler(this.cmbChooseLanguages_SelectedIndexChanged);
            // 
            // lblSubAcc
            // 
            this.lblSubAcc.AutoSize = true;
            this.lblSubAcc.BackColor = System.Drawing.Color.Transparent;
            this.lblSubAcc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSubAcc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSubAcc.Location = new System.Drawing.Point(439, 34);
            this.lblSubAcc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSubAcc.Name = "lblSubAcc";
            this.lblSubAcc.Size = new System.Drawing.Size(108, 14);
            this.lblSubAcc.TabIndex = 131;
            this.lblSubAcc.Text = "Sub Acc Quota Used";
            this.lblSubAcc.Click += new System.EventHandler(this.lbl_Quota_Click);
            this.lblSubAcc.MouseHover += new System.EventHandler(this.lbl_Quota_MouseHover);
            // 
            // pnl_RestoreIcons
            // 
            this.pnl_RestoreIcons.AutoSize = true;
            this.pnl_RestoreIcons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_RestoreIcons.BackColor = System.Drawing.Color.Transparent;
            this.pnl_RestoreIcons.Controls.Add(this.pic_Trash);
            this.pnl_RestoreIcons.Controls.Add(this.pic_Snapshots);
            this.pnl_RestoreIcons.Controls.Add(this.label_Restore_SelectDevice);
            this.pnl_RestoreIcons.Controls.Add(this.Restore_selectdrive);
            this.pnl_RestoreIcons.Controls.Add(this.pic_Delete);
            this.pnl_RestoreIcons.Controls.Add(this.pictTreeViewShare);
            this.pnl_RestoreIcons.Controls.Add(this.pic_Refresh);
            this.pnl_RestoreIcons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnl_RestoreIcons.Location = new System.Drawing.Point(85, 705);
            this.pnl_RestoreIcons.Name = "pnl_RestoreIcons";
            this.pnl_RestoreIcons.Size = new System.Drawing.Size(500, 29);
            this.pnl_RestoreIcons.TabIndex = 132;
            // 
            // btnChange
            // 
            this.btnChange.AutoSize = true;
            this.btnChange.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnChange.BackColor = System.Drawing.Color.White;
            this.btnChange.BorderThicknes = 1;
            this.btnChange.CornerRadius.All = 0;
            this.btnChange.CornerRadius.BottomLeft = 0;
            this.btnChange.CornerRadius.BottomRight = 0;
            this.btnChange.CornerRadius.TopLeft = 0;
            this.btnChange.CornerRadius.TopRight = 0;
            this.btnChange.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnChange.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnChange.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.btnChange.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnChange.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnChange.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnChange.CustomStyle.EndPoint1 = 0;
            this.btnChange.CustomStyle.EndPoint2 = 0;
            this.btnChange.CustomStyle.HasMultiColor = false;
            this.btnChange.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnChange.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.btnChange.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnChange.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnChange.FlatAppearance.BorderSize = 0;
            this.btnChange.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnChange.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnChange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChange.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnChange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnChange.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnChange.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnChange.ImageStyle.ShowImage = false;
            this.btnChange.Location = new System.Drawing.Point(184, 18);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(59, 24);
            this.btnChange.TabIndex = 133;
            this.btnChange.TabStop = false;
            this.btnChange.Tag = "ide_btn_archiveCleanup_nor";
            this.btnChange.Text = "Change";
            this.btnChange.UseVisualStyleBackColor = false;
            this.btnChange.Visible = false;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // mnu_RecreateDB
            // 
            this.mnu_RecreateDB.Name = "mnu_RecreateDB";
            this.mnu_RecreateDB.Size = new System.Drawing.Size(193, 22);
            this.mnu_RecreateDB.Text = "Recreate DB";
            this.mnu_RecreateDB.Image = ((System.Drawing.Image)(resources.GetObject("mnu_Reindex.Image")));
            this.mnu_RecreateDB.Click += new System.EventHandler(this.mnu_RecreateDB_Click);
            // 
            // mnu_RestoreTimeMachineVer
            // 
            this.mnu_RestoreTimeMachineVer.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.latestToolStripMenuItemTimeMachineRst,
            this.secondLastToolStripMenuItemTimeMachineRst,
            this.thirdLastToolStripMenuItemTimeMachineRst,
            this.mnuTimeMachineRstVersionsCombo});
            this.mnu_RestoreTimeMachineVer.Image = global::Backup.Properties.Resources.restore_version_tiny_icon;
            this.mnu_RestoreTimeMachineVer.Name = "timeMachineRestoreToolStripMenuItem";
            this.mnu_RestoreTimeMachineVer.Size = new System.Drawing.Size(193, 22);
            this.mnu_RestoreTimeMachineVer.Text = "Time Machine Restore";
            this.mnu_RestoreTimeMachineVer.Visible = false;
            // 
            // latestToolStripMenuItemTimeMachineRst
            // 
            this.latestToolStripMenuItemTimeMachineRst.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.latestToolStripMenuItemTimeMachineRst.Name = "latestToolStripMenuItemTimeMachineRst";
            this.latestToolStripMenuItemTimeMachineRst.Size = new System.Drawing.Size(181, 22);
            this.latestToolStripMenuItemTimeMachineRst.Tag = "0";
            this.latestToolStripMenuItemTimeMachineRst.Text = "Most Recent";
            this.latestToolStripMenuItemTimeMachineRst.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // secondLastToolStripMenuItemTimeMachineRst
            // 
            this.secondLastToolStripMenuItemTimeMachineRst.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.secondLastToolStripMenuItemTimeMachineRst.Name = "secondLastToolStripMenuItemTimeMachineRst";
            this.secondLastToolStripMenuItemTimeMachineRst.Size = new System.Drawing.Size(181, 22);
            this.secondLastToolStripMenuItemTimeMachineRst.Tag = "1";
            this.secondLastToolStripMenuItemTimeMachineRst.Text = "2nd Most Recent";
            this.secondLastToolStripMenuItemTimeMachineRst.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // thirdLastToolStripMenuItemTimeMachineRst
            // 
            this.thirdLastToolStripMenuItemTimeMachineRst.Image = global::Backup.Properties.Resources.restore_most_recent_icon;
            this.thirdLastToolStripMenuItemTimeMachineRst.Name = "thirdLastToolStripMenuItemTimeMachineRst";
            this.thirdLastToolStripMenuItemTimeMachineRst.Size = new System.Drawing.Size(181, 22);
            this.thirdLastToolStripMenuItemTimeMachineRst.Tag = "2";
            this.thirdLastToolStripMenuItemTimeMachineRst.Text = "3rd Most Recent";
            this.thirdLastToolStripMenuItemTimeMachineRst.Click += new System.EventHandler(this.mnu_RestoreTimeMachineVersions_Click);
            // 
            // mnuTimeMachineRstVersionsCombo
            // 
            this.mnuTimeMachineRstVersionsCombo.Name = "mnuTimeMachineRstVersionsCombo";
            this.mnuTimeMachineRstVersionsCombo.Size = new System.Drawing.Size(121, 23);
            this.mnuTimeMachineRstVersionsCombo.Text = "More...";
            this.mnuTimeMachineRstVersionsCombo.DropDown += new System.EventHandler(this.mnuTimeMachineRstVersionsCombo_DropDown);
            this.mnuTimeMachineRstVersionsCombo.DropDownClosed += new System.EventHandler(this.mnuCmbBoxTimeRestore_DropDownClosed);
            this.mnuTimeMachineRstVersionsCombo.Click += new System.EventHandler(this.mnuTimeMachineRstVersionsCombo_Click);
            // 
            // Pnl_Quto
            // 
            this.Pnl_Quto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Pnl_Quto.BackColor = System.Drawing.Color.Transparent;
            this.Pnl_Quto.Controls.Add(this.lbl_Quota);
            this.Pnl_Quto.Location = new System.Drawing.Point(472, 62);
            this.Pnl_Quto.Name = "Pnl_Quto";
            this.Pnl_Quto.Size = new System.Drawing.Size(150, 17);
            this.Pnl_Quto.TabIndex = 135;
            this.Pnl_Quto.Resize += new System.EventHandler(this.UserNamePanelResize);
            // 
            // pic_TopSeparator
            // 
            this.pic_TopSeparator.BackColor = System.Drawing.Color.LightGray;
            this.pic_TopSeparator.Location = new System.Drawing.Point(200, 97);
            this.pic_TopSeparator.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pic_TopSeparator.Name = "pic_TopSeparator";
            this.pic_TopSeparator.Size = new System.Drawing.Size(978, 2);
            this.pic_TopSeparator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_TopSeparator.TabIndex = 9;
            this.pic_TopSeparator.TabStop = false;
            this.pic_TopSeparator.Visible = false;
            // 
            // pictSelectiveSync
            // 
            this.pictSelectiveSync.AutoSize = false;
            this.pictSelectiveSync.BackColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.BorderThicknes = 0;
            this.pictSelectiveSync.CornerRadius.All = 0;
            this.pictSelectiveSync.CornerRadius.BottomLeft = 0;
            this.pictSelectiveSync.CornerRadius.BottomRight = 0;
            this.pictSelectiveSync.CornerRadius.TopLeft = 0;
            this.pictSelectiveSync.CornerRadius.TopRight = 0;
            this.pictSelectiveSync.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.pictSelectiveSync.CustomStyle.ClickColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.CustomStyle.ClickBorderColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.pictSelectiveSync.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.pictSelectiveSync.CustomStyle.EndPoint1 = 0;
            this.pictSelectiveSync.CustomStyle.EndPoint2 = 0;
            this.pictSelectiveSync.CustomStyle.HasMultiColor = false;
            this.pictSelectiveSync.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.CustomStyle.MouseHoverColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.CustomStyle.NormalColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.CustomStyle.SelectionColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.FlatAppearance.BorderSize = 0;
            this.pictSelectiveSync.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.pictSelectiveSync.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pictSelectiveSync.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.pictSelectiveSync.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictSelectiveSync.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.pictSelectiveSync.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.pictSelectiveSync.ImageStyle.ShowImage = false;
            this.pictSelectiveSync.Location = new System.Drawing.Point(800, 47);
            this.pictSelectiveSync.MinimumSize = new System.Drawing.Size(0, 26);
            this.pictSelectiveSync.Name = "pictSelectiveSync";
            this.pictSelectiveSync.Size = new System.Drawing.Size(151, 19);
            this.pictSelectiveSync.TabIndex = 81;
            this.pictSelectiveSync.Text = "Selective Sync Down";
            this.pictSelectiveSync.UseVisualStyleBackColor = false;
            this.pictSelectiveSync.TabStop = false;
            this.pictSelectiveSync.Tag = "ide_selsync_nor";
            this.pictSelectiveSync.Cursor = System.Windows.Forms.Cursors.Hand;
            // 
            // UserName_Panel
            // 
            this.UserName_Panel.Controls.Add(this.lbl_UserName);
            this.UserName_Panel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.UserName_Panel.Location = new System.Drawing.Point(464, 42);
            this.UserName_Panel.Name = "UserName_Panel";
            this.UserName_Panel.Size = new System.Drawing.Size(200, 18);
            this.UserName_Panel.TabIndex = 136;
            this.UserName_Panel.BackColor = Color.Transparent;
            // 
            // pic_SystemBackup
            // 
            this.pic_SystemBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pic_SystemBackup.BackColor = System.Drawing.Color.Transparent;
            this.pic_SystemBackup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_SystemBackup.Image = global::Backup.Properties.Resources.sys_backup_nor;
            this.pic_SystemBackup.Location = new System.Drawing.Point(960, 400);
            this.pic_SystemBackup.Name = "pic_SystemBackup";
            this.pic_SystemBackup.Padding = new System.Windows.Forms.Padding(9, 8, 11, 0);
            this.pic_SystemBackup.Size = new System.Drawing.Size(181, 45);
            this.pic_SystemBackup.TabIndex = 137;
            this.pic_SystemBackup.TabStop = false;
            this.pic_SystemBackup.Tag = "";
            this.pic_SystemBackup.Click += new System.EventHandler(this.pic_SystemBackup_Click);
            this.pic_SystemBackup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_SystemBackup_MouseDown);
            this.pic_SystemBackup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pic_SystemBackup_MouseUp);
            this.pic_SystemBackup.EnabledChanged += new System.EventHandler(this.pic_SystemBackup_EnabledChanged);
            // 
            // Main_UI
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.KeyPreview = true;
            this.ClientSize = new System.Drawing.Size(1020, 679);
            this.Controls.Add(this.pic_SystemBackup);
            this.Controls.Add(this.UserName_Panel);
            this.Controls.Add(this.pictSelectiveSync);
            this.Controls.Add(this.Pnl_Quto);
            this.Controls.Add(this.pic_TopSeparator);
            this.pnl_BlueStrip.Controls.Add(this.pnl_TrashIcons);
            this.Controls.Add(this.btnChange);
            this.pnl_BlueStrip.Controls.Add(this.pnl_RestoreIcons);
            this.Controls.Add(this.lblSubAcc);
            this.Controls.Add(this.pnlChooseLanguage);
            this.Controls.Add(this.pnl_DeviceList);
            this.Controls.Add(this.pnlSaveStatus);
            this.Controls.Add(this.pic_DiskImage);
            this.Controls.Add(this.pic_WorkSpaceNavigator);
            this.Controls.Add(this.pnl_DiskImgProgress);
            this.Controls.Add(this.pnl_AdvBkpVersions);
            this.Controls.Add(this.cmbbox_RestoreTreeType);
            this.Controls.Add(this.pict_VisualSyncExp);
            this.Controls.Add(this.pnl_BriveDorSync);
            this.Controls.Add(this.pic_QuotaAlert);
            this.Controls.Add(this.pic_Logo);
            this.Controls.Add(this.pnl_RestoreSch);
            this.Controls.Add(this.pnl_BackupLocation);
            this.Controls.Add(this.pnl_LogFilter);
            this.Controls.Add(this.lblSearchPath);
            this.Controls.Add(this.pic_Back);
            this.Controls.Add(this.lbl_Header);
            this.Controls.Add(this.lbl_TabControlPatch);
            this.Controls.Add(this.lbl_VisualHelp);
            this.Controls.Add(this.pnl_Help);
            this.Controls.Add(this.pnl_Verificationprogress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblStorageSpace);
            this.Controls.Add(this.pic_BriveDorOnlineBackup);
            this.Controls.Add(this.pnl_RestorePortable);
            this.Controls.Add(this.lbl_Maximize);
            this.Controls.Add(this.pnl_SchBackup);
            this.Controls.Add(this.pict_VisualRest1);
            this.Controls.Add(this.pict_VisualBkp1);
            this.Controls.Add(this.pict_VisualRest2);
            this.pnl_BlueStrip.Controls.Add(this.pnl_SearchIcons);
            this.Controls.Add(this.pict_VisualBkp3);
            this.Controls.Add(this.pict_VisualBkp4);
            this.Controls.Add(this.pnl_MainUI_ProgRest);
            this.Controls.Add(this.pnl_Sync);
            this.Controls.Add(this.pict_VisualRest3);
            this.Controls.Add(this.pict_VisualBkp2);
            this.Controls.Add(this.pnl_BkpMainUI_Progress);
            this.Controls.Add(this.pic_RefreshTooltip);
            this.Controls.Add(this.pnl_NextSchTime);
            this.Controls.Add(this.pnl_Upgrade);
            this.Controls.Add(this.lbl_Version_MainUI);
            this.Controls.Add(this.pnl_TopRight);
            this.Controls.Add(this.SearchBar);
            this.Controls.Add(this.tab_MainTabCntrl);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.ControlBox = true;
            this.MinimizeBox = true;
            this.MaximizeBox = true;
            this.ShowIcon = true;
            this.Text = "BriveDor";
            this.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MinimumSize = new System.Drawing.Size(1032, 680);
            this.Name = "Main_UI";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Main_UI_Activated);
            this.Load += new System.EventHandler(this.Main_UI_Load);
            this.Shown += new System.EventHandler(this.Main_UI_Shown);
            this.Click += new System.EventHandler(this.Main_UI_Click);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Main_UI_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Main_UI_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Main_UI_MouseUp);
            this.Move += new System.EventHandler(this.Main_UI_Move);
            this.Resize += new System.EventHandler(this.Main_UI_Resize);
            this.pnl_TopRight.ResumeLayout(false);
            this.pnl_TopRight.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Maximize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Help)).EndInit();
            this.pnl_Upgrade.ResumeLayout(false);
            this.pnl_Upgrade.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_UsernameDownArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HelpIcon)).EndInit();
            this.pnl_NextSchTime.ResumeLayout(false);
            this.pnl_NextSchTime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_TabSeparator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_TabSeparator1)).EndInit();
            this.pnl_BkpMainUI_Progress.ResumeLayout(false);
            this.pnl_BkpMainUI_Progress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBackupPauseRes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictStopBackup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowBkPrgs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_TabSeperator)).EndInit();
            this.Menu_Restore.ResumeLayout(false);
            this.Menu_Search.ResumeLayout(false);
            this.pnl_MainUI_ProgRest.ResumeLayout(false);
            this.pnl_MainUI_ProgRest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictRestorePauseRes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictStopRestore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_ShowRestPrgs1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.Menu_Local.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Back)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Logo)).EndInit();
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel1.PerformLayout();
        }
    }
}
