/*
 * Windows Forms user control for the general-settings and backup-control page. The constructor
 * looks up file and section names from the resource dictionary and builds a Util helper. It then
 * seeds and records keys in the per-user INI under the common application folder, loads
 * autocomplete lists and hides the optional panels. It also subscribes to display-setting changes
 * and to TCP client messages. The value dictionaries and map lists hold a snapshot of the loaded
 * settings, which bSettingsChanged compares against and discards. The display handler and
 * UpdateEncryptionSettings rearrange controls inside the outer flow panel.
 */
using Client.Forms;
using Client.Utility;
using CustomBranding;
using CustomBranding.Common;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using LiveUsers.Shared;
using Microsoft.Win32;
using Newtonsoft.Json;
using Sync;
using Sync.common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Linq;
using UserControls.Custom;
using UserControls.Utility;

namespace UserControls {
    /// <summary>
    /// User control to show the General Settings and Backup Control data
    /// </summary>
    public partial class Settings : UserControl {
        #region Class Variable Declaration

        /// <summary>
        /// Public so the hosting form can reach it; the constructor does not assign it.
        /// </summary>
        public Client.Forms.LocalBrowse m_RemoteBrowser;
        /// <summary>
        /// This dictionary, the server one and the settings-init one are cleared together when
        /// bSettingsChanged is set to false.
        /// </summary>
        private Dictionary<string, string> BriveDorIniValues = new Dictionary<string, string>();
        private Dictionary<string, string> BriveDorServerIniValues = new Dictionary<string, string>();
        /// <summary>
        /// Unlike its neighbours this dictionary has no initializer, so it stays null until
        /// something assigns it.
        /// </summary>
        private Dictionary<string, string> dictCDPFrequencyItems;
        private Dictionary<string, string> BriveDorSettingsInitValues = new Dictionary<string, string>();
        /// <summary>
        /// The exclude dictionaries are not cleared by the bSettingsChanged setter; that setter
        /// calls ReloadExcludeItems instead.
        /// </summary>
        private Dictionary<string, bool> dictExcludeItems = new Dictionary<string, bool>();
        private Dictionary<string, bool> dictPartialExcludeFileItems = new Dictionary<string, bool>();
        private Dictionary<string, bool> dictPartialExcludeFolderItems = new Dictionary<string, bool>();
        GarviNix.Utility.Util objUtil;
        /// <summary>
        /// Assigned to UpDnNotify in the constructor, so a right-click on that control shows a menu
        /// with no items.
        /// </summary>
        ContextMenu emptyContextMenu = new ContextMenu();
        private int nDefaultCount = 0;
        /// <summary>
        /// The current and initial map-detail lists are both emptied when bSettingsChanged is set
        /// to false.
        /// </summary>
        private List<MapDetails> arrMapDetails = new List<MapDetails>();
        private List<MapDetails> arrMapInitDetails = new List<MapDetails>();
        private int IDRIVEAPPLICATION = 1;
        /// <summary>
        /// Set to GlobalOp.sEXEPath by the constructor.
        /// </summary>
        private string FILEPATHNAME = string.Empty;
        /// <summary>
        /// Folder name that the constructor joins as GlobalOp.sAppPath + IBCOMMON + "\\" to form
        /// the directory for every profile read and write.
        /// </summary>
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string OPENFILEPATH = string.Empty;
        private string EXLUDE_PARTIALFOLDERPATH = string.Empty;
        private bool _NoMirrorPath;
        /// <summary>
        /// Holds the "UserName" value read from the INI during construction, or an empty string
        /// when that key is unset.
        /// </summary>
        private string g_strUserName = string.Empty;
        private string strPortable = string.Empty;
        /// <summary>
        /// Stays empty unless the "StrPortablePath" resource returns a non-empty string.
        /// </summary>
        private string strPortablePath = string.Empty;
        private string BACKUP_LOCATION = string.Empty;
        /// <summary>
        /// Starts as "1" but is always overwritten in the constructor by the "Id" resource.
        /// </summary>
        private string AppID = "1";
        private Client.Utility.GlobalOperation GlobalOp;
        private bool isChangeLanguageLoading = false;
        private bool bLockSyncWrite = false;

        private string strSyncConfigFile = string.Empty;
        private PreferencesLockSettings prefLockSettings_Instance = new PreferencesLockSettings();
        #endregion

        #region delegate

        /// <summary>
        /// Carries a flag telling subscribers whether the exclude list changed.
        /// </summary>
        public delegate void ExcludeListChangedDelegate(bool ischanged);

        #endregion delegate

        public event EventHandler LanguageChanged;

        /// <summary>
        /// Event for Update Saving status
        /// </summary>
        public event EventHandler<GarviNix.Utility.Util.UpdateStatusEventArgs> UpdateSaveStatus;

        public event EventHandler VerifySelectionNowClicked;

        public event ExcludeListChangedDelegate ExcludeListChanged;

        public event EventHandler NickNameUpdated;

        public event EventHandler AutomaticBkpStoppedEvent;

        /// <summary>
        /// The getter is the inverse of the text box's ReadOnly flag.
        /// </summary>
        public bool IsMPCEditable {
            get {
                return !txtMPCName.ReadOnly;
            }
            set {
                // ReadOnly is flipped only when it currently equals the requested value. For
                // example, value true with ReadOnly true sets ReadOnly to false; value true with
                // ReadOnly false leaves it unchanged.
                if (txtMPCName.ReadOnly == value)
                    txtMPCName.ReadOnly = !value;

                // The colour is reapplied on every set, even when ReadOnly did not change.
                if (value)
                    txtMPCName.ForeColor = Color.Black;
                else
                    txtMPCName.ForeColor = Color.Gray;
            }
        }

        /// <summary>
        /// Every read recomputes the result through IsSettingsChanged and caches it in the backing
        /// field, so a value written earlier does not survive the next read.
        /// </summary>
        public bool bSettingsChanged {
            get {
                bsettingschanged = IsSettingsChanged();
                return bsettingschanged;
            }
            set {
                bsettingschanged = value;
                // Setting false discards the stored value snapshots and map lists, then calls
                // ReloadExcludeItems. Setting true only stores the flag.
                if (bsettingschanged == false) {
                    BriveDorSettingsInitValues.Clear();
                    BriveDorIniValues.Clear();
                    BriveDorServerIniValues.Clear();
                    arrMapDetails.Clear();
                    arrMapInitDetails.Clear();
                    ReloadExcludeItems();
                }
            }
        }

        private bool bsettingschanged;

        private string iscputhrottleenabled;

        public Settings() {
            InitializeComponent();
            // These lookups must come first because the INI file, section and folder names used by
            // every later profile call come from them.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            OPENFILEPATH = ResourceDictionary.Resources.GetResource("openfilepath");
            EXLUDE_PARTIALFOLDERPATH = ResourceDictionary.Resources.GetResource("ExclPartFldPath");
            BACKUP_LOCATION = ResourceDictionary.Resources.GetResource("BackupLocation");
            AppID = ResourceDictionary.Resources.GetResource("Id");
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            GlobalOp = new Client.Utility.GlobalOperation();
            // The Util helper is bound to the log path, the exe path and the current profile name
            // with special characters stripped.
            objUtil = new GarviNix.Utility.Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
            FILEPATHNAME = GlobalOp.sEXEPath;
            // The current sanitized profile name is written under "AppProfileUser" each time the
            // control is constructed.
            objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            string strvalue_id = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strvalue_id);

            // An empty "COMP" value makes SetDefaultINIKeys seed the default keys.
            if (String.IsNullOrEmpty(strvalue_id)) {
                SetDefaultINIKeys();
            }

            // "MultiPC" is forced to "1" on every construction. The next two keys are written only
            // when absent, so an existing value such as "0" is kept.
            objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");

            string IgnoreProtectionServerErrors = "";
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref IgnoreProtectionServerErrors);

            if (String.IsNullOrEmpty(IgnoreProtectionServerErrors)) {
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", "1");
            }

            string MultiEngineForBandwidth = "";
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref MultiEngineForBandwidth);

            if (String.IsNullOrEmpty(MultiEngineForBandwidth)) {
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", "1");
            }

            string username = "";
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
            g_strUserName = username;
            // Writes the sanitized profile name as the protection mirror path into the sync
            // configuration file derived from the stored user name.
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(username), ConfigurationKey.kProtectionMirrorPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
            strPortable = GarviNix.Utility.Util.ProductName;
            if (ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0) {
                strPortablePath = ResourceDictionary.Resources.GetResource("StrPortablePath");

            }

            // Replaces UpDnNotify's context menu with the empty one created at field
            // initialization.
            UpDnNotify.ContextMenu = emptyContextMenu;
            lblknowMore.Text = "The Continuous Data Protection feature backs up files and folders in frequent intervals, on detecting changes in the files. It is not a replacement for the schedule backup operation -  which backs up all the files in your Backup set and takes place even if you have enabled Continuous Data Protection." + "\n\n" + "Continuous Data Protection will be skipped if immediate or scheduled" + "\n" + "backup is running and resume once the ongoing backup job is complete.";

            try {
                // Wheel events on the outer panel go to pnl_MouseDown. Any exception from the
                // subscription is swallowed.
                fpnl_OuterPanel.MouseWheel += new MouseEventHandler(pnl_MouseDown);
            } catch { }

            try {
                string strMpcName = "";
                // "MPCNames" in AutoComp.ini is a comma-separated list. RemoveEmptyEntries drops
                // blanks, so "PC1,,PC2" yields two suggestions. Any failure in this block is
                // swallowed, so construction still completes without autocomplete.
                objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames", ref strMpcName);

                if (!String.IsNullOrEmpty(strMpcName)) {
                    string[] arrMpcNames = strMpcName.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    AutoCompleteStringCollection theAutoCompleteCollection = new AutoCompleteStringCollection();

                    theAutoCompleteCollection.AddRange(arrMpcNames);

                    txtMPCName.AutoCompleteCustomSource = theAutoCompleteCollection;
                }

                // The buffer is reset before reuse so an unread "MapUserName" key cannot inherit
                // the machine-name list.
                strMpcName = "";
                objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName", ref strMpcName);

                if (!String.IsNullOrEmpty(strMpcName)) {
                    string[] arrMapUserNames = strMpcName.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    AutoCompleteStringCollection autoCompleteCollection = new AutoCompleteStringCollection();

                    autoCompleteCollection.AddRange(arrMapUserNames);

                    txtMapUsername.AutoCompleteCustomSource = autoCompleteCollection;
                }

            } catch { }


            // Optional sections start hidden. The mirror and encryption panels are taken out of
            // the flow layout entirely, and only UpdateEncryptionSettings puts them back.
            pnlChooseLanguage.Visible = false;

            fpnl_OuterPanel.Controls.Remove(pnlMirrRel);
            fpnl_OuterPanel.Controls.Remove(pnlEncryption);

            fpnl_OuterPanel.Controls.Remove(pnlMirrRel);
            fpnl_OuterPanel.Controls.Remove(pnlEncryption);
            pnlExclude.Visible = false;
            pnlBWThrottle.Visible = false;
            flowPnlThrottleCPU.Visible = false;
            pnlMapped.Visible = false;

            // These labels get localized text by message key at construction.
            label4.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
            label3.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("LBLMAPDRIVESETUP");
            lblAuthentication.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("CHKAUTHENTICATION");
            label2.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("LBLEXCLTITLE");

            // Removing before adding keeps this instance subscribed to the shared TCP wrapper at
            // most once.
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
        }

        /// <summary>
        /// Rows of controls are re-chained left to right, each placed 5 pixels past the Right edge
        /// of its predecessor while keeping its own Y. The order of the statements matters because
        /// each line reads the position just set by the line before it. For example, if
        /// lblVerifyBkpSet.Right is 200, UpDownVerifySelection moves to X 205, and lblAt then
        /// follows that new Right plus 5.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e) {

            UpDownVerifySelection.Location = new Point(lblVerifyBkpSet.Right + 5, UpDownVerifySelection.Location.Y);
            lblAt.Location = new Point(UpDownVerifySelection.Right + 5, lblAt.Location.Y);
            DTPickerVerifySelection.Location = new Point(lblAt.Right + 5, DTPickerVerifySelection.Location.Y);
            lblOR.Location = new Point(DTPickerVerifySelection.Right + 5, lblOR.Location.Y);
            btn_VerifySelectionNow.Location = new Point(lblOR.Right + 5, btn_VerifySelectionNow.Location.Y);
            pictVerifyBkpSet.Location = new Point(btn_VerifySelectionNow.Right + 5, pictVerifyBkpSet.Location.Y);
            pictVerifyLock.Location = new Point(pictVerifyBkpSet.Right + 5, pictVerifyLock.Location.Y);

            // This row and the next place the failure-percentage controls after their checkboxes.
            UpDnFailPerc.Location = new Point(chkFailPerc.Right + 5, UpDnFailPerc.Location.Y);
            lblFailPerc.Location = new Point(UpDnFailPerc.Right + 5, lblFailPerc.Location.Y);
            pictFailPerc.Location = new Point(lblFailPerc.Right + 5, pictFailPerc.Location.Y);
            pictFailPercLock.Location = new Point(pictFailPerc.Right + 5, pictFailPercLock.Location.Y);
            UpDownFailPercentMissing.Location = new Point(chkFailForMissing.Right + 5, UpDownFailPercentMissing.Location.Y);
            label1.Location = new Point(UpDownFailPercentMissing.Right + 5, label1.Location.Y);
            pictFailPercentForMissing.Location = new Point(label1.Right + 5, pictFailPercentForMissing.Location.Y);
            picLockMissing.Location = new Point(pictFailPercentForMissing.Right + 5, picLockMissing.Location.Y);

            // The alert row and the single-checkbox rows below follow the same 5-pixel chaining,
            // each ending with a help or lock icon.
            UpDnNotify.Location = new Point(chk7DaysAlert.Right + 5, UpDnNotify.Location.Y);
            lblAlertMsg.Location = new Point(UpDnNotify.Right + 5, lblAlertMsg.Location.Y);
            pictAlert7days.Location = new Point(lblAlertMsg.Right + 5, pictAlert7days.Location.Y);
            pictAlertDis.Location = new Point(pictAlert7days.Right + 5, pictAlertDis.Location.Y);

            pictEnableAutoUpdate.Location = new Point(chkEnableAutoUpdate.Right + 5, pictEnableAutoUpdate.Location.Y);
            pictUpdateDis.Location = new Point(pictEnableAutoUpdate.Right + 5, pictUpdateDis.Location.Y);

            pictIgnoreErrorsHelp.Location = new Point(chkIgnoreErrors.Right + 5, pictIgnoreErrorsHelp.Location.Y);
            pictIgnoreErrorsDis.Location = new Point(pictIgnoreErrorsHelp.Right + 5, pictIgnoreErrorsDis.Location.Y);

            pictRestoreHelp.Location = new Point(chkRestoreDest.Right + 5, pictRestoreHelp.Location.Y);
            pictRestoreDis.Location = new Point(pictRestoreHelp.Right + 5, pictRestoreDis.Location.Y);

            pictShutDownDis.Location = new Point(chkshutdown.Right + 5, pictShutDownDis.Location.Y);
            pictSleepModeHelp.Location = new Point(chkSleepMode.Right + 5, pictSleepModeHelp.Location.Y);
            pictSleepModDis.Location = new Point(pictSleepModeHelp.Right + 5, pictSleepModDis.Location.Y);

            pictMultiEngineHelp.Location = new Point(chkMultiEngine.Right + 5, pictMultiEngineHelp.Location.Y);
            picMutliChunksLock.Location = new Point(pictMultiEngineHelp.Right + 5, picMutliChunksLock.Location.Y);

            pictMultiProfileHelp.Location = new Point(chkMultiProfile.Right + 5, pictMultiProfileHelp.Location.Y);
            allowCurrentProfLock.Location = new Point(pictMultiProfileHelp.Right + 5, allowCurrentProfLock.Location.Y);
        }

        /// <summary>
        /// Both panels are removed before any re-add, so each call appends them at the end of the
        /// flow panel with the mirror panel first. In a custom build the mirror panel is added and
        /// the encryption flag set. The encryption panel is added only when the user details mark
        /// an rsync user.
        /// </summary>
        private void UpdateEncryptionSettings() {
            fpnl_OuterPanel.Controls.Remove(pnlMirrRel);
            fpnl_OuterPanel.Controls.Remove(pnlEncryption);
            if (GarviNix.Utility.Util.IsCustomBuildSetup) {
                isEncryptionEnabled = true;
                fpnl_OuterPanel.Controls.Add(pnlMirrRel);
                if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser) {
                    fpnl_OuterPanel.Controls.Add(pnlEncryption);
                }
            } else {
                isEncryptionEnabled = false;
            }
        }
    }
}
