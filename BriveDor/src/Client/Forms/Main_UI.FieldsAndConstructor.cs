/*
 * Builds and wires up the main backup and restore window: the fields hold per-window state, and
 * the constructor fills them in a fixed order. It first builds the designer controls and sets the
 * icon and title. It then loads configuration strings from the application resource dictionary,
 * sets up the profile helper, culture and data migration, and reads and writes profile keys. Next
 * it subscribes the child controls' events and configures the three backup-set controls. It also
 * starts two background threads, one for machine-backup compatibility and one for CreateClient. An
 * exception outside the inner try skips every later step and is only traced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Newtonsoft.Json.Linq;

using System.Net.NetworkInformation;

using Backup;
using GarviNix;
using Backup.Forms;
using Backup.Controls;
using Client.TreeViews;
using Client.Utility;
using Client.ClientEVSOperations;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using System.ServiceProcess;
using System.Xml.Schema;
using System.Xml.XPath;

using System.Management;

using System.Globalization;
using System.Web;
using GarviNix.Utility;
using TreeView.Controls.Tree;

using Drawing = System.Drawing;
using AppResource = GarviNix.AppResource;
using System.Globalization;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace Client.Forms
{
    /// <summary>
    /// This handles the main backup/restore.
    /// </summary>
    public partial class Main_UI : Form
    {
        #region ComplexType
        /// <summary>
        /// Starts as FROM_AUTO_LOGIN_OTHERS and keeps that value until a caller sets it.
        /// </summary>
        public Client.Forms.LoginSource currentLoginSource { get; set; } = Client.Forms.LoginSource.FROM_AUTO_LOGIN_OTHERS;
        private string restorePath=string.Empty;

        #endregion ComplexType

        #region Local_Variables
        /// <summary>
        /// Holds a default value that the constructor replaces only when the PvtKeyFile resource is
        /// non-empty.
        /// </summary>
        private string PVT_KEY = "ibwtemptxt";
        /// <summary>
        /// Folder segment the constructor inserts between a base path (app, log or APPDATA) and a
        /// trailing backslash when building profile file locations; set from the IBCOMMON resource.
        /// </summary>
        private string IBCOMMON = "";

        /// <summary>
        /// These configuration names start empty and are filled from resources in the constructor;
        /// most keep their empty default when their resource is empty.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string APP_VERSION = string.Empty;
        private string SCHDATAFILE = string.Empty;
        private string BKPSETXML = string.Empty;
        private string BACKUP_LOCATION = string.Empty;
        private string APP_ID = string.Empty;
        private string IBLOCAL_PATH_FILE_NAME=string.Empty;
        private string IBID_DISKIMAGEBACKUPEXE = string.Empty;
        private string SCH_TERM_FILE = string.Empty;
        private string SCH_RESTORE_TERM_FILE = string.Empty;

        /// <summary>
        /// Base name only; the constructor appends "_" and the stripped profile name before any
        /// backup control sees it.
        /// </summary>
        private string DEFAULT_BKPSET = "Default BackupSet";
        /// <summary>
        /// Already ends in an underscore, so the constructor appends the stripped profile name
        /// directly.
        /// </summary>
        private string LOCALBKPSET_NAME = "LocalBackupSet_";
        private string strAdvBkpSetName = string.Empty;

        /// <summary>
        /// Public map from a drive key to its DriveType, shared with code outside this form.
        /// </summary>
        public Dictionary<string, DriveType> drivesInfo = new Dictionary<string, DriveType>();
        
        private string sFromTabPage = string.Empty;
        #endregion Local_Variables
        private FormWindowState LastWindowState = FormWindowState.Minimized;

        private string m_ItemCount = "";
        private string strLastHeaderText = string.Empty;
        #region private_functions

        private List<FolderSizeList> FolderDataItems = new List<FolderSizeList>();
        private Hashtable Folderpaths = new Hashtable();

        private string ServiceName = string.Empty;

        private string sPrvItem = "";

        private string g_strCmdOptions = "";
        public Hashtable Excludefolderfiles = new Hashtable();
        public List<string> Excludepartialfile = new List<string>();
        public List<string> Excludepartialfolder = new List<string>();
        private List<string> lstExcludefolderfiles = new List<string>();
        private string IDREGPATH = string.Empty;

        /// <summary>
        /// Interval is 30000 ms (30 s); the timer is only created here, and nothing in this file
        /// starts it or attaches a handler.
        /// </summary>
        System.Timers.Timer servicetestertimer = new System.Timers.Timer(30000);

        /// <summary>
        /// Interval is 20000 ms (20 s); like the timer above, it is created but not started here.
        /// </summary>
        System.Timers.Timer waittimer = new System.Timers.Timer(20000);

        List<string> serveractivecalls = new List<string>();

        string bckuprunningforprofile = string.Empty;
        string restrunningforprofile = string.Empty;
        string m_VersionFileName = string.Empty;
        #endregion private_functions

        private string m_SreachPath = "";

        #region Version_history

        string sPrevBkpset = string.Empty;

        #endregion Version_history
        private string sPrvSizeCalcBackupset = string.Empty;
        public string m_CurrentBackupSet = string.Empty;

        private string strCurLanguageCode = String.Empty;
        #region Version details
        private List<VersionDetails> VerDetailInitList = new List<VersionDetails>();
        private List<VersionDetails> VersionDetailsLst = new List<VersionDetails>();
        #endregion
        private Hashtable HASH_DUPLICATE = new Hashtable();

        private string MAPPED_DRIVE_BACKUPSET_NAME = string.Empty;

        #region MAIN_UI

        private string searchAccount = "";
        private string searchTrash = "";
        private string searchPoratble = "";
        /// <summary>
        /// Seven-day window by default; other code can change it to widen or narrow the log list.
        /// </summary>
        private int m_LogFilterDays = 7; // Restore log filter: last 7 days
        public string sOutlookExpPath = "";
        public string sOutlookPath = "";

        private string strSnapshotErrorString = string.Empty;

        #endregion MAIN_UI

        public Panel dynamicPanel = new Panel();

        public Panel DiskImageDynamicPanel = new Panel();

        #region Diskimage
        /// <summary>
        /// Created when the field is initialised, so it exists before the constructor body runs.
        /// </summary>
        public DisconnectForm disconnectForm = new DisconnectForm();
        private string TempDiskImageType = "";
        #endregion DiskImage

        #region LOC

        /// <summary>
        /// Shared lookup used by the constructor for the fallback icon, logo and tooltip images
        /// named by resource keys.
        /// </summary>
        System.Resources.ResourceManager resourceManager = Backup.Properties.Resources.ResourceManager;
        private string strResourceValue = string.Empty;
        #endregion LOC
        /// <summary>
        /// Starts at -1, which is outside any valid list index.
        /// </summary>
        private int lastSelectedIndexOfRestoreTree = -1;
        private string strDonotShowAgain = string.Empty;
        /// <summary>
        /// Starts true, so the first refresh check does not see a refresh as pending.
        /// </summary>
        private bool bRefreshCompleted = true;
        /// <summary>
        /// These three objects exist only to be locked on, one per guarded area; they are never
        /// reassigned in this file.
        /// </summary>
        private object privateKeyWindowLock = new Object();
        private object lockUpgradeObj = new Object();
        private object lockworkspaceObj = new Object();

        //Log Summary Details
        Dictionary<string, string> dictLogSummaryKeys = new Dictionary<string, string>();
        /// <summary>
        /// Created in code, not in the designer, and not yet bound to any control here.
        /// </summary>
        private System.Windows.Forms.ToolTip LabelToolTip = new System.Windows.Forms.ToolTip();
        private System.Windows.Forms.Timer timer_UpdateSaveStatus = new System.Windows.Forms.Timer();


        List<ComboBoxItemDeviceID> lstTmpdeviceIDNodes = new List<ComboBoxItemDeviceID>();
        #region Variable_Handle_WorkArea_Changes
        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the primary screen's
        /// working area at the time the form is constructed. For example, a 1920x1040 work area at
        /// (0,0) gives Left 0, Top 0, Height 1040, width 1920.
        /// </summary>
        int prevWorkareaLeft = Screen.PrimaryScreen.WorkingArea.Left;
        int prevWorkareaTop = Screen.PrimaryScreen.WorkingArea.Top;
        int prevWorkareaHeight = Screen.PrimaryScreen.WorkingArea.Height;
        int prevWorkareawidth = Screen.PrimaryScreen.WorkingArea.Width;

        /// <summary>
        /// Second snapshot of the same working area, kept apart from the prev* set so the two can
        /// later differ.
        /// </summary>
        int bef_max_left = Screen.PrimaryScreen.WorkingArea.Left;
        int bef_max_top = Screen.PrimaryScreen.WorkingArea.Top;
        int bef_max_height = Screen.PrimaryScreen.WorkingArea.Height;
        int bef_max_width = Screen.PrimaryScreen.WorkingArea.Width;
        /// <summary>
        /// Starts true, so code reading it can tell the first pass from later ones.
        /// </summary>
        bool firstflag = true;
        #endregion

        string backupLocation = string.Empty;

        object syncobject = new object();

        /// <summary>
        /// strArgString selects the launch mode: "1" runs the first-install branch and "settings"
        /// sets IsSettingsTabOpen. Any other value, including null, runs neither. The mutex passed
        /// in is only stored in m_AppMutex.
        /// </summary>
        public Main_UI(string strArgString, Mutex AppMutex)
        {

            try
            {
                // Set before anything else, so the check against 1 or 4 further down always sees
                // 1.
                Client.Utility.UserDetails.IDRIVEAPPLICATION = 1;
               
                // Failures in this inner block are traced, and the constructor carries on with
                // resource loading.
                try
                {
                    InitializeComponent();

                    // The form icon is assigned here and again below once the fallback lookup has
                    // run.
                    Icon = Backup.Properties.Resources.form_icon;

                    // Co-branded builds show the bare product name; other builds add the
                    // registered mark.
                    if (Util.IsCoBrandProduct)
                    {
                        this.Text = Util.ProductName;
                    }
                    else
                    {
                        this.Text = Util.ProductName + "®";
                    }
                    pnl_Upgrade.BringToFront();

                  
                    SearchBar.BringToFront();
                    // Both picture boxes are null-checked because this block runs just after
                    // InitializeComponent, and a failure there lands in the catch below.
                    if(pic_DiskImage != null)
                    {
                        pic_DiskImage.Show();
                        pic_WorkSpaceNavigator.Show();
                    }
                    if(pic_SystemBackup != null)
                    {
                        pic_SystemBackup.Hide();
                    }

                    //forecolor
                    lblRetainLast.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
                    lblVersionsforLocalBkp.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);

                    SetToolTips();
                    Icon tmpIcon = null;

                    
                    tmpIcon = Backup.Properties.Resources.form_icon;

                    // Only when the built-in icon is null does it fall back to the image named by
                    // the "Icon" resource, and only if that name is non-empty.
                    if (tmpIcon == null && AppResource.ResourceDictionary.Resources.GetResource("Icon").Length > 0)
                        tmpIcon = (Icon)resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("Icon"));

                    Icon = tmpIcon;

                    tmpIcon = null;
                    // Network backup visibility
                    pnl_NetworkBackupStrip.BackColor = System.Drawing.Color.White;
                }
                catch (Exception ex)
                {
                    // Traces the failure and moves on, so a partly built UI can still reach the
                    // resource loading below.
                    Write_Trace("InitializeComponent: " + ex.ToString());
                }
                

                // Each of these fields is replaced only when its resource is non-empty; otherwise
                // the default from the field declaration stays.
                if (AppResource.ResourceDictionary.Resources.GetResource("Id").Length > 0)
                {
                    APP_ID = AppResource.ResourceDictionary.Resources.GetResource("Id");
                }

                if (AppResource.ResourceDictionary.Resources.GetResource("PvtKeyFile").Length > 0)
                {
                    PVT_KEY = AppResource.ResourceDictionary.Resources.GetResource("PvtKeyFile");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("schDataFile").Length > 0)
                {
                    SCHDATAFILE = AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI").Length > 0)
                {
                    IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI").Length > 0)
                {
                    IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE").Length > 0)
                {
                    ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("Version").Length > 0)
                {
                    APP_VERSION = AppResource.ResourceDictionary.Resources.GetResource("Version");
                }
                // Assigned unconditionally, so an empty resource leaves IBCOMMON empty and the
                // profile paths become base path plus a lone backslash.
                IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
                if (AppResource.ResourceDictionary.Resources.GetResource("StrPortable").Length > 0)
                {
                    Client.Utility.UserDetails.strPortable = AppResource.ResourceDictionary.Resources.GetResource("StrPortable");
                }
                if (AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0)
                {
                    Client.Utility.UserDetails.strPortablePath = AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath");
                }
                // Unlike the guarded reads above, these assignments take the resource value as is,
                // even when empty.
                IBID_DISKIMAGEBACKUPEXE = AppResource.ResourceDictionary.Resources.GetResource("IBID_DISKIMAGEEXE");

                SCH_TERM_FILE = AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
                SCH_RESTORE_TERM_FILE = AppResource.ResourceDictionary.Resources.GetResource("schedulerestoretermfile");
                Client.Utility.UserDetails.strPrefWindow = Util.ProductName;

                if (AppResource.ResourceDictionary.Resources.GetResource("StrTrayExeName").Length > 0)
                {
                    Client.Utility.UserDetails.strTrayExeName = AppResource.ResourceDictionary.Resources.GetResource("StrTrayExeName");
                }

                // IDRIVEAPPLICATION was set to 1 at the top, so the first branch runs; both
                // branches hide the label.
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                {
                    lbl_VisualHelp.Hide();
                }
                else
                {
                    lbl_VisualHelp.Hide();
                }
                // Read outside the inner try, so these names are set even if the designer setup
                // failed.
                IBLOCAL_PATH_FILE_NAME = AppResource.ResourceDictionary.Resources.GetResource("IBLocalAppPathFName");

                BKPSETXML = AppResource.ResourceDictionary.Resources.GetResource("BackupsetXMLFileName");
                
                BACKUP_LOCATION = AppResource.ResourceDictionary.Resources.GetResource("BackupLocation");

                IDREGPATH = AppResource.ResourceDictionary.Resources.GetResource("IDREGPATH");             

                // The title is set again out here, so it is in place even when the inner block
                // threw before reaching its own assignment.
                if (Util.IsCoBrandProduct)
                {
                    this.Text = Util.ProductName;
                }
                else
                {
                    this.Text = Util.ProductName + "®";
                }

                //Set tabcontrol properties
                if (AppResource.ResourceDictionary.Resources.GetResource("MainTabControlType").Length > 0)
                    tab_MainTabCntrl.SetControlType(int.Parse(AppResource.ResourceDictionary.Resources.GetResource("MainTabControlType")));

                // Removes one tab page by its key when the resource names one; an unknown key
                // removes nothing.
                if (AppResource.ResourceDictionary.Resources.GetResource("MainTabControlRemovePage").Length > 0)
                    tab_MainTabCntrl.TabPages.RemoveByKey(AppResource.ResourceDictionary.Resources.GetResource("MainTabControlRemovePage"));         

                //Refresh tooltip
                if (AppResource.ResourceDictionary.Resources.GetResource("RefreshTooltipImage").Length > 0)
                    pic_RefreshTooltip.Image = (Image)resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("RefreshTooltipImage"));
                if (AppResource.ResourceDictionary.Resources.GetResource("BriveDorOnlineBackupImage").Length > 0)
                    pic_BriveDorOnlineBackup.Image = (Image)resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("BriveDorOnlineBackupImage"));

                // Keeps the single-instance mutex handed in by the caller for the life of the
                // form.
                m_AppMutex = AppMutex;

                // Starts with the second panel collapsed, so only the first panel shows.
                splitContainer2.Panel2Collapsed = true;             

                m_threadExcute = new Client.ClientEVSOperations.ExecuteThread();
                m_OperComplete = new Utility.OperationCompleteStatus();
                m_RsyncOperComplete = new Utility.RSyncOperationCompleteStatus();
                string sTempStr = "";
                // GlobalOperation supplies the app path, exe path, log path and profile name used
                // by every profile read and write below.
                GlobalOperation GlobalOp = new GlobalOperation();
                BackWardCompatibe objBackComp = new BackWardCompatibe(GlobalOp.sAppPath, GlobalOp.sEXEPath, Util.StripSpecialChars(GlobalOp.sprofilename));
                // Every later profile read and write goes through this instance, so it must exist
                // before them. Both objects get the profile name with special characters stripped.
                objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath, Util.StripSpecialChars(GlobalOp.sprofilename));
                // Reads the BackComp key into sTempStr through the ref parameter, from the
                // IBCOMMON folder under the app path.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BackComp", ref sTempStr);
                RunDialogHandler = new UserControls.MessageBoxLinkClickedHandler(Util.DisplayRunDialog);

                // The localization manager must configure its language before UserChosenLanguage
                // is read on the next line. CultureInfo throws if that name is not a valid
                // culture.
                GarviNix.Localization.LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);
                
                // Records the stripped profile name under AppProfileUser in the app-path ini.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", Util.StripSpecialChars(GlobalOp.sprofilename));
                
                // Written under the log path, not the app path. It records CurrentCulture, which
                // is separate from the UI culture set just above.
                objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Current_Culture", System.Globalization.CultureInfo.CurrentCulture.Name);
                objUtil.Write_Trace("Main_UI : Writing current culture info to ini file: " + System.Globalization.CultureInfo.CurrentCulture.Name);

                // An unset key counts as "0", so a fresh profile takes the migration check below.
                if (string.IsNullOrEmpty(sTempStr))
                    sTempStr = "0";

                // Example: BackComp empty (now "0") with APP_ID "4" takes this branch, while
                // BackComp "1" or any other APP_ID goes to the else. MoveIBCommonData runs on both
                // paths, except when the temp path is empty in this branch.
                if (sTempStr != "1" && APP_ID == "4")
                {
                    //if the compatability key is'nt set and the application is Elmera

                    // Migrate old data to the new format
                    string strTempPath = Path.GetTempPath();
                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        if (!strTempPath.EndsWith("\\"))
                            strTempPath += "\\";

                        // Oldver.txt is deleted whether or not its content matched, so the
                        // old-data move can run at most once per marker file.
                        if (File.Exists(strTempPath + "Oldver.txt"))
                        {
                            string sOldVer = string.Empty;
                            objUtil.Read_File(strTempPath, "Oldver.txt", ref sOldVer);
                            // Compared as an exact string, so surrounding whitespace or a newline
                            // in the file would not match.
                            if (sOldVer == "955")
                            {
                                objBackComp.MoveOldIBCommonData(GlobalOp.sAppPath);
                            }
                            Util.DeleteFileEx(strTempPath + "Oldver.txt");
                        }
                        objBackComp.MoveIBCommonData(GlobalOp.sAppPath);
                    }
                }
                else
                {
                    objBackComp.MoveIBCommonData(GlobalOp.sAppPath);
                }
                #region Machine backup compatibility
                try
                {
                    // Runs compatibility work off the UI thread. A Thread created this way is a
                    // foreground thread by default, so it keeps the process alive until it
                    // finishes.
                    System.Threading.Thread copyMissingInCache = new Thread(() =>
                    {
                        MachineBackupCompatibilityThread(GlobalOp, objBackComp);
                    });
                    copyMissingInCache.Start();
                }
                catch { }
                #endregion
                

                // The null-safe Any check plus the equality test means only the exact string "1"
                // enters the first-install branch.
                if (strArgString?.Any() == true && strArgString == "1")
                {
                    // Marks the first-install state for other code in this form.
                    bIsInstallation = true;
                    bDummyFirewallCall = true;
                    
                    //Fix for 47073 - Preference warning on first logon. 
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowLocalBkpDemo", "1"); //Show the warning message

                    // Stores the installing profile and the install date produced by FormatDate.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Install", Util.StripSpecialChars(GlobalOp.sprofilename));
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INSTALLEDDATE", objUtil.FormatDate());
                    //Add diskimage backup and restore details
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageOpType", string.Empty);
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", string.Empty);
                }

                #region Search_Events

                // Search events are attached once here; attaching them again would run each
                // handler twice per event.
                SearchBar.txt_KeyPress += SearchBar_txt_KeyPress;
                SearchBar.m_RoundTextbox.Click += m_RoundTextbox_Click;
                SearchBar.m_RoundTextbox.MouseDown += m_RoundTextbox_MouseDown;
                SearchBar.m_RoundTextbox.KeyDown += m_RoundTextbox_KeyDown;
                SearchBar.searchImage_mouseUp += Search_MouseUp;
                SearchBar.SearchBoxVisibleEvent += SearchBar_SearchBoxVisibleEvent;
                SearchBar.clearIcon_mouseUp += SearchBar_clearIcon_mouseUp; 
                listview_VersionHistory.m_ListViewControl.MouseDown += m_ListViewControl_MouseDown;
                listView_Search.m_ListViewControl.MouseDown += Search_MouseDown;
                sliderBandwidth.Scroll += new System.EventHandler(sliderBandwidth_Scroll);

                // Refreshes the search bar text only when the UpdateSearchBarText resource is
                // non-empty.
                if (AppResource.ResourceDictionary.Resources.GetResource("UpdateSearchBarText").Length > 0)
                    UpdateSearchBarText(GetSearchDeviceKey());

                #endregion Search_Events

                // Centres the empty-state label in the restore tab. Example: a tab 800 wide and a
                // label 200 wide give Left = (800 - 200) / 2 = 300.
                lblNoItems.Left = (Restoretabpage.Width - lblNoItems.Width) / 2;
                lblNoItems.Top = (Restoretabpage.Height - lblNoItems.Height) / 2;
                // Keeps the progress panel's starting location so it can be put back later.
                m_PrvPrgsPnl = pnl_BkpMainUI_Progress.Location;

                #region set double buffer to reduce the flickering while control loads
                // Double buffering with AllPaintingInWmPaint paints everything in WM_PAINT into an
                // off-screen buffer, which cuts flicker while controls load. ResizeRedraw repaints
                // the whole form on resize.
                DoubleBuffered = true;
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
                #endregion set double buffer to reduce the flickering while control loads
                // Baseline size for later resize comparisons.
                Last_formsize = this.Size;
                Image tempImg = null;

                //Adding Image
                tempImg = Backup.Properties.Resources.main_logo_white;
                // Falls back to the image named by the Logo resource only when the built-in white
                // logo is null.
                if (tempImg == null && (AppResource.ResourceDictionary.Resources.GetResource("Logo").Length > 0))
                    tempImg = (Image)resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("Logo"));

                // Co-branded builds always use main_logo, so the fallback image above is used only
                // for other builds.
                if (Util.IsCoBrandProduct)
                {
                    pic_Logo.Image = Backup.Properties.Resources.main_logo;
                }
                else
                {
                    pic_Logo.Image = tempImg;
                }

                pic_Logo.Top = this.lbl_Maximize.Bottom;
                lbl_Version_MainUI.Top = this.pic_Logo.Bottom;

                //setting logo panel properties
                pnl_SelectDrive.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PnlSelectDriveVisible"));
                cmbbox_PortableDrive.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("CmbBoxPortableDriveVisible"));
                lblStorageSpace.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("LblStorageSpaceVisible"));
                pic_BriveDorOnlineBackup.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PicBriveDorOnlineBackupVisible"));
                // Offset below the logo, taken from the resource, minus 2. Example: logo Bottom 60
                // and LblVersionTop "5" give Top = 60 + 5 - 2 = 63.
                lbl_Version_MainUI.Top = pic_Logo.Bottom + int.Parse(AppResource.ResourceDictionary.Resources.GetResource("LblVersionTop")) - 2;
                pnl_NextSchTime.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PnlNextSchTimeVisible"));
                lbl_Quota.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("LblQuotaVisible"));
                pnl_Upgrade.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PnlUpgradeVisible"));
                pictSearchShare.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PictSearchShareVisible"));

                #region Bandwidth throttling

                pnl_BandwidthThrottle.Visible = bool.Parse(AppResource.ResourceDictionary.Resources.GetResource("PnlBandWidthVisible"));
                #endregion

                shadowdown = Backup.Properties.Resources.tshadowdown;
                shadowRight = Backup.Properties.Resources.tshadowright;

                // Added to the form's Controls so later code can fill it; the disk-image panel is
                // hidden before being added.
                this.Controls.Add(dynamicPanel);

                DiskImageDynamicPanel.Visible = false;
                this.Controls.Add(DiskImageDynamicPanel);

                // The login control gets this form as its owner. Its events are subscribed further
                // down, once the disk-image form exists.
                frmLogin = new Backup.Controls.LoginControl(this);

                objGlobal = new EVSGlobals();
                m_XmlParser = new Client.Utility.Parser();


                //MY FILES

                m_LocalBrowser = new LocalBrowse("LocalBrowse", "*");

                m_RestoreOrigLoc = new RestoreOrigLoc();
                EnumBksetFilesTmpCont = new List<string>();
           

               
               
                // The TreeViewControl_Old instance is created before the file-set and
                // reference-path loads that follow.
                TVControl = new TreeViewControl_Old();
                


                // Both fields point to one "Local" model at first; reassigning m_FBModel later
                // does not change m_FBLocalModel.
                m_FBModel = new FolderBrowserModel("Local");
                m_FBLocalModel = m_FBModel;
                

                GetMyFilesSet();
                

                EnumCriticalDatasetTmp = new List<string>();


               

              


                // Load the reference path
                LoadRefPath();

                // Takes the inner tree of the restore-tab control. The next steps assume it has at
                // least four columns and throw otherwise.
                _treeView_Remote = TreeView_Remote.m_treeViewAdv;// Tree control of the restore tab
                _treeView_Remote.Name = "_treeViewRemote";

                // All four columns can be sorted and start in ascending order.
                _treeView_Remote.Columns[0].Sortable = true;
                _treeView_Remote.Columns[1].Sortable = true;
                _treeView_Remote.Columns[2].Sortable = true;
                _treeView_Remote.Columns[3].Sortable = true;
                _treeView_Remote.Columns[0].SortOrder = SortOrder.Ascending;
                _treeView_Remote.Columns[1].SortOrder = SortOrder.Ascending;
                _treeView_Remote.Columns[2].SortOrder = SortOrder.Ascending;
                _treeView_Remote.Columns[3].SortOrder = SortOrder.Ascending;
                _treeView_Remote.MouseClick += new System.Windows.Forms.MouseEventHandler(_treeView_MouseClick1);
                _treeView_Remote.Expanded += new System.EventHandler<TreeView.Controls.Tree.TreeViewAdvEventArgs>(_treeView_Expanded);
                _treeView_Remote.MouseDown += new System.Windows.Forms.MouseEventHandler(_treeView_MouseDown);
                _treeView_Remote.NodeCheck += new System.EventHandler<TreeView.Controls.Tree.TreeNodeAdvMouseEventArgs>(NodeCheck);
                _treeView_Remote.NodeMouseClick += new System.EventHandler<TreeView.Controls.Tree.TreeNodeAdvMouseEventArgs>(NodeMouseClick);
                _treeView_Remote.KeyUp += new System.Windows.Forms.KeyEventHandler(_treeView_KeyUp);
                _treeView_Remote.ColumnClicked += new System.EventHandler<TreeView.Controls.Tree.TreeColumnEventArgs>(_treeView_ColumnClicked);

                // AllowDrop is needed for DragOver to fire; ItemDrag starts drags from this tree.
                _treeView_Remote.AllowDrop = true;// Allow dropping inside the tree control
                _treeView_Remote.ItemDrag += new ItemDragEventHandler(_treeView_Remote_ItemDrag);
                _treeView_Remote.DragOver += new DragEventHandler(_treeView_Remote_DragOver);
                _treeView_Remote.MouseLeave += new System.EventHandler(_treeView_Remote_MouseLeave);

                #region Listview restore

                // Swaps the designer columns for one column whose Tag is "string", and keeps a
                // shortcut to the inner list view.
                Sch_LV_Restoreset_Ctrl.EnableDynamicColumns = true;
                Sch_LV_Restoreset_Ctrl.m_ListViewControl.Columns.Clear();
                Sch_LV_Restoreset_Ctrl.m_ListViewControl.Columns.Add(new ColumnHeader() { Tag = "string" });
                Sch_LV_Restoreset = Sch_LV_Restoreset_Ctrl.m_ListViewControl;
                Sch_LV_Restoreset.CheckBoxes = false;
                // Both list views share imageListFilesDir, so icon indexes mean the same in each.
                Sch_LV_Restoreset.SmallImageList = imageListFilesDir;
                Sch_LV_Restoreset.KeyDown += new System.Windows.Forms.KeyEventHandler(Sch_LV_Restoreset_KeyDown);

                #endregion

                listView_Search.m_ListViewControl.SmallImageList = imageListFilesDir;
                AlignMainUIComponents();
               
                // Reading Handle on both controls forces their window handles to be created before
                // SetParent is called.
                SetParent(frmLogin.Handle, this.Handle);
                
                // Backup and restore stopwatches start at zero and do not run until started
                // elsewhere.
                bkp_elapsed = new System.Diagnostics.Stopwatch();
                rst_elapsed = new System.Diagnostics.Stopwatch();
                bkp_elapsed.Reset();
                rst_elapsed.Reset();

                // Advanced-backup events route screen launches, navigation, version-info changes
                // and service-polling stops back to this form.
                advancedBackup1.LaunchSchedulerScreen += new AdvanceBackup.AdvancedBackup.LaunchScheduleHandler(advancedBackup1_LaunchSchedulerScreen);
                advancedBackup1.Navigated += new AdvanceBackup.AdvancedBackup.ScreenNavigationHandler(advancedBackup1_Navigated);
                advancedBackup1.RefreshSchedulerScreen += new AdvanceBackup.AdvancedBackup.RefreshScheduleHandler(advancedBackup1_RefreshSchedulerScreen);
                advancedBackup1.VersionInfoVisibleChanged += new EventHandler<AdvanceBackup.VersionInfoArgs>(advancedBackup1_VersionInfoVisibleChanged);
                advancedBackup1.StopServicePolling += new EventHandler<Util.StatusEventArgs>(advancedBackup1_StopServicePolling);
                advancedBackup1.IsOFF365_SHAREEnabled += AdvancedBackup1_IsOFF365_SHAREEnabled;
                
                pictSelectiveSync.MouseLeave += new System.EventHandler(pictSelectiveSync_MouseLeave);
                pictSelectiveSync.MouseDown += new System.Windows.Forms.MouseEventHandler(pictSelectiveSync_MouseDown);
                pictSelectiveSync.MouseHover += new System.EventHandler(pictSelectiveSync_MouseHover);
                pictSelectiveSync.MouseUp += new System.Windows.Forms.MouseEventHandler(pictSelectiveSync_MouseUp);

                // The label text comes from the localization table after the culture was set
                // above, so it matches the chosen language.
                pictSelectiveSync.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_SELECTIVE_SYNC");

                mnuCopy.Click += new EventHandler(mnuCopy_Click);
                mnuPaste.Click += new EventHandler(mnuPaste_Click);

                // The drive watcher can start a restore from drag and drop through
                // WatcherSystem_StartDragDropRestore.
                Drivewatcher = new WatcherSystem();
                Drivewatcher.StartDragDropRestore += new WatcherSystem.RestoreStart(WatcherSystem_StartDragDropRestore);

                #region FileSync

                // Built in code and docked to fill its tab, so the parent's layout overrides the
                // Location and Size set here once it is added.
                syncSettings = new SyncSettings();
                syncSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                syncSettings.Dock = DockStyle.Fill;
                syncSettings.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
                syncSettings.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
                syncSettings.Location = new Point(30, 10);
                syncSettings.Name = "syncSettings";
                syncSettings.Size = new Size(92, 92);
                syncSettings.TabIndex = 0;
                syncSettings.Margin = new Padding(50, 300, 3, 3);
                // Status and folder changes from the sync panel come back to this form through
                // these two events.
                syncSettings.SyncStatusUpdated += new EventHandler<Util.StatusEventArgs>(syncSettings_SyncStatusUpdated);
                syncSettings.SyncFolderChanged += new EventHandler<Util.StatusEventArgs>(syncSettings_SyncFolderChanged);
                Synctabpage.Controls.Add(syncSettings);

                #endregion FileSync

                // The restore-versions drop-down is drawn by DropDown_Paint.
                mnu_RestoreVersions.DropDown.Paint += new PaintEventHandler(DropDown_Paint);


                // Runs after the login control and the designer controls exist.
                ReLaunchTray(objUtil, true);

                // These names must be ready before the backup controls are configured below.
                // Example: a profile "user1" that stripping leaves unchanged gives "Default
                // BackupSet_user1" and "LocalBackupSet_user1".
                DEFAULT_BKPSET = DEFAULT_BKPSET + "_" + Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename);
                schControl.CurrentBackupsetName = DEFAULT_BKPSET;
                LOCALBKPSET_NAME += Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename);
                // Mapped-drive set name is the resource base plus "_" and the stripped profile
                // name. An empty resource gives "_user1" for the same profile.
                MAPPED_DRIVE_BACKUPSET_NAME = AppResource.ResourceDictionary.Resources.GetResource("MappedDriveBackupsetName") + "_" + Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename);

                // Raised by Windows on session changes such as lock, unlock or a remote connect.
                SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

                //diskimage related                
                diskImageForm = new DiskImageForm(this);
                objUtil.Write_Trace("diskImageForm is Null? " + (diskImageForm == null).ToString());
                diskImageForm.DiskImageControl.LaunchDiskImgBkpRst += diskImageControl1_LaunchDiskImgBkpRst;
                diskImageForm.DiskImageControl.LaunchSchedulerScreen += DiskImageForm_LaunchSchedulerScreen;
                // Disk-image polling stops share the advanced-backup handler, so both sources stop
                // polling the same way.
                diskImageForm.DiskImageControl.StopServicePolling += new EventHandler<Util.StatusEventArgs>(advancedBackup1_StopServicePolling);
                diskImageForm.DiskImageControl.DiskImageRestoreClick += DiskImageControl_DiskImageRestoreClick;
                diskImageForm.SystemBackupForm.LaunchSchedulerScreen += SysBackupForm_LaunchSchedulerScreen;
                // CreateClient runs on its own thread, so the constructor does not wait for it.
                var CreateActiveX_Thread = new Thread(CreateClient);

                CreateActiveX_Thread.Start();

                // Cleared first, so the earlier BackComp value cannot carry over if this read
                // leaves the ref parameter unchanged.
                sTempStr = "";
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", ref sTempStr);
                // Only "1" after trimming selects restore to the original location and hides the
                // destination picker. Any other value, including empty, shows it.
                if (sTempStr.Trim() == "1")
                {
                    chkRestoreOrigLoc.Checked = true;
                    pnl_RestoreDestSelect.Hide();
                }
                else
                {
                    chkRestoreOrigLoc.Checked = false;
                    pnl_RestoreDestSelect.Show();
                }
                // Login change, completion, status and source events all come back to this form.
                frmLogin.LoginChanged += frmLogin_LoginChanged;
                frmLogin.LoginCompleted += frmLogin_LoginCompleted;
                frmLogin.LoginStatusChanged += frmLogin_StatusChanged;
                frmLogin.LoginSourceChanged += FrmLogin_LoginSourceChanged;

                // The control and its hosting form both raise HideShowPanels into the same
                // handler.
                diskImageForm.DiskImageControl.HideShowPanels += new EventHandler(diskImageControl1_HideShowPanels);
                diskImageForm.HideShowPanels += new EventHandler(diskImageControl1_HideShowPanels);
                this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(Main_UI_FormClosing);

                // Online backup-set events (content change, add, delete, rename, type change,
                // progress) are routed to this form's handlers.
                OnlineBackupControl.ShowBackupSettings += new EventHandler(backupControl_ShowBackupSettings);
                OnlineBackupControl.OnBackupsetcontentChanged += new BackupCntrl.BackupsetupdateHandler(backupControl_OnBackupsetcontentChanged);
                OnlineBackupControl.BackupTypeChanged += new BackupCntrl.BackupTypeChangedHandler(backupControl_BackupTypeChanged);
                OnlineBackupControl.UpdatePrgrsPercentage += new EventHandler<Util.ProgressStateEventArgs>(backupControl_UpdatePrgrsPercentage);
                OnlineBackupControl.OnDeleteBackupSet += new BackupCntrl.BackupsetupdateHandler(backupControl_OnDeleteBackupSet);
                OnlineBackupControl.OnBackupsetAdded += new BackupCntrl.BackupsetupdateHandler(backupControl_OnBackupsetAdded);
                OnlineBackupControl.OnBackupSetNameRenamed += new BackupCntrl.BackupsetrenameeHandler(backupControl_OnBackupSetNameRenamed);
                OnlineBackupControl.OnBackupsetChanged += new BackupCntrl.BackupsetupdateHandler(backupControl_OnBackupsetChanged);
                OnlineBackupControl.OnBackupSetControlClicked += new BackupCntrl.BackupsetCntrlClickedHandler(OnlineBackupControl_Click);
                OnlineBackupControl.ReloadNetworkBackupset += new BackupCntrl.ReloadNetworkBackupsetHandler(OnlineBackupControl_ReloadNetworkBackupset);

                settingsControl.LanguageChanged += new EventHandler(settingsControl_LanguageChanged);
                // Settings, scheduler and login controls all report save status to one handler,
                // Main_UI_UpdateSaveStatus.
                settingsControl.UpdateSaveStatus += new EventHandler<Util.UpdateStatusEventArgs>(Main_UI_UpdateSaveStatus);
                settingsControl.VerifySelectionNowClicked += settingsControl_VerifySelectionNowClicked;
                settingsControl.OnOptimizeCPUSelectedEvent += new EventHandler(SettingsControl_OnOptimizeCPUSelectedEvent);
                settingsControl.ExcludeListChanged += new SettingsTabControl.ExcludeListChangedDelegate(settingsControl_ExcludeListChanged);
                settingsControl.NickNameUpdated += new EventHandler(NickNameUpdatedEventHandler);
                schControl.UpdateSaveStatus += new EventHandler<Util.UpdateStatusEventArgs>(Main_UI_UpdateSaveStatus);
                frmLogin.UpdateSaveStatus += new EventHandler<Util.UpdateStatusEventArgs>(Main_UI_UpdateSaveStatus);

                // Register IS_STOP_BACKUP_IN_PROGRESS and IS_RESTORE_IN_PROGRESS update event handlers.
                SubscribeToServiceStopEvents();


                // Only the exact argument "settings" sets the flag; the "1" install argument never
                // reaches this branch.
                if (!string.IsNullOrEmpty(strArgString?.Trim()) && strArgString == "settings")
                {
                    #region Open_Settings_Tab
                    IsSettingsTabOpen = true;

                    #endregion
                }

                // Loads the localized log summary keys, replacing the empty dictionary from the
                // field declaration.
                dictLogSummaryKeys = UserControls.Utility.LocalizationUtility.GetLogSummaryKeys();

                RerenderWindow();

                RefreshExcludeList();

                // Display name read from resources; later service lookups use it.
                ServiceName = AppResource.ResourceDictionary.Resources.GetResource("ServiceDisplayName");

                // This screen-to-client conversion result is never used. The device list is moved
                // into the blue strip (the restore tab's title row), at its left.
                Point uiPosLocation = this.PointToScreen(pnl_DeviceList.Location);
                uiPosLocation = pnl_BlueStrip.PointToClient(uiPosLocation);


                // Moving the device list into the blue strip makes its coordinates relative to
                // that strip, so (0, 2) is near the strip's top-left.
                pnl_DeviceList.Parent = pnl_BlueStrip;
                pnl_DeviceList.Location = new Point(0, 2);

                pnl_DeviceList.Show();
                pnl_DeviceList.BringToFront();
                // The restore icons beside it, as the window's resize places them.
                pnl_RestoreIcons.Location = new Point(pnl_DeviceList.Right + 5, 5);
                // Sets the localized "searching in" label text.
                lblSearchPath.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("Searching_IN");

                #region Localization List

                // These designer labels get their text from localization keys in the current UI
                // culture.
                lblStorageSpace.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_PORTSTORAGESPACE");

                label23.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("VERI_IN_PROG");

                lbl_WaterMarkRstset_Mainfrm.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("ADD_FILE_FLD_4_RST");

                label25.Text = UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_CHANGES_SAVED");
                #endregion

                // All three backup controls share AlignBackupControl and SetOnlineBkpHasMapDrive.
                // Each gets its own set name and BackupSetType: online, mapped drive and local.
                OnlineBackupControl.ControlHeader = "Files / folders for online backup";
                OnlineBackupControl.BackupControlType = Util.BackupControlType.GeneralIN;
                OnlineBackupControl.LoadBackupControls += new BackupCntrl.AlignCtrlHandler(AlignBackupControl);
                OnlineBackupControl.BackupSetName = DEFAULT_BKPSET;
                OnlineBackupControl.BackupsetType = BackupSetType.Online;
                OnlineBackupControl.setMappedBcksetExists += new BackupCntrl.MappedbkpsetExistsHandler(SetOnlineBkpHasMapDrive);

               
                // The mapped-drive control uses MAPPED_DRIVE_BACKUPSET_NAME, built above from the
                // resource base and the profile name.
                NetworkBackupControl.ControlHeader = "Mapped and External drive files for Online backup";
                NetworkBackupControl.BackupControlType = Util.BackupControlType.NetworkIN;
                NetworkBackupControl.AlignBackupControls += new EventHandler(NetworkBackupControl_AlignBackupControls);
                NetworkBackupControl.LoadBackupControls += new BackupCntrl.AlignCtrlHandler(AlignBackupControl);
                NetworkBackupControl.BackupSetName = MAPPED_DRIVE_BACKUPSET_NAME;
                NetworkBackupControl.BackupsetType = BackupSetType.MappedDrive;
                NetworkBackupControl.setMappedBcksetExists += new BackupCntrl.MappedbkpsetExistsHandler(SetOnlineBkpHasMapDrive);

                
                // Of the three, only the local control also reports content changes to
                // backupControl_OnBackupsetcontentChanged here; the online control was subscribed
                // earlier.
                LocalBackupControl.ControlHeader = "Files / folders for local backup";
                LocalBackupControl.BackupControlType = Util.BackupControlType.LocalIN;
                LocalBackupControl.AlignBackupControls += new EventHandler(LocalBackupControl_AlignBackupControls);
                LocalBackupControl.LoadBackupControls += new BackupCntrl.AlignCtrlHandler(AlignBackupControl);
                LocalBackupControl.BackupSetName = LOCALBKPSET_NAME;
                LocalBackupControl.BackupsetType = BackupSetType.LocalBackup;
                LocalBackupControl.setMappedBcksetExists += new BackupCntrl.MappedbkpsetExistsHandler(SetOnlineBkpHasMapDrive);
                LocalBackupControl.OnBackupsetcontentChanged += new BackupCntrl.BackupsetupdateHandler(backupControl_OnBackupsetcontentChanged);

                // Co-branded builds use fixed wording; others insert the product name into the
                // backup and restore option labels.
                if (Util.IsCoBrandProduct)
                {
                    rdbOnlineBackup.Text = "Backup files to my account";
                    rbOnlineRestore.Text = "Restore files from my account";
                }
                else
                {
                    rdbOnlineBackup.Text = String.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("RDBONLINEBACKUP"), Util.ProductName);
                    rbOnlineRestore.Text = String.Format("Restore files from my {0} account", Util.ProductName);
                }

                // Writes EnableSingleLargefile = "1" under APPDATA_PATH on every launch,
                // overwriting any earlier value.
                objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EnableSingleLargefile", "1");

                // Set to fire every 1000 ms, but not started here. Without a SynchronizingObject,
                // its Elapsed handler runs on a thread-pool thread.
                restoreElapsed_Timer = new System.Timers.Timer();
                restoreElapsed_Timer.Interval = 1000; // 1000 Mil seconds = Every second
                restoreElapsed_Timer.Elapsed += restoreElapsed_Timer_Elapsed;
                restoreElapsed_Stopwatch = new Stopwatch();
                restoreElapsed_Stopwatch.Reset();

                // Saves the OneDrive vault path from GetOneDriveVaultPath to the profile on every
                // launch.
                objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "OneDrive_VaultPath", objUtil.GetOneDriveVaultPath());

                // Windows raises TimeChanged when the system time is changed.
                SystemEvents.TimeChanged += SystemEvents_TimeChanged;
            }
            catch (Exception ex)
            {
                // Any exception not caught by the inner try ends the constructor here, leaving
                // every later step undone, and it is traced with formatted details.
                Write_Trace("Main_UI: " + objUtil.FormatExceptionData(ex));
            }
        }
    }
}
