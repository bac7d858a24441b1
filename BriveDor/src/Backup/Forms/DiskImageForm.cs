using System;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;

namespace Backup.Forms
{
    /// <summary>
    /// The disk image window of the main window: it hosts the DiskImageControl (drive and whole
    /// disk images, and their restore). Closing it only hides it; the main window shows it again.
    /// </summary>
    public class DiskImageForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private DiskImageControl diskImageControl;

        /// <summary>
        /// Raised when the window is shown or hidden, so the main window updates its progress
        /// panels.
        /// </summary>
        public event EventHandler HideShowPanels;

        public DiskImageForm(Main_UI mainUI)
        {
            InitializeComponent();
            this.Text = GarviNix.Utility.Util.ProductName;
            this.Icon = Properties.Resources.form_icon;
            this.Owner = mainUI;
            // A saved set goes on to the main window's scheduler, which this window would cover.
            diskImageControl.LaunchSchedulerScreen += e => Hide();
        }

        public DiskImageControl DiskImageControl
        {
            get { return diskImageControl; }
        }

        /// <summary>
        /// The system (whole disk) image backup; in this version it is the disk tab of the same
        /// control.
        /// </summary>
        public DiskImageControl SystemBackupForm
        {
            get { return diskImageControl; }
        }

        /// <summary>
        /// The main window's help while this window is up.
        /// </summary>
        public void DiskImageEMBHelp_Click()
        {
            diskImageControl.OpenDiskImageHelp();
        }

        private void DiskImageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void DiskImageForm_VisibleChanged(object sender, EventArgs e)
        {
            if (HideShowPanels != null)
                HideShowPanels(this, e);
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
            this.diskImageControl = new Backup.Controls.DiskImageControl();
            this.SuspendLayout();
            // 
            // diskImageControl
            // 
            this.diskImageControl.BackColor = System.Drawing.Color.White;
            this.diskImageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diskImageControl.Location = new System.Drawing.Point(0, 0);
            this.diskImageControl.Name = "diskImageControl";
            this.diskImageControl.Size = new System.Drawing.Size(984, 661);
            this.diskImageControl.TabIndex = 0;
            // 
            // DiskImageForm
            // 
            // The control lays its panels out from its own size (DiskImageControl_Resize); no
            // font scaling after that.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(984, 661);
            this.Controls.Add(this.diskImageControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DiskImageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DiskImageForm_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.DiskImageForm_VisibleChanged);
            this.ResumeLayout(false);

        }
    }
}
