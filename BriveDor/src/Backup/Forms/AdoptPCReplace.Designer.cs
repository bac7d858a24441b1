using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Backup.Controls;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace Backup.Forms
{
    partial class AdoptPCReplace
    {
        #region Variables
        private IContainer components;
        private Label lblTitle;
        private PictureBox pic_Close;
        private PictureBox pict_Help;
        private Label lblReplacefl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private UserControls.CustomButton btnSkip;
        private System.Windows.Forms.PictureBox picProcessing;
        private System.Windows.Forms.Label label1;
        private UserControls.CustomButton btnOk;
        private System.Windows.Forms.ToolTip toolTip1;
        private Label lblPCName;
        private Label lblReplacesl;
        private System.Windows.Forms.PictureBox pictBoxLogo;
        private Label lblNote;

        #endregion

        #region Form Events

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

    
        #region  Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdoptPCReplace));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            this.pict_Help = new System.Windows.Forms.PictureBox();
            this.lblReplacefl = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new UserControls.CustomButton();
            this.btnSkip = new UserControls.CustomButton();
            this.picProcessing = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblPCName = new System.Windows.Forms.Label();
            this.lblReplacesl = new System.Windows.Forms.Label();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            this.lblNote = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(0, 112, 187);
            this.lblTitle.Location = new System.Drawing.Point(47, 21);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(269, 19);
            this.lblTitle.TabIndex = 45;
            this.lblTitle.Text = "Setup your new device for backup";
            // 
            // pic_Close
            // 
            this.pic_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_Close.BackColor = System.Drawing.Color.Transparent;
            this.pic_Close.Image = ((System.Drawing.Image)(resources.GetObject("pic_Close.Image")));
            this.pic_Close.Location = new System.Drawing.Point(667, 25);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(9, 10);
            this.pic_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Close.TabIndex = 128;
            this.pic_Close.TabStop = false;
            this.pic_Close.Visible = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // pict_Help
            // 
            this.pict_Help.BackColor = System.Drawing.Color.Transparent;
            this.pict_Help.Image = Backup.Properties.Resources.help_icon1;
            this.pict_Help.Location = new System.Drawing.Point(625, 10);
            this.pict_Help.Margin = new System.Windows.Forms.Padding(2, 10, 3, 3);
            this.pict_Help.Name = "pict_Help";
            this.pict_Help.Size = new System.Drawing.Size(16, 16);
            this.pict_Help.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_Help.TabIndex = 131;
            this.pict_Help.TabStop = false;
            this.pict_Help.Click += new System.EventHandler(this.pict_Help_Click);
            this.pict_Help.MouseLeave += new System.EventHandler(this.pict_Help_MouseLeave);
            this.pict_Help.MouseHover += new System.EventHandler(this.pict_Help_MouseHover);
            // 
            // lblReplacefl
            // 
            this.lblReplacefl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblReplacefl.BackColor = System.Drawing.Color.Transparent;
            this.lblReplacefl.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold,System.Drawing.GraphicsUnit.Pixel);
            this.lblReplacefl.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
            this.lblReplacefl.Location = new System.Drawing.Point(67, 138);
            this.lblReplacefl.Name = "lblReplacefl";
            this.lblReplacefl.Size = new System.Drawing.Size(558, 25);
            this.lblReplacefl.TabIndex = 132;
            this.lblReplacefl.Text = "Backup sets, scheduled jobs, BriveDor application settings, etc., will be ";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            this.flowLayoutPanel1.Controls.Add(this.btnSkip);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(406, 393);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(270, 34);
            this.flowLayoutPanel1.TabIndex = 133;
            // 
            // btnOk
            // 
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BorderThicknes = 0;
            this.btnOk.CornerRadius.All = 0;
            this.btnOk.CornerRadius.BottomLeft = 0;
            this.btnOk.CornerRadius.BottomRight = 0;
            this.btnOk.CornerRadius.TopLeft = 0;
            this.btnOk.CornerRadius.TopRight = 0;
            this.btnOk.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnOk.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnOk.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.EndPoint1 = 0;
            this.btnOk.CustomStyle.EndPoint2 = 0;
            this.btnOk.CustomStyle.HasMultiColor = false;
            this.btnOk.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnOk.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
            this.btnOk.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnOk.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnOk.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnOk.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnOk.ImageStyle.ShowImage = false;
            this.btnOk.Location = new System.Drawing.Point(118, 3);
            this.btnOk.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(150, 27);
            this.btnOk.TabIndex = 39;
            this.btnOk.Text = "&Continue";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.BackColor = System.Drawing.Color.Transparent;
            this.btnSkip.BorderThicknes = 1;
            this.btnSkip.CornerRadius.All = 0;
            this.btnSkip.CornerRadius.BottomLeft = 0;
            this.btnSkip.CornerRadius.BottomRight = 0;
            this.btnSkip.CornerRadius.TopLeft = 0;
            this.btnSkip.CornerRadius.TopRight = 0;
            this.btnSkip.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnSkip.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnSkip.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(169, 214, 244);
            this.btnSkip.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnSkip.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnSkip.CustomStyle.EndPoint1 = 0;
            this.btnSkip.CustomStyle.EndPoint2 = 0;
            this.btnSkip.CustomStyle.HasMultiColor = false;
            this.btnSkip.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnSkip.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(220, 241, 255);
            this.btnSkip.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnSkip.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.btnSkip.FlatAppearance.BorderSize = 0;
            this.btnSkip.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSkip.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSkip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSkip.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSkip.ForeColor = System.Drawing.Color.FromArgb(9, 114, 159);
            this.btnSkip.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnSkip.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnSkip.ImageStyle.ShowImage = false;
            this.btnSkip.Location = new System.Drawing.Point(3, 3);
            this.btnSkip.MinimumSize = new System.Drawing.Size(0, 28);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(110, 28);
            this.btnSkip.TabIndex = 4;
            this.btnSkip.Text = "&Skip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // picProcessing
            // 
            this.picProcessing.BackColor = System.Drawing.Color.Transparent;
            this.picProcessing.Image = Backup.Properties.Resources.process2;
            this.picProcessing.Location = new System.Drawing.Point(311, 338);
            this.picProcessing.Name = "picProcessing";
            this.picProcessing.Size = new System.Drawing.Size(18, 18);
            this.picProcessing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picProcessing.TabIndex = 135;
            this.picProcessing.TabStop = false;
            this.picProcessing.Visible = false;
            //
            //label1
            //
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 15.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(80,94,103);
            this.label1.Location = new System.Drawing.Point(214, 279);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(221, 29);
            this.label1.TabIndex = 136;
            this.label1.Text = "Do you want to proceed?";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblPCName
            // 
            this.lblPCName.BackColor = System.Drawing.Color.Transparent;
            this.lblPCName.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold,System.Drawing.GraphicsUnit.Pixel);
            this.lblPCName.ForeColor = System.Drawing.Color.FromArgb(62,84,98);
            this.lblPCName.Location = new System.Drawing.Point(68, 185);
            this.lblPCName.Name = "lblPCName";
            this.lblPCName.Size = new System.Drawing.Size(506, 30);
            this.lblPCName.TabIndex = 137;
            this.lblPCName.Text = "pcName";
            this.lblPCName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblReplacesl
            // 
            this.lblReplacesl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblReplacesl.BackColor = System.Drawing.Color.Transparent;
            this.lblReplacesl.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblReplacesl.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
            this.lblReplacesl.Location = new System.Drawing.Point(67, 163);
            this.lblReplacesl.Name = "lblReplacesl";
            this.lblReplacesl.Size = new System.Drawing.Size(558, 25);
            this.lblReplacesl.TabIndex = 138;
            this.lblReplacesl.Text = "transferred to the new computer, on replacing the existing computer";
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxLogo.Image = Backup.Properties.Resources.popup_screen_logo1;
            this.pictBoxLogo.Location = new System.Drawing.Point(13, 10);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(30, 39);
            this.pictBoxLogo.TabIndex = 139;
            this.pictBoxLogo.TabStop = false;
            // 
            // lblNote
            // 
            this.lblNote.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblNote.BackColor = System.Drawing.Color.Transparent;
            this.lblNote.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNote.ForeColor = System.Drawing.Color.FromArgb(80,94,103);
            this.lblNote.Location = new System.Drawing.Point(68, 250);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(540, 25);
            this.lblNote.TabIndex = 140;
            this.lblNote.Text = "If Cloud Drive is enabled for the existing computer, sync will continue.";
            this.lblNote.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // AdoptPCReplace
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(690, 450);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.pictBoxLogo);
            this.Controls.Add(this.lblReplacesl);
            this.Controls.Add(this.lblPCName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.picProcessing);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.lblReplacefl);
            this.Controls.Add(this.pict_Help);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.lblTitle);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ShowIcon = false;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(690, 480);
            this.MinimumSize = new System.Drawing.Size(690, 480);
            this.MinimizeBox = false;
            this.Name = "AdoptPCReplace";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BriveDor";
            this.Load += new System.EventHandler(this.AdoptPCReplace_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdoptPCReplace_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AdoptPCReplace_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
