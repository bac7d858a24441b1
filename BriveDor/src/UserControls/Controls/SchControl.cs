using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Scheduler;
using GarviNix.Utility;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// The scheduler tab: the weekly schedule of one backup set (week days, start time, optional
    /// cut-off time, e-mail and desktop notices, missed-job start) kept in the schedule file
    /// (schDataFile under IBCOMMON, written through GarviNix.Scheduler.SchBackup), and the list
    /// of the account's scheduled jobs. The host saves with SaveScheduleData and passes each
    /// change on to the service (ScheduleDataChanged).
    /// </summary>
    public class SchControl : UserControl
    {
        public delegate void SchUpgradeAcc();

        /// <summary>
        /// content: text for the service (empty); schdata: the saved record; deletedSchData: the
        /// removed record. The record strings are schedule-file item lines.
        /// </summary>
        public delegate void SchDataChanged(string content, string schdata, string deletedSchData);

        public event SchUpgradeAcc SchUpgradeClick;
        public event SchDataChanged ScheduleDataChanged;
        public event EventHandler<Util.UpdateStatusEventArgs> UpdateSaveStatus;
        public event EventHandler HandleServiceStopped;

        private const string RunFormat = "MM-dd-yyyy H:mm:ss";

        private readonly Label lblBackupset;
        private readonly ComboBox cmbBackupset;
        private readonly Label lblDays;
        private readonly CheckBox chkDaily;
        private readonly CheckBox[] chkDays;
        private readonly Label lblTime;
        private readonly DateTimePicker dtpSchTime;
        private readonly CheckBox chkCutoff;
        private readonly DateTimePicker dtpCutoff;
        private readonly CheckBox chkEmail;
        private readonly TextBox txtEmail;
        private readonly RadioButton rbnNotifyFailure_SchCtrl;
        private readonly RadioButton rbnNotifyAlways_SchCtrl;
        private readonly CheckBox chkDesktopNotify;
        private readonly CheckBox chkMissedBackup;
        private readonly ListView lvwSchedules;
        private readonly FlowLayoutPanel pnlMain;

        private string appPath = string.Empty;
        private string exePath = string.Empty;
        private string currentBackupsetName = string.Empty;
        private bool loading;
        private bool blockUpdateSch;

        public SchControl()
        {
            pnlMain = new FlowLayoutPanel();
            lblBackupset = NewLabel("Backup set:");
            cmbBackupset = new ComboBox();
            lblDays = NewLabel("Schedule the backup on:");
            chkDaily = NewCheck("Daily");
            string[] days = CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedDayNames;
            chkDays = days.Select(NewCheck).ToArray();
            lblTime = NewLabel("Start time:");
            dtpSchTime = NewTimePicker();
            chkCutoff = NewCheck("Stop the backup at (cut-off time):");
            dtpCutoff = NewTimePicker();
            chkEmail = NewCheck("E-mail the backup status to:");
            txtEmail = new TextBox();
            rbnNotifyFailure_SchCtrl = new RadioButton();
            rbnNotifyAlways_SchCtrl = new RadioButton();
            chkDesktopNotify = NewCheck("Notify on the desktop");
            chkMissedBackup = NewCheck(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SCH_MISSED_JOB_CAPTION"), "backup"));
            lvwSchedules = new ListView();
            SuspendLayout();

            cmbBackupset.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBackupset.Width = 260;
            cmbBackupset.Name = "cmbBackupset";
            cmbBackupset.SelectedIndexChanged += cmbBackupset_SelectedIndexChanged;

            chkDaily.Name = "chkDaily";
            chkDaily.Click += (s, e) => { foreach (CheckBox day in chkDays) day.Checked = chkDaily.Checked; };
            for (int i = 0; i < chkDays.Length; i++)
            {
                chkDays[i].Name = "chkDay" + (i + 1);
                chkDays[i].CheckedChanged += (s, e) => { chkDaily.Checked = chkDays.All(d => d.Checked); Changed(s, e); };
            }
            dtpSchTime.Name = "dtpSchTime";
            dtpCutoff.Name = "dtpCutoff";
            chkCutoff.CheckedChanged += (s, e) => dtpCutoff.Enabled = chkCutoff.Checked;
            txtEmail.Width = 300;
            txtEmail.Name = "txtEmail";
            txtEmail.TextChanged += Changed;
            rbnNotifyFailure_SchCtrl.Name = "rbnNotifyFailure_SchCtrl";
            rbnNotifyFailure_SchCtrl.Text = "Notify on failure";
            rbnNotifyFailure_SchCtrl.AutoSize = true;
            rbnNotifyFailure_SchCtrl.Checked = true;
            rbnNotifyFailure_SchCtrl.CheckedChanged += Changed;
            rbnNotifyAlways_SchCtrl.Name = "rbnNotifyAlways_SchCtrl";
            rbnNotifyAlways_SchCtrl.Text = "Always notify";
            rbnNotifyAlways_SchCtrl.AutoSize = true;
            chkEmail.CheckedChanged += (s, e) => txtEmail.Enabled = rbnNotifyFailure_SchCtrl.Enabled = rbnNotifyAlways_SchCtrl.Enabled = chkEmail.Checked;
            chkDesktopNotify.Name = "chkDesktopNotify";
            chkMissedBackup.Name = "chkMissedBackup";

            lvwSchedules.View = View.Details;
            lvwSchedules.FullRowSelect = true;
            lvwSchedules.Size = new Size(560, 140);
            lvwSchedules.Name = "lvwSchedules";
            lvwSchedules.Columns.Add("SCH_COLUMN_HEADER_BKPSET", "Backup set", 220);
            lvwSchedules.Columns.Add("SCH_COLUMN_HEADER_NEXTTRANSFER", "Next scheduled run", 180);
            lvwSchedules.Columns.Add("SCH_COLUMN_HEADER_USRNAME", "User name", 150);
            lvwSchedules.Visible = false;

            pnlMain.Dock = DockStyle.Fill;
            pnlMain.FlowDirection = FlowDirection.TopDown;
            pnlMain.WrapContents = false;
            pnlMain.AutoScroll = true;
            pnlMain.Padding = new Padding(20, 16, 0, 0);
            pnlMain.Controls.Add(Row(lblBackupset, cmbBackupset));
            pnlMain.Controls.Add(lblDays);
            FlowLayoutPanel dayRow = Row(chkDaily);
            dayRow.Controls.AddRange(chkDays);
            pnlMain.Controls.Add(dayRow);
            pnlMain.Controls.Add(Row(lblTime, dtpSchTime));
            pnlMain.Controls.Add(Row(chkCutoff, dtpCutoff));
            pnlMain.Controls.Add(Row(chkEmail, txtEmail));
            pnlMain.Controls.Add(Row(rbnNotifyFailure_SchCtrl, rbnNotifyAlways_SchCtrl));
            pnlMain.Controls.Add(chkDesktopNotify);
            pnlMain.Controls.Add(chkMissedBackup);
            pnlMain.Controls.Add(lvwSchedules);
            Controls.Add(pnlMain);
            pnlMain.Controls[0].Visible = false;
            dtpCutoff.Enabled = false;
            txtEmail.Enabled = rbnNotifyFailure_SchCtrl.Enabled = rbnNotifyAlways_SchCtrl.Enabled = false;
            Name = "SchControl";
            ResumeLayout(false);
        }

        private Label NewLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
        }

        private CheckBox NewCheck(string text)
        {
            CheckBox check = new CheckBox { Text = text, AutoSize = true };
            check.CheckedChanged += Changed;
            return check;
        }

        private DateTimePicker NewTimePicker()
        {
            DateTimePicker picker = new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true, Width = 120 };
            picker.ValueChanged += Changed;
            return picker;
        }

        private static FlowLayoutPanel Row(params Control[] controls)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0, 2, 0, 2) };
            row.Controls.AddRange(controls);
            return row;
        }

        /// <summary>
        /// A value the host sets (its designer or its own code) is no edit of the user's: it
        /// leaves bSettingsChanged as it is.
        /// </summary>
        private void Load(Action set)
        {
            bool wasLoading = loading;
            loading = true;
            try { set(); }
            finally { loading = wasLoading; }
        }

        private void Changed(object sender, EventArgs e)
        {
            if (!loading)
                bSettingsChanged = true;
        }

        #region Properties

        /// <summary>
        /// Set by the user's edits; the host saves (SaveScheduleData) and clears it.
        /// </summary>
        public bool bSettingsChanged { get; set; }

        /// <summary>
        /// While a scheduled job of this user runs, its schedule can't be edited.
        /// </summary>
        public bool BlockUpdateSch
        {
            get { return blockUpdateSch; }
            set
            {
                blockUpdateSch = value;
                foreach (Control control in pnlMain.Controls)
                {
                    if (control != lvwSchedules)
                        control.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Backup set whose schedule is shown; setting it shows that set's schedule.
        /// </summary>
        public string CurrentBackupsetName
        {
            get { return currentBackupsetName; }
            set
            {
                currentBackupsetName = value ?? string.Empty;
                if (!string.IsNullOrEmpty(CurrentUserName))
                    SetCurrBckName();
            }
        }

        /// <summary>
        /// Backup set whose schedule settings the remote console has locked.
        /// </summary>
        public string CurrentBackupSetName_Lock { get; set; }

        public string CurrentUserName { get; set; }

        public DateTime SchDateTime
        {
            get { return dtpSchTime.Value; }
            set { Load(() => dtpSchTime.Value = value); }
        }

        public DateTime CutoffTime
        {
            get { return dtpCutoff.Value; }
            set { Load(() => dtpCutoff.Value = value); }
        }

        /// <summary>
        /// The addresses the backup status is mailed to.
        /// </summary>
        public string EmailNotification
        {
            get { return txtEmail.Text; }
            set { Load(() => txtEmail.Text = value ?? string.Empty); }
        }

        public bool DesktopNotify
        {
            get { return chkDesktopNotify.Checked; }
            set { Load(() => chkDesktopNotify.Checked = value); }
        }

        public bool MissedBackup
        {
            get { return chkMissedBackup.Checked; }
            set { Load(() => chkMissedBackup.Checked = value); }
        }

        private bool showBackupsetCmbBox;
        private bool showMultiBkpset;

        /// <summary>
        /// Shows the choice of backup set.
        /// </summary>
        public bool ShowBackupsetCmbBox
        {
            get { return showBackupsetCmbBox; }
            set { showBackupsetCmbBox = value; pnlMain.Controls[0].Visible = showBackupsetCmbBox || showMultiBkpset; }
        }

        /// <summary>
        /// The account has several backup sets: the set can be chosen.
        /// </summary>
        public bool ShowMultiBkpset
        {
            get { return showMultiBkpset; }
            set { showMultiBkpset = value; pnlMain.Controls[0].Visible = showBackupsetCmbBox || showMultiBkpset; }
        }

        private bool showSchListview;

        /// <summary>
        /// The list of scheduled jobs (the tray's window of all scheduled jobs clears and fills it).
        /// </summary>
        public ListView Sch_list_lv
        {
            get { return lvwSchedules; }
        }

        public bool ShowSchListview
        {
            get { return showSchListview; }
            set { showSchListview = value; lvwSchedules.Visible = value; }
        }

        #endregion

        private Util NewUtil()
        {
            return new Util(appPath, exePath);
        }

        private string IBCOMMON
        {
            get { return ResourceDictionary.Resources.GetResource("IBCOMMON"); }
        }

        private List<GlobalType.Scheduledval> LoadRecords(bool allUsers)
        {
            GlobalType.Scheduledval first = new GlobalType.Scheduledval();
            int count = 0;
            SchBackup schBackup = new SchBackup(appPath, exePath);
            schBackup.LoadSchData(ref first, true, false, false, ref count);
            return schBackup.m_schlist.Where(r => allUsers || string.Equals(r.username, CurrentUserName, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private GlobalType.Scheduledval? FindRecord(string backupSetName)
        {
            foreach (GlobalType.Scheduledval record in LoadRecords(false))
            {
                if (record.BackupsetName == backupSetName)
                    return record;
            }
            return null;
        }

        /// <summary>
        /// The account whose schedules are shown, and the data and program folders.
        /// </summary>
        public void SetUserDetails(string userName, string sAppPath, string sExePath)
        {
            CurrentUserName = userName;
            appPath = sAppPath ?? string.Empty;
            exePath = sExePath ?? string.Empty;
            ReadSchData(false, true);
        }

        /// <summary>
        /// Reads the schedule file again: the job list (every account's with allUsers) and, with
        /// refreshControls, the current set's schedule and the notice options.
        /// </summary>
        public void ReadSchData(bool allUsers, bool refreshControls)
        {
            List<GlobalType.Scheduledval> records = LoadRecords(allUsers);
            lvwSchedules.Items.Clear();
            foreach (GlobalType.Scheduledval record in records)
            {
                ListViewItem item = new ListViewItem(record.BackupsetName);
                item.SubItems.Add(record.Nexttransfer ?? string.Empty);
                item.SubItems.Add(record.username ?? string.Empty);
                lvwSchedules.Items.Add(item);
            }

            List<string> sets = new List<string>();
            if (!string.IsNullOrEmpty(CurrentUserName))
            {
                Util util = NewUtil();
                foreach (BackupSetType type in new[] { BackupSetType.Default, BackupSetType.Backup, BackupSetType.LocalBackup })
                    util.ReadXMLBackupset(CurrentUserName, ref sets, (int)type);
            }
            foreach (GlobalType.Scheduledval record in records.Where(r => string.Equals(r.username, CurrentUserName, StringComparison.OrdinalIgnoreCase)))
            {
                if (!sets.Contains(record.BackupsetName))
                    sets.Add(record.BackupsetName);
            }
            if (currentBackupsetName.Length > 0 && !sets.Contains(currentBackupsetName))
                sets.Add(currentBackupsetName);
            loading = true;
            cmbBackupset.Items.Clear();
            cmbBackupset.Items.AddRange(sets.Cast<object>().ToArray());
            loading = false;

            if (refreshControls)
            {
                Util util = NewUtil();
                string value = string.Empty;
                loading = true;
                util.ReadUserProfile(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "desktopnotify", ref value);
                chkDesktopNotify.Checked = value != "0";
                value = string.Empty;
                util.ReadUserProfile(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "MISSEDBACKUP", ref value);
                chkMissedBackup.Checked = value == "1";
                loading = false;
                SetCurrBckName();
            }
        }

        /// <summary>
        /// Shows the schedule of CurrentBackupsetName (an empty week when it has none).
        /// </summary>
        public void SetCurrBckName()
        {
            loading = true;
            try
            {
                if (currentBackupsetName.Length > 0)
                {
                    if (!cmbBackupset.Items.Contains(currentBackupsetName))
                        cmbBackupset.Items.Add(currentBackupsetName);
                    cmbBackupset.SelectedItem = currentBackupsetName;
                }
                GlobalType.Scheduledval? record = string.IsNullOrEmpty(CurrentUserName) ? null : FindRecord(currentBackupsetName);
                string frequency = record == null ? string.Empty : record.Value.Frequency ?? string.Empty;
                for (int i = 0; i < chkDays.Length; i++)
                    chkDays[i].Checked = frequency.Contains((char)('1' + i));
                chkDaily.Checked = chkDays.All(d => d.Checked);
                DateTime time;
                // The time the record runs at: its next run's (every writer's), else its own start time.
                if (record != null && (DateTime.TryParseExact(record.Value.Nexttransfer, RunFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                    || DateTime.TryParseExact(record.Value.Actualtransfer, RunFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)))
                    dtpSchTime.Value = time;
                else if (record == null)
                    dtpSchTime.Value = new SchUtil(appPath).RecommendedTimeDefault();
                string cutoff = record == null ? string.Empty : record.Value.CuttOffTime ?? string.Empty;
                chkCutoff.Checked = cutoff.Length > 0;
                if (cutoff.Length > 0 && DateTime.TryParse(cutoff, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    dtpCutoff.Value = DateTime.Today + time.TimeOfDay;
                string mail = record == null ? "0" : record.Value.mailnoti ?? "0";
                chkEmail.Checked = mail == "2" || mail == "3";
                rbnNotifyAlways_SchCtrl.Checked = mail == "3";
                rbnNotifyFailure_SchCtrl.Checked = mail != "3";
                if (record != null && !string.IsNullOrEmpty(record.Value.Mailto))
                    txtEmail.Text = record.Value.Mailto;
                bSettingsChanged = false;
            }
            finally
            {
                loading = false;
            }
        }

        private void cmbBackupset_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading || cmbBackupset.SelectedItem == null)
                return;
            currentBackupsetName = (string)cmbBackupset.SelectedItem;
            SetCurrBckName();
        }

        /// <summary>
        /// Adds the set to the choice (when missing) and shows its schedule.
        /// </summary>
        public void AddBackupsetToSchCmbbox(string backupSetName)
        {
            if (string.IsNullOrEmpty(backupSetName))
                return;
            if (!cmbBackupset.Items.Contains(backupSetName))
                cmbBackupset.Items.Add(backupSetName);
            CurrentBackupsetName = backupSetName;
        }

        /// <summary>
        /// The record of the scheduled job now running (cur_rec of the schedule file).
        /// </summary>
        private GlobalType.Scheduledval? RunningRecord()
        {
            string current = NewUtil().CustomXMLReadTagValue(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("schDataFile"), "cur_rec");
            if (string.IsNullOrEmpty(current))
                return null;
            foreach (GlobalType.Scheduledval record in LoadRecords(true))
            {
                if (record.recordno == current)
                    return record;
            }
            return null;
        }

        /// <summary>
        /// Backup set of the scheduled job now running; "" when none runs.
        /// </summary>
        public string CurrentSchBkpsetName()
        {
            GlobalType.Scheduledval? record = RunningRecord();
            return record == null ? string.Empty : record.Value.BackupsetName ?? string.Empty;
        }

        /// <summary>
        /// Account of the scheduled job now running; "" when none runs.
        /// </summary>
        public string CurrentSchUsername()
        {
            GlobalType.Scheduledval? record = RunningRecord();
            return record == null ? string.Empty : record.Value.username ?? string.Empty;
        }

        /// <summary>
        /// Whether the scheduled job now running is the given account's.
        /// </summary>
        public bool IsSchForCurrentUser(string userName)
        {
            return string.Equals(CurrentSchUsername(), userName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the account has a schedule for the set.
        /// </summary>
        public bool IsSchDataAvailable(string userName, string backupSetName)
        {
            return LoadRecords(true).Any(r => string.Equals(r.username, userName, StringComparison.OrdinalIgnoreCase) && r.BackupsetName == backupSetName && !string.IsNullOrEmpty(r.Frequency));
        }

        /// <summary>
        /// The next run of the account's schedules as the main window shows it: its date and
        /// time, "starts immediately", or MSG_NO_EVENT when nothing is scheduled. With
        /// refreshControls the tab's fields are read again too.
        /// </summary>
        public string GetNextScheduleTime(bool refreshControls)
        {
            if (refreshControls)
                ReadSchData(false, true);
            List<GlobalType.Scheduledval> records = LoadRecords(false).Where(r => !string.IsNullOrEmpty(r.Frequency)).ToList();
            if (records.Any(r => string.Equals(r.Frequency, "immediate", StringComparison.OrdinalIgnoreCase)))
                return LocalizationUtility.GetLocalizedMessage("MSG_NXT_SCHD_JOB_START_IMDTLY");
            DateTime next = DateTime.MaxValue;
            foreach (GlobalType.Scheduledval record in records)
            {
                DateTime run;
                if (DateTime.TryParseExact(record.Nexttransfer, RunFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out run) && run < next)
                    next = run;
            }
            if (next == DateTime.MaxValue)
                return LocalizationUtility.GetLocalizedMessage("MSG_NO_EVENT");
            return LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCHED") + "backup" + LocalizationUtility.GetLocalizedMessage("MSG_START_ON") + next.ToString("g", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Checks the e-mail addresses when e-mail notices are on; tells the user when they are
        /// wrong.
        /// </summary>
        public bool IfEmailValid()
        {
            if (!chkEmail.Checked)
                return true;
            if (new SchUtil(appPath).ValidateMailid(txtEmail.Text))
                return true;
            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_INVALID_EMAIL_ADDRESS"), string.Empty, MessageBoxFormButtons.OK);
            txtEmail.Focus();
            return false;
        }

        /// <summary>
        /// Writes the shown schedule of the current set: no day chosen removes the set's schedule.
        /// The notice options go to the profile. The service is told (ScheduleDataChanged) and the
        /// host shows the result (UpdateSaveStatus).
        /// </summary>
        public void SaveScheduleData()
        {
            Util util = NewUtil();
            if (util.CheckforMobileOnlyAcc(CurrentUserName))
            {
                if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY"), string.Empty, MessageBoxFormButtons.UpgradeLater) == DialogResult.Yes && SchUpgradeClick != null)
                    SchUpgradeClick();
                RaiseSaveStatus(false);
                return;
            }
            if (Util.IsServiceStopped())
            {
                if (HandleServiceStopped != null)
                    HandleServiceStopped(this, EventArgs.Empty);
                RaiseSaveStatus(false);
                return;
            }

            string ini = appPath + IBCOMMON + "\\";
            string iniFile = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            string section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            util.WriteUserProfile(ini, iniFile, section, "desktopnotify", chkDesktopNotify.Checked ? "1" : "0");
            util.WriteUserProfile(ini, iniFile, section, "MISSEDBACKUP", chkMissedBackup.Checked ? "1" : "0");

            SchBackup schBackup = new SchBackup(appPath, exePath);
            GlobalType.Scheduledval? existing = FindRecord(currentBackupsetName);
            string deleted = string.Empty;
            string saved = string.Empty;
            string days = string.Join(",", Enumerable.Range(1, 7).Where(d => chkDays[d - 1].Checked).Select(d => d.ToString(CultureInfo.InvariantCulture)));
            if (days.Length == 0)
            {
                if (existing != null)
                {
                    Util.BuildRemoteManageXMLOutput(existing.Value, ref deleted);
                    schBackup.WriteSchData(existing.Value, CurrentUserName, true, false, false);
                }
            }
            else
            {
                GlobalType.Scheduledval record = existing ?? NewRecord(util);
                DateTime time = DateTime.Today + dtpSchTime.Value.TimeOfDay;
                record.BackupsetName = currentBackupsetName;
                record.username = CurrentUserName;
                record.Frequency = days.Replace(",", string.Empty);
                record.Actualtransfer = time.ToString(RunFormat, CultureInfo.InvariantCulture);
                record.Nexttransfer = new SchUtil(appPath).pSch_Build_Date(days, DateTime.Now, time);
                record.CuttOffTime = chkCutoff.Checked ? dtpCutoff.Value.ToString("H:mm:ss", CultureInfo.InvariantCulture) : string.Empty;
                record.mailnoti = chkEmail.Checked ? (rbnNotifyAlways_SchCtrl.Checked ? "3" : "2") : "0";
                record.Mailto = chkEmail.Checked ? txtEmail.Text.Trim() : string.Empty;
                record.ProfileUser = Util.StripSpecialChars(Util.GetCurrentProfilename());
                schBackup.WriteSchData(record, CurrentUserName);
                Util.BuildRemoteManageXMLOutput(record, ref saved);
            }
            bSettingsChanged = false;
            ReadSchData(false, false);
            if (ScheduleDataChanged != null)
                ScheduleDataChanged(string.Empty, saved, deleted);
            RaiseSaveStatus(true);
        }

        /// <summary>
        /// A new record for the current set: the next free record number, mirroring as the
        /// account's MIRROR setting says (on unless "0").
        /// </summary>
        private GlobalType.Scheduledval NewRecord(Util util)
        {
            string mirror = string.Empty;
            util.ReadUserProfile(appPath + IBCOMMON + "\\" + CurrentUserName + "\\", ResourceDictionary.Resources.GetResource("IBWINSERVERINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "MIRROR", ref mirror);
            GlobalType.Scheduledval record = new GlobalType.Scheduledval();
            record.recordno = new SchUtil(appPath).GetNewSchRecordNo(IBCOMMON).ToString(CultureInfo.InvariantCulture);
            record.Mirroring = mirror == "0" ? "0" : "1";
            record.EncOption = string.Empty;
            record.destination = string.Empty;
            record.Drive = string.Empty;
            return record;
        }

        private void RaiseSaveStatus(bool success)
        {
            if (UpdateSaveStatus != null)
                UpdateSaveStatus(this, new Util.UpdateStatusEventArgs(success));
        }

        /// <summary>
        /// Removes the current account's schedule of a set (the set was deleted).
        /// </summary>
        public void RemoveSchRecord(string backupSetName)
        {
            GlobalType.Scheduledval? existing = FindRecord(backupSetName);
            if (existing == null)
                return;
            string deleted = string.Empty;
            Util.BuildRemoteManageXMLOutput(existing.Value, ref deleted);
            new SchBackup(appPath, exePath).WriteSchData(existing.Value, CurrentUserName, true, false, false);
            if (currentBackupsetName == backupSetName)
                currentBackupsetName = string.Empty;
            ReadSchData(false, true);
            if (ScheduleDataChanged != null)
                ScheduleDataChanged(string.Empty, string.Empty, deleted);
        }

        /// <summary>
        /// Moves a renamed set's schedule to its new name.
        /// </summary>
        public void RenameBckSetName(string oldName, string newName)
        {
            GlobalType.Scheduledval? existing = FindRecord(oldName);
            if (existing != null)
            {
                GlobalType.Scheduledval record = existing.Value;
                record.BackupsetName = newName;
                new SchBackup(appPath, exePath).WriteSchData(record, CurrentUserName);
            }
            if (currentBackupsetName == oldName)
                currentBackupsetName = newName;
            ReadSchData(false, true);
        }
    }
}
