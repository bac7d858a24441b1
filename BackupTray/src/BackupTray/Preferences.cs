/*
 * Runs the tray application's main form. The constructor loads icons and branded resource strings,
 * resolves the local and app-data paths, writes user-profile ini entries, and then uses the
 * options string to decide whether to show the form, hide it, show a balloon tip or open the error
 * report. It also starts a thread that hooks the form to the shared TCP client singleton and
 * starts a two-minute heartbeat timer. Each heartbeat queues a timestamp and starts a 20-second
 * wait timer; if a timestamp is still queued when that timer fires while the service exe runs, the
 * form unhooks its handlers, stops listening and hooks up again on a fresh thread. On connect the
 * form registers as the tray; on server stop it writes termination markers and abort reasons, and
 * a 4-second timer swaps the tray icon between quota-full and normal variants.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Resources;

using GarviNix;
using Microsoft.Win32;
using Sync;
using UserControls;
using GarviNix.TCP;
using BackupTray.Properties;
using System.Security.Cryptography;
using GarviNix.Utility;
using BackupTray.Forms;
using System.Web;

namespace BackupTray
{
    public partial class Preferences : Form
    {
        #region  "Declaration "
        #region Sync Declaration
        string strSyncConfigFile = string.Empty;
        string strFileName = string.Empty;
        string syncToolTipMessage = string.Empty;

        string strLastMessage = string.Empty;
        string strLastCode = string.Empty;

        private bool bIsSyncOperationComplete = true;
        private int nSyncProcessID = -1;

        Dictionary<string, bool> dictExcludeItems = new Dictionary<string, bool>();
        Dictionary<string, bool> dictPartialExcludeFileItems = new Dictionary<string, bool>();
        Dictionary<string, bool> dictPartialExcludeFolderItems = new Dictionary<string, bool>();
        /// <summary>
        /// Starts as ELMERA, but the constructor sets it to BRIVEDOR before the check that decides
        /// whether InitializeSync runs, so a constructor that reaches that check initializes sync.
        /// </summary>
        private int IDRIVEAPPLICATION = ApplicationID.ELMERA;
        #endregion

        #region Variable Declaration
        /// <summary>
        /// These path and name fields start empty and are filled from the resource dictionary in
        /// the constructor. Most profile calls build their folder as LOCALPATH + IBCOMMON + "\\"
        /// and pass IBWINIDRIVEINI and ELMERAIDRIVE as the next two arguments, so all of them must
        /// be set before any profile read or write.
        /// </summary>
        private string strPortable = "";
        private string strPortablePath = "";
        private string LOCALPATH = "";    //Application path
        private string FILEPATHNAME = "";
        private string IBCOMMON = "";
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        private string SCHDATAFILE = "";
        private string OPENFILEPATH = "";
        private string BACKUP_LOCATION = "";
        private string SCH_TERM_FILE = "";
        private string SCH_RESTORE_TERM_FILE = "";

        private string EXLUDE_PARTIALFOLDERPATH = "";
        private string AppID = string.Empty;
        private string IDREGPATH = string.Empty;
        private string EXE_VERSION_NO = "_100";
        private string SUPPORT_FILE = "avoidbackupforsupport";
        private string RESTORE_SET = "Restore ItemSet";
        private string prevUser = string.Empty;
        private string sUserName = "";
        private string sDTPrvStatus = "";

        private string displayusername = "";

        int genPanlLabelsHeight = 6;
        /// <summary>
        /// Created with the form. The constructor gives it the user name and subscribes to its
        /// pause events, and the close and server-stop handlers hide it and stop its timer.
        /// </summary>
        frmbkpProgress frmProgress = new frmbkpProgress();
        string strBalloonTipText = "";
        string sSchedulerDateTime = "";
        string sSmallDate = "";
        string sBackupsetname = "";
        string sDesktopName = "";
        private string strCurLanguageCode = string.Empty;

        private string strNextTrfValue = "";
        /// <summary>
        /// Holds the timestamps of heartbeat requests sent to the service. servicetestertimer adds
        /// one per tick, and waittimer treats any entry still present when it fires as an
        /// unanswered request.
        /// </summary>
        private List<string> serveractivecalls = new List<string>();
        /// <summary>
        /// Key/value cache of service-side settings. quotatimer reads "ScheduleEmpty" and
        /// "DisableAllSchdulers" from it to pick the disabled icon variants, pause changes are
        /// stored in it, and a disconnect empties it.
        /// </summary>
        private Dictionary<string, string> IniParams = new Dictionary<string, string>();
        private List<string> UserList = new List<string>();

        /// <summary>
        /// Fires every 4 seconds. Each tick flips the tray icon between the quota-full and normal
        /// images, so one full blink cycle takes 8 seconds.
        /// </summary>
        System.Timers.Timer quotatimer = new System.Timers.Timer(4000);

        private string BRIVEDOR_GUI_EXE_NAME = "";

        private string m_SchData = string.Empty;
        private string m_Options = string.Empty;

        #endregion

        #region Object Declaration
        /// <summary>
        /// Used to load icons and images by resource name. A name that has no entry yields null,
        /// which is why the constructor falls back to names taken from the resource dictionary.
        /// </summary>
        readonly System.Resources.ResourceManager resourceManager = Properties.Resources.ResourceManager;

        #endregion

        #region Enum
        public enum Schtype
        {
            BACKUP = 0,
            RESTORE = 1
        }

        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// strOptions selects the startup mode. "pref", "proxytab" and "excltab" show the form;
        /// "mininstall" and "minremotepc" prepare the tray quietly; "min" and "mini" hide it; an
        /// exact "senderr" minimizes, hides and opens the error report. Every option except
        /// "senderr" is compared trimmed and lower-cased.
        /// </summary>
        public Preferences(string strOptions, Mutex appMutex)
        {
            // An exception anywhere below is written to the trace and the constructor returns
            // normally, leaving the form set up only up to the failing step.
            try
            {
                // Both tray icons are loaded by fixed resource names before the designer runs.
                // Either one may be null here and is retried from dictionary-supplied names
                // further down.
                trayIcon_dis = (Icon)resourceManager.GetObject("tray_icon_dis");
                trayIcon = (Icon)resourceManager.GetObject("tray_icon");

                Image imageLogo;
                string autoUpdateIni;

                // If InitializeComponent fails, the message goes to Tracefile.txt beside the
                // startup folder, because IBCOMMON is still empty at this point. Construction then
                // continues with the remaining steps.
                try
                {
                    
                    InitializeComponent();
                    // A non-empty "Icon" entry in the resource dictionary supplies the name to
                    // load when the default tray icon is missing. The length test avoids calling
                    // GetObject with an empty name.
                    if (trayIcon == null)
                    {
                        if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Icon").Length > 0)
                        {
                            trayIcon = (Icon)resourceManager.GetObject(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Icon"));
                        }
                    }
                    this.Icon = trayIcon;
                }
                catch (Exception err)
                {
                    File.WriteAllText(Application.StartupPath + "\\" + IBCOMMON + "\\Tracefile.txt", "Preferences.InitializeComponent: " + err.Message);

                }
                IDRIVEAPPLICATION = ApplicationID.BRIVEDOR;
                // The resource dictionary is loaded here, so GetResource lookups before this line
                // depend on whatever was already loaded.
                GarviNix.AppResource.ResourceDictionary.Resources.LoadResources(1);
                m_AppMutex = appMutex;
                this.Text = GarviNix.Utility.Util.ProductName;

                lblTitleProxySettings.Text = GarviNix.Utility.Util.ProductName;
                this.DoubleBuffered = true;

                #region Configure and Enable/Disable menu items
                // Each menu switch applies only when its entry is non-empty, and the entry is
                // parsed with Convert.ToBoolean. A value other than "true" or "false" in any
                // casing throws FormatException, which the outer catch takes, skipping the rest of
                // the constructor.
                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuStatus").Length > 0)
                {
                    mnuStatus.Visible = Convert.ToBoolean(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuStatus"));
                }


                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuScheduler").Length > 0)
                {
                    mnuScheduler.Visible = Convert.ToBoolean(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuScheduler"));
                }


                // Unlike the other switches, this entry's value is not parsed: any non-empty value
                // hides the web management item.
                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuWebManagement").Length > 0)
                {
                    mnuWebManagement.Visible = false;
                }

                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ToolStripMenuItem1").Length > 0)
                {
                    toolStripMenuItem1.Visible = Convert.ToBoolean(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ToolStripMenuItem1"));
                }
                #endregion

                strPortable = GarviNix.Utility.Util.ProductName;
                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0)
                {
                    strPortablePath = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath");//IDM-251
                }

                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
                {
                    BRIVEDOR_GUI_EXE_NAME = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
                }

                //Load ProPreferences Logo
                imageLogo = Properties.Resources.preference_logo;
                if (imageLogo == null)
                {
                    if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("TrayLogo").Length > 0)
                    {
                        imageLogo = (Image)resourceManager.GetObject(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("TrayLogo"));
                    }
                }
                pict_Logo.Image = imageLogo;

                // Stacks the version label 2 pixels above the update button and the logo 2 pixels
                // above the label. For example, a button Top of 400 and a label Height of 20 give
                // a label Top of 378, and a logo Height of 60 then gives a logo Top of 316.
                lbl_Version_Pref.Top = btnCheckUpdate.Top - lbl_Version_Pref.Height - 2;
                pict_Logo.Top = lbl_Version_Pref.Top - pict_Logo.Height - 2;

                if (trayIcon == null)
                {
                    if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("NotifyIconTray").Length > 0)
                    {
                        trayIcon = (Icon)resourceManager.GetObject(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Icon"));
                    }
                }
                // The notify icon gets whatever trayIcon resolved to after both fallbacks, which
                // may still be null if no named icon was found.
                notifyIconTray.Icon = trayIcon;

                if (trayIcon_dis == null)
                {
                    trayIcon_dis = (Icon)resourceManager.GetObject("tray_icon_dis");
                }


                //Get the app config details from ini
                IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
                //C64873 - SCH DATA FILE
                SCHDATAFILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
                OPENFILEPATH = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("openfilepath");
                BACKUP_LOCATION = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("BackupLocation");
                SCH_TERM_FILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
                SCH_RESTORE_TERM_FILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("schedulerestoretermfile");

                AppID = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
                EXLUDE_PARTIALFOLDERPATH = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ExclPartFldPath");

                autoUpdateIni = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBLocalAppPathFName");
                IDREGPATH = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IDREGPATH");


                //Load .ini paths
                FileReadWrite ObjReadWrite = new FileReadWrite();
                // Both paths are filled by reference. An empty LOCALPATH falls back to the
                // executable's folder with a trailing backslash, and that backslash matters
                // because later code joins LOCALPATH and IBCOMMON with no separator.
                ObjReadWrite.GetLocalandAppDataPath(ref LOCALPATH, ref FILEPATHNAME);
                if (LOCALPATH == "")
                {
                    LOCALPATH = @System.IO.Path.GetDirectoryName(Application.ExecutablePath) + "\\";

                }

                objUtil = new GarviNix.Utility.Util(LOCALPATH, FILEPATHNAME);

                // The UI culture of the current thread is built from the chosen language right
                // after it is configured. CultureInfo throws for a name it does not recognise,
                // which would end the constructor through the outer catch.
                ConfigureLocalizationLanguage();
                System.Threading.Thread.CurrentThread.CurrentUICulture
                    = new System.Globalization.CultureInfo(GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);

                //1. Write appProfileUser. This will be used in Update_Sch.exe if GUI stopped, to start the tray.
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", System.Environment.UserName);

                //C60635 :Ini entry for date time for windows desktop notification
                try
                {
                    // Joins the culture's short date pattern and long time pattern with a space;
                    // en-US, for example, gives "M/d/yyyy h:mm:ss tt". The empty catch lets
                    // startup continue if this write fails.
                    string strSysteTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SysTimeFormat", strSysteTimeFormat);
                }
                catch
                {
                }


                //2. Create AutoUpdateiDrive.ini if it does not exist.
                if (!File.Exists(FILEPATHNAME + autoUpdateIni))
                {
                    //Create AutoUpdateiDrive.ini
                    objUtil.File_WriteAppend(FILEPATHNAME, autoUpdateIni, LOCALPATH, false, false, 0, Encoding.Unicode);
                }

                toolTips.SetToolTip(this.pictHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));

                m_Options = strOptions; // passed by Update.cs which is minimized mode or preference mode
                string active = "";
                // A blank "COMP" profile value, for example on a first run, is the only trigger
                // for writing the default ini keys.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref active);
                if (active.Trim() == "")
                {
                    SetDefaultINIKeys();
                }

                //Register delegate to handle link click in MessageBox
                RunDialogHandler = new UserControls.MessageBoxLinkClickedHandler(GarviNix.Utility.Util.DisplayRunDialog);

                // sUserName still holds its initial empty value here; the profile user name is
                // read further down, after the mode handling.
                frmViewLogs = new UserControls.ViewLogsThin(LOCALPATH, FILEPATHNAME);
                frmViewLogs.UserName = sUserName;
                // The error-report form is told whether it was opened from the "senderr" start
                // mode, which passes "FromMain" instead of an empty string.
                if (strOptions == "senderr")
                {
                    frmSendReport = new SendErrorReport("FromMain");
                }
                else
                {
                    frmSendReport = new SendErrorReport("");
                }


                this.DoubleBuffered = true;
                // Enables resize redraw and full user painting with double buffering, so the form
                // repaints as a whole during resizing.
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);

                ConfigureLocalizationLanguage();
                System.Threading.Thread.CurrentThread.CurrentUICulture
                    = new System.Globalization.CultureInfo(GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);

                // The watcher is created without a path or events, so it watches nothing until
                // configured elsewhere.
                fw_CDPBkpset = new FileSystemWatcher();

                if (strOptions.Trim().ToLowerInvariant() == "pref")
                {
                    base.Show();
                    // "pref" returns here. It therefore skips reading the user name, creating the
                    // scheduler form, starting the socket thread, initializing sync, loading
                    // autocomplete lists and setting tray visibility.
                    return;
                }
                else if (strOptions.Trim().ToLowerInvariant() == "proxytab")
                {
                    // "proxytab" and "excltab" show the form but, unlike "pref", continue with the
                    // rest of the setup.
                    base.Show();
                }
                else if (strOptions.Trim().ToLowerInvariant() == "excltab")
                {
                    base.Show();
                }
                else if (strOptions.Trim().ToLowerInvariant() == "mininstall" || strOptions.Trim().ToLowerInvariant() == "minremotepc")
                {
                    // The auto-update flag is read and then reset to "0", so the auto-update
                    // balloon text appears only on the first minimized start after the flag was
                    // set.
                    string autoUpdateStatus = string.Empty;
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyAutoUpdate", ref autoUpdateStatus);

                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyAutoUpdate", "0");

                    //check for msp, IBWINIDRIVEINI IsMSP
                    string strIsMSP = string.Empty;
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsMSP", ref strIsMSP);
                    strIsMSP = "1";// BRIVEDOR-20
                    if (strIsMSP == "1")
                    {
                        IsThinClient = true;
                    }


                    // "minremotepc" skips the balloon and goes straight to the explorer check or
                    // hide.
                    if (strOptions.Trim().ToLowerInvariant() != "minremotepc")
                    {
                        notifyIconTray.BalloonTipTitle = strPortable;
                        // A flag of "1" selects the auto-update message; any other value shows the
                        // product name followed by the BAL_TIP_MESSAGE resource.
                        if (autoUpdateStatus == "1")
                        {
                            notifyIconTray.BalloonTipText = AUTO_UPDATE_MESSAGE;
                        }
                        else
                        {
                            notifyIconTray.BalloonTipText = strPortable + " " + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("BAL_TIP_MESSAGE");
                        }

                        notifyIconTray.BalloonTipIcon = ToolTipIcon.None;
                        // The first assignment is replaced at once, so the balloon ends up with
                        // the icon configured on toolTip1.
                        notifyIconTray.BalloonTipIcon = toolTip1.ToolTipIcon;
                        if (objUtil.IsTrayVisible()) // IDM-314, Check whether tray can be shown or not depends on the utility
                        {
                            // Shows the balloon with a 20000 ms timeout, but only when the utility
                            // reports that the tray is visible.
                            notifyIconTray.ShowBalloonTip(20000);
                        }
                    }


                    // When AppID is "1", explorer is restarted and the form is not hidden in this
                    // branch; any other AppID just hides the form.
                    if (AppID == "1")
                    {
                        //close Explorer and Re launch
                        CheckandRestartExplorer(sUserName);
                    }

                    else
                        this.Hide();
                }
                else if (strOptions.Trim().ToLowerInvariant() == "min" || strOptions.Trim().ToLowerInvariant() == "mini")
                {
                        this.Hide();
                }

                else if (strOptions.Trim().ToLowerInvariant() != "schprog" && strOptions == "senderr")
                {
                    WindowState = FormWindowState.Minimized;
                    // Pumps pending messages so the minimize takes effect before the form hides
                    // and the report dialog opens.
                    Application.DoEvents();
                    this.Hide();
                    OpenSendErrReport();
                }
                sUserName = string.Empty;
                // The user name is read from the profile only now, and the progress form receives
                // it a few lines below.
                objUtil.ReadUserProfile((LOCALPATH + IBCOMMON + @"\"), IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);


                frm_ManageSch = new ManageScheduler();
                ProcessRestartTimer = System.DateTime.Now;
                frmProgress.UserName = sUserName;
                // The client setup runs on a separate thread. It only subscribes the socket and
                // timer handlers and starts the heartbeat timer; the connection itself is reported
                // later through client_clientConnected.
                System.Threading.Thread _clientsocketthread = new System.Threading.Thread(new System.Threading.ThreadStart(CreateClient));
                _clientsocketthread.Start();

                // Pause and resume actions on the progress form are forwarded to the service by
                // these handlers.
                frmProgress.PauseResUpdated += new System.EventHandler<GarviNix.Utility.Util.StatusEventArgs>(frmProgress_PauseResUpdated);
                frmProgress.SyncPauseUpdated += new frmbkpProgress.SyncPause(frmProgress_SyncPauseUpdated);

                if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR)
                {
                    InitializeSync();
                }

                frmViewLogs.LogItemDeleted += new System.EventHandler(frmViewLogs_LogItemDeleted);
                RerenderWindow();

                string strauto = string.Empty;
                // AutoComp.ini stores earlier proxy entries as comma-separated lists.
                // RemoveEmptyEntries drops blank items, so "p1,,p2" gives the two suggestions "p1"
                // and "p2"; an empty or missing value leaves the textbox without custom
                // suggestions.
                objUtil.ReadFromIni(LOCALPATH + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Server", ref strauto);
                if (!string.IsNullOrEmpty(strauto))
                {
                    string[] strlist = strauto.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    var autoCompMode = new AutoCompleteStringCollection();
                    autoCompMode.AddRange(strlist);
                    txtProxyServer.AutoCompleteCustomSource = autoCompMode;
                }

                strauto = string.Empty;
                // The port list is split the same way as the server list.
                objUtil.ReadFromIni(LOCALPATH + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Port", ref strauto);
                if (!string.IsNullOrEmpty(strauto))
                {
                    string[] strlist = strauto.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    var autoCompMode = new AutoCompleteStringCollection();
                    autoCompMode.AddRange(strlist);
                    txtProxyPort.AutoCompleteCustomSource = autoCompMode;
                }

                strauto = string.Empty;

                // The username list is split the same way, giving the proxy username textbox its
                // suggestions.
                objUtil.ReadFromIni(LOCALPATH + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Username", ref strauto);
                if (!string.IsNullOrEmpty(strauto))
                {
                    string[] strlist = strauto.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    var autoCompMode = new AutoCompleteStringCollection();
                    autoCompMode.AddRange(strlist);
                    txtProxyUsername.AutoCompleteCustomSource = autoCompMode;
                }


                SetTrayIconVisibility(objUtil);
            }

            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.Preferences(): " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Tells the service that a log item was deleted. It sends the profile user name and
        /// current profile name, and the object initializer overrides ProfileName with the Windows
        /// user name.
        /// </summary>
        void frmViewLogs_LogItemDeleted(object sender, System.EventArgs e)
        {
            GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new RemoteManageLogCommand(sUserName, GarviNix.Utility.Util.GetCurrentProfilename(), "LogItem") { ProfileName = Environment.UserName });
        }

        #region Private Functions

        #region Application Start & Form Show

        /// <summary>
        /// Sets the chosen language on the shared localization manager and clears the previous
        /// language; callers then build a CultureInfo from it, so the value must be a valid culture
        /// name. The local variable hides the field of the same name, so the field is not changed,
        /// and any exception is ignored.
        /// </summary>
        public void ConfigureLocalizationLanguage()
        {
            try
            {
                string strCurLanguageCode = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref strCurLanguageCode);
                strCurLanguageCode = "en-US";
                GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage = strCurLanguageCode;
                GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenPrevLanguage = string.Empty;
            }
            catch
            {
            }
        }

        #endregion

        #region UI Event Handling

        /// <summary>
        /// Re-renders both tray context menus with localized text and then refreshes their
        /// tooltips.
        /// </summary>
        private void RefreshContextMenuStrips()
        {
            UserControls.Utility.LocalizationUtility.RenderContextMenuControls(mnuTray);
            UserControls.Utility.LocalizationUtility.RenderContextMenuControls(notifyIconTray.ContextMenuStrip);
            RenderToolTips();
        }

       

        /// <summary>
        /// Each tooltip text is looked up by key, so a change of language takes effect only once
        /// this runs again.
        /// </summary>
        private void RenderToolTips()
        {
            mnuQuotaUpgrade.ToolTipText = GarviNix.AppResource.ToolTips.GetLocalizationString("TT_UPGRADEHIGHSTORAGE");
            mnuBriveDorWebsite.ToolTipText = GarviNix.AppResource.ToolTips.GetLocalizationString("TT_ACCESS_FILES_FROM_WEB");
            mnuCheckForUpdate.ToolTipText = GarviNix.AppResource.ToolTips.GetLocalizationString("TT_CHECK_FOR_LATEST_VER");
            mnuProxySettings.ToolTipText = GarviNix.AppResource.ToolTips.GetLocalizationString("TT_PREFERENCES");
            mnuWebManagement.ToolTipText = GarviNix.AppResource.ToolTips.GetLocalizationString("TT_REMOTE_MANAGE");
        }

        #endregion UI Event Handling
        #region SocketClient

        /// <summary>
        /// optype 5 sends the local-backup pause type and any other value the backup pause type,
        /// both with the progress form's user name and the new status. The status is also cached in
        /// IniParams under "PauseStatus".
        /// </summary>
        void frmProgress_PauseResUpdated(object sender, GarviNix.Utility.Util.StatusEventArgs e)
        {
            if (optype == 5)
            {
                TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.PauseResumeLocalBackup, frmProgress.UserName, e.Status));
            }
            else
            {
                TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.PauseResumeBackup, frmProgress.UserName, e.Status));
            }
            AddToIniParams("PauseStatus", e.Status);
        }

        /// <summary>
        /// Sets the chosen culture on the thread raising the event so the localized quota message
        /// uses the user's language.
        /// </summary>
        private void quotatimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);
            // The flag tracks which phase is on screen. One tick shows the quota-full icon and
            // sets the quota-exceeded tooltip, and the next restores the normal icon. Either phase
            // uses the disabled variant when ScheduleEmpty or DisableAllSchdulers is "1".
            if (!bOverQuotaIcon)
            {
                if ((IniParams.ContainsKey("ScheduleEmpty") && IniParams["ScheduleEmpty"] == "1") || (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1"))
                {
                    notifyIconTray.Icon = Properties.Resources.tray_quotafull_dis;
                }
                else
                {
                    notifyIconTray.Icon = Properties.Resources.tray_quotafull;
                    
                }
                
                bOverQuotaIcon = true;
                lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_QUOTA_EXCEEDED");
            }
            else
            {               
                if ((IniParams.ContainsKey("ScheduleEmpty") && IniParams["ScheduleEmpty"] == "1") || (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1"))
                {
                    notifyIconTray.Icon = Properties.Resources.tray_icon_dis;
                }
                else
                {
                    notifyIconTray.Icon = Properties.Resources.tray_icon;
                }
                
                bOverQuotaIcon = false;
            }
        }

        /// <summary>
        /// Every call subscribes the handlers again. waittimer therefore removes its subscriptions
        /// before it runs this method on a new thread, so those handlers do not fire twice.
        /// ServiceStopped stays true until a connect event clears it, and failures are ignored.
        /// </summary>
        private void CreateClient()
        {
            try
            {
                GarviNix.TCP.TCPClientWrapper.Instance.clientConnected += new EventHandler<EventArgs>(client_clientConnected);
                GarviNix.TCP.TCPClientWrapper.Instance.clientDisconnected += new EventHandler<EventArgs>(Instance_clientDisconnected);
                GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += new MessageReceivedEventHandler(client_MessageReceived);
                GarviNix.TCP.TCPClientWrapper.Instance.ServerStopped += new EventHandler<EventArgs>(Instance_ServerStopped);
                GarviNix.TCP.TCPClientWrapper.Instance.CloseApp += Instance_CloseApp;

                quotatimer.Elapsed += new ElapsedEventHandler(quotatimer_Elapsed);
                servicetestertimer.Elapsed += new ElapsedEventHandler(servicetestertimer_Elapsed);
                servicetestertimer.Start();
                waittimer.Elapsed += new ElapsedEventHandler(waittimer_Elapsed);
                ServiceStopped = true;


            }
            catch
            {

            }
        }

        /// <summary>
        /// Marks the service as stopped and hides the progress form, stopping its timer, without
        /// writing any marker files.
        /// </summary>
        void Instance_CloseApp(object sender, EventArgs e)
        {
            ServiceStopped = true;
            frmProgress.Visible = false;
            frmProgress.Hide();
            frmProgress.EnableDisableTimer(false);
        }

        /// <summary>
        /// Besides hiding progress, this writes "3" to the schedule term file and, when a profile
        /// user name is known, to that user's backup, local-backup and restore term files, so a
        /// user "user1" gets "backup_term_user1.txt". Every catch is empty.
        /// </summary>
        void Instance_ServerStopped(object sender, EventArgs e)
        {
            string Username = string.Empty;
            try
            {
                ServiceStopped = true;
                frmProgress.Visible = false;
                frmProgress.Hide();
                frmProgress.EnableDisableTimer(false);
                objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref Username);
                if (!string.IsNullOrEmpty(Username))
                {
                    objUtil.WriteintoUTF8file(LOCALPATH, "backup_term_" + Username + ".txt", "3", true);
                    objUtil.WriteintoUTF8file(LOCALPATH, "Localbackup_term_" + Username + ".txt", "3", true);
                    objUtil.WriteintoUTF8file(LOCALPATH, "restore_term_" + Username + ".txt", "3", true);
                }//IDM-128
                // Abort reason "31" is written for all four job kinds: backup, scheduled backup,
                // restore and scheduled restore.
                objUtil.WriteAbortReason("backup", "31");
                objUtil.WriteAbortReason("schbackup", "31");
                objUtil.WriteAbortReason("restore", "31");
                objUtil.WriteAbortReason("schrestore", "31");
                
            }
            catch
            {

            }
        }
        /// <summary>
        /// The heartbeat fires every 120000 ms (2 minutes), and the reply window is 20000 ms.
        /// waittimer stops itself on its first tick, so it fires once per heartbeat.
        /// </summary>
        System.Timers.Timer servicetestertimer = new System.Timers.Timer(120000);
        System.Timers.Timer waittimer = new System.Timers.Timer(20000);
        private bool bShowDesktopNotification = true;
        private bool bShowBallon = true;
        /// <summary>
        /// While Util.IsServiceStopped() returns false, each tick queues the current long time
        /// string and sends it with ISSERVERACTIVE, then opens the reply window. Otherwise it
        /// clears the schedule file data and writes "3" to the schedule term file.
        /// </summary>
        void servicetestertimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!Util.IsServiceStopped())
            {
                string time = System.DateTime.Now.ToLongTimeString();
                serveractivecalls.Add(time);
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ISSERVERACTIVE, time));

                waittimer.Start();
            }
            else
            {
                objUtil.ChangeSchFileData("0", "");
                objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);
            }
        }
        /// <summary>
        /// A timestamp still queued at this point while the service exe is running counts as a lost
        /// connection. The tray then unhooks its handlers, stops listening and runs CreateClient
        /// again on a new thread.
        /// </summary>
        void waittimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            waittimer.Stop();
            if (true == serveractivecalls.Count > 0 && true == Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
            {
                serveractivecalls.Clear();
                ServiceStopped = true;
                TCPServer.WriteLog("Tray no reply from service" + System.Environment.NewLine);
                GarviNix.TCP.TCPClientWrapper.Instance.clientConnected -= new EventHandler<EventArgs>(client_clientConnected);
                GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived -= new MessageReceivedEventHandler(client_MessageReceived);
                GarviNix.TCP.TCPClientWrapper.Instance.ServerStopped -= new EventHandler<EventArgs>(Instance_ServerStopped);
                GarviNix.TCP.TCPClientWrapper.Instance.CloseApp -= Instance_CloseApp;
                servicetestertimer.Elapsed -= new ElapsedEventHandler(servicetestertimer_Elapsed);
                waittimer.Elapsed -= new ElapsedEventHandler(waittimer_Elapsed);
                GarviNix.TCP.TCPClientWrapper.Instance.StopListening();


                System.Threading.Thread _clientsocketthread = new System.Threading.Thread(new System.Threading.ThreadStart(CreateClient));
                _clientsocketthread.Start();
                return;
            }
            else if (GarviNix.Utility.Util.IsServiceStopped())
            {
                serveractivecalls.Clear();
                objUtil.ChangeSchFileData("0", "");
                objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);
            }
        }

        /// <summary>
        /// Emptying the cache makes quotatimer pick the enabled icon variants until LoadIniDetails
        /// refills it on the next connect.
        /// </summary>
        void Instance_clientDisconnected(object sender, EventArgs e)
        {
            IniParams.Clear();
        }

        /// <summary>
        /// On connect the tray registers with "TRAY", reloads the ini details and clears
        /// ServiceStopped. When the profile user name is known, it sends that name as both
        /// UPDATEUSERNAME and PASSINGCAPTION, then reapplies tray visibility and checks the
        /// empty-plan flag.
        /// </summary>
        void client_clientConnected(object sender, EventArgs e)
        {
            try
            {
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.TRAYREGISTER, "TRAY"));
                LoadIniDetails();
                ServiceStopped = false;
                if (!string.IsNullOrEmpty(sUserName))
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UPDATEUSERNAME, sUserName));
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.PASSINGCAPTION, sUserName));
                }
                TCPServer.WriteTrace("Tray Registered");
                SetTrayIconVisibility(objUtil);
                LaunchEmptyBackupPlanform(true);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in  client_ClientConnected : " + ex.Message);
            }
        }
        #region Launch EmptyBackupPlan Form

        /// <summary>
        /// With readFromIni false the dialog is shown whenever the tray is visible; with true it
        /// needs ShowEmptyBackupPlanForm to be "1". The flag is reset to "0" afterwards so the
        /// prompt appears once.
        /// </summary>
        private void LaunchEmptyBackupPlanform(bool readFromIni = false)
        {
            string showEmptyBackupPlanform = string.Empty;
            try
            {
                if (objUtil.IsTrayVisible())
                {
                    objUtil.ReadUserProfile(LOCALPATH + @"\" + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowEmptyBackupPlanForm", ref showEmptyBackupPlanform);
                    if (!readFromIni || showEmptyBackupPlanform == "1")
                    {
                        // FindWindow returns 0 when no window titled "NotifyEmptyPlan" exists. In
                        // that case the dialog is opened through Invoke, which happens only when
                        // this runs off the UI thread; an open window is brought to the front
                        // instead.
                        int a = FindWindow(null, "NotifyEmptyPlan");
                        if (a == 0)
                        {
                            if(this.InvokeRequired)
                            {
                                this.Invoke((MethodInvoker)delegate
                                {
                                    emptyPlanform.Activate();
                                    SetForegroundWindow(emptyPlanform.Handle.ToInt32());
                                    emptyPlanform.ShowDialog();
                                });
                            }
                           
                        }
                        else
                        {
                            SetForegroundWindow(a);
                        }
                        objUtil.WriteUserProfile(LOCALPATH + @"\" + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowEmptyBackupPlanForm", "0");
                    }
                }
                // The dialog instance is closed and replaced after each call, so the next prompt
                // uses a new NotifyEmptyPlan.
                if (emptyPlanform == null)
                {
                    emptyPlanform = new NotifyEmptyPlan();
                }
                else
                {
                    emptyPlanform.Close();
                    
                        emptyPlanform = new NotifyEmptyPlan();
                    
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("LaunchEmptyBackupPlanform: " + e.Message);
            }
        }

        #endregion

        #region Launch PrivateKey Form
        /// <summary>
        /// settingValue is parsed with Int32.Parse into form.retvalue. A non-numeric value throws
        /// FormatException, which is traced, and the dialog is not shown.
        /// </summary>
        private void LaunchPrivateform(string settingValue)
        {
            try
            {
                string userName = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + @"\" + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
                form.SetPreRequisites(LOCALPATH, FILEPATHNAME, userName);
                objUtil.Write_Trace("Private keyword recieved Launch");
                if (!string.IsNullOrEmpty(settingValue))
                {
                    form.retvalue = Int32.Parse(settingValue);

                }
                // A 0 from FindWindow means no "EncryptionForm" window is open, so the shared form
                // is shown modally; otherwise the existing window is brought to the front.
                int b = FindWindow(null, "EncryptionForm");
                if (b == 0)
                {
                    form.Activate();
                    SetForegroundWindow(form.Handle.ToInt32());
                    form.ShowDialog();
                }
                else
                {
                    SetForegroundWindow(b);
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("LaunchPrivateform: " + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Both dialogs are created with the form. The encryption form instance is reused on every
        /// call, while the empty-plan instance is replaced after each check.
        /// </summary>
        private BackupTray.Forms.EncryptionForm form = new BackupTray.Forms.EncryptionForm();
        private BackupTray.Forms.NotifyEmptyPlan emptyPlanform = new BackupTray.Forms.NotifyEmptyPlan();

        #endregion
        #region "Form Events"

        private void KeyForm_Shown(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion
    }
}
