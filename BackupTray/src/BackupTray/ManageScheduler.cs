using System;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace BackupTray
{
    /// <summary>
    /// The tray's "Manage all the scheduled jobs" window: the signed-in account's scheduled jobs
    /// in the main window's schedule control (ManageSch); a job chosen in the list shows its
    /// schedule, Save writes it and tells the service. Closing it only hides it.
    /// </summary>
    public class ManageScheduler : Form
    {
        public SchControl ManageSch;
        private readonly Button btnSave = new Button();
        private readonly Button btnClose = new Button();
        private readonly string LOCALPATH = Util.GetLocalPath();

        public ManageScheduler()
        {
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(620, 560);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "ManageScheduler";
            Text = "Manage all the scheduled jobs";

            ManageSch = new SchControl();
            ManageSch.Location = new Point(0, 0);
            ManageSch.Size = new Size(620, 515);
            ManageSch.ShowSchListview = true;
            ManageSch.Sch_list_lv.SelectedIndexChanged += Sch_list_lv_SelectedIndexChanged;
            ManageSch.ScheduleDataChanged += ManageSch_ScheduleDataChanged;
            Controls.Add(ManageSch);
            btnSave.Name = "btnSave";
            btnSave.Text = "Save";
            btnSave.Location = new Point(440, 525);
            btnSave.Click += (s, e) => ManageSch.SaveScheduleData();
            Controls.Add(btnSave);
            btnClose.Name = "btnClose";
            btnClose.Text = "Close";
            btnClose.Location = new Point(530, 525);
            btnClose.Click += (s, e) => Close();
            Controls.Add(btnClose);
            FormClosing += ManageScheduler_FormClosing;
            ResumeLayout(false);

            ManageSch.SetUserDetails(CurrentUser(), LOCALPATH, Application.StartupPath + "\\");
        }

        private string CurrentUser()
        {
            string userName = string.Empty;
            new Util(LOCALPATH, Application.StartupPath + "\\").ReadUserProfile(LOCALPATH + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\",
                ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "UserName", ref userName);
            return userName;
        }

        /// <summary>
        /// Shows the first job of the list (the account may have changed since the last time).
        /// </summary>
        public void IntializeSelectedRecord()
        {
            string userName = CurrentUser();
            if (!string.Equals(userName, ManageSch.CurrentUserName, StringComparison.OrdinalIgnoreCase))
            {
                ManageSch.SetUserDetails(userName, LOCALPATH, Application.StartupPath + "\\");
            }
            if (ManageSch.Sch_list_lv.Items.Count > 0)
            {
                ManageSch.Sch_list_lv.Items[0].Selected = true;
                ManageSch.CurrentBackupsetName = ManageSch.Sch_list_lv.Items[0].Text;
            }
        }

        public void RerenderWindow()
        {
            LocalizationUtility.RenderControls(this);
        }

        private void Sch_list_lv_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ManageSch.Sch_list_lv.SelectedItems.Count > 0)
            {
                ManageSch.CurrentBackupsetName = ManageSch.Sch_list_lv.SelectedItems[0].Text;
            }
        }

        /// <summary>
        /// A saved or removed schedule goes to the service, as the main window sends it.
        /// </summary>
        private void ManageSch_ScheduleDataChanged(string content, string schdata, string deletedSchData)
        {
            TCPClientWrapper.Instance.SendMessage(new RemoteManageSchCommand(ManageSch.CurrentUserName, ManageSch.CurrentBackupsetName, content, Util.GetCurrentProfilename(), schdata, deletedSchData));
        }

        private void ManageScheduler_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
