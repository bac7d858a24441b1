using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDorModels.RestoreModel;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.Restore
{
    /// <summary>
    /// The restore part of the restore screen: where to restore to (the original location, a
    /// chosen folder, or a drag-and-drop target), the versions panel, and the restore itself,
    /// which the service runs from the restore set of the current listing and reports over TCP.
    /// </summary>
    public class RestoreCommonGrid : BaseViewModel
    {
        private readonly SynchronizationContext uiContext;
        private AuthListType authListType;

        public delegate void IsViewLogClick();
        public event IsViewLogClick IsViewLogClickRaised;

        public RestoreCommonGrid(Util util, SynchronizationContext uiContext, AuthListType restoreType)
        {
            ObjUtil = util;
            this.uiContext = uiContext;
            authListType = restoreType;
            RestoreLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\";
            CloseVersionViewCOmmand = new RelayCommand(o => IsVersionUIVisible = false);
            ViewLogCommand = new RelayCommand(o => IsViewLogClickRaised?.Invoke());
        }

        private bool isVersionUIVisible;
        private bool isRestoreToOrigChecked;
        private bool isAnyItemChecked;
        private bool isFluidBarVisible;
        private string restoreLocation;
        private string dragRestoreLocation;
        private string restoreMessageInfo;

        public bool IsVersionUIVisible { get { return isVersionUIVisible; } set { SetProperty(ref isVersionUIVisible, value); RestoreViewModelService.Instance.IsVersionUIVisible = value; } }
        public bool IsRestoreToOrigChecked { get { return isRestoreToOrigChecked; } set { SetProperty(ref isRestoreToOrigChecked, value); } }
        public bool IsAnyItemChecked { get { return isAnyItemChecked; } set { SetProperty(ref isAnyItemChecked, value); } }
        public bool IsFluidBarVisible { get { return isFluidBarVisible; } set { SetProperty(ref isFluidBarVisible, value); } }

        /// <summary>
        /// The chosen destination folder, ending with a backslash.
        /// </summary>
        public string RestoreLocation { get { return restoreLocation; } set { SetProperty(ref restoreLocation, value); } }

        /// <summary>
        /// The folder items were dragged to (a drag-and-drop restore goes there).
        /// </summary>
        public string DragRestoreLocation { get { return dragRestoreLocation; } set { SetProperty(ref dragRestoreLocation, value); } }
        public string RestoreMessageInfo { get { return restoreMessageInfo; } set { SetProperty(ref restoreMessageInfo, value); } }

        public RelayCommand CloseVersionViewCOmmand { get; private set; }

        /// <summary>
        /// The versions panel's list: the versions of the file it was opened for.
        /// </summary>
        public ObservableCollection<VersionClass> Versions { get; } = new ObservableCollection<VersionClass>();

        /// <summary>
        /// Opens the versions panel and lists the versions of one backed-up file (VersionHistory);
        /// a failed listing closes the panel.
        /// </summary>
        public void ShowVersions(string path, string deviceID)
        {
            ObservableCollection<VersionClass> versions = Versions;
            EVSOperations.VersionHistory history = new EVSOperations.VersionHistory(ref versions, path, new EVSGlobals());
            history.IsVersionLoadCompleted += p => { };
            history.IsVersionLoadCompletedWitherror += () => IsVersionUIVisible = false;
            IsVersionUIVisible = true;
            history.cont_VersionHistory(authListType == AuthListType.LocalTreeview, deviceID, authListType == AuthListType.TrashTreeview);
        }
        public RelayCommand ViewLogCommand { get; private set; }

        /// <summary>
        /// The listing whose checked items a restore takes.
        /// </summary>
        public void SetAuthListType(AuthListType type)
        {
            authListType = type;
        }

        public void ResetProperties(AuthListType type)
        {
            SetAuthListType(type);
            IsVersionUIVisible = false;
            IsAnyItemChecked = false;
            DragRestoreLocation = string.Empty;
        }

        /// <summary>
        /// The name of the restore-set file of a listing.
        /// </summary>
        public static string RestoreSetName(AuthListType type)
        {
            switch (type)
            {
                case AuthListType.LocalTreeview:
                    return "LocalRestoreSet";
                case AuthListType.WimlibLocalTreeview:
                    return "WLocalRestoreSet";
                case AuthListType.TrashTreeview:
                case AuthListType.SnaphotTreeview:
                    return "ListViewRestoreSet";
                default:
                    return "RestoreSetData";
            }
        }

        /// <summary>
        /// Restores the checked items of the current listing (or the dragged item) to the
        /// original location, the chosen folder or the drag target: writes the restore set and
        /// hands the restore to the service, whose progress and end arrive over TCP.
        /// </summary>
        public void RestoreNowCommandExecute(object o, bool isDragDropRestore, string dragDropRestoreSet)
        {
            GlobalOperation globalOp = new GlobalOperation();
            try
            {
                List<string> items = isDragDropRestore ? new List<string> { dragDropRestoreSet } : RestoreViewModelService.Instance.GetRestroreList(authListType);
                string setName = RestoreSetName(authListType);
                ViewModelUtility.WriteRestoreSetData(items, setName);

                ComboBoxItemDeviceID device = ViewModelService.Instance.SelectedDeviceInRestore;
                bool isLocal = authListType == AuthListType.LocalTreeview || authListType == AuthListType.WimlibLocalTreeview;
                string sessionFile = string.Empty;
                Util.CreateTimeStampFile(ref sessionFile);
                globalOp.OpType = "Restore";
                globalOp.OpName = "restore";
                globalOp.sSourcePath = "/";
                globalOp.deviceID = device == null ? CurrentUserData.DeviceId : (isLocal ? device.ServerRoot : device.DeviceID);
                globalOp.bIsLocalBackup = isLocal;
                if (isLocal)
                {
                    globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    globalOp.sPortablePath = ObjUtil.GetPortablePath(CurrentUserData.AppPath, BackupSetType.FILE) + globalOp.sUsername + "\\";
                }
                globalOp.org_loc_restore = !isDragDropRestore && IsRestoreToOrigChecked;
                globalOp.sDestPath = isDragDropRestore ? DragRestoreLocation : RestoreLocation;
                globalOp.isTrashRestore = authListType == AuthListType.TrashTreeview;
                globalOp.IsSnapShotRestore = authListType == AuthListType.SnaphotTreeview;
                globalOp.IsSearchRestore = RestoreViewModelService.Instance.RestoreVM != null && RestoreViewModelService.Instance.RestoreVM.SearchResultHeaderVM.IsVisible;
                globalOp.nTotRetryCount = 26;
                globalOp.sTerminateFile = "restore_term_" + globalOp.sUsername + ".txt";
                globalOp.sLocalTemp = Util.CurrentUser(globalOp.sAppPath) + "\\RestoreTemp";
                globalOp.bNoMirrorPath = true;
                globalOp.sSessionFile = sessionFile;
                globalOp.sBkpsetFile = ViewModelUtility.GetRestoreSetDataFileName(setName);
                string errors = string.Empty;
                if (!new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), ref errors))
                {
                    ObjUtil.Write_UITrace("RestoreCommonGrid.RestoreNowCommandExecute: the restore did not start " + errors);
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_FAIL_OPERATION"), PopupType.ERROR, WindowType.Restore), null);
                    ViewModelService.Instance.IsRestoreInProgress = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonGrid.RestoreNowCommandExecute: " + ex.Message);
                ViewModelService.Instance.IsRestoreInProgress = false;
            }
        }

        /// <summary>
        /// Stops (stop) the running restore: its terminate file, and the service is told.
        /// </summary>
        public void StopRestoreTransfer(bool stop)
        {
            if (!stop)
                return;
            GlobalOperation globalOp = new GlobalOperation();
            ObjUtil.WriteintoUTF8file(globalOp.sAppPath, "restore_term_" + globalOp.sUsername + ".txt", "3", true);
            TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(globalOp.sUsername, false, "1"));
        }
    }
}
