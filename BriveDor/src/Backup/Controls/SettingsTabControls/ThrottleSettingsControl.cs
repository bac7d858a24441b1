/*
 * Shows and saves upload-bandwidth and CPU-throttle settings that are stored in INI files, which
 * are read and written through Util. On Load, Launch decides whether the CPU section is visible,
 * and LoadPreferences fills the sliders and records each loaded value as a baseline. Slider and
 * switch events then stage edits into two pending dictionaries keyed by INI key name. The
 * bSettingsChanged getter compares the pending values with the baseline. SaveSettings writes
 * pending and live slider values to the profile INI and a per-user server INI, then sends a TCP
 * command when the CPU value moved. Remote lock state is read by UpdateBandWidthLockSettings and
 * applied to the controls by UpdatePreferencesLockSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GarviNix;
using GarviNix.Utility;
using GarviNix.TCP;
using System.Drawing;


namespace Backup.Controls.SettingsTabControls
{
    /// <summary>
    /// Settings page for upload bandwidth and CPU throttling. Values are staged in dictionaries
    /// while the user edits and written to the profile INI files only by SaveSettings.
    /// </summary>
    public class ThrottleSettingsControl : UserControl
    {
        /// <summary>
        /// Built in the constructor; every INI read, INI write and trace message in this control
        /// goes through it, so it must exist before any handler or load method runs.
        /// </summary>
        Util objUtil;
        /// <summary>
        /// Supplies sAppPath, the root of every INI path built here, plus the log and exe paths
        /// handed to objUtil.
        /// </summary>
        Client.Utility.GlobalOperation GlobalOp;
        /// <summary>
        /// Filled by Launch from the ISCPUTHROTTLE key and only compared against "1" there.
        /// </summary>
        String iscputhrottleenabled;
        /// <summary>
        /// Shared by every help icon and the lock icon. It is created in the constructor after
        /// InitializeComponent, so designer code never touches it.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// InitializeComponent does not assign this, so Dispose finds it null.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Values as loaded from the INI files. Change detection compares the pending values
        /// against these, and SaveSettings updates them after writing so later checks start from
        /// the saved state.
        /// </summary>
        Dictionary<string, string> BriveDorSettingsInitValues = new Dictionary<string, string>();
        /// <summary>
        /// Pending edits for the profile INI under the ELMERAIDRIVE section (AUTOPAUSECHECK,
        /// CPUTHROTTLE).
        /// </summary>
        Dictionary<string, string> BriveDorIniValues = new Dictionary<string, string>();
        /// <summary>
        /// Pending edits for the server INI, which lives in a per-user folder named by the
        /// profile's UserName value.
        /// </summary>
        Dictionary<string, string> BriveDorServerIniValues = new Dictionary<string, string>();
        string FILEPATHNAME = string.Empty;
        /// <summary>
        /// Resource-backed names resolved in the constructor. Profile paths are built as sAppPath +
        /// IBCOMMON + "\\", with IBWINIDRIVEINI as the file name and ELMERAIDRIVE as its main
        /// section.
        /// </summary>
        string IBCOMMON = string.Empty;
        /// <summary>
        /// File name of the server INI, which SaveSettings places one folder deeper, under the
        /// folder named by the profile's UserName value.
        /// </summary>
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;

        /// <summary>
        /// Backing field that is only ever written; reads go through the getter, which recomputes
        /// the value.
        /// </summary>
        bool bsettingschanged;
        /// <summary>
        /// The getter recomputes the flag from the dictionaries on every read, so a value assigned
        /// through the setter lasts only until the next get.
        /// </summary>
        public bool bSettingsChanged
        {
            get
            {
                bsettingschanged = IsSettingsChanged();
                return (bsettingschanged);
            }
            set
            {
                bsettingschanged = value;
            }
        }
        /// <summary>
        /// A key counts as changed only when it has both a pending value and a loaded value. A key
        /// that was never loaded, such as BANDWIDTH while auto-pause is on, never reports a change.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                // Bandwidth keys are looked up in the server dictionary and the auto-pause flag in
                // the profile dictionary, matching where the event handlers stage them.
                if (IsValueChanged(true, "BANDWIDTH") || IsValueChanged(true, "BANDWIDTHPAUSE") || IsValueChanged(false, "AUTOPAUSECHECK") || IsValueChanged(true, "PCNOTINUSE"))
                    return true;
                // CPUTHROTTLE is staged in the profile dictionary by the CPU slider's Scroll
                // handler.
                if (IsValueChanged(false, "CPUTHROTTLE"))
                    return true;
            }
            catch (Exception) { }
            return (false);
        }
        public ThrottleSettingsControl()
        {
            // The child controls must exist before label4's text is set below, so
            // InitializeComponent runs first.
            InitializeComponent();
            // Resolved once per instance and never changed afterwards.
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");

            GlobalOp = new Client.Utility.GlobalOperation();
            objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            // label4 is the CPU slider's caption; its designer text is replaced with the localized
            // THROTTLEVALUE message.
            label4.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");

            toolTip1 = new ToolTip();
            // AutomaticDelay is assigned first because setting it recomputes the other delays; the
            // explicit InitialDelay, AutoPopDelay and ReshowDelay below then take effect (200 ms
            // to show, 30 s visible).
            toolTip1.AutomaticDelay = 3000;
            toolTip1.AutoPopDelay = 30000;
            toolTip1.InitialDelay = 200;
            toolTip1.IsBalloon = true;
            toolTip1.ReshowDelay = 200;
            toolTip1.ShowAlways = true;
        }
        /// <summary>
        /// Clears all staged and initial values. LoadPreferences must run again before
        /// SaveSettings, because SaveSettings reads the initial CPUTHROTTLE entry by index.
        /// </summary>
        internal void ResetValues()
        {
            BriveDorSettingsInitValues.Clear();
            BriveDorIniValues.Clear();
            BriveDorServerIniValues.Clear();
        }
        /// <summary>
        /// Compares a pending value with its loaded value as a plain string comparison, so "025"
        /// and "25" count as different. The flag picks the server INI dictionary (true) or the
        /// profile INI dictionary (false).
        /// </summary>
        private bool IsValueChanged(bool bIsServerIniKey, string key)
        {
            try
            {
                if (bIsServerIniKey)
                {
                    if (BriveDorServerIniValues.ContainsKey(key) && BriveDorSettingsInitValues.ContainsKey(key))
                    {
                        // Example: a loaded "100" and a pending "60" return true; dragging back to
                        // 100 stages "100" again and returns false.
                        if (BriveDorServerIniValues[key] != BriveDorSettingsInitValues[key])
                            return true;
                        else
                            return false;
                    }
                }
                else
                {
                    if (BriveDorIniValues.ContainsKey(key) && BriveDorSettingsInitValues.ContainsKey(key))
                    {
                        if (BriveDorIniValues[key] != BriveDorSettingsInitValues[key])
                            return true;
                        else
                            return false;
                    }
                }
                // Reached when either dictionary lacks the key, for example when a slider has not
                // been moved since load.
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in IsValueChanged: " + ex.Message);
                return false;
            }
        }

        #region "Events"

        /// <summary>
        /// With auto-pause on, this slider holds the "PC in use" speed and is staged as
        /// BANDWIDTHPAUSE. With auto-pause off, it holds the single speed and is staged as
        /// BANDWIDTH.
        /// </summary>
        private void sliderBandwidth_Scroll(object sender, EventArgs e)
        {
            try
            {

                if (!chkbandwidth.Checked)
                {
                    lablBandWidth.Text = String.Format("{0}", sliderBandwidth.Value) + "%";
                    // The staged text is the slider's decimal value, for example "60", which
                    // IsValueChanged later compares as text.
                    AddToBriveDorServerIniDict("BANDWIDTH", sliderBandwidth.Value.ToString());
                    lblPause.Text = String.Format("{0}", Sliderpause.Value) + "%";

                }
                else
                {
                    // AUTOPAUSECHECK is not staged here; only Sliderpause_Scroll and the switch
                    // handler stage it.
                    AddToBriveDorServerIniDict("BANDWIDTHPAUSE", sliderBandwidth.Value.ToString());

                    lblPause.Text = String.Format("{0}", Sliderpause.Value) + "%";
                    lablBandWidth.Text = String.Format("{0}", sliderBandwidth.Value) + "%";
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.sliderBandwidth_Scroll: " + ex.Message);
            }
        }
        /// <summary>
        /// The "PC not in use" speed is staged together with the current switch state, so a save
        /// writes them as a pair.
        /// </summary>
        private void Sliderpause_Scroll(object sender, EventArgs e)
        {
            try
            {
                lblPause.Text = String.Format("{0}", Sliderpause.Value) + "%";
                // PCNOTINUSE goes to the server dictionary, while the switch state below goes to
                // the profile dictionary.
                AddToBriveDorServerIniDict("PCNOTINUSE", Sliderpause.Value.ToString());
                if (chkbandwidth.Checked)
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "1");
                else
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "0");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.Sliderpause_Scroll: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Panel heights follow the bottom of their inner flow panels plus a 5 px gap. Header icons
        /// are placed 3 px right of their labels, so they follow the label width after
        /// localisation.
        /// </summary>
        private void ThrottleSettingsControl_Resize(object sender, EventArgs e)
        {
            // The outer panel less 30 px; with the designer's 753 px outer panel this gives 723
            // px, the designer width of both panels.
            panel1.Width = fpnl_OuterPanel.Width - 30;
            // With flowLayoutPanel4 at top 42 and height 33, panel1 becomes 42 + 33 + 5 = 80 px
            // tall.
            panel1.Height = flowLayoutPanel4.Bottom + 5;

            panel2.Width = fpnl_OuterPanel.Width - 30;
            // The same rule for the CPU panel: a flow panel at top 5 with height 33 gives 5 + 33 +
            // 5 = 43 px.
            panel2.Height = flowPnlCpuThrottling.Bottom + 5;

            // Headers are pinned at (0,10) on every resize, so icon positions computed from the
            // label's Right edge stay consistent.
            lblBWThrottle.Location = new Point(0, 10);
            pictBW.Location = new Point(lblBWThrottle.Right + 3, lblBWThrottle.Location.Y);
            // The lock icon follows the help icon, which follows the header label, each 3 px
            // apart.
            pictBWDis.Location = new Point(pictBW.Right + 3, pictBW.Location.Y);

            label6.Location = new Point(0, 10);
            // The CPU help icon also sits 3 px lower than its label's top.
            pctCPUThrottle.Location = new Point(label6.Right + 3, label6.Location.Y + 3);
        }

        /// <summary>
        /// When auto-pause is locked by the administrator, the switch cannot be toggled, both
        /// sliders are disabled, the text turns grey (110,110,110) and the lock icon is shown.
        /// </summary>
        public void UpdatePreferencesLockSettings(UserControls.PreferencesLockSettings prefLockSettings_Instance)
        {
            this.chkbandwidth.AutoCheck = !prefLockSettings_Instance.IsAutoPauseCheckLocked;
            // One chained assignment gives the switch, its on/off label and, through color, the
            // four value labels below the same colour: grey when locked, black otherwise.
            var color = Lbl_OnOff_Pause.ForeColor = this.chkbandwidth.ForeColor =
                (prefLockSettings_Instance.IsAutoPauseCheckLocked ? System.Drawing.Color.FromArgb(110, 110, 110) : System.Drawing.Color.Black);
            lblBW2.ForeColor = lblBW1.ForeColor = lablBandWidth.ForeColor = lblPause.ForeColor = color;

            sliderBandwidth.Enabled = Sliderpause.Enabled = !prefLockSettings_Instance.IsAutoPauseCheckLocked;
            this.pictBWDis.Visible = prefLockSettings_Instance.IsAutoPauseCheckLocked;
        }

        /// <summary>
        /// Fills the sliders from the INI files and records the loaded values as the baseline for
        /// change detection. Convert.ToUInt16 throws on non-numeric or negative text.
        /// TrackBar.Value throws outside the slider range (1-100 for bandwidth, 20-100 for CPU).
        /// There is no try block here, so such exceptions reach the Load handler.
        /// </summary>
        public void LoadPreferences()
        {

            string returnStr = string.Empty;
            string P = string.Empty;
            int iStrData = 0;
            // The checks below treat an empty or null result as missing.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref P);
            // A missing AUTOPAUSECHECK value is treated as "0", so auto-pause is off.
            if (string.IsNullOrEmpty(P))
                P = "0";
            // The baseline holds the value after defaulting, so a missing key is recorded as "0".
            AddToBriveDorInitialSettings("AUTOPAUSECHECK", P);
            // Any value other than "1", including "0" or other text, takes the auto-pause-off
            // branch.
            if (P == "1")
            {
                // If the switch raises CheckedChanged on this assignment, as a CheckBox does, that
                // handler also stages AUTOPAUSECHECK as "1". This matches the baseline, so no
                // change is reported.
                this.chkbandwidth.Checked = true;

                returnStr = string.Empty;
                lblBW1.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("PC_IN_USE");
                Lbl_OnOff_Pause.Text = "ON";
                // In the auto-pause branch, the bandwidth slider is set from BANDWIDTH first and
                // then overwritten by BANDWIDTHPAUSE below. The slider ends up showing
                // BANDWIDTHPAUSE, and BANDWIDTH gets no baseline entry.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTH", ref returnStr);
                // A missing BANDWIDTH value in the AUTOPAUSE section defaults to 25.
                if (returnStr == "")
                    iStrData = 25;
                else
                    iStrData = Convert.ToUInt16(returnStr);
                sliderBandwidth.Value = iStrData;

                returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref returnStr);
                if (returnStr == "")
                    iStrData = 100;
                else
                    iStrData = Convert.ToUInt16(returnStr);
                sliderBandwidth.Value = Convert.ToUInt16(iStrData);
                // The baseline stores the number after conversion, so a missing key is recorded as
                // "100" and a file value of "060" is recorded as "60".
                AddToBriveDorInitialSettings("BANDWIDTHPAUSE", iStrData.ToString());

                returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref returnStr);
                if (returnStr == "")
                    iStrData = 100;
                else
                    iStrData = Convert.ToUInt16(returnStr);
                Sliderpause.Value = Convert.ToUInt16(iStrData);
                AddToBriveDorInitialSettings("PCNOTINUSE", iStrData.ToString());
            }
            else
            {
                this.chkbandwidth.Checked = false;
                Sliderpause.Visible = false;
                lblPause.Visible = false;
                lblBW2.Visible = false;
                lblBW1.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                Lbl_OnOff_Pause.Text = "OFF";

                returnStr = string.Empty;
                // Without auto-pause, the single speed is read from the main section, not from
                // AUTOPAUSE.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref returnStr);
                if (returnStr == "")
                    iStrData = 100;
                else
                    iStrData = Convert.ToUInt16(returnStr);
                // Records the raw string that was read, so an empty INI value is recorded as empty
                // rather than as the default of 100.
                AddToBriveDorInitialSettings("BANDWIDTH", returnStr);

                sliderBandwidth.Value = iStrData;
            }

            // Both labels are refreshed once after either branch, from the sliders' final values.
            lablBandWidth.Text = sliderBandwidth.Value + "%";
            lblPause.Text = Sliderpause.Value + "%";



            //CPU Throttle
            string BackupsetSelected_NYC = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", ref BackupsetSelected_NYC);
            // With no stored CPU value, the slider keeps its designer value of 100 and the
            // baseline is recorded as "100".
            if (!string.IsNullOrEmpty(BackupsetSelected_NYC))
            {
                trackBarCPUThrottle.Value = Convert.ToInt32(BackupsetSelected_NYC);
                lblThrottlePercentage.Text = String.Format("{0}", trackBarCPUThrottle.Value) + "%";
                // The raw string is kept, so a stored "50" compares equal to the "50" the CPU
                // slider stages at 50.
                AddToBriveDorInitialSettings("CPUTHROTTLE", BackupsetSelected_NYC);
            }
            else
                AddToBriveDorInitialSettings("CPUTHROTTLE", "100");
        }
        /// <summary>
        /// The CPU section is shown only when ISCPUTHROTTLE is exactly "1". An empty or any other
        /// value hides it.
        /// </summary>
        public void Launch()
        {
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", ref iscputhrottleenabled);

            // Hiding the header, the outer panel and the slider row removes the CPU section from
            // the top-down flow layout.
            if (iscputhrottleenabled == "1")
            {
                flowPnlCpuThrottling.Show();
                pnlHeader_CPUThrottle.Show();
                panel2.Show();
            }
            else
            {
                flowPnlCpuThrottling.Hide();
                pnlHeader_CPUThrottle.Hide();
                panel2.Hide();
            }
        }
        /// <summary>
        /// Adds or overwrites, so calling LoadPreferences again replaces baselines instead of
        /// throwing on a duplicate key.
        /// </summary>
        private void AddToBriveDorInitialSettings(string key, string value)
        {
            if (!BriveDorSettingsInitValues.ContainsKey(key))
                BriveDorSettingsInitValues.Add(key, value);
            else
                BriveDorSettingsInitValues[key] = value;
        }
        /// <summary>
        /// Upsert into the pending profile dictionary; the last value staged for a key wins.
        /// </summary>
        private void AddToBriveDorIniDict(string Key, string Value)
        {
            try
            {
                if (BriveDorIniValues.ContainsKey(Key))
                    BriveDorIniValues[Key] = Value;
                else
                    BriveDorIniValues.Add(Key, Value);
            }
            catch { }
        }
        /// <summary>
        /// The same upsert for keys that SaveSettings writes to the server INI.
        /// </summary>
        private void AddToBriveDorServerIniDict(string Key, string Value)
        {
            try
            {
                if (BriveDorServerIniValues.ContainsKey(Key))
                    BriveDorServerIniValues[Key] = Value;
                else
                    BriveDorServerIniValues.Add(Key, Value);
            }
            catch { }
        }
        /// <summary>
        /// Every scroll stages the new value; SaveSettings sends the TCP command only when it
        /// differs from the baseline.
        /// </summary>
        private void trackBarCPUThrottle_Scroll_1(object sender, EventArgs e)
        {
            AddToBriveDorIniDict("CPUTHROTTLE", trackBarCPUThrottle.Value.ToString());
            lblThrottlePercentage.Text = String.Format("{0}", trackBarCPUThrottle.Value) + "%";
        }
        /// <summary>
        /// Launch runs before LoadPreferences, so the CPU section's visibility is settled before
        /// its values are filled. The switch, its on/off label and the help icon are then laid out
        /// in a row, 5 px apart.
        /// </summary>
        private void ThrottleSettingsControl_Load(object sender, EventArgs e)
        {
            Launch();
            LoadPreferences();

            // Each position is computed from the previous control's Right edge, so wider localized
            // text pushes the switch, the on/off label and the icon along.
            this.chkbandwidth.Left = this.lbl_AutoPause.Right + 5;
            this.Lbl_OnOff_Pause.Left = this.chkbandwidth.Right + 5;
            this.pictAutoPause.Left = this.Lbl_OnOff_Pause.Right + 5;
            // The designer margin is (16,7,3,0); only the left edge changes here, to 19.
            panel1.Margin = new Padding(19, 7, 3, 0);
        }
        /// <summary>
        /// save settings datas in configuration files
        /// </summary>
        /// <returns> returns true when saved, false if any step failed</returns>
        public bool SaveSettings()
        {
            try
            {
                string returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref returnStr);
                bool isCpuThrottleChanged = false;
                // The CPU change is worked out before the loops below, because they overwrite the
                // baseline with the pending value. It relies on LoadPreferences having recorded
                // CPUTHROTTLE. Otherwise the indexer throws and the catch below ends the save.
                if (BriveDorIniValues.ContainsKey("CPUTHROTTLE") && BriveDorIniValues["CPUTHROTTLE"] != BriveDorSettingsInitValues["CPUTHROTTLE"])
                    isCpuThrottleChanged = true;
                // Pending profile keys (AUTOPAUSECHECK, CPUTHROTTLE) go to the ELMERAIDRIVE
                // section, and any key that has a baseline gets that baseline moved to the written
                // value.
                foreach (KeyValuePair<string, string> keyValue in BriveDorIniValues)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, keyValue.Key,
                        keyValue.Value);
                    if (BriveDorSettingsInitValues.ContainsKey(keyValue.Key.ToString()))
                        BriveDorSettingsInitValues[keyValue.Key.ToString()] = keyValue.Value;
                }
                // Bandwidth keys staged by the scroll handlers go to the server INI's ELMERAIDRIVE
                // section; the profile INI copies are written below from the live sliders.
                foreach (KeyValuePair<string, string> keyValue in BriveDorServerIniValues)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + returnStr + "\\", IBWINSERVERINI, ELMERAIDRIVE, keyValue.Key,
                       keyValue.Value);
                    // The pending dictionaries are not cleared. After a save they equal the
                    // updated baseline, so bSettingsChanged reads false until the next edit.
                    if (BriveDorSettingsInitValues.ContainsKey(keyValue.Key.ToString()))
                        BriveDorSettingsInitValues[keyValue.Key.ToString()] = keyValue.Value;
                }

                // AUTOPAUSECHECK is written again from the live switch state, so it overrides any
                // staged value written in the loop above.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", (chkbandwidth.Checked) ? "1" : "0");

                // With auto-pause on, both speeds go to the AUTOPAUSE section. Otherwise the
                // single speed goes to BANDWIDTH, and the AUTOPAUSE values are left as they were.
                if (chkbandwidth.Checked)
                {
                    // Values come from the sliders, not the dictionaries, so they are written even
                    // when no scroll event staged them.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", String.Format("{0}", Sliderpause.Value));
                    // The indexer assignment adds the key when it has no baseline yet, for example
                    // after switching auto-pause on when it was loaded as off.
                    BriveDorSettingsInitValues["PCNOTINUSE"] = Sliderpause.Value.ToString();
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", String.Format("{0}", sliderBandwidth.Value));
                    BriveDorSettingsInitValues["BANDWIDTHPAUSE"] = sliderBandwidth.Value.ToString();
                }
                else
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", String.Format("{0}", sliderBandwidth.Value));
                    // This also creates a BANDWIDTH baseline when LoadPreferences took the
                    // auto-pause branch and recorded none.
                    BriveDorSettingsInitValues["BANDWIDTH"] = sliderBandwidth.Value.ToString();
                }

                // The backup service is told about the CPU cap only when the cap differs from the
                // value loaded or last saved.
                if (isCpuThrottleChanged)
                {
                    // The command carries the slider's integer value, for example 60 for 60%.
                    TCPClientWrapper.Instance.SendMessage(new ThrottleCPUUsageCommand(trackBarCPUThrottle.Value));
                    objUtil.Write_Trace("Started Throttling CPU...");
                }
            }
            catch (Exception ex) {
                // Writes and baseline updates completed before the exception stay in effect; only
                // the remaining steps are skipped.
                objUtil.Write_Trace("Error in SaveSettings: " + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reloads the bandwidth controls from the INI files without touching the baseline
        /// dictionaries, then refreshes the lock flag. The defaults match those in LoadPreferences:
        /// 25 for BANDWIDTHPAUSE and 100 for the rest.
        /// </summary>
        public void LoadBandwidthSettings(UserControls.PreferencesLockSettings prefLockSettings_Instance)
        {
            string returnStr = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref returnStr);

            // Only "1" counts as on; empty or any other text hides the pause row.
            bool isChecked = (returnStr == "1");
            chkbandwidth.Checked = isChecked;

            Sliderpause.Visible = isChecked;
            lblPause.Visible = isChecked;
            lblBW2.Visible = isChecked;

            if (isChecked)
            {
                returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref returnStr);
                // A missing BANDWIDTHPAUSE value defaults to 25 here.
                if (returnStr == "")
                    returnStr = "25";
                sliderBandwidth.Value = Convert.ToUInt16(returnStr);

                returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref returnStr);
                if (returnStr == "")
                    returnStr = "100";
                Sliderpause.Value = Convert.ToUInt16(returnStr);

                Lbl_OnOff_Pause.Text = "ON";
            }
            else
            {
                // Only the off branch resets lblBW1's caption; the on branch keeps whatever
                // caption it already had.
                lblBW1.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                returnStr = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref returnStr);
                if (returnStr == "")
                    returnStr = "100";
                sliderBandwidth.Value = Convert.ToUInt16(returnStr);

                Lbl_OnOff_Pause.Text = "OFF";
            }

            lablBandWidth.Text = sliderBandwidth.Value + "%";
            lblPause.Text = Sliderpause.Value + "%";

            // The lock flag is refreshed after the controls are filled but not applied to them
            // here.
            UpdateBandWidthLockSettings(prefLockSettings_Instance);

        }
        /// <summary>
        /// The lock string must hold at least 22 characters. Character index 6 equal to '1' locks
        /// auto-pause. A shorter or empty string leaves the existing flag unchanged. This method
        /// only updates the flag; UpdatePreferencesLockSettings applies it to the controls.
        /// </summary>
        public void UpdateBandWidthLockSettings(UserControls.PreferencesLockSettings prefLockSettings_Instance)
        {
            string strLockSettings = string.Empty;
            // This local instance hides the field of the same name, so sUsername comes from a
            // fresh GlobalOperation.
            Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
            strLockSettings = objUtil.GetRemoteManageLockSettings(GlobalOp.sUsername);
            if (!string.IsNullOrEmpty(strLockSettings) && strLockSettings.Length >= 22)
            {
                // Example: a 22-character string whose seventh character (index 6) is '1' sets the
                // flag to true; '0' or any other character sets it to false.
                prefLockSettings_Instance.IsAutoPauseCheckLocked = ((strLockSettings[6]) == '1' ? true : false);
            }
        }
        private void pnl_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// On toggle, the sliders are refilled from the INI files rather than from staged edits, so
        /// unsaved slider moves are discarded. Only the switch state is staged.
        /// </summary>
        private void chkbandwidth_CheckedChanged(object sender, EventArgs e)
        {
            string returnStr = string.Empty;
            try
            {
                // The pause row is shown exactly when the switch is on.
                Sliderpause.Visible = (chkbandwidth.Checked);
                lblPause.Visible = (chkbandwidth.Checked);
                lblBW2.Visible = (chkbandwidth.Checked);
                if (chkbandwidth.Checked)
                {
                    lblBW1.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("PC_IN_USE");
                    Lbl_OnOff_Pause.Text = "ON";
                    returnStr = string.Empty;
                    // Turning auto-pause on loads the in-use speed from BANDWIDTHPAUSE, defaulting
                    // to 25.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref returnStr);
                    if (returnStr == "")
                        sliderBandwidth.Value = 25;
                    else
                        sliderBandwidth.Value = Convert.ToUInt16(returnStr);
                    // This is staged after the BANDWIDTHPAUSE conversion, so if that conversion
                    // throws, the switch state is not staged.
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "1");


                    returnStr = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref returnStr);
                    if (returnStr == "")
                        Sliderpause.Value = 100;
                    else
                        Sliderpause.Value = Convert.ToUInt16(returnStr);
                    // pnlBWThrottle is shown in this branch and is not hidden in the other.
                    pnlBWThrottle.Show();
                }
                else
                {

                    lblBW1.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                    Lbl_OnOff_Pause.Text = "OFF";
                    returnStr = string.Empty;
                    // Turning auto-pause off reads the single speed from the main section.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref returnStr);
                    // With no stored BANDWIDTH value, both sliders drop to 100. The pause slider
                    // is then set again from the AUTOPAUSE values below.
                    if (returnStr != "")
                        sliderBandwidth.Value = Convert.ToUInt16(returnStr);
                    else
                    {
                        sliderBandwidth.Value = 100;
                        Sliderpause.Value = 100;
                    }

                    returnStr = string.Empty;
                    // Sliderpause is set from BANDWIDTHPAUSE and then replaced by PCNOTINUSE, so
                    // the final value is PCNOTINUSE, or 100 if that is empty.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref returnStr);
                    if (returnStr == "")
                        Sliderpause.Value = 25;
                    else
                        Sliderpause.Value = Convert.ToUInt16(returnStr);

                    returnStr = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref returnStr);
                    if (returnStr == "")
                        Sliderpause.Value = 100;
                    else
                        Sliderpause.Value = Convert.ToUInt16(returnStr);
                    // This is staged last, so an exception in any read above leaves AUTOPAUSECHECK
                    // unstaged while the switch has already changed.
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "0");
                }
                // Both labels are refreshed from the sliders' final values after either branch.
                lablBandWidth.Text = sliderBandwidth.Value + "%";
                lblPause.Text = Sliderpause.Value + "%";
            }
            catch (Exception ex)
            {
                // The trace records the failure; controls set before the exception keep their new
                // values.
                objUtil.Write_Trace("Error in Settings.chkbandwidth_CheckedChanged: " + ex.Message);
            }
        }
        private void pictAutoPause_Click(object sender, EventArgs e)
        {
            // The tooltip is registered only when the icon is clicked; the 200 ms initial delay
            // then applies to later hovers.
            toolTip1.SetToolTip(pictAutoPause, TextMessages.ToolTipMessage("Preferences.chkbandwidth"));
        }
        private void HelpIcon_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// A hand cursor marks help icons as clickable; MouseLeave restores the arrow. Both set the
        /// control's own Cursor.
        /// </summary>
        private void HelpIcon_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }
        private void pctCPUThrottle_Click(object sender, EventArgs e)
        {
            // This has the same click-to-register behaviour as the auto-pause help icon, with the
            // CPU throttle message.
            toolTip1.SetToolTip(pctCPUThrottle, TextMessages.ToolTipMessage("Preferences.CPUThrottle"));
        }
        /// <summary>
        /// Shared by the lock icon's Click and MouseHover events. An empty localized message leaves
        /// any existing tooltip unchanged.
        /// </summary>
        void LockIconsClickOrHover(object sender, EventArgs e)
        {
            try
            {
                // The type check keeps the as-cast below from producing null for other senders.
                if (sender is PictureBox)
                {
                    string msg = string.Empty;
                    PictureBox _pbx = sender as PictureBox;
                    // The same localized lock message is used for every lock icon wired to this
                    // handler.
                    msg = GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                    if (!string.IsNullOrEmpty(msg))
                        toolTip1.SetToolTip(_pbx, msg);
                }
            }
            catch
            { }
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is false when this runs from a finalizer, where managed components must
            // not be touched; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fpnl_OuterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlHeader_BandWidthThrottle = new System.Windows.Forms.Panel();
            this.lblBWThrottle = new System.Windows.Forms.Label();
            this.pictBW = new System.Windows.Forms.PictureBox();
            this.pictBWDis = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBW2 = new System.Windows.Forms.Label();
            this.Sliderpause = new System.Windows.Forms.TrackBar();
            this.lblPause = new System.Windows.Forms.Label();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBW1 = new System.Windows.Forms.Label();
            this.sliderBandwidth = new System.Windows.Forms.TrackBar();
            this.lablBandWidth = new System.Windows.Forms.Label();
            this.lbl_AutoPause = new System.Windows.Forms.Label();
            this.pictAutoPause = new System.Windows.Forms.PictureBox();
            this.chkbandwidth = new UserControls.Custom.BlueThemeCustomSwitch();
            this.pnlHeader_CPUThrottle = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.pctCPUThrottle = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowPnlCpuThrottling = new System.Windows.Forms.FlowLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.trackBarCPUThrottle = new System.Windows.Forms.TrackBar();
            this.lblThrottlePercentage = new System.Windows.Forms.Label();
            this.pnlBWThrottle = new System.Windows.Forms.FlowLayoutPanel();
            this.Lbl_OnOff_Pause = new System.Windows.Forms.Label();
            this.fpnl_OuterPanel.SuspendLayout();
            this.pnlHeader_BandWidthThrottle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBWDis)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Sliderpause)).BeginInit();
            this.flowLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sliderBandwidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAutoPause)).BeginInit();
            this.pnlHeader_CPUThrottle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctCPUThrottle)).BeginInit();
            this.panel2.SuspendLayout();
            this.flowPnlCpuThrottling.SuspendLayout();
            this.pnlBWThrottle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCPUThrottle)).BeginInit();
            this.SuspendLayout();
            // 
            // fpnl_OuterPanel
            // 
            this.fpnl_OuterPanel.AutoScroll = true;
            this.fpnl_OuterPanel.BackColor = System.Drawing.Color.White;
            this.fpnl_OuterPanel.Controls.Add(this.pnlHeader_BandWidthThrottle);
            this.fpnl_OuterPanel.Controls.Add(this.panel1);
            this.fpnl_OuterPanel.Controls.Add(this.pnlBWThrottle);
            this.fpnl_OuterPanel.Controls.Add(this.pnlHeader_CPUThrottle);
            this.fpnl_OuterPanel.Controls.Add(this.panel2);
            this.fpnl_OuterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpnl_OuterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.fpnl_OuterPanel.Location = new System.Drawing.Point(0, 0);
            this.fpnl_OuterPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.fpnl_OuterPanel.Name = "fpnl_OuterPanel";
            this.fpnl_OuterPanel.Size = new System.Drawing.Size(753, 702);
            this.fpnl_OuterPanel.TabIndex = 1;
            this.fpnl_OuterPanel.WrapContents = false;
            // 
            // pnlHeader_BandWidthThrottle
            // 
            this.pnlHeader_BandWidthThrottle.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader_BandWidthThrottle.Controls.Add(this.lblBWThrottle);
            this.pnlHeader_BandWidthThrottle.Controls.Add(this.pictBW);
            this.pnlHeader_BandWidthThrottle.Controls.Add(this.pictBWDis);
            this.pnlHeader_BandWidthThrottle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeader_BandWidthThrottle.Location = new System.Drawing.Point(16, 0);
            this.pnlHeader_BandWidthThrottle.Margin = new System.Windows.Forms.Padding(16, 0, 3, 0);
            this.pnlHeader_BandWidthThrottle.Name = "pnlHeader_BandWidthThrottle";
            this.pnlHeader_BandWidthThrottle.Size = new System.Drawing.Size(723, 41);
            this.pnlHeader_BandWidthThrottle.TabIndex = 145;
            this.pnlHeader_BandWidthThrottle.Tag = "ExpandCollapse";
            // 
            // lblBWThrottle
            // 
            this.lblBWThrottle.AutoSize = true;
            this.lblBWThrottle.BackColor = System.Drawing.Color.Transparent;
            this.lblBWThrottle.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBWThrottle.Location = new System.Drawing.Point(0, 13);
            this.lblBWThrottle.Margin = new System.Windows.Forms.Padding(0, 14, 0, 0);
            this.lblBWThrottle.Name = "lblBWThrottle";
            this.lblBWThrottle.Size = new System.Drawing.Size(141, 16);
            this.lblBWThrottle.TabIndex = 45;
            this.lblBWThrottle.Text = "Bandwidth Throttle";
            // 
            // pictBW
            // 
            this.pictBW.BackColor = System.Drawing.Color.Transparent;
            this.pictBW.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictBW.Location = new System.Drawing.Point(165, 17);
            this.pictBW.Margin = new System.Windows.Forms.Padding(0, 17, 3, 3);
            this.pictBW.Name = "pictBW";
            this.pictBW.Size = new System.Drawing.Size(11, 11);
            this.pictBW.TabIndex = 48;
            this.pictBW.TabStop = false;
            this.pictBW.Visible = false;
            // 
            // pictBWDis
            // 
            this.pictBWDis.BackColor = System.Drawing.Color.Transparent;
            this.pictBWDis.Image = global::Backup.Properties.Resources.lock_icon_color;
            this.pictBWDis.Location = new System.Drawing.Point(183, 16);
            this.pictBWDis.Margin = new System.Windows.Forms.Padding(3, 16, 3, 3);
            this.pictBWDis.Name = "pictBWDis";
            this.pictBWDis.Size = new System.Drawing.Size(12, 14);
            this.pictBWDis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBWDis.TabIndex = 114;
            this.pictBWDis.TabStop = false;
            this.pictBWDis.Visible = false;
            this.pictBWDis.Click += new System.EventHandler(this.LockIconsClickOrHover);
            this.pictBWDis.MouseHover += new System.EventHandler(this.LockIconsClickOrHover);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.panel1.Controls.Add(this.flowLayoutPanel5);
            this.panel1.Controls.Add(this.flowLayoutPanel4);
            this.panel1.Controls.Add(this.lbl_AutoPause);
            this.panel1.Controls.Add(this.pictAutoPause);
            this.panel1.Controls.Add(this.chkbandwidth);
            this.panel1.Controls.Add(this.Lbl_OnOff_Pause);
            this.panel1.Location = new System.Drawing.Point(16, 48);
            this.panel1.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(723, 128);
            this.panel1.TabIndex = 127;
            this.panel1.Tag = "ExpandCollapse";
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel5.Controls.Add(this.lblBW2);
            this.flowLayoutPanel5.Controls.Add(this.Sliderpause);
            this.flowLayoutPanel5.Controls.Add(this.lblPause);
            this.flowLayoutPanel5.Location = new System.Drawing.Point(18, 81);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(438, 33);
            this.flowLayoutPanel5.TabIndex = 129;
            // 
            // lblBW2
            // 
            this.lblBW2.AutoSize = true;
            this.lblBW2.BackColor = System.Drawing.Color.Transparent;
            this.lblBW2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBW2.Location = new System.Drawing.Point(25, 5);
            this.lblBW2.Margin = new System.Windows.Forms.Padding(25, 5, 3, 0);
            this.lblBW2.Name = "lblBW2";
            this.lblBW2.Size = new System.Drawing.Size(81, 15);
            this.lblBW2.TabIndex = 40;
            this.lblBW2.Text = "PC not in use";
            this.lblBW2.Visible = false;
            // 
            // Sliderpause
            // 
            this.Sliderpause.AutoSize = false;
            this.Sliderpause.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.Sliderpause.Location = new System.Drawing.Point(112, 3);
            this.Sliderpause.Maximum = 100;
            this.Sliderpause.Minimum = 1;
            this.Sliderpause.MinimumSize = new System.Drawing.Size(0, 27);
            this.Sliderpause.Name = "Sliderpause";
            this.Sliderpause.Size = new System.Drawing.Size(278, 27);
            this.Sliderpause.TabIndex = 11;
            this.Sliderpause.TickStyle = System.Windows.Forms.TickStyle.None;
            this.Sliderpause.Value = 100;
            this.Sliderpause.Visible = false;
            this.Sliderpause.Scroll += new System.EventHandler(this.Sliderpause_Scroll);
            // 
            // lblPause
            // 
            this.lblPause.AutoSize = true;
            this.lblPause.BackColor = System.Drawing.Color.Transparent;
            this.lblPause.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPause.Location = new System.Drawing.Point(396, 7);
            this.lblPause.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblPause.Name = "lblPause";
            this.lblPause.Size = new System.Drawing.Size(39, 15);
            this.lblPause.TabIndex = 42;
            this.lblPause.Text = "100%";
            this.lblPause.Visible = false;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblBW1);
            this.flowLayoutPanel4.Controls.Add(this.sliderBandwidth);
            this.flowLayoutPanel4.Controls.Add(this.lablBandWidth);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(0, 42);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(622, 33);
            this.flowLayoutPanel4.TabIndex = 128;
            // 
            // lblBW1
            // 
            this.lblBW1.AutoSize = true;
            this.lblBW1.BackColor = System.Drawing.Color.Transparent;
            this.lblBW1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBW1.Location = new System.Drawing.Point(25, 5);
            this.lblBW1.Margin = new System.Windows.Forms.Padding(25, 5, 3, 0);
            this.lblBW1.Name = "lblBW1";
            this.lblBW1.Size = new System.Drawing.Size(61, 15);
            this.lblBW1.TabIndex = 40;
            this.lblBW1.Text = "PC in use";
            // 
            // sliderBandwidth
            // 
            this.sliderBandwidth.AutoSize = false;
            this.sliderBandwidth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.sliderBandwidth.Location = new System.Drawing.Point(92, 3);
            this.sliderBandwidth.Maximum = 100;
            this.sliderBandwidth.Minimum = 1;
            this.sliderBandwidth.MinimumSize = new System.Drawing.Size(0, 27);
            this.sliderBandwidth.Name = "sliderBandwidth";
            this.sliderBandwidth.Size = new System.Drawing.Size(278, 27);
            this.sliderBandwidth.TabIndex = 11;
            this.sliderBandwidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this.sliderBandwidth.Value = 100;
            this.sliderBandwidth.Scroll += new System.EventHandler(this.sliderBandwidth_Scroll);
            // 
            // lablBandWidth
            // 
            this.lablBandWidth.AutoSize = true;
            this.lablBandWidth.BackColor = System.Drawing.Color.Transparent;
            this.lablBandWidth.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lablBandWidth.Location = new System.Drawing.Point(376, 7);
            this.lablBandWidth.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lablBandWidth.Name = "lablBandWidth";
            this.lablBandWidth.Size = new System.Drawing.Size(39, 15);
            this.lablBandWidth.TabIndex = 42;
            this.lablBandWidth.Text = "100%";
            // 
            // lbl_AutoPause
            // 
            this.lbl_AutoPause.AutoSize = true;
            this.lbl_AutoPause.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_AutoPause.Location = new System.Drawing.Point(28, 14);
            this.lbl_AutoPause.Margin = new System.Windows.Forms.Padding(28, 0, 3, 0);
            this.lbl_AutoPause.Name = "lbl_AutoPause";
            this.lbl_AutoPause.Size = new System.Drawing.Size(72, 13);
            this.lbl_AutoPause.TabIndex = 121;
            this.lbl_AutoPause.Text = "Auto-Pause";
            // 
            // pictAutoPause
            // 
            this.pictAutoPause.BackColor = System.Drawing.Color.Transparent;
            this.pictAutoPause.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictAutoPause.Location = new System.Drawing.Point(180, 16);
            this.pictAutoPause.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pictAutoPause.Name = "pictAutoPause";
            this.pictAutoPause.Size = new System.Drawing.Size(11, 11);
            this.pictAutoPause.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictAutoPause.TabIndex = 46;
            this.pictAutoPause.TabStop = false;
            this.pictAutoPause.Click += new System.EventHandler(this.pictAutoPause_Click);
            this.pictAutoPause.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pictAutoPause.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // chkbandwidth
            // 
            this.chkbandwidth.Location = new System.Drawing.Point(101, 10);
            this.chkbandwidth.Margin = new System.Windows.Forms.Padding(8, 4, 3, 3);
            this.chkbandwidth.Name = "chkbandwidth";
            this.chkbandwidth.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.chkbandwidth.Size = new System.Drawing.Size(45, 20);
            this.chkbandwidth.TabIndex = 115;
            this.chkbandwidth.Text = "blueThemeCustomSwitch1";
            this.chkbandwidth.UseVisualStyleBackColor = true;
            this.chkbandwidth.CheckedChanged += new System.EventHandler(this.chkbandwidth_CheckedChanged);
            // 
            // pnlHeader_CPUThrottle
            // 
            this.pnlHeader_CPUThrottle.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader_CPUThrottle.Controls.Add(this.label6);
            this.pnlHeader_CPUThrottle.Controls.Add(this.pctCPUThrottle);
            this.pnlHeader_CPUThrottle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeader_CPUThrottle.Location = new System.Drawing.Point(16, 261);
            this.pnlHeader_CPUThrottle.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.pnlHeader_CPUThrottle.Name = "pnlHeader_CPUThrottle";
            this.pnlHeader_CPUThrottle.Size = new System.Drawing.Size(723, 41);
            this.pnlHeader_CPUThrottle.TabIndex = 147;
            this.pnlHeader_CPUThrottle.Tag = "ExpandCollapse";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(0, 13);
            this.label6.Margin = new System.Windows.Forms.Padding(28, 14, 0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 16);
            this.label6.TabIndex = 45;
            this.label6.Text = "CPU Throttle";
            // 
            // pctCPUThrottle
            // 
            this.pctCPUThrottle.BackColor = System.Drawing.Color.Transparent;
            this.pctCPUThrottle.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pctCPUThrottle.Location = new System.Drawing.Point(100, 16);
            this.pctCPUThrottle.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.pctCPUThrottle.Name = "pctCPUThrottle";
            this.pctCPUThrottle.Size = new System.Drawing.Size(11, 11);
            this.pctCPUThrottle.TabIndex = 49;
            this.pctCPUThrottle.TabStop = false;
            this.pctCPUThrottle.Click += new System.EventHandler(this.pctCPUThrottle_Click);
            this.pctCPUThrottle.MouseLeave += new System.EventHandler(this.HelpIcon_MouseLeave);
            this.pctCPUThrottle.MouseHover += new System.EventHandler(this.HelpIcon_MouseHover);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.panel2.Controls.Add(this.flowPnlCpuThrottling);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(16, 309);
            this.panel2.Margin = new System.Windows.Forms.Padding(16, 7, 3, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(723, 45);
            this.panel2.TabIndex = 148;
            this.panel2.Tag = "ExpandCollapse";
            // 
            // flowPnlCpuThrottling
            // 
            this.flowPnlCpuThrottling.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowPnlCpuThrottling.Controls.Add(this.label4);
            this.flowPnlCpuThrottling.Controls.Add(this.trackBarCPUThrottle);
            this.flowPnlCpuThrottling.Controls.Add(this.lblThrottlePercentage);
            this.flowPnlCpuThrottling.Location = new System.Drawing.Point(0, 5);
            this.flowPnlCpuThrottling.Name = "flowPnlCpuThrottling";
            this.flowPnlCpuThrottling.Size = new System.Drawing.Size(622, 33);
            this.flowPnlCpuThrottling.TabIndex = 128;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(25, 5);
            this.label4.Margin = new System.Windows.Forms.Padding(25, 5, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 15);
            this.label4.TabIndex = 40;
            this.label4.Text = "Throttle Value";
            // 
            // trackBarCPUThrottle
            // 
            this.trackBarCPUThrottle.AutoSize = false;
            this.trackBarCPUThrottle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.trackBarCPUThrottle.Location = new System.Drawing.Point(112, 3);
            this.trackBarCPUThrottle.Maximum = 100;
            this.trackBarCPUThrottle.Minimum = 20;
            this.trackBarCPUThrottle.MinimumSize = new System.Drawing.Size(0, 27);
            this.trackBarCPUThrottle.Name = "trackBarCPUThrottle";
            this.trackBarCPUThrottle.Size = new System.Drawing.Size(278, 27);
            this.trackBarCPUThrottle.TabIndex = 11;
            this.trackBarCPUThrottle.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarCPUThrottle.Value = 100;
            this.trackBarCPUThrottle.Scroll += new System.EventHandler(this.trackBarCPUThrottle_Scroll_1);
            // 
            // lblThrottlePercentage
            // 
            this.lblThrottlePercentage.AutoSize = true;
            this.lblThrottlePercentage.BackColor = System.Drawing.Color.Transparent;
            this.lblThrottlePercentage.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblThrottlePercentage.Location = new System.Drawing.Point(396, 7);
            this.lblThrottlePercentage.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblThrottlePercentage.Name = "lblThrottlePercentage";
            this.lblThrottlePercentage.Size = new System.Drawing.Size(39, 15);
            this.lblThrottlePercentage.TabIndex = 42;
            this.lblThrottlePercentage.Text = "100%";
            // 
            // pnlBWThrottle
            // 
            this.pnlBWThrottle.AutoSize = true;
            this.pnlBWThrottle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlBWThrottle.BackColor = System.Drawing.Color.White;
            this.pnlBWThrottle.Controls.Add(this.flowLayoutPanel4);
            this.pnlBWThrottle.Controls.Add(this.flowLayoutPanel5);
            this.pnlBWThrottle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBWThrottle.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlBWThrottle.Location = new System.Drawing.Point(16, 176);
            this.pnlBWThrottle.Margin = new System.Windows.Forms.Padding(16, 0, 3, 0);
            this.pnlBWThrottle.Name = "pnlBWThrottle";
            this.pnlBWThrottle.Size = new System.Drawing.Size(723, 78);
            this.pnlBWThrottle.TabIndex = 138;
            this.pnlBWThrottle.WrapContents = false;
            this.pnlBWThrottle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));
            this.pnlBWThrottle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnl_MouseDown);
            // 
            // Lbl_OnOff_Pause
            // 
            this.Lbl_OnOff_Pause.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Lbl_OnOff_Pause.AutoSize = true;
            this.Lbl_OnOff_Pause.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Lbl_OnOff_Pause.Location = new System.Drawing.Point(150, 14);
            this.Lbl_OnOff_Pause.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.Lbl_OnOff_Pause.Name = "Lbl_OnOff_Pause";
            this.Lbl_OnOff_Pause.Text = "OFF";
            // 
            // ThrottleSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fpnl_OuterPanel);
            this.Name = "ThrottleSettingsControl";
            this.Size = new System.Drawing.Size(753, 702);
            this.Load += new System.EventHandler(this.ThrottleSettingsControl_Load);
            this.Resize += new System.EventHandler(this.ThrottleSettingsControl_Resize);
            this.fpnl_OuterPanel.ResumeLayout(false);
            this.fpnl_OuterPanel.PerformLayout();
            this.pnlHeader_BandWidthThrottle.ResumeLayout(false);
            this.pnlHeader_BandWidthThrottle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBWDis)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.pnlBWThrottle.ResumeLayout(false);
            this.pnlBWThrottle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Sliderpause)).EndInit();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sliderBandwidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictAutoPause)).EndInit();
            this.pnlHeader_CPUThrottle.ResumeLayout(false);
            this.pnlHeader_CPUThrottle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctCPUThrottle)).EndInit();
            this.panel2.ResumeLayout(false);
            this.flowPnlCpuThrottling.ResumeLayout(false);
            this.flowPnlCpuThrottling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCPUThrottle)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel fpnl_OuterPanel;
        private System.Windows.Forms.Panel pnlHeader_BandWidthThrottle;
        private System.Windows.Forms.Label lblBWThrottle;
        private System.Windows.Forms.PictureBox pictBW;
        /// <summary>
        /// Lock icon, visible only while auto-pause is locked; both its Click and MouseHover events
        /// call LockIconsClickOrHover.
        /// </summary>
        private System.Windows.Forms.PictureBox pictBWDis;
        /// <summary>
        /// Its width and height are recomputed by the Resize handler to wrap the auto-pause row.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbl_AutoPause;
        private System.Windows.Forms.PictureBox pictAutoPause;
        /// <summary>
        /// Its Checked state decides whether SaveSettings writes the bandwidth speeds to the
        /// AUTOPAUSE section or the single BANDWIDTH key.
        /// </summary>
        private UserControls.Custom.BlueThemeCustomSwitch chkbandwidth;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Label lblBW1;
        /// <summary>
        /// Range 1-100; holds BANDWIDTHPAUSE while auto-pause is on and BANDWIDTH while it is off.
        /// </summary>
        private System.Windows.Forms.TrackBar sliderBandwidth;
        private System.Windows.Forms.Label lablBandWidth;
        private System.Windows.Forms.Panel pnlHeader_CPUThrottle;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.PictureBox pctCPUThrottle;
        /// <summary>
        /// Hidden together with the CPU header by Launch unless ISCPUTHROTTLE is "1".
        /// </summary>
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel flowPnlCpuThrottling;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Range 20-100, so the CPU cap cannot be set below 20% from this page.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarCPUThrottle;
        private System.Windows.Forms.Label lblThrottlePercentage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.Label lblBW2;
        /// <summary>
        /// Range 1-100; holds PCNOTINUSE and is visible only while auto-pause is on.
        /// </summary>
        private System.Windows.Forms.TrackBar Sliderpause;
        private System.Windows.Forms.Label lblPause;
        private System.Windows.Forms.FlowLayoutPanel pnlBWThrottle;
        private System.Windows.Forms.Label Lbl_OnOff_Pause;
    }
}
