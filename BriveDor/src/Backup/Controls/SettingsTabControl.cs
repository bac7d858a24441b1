/*
 * Hosts five settings tabs in one panel and switches between them with a row of picture boxes
 * tracked by selectedIndex, with a bottom bar for a backup-location name and a save button. The
 * constructor writes missing defaults to per-profile INI files through Util, and Load relays the
 * child tabs' events and fills the name box. A save writes the name first, then each tab; the name
 * step notifies the background service over TCP and, on a dedup server, updates the server from a
 * worker thread. Remote-management lock flags are parsed into one PreferencesLockSettings instance
 * that the tabs share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Backup.Properties;
using Client;
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.BackupRestore;
using GarviNix.Utility;
using GarviNix.TCP;
using UserControls.Utility;

namespace Backup.Controls
{
    /// <summary>
    /// The child tab controls own their own values. This control decides which tab is visible,
    /// combines their changed flags, and calls their save, reset, reload and lock methods in a
    /// fixed order.
    /// </summary>
    public class SettingsTabControl : UserControl
    {
        #region Private Variables

        /// <summary>
        /// IBCOMMON, IBWINIDRIVEINI, IBWINSERVERINI, ELMERAIDRIVE and BACKUP_LOCATION are filled
        /// from resources in the constructor and used in every profile path. g_strUserName names
        /// the per-user subfolder under IBCOMMON, and it is replaced by LoadPreferences and
        /// UpdatePreferencesLockSettings.
        /// </summary>
        string FILEPATHNAME = string.Empty,
		IBCOMMON = string.Empty,
		IBWINSERVERINI = string.Empty,
        IBWINIDRIVEINI = string.Empty,
		ELMERAIDRIVE = string.Empty,
		g_strUserName = string.Empty,
        BACKUP_LOCATION = string.Empty;

        
        private System.Resources.ResourceManager resourceManager = Backup.Properties.Resources.ResourceManager;
        GarviNix.Utility.Util objUtil;
        Client.Utility.GlobalOperation GlobalOp;

        /// <summary>
        /// One instance is created with the field so it already exists when InitializeComponent
        /// hands it to generalSettings. UpdatePreferencesLockSettings changes it in place, so every
        /// tab holding it sees the new flags.
        /// </summary>
        UserControls.PreferencesLockSettings prefLockSettings_Instance = new UserControls.PreferencesLockSettings();

        /// <summary>
        /// Holds the name as last loaded or saved. It is the baseline for change detection, for
        /// reset through bSettingsChanged, and for the old-versus-new comparison in SaveMPCName.
        /// </summary>
        string MPCNAME = "";
        /// <summary>
        /// Holds the result of the last read of bSettingsChanged or the last value assigned to it.
        /// It is not updated as the user edits.
        /// </summary>
        bool bsettingschanged = false;
        ToolTip toolTip1;

        #endregion

        /// <summary>
        /// Tab index from 1 to 5, starting on general. The tab click handlers and RefreshSettings
        /// use it.
        /// </summary>
        public int selectedIndex = 1;

        /// <summary>
        /// Read only by UpdatePreferencesLockSettings, which copies it into g_strUserName.
        /// </summary>
        public string CurrentUserName { get; set; }

        /// <summary>
        /// Carries the exclusion tab's flag for whether a backup is running, passed on unchanged by
        /// ExclusionSetting_ExcludeListChanged.
        /// </summary>
        public delegate void ExcludeListChangedDelegate(bool isBackupRunning);

        public event EventHandler LanguageChanged;
        /// <summary>
        /// Raised by the save button with false before saving and true after a successful save.
        /// </summary>
        public event EventHandler<Util.UpdateStatusEventArgs> UpdateSaveStatus;
        /// <summary>
        /// Raised from the worker thread in UpdateMPCinServer, so handlers that touch UI controls
        /// must marshal to the UI thread.
        /// </summary>
        public event EventHandler NickNameUpdated;
        public event ExcludeListChangedDelegate ExcludeListChanged;

        /// <summary>
        /// The order matters: InitializeComponent creates the child controls, the resource names
        /// are read next, and objUtil is built only after them. Every profile read and write below
        /// depends on both. showBackImage is not read here.
        /// </summary>
        public SettingsTabControl(bool showBackImage)
        {

            InitializeComponent();
            
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            BACKUP_LOCATION = ResourceDictionary.Resources.GetResource("BackupLocation");
            GlobalOp = new Client.Utility.GlobalOperation();

            LoadGeneralImages();
            selectedIndex = 1;
            // The profile name passes through StripSpecialChars before objUtil is built with the
            // log and executable paths.
            objUtil = new GarviNix.Utility.Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            // MultiPC is forced to "1" on every construction. The other keys below are written
            // only when missing, so existing user choices are kept.
            objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");

            string strIgnoreProtectionErrors = string.Empty;
            // IGNOREPROTECTIONERRORS defaults to "1" only when the key is missing or empty, so a
            // saved "0" is kept.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref strIgnoreProtectionErrors);
            if (string.IsNullOrEmpty(strIgnoreProtectionErrors))
            {
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", "1");
            }
            string strusername = string.Empty;
            // The user name must be read before SetDefaultINIKeys runs, because that method builds
            // the per-user server INI path from g_strUserName.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strusername);
            g_strUserName = strusername;

            string strMultiEngine = string.Empty;
            // MULTIENGINE follows the same write-if-missing rule, with "1" as its default.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref strMultiEngine);

            if (string.IsNullOrEmpty(strMultiEngine))
            {
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", "1");
            }

            string isCompressionEnabled = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref isCompressionEnabled);

            // A missing COMP key is taken to mean a fresh profile, so all defaults are written at
            // once.
            if (string.IsNullOrEmpty(isCompressionEnabled))
            {
                this.SetDefaultINIKeys();
            }
            // The control always opens on the general tab, which matches selectedIndex = 1 and the
            // images set by LoadGeneralImages.
            this.SetGeneralSetVisibilty();

            // Setting AutomaticDelay first sets every delay from it. The explicit values after it
            // then override those delays, so a tip appears after 200 ms and stays for 30 s.
            toolTip1 = new ToolTip();
            toolTip1.AutomaticDelay = 3000;
            toolTip1.AutoPopDelay = 30000;
            toolTip1.InitialDelay = 200;
            toolTip1.IsBalloon = true;
            toolTip1.ReshowDelay = 200;
            toolTip1.ShowAlways = true;
        }

        /// <summary>
        /// The getter reads the textbox state directly, so the property and the box can never
        /// disagree.
        /// </summary>
        public bool IsMPCEditable
        {
            get
            {
                return !txtMPCName.ReadOnly;
            }
            set
            {
                // Setting the value to false makes the name read-only and grey. In that state
                // SaveMPCName writes the text to a file instead of updating the service.
                if (txtMPCName.ReadOnly != !value)
                {
                    this.txtMPCName.ReadOnly = !value; 
                }

                if (value)
                {
                    this.txtMPCName.ForeColor = Color.Black;
                }
                else
                {
                    this.txtMPCName.ForeColor = Color.Gray;
                }
            }
        }

        /// <summary>
        /// A caller that saves should set this to true or leave it alone, because setting false
        /// reverts every tab to its stored values.
        /// </summary>
        public bool bSettingsChanged
        {
            get
            {
                // Reading this property recomputes the flag from every child tab and the name box,
                // and caches the result. Setting it to false discards unsaved edits in all tabs
                // and restores the last saved name.
                return bsettingschanged = IsSettingsChanged();
            }
            set
            {
                bsettingschanged = value;
                if (!bsettingschanged)
                {
                    this.generalSettings.ResetValues();
                    this.exclusionSetting.ResetLists();
                    this.archiveCleanupSetting.ResetValues();
                    this.mapDriveSettings.ResetValues();
                    this.throttleSettings.ResetValues();
                    txtMPCName.Text = MPCNAME;
                }
            }
        }

        public event EventHandler VerifySelectionNowClicked = null;

        /// <summary>
        /// Raises the event with this control as sender. The event is reached only through
        /// GeneralSettings_VerifySelectionNowClicked.
        /// </summary>
        private void OnVerifySelectionNowClicked(EventArgs e)
        {
            if (VerifySelectionNowClicked != null)
                VerifySelectionNowClicked(this, e);
        }

        public event EventHandler OnOptimizeCPUSelectedEvent = null;
        /// <summary>
        /// Raised when the general tab reports that the optimize-CPU option was selected, with this
        /// control as sender.
        /// </summary>
        private void OnOptimizeCPUSelected(EventArgs e)
        {
            if (OnOptimizeCPUSelectedEvent != null)
                OnOptimizeCPUSelectedEvent(this, e);
        }

        #region GENERAL METHODS

        /// <summary>
        /// Each Load*Images method gives the selected tab its "_02" image, gives the other four
        /// their "_01" image and hides the arrow. The other four methods differ only in which tab
        /// gets "_02".
        /// </summary>
        private void LoadGeneralImages()
        {
            pictArrow.Image = global::Backup.Properties.Resources.backArrow_disk_01;
            pictArrow.Visible = false;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_02;
            pictExclude.Image = global::Backup.Properties.Resources.ide_tabExclusions_01;
            pictArchive.Image = global::Backup.Properties.Resources.ide_tabArchiveCleanup_01;
            pictthrottle.Image = global::Backup.Properties.Resources.ide_tabThrottle_01;
            pictmapdrive.Image = global::Backup.Properties.Resources.ide_tabmappedDrive_01;
        }
        private void LoadExcludeImages()
        {
            pictArrow.Image = global::Backup.Properties.Resources.backArrow_disk_01;
            pictArrow.Visible = false;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_01;
            pictExclude.Image = global::Backup.Properties.Resources.ide_tabExclusions_02;
            pictArchive.Image = global::Backup.Properties.Resources.ide_tabArchiveCleanup_01;
            pictthrottle.Image = global::Backup.Properties.Resources.ide_tabThrottle_01;
            pictmapdrive.Image = global::Backup.Properties.Resources.ide_tabmappedDrive_01;
        }
        private void LoadArchiveImages()
        {
            pictArrow.Image = global::Backup.Properties.Resources.backArrow_disk_01;
            pictArrow.Visible = false;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_01;
            pictExclude.Image = global::Backup.Properties.Resources.ide_tabExclusions_01;
            pictArchive.Image = global::Backup.Properties.Resources.ide_tabArchiveCleanup_02;
            pictthrottle.Image = global::Backup.Properties.Resources.ide_tabThrottle_01;
            pictmapdrive.Image = global::Backup.Properties.Resources.ide_tabmappedDrive_01;

        }
        private void LoadThrottelImages()
        {
            pictArrow.Image = global::Backup.Properties.Resources.backArrow_disk_01;
            pictArrow.Visible = false;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_01;
            pictExclude.Image = global::Backup.Properties.Resources.ide_tabExclusions_01;
            pictArchive.Image = global::Backup.Properties.Resources.ide_tabArchiveCleanup_01;
            pictthrottle.Image = global::Backup.Properties.Resources.ide_tabThrottle_02;
            pictmapdrive.Image = global::Backup.Properties.Resources.ide_tabmappedDrive_01;
        }
        private void LoadMapDriveImages()
        {
            pictArrow.Image = global::Backup.Properties.Resources.backArrow_disk_01;
            pictArrow.Visible = false;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_01;
            pictExclude.Image = global::Backup.Properties.Resources.ide_tabExclusions_01;
            pictArchive.Image = global::Backup.Properties.Resources.ide_tabArchiveCleanup_01;
            pictthrottle.Image = global::Backup.Properties.Resources.ide_tabThrottle_01;
            pictmapdrive.Image = global::Backup.Properties.Resources.ide_tabmappedDrive_02;

        }

        /// <summary>
        /// Each Set*Visibilty method shows exactly one child tab. The backup-location bar is shown
        /// only with the general tab, so the name can be edited only there. Only this variant moves
        /// focus.
        /// </summary>
        private void SetGeneralSetVisibilty()
        {
            generalSettings.Visible = true;
            exclusionSetting.Visible = false;
            archiveCleanupSetting.Visible = false;
            throttleSettings.Visible = false;
            mapDriveSettings.Visible = false;
            fpnl_BackupLocation.Visible = true;
            generalSettings.Focus();
        }

        private void SetExcludeSetVisibilty()
        {
            generalSettings.Visible = false;
            exclusionSetting.Visible = true;
            archiveCleanupSetting.Visible = false;
            throttleSettings.Visible = false;
            mapDriveSettings.Visible = false;
            this.fpnl_BackupLocation.Visible = false;

        }

        private void SetArchiveSetVisibilty()
        {
            generalSettings.Visible = false;
            exclusionSetting.Visible = false;
            archiveCleanupSetting.Visible = true;
            throttleSettings.Visible = false;
            mapDriveSettings.Visible = false;
            this.fpnl_BackupLocation.Visible = false;
        }
        private void SetThrottleSetVisibilty()
        {
            generalSettings.Visible = false;
            exclusionSetting.Visible = false;
            archiveCleanupSetting.Visible = false;
            throttleSettings.Visible = true;
            mapDriveSettings.Visible = false;
            this.fpnl_BackupLocation.Visible = false;

        }
        private void SetMapDriveSetVisibilty()
        {
            generalSettings.Visible = false;
            exclusionSetting.Visible = false;
            archiveCleanupSetting.Visible = false;
            throttleSettings.Visible = false;
            mapDriveSettings.Visible = true;
            this.fpnl_BackupLocation.Visible = false;

        }

        /// <summary>
        /// The checks run in tab order and stop at the first tab that reports a change, so later
        /// tabs' bSettingsChanged getters are not evaluated.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                if (generalSettings.bSettingsChanged)
                    return true;
                if (exclusionSetting.bSettingsChanged)
                    return true;
                if (archiveCleanupSetting.bSettingsChanged)
                    return true;
                if (throttleSettings.bSettingsChanged)
                    return true;
                if (mapDriveSettings.bSettingsChanged)
                    return true;

                // A name edit alone counts as a change, even if no tab changed. Any exception
                // while checking is treated as no change.
                if (MPCNAME != txtMPCName.Text) return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// For most keys a value is read first and written only if it is missing, so existing
        /// choices survive. Defaults: COMP 0, INC 0, UNCOMP 0, AUTOCON 1, SHUTDOWN 0, desktopnotify
        /// 1, MIRROR 1. The catch swallows any failure, so keys after a failing call may stay
        /// unwritten.
        /// </summary>
        private void SetDefaultINIKeys()
        {
            string strCompression = string.Empty;

            string strIncremental = string.Empty;
            string strUncompress = string.Empty;
            string strAutoConnect = string.Empty;
            string strEncryption = string.Empty;
            string strShutdownStatus = string.Empty;
            string strNoticVersion = string.Empty;
            try
            {
                strCompression = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strCompression);
                if (string.IsNullOrEmpty(strCompression))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", "0");

                strIncremental = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", ref strIncremental);
                if (string.IsNullOrEmpty(strIncremental))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", "0");

                strUncompress = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", ref strUncompress);
                if (string.IsNullOrEmpty(strUncompress))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", "0");

                strAutoConnect = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", ref strAutoConnect);
                if (string.IsNullOrEmpty(strAutoConnect))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", "1");

                // TempFolder, ENCON, FILEVER and DECRYPT are overwritten unconditionally, even
                // when already set.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempFolder", FILEPATHNAME + "\\IBWINTEMP");

                strEncryption = string.Empty;
                // Server-side keys live in a per-user subfolder named by g_strUserName, which the
                // constructor reads before this is called.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");

                strShutdownStatus = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref strShutdownStatus);
                if (string.IsNullOrEmpty(strShutdownStatus))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", "0");

                strNoticVersion = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref strNoticVersion);
                if (string.IsNullOrEmpty(strNoticVersion))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", "1");

                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "FILEVER", "0");
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DECRYPT", "0");

                string strMirror = string.Empty;
                // MIRROR is checked in the per-user server INI, not the common profile INI that
                // the other write-if-missing keys use.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref strMirror);
                if (string.IsNullOrEmpty(strMirror))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", "1");
            }
            catch
            { }
        }

        #endregion
        #region CUSTOM CONTROL EVENTS

        private void SettingsControl_Resize(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Child events are wired on Load, not in the constructor, and each fires the matching
        /// event of this control.
        /// </summary>
        private void SettingsControl_Load(object sender, EventArgs e)
        {
            // The save button is kept 15 px from the right edge. With a width of 688 and a 110 px
            // button, Left = 688 - 110 - 15 = 563.
            panelBottom.Width = this.Width;
            btnSaveSettings.Left = panelBottom.Width - btnSaveSettings.Width - 15;

            // The localized label is a format string, and the product name fills its placeholder.
            lblBackupLocation.Text = string.Format(LocalizationUtility.GetLocalizedMessage("LBLBACKUPLOCATION"), GarviNix.Utility.Util.ProductName);

            // The handlers are attached in Load. The child events are therefore not relayed until
            // the control has loaded.
            generalSettings.VerifySelectionNowClicked += new EventHandler(GeneralSettings_VerifySelectionNowClicked);
            generalSettings.OptimizeCPUSelectedEvent += new EventHandler(GeneralSettings_OptimizeCPUSelectedEvent);
            generalSettings.LanguageChanged += new EventHandler(GeneralSettings_LanguageChanged);

            exclusionSetting.ExcludeListChanged += new Controls.SettingsTabControls.ExclusionSettingControl.ExcludeListChangedDelegate(ExclusionSetting_ExcludeListChanged);

            // LoadPreferences runs after the wiring, so the name box gets its stored value on
            // first display.
            LoadPreferences();
        }

        /// <summary>
        /// Relays the exclusion tab's event only when a subscriber is attached. Without one the
        /// flag is dropped.
        /// </summary>
        void ExclusionSetting_ExcludeListChanged(bool isBackupRunning)
        {
            if (ExcludeListChanged != null)
                ExcludeListChanged(isBackupRunning);
        }

        void GeneralSettings_LanguageChanged(object sender, EventArgs e)
        {
            OnLanguageChanged(e);
        }
        private void OnLanguageChanged(EventArgs e)
        {
            if (LanguageChanged != null)
                LanguageChanged(this, e);
        }

        void GeneralSettings_VerifySelectionNowClicked(object sender, EventArgs e)
        {
            OnVerifySelectionNowClicked(e);
        }

        void GeneralSettings_OptimizeCPUSelectedEvent(object sender, EventArgs e)
        {
            OnOptimizeCPUSelected(e);
        }

        /// <summary>
        /// Fills the name box and its autocomplete list. Any exception is swallowed, which can
        /// leave the box and MPCNAME as they were before the call.
        /// </summary>
        private void LoadPreferences()
        {
            try
            {
                string strUserName = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                // The user name is reread here because it may have changed since construction. The
                // displayed name is then taken as the saved baseline, MPCNAME.
                g_strUserName = strUserName;
                // GetCompName maps the user name to the stored display name. MPCNAME then keeps
                // the trimmed copy of it.
                txtMPCName.Text = objUtil.GetCompName(g_strUserName);
                MPCNAME = txtMPCName.Text.Trim();
                string strMPCNames = string.Empty;
                objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames", ref strMPCNames);
                if (!string.IsNullOrEmpty(strMPCNames))
                {
                    // "PC1,,PC2" becomes ["PC1","PC2"], because empty entries are dropped. The
                    // autocomplete source is replaced only when the INI value is not empty.
                    string[] arrayMPCNames = strMPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    AutoCompleteStringCollection autoSource = new AutoCompleteStringCollection();
                    autoSource.AddRange(arrayMPCNames);
                    txtMPCName.AutoCompleteCustomSource = autoSource;
                }
            }
            catch
            { }

        }

        private void txtMPCName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only letters, digits, '_', '-' and control keys such as Backspace are accepted.
            // Other keystrokes are swallowed. The textbox uppercases input and disables shortcuts,
            // so paste cannot bypass this filter.
            e.Handled = (!(char.IsLetterOrDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar == '_' || e.KeyChar == '-'));
        }

        /// <summary>
        /// This runs on every key release, so the box is refilled as soon as the last character is
        /// deleted.
        /// </summary>
        private void txtMPCName_KeyUp(object sender, KeyEventArgs e)
        {
            // The box is never left empty. Clearing it puts the uppercase machine name back
            // immediately.
            if (txtMPCName.Text.Trim().ToUpper() == "")
                txtMPCName.Text = Environment.MachineName.ToUpper();
        }

        /// <summary>
        /// Uses the current text as the tooltip, so a name wider than the box can still be read in
        /// full.
        /// </summary>
        private void txtMPCName_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(txtMPCName, txtMPCName.Text);
        }
        #endregion

        #region CONTROLS EVENTS

        private void BtnSaveSettings_Click(object sender, EventArgs e)
        {
            // Listeners first get false to show a save in progress. They get true only after a
            // successful save, so on failure the status stays false.
            if (this.UpdateSaveStatus != null)
                this.UpdateSaveStatus(sender, new Util.UpdateStatusEventArgs(false));
            if (this.SaveSettings())
            {
                if (this.UpdateSaveStatus != null)
                    this.UpdateSaveStatus(sender, new Util.UpdateStatusEventArgs(true));
            }
        }

        /// <summary>This function has the implementation logic for saving setttings.</summary>
        /// <returns>bool</returns>
        public bool SaveSettings()
        {
            // The save order is fixed: the name first, then each tab. If any step throws, the
            // later tabs are not saved and false is returned. SaveMPCName logs its own errors and
            // does not throw.
            try
            {
                // The name is saved before any tab, so an exception in a tab save still leaves the
                // name written.
                SaveMPCName();
                this.generalSettings.SaveSettings();
                this.exclusionSetting.SaveSettings();
                this.mapDriveSettings.SaveSettings();
                this.throttleSettings.SaveSettings();
                this.archiveCleanupSetting.SaveSettings();
            }
            catch (Exception)
            {
                // False tells BtnSaveSettings_Click not to raise the success status.
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function modify the archive cleanup settings tab with values provided by remote management.
        /// </summary>
        /// <param name="content"> value to be update</param>
        public void UpdateArchiveCleanupfromRemoteManage(IDictionary<string, string> content)
        {
            try
            {
                // Errors from the archive tab are swallowed, so the caller gets no sign that an
                // update failed.
                this.archiveCleanupSetting.UpdateArchiveCleanupfromRemoteManage(content);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Saves the backup-location name and then refreshes the autocomplete history. When the box
        /// is editable, the name is stored with SetCompName and the service gets UpdateNickName.
        /// When it is read-only, the raw text is written to the BACKUP_LOCATION file. In both cases
        /// the background service then gets a RemoteManageSettingsCommand.
        /// </summary>
        private void SaveMPCName()
        {
            try
            {
                // Keeps the name from before this save, for the dedup-server comparison and the
                // isMPCNAMEChanged flag further down.
                var strMPCName = MPCNAME;

                // Leading and trailing '/' are stripped first, then whitespace, so "/PC1/ "
                // becomes "PC1". An empty result falls back to the machine name.
                string strNewMPCName = txtMPCName.Text.Trim(new char[] { '/' }).Trim().ToUpper();
                if (strNewMPCName == "")
                {
                    strNewMPCName = Environment.MachineName.ToUpper();
                }

                if (IsMPCEditable)
                {
                    // This compares the trimmed text as typed with the stored name, without the
                    // '/' stripping or empty fallback used for strNewMPCName. When they differ,
                    // both backup counters are reset to 0 before the new name is written.
                    if (!MPCNAME.Equals(txtMPCName.Text.Trim()))
                    {
                        objUtil.Write_SystemBkpRestrTrace("SaveSettings: Reset the Registry flags for EMB Incremental backup:" + g_strUserName, Util.Operation.SYSBACKUP);
                        // The two calls differ only in their second argument, and each sets a
                        // count of 0 for this user.
                        EntireMachineBackup.Instance.SetBackupCount(g_strUserName, true, 0, false);
                        EntireMachineBackup.Instance.SetBackupCount(g_strUserName, false, 0, false);
                    }

                    // The new name is stored locally before the service is told about it, so both
                    // use the same cleaned, uppercase value.
                    objUtil.SetCompName(g_strUserName, strNewMPCName, false);

                    TCPClientWrapper.Instance.SendMessage(new UpdateNickName(g_strUserName, strNewMPCName, string.Empty));

                    // MPCNAME keeps the trimmed textbox text, not strNewMPCName. So if the box is
                    // empty, MPCNAME becomes empty while the machine name is what gets saved.
                    MPCNAME = txtMPCName.Text.Trim();
                }
                else
                {
                    // The untrimmed box text is written as UTF-16 into the per-user folder, under
                    // the file name read from the BackupLocation resource.
                    objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", BACKUP_LOCATION, txtMPCName.Text, System.Text.Encoding.Unicode);
                    MPCNAME = txtMPCName.Text.Trim();
                }

                string strMPCNames = string.Empty;
                objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames", ref strMPCNames);
                // The autocomplete list is stored in the INI as one comma-separated string. Empty
                // entries are dropped on read, and the outer commas are trimmed on write, so a
                // first name does not leave a leading comma.
                var lstMPCNames = new List<string>(strMPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                // The membership check is exact and case-sensitive, which prevents duplicate
                // entries only for identical text.
                if (!(lstMPCNames.Contains(txtMPCName.Text)))
                {
                    // With an empty history and "PC1" typed, the value becomes ",PC1", which is
                    // stored as "PC1". With "PC1" stored and "PC2" typed, it becomes "PC1,PC2".
                    strMPCNames = strMPCNames + "," + txtMPCName.Text;
                    objUtil.WriteIntoIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames", strMPCNames.Trim(new char[] { ',' }));
                }
                txtMPCName.Invalidate();
                // The autocomplete source is rebuilt from the updated string so a newly added name
                // is offered without reloading.
                if (!String.IsNullOrEmpty(strMPCNames.Trim(new char[] { ',' })))
                {
                      string[] arrayMPCNames = strMPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                      AutoCompleteStringCollection autoSource = new AutoCompleteStringCollection();
                      autoSource.AddRange(arrayMPCNames);
                      txtMPCName.AutoCompleteCustomSource = autoSource;
                }
                // The list is only used for the membership check above.
                lstMPCNames.Clear();

                string strUserName = string.Empty;
                // The user name is read from the profile again here rather than taken from
                // g_strUserName, and the dedup update and service command below use this copy.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                // strMPCName holds the name from before this save, so this compares the old and
                // new names. The server update runs on a separate thread and does not block the
                // UI. Its completion event is raised from that thread, not the UI thread.
                if ((UtilDedup.Instance.IsDedupServer) && (strMPCName != MPCNAME))
                {
                    // The device path is the user's folder under the portable APPDATA path. The
                    // local DB XML is updated on the UI thread before the server update starts.
                    string devicePath = objUtil.GetPortablePath(objUtil.APPDATA_PATH) + strUserName + "\\";
                    objUtil.UpdateMPCNameInLocalDBXML(objUtil.GetDeviceInfo(strUserName).ServerRoot, devicePath, strUserName,  MPCNAME );
                    // The lambda captures strUserName from this call, but UpdateMPCinServer reads
                    // MPCNAME when it runs, so a later save can change the value it sends.
                    Thread UpdateMPCname_thread = new Thread(() => UpdateMPCinServer(strUserName));
                    UpdateMPCname_thread.Start();
                }
                // The background service is always notified, even when the name is unchanged. The
                // flag tells it whether the name actually changed.
                bool isMPCNAMEChanged = (strMPCName != MPCNAME);
                // The verify-selection value comes from the general tab at the moment of the save.
                TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(strUserName, GarviNix.Utility.Util.GetCurrentProfilename(), string.Empty, string.Empty, generalSettings.PrepareVerifySelectionValue(), isMPCNAMEChanged));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in SaveMPCName() : " + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// The bandwidth tab gets the shared lock settings first, then every tab is reloaded from
        /// storage.
        /// </summary>
        internal void LoadBandwidthSettings()
        {
            throttleSettings.LoadBandwidthSettings(prefLockSettings_Instance);
            this.RefreshSettings();
        }
        /// <summary>
        /// Sends the settings command with empty verify-selection text and the changed flag set to
        /// false. It uses g_strUserName, unlike SaveMPCName, which rereads the profile.
        /// </summary>
        internal void Launch()
        {
            TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(g_strUserName, GarviNix.Utility.Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, false));
        }

        /// <summary>
        /// readloads all the preferences after save to UI
        /// </summary>
        internal void RefreshSettings()
        {
            // Each tab is reloaded in a fixed order, and the throttle tab's Launch runs only after
            // its preferences are loaded. An exception is logged and skips the remaining loads.
            try
            {
                generalSettings.LoadPreferences();
                archiveCleanupSetting.LoadArchiveCleanupDetails();
                throttleSettings.LoadPreferences();
                mapDriveSettings.LoadMapDriveDetails();
                throttleSettings.Launch();
                exclusionSetting.LoadExcludeData();
                if (selectedIndex == 1)
                    generalSettings.Focus();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RefreshSettings: " + ex.Message);
            }
        }


        /// <summary>
        /// This method update the preferences lock settings and propagates it to the child controls
        /// Child controls check for necessary padlocks and disables/enables accordingly
        /// </summary>
        public void UpdatePreferencesLockSettings()
        {
            // CurrentUserName must be set before this call, because it replaces the stored user
            // name that later saves use to build paths.
            this.g_strUserName = CurrentUserName;
            // This call is outside the try. An exception from it leaves the method before any
            // child tab gets the lock settings.
            var lockedSettingsString = this.objUtil.GetRemoteManageLockSettings(this.g_strUserName);

            try
            {

                // The lock string is padded to at least 40 characters so every fixed index read
                // below stays in range. An empty or null value becomes all '0', meaning nothing is
                // locked. A 10-character value such as "1000000001" gains 30 trailing '0's and
                // locks only the first and tenth settings.
                if (String.IsNullOrEmpty(lockedSettingsString)) lockedSettingsString = "0000000000000000000000000000000000000000";
                else if (lockedSettingsString.Length < 40)
                {
                    // For a 38-character value, the loop runs for i = 38 and 39 and adds two '0's.
                    for (int i = lockedSettingsString.Length; i < 40; i++)
                        lockedSettingsString += "0";
                }


                // Each lock reads one fixed position, and only the character '1' locks. Any other
                // character, including a space, leaves the setting unlocked. Positions 7, 8, 10 to
                // 23, 28 and 31 to 33 are not read here.
                prefLockSettings_Instance.IsCDPLocked = lockedSettingsString[0] == '1' ? true : false;
                prefLockSettings_Instance.IsSchBkpFailureAlertLocked = lockedSettingsString[1] == '1' ? true : false;
                prefLockSettings_Instance.IsPowerOffCheckLocked = lockedSettingsString[2] == '1' ? true : false;
                prefLockSettings_Instance.IsWakeUpCheckLocked = lockedSettingsString[3] == '1' ? true : false;
                prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked = lockedSettingsString[4] == '1' ? true : false;
                prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked = lockedSettingsString[5] == '1' ? true : false;
                prefLockSettings_Instance.IsAutoPauseCheckLocked = lockedSettingsString[6] == '1' ? true : false;
                prefLockSettings_Instance.IsExcludeLocked = lockedSettingsString[9] == '1' ? true : false;
                prefLockSettings_Instance.IsFailurePercLocked = lockedSettingsString[25]== '1' ? true : false;
                prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked = lockedSettingsString[26] == '1' ? true : false;
                prefLockSettings_Instance.IsVerifyBkpSetLocked = lockedSettingsString[27] == '1' ? true : false;
                prefLockSettings_Instance.IsMissingPercLocked = (lockedSettingsString[29] == '1');
                prefLockSettings_Instance.IsUpldMultiChunksLocked = (lockedSettingsString[30] == '1');
                prefLockSettings_Instance.IsOpenFileBkpLocked = (lockedSettingsString[34] == '1');
                prefLockSettings_Instance.IsArchiveCleanupLocked = lockedSettingsString[24] == '1' ? true : false;
            }
            catch { }

            // The children are updated even if parsing threw, so they always get the shared
            // instance, possibly partly updated. mapDriveSettings is not given the lock settings.
            generalSettings.UpdatePreferencesLockSettings(prefLockSettings_Instance);
            throttleSettings.UpdatePreferencesLockSettings(prefLockSettings_Instance);
            archiveCleanupSetting.UpdatePreferencesLockSettings(prefLockSettings_Instance);
            exclusionSetting.UpdatePreferencesLockSettings(prefLockSettings_Instance);
        }


        internal void SaveCDPSettings()
        {
            generalSettings.SaveCDPSettings();
        }
        #region PICTURE CONTROL EVENTS

        private void SettingsTabControl_Resize(object sender, EventArgs e)
        {
            // The content panel is stacked between the tab strip and the bottom bar, so its height
            // is whatever remains after those two.
            flowLayoutPanel1.Location = new System.Drawing.Point(bufferedFlowLayoutPanel1.Location.X, bufferedFlowLayoutPanel1.Bottom);
            flowLayoutPanel1.Width = this.Width;
            flowLayoutPanel1.Height = this.Height - bufferedFlowLayoutPanel1.Height - panelBottom.Height;
            panelBottom.Location = new System.Drawing.Point(flowLayoutPanel1.Location.X, flowLayoutPanel1.Bottom);
            panelBottom.Width = this.Width;
        }

        private void pictGeneral_Click(object sender, EventArgs e)
        {
            // Clicking the active tab does nothing, which avoids redundant image reloads and focus
            // changes.
            if (selectedIndex == 1)
                return;
            pictGeneral.Image = global::Backup.Properties.Resources.ide_tabGeneral_02;
            selectedIndex = 1;
            SetImages();
            SetGeneralSetVisibilty();
        }

        /// <summary>
        /// selectedIndex runs from 1 to 5 for general, exclusions, archive, throttle and mapped
        /// drives. Any other value leaves the images unchanged.
        /// </summary>
        public void SetImages()
        {
            // A value outside 1 to 5 matches no case, so the images stay as they were.
            switch (selectedIndex)
            {
                case 1:
                    LoadGeneralImages();
                    break;
                case 2:
                    LoadExcludeImages();
                    break;
                case 3:
                    LoadArchiveImages();
                    break;
                case 4:
                    LoadThrottelImages();
                    break;
                case 5:
                    LoadMapDriveImages();
                    break;
            }

        }

        /// <summary>
        /// Runs on a worker thread started by SaveMPCName. BucketManagement is built with the
        /// Windows login name, while the server update uses the profile user name passed in. A
        /// failed update raises nothing.
        /// </summary>
        private void UpdateMPCinServer(string strUserName)
        {
            GarviNix.BackupRestore.BucketCreationError errorValue;
            BucketManagement oBucketMgnt = new BucketManagement(Environment.UserName);
            // This runs off the UI thread. NickNameUpdated fires only on success, with a null
            // sender and null args.
            bool bRes = oBucketMgnt.UpdateMPCName(strUserName, MPCNAME, out errorValue);
            if (bRes == true)
            {
                if (this.NickNameUpdated != null)
                    this.NickNameUpdated(null, null);
            }
        }

        /// <summary>
        /// Each tab click returns early when that tab is already selected. Otherwise it sets
        /// selectedIndex, redraws the tab strip and shows the matching child.
        /// </summary>
        private void pictExclude_Click(object sender, EventArgs e)
        {
            if (selectedIndex == 2)
                return;
            selectedIndex = 2;
            SetImages();
            SetExcludeSetVisibilty();
        }

        private void pictArchive_Click(object sender, EventArgs e)
        {
            if (selectedIndex == 3)
                return;
            selectedIndex = 3;
            SetImages();
            SetArchiveSetVisibilty();

            // The archive tab reloads its default percentage each time it is opened.
            archiveCleanupSetting.ReloadDefaultPercentageOnTabChange();
        }
        private void pictthrottle_Click(object sender, EventArgs e)
        {
            if (selectedIndex == 4)
                return;
            selectedIndex = 4;
            SetImages();
            SetThrottleSetVisibilty();
        }

        /// <summary>
        /// Index 5 belongs to the mapped-drive tab. It is the only child that
        /// UpdatePreferencesLockSettings does not reach.
        /// </summary>
        private void pictmapdrive_Click(object sender, EventArgs e)
        {
            if (selectedIndex == 5)
                return;
            selectedIndex = 5;
            SetImages();
            SetMapDriveSetVisibilty();
        }

        #endregion

        /// <summary>
        /// Passes the flag straight to the general tab.
        /// </summary>
        internal void RevertDedupChk(bool revert)
        {
            generalSettings.Revertdedupchk(revert);
        }

        #region Component Designer generated code

        /// <summary>
        /// Holds the designer's components, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel bufferedFlowLayoutPanel1;
        private System.Windows.Forms.PictureBox pictArrow;
        private System.Windows.Forms.PictureBox pictGeneral;
        private System.Windows.Forms.PictureBox pictExclude;
        private System.Windows.Forms.PictureBox pictArchive;
        private System.Windows.Forms.PictureBox pictthrottle;
        private System.Windows.Forms.PictureBox pictmapdrive;
        private System.Windows.Forms.Panel flowLayoutPanel1;
        private Backup.Controls.SettingsTabControls.GeneralSettingsControl generalSettings;
        private Backup.Controls.SettingsTabControls.ExclusionSettingControl exclusionSetting;
        /// <summary>
        /// archiveCleanupSetting is public, unlike the other tabs, so outside code can reach it
        /// directly.
        /// </summary>
        public Backup.Controls.SettingsTabControls.ArchiveCleanupControl archiveCleanupSetting;
        private Backup.Controls.SettingsTabControls.ThrottleSettingsControl throttleSettings;
        private Backup.Controls.SettingsTabControls.MapDriveSettingsControl mapDriveSettings;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.FlowLayoutPanel fpnl_BackupLocation;
        private System.Windows.Forms.Label lblBackupLocation;
        private System.Windows.Forms.TextBox txtMPCName;
        private UserControls.CustomButton btnBackupLocation;
        private System.Windows.Forms.PictureBox pictBkpLocation;
        private UserControls.CustomButton btnSaveSettings;

        /// <summary>
        /// Only the designer's components container is released here. The child controls are
        /// released through the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tab strip, the five tab controls stacked in one panel, and the bottom bar.
        /// The name box allows at most 64 characters, forces uppercase, disables shortcuts and
        /// suggests from a custom source. The location button and help picture start hidden.
        /// generalSettings gets the shared lock instance, and the Load and Resize handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.bufferedFlowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictArrow = new System.Windows.Forms.PictureBox();
            this.pictGeneral = new System.Windows.Forms.PictureBox();
            this.pictExclude = new System.Windows.Forms.PictureBox();
            this.pictArchive = new System.Windows.Forms.PictureBox();
            this.pictthrottle = new System.Windows.Forms.PictureBox();
            this.pictmapdrive = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.Panel();
            this.generalSettings = new Backup.Controls.SettingsTabControls.GeneralSettingsControl();
            this.exclusionSetting = new Backup.Controls.SettingsTabControls.ExclusionSettingControl();
            this.archiveCleanupSetting = new Backup.Controls.SettingsTabControls.ArchiveCleanupControl();
            this.throttleSettings = new Backup.Controls.SettingsTabControls.ThrottleSettingsControl();
            this.mapDriveSettings = new Backup.Controls.SettingsTabControls.MapDriveSettingsControl();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.fpnl_BackupLocation = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBackupLocation = new System.Windows.Forms.Label();
            this.txtMPCName = new System.Windows.Forms.TextBox();
            this.btnBackupLocation = new UserControls.CustomButton();
            this.pictBkpLocation = new System.Windows.Forms.PictureBox();
            this.btnSaveSettings = new UserControls.CustomButton();
            this.bufferedFlowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictArrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictGeneral)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictArchive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictthrottle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictmapdrive)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.fpnl_BackupLocation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpLocation)).BeginInit();
            this.SuspendLayout();
            // 
            // bufferedFlowLayoutPanel1
            // 
            this.bufferedFlowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictArrow);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictGeneral);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictExclude);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictArchive);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictthrottle);
            this.bufferedFlowLayoutPanel1.Controls.Add(this.pictmapdrive);
            this.bufferedFlowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.bufferedFlowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.bufferedFlowLayoutPanel1.Name = "bufferedFlowLayoutPanel1";
            this.bufferedFlowLayoutPanel1.Size = new System.Drawing.Size(685, 47);
            this.bufferedFlowLayoutPanel1.TabIndex = 0;
            // 
            // pictArrow
            // 
            this.pictArrow.Location = new System.Drawing.Point(0, 0);
            this.pictArrow.Margin = new System.Windows.Forms.Padding(0);
            this.pictArrow.Name = "pictArrow";
            this.pictArrow.Size = new System.Drawing.Size(50, 40);
            this.pictArrow.TabIndex = 119;
            this.pictArrow.TabStop = false;
            this.pictArrow.Tag = "backArrow_disk_01";
            // 
            // pictGeneral
            // 
            this.pictGeneral.Location = new System.Drawing.Point(50, 0);
            this.pictGeneral.Margin = new System.Windows.Forms.Padding(0);
            this.pictGeneral.Name = "pictGeneral";
            this.pictGeneral.Size = new System.Drawing.Size(60, 40);
            this.pictGeneral.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictGeneral.TabIndex = 119;
            this.pictGeneral.TabStop = false;
            this.pictGeneral.Tag = "backArrow_disk_01";
            this.pictGeneral.Click += new System.EventHandler(this.pictGeneral_Click);
            // 
            // pictExclude
            // 
            this.pictExclude.Location = new System.Drawing.Point(110, 0);
            this.pictExclude.Margin = new System.Windows.Forms.Padding(0);
            this.pictExclude.Name = "pictExclude";
            this.pictExclude.Size = new System.Drawing.Size(60, 40);
            this.pictExclude.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictExclude.TabIndex = 119;
            this.pictExclude.TabStop = false;
            this.pictExclude.Tag = "backArrow_disk_01";
            this.pictExclude.Click += new System.EventHandler(this.pictExclude_Click);
            // 
            // pictArchive
            // 
            this.pictArchive.Location = new System.Drawing.Point(170, 0);
            this.pictArchive.Margin = new System.Windows.Forms.Padding(0);
            this.pictArchive.Name = "pictArchive";
            this.pictArchive.Size = new System.Drawing.Size(64, 40);
            this.pictArchive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictArchive.TabIndex = 119;
            this.pictArchive.TabStop = false;
            this.pictArchive.Tag = "backArrow_disk_01";
            this.pictArchive.Click += new System.EventHandler(this.pictArchive_Click);
            // 
            // pictthrottle
            // 
            this.pictthrottle.Location = new System.Drawing.Point(234, 0);
            this.pictthrottle.Margin = new System.Windows.Forms.Padding(0);
            this.pictthrottle.Name = "pictthrottle";
            this.pictthrottle.Size = new System.Drawing.Size(64, 40);
            this.pictthrottle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictthrottle.TabIndex = 119;
            this.pictthrottle.TabStop = false;
            this.pictthrottle.Tag = "backArrow_disk_01";
            this.pictthrottle.Click += new System.EventHandler(this.pictthrottle_Click);
            // 
            // pictmapdrive
            // 
            this.pictmapdrive.Location = new System.Drawing.Point(298, 0);
            this.pictmapdrive.Margin = new System.Windows.Forms.Padding(0);
            this.pictmapdrive.Name = "pictmapdrive";
            this.pictmapdrive.Size = new System.Drawing.Size(64, 40);
            this.pictmapdrive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictmapdrive.TabIndex = 119;
            this.pictmapdrive.TabStop = false;
            this.pictmapdrive.Tag = "backArrow_disk_01";
            this.pictmapdrive.Click += new System.EventHandler(this.pictmapdrive_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.generalSettings);
            this.flowLayoutPanel1.Controls.Add(this.exclusionSetting);
            this.flowLayoutPanel1.Controls.Add(this.archiveCleanupSetting);
            this.flowLayoutPanel1.Controls.Add(this.throttleSettings);
            this.flowLayoutPanel1.Controls.Add(this.mapDriveSettings);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 61);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(682, 473);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // generalSettings
            // 
            this.generalSettings.BackColor = System.Drawing.Color.Transparent;
            this.generalSettings.bSettingsChanged = false;
            this.generalSettings.prefLockSettings_Instance = this.prefLockSettings_Instance;
            this.generalSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.generalSettings.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.generalSettings.Location = new System.Drawing.Point(0, 0);
            this.generalSettings.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.generalSettings.Name = "generalSettings";
            this.generalSettings.Size = new System.Drawing.Size(682, 473);
            this.generalSettings.TabIndex = 0;
            // 
            // exclusionSetting
            // 
            this.exclusionSetting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exclusionSetting.bSettingsChanged = false;
            this.exclusionSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exclusionSetting.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.exclusionSetting.Location = new System.Drawing.Point(0, 0);
            this.exclusionSetting.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.exclusionSetting.Name = "exclusionSetting";
            this.exclusionSetting.Size = new System.Drawing.Size(682, 473);
            this.exclusionSetting.TabIndex = 1;
            // 
            // archiveCleanupSetting
            // 
            this.archiveCleanupSetting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.archiveCleanupSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.archiveCleanupSetting.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.archiveCleanupSetting.Location = new System.Drawing.Point(0, 0);
            this.archiveCleanupSetting.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.archiveCleanupSetting.Name = "archiveCleanupSetting";
            this.archiveCleanupSetting.Size = new System.Drawing.Size(682, 473);
            this.archiveCleanupSetting.TabIndex = 2;
            // 
            // throttleSettings
            // 
            this.throttleSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.throttleSettings.bSettingsChanged = false;
            this.throttleSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.throttleSettings.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.throttleSettings.Location = new System.Drawing.Point(0, 0);
            this.throttleSettings.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.throttleSettings.Name = "throttleSettings";
            this.throttleSettings.Size = new System.Drawing.Size(682, 473);
            this.throttleSettings.TabIndex = 3;
            // 
            // mapDriveSettings
            // 
            this.mapDriveSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mapDriveSettings.bSettingsChanged = false;
            this.mapDriveSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapDriveSettings.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mapDriveSettings.Location = new System.Drawing.Point(0, 0);
            this.mapDriveSettings.Margin = new System.Windows.Forms.Padding(20, 0, 3, 3);
            this.mapDriveSettings.Name = "mapDriveSettings";
            this.mapDriveSettings.Size = new System.Drawing.Size(682, 473);
            this.mapDriveSettings.TabIndex = 5;
            // 
            // panelBottom
            // 
            this.panelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBottom.Controls.Add(this.fpnl_BackupLocation);
            this.panelBottom.Controls.Add(this.btnSaveSettings);
            this.panelBottom.Location = new System.Drawing.Point(0, 540);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(771, 36);
            this.panelBottom.TabIndex = 69;
            // 
            // fpnl_BackupLocation
            // 
            this.fpnl_BackupLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fpnl_BackupLocation.AutoSize = true;
            this.fpnl_BackupLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fpnl_BackupLocation.BackColor = System.Drawing.Color.Transparent;
            this.fpnl_BackupLocation.Controls.Add(this.lblBackupLocation);
            this.fpnl_BackupLocation.Controls.Add(this.txtMPCName);
            this.fpnl_BackupLocation.Controls.Add(this.btnBackupLocation);
            this.fpnl_BackupLocation.Controls.Add(this.pictBkpLocation);
            this.fpnl_BackupLocation.Location = new System.Drawing.Point(4, 2);
            this.fpnl_BackupLocation.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.fpnl_BackupLocation.Name = "fpnl_BackupLocation";
            this.fpnl_BackupLocation.Size = new System.Drawing.Size(480, 30);
            this.fpnl_BackupLocation.TabIndex = 66;
            // 
            // lblBackupLocation
            // 
            this.lblBackupLocation.AutoSize = true;
            this.lblBackupLocation.BackColor = System.Drawing.Color.Transparent;
            this.lblBackupLocation.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblBackupLocation.Location = new System.Drawing.Point(7, 7);
            this.lblBackupLocation.Margin = new System.Windows.Forms.Padding(7, 7, 3, 3);
            this.lblBackupLocation.Name = "lblBackupLocation";
            this.lblBackupLocation.Size = new System.Drawing.Size(217, 15);
            this.lblBackupLocation.TabIndex = 44;
            this.lblBackupLocation.Text = "Backup location on your BriveDor account";
            // 
            // txtMPCName
            // 
            this.txtMPCName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtMPCName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtMPCName.BackColor = System.Drawing.SystemColors.Window;
            this.txtMPCName.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtMPCName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtMPCName.Location = new System.Drawing.Point(230, 5);
            this.txtMPCName.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtMPCName.MaxLength = 64;
            this.txtMPCName.Name = "txtMPCName";
            this.txtMPCName.ShortcutsEnabled = false;
            this.txtMPCName.Size = new System.Drawing.Size(193, 21);
            this.txtMPCName.TabIndex = 97;
            this.txtMPCName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMPCName_KeyPress);
            this.txtMPCName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtMPCName_KeyUp);
            this.txtMPCName.MouseHover += new System.EventHandler(this.txtMPCName_MouseHover);
            // 
            // btnBackupLocation
            // 
            this.btnBackupLocation.AutoSize = true;
            this.btnBackupLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnBackupLocation.BackColor = System.Drawing.Color.Transparent;
            this.btnBackupLocation.BorderThicknes = 0;
            this.btnBackupLocation.CornerRadius.All = 4;
            this.btnBackupLocation.CornerRadius.BottomLeft = 4;
            this.btnBackupLocation.CornerRadius.BottomRight = 4;
            this.btnBackupLocation.CornerRadius.TopLeft = 4;
            this.btnBackupLocation.CornerRadius.TopRight = 4;
            this.btnBackupLocation.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnBackupLocation.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(219, 208, 121);
            this.btnBackupLocation.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(9, 114, 159);
            this.btnBackupLocation.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnBackupLocation.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnBackupLocation.CustomStyle.EndPoint1 = 0;
            this.btnBackupLocation.CustomStyle.EndPoint2 = 0;
            this.btnBackupLocation.CustomStyle.HasMultiColor = false;
            this.btnBackupLocation.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(234, 183, 28);
            this.btnBackupLocation.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
            this.btnBackupLocation.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(22, 144, 196);
            this.btnBackupLocation.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(15, 119, 177);
            this.btnBackupLocation.FlatAppearance.BorderSize = 0;
            this.btnBackupLocation.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnBackupLocation.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnBackupLocation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackupLocation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnBackupLocation.ForeColor = System.Drawing.Color.White;
            this.btnBackupLocation.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnBackupLocation.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnBackupLocation.ImageStyle.ShowImage = false;
            this.btnBackupLocation.Location = new System.Drawing.Point(426, 3);
            this.btnBackupLocation.Name = "btnBackupLocation";
            this.btnBackupLocation.Size = new System.Drawing.Size(32, 24);
            this.btnBackupLocation.TabIndex = 103;
            this.btnBackupLocation.Text = ". . .";
            this.btnBackupLocation.UseVisualStyleBackColor = false;
            this.btnBackupLocation.Visible = false;
            // 
            // pictBkpLocation
            // 
            this.pictBkpLocation.BackColor = System.Drawing.Color.Transparent;
            this.pictBkpLocation.Image = global::Backup.Properties.Resources.ide_help12_1;
            this.pictBkpLocation.Location = new System.Drawing.Point(466, 10);
            this.pictBkpLocation.Margin = new System.Windows.Forms.Padding(5, 10, 3, 3);
            this.pictBkpLocation.Name = "pictBkpLocation";
            this.pictBkpLocation.Size = new System.Drawing.Size(11, 11);
            this.pictBkpLocation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBkpLocation.TabIndex = 117;
            this.pictBkpLocation.TabStop = false;
            this.pictBkpLocation.Visible = false;
            // 
            // btnSaveSettings
            // 
            this.btnSaveSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSaveSettings.BackColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnSaveSettings.BorderThicknes = 0;
            this.btnSaveSettings.CornerRadius.All = 0;
            this.btnSaveSettings.CornerRadius.BottomLeft = 0;
            this.btnSaveSettings.CornerRadius.BottomRight = 0;
            this.btnSaveSettings.CornerRadius.TopLeft = 0;
            this.btnSaveSettings.CornerRadius.TopRight = 0;
            this.btnSaveSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSettings.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnSaveSettings.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnSaveSettings.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnSaveSettings.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnSaveSettings.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnSaveSettings.CustomStyle.EndPoint1 = 0;
            this.btnSaveSettings.CustomStyle.EndPoint2 = 0;
            this.btnSaveSettings.CustomStyle.HasMultiColor = false;
            this.btnSaveSettings.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnSaveSettings.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
            this.btnSaveSettings.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnSaveSettings.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnSaveSettings.FlatAppearance.BorderSize = 0;
            this.btnSaveSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSaveSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSaveSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSettings.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSaveSettings.ForeColor = System.Drawing.SystemColors.Window;
            this.btnSaveSettings.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnSaveSettings.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnSaveSettings.ImageStyle.ShowImage = false;
            this.btnSaveSettings.Location = new System.Drawing.Point(658, 6);
            this.btnSaveSettings.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(110, 27);
            this.btnSaveSettings.TabIndex = 67;
            this.btnSaveSettings.Text = "&Save Settings";
            this.btnSaveSettings.UseVisualStyleBackColor = false;
            this.btnSaveSettings.Click += new System.EventHandler(this.BtnSaveSettings_Click);
            // 
            // SettingsTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.bufferedFlowLayoutPanel1);
            this.Name = "SettingsTabControl";
            this.Size = new System.Drawing.Size(688, 580);
            this.Resize += new System.EventHandler(this.SettingsTabControl_Resize);
            this.Load += new System.EventHandler(this.SettingsControl_Load);
            this.bufferedFlowLayoutPanel1.ResumeLayout(false);
            this.bufferedFlowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictGeneral)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictExclude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictArchive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictthrottle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictmapdrive)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.fpnl_BackupLocation.ResumeLayout(false);
            this.fpnl_BackupLocation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBkpLocation)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
