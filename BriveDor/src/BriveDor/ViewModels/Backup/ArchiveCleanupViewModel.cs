/*
 * View model for an archive cleanup screen, driven by one command that toggles between starting
 * and stopping a scan, keyed on ArchiveCleanupGeneratingLabel. A start checks that no backup is
 * running, creates a fresh SyncdeletePopUp and runs a BackgroundWorker. The worker runs a database
 * scan on a Task and relays scan text as progress. Found items arrive in batches through
 * ArchiveCleanupItemsLoaded: each batch is queued onto the UI-thread list and appended to
 * ArchiveCleanup.txt in the user's folder. When the scan ends, ContinueCleanup compares the share
 * of found files with SelectedFilePercent and reports a numeric case that UpdateStatus turns into
 * opening the popup, showing a message or resetting the button.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using BriveDor.ViewModels.BaseViewModels;
using System.Windows;
using IDUserControlLib.ViewModels.Commands;
using System.Windows.Threading;
using GarviNix;
using Client.Utility;
using GarviNix.LDB;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System.Threading;
using System.Threading.Tasks;
using BriveDor.Views.UserControls.Settings;
using DralaTec;

namespace BriveDor.ViewModels.Backup
{
    class ArchiveCleanupViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so batch handling in HandleFilesAdded is serialized across every instance of
        /// this view model, not just this one.
        /// </summary>
        private readonly static object AC_lock = new object();
        private RelayCommand archiveCleanupNowCommand;
        private CancellationTokenSource _cancellationTokenSource;
        private ObservableCollection<string> lstViewArchiveCleanupRecords;
        public delegate void ArchiveCleanupWindowOpenHandler();
        public event ArchiveCleanupWindowOpenHandler ArchiveCleanupWindowCloseReceived;
        BackgroundWorker bgwArchiveCleanup;
        string cleanUpNowButtonContent;
        bool showOperationMessage;
        string archiveCleanupGeneratingLabelContent;
        bool archiveCleanupGeneratingLabel;
        bool isFlowDirRightToLeft;
        /// <summary>
        /// Item selection handed to the scan; null when the constructor was called without a list.
        /// </summary>
        public List<string> lstSelArchiveItems;
        int selectedFilePercent;
        SyncdeletePopUp frmSyncDelete;
        /// <summary>
        /// Filled by reference inside the scan, then used for the percentage check and published as
        /// ArchiveCleanUpFilesCount when the popup opens.
        /// </summary>
        long nFileCount;

        public ArchiveCleanupViewModel(List<string> lstSelectedItems = null)
        {
            bgwArchiveCleanup = new BackgroundWorker();
            this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
            this.ArchiveCleanupGeneratingLabelContent = "Generating..";
            Flow_DirectionChanged();
            lstSelArchiveItems = lstSelectedItems;
            var strCopyFile = "";
            _cancellationTokenSource = new CancellationTokenSource();
            // The threshold comes from the user's profile as a plain integer: "40" gives 40, and
            // an empty or missing value falls back to 100.
            ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IntCleanupPercent", ref strCopyFile);
            if (string.IsNullOrEmpty(strCopyFile))
            {
                SelectedFilePercent = 100;
            }
            else
            {
                SelectedFilePercent = int.Parse(strCopyFile);
            }
        }

        public RelayCommand ArchiveCleanupNowCommand
        {
            get
            {
                if (archiveCleanupNowCommand == null)
                {
                    archiveCleanupNowCommand = new RelayCommand(ArchiveCleanupNowCommandExecute);
                }
                return archiveCleanupNowCommand;
            }
            set
            {
                this.archiveCleanupNowCommand = value;
            }
        }

        public ObservableCollection<string> LstViewArchiveCleanupRecords
        {
            get { return lstViewArchiveCleanupRecords; }
            set
            {
                this.lstViewArchiveCleanupRecords = value;
                this.RaisePropertyChanged("LstViewArchiveCleanupRecords");
            }
        }

        public string CleanUpNowButtonContent
        {
            get { return cleanUpNowButtonContent; }
            set
            {
                this.cleanUpNowButtonContent = value;
                this.RaisePropertyChanged("CleanUpNowButtonContent");
            }
        }
        public bool ShowOperationMessage
        {
            get { return showOperationMessage; }
            set
            {
                this.showOperationMessage = value;
                this.RaisePropertyChanged("ShowOperationMessage");
            }
        }

        public string ArchiveCleanupGeneratingLabelContent
        {
            get { return archiveCleanupGeneratingLabelContent; }
            set
            {
                this.archiveCleanupGeneratingLabelContent = value;
                this.RaisePropertyChanged("ArchiveCleanupGeneratingLabelContent");
            }
        }

        /// <summary>
        /// Builds a new collection of the texts "1%" through "100%" on every read; nothing is
        /// cached.
        /// </summary>
        public ObservableCollection<string> FilesPercentageList
        {
            get
            {
                ObservableCollection<string> lstFilesPercentage = new ObservableCollection<string>();
                for (int i = 1; i <= 100; i++)
                {
                    lstFilesPercentage.Add(i.ToString() + "%");
                }
                return lstFilesPercentage;
            }
        }

        public bool ArchiveCleanupGeneratingLabel
        {
            get { return archiveCleanupGeneratingLabel; }
            set
            {
                this.archiveCleanupGeneratingLabel = value;
                this.RaisePropertyChanged("ArchiveCleanupGeneratingLabel");
            }
        }

        public bool IsFlowDirRightToLeft
        {
            get { return isFlowDirRightToLeft; }
            set
            {
                this.isFlowDirRightToLeft = value;
                this.RaisePropertyChanged("IsFlowDirRightToLeft");
            }
        }

        public int SelectedFilePercent
        {
            get { return selectedFilePercent; }
            set
            {
                this.selectedFilePercent = value;
                this.RaisePropertyChanged("SelectedFilePercent");
            }
        }

        private void ArchiveCleanupNowCommandExecute(object obj)
        {
            GlobalOperation globalOp = new GlobalOperation();
            if (LstViewArchiveCleanupRecords == null)
            {
                LstViewArchiveCleanupRecords = new ObservableCollection<string>();
            }
            try
            {
                if (GarviNix.Utility.Util.IsBackupRunning(globalOp.sUsername))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), PopupType.Notification, WindowType.Modal, false);
                    return;
                }
                // The label flag doubles as the running state: false starts a scan, true means
                // this press is a stop.
                if (!this.ArchiveCleanupGeneratingLabel)
                {
                    // A worker still finishing a cancelled run stays busy, so the press is ignored
                    // until it completes.
                    if (bgwArchiveCleanup.IsBusy)
                    {
                        return;
                    }
                    LstViewArchiveCleanupRecords.Clear();
                    // A new popup is made for each run and owned by the shell window; closing it
                    // cancels the scan through the handler below.
                    this.frmSyncDelete = new BriveDor.Views.UserControls.Settings.SyncdeletePopUp();
                    this.frmSyncDelete.Owner = ShellViewModel.Instance(App.CommandLineArgs).ShellWindow;
                    this.frmSyncDelete.SyncWindowCloseEvent += new BriveDor.Views.UserControls.Settings.SyncdeletePopUp.SyncDeleteWindowOpenHandler(this.FrmSyncDelete_SyncWindowCloseEvent);
                    this.ArchiveCleanupGeneratingLabel = true;
                    this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_STOP");
                    ViewModelService.Instance.ArchiveCleanUpFilesCount = 0;
                    // Handlers are attached on every start and detached again in
                    // RunWorkerCompleted, so each run has exactly one subscription of each.
                    bgwArchiveCleanup.DoWork += new DoWorkEventHandler(bgwArchiveCleanup_DoWork);
                    bgwArchiveCleanup.WorkerReportsProgress = true;
                    bgwArchiveCleanup.WorkerSupportsCancellation = true;
                    bgwArchiveCleanup.ProgressChanged += new ProgressChangedEventHandler(bgwArchiveCleanup_ProgressChanged);
                    bgwArchiveCleanup.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwArchiveCleanup_RunWorkerCompleted);
                    bgwArchiveCleanup.RunWorkerAsync();
                }
                else
                {
                    // Only requests the stop; the scan loop in ContinueCleanup notices
                    // CancellationPending and tells the scan to end.
                    CancelBackgroundOperation();
                    this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
                    this.ArchiveCleanupGeneratingLabel = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ArchiveCleanupViewModel.ArchiveCleanupNowCommandExecute Window: " + ex.Message);
            }
        }

        /// <summary>
        /// Closing the delete popup has the same effect as pressing Stop: cancel the worker and
        /// restore the idle button state.
        /// </summary>
        private void FrmSyncDelete_SyncWindowCloseEvent()
        {
            CancelBackgroundOperation();
            this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
            this.ArchiveCleanupGeneratingLabel = false;
        }

        /// <summary>
        /// Cancels the background operation running at the time
        /// </summary>
        public void CancelBackgroundOperation()
        {
            try
            {
                // CancelAsync only sets CancellationPending. Before the first run
                // WorkerSupportsCancellation is still false, so it throws
                // InvalidOperationException, which is swallowed here.
                bgwArchiveCleanup.CancelAsync();
            }
            catch (Exception)
            {
            }
        }

        private void Flow_DirectionChanged()
        {
            try
            {
                var strLanguage = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref strLanguage);
                // Only the culture names ar-SA and he-IL switch the layout to right-to-left; any
                // other value, including an empty one, leaves left-to-right.
                this.IsFlowDirRightToLeft = (strLanguage == "ar-SA" || strLanguage == "he-IL") ? true : false;
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in FileFolderSelectionViewModel.Flow_DirectionChanged: " + exception.Message);
            }
        }

        #region Background Worker Functions
        /// <summary>
        /// Works done by the back ground worker after completion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwArchiveCleanup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Detaching all three handlers lets the next start subscribe them again without a
            // handler running twice per event.
            bgwArchiveCleanup.DoWork -= new DoWorkEventHandler(bgwArchiveCleanup_DoWork);
            bgwArchiveCleanup.ProgressChanged -= new ProgressChangedEventHandler(bgwArchiveCleanup_ProgressChanged);
            bgwArchiveCleanup.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bgwArchiveCleanup_RunWorkerCompleted);
        }

        /// <summary>
        /// Work to be done by the back ground worker while doing the operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwArchiveCleanup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Once a stop is requested, late progress from the scan or from item batches is
            // dropped instead of reopening the popup or changing labels.
            if (!bgwArchiveCleanup.CancellationPending)
            {
                UpdateStatus(e.ProgressPercentage, (string)e.UserState);
            }
        }

        /// <summary>
        /// An event handler to perform the required task by the process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bgwArchiveCleanup_DoWork(object sender, DoWorkEventArgs e)
        {
            // The popup's controls belong to the UI thread, so they are changed through the
            // dispatcher: show the busy message and block Delete while scanning.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
            {
                frmSyncDelete.OperationMessage1.Visibility = Visibility.Visible;
                frmSyncDelete.SyncDelete.IsEnabled = false;
            }));
            // ContinueCleanup returns the number of records found, but records reach the list
            // through BeginInvoke on the UI thread. The empty call at Background priority returns
            // only after those queued adds have run, so the count is then taken from the list
            // itself and the loop below ends before the popup's Delete button is enabled again.
            var nRecordsLoaded = ContinueCleanup();
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            nRecordsLoaded = LstViewArchiveCleanupRecords.Count;
            while (true)
            {
                if (nRecordsLoaded == LstViewArchiveCleanupRecords.Count)
                {
                    break;
                }
                Thread.Sleep(500);
            }
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
            {
                frmSyncDelete.OperationMessage1.Visibility = Visibility.Hidden;
                frmSyncDelete.SyncDelete.IsEnabled = true;
            }));
        }
        #endregion Background Worker Functions

        /// <summary>
        /// Runs on the worker thread. Starts the scan on a Task, polls it for progress text and
        /// cancellation, then reports one case code. The codes are 2 for no items, 3 for over the
        /// threshold, 1 for show the list and 0 for reset, followed by a closing 0. Returns the
        /// found-file count, or the total on an exception.
        /// </summary>
        private long ContinueCleanup()
        {
            EVSLDBOPerations objLDBOPer;
            GlobalOperation objGlbOpr = default(GlobalOperation);
            string sCompName;
            string bkpsetfile = string.Empty;
            long nTotalCount = 0;
            bool bStop = false;
            List<string> arrSelItems = new List<string>();
            sCompName = "";
            string sFilesLessCount = "";
            long nFilesCount = 0;
            objGlbOpr = new GlobalOperation();
            objLDBOPer = new ServerEVSLDBOperations(objGlbOpr.sAppPath, objGlbOpr.sEXEPath, GarviNix.Utility.Util.GetCurrentProfilename());
            (objLDBOPer as ServerEVSLDBOperations).ArchiveCleanupItemsLoaded += new System.EventHandler<ArchiveCleanupItemsArgs>(HandleFilesAdded);

            try
            {
                var filePath = objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\ArchiveCleanup.txt";
                // A file left from an earlier run is removed, so the length test after the scan
                // sees only this run's batches.
                if (GarviNix.Utility.Util.FileExists(filePath))
                {
                    GarviNix.Utility.Util.DeleteFileEx(filePath);
                }
                bStop = false;
                nFileCount = 0;
                sCompName = ObjUtil.GetCompName(objGlbOpr.sUsername);
                // The stored total is blanked first and rewritten only when a completed scan
                // counts a non-zero total.
                ObjUtil.WriteUserProfile(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TotalFileCount", "");
                arrSelItems.Clear();
                bkpsetfile = objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\" + ObjUtil.GetBackupsetFilename("Default BackupSet_" + GarviNix.Utility.Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename), objGlbOpr.sUsername, false) + ".txt";
                var strCopyFile = "";

                Task tskGenerateList = new Task(() =>
                {
                    // nFileCount is passed by reference, so the scan fills the field this class
                    // later reads for the ratio and the popup count.
                    objLDBOPer.DB_VerifyDBforSync(objGlbOpr.sUsername, sCompName, bkpsetfile, false, nTotalCount, ref nFileCount, this.lstSelArchiveItems);
                });
                tskGenerateList.Start();
                // Each pass sends code 4 with the scanned count and current file, which
                // UpdateStatus shows in the generating label.
                do
                {
                    try
                    {
                        bgwArchiveCleanup.ReportProgress(4, LocalizationUtility.GetLocalizedMessage("MSG_FILES_SCAN") + objLDBOPer.nTotalFileCount.ToString() + "\n" + LocalizationUtility.GetLocalizedMessage("MSG_FILES_SCANNING") + objLDBOPer.sCurrentFile);
                        // Waiting on an empty Background-priority call paces the loop to the UI,
                        // letting the queued label updates and list adds run first.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
                        // A stop requested through the worker is checked on every pass; the short
                        // pause also runs when the scanned count is a multiple of 100, for example
                        // at 100 or 200.
                        bStop = bgwArchiveCleanup.CancellationPending;
                        if (bStop || objLDBOPer.nTotalFileCount % 100 == 0)
                        {
                            Task.Delay(15);
                            if (bStop)
                            {
                                objLDBOPer.isCleanupThreadStop = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_UITrace("Error in ArchiveCleanupViewModel.ThreadGenerateList: " + ex.ToString());
                    }
                    Task.Delay(1);
                }
                while (tskGenerateList.Status == TaskStatus.Running);

                // Blocks until the scan has finished, whether the loop ended because the task
                // stopped running or because of a stop request.
                tskGenerateList.Wait();


                // A stopped scan skips the result checks and only reports code 0, resetting the
                // button.
                if (!bStop)
                {
                    arrSelItems = objLDBOPer.lstOutput;
                    nTotalCount = objLDBOPer.nTotalFileCount;
                    if (nTotalCount != 0)
                        ObjUtil.WriteUserProfile(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TotalFileCount", nTotalCount.ToString());

                    // No file, or an empty one, means no batch was ever written: code 2 shows the
                    // "no items" message.
                    if (!System.IO.File.Exists(filePath) || (new System.IO.FileInfo(filePath).Length) <= 0)
                    {
                        bgwArchiveCleanup.ReportProgress(2, string.Empty);
                    }
                    else
                    {
                        nFilesCount = nFileCount;
                        // Share of found files in percent, e.g. 30 found of 200 scanned gives
                        // 30*100/200 = 15; with SelectedFilePercent 10, 15 > 10 and code 3 shows
                        // the message filled with "200", "30" and "10".
                        var strPercent = ((double)(nFilesCount * 100) / nTotalCount);

                        sFilesLessCount = nTotalCount.ToString();

                        double selectedFilePercent = 0;
                        selectedFilePercent = SelectedFilePercent;
                        // The generating flag is cleared here, so a press on the button is treated
                        // as a new start rather than a stop.
                        this.ArchiveCleanupGeneratingLabel = false;
                        if (strPercent > selectedFilePercent)
                        {
                            bgwArchiveCleanup.ReportProgress(3, GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_CLEANINGNOWABORTED"), new string[] { sFilesLessCount, nFilesCount.ToString(), Convert.ToString(SelectedFilePercent) }));
                        }
                        else
                        {
                            bgwArchiveCleanup.ReportProgress(1, string.Empty);
                        }
                    }
                }
                else
                {
                    bgwArchiveCleanup.ReportProgress(0, string.Empty);
                }
                // Sent on every completed path, so the button text and generating flag always
                // return to their idle state.
                bgwArchiveCleanup.ReportProgress(0, string.Empty);
                return nFilesCount;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ArchiveCleanupViewModel.btnContinue_Click: " + ex.ToString());
                return nTotalCount;
            }
        }

        /// <summary>
        /// Called from the scan's thread for each batch. Queues every item onto the UI-thread list,
        /// opens the popup through code 1 if it is not yet visible, and otherwise rebinds its list.
        /// It then appends the batch to ArchiveCleanup.txt, the file that ContinueCleanup checks.
        /// </summary>
        public void HandleFilesAdded(object sender, ArchiveCleanupItemsArgs args)
        {
            lock (AC_lock)
            {
                try
                {
                    foreach (var item in args.archiveCleanupLst)
                    {
                        try
                        {
                            // BeginInvoke queues the add without waiting, so items reach the list
                            // later on the UI thread in the order queued.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                LstViewArchiveCleanupRecords.Add(item);
                            }));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error adding item: " + ex.Message);
                        }
                    }

                    // The popup is checked on its own dispatcher; while it is hidden, as on the
                    // first batch, code 1 asks UpdateStatus to show it.
                    if (!frmSyncDelete.Dispatcher.Invoke(new Func<bool>(() => frmSyncDelete.IsVisible)))
                    {
                        bgwArchiveCleanup.ReportProgress(1, string.Empty);
                    }
                    else
                    {
                        frmSyncDelete.Dispatcher.Invoke(new System.Action(() =>
                        {
                            {
                                frmSyncDelete.Filelist.ItemsSource = LstViewArchiveCleanupRecords;
                            }
                        }));
                    }

                    var objGlbOpr = new GlobalOperation();
                    // Writes one item per line plus a trailing newline, e.g. a batch of "a" and
                    // "b" appends "a", newline, "b", newline in UTF-8.
                    GarviNix.Utility.SecureFile.AppendAllText(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\ArchiveCleanup.txt", string.Join(Environment.NewLine, args.archiveCleanupLst.ToArray()) + Environment.NewLine, Encoding.UTF8);

                }
                catch (Exception exception)
                {
                    ObjUtil.Write_UITrace("Error in ArchiveCleanupViewModel.HandleFilesAdded: " + exception.ToString());
                }
            }
        }

        /// <summary>
        /// To upate the progress data
        /// </summary>
        public void UpdateStatus(int showCase, string strMsg)
        {
            try
            {
                // Code 1 raises the close event, binds the list, publishes nFileCount, disables
                // the owner window and shows the popup on top.
                if (showCase == 1)
                {
                    ArchiveCleanupWindowCloseReceived?.Invoke();
                    frmSyncDelete.Filelist.ItemsSource = LstViewArchiveCleanupRecords;
                    ViewModelService.Instance.ArchiveCleanUpFilesCount = nFileCount;
                    frmSyncDelete.Owner.IsEnabled = false;
                    frmSyncDelete.Show();
                    frmSyncDelete.Topmost = true;
                    this.ShowOperationMessage = true;
                }
                else if (showCase == 2)
                {
                    ArchiveCleanupWindowCloseReceived?.Invoke();
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_NOITEMSTODELETE"), PopupType.Notification, WindowType.Modal, false);
                    // After the message the same method runs with code 0 to restore the idle
                    // button state.
                    UpdateStatus(0, string.Empty);
                }
                else if (showCase == 3)
                {
                    BriveDorMessageBoxForm.Show(strMsg, PopupType.Notification, WindowType.Modal, false);
                    // The first batch opened the delete list before the share was known: it closes.
                    frmSyncDelete.Close();
                }
                else if (showCase == 4)
                {
                    // Code 4 carries the scan text built in ContinueCleanup; any code not listed,
                    // such as 0, resets the button.
                    this.ArchiveCleanupGeneratingLabelContent = strMsg;
                }

                else
                {
                    this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
                    this.ArchiveCleanupGeneratingLabel = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ArchiveCleanupViewModel.UpdateStatus: " + ex.ToString());
            }

        }
    }
}
