/*
 * Builds the children of one expanded node in a restore tree from one of three listing sources,
 * chosen in GetAuthlistData from the listing type, a user setting and the server mode. The sources
 * are a wimlib local listing, a GlobalOperation run through ExecuteThread, or a REST browse call
 * through HttpConnect. The CLU and REST sources report entries one at a time to the
 * m_threadExecute_AuthListOutputReceived handlers. Those handlers parse each entry into the shared
 * folder and file lists, and AddTreeItemstoTree flushes the lists to the TreeList on the captured
 * UI context every 5000 entries. Each completion overload flushes any remainder and raises
 * AuthlistCompleted, or drops the results when ViewModelService's current listing type no longer
 * matches. The wimlib source instead hands over its collections once, through its completion
 * event, while GetAuthlistForWimLib polls a flag.
 */
namespace BriveDor.ViewModels.EVSOperations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using global::Backup.Utility;
    using Client.ClientEVSOperations;
    using Client.Utility;
    using GarviNix.AppResource;
    using GarviNix.Connect;
    using GarviNix.Utility;
    using BriveDor.ViewModels.LoginProcess;
    using BriveDor.ViewModels.Utility;
    using BriveDor.ViewModels.ViewModelServices;
    using IDUserControlLib.ViewModels.Utility;
    using Sync;
    using TreeControls.Tree;

    /// <summary>
    /// This class handles AuthList operations
    /// </summary>
    internal class AuthList : IDisposable
    {
        #region Private
        #region Declare constant
        /// <summary>
        /// Filled in the constructor. AppPath, IBCOMMON and a trailing backslash together form the
        /// folder that every ReadUserProfile and ReadServerProfile call here reads from.
        /// </summary>
        private string AppPath = string.Empty;
        private string ExePath = string.Empty;
        private string ProfileName = string.Empty;
        /// <summary>
        /// Settings file and section names, looked up from resources in the constructor and passed
        /// to the profile readers.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string IBCOMMON = string.Empty;
        #endregion
        #region Declare variables
        private Util objUtil;
        private string parentPath = string.Empty;
        /// <summary>
        /// Folder entries parsed from the current listing. AddTreeItemstoTree places them ahead of
        /// the file entries and then replaces this list with a new one after each flush.
        /// </summary>
        private List<TreeDetails> lstfolderitems;
        /// <summary>
        /// File entries parsed from the current listing. They are appended after the folders on
        /// each flush and then replaced with a new list.
        /// </summary>
        public List<TreeDetails> lstfileitems;
        /// <summary>
        /// Set for each listing in GetAuthlistData. It is true only on the REST path, where the
        /// parse handlers convert fMod_Time from Pacific Standard Time to local time.
        /// </summary>
        private bool IsDateConvertionRequired = true;
        /// <summary>
        /// Counts parsed entries across handler calls. When it reaches 5000 it resets to 0 and the
        /// pending batch is flushed to the tree, so a large folder fills in chunks.
        /// </summary>
        private int itemCount;
        /// <summary>
        /// Reassigned by GetAuthlistFromCLU. Both parse handlers set OpType and the snapshot or
        /// trash flags on it before each parse, so the parser sees the current listing's mode.
        /// </summary>
        private GlobalOperation m_GlobalOp;
        private GarviNix.Utility.ComboBoxItemDeviceID deviceID;
        private string wimVersion;
        /// <summary>
        /// Its token is passed to Task.Run on the REST path. ClearAll cancels it and swaps in a
        /// fresh source, so the next listing starts with an uncancelled token.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        private BackupSetType backupType;
        #endregion

        #region Declare properties
        private TreeList _treeList;
        /// <summary>
        /// Node whose children this listing fills; every SetChildren call targets it.
        /// </summary>
        private TreeNode ExpandedNode;
        /// <summary>
        /// Captured from the thread that calls GetAuthlistData. AddTreeItemstoTree uses Send, which
        /// blocks until the tree update has run on that context.
        /// </summary>
        private SynchronizationContext uiContext;
        private AuthListType authListType;
        /// <summary>
        /// Passed to the tree along with the items only for SelectiveSyncTreeview listings. It is
        /// cleared and replaced after each flush.
        /// </summary>
        public Dictionary<string, string> lst_SyncUnsel;
        /// <summary>
        /// Read only on the REST snapshot path, where StartDate and EndDate become the start_date
        /// and end_date query values. The caller sets it before starting such a listing.
        /// </summary>
        public EVSSnapshot snapShotDetails;
        private WimLibAuthList objwimauth;
        /// <summary>
        /// Polled every 20 ms by GetAuthlistForWimLib. StartWimLibAuthList sets it when there is
        /// nothing to list, and Objwimauth_AuthlistCompletedevent sets it on every outcome.
        /// </summary>
        private bool bDataReceiveCompleted;
        /// <summary>
        /// Assigned only on the REST path; the CLU path keeps its tasks in locals of the same name.
        /// ClearAll therefore inspects only the REST task.
        /// </summary>
        Task<bool> authlistTask;
        #endregion
        #endregion Private
        #region Public
        #region Events
        /// <summary>
        /// The subscriber returns the list to use. AddTreeItemstoTree replaces both lists with its
        /// result, and with no subscriber the ?. yields null, so a subscriber must be attached
        /// before a listing completes.
        /// </summary>
        public delegate List<TreeDetails> SortRestoreTreeItems(List<TreeDetails> items);
        public event SortRestoreTreeItems SortRestoreTreeItemsEvent;
        public delegate void AuthlistCompletedHandler();
        /// <summary>
        /// Raised when a listing finishes, whether it succeeded, failed, or had its results dropped
        /// because the active listing type changed.
        /// </summary>
        public event AuthlistCompletedHandler AuthlistCompleted;
        public delegate void TreeClearEvent();
        public event TreeClearEvent TreeClearEventRaise;
        #endregion

        /// <summary>
        /// selectedWimVersion is kept only when non-empty. With no version, or with the default
        /// BackupSetType.Null, a wimlib listing finishes at once with no entries.
        /// </summary>
        public AuthList(ComboBoxItemDeviceID deviceID, TreeList treeList, TreeNode treeNode, string selectedWimVersion = "", BackupSetType backupType = BackupSetType.Null)
        {
            AppPath = CurrentUserData.AppPath;
            ExePath = CurrentUserData.ExePath;
            ProfileName = CurrentUserData.ProfileName;
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = "IBCOMMON";
            objUtil = new Util(AppPath, ExePath, ProfileName);
            objwimauth = new WimLibAuthList();
            lstfileitems = new List<TreeDetails>();
            lstfolderitems = new List<TreeDetails>();
            m_GlobalOp = new GlobalOperation();
            this.deviceID = deviceID;
            this.ExpandedNode = treeNode;
            this._treeList = treeList;
            if (!string.IsNullOrEmpty(selectedWimVersion))
            {
                wimVersion = selectedWimVersion;
            }
            lst_SyncUnsel = new Dictionary<string, string>();
            this.backupType = backupType;
        }

        #region Public Methods

        public void Dispose()
        {
            // Only the sort subscriber is detached. No running task is waited for or cancelled
            // here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // release any managed resources
                SortRestoreTreeItemsEvent = null;
            }
        }
        #endregion

        /// <summary>
        /// Clears the treeview
        /// </summary>
        public void ClearAll()
        {
            // The token is handed only to Task.Run, so cancelling it keeps a REST task that has
            // not yet started from running. An ExecuteRESTAPI call already under way is not given
            // the token.
            try
            {
                if (authlistTask != null)
                {
                    if (authlistTask.Status.Equals(TaskStatus.Running))
                    {
                        tokenSource.Cancel();
                        tokenSource = new CancellationTokenSource();
                    }
                    if (authlistTask.Status.Equals(TaskStatus.RanToCompletion))
                    {
                        tokenSource.Cancel();
                        tokenSource = new CancellationTokenSource();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.ClearAll: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Start Getting Authlisting data, and add the treenodes to the treeview
        /// </summary>
        /// <param name="authListType"></param>
        public async void GetAuthlistData(AuthListType authListType, string sourcepath)
        {
            string wimFlag;

            this.authListType = authListType;
            try
            {
                wimFlag = string.Empty;
                // Must run on the UI thread. Later tree updates are sent to this context from
                // background continuations.
                uiContext = SynchronizationContext.Current;
                this.parentPath = sourcepath;
                // The UseCLU setting is read into wimFlag. A value of "1" sends any non-wimlib
                // listing through the CLU path.
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UseCLU", ref wimFlag);

                // A large-file folder on a dedup server is always listed through the CLU, whatever
                // UseCLU says.
                if (objUtil.IsLargeFileFolderSelected(this.parentPath) && UtilDedup.Instance.IsDedupServer)
                {
                    wimFlag = "1";
                }
                if (authListType == AuthListType.WimlibLocalTreeview)
                {
                    GetAuthlistForWimLib(sourcepath);
                }
                else
                {
                    // The CLU handles Local, Snapshot and GetSelectedVM listings, trash on an
                    // optimized DB on a non-dedup server, and anything when wimFlag is "1".
                    // Everything else uses REST; for example, TrashTreeview on a dedup server with
                    // UseCLU "0" goes to GetAuthlistFromScriptCall.
                    if (wimFlag == "1" || authListType == AuthListType.LocalTreeview || authListType == AuthListType.SnaphotTreeview
                        || authListType == AuthListType.GetSelectedVM || (objUtil.IsOptimizedDB(CurrentUserData.Username) && authListType == AuthListType.TrashTreeview && !UtilDedup.Instance.IsDedupServer))
                    {
                        // CLU output already carries times in the form to show, so the parse
                        // handlers skip the Pacific-to-local conversion.
                        IsDateConvertionRequired = false;
                        GetAuthlistFromCLU(authListType);
                    }
                    else
                    {
                        IsDateConvertionRequired = true;
                        GetAuthlistFromScriptCall(authListType);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.GetAuthlistData: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// WimLibAuthList.IsWimAuthRunning is static and so is shared across instances. This waits
        /// in 20 ms steps until no wimlib listing runs, then starts its own and waits for
        /// bDataReceiveCompleted. It finally calls the completion path with success true even when
        /// wimlib failed; in that case the lists stay empty and SetChildren adds nothing.
        /// </summary>
        private async void GetAuthlistForWimLib(string parent)
        {
            try
            {
                while (WimLibAuthList.IsWimAuthRunning)
                {
                    objwimauth.StopWimAuth = true;
                    await Task.Delay(20);
                }
                StartWimLibAuthList(parent);
                while (!bDataReceiveCompleted)
                {
                    await Task.Delay(20);
                }
                // StartWimLibAuthList subscribes on every run, so detaching here stops a later run
                // from adding the same entries a second time.
                objwimauth.AuthlistCompletedevent -= Objwimauth_AuthlistCompletedevent;
                AuthListCompleted(true, AuthListType.WimlibLocalTreeview);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.GetAuthlistForWimLib: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// This method sets the all the kvp of folder and file contents to the tree.
        /// </summary>
        /// <param name="children"></param>
        public void SetChildren(List<TreeDetails> children)
        {
            try
            {
                if (children == null || children.Count < 1)
                    return;
                _ = ShellViewModel.Instance(null).CurrentSelectedTab;
                // At the root of a VMware or Hyper-V set on a dedup server, only the child whose
                // Name equals the backup folder constant is shown. If no child matches, nothing is
                // added.
                if ((this.backupType == BackupSetType.VMWareBackupSet || this.backupType == BackupSetType.HypervBackupSet) 
                    && ExpandedNode?.Tag?.FullPath == "/" && UtilDedup.Instance.IsDedupServer)
                {
                    string backupFolderName = null;
                    if (this.backupType == BackupSetType.VMWareBackupSet)
                        backupFolderName = Constants.VMWARE_BKP_FOLDER;
                    else if (this.backupType == BackupSetType.HypervBackupSet)
                        backupFolderName = authListType == AuthListType.WimlibLocalTreeview ? Constants.HYPV_BKP_LOCAL_FOLDER : Constants.HYPV_BKP_FOLDER;
                    if (!string.IsNullOrEmpty(backupFolderName))
                    {
                        // Where is lazy; Any and TreeList.SetChildren each enumerate the filtered
                        // sequence.
                        var items=children.Where(item=>item.Name== backupFolderName);
                        if (items.Any())
                            _treeList.SetChildren(ExpandedNode, items, authListType == AuthListType.WimlibLocalTreeview);
                    }
                        
                }
                else
                {
                    _treeList.SetChildren(ExpandedNode, children, authListType == AuthListType.WimlibLocalTreeview);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.SetChildren: " + ex.Message);
            }
        }

        /// <summary>
        /// Pushes the pending batch to the tree and starts fresh lists. Because Send is
        /// synchronous, the lists are only cleared after the tree has taken them. The catch path
        /// retries the update through the WPF dispatcher with whatever the folder list holds at
        /// that point.
        /// </summary>
        private void AddTreeItemstoTree()
        {
            try
            {
                lstfolderitems = SortRestoreTreeItemsEvent?.Invoke(lstfolderitems);
                lstfileitems = SortRestoreTreeItemsEvent?.Invoke(lstfileitems);
                // Folders and files are each sorted separately, then files are appended. With 2
                // folders and 3 files the tree gets 5 items, and the folders take the first two
                // places.
                lstfolderitems.AddRange(lstfileitems);
                if (authListType.Equals(AuthListType.SelectiveSyncTreeview))
                {
                    uiContext.Send(x => SetChildren(lstfolderitems, lst_SyncUnsel), null);
                }
                else
                {
                    uiContext.Send(x => SetChildren(lstfolderitems), null);
                }
                lst_SyncUnsel.Clear();
                lst_SyncUnsel = new Dictionary<string, string>();
                lstfolderitems?.Clear();
                lstfolderitems = new List<TreeDetails>();
                lstfileitems.Clear();
                lstfileitems.TrimExcess();
                lstfileitems = new List<TreeDetails>();
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => SetChildren(lstfolderitems));
                objUtil.Write_UITrace("Error in AuthList.AddTreeItemstoTree: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Builds a query string for the browse CGI and runs ExecuteRESTAPI on the thread pool.
        /// HttpConnect streams entries to the m_threadExecute_AuthListOutputReceived overload
        /// matching its event's delegate type. The continuation passes the bool result and the
        /// listing type to AuthListCompleted.
        /// </summary>
        private void GetAuthlistFromScriptCall(AuthListType authListType)
        {
            HttpConnect httpConnect = new HttpConnect(AppPath, ExePath);
            httpConnect.AuthListOutputReceived += m_threadExecute_AuthListOutputReceived;
            Util.UpdateModuleString(string.Empty);
            string sServerIP = string.Empty;
            string sOutValue = string.Empty;
            string sUserName = CurrentUserData.Username.Trim();
            string sPassword = CurrentUserData.Password;
            try
            {
                // QUOTASERVER goes into sOutValue and QUOTASERVERIP into sServerIP. Both are
                // trimmed and passed as the first two ExecuteRESTAPI arguments.
                this.objUtil.ReadServerProfile(AppPath + this.IBCOMMON + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTASERVER", CurrentUserData.Username.Trim(), CurrentUserData.Password, ref sOutValue);
                this.objUtil.ReadServerProfile(AppPath + this.IBCOMMON + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTASERVERIP", CurrentUserData.Username.Trim(), CurrentUserData.Password, ref sServerIP);
                // Selective sync takes the server address and credentials from the sync
                // configuration instead of the profile. sServerIP is still the profile value.
                if (authListType.Equals(AuthListType.SelectiveSyncTreeview))
                {
                    var configIni = GetSyncConfigPath();
                    sOutValue = UserSettingsReaderWriter.GetConfigurationValue(configIni, ConfigurationKey.SourceServerAddress);
                    sUserName = UserSettingsReaderWriter.GetConfigurationValue(configIni, ConfigurationKey.UserName);
                    sPassword = UserSettingsReaderWriter.GetConfigurationValue(configIni, ConfigurationKey.Password);
                }
                var CGIPath= "/evs/browseFolder?";
                // Every value is URL-encoded, and pvtkey is added only when a private key is set.
                // A plain listing gives uid=…&pwd=…&p=…&json=yes.
                var sParameter = "uid=" + HttpUtility.UrlEncode(sUserName.Trim()) + "&" + "pwd=" +HttpUtility.UrlEncode(sPassword);
                if (!string.IsNullOrEmpty(CurrentUserData.PrivateKey))
                    sParameter = sParameter +  "&" + "pvtkey=" + HttpUtility.UrlEncode(CurrentUserData.PrivateKey);
                sParameter = sParameter + "&" + "p=" + HttpUtility.UrlEncode(parentPath);
                if (UtilDedup.Instance.IsDedupServer && this.deviceID != null)
                {
                    // Four characters are cut from each end of the device ID; for example, a
                    // 12-character ID keeps its middle 4. An ID shorter than 8 characters throws,
                    // and the catch below logs it with no request sent.
                    sParameter = sParameter + "&" + "device_id=" + this.deviceID.DeviceID.Substring(0, this.deviceID.DeviceID.Length - 4).Substring(4);
                    // The trash and snapshot parameters are added only on a dedup server with a
                    // device selected. A snapshot listing also switches the endpoint to
                    // /evs/snapshot?.
                    if (authListType == AuthListType.TrashTreeview)
                        sParameter += "&" + "trash=yes";
                    else if(authListType== AuthListType.SnaphotTreeview)
                    {
                        CGIPath = "/evs/snapshot?";
                        sParameter = sParameter 
                            + "&start_date=" + Util.DatetimeToLong(this.snapShotDetails.StartDate).ToString() + "000123" 
                            + "&end_date=" + Util.DatetimeToLong(this.snapShotDetails.EndDate).ToString() + "000123";
                    }
                }
                sParameter += "&json=yes";
                bool bProxy = false;
                bProxy = this.objUtil.GetProxyStatus();
                var token = tokenSource.Token;
                // Prefixing gives "/sc/evs/browseFolder?" or "/sc/evs/snapshot?".
                CGIPath = "/sc" + CGIPath;
                authlistTask = Task.Run(() => httpConnect.ExecuteRESTAPI(sOutValue.Trim(), sServerIP.Trim(),CGIPath, sParameter, bProxy, Util.StripSpecialChars(Util.GetCurrentProfilename()),false), token); 
                // The continuation runs on the thread pool, which is why the tree updates further
                // on go through uiContext.
                authlistTask.ContinueWith(x => AuthListCompleted(x.Result, authListType));
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.GetAuthlistFromScriptCall: " + ex.Message.ToString());
            }
        }

        private void StartWimLibAuthList(string parent)
        {
            try
			{
				// With no usable version or backup type, the listing is marked done so the polling
				// loop in GetAuthlistForWimLib ends and the tree gets nothing.
				if (string.IsNullOrEmpty(wimVersion) || wimVersion == BriveDor.ViewModels.Utility.ClientConstants.NO_VERSIONS || backupType == BackupSetType.Null)
				{
                    bDataReceiveCompleted = true;
                    return;
                }
           
				bDataReceiveCompleted = false;
                string bkup_location = string.Empty;
                string bkup_wim_location = string.Empty;
                try
                {
                    // The backup location is the device's ServerRoot on a dedup server and its
                    // DeviceID otherwise. It stays empty if no device is set or the read throws.
                    if (deviceID != null)
                    {
                        if (UtilDedup.Instance.IsDedupServer)
                        {
                            bkup_location = deviceID.ServerRoot;
                        }
                        else
                        {
                            bkup_location = deviceID.DeviceID;
                        }
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    string LocalBackupFolderName = "BriveDorLocal";
                    string bkpLocation;

                    string sOutValue = string.Empty;
                    string sOutValue2 = string.Empty;

                    // The portable drive path and its name and type are read from the user profile
                    // and parsed into a DriveDetails.
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref sOutValue);
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", ref sOutValue2);

                    DriveDetails objDrive = DriveDetails.ParseDriveString(sOutValue, sOutValue2);
                    // A fixed drive gets "X:\BriveDorLocal\", and a path that is not a drive
                    // letter is used as it is. The trailing backslash is removed again below
                    // before the path is passed on.
                    if (objDrive.DriveConnectionType == DriveConnectionType.FIXED)
                    {
                        bkpLocation = String.Format("{0}:\\{1}\\", objDrive.Path.Trim('\\'), LocalBackupFolderName);
                    }
                    else if (!Util.IsDriveLocation(objDrive.Path))
                    {
                        bkpLocation = objDrive.Path + @"\" + LocalBackupFolderName + @"\";
                    }
                    else
                    {
                        // A UNC path keeps its leading backslashes and has ":" appended. Another
                        // drive path is trimmed first; for example, Path "E\" gives
                        // "E:\BriveDorLocal\".
                        if (objDrive.Path.StartsWith("\\") && (objDrive.DriveConnectionType == DriveConnectionType.UNC_PATH))
                        {
                            bkpLocation = objDrive.Path + ":" + @"\" + LocalBackupFolderName + @"\";
                        }
                        else
                        {
                            bkpLocation = objDrive.Path.Trim('\\') + ":" + @"\" + LocalBackupFolderName + @"\";
                        }
                    }
                    bkup_wim_location = bkpLocation.TrimEnd('\\');
                }
                catch (Exception)
                {
                }
                // The handler is attached before the process starts so its completion event cannot
                // be missed.
                objwimauth.AuthlistCompletedevent += Objwimauth_AuthlistCompletedevent;
                objwimauth.StartAuthListProcess(parent, wimVersion, CurrentUserData.Username, bkup_wim_location, CurrentUserData.ProfileName, bkup_location, backupType);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.StartWimLibAuthList: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Has three outcomes. On failure the lists are left as they are; on a requested stop the
        /// run is marked unsuccessful. On success the folder dictionary's values and the file list
        /// are copied into this class's lists. Every outcome sets bDataReceiveCompleted and clears
        /// the shared running flag.
        /// </summary>
        private void Objwimauth_AuthlistCompletedevent()
        {
            GlobalOperation m_GlobalOp = new GlobalOperation();
            try
            {
                if (!objwimauth.IsWimAuthSuccess)
                {
                    WimLibAuthList.IsWimAuthRunning = false;
                    bDataReceiveCompleted = true;
                    return;
                }
                if (objwimauth.StopWimAuth)
                {
                    objwimauth.IsWimAuthSuccess = false;
                    WimLibAuthList.IsWimAuthRunning = false;
                    bDataReceiveCompleted = true;
                    return;
                }
                // Entries are copied here before wimlib's collections are cleared and nulled, so
                // the clearing below does not empty the data bound for the tree.
                lstfolderitems.AddRange(objwimauth.folderitems.Values);
                lstfileitems.AddRange(objwimauth.fileitems);
                bDataReceiveCompleted = true;
                objwimauth.IsWimAuthSuccess = true;
                WimLibAuthList.IsWimAuthRunning = false;
                objwimauth.fileitems.Clear();
                objwimauth.folderitems.Clear();
                objwimauth.fileitems.TrimExcess();
                objwimauth.fileitems = null;
                objwimauth.folderitems = null;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.Objwimauth_AuthlistCompletedevent: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Used by the REST and wimlib paths. A failed call only notifies listeners. A successful
        /// one is shown only if ViewModelService's current listing type still equals this
        /// instance's authListType field.
        /// </summary>
        private void AuthListCompleted(bool IsSuccess, AuthListType authlist)
        {
            try
            {
                if (!IsSuccess)
                {
                    AuthlistCompleted?.Invoke();
                    objUtil.Write_UITrace("AuthListCompleted Script call failed - " + authListType.ToString());
                }
                else
                {
                    objUtil.Write_UITrace("AuthListCompleted Script call Sucess- " + authListType.ToString());
                    // The user has moved to another view type since the listing began. For
                    // example, a trash listing that finishes after a switch to LocalTreeview is
                    // dropped.
                    if (ViewModelService.Instance.authlistType != authListType)
                    {
                        lstfolderitems.Clear();
                        lstfileitems.Clear();
                        AuthlistCompleted?.Invoke();
                        return;
                    }
                    else if (ViewModelService.Instance.authlistType == authListType)
                    {
                        AddTreeItemstoTree();
                        AuthlistCompleted?.Invoke();
                    }
                }
                // Leaves the lists empty whichever branch ran, so the next listing starts clean.
                lstfolderitems?.Clear();
                lstfileitems?.Clear();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.AuthListCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Prefers the path from PathEngine and falls back to a file under the user's folder in
        /// IBCOMMON. Returns an empty string if either lookup throws.
        /// </summary>
        private string GetSyncConfigPath()
        {
            try
            {
                string configIni = string.Empty;
                configIni = PathEngine.GetSyncConfigFullFilePath(CurrentUserData.Username.Trim());
                if (string.IsNullOrEmpty(configIni))
                    configIni = AppPath + IBCOMMON + @"\" + CurrentUserData.Username.Trim() + @"\" + Util.SyncConfigFile(AppPath);
                return configIni;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The one-argument form of the completion logic, with the same rules as the overload
        /// above, for tasks whose result is a bool.
        /// </summary>
        private void AuthListCompleted(bool IsSuccess)
        {
            try
            {
                if (!IsSuccess)
                {
                    AuthlistCompleted?.Invoke();
                    objUtil.Write_UITrace("AuthListCompleted Script call failed- " + authListType.ToString());
                }
                else
                {
                    objUtil.Write_UITrace("AuthListCompleted Script call Sucess- " + authListType.ToString());
                    if (ViewModelService.Instance.authlistType != authListType)
                    {
                        lstfolderitems.Clear();
                        lstfileitems.Clear();
                        AuthlistCompleted?.Invoke();
                        return;
                    }
                    AddTreeItemstoTree();
                    AuthlistCompleted?.Invoke();
                }
                lstfolderitems?.Clear();
                lstfileitems?.Clear();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.AuthListCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Selective sync form: passes the unselected-item map to the tree along with the items. An
        /// empty list leaves the tree as it is.
        /// </summary>
        private void SetChildren(List<TreeDetails> lstfolderitems, Dictionary<string, string> lst_SyncUnsel)
        {
            try
            {
                if (lstfolderitems.Count > 0)
                {
                    _treeList.SetChildren(ExpandedNode, lstfolderitems, lst_SyncUnsel);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.SetChildren: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Fills a GlobalOperation with credentials, mode flags and working file names, then runs
        /// the ExecuteThread interface on the thread pool. Entries arrive through
        /// AuthListOutputReceived, and the task's result goes to the matching AuthListCompleted
        /// overload.
        /// </summary>
        private void GetAuthlistFromCLU(AuthListType authListType)
        {
            Client.Utility.Parser objParser = new Client.Utility.Parser();
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
            try
            {
                Client.ClientEVSOperations.ExecuteThread m_threadExecute = new Client.ClientEVSOperations.ExecuteThread();
                m_threadExecute.AuthListOutputReceived += m_threadExecute_AuthListOutputReceived;
                m_GlobalOp = new GlobalOperation();
                m_GlobalOp.sUsername = CurrentUserData.Username;
                m_GlobalOp.sPassword = CurrentUserData.Password;
                m_GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                m_GlobalOp.OpType = "authlist";
                if (deviceID != null)
                {
                    m_GlobalOp.deviceID = deviceID.DeviceID;
                }
                m_GlobalOp.sAppPath = AppPath;
                m_GlobalOp.sEXEPath = ExePath;
                // For a large-file folder on a dedup server, the destination is the folder itself,
                // and the module string drops its last character; for example, "/big/" becomes
                // "/big".
                if (objUtil.IsLargeFileFolderSelected(parentPath) && UtilDedup.Instance.IsDedupServer)
                {
                    m_GlobalOp.sDestPath = parentPath;
                }
                // For a local listing, the portable path gets the user name and a backslash
                // appended, and the device's ServerRoot replaces the DeviceID set just above.
                if (authListType == AuthListType.LocalTreeview)
                {
                    m_GlobalOp.bIsLocalBackup = true;
                    m_GlobalOp.sPortablePath = objUtil.GetPortablePath(AppPath, BackupSetType.Null) + CurrentUserData.Username + @"\";
                    if (deviceID != null)
                    {
                        m_GlobalOp.deviceID = deviceID.ServerRoot;
                    }
                    m_GlobalOp.sDestPath = parentPath;
                }
                // Trash on an optimized DB on a non-dedup server clears the device and lists from
                // "//".
                if (authListType == AuthListType.TrashTreeview && objUtil.IsOptimizedDB(CurrentUserData.Username) && !UtilDedup.Instance.IsDedupServer)
                {
                    strucSearch.Trash = true;
                    m_GlobalOp.deviceID = "";
                    m_GlobalOp.sDestPath = "//";
                }
                Util.UpdateModuleString(parentPath);
                if (objUtil.IsLargeFileFolderSelected(parentPath) && UtilDedup.Instance.IsDedupServer)
                {
                    Util.UpdateModuleString(parentPath.Substring(0, parentPath.Length - 1));
                }
                if (UtilDedup.Instance.IsDedupServer && authListType == AuthListType.TrashTreeview)
                {
                    strucSearch.Trash = true;
                }
                string sArgsFile1 = "";
                // Each call fills sArgsFile1 by ref, so it is reset before each one to get the
                // args, terminate, output and error file names in turn.
                objUtil.VerifyAndReassignFileName(AppPath, "Authlist_Args", ".txt", ref sArgsFile1);
                m_GlobalOp.sArgsFile = sArgsFile1;
                m_GlobalOp.nTotRetryCount = 4;
                m_GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                sArgsFile1 = "";
                objUtil.VerifyAndReassignFileName(AppPath, "Authlist_term_" + Util.CurrentUser(AppPath), ".txt", ref sArgsFile1);
                m_GlobalOp.sTerminateFile = sArgsFile1;
                m_GlobalOp.sLocalTemp = Util.CurrentUser(AppPath) + @"\" + "IDTEMP";
                sArgsFile1 = "";
                objUtil.VerifyAndReassignFileName(AppPath, "OutputFile_Authlist", ".txt", ref sArgsFile1);
                m_GlobalOp.sOutputLog = sArgsFile1;
                sArgsFile1 = "";
                objUtil.VerifyAndReassignFileName(AppPath, "ErrorFile_Authlist", ".txt", ref sArgsFile1);
                m_GlobalOp.sErrorLog = sArgsFile1;
                string sVerificationCheck = "";
                GlobalType.SnapshotDetail snapshotstruct = new GlobalType.SnapshotDetail();
                // A snapshot listing overrides the op type, device, file names and destination. It
                // covers the range from the fixed start date to the date selected in the restore
                // view.
                if (authListType == AuthListType.SnaphotTreeview)
                {
                    string response = ResourceDictionary.Resources.GetResource("Id");
                    Util.UpdateModuleString("");
                    snapshotstruct.endDate = RestoreViewModelService.Instance.SnapshotSelectedDate.Value;
                    snapshotstruct.startDate = new DateTime(1980, 1, 1);
                    m_GlobalOp.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                    m_GlobalOp.OpType = "snap-shot";
                    m_GlobalOp.sArgsFile = "Snapshot_Args.txt";
                    m_GlobalOp.nTotRetryCount = 4;
                    m_GlobalOp.frmHandle = 0;
                    m_GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                    m_GlobalOp.sTerminateFile = Util.CurrentUser(m_GlobalOp.sLogPath) + @"\IDTEMP\Snapshot_term_" + Util.CurrentUser(m_GlobalOp.sLogPath) + ".txt";
                    m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sLogPath) + @"\" + "IDTEMP";
                    m_GlobalOp.sOutputLog = "OutputFile_Snapshot.txt";
                    m_GlobalOp.sErrorLog = "ErrorFile_Snapshot.txt";
                    m_GlobalOp.sDestPath = "";
                    // The field itself is rewritten, so FullPath values built later use the
                    // converted form; for example, "Docs\Work" becomes "Docs/Work/". "My Account/"
                    // leaves sSourcePath unset.
                    parentPath = parentPath.Replace(@"\", "/");
                    if (!parentPath.EndsWith(@"/"))
                    {
                        parentPath = parentPath + "/";
                    }

                    if (parentPath != @"My Account/")
                    {
                        m_GlobalOp.sSourcePath = parentPath;
                    }
                }
                if (authListType == AuthListType.SnaphotTreeview)
                {
                    // Snapshots use the synchronous ThreadInterface with the snapshot range; other
                    // listings use ThreadInterfaceAsync. These tasks are held in locals, so
                    // ClearAll does not see them.
                    var authlistTask = Task.Run(() => m_threadExecute.ThreadInterface(m_GlobalOp, strucSearch, strucRename, ref sVerificationCheck, false, snapshotstruct));
                    authlistTask.ContinueWith(TaskResults => AuthListCompleted(authlistTask.Result));
                }
                else
                {
                    var authlistTask = Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename, false));
                    authlistTask.ContinueWith(TaskResults => AuthListCompleted(authlistTask.Result));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.GetAuthlistFromCLU: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Completion for the CLU path. Errors are logged and end the listing, and an
        /// encryption-verification failure also opens the private key view. Otherwise the results
        /// go to the tree if the listing type is still active, or to VM discovery for
        /// GetSelectedVM. In any other case the lists are cleared with no event raised.
        /// </summary>
        private void AuthListCompleted(TaskResults sVerificationCheck)
        {
            try
            {
                if (!String.IsNullOrEmpty(sVerificationCheck.errors))
                {
                    objUtil.Write_UITrace("AuthListCompleted Error: " + sVerificationCheck.errors);
                    // The error text is compared, lower-cased, with the localized string for that
                    // failure.
                    if (sVerificationCheck.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                    {
                        AccountLogout saveLocalPassword = new AccountLogout();
                        saveLocalPassword.RaiseShowPvtKeyView();
                    }
                    lstfolderitems?.Clear();
                    lstfileitems?.Clear();
                    AuthlistCompleted?.Invoke();
                    return;
                }
                if (ViewModelService.Instance.authlistType == authListType)
                {
                    AddTreeItemstoTree();
                    AuthlistCompleted?.Invoke();
                }
                else if (AuthListType.GetSelectedVM == authListType)
                {
                    if (this.backupType == BackupSetType.HypervBackupSet)
                    {
                        if (lstfileitems.Count >= 1)
                        {
                            foreach (var item in lstfileitems)
                            {
                                if (!string.IsNullOrEmpty(item.Name) && item.Name.ToLower().Equals("backup.ini"))
                                {
                                    ServerBackup.Hyperv.HyperVControlViewModel.Instance.HyperVRestoreVM.AuthListSelectedVms.Add(parentPath);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in lstfolderitems)
                            {
                                ServerBackup.Hyperv.HyperVControlViewModel.Instance.HyperVRestoreVM.RootFoldersToQueryVms.Enqueue(item.FullPath);
                            }
                        }
                    }
                    else if (this.backupType == BackupSetType.VMWareBackupSet)
                    {
                        if (lstfileitems.Count >= 1)
                        {
                            foreach (var item in lstfileitems)
                            {
                                if (!string.IsNullOrEmpty(item.Name) && item.Name.ToLower().Equals("backup.ini"))
                                {
                                    ServerBackup.VMWare.VMWareViewModel.Instance.VMwareRestoreVM.AuthListSelectedVms.Add(parentPath);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in lstfolderitems)
                            {
                                ServerBackup.VMWare.VMWareViewModel.Instance.VMwareRestoreVM.RootFoldersToQueryVms.Enqueue(item.FullPath);
                            }
                        }
                    }
                    AuthlistCompleted?.Invoke();
                }
                lstfolderitems?.Clear();
                lstfileitems?.Clear();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.AuthListCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handles one dictionary-shaped entry. It parses the entry into attribute details,
        /// converts the time if needed, and adds a folder or file item. Any non-empty dictionary is
        /// parsed; an empty one is ignored and not counted.
        /// </summary>
        private void m_threadExecute_AuthListOutputReceived(Dictionary<string, string> authlist, bool temp = false)
        {
            Client.Utility.Parser objParser = new Client.Utility.Parser();
            new GlobalOperation();
            AttributeDetails m_attributeDetails = new AttributeDetails();
            m_GlobalOp.OpType = "authlist";
            // A snapshot's entries come in the fname style, as the line form below reads them.
            m_GlobalOp.IsSnapShotRestore = authListType == AuthListType.SnaphotTreeview;
            try
            {
                if (authlist.Count > 0)
                {
                    objParser.XMLParser(m_GlobalOp, authlist, ref m_attributeDetails, "");
                    // The time is parsed with DateTime.Parse, taken as Pacific time, converted to
                    // the local zone and formatted with the invariant culture. For example, 10:00
                    // Pacific shows as 13:00 in a zone three hours ahead. If parsing fails, the
                    // raw text is kept and the error is logged.
                    if (!string.IsNullOrEmpty(m_attributeDetails.fMod_Time) && IsDateConvertionRequired)
                    {
                        try
                        {
                            TimeZoneInfo pacificZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                            // Clearing the cached zone data makes the local zone lookup reflect
                            // the current system setting.
                            TimeZoneInfo.ClearCachedData();
                            TimeZoneInfo localZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                            DateTime localTime = TimeZoneInfo.ConvertTime(DateTime.Parse(m_attributeDetails.fMod_Time), pacificZone, localZone);
                            m_attributeDetails.fMod_Time = localTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            objUtil.Write_UITrace("Error in AuthList.m_threadExecute_AuthListOutputReceived: " + ex.Message.ToString());
                        }
                    }
                    // "D" marks a folder. Its FullPath gets a trailing "/", so with parentPath
                    // "/docs/" a folder "a" becomes "/docs/a/" while a file "a.txt" becomes
                    // "/docs/a.txt".
                    if (m_attributeDetails.frestype == "D")
                    {
                        lstfolderitems.Add(new TreeDetails()
                        {
                            Name = m_attributeDetails.fName,
                            Version = string.Empty,
                            Size = string.Empty,
                            FullPath = parentPath + m_attributeDetails.fName + "/",
                            ResType = TreeDetails.ResourceType.Folder,
                            ModifiedDate = m_attributeDetails.fMod_Time,
                        });
                    }
                    else
                    {
                        lstfileitems.Add(new TreeDetails()
                        {
                            Name = m_attributeDetails.fName,
                            Version = m_attributeDetails.fVersion,
                            FormattedSize = Util.FormatSize(Convert.ToInt64(Util.ConvertToType("int64", m_attributeDetails.fSize))),
                            Size = m_attributeDetails.fSize,
                            FullPath = parentPath + m_attributeDetails.fName,
                            ResType = TreeDetails.ResourceType.File,
                            ModifiedDate = m_attributeDetails.fMod_Time,
                            Wlib = m_attributeDetails.wlib,
                        });
                    }
                    ++itemCount;
                    // For example, 12,000 entries flush at the 5000th and 10,000th, and the
                    // completion handler flushes the last 2000.
                    if (itemCount >= 5000)
                    {
                        itemCount = 0;
                        AddTreeItemstoTree();
                        lstfolderitems?.Clear();
                        lstfileitems?.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.m_threadExecute_AuthListOutputReceived: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handles one text line from the listing. Only a line that starts with "&lt;", ends with
        /// "/&gt;" and is not the items_count summary is parsed and counted; any other line is
        /// ignored. Unlike the dictionary form, it passes parentPath to the parser.
        /// </summary>
        private void m_threadExecute_AuthListOutputReceived(string authlist, bool bNeedDateTimeConversiontoLocal = false)
        {
            Client.Utility.Parser objParser = new Client.Utility.Parser();
            new GlobalOperation();
            AttributeDetails m_attributeDetails = new AttributeDetails();
            m_GlobalOp.OpType = "authlist";
            // The trash flag is set only for trash on an optimized DB on a non-dedup server, the
            // same case that routes trash through the CLU.
            if (authListType == AuthListType.TrashTreeview && objUtil.IsOptimizedDB(CurrentUserData.Username) && !UtilDedup.Instance.IsDedupServer)
            {
                m_GlobalOp.isTrashRestore = true;
            }
            if (authListType == AuthListType.SnaphotTreeview)
            {
                m_GlobalOp.IsSnapShotRestore = true;
            }
            try
            {
                if (authlist.StartsWith("<") && authlist.EndsWith("/>") && !authlist.Contains("<item items_count="))
                {
                    objParser.XMLParser(m_GlobalOp, authlist, ref m_attributeDetails,parentPath);
                    // Same Pacific-to-local conversion as in the dictionary form, applied only on
                    // the REST path.
                    if (!string.IsNullOrEmpty(m_attributeDetails.fMod_Time) && IsDateConvertionRequired)
                    {
                        try
                        {
                            TimeZoneInfo pacificZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                            TimeZoneInfo.ClearCachedData();
                            TimeZoneInfo localZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                            DateTime localTime = TimeZoneInfo.ConvertTime(DateTime.Parse(m_attributeDetails.fMod_Time), pacificZone, localZone);
                            m_attributeDetails.fMod_Time = localTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            objUtil.Write_UITrace("Error in AuthList.m_threadExecute_AuthListOutputReceived: " + ex.Message.ToString());
                        }
                    }
                    if (m_attributeDetails.frestype == "D")
                    {
                        lstfolderitems.Add(new TreeDetails()
                        {
                            Name = m_attributeDetails.fName,
                            Version = string.Empty,
                            Size = string.Empty,
                            FullPath = parentPath + m_attributeDetails.fName + "/",
                            ResType = TreeDetails.ResourceType.Folder,
                            ModifiedDate = m_attributeDetails.fMod_Time,
                        });
                    }
                    else
                    {
                        lstfileitems.Add(new TreeDetails()
                        {
                            Name = m_attributeDetails.fName,
                            Version = m_attributeDetails.fVersion,
                            FormattedSize = Util.FormatSize(Convert.ToInt64(Util.ConvertToType("int64", m_attributeDetails.fSize))),
                            Size = m_attributeDetails.fSize,
                            FullPath = parentPath + m_attributeDetails.fName,
                            ResType = TreeDetails.ResourceType.File,
                            ModifiedDate = m_attributeDetails.fMod_Time,
                            Wlib = m_attributeDetails.wlib,
                        });
                    }
                    ++itemCount;
                    // Same 5000-entry batching as the dictionary form; the counter is shared by
                    // both handlers.
                    if (itemCount >= 5000)
                    {
                        itemCount = 0;
                        AddTreeItemstoTree();
                        lstfolderitems?.Clear();
                        lstfileitems?.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in AuthList.m_threadExecute_AuthListOutputReceived: " + ex.Message.ToString());
            }
        }

        #endregion

       
    }
}
