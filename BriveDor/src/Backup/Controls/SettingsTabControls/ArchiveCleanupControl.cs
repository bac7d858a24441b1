using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.TCP;

namespace Backup.Controls.SettingsTabControls
{
    /// <summary>
    /// The archive cleanup tab: periodic cleanup on or off, how often (days) and the most of the
    /// backed-up files it may delete (percent). The values live in the user's server profile
    /// (AUTOSYNC, AutoSyncDays, AutoSyncPercent) and are told to remote management on save.
    /// </summary>
    public partial class ArchiveCleanupControl : UserControl
    {
        private GarviNix.Utility.Util objUtil;
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        /// <summary>
        /// The values as loaded or last saved, against which changes are told.
        /// </summary>
        private Dictionary<string, string> savedValues = new Dictionary<string, string>();

        public ArchiveCleanupControl()
        {
            InitializeComponent();
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            GlobalOperation globalOp = new GlobalOperation();
            objUtil = new GarviNix.Utility.Util(globalOp.sLogPath, globalOp.sEXEPath);
            for (int day = 5; day <= 30; day++)
                cmbDays.Items.Add(day.ToString());
            for (int percent = 5; percent <= 25; percent++)
                cmbPerc.Items.Add(percent + "%");
        }

        private string UserProfileFolder
        {
            get
            {
                GlobalOperation globalOp = new GlobalOperation();
                return globalOp.sAppPath + IBCOMMON + "\\" + globalOp.sUsername + "\\";
            }
        }

        private string ReadValue(string key)
        {
            string value = string.Empty;
            objUtil.ReadUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, key, ref value);
            return value.Trim();
        }

        private Dictionary<string, string> ShownValues()
        {
            return new Dictionary<string, string>
            {
                { "AUTOSYNC", chkPeriodicCleanup.Checked ? "1" : "0" },
                { "AutoSyncDays", Convert.ToString(cmbDays.SelectedItem) },
                { "AutoSyncPercent", Convert.ToString(cmbPerc.SelectedItem).TrimEnd('%') }
            };
        }

        /// <summary>
        /// Shows the stored values; without periodic cleanup the defaults are 30 days and 5%.
        /// </summary>
        public void LoadArchiveCleanupDetails()
        {
            try
            {
                bool periodic = ReadValue("AUTOSYNC") == "1";
                string days = periodic ? ReadValue("AutoSyncDays") : string.Empty;
                string percent = periodic ? ReadValue("AutoSyncPercent") : string.Empty;
                ShowValues(periodic, string.IsNullOrEmpty(days) ? "30" : days, string.IsNullOrEmpty(percent) ? "5" : percent);
                savedValues = ShownValues();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ArchiveCleanupControl.LoadArchiveCleanupDetails: " + ex.Message);
            }
        }

        private void ShowValues(bool periodic, string days, string percent)
        {
            chkPeriodicCleanup.Checked = periodic;
            cmbDays.SelectedIndex = Math.Max(0, cmbDays.FindStringExact(days));
            cmbPerc.SelectedIndex = Math.Max(0, cmbPerc.FindStringExact(percent + "%"));
            cmbDays.Enabled = cmbPerc.Enabled = periodic && chkPeriodicCleanup.Enabled;
        }

        public bool bSettingsChanged
        {
            get
            {
                if (savedValues.Count == 0)
                    return false;
                foreach (KeyValuePair<string, string> shown in ShownValues())
                {
                    if (savedValues[shown.Key] != shown.Value)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Puts back the saved values, dropping unsaved edits.
        /// </summary>
        public void ResetValues()
        {
            LoadArchiveCleanupDetails();
        }

        /// <summary>
        /// Opening the tab shows the saved values again unless there are unsaved edits.
        /// </summary>
        public void ReloadDefaultPercentageOnTabChange()
        {
            if (!bSettingsChanged)
                LoadArchiveCleanupDetails();
        }

        public void SaveSettings()
        {
            try
            {
                if (!bSettingsChanged)
                    return;
                Dictionary<string, string> values = ShownValues();
                // AUTOSYNC is written last, so days and percent are on file when it is set.
                objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", values["AutoSyncDays"]);
                objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", values["AutoSyncPercent"]);
                objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", values["AUTOSYNC"]);
                UpdatetoRemoteManage();
                savedValues = values;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ArchiveCleanupControl.SaveSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Tells remote management the saved values.
        /// </summary>
        private void UpdatetoRemoteManage()
        {
            GlobalOperation globalOp = new GlobalOperation();
            string content = string.Format("<item arch_cleanup_checked=\"{0}\" freq_days=\"{1}\" freq_percent=\"{2}\"/>", ReadValue("AUTOSYNC"), ReadValue("AutoSyncDays"), ReadValue("AutoSyncPercent"));
            TCPClientWrapper.Instance.SendMessage(new RemoteManagArchiveCleanupCommand(globalOp.sUsername, globalOp.sprofilename, content));
        }

        /// <summary>
        /// Remote management changed the settings: they are stored and shown.
        /// </summary>
        public void UpdateArchiveCleanupfromRemoteManage(IDictionary<string, string> content)
        {
            try
            {
                string value;
                if (content.TryGetValue("freq_days", out value))
                    objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", value);
                if (content.TryGetValue("freq_percent", out value))
                    objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", value);
                if (content.TryGetValue("arch_cleanup_checked", out value))
                    objUtil.WriteUserProfile(UserProfileFolder, IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", value);
                if (InvokeRequired)
                    Invoke(new MethodInvoker(LoadArchiveCleanupDetails));
                else
                    LoadArchiveCleanupDetails();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ArchiveCleanupControl.UpdateArchiveCleanupfromRemoteManage: " + ex.Message);
            }
        }

        public void UpdatePreferencesLockSettings(UserControls.PreferencesLockSettings prefLockSettings_Instance)
        {
            bool locked = prefLockSettings_Instance.IsArchiveCleanupLocked;
            chkPeriodicCleanup.Enabled = !locked;
            cmbDays.Enabled = cmbPerc.Enabled = !locked && chkPeriodicCleanup.Checked;
            pictArchiveLock.Visible = locked;
        }

        private void chkPeriodicCleanup_CheckedChanged(object sender, EventArgs e)
        {
            cmbDays.Enabled = cmbPerc.Enabled = chkPeriodicCleanup.Checked && chkPeriodicCleanup.Enabled;
        }
    }
}
