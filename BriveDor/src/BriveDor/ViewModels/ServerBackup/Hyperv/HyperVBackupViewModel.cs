/*
 * Drives the Hyper-V backup screen. It turns a VM list received over TCP into a three-level tree:
 * a Select All node, one node per VM, and one leaf per virtual disk. It keeps each VM's checkbox
 * in step with that tree and writes the chosen VMs, a local staging path and a select-all flag
 * into a per-user backup-set data file. Three mode flags (Express, Local, Online) pick the
 * backup-set name suffix and which INI keys are read and written. Separately, it follows a running
 * backup through progress and completion messages, a one-second timer and pause flags read from
 * INI profiles.
 */
using GarviNix;
using GarviNix.AdvanceBackup.HyperV;
using GarviNix.AdvanceBackup.SQL;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using TreeControls.Tree;
using Util = GarviNix.Utility.Util;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using CurrentUserData = BriveDor.ViewModels.Utility.CurrentUserData;
using ProgressParser = BriveDor.ViewModels.Utility.ProgressParser;
using AttributeDetails = Client.Utility.AttributeDetails;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// Implements ITreeModel, so the tree asks it for children, leaf status and remembered checks.
    /// HyperVVMDetails is the model list and _treeList the rendered tree, and most methods here
    /// copy checkbox state from one to the other in a fixed order.
    /// </summary>
    public class HyperVBackupViewModel : BaseViewModel, ITreeModel
    {
        /// <summary>
        /// SetCheckboxVisibility runs right after this event is raised and reads
        /// _treeList.Items[0], so the tree must already hold its Select All node when the handlers
        /// return.
        /// </summary>
        public delegate void AddChildrenToTreeViewHandler();
        public event AddChildrenToTreeViewHandler AddChildrenToTreeView;
        /// <summary>
        /// Raised with true when full-screen mode hides the left grid and with false when the grid
        /// is shown again.
        /// </summary>
        public event Action<bool> ChangeLeftGridSize;
        /// <summary>
        /// Recomputed for every accepted progress message: true only for a Package-type message,
        /// which then forces the backup to be treated as not online.
        /// </summary>
        bool islocalprogress = false;
        /// <summary>
        /// Destination drive read from the INI in Express or Local mode and then pushed into the
        /// drive-selection view model.
        /// </summary>
        private string sDrive = string.Empty;

        #region Variable
        /// <summary>
        /// The rendered tree, assigned in GetChildren; both Items[0] and Root.Children[0] are used
        /// as the Select All node by different methods.
        /// </summary>
        public TreeList _treeList;

        /// <summary>
        /// INI file name used together with the shared IBCOMMON folder for pause flags, the current
        /// set name and other profile values; looked up once per instance.
        /// </summary>
        string IBWININI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        
        /// <summary>
        /// Maps each VM tree entry to its disk entries. Rebuilt whenever GetChildren fills the
        /// Select All level and looked up when a VM node asks for children, so lookups by node Tag
        /// succeed only when the Tag equals a stored key.
        /// </summary>
        private Dictionary<TreeDetails, List<TreeDetails>> parent_children;
        /// <summary>
        /// Backup time already elapsed, in milliseconds, taken from the telapse attribute when this
        /// view joins a backup that is already running; for example, 01:02:03 gives 3,600,000 +
        /// 120,000 + 3,000 = 3,723,000.
        /// </summary>
        public long StartMillisecond = 0;

        // Map Drive Authentication
        private IDUserControlLib.Views.Windows.NetworkPathBox.MapDriveAuthWindow MapDriveDetails = null;

        /// <summary>
        /// Set by CaptureSessionSelectionFromModel once a VM list has existed; while it is false,
        /// ApplySessionSelection leaves alone the checks that LoadHyperVBkpSetContent applied from
        /// the saved set.
        /// </summary>
        private bool hasSessionSelection = false;
        /// <summary>
        /// VM keys checked during this session. The model side adds VM names and the tree side adds
        /// Tag.FullPath, which GetChildren sets to the VM name, so both sources share one key
        /// space; the tree reads it through IsItemPreviouslyChecked.
        /// </summary>
        private HashSet<string> SessionCheckedVMKeys = new HashSet<string>();
        #endregion

        /// <summary>
        /// Subscribes to singleton event sources (two TCP clients, language change, stop requests),
        /// so several handlers here can run off the UI thread and marshal their UI work through the
        /// dispatcher themselves.
        /// </summary>
        public HyperVBackupViewModel()
        {
            // Runs first, so HyperVBackupsetPresent and HyperVTempPath reflect the saved backup
            // set before any command or timer exists.
            this.Initialize_HyperV_View();
            TempPathLabel = LocalizationUtility.GetLocalizationString("LBL_HYPV_ONLINE_BKP_PATH");
            this.parent_children = new Dictionary<TreeDetails, List<TreeDetails>>();
            // Each command's can-execute delegate returns true; validation happens inside the
            // execute methods, which report problems with message boxes.
            this.HyperVSaveBackupsetCommand = new RelayCommand((o) => { this.HyperVSaveBackupsetCommandExecute(o); }, (o) => { return true; });
            this.HyperVDeleteBackupSetCommand = new RelayCommand((o) => { this.HyperVDeleteBackupSetCommandExecute(o); }, (o) => { return true; });
            this.HyperVScheduleNowCommand = new RelayCommand((o) => { this.HyperVScheduleNowCommandExecute(o); }, (o) => { return true; });
            this.BackupFileBrowseCommand = new RelayCommand((o) => { this.HyperVBackupFileBrowseCommandExecute(o); }, (o) => { return true; });
            this.SelectAllCommand = new RelayCommand((o) => { this.SelectAllCommandExecute(o); }, (o) => { return true; });            
            this.SortColumnCommand = new RelayCommand((o) => { this.SortColumnCommandExecute(o); }, (o) => { return true; });
            HyperVSearchCommand = new RelayCommand((o) => { this.HyperVSearchCommandExecute(o); }, (o) => { return true; });
            this.HypervBackupProgressInstance = new ServerBackupProgressViewModel();
            this.IsProgressTabVisible = false;
            // The stopwatch and timer are started, stopped and reset together by the progress,
            // pause and completion handlers; the timer ticks once per second to animate the bar
            // while no real percentage is known.
            this.backupElapsed_Stopwatch = new Stopwatch();
            this.backupElapsed_Timer = new Timer();
            this.backupElapsed_Timer.Interval = 1000;
            this.backupElapsed_Timer.Elapsed += this.BackupElapsed_Timer_Elapsed;
            this.DummyProgressValue = 0;
            this.IsHypervBackupProgressSubScribed = false;
            // Both TCP sources feed the same handler; Instance_MessageReceived remembers the last
            // VM list response object, so one object delivered by both sources is processed once.
            GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += this.Instance_MessageReceived;
            BriveDor.ViewModels.TCP.TCPClientOperations.Instance.AdvanceBackupCommandMessageReceived += Instance_MessageReceived;
            // Completion events from the operations client reset the view only for scheduled
            // backups, through HandleScheduledBackupFinished.
            BriveDor.ViewModels.TCP.TCPClientOperations.Instance.BackupCompletedMessageReceived += Instance_BackupCompletedMessageReceived;
            ViewModelService.Instance.ApplicationLanguageChanged += Instance_ApplicationLanguageChanged;
            BackupViewModelService.Instance.StopBackup += Instance_StopBackup;
        }

        /// <summary>
        /// Acts only while this view is subscribed to or showing a Hyper-V backup. This progress
        /// view and the shared online progress view are both switched to a connecting state with
        /// pause hidden, the online timer is stopped, and the pause flags are then cleared.
        /// </summary>
        private void Instance_StopBackup()
        {
            try
            {
                if (IsHypervBackupProgressSubScribed || IsProgressTabVisible)
                {
                    // The UI part is marshalled to the dispatcher; when Application.Current is
                    // null, that part is skipped but ResetPauseState still runs.
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        HypervBackupProgressInstance.ShowConnecting = true;
                        HypervBackupProgressInstance.IsBackupPaused = false;
                        HypervBackupProgressInstance.IsPauseVisible = false;
                        var onlineBackupVM = BriveDor.ViewModels.Backup.ProgressViewModel.Instance;
                        onlineBackupVM.ShowConnecting = true;
                        onlineBackupVM.IsPauseVisible = false;
                        onlineBackupVM.IsBackupPaused = false;
                        onlineBackupVM.StopBackupTimer();
                    });
                    ResetPauseState();
                }
                
            }
            catch(Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Instance_StopBackup: " + ex.Message);
            }
        }
        /// <summary>
        /// Clears the pause request flags after a backup is stopped.
        /// </summary>
        private void ResetPauseState()
        {
            // Both singletons are shared with the other backup screens, so this clears the pause
            // state they see as well.
            BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsBackupPauseClicked = false;
            BriveDor.ViewModels.ViewModelServices.BackupViewModelService.Instance.IsBackupPauseResume = true;
        }

        /// <summary>
        /// Subscribes the pause sync handler so the view follows a pause initiated elsewhere.
        /// </summary>
        private void SubscribePauseSync()
        {
            // Removing before adding keeps exactly one subscription, even though this runs for
            // every progress message; a plain += would add one more handler per message.
            BriveDor.ViewModels.ViewModelServices.BackupViewModelService.Instance.IsBackupPaused -= Instance_IsBackupPaused;
            BriveDor.ViewModels.ViewModelServices.BackupViewModelService.Instance.IsBackupPaused += Instance_IsBackupPaused;
        }

        /// <summary>
        /// Reads the paused flags written by the backup process when this view missed the pause event.
        /// </summary>
        private bool IsBackupPausedOnDisk()
        {
            // Paused means either flag equals 1 after trimming: the scheduled flag is in the
            // shared IBCOMMON INI and the interactive flag in the per-user server INI. An empty
            // read or any other value counts as not paused.
            string schedulePause = string.Empty;
            string interactivePause = string.Empty;
            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref schedulePause);
            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\" + BriveDor.ViewModels.Utility.CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref interactivePause);
            ObjUtil.Write_Trace("Pause status from profile: schedule " + schedulePause + ", interactive " + interactivePause);
            return schedulePause.Trim() == "1" || interactivePause.Trim() == "1";
        }

        /// <summary>
        /// Rebuilds the two language-dependent strings; the count text is reformatted from the
        /// current SelectedVMCount rather than recounted.
        /// </summary>
        private void Instance_ApplicationLanguageChanged()
        {
            TempPathLabel = LocalizationUtility.GetLocalizationString("LBL_HYPV_ONLINE_BKP_PATH");
            UpdateSelectedVMCountText();
        }

        /// <summary>
        /// Populates the default data of the view model.
        /// </summary>
        public void Initialize_HyperV_View()
        {
            try
            {
                // Starts false and turns true only when the user's backup-set list contains the
                // Hyper-V set name; an exception leaves it false.
                this.HyperVBackupsetPresent = false;
                ObservableCollection<EncryptionComboBoxitem> encryptionComboBoxitem = new ObservableCollection<EncryptionComboBoxitem>();
                encryptionComboBoxitem.Add(new EncryptionComboBoxitem() { item = "Encrypt local backup data", index = "0" });
                encryptionComboBoxitem.Add(new EncryptionComboBoxitem() { item = "Do not encrypt Local backup data", index = "1" });
                HyperVTcomboBoxitems = encryptionComboBoxitem;
                HyperVSelectedEncryption = HyperVTcomboBoxitems[0];
                List<string> contentlst = new List<string>();
                // The enum value selects which backup-set type ReadXMLBackupset lists into
                // contentlst.
                int i = Convert.ToInt32(BackupSetType.HyperVBackupSet);
                ServerName = string.Format(LocalizationUtility.GetLocalizationString("HDR_HYPERV_SELECT_DATA"), ObjUtil.GetCompName(GlobalOp.sUsername));
                ObjUtil.ReadXMLBackupset(BriveDor.ViewModels.Utility.CurrentUserData.Username, ref contentlst, i);
                // Matches the set name without a mode suffix; at construction both mode flags are
                // still false, so ReadHyperVTempPath also reads the unsuffixed set's data file.
                if (contentlst.Count > 0 && contentlst.Contains(ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET")))
                {
                    ReadHyperVTempPath();
                    HyperVBackupsetPresent = true;                    
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Initialize_HyperV_View: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Updates the progress view when the backup is paused or resumed.
        /// </summary>
        /// <param name="isbackupPaused"></param>
        private void Instance_IsBackupPaused(bool isbackupPaused)
        {
            try
            {
                // A false argument freezes the timer and stopwatch and swaps the localized
                // in-progress wording in the header for the paused wording; true restarts timing
                // and swaps back. UpdateBkpProgress calls it with false to show a pause found in
                // the INI flags.
                if (!isbackupPaused)
                {
                    this.backupElapsed_Timer.Stop();
                    this.backupElapsed_Stopwatch.Stop();
                    string sPause = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                    string sInProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                    // Replace leaves the header unchanged when it does not contain the in-progress
                    // text, for example after a retry header was set.
                    this.HypervBackupProgressInstance.HeaderText = this.HypervBackupProgressInstance.HeaderText.Replace(sInProgress, sPause);
                    this.HypervBackupProgressInstance.IsBackupPaused = true;
                }
                else
                {
                    this.backupElapsed_Timer.Start();
                    this.backupElapsed_Stopwatch.Start();
                    string sPause = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                    string sInProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                    this.HypervBackupProgressInstance.HeaderText = this.HypervBackupProgressInstance.HeaderText.Replace(sPause, sInProgress);
                    this.HypervBackupProgressInstance.IsBackupPaused = false;

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets IsSelectAllChecked only when every model VM is checked, including VMs without
        /// disks, which the select paths leave unchecked, so such a VM keeps the result false. An
        /// empty list finds nothing unchecked and gives true; a true result also marks the control
        /// view's machines as loaded.
        /// </summary>
        public void CheckIfAllChecked()
        {
            try
            {
                var sAll = true;
                if (HyperVVMDetails is null)
                    return;
                foreach (var HyperVVM in HyperVVMDetails)
                {
                    if (!HyperVVM.Ischecked)
                    {
                        sAll = false;
                    }
                }
                if (sAll)
                {
                    IsSelectAllChecked = true;
                    HyperVControlViewModel.Instance.IsHyperVMachineLoaded = true;
                }
                else
                {
                    IsSelectAllChecked = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Elapsed-time tracking for the progress view; the timer drives the moving bar while no
        /// real percentage is shown.
        /// </summary>
        private Stopwatch backupElapsed_Stopwatch;
        private Timer backupElapsed_Timer;
        /// <summary>
        /// Last progress response flagged IsCached; cleared on completion.
        /// </summary>
        ProgressResponse cachedresponse;
        bool bcachedresponserecieved = false;
        /// <summary>
        /// When true, the saved DISKIMAGETIMEELAPSED value is added to StartMillisecond in the
        /// set-id branch of UpdateBkpProgress.
        /// </summary>
        bool bPauseBackup = false;
        /// <summary>
        /// Runs on a timer thread once per second and cycles DummyProgressValue through 0 to 99: 99
        /// + 1 = 100 exceeds 99, so it wraps to 0. The bar takes this value only while the real
        /// percentage is hidden.
        /// </summary>
        private void BackupElapsed_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Showing the tab also hides the backup-set controls through the setter; after the
                // first tick the setter sees an equal value and does nothing.
                this.IsProgressTabVisible = true;
                this.DummyProgressValue += 1;
                if (DummyProgressValue > 99)
                {
                    this.DummyProgressValue = 0;
                }
                if (this.HypervBackupProgressInstance.IsProgressPercentVisible == false)
                {
                    this.HypervBackupProgressInstance.ProgressBarValue = this.DummyProgressValue;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the select-all value only to VMs that pass the current search filter; VMs
        /// without disks stay unchecked either way, and the selected count is recomputed
        /// afterwards.
        /// </summary>
        public void SetHypervSelectAllTrue(bool val)
        {
            foreach (HyperVVMDBDetails hyperVVMDBDetails in this.FilterHyperVVMList(this.HyperVVMDetails))
            {
                hyperVVMDBDetails.Ischecked = val && !IsVMWithoutDisk(hyperVVMDBDetails);
            }

            UpdateSelectedVMCount();
        }

        /// <summary>
        /// A null VM, a null disk list or an empty disk list all count as diskless; such VMs are
        /// excluded from the selected count and from the saved rows.
        /// </summary>
        private static bool IsVMWithoutDisk(HyperVVMDBDetails vm)
        {
            return vm is null || vm.Items is null || vm.Items.Count == 0;
        }

        /// <summary>
        /// Ignores null results and any OpType other than Backup (compared case-insensitively). A
        /// scheduled backup hides the progress tab, stops and resets timing, resets the progress
        /// view and unsubscribes the pause handler; interactive results are not reset here.
        /// </summary>
        private void HandleScheduledBackupFinished(BackupRestoreResult res)
        {
            if (res is null) return;
            string bkpStatusFlow = "";
            cachedresponse = null;
            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref bkpStatusFlow);
            if (string.Compare(res.OpType, "Backup", true) == 0)
            {
                if (res.IsSchedule == true)
                {
                    this.IsProgressTabVisible = false;
                    this.HypervBackupProgressInstance.IsPauseVisible = false;
                    this.backupElapsed_Stopwatch.Stop();
                    this.backupElapsed_Stopwatch.Reset();
                    this.backupElapsed_Timer.Stop();
                    this.HypervBackupProgressInstance.ProgressReset(true);
                    this.DummyProgressValue = 0;
                    this.HypervBackupProgressInstance.ShowConnecting = false;
                    this.HypervBackupProgressInstance.IsBackupPaused = false;
                    // Removing a handler that was never added is a no-op, so this also works when
                    // no pause sync was set up.
                    BackupViewModelService.Instance.IsBackupPaused -= Instance_IsBackupPaused;
                }
            }
        }

        /// <summary>
        /// Wraps HandleScheduledBackupFinished so that a failure is traced rather than thrown back
        /// into the TCP event source.
        /// </summary>
        private void Instance_BackupCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                HandleScheduledBackupFinished(e);
            }
            catch(Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Instance_BackupCompletedMessageReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// The last HyperVList response object processed. The same object raised by both subscribed
        /// TCP sources is handled once, while a new object carrying identical data is processed
        /// again.
        /// </summary>
        AdvanceBackupResponse _lastHandledHyperVListResponse = null;

        /// <summary>
        /// Handles a VM list response and scheduled backup completion.
        /// </summary>
        /// <param name="sender">Instance that raised the message.</param>
        /// <param name="message">Received TCP message.</param>
        public void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is AdvanceBackupResponse)
                {
                    AdvanceBackupResponse advBkpResp = message as AdvanceBackupResponse;
                    if (advBkpResp.CommandType == AdvanceCommands.HyperVList)
                    {
                        //Ignore a response object that was already handled.
                        if (ReferenceEquals(_lastHandledHyperVListResponse, advBkpResp))
                            return;
                        _lastHandledHyperVListResponse = advBkpResp;
                        try
                        {
                            // Only a successful response whose payload is a List<VMDetails> is
                            // used; a failure or another payload goes straight to the finally
                            // block, which still ends the loading state.
                            if (advBkpResp.IsSuccess && advBkpResp.Response != null && advBkpResp.Response is List<VMDetails>)
                            {
                                List<VMDetails> hypervlist = advBkpResp.Response as List<VMDetails>;

                                // Expose the raw VM list to ControlViewModel
                                HyperVControlViewModel.Instance.HyperVVMListDetails = hypervlist;

                                // An empty list is treated as a real answer: the else branch
                                // empties the model and forgets the session checks, so VMs from an
                                // earlier query cannot stay selectable.
                                if (hypervlist != null && hypervlist.Count > 0)
                                {
                                    // Disk sizes of all VMs in one query.
                                    var diskSizes = HyperVVMDBDetails.GetVirtualDiskSizes(hypervlist);
                                    // Disk sizes are computed before this dispatcher call. Order
                                    // inside matters: old checks are captured before
                                    // HyperVVMDetails is replaced, then the tree is rebuilt,
                                    // diskless rows are disabled, the saved set is applied, and
                                    // finally the session checks override the saved ones whenever
                                    // a previous list existed.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        // Capture the current checkbox state before rebuilding the tree, so VMs checked
                                        // earlier in this session stay checked after the fresh list arrives.
                                        CaptureSessionSelectionFromModel();
                                        HyperVVMDetails = HyperVVMDBDetails.FillHyperVBackupList(hypervlist, diskSizes);
                                        AddChildrenToTreeView?.Invoke();
                                        SetCheckboxVisibility();
                                        LoadHyperVBkpSetContent();
                                        ApplySessionSelection();
                                    });

                                    // Records the config value in the INI, writing 0 when none is
                                    // set; HyperVsConfig is filled only by HyperVSaveBackupSet, so
                                    // before the first save this writes 0.
                                    if (string.IsNullOrEmpty(HyperVsConfig))
                                        ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HyperVConfig", "0");
                                    else
                                        ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HyperVConfig", HyperVsConfig.ToString());
                                }
                                else if (hypervlist is not null)
                                {
                                    //The Hyper-V host returned no virtual machines; clear the previous list so nothing is left selectable.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            //Forget the checked rows of the current session too, so the next
                                            //query does not check those rows on its own.
                                            SessionCheckedVMKeys.Clear();
                                            HyperVVMDetails = new ObservableCollection<HyperVVMDBDetails>();
                                            AddChildrenToTreeView?.Invoke();
                                            SetCheckboxVisibility();
                                            UpdateSelectedVMCount();
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Instance_MessageReceived (no VMs on the host): " + ex.Message.ToString());
                                        }
                                    });
                                    ObjUtil.Write_UITrace("HyperVBackupViewModel: the Hyper-V host returned no virtual machines, the VM list was cleared.");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Instance_MessageReceived: " + ex.Message.ToString());
                        }
                        finally
                        {
                            //Release the loading lock - the VM list query has finished (or failed).
                            Application.Current.Dispatcher.Invoke(() => { IsTreeLoading = false; });
                            HyperVControlViewModel.Instance.IsHyperVListQuerying = false;
                        }
                    }
                }
                else if (message is GarviNix.TCP.BackupRestoreResult)
                    HandleScheduledBackupFinished(message as GarviNix.TCP.BackupRestoreResult);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.Initialize_HyperV_View: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Handles the Hyper-V backup progress messages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        public void BackupProgressResponseReceived(object sender, ProgressResponse message)
        {
            try
            {
                // Handles progress from the operations client until BackupCompletedMessageReceived
                // removes this handler. Contents is split on '::': the first field is a numeric
                // type code, and the second is the attribute text passed on to UpdateBkpProgress.
                if (message is ProgressResponse)
                {
                    string strCurrBkpSetName = string.Empty;     // to compare with current backupset index of online drive
                    ProgressResponse progressmessage = message;

                    // A failure marker in sCalledFrom, matched in any casing, hides the progress
                    // tab and ends handling of this message.
                    if(progressmessage.sCalledFrom.ToLower().Equals("hypervbackupfailed"))
                    {
                        this.IsProgressTabVisible = false;
                        return;
                    }
                    string content = progressmessage.Contents;               
                    string[] contentArr = content.Split(new[] { "::" }, StringSplitOptions.None);

                    if (contentArr.Length == 0)
                    {
                        ObjUtil.Write_Trace("ERROR: HyperV-Instance_MessageReceived()-Array empty. Contents value:" + content);
                        return;
                    }

                    try
                    {
                        string[] tempData = content.Split(new[] { "::" }, StringSplitOptions.None);
                        AttributeDetails progDetails = ProgressParser.GetAttributeDetailsFromXml(tempData, "backup");

                        //This if condition is to change Online bkp name based on backup type.
                        if (progDetails.fBackUpsetName.StartsWith("ExpressBackupSet_") || progDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[express]") || short.Parse(tempData[0]) == 23)
                        {
                            CurrentOnlineLocalCloudDriveSelection = "Express";
                        }
                        else if (progDetails.fBackUpsetName.StartsWith("LocalBackupSet_") || progDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[local]") || short.Parse(tempData[0]) == 5)
                        {
                            CurrentOnlineLocalCloudDriveSelection = "Local";
                        }
                        else if (short.Parse(tempData[0]) == 1)
                        {
                            CurrentOnlineLocalCloudDriveSelection = "Online";
                        }
                        //END: This if condition is to change Online bkp name based on backup type.
                    }
                    catch (Exception er)
                    {
                        ObjUtil.Write_UITrace("Error in SqlBackupViewModel.Instance_MessageReceived.SelectingTheBackuptypeRadioButton: " + er.Message.ToString());
                    }


                    // Enum.Parse accepts the numeric code as text and returns the enum value with
                    // that number; a non-numeric name that is not a member throws into the outer
                    // catch.
                    ProgressType type = (ProgressType)Enum.Parse(typeof(ProgressType), contentArr[0]);

                    // Accepts any Backup operation, any Message-type entry, or contents that
                    // mention HyperV or the Hyper-V progress key.
                    if (progressmessage.OpType == OpType.Backup
                       || type == ProgressType.Message 
                       || progressmessage.Contents.Contains("HyperV")
                       || progressmessage.Contents.Contains("MSG_ADV_HYPERV_BKPPROG")
                       || (type == ProgressType.Package && progressmessage.Contents.Contains("MSG_ADV_HYPERV_BKPPROG")))
                    {
                        // Package-type progress counts as local progress, which forces
                        // bIsOnlineBackup to false below.
                        if (type == ProgressType.Package)
                        {
                            islocalprogress = true;
                        }
                        else
                        {
                            islocalprogress = false;
                        }
                        //Start of code to consider Online backup for Express Backups.
                        bool bIsOnlineBackup = false;
                        strCurrBkpSetName = string.Empty;
                        ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref strCurrBkpSetName);
                        // The backup counts as online unless the stored current set name, trimmed
                        // and lower-cased, ends in [local] or [express], or this is package
                        // progress.
                        if (strCurrBkpSetName.Trim().ToLowerInvariant().EndsWith("[local]") || strCurrBkpSetName.Trim().ToLowerInvariant().EndsWith("[express]") || islocalprogress)
                        {
                            bIsOnlineBackup = false;
                        }
                        else
                        {
                            bIsOnlineBackup = true;
                        }

                        //End of code to consider Online backup for Express Backups.

                        string bkpSchedulePathPaused = "";
                        string bkpAdHocPathPaused = "";
                        ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\" + BriveDor.ViewModels.Utility.CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref bkpSchedulePathPaused); /*No I18N*/
                        ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref bkpAdHocPathPaused); /*No I18N*/

                        // Marks the control view's Hyper-V view model as subscribed when the first
                        // non-package progress arrives; package progress alone never sets the
                        // flag.
                        if (!(HyperVControlViewModel.Instance?.HyperVBackupVM?.IsHypervBackupProgressSubScribed ?? false))
                        {
                            if (!islocalprogress)
                            {
                                HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed = true;
                            }
                        }

                        // contentArr[1] is the attribute text; a message without '::' throws at
                        // this index, and the outer catch traces it.
                        UpdateBkpProgress(progressmessage, contentArr[1], bIsOnlineBackup, progressmessage.OpType, strCurrBkpSetName);
                    }
                }
            }
            catch (ObjectDisposedException ex)
            {
                ObjUtil.Write_UITrace($"HyperVBackupViewModel.BackupProgressResponseReceived - view already disposed: {ex.Message}");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.BackupProgressResponseReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// Ends an interactive backup in this view. It unsubscribes both operations-client
        /// handlers, stops timing, hides the progress tab and pause controls on the UI thread,
        /// restores the staging path, deletes a temp file in IBCOMMON, resets the label to Online
        /// and clears pause state.
        /// </summary>
        public void BackupCompletedMessageReceived(object sender, BackupRestoreResult backupRestoreResult)
        {
            try
            {
                if (backupRestoreResult is BackupRestoreResult)
                {
                    // After these two removals, no further progress or completion from the
                    // operations client reaches this view until something subscribes again.
                    TCPClientOperations.Instance.BackupProgressResponseReceived -= BackupProgressResponseReceived;
                    TCPClientOperations.Instance.BackupCompletedMessageReceived -= BackupCompletedMessageReceived;

                    backupElapsed_Stopwatch.Stop();
                    backupElapsed_Stopwatch.Reset();
                    backupElapsed_Timer.Stop();

                    #region MUI UI Content Update UI
                    string bkpStat = "";
                    cachedresponse = null;
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref bkpStat);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Hiding the tab also makes the backup-set controls visible and calls
                        // EnsureHyperVTempPath through the setter; the explicit call on the next
                        // line adds nothing once a path is set.
                        this.IsProgressTabVisible = false;
                        this.EnsureHyperVTempPath("BackupCompletedMessageReceived");
                        this.DummyProgressValue = 0;
                        this.HypervBackupProgressInstance.ShowConnecting = false;
                        this.HypervBackupProgressInstance.IsPauseVisible = false;
                        this.HypervBackupProgressInstance.IsBackupPaused = false;
                        HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed = false;
                    });
                    #endregion
                    #region Delete Temp files
                    Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\vmwbkp.txt");
                    #endregion
                    CurrentOnlineLocalCloudDriveSelection = "Online";
                    
                    //Clean up pause state and move the pause button back to the stopped state.
                    BackupViewModelService.Instance.IsBackupPaused -= Instance_IsBackupPaused;
                    ResetPauseState();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VmwareBackupViewModel.BackupCompletedMessageReceived " + ex.Message);
            }
        }

        /// <summary>
        /// Applies one progress message to the progress view. A retry message only resets the
        /// header. Otherwise, unless the view is paused, a start marker resets the view and starts
        /// timing, and messages for the current user fill in percent, counts, time left and file
        /// name. When a local stage feeds an online upload, each stage maps to half of the bar.
        /// </summary>
        private void UpdateBkpProgress(ProgressResponse response, string strMsgArr, bool bIsOnline, OpType opType, string strCurrBkpSetName)
        {
            try
            {
                string[] arr = response.Contents.Split(new[] { "::" }, StringSplitOptions.None);
                AttributeDetails progDetails = ProgressParser.GetAttributeDetailsFromXml(arr, "backup");
                
                // Dedup status is read again for every message; it chooses between the dedup
                // header and the generic one and decides whether the percentage is halved.
                if (UtilDedup.Instance.IsDedupServerUser(BriveDor.ViewModels.Utility.CurrentUserData.Username))
                    IsDedupUser = true;
                else
                    IsDedupUser = false;
                // A retry notice shows its localized text, or the raw key when no translation
                // exists, hides the percentage, resets the time left and skips every other update.
                if(progDetails.fDesc == "MSG_RETRYING")
                {
                    var initialHeader = LocalizationUtility.GetLocalizationString(progDetails.fDesc); 
                    if (string.IsNullOrEmpty(initialHeader))
                        initialHeader = progDetails.fDesc;
                    HypervBackupProgressInstance.HeaderText = initialHeader;
                    HypervBackupProgressInstance.IsProgressPercentVisible = false;
                    HypervBackupProgressInstance.EstimatedTimeLeft = "Calculating...";
                    return;
                }
                // While the view is paused, nothing below changes, so progress that arrives during
                // a pause is dropped rather than queued.
                if (HypervBackupProgressInstance.IsBackupPaused == false)
                {
                    // Start markers are the Hyper-V progress key, file-list preparation of an
                    // online backup, or the set id while the timer is stopped. Each one resets the
                    // view, restarts the stopwatch from zero, starts the timer and hides the
                    // detail fields until real figures arrive.
                    if ((response.Contents.Contains("MSG_ADV_HYPERV_BKPPROG") || (response.Contents.Contains("MSG_PREP_FILE_LIST") && bIsOnline) || (response.Contents.Contains("IDHyperVBkset") && !backupElapsed_Timer.Enabled)))
                    {
                        this.HypervBackupProgressInstance.ProgressReset(true);

                        this.backupElapsed_Stopwatch.Reset();
                        this.backupElapsed_Stopwatch.Start();
                        this.backupElapsed_Timer.Start();
                        if(bIsOnline && IsDedupUser)
                        {
                            HypervBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("HYPERV_BACKUP_INPROGRESS");
                        }
                        else
                        {
                            HypervBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");
                        }
                        // A zero offset means elapsed time is counted from this moment.
                        this.StartMillisecond = 0;
                        this.HypervBackupProgressInstance.IsCompletedRemainingFilesVisible = false;
                        this.HypervBackupProgressInstance.IsEstimatedTimeLeftVisible = false;
                        this.HypervBackupProgressInstance.IsProgressPercentVisible = false;
                        this.HypervBackupProgressInstance.IsRemainingFilesVisible = false;
                        this.HypervBackupProgressInstance.IsElapsedTimeVisible = false;
                        this.HypervBackupProgressInstance.FileName = "";
                        this.HypervBackupProgressInstance.EstimatedTimeLeft = "Calculating...";
                    }
                    // Progress for another user is compared case-insensitively and ignored, apart
                    // from the start handling above.
                    if (string.Compare(response.UserName, BriveDor.ViewModels.Utility.CurrentUserData.Username.Trim(), true) == 0)
                    {
                        string content = strMsgArr;
                        SQLParserResponse progRes = Parse(content);

                        bool bIsLocalBkfromOnline = false;

                        // First branch: plain progress lines that carry neither the set id nor the
                        // Hyper-V progress key.
                        if (!response.Contents.Contains("IDHyperVBkset") && !response.Contents.Contains("MSG_ADV_HYPERV_BKPPROG"))
                        {
                            // Joining a backup already running (timer stopped): the telapse value
                            // hh:mm:ss becomes StartMillisecond, for example 00:10:30 gives
                            // 600,000 + 30,000 = 630,000, and timing restarts from there.
                            if (!this.backupElapsed_Timer.Enabled && progRes is not null && !string.IsNullOrEmpty(progRes.TotElapsedTime))
                            {
                                string[] arrElapse = progRes.TotElapsedTime.Split(':');
                                long startTimeinMS = 0;

                                startTimeinMS = long.Parse(arrElapse[0]) * 3600000 + long.Parse(arrElapse[1]) * 60000 + long.Parse(arrElapse[2]) * 1000;

                                string sPrevElapsedTime = "";
                                ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref sPrevElapsedTime);
                                if (!String.IsNullOrEmpty(sPrevElapsedTime))
                                {
                                    string[] SplittedElapsedTm = sPrevElapsedTime.Split(':');
                                    long phours = long.Parse(SplittedElapsedTm[0]);
                                    long pmins = long.Parse(SplittedElapsedTm[1]);
                                    long pseconds = long.Parse(SplittedElapsedTm[2]);
                                }
                                this.StartMillisecond = startTimeinMS;
                                this.backupElapsed_Timer.Start();
                                this.backupElapsed_Stopwatch.Reset();
                                this.backupElapsed_Stopwatch.Start();
                            }
                            // For a Backup operation, progress counts as the local half of a
                            // two-stage run unless this is an online dedup backup.
                            if (response.OpType == OpType.Backup)
                            {
                                if (bIsOnline && IsDedupUser)
                                {
                                    bIsLocalBkfromOnline = false;
                                }
                                else
                                {
                                    bIsLocalBkfromOnline = true;
                                }
                            }
                            if (response.IsCached)
                            {
                                cachedresponse = response;
                                bcachedresponserecieved = true;
                            }
                            this.HypervBackupProgressInstance.IsCompletedRemainingFilesVisible = true;
                            this.HypervBackupProgressInstance.IsEstimatedTimeLeftVisible = true;
                            this.HypervBackupProgressInstance.IsProgressPercentVisible = true;
                            this.HypervBackupProgressInstance.IsRemainingFilesVisible = true;
                            this.HypervBackupProgressInstance.IsElapsedTimeVisible = true;
                            // In the local half, the reported percent is halved with integer
                            // division, so 80 shows as 40% and 75 shows as 37%.
                            if (bIsLocalBkfromOnline)
                            {
                                this.HypervBackupProgressInstance.ProgressBarValue = (Int32.Parse(progRes.ProgressPercentage) / 2);
                                this.HypervBackupProgressInstance.ProgressPercent = (Int32.Parse(progRes.ProgressPercentage) / 2) + "%";
                            }
                            else
                            {
                                this.HypervBackupProgressInstance.ProgressBarValue = Int32.Parse(progRes.ProgressPercentage);
                                this.HypervBackupProgressInstance.ProgressPercent = Int32.Parse(progRes.ProgressPercentage) + "%";
                            }

                            // The two conditions reduce to this: an online dedup backup gets the
                            // dedup header, and every other case gets the generic one.
                            if (!bIsOnline || (bIsOnline && !IsDedupUser))
                            {
                                HypervBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");
                            }
                            else if(bIsOnline && IsDedupUser)
                            {
                                HypervBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("HYPERV_BACKUP_INPROGRESS");
                            }
                            // The file name passes through the mapped-drive display mapper, and a
                            // non-empty size is appended in brackets as "name [size]".
                            this.HypervBackupProgressInstance.FileName = ShowMappedDriveLetter(progDetails.FileName) + (string.IsNullOrEmpty(progDetails.FileSize) ? "" : $" [{progDetails.FileSize}]"); /*No I18N*/
                            // The pause handler is resubscribed on every message. If a pause flag
                            // is set in the INI, the pause button is driven to paused and the view
                            // is frozen through Instance_IsBackupPaused(false).
                            SubscribePauseSync();
                            if (IsBackupPausedOnDisk())
                            {
                                ObjUtil.Write_Trace("Setting pause status to reflect for Hyper-V");
                                HypervBackupProgressInstance.PauseCommandExecute(true);
                                Instance_IsBackupPaused(false);
                                IsProgressTabVisible = true;
                            }
                        }
                        else if (response.Contents.Contains("IDHyperVBkset"))
                        {
                            //BEGIN : Code added to make sure pause status persists on move between local to online, if backup is active
                            this.HypervBackupProgressInstance.IsCompletedRemainingFilesVisible = true;
                            this.HypervBackupProgressInstance.IsEstimatedTimeLeftVisible = true;
                            this.HypervBackupProgressInstance.IsProgressPercentVisible = true;
                            this.HypervBackupProgressInstance.IsRemainingFilesVisible = true;
                            this.HypervBackupProgressInstance.IsElapsedTimeVisible = true;
                            // Pause is offered only in this branch, which handles messages that
                            // carry the set id.
                            this.HypervBackupProgressInstance.IsPauseVisible = true;
                            SubscribePauseSync();
                            // The pause flags are read once per message and reused for the timer
                            // and header decisions below.
                            string pausedOnDisk = IsBackupPausedOnDisk() ? "1" : string.Empty;
                            // Uses the same resume offset as the first branch, but adds the saved
                            // DISKIMAGETIMEELAPSED value when bPauseBackup is set, and does not
                            // restart timing when the backup is paused; for example, telapse
                            // 00:05:00 plus a saved 00:01:00 gives 360,000 ms.
                            if (!this.backupElapsed_Timer.Enabled && progRes is not null && !string.IsNullOrEmpty(progRes.TotElapsedTime))
                            {
                                string[] arrElapse = progRes.TotElapsedTime.Split(':');
                                long backupStartTimeinMS = 0;
                                long pauseTimeinMS = 0;

                                backupStartTimeinMS = long.Parse(arrElapse[0]) * 3600000 + long.Parse(arrElapse[1]) * 60000 + long.Parse(arrElapse[2]) * 1000;

                                string sPrevElapsedTime = "";
                                ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref sPrevElapsedTime);
                                if (!String.IsNullOrEmpty(sPrevElapsedTime))
                                {
                                    string[] SplittedElapsedTm = sPrevElapsedTime.Split(':');
                                    long phours = long.Parse(SplittedElapsedTm[0]);
                                    long pmins = long.Parse(SplittedElapsedTm[1]);
                                    long pseconds = long.Parse(SplittedElapsedTm[2]);
                                    pauseTimeinMS = phours * 3600000 + pmins * 60000 + pseconds * 1000;
                                }
                                if (bPauseBackup)
                                {
                                    StartMillisecond = backupStartTimeinMS + pauseTimeinMS;
                                }
                                else
                                {
                                    StartMillisecond = backupStartTimeinMS;
                                }
                                if (pausedOnDisk != "1")
                                {
                                    this.backupElapsed_Timer.Start();
                                    this.backupElapsed_Stopwatch.Reset();
                                    this.backupElapsed_Stopwatch.Start();
                                }
                            }
                            //If the current backup is paused, reflect the paused state in the view
                            if (pausedOnDisk == "1")
                            {
                                ObjUtil.Write_Trace("Setting pause status to reflect");
                                HypervBackupProgressInstance.PauseCommandExecute(true);
                                Instance_IsBackupPaused(false);
                                IsProgressTabVisible = true;
                            }
                            //END : Code added to make sure pause status persists on move between local to online, if backup is active

                            if (response.OpType.ToString().Contains("Backup"))
                            {
                                if (bIsOnline && IsDedupUser)
                                {
                                    bIsLocalBkfromOnline = false;
                                }
                                else
                                {
                                    bIsLocalBkfromOnline = true;
                                }
                            }
                            if (response.IsCached)
                            {
                                cachedresponse = response;
                                bcachedresponserecieved = true;
                            }

                            // Second stage of a two-stage run: the header names the destination
                            // from CurrentOnlineLocalCloudDriveSelection, and the bar covers 50 to
                            // 100%, so a reported 40 shows as 50 + 20 = 70%.
                            if (bIsLocalBkfromOnline)
                            {
                                if (CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                                {
                                    HypervBackupProgressInstance.HeaderText = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPLOCALPROGRESS");
                                }
                                else if (CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                                {
                                    HypervBackupProgressInstance.HeaderText = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPEXPRESSPROGRESS");
                                }
                                else
                                {
                                    HypervBackupProgressInstance.HeaderText = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPONLINEPROGRESS");
                                }
                                // Only the Local header has its wording swapped to paused here;
                                // the Express and Online headers set just above keep the
                                // in-progress wording.
                                if(CurrentOnlineLocalCloudDriveSelection.Equals("Local") && pausedOnDisk == "1")
                                {
                                    string sPause = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                                    string sInProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                                    this.HypervBackupProgressInstance.HeaderText = this.HypervBackupProgressInstance.HeaderText.Replace(sInProgress, sPause);
                                }
                                this.HypervBackupProgressInstance.ProgressBarValue = 50 + (Int32.Parse(progRes.ProgressPercentage) / 2);
                                this.HypervBackupProgressInstance.ProgressPercent = (50 + (Int32.Parse(progRes.ProgressPercentage) / 2)) + "%";
                            }
                            else
                            {
                                ///BEGIN: to choose between local and online
                                if (CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                                {
                                    // A single-stage run picks a progress or paused key for each
                                    // destination and shows the reported percent unchanged.
                                    HypervBackupProgressInstance.HeaderText = pausedOnDisk != "1" ? LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_BKPPROG") : LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_BKPPAUSED");
                                }
                                else if (CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                                {
                                    HypervBackupProgressInstance.HeaderText = pausedOnDisk != "1" ? LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_EXP_BKPPROG") : LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_EXP_BKPPAUSED");
                                }
                                else
                                {
                                    HypervBackupProgressInstance.HeaderText = pausedOnDisk != "1" ? LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_ONLINE_BKPPROG") : LocalizationUtility.GetLocalizationString("MSG_ADV_HYPERV_ONLINE_BKPPAUSED");
                                }
                                ///END: to choose between local and online
                                this.HypervBackupProgressInstance.ProgressBarValue = Int32.Parse(progRes.ProgressPercentage);
                                this.HypervBackupProgressInstance.ProgressPercent = Int32.Parse(progRes.ProgressPercentage) + "%";
                            }
                            this.HypervBackupProgressInstance.FileName = ShowMappedDriveLetter(progDetails.FileName) + (string.IsNullOrEmpty(progDetails.FileSize) ? "" : $" [{progDetails.FileSize}]"); /*No I18N*/
                            
                        }

                        // Time left is overwritten only by a non-empty value, so the last estimate
                        // stays when a message leaves it out.
                        if (!string.IsNullOrEmpty(progRes.TotTimeLeft))
                        {
                            this.HypervBackupProgressInstance.EstimatedTimeLeft = progRes.TotTimeLeft;
                        }

                        try
                        {
                            // Remaining bytes are the total size (totrfsize) minus the cumulative
                            // size, each read as 0 when empty, for example 10,000 - 4,000 = 6,000.
                            // A parse failure in this block is ignored and leaves the previous
                            // counts shown.
                            long remSizeBytes = Convert.ToInt64(string.IsNullOrEmpty(progRes.fTottrfrate) ? "0" : progRes.fTottrfrate) - Convert.ToInt64(string.IsNullOrEmpty(progRes.fCumSize) ? "0" : progRes.fCumSize);

                            this.HypervBackupProgressInstance.CompletedFiles = Convert.ToString(int.Parse(progRes.CompletedFiles)) + " (" + FormatSize(string.IsNullOrEmpty(progRes.fCumSize) ? "0" : progRes.fCumSize) + ")";
                            this.HypervBackupProgressInstance.RemainingFiles = Convert.ToString(int.Parse(progRes.RemainingFiles)) + " (" + FormatSize(Convert.ToString(remSizeBytes)) + ")";
                        }
                        catch { }


                        // At 100% of a single-stage run, the view is forced to the finished state:
                        // completed count plus one, nothing remaining and a full bar. The local
                        // half of a two-stage run is excluded here.
                        if (int.Parse(string.IsNullOrEmpty(progRes.ProgressPercentage) ? "0" : progRes.ProgressPercentage) == 100 && !bIsLocalBkfromOnline)
                        {
                            this.HypervBackupProgressInstance.CompletedFiles = Convert.ToString(int.Parse(progRes.CompletedFiles) + 1);
                            HypervBackupProgressInstance.ProgressBarValue = 100;
                            HypervBackupProgressInstance.RemainingFiles = "0";
                            HypervBackupProgressInstance.ProgressPercent = "100%";
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pulls attributes by searching the raw text for name=" prefixes. HyperVProgress messages
        /// use completedfiles and remainingfiles; others use backedupFilesCount and
        /// remainingFilesCount and also read fname. Any exception makes the method return null.
        /// </summary>
        private SQLParserResponse Parse(string content)
        {
            try
            {
                SQLParserResponse sParser = new SQLParserResponse();
                sParser.ProgressStatus = Util.GetAttributeValue("desc=\"", content);
                sParser.ProgressPercentage = Util.GetAttributeValue("totpers=\"", content);
                sParser.TotElapsedTime = Util.GetAttributeValue("telapse=\"", content);
                sParser.TotTimeLeft = Util.GetAttributeValue("tleft=\"", content);
                if (content.Contains("HyperVProgress"))
                {
                    sParser.CompletedFiles = Util.GetAttributeValue("completedfiles=\"", content);
                    sParser.RemainingFiles = Util.GetAttributeValue("remainingfiles=\"", content);
                    sParser.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                    sParser.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                }
                else
                {
                    try
                    {

                        sParser.CompletedFiles = Util.GetAttributeValue("backedupFilesCount=\"", content);
                        sParser.RemainingFiles = Util.GetAttributeValue("remainingFilesCount=\"", content);
                        sParser.fileName = Util.GetAttributeValue("fname=\"", content);
                        sParser.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                        sParser.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                    }
                    catch { }

                }
                return sParser;

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// To convert size from bytes to TB/GB/MB etc
        /// </summary>
        /// <param name="bytes"> in string</param>
        /// <returns>Converted string (eg: in GB,MB,KB format)</returns>
        private string FormatSize(string bytes)
        {
            try
            {
                // Any parse or formatting failure shows "0" instead of throwing.
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return "0";
            }
        }
        #region Command Methods

        /// <summary>
        /// Asks for confirmation using the set name with the mode suffix. Only when the user agrees
        /// and RemoveBackupSet succeeds does it clear the present flag and staging path, remove the
        /// scheduled job and blank the active mode's drive and path INI keys.
        /// </summary>
        private void HyperVDeleteBackupSetCommandExecute(object o)
        {
            string sBackupSetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
            try
            {
                if (BrivedorExpressBackupOnly)
                {
                    sBackupSetName = sBackupSetName + "[Express]";
                }
                else if (BrivedorLocalBackupOnly)
                {
                    sBackupSetName = sBackupSetName + "[Local]";
                }
                // The && short-circuits, so nothing is removed when the user answers No.
                if (BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE"), sBackupSetName), PopupType.Warning, WindowType.Main)
                    && ObjUtil.RemoveBackupSet(sBackupSetName, BackupSetType.HyperVBackupSet, BriveDor.ViewModels.Utility.CurrentUserData.Username))
                {
                    HyperVBackupsetPresent = false;
                    HyperVTempPath = string.Empty;
                    ObjUtil.RemoveBackupJob(sBackupSetName, BackupSetType.HyperVBackupSet, BriveDor.ViewModels.Utility.CurrentUserData.Username);
                    // Online mode keeps its HYPERV_ONLINEPATH key; only the Express or Local keys
                    // are blanked.
                    if (BrivedorExpressBackupOnly)
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", string.Empty);
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_EXPRESSPATH", string.Empty);
                    }
                    else if (BrivedorLocalBackupOnly)
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_LOCALDRIVE", string.Empty);
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_LOCALPATH", string.Empty);
                    }
                }

                foreach (var dataCenter in ((TreeNode)_treeList.Items[0]).Children)
                {
                    foreach (var hyperV in dataCenter.Children)
                    {
                        dataCenter.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.HyperVDeleteBackupSetCommandExecute: " + ex.Message.ToString());

            }
        }

        /// <summary>
        /// Refuses to save while the backend service is stopped. Otherwise it awaits
        /// HyperVSaveBackupSet, which shows its own error messages, and adds the success message
        /// only on true; the try still catches exceptions raised after the await.
        /// </summary>
        private async void HyperVSaveBackupsetCommandExecute(object o)
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SCHEDULE_FAILED_SS"), PopupType.Information, WindowType.Main, false);
                    return;
                }
                bool bSave = await HyperVSaveBackupSet();
                if (bSave)
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"), PopupType.Information, WindowType.Main, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.HyperVSaveBackupsetCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves first and opens the scheduler only when the save succeeded, passing the same
        /// mode-suffixed set name that the save used.
        /// </summary>
        private async void HyperVScheduleNowCommandExecute(object o)
        {
            try
            {

                bool bSave = await HyperVSaveBackupSet();
                if (bSave)
                {
                    string sBackupSetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
                    if (BrivedorExpressBackupOnly)
                    {
                        sBackupSetName = sBackupSetName + "[Express]";
                    }
                    else if (BrivedorLocalBackupOnly)
                    {
                        sBackupSetName = sBackupSetName + "[Local]";
                    }
                    ViewModelService.Instance.SetSchedulerVisibility(true, sBackupSetName, false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.HyperVScheduleNowCommandExecute: " + ex.Message.ToString());

            }
        }

        private void HyperVBackupFileBrowseCommandExecute(object o)
        {
            try
            {
                var description = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR"); ;
                // An empty or null result from the folder picker keeps the current path.
                string newPath = HyperVControlViewModel.Instance.GetSelectedPath(description, o, FolderSelectionType.Standard);
                if (!string.IsNullOrEmpty(newPath))
                    HyperVTempPath = newPath;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.HyperVBackupFileBrowseCommandExecute: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Staging path the cached mapper was built for; together with the timestamp, it keeps a
        /// mapper valid for 60 seconds for the same path.
        /// </summary>
        private string _displayPathMapperFor;

        /// <summary>
        /// Starts as DisplayPathMapper.None and goes back to None before each rebuild.
        /// </summary>
        private DisplayPathMapper _displayPathMapper = DisplayPathMapper.None;
        /// <summary>
        /// MinValue marks "never built", so the first call always builds a mapper.
        /// </summary>
        private DateTime _displayPathMapperLoadedAt = DateTime.MinValue;

        /// <summary>
        /// Returns the cached mapper when it was built less than a minute ago for the same path
        /// (compared case-insensitively). Otherwise it rebuilds the mapper from the system's mapped
        /// drives and adds the staging path's own drive when that is a network drive.
        /// </summary>
        private DisplayPathMapper GetDisplayPathMapper()
        {
            var selectedPath = HyperVTempPath;
            if (_displayPathMapperLoadedAt != DateTime.MinValue
                && string.Equals(_displayPathMapperFor, selectedPath, StringComparison.OrdinalIgnoreCase)
                && (DateTime.Now - _displayPathMapperLoadedAt).TotalSeconds < 60)
                return _displayPathMapper;
            // The timestamp is set before the build, so a build that fails caches None for the
            // next minute instead of being retried for every progress message.
            _displayPathMapperLoadedAt = DateTime.Now;
            _displayPathMapperFor = selectedPath;
            _displayPathMapper = DisplayPathMapper.None;
            try
            {
                var mappedDrives = ObjUtil.GetMapDriveDetails() ?? new List<MapDetails>();
                // Only drive-letter paths such as X:\ are checked here; UNC paths rely on
                // GetMapDriveDetails alone.
                if (!string.IsNullOrEmpty(selectedPath) && selectedPath.Length > 1 && selectedPath[1] == ':')
                {
                    var driveLetter = selectedPath.Substring(0, 1);
                    if (new DriveInfo(driveLetter).DriveType == DriveType.Network)
                    {
                        var uncPath = ObjUtil.LetterToUNCPath(driveLetter);
                        if (!string.IsNullOrEmpty(uncPath) && uncPath.Trim().Length > 0)
                            mappedDrives.Add(new MapDetails(driveLetter + ":", uncPath.Trim(), string.Empty, "", 1));
                    }
                }
                _displayPathMapper = DisplayPathMapper.ForSelectedPath(selectedPath, mappedDrives);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.GetDisplayPathMapper: " + ex.Message.ToString());
            }
            return _displayPathMapper;
        }
        /// <summary>
        /// If mapping fails, the raw file name is shown.
        /// </summary>
        private string ShowMappedDriveLetter(string fileName)
        {
            try
            {
                return GetDisplayPathMapper().Map(fileName);
            }
            catch (Exception)
            {
            }
            return fileName;
        }

        /// <summary>
        /// Reads the temporary local path saved for the active Hyper-V backup set.
        /// </summary>
        private string GetSavedHyperVTempPath()
        {
            // Reads line one of the active mode's data file. If that line is empty or the online
            // placeholder, Express and Local fall back to their INI path key, while Online returns
            // empty; the placeholder itself is never returned.
            string bkpsetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
            string profileKey = null;
            if (BrivedorExpressBackupOnly)
            {
                bkpsetName = bkpsetName + "[Express]";
                profileKey = "HYPERV_EXPRESSPATH";
            }
            else if (BrivedorLocalBackupOnly)
            {
                bkpsetName = bkpsetName + "[Local]";
                profileKey = "HYPERV_LOCALPATH";
            }
            string hyperVTempFilePath = string.Empty;
            try
            {
                string content = string.Empty;
                string paramb = ObjUtil.GetBackupsetFilename(bkpsetName, BriveDor.ViewModels.Utility.CurrentUserData.Username, false);
                if (!string.IsNullOrEmpty(paramb) && ObjUtil.Read_File(string.Format("{0}{1}\\{2}\\", Util.GetAppDataPath(), IBCOMMON, BriveDor.ViewModels.Utility.CurrentUserData.Username), paramb + "_bkpdata.txt", ref content))
                {
                    string[] temp = content.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (temp.Length > 0)
                    {
                        hyperVTempFilePath = temp[0].Trim();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Online mode has no profile key, so the placeholder survives to the final line and is
            // turned into an empty string there.
            if (string.IsNullOrEmpty(hyperVTempFilePath) || hyperVTempFilePath == "IgnoreForOnline")
            {
                if (profileKey != null)
                {
                    hyperVTempFilePath = string.Empty;
                    try
                    {
                        ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, profileKey, ref hyperVTempFilePath);
                        hyperVTempFilePath = (hyperVTempFilePath ?? string.Empty).Trim();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return hyperVTempFilePath == "IgnoreForOnline" ? string.Empty : hyperVTempFilePath;
        }

        /// <summary>
        /// Restores the local path from saved values when automatic completion cleared it.
        /// </summary>
        private void EnsureHyperVTempPath(string source)
        {
            // Does nothing when a path is already shown, or for an online dedup backup, which uses
            // no local staging path; an empty saved value leaves the path empty.
            try
            {
                if (!string.IsNullOrEmpty(HyperVTempPath))
                {
                    return;
                }
                if (IsOnlineCloudBackup && IsDedupServerUser)
                {
                    return;
                }
                string savedPath = GetSavedHyperVTempPath();
                if (!string.IsNullOrEmpty(savedPath))
                {
                    HyperVTempPath = savedPath;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Called from the constructor and from the Express setter. It sets HyperVTempPath from
        /// line one of the active mode's data file, or empties it when the file cannot be read.
        /// </summary>
        private void ReadHyperVTempPath()
        {
            try
            {
                string content = string.Empty;
                string bkpsetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
                if (BrivedorExpressBackupOnly)
                {
                    bkpsetName = bkpsetName + "[Express]";
                }
                else if (BrivedorLocalBackupOnly)
                {
                    bkpsetName = bkpsetName + "[Local]";
                }

                string paramb = ObjUtil.GetBackupsetFilename(bkpsetName, BriveDor.ViewModels.Utility.CurrentUserData.Username, false);

                if (ObjUtil.Read_File(string.Format("{0}{1}\\{2}\\", Util.GetAppDataPath(), IBCOMMON, BriveDor.ViewModels.Utility.CurrentUserData.Username), paramb + "_bkpdata.txt", ref content))
                {
                    string[] temp = content.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    // Dedup users have the online placeholder blanked here; for everyone else, the
                    // HyperVTempPath setter blanks it.
                    HyperVTempPath = IsDedupServerUser ? (temp[0] == "IgnoreForOnline" ? string.Empty : temp[0]) : temp[0];
                    string encValue = "0";

                    if (BrivedorExpressBackupOnly)
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HyperVLocalEnc", ref encValue);
                    }
                }
                else
                {
                    HyperVTempPath = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.ReadHyperVTempPath: " + ex.Message.ToString());
            }
        }
        #endregion


        public string SelectedVMCountText
        {
            get { return _selectedVMCountText; }
            set
            {
                SetProperty(ref _selectedVMCountText, value, nameof(SelectedVMCountText));
            }
        }
        /// <summary>
        /// Formats the localized SELECTED_VMCOUNT template with the current count; runs on count
        /// changes and language changes.
        /// </summary>
        private void UpdateSelectedVMCountText()
        {
            try
            {
                string messageTemplate = LocalizationUtility.GetLocalizedMessage("SELECTED_VMCOUNT");
                SelectedVMCountText = string.Format(messageTemplate, SelectedVMCount);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.UpdateSelectedVMCountText: " + ex.Message);
            }
        }

        #region Hyper-V Save Backupset functionality

        /// <summary>
        /// Validates and writes the Hyper-V set. It clears the search, rebuilds the tree, copies
        /// tree checks into the model and collects checked VMs that have disks. Unless the backup
        /// is online dedup, it checks the staging path (drive ready, network authentication, folder
        /// created, space logged). It then writes the mode's INI keys, the set XML and the data
        /// file, returning false after a message at any failing step.
        /// </summary>
        private async Task<bool> HyperVSaveBackupSet()
        {

            try
            {
                // Clearing the search before the rebuild gives every VM a tree node when
                // SetCheckedNodes copies node checks back into the model; a VM without a checked
                // node ends up unchecked.
                HyperVSearchText = string.Empty;
                if (HyperVVMDetails is null || HyperVVMDetails.Count == 0)
                {
                    // While the list is still loading, the method returns quietly instead of
                    // reporting that the host has no VMs.
                    if (!IsTreeLoading)
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_HYP_NO_VMS_HOST"), PopupType.Information, WindowType.Main, false);
                    return false;
                }
                RebuildHyperVTree();
                SetCheckedNodes();
                List<string> checkedRows = new List<string>();
                if (HyperVVMDetails != null)
                {
                    // Each row is the VM name, an empty field, the VM id and the size in bytes,
                    // joined by '\b' characters.
                    checkedRows = HyperVVMDetails.Cast<HyperVVMDBDetails>()
                                                 .Where(node => node.Ischecked && !IsVMWithoutDisk(node))
                                                 .Select(node => node.VMName + "\b" + string.Empty + "\b" + node.vmID + "\b" + node.SizeInBytes).ToList();
                }
                if (checkedRows is null || checkedRows.Count <= 0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_HYP_SEL_VM_BKP"), PopupType.Information, WindowType.Main, false);
                    return false;
                }

                string strHypDestPath = string.Empty;
                // A local staging path is required unless the backup is online for a dedup user;
                // that case stores the online placeholder as the path line instead.
                if (!IsOnlineCloudBackup || !IsDedupServerUser)
                {
                    if (string.IsNullOrEmpty(HyperVTempPath))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_HYP_TMP_LOC_BKP"), PopupType.Information, WindowType.Main, false);
                        return false;
                    }

                    strHypDestPath = HyperVTempPath.Trim();

                    /* MAPPED DRIVE CHECK: START */

                    if (!strHypDestPath.StartsWith("\\"))
                    {
                        // A drive-letter path must be on a ready drive; UNC paths skip this check
                        // and the mapped-drive check.
                        if (!Util.IsDriveReady(HyperVTempPath))
                        {
                            BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), HyperVTempPath.Substring(0, 3), ELMERAIDRIVE), PopupType.Information, WindowType.Main, false);
                            return false;
                        }

                        string sDestinationLabel = HyperVTempPath.Trim();
                        string sDestDriveLetter = sDestinationLabel[0].ToString();

                        string sTargetPath = sDestinationLabel.Substring(0, 2);
                        DriveInfo driveInfo = new DriveInfo(sDestDriveLetter);
                        // A mapped network drive needs a UNC path. If the share is already
                        // reachable, its details are saved; otherwise the authentication dialog
                        // opens, and a failed or cancelled result aborts the save.
                        if (driveInfo.DriveType == DriveType.Network)
                        {
                            bool isToShowMapDriveAuthWindow = true;     // To check whether to show map drive authentication window or not.
                            string strUNCPath = ObjUtil.LetterToUNCPath(sDestDriveLetter);
                            if (string.IsNullOrEmpty(strUNCPath.Trim()))
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_IMG_UNC_PATH") + sDestDriveLetter, PopupType.Information, WindowType.Main, false);
                                return false;
                            }

                            //BEGIN : Code to avoid MapDriveAuthWindow if network share to path is already accessible.
                            bool bOpenNetworkMapDrive = await CheckMapDrive.IsOpenNetworkMapDrive(sDestDriveLetter, ObjUtil, string.Empty);

                            if (bOpenNetworkMapDrive)
                            {
                                CheckMapDrive.SaveOpenNetworkMapDriveDetails(sDestDriveLetter, strUNCPath, ObjUtil, true);
                                isToShowMapDriveAuthWindow = false;
                            }
                            //END : Code to avoid MapDriveAuthWindow if network share to path is already accessible.

                            if (isToShowMapDriveAuthWindow)
                            {
                                MapDriveDetails = new MapDriveAuthWindow(sDestDriveLetter, strUNCPath, true);
                                //Set the parent window as a owner of the windows
                                foreach (Window window in Application.Current.Windows)
                                {
                                    // The dialog is owned by the window whose ToString equals the
                                    // shell type name, so CenterOwner centres it on that window.
                                    if ((window.ToString()).Equals("BriveDor.Shell"))
                                    {
                                        MapDriveDetails.Owner = window;
                                    }
                                }
                                //Open the backup authentication window in middle of the parent screen
                                MapDriveDetails.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                //To open authentication window as dialog box        
                                MapDriveDetails.ShowDialog();
                                if (!((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)MapDriveDetails.DataContext).Result)
                                    return false;
                            }
                        }
                    }
                    /* MAPPED DRIVE CHECK: END */

                    if (!Directory.Exists(strHypDestPath))
                    {
                        // A missing staging folder is created; if creation fails, it throws into
                        // the outer catch and the save returns false.
                        Directory.CreateDirectory(strHypDestPath);
                    }

                    //START : Check if selected drive has enough space.
                    ulong totalSizeInBytes = 0;   // sum of Total data size for each VM selected
                    List<string> checkedVM = new List<string>();
                    foreach (var rowData in checkedRows)
                    {
                        try
                        {
                            // With RemoveEmptyEntries the empty second field is dropped, so name,
                            // '', id and 1024 split into [name, id, 1024], and index 2 is the
                            // size.
                            checkedVM = rowData.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            if (checkedVM.Count >= 3)
                            {
                                totalSizeInBytes += (ulong)Convert.ToInt64(checkedVM[2]); //To Get Total Selected Data Size
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in HyperVBackupViewModel.HyperVSaveBackupSet - RequiredSize calculation: " + ex.Message.ToString());
                        }
                    }

                    ulong destFreeSpace = 0;
                    // A single trailing backslash is kept so the free-space helper gets a folder
                    // path, e.g. D:\Stage\\ and D:\Stage both become D:\Stage\.
                    strHypDestPath = strHypDestPath.TrimEnd(new char[] { '\\' }) + "\\";
                    destFreeSpace = Util.GetDriveFreeSpace(strHypDestPath);

                    // When the helper reports no free space on a local path, DriveInfo is asked
                    // directly; a drive that is not ready leaves free space at 0.
                    if (destFreeSpace <= 0 && !strHypDestPath.StartsWith(@"\\"))
                    {
                        try
                        {
                            destFreeSpace = 0ul;
                            System.IO.DriveInfo myDrive = new DriveInfo(strHypDestPath);
                            if (myDrive.IsReady)
                            {
                                destFreeSpace = (ulong)myDrive.TotalFreeSpace;
                            }
                            else
                            {
                                ObjUtil.Write_Trace("HyperVBackupViewModel.HyperVSaveBackupSet RequiredSize calculation: Could not find the drive " + strHypDestPath + ".The drive might not be ready or might not be mapped.");
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in HyperVBackupViewModel.HyperVSaveBackupSet RequiredSize calculation: " + ex.Message.ToString());
                        }
                    }

                    ObjUtil.Write_Trace("HyperVBackupViewModel.HyperVSaveBackupSet RequiredSize: " + Convert.ToString(totalSizeInBytes) + " DestinationFreeSpace: " + Convert.ToString(destFreeSpace));

                    // A shortfall is only written to the trace, and the save continues.
                    if (destFreeSpace < totalSizeInBytes)
                    {
                        ObjUtil.Write_Trace("HyperVBackupViewModel.HyperVSaveBackupSet: Insufficient space on selected temporary local backup destination. " + strHypDestPath);
                    }

                    //END : Check if selected drive has enough space.

                }
                else
                {
                    strHypDestPath = IsDedupServerUser ? "IgnoreForOnline" : string.Empty;
                }

                // HyperVsConfig ends up as the Config of the last VM in the list, or 0 when that
                // value is empty.
                foreach (var Data in HyperVVMDetails)
                {
                    HyperVsConfig = Data.Config;
                }
                if (string.IsNullOrEmpty(HyperVsConfig))
                    HyperVsConfig = "0";
                
                // Select-all is saved as true only when the Select All node is fully checked and
                // no VM lacks disks; a partly checked (null) node saves false.
                bool? checkeditem = ((TreeNode)_treeList.Items[0]).IsChecked;
                bool containsNoDiskVMs = HyperVVMDetails != null && HyperVVMDetails.Any(IsVMWithoutDisk);
                string SelectAll = checkeditem == true && !containsNoDiskVMs ? Constants.SELECTALLTRUE : Constants.SELECTALLFALSE;
                string content = strHypDestPath + "\r\n" + SelectAll + "\r\n" + HyperVsConfig + "\r\n" + string.Join("\r\n", checkedRows.ToArray());
                string sBackupsetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
                if (BrivedorExpressBackupOnly)
                {
                    sBackupsetName = sBackupsetName + "[Express]";
                    ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HyperVLocalEnc", "1");
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", selectedExpressDrive);
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_EXPRESSPATH", HyperVTempPath);
                }
                else if (BrivedorLocalBackupOnly)
                {
                    sBackupsetName = sBackupsetName + "[Local]";
                    ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HyperVLocalEnc", "1");
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_LOCALDRIVE", selectedLocalDrive);
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_LOCALPATH", HyperVTempPath);
                }
                else
                {
                    if (IsDedupServerUser)
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_ONLINEPATH", string.Empty);
                    }
                    else
                    {
                        ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_ONLINEPATH", HyperVTempPath);
                    }
                }

                // The set XML entry is written before the data file; if either write fails, an
                // error message is shown and false is returned.
                if (ObjUtil.WriteBackupSetXML(sBackupsetName, BriveDor.ViewModels.Utility.CurrentUserData.Username, BackupSetType.HyperVBackupSet))
                {
                    string sb = ObjUtil.GetBackupsetFilename(sBackupsetName, BriveDor.ViewModels.Utility.CurrentUserData.Username, false);
                    if (!ObjUtil.WriteFile(string.Format("{0}\\{1}\\{2}\\", GarviNix.Utility.Util.GetAppDataPath(), "IBCOMMON", BriveDor.ViewModels.Utility.CurrentUserData.Username), sb + "_bkpdata.txt", content, Encoding.Unicode, false))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"), PopupType.Information, WindowType.Main, false);
                        return false;
                    }
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_ERROR"), PopupType.Information, WindowType.Main, false);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.HyperVSaveBackupSet: " + ex.Message.ToString());
                return false;
            }
            return true;
        }

        private void SelectAllCommandExecute1(object o)
        {
            try
            {
                if (IsSelectAllChecked)
                {
                    foreach (var VM in HyperVVMDetails)
                    {
                        if (VM != null)
                            VM.Ischecked = true;
                    }
                }
                else
                {
                    foreach (var VM in HyperVVMDetails)
                    {
                        if (VM != null)
                            VM.Ischecked = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pushes IsSelectAllChecked onto the VMs visible under the search filter, keeping diskless
        /// VMs unchecked, then recomputes the count; VMs hidden by the filter keep their state.
        /// </summary>
        private void SelectAllCommandExecute(object o)
        {
            try
            {
                foreach (var HyperVVM in this.FilterHyperVVMList(HyperVVMDetails))
                {
                    if (HyperVVM != null)
                    {
                        HyperVVM.Ischecked = IsSelectAllChecked && !IsVMWithoutDisk(HyperVVM);
                    }
                }
                UpdateSelectedVMCount();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.SelectAllCommandExecute: " + ex.Message);
            }
        }

        /// <summary>
        /// Switches to Online mode. It clears the other destination flags on the selector, sets
        /// this view's mode flags and reloads the saved set; the IsOnlineCloudBackup setter also
        /// recomputes IsDedupServerUser.
        /// </summary>
        internal void ConfigureOnlineCloudDriveBackupControls(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the drive-selection view model; any other sender fails on the
                // next line, and the catch traces it.
                var onlineLocalCloudDriveSelection = sender as OnlineLocalCloudDriveSelectionViewModel;
                this.OnlineLocalCloudDriveSelectionVM = onlineLocalCloudDriveSelection;

                onlineLocalCloudDriveSelection.IsBrivedorExpressCloudBackup = false;
                onlineLocalCloudDriveSelection.IsLocalCloudBackup = false;
                onlineLocalCloudDriveSelection.IsExpressOptionVisible = false;

                // The Express setter re-reads the staging path whenever its value changes, so the
                // order of these flag assignments decides which set's path is read in passing.
                BrivedorExpressBackupOnly = false;
                IsOnlineCloudBackup = true;
                BrivedorLocalBackupOnly = false;

                TempPathLabel = LocalizationUtility.GetLocalizationString("LBL_HYPV_ONLINE_BKP_PATH");

                this.LoadHyperVBkpSetContent();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Exception occured inside HyperVBackupViewModel.ConfigureOnlineCloudDriveBackupControls" + ex.ToString());
            }
        }

        /// <summary>
        /// Switches to Express mode. It reads the saved Express drive, falling back to the general
        /// PortableDrive INI value, shows it in the selector, keeps it for the next save and
        /// reloads the Express set.
        /// </summary>
        internal void ConfigureBrivedorExpressBackupControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsLocalCloudBackup = false;

                var onlineLocalCloudDriveSelection = sender as OnlineLocalCloudDriveSelectionViewModel;

                // Express is turned on first; since its suffix test comes before Local's,
                // ReadHyperVTempPath reads the Express set even if Local is still true at that
                // moment.
                BrivedorExpressBackupOnly = true;
                BrivedorLocalBackupOnly = false;
                IsOnlineCloudBackup = false;

                TempPathLabel = LocalizationUtility.GetLocalizationString("LBL_HYPV_ONLINE_BKP_PATH");

                sDrive = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), String.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", ref sDrive);
                if (string.IsNullOrEmpty(sDrive))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sDrive);
                }

                onlineLocalCloudDriveSelection.ExpressBackupDestination = sDrive;
                selectedExpressDrive = sDrive;
                this.LoadHyperVBkpSetContent();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Exception occured inside HyperVBackupViewModel.ConfigureBrivedorExpressBackupControls" + ex.ToString());
            }
        }

        /// <summary>
        /// Switches to Local mode. The drive lookup falls back from HYPERV_LOCALDRIVE to
        /// LocalPortableDrive and then to PortableDrive.
        /// </summary>
        internal void ConfigureLocalCloudDriveControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsBrivedorExpressCloudBackup = false;
                var onlineLocalCloudDriveSelection = sender as OnlineLocalCloudDriveSelectionViewModel;
                // Local is set before Express is cleared, so if the Express setter fires, its
                // ReadHyperVTempPath reads the Local set's path.
                BrivedorLocalBackupOnly = true;
                BrivedorExpressBackupOnly = false;
                IsOnlineCloudBackup = false;

                sDrive = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), String.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "HYPERV_LOCALDRIVE", ref sDrive);
                if (string.IsNullOrEmpty(sDrive))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref sDrive);
                    if (string.IsNullOrEmpty(sDrive))
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sDrive);
                    }
                }
                onlineLocalCloudDriveSelection.LocalBackupDestination = sDrive;
                selectedLocalDrive = sDrive;

                TempPathLabel = LocalizationUtility.GetLocalizationString("LBL_HYPV_ONLINE_BKP_PATH");
                this.LoadHyperVBkpSetContent();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Exception occured inside HyperVBackupViewModel.ConfigureLocalCloudDriveControls" + ex.ToString());
            }
        }

        /// <summary>
        /// Copies the selector's destination into the field that the next save writes for the
        /// active mode; Online mode stores nothing here.
        /// </summary>
        internal void ConfigureBackupLocation(object sender, EventArgs e)
        {
            try
            {
                OnlineLocalCloudDriveSelectionViewModel onlineLocalCloudDriveSelection = sender as OnlineLocalCloudDriveSelectionViewModel;
                if (BrivedorExpressBackupOnly)
                {
                    selectedExpressDrive = onlineLocalCloudDriveSelection.ExpressBackupDestination;
                }
                else if (BrivedorLocalBackupOnly)
                {
                    selectedLocalDrive = onlineLocalCloudDriveSelection.LocalBackupDestination;
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.ConfigureBackupLocation: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Applies the active mode's saved set to the model and tree. A non-empty data file marks
        /// the set present, fills the path if it is empty, and checks each VM with disks whose name
        /// matches a line's first field; every other VM is unchecked. An empty or missing file
        /// marks the set absent and leaves the checks untouched.
        /// </summary>
        private void LoadHyperVBkpSetContent()
        {
            try
            {
                List<string> contentlst = ReadBackupSetData();
                this.EnsureHyperVTempPath("LoadHyperVBkpSetContent");
                if (contentlst.Count > 0)
                {
                    HyperVBackupsetPresent = true;
                    if (string.IsNullOrEmpty(this.HyperVTempPath))
                    {
                        HyperVTempPath = IsDedupServerUser ? (contentlst[0] == "IgnoreForOnline" ? string.Empty : contentlst[0]) : contentlst[0];
                    }
                    ObservableCollection<HyperVVMDBDetails> updatedCollections = new ObservableCollection<HyperVVMDBDetails>();
                    if (HyperVVMDetails is null)
                        return;
                    foreach (var data in HyperVVMDetails)
                    {
                        data.Ischecked = false;
                        foreach (string str in contentlst)
                        {
                            try
                            {
                                // The first '\b' field of a VM row is the VM name, and the loop
                                // stops at the first matching line.
                                var temp = str.Split(new char[] { '\b' });
                                if (!string.IsNullOrEmpty(temp[0]) && temp[0].ToString() == data.Name.ToString())
                                {
                                    if (data.Items != null && data.Items.Count > 0)
                                    {
                                        data.Ischecked = true;
                                        break;
                                    }
                                }
                            }
                            catch { };
                        }
                        if (data.Ischecked != true)
                            data.Ischecked = false;
                        updatedCollections.Add(data);

                    }
                    // Assigning a new collection raises a property change and
                    // HyperVVMDetailsChanged, even though it holds the same VM objects.
                    HyperVVMDetails = updatedCollections;
                    foreach (var data in HyperVVMDetails)
                    {
                        // Tree nodes are matched to VMs by Tag.Name, and the first matching node
                        // takes the model's check state.
                        foreach (TreeNode node in ((TreeNode)_treeList.Items[0]).Children)
                        {
                            if (data.Name == node.Tag.Name)
                            {
                                if (data.Ischecked == true)
                                {
                                    node.IsChecked = true;
                                    break;
                                }
                                else
                                {
                                    node.IsChecked = false;
                                    break;
                                }

                            }
                        }
                    }
                }
                else
                {
                    HyperVBackupsetPresent = false;
                }
                UpdateSelectedVMCount();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.LoadHyperVBkpSetContent: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the active mode's data file as a list of non-empty lines. It returns an empty
        /// list when the set has no file name or the file cannot be read.
        /// </summary>
        private List<string> ReadBackupSetData()
        {
            string content = string.Empty;
            string[] temp;
            List<string> updatedcntntlst = new List<string>();
            GarviNix.Utility.Util objUtil = null;
            string bkpsetName = ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
            if (BrivedorExpressBackupOnly)
            {
                bkpsetName = bkpsetName + "[Express]";
            }
            if (BrivedorLocalBackupOnly)
            {
                bkpsetName = bkpsetName + "[Local]";
            }
            try
            {
                objUtil = new GarviNix.Utility.Util(GarviNix.Utility.Util.GetAppDataPath(), CurrentUserData.ExePath);

                string paramb = objUtil.GetBackupsetFilename(bkpsetName, CurrentUserData.Username, false);
                if (!string.IsNullOrEmpty(paramb) && objUtil.Read_File(string.Format("{0}\\{1}\\{2}\\", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username), paramb + "_bkpdata.txt", ref content))
                {
                    temp = content.Trim().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    updatedcntntlst = temp.ToList();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }

            return updatedcntntlst;
        }

        string _selectedVMCountText;

        private int _selectedVMCount;
        /// <summary>
        /// Changing the count also rewrites the localized count text; setting an equal value does
        /// nothing.
        /// </summary>
        public int SelectedVMCount
        {
            get
            {
                return _selectedVMCount;
            }
            set
            {
                if (_selectedVMCount != value)
                {
                    _selectedVMCount = value;
                    RaisePropertyChanged(nameof(SelectedVMCount));
                    UpdateSelectedVMCountText();
                }
            }
        }

        private bool _isTreeLoading;
        /// <summary>
        /// Cleared in the message handler's finally block once a VM list query ends;
        /// HyperVSaveBackupSet checks it so it stays silent about an empty list while loading.
        /// </summary>
        public bool IsTreeLoading
        {
            get
            {
                return _isTreeLoading;
            }
            set
            {
                if (_isTreeLoading != value)
                {
                    _isTreeLoading = value;
                    RaisePropertyChanged(nameof(IsTreeLoading));
                }
            }
        }
        /// <summary>
        /// Search only rebuilds the tree; GetChildren applies the filter through
        /// FilterHyperVVMList.
        /// </summary>
        private void HyperVSearchCommandExecute(object o)
        {
            try
            {
                RebuildHyperVTree();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in HyperVSearchCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Case-insensitive substring match on the VM name. An empty search returns the same list
        /// instance unchanged, and VMs without a name are hidden while a search is active.
        /// </summary>
        private IEnumerable<HyperVVMDBDetails> FilterHyperVVMList(IEnumerable<HyperVVMDBDetails> list)
        {
            if (list is null || string.IsNullOrEmpty(HyperVSearchText))
            {
                return list;
            }
            return list.Where(vm => !string.IsNullOrEmpty(vm.VMName) && vm.VMName.IndexOf(HyperVSearchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Clicking a column cycles ascending, descending, unsorted, and switching to a different
        /// column starts at ascending; for example, clicking size three times gives size ascending,
        /// size descending, then the list order.
        /// </summary>
        private void SortColumnCommandExecute(object o)
        {
            try
            {
                var columnName = o as string;
                if (string.IsNullOrEmpty(columnName))
                {
                    return;
                }
                if (SortByColumnName != columnName)
                {
                    SortByColumnName = columnName;
                    IsAscendingSort = true;
                }
                else if (IsAscendingSort)
                {
                    IsAscendingSort = false;
                }
                else
                {
                    SortByColumnName = string.Empty;
                    IsAscendingSort = true;
                }
                RebuildHyperVTree();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in SortColumnCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Unknown column names fall through to ordering by name. State and name compare without
        /// regard to case, size uses the numeric byte count, and OrderBy is stable, so ties keep
        /// list order.
        /// </summary>
        private IEnumerable<HyperVVMDBDetails> SortHyperVVMList(IEnumerable<HyperVVMDBDetails> list)
        {
            if (string.IsNullOrEmpty(SortByColumnName))
            {
                return list;
            }
            switch (SortByColumnName)
            {
                case "state":
                    return IsAscendingSort ? list.OrderBy(vm => vm.State, StringComparer.OrdinalIgnoreCase) : list.OrderByDescending(vm => vm.State, StringComparer.OrdinalIgnoreCase);
                case "size":
                    return IsAscendingSort ? list.OrderBy(vm => vm.SizeInBytes) : list.OrderByDescending(vm => vm.SizeInBytes);
                case "name":
                default:
                    return IsAscendingSort ? list.OrderBy(vm => vm.VMName, StringComparer.OrdinalIgnoreCase) : list.OrderByDescending(vm => vm.VMName, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Rebuilds the VM level under the existing Select All node. Node checks are first saved
        /// into the session keys, the Select All node is unchecked and cleared, children are
        /// recreated through GetChildren with filter and sort, and diskless rows are disabled
        /// again. Does nothing before the tree has a Select All node.
        /// </summary>
        private void RebuildHyperVTree()
        {
            try
            {
                if (_treeList?.Root is null || _treeList.Root.Children.Count == 0)
                {
                    return;
                }
                CaptureSessionCheckedVMKeys();
                TreeNode dataCenterNode = _treeList.Root.Children[0];
                dataCenterNode.SetIsChecked(false, false, false);
                _treeList.ClearRootNodeChildren();
                GetChildren(dataCenterNode, _treeList, true);
                SetCheckboxVisibility();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in RebuildHyperVTree: " + ex.Message.ToString());
            }
        }

        private void CaptureSessionCheckedVMKeys1()
        {
            SessionCheckedVMKeys.Clear();
            if (_treeList?.Root is null || _treeList.Root.Children.Count == 0)
            {
                return;
            }
            foreach (TreeNode hyperVNode in _treeList.Root.Children[0].Children)
            {
                if (hyperVNode.IsChecked == true && hyperVNode.Tag is not null)
                {
                    SessionCheckedVMKeys.Add(hyperVNode.Tag.FullPath);
                }
            }
        }

        /// <summary>
        /// Snapshots every VM's checkbox from the current view model before a tree rebuild, so a rebuild
        /// driven by a later refresh keeps the VMs checked in this session.
        /// </summary>
        private void CaptureSessionSelectionFromModel()
        {
            if (HyperVVMDetails is null)
            {
                return;
            }
            // Updates the key set instead of clearing it, so VMs missing from the current list
            // keep whatever state they had; VMs without a name are skipped.
            foreach (HyperVVMDBDetails vm in HyperVVMDetails)
            {
                if (string.IsNullOrEmpty(vm.VMName))
                {
                    continue;
                }
                if (vm.Ischecked)
                {
                    SessionCheckedVMKeys.Add(vm.VMName);
                }
                else
                {
                    SessionCheckedVMKeys.Remove(vm.VMName);
                }
            }
            // Marks that a snapshot exists, even for an empty list, which lets
            // ApplySessionSelection act from now on.
            hasSessionSelection = true;
        }

        /// <summary>
        /// Re-applies the snapshot captured by CaptureSessionSelectionFromModel on top of the freshly rebuilt tree.
        /// </summary>
        private void ApplySessionSelection()
        {
            // Model first: a VM stays checked only if its name is in the session keys and it has
            // disks. Each tree node under Select All then takes the check of the VM with the same
            // name, and nodes with no matching VM are left as they are.
            if (!hasSessionSelection || HyperVVMDetails is null)
            {
                return;
            }
            foreach (HyperVVMDBDetails vm in HyperVVMDetails)
            {
                bool shouldBeChecked = SessionCheckedVMKeys.Contains(vm.VMName) && vm.Items is not null && vm.Items.Count > 0;
                if (vm.Ischecked != shouldBeChecked)
                {
                    vm.Ischecked = shouldBeChecked;
                }
            }
            try
            {
                foreach (TreeNode vmNode in ((TreeNode)_treeList.Items[0]).Children)
                {
                    if (vmNode.Tag is null)
                    {
                        continue;
                    }
                    HyperVVMDBDetails vm = HyperVVMDetails.FirstOrDefault(x => x.VMName == vmNode.Tag.Name);
                    if (vm is not null)
                    {
                        vmNode.IsChecked = vm.Ischecked;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.ApplySessionSelection: " + ex.Message);
            }
        }

        /// <summary>
        /// Tree-side counterpart of CaptureSessionSelectionFromModel. It adds the FullPath of
        /// checked VM nodes and removes unchecked ones, leaving untouched the keys of VMs with no
        /// node, such as those hidden by the search filter.
        /// </summary>
        private void CaptureSessionCheckedVMKeys()
        {
            if (_treeList?.Root is null || _treeList.Root.Children.Count == 0)
            {
                return;
            }
            foreach (TreeNode hyperVNode in _treeList.Root.Children[0].Children)
            {
                if (hyperVNode.Tag is not null)
                {
                    if (hyperVNode.IsChecked == true)
                    {
                        SessionCheckedVMKeys.Add(hyperVNode.Tag.FullPath);
                    }
                    else
                    {
                        SessionCheckedVMKeys.Remove(hyperVNode.Tag.FullPath);
                    }
                }
            }
        }
        /// <summary>
        /// Serves the tree and is also called directly by RebuildHyperVTree. A node without a Tag
        /// is the root and receives a single Select All entry of type Account; the Select All node
        /// receives one entry per filtered and sorted VM; a VM node receives its stored disks.
        /// Other nodes get nothing.
        /// </summary>
        public void GetChildren(object parent, TreeControls.Tree.TreeList treeList, bool allowAddElement)
        {
            var currentTreeNode = parent as TreeNode;

            // Every call overwrites _treeList with the tree passed in, which the other methods
            // then use.
            _treeList = treeList; //IN CASE OF ITEM SOURCE

            if (currentTreeNode.Tag is null)
            {
                _treeList.ClearItems();

                _treeList.SetChildren(parent as TreeNode, new List<TreeDetails>()
                                            {
                                                new TreeDetails{Name =LocalizationUtility.GetLocalizationString("CHK_SELECT_ALL"),Type ="",Size="",ResType=TreeDetails.ResourceType.Account}
                                            }, false);
                return;
            }

            if (currentTreeNode.Tag.ResType == TreeDetails.ResourceType.Account)
            {
                // Cleared before refilling, so only the VMs listed now can be expanded.
                parent_children.Clear();
                foreach (HyperVVMDBDetails hyperVVM in SortHyperVVMList(FilterHyperVVMList(HyperVVMDetails)))
                {
                    List<TreeDetails> treeDetails = new List<TreeDetails>();
                    // The VM entry's FullPath is the VM name, which is the key shared with
                    // SessionCheckedVMKeys and with SetCheckboxVisibility's lookup.
                    TreeDetails child = new TreeDetails { Name = hyperVVM.VMName, Type = hyperVVM.State, Size = "", ResType = TreeDetails.ResourceType.DataCenter, FullPath = hyperVVM.VMName };

                    foreach (HyperVVMDBDetails disk in hyperVVM.Items)
                    {
                        // Disk entries are leaves, because HasChildren returns false for the
                        // Hyperv type; their FullPath joins name, state and size.
                        TreeDetails treeDetails1 = new TreeDetails
                        {
                            Name = disk.VMName,
                            Type = disk.State,
                            Size = disk.Size,
                            ResType = TreeDetails.ResourceType.Hyperv,
                            FullPath = disk.VMName + disk.State + disk.Size
                        };

                        treeDetails.Add(treeDetails1);
                    }

                    // When two entries are equal keys, the first VM's disks are kept.
                    if (!parent_children.ContainsKey(child))
                    {
                        parent_children.Add(child, treeDetails);
                    }
                }
                _treeList.SetChildren(parent as TreeNode, parent_children.Keys.ToList(), false);
                return;
            }

            if (parent_children.ContainsKey(currentTreeNode.Tag))
            {
                _treeList.SetChildren(currentTreeNode, parent_children[currentTreeNode.Tag], false);
            }
        }

        /// <summary>
        /// For each VM node: a VM without disks has its node disabled and unchecked, and the node's
        /// check is copied into the model. The Select All tri-state is then recomputed, and the
        /// finally block recomputes the count even after the early return or an exception.
        /// </summary>
        public void GetCheckedItem(TreeNode currentItem, TreeControls.Tree.TreeList treeList)
        {
            try
            {
                if (_treeList?.Root is null || _treeList.Root.Children.Count == 0 || HyperVVMDetails is null)
                {
                    return;
                }
                TreeNode selectAllNode = _treeList.Root.Children[0];

                foreach (TreeNode hyperVNode in selectAllNode.Children)
                {
                    if (hyperVNode.Tag is not null)
                    {
                        foreach (HyperVVMDBDetails VM in HyperVVMDetails)
                        {
                            if (VM.VMName.Equals(hyperVNode.Tag.Name))
                            {
                                if (IsVMWithoutDisk(VM))
                                {
                                    hyperVNode.IsEnabled = false;
                                    if (hyperVNode.IsChecked != false)
                                    {
                                        hyperVNode.SetIsChecked(false, false, false);
                                    }
                                }
                                VM.Ischecked = hyperVNode.IsChecked == true;
                                break;
                            }
                        }
                    }
                }
                UpdateSelectAllState(selectAllNode);
                return;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in HyperVBackupViewModel.GetCheckedItem: " + ex.Message.ToString());
            }
            finally
            {
                UpdateSelectedVMCount();
            }

        }

        /// <summary>
        /// Counts checked VMs that have disks; a null list gives 0.
        /// </summary>
        private void UpdateSelectedVMCount()
        {
            try
            {
                SelectedVMCount = HyperVVMDetails == null ? 0 : HyperVVMDetails.Count(vm => vm.Ischecked && !IsVMWithoutDisk(vm));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in HyperVBackupViewModel.UpdateSelectedVMCount: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Keeps the Select All checkbox consistent with the state of the VM rows below it.
        /// Every enabled VM row checked ticks the Select All box, no rows checked clears it,
        /// and anything in between leaves it indeterminate.
        /// </summary>
        private void UpdateSelectAllState(TreeNode selectAllNode)
        {
            if (selectAllNode is null)
            {
                return;
            }
            // Disabled rows are left out of both counts; for example, 3 enabled rows with 2
            // checked give null (indeterminate), and no enabled rows means checkedCount is 0, so
            // the box clears.
            int enabledCount = 0;
            int checkedCount = 0;
            foreach (TreeNode vmNode in selectAllNode.Children)
            {
                if (!vmNode.IsEnabled)
                {
                    continue;
                }
                enabledCount++;
                if (vmNode.IsChecked == true)
                {
                    checkedCount++;
                }
            }
            bool? newState = checkedCount == 0 ? false : (checkedCount == enabledCount ? true : null);
            if (selectAllNode.IsChecked != newState)
            {
                selectAllNode.SetIsChecked(newState, false, false);
            }
        }

        /// <summary>
        /// Only disk leaves (Hyperv type) report having no children; the Select All and VM entries
        /// report children even when a VM has no disks.
        /// </summary>
        public bool HasChildren(object parent)
        {
            if ((parent as TreeDetails).ResType == TreeDetails.ResourceType.Hyperv)
                return false;
            return true;
        }
        public bool IsNodeExpanded()
        {
            return true;
        }
        /// <summary>
        /// Called through ITreeModel with a node location; it matches the FullPath keys stored by
        /// the capture methods, which are VM names.
        /// </summary>
        bool? ITreeModel.IsItemPreviouslyChecked(string nodeLocation)
        {
            return SessionCheckedVMKeys.Contains(nodeLocation);
        }
        /// <summary>
        /// Expects the Select All node at _treeList.Items[0]. For each VM node it finds the model
        /// VM whose name equals the node's FullPath and disables and unchecks the node when that VM
        /// has no disks. It then hides its disk rows' checkboxes and refreshes Select All.
        /// </summary>
        private void SetCheckboxVisibility()
        {
            TreeNode selectAllNode = (TreeNode)_treeList.Items[0];

            foreach (TreeNode hyperVNode in selectAllNode.Children)
            {
                try
                {
                    // A node with no Tag, or a missing model list, gives no match, and that node's
                    // enabled state is left as it is.
                    var vmName = hyperVNode.Tag == null ? string.Empty : hyperVNode.Tag.FullPath;
                    var vm = string.IsNullOrEmpty(vmName) || HyperVVMDetails == null ? null : HyperVVMDetails.FirstOrDefault(x => x.VMName == vmName);
                    if (vm is not null)
                    {
                        hyperVNode.IsEnabled = !IsVMWithoutDisk(vm);
                        if (!hyperVNode.IsEnabled && hyperVNode.IsChecked != false)
                        {
                            hyperVNode.SetIsChecked(false, false, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("Error in HyperVBackupViewModel.SetCheckboxVisibility: " + ex.Message);
                }
                // Collapsing happens inside this loop, so only VM nodes that have disk rows are
                // collapsed here.
                foreach (TreeNode treeNode3 in hyperVNode.Children)
                {
                    treeNode3.IsCheckboxVisible = false;
                    hyperVNode.IsExpanded = false;
                }
            }
            UpdateSelectAllState(selectAllNode);
        }
        /// <summary>
        /// Replaces the model's checks with the tree's CheckedNodes: every VM is first unchecked,
        /// then a VM is checked when some checked node has its name as Tag.Name and its state as
        /// Tag.Type.
        /// </summary>
        public void SetCheckedNodes()
        {
            if (_treeList is null || HyperVVMDetails is null)
            {
                return;
            }
            ICollection<TreeNode> checkedNodes = _treeList.CheckedNodes;
            foreach (var data in HyperVVMDetails)
            {
                data.Ischecked = false;
            }
            foreach (var data in HyperVVMDetails)
            {
                foreach (TreeNode node in checkedNodes)
                {
                    if (node.Tag.Name.Equals(data.VMName) && node.Tag.Type.Equals(data.State))
                    {
                        data.Ischecked = true;
                        break;
                    }
                }
            }
        }

        void adx()
        {
            IsProgressTabVisible = false;
            this.EnsureHyperVTempPath("BackupCompletedMessageReceived");
            DummyProgressValue = 0;
            HypervBackupProgressInstance.ShowConnecting = false;
            HypervBackupProgressInstance.IsPauseVisible = false;
            HypervBackupProgressInstance.IsBackupPaused = false;
            HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed = false;
        }

        #endregion

        #region Properties
        public RelayCommand HyperVSaveBackupsetCommand { get; set; }
        public RelayCommand HyperVDeleteBackupSetCommand { get; set; }
        public RelayCommand HyperVScheduleNowCommand { get; set; }
        public RelayCommand BackupFileBrowseCommand { get; set; }
        public RelayCommand SelectAllCommand { get; set; }
        public RelayCommand SortColumnCommand { get; set; }
        public RelayCommand HyperVSearchCommand { get; set; }

        private string _hyperVSearchText = string.Empty;
        /// <summary>
        /// The setter only raises a change; filtering takes effect when the tree is rebuilt by the
        /// search command, by sorting or by a save.
        /// </summary>
        public string HyperVSearchText
        {
            get
            {
                return _hyperVSearchText;
            }
            set
            {
                if (_hyperVSearchText != value)
                {
                    _hyperVSearchText = value;
                    RaisePropertyChanged(nameof(HyperVSearchText));
                }
            }
        }

        private string _sortByColumnName = string.Empty;
        /// <summary>
        /// Empty means unsorted; otherwise the value is state, size or name, and any other value
        /// sorts by name.
        /// </summary>
        public string SortByColumnName
        {
            get
            {
                return _sortByColumnName;
            }
            set
            {
                if (_sortByColumnName != value)
                {
                    _sortByColumnName = value;
                    RaisePropertyChanged(nameof(SortByColumnName));
                }
            }
        }

        private bool _isAscendingSort = true;
        public bool IsAscendingSort
        {
            get
            {
                return _isAscendingSort;
            }
            set
            {
                if (_isAscendingSort != value)
                {
                    _isAscendingSort = value;
                    RaisePropertyChanged(nameof(IsAscendingSort));
                }
            }
        }
        /// <summary>
        /// Set when non-package progress first arrives and cleared on completion;
        /// Instance_StopBackup acts only while this or IsProgressTabVisible is true.
        /// </summary>
        public bool IsHypervBackupProgressSubScribed { get; set; }
        /// <summary>
        /// Value from 0 to 99 that the timer cycles and feeds to the bar while no percentage is
        /// shown.
        /// </summary>
        public int DummyProgressValue { get; set; }
        public ServerBackupProgressViewModel HypervBackupProgressInstance { get; set; }

        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }
        /// <summary>
        /// Express, Local or Online once set from a progress message; a completion sets it back to
        /// Online, and it is null until one of these happens.
        /// </summary>
        public string CurrentOnlineLocalCloudDriveSelection { get; set; }
        private bool _isOnlineCloudBackup = true;
        public bool IsOnlineCloudBackup
        {
            get
            {
                return _isOnlineCloudBackup;
            }
            set
            {
                _isOnlineCloudBackup = value;
                // Every assignment recomputes IsDedupServerUser: it is true only for online mode
                // with a dedup server user, so leaving online mode clears it.
                IsDedupServerUser = value && UtilDedup.Instance.IsDedupServerUser(BriveDor.ViewModels.Utility.CurrentUserData.Username);
                RaisePropertyChanged(nameof(IsOnlineCloudBackup));
            }
        }

        public string ServerName { get; set; }

        string _hyperVTempPath;
        public string HyperVTempPath
        {
            get
            {
                return _hyperVTempPath;
            }
            set
            {
                // The online placeholder is stored as an empty string, so this property never
                // holds it; equal values raise no change.
                if (value == "IgnoreForOnline")
                {
                    value =string.Empty;
                }
                if (_hyperVTempPath != value)
                {
                    _hyperVTempPath = value;
                    RaisePropertyChanged(nameof(HyperVTempPath));
                }
            }
        }
        public string TempPathLabel
        {
            get
            {
                return _tempPathLabel;
            }
            set
            {
                SetProperty(ref _tempPathLabel, value, nameof(TempPathLabel));
            }
        }
        bool _HyperVBackupsetPresent;
        public bool HyperVBackupsetPresent
        {
            get
            {
                return _HyperVBackupsetPresent;
            }
            set
            {
                if(_HyperVBackupsetPresent != value)
                {
                    _HyperVBackupsetPresent = value;
                    RaisePropertyChanged(nameof(HyperVBackupsetPresent));
                }
                // While the progress tab is visible, the field is forced back to false after any
                // change notice, so the set controls stay hidden during a backup; no second
                // notification is raised for that reset.
                if(IsProgressTabVisible)
                    _HyperVBackupsetPresent = false; 
            }
        }
        bool _hyperVSelectAllChecked;
        bool _brivedorExpressBackupOnly;

        bool _brivedorLocalBackupOnly;
        #region Express Backup
        public bool BrivedorExpressBackupOnly
        {
            get
            {
                return _brivedorExpressBackupOnly;
            }
            set
            {
                if (_brivedorExpressBackupOnly != value)
                {
                    _brivedorExpressBackupOnly = value;
                    // Re-reads the staging path for the new mode before notifying; the Local
                    // setter below does not re-read it.
                    ReadHyperVTempPath();
                    RaisePropertyChanged(nameof(BrivedorExpressBackupOnly));
                }
            }
        }
        #endregion
        #region Local Backup
        public bool BrivedorLocalBackupOnly
        {
            get
            {
                return _brivedorLocalBackupOnly;
            }
            set
            {
                if (_brivedorLocalBackupOnly != value)
                {
                    _brivedorLocalBackupOnly = value;
                    RaisePropertyChanged(nameof(BrivedorLocalBackupOnly));
                }
            }
        }
        #endregion
        public bool HyperVSelectAllChecked
        {
            get
            {
                return _hyperVSelectAllChecked;
            }
            set
            {
                if (_hyperVSelectAllChecked != value)
                {
                    _hyperVSelectAllChecked = value;
                    // Applies the new value to the filtered VMs through SetHypervSelectAllTrue,
                    // then notifies both this flag and the VM list.
                    SetHypervSelectAllTrue(value);
                    RaisePropertyChanged(nameof(HyperVSelectAllChecked));
                    RaisePropertyChanged(nameof(HyperVVMDetails));
                }
            }
        }

        private string selectedLocalDrive;
        private string selectedExpressDrive;
        ObservableCollection<HyperVVMDBDetails> _hyperVVMDetails;
        public ObservableCollection<HyperVVMDBDetails> HyperVVMDetails
        {
            get
            {
                return _hyperVVMDetails;
            }
            set
            {
                if (_hyperVVMDetails != value)
                {
                    _hyperVVMDetails = value;
                    RaisePropertyChanged(nameof(HyperVVMDetails));
                    // Only replacing the whole collection raises HyperVVMDetailsChanged; adding
                    // items or changing a VM's check goes through other paths.
                    HyperVVMDetailsChanged?.Invoke();
                }
            }
        }

        public string HyperVsConfig { get; set; } = null;


        public delegate void HyperVVMDetailsChangedHandler();
        public event HyperVVMDetailsChangedHandler HyperVVMDetailsChanged;

        private ObservableCollection<EncryptionComboBoxitem> _HyperVTcomboBoxitems;
        public ObservableCollection<EncryptionComboBoxitem> HyperVTcomboBoxitems
        {
            get
            {
                return _HyperVTcomboBoxitems;
            }
            set
            {
                if (_HyperVTcomboBoxitems != value)
                {
                    _HyperVTcomboBoxitems = value;
                    RaisePropertyChanged(nameof(HyperVTcomboBoxitems));
                }
            }
        }

        private EncryptionComboBoxitem _HyperVselectedEncryption;
        public EncryptionComboBoxitem HyperVSelectedEncryption
        {
            get
            {
                return _HyperVselectedEncryption;
            }
            set
            {
                if (_HyperVselectedEncryption != value)
                {
                    _HyperVselectedEncryption = value;
                    RaisePropertyChanged(nameof(HyperVSelectedEncryption));
                }
            }
        }

        private bool isSelectAllChecked;
        public bool IsSelectAllChecked
        {
            get { return isSelectAllChecked; }
            set
            {
                if (value != isSelectAllChecked)
                {
                    isSelectAllChecked = value;
                    RaisePropertyChanged(nameof(IsSelectAllChecked));
                }
            }
        }

        private bool isProgressTabVisible;
        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set
            {
                if (value != isProgressTabVisible)
                {
                    isProgressTabVisible = value;
                    // Showing the tab hides the backup-set controls, and hiding it makes them
                    // visible again and restores the staging path if it was cleared.
                    HyperVBackupsetPresent = !value;
                    RaisePropertyChanged(nameof(IsProgressTabVisible));
                    if (!value)
                    {
                        this.EnsureHyperVTempPath("progress tab hidden");
                    }
                }
            }
        }

        private bool _isLeftGridVisible = true;

        public bool IsLeftGridVisible
        {
            get { return _isLeftGridVisible; }
            set
            {
                SetProperty(ref _isLeftGridVisible, value, nameof(IsLeftGridVisible));
            }
        }

        private bool isFullScreenExpand = false;
        public bool IsFullScreenExpand
        {
            get { return isFullScreenExpand; }
            set
            {
                isFullScreenExpand = value;
                RaisePropertyChanged(nameof(IsFullScreenExpand));
                // Raises notifications and ChangeLeftGridSize on every assignment, even an equal
                // one, passing true when full screen hides the left grid.
                IsLeftGridVisible = !isFullScreenExpand;
                if (!IsLeftGridVisible)
                {
                    this.ChangeLeftGridSize?.Invoke(true);
                }
                else
                {
                    this.ChangeLeftGridSize?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Recomputed by the IsOnlineCloudBackup setter; with online mode, it decides whether a
        /// local staging path is skipped and whether the placeholder is written.
        /// </summary>
        public bool IsDedupServerUser
        {
            get
            {
                return _isDedupServerUser;
            }
            set
            {
                if (_isDedupServerUser != value)
                {
                    _isDedupServerUser = value;
                    RaisePropertyChanged(nameof(IsDedupServerUser));
                }
            }
        }

        string _tempPathLabel;
        #endregion Properties
        private bool _isDedupServerUser = false;
        /// <summary>
        /// Refreshed from UtilDedup on every progress update; unlike IsDedupServerUser, it does not
        /// depend on the selected mode.
        /// </summary>
        public bool IsDedupUser = true;
    }
}
