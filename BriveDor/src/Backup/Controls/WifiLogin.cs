using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarviNix.Utility;
using GarviNix.Wifi;
using NetworkResourceEnumerator;
using UserControls;
using UserControls.Utility;

namespace Backup.Controls
{
    /// <summary>
    /// Signs in to a Wi-Fi storage device (or NAS) at serverIP and maps one of its shares to a
    /// free drive letter. With several shares the user picks one from the list.
    /// </summary>
    public class WifiLogin : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblShares;
        private ListBox lstShares;
        private UserControls.CustomButton btnConnect;
        private UserControls.CustomButton btnCancel;
        private readonly string serverIP;

        public WifiLogin(string serverIP, bool bMultiSelect, List<string> remoteFolders)
        {
            InitializeComponent();
            this.Text = GarviNix.Utility.Util.ProductName;
            this.Icon = Properties.Resources.form_icon;
            this.serverIP = serverIP;
            lblTitle.Text = serverIP;
            foreach (string folder in remoteFolders)
                lstShares.Items.Add(folder);
            if (lstShares.Items.Count > 0)
                lstShares.SelectedIndex = 0;
            lblShares.Visible = lstShares.Visible = bMultiSelect;
        }

        public string UserName
        {
            get { return txtUserName.Text; }
            set { txtUserName.Text = value; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        public string MappedDrive { get; private set; }
        public string RemotePath { get; private set; }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(UserName.Trim()))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_EMPTY_USERNAME"));
                    return;
                }
                List<string> shares;
                ConnectionStatus status = WifiManager.Instance.AuthenicateWifiDevice(serverIP, UserName, Password, out shares);
                if (status == ConnectionStatus.WRONG_USERNAME_OR_PASSWORD)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_INVALID_CREDENTIALS"));
                    return;
                }
                if (status != ConnectionStatus.SUCCESS || shares.Count == 0)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CANNOT_ACCESS_SHARE"));
                    return;
                }
                string share = lstShares.SelectedItem as string ?? shares[0];
                List<char> freeLetters = Util.GetFreeDriveLetters();
                string drive = freeLetters[freeLetters.Count - 1] + ":";
                status = WifiManager.Instance.MountWifiDevice(drive, share, UserName, Password);
                if (status != ConnectionStatus.SUCCESS && status != ConnectionStatus.ALREADY_MAPPED)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CONNECT_ERROR"));
                    return;
                }
                MappedDrive = drive;
                RemotePath = share;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBoxForm.Show(ex.Message);
            }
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
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblShares = new System.Windows.Forms.Label();
            this.lstShares = new System.Windows.Forms.ListBox();
            this.btnConnect = new UserControls.CustomButton();
            this.btnCancel = new UserControls.CustomButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(16, 14);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(120, 17);
            this.lblTitle.TabIndex = 0;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(16, 50);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(110, 15);
            this.lblUserName.TabIndex = 1;
            this.lblUserName.Text = "Device Username";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(140, 47);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(210, 21);
            this.txtUserName.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(16, 84);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(110, 15);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Device Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(140, 81);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(210, 21);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblShares
            // 
            this.lblShares.AutoSize = true;
            this.lblShares.Location = new System.Drawing.Point(16, 118);
            this.lblShares.Name = "lblShares";
            this.lblShares.Size = new System.Drawing.Size(100, 15);
            this.lblShares.TabIndex = 5;
            this.lblShares.Text = "Shared folder";
            // 
            // lstShares
            // 
            this.lstShares.ItemHeight = 15;
            this.lstShares.Location = new System.Drawing.Point(140, 118);
            this.lstShares.Name = "lstShares";
            this.lstShares.Size = new System.Drawing.Size(210, 94);
            this.lstShares.TabIndex = 6;
            // 
            // btnConnect
            // 
            this.btnConnect.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConnect.ForeColor = System.Drawing.Color.White;
            this.btnConnect.ImageStyle.ShowImage = false;
            this.btnConnect.Location = new System.Drawing.Point(164, 226);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(90, 30);
            this.btnConnect.TabIndex = 7;
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.ImageStyle.ShowImage = false;
            this.btnCancel.Location = new System.Drawing.Point(260, 226);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // WifiLogin
            // 
            this.AcceptButton = this.btnConnect;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 272);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.lstShares);
            this.Controls.Add(this.lblShares);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WifiLogin";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
