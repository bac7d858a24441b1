namespace Backup.Controls.SettingsTabControls
{
    partial class ArchiveCleanupControl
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

        private void InitializeComponent()
        {
            this.lblArchiveCleanup = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblPeriodicCleanup = new System.Windows.Forms.Label();
            this.chkPeriodicCleanup = new UserControls.Custom.BlueThemeCustomSwitch();
            this.pictArchiveLock = new System.Windows.Forms.PictureBox();
            this.lblEvery = new System.Windows.Forms.Label();
            this.cmbDays = new System.Windows.Forms.ComboBox();
            this.lblDays = new System.Windows.Forms.Label();
            this.lblPercent = new System.Windows.Forms.Label();
            this.cmbPerc = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictArchiveLock)).BeginInit();
            this.SuspendLayout();
            // 
            // lblArchiveCleanup
            // 
            this.lblArchiveCleanup.AutoSize = true;
            this.lblArchiveCleanup.BackColor = System.Drawing.Color.Transparent;
            this.lblArchiveCleanup.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblArchiveCleanup.Location = new System.Drawing.Point(16, 3);
            this.lblArchiveCleanup.Name = "lblArchiveCleanup";
            this.lblArchiveCleanup.Size = new System.Drawing.Size(115, 16);
            this.lblArchiveCleanup.TabIndex = 0;
            this.lblArchiveCleanup.Text = "Archive Cleanup";
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(16, 32);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(600, 32);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = "Delete the files and folders from your account that no longer exist on this computer.";
            // 
            // lblPeriodicCleanup
            // 
            this.lblPeriodicCleanup.AutoSize = true;
            this.lblPeriodicCleanup.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPeriodicCleanup.Location = new System.Drawing.Point(16, 80);
            this.lblPeriodicCleanup.Name = "lblPeriodicCleanup";
            this.lblPeriodicCleanup.Size = new System.Drawing.Size(175, 15);
            this.lblPeriodicCleanup.TabIndex = 2;
            this.lblPeriodicCleanup.Text = "Enable periodic cleanup";
            // 
            // chkPeriodicCleanup
            // 
            this.chkPeriodicCleanup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkPeriodicCleanup.Location = new System.Drawing.Point(213, 77);
            this.chkPeriodicCleanup.Name = "chkPeriodicCleanup";
            this.chkPeriodicCleanup.Padding = new System.Windows.Forms.Padding(2);
            this.chkPeriodicCleanup.Size = new System.Drawing.Size(45, 20);
            this.chkPeriodicCleanup.TabIndex = 3;
            this.chkPeriodicCleanup.CheckedChanged += new System.EventHandler(this.chkPeriodicCleanup_CheckedChanged);
            // 
            // pictArchiveLock
            // 
            this.pictArchiveLock.BackColor = System.Drawing.Color.Transparent;
            this.pictArchiveLock.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictArchiveLock.Location = new System.Drawing.Point(265, 80);
            this.pictArchiveLock.Name = "pictArchiveLock";
            this.pictArchiveLock.Size = new System.Drawing.Size(12, 14);
            this.pictArchiveLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictArchiveLock.TabIndex = 4;
            this.pictArchiveLock.TabStop = false;
            this.pictArchiveLock.Visible = false;
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblEvery.Location = new System.Drawing.Point(36, 116);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new System.Drawing.Size(105, 15);
            this.lblEvery.TabIndex = 5;
            this.lblEvery.Text = "Clean up every";
            // 
            // cmbDays
            // 
            this.cmbDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDays.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbDays.Location = new System.Drawing.Point(150, 112);
            this.cmbDays.Name = "cmbDays";
            this.cmbDays.Size = new System.Drawing.Size(55, 23);
            this.cmbDays.TabIndex = 6;
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDays.Location = new System.Drawing.Point(212, 116);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(35, 15);
            this.lblDays.TabIndex = 7;
            this.lblDays.Text = "days";
            // 
            // lblPercent
            // 
            this.lblPercent.AutoSize = true;
            this.lblPercent.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPercent.Location = new System.Drawing.Point(36, 152);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(330, 15);
            this.lblPercent.TabIndex = 8;
            this.lblPercent.Text = "Ask me before deleting when more files are deleted than";
            // 
            // cmbPerc
            // 
            this.cmbPerc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPerc.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cmbPerc.Location = new System.Drawing.Point(372, 148);
            this.cmbPerc.Name = "cmbPerc";
            this.cmbPerc.Size = new System.Drawing.Size(60, 23);
            this.cmbPerc.TabIndex = 9;
            // 
            // ArchiveCleanupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cmbPerc);
            this.Controls.Add(this.lblPercent);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.cmbDays);
            this.Controls.Add(this.lblEvery);
            this.Controls.Add(this.pictArchiveLock);
            this.Controls.Add(this.chkPeriodicCleanup);
            this.Controls.Add(this.lblPeriodicCleanup);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblArchiveCleanup);
            this.Name = "ArchiveCleanupControl";
            this.Size = new System.Drawing.Size(682, 473);
            ((System.ComponentModel.ISupportInitialize)(this.pictArchiveLock)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblArchiveCleanup;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblPeriodicCleanup;
        private UserControls.Custom.BlueThemeCustomSwitch chkPeriodicCleanup;
        private System.Windows.Forms.PictureBox pictArchiveLock;
        private System.Windows.Forms.Label lblEvery;
        private System.Windows.Forms.ComboBox cmbDays;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.Label lblPercent;
        private System.Windows.Forms.ComboBox cmbPerc;
    }
}
