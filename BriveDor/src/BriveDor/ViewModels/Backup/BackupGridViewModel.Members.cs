using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Commands;
using UserControls;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace BriveDor.ViewModels.Backup
{
    /// <summary>
    /// A backup set's grid (online, local, express or mapped drives): the folders and files of
    /// the set, changing them with the folder tree, and starting the backup to its destination.
    /// </summary>
    public partial class BackupGridViewModel : BaseViewModel
    {
        private const string SCH_TERM_FILE = "sch_term.txt";
        private readonly string IBID_DISKIMAGEBACKUPEXE = ResourceDictionary.Resources.GetResource("DiskImageExe");
        private bool bDiskImageRunning;
        private string backupDestinationPath = string.Empty;
        private List<string> oldList = new List<string>();
        private ObservableCollection<BackupSetModel> items = new ObservableCollection<BackupSetModel>();
        private bool isDataBackingUp;

        /// <summary>
        /// Whether the grid of mapped network drives is shown (its selection lists files of
        /// mapped drives too).
        /// </summary>
        public static bool IsMappedDriveGridVisible { get; set; }

        public event EventHandler HandleServiceStopped;

        public BackupGridViewModel(BackupControlType backupControlType, string backupSetName)
        {
            BackupControlType = backupControlType;
            this.backupSetName = backupSetName;
            SelectedTreeViewItems = new ExtendedList<string>();
            BackupNowCommand = new RelayCommand(o => BackupNowCommandExecute(o));
            ModifyBackupSetCommand = new RelayCommand(o => ModifyBackupSetExecute(o));
            ViewModelService.Instance.BackupRestartEvent += VmService_BackupRestartEvent;
            InternalUpdateItems(false);
        }

        public string backupSetName { get; private set; }
        public BackupControlType BackupControlType { get; private set; }

        /// <summary>
        /// "online", "local", "express" or "mapped".
        /// </summary>
        public string BackupType
        {
            get
            {
                switch (BackupControlType)
                {
                    case BackupControlType.LOCAL:
                        return "local";
                    case BackupControlType.EXPRESS:
                        return "express";
                    case BackupControlType.Network:
                        return "mapped";
                    default:
                        return "online";
                }
            }
        }

        public ObservableCollection<BackupSetModel> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        /// <summary>
        /// The paths of the set.
        /// </summary>
        public ExtendedList<string> SelectedTreeViewItems { get; private set; }

        /// <summary>
        /// A set someone else manages (preferences lock) cannot be changed here.
        /// </summary>
        public bool IsBackupContentLocked { get; set; }

        public bool IsDataBackingUp
        {
            get { return isDataBackingUp; }
            set { SetProperty(ref isDataBackingUp, value); }
        }

        public RelayCommand BackupNowCommand { get; private set; }
        public RelayCommand ModifyBackupSetCommand { get; private set; }

        private IEnumerable<BackupSetModel> FormatBackupSets(IEnumerable<string> paths)
        {
            return paths.Where(p => !string.IsNullOrEmpty(p)).Select(p => new BackupSetModel(p, p.EndsWith("\\") || Directory.Exists(p) ? 0 : 1));
        }

        /// <summary>
        /// The first levels of a path: depth 2 of "\\srv\share\dir" is "\\srv\share\", of
        /// "C:\a\b" it is "C:\a\".
        /// </summary>
        private static string GetRootDirectory(string path, int depth)
        {
            bool unc = path.StartsWith(@"\\");
            string[] parts = path.TrimStart('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string root = string.Join("\\", parts.Take(depth)) + "\\";
            return unc ? @"\\" + root : root;
        }

        /// <summary>
        /// Reads the set's paths and shows them (saving a changed selection first when save).
        /// </summary>
        private void InternalUpdateItems(bool save)
        {
            GlobalOperation globalOp = new GlobalOperation();
            if (save)
                UpdateBackupFiles(true);
            List<string> content = new List<string>();
            ObjUtil.GetBackupSetContent(backupSetName, globalOp.sUsername, ref content);
            if (!save && content.Count == 0 && BackupControlType == BackupControlType.ONLINE)
                content = CreateDefaultBackupset();
            SelectedTreeViewItems.Clear();
            SelectedTreeViewItems.AddRange(content);
            AddOrRemoveItems(content);
            oldList = content.ToList();
        }

        /// <summary>
        /// Writes the selection as the set's content and tells the service of the change.
        /// </summary>
        private void UpdateBackupFiles(bool notify)
        {
            GlobalOperation globalOp = new GlobalOperation();
            List<string> content = SelectedTreeViewItems.Distinct().ToList();
            ObjUtil.WriteBackupSetContent(backupSetName, globalOp.sUsername, content);
            if (notify)
            {
                TCPClientOperations.Instance.SendMessage(new BackupSetContentChanged(globalOp.sUsername, backupSetName, false, GarviNix.MFTEnumeration.BackupSetChangeType.Add, content, string.Empty, GarviNix.MFTEnumeration.EnumRequestSource.UI)
                {
                    ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename())
                });
            }
        }

        /// <summary>
        /// An online set goes to the account: its destination is the account's device.
        /// </summary>
        private void UpdateBackupDestination()
        {
            UpdateBackupFiles(false);
            backupDestinationPath = CurrentUserData.DeviceId;
        }

        /// <summary>
        /// Starts the backup of the set to destination.
        /// </summary>
        private void LaunchBackup(string destination, bool isRetry)
        {
            backupDestinationPath = destination;
            IsDataBackingUp = true;
            ViewModelService.Instance.IsBackupInProgress = true;
            ObjUtil.Write_UITrace("BackupGridViewModel.LaunchBackup: " + backupSetName + " to " + destination);
            BackupNow(destination);
        }

        /// <summary>
        /// What the engine needs for a backup of the set to the account.
        /// </summary>
        private GlobalOperation GetOnlineBackupParameters()
        {
            GlobalOperation globalOp = BackupParameters();
            globalOp.deviceID = CurrentUserData.DeviceId;
            globalOp.IsMappedDriveBackup = BackupControlType == BackupControlType.Network;
            return globalOp;
        }

        /// <summary>
        /// What the engine needs for a backup of the set to the local (or express) drive.
        /// </summary>
        private GlobalOperation GetLocalBackupParameters()
        {
            GlobalOperation globalOp = BackupParameters();
            globalOp.bIsLocalBackup = true;
            globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
            globalOp.sDestPath = backupDestinationPath;
            globalOp.sPortablePath = backupDestinationPath.TrimEnd('\\') + "\\" + UserDetails.strPortablePath + "\\";
            return globalOp;
        }

        private GlobalOperation BackupParameters()
        {
            GlobalOperation globalOp = new GlobalOperation();
            globalOp.OpType = "Backup";
            globalOp.OpName = "backup";
            globalOp.sBkpsetFile = globalOp.sAppPath + IBCOMMON + "\\" + globalOp.sUsername + "\\" + ObjUtil.GetBackupsetFilename(backupSetName, globalOp.sUsername, false) + ".txt";
            globalOp.nTotRetryCount = 4;
            globalOp.sTerminateFile = "backup_term_" + globalOp.sUsername + ".txt";
            ObjUtil.WriteintoUTF8file(globalOp.sAppPath, globalOp.sTerminateFile, "0", true);
            globalOp.sBWfile = "Backup_BW_" + globalOp.sUsername + ".txt";
            globalOp.sLocalTemp = Util.CurrentUser(globalOp.sAppPath) + "\\" + globalOp.sBackupTemp;
            globalOp.sprofilename = Util.StripSpecialChars(Util.GetCurrentProfilename());
            return globalOp;
        }

        /// <summary>
        /// The backup has ended: the grid no longer follows its progress.
        /// </summary>
        private void DeRegisterBackupEvents()
        {
            IsDataBackingUp = false;
            bDiskImageRunning = false;
        }
    }
}
