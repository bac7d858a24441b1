/*
 * Restores a database from a selected backup folder and drives the restore screen's state. The
 * browse command keeps reopening a folder dialog until the user picks a local, non-empty folder
 * named Constants.ORACLE_BACKUP_FOLDER, then reads the backup's details into a one-item database
 * list that enables Restore Now. Restore Now asks the user to confirm the overwrite, captures the
 * UI SynchronizationContext, resets the shared run state and starts a BackgroundWorker. Its DoWork
 * runs the recovery, copies the resulting restore log and records success or failure in
 * OracleRestoreLogList, sOracleError and OracleRestoreFailed. RunWorkerCompleted then runs on the
 * UI thread, writes those records, clears the restore-in-progress status and re-enables the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GarviNix.Utility;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.ViewModelServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarviNix.TCP;
using System.Management;
using BriveDor.Models;
using BriveDor.Models.ServerBackup.Oracle_Server;

namespace BriveDor.ViewModels.ServerBackup.Oracle_Server
{
    public class OracleServerRestoreViewModel : BaseViewModel
    {
        #region Oracle SERVER EVENTS

        /// <summary>
        /// Handles ServerStopped from the TCP client wrapper singleton, which the constructor
        /// subscribes to. It hides the restore progress and re-enables Restore Now, so the view is
        /// not left locked after the server stops.
        /// </summary>
        private void Instance_ServerStopped(object sender, EventArgs e)
        {
            isOracleServerRestoreProgressVisible = false;
            IsRestoreNowButtonEnabled = true;
        }

        #endregion     

        #region Slots

        /// <summary>
        /// Progress panel that DoWork and RunWorkerCompleted update in fixed steps of 0, 20, 60, 85
        /// and finally 99 percent. These values follow the steps of the run, not measured work.
        /// </summary>
        public ServerBackupProgressViewModel OracleRestoreProgressControlInstance { get; set; }

        /// <summary>
        /// Folder name under IBCOMMON that the restore command creates, with its LOGS subfolder,
        /// before each run. DoWork later reads and writes logs inside that LOGS folder.
        /// </summary>
        public const string IBORACLE = "IBOracle";
        /// <summary>
        /// Same file name that DoWork reads from IBOracle\LOGS after a recovery call.
        /// </summary>
        public const string ORACLERESTORELOG = "restore_log.txt";

        /// <summary>
        /// Holds the selected IBORACLE backup folder 
        /// </summary>
        static public string IBIDORACLEBACKUP = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBIDORACLEBACKUP");
        /// <summary>
        /// Set when the command starts and again at the start of DoWork. RunWorkerCompleted uses it
        /// as the start time of the summary record.
        /// </summary>
        private DateTime OracleRestoreStartTime;

        /// <summary>
        /// Holds the restore log status
        /// </summary>
        private bool OracleRestoreFailed;

        #endregion

        #region Objects

        /// <summary>
        /// Captured by the restore command on the UI thread. DoWork and RunWorkerCompleted call
        /// Send on it to show message boxes on that thread.
        /// </summary>
        SynchronizationContext uiContext;
        /// <summary>
        /// The one worker created in the constructor and reused for every run. RunWorkerAsync
        /// throws if it is started while it is still busy, and CanRestoreNow disables the command
        /// during a run.
        /// </summary>
        BackgroundWorker bgOracleRestore;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with the restore panel hidden and the Restore Now button disabled. It builds the
        /// server and progress view models and wires the three commands. The event handler added to
        /// the singleton keeps this instance reachable for as long as the singleton lives.
        /// </summary>
        public OracleServerRestoreViewModel()
        {
            this.IsOracleServerRestoreVisible = false;
            this.IsRestoreNowButtonEnabled = false;
            this.IsOracleServerRestoreProgressVisible = false;
            OracleServerVM = new OracleServerViewModel();
            OracleRestoreProgressControlInstance = new ServerBackupProgressViewModel();
            // CanRestoreNow is the predicate, so the bound button follows the run and selection
            // state. The browse command is always available.
            OracleServerRestoreNowCommand = new RelayCommand(OracleServerRestoreNowCommandExecute, o => CanRestoreNow());
            OracleServerRestoreFileBrowseCommand = new RelayCommand(OracleServerBackupFileBrowseCommandExecute, p => true);
            OnHelpOracleRestoreCommand = new RelayCommand(OnHelpOracleRestoreCommandExecute);
            TCPClientWrapper.Instance.ServerStopped += new EventHandler<EventArgs>(this.Instance_ServerStopped);
            //bgOracleRestore and its event handlers
            bgOracleRestore = new BackgroundWorker();
            bgOracleRestore.DoWork += bgOracleRestore_DoWork;
            bgOracleRestore.RunWorkerCompleted += bgOracleRestore_RunWorkerCompleted;
        }

        #endregion CONSTRUCTOR
        /// <summary>
        /// Opens the help URL followed by the value of the AdvHelpOraRst resource, but only when
        /// both are non-empty. Any exception is swallowed, so pressing help never disrupts the
        /// restore view.
        /// </summary>
        public void OnHelpOracleRestoreCommandExecute(object o)
        {
            try
            {
                if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOraRst")))
                {
                    if (!String.IsNullOrEmpty(Util.HelpURL))
                        Util.OpenHelpUrl(Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOraRst"));
                }
            }
            catch (Exception)
            {
                // suppress this exception
            }
        }

        /// <summary>
        /// Every condition must hold: no restore running, the button flag set, a folder chosen, at
        /// least one database listed, and the shared server view model not showing its progress
        /// tab. The null check comes before Count in the &amp;&amp; chain, so Count is never read
        /// on null. For example, after a browse that lists one database every term is true; during
        /// a run the progress flag is true and the command disables itself.
        /// </summary>
        private bool CanRestoreNow()
        {
            return !IsOracleServerRestoreProgressVisible && IsRestoreNowButtonEnabled && !string.IsNullOrWhiteSpace(OracleServerBackupSetFolder) && OracleRestoreDatabases != null && !OracleServerVM.IsProgressTabVisible && OracleRestoreDatabases.Count > 0;
        }

        #region Properties

        /// <summary>
        /// Shared server view model. CanRestoreNow reads only its IsProgressTabVisible flag.
        /// </summary>
        public OracleServerViewModel OracleServerVM { get; set; }

        private bool isProgressTabVisible;
        /// <summary>
        /// This view's own progress-tab flag. A run sets it true and every completion path sets it
        /// false. It is separate from OracleServerVM.IsProgressTabVisible.
        /// </summary>
        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set
            {
                isProgressTabVisible = value;
                RaisePropertyChanged("IsProgressTabVisible");
            }
        }

        bool _isOracleServerRestoreVisible;
        public bool IsOracleServerRestoreVisible
        {
            get
            {
                return _isOracleServerRestoreVisible;
            }
            set
            {
                _isOracleServerRestoreVisible = value;
                RaisePropertyChanged("IsOracleServerRestoreVisible");
            }
        }
        /// <summary>
        /// Supplies the login name, password, host address and the instance whose recovery methods
        /// perform the restore. It is not assigned in this class, so it must be set before browsing
        /// or restoring; otherwise those paths throw and end in their catch blocks.
        /// </summary>
        public OracleServerLoginWindowViewModel OracleServerLoginWindowViewModel { get; set; }

        string _oracleServerBackupSetFolder;
        public string OracleServerBackupSetFolder
        {
            get { return _oracleServerBackupSetFolder; }
            set
            {
                // Raises no change notification when the same path is assigned again.
                if (_oracleServerBackupSetFolder != value)
                {
                    _oracleServerBackupSetFolder = value;
                    RaisePropertyChanged("OracleServerBackupSetFolder");
                }
            }
        }

        public static OracleServerRestoreViewModel _oracleServerRestoreViewModel;

        private bool isOracleServerRestoreProgressVisible;
        public bool IsOracleServerRestoreProgressVisible
        {
            get
            {
                return isOracleServerRestoreProgressVisible;
            }
            set
            {
                SetProperty(ref isOracleServerRestoreProgressVisible, value, "IsOracleServerRestoreProgressVisible");
            }
        }

        private bool isRestoreNowButtonEnabled;
        public bool IsRestoreNowButtonEnabled
        {
            get
            {
                return isRestoreNowButtonEnabled;
            }
            set
            {
                SetProperty(ref isRestoreNowButtonEnabled, value, "IsRestoreNowButtonEnabled");
            }
        }

        private ObservableCollection<OracleRestoreDatabaseDetail> _oracleRestoreDatabases;
        /// <summary>
        /// Holds the backup set's database details. UpdateOracleServerRestoreView replaces the
        /// whole collection instead of editing it, so bindings see the change through this
        /// property's notification. DoWork reads only element 0.
        /// </summary>
        public ObservableCollection<OracleRestoreDatabaseDetail> OracleRestoreDatabases
        {
            get
            {
                return _oracleRestoreDatabases;
            }
            set
            {
                if (_oracleRestoreDatabases != value)
                {
                    _oracleRestoreDatabases = value;
                    RaisePropertyChanged("OracleRestoreDatabases");
                }
            }
        }

        private string _oracleServerRestoreTempPath;
        /// <summary>
        /// Mirrors the selected backup folder and is cleared together with it when a browse yields
        /// no folder.
        /// </summary>
        public string OracleServerRestoreTempPath
        {
            get
            {
                return _oracleServerRestoreTempPath;
            }
            set
            {
                if (_oracleServerRestoreTempPath != value)
                {
                    _oracleServerRestoreTempPath = value;
                    RaisePropertyChanged("OracleServerRestoreTempPath");
                }
            }
        }

        #endregion

        #region Commands

        public RelayCommand OracleServerRestoreNowCommand { get; set; }
        public RelayCommand OracleServerRestoreFileBrowseCommand { get; set; }
        public RelayCommand OnHelpOracleRestoreCommand { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Last folder returned by the browse dialog. It is also overwritten inside the browse loop
        /// with each path the user picks.
        /// </summary>
        string selectedFolder = String.Empty;
        /// <summary>
        /// Lines recorded during one run: a start line, then a completed line or a failed line plus
        /// its reason. The restore command replaces the list before each run, and
        /// RunWorkerCompleted joins it with newlines.
        /// </summary>
        private List<string> OracleRestoreLogList = new List<string>();
        /// <summary>
        /// Error text that the recovery calls fill by ref; empty means success. It decides which
        /// branch RunWorkerCompleted takes and whether DoWork logs a completion or a failure.
        /// </summary>
        public string sOracleError = string.Empty;

        /// <summary>
        /// Runs on the UI thread after DoWork returns. It refreshes the progress panel. When DoWork
        /// returned a timestamp name and log lines exist, it writes those lines to the session
        /// restore log, adds a summary record and appends the same lines to a shared text log.
        /// Finally it sets progress to 99, deletes the marker file and resets the status and button
        /// flags on every path, including the exception path.
        /// </summary>
        private void bgOracleRestore_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                try
                {
                    // The format pads hours, minutes and seconds to two digits each, so a span of
                    // 1 h 5 min 3 s shows as 01:05:03.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Reset();
                    stopWatch.Start();
                    // Fixed counts of one completed and none remaining. They follow the 0
                    // completed and 1 remaining that DoWork shows at the start.
                    int Itot_files = 1;
                    int Ifail_files = 0;
                    TimeSpan ElaspTimespan = new TimeSpan();
                    ElaspTimespan = stopWatch.Elapsed;
                    string elapsedTimestr = String.Format("{0:00}:{1:00}:{2:00}", ElaspTimespan.Hours, ElaspTimespan.Minutes,ElaspTimespan.Seconds);

                    OracleRestoreProgressControlInstance.HeaderText = LocalizationUtility.GetLocalizationString("ORACLE_RESTORE_INPROGRESS");
                    OracleRestoreProgressControlInstance.ElapsedTime = elapsedTimestr.ToString();
                    OracleRestoreProgressControlInstance.CompletedFiles = Itot_files.ToString();
                    OracleRestoreProgressControlInstance.RemainingFiles = Ifail_files.ToString();
                }
                catch { }

                // DoWork sets the result on both its normal path and its catch path. The value is
                // null or empty only when the timestamp name was never created.
                string sLogFile = e.Result as string;
                if (!string.IsNullOrEmpty(sLogFile) && OracleRestoreLogList.Count > 0)
                {
                    // A null list counts as 0. The count is passed to the summary record as the
                    // number of databases.
                    int Iddbcount = OracleRestoreDatabases == null ? 0 : OracleRestoreDatabases.Count;
                    string SUserName = string.Empty;
                    // Fills SUserName by ref from the UserName entry of the profile file under
                    // AppPath\IBCOMMON; it stays empty unless the call sets it.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref SUserName);
                    // Writes to \<current user>\Session\Restore\<timestamp name>, the same path
                    // where DoWork wrote the header line at the start, so these lines follow that
                    // header.
                    ObjUtil.Write_Log(string.Format(@"\{0}\{1}\{2}\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sLogFile), string.Join("\n", OracleRestoreLogList), 0);
                    // The success argument is 1 only when OracleRestoreFailed is false. The record
                    // spans from OracleRestoreStartTime to now.
                    ObjUtil.WriteToXMLFile(OracleRestoreStartTime, DateTime.Now.ToLocalTime(), SUserName, sLogFile, !OracleRestoreFailed ? 1 : 0, Iddbcount, 0, 0, 0, "Oracle restore", "string", true, false, null, null);
                    // Appends the same joined lines in Unicode to oracleRestoreLog.txt under the
                    // AppData IBCOMMON folder, so that file collects every run.
                    ObjUtil.WriteFile_Append(string.Format(@"{0}\IBCOMMON\", Util.GetAppDataPath()), "oracleRestoreLog.txt", string.Join("\n", OracleRestoreLogList), Encoding.Unicode, false);
                }

                OracleRestoreProgressControlInstance.ProgressBarValue = 99;
                OracleRestoreProgressControlInstance.ProgressPercent = "99%";
                // Removes the marker file that DoWork wrote at the start, which holds the start
                // ticks, timestamp name, database name and database count.
                Util.DeleteFileEx(AppPath + IBCOMMON + "\\oracle_restore.txt");
                // The completion message runs only when there is no Oracle error. When an error
                // is set, only the UI reset runs.
                if (string.IsNullOrEmpty(sOracleError))
                {
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                    IsProgressTabVisible = false;
                    // Send blocks until the message box is closed, so the flags below change only
                    // after the user dismisses it.
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ORC_RESTORECOMPLETED"), Util.ProductName), PopupType.Information, WindowType.Restore, false), null);
                    IsOracleServerRestoreProgressVisible = false;
                    IsRestoreNowButtonEnabled = true;
                }
                else
                {
                    // Restore errors reach this branch without a message box here. DoWork shows
                    // one only in the incomplete-recovery case it checks, and otherwise the reason
                    // appears only in the log lines written above.
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                    IsProgressTabVisible = false;
                    IsOracleServerRestoreProgressVisible = false;
                    IsRestoreNowButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Performs the same four resets as the normal paths, so an error here still
                // re-enables the view and clears the in-progress status.
                ObjUtil.Write_UITrace("Error in ServerBackupViewModel.bgOracleRestore_RunWorkerCompleted() : " + ex.Message.ToString());
                IsOracleServerRestoreProgressVisible = false;
                IsRestoreNowButtonEnabled = true;
                IsProgressTabVisible = false;
                ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
            }
        }


        /// <summary>
        /// An empty result from the dialog clears both paths and the list and disables Restore Now.
        /// An empty result comes from a cancel with no earlier selection, a blank pick or an
        /// exception. Any other result becomes both the backup folder and the temp path, and the
        /// details are reloaded from it. A cancel after an earlier pick returns that earlier
        /// folder, so its details are read again.
        /// </summary>
        private void OracleServerBackupFileBrowseCommandExecute(object o)
        {
            selectedFolder = BrowseIBORACLEBackup(o);
            if (string.IsNullOrWhiteSpace(selectedFolder))
            {
                OracleServerRestoreTempPath = string.Empty;
                OracleServerBackupSetFolder = string.Empty;
                OracleRestoreDatabases = new ObservableCollection<OracleRestoreDatabaseDetail>();
                IsRestoreNowButtonEnabled = false;
                return;
            }
            else
            {
                OracleServerRestoreTempPath = OracleServerBackupSetFolder = selectedFolder;
            }

            UpdateOracleServerRestoreView(OracleServerBackupSetFolder);
            // Enabled only when the reload produced a non-empty list. A failed validation leaves
            // an empty list, and an exception during the reload keeps whatever list was there
            // before.
            IsRestoreNowButtonEnabled = OracleRestoreDatabases != null && OracleRestoreDatabases.Count > 0;
        }
        /// <summary>
        /// Returns true for paths that start with \\ or whose root drive reports DriveType.Network.
        /// It returns false for blank input, local drives, relative paths with no root and any
        /// exception. For example, \\host\share\x gives true, C:\data gives false, and a mapped
        /// network drive gives true.
        /// </summary>
        private bool IsNetworkOrUNCPath(string path)
        {
            try
            {
                // Check if it's a UNC path: starts with \\server\share
                if (string.IsNullOrWhiteSpace(path))
                    return false;

                if (path.StartsWith(@"\\"))
                    return true;

                // Check for network drive
                string root = System.IO.Path.GetPathRoot(path);
                if (!string.IsNullOrWhiteSpace(root))
                {
                    var driveInfo = new System.IO.DriveInfo(root);
                    if (driveInfo.DriveType == System.IO.DriveType.Network)
                        return true;
                }
            }
            catch
            {
                // ignore errors, assume local
            }
            return false;
        }

        /// <summary>
        /// Repeats the dialog until the chosen folder passes every check. A network path, a wrong
        /// folder name or an empty folder shows a message and clears FolderName, so the while test
        /// opens the dialog again. It returns the folder held before this call when the dialog is
        /// cancelled, a blank value when nothing usable is selected, the accepted path on success,
        /// and an empty string on any exception.
        /// </summary>
        private string BrowseIBORACLEBackup(object obj)
        {
            string selectedPath = string.Empty;
            // Captured before the loop, so cancelling after a rejected pick still returns the
            // folder from before this call.
            string previousFolder = this.selectedFolder;
            string FolderName = string.Empty;

            try
            {
                do
                {
                    // Open dialog
                    var folderBrowserDialog = new IDUserControlLib.TreeViewWindow(LocalizationUtility.GetLocalizationString("LBLBACKUPDIR"),"", false, false, false, null,FolderSelectionType.OracleFolder,true);
                    UserControl owner = obj as UserControl;
                    folderBrowserDialog.Owner = Window.GetWindow(owner);
                    // Owner is the window that hosts the passed UserControl. If obj is not a
                    // UserControl, GetWindow receives null and throws, and the catch returns an
                    // empty string.
                    folderBrowserDialog.Owner.IsEnabled = false;

                    // A null dialog result counts as false, so closing the dialog is treated as a
                    // cancel.
                    if (!folderBrowserDialog.ShowDialog().GetValueOrDefault())
                        return previousFolder;

                    // Null when nothing is selected or the selected item is not a
                    // DirectoryNodeViewModel; the next check returns that blank value.
                    selectedPath = (folderBrowserDialog.CustomTree.treeView.SelectedItem as IDUserControlLib.ViewModels.FolderSelection.DirectoryNodeViewModel)?.FullPath;
                    this.selectedFolder = selectedPath;

                    if (string.IsNullOrWhiteSpace(selectedPath))
                        return this.selectedFolder;

                    // Step 1: Reject UNC or network path
                    if (IsNetworkOrUNCPath(selectedPath))
                    {
                        IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(
                            LocalizationUtility.GetLocalizedMessage("MSG_ORC_UNC"),
                            PopupType.Information, WindowType.Restore, false);
                        FolderName = "";
                        continue; // Let user pick again
                    }

                    // Step 2: Validate folder name
                    var dirInfo = new DirectoryInfo(selectedPath.TrimEnd(Path.DirectorySeparatorChar));
                    // The trailing separator is trimmed so that Name is the last path segment; for
                    // example, D:\data\X\ becomes D:\data\X with Name X.
                    FolderName = dirInfo.Name;

                    // Any stops at the first entry found. A folder that no longer exists makes
                    // this throw, and the catch then returns an empty string.
                    bool isEmpty = !Directory.EnumerateFileSystemEntries(selectedPath).Any();
                    // The name check comes first, so the empty-folder message appears only for a
                    // folder whose name already matches.
                    if (!FolderName.Equals(Constants.ORACLE_BACKUP_FOLDER, StringComparison.OrdinalIgnoreCase))
                    {
                        IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(
                            String.Format(LocalizationUtility.GetLocalizedMessage("MSG_ORC_SELECTBKPFOLDER"), IBIDORACLEBACKUP),
                            PopupType.Information, WindowType.Restore, false);
                        FolderName = "";
                    }
                    else if (isEmpty)
                    {
                        IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(
                            "The selected backup folder is empty.",
                            PopupType.Information, WindowType.Restore, false);
                        FolderName = "";
                    }
                }
                while (FolderName != Constants.ORACLE_BACKUP_FOLDER);
                return this.selectedFolder;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BrowseIBORACLEBackup(): " + ex?.ToString());
                return "";
            }
        }


        /// <summary>
        /// Validates the selection, confirms the overwrite, captures the UI context and sets the
        /// running flags. It then makes sure the IBOracle and LOGS folders exist and resets the
        /// shared run state before starting the worker. The state is reset before RunWorkerAsync
        /// because DoWork reads and appends to it.
        /// </summary>
        private void OracleServerRestoreNowCommandExecute(object o)
        {
            try
            {
                if (OracleRestoreDatabases == null || OracleRestoreDatabases.Count == 0 || string.IsNullOrWhiteSpace(OracleServerBackupSetFolder))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ORC_RESTOREVALID"), PopupType.Information, WindowType.Restore, false);
                    return;
                }
                
                // Declining the dialog leaves every flag and all the state unchanged.
                if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_ORC_RESTORE_OVRWRITE"), PopupType.Question, WindowType.Restore))
                {
                    return;
                }                               
                uiContext = SynchronizationContext.Current;
                this.IsRestoreNowButtonEnabled = false;
                this.IsOracleServerRestoreProgressVisible = true;


                string BACKUPFOLDERNAME = IBORACLE;
                if (!System.IO.Directory.Exists(Util.GetLocalPath() + "\\" + IBCOMMON + "\\" + BACKUPFOLDERNAME + "\\"))
                {
                    System.IO.Directory.CreateDirectory(Util.GetLocalPath() + @"\" + IBCOMMON + "\\" + BACKUPFOLDERNAME + "\\");
                }

                if (!System.IO.Directory.Exists(Util.GetLocalPath() + "\\" + IBCOMMON + "\\" + BACKUPFOLDERNAME + "\\" + "LOGS"))
                {
                    System.IO.Directory.CreateDirectory(Util.GetLocalPath() + @"\" + IBCOMMON + "\\" + BACKUPFOLDERNAME + "\\" + "LOGS");
                }
                IsProgressTabVisible = true;                
                // Add log list
                OracleRestoreLogList = new List<string>();
                OracleRestoreStartTime = DateTime.Now.ToLocalTime();
                OracleRestoreFailed = false;
                sOracleError = string.Empty;

                // The argument true makes DoWork choose complete recovery; false would choose
                // incomplete recovery from the last backup date and time.
                bgOracleRestore.RunWorkerAsync(true);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ServerBackupViewModel.OracleServerRestoreNowCommandExecute() : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs on the worker thread. It needs at least one database in the list, which the restore
        /// command checks before starting. Steps run in order: reset the progress panel, log the
        /// start and write the header line, write the marker file, run the recovery, copy the
        /// restore log, handle the checked failure case, and record the outcome. The timestamp name
        /// is handed back as the result.
        /// </summary>
        private void bgOracleRestore_DoWork(object sender, DoWorkEventArgs e)
        {
            bool bFlagRst = true;
            string restore_log = string.Empty;
            string sDBName = OracleRestoreDatabases[0].Name;
            string sLastBackupDate = OracleRestoreDatabases[0].Backup_Date;
            string sLastBackupTime = OracleRestoreDatabases[0].Backup_Time;
            string sSessionFolder = "Session";
            // Name of the copy of the restore log kept in IBOracle\LOGS.
            string sLogFile = "IBOracleRestore.txt";             
            string sLogTimeStamp = string.Empty;
            try
            {
                try
                {
                    this.OracleRestoreProgressControlInstance.IsPauseVisible = false;
                    this.OracleRestoreProgressControlInstance.IsBackupProgress = false;
                    OracleRestoreProgressControlInstance.ProgressBarValue = 0;
                    OracleRestoreProgressControlInstance.ProgressPercent = "0%";
                    OracleRestoreProgressControlInstance.EstimatedTimeLeft = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                    OracleRestoreProgressControlInstance.HeaderText = LocalizationUtility.GetLocalizationString("ORACLE_RESTORE_INPROGRESS");
                    OracleRestoreProgressControlInstance.ElapsedTime = "00:00:00";
                    OracleRestoreProgressControlInstance.CompletedFiles = "0";
                    OracleRestoreProgressControlInstance.RemainingFiles = "1";
                }
                catch { }
                string appPath = Util.GetLocalPath();
                OracleRestoreLogList.Add(string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_STARTED"), sDBName));
                // CreateTimeStampFile fills sLogTimeStamp by ref. That name is used for the
                // session log path, the copied log file and e.Result.
                OracleRestoreStartTime = DateTime.Now.ToLocalTime(); Util.CreateTimeStampFile(ref sLogTimeStamp);
                ObjUtil.Write_Log(string.Format(@"\{0}\{1}\{2}\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sLogTimeStamp), "[HEADER:]");
                try
                {
                    // The marker has four lines: current ticks, timestamp name, database name and
                    // database count, written in Unicode. A failed write is ignored, and
                    // RunWorkerCompleted deletes the file.
                    SecureFile.WriteAllText(appPath + IBCOMMON + "\\oracle_restore.txt", DateTime.Now.Ticks.ToString() + "\n" + sLogTimeStamp + "\n" + sDBName + "\n" + OracleRestoreDatabases.Count.ToString(), Encoding.Unicode);
                }
                catch { }
                // Two-second pauses separate the fixed progress steps.
                System.Threading.Thread.Sleep(2 * 1000);

                OracleRestoreProgressControlInstance.ProgressBarValue = 20;
                OracleRestoreProgressControlInstance.ProgressPercent = "20%";
                // A null argument keeps the default of complete recovery; any other argument must
                // be a bool, or the cast throws into the catch.
                if (e.Argument != null) 
                    bFlagRst = (bool)e.Argument;


                // Tells other views that a restore is in progress. Every completion path in
                // RunWorkerCompleted resets this with false.
                ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "Oracle Server")));
                
                // Both recovery calls receive the login credentials, the database name and the
                // backup folder with a trailing backslash. The incomplete call also passes the
                // last backup date and time and a false flag.
                if (bFlagRst == true)
                {
                    // sOracleError is passed by ref; the restore command clears it before a run
                    // starts.
                    OracleServerLoginWindowViewModel.OracleInstance.Database_Complete_Recovery(appPath + "\\", OracleServerLoginWindowViewModel.OracleServerLoginUserName, OracleServerLoginWindowViewModel.OraclePassword, sDBName, OracleServerBackupSetFolder + "\\", ref sOracleError);
                }
                else
                {
                    OracleServerLoginWindowViewModel.OracleInstance.Database_InComplete_Recovery(appPath + "\\", OracleServerLoginWindowViewModel.OracleServerLoginUserName, OracleServerLoginWindowViewModel.OraclePassword, sDBName, OracleServerBackupSetFolder + "\\", sLastBackupDate, sLastBackupTime, false, ref sOracleError);
                }
                
                // The log is read only if the recovery left this file; otherwise restore_log stays
                // empty and the copies below are skipped.
                if (System.IO.File.Exists(appPath + "\\" + IBCOMMON + "\\IBOracle\\LOGS\\restore_log.txt"))
                {
                    System.IO.StreamReader oR = new System.IO.StreamReader(appPath + "\\" + IBCOMMON + "\\IBOracle\\LOGS\\restore_log.txt");
                    if (oR != null)
                    {
                        restore_log = oR.ReadToEnd();
                        oR.Close();
                    }
                }
                System.Threading.Thread.Sleep(2 * 1000);

                OracleRestoreProgressControlInstance.ProgressBarValue = 60;
                OracleRestoreProgressControlInstance.ProgressPercent = "60%";
                
                // Ensures that the per-user Session\Restore folder under AppData exists.
                string progLogpath = String.Format(@"{0}\{1}\{2}\{3}\{4}", Util.GetAppDataPath(), "IBCOMMON", Util.CurrentUser(Util.GetAppDataPath()), sSessionFolder, "Restore");
                Directory.CreateDirectory(progLogpath);
                
                // Copies the restore log to two places: IBCOMMON\Session\<timestamp name>, where
                // any existing file is deleted first, and IBOracle\LOGS\IBOracleRestore.txt, which
                // StreamWriter overwrites.
                if (restore_log != "")
                {                               
                    Directory.CreateDirectory(appPath + "\\" + IBCOMMON + "\\" + sSessionFolder + "\\");
                    Util.Delete(false, appPath + "\\" + IBCOMMON + "\\" + sSessionFolder + @"\" + sLogTimeStamp);
                    System.IO.StreamWriter wF_log = new System.IO.StreamWriter(appPath + "\\" + IBCOMMON + "\\" + sSessionFolder + @"\" + sLogTimeStamp);
                    if (wF_log != null)
                    {
                        wF_log.Write(restore_log);
                        wF_log.Close();
                    }
                    Directory.CreateDirectory(appPath + "\\" + IBCOMMON + "\\" + "IBOracle\\");
                    Directory.CreateDirectory(appPath + "\\" + IBCOMMON + "\\" + "IBOracle\\" + "LOGS");
                    System.IO.StreamWriter wF = new System.IO.StreamWriter(appPath + "\\" + IBCOMMON + "\\IBOracle\\" + "LOGS" + @"\" + sLogFile);
                    if (wF != null)
                    {
                        wF.Write(restore_log);
                        wF.Close();
                    }
                }

                // Applies only to incomplete recovery whose log contains the first checked marker.
                // If the log also contains the second marker, recovery is retried with the flag
                // set to true. Either way the failure message is shown.
                if (bFlagRst == false && restore_log.Contains("RMAN-00569: "))
                {
                    if (restore_log.Contains("RMAN-20207: UNTIL TIME"))
                    {
                        OracleServerLoginWindowViewModel.OracleInstance.Database_InComplete_Recovery(appPath + "\\", OracleServerLoginWindowViewModel.OracleServerLoginUserName, OracleServerLoginWindowViewModel.OraclePassword, sDBName, OracleServerBackupSetFolder + "\\", sLastBackupDate, sLastBackupTime,true, ref sOracleError);
                        // After the retry an empty error is replaced with "Error", so this run is
                        // still recorded as failed.
                        if (string.IsNullOrEmpty(sOracleError))
                            sOracleError = "Error";
                    }
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ORC_RESTOREFAILED"), PopupType.Information, WindowType.Restore, false), null);
                }
                System.Threading.Thread.Sleep(2 * 1000);

                OracleRestoreProgressControlInstance.ProgressBarValue = 85;
                OracleRestoreProgressControlInstance.ProgressPercent = "85%";
                // An empty error adds the completed line. Otherwise the failed line and its reason
                // are added and OracleRestoreFailed is set, which makes the summary record use 0
                // as its success value.
                if (string.IsNullOrEmpty(sOracleError))
                {
                    OracleRestoreLogList.Add(string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_COMPLETED"), sDBName));

                }
                else
                {
                    OracleRestoreLogList.Add(string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_FAILED"), sDBName));
                    OracleRestoreLogList.Add("Reason: " + sOracleError);
                    OracleRestoreFailed = true;
                }
                // The timestamp name becomes the result. RunWorkerCompleted treats an empty result
                // as "nothing to record", and that happens when this method throws before the
                // timestamp name is created.
                e.Result = sLogTimeStamp;
            }
            catch (Exception ex)
            {
                // Marks the run as failed and uses the exception message as the reason, so
                // RunWorkerCompleted takes its error branch.
                ObjUtil.Write_UITrace("Error in ServerBackupViewModel.bgOracleRestore_DoWork() : " + ex.Message.ToString());
                OracleRestoreFailed = true;
                sOracleError = ex.Message;
                OracleRestoreLogList.Add(string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_FAILED"), sDBName));
                OracleRestoreLogList.Add("Reason: " + sOracleError);
                e.Result = sLogTimeStamp;
            }
        }

        /// <summary>
        /// Validates the backup folder with the login credentials. On failure it empties the list,
        /// disables Restore Now and shows the returned error. On success it reads the name, DBID,
        /// log mode and backup date and time by ref and publishes them as a new one-item list. An
        /// exception is only traced, which leaves the previous list in place.
        /// </summary>
        private void UpdateOracleServerRestoreView(string oracleServerBackupSetFolder)
        {
            try
            {
                string Name = string.Empty;
                string Backup_Date = string.Empty;
                string Backup_Time = string.Empty;
                string DBID = string.Empty;
                string LOG_MODE = string.Empty;                
                string sOtherDetail = string.Empty;
                string sError = string.Empty;
                string _OracleServerBackupSetFolder = string.Empty;
                OracleLib.oraclass oofile = new OracleLib.oraclass();                
                _OracleServerBackupSetFolder = oracleServerBackupSetFolder;
                
                // Only an exactly empty string returns early; the browse command passes only
                // non-blank folders.
                if (_OracleServerBackupSetFolder == string.Empty)
                    return;
                
                if (!oofile.ValidateDBName(OracleServerLoginWindowViewModel.OracleServerLoginUserName, OracleServerLoginWindowViewModel.OraclePassword, OracleServerLoginWindowViewModel.OracleServerLoginHostAddress, _OracleServerBackupSetFolder, ref sError))
                {
                    OracleRestoreDatabases = new ObservableCollection<OracleRestoreDatabaseDetail>();
                    IsRestoreNowButtonEnabled = false;
                    BriveDorMessageBoxForm.Show(sError, PopupType.Information, WindowType.Restore, false);
                    return;
                }
                
                oofile.OracleRestoreDetails(OracleServerLoginWindowViewModel.OracleServerLoginUserName, OracleServerLoginWindowViewModel.OraclePassword, OracleServerLoginWindowViewModel.OracleServerLoginHostAddress, _OracleServerBackupSetFolder, ref Name, ref DBID, ref LOG_MODE, ref Backup_Date, ref Backup_Time, ref sOtherDetail, ref sError);
                string sdbName = string.Empty;                

                // An empty name leaves sdbName empty; the item is still added and the list is
                // still non-empty.
                if (Name != string.Empty)
                {
                    sdbName = Name;
                }
                
                OracleRestoreDatabaseDetail oracleRestoreDatabase = new OracleRestoreDatabaseDetail() { Name = sdbName, LogMode = LOG_MODE, DBID = DBID, Backup_Date = Backup_Date, Backup_Time = Backup_Time };
                ObservableCollection<OracleRestoreDatabaseDetail> oracleRestoreDatabases = new ObservableCollection<OracleRestoreDatabaseDetail>();
                oracleRestoreDatabases.Add(oracleRestoreDatabase);
                // Assigning a new collection raises the property change that refreshes the bound
                // database grid.
                OracleRestoreDatabases = oracleRestoreDatabases;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ServerBackupViewModel.UpdateOracleServerRestoreView() : " + ex.Message.ToString());
            }
        }
        #endregion
    }
}
