/*
 * Keeps one mailbox-database backup set per destination mode, lets the user save, delete or
 * schedule it, and shows live progress pushed by a TCP service. The two flags
 * MSExchangeServerLocalBackupOnly and MSExchangeServerExpressBackupOnly choose the mode, and both
 * false means online. Each mode has its own profile keys and its own *_TmpExchangeBackupSet.txt
 * list file. The Configure handlers set those flags first and then call
 * ReadMSExchangeServerTempPath and FetchMSExchangeServerDBDetails, which depend on them. Progress
 * arrives through TCPClientWrapper.Instance.MessageReceived, and UpdateExchangeBkpProgress places
 * two service phases on one 0–100 bar. A one-second timer plus a stopwatch offset by
 * StartMillisecond supplies the elapsed-time text between messages.
 */
using GarviNix.TCP;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using GarviNix.AppResource;
using GarviNix.Logging;
using GarviNix.Utility;
using System.Collections.Generic;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.BaseViewModels;
using System.Text;
using System.IO;
using System.Diagnostics;
using Timer = System.Timers.Timer;

namespace BriveDor.ViewModels.ServerBackup.ExchangeServer
{
    /// <summary>
    /// Because the constructor subscribes to the shared TCPClientWrapper.Instance, every instance
    /// of this view model sees every message that the wrapper raises.
    /// </summary>
    public class ExchangeServerBackupViewModel : BaseViewModel
    {
        #region Event Handler

        /// <summary>
        /// Raised only from the IsFullScreenExpand setter: true when the left grid has just been
        /// hidden, false when it is shown again.
        /// </summary>
        public event Action<bool> ChangeLeftGridSize;

        #endregion

        #region Commands

        /// <summary>
        /// Each command wraps a private Execute method and has a CanExecute that always returns
        /// true, so the bound buttons are never disabled through the command.
        /// </summary>
        public RelayCommand MSExchangeServerScheduleNowCommand { get; set; }
        public RelayCommand BackupFileBrowseCommand { get; set; }
        public RelayCommand MSExchangeDeleteBackupSetCommand { get; set; }
        public RelayCommand MSExchangeSaveBackupSetCommand { get; set; }

        #endregion

        #region ViewModel

        /// <summary>
        /// Holds every progress value the view shows. It is written both by the message handler and
        /// by the timer's Elapsed handler.
        /// </summary>
        public ServerBackupProgressViewModel ServerProgressVM { get; set; }
        /// <summary>
        /// Counts 0..99 and wraps, one step per timer tick. It feeds the bar only while the
        /// percentage is hidden.
        /// </summary>
        private Int32 DummyProgressValue { get; set; }
        /// <summary>
        /// Not assigned anywhere in this class. The message handlers dereference it to lock
        /// destination selection during a backup and unlock it after a scheduled backup ends.
        /// </summary>
        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }

        #endregion

        #region Data

        /// <summary>
        /// Scratch buffer filled by ref through ObjUtil.ReadUserProfile. It is reset to empty
        /// before each lookup so that a failed read does not leave an older drive behind.
        /// </summary>
        private string sDrive = string.Empty;
        /// <summary>
        /// Name of the file that receives "3" when a BKP_UNDERWAY result reports CDP_UNDERWAY. It
        /// is loaded from resources in the constructor.
        /// </summary>
        private string SCH_TERM_FILE = string.Empty;


        /// <summary>
        /// Express destination drive. It is loaded by ConfigureExpressCloudDriveControls, updated
        /// by ConfigureBackupLocation, and passed to WriteDestinationAndVersion on an express save.
        /// </summary>
        private string PortableDrive { get; set; } = string.Empty;
        /// <summary>
        /// Destination drive for the non-express modes. It is passed to WriteDestinationAndVersion
        /// on an online save.
        /// </summary>
        private string LocalPortableDrive { get; set; } = string.Empty;
        /// <summary>
        /// Set only by ConfigureBackupLocation, for express or local mode.
        /// ExchangeServerSaveBackupSet checks it to detect a mapped network destination.
        /// </summary>
        private string BackupDestination = string.Empty;


        #endregion

        #region Resources

        /// <summary>
        /// Name of the INI file that holds the APIEXCHANGE_* keys, resolved once from the resource
        /// key "IBWINIDRIVEINI".
        /// </summary>
        private string IBWININI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");

        #endregion


        private ObservableCollection<EncryptionComboBoxitem> _MSExchangeServercomboBoxitems;
        private EncryptionComboBoxitem _MSExchangeServerselectedEncryption;
        private bool _msExchangeServerBackup;
        private ObservableCollection<MSEXchangeServerDatabaseDetails> _MSExchangeServerDBDetails;
        private bool isFullScreenExpand = false;
        private string _msExchangeServerTempPath;
        private bool _msExchangeServerLocalBackupOnly;
        private bool _msExchangeServerExpressBackupOnly;
        private bool _MSExchangeServerBackupsetPresent;
        private bool isCircularProgressVisible = false;
        private bool isProgressTabVisible = false;
        private bool _isLeftGridVisible = true;
        /// <summary>
        /// The elapsed time shown is StartMillisecond plus this stopwatch's elapsed milliseconds.
        /// Resyncing means resetting the stopwatch and moving the offset into StartMillisecond.
        /// </summary>
        private Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the elapsed-time
        /// updates do not run on the thread that started the timer.
        /// </summary>
        private System.Timers.Timer backupElapsed_Timer;

        /// <summary>
        /// Message won't be pushed to the user, It just detect whether backup is got completed from local cache or not(From UI side)
        /// </summary>
        private bool islocalprogress = false;

        /// <summary>
        /// It just a holder to cache the completed progress response if service couldn't send since previous msg is still in progress
        /// </summary>
        ProgressResponse cachedresponse = null;

        /// <summary>
        /// Millisecond offset added to the stopwatch. It comes from the service's reported elapsed
        /// time when the display is resynced, and is 0 after a fresh start.
        /// </summary>
        public long StartMillisecond = 0;

        /// <summary>
        /// Holdless to detect whether completed response is recieved or not
        /// </summary>
        private bool bcachedresponserecieved = false;

        /// <summary>
        /// Flag to specify whether backup is paused or not
        /// </summary>
        private bool bPauseBackup = false;

        /// <summary>
        /// Map drive username password details
        /// </summary>
        MapDriveAuthWindow MapDriveDetails = null;

        /// <summary>
        /// The steps must run in this order. Legacy list files are seeded before Initialize reads
        /// them, SCH_TERM_FILE is loaded before any message can need it, and the TCP subscription
        /// comes last, after all the state it uses exists. At this point MSExchangeServerDBDetails
        /// is still null, so FetchMSExchangeServerDBDetails returns at once when Initialize calls
        /// it.
        /// </summary>
        public ExchangeServerBackupViewModel()
        {
            MSExchangeServerScheduleNowCommand = new RelayCommand((o) => { MSExchangeServerScheduleNowCommandExecute(o); }, (o) => { return true; });
            BackupFileBrowseCommand = new RelayCommand((o) => { ExchangeServerBackupFileBrowseCommandExecute(o); }, (o) => { return true; });
            MSExchangeDeleteBackupSetCommand = new RelayCommand((o) => { ExchangeServerDeleteBackupSetCommandExecute(o); }, (o) => { return true; });
            MSExchangeSaveBackupSetCommand = new RelayCommand((o) => { ExchangeServerSaveBackupsetCommandExecute(o); }, (o) => { return true; });
            // Must run before Initialize_MSExchangeServerBackup_View so that the local and online
            // list files exist when they are read.
            BackWardCompatibality();
            ServerProgressVM = new ServerBackupProgressViewModel();
            DummyProgressValue = 0;
            // Starts false. Initialize_MSExchangeServerBackup_View sets it true if the user
            // already has an Exchange_mailbox backup set.
            MSExchangeServerBackupsetPresent = false;
            SCH_TERM_FILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
            Initialize_MSExchangeServerBackup_View();

            // The timer ticks every 1000 ms but is not started here. UpdateExchangeBkpProgress
            // starts it when a backup begins or when the display resyncs.
            backupElapsed_Stopwatch = new Stopwatch();
            backupElapsed_Timer = new Timer();
            backupElapsed_Timer.Interval = 1000;
            backupElapsed_Timer.Elapsed += BackupElapsed_Timer_Elapsed;

            // From here on, every ProgressResponse and BackupRestoreResult sent through the shared
            // wrapper reaches Instance_MessageReceived.
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
        }

        /// <summary>
        /// Copies the single legacy TmpExchangeBackupSet.txt to Local_TmpExchangeBackupSet.txt and
        /// to Online_TmpExchangeBackupSet.txt. Each copy happens only when that target is missing,
        /// so existing per-mode lists are never overwritten. The Express_ file is not seeded.
        /// </summary>
        private void BackWardCompatibality()
        {
            if (!File.Exists(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "Local_TmpExchangeBackupSet.txt")) && File.Exists(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "TmpExchangeBackupSet.txt")))
            {
                File.Copy(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "TmpExchangeBackupSet.txt"), string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "Local_TmpExchangeBackupSet.txt"));
            }
            if (!File.Exists(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "Online_TmpExchangeBackupSet.txt")) && File.Exists(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "TmpExchangeBackupSet.txt")))
            {
                File.Copy(string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "TmpExchangeBackupSet.txt"), string.Format(@"{0}\{1}\{2}", Util.GetAppDataPath(), "IBCOMMON", "Online_TmpExchangeBackupSet.txt"));
            }
        }
        /// <summary>
        /// Selects online mode by clearing both mode flags. The flags must be cleared before the
        /// two reads, because both methods choose their profile key and list file from them.
        /// </summary>
        internal void ConfigureOnlineBackupControls(object sender, EventArgs e)
        {
            (sender as OnlineLocalCloudDriveSelectionViewModel).IsLocalCloudBackup = false;
            (sender as OnlineLocalCloudDriveSelectionViewModel).IsBrivedorExpressCloudBackup = false;
            MSExchangeServerExpressBackupOnly = false;
            MSExchangeServerLocalBackupOnly = false;
            ReadMSExchangeServerTempPath();
            FetchMSExchangeServerDBDetails();
        }

        /// <summary>
        /// Selects express mode and resolves the express drive. The profile key
        /// APIEXCHANGE_EXPRESSDRIVE is tried first, and then PortableDrive in IBWINIDRIVEINI under
        /// the application path.
        /// </summary>
        internal void ConfigureExpressCloudDriveControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsLocalCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                var vm = sender as OnlineLocalCloudDriveSelectionViewModel;
                // ReadUserProfile fills by ref, so the buffer is emptied first; otherwise a
                // missing key would leave a previous mode's drive in it.
                sDrive = string.Empty;
                ObjUtil.ReadUserProfile(
                                        Util.GetLocalPath(),
                                        string.Format(@"\{0}\{1}", IBCOMMON, IBWININI),
                                        ELMERAIDRIVE,
                                        "APIEXCHANGE_EXPRESSDRIVE",
                                        ref sDrive);

                if (!string.IsNullOrEmpty(sDrive))
                {
                    PortableDrive = sDrive;
                }
                else
                {
                    // Fallback lookup. If this key is empty too, PortableDrive ends up empty and
                    // the selection view model shows no express destination.
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\",
                    IBWINIDRIVEINI,
                    ELMERAIDRIVE,
                    "PortableDrive",
                    ref sDrive);

                    PortableDrive = sDrive;
                }
                // The flags are set before ReadMSExchangeServerTempPath and
                // FetchMSExchangeServerDBDetails so that both pick the express key and the
                // Express_ list file.
                MSExchangeServerExpressBackupOnly = true;
                MSExchangeServerLocalBackupOnly = false;
                // Pushes the resolved drive back to the selection control so that it displays the
                // current express destination.
                vm.ExpressBackupDestination = PortableDrive;
                ReadMSExchangeServerTempPath();
                FetchMSExchangeServerDBDetails();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ConfigureExpressCloudDriveControls: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Fills ServerName and, only when ReadXMLBackupset returns at least one Exchange_mailbox
        /// set for the user, loads the temporary path and the checked databases and marks the set
        /// as present. Any exception is logged and the view keeps its defaults.
        /// </summary>
        public void Initialize_MSExchangeServerBackup_View()
        {
            try
            {
                List<string> BackupsetList = new List<string>();
                int type = Convert.ToInt32(BackupSetType.Exchange_mailbox);
                // ServerName is an auto-property with no change notification, so later assignments
                // would not refresh a binding.
                ServerName = "MS Exchange server : " + ObjUtil.GetCompName(GlobalOp.sUsername);
                ObjUtil.ReadXMLBackupset(CurrentUserData.Username, ref BackupsetList, type);
                if (BackupsetList.Count > 0)
                {
                    ReadMSExchangeServerTempPath();
                    FetchMSExchangeServerDBDetails();
                    MSExchangeServerBackupsetPresent = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.Initialize_MSExchangeServerBackup_View: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Loads MSExchangeServerTempPath from the profile key of the current mode:
        /// APIEXCHANGE_LOCAL, APIEXCHANGE_EXPRESS, or APIEXCHANGE_ONLINE when neither flag is set.
        /// The local flag is tested first. The result is assigned even when it is empty, which
        /// clears a path shown earlier.
        /// </summary>
        private void ReadMSExchangeServerTempPath()
        {
            try
            {
                string sSetName = string.Empty;

                if (this.MSExchangeServerLocalBackupOnly)
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_LOCAL", ref sSetName);

                }
                else if (this.MSExchangeServerExpressBackupOnly)
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_EXPRESS", ref sSetName);
                }
                else
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_ONLINE", ref sSetName);
                }
                MSExchangeServerTempPath = sSetName;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ReadMSExchangeServerTempPath: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Marks which entries of MSExchangeServerDBDetails belong to the saved set. It reads the
        /// mode's list file and splits it on character code 8. Example: contents "DB1", code 8,
        /// "DB2" give ["DB1","DB2"], so an item named DB1 is checked and one named DB3 is
        /// unchecked. It can set MSExchangeServerBackupsetPresent to true but never to false.
        /// </summary>
        private void FetchMSExchangeServerDBDetails()
        {
            try
            {
                // The database collection is filled from outside this class. Until then there is
                // nothing to mark.
                if (MSExchangeServerDBDetails == null)
                {
                    return;
                }
                string strVal = string.Empty;
                // Online is the default. The express flag is tested before the local flag here,
                // the reverse of ReadMSExchangeServerTempPath. The two agree only because the
                // Configure handlers never leave both flags true.
                string fileName = "Online_TmpExchangeBackupSet.txt";
                if (this.MSExchangeServerExpressBackupOnly)
                {
                    fileName = "Express_TmpExchangeBackupSet.txt";
                }
                else if (this.MSExchangeServerLocalBackupOnly)
                {
                    fileName = "Local_TmpExchangeBackupSet.txt";
                }
                ObjUtil.Read_File_ASCII(string.Format(@"{0}\{1}\", Util.GetAppDataPath(), "IBCOMMON"), fileName, ref strVal);

                // Splitting an empty string still yields one empty element, so index 0 is always
                // valid. An empty file leaves the present flag untouched.
                string[] arrDBNames = strVal.ToString().Split(new char[] { (char)8 });
                if (!string.IsNullOrEmpty(arrDBNames[0]))
                {
                    MSExchangeServerBackupsetPresent = true;
                }

                foreach (MSEXchangeServerDatabaseDetails msExchangeServerDatabaseDetail in MSExchangeServerDBDetails)
                {
                    // Every item is unchecked first, so databases missing from the file end up
                    // unchecked rather than keeping an earlier state.
                    msExchangeServerDatabaseDetail.Ischecked = false;
                    for (int i = 0; i < arrDBNames.Length; i++)
                    {
                        if (arrDBNames[i] != "" && msExchangeServerDatabaseDetail.DBName == arrDBNames[i])
                        {
                            msExchangeServerDatabaseDetail.Ischecked = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.FetchMSExchangeServerDBDetails: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Opens the folder picker with the localized title and the command parameter as context.
        /// The chosen path goes through the notifying setter, so the view updates.
        /// </summary>
        private void ExchangeServerBackupFileBrowseCommandExecute(object o)
        {
            try
            {
                string strTitle = LocalizationUtility.GetLocalizationString("SYSTEMBROWSEDIALOG");
                MSExchangeServerTempPath = ExchangeServerUtil.GetSelectedPath(strTitle, o, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ExchangeServerBackupFileBrowseCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handles the two message kinds this view cares about. A ProgressResponse passes a filter
        /// and is forwarded to UpdateExchangeBkpProgress. A BackupRestoreResult can report a backup
        /// already underway or the end of a scheduled backup. Every failure is caught and traced,
        /// so a bad message never propagates back into the TCP wrapper.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is ProgressResponse)
                {
                    try
                    {
                        // Cleared for every ProgressResponse, including ones the filters below
                        // then ignore, because any response proves the service is reachable.
                        ServerProgressVM.ShowConnecting = false;
                        string strCurrBkpSetName = string.Empty;

                        var response = message as ProgressResponse;
                        ObjUtil.Write_Trace("INFO: Instance_MessageReceived - Exchange " + response.Contents + "", LogType.FILE, string.Empty);
                        // A failure notice only hides the progress tab. No parsing is attempted
                        // for it.
                        if (response.sCalledFrom.Equals("ExchangeBackupFailed"))
                        {
                            IsProgressTabVisible = false;
                            return;
                        }
                        // The payload is "<ProgressType name>::<attribute text>". The second part
                        // is passed on as arrMsg[1], and if there is no "::" the index fails and
                        // the outer catch logs it.
                        string[] arrMsg = response.Contents.Split(new[] { "::" }, StringSplitOptions.None);
                        if (arrMsg.Length == 0)
                        {
                            ObjUtil.Write_Trace("ERROR: ExchangeServerControl-Instance_MessageReceived()-Array empty. Contents value:" + response.Contents + "");
                            return;
                        }

                        // Enum.Parse throws for a name that is not a ProgressType member. The
                        // exception lands in the catch below and the message is dropped.
                        ProgressType msgType = (ProgressType)Enum.Parse(typeof(ProgressType), arrMsg[0]);

                        // First filter: any response with OpType E0005, or a type E0023, E0001 or
                        // E0005 message whose contents name IDExchangeServerBkset. Type E0005 is
                        // also accepted when it carries MSG_ADV_EXCHANGE_BKPPROG. Everything else
                        // is ignored.
                        if (response.OpType == OpType.E0005 || (msgType == ProgressType.E0023 && response.Contents.Contains("IDExchangeServerBkset")) || (msgType == ProgressType.E0001 && response.Contents.Contains("IDExchangeServerBkset")) || (msgType == ProgressType.E0005 && (response.Contents.Contains("IDExchangeServerBkset") || response.Contents.Contains("MSG_ADV_EXCHANGE_BKPPROG"))))
                        {
                            // islocalprogress records whether the last accepted message was of
                            // type E0005.
                            if (msgType == ProgressType.E0005)
                            {
                                islocalprogress = true;
                            }
                            else
                            {
                                islocalprogress = false;
                            }
                            bool bOnlineOrExpress = false;
                            strCurrBkpSetName = string.Empty;
                            // The set currently running is read from ExchangeCurrBackupSetName.
                            // After trimming and lowering, a name ending in "[local]" counts as
                            // local and anything else as online or express. Example:
                            // "IDExchangeServerBkset[Local]" gives false.
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref strCurrBkpSetName);
                            if ((strCurrBkpSetName.Trim().ToLowerInvariant().EndsWith("[local]")))
                            {
                                bOnlineOrExpress = false;
                            }
                            else
                            {
                                bOnlineOrExpress = true;
                            }
                            // Second gate: only OpType E0005, or E0002 that is not about disk or
                            // system images, drives the display. Messages that passed the first
                            // filter with other op types only update islocalprogress.
                            if ((response.OpType == OpType.E0005) || (response.OpType == OpType.E0002 && !response.Contents.Contains("IDDiskImageBkset") && !response.Contents.Contains("IDSystemImageBkset") && !response.Contents.Contains("Disk Image local backup is in progress")))
                            {
                                string strPauseBkp = "";
                                string strPauseSchBkpValue = "";

                                ObjUtil.ReadUserProfile(string.Format(@"{0}{1}\{2}\", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username), IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strPauseBkp);
                                ObjUtil.ReadUserProfile(string.Format(@"{0}{1}\", Util.GetAppDataPath(), IBCOMMON), IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strPauseSchBkpValue);

                                ObjUtil.Write_Trace(string.Format("INFO: Instance_MessageReceived - opType {0}", response.OpType), LogType.FILE, string.Empty);


                                // arrMsg[1] is the attribute text that Parse reads values from.
                                UpdateExchangeBkpProgress(response, arrMsg[1], bOnlineOrExpress, response.OpType, strCurrBkpSetName);
                            }
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // Unable to access disposed object, this exception can be ignored in Desktop
                    }
                    catch (Exception ex)
                    {
                        if (ObjUtil != null)
                        {
                            ObjUtil.Write_Trace("Error on receiving Exchange backup progress response " + ex.ToString());
                        }
                    }
                }

                // Checked independently of the ProgressResponse branch. Any result clears the
                // cached progress response before it is inspected further.
                if (message is BackupRestoreResult)
                {
                    try
                    {
                        BackupRestoreResult result = message as BackupRestoreResult;
                        string strProfileUserName = "";
                        cachedresponse = null;
                        ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref strProfileUserName);

                        // result.OpType is a string, so it is compared with the enum member's
                        // name.
                        if (result.OpType == OpType.E0003.ToString())
                        {


                            // BKP_UNDERWAY is acted on only for the current profile and user, as
                            // the comment below explains. What happens depends on the BACKUPTYPE
                            // value stored for that user.
                            if (result.Errors == "BKP_UNDERWAY")
                            {
                                string strBackupType = "";
                                ObjUtil.ReadUserProfile(string.Format(@"{0}{1}\{2}\", Util.GetAppDataPath(), IBCOMMON, result.UserName), IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref strBackupType);

                                //This check is introduced as while starting the application other instances of application also listens this event.                            
                                if ((strProfileUserName == Util.StripSpecialChars(Util.GetCurrentProfilename()) && String.Compare(result.UserName, CurrentUserData.Username.Trim(), true) == 0))
                                {
                                    // ONLINE_INT is only traced. The user sees nothing from this
                                    // handler.
                                    if (strBackupType == "ONLINE_INT")
                                    {
                                        ObjUtil.Write_Trace("Unable to proceed as the backup operation is underway");
                                    }
                                    else if (strBackupType == "CDP_UNDERWAY")
                                    {
                                        // CDP_UNDERWAY writes "3" into SCH_TERM_FILE under the
                                        // app-data path, with the last argument set to true.
                                        ObjUtil.WriteintoUTF8file(Util.GetAppDataPath(), SCH_TERM_FILE, "3", true);
                                    }
                                    else if (strBackupType == "LOCAL_INT" || strBackupType == "LOCAL_SCH" || strBackupType == "ONLINE_SCH")
                                    {
                                        // For local or scheduled online backups a localized "stop
                                        // and start" text is built, but it is only written to the
                                        // trace.
                                        var sMessage = string.Empty;
                                        if (strBackupType == "LOCAL_SCH" || strBackupType == "LOCAL_INT")
                                        {

                                            sMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));
                                        }
                                        else if (strBackupType == "ONLINE_SCH")
                                        {
                                            sMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_ONLINE"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));
                                        }
                                        ObjUtil.Write_Trace(sMessage);
                                    }

                                }
                            }
                        }
                        else if (string.Compare(result.OpType, "Backup", true) == 0)
                        {
                            if (result.IsSchedule)
                            {
                                DummyProgressValue = 0;
                                IsProgressTabVisible = false;
                                OnlineLocalCloudDriveSelectionVM.IsBackupSelectionEnabled = true;

                                backupElapsed_Stopwatch.Stop();
                                backupElapsed_Stopwatch.Reset();
                                backupElapsed_Timer.Stop();
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        if (ObjUtil != null)
                        {
                            ObjUtil.Write_Trace("Error on receiving Instance_MessageReceived " + ex.ToString());
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                if (ObjUtil != null)
                {
                    ObjUtil.Write_Trace("Error on receiving Exchange backup progress response " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Maps two service phases onto one bar. OpType E0005 reports the first phase and fills
        /// 0–50. OpType E0002 with IDExchangeServerBkset reports the second phase and fills 50–100.
        /// Example with totpers="60": E0005 shows 30%, E0002 shows 50+30 = 80%. Integer division
        /// drops halves, so totpers="45" in phase one gives 22. File counts, sizes and time left
        /// are refreshed for both phases.
        /// </summary>
        private void UpdateExchangeBkpProgress(ProgressResponse response, string strMsgArr, bool bIsOnlineOrExpress, OpType opType, string strCurrBkpSetName)
        {
            try
            {
                if ((opType == OpType.E0005) || (opType == OpType.E0002))
                {
                    // These run for every accepted message, before the user check below, so
                    // another user's backup can still open the tab and lock selection.
                    IsProgressTabVisible = true;
                    OnlineLocalCloudDriveSelectionVM.IsBackupSelectionEnabled = false;
                    ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");
                    ObjUtil.Write_Trace("INFO: UpdateExchangeBkpProgress - " + response.Contents + "", LogType.FILE, string.Empty);
                    // This message marks the preparation stage. The bar and stopwatch restart from
                    // zero with StartMillisecond 0, the timer starts, and the percent, file and
                    // time fields are hidden, so the timer's DummyProgressValue animates the bar
                    // instead.
                    if (response.Contents.Contains("MSG_ADV_EXCHANGE_BKPPROG"))
                    {
                        ServerProgressVM.ProgressReset(true);
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                        backupElapsed_Timer.Start();
                        ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("MSG_ADV_EXCHANGE_BKPPROG");
                        this.StartMillisecond = 0;
                        ServerProgressVM.IsCompletedRemainingFilesVisible = false;
                        ServerProgressVM.IsEstimatedTimeLeftVisible = false;
                        ServerProgressVM.IsProgressPercentVisible = false;
                        ServerProgressVM.IsRemainingFilesVisible = false;
                        ServerProgressVM.IsElapsedTimeVisible = false;
                        ServerProgressVM.IsPauseVisible = false;
                    }


                    // Figures are updated only for the current user, compared case-insensitively
                    // after trimming.
                    if ((String.Compare(response.UserName, CurrentUserData.Username.Trim(), true)) == 0)
                    {

                        string strArr = strMsgArr;

                        // Parse returns null if reading attributes throws. The later dereferences
                        // of retArray then throw, and the outer catch logs the failure.
                        ExchangeParserResponse retArray = Parse(strArr);

                        // The preparation message skips the per-phase updates but still reaches
                        // the time-left and size lines after this block.
                        if (!response.Contents.Contains("MSG_ADV_EXCHANGE_BKPPROG"))
                        {
                            if (response.OpType == OpType.E0005)
                            {
                                ObjUtil.Write_Trace(string.Format("INFO: UpdateExchangeBkpProgress - {0}", response.OpType));

                                // Resyncs only while the timer is stopped, for example when this
                                // view opens during a running backup. telapse "H:M:S" becomes
                                // milliseconds: "01:02:03" → 3600000 + 120000 + 3000 = 3723000.
                                // That value becomes StartMillisecond and the stopwatch restarts
                                // from zero.
                                if (!this.backupElapsed_Timer.Enabled && retArray != null && !string.IsNullOrEmpty(retArray.TotElapsedTime))
                                {
                                    string[] TotElapsedArray = retArray.TotElapsedTime.Split(':');
                                    long backupElapsedTime = 0;
                                    backupElapsedTime = (long.Parse(TotElapsedArray[0]) * 3600000 + long.Parse(TotElapsedArray[1]) * 60000 + long.Parse(TotElapsedArray[2]) * 1000);

                                    string sDiskImageTimeElapsed = "";
                                    ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref sDiskImageTimeElapsed);
                                    if (!string.IsNullOrEmpty(sDiskImageTimeElapsed))
                                    {
                                        string[] arrTotElapsedTime = sDiskImageTimeElapsed.Split(':');
                                        long imageContinueTimeElapsed = 0;
                                        imageContinueTimeElapsed = (long.Parse(arrTotElapsedTime[0]) * 3600000 + long.Parse(arrTotElapsedTime[1]) * 60000 + long.Parse(arrTotElapsedTime[2]) * 1000);
                                    }

                                    StartMillisecond = backupElapsedTime;
                                    this.backupElapsed_Timer.Start();
                                    backupElapsed_Stopwatch.Reset();
                                    backupElapsed_Stopwatch.Start();
                                }

                                // A cached response is kept in cachedresponse and flagged as
                                // received. The BackupRestoreResult handler clears cachedresponse.
                                if (response.IsCached)
                                {
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }
                                ServerProgressVM.IsCompletedRemainingFilesVisible = true;
                                ServerProgressVM.IsEstimatedTimeLeftVisible = true;
                                ServerProgressVM.IsProgressPercentVisible = true;
                                ServerProgressVM.IsRemainingFilesVisible = true;
                                ServerProgressVM.IsElapsedTimeVisible = true;
                                // Phase one fills the first half of the bar. When the raw
                                // percentage reaches exactly 100, the header switches to the
                                // local, express or online wording, chosen by the set-name suffix
                                // "[local]" or "[express]", with online as the default. Below 100
                                // it keeps the temporary-stage header.
                                ServerProgressVM.ProgressBarValue = int.Parse(retArray.ProgressPercentage) / 2;
                                ServerProgressVM.ProgressPercent = (int.Parse(retArray.ProgressPercentage) / 2).ToString() + "%";

                                //Upadte Progress Header Text based on Backupset type
                                if (int.Parse(retArray.ProgressPercentage) == 100)
                                {
                                    //Detect whether backupset is local or express or online
                                    if (strCurrBkpSetName.Trim().ToLower().EndsWith("[local]"))
                                    {
                                        ServerProgressVM.HeaderText = MKeys.MSG_SERVERBACKUPLOCALPROGRESS;
                                    }
                                    else if (strCurrBkpSetName.Trim().ToLower().EndsWith("[express]"))
                                    {
                                        ServerProgressVM.HeaderText = MKeys.MSG_SERVERBACKUPEXPRESSPROGRESS;
                                    }
                                    else
                                    {
                                        ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPONLINEPROGRESS");
                                    }
                                }
                                else
                                {
                                    ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");
                                }

                                ObjUtil.Write_Trace(string.Format("INFO: UpdateExchangeBkpProgress ProgressBarValue1- {0}", ServerProgressVM.ProgressBarValue), LogType.FILE, string.Empty);
                                ObjUtil.Write_Trace("INFO: UpdateExchangeBkpProgress ProgressPercent1- " + ServerProgressVM.ProgressPercent + "", LogType.FILE, string.Empty);
                            }
                            else if (response.OpType == OpType.E0002 && response.Contents.Contains("IDExchangeServerBkset"))
                            {
                                // PAUSEBACKUP_SCH is read from IBWININI under the app-data path.
                                // When it equals "1", the resync below sets the offset but does
                                // not restart the timer or stopwatch.
                                string strPauseSchBkpValue = string.Empty;
                                ObjUtil.ReadUserProfile(string.Format(@"{0}{1}\", Util.GetAppDataPath(), IBCOMMON), IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strPauseSchBkpValue);
                                // Same resync rule as phase one, but the offset can include the
                                // stored DISKIMAGETIMEELAPSED. With bPauseBackup true, telapse
                                // "00:10:00" (600000) plus a stored "00:05:00" (300000) gives
                                // StartMillisecond 900000. Otherwise only telapse is used.
                                if (!this.backupElapsed_Timer.Enabled && retArray != null && !string.IsNullOrEmpty(retArray.TotElapsedTime))
                                {
                                    string[] TotElapsedArray = retArray.TotElapsedTime.Split(':');
                                    long backupElapsedTime = 0;
                                    long imageContinueTimeElapsed = 0;
                                    backupElapsedTime = (long.Parse(TotElapsedArray[0]) * 3600000 + long.Parse(TotElapsedArray[1]) * 60000 + long.Parse(TotElapsedArray[2]) * 1000);

                                    string sDiskImageTimeElapsed = "";
                                    ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref sDiskImageTimeElapsed);
                                    if (!string.IsNullOrEmpty(sDiskImageTimeElapsed))
                                    {
                                        string[] arrTotElapsedTime = sDiskImageTimeElapsed.Split(':');
                                        imageContinueTimeElapsed = (long.Parse(arrTotElapsedTime[0]) * 3600000 + long.Parse(arrTotElapsedTime[1]) * 60000 + long.Parse(arrTotElapsedTime[2]) * 1000);
                                    }

                                    if (bPauseBackup)
                                    {
                                        StartMillisecond = backupElapsedTime + imageContinueTimeElapsed;
                                    }
                                    else
                                    {
                                        StartMillisecond = backupElapsedTime;
                                    }

                                    if (strPauseSchBkpValue != "1")
                                    {
                                        this.backupElapsed_Timer.Start();
                                        backupElapsed_Stopwatch.Reset();
                                        backupElapsed_Stopwatch.Start();
                                    }

                                }
                                if (response.IsCached)
                                {
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }
                                // The pause control appears only in the second phase. The header
                                // follows the same suffix rule as the first phase, with no 100%
                                // condition.
                                ServerProgressVM.IsPauseVisible = true;
                                //Detect whether backupset is local or express or online
                                if (strCurrBkpSetName.Trim().ToLower().EndsWith("[local]"))
                                {
                                    ServerProgressVM.HeaderText = MKeys.MSG_SERVERBACKUPLOCALPROGRESS;
                                }
                                else if (strCurrBkpSetName.Trim().ToLower().EndsWith("[express]"))
                                {
                                    ServerProgressVM.HeaderText = MKeys.MSG_SERVERBACKUPEXPRESSPROGRESS;
                                }
                                else
                                {
                                    ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPONLINEPROGRESS");
                                }
                                // Second phase: 50 + totpers/2, so totpers="100" gives 100 and
                                // totpers="0" gives 50.
                                ServerProgressVM.ProgressBarValue = 50 + (int.Parse(retArray.ProgressPercentage) / 2);
                                ServerProgressVM.ProgressPercent = (50 + (int.Parse(retArray.ProgressPercentage) / 2)).ToString() + "%";
                            }
                            if (!string.IsNullOrEmpty(retArray.TotTimeLeft))
                            {
                                ServerProgressVM.EstimatedTimeLeft = retArray.TotTimeLeft;
                                var ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                                var elapsedTime = string.Format("{0}:{1}:{2}", Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);
                            }
                            else
                            {
                                var ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                                var elapsedTime = string.Format("{0}:{1}:{2}", Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);
                            }
                        }
                        // Assigned for every message of the current user. An empty tleft clears
                        // the estimate rather than keeping the previous one.
                        ServerProgressVM.EstimatedTimeLeft = retArray.TotTimeLeft;

                        try
                        {
                            // The remaining size is totrfsize minus cumsize, with empty values
                            // treated as 0. Example: 1000 and 400 give 600, which is shown
                            // formatted in parentheses. A difference of 0 omits the parentheses.
                            // Non-numeric text makes Convert.ToInt64 throw, and the empty catch
                            // then leaves both file texts as they were.
                            var fTotalSize = Convert.ToInt64(string.IsNullOrEmpty(retArray.fTottrfrate) ? "0" : retArray.fTottrfrate) - Convert.ToInt64(string.IsNullOrEmpty(retArray.fCumSize) ? "0" : retArray.fCumSize);
                            // The completed text is the count followed by the formatted cumulative
                            // size in parentheses, and the size part is added only when cumsize is
                            // present.
                            ServerProgressVM.CompletedFiles = Convert.ToString(retArray.CompletedFiles) + (string.IsNullOrEmpty(retArray.fCumSize) ? "" : ("(" + FormatSize(retArray.fCumSize) + ")"));
                            ServerProgressVM.RemainingFiles = Convert.ToString(retArray.RemainingFiles) + (Convert.ToString(fTotalSize) == "0" ? "" : ("(" + FormatSize(Convert.ToString(fTotalSize)) + ")"));
                            ObjUtil.Write_Trace(string.Format("INFO: UpdateExchangeBkpProgress remaining size- {0}", fTotalSize), LogType.FILE, string.Empty);
                        }
                        catch
                        {

                        }

                        ObjUtil.Write_Trace(string.Format("INFO: UpdateExchangeBkpProgress progress value- {0}", ServerProgressVM.ProgressBarValue), LogType.FILE, string.Empty);
                        ObjUtil.Write_Trace("INFO: UpdateExchangeBkpProgress progress percent- " + ServerProgressVM.ProgressPercent + "", LogType.FILE, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ObjUtil != null)
                {
                    ObjUtil.Write_Trace("Error in UpdateExchangeBkpProgress " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds an ExchangeParserResponse from the attribute text by calling
        /// Util.GetAttributeValue with prefixes such as totpers=". There are two layouts: when the
        /// text contains ExchangeBkpProgress, counts come from completedfiles and remainingfiles.
        /// Otherwise they come from backedupFilesCount and remainingFilesCount, plus fsize and
        /// bkpSetName, and a failure there is swallowed, keeping what was read before it. A failure
        /// on the shared attributes returns null.
        /// </summary>
        private ExchangeParserResponse Parse(string content)
        {
            try
            {
                ExchangeParserResponse oRestoreParserResponse = new ExchangeParserResponse();
                oRestoreParserResponse.ProgressStatus = Util.GetAttributeValue("desc=\"", content);
                oRestoreParserResponse.ProgressPercentage = Util.GetAttributeValue("totpers=\"", content);
                oRestoreParserResponse.TotElapsedTime = Util.GetAttributeValue("telapse=\"", content);
                oRestoreParserResponse.TotTimeLeft = Util.GetAttributeValue("tleft=\"", content);
                oRestoreParserResponse.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                oRestoreParserResponse.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                oRestoreParserResponse.FileName = Util.GetAttributeValue("fname=\"", content);
                if (content.Contains("ExchangeBkpProgress"))
                {
                    oRestoreParserResponse.CompletedFiles = Util.GetAttributeValue("completedfiles=\"", content);
                    oRestoreParserResponse.RemainingFiles = Util.GetAttributeValue("remainingfiles=\"", content);
                }
                else
                {
                    try
                    {
                        oRestoreParserResponse.CompletedFiles = Util.GetAttributeValue("backedupFilesCount=\"", content);
                        oRestoreParserResponse.RemainingFiles = Util.GetAttributeValue("remainingFilesCount=\"", content);
                        oRestoreParserResponse.FileSize = Util.GetAttributeValue("fsize=\"", content);
                        oRestoreParserResponse.BackupSetName = Util.GetAttributeValue("bkpSetName=\"", content);
                    }
                    catch
                    {

                    }
                }
                return oRestoreParserResponse;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts a byte count held in a string into Util.FormatSize text. Any conversion or
        /// parse failure returns "0", so a bad size shows as "(0)" instead of failing the update.
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return "0";
            }
        }


        /// <summary>
        /// Eventhandler for timer and update elapsed time in progress page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackupElapsed_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs once a second while the timer is enabled. Hours come from the floored
            // TotalHours and are not wrapped at 24. Example: StartMillisecond 3723000 plus 5000 on
            // the stopwatch shows 01:02:08, and 25 hours show as 25:00:00. Exceptions are
            // swallowed so that one bad tick does not disturb later ticks.
            try
            {
                var ts = TimeSpan.FromMilliseconds((StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds));
                var elapsedTime = string.Format("{0:00}:{1:00}:{2:00}", Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);
                ServerProgressVM.ElapsedTime = elapsedTime;
                //This logic is added for Windows10 Exchange backup progress "IsIndeterminate" is not working some times
                DummyProgressValue += 1;
                // The counter wraps after 99, so the bar cycles about every 100 seconds.
                if (DummyProgressValue > 99)
                {
                    DummyProgressValue = 0;
                }
                // The fake value is written only while the real percentage is hidden, which is
                // during the preparation stage, so it never overwrites real progress.
                if (!ServerProgressVM.IsProgressPercentVisible)
                {
                    ServerProgressVM.ProgressBarValue = DummyProgressValue;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Refuses with a message when Util.IsServiceStopped reports the service stopped. Otherwise
        /// it saves the set first and opens the scheduler only if the save succeeds. The schedule
        /// name is the resource set name plus "[Express]" or "[Local]", with no suffix for online,
        /// and the Exchange tab is then unchecked on the shared control view model.
        /// </summary>
        private void MSExchangeServerScheduleNowCommandExecute(object o)
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizedMessage("MSG_SCHEDULE_FAILED_SS"),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                    return;
                }
                else
                {
                    if (this.ExchangeServerSaveBackupSet())
                    {
                        string strSchedulename = ResourceDictionary.Resources.GetResource("IBIDEXCHANGESERVERBKSET");
                        if (this.MSExchangeServerExpressBackupOnly)
                        {
                            strSchedulename = strSchedulename + "[Express]";
                        }
                        else if (this.MSExchangeServerLocalBackupOnly)
                        {
                            strSchedulename = strSchedulename + "[Local]";
                        }
                        ViewModelService.Instance.SetSchedulerVisibility(true, strSchedulename, false);
                        ExchangeServerControlViewModel.Instance.IsExchangeServerBackupTabChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.MSExchangeServerScheduleNowCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Asks for confirmation using the mode-specific set name. It then clears the mode's
        /// APIEXCHANGE_* path key and deletes its list file before calling RemoveBackupSet, so
        /// those two are cleared even if the removal then fails. Only a successful removal resets
        /// the view and removes the scheduled job.
        /// </summary>
        private void ExchangeServerDeleteBackupSetCommandExecute(object o)
        {

            string sBkSetName = ResourceDictionary.Resources.GetResource("IBIDEXCHANGESERVERBKSET");
            try
            {
                if (this.MSExchangeServerExpressBackupOnly)
                {
                    sBkSetName = sBkSetName + "[Express]";
                }
                else if (this.MSExchangeServerLocalBackupOnly)
                {
                    sBkSetName = sBkSetName + "[Local]";
                }
                if (BriveDorMessageBoxForm.ShowYesNoDialog(
            Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE"), sBkSetName), PopupType.W0007, WindowType.Default) == true)
                {
                    if (this.MSExchangeServerExpressBackupOnly)
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_EXPRESS", string.Empty);
                        Util.Delete(false, Util.GetAppDataPath() + "\\IBCOMMON\\Express_TmpExchangeBackupSet.txt");
                    }
                    else if (this.MSExchangeServerLocalBackupOnly)
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_LOCAL", string.Empty);
                        Util.Delete(false, Util.GetAppDataPath() + "\\IBCOMMON\\Local_TmpExchangeBackupSet.txt");
                    }
                    else
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_ONLINE", string.Empty);
                        Util.Delete(false, Util.GetAppDataPath() + "\\IBCOMMON\\Online_TmpExchangeBackupSet.txt");

                    }
                    if (ObjUtil.RemoveBackupSet(sBkSetName, BackupSetType.Exchange_mailbox, CurrentUserData.Username))
                    {
                        MSExchangeServerBackupsetPresent = false;
                        // The path is cleared and then re-read from the key that was just emptied.
                        // FetchMSExchangeServerDBDetails re-marks the databases, and can set the
                        // present flag back only if a list still yields a non-empty first entry.
                        MSExchangeServerTempPath = string.Empty;
                        ReadMSExchangeServerTempPath();
                        FetchMSExchangeServerDBDetails();
                        // The backup job goes only after its set has been removed successfully.
                        ObjUtil.RemoveBackupJob(sBkSetName, BackupSetType.Exchange_mailbox, CurrentUserData.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ExchangeServerDeleteBackupSetCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shows the success message only when the save returns true. Every failure message is
        /// shown inside ExchangeServerSaveBackupSet itself.
        /// </summary>
        private void ExchangeServerSaveBackupsetCommandExecute(object o)
        {
            try
            {
                if (this.ExchangeServerSaveBackupSet())
                {
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ExchangeServerSaveBackupsetCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Validates and then persists, in this order: temporary path set, its drive ready, mapped
        /// network destination confirmed, at least one database selected. It then writes
        /// destination and version for the mode, the backup-set XML entry, and the mode's list
        /// file. Any failed step shows a message and returns false, and an exception is traced and
        /// returns false. Steps already done before a failure are not undone.
        /// </summary>
        private bool ExchangeServerSaveBackupSet()
        {
            try
            {
                if (MSExchangeServerTempPath == "")
                {
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizedMessage("MSG_EXCH_SELECTTEMPLOC"),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                    return false;
                }

                // The message shows the first three characters of the path. For "E:\Temp" that is
                // "E:\". A path shorter than three characters throws, and the catch returns false.
                if (!Util.IsDriveReady(MSExchangeServerTempPath))
                {
                    BriveDorMessageBoxForm.Show(
                        string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), MSExchangeServerTempPath.Substring(0, 3)),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                    return false;
                }

                #region Mapped Backup Destination
                // Runs only when BackupDestination starts with a letter. DriveInfo is built from
                // it, and a ready network drive must pass CheckMapDrive, whose task Result blocks
                // until it finishes; a false result aborts the save. The device entry is then
                // created from BackupDestination followed by ":\\".
                if (!(string.IsNullOrEmpty(BackupDestination)) && (char.IsLetter(BackupDestination, 0)))
                {
                    DriveInfo objDrive = new DriveInfo(BackupDestination);
                    if (objDrive.IsReady && objDrive.DriveType == DriveType.Network)
                    {
                        if (ExchangeServerControlViewModel.Instance.ServerBackupVM.CheckMapDrive(BackupDestination).Result == false)
                        {
                            return false;
                        }

                        base.ObjUtil.CreateLocalDBDeviceInfoForNetworkUNC(GlobalOp.sUsername, (BackupDestination + ":\\"));
                    }
                }
                #endregion
                
                var DBNames = string.Empty;
                // Versions 2000, 2003 and 2007 store one line per checked database. A database
                // named "SG" gets the prefix "D_" when MSExchangeServerBackup is true, and a
                // trailing code-8 character otherwise. The lines are trimmed, split on CRLF,
                // rejoined with a backslash plus CRLF, and closed with one more. Example: DB1 and
                // DB2 give "DB1\", CRLF, "DB2\", CRLF.
                if (ExchangeServerUtil.sExchangeVersion == 2000 || ExchangeServerUtil.sExchangeVersion == 2003 || ExchangeServerUtil.sExchangeVersion == 2007)
                {
                    StringBuilder sbPubFolders = new StringBuilder();

                    foreach (MSEXchangeServerDatabaseDetails item in MSExchangeServerDBDetails)
                    {
                        if (item.Ischecked)
                        {
                            string strDbName = item.DBName;


                            if (item.DBName == "SG")
                            {
                                if (MSExchangeServerBackup)
                                {
                                    strDbName = string.Format("D_{0}", strDbName);
                                }
                                else
                                {
                                    strDbName = string.Format("{0}{1}", strDbName, ((char)8));
                                }
                                sbPubFolders.AppendLine(strDbName);
                            }
                            else
                            {
                                sbPubFolders.AppendLine(strDbName);
                            }
                        }
                    }
                    

                    // AppendLine uses Environment.NewLine, which is CRLF on Windows, so this split
                    // recovers the individual names. RemoveEmptyEntries drops blank lines.
                    string[] retPubFoldersValues = sbPubFolders.ToString().Trim().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    DBNames = string.Join("\\" + "\r\n", retPubFoldersValues);
                    DBNames = DBNames + "\\" + "\r\n";

                }
                else if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                {
                    // Versions 2010 and 2013 join the checked names with character code 8 and no
                    // trailing separator. This is the same separator
                    // FetchMSExchangeServerDBDetails splits on. Any other version leaves DBNames
                    // empty and falls into the "select a database" message.
                    string[] selectedDBs = (from item in MSExchangeServerDBDetails.Cast<MSEXchangeServerDatabaseDetails>()
                                               where item.Ischecked == true
                                               select item.DBName).ToArray();

                    DBNames = string.Join(((char)8).ToString(), selectedDBs);

                }

                if (string.IsNullOrEmpty(DBNames))
                {
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizedMessage("MSG_EXCH_SELECTPUBFOLDER_BKP"),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                    return false;
                }

                // The base name comes from Constants.EXCH_BKPSET, with a suffix for express or
                // local. WriteDestinationAndVersion receives 3 with PortableDrive for express, 1
                // with an empty string for local, and 2 with LocalPortableDrive for online.
                string strBackupSetName = Constants.EXCH_BKPSET;
                if (MSExchangeServerExpressBackupOnly)
                {
                    MSExchangeServer.WriteDestinationAndVersion(MSExchangeServerTempPath, ExchangeServerUtil.sExchangeVersion.ToString(), 3, PortableDrive);
                    strBackupSetName = strBackupSetName + "[Express]";
                }
                else if (MSExchangeServerLocalBackupOnly)
                {
                    MSExchangeServer.WriteDestinationAndVersion(MSExchangeServerTempPath, ExchangeServerUtil.sExchangeVersion.ToString(), 1, "");
                    strBackupSetName = strBackupSetName + "[Local]";
                }
                else
                {
                    MSExchangeServer.WriteDestinationAndVersion(MSExchangeServerTempPath, ExchangeServerUtil.sExchangeVersion.ToString(), 2, LocalPortableDrive);
                }

                // WriteToFile
                if (ObjUtil.WriteBackupSetXML(strBackupSetName, CurrentUserData.Username, BackupSetType.Exchange_mailbox))
                {
                    // The list file is written only after the XML entry succeeds, in ASCII and
                    // with the last argument false. If this write fails, the XML entry and the
                    // destination already written stay in place, and the method still returns
                    // false.
                    if (this.MSExchangeServerExpressBackupOnly)
                    {
                        if (!ObjUtil.WriteFile(string.Format(@"{0}\{1}\", Util.GetAppDataPath(), "IBCOMMON"), "Express_TmpExchangeBackupSet.txt", DBNames, System.Text.Encoding.ASCII, false))
                        {
                            BriveDorMessageBoxForm.Show(
                            LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"),
                            PopupType.E0001,
                            WindowType.Default,
                            false);
                            return false;
                        }
                    }
                    else if (this.MSExchangeServerLocalBackupOnly)
                    {
                        if (!ObjUtil.WriteFile(string.Format(@"{0}\{1}\", Util.GetAppDataPath(), "IBCOMMON"), "Local_TmpExchangeBackupSet.txt", DBNames, System.Text.Encoding.ASCII, false))
                        {
                            BriveDorMessageBoxForm.Show(
                            LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"),
                            PopupType.E0001,
                            WindowType.Default,
                            false);
                            return false;
                        }
                    }
                    else
                    {
                        if (!ObjUtil.WriteFile(string.Format(@"{0}\{1}\", Util.GetAppDataPath(), "IBCOMMON"), "Online_TmpExchangeBackupSet.txt", DBNames, System.Text.Encoding.ASCII, false))
                        {
                            BriveDorMessageBoxForm.Show(
                            LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"),
                            PopupType.E0001,
                            WindowType.Default,
                            false);
                            return false;
                        }
                    }
                    
                }
                else
                {
                    // Failure to record the set in the XML ends the save before any list file is
                    // touched.
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"),
                        PopupType.E0001,
                        WindowType.Default,
                        false);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ExchangeServerSaveBackupSet: " + ex.Message.ToString());
                return false;
            }
            // Reached only when every validation and write above has succeeded.
            return true;
        }

        /// <summary>
        /// Selects local mode and resolves its drive with three fallbacks: APIEXCHANGE_LOCALDRIVE,
        /// then LocalPortableDrive in IBWINIDRIVEINI under the application path, then that file's
        /// PortableDrive. The flags are set before the reads so that the temporary path and list
        /// come from the local key and the Local_ file.
        /// </summary>
        internal void ConfigureLocalCloudDriveControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsBrivedorExpressCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                var vm = sender as OnlineLocalCloudDriveSelectionViewModel;
                MSExchangeServerExpressBackupOnly = false;
                MSExchangeServerLocalBackupOnly = true;
                sDrive = string.Empty;
                ObjUtil.ReadUserProfile(
                                        Util.GetLocalPath(),
                                        string.Format(@"\{0}\{1}", IBCOMMON, IBWININI),
                                        ELMERAIDRIVE,
                                        "APIEXCHANGE_LOCALDRIVE",
                                        ref sDrive);

                if (!string.IsNullOrEmpty(sDrive))
                {
                    LocalPortableDrive = sDrive;
                }
                else
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\",
                    IBWINIDRIVEINI,
                    ELMERAIDRIVE,
                    "LocalPortableDrive",
                    ref sDrive);
                    // When no local-specific drive is stored, it falls back to the drive the
                    // express mode would use. Example: LocalPortableDrive empty and PortableDrive
                    // "E" give "E".
                    if (string.IsNullOrEmpty(sDrive))
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\",
                         IBWINIDRIVEINI,
                         ELMERAIDRIVE,
                         "PortableDrive",
                         ref sDrive);
                    }
                    LocalPortableDrive = sDrive;
                }
                // Pushes the resolved drive to the selection control so that it shows the current
                // local destination.
                vm.LocalBackupDestination = LocalPortableDrive;
                ReadMSExchangeServerTempPath();
                FetchMSExchangeServerDBDetails();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ConfigureLocalCloudDriveControls: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the destination the user picked into PortableDrive or LocalPortableDrive and into
        /// BackupDestination, and persists it under APIEXCHANGE_EXPRESSDRIVE or
        /// APIEXCHANGE_LOCALDRIVE. In online mode nothing changes, and BackupDestination keeps
        /// whatever value it had.
        /// </summary>
        internal void ConfigureBackupLocation(object sender, EventArgs e)
        {
            try
            {
                var objModel = sender as OnlineLocalCloudDriveSelectionViewModel;
                if (MSExchangeServerExpressBackupOnly)
                {
                    PortableDrive = objModel.ExpressBackupDestination;
                    BackupDestination = PortableDrive;
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_EXPRESSDRIVE", PortableDrive);
                }
                else if (MSExchangeServerLocalBackupOnly)
                {
                    LocalPortableDrive = objModel.LocalBackupDestination;
                    BackupDestination = LocalPortableDrive;
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWININI), ELMERAIDRIVE, "APIEXCHANGE_LOCALDRIVE", LocalPortableDrive);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerBackupViewModel.ConfigureBackupLocation: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Change notification fires only when the collection reference is replaced. Ticking single
        /// items does not go through this setter, and FetchMSExchangeServerDBDetails changes only
        /// the items' Ischecked values.
        /// </summary>
        public ObservableCollection<MSEXchangeServerDatabaseDetails> MSExchangeServerDBDetails
        {
            get
            {
                return _MSExchangeServerDBDetails;
            }
            set
            {
                if (_MSExchangeServerDBDetails != value)
                {
                    _MSExchangeServerDBDetails = value;
                    RaisePropertyChanged("MSExchangeServerDBDetails");
                }
            }
        }


        public bool IsLeftGridVisible
        {
            get
            {
                return _isLeftGridVisible;
            }
            set
            {
                SetProperty(ref _isLeftGridVisible, value, nameof(IsLeftGridVisible));
            }
        }

        /// <summary>
        /// Always raises its own change and then sets IsLeftGridVisible to the opposite value.
        /// Setting true hides the left grid and raises ChangeLeftGridSize(true); setting false
        /// shows it and raises ChangeLeftGridSize(false). There is no equality check, so repeating
        /// a value still raises the event.
        /// </summary>
        public bool IsFullScreenExpand
        {
            get { return isFullScreenExpand; }
            set
            {
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
                this.IsLeftGridVisible = !this.isFullScreenExpand;
                if (!IsLeftGridVisible)
                {
                    ChangeLeftGridSize?.Invoke(true);
                }
                else { ChangeLeftGridSize?.Invoke(false); }
            }
        }

        /// <summary>
        /// Read only by the 2000–2007 save path. It decides whether the "SG" entry is written with
        /// the "D_" prefix or with a trailing code-8 character.
        /// </summary>
        public bool MSExchangeServerBackup
        {
            get
            {
                return _msExchangeServerBackup;
            }
            set
            {
                if (_msExchangeServerBackup != value)
                {
                    _msExchangeServerBackup = value;
                    RaisePropertyChanged("MSExchangeServerBackup");
                }
            }
        }

        /// <summary>
        /// Set by ReadMSExchangeServerTempPath, by the browse command and by delete. An empty value
        /// blocks saving and scheduling.
        /// </summary>
        public string MSExchangeServerTempPath
        {
            get
            {
                return _msExchangeServerTempPath;
            }
            set
            {
                if (_msExchangeServerTempPath != value)
                {
                    _msExchangeServerTempPath = value;
                    RaisePropertyChanged("MSExchangeServerTempPath");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties without change notification. This class never reads or writes
        /// them.
        /// </summary>
        public string MSExchangeServerExpressLocation { get; set; }
        public string MSExchangeServerLocalLocation { get; set; }
        /// <summary>
        /// At most one of the two mode flags is left true by the Configure handlers. Both false
        /// means online mode.
        /// </summary>
        public bool MSExchangeServerLocalBackupOnly
        {
            get
            {
                return _msExchangeServerLocalBackupOnly;
            }
            set
            {
                if (_msExchangeServerLocalBackupOnly != value)
                {
                    _msExchangeServerLocalBackupOnly = value;
                    RaisePropertyChanged("MSExchangeServerLocalBackupOnly");
                }
            }
        }

        public bool MSExchangeServerExpressBackupOnly
        {
            get
            {
                return _msExchangeServerExpressBackupOnly;
            }
            set
            {
                if (_msExchangeServerExpressBackupOnly != value)
                {
                    _msExchangeServerExpressBackupOnly = value;
                    RaisePropertyChanged("MSExchangeServerExpressBackupOnly");
                }
            }
        }

        /// <summary>
        /// Set true when a saved set exists or a list file has entries, and false only after a
        /// successful delete.
        /// </summary>
        public bool MSExchangeServerBackupsetPresent
        {
            get
            {
                return _MSExchangeServerBackupsetPresent;
            }
            set
            {
                if (_MSExchangeServerBackupsetPresent != value)
                {
                    _MSExchangeServerBackupsetPresent = value;
                    RaisePropertyChanged("MSExchangeServerBackupsetPresent");
                }
            }
        }

        public string ServerName { get; set; }

        /// <summary>
        /// Raises a change on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsCircularProgressVisible
        {
            get
            {
                return isCircularProgressVisible;
            }
            set
            {
                isCircularProgressVisible = value;
                RaisePropertyChanged("IsCircularProgressVisible");
            }
        }

        /// <summary>
        /// Raises a change only when the value actually changes. The progress handlers show it, and
        /// it is hidden on a failure notice or at the end of a scheduled backup.
        /// </summary>
        public bool IsProgressTabVisible
        {
            get
            {
                return isProgressTabVisible;
            }
            set
            {
                if (value != isProgressTabVisible)
                {
                    isProgressTabVisible = value;
                    RaisePropertyChanged("IsProgressTabVisible");
                }
            }
        }
    }
}
