using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GarviNix.Utility;
using GarviNix.Wifi;

namespace Backup.Controls
{
    /// <summary>
    /// Picks the local backup's destination: the local, removable and mapped network drives, and
    /// the Wi-Fi storage device of the network this computer is on. Mapped drives are also listed
    /// in NetworkDrivesList, so the caller can find a share already mapped to a letter.
    /// </summary>
    public class DriveBrowse : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private ListBox lstDrives;
        private UserControls.CustomButton btnOk;
        private UserControls.CustomButton btnCancel;
        private readonly List<DriveDetails> drives = new List<DriveDetails>();

        public DriveBrowse()
        {
            InitializeComponent();
            this.Text = GarviNix.Utility.Util.ProductName;
            this.Icon = Properties.Resources.form_icon;
            NetworkDrivesList = new List<string>();
            FillDriveList();
        }

        public DriveDetails SelectedDrive { get; private set; }
        public List<string> NetworkDrivesList { get; private set; }
        public WifiDetails WifiDevice { get; private set; }

        private void FillDriveList()
        {
            foreach (string driveRoot in Environment.GetLogicalDrives())
            {
                DriveInfo driveInfo = new DriveInfo(driveRoot);
                string letter = driveRoot.TrimEnd(Path.DirectorySeparatorChar, ':');
                string driveType;
                DriveConnectionType connectionType;
                switch (driveInfo.DriveType)
                {
                    case DriveType.Fixed:
                        driveType = "Local Disk";
                        connectionType = DriveConnectionType.Fixed;
                        break;
                    case DriveType.Removable:
                        driveType = "RemovableDisk";
                        connectionType = DriveConnectionType.Removable;
                        break;
                    case DriveType.Network:
                        driveType = "NetworkDrive";
                        connectionType = DriveConnectionType.Network;
                        NetworkDrivesList.Add(driveRoot);
                        break;
                    default:
                        continue;
                }
                drives.Add(new DriveDetails(string.Format("{0} [{1}]", driveType, letter), driveRoot.TrimEnd(Path.DirectorySeparatorChar), connectionType));
            }
            WifiDevice = WifiManager.Instance.GetConnectedWifiDetails();
            if (WifiDevice != null && !string.IsNullOrEmpty(WifiDevice.GatewayIP))
                drives.Add(new DriveDetails(WifiDevice.SSID, @"\\" + WifiDevice.GatewayIP, DriveConnectionType.WifiDevice));
            foreach (DriveDetails drive in drives)
                lstDrives.Items.Add(drive.DisplayName);
            if (lstDrives.Items.Count > 0)
                lstDrives.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (lstDrives.SelectedIndex < 0)
                return;
            SelectedDrive = drives[lstDrives.SelectedIndex];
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
            this.lstDrives = new System.Windows.Forms.ListBox();
            this.btnOk = new UserControls.CustomButton();
            this.btnCancel = new UserControls.CustomButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(16, 14);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(170, 17);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Select backup location";
            // 
            // lstDrives
            // 
            this.lstDrives.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lstDrives.ItemHeight = 15;
            this.lstDrives.Location = new System.Drawing.Point(19, 44);
            this.lstDrives.Name = "lstDrives";
            this.lstDrives.Size = new System.Drawing.Size(330, 184);
            this.lstDrives.TabIndex = 1;
            this.lstDrives.DoubleClick += new System.EventHandler(this.btnOk_Click);
            // 
            // btnOk
            // 
            this.btnOk.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnOk.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.ImageStyle.ShowImage = false;
            this.btnOk.Location = new System.Drawing.Point(163, 242);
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
            this.btnCancel.Location = new System.Drawing.Point(259, 242);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DriveBrowse
            // 
            this.AcceptButton = this.btnOk;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 288);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstDrives);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DriveBrowse";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
