using System;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace BackupTray
{
    /// <summary>
    /// The tray's progress window of a scheduled job ("Backup - Progress"): the file in
    /// transfer, the progress bar with its percentage, the sizes, rate and times the engine
    /// reports, the bandwidth in use, the sync status, and Pause/Resume for the job and for sync.
    /// Closing it only hides it.
    /// </summary>
    public partial class frmbkpProgress : Form
    {
        public delegate void SyncPause(bool bPause);

        /// <summary>Pause ("1") or resume ("0") of the job, chosen in this window.</summary>
        public event EventHandler<Util.StatusEventArgs> PauseResUpdated;
        public event SyncPause SyncPauseUpdated;

        private readonly Label lblTitle = new Label();
        private readonly Label lblFile = new Label();
        private readonly ProgressBar prgBackup = new ProgressBar();
        private readonly Label lblDetails = new Label();
        private readonly Label lblBandwidth = new Label();
        private readonly Label lblSync = new Label();
        private readonly Button btnPause = new Button();
        private readonly Button btnSyncPause = new Button();
        private readonly Timer tmrElapsed = new Timer();
        private bool bPaused;
        private bool bSyncPaused;
        private DateTime dtShown = DateTime.Now;

        public string UserName { get; set; }

        public frmbkpProgress()
        {
            UserName = string.Empty;
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(420, 210);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmbkpProgress";
            Text = "Backup - Progress";

            Place(lblTitle, "lblTitle", 15, 10, 390, 20);
            lblTitle.Font = new Font(Font, FontStyle.Bold);
            Place(lblFile, "lblFile", 15, 38, 390, 36);
            Place(prgBackup, "prgBackup", 15, 78, 390, 18);
            Place(lblDetails, "lblDetails", 15, 102, 390, 36);
            Place(lblBandwidth, "lblBandwidth", 15, 140, 390, 18);
            Place(lblSync, "lblSync", 15, 160, 240, 36);
            lblSync.Visible = false;
            Place(btnSyncPause, "btnSyncPause", 255, 170, 70, 26);
            btnSyncPause.Text = "Pause Sync";
            btnSyncPause.Visible = false;
            btnSyncPause.Click += btnSyncPause_Click;
            Place(btnPause, "btnPause", 335, 170, 70, 26);
            btnPause.Text = "Pause";
            btnPause.Click += btnPause_Click;

            tmrElapsed.Interval = 1000;
            tmrElapsed.Tick += tmrElapsed_Tick;
            FormClosing += frmbkpProgress_FormClosing;
            ResumeLayout(false);
            SetResetBkpProgressctl(false);
        }

        private void Place(Control control, string name, int x, int y, int width, int height)
        {
            control.Name = name;
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            Controls.Add(control);
        }

        public void SetTitle(string header)
        {
            lblTitle.Text = header;
            Text = header + " - Progress";
        }

        /// <summary>The line under the title: the file in transfer or the engine's message.</summary>
        public void SetLablebox(string text)
        {
            lblFile.Text = text ?? string.Empty;
        }

        /// <summary>Shows the bar and its figures while files are transferred, hides them otherwise.</summary>
        public void SetResetBkpProgressctl(bool bShow)
        {
            prgBackup.Visible = bShow;
            lblDetails.Visible = bShow;
        }

        public void SetRestPauseStatus(bool bPause)
        {
            bPaused = bPause;
            btnPause.Text = bPause ? "Resume" : "Pause";
            lblTitle.ForeColor = bPause ? Color.Gray : ForeColor;
        }

        /// <summary>
        /// One progress line of the engine: the file, the total percentage, the transferred size
        /// and rate, the time spent and left.
        /// </summary>
        public void UpdateProgressBar(AttributeDetails details, int optype)
        {
            lblFile.Text = details.fName;
            int percent;
            if (int.TryParse(details.fTotpercentage, out percent))
            {
                SetProgressBarValue(percent);
            }
            lblDetails.Text = string.Format("{0}%   {1}   {2}\n{3} / {4}", details.fTotpercentage, details.fCumSize, details.fTrfrate, details.fTotelapse, details.fTotleft);
        }

        public void SetProgressBarValue(int value)
        {
            prgBackup.Value = Math.Max(prgBackup.Minimum, Math.Min(prgBackup.Maximum, value));
        }

        /// <summary>The bandwidth the engine uses (its optype 15 message).</summary>
        public void SetBWValue(string value)
        {
            lblBandwidth.Text = value;
        }

        /// <summary>Runs the clock in the title (time since the clock started); off when the service stops.</summary>
        public void EnableDisableTimer(bool bEnable)
        {
            if (bEnable && !tmrElapsed.Enabled)
            {
                dtShown = DateTime.Now;
            }
            tmrElapsed.Enabled = bEnable;
        }

        public void UpdateSyncProgress(string text)
        {
            lblSync.Text = text;
            lblSync.Visible = btnSyncPause.Visible = !string.IsNullOrEmpty(text);
        }

        public void RerenderWindow()
        {
            LocalizationUtility.RenderControls(this);
        }

        private void tmrElapsed_Tick(object sender, EventArgs e)
        {
            TimeSpan elapsed = DateTime.Now.Subtract(dtShown);
            Text = lblTitle.Text + " - Progress " + new TimeSpan(elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            SetRestPauseStatus(!bPaused);
            if (PauseResUpdated != null)
            {
                PauseResUpdated(this, new Util.StatusEventArgs(bPaused ? "1" : "0"));
            }
        }

        private void btnSyncPause_Click(object sender, EventArgs e)
        {
            bSyncPaused = !bSyncPaused;
            btnSyncPause.Text = bSyncPaused ? "Resume Sync" : "Pause Sync";
            if (SyncPauseUpdated != null)
            {
                SyncPauseUpdated(bSyncPaused);
            }
        }

        private void frmbkpProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
