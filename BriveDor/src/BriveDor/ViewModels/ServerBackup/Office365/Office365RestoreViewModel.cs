/*
 * Drives the Office 365 restore screen: it checks the chosen backup set and target, runs the
 * restore on a background worker, and feeds progress and the result into bound properties. Before
 * the worker starts, the restore button handler writes a state file holding the mode, the online
 * path and the local path. The constructor reads that file to put the screen back into its
 * in-progress mode after a relaunch, and the worker deletes it once the restore thread ends. The
 * worker runs Office365Util.RestoreOffice365 on its own thread and polls a progress file every two
 * seconds. Completion is handled through the SynchronizationContext captured at construction,
 * which re-enables the controls and reports the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using IDUserControlLib.ViewModels.Commands;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using GarviNix.AdvanceBackup.Office365;
using System.Diagnostics;
using GarviNix.TCP;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.FolderSelection;
using static GarviNix.Utility.Util;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using VaultTask = System.Threading.Tasks.Task;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    public class Office365RestoreViewModel : BaseViewModel
    {
        /// <summary>
        /// Captured from the constructing thread and used by RunWorkerCompleted to push the final
        /// UI updates, so the view model has to be created on the UI thread.
        /// </summary>
        SynchronizationContext uiContext;
        #region GlobalDeclaration
        private BackgroundWorker bgWorkerRestore;
        /// <summary>
        /// Runs the restore; DoWork and RunWorkerCompleted are wired in the constructor, and the
        /// restore button handler starts it with a three-item argument list.
        /// </summary>
        BackgroundWorker bgWorkerOffice365Restore = new BackgroundWorker();
        /// <summary>
        /// Has the same signature as Instance_MessageReceived, so that handler can be queued on the
        /// dispatcher when it is called off the UI thread.
        /// </summary>
        public delegate void ParameterizedMethodInvoker(object param, TCPMessage message);
        private bool isProgressLocalTabVisible;
        private bool isProgressOnlineTabVisible;
        private BriveDor.ViewModels.ServerBackup.CommonControls.ServerBackupProgressViewModel _localRestoreProgress;
        private BriveDor.ViewModels.ServerBackup.CommonControls.IndefiniteProgressBarControlViewModel _onlineRestoreProgress;
        private  bool _isOffice365RestoreInProgress;
        /// <summary>
        /// Resource text appended to the local restore path to name the folder that receives local
        /// restores; the completion handler opens that folder after a local restore.
        /// </summary>
        string IBIDOFFICE365RESTORE = ResourceDictionary.Resources.GetResource("IBIDOFFICE365RESTORE");
        /// <summary>
        /// Resource text inserted into popups that ask the user to pick a backup set.
        /// </summary>
        string IBIDOFFICE365BACKUP = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BACKUP");
        #endregion

        #region Office365 Restore
        private bool _office365LocalRestore;
        private string _office365RestoreLocPath;
        private string _office365BackupSetFolder;
        private Office365MailBoxDetails _office365RestoreSelectedMailBox;
        private bool _isOffice365RestoreVisible;
        private string _office365RestoreMailBoxPath;
        private  bool _office365LocalRestoreControlsVisible;
        private ObservableCollection<Office365MailBoxDetails> _office365RestoreMailBoxes;
        private bool _office365RestoreEnabled;
        private bool _isRestoreBtnVisible;
        #endregion

        public string UserName { get; set; }
        public bool IsProgressLocalTabVisible { get { return isProgressLocalTabVisible; } set { SetProperty(ref isProgressLocalTabVisible, value); } }
        public bool IsProgressOnlineTabVisible { get { return isProgressOnlineTabVisible; } set { SetProperty(ref isProgressOnlineTabVisible, value); } }
        public ServerBackupProgressViewModel LocalRestoreProgress
        {
            get
            {
                return _localRestoreProgress;
            }
            set
            {
                _localRestoreProgress = value;
                RaisePropertyChanged("LocalRestoreProgress");
            }
        }
        public IndefiniteProgressBarControlViewModel OnlineRestoreProgress
        {
            get
            {
                return _onlineRestoreProgress;
            }
            set
            {
                _onlineRestoreProgress = value;
                RaisePropertyChanged("OnlineRestoreProgress");
            }
        }

        public string Password { get; set; }
        public bool RestoreSuccess { get; set; }
        /// <summary>
        /// Set to true only when an AdvanceBackupResponse for the Office365Restore command arrives
        /// in Instance_MessageReceived.
        /// </summary>
        public bool bTCPResponceReceived { get; set; }

        #region Local Office 365 Restore
        /// <summary>
        /// Raised by the restore button handler before any validation, so subscribers run before
        /// the selected mailbox and paths are read.
        /// </summary>
        public event EventHandler selectedOffice365RestoreMail;
        /// <summary>
        /// The setter calls ConfigureLocalRestoreControls on every assignment, even an unchanged
        /// one, so the local-path controls always follow the current mode.
        /// </summary>
        public bool Office365LocalRestore
        {
            get
            {
                return _office365LocalRestore;
            }
            set
            {
                SetProperty(ref _office365LocalRestore, value);
                ConfigureLocalRestoreControls();

            }
        }
        public string Office365RestoreLocPath
        {
            get
            {
                return _office365RestoreLocPath;
            }
            set
            {
                if (_office365RestoreLocPath != value)
                {
                    _office365RestoreLocPath = value;
                    RaisePropertyChanged("Office365RestoreLocPath");
                }
            }
        }

        public string Office365BackupSetFolder
        {
            get
            {
                return _office365BackupSetFolder;
            }
            set
            {
                if (_office365BackupSetFolder != value)
                {
                    _office365BackupSetFolder = value;
                    RaisePropertyChanged("Office365BackupSetFolder");
                }
            }
        }

        public Office365MailBoxDetails Office365RestoreSelectedMailBox
        {
            get
            {
                return _office365RestoreSelectedMailBox;
            }
            set
            {
                if (_office365RestoreSelectedMailBox != value)
                {
                    _office365RestoreSelectedMailBox = value;
                    RaisePropertyChanged("Office365RestoreSelectedMailBox");
                }
            }
        }

        public bool IsOffice365RestoreVisible
        {
            get
            {
                return _isOffice365RestoreVisible;
            }
            set
            {
                SetProperty(ref _isOffice365RestoreVisible, value);
            }
        }

        public string Office365RestoreMailBoxPath
        {
            get
            {
                return _office365RestoreMailBoxPath;
            }
            set
            {
                SetProperty(ref _office365RestoreMailBoxPath, value);
            }
        }

        public bool Office365LocalRestoreControlsVisible
        {
            get
            {
                return _office365LocalRestoreControlsVisible;
            }
            set
            {
                SetProperty(ref _office365LocalRestoreControlsVisible, value);
            }
        }

        public ObservableCollection<Office365MailBoxDetails> Office365RestoreMailBoxes
        {
            get
            {
                return _office365RestoreMailBoxes;
            }
            set
            {
                if (_office365RestoreMailBoxes != value)
                {
                    _office365RestoreMailBoxes = value;
                    RaisePropertyChanged("Office365RestoreMailBoxes");
                }
            }
        }
        public bool Office365RestoreEnabled
        {
            get
            {
                return _office365RestoreEnabled;
            }
            set
            {
                SetProperty(ref _office365RestoreEnabled, value);
            }
        }
        public RelayCommand Office365BrowseBtn { get; set; }
        public RelayCommand Office365RestoreLocBrowseCommand { get; set; }
        public RelayCommand Office365RestoreMailBoxBrowseCommand { get; set; }
        public RelayCommand Office365RestoreButtonCommand { get; set; }
        public RelayCommand OnHelpOffice365RestoreCommand { get; set; }
        #endregion

        public bool IsRestoreBtnVisible
        {
            get
            {
                return _isRestoreBtnVisible;
            }
            set
            {
                SetProperty(ref _isRestoreBtnVisible, value);
            }
        }

        /// <summary>
        /// Raised with status "0" whenever an AdvanceBackupResponse of any command type arrives,
        /// before the command type is checked.
        /// </summary>
        public event EventHandler<StatusEventArgs> StopServicePolling;

        public Office365RestoreViewModel()
        {
            // The progress view models are created before anything reads them, because the
            // worker's progress methods write to their properties directly.
            OnlineRestoreProgress = new IndefiniteProgressBarControlViewModel();
            LocalRestoreProgress = new ServerBackupProgressViewModel();
            IsProgressLocalTabVisible = false;
            IsProgressOnlineTabVisible = false;
            Office365RestoreEnabled = true;           

            uiContext = SynchronizationContext.Current;

            Office365RestoreMailBoxes = new ObservableCollection<Office365MailBoxDetails>();

            // Runs after the mailbox collection exists and before the commands are built. It may
            // set Office365LocalRestore and the two paths from a restore still marked as in
            // progress.
            CheckForRestoreOperationProgress();

            Office365RestoreMailBoxBrowseCommand = new RelayCommand(delegate (object o)
            {
                Office365RestoreMailBoxBrowseCommandExecute(o);
            }, o => true);

            Office365RestoreLocBrowseCommand = new RelayCommand(delegate (object o)
            {
                Office365RestoreLocBrowseCommandExecute(o);
            }, o => true);

            // These two commands are created without a can-execute predicate; the restore button
            // is gated through the bound Office365RestoreEnabled flag.
            Office365RestoreButtonCommand = new RelayCommand(delegate (object o)
            {
                Office365RestoreButtonCommandExecute();
            });

            OnHelpOffice365RestoreCommand = new RelayCommand(delegate (object o)
            {
                OnHelpOffice365RestoreCommandExecute(o);
            });

            // The worker handlers are attached last. The first restore can only start from the
            // button command, so the worker is never run before they exist.
            bgWorkerOffice365Restore.DoWork += new DoWorkEventHandler(bgWorkerOffice365Restore_DoWork);
            bgWorkerOffice365Restore.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerOffice365Restore_RunWorkerCompleted);
        }

        #region DoWork
        /// <summary>
        /// Reads IBCOMMON\ofc365rst.txt, written by the restore button handler, whose lines are the
        /// mode ("local" or "online"), "onlinepath: &lt;path&gt;" and "localpath: &lt;path&gt;".
        /// With at least three non-empty lines it restores the mode and both paths. A mode word
        /// other than those two leaves Office365LocalRestore unchanged.
        /// </summary>
        private void CheckForRestoreOperationProgress()
        {
            try
            {
                if (File.Exists(CurrentUserData.AppPath + "\\IBCOMMON\\ofc365rst.txt"))
                {
                    string restoreOperationDetailsfromFile = String.Empty;
                    string strOffice365OperationType = String.Empty;

                    ObjUtil.Read_File(CurrentUserData.AppPath + "\\IBCOMMON\\", "ofc365rst.txt", ref restoreOperationDetailsfromFile);

                    // Splitting on all three line-break styles with RemoveEmptyEntries tolerates a
                    // file written with any line ending or with blank lines.
                    string[] arrRestoreOperationDetails = restoreOperationDetailsfromFile.Split(new[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (arrRestoreOperationDetails.Length >= 3)
                    {
                        // Controls stay unlocked, because no worker runs after a restart to
                        // unlock them.
                        EnableDisableControls(false);
                        // EnableDisableControls runs before the mode is set, so the
                        // Office365LocalRestore setter that follows decides whether the local-path
                        // controls are shown.
                        strOffice365OperationType = arrRestoreOperationDetails[0];
                        if (strOffice365OperationType.Trim().ToLowerInvariant() == "online")
                        {
                            Office365LocalRestore = false;
                        }
                        else if (strOffice365OperationType.Trim().ToLowerInvariant() == "local")
                        {
                            Office365LocalRestore = true;
                        }
                        // The prefixes written by the restore button handler are removed and the
                        // remainder trimmed, so "onlinepath: D:\Sets\x" becomes "D:\Sets\x".
                        Office365RestoreMailBoxPath = arrRestoreOperationDetails[1].Replace("onlinepath:", string.Empty).Trim();
                        Office365RestoreLocPath = arrRestoreOperationDetails[2].Replace("localpath:", string.Empty).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read or parse failure is only logged; the screen then keeps its constructor
                // defaults.
                ObjUtil.Write_UITrace("Error in Office365Control.Launch1. Reason : " + ex.ToString());
            }
        }
        /// <summary>
        /// Opens the help page through OpenHelpUrl and ignores any exception it raises.
        /// </summary>
        public void OnHelpOffice365RestoreCommandExecute(object o)
        {
            try
            {
                OpenHelpUrl("https://www.backupvendor.example/office-365-mailbox-backup/office-365-restore");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Validates the inputs and builds the worker arguments as [mode, target, backup set
        /// folder], where mode is "RestoreToOffice365" or "RestoreToLocal". It then locks the
        /// controls, writes the state file and starts the worker. Every failed check shows a popup
        /// and returns before anything is locked or written.
        /// </summary>
        private void Office365RestoreButtonCommandExecute()
        {
            try
            {
                List<string> lstOffice365RestoreArgs = new List<string>();
                string strOffice365Email = string.Empty;
                string strOffice365TargetPath = string.Empty;
                string strNandoDir = string.Empty;
                string strOffice365BackupsetFolder = string.Empty;
                selectedOffice365RestoreMail?.Invoke(this, new EventArgs());
               
               
                // While IBCOMMON\ofc365bkp.txt exists, the restore is refused with an
                // informational popup.
                if (File.Exists(CurrentUserData.AppPath + "\\IBCOMMON\\ofc365bkp.txt"))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_ACTION_DISABLED"), PopupType.Information, WindowType.UserControlPopup);
                    return;
                }

                if (string.IsNullOrEmpty(Office365BackupSetFolder))
                {
                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_SELECT_MAILBOX_BACKUP"), IBIDOFFICE365BACKUP), PopupType.Information, WindowType.UserControlPopup);
                    return;
                }
                strOffice365BackupsetFolder = Office365BackupSetFolder;
                if (!Office365LocalRestore)//Restore to Microsoft 365
                {
                    if (Office365RestoreSelectedMailBox == null)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BRICK_SELMAILBOX"), PopupType.Information, WindowType.UserControlPopup);
                        return;
                    }
                    strOffice365Email = Office365RestoreSelectedMailBox.MailBoxName.Trim();
                    // An address without '@' gives IndexOf -1, Substring throws, and the outer
                    // catch only logs the exception.
                    string strFilesMailboxID = strOffice365Email.Substring(0, strOffice365Email.IndexOf('@'));

                    // Takes the text after the last backslash, which is the backup set's own
                    // folder name. A path without a backslash gives index 0 and returns the whole
                    // string.
                    strNandoDir = strOffice365BackupsetFolder.Substring(strOffice365BackupsetFolder.LastIndexOf('\\') + 1);
                    if (strFilesMailboxID.Trim().ToLowerInvariant() != strNandoDir.Trim().ToLowerInvariant())
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_SELECT_MAILBOX_RESTORE"), PopupType.Information, WindowType.UserControlPopup);
                        return;
                    }
                    lstOffice365RestoreArgs.Add("RestoreToOffice365");
                    lstOffice365RestoreArgs.Add(strOffice365Email);
                    lstOffice365RestoreArgs.Add(strOffice365BackupsetFolder);
                }
                else//Local Restore
                {
                    if (string.IsNullOrEmpty(Office365RestoreLocPath))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_SELECT_DATA"), PopupType.Information, WindowType.UserControlPopup);
                        return;
                    }
                    // For a local restore the target is the local path, then the restore folder
                    // resource, then the backup set's folder name. A leftover folder with that
                    // name is deleted first.
                    strNandoDir = strOffice365BackupsetFolder.Substring(strOffice365BackupsetFolder.LastIndexOf('\\') + 1);
                    try
                    {
                        if (Directory.Exists(Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir))
                        {
                            DeleteBackupsetfolder(Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is reported but does not stop the restore; only a failed
                        // CreateDirectory below aborts it.
                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_ERROR_DELETE"), Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir, ex.Message.ToString()), PopupType.Information, WindowType.UserControlPopup);
                    }
                    try
                    {
                        Directory.CreateDirectory(Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir);
                    }
                    catch (Exception ex)
                    {
                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_ERROR_CREATE"), Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir, ex.Message.ToString()), PopupType.Information, WindowType.UserControlPopup);
                        return;
                    }
                    lstOffice365RestoreArgs.Add("RestoreToLocal");
                    lstOffice365RestoreArgs.Add(Office365RestoreLocPath + IBIDOFFICE365RESTORE + "\\" + strNandoDir);
                    lstOffice365RestoreArgs.Add(strOffice365BackupsetFolder);
                }

                // The controls are locked before the state file is written and the worker starts,
                // so a second click cannot start another run.
                EnableDisableControls(true);

                string strprogress;
                if (Office365LocalRestore)
                {
                    strprogress = "local";
                }
                else
                {
                    strprogress = "online";
                }
                // Builds the three-line state file that CheckForRestoreOperationProgress parses.
                // The old state file and any stale Office365Progress.txt are deleted first, so the
                // progress poll never shows a previous run's value.
                strprogress = strprogress + Environment.NewLine;
                strprogress = strprogress + "onlinepath: " + Office365RestoreMailBoxPath + Environment.NewLine;
                strprogress = strprogress + "localpath: " + Office365RestoreLocPath;
                DeleteFileEx(CurrentUserData.AppPath + "\\IBCOMMON\\ofc365rst.txt");
                DeleteFileEx(CurrentUserData.AppPath + ObjUtil.IBCOMMON + "\\Office365Progress.txt");
                ObjUtil.WriteFile(CurrentUserData.AppPath + "\\IBCOMMON\\", "ofc365rst.txt", strprogress, Encoding.Unicode, false);
                // RunWorkerAsync throws if the worker is still busy; here the outer catch would
                // only log it, with the controls already locked.
                bgWorkerOffice365Restore.RunWorkerAsync(lstOffice365RestoreArgs);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Office365RestoreViewModel:Office365RestoreButtonCommandExecute" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Passing true locks the screen: restore is disabled and the local-path controls are
        /// hidden. Passing false enables restore again but only shows the local controls in local
        /// mode; it never hides them itself.
        /// </summary>
        private void EnableDisableControls(bool v)
        {
            if (v == true)
            {
               
                Office365RestoreEnabled = false;
                Office365LocalRestoreControlsVisible = false;
            }
            else
            {
                
                Office365RestoreEnabled = true;
                if (Office365LocalRestore)
                {
                    Office365LocalRestoreControlsVisible = true;
                }
            }
        }

        /// <summary>
        /// Paths of three characters or fewer, such as "C:\", are refused outright, so a drive root
        /// is never cleared. Up to seven attempts are made, each one second after the last. Because
        /// ForceDeleteDirectory swallows its own errors, success is judged only by the folder
        /// having disappeared.
        /// </summary>
        private void DeleteBackupsetfolder(string Folderpath)
        {
            try
            {
                if (Folderpath.Length <= 3)
                {
                    return;
                }
                if (!Directory.Exists(Folderpath))
                {
                    return;
                }
                int iRetryAttempts = 0;
                while (iRetryAttempts < 7)
                {
                    try
                    {
                        Thread.Sleep(1000);
                        ForceDeleteDirectory(Folderpath);
                        if (Directory.Exists(Folderpath))
                        {
                            iRetryAttempts = iRetryAttempts + 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        iRetryAttempts = iRetryAttempts + 1;
                        ObjUtil.Write_UITrace("Error in checking the existence  of Directory inside Office365RestoreViewModel:DeleteBackupsetfolder" + ex.Message.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365RestoreViewModel:DeleteBackupsetfolder" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Walks the tree with an explicit stack instead of recursion. Clearing ReadOnly, Hidden
        /// and Archive on every folder and file lets the deletes go through read-only files. Each
        /// file is deleted on its own, and a failure is logged without stopping the walk. The
        /// recursive Delete of the root then removes whatever is left.
        /// </summary>
        private void ForceDeleteDirectory(string path)
        {
            try
            {
                var directory = new DirectoryInfo(path);
                var stack = new Stack<DirectoryInfo>();
                stack.Push(directory);
                while (stack.Count > 0)
                {
                    var dir = stack.Pop();
                    dir.Attributes = dir.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                    foreach (var subDir in dir.GetDirectories())
                    {
                        stack.Push(subDir);
                    }
                    foreach (var file in dir.GetFiles())
                    {
                        file.Attributes = file.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error while deleting files from Office365RestoreViewModel:ForceDeleteDirectory" + ex.Message.ToString());
                        }
                    }
                }
                try
                {
                    directory.Delete(true);
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("Error while deleting root directory from Office365RestoreViewModel:DeleteBackupsetfolder" + ex.Message.ToString());
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365RestoreViewModel:DeleteBackupsetfolder" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Only the visibility of the local-path controls follows the mode here; whether they are
        /// enabled is left to EnableDisableControls.
        /// </summary>
        private void ConfigureLocalRestoreControls()
        {
            if (Office365LocalRestore)
            {
                Office365LocalRestoreControlsVisible = true;
            }
            else
            {
                Office365LocalRestoreControlsVisible = false;
            }
        }
        private void Office365RestoreLocBrowseCommandExecute(object o)
        {
            try
            {
                string strSelectedFolder = LocalizationUtility.GetLocalizationString("MS365_LOCAL_REST_PATH");
                // The folder picker is delegated to the shared Office365ControlViewModel instance.
                // Its result replaces the local path even when the picker returns an empty value.
                Office365RestoreLocPath = Office365ControlViewModel.GetInstance.GetSelectedPath(strSelectedFolder, o);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Office365RestoreViewModel:Office365BackupBrowseCommandExecute" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Shows a folder and file tree dialog until the user either cancels or picks an item whose
        /// grandparent folder ends with Constants.OFFICE365_BKP_FOLDER. A valid pick sets both the
        /// displayed mailbox path and Office365BackupSetFolder. A cancel or empty pick returns an
        /// empty string and leaves both unchanged. The command ignores the return value.
        /// </summary>
        private string Office365RestoreMailBoxBrowseCommandExecute(object obj)
        {
            string selectedItemPath = string.Empty;
            try
            {
                string selectText = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BACKUP");

                //to open popup width mainwindow positition
                var userControl = obj as System.Windows.Controls.UserControl;
                var window = userControl != null ? Window.GetWindow(userControl) : null;

                while (true)
                {
                    IDUserControlLib.TreeViewWindow treeViewWindow = new IDUserControlLib.TreeViewWindow(string.Format(LocalizationUtility.GetLocalizationString("MS365_FOR_RESTORE"), selectText), string.Empty, false, false, false, null, IDUserControlLib.ViewModels.FolderSelection.FolderSelectionType.SelectOneFile, false, null, FileSelectionType.FilesAndFolders, true);

                    //to open popup width mainwindow positition
                    if (window != null)
                    {
                        treeViewWindow.Owner = window;
                        // The owner window is disabled while the dialog is open and re-enabled in
                        // the finally block, so it is never left disabled even if ShowDialog
                        // throws.
                        window.IsEnabled = false;
                    }

                    bool? result;
                    try
                    {
                        result = treeViewWindow.ShowDialog();
                    }
                    finally
                    {
                        //to re-enable, if need
                        if (window != null)
                        {
                            window.IsEnabled = true;
                        }
                    }

                    if (result != true)
                    {
                        return string.Empty;
                    }

                    DirectoryNodeViewModel selectedItem = treeViewWindow.CustomTree?.treeView?.SelectedItem as DirectoryNodeViewModel;

                    if (selectedItem == null || String.IsNullOrWhiteSpace(selectedItem.FullPath))
                    {
                        return string.Empty;
                    }

                    selectedItemPath = selectedItem.FullPath.TrimEnd('\\').Trim();

                    // The pick must sit two levels below the backup folder. For "E:\Root\<backup
                    // folder>\T\sales", the first GetParentFolder gives "...\T" and the second
                    // gives "...\<backup folder>", which passes the EndsWith check.
                    string parentFolder = GetParentFolder(GetParentFolder(selectedItemPath));

                    if (!String.IsNullOrWhiteSpace(parentFolder) && parentFolder.EndsWith(Constants.OFFICE365_BKP_FOLDER, StringComparison.OrdinalIgnoreCase))
                    {
                        Office365RestoreMailBoxPath = Office365BackupSetFolder = selectedItemPath;
                        return selectedItemPath;
                    }

                    // An invalid pick shows the prompt text as a popup and the loop opens a fresh
                    // dialog.
                    BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MS365_FOR_RESTORE"), selectText), PopupType.Information, WindowType.UserControlPopup);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Location: {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Error: {ex?.ToString()}");
            }

            return string.Empty;
        }
        /// <summary>
        /// Drops the last path segment after trimming trailing backslashes; "D:\A\B\" gives "D:\A".
        /// A last backslash at index 2 or lower, as in "D:\A", gives an empty string, so a drive
        /// root is never returned as a parent.
        /// </summary>
        private static string GetParentFolder(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            path = path.TrimEnd('\\').Trim();

            int lastIndex = path.LastIndexOf('\\');
            if (lastIndex <= path.Length - 1 && lastIndex > 2)
            {
                return path.Substring(0, lastIndex);
            }

            return string.Empty;
        }
        #endregion

        #region TCP IPC
        /// <summary>
        /// A call from a non-UI thread is re-queued through Dispatcher.Invoke with the same
        /// arguments, and that second call does the work on the UI thread. Only an Office365Restore
        /// response marks a reply as received, and a failed one shows its error message.
        /// </summary>
        private void Instance_MessageReceived(object sender, GarviNix.TCP.TCPMessage message)
        {
            try
            {
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new ParameterizedMethodInvoker(Instance_MessageReceived), new object[] { sender, message });
                }
                else
                {
                    if (message is AdvanceBackupResponse)
                    {
                        if (StopServicePolling != null)
                            StopServicePolling(this, new StatusEventArgs("0"));
                        AdvanceBackupResponse objResponse = message as AdvanceBackupResponse;

                        if (objResponse.CommandType == AdvanceCommands.Office365Restore)
                        {
                            bTCPResponceReceived = true;
                            if (!objResponse.IsSuccess)
                            {
                                string strMsg = objResponse.ErrorMessage.ToString();
                                ObjUtil.Write_Trace("Office365Restore.Instance_MessageReceived - Error Message: " + strMsg);
                                BriveDorMessageBoxForm.Show(strMsg, PopupType.Information, WindowType.UserControlPopup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error isnide Office365RestoreViewModel.Instance_MessageReceived" + ex.ToString());
            }
        }
        #endregion       

        private void bgWorkerOffice365Restore_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Diagnostics.Stopwatch watch = null;

                if (e.Argument is List<string>)
                {

                    try
                    {
                        UserName = File.ReadAllText(CurrentUserData.AppPath + @"IBCOMMON\user.txt");
                        Password = "tenant=" + File.ReadAllText(CurrentUserData.AppPath + @"IBCOMMON\tenant.txt");
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_UITrace("Error while getting username and pswd" + ex.ToString());
                    }

                    ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "Office 365")));
                    List<string> lstRestoreArgs = e.Argument as List<string>;
                    Office365Util objOffice365Util = new Office365Util();
                    watch = new System.Diagnostics.Stopwatch();

                    watch.Reset();
                    watch.Start();

                    Thread RestoreThread = new Thread(() => RestoreSuccess = objOffice365Util.RestoreOffice365(lstRestoreArgs, UserName,Password));
                    RestoreThread.Name = "Office365RestoreThread";
                    RestoreThread.Start();

                    // The do-while polls at least once, every two seconds, until the restore
                    // thread ends. Local mode reads a percentage and online mode reads status
                    // text.
                    do
                    {
                        Thread.Sleep(2000);
                        if (Office365LocalRestore)
                        {
                            CalculateOffice365LocalRestoreProgress(objOffice365Util, watch);
                        }
                        else
                        {
                            CalculateOffice365OnlineRestoreProgress(watch);
                        }
                    }
                    while (RestoreThread.IsAlive);
                    // Deleting the state file after the thread ends stops the next launch from
                    // reopening the screen in its in-progress mode.
                    DeleteFileEx(CurrentUserData.AppPath + ObjUtil.IBCOMMON + "\\ofc365rst.txt");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365RestoreViewModel.bgWorkerOffice365Restore_DoWork" + ex.ToString());
            }
        }
        /// <summary>
        /// Shows the raw content of Office365Progress.txt after "Mail ". If the file does not exist
        /// yet, it returns without changing the view. Read errors are swallowed, so the last text
        /// shown stays until the next poll.
        /// </summary>
        private void CalculateOffice365OnlineRestoreProgress(Stopwatch swStopWatch)
        {
            try
            {
                string strLocalPath = GetLocalPath();
                string progressFileContent = string.Empty;
                if (File.Exists(strLocalPath + IBCOMMON + "\\Office365Progress.txt"))
                {
                    using (StreamReader sr = new StreamReader(strLocalPath + IBCOMMON + "\\Office365Progress.txt"))
                    {
                        progressFileContent = sr.ReadToEnd().Trim();
                    }
                }
                else
                {
                    return;
                }
                string strFilePath = string.Empty;
                if (progressFileContent.Length >= 60)
                {
                    strFilePath = progressFileContent.Substring(0, 60);
                }
                OnlineRestoreProgress.HeaderText = "Microsoft 365 restore is in progress..";
                OnlineRestoreProgress.FileNameText = "Mail " + progressFileContent;
                IsProgressOnlineTabVisible = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Estimates the remaining seconds with whole-number arithmetic from the elapsed time and
        /// the percentage done. For 25% after 60 seconds, (100 - 25) * 60 / 25 = 180, shown as
        /// 00:03:00. At 0% the division throws, the catch keeps 0, and the estimate reads 00:00:00.
        /// </summary>
        private decimal CalculateEstimatedTime(int nProgVal, TimeSpan ts)
        {
            decimal esTime;
            esTime = 0;
            try
            {
                long elapsed = (long)ts.TotalSeconds;
                esTime = (((Convert.ToInt32(100) - nProgVal) * elapsed) / nProgVal);
            }
            catch (Exception) { }
            return esTime;
        }
        /// <summary>
        /// Expects Office365Progress.txt to hold a whole-number percentage. It fills the bar, the
        /// percent text, the elapsed and estimated times, and the restored and total mail counts
        /// taken from the Office365Util instance. Non-numeric content makes Convert.ToInt32 throw,
        /// which is swallowed, so the earlier values stay until the next poll.
        /// </summary>
        private void CalculateOffice365LocalRestoreProgress(Office365Util objOffice365Util, Stopwatch swStopWatch)
        {
            try
            {
                TimeSpan ts = TimeSpan.Zero;
                TimeSpan estimatedTime = TimeSpan.Zero;

                string strLocalPath = GetLocalPath();
                string progressFileContent = string.Empty;

                // The local progress tab is shown on every poll, even before the progress file
                // exists.
                IsProgressLocalTabVisible = true;
                LocalRestoreProgress.IsBackupProgress = false;

                if (File.Exists(strLocalPath + IBCOMMON + "\\Office365Progress.txt"))
                {
                    using (StreamReader sr = new StreamReader(strLocalPath + IBCOMMON + "\\Office365Progress.txt"))
                    {
                        progressFileContent = sr.ReadToEnd().Trim();
                    }
                }
                else
                {
                    return;
                }
                LocalRestoreProgress.HeaderText = LocalizationUtility.GetLocalizationString("PROGRESS_HDR_M365_REST");
                LocalRestoreProgress.ProgressBarValue = Convert.ToInt32(progressFileContent);
                LocalRestoreProgress.ProgressPercent = progressFileContent + "%";
                ts = swStopWatch.Elapsed;
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);

                estimatedTime = TimeSpan.FromSeconds(Convert.ToDouble(CalculateEstimatedTime(Convert.ToInt32(progressFileContent), ts)));
                string estimatedTimeToComplete = String.Format("{0:00}:{1:00}:{2:00}", estimatedTime.Hours, estimatedTime.Minutes, estimatedTime.Seconds);

                LocalRestoreProgress.ElapsedTime = elapsedTime;
                LocalRestoreProgress.EstimatedTimeLeft = estimatedTimeToComplete;
                LocalRestoreProgress.RemainingFiles = objOffice365Util.totalRestoreMailCount.ToString();
                LocalRestoreProgress.CompletedFiles = objOffice365Util.restoredMailCount.ToString();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs all UI updates through the context captured in the constructor. Controls are
        /// unlocked after every restore, whether or not RestoreSuccess is true.
        /// </summary>
        private void bgWorkerOffice365Restore_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Send blocks the worker's completion callback until the UI-thread delegate has
                // finished.
                uiContext.Send(x =>
                {
                    if (RestoreSuccess)
                    {
                        try
                        {
                            EnableDisableControls(false);
                            IsProgressLocalTabVisible = false;
                            IsProgressOnlineTabVisible = false;
                            // The flag is reset so the next run starts from false until its own
                            // restore thread sets it.
                            RestoreSuccess = false;
                            ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");

                            if (Office365LocalRestore)
                            {
                                BriveDorMessageBoxForm.ShowRestoreCloseMessageBox("Office 365 restore completed.", PopupType.Success, WindowType.UserControlPopup);
                                // After a successful local restore, the restore folder is opened
                                // through the shell.
                                Process.Start(Office365RestoreLocPath + "\\" + IBIDOFFICE365RESTORE);
                            }
                            else
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_RESTORE_COMPLETED"), PopupType.Information, WindowType.UserControlPopup);
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error in Office365RestoreViewModel.bgWorkerOffice365Restore_RunWorkerCompleted (UI Context)" + ex.ToString());
                        }
                    }
                    else
                    {
                        try
                        {
                            EnableDisableControls(false);
                            IsProgressLocalTabVisible = false;
                            IsProgressOnlineTabVisible = false;
                            ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error in Office365RestoreViewModel.bgWorkerOffice365Restore_RunWorkerCompleted (UI Context)" + ex.ToString());
                        }
                    }
                }, null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365RestoreViewModel.bgWorkerOffice365Restore_RunWorkerCompleted" + ex.ToString());
            }
        }
    }
}
