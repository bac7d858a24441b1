using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// Asks the name of a new backup set (bAddSet) or the new name of one; the name must not be
    /// empty, reserved, taken by another set or hold characters a file name can't.
    /// </summary>
    public class frmMultipleBackupset : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private TextBox txtBackupsetName;
        private UserControls.CustomButton btnOk;
        private UserControls.CustomButton btnCancel;
        private readonly List<string> existingSets;

        public frmMultipleBackupset(List<string> lstBackupsets, bool bAddSet, string strBackupsetName)
        {
            InitializeComponent();
            this.Text = GarviNix.Utility.Util.ProductName;
            this.Icon = Backup.Properties.Resources.form_icon;
            existingSets = lstBackupsets ?? new List<string>();
            lblTitle.Text = bAddSet ? "Enter a name for the new backup set" : "Enter a new name for the backup set";
            txtBackupsetName.Text = strBackupsetName;
        }

        public string BackupsetName
        {
            get { return txtBackupsetName.Text; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string name = txtBackupsetName.Text.Trim();
            List<string> reserved = new List<string> { Constants.EXCH_BKPSET.ToUpper(), Constants.EXCH_BRICK_BKPSET.ToUpper(), Constants.ORACLE_BKPSET_NAME.ToUpper(), Constants.SHP_BKPSET.ToUpper(), Constants.SYSST_BKPSET.ToUpper() };
            if (string.IsNullOrEmpty(name))
            {
                txtBackupsetName.Focus();
                return;
            }
            if (reserved.Contains(name.ToUpper()) || name.StartsWith(Constants.SQL_BKPSET))
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_RESVRD_NAME"), "", MessageBoxFormButtons.OK);
                return;
            }
            if (existingSets.Any(set => string.Equals(set, name, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_DUPLICATE_NAME"), "", MessageBoxFormButtons.OK);
                return;
            }
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPS_INAVLID_NAME"), "", MessageBoxFormButtons.OK);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtBackupsetName = new System.Windows.Forms.TextBox();
            this.btnOk = new UserControls.CustomButton();
            this.btnCancel = new UserControls.CustomButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(16, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(230, 15);
            this.lblTitle.TabIndex = 0;
            // 
            // txtBackupsetName
            // 
            this.txtBackupsetName.Location = new System.Drawing.Point(19, 42);
            this.txtBackupsetName.MaxLength = 64;
            this.txtBackupsetName.Name = "txtBackupsetName";
            this.txtBackupsetName.Size = new System.Drawing.Size(330, 21);
            this.txtBackupsetName.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.ImageStyle.ShowImage = false;
            this.btnOk.Location = new System.Drawing.Point(163, 80);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 30);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.ImageStyle.ShowImage = false;
            this.btnCancel.Location = new System.Drawing.Point(259, 80);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmMultipleBackupset
            // 
            this.AcceptButton = this.btnOk;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 126);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtBackupsetName);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMultipleBackupset";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
