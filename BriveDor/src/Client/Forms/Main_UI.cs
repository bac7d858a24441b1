/*
 * Holds the state of a WinForms main window: Win32 imports for moving the window, swapping its
 * window procedure, finding and raising windows, and reading INI values and system folder paths.
 * It also declares private window-message numbers and window-style bits, flags and counters for
 * backup, restore, sync, search and demo progress, and a field for each control on the form.
 * Static fields are shared by every instance of the form. The control fields are plain references
 * that the form's own code must assign before they are used.
 */
using Client.ClientEVSOperations;
using Client.TreeViews;
using Client.Utility;
using GarviNix;
using GarviNix.Service;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using TreeView.Controls.Tree;
using UserControls;
using File = System.IO.File;
using Timer = System.Timers.Timer;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region pinvokeStuff

        //Import the necessary function from user32.dll

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// ReleaseCapture ends the mouse capture held by this thread's window. If SendMessage then
        /// sends WM_NCLBUTTONDOWN with HT_CAPTION, the system treats the press as a press on the
        /// title bar and runs its own move loop, so the window follows the mouse.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        private const int SW_NORMAL = 5;

        /// <summary>
        /// The handle is an int here rather than an IntPtr, so the int that FindWindow returns can
        /// be passed straight in; nCmdShow takes a Win32 show command such as SW_SHOWNORMAL.
        /// </summary>
        [DllImport("user32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        /// <summary>
        /// Non-client left-button-down message; wParam carries the hit-test code, so sending it
        /// with HT_CAPTION reports the press as one on the caption.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Hit-test code for the caption area; it only matters as the wParam of WM_NCLBUTTONDOWN.
        /// </summary>
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Application-defined message numbers. All four values lie between WM_USER (0x0400) and
        /// 0x7FFF, the range private to a window class, so the sender and this window's handler
        /// must use exactly the same numbers.
        /// </summary>
        public const int WM_SCH = 0x5B7C;
        public const int WM_SCH_PROG = 0x6AAC;
        public const int WM_PREF_EXCL = 0x2ACC;
        public const int WM_MAINUI_LOADCOMPLETE = 0x3FDE;  //Indicates MainUI load is complete

        /// <summary>
        /// Makes hwndChild a child of hwndNewParent and returns the old parent's handle as an int;
        /// zero means the call failed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        internal static extern int SetParent(IntPtr hwndChild, IntPtr hwndNewParent);

        /// <summary>
        /// On failure this returns INVALID_FILE_ATTRIBUTES (0xFFFFFFFF), which shows up as a
        /// FileAttributes value with every bit set rather than as an exception. Because
        /// SetLastError is true, Marshal.GetLastWin32Error gives the reason immediately after the
        /// call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFileAttributes", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern FileAttributes GetFileAttributes(string lpFileName);

        /// <summary>
        /// The handle is an int, so FindWindow's result fits directly. Windows may refuse to bring
        /// a window forward and return false, and SetLastError lets the caller read why.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
        private static extern bool SetForegroundWindow(int hWnd);

        /// <summary>
        /// Returns the number of characters copied, not counting the terminator. If uSize is too
        /// small it returns the size needed instead, and it returns zero on failure, so uSize must
        /// match the StringBuilder's capacity.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetWindowsDirectory", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);

        /// <summary>
        /// Returns a top-level window handle as an int, or zero when no window matches; either
        /// argument may be null to leave that criterion out.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Fills lpszPath with the folder for the CSIDL number in nFolder. The buffer needs room
        /// for at least MAX_PATH (260) characters, and setting fCreate to true creates the folder
        /// if it is missing.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath", CharSet = CharSet.Unicode)]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// No CharSet is given, so strings are marshalled as ANSI. The call copies the value of key
        /// from section in the INI file into retVal, at most size characters including the
        /// terminator, and uses def when the key is absent; the result is the number of characters
        /// copied.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Called with GWL_WNDPROC, this installs a new window procedure and returns the old one.
        /// The old one must be kept so that messages the new one does not handle can still reach
        /// it.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int newProc);

        /// <summary>
        /// Passes a message on to the window procedure that SetWindowLong replaced; lpPrevWndFunc
        /// and hWnd are ints to match the int that SetWindowLong returns.
        /// </summary>
        [DllImport("user32", EntryPoint = "CallWindowProc")]
        private static extern int CallWindowProc(int lpPrevWndFunc, int hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Index that makes SetWindowLong act on the window procedure.
        /// </summary>
        private const int GWL_WNDPROC = -4;
        /// <summary>
        /// WM_COPYDATA carries a block of data between processes. lParam points to a COPYDATASTRUCT
        /// that stays valid only while the message is being handled, so the data must be copied out
        /// before the handler returns.
        /// </summary>
        private const int WM_COPYDATA = 0x4A;

        #endregion pinvokeStuff

        #region VariablesDeclaration

        private Client.ClientEVSOperations.ExecuteThread m_threadExcute;
        private Thread LDBMerge_thread;
        private bool bMoveFlag;
        /// <summary>
        /// A separate Util reference from objUtil, so the two fields can hold different instances.
        /// </summary>
        private GarviNix.Utility.Util objPortableLDBUtil;

        #region Login / Error Controls / Progress Controls

        public Backup.Controls.LoginControl frmLogin;

        #endregion Login / Error Controls / Progress Controls

        #region Custom Browsers

        /// <summary>
        /// The local and remote browsers share the LocalBrowse type and differ only in the field
        /// that holds them.
        /// </summary>
        public LocalBrowse m_LocalBrowser;
        public LocalBrowse m_RemoteBrowser;
        public Backup.Forms.RestoreOrigLoc m_RestoreOrigLoc;

        #endregion Custom Browsers

        #region LocationsViewControl

        /// <summary>
        /// BackupControlAlign is a type nested inside GarviNix.Utility.Util.
        /// </summary>
        private GarviNix.Utility.Util.BackupControlAlign BkpCtrlLastVal;

        #endregion LocationsViewControl

        /// <summary>
        /// Win32 show command 1, which activates and shows a window at its normal size and position
        /// and restores it if it is minimized or maximized.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Static, so there is one value per process, shared by every Main_UI instance instead of
        /// one per window.
        /// </summary>
        public static OperationCompleteStatus m_OperComplete;
        public static RSyncOperationCompleteStatus m_RsyncOperComplete;

        private Size Last_formsize;

        public bool IsLoadComplete = false;
        private bool IsVerificationpnlShown = false;
        /// <summary>
        /// Standard window-style bits. WS_CLIPCHILDREN stops the parent from painting over its
        /// child controls, and the minimize-box, maximize-box and system-menu bits turn on those
        /// window commands; such bits are ORed into a window's style.
        /// </summary>
        private const int WS_CLIPCHILDREN = 0x2000000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_SYSMENU = 0x80000;
        /// <summary>
        /// Class style that lets the window receive double-click messages; without it, two quick
        /// clicks arrive as two single clicks.
        /// </summary>
        private const int CS_DBLCLKS = 0x8;
        private const int cGrip = 8;
        private bool bRestoreSchedule = false;
        private bool m_WindowMaximized;
        private Rectangle m_prvFormPosition;
        private Size m_prvMinFormSize;
        private Point m_PrvPrgsPnl = new Point();
        private bool IsUsernameFocused;
        private bool IsSearchWindow = false;
        public bool IsTrashSearch = false;
        public bool IsSnapshotSearch = false;
        private bool bShowLocalBkpDemo;
        private bool bShowBackupDemo;
        private bool bShowRestoreDemo;
        private bool bIsRstDemoShown = false;
        private bool bIsInstallation;
        private bool bDummyFirewallCall;
        private bool bShowRestoreLoc;
        public bool bIsSyncCGICalled = false;
        private int m_LastTabIndex = 0;
        private bool bMove;
        private int nPrgCnt = 0;
        private int pnl_restoreIcons_Width;
        private int lbl_Dummy_Width;
        private int lbl_Dummy_Width1;
        private int Globalindex = 0;
        private bool bDefautAdd = false;
        private bool bPauseBackup = false;
        private bool bShowBckupProgressClicked = false;
        private bool bShowRestProgressClicked = false;
        private bool bShowDiskImgProgressClicked = false;
        private bool bShowProgressRecieved = false;
        private bool clearpausedbckuprestore = false;
        private bool bbkpstopclicked = false;
        private bool breststopclicked = false;
        private bool bIsSvcStopWarningShown;
        private bool IsWebSockRequired;
        private bool isTrashRestoreClicked;

        private bool IsDragDropRestore;
        private bool IsSettingsTabOpen;
        private const string RESTORE_SET = "Restore ItemSet";
        public bool bDiskImageClicked;
        public bool bDiskImageClicked4BackClick;
        private int m_iWindowPosX;
        private int m_iWindowPosY;
        private long totalBkpSetSize;
        private bool bDonotLoadAgain;
        private bool bSyncEnabled;
        public bool bIsLocalBkp;
        public bool bIsLocalSchBackup;
        private bool bIsSrvrLocalBkpSelected;
        private bool bOnlineBkpHasMapDrive;
        private TabPage LastTabPage;
        private bool isChangeLanguageLoading;
        private GarviNix.TCP.BackupType bkptype;
        private frm_PortableSyncDelete frmSyncPortableDelete;
        /// <summary>
        /// Static, so one reference exists for the process and is shared across instances of the
        /// form.
        /// </summary>
        private static Mutex m_AppMutex;
        public int restoreCount;
        private Panel pnl_dummy7;

        private WatcherSystem Drivewatcher;
        /// <summary>
        /// Stopwatch measures elapsed time with a high-resolution counter that does not depend on
        /// the wall clock, so changes to the system time do not alter an elapsed backup time.
        /// </summary>
        private System.Diagnostics.Stopwatch bkp_elapsed;
        private System.Diagnostics.Stopwatch rst_elapsed;
        private System.Windows.Forms.ListView Sch_LV_Restoreset;
        private TreeView.Controls.Tree.TreeViewAdv _treeView_Remote;
        private Image shadowdown;
        private Image shadowRight;
        private Image MyBitmap;
        /// <summary>
        /// Stored as an int because SetWindowLong returns the previous procedure as an int and
        /// CallWindowProc takes it back in that form.
        /// </summary>
        private int lpPrevWndProc;
        private Win32WndProc newWndProc;
        private Client.Utility.Parser m_XmlParser;
        private GarviNix.Utility.EVSGlobals objGlobal;
        private bool bModeLoadBackupSet;
        private Client.TreeViews.TreeViewControl_Old TVControl;
        private List<string> EnumCriticalDatasetTmp;
        private List<string> EnumBksetFilesTmpCont;
        private string sTempStr;
        private Client.Utility.FolderBrowserModel m_FBModel;
        private Client.Utility.FolderBrowserModel m_FBLocalModel;
        private bool bPermission;
        /// <summary>
        /// Shell CSIDL folder numbers, the kind of value SHGetSpecialFolderPath takes as nFolder.
        /// </summary>
        private const int CSIDL_MYVIDEO = 0x0E;
        private const int CSIDL_COMMON_FAVORITES = 0x1F;
        private UserControls.MessageBoxLinkClickedHandler RunDialogHandler;
        public STRUCTAUTOFILELIST SimpAutoAppPath;
        private bool _NoMirrorPath;
        private string _prevuser;
        private SyncSettings syncSettings;
        private bool isLocalBackupSelected;
        private Backup.Forms.DiskImageForm diskImageForm;
        private GarviNix.Utility.Util objUtil;
        private bool schStatus;
        private bool schNextStatus;
        private GarviNix.TCP.TCPClient client;
        private bool bckupstopped;
        private bool bNodeExpanded;
        private bool isAutoLogin;
        private bool isFromSchTab;
        /// <summary>
        /// Because of the Timer alias, this is a System.Timers.Timer. Its Elapsed event runs on a
        /// thread-pool thread unless SynchronizingObject is set, so its handlers must not touch
        /// controls directly.
        /// </summary>
        public Timer restoreElapsed_Timer;
        public System.Diagnostics.Stopwatch restoreElapsed_Stopwatch;
        /// <summary>
        /// A SynchronizationContext lets code on another thread Post or Send work to the thread the
        /// context belongs to; for a WinForms context, that is the UI thread.
        /// </summary>
        private SynchronizationContext uicontext;
        private bool bIsDragDropRestore;
        private bool bDoDragDropRestore;
        private bool bRefreshLock;
        private bool bAddBkpsetFlag;
        private bool loadCancelled;
        private bool bRestoreVersionClicked;
        private bool isLoginSuccessful;
        private bool showUpgradeMessage;
        private bool moving;
        private bool isdiskimagestarted;

        #endregion VariablesDeclaration

        #region Controls

        /// <summary>
        /// Container for non-control components such as timers, tooltips and context menus, so that
        /// disposing it disposes everything added to it.
        /// </summary>
        private IContainer components;
        private UserControls.TabControlEx tab_MainTabCntrl;
        private TabPage Schtabpage;
        private PictureBox pic_Logo;
        private Panel pnl_TopRight;
        private PictureBox pic_Close;
        private PictureBox pic_Maximize;
        private PictureBox pic_Minimize;
        private PictureBox pic_Help;
        private UserControls.BufferedPanel pnl_BlueStrip;
        private Label lbl_UserName;
        private Panel pnl_Upgrade;
        private Label lbl_Header;
        private Label Restore_selectdrive;
        private Label lbl_Version_MainUI;
        private Panel pnl_NextSchTime;
        private PictureBox pic_TabSeparator1;
        private PictureBox pic_TabSeparator2;
        private Label lbl_NxtSchStatic;
        private Label lbl_NxtSchTime;
        private PictureBox pic_Back;
        private Panel pnl_BkpMainUI_Progress;
        private Label lbl_BkpMsgDisplay;
        private PictureBox pic_TabSeperator;
        private PictureBox pic_ShowBkPrgs;
        private Label lbl_BkpPerctDispaly;
        private TabPage Backuptabpage;
        private Label lbl_TabControlPatch;
        private UserControls.BufferedPanel pnl_Sync;
        private Label label6;
        private PictureBox pictureBox10;
        private UserControls.BufferedPanel pnl_SearchIcons;
        private PictureBox Restore_Search;
        private PictureBox pic_SearchDelete;
        private PictureBox pictSearchShare;
        private ContextMenuStrip Menu_Restore;
        private ToolStripMenuItem mnu_Version;
        private ToolStripMenuItem mnu_CreateFolder;
        private ToolStripMenuItem mnu_RefreshFolder;
        private ToolStripMenuItem mnu_Rename;
        /// <summary>
        /// A ToolStripTextBox inside a context menu lets text be typed inside the menu itself,
        /// without opening a separate dialog.
        /// </summary>
        private ToolStripTextBox mnu_RenameTextbox;
        private ToolStripTextBox mnu_CreateDirTextbox;
        private ImageList imageListFilesDir;
        private ToolStripMenuItem searchToolStripMenuItem;
        private ContextMenuStrip Menu_Search;
        private ToolStripMenuItem mnuSearchVersion;
        private ToolStripMenuItem mnuSearchFolderInfo;
        private ToolStripMenuItem mnuSearchShare;
        private ToolStripTextBox mnu_SearchTextBox;
        private Panel panelBackupProg;
        private UserControls.BufferedPanel pnl_BkpPrgsResumeStop;
        private PictureBox pictBkpPauseRes;
        private PictureBox pictBkpstop;
        private PictureBox pictBkpHide;
        private CheckBox chkAutoPause;
        private Label lblBkpTimeLeft;
        private Label lblBkpTimeElapsed;
        private Label lbl_BkpProgPerc;
        private Label lbl_BkpFilePath;
        private Label lblBkpRestProg;
        private FlowLayoutPanel pnl_TrashIcons;
        private PictureBox Restore_Trash;
        private PictureBox pic_TrashPutBack;
        private PictureBox pic_TrashDelete;
        private PictureBox pict_EmptyTrash;
        private Label pic_Trash;
        private Label label2;
        private Panel pnl_MainUI_ProgRest;
        private PictureBox pictRestorePauseRes;
        private PictureBox pictStopRestore;
        private Label lbl_RestPercDispaly;
        private PictureBox pic_ShowRestPrgs1;
        private Label lbl_RestMsgDisplay;
        private PictureBox pictureBox7;
        private PictureBox pictBackupPauseRes;
        private PictureBox pictStopBackup;
        private ToolStripMenuItem mnu_GetFolderSize;
        public Label lbl_Quota;
        /// <summary>
        /// These timers are named with their full type because Timer is aliased to
        /// System.Timers.Timer. Their Tick events run on the UI thread, so handlers can update
        /// controls directly, but the window stalls while a handler runs.
        /// </summary>
        private System.Windows.Forms.Timer timer_BkpProgress;
        private Label lblSearchPath;
        public UserControls.SearchBar SearchBar;
        private System.Windows.Forms.Timer timer_RestoreProgress;
        public PictureBox pic_UsernameDownArrow;
        private ContextMenuStrip Menu_Local;
        private ToolStripMenuItem mnu_LocalRefresh;
        private ToolStripMenuItem mnu_ExcludeItem;
        private System.Windows.Forms.Timer timer_Message;
        private ContextMenuStrip mnu_Empty;
        private System.Windows.Forms.Timer timer_BackupMsg;
        private System.Windows.Forms.Timer timer_SchStatus;
        private TabPage Restoretabpage;
        private UserControls.BufferedPanel pnl_RestoreDestSelect;
        public TextBox txtbox_RestoreDestination;
        private Label lbl_RestoreLocation_MainUIRstfrm;
        private Label lbl_NotSelected;
        private PictureBox pic_Processing;
        private UserControls.BufferedPanel pnl_OpMessage;
        private PictureBox pic_OnProcess;
        private PictureBox pic_StopOperartion;
        private Label lbl_OpeartionMessage;
        private UserControls.BufferedPanel pnl_SearchPage;
        private Label lbl_SepratorSrchPg;
        private Label lbl_SrchPgNo2;
        private Label lbl_SrchPgNo1;
        private Label lbl_SrchPgNo3;
        private PictureBox pictSearchPrev;
        private PictureBox pictSearchNext;
        private Label label7;
        private UserControls.ListViewControl listViewControl1;
        private SplitContainer splitContainer3;
        public Label label8;
        public Client.TreeViews.TreeControl treeControl1;
        private Panel panel1;
        private Label label9;
        private PictureBox pictureBox6;
        private UserControls.ListViewControl listViewControl2;
        private Panel panel2;
        private UserControls.BufferedPanel bufferedPanel1;
        private PictureBox pictureBox8;
        private UserControls.ProgressBar progressBar1;
        private PictureBox pictureBox9;
        private CheckBox checkBox1;
        private Label label10;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label15;
        private PictureBox pictureBox11;
        private PictureBox pictureBox14;
        private UserControls.BufferedPanel bufferedPanel2;
        private PictureBox pictureBox18;
        private PictureBox pictureBox19;
        private Label label16;
        private UserControls.BufferedPanel bufferedPanel3;
        private PictureBox pictureBox20;
        public TextBox textBox1;
        private Label label17;
        private UserControls.BufferedPanel bufferedPanel4;
        private Label label18;
        private Label label19;
        private Label label20;
        private Label label21;
        private PictureBox pictureBox21;
        private PictureBox pictureBox22;
        private SplitContainer splitContainer2;
        public Label lblNoItems;
        public Client.TreeViews.TreeControl TreeView_Remote;
        private Panel pnl_VersionHistory;
        private Label lblVersionFileName;
        private PictureBox pict_CloseVerHistory;
        private UserControls.ListViewControl listview_VersionHistory;
        private Panel panelRestoreProg;
        private UserControls.BufferedPanel pnl_PrgsResStopRest;
        private UserControls.CustomButton rststop;
        private UserControls.ProgressBar progressBarRest;
        private PictureBox pictRestProgHide;
        private CheckBox chkRestAutoPause;
        private Label lblRestTimeLeft;
        private Label lblRestTimeElapsed;
        private Label lblProgPercRest;
        private Label lblRestFilePath;
        private Label lblRestoreProg;
        private UserControls.ListViewControl listView_Search;
        private PictureBox pict_VisualBkp1;
        private PictureBox pict_VisualBkp3;
        private PictureBox pict_VisualBkp4;
        private PictureBox pict_VisualBkp2;
        private UserControls.SchControl schControl;
        private ToolStripMenuItem shareToolStripMenuItem;
        private ContextMenuStrip Menu_BkpSet;
        private ToolStripMenuItem mnuDeleteItem;
        private ToolStripMenuItem mnuArchiveCleanup;
        private ToolStripMenuItem mnuDeleteAllItems;
        private ToolStripMenuItem mnuViewExclusions;
        private Label lbl_SchNote;
        /// <summary>
        /// Two ToolTip instances, so each can have its own settings, such as IsBalloon and its
        /// display delays.
        /// </summary>
        private ToolTip toolTips;
        private System.Windows.Forms.Timer timer_PanelRelocation;
        private ToolTip toolTipBalloon;
        private System.Windows.Forms.Timer timer_BkpElapsed;
        private System.Windows.Forms.Timer timer_RstElapsed;
        private Label lbl_Maximize;
        private System.Windows.Forms.Timer timer_Demo;
        private PictureBox pict_VisualRest1;
        private PictureBox pict_VisualRest3;
        private PictureBox pict_VisualRest2;
        private PictureBox pic_RefreshTooltip;
        private System.Windows.Forms.Timer timer_MPCDisplay;
        private UserControls.CustomButton pic_ArchiveCleanup;
        private ContextMenuStrip Menu_Resume;
        private ContextMenuStrip Menu_SchEnable;
        private ToolStripMenuItem mnu_SchEnable;
        private ToolStripMenuItem mnu_SchResume;
        private UserControls.BufferedPanel pnl_RestorePortable;
        private PictureBox pic_RefreshPortable;
        private PictureBox pic_DeletePortable;
        private UserControls.BufferedPanel bufferedPanel5;
        private PictureBox pictureBox13;
        private PictureBox pictureBox16;
        private Label label1;
        private PictureBox pictureBox23;
        private Label label3;
        private PictureBox pictureBox24;
        private PictureBox pic_BriveDorOnlineBackup;
        private UserControls.BufferedPanel pnl_SelectDrive;
        private ComboBox cmbbox_PortableDrive;
        private PictureBox pic_SelectDrive;
        public Label lblStorageSpace;
        private ToolStripMenuItem mnu_Reindex;
        private UserControls.BufferedPanel bufferedPanel6;
        private PictureBox pictureBox25;
        private PictureBox pictureBox26;
        private Label label4;
        private PictureBox pictureBox27;
        private Label label11;
        private PictureBox pictureBox28;
        private Panel pnl_Verificationprogress;
        private PictureBox pictureBox31;
        private PictureBox pictureBox32;
        private Label label23;
        private UserControls.BufferedPanel pnl_Help;
        private PictureBox pictHelp;
        private PictureBox pictureBox29;
        private Label lbl_VisualHelp;
        private UserControls.BufferedFlowLayoutPanel pnl_BandwidthThrottle;
        private Label lblBwUsage;
        private Label lbl_BWPercentage;
        private ToolStripMenuItem mnu_CreateDir;
        private ToolStripTextBox mnu_txtBoxCreateDir;
        /// <summary>
        /// A TrackBar's Value is an int that stays within its Minimum to Maximum range; setting it
        /// outside that range throws.
        /// </summary>
        private TrackBar sliderBandwidth;
        private PictureBox pic_AutoPauseHelp;
        private PictureBox pic_BWHelp;
        private TextBox textBox_MPC;
        private PictureBox pictEditMPC;
        private Label lbl_MPC;
        private PictureBox pic_VisHlpSch4;
        private PictureBox pic_VisHlpSch3;
        private PictureBox pic_VisHlpSch2;
        private PictureBox pic_VisHlpSch1;
        private TabPage Servertabpage;
        private UserControls.BufferedPanel pnl_MultelmeRaset;
        private PictureBox pic_Refresh;
        private PictureBox pic_Delete;
        private PictureBox pictTreeViewShare;
        private Label pic_Snapshots;
        private PictureBox pic_MultipleBkpset;
        private PictureBox pic_BkpsetRemove;
        private PictureBox pic_BkpsetAdd;
        private PictureBox pic_MultipleBackupset;
        private AdvanceBackup.AdvancedBackup advancedBackup1;
        private ComboBox FilterLogFiles;
        private Label lbl_LogFilter;
        private UserControls.BufferedPanel pnl_LogFilter;
        private UserControls.BufferedPanel pnl_BackupLocation;
        private PictureBox pic_BackupLocationBrowse;
        public TextBox txt_BackupLocation;
        private Label label24;
        private ComboBox cmbbox_BackupsetName;
        private PictureBox pictureBox5;
        private PictureBox pictureBox2;
        private Label lbl_BackupProgress;
        private Label lbl_schstatus;
        private Panel pnl_SchBackup;
        private UserControls.ListViewControl Sch_LV_Restoreset_Ctrl;
        private ContextMenuStrip Menu_Restoreset;
        private ToolStripMenuItem mnu_RstsetSelItemsDelete;
        private ToolStripMenuItem mnu_RstsetAllItemsDelete;
        private UserControls.BufferedPanel pnl_RestoreSch;
        private PictureBox pic_RestoreSch;
        private Label label5;
        private PictureBox pictureBox33;
        private ToolStripMenuItem mnu_GetProperties;
        public Label lbl_WaterMarkRstset_Mainfrm;
        private PictureBox pic_SchStop;
        private UserControls.BufferedFlowLayoutPanel pnl_StoppingSch;
        private PictureBox pictureBox30;
        private Label lbl_CurrentSchStatus;
        private Panel pnl_bkpset;
        public Label lbl_WaterMarkBkpset_MainUIfrm;
        private Panel pnl_bkpset_footer;
        private Label lblBkpEstTotalSize;
        public PictureBox pic_QuotaAlert;
        private UserControls.BufferedPanel pnl_BriveDorSync;
        private Label OnlineTour;
        private TabPage Synctabpage;
        private System.Windows.Forms.Timer timer_SyncRefresh;
        private UserControls.BufferedPanel pnl_BackupSyncSwitch;
        private PictureBox pictSwichBtn;
        private PictureBox pictBkpSyncBkgd;
        private PictureBox pict_VisualSyncExp;
        private System.Windows.Forms.Timer timer_VisualHelpSyncExp;
        private ToolStripMenuItem mnu_RestoreVersions;
        private ToolStripMenuItem latestToolStripMenuItem;
        private ToolStripMenuItem secondLastToolStripMenuItem;
        private ToolStripMenuItem thirdLastToolStripMenuItem;
        /// <summary>
        /// ToolStripComboBox hosts a ComboBox inside a menu, so a version can be picked without
        /// leaving the context menu.
        /// </summary>
        private ToolStripComboBox versionsCombo;
        private ComboBox cmbbox_RestoreTreeType;
        private UserControls.CustomButton pic_ViewLogs;
        private UserControls.CustomButton btnBackupNow_Mainfrm;
        private UserControls.CustomButton btnRestoreNow_MainUI_Rstfrm;
        private UserControls.CustomButton btnUpgrade_Mainfrm;
        private ToolStripMenuItem mnuCopy;
        private ToolStripMenuItem mnuPaste;
        private UserControls.BufferedFlowLayoutPanel pnl_AdvBkpVersions;
        private Label lblVersionsforLocalBkp;
        private ComboBox cmbbox_AdvBkpVersions;
        private Label lblRetainLast;
        private UserControls.CustomButton btnRestoreLocal;
        private Panel pnl_DiskImgProgress;
        private PictureBox pictDiskImgProgress;
        private Label lblDiskImgProgress;
        private PictureBox pictureBox37;
        private CheckBox chkRestoreOrigLoc;
        private Label lblBkpTimeElapsedVal;
        private Label lblBkpTimeLeftVal;
        private FlowLayoutPanel flowBkpTimeElapsed;
        private FlowLayoutPanel flowRestTimeLeft;
        private Label lblRestTimeLeftVal;
        private FlowLayoutPanel flowRestTimeElapsed;
        private Label lblRestTimeElapsedVal;
        private FlowLayoutPanel flowBkpTimeEstimated;
        private TabPage Settingstabpage;
        public Backup.Controls.SettingsTabControl settingsControl;
        private UserControls.CustomButton customButton2;
        private Panel pnlSaveStatus;
        private PictureBox picSaveStatus;
        private Label label25;
        private PictureBox picSaveStatusClose;
        private UserControls.BufferedFlowLayoutPanel pnl_DeviceList;
        public ComboBox cmbbox_DeviceList;
        public ComboBox cmbbox_drivelist;
        private FlowLayoutPanel pnlChooseLanguage;
        private Label lblChooseLang;
        private ComboBox cmbChooseLanguages;
        public Label lblSubAcc;
        private TableLayoutPanel tableLayout_Backuptab;
        private Backup.Controls.BackupCntrl LocalBackupControl;
        private Backup.Controls.BackupCntrl NetworkBackupControl;
        private Panel pnl_NetworkBackupStrip;
        private Label lblNetworkBackupStrip;
        private PictureBox picNetworkBackupPlus;
        private Backup.Controls.BackupCntrl OnlineBackupControl;
        private Panel pnl_dummy5;
        private Panel pnl_Dummy3;
        private Panel pnl_Dummy1;
        private FlowLayoutPanel fpnlRestoreFrom;
        private RadioButton rbOnlineRestore;
        private RadioButton rbLocalRestore;
        private FlowLayoutPanel fpnl_BackupRadioButtons;
        private RadioButton rdbOnlineBackup;
        private RadioButton rdbLocalBackup;
        private Label lbl_snapshotdate;
        private FlowLayoutPanel pnl_RestoreIcons;
        private UserControls.CustomButton btnChange;
        private UserControls.CustomButton btn_Empty_Trash;
        private Label label_Empty_Trash;
        private ToolStripMenuItem mnu_RecreateDB;
        private TableLayoutPanel tableLayoutPanel1;
        private UserControls.BufferedPanel bufferedPanel7;
        private Panel pnlRestoreTitle;
        private Label label_Restore_SelectDevice;
        private UserControls.BufferedPanel RestoreNow_pnl;
        public PictureBox HelpIcon;
        private Panel Pnl_Quto;
        private PictureBox pic_TopSeparator;
        private TabPage DummyTabPage;
        private UserControls.CustomButton pictSelectiveSync;
        private Panel pnl_BlueStripAdvanceBackup;
        private UserControls.BufferedFlowLayoutPanel UserName_Panel;
        private PictureBox pic_SystemBackup;
        private PictureBox pic_DiskImage;
        private PictureBox pic_WorkSpaceNavigator;
        private ToolStripMenuItem mnu_RestoreTimeMachineVer;
        private ToolStripMenuItem latestToolStripMenuItemTimeMachineRst;
        private ToolStripMenuItem secondLastToolStripMenuItemTimeMachineRst;
        private ToolStripMenuItem thirdLastToolStripMenuItemTimeMachineRst;
        private ToolStripComboBox mnuTimeMachineRstVersionsCombo;

        #endregion Controls
    }
}
