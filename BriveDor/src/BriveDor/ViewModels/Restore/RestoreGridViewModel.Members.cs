using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDorModels.RestoreModel;
using Client.Utility;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using TreeControls.Tree;

namespace BriveDor.ViewModels.Restore
{
    public delegate void DefaultEventHandler();

    /// <summary>
    /// The state of one restore tree (online, express, local disk image or trash): its tree list,
    /// the listing that fills it, the search results shown in its place, the trash pages, and the
    /// options its context menu offers.
    /// </summary>
    public partial class RestoreGridViewModel : BaseViewModel, ITreeModel
    {
        public event IsRestoreTreeAnyItemIsChecked IsRestoreTreeAnyItemIsCheckedEvent;
        public event IsRestoreTreeLoadComplete IsRestoreTreeLoadCompleted;
        public event GridViewResetHandler GridViewReset;
        public event DefaultEventHandler SelectedItemsListModeified;

        /// <summary>
        /// Listings running per tree type; the tree stops loading when its count is back to 0.
        /// </summary>
        private static readonly Dictionary<AuthListType, int> _subscriptionCountByType = new Dictionary<AuthListType, int>();
        private static readonly object _subscriptionLock = new object();

        private readonly SynchronizationContext uiContext;
        private AuthList authlist;
        private RestoreSearch restoreSearch;
        private bool isReindexApplicable;

        /// <summary>
        /// The tree list the listing fills: the view's, once it hands it over (ITreeModel), else
        /// the model's own.
        /// </summary>
        public TreeList _treeList;

        /// <summary>
        /// Paths checked for restore across listings of this tree (SaveRestoreSet).
        /// </summary>
        public List<string> EnumRstSet = new List<string>();

        public RestoreGridViewModel(AuthListType restoreType, SynchronizationContext uiContext)
        {
            this.uiContext = uiContext ?? SynchronizationContext.Current ?? new SynchronizationContext();
            RestoreType = restoreType;
            AssignTreeviewType(restoreType.ToString());
            SearchResultList = new ObservableCollection<SearchResultModel>();
            SelectedItemsList = new ObservableCollection<SearchResultModel>();
            NonDedupTrashItems = new ObservableCollection<NonDedupFileInfo>();
            NonDedupTrashPages = new List<string> { "0" };
            NonDedupTrashRefIds = new List<string> { "0" };
            SortByColumnName = "name";
            IsAscendingSort = true;
            Istreeenabled = true;
            lock (_subscriptionLock)
            {
                if (!_subscriptionCountByType.ContainsKey(restoreType))
                    _subscriptionCountByType[restoreType] = 0;
            }
            _treeList = new TreeList { Model = this };
            RefreshCommand = new RelayCommand(o => RefreshCommandExecute());
            ContextMenuOpeningCommand = new RelayCommand(o => OnContextMenuOpeningHandler(o is bool && (bool)o));
            SaveRestoreSetCommand = new RelayCommand(o => SaveRestoreSet());
            PreviousVersionCOmmand = new RelayCommand(o => RestoreViewModelService.Instance.RestoreVM.RestoreCommonGrid.ShowVersions(SelectedDetails.FullPath, SelectedMachine == null ? CurrentUserData.DeviceId : SelectedMachine.DeviceID), o => CanPreviousVersionCOmmandExecute());
        }

        #region Properties

        private AuthListType restoreType;
        private string rootNodeName;
        private string restoreFileName;
        private string restoreRootNode;
        private bool isTreeLoading;
        private bool istreeenabled;
        private bool isWaterMarkVisible;
        private string noItemsWatermarkText;
        private bool isSearchGridEnabled;
        private bool isSearchListViewEnabled;
        private bool isSearchInProgress;
        private bool isCircularProgressVisible;
        private bool isAllSearchItemSelected;
        private string contextMenuSearchText;
        private string contextMenuSearchPath;
        private string contextMenuNonDedupRenameText;
        private bool isShareCMVisible;
        private bool isPreviousVersionCMVisible;
        private bool isSearchCMVisible;
        private bool isFolderSizeCMVisible;
        private bool isRefreshCMVisible;
        private bool isReIndexFilesFoldersVisible;
        private bool isRecreateDBVisible;
        private bool isNonDedupRenameToVisible;
        private bool isNonDedupRestoreVersionsVisible;
        private bool getDeviceQuotaVisibilty;
        private bool isLocalRestoreVisibleContext;
        private bool isVersionColumnVisible;
        private bool isDedupTrash;
        private bool isViewTrashClicked;
        private bool isSearchViewClicked;
        private bool isLocalSearchViewClicked;
        private bool isContextMenuRefreshClicked;
        private bool nonDedupTrashGridVisible;
        private bool nonDedupTrashIsPagingVisible;
        private bool isNondedupTrashViewEnabled;
        private bool toggleHeaderCheckboxState;
        private bool isPrevTrashPageEnabled;
        private bool isNextTrashPageEnabled;
        private ObservableCollection<NonDedupFileInfo> nonDedupTrashItems;
        private ObservableCollection<SearchResultModel> searchResultList;

        public AuthListType RestoreType { get { return restoreType; } set { SetProperty(ref restoreType, value); } }
        public string RootNodeName { get { return rootNodeName; } set { SetProperty(ref rootNodeName, value); } }

        /// <summary>
        /// The restore-set file (without ".txt") this tree's checks are kept in.
        /// </summary>
        public string RestoreFileName { get { return restoreFileName; } set { SetProperty(ref restoreFileName, value); } }

        /// <summary>
        /// The folder a search looks in, shown in brackets.
        /// </summary>
        public string RestoreRootNode { get { return restoreRootNode; } set { SetProperty(ref restoreRootNode, value); } }
        public ComboBoxItemDeviceID SelectedMachine { get; set; }
        public bool IsTreeLoading { get { return isTreeLoading; } set { SetProperty(ref isTreeLoading, value); } }
        public bool Istreeenabled { get { return istreeenabled; } set { SetProperty(ref istreeenabled, value); } }
        public bool IsWaterMarkVisible { get { return isWaterMarkVisible; } set { SetProperty(ref isWaterMarkVisible, value); } }
        public string NoItemsWatermarkText { get { return noItemsWatermarkText; } set { SetProperty(ref noItemsWatermarkText, value); } }
        public bool IsSearchGridEnabled { get { return isSearchGridEnabled; } set { SetProperty(ref isSearchGridEnabled, value); } }
        public bool IsSearchListViewEnabled { get { return isSearchListViewEnabled; } set { SetProperty(ref isSearchListViewEnabled, value); } }
        public bool IsSearchInProgress { get { return isSearchInProgress; } set { SetProperty(ref isSearchInProgress, value); } }
        public bool IsCircularProgressVisible { get { return isCircularProgressVisible; } set { SetProperty(ref isCircularProgressVisible, value); } }
        public string ContextMenuSearchText { get { return contextMenuSearchText; } set { SetProperty(ref contextMenuSearchText, value); } }
        public string ContextMenuSearchPath { get { return contextMenuSearchPath; } set { SetProperty(ref contextMenuSearchPath, value); } }
        public string ContextMenuNonDedupRenameText { get { return contextMenuNonDedupRenameText; } set { SetProperty(ref contextMenuNonDedupRenameText, value); } }
        public bool IsShareCMVisible { get { return isShareCMVisible; } set { SetProperty(ref isShareCMVisible, value); } }
        public bool IsPreviousVersionCMVisible { get { return isPreviousVersionCMVisible; } set { SetProperty(ref isPreviousVersionCMVisible, value); } }
        public bool IsSearchCMVisible { get { return isSearchCMVisible; } set { SetProperty(ref isSearchCMVisible, value); } }
        public bool IsFolderSizeCMVisible { get { return isFolderSizeCMVisible; } set { SetProperty(ref isFolderSizeCMVisible, value); } }
        public bool IsRefreshCMVisible { get { return isRefreshCMVisible; } set { SetProperty(ref isRefreshCMVisible, value); } }
        public bool IsReIndexFilesFoldersVisible { get { return isReIndexFilesFoldersVisible; } set { SetProperty(ref isReIndexFilesFoldersVisible, value); } }
        public bool IsRecreateDBVisible { get { return isRecreateDBVisible; } set { SetProperty(ref isRecreateDBVisible, value); } }
        public bool IsNonDedupRenameToVisible { get { return isNonDedupRenameToVisible; } set { SetProperty(ref isNonDedupRenameToVisible, value); } }
        public bool IsNonDedupRestoreVersionsVisible { get { return isNonDedupRestoreVersionsVisible; } set { SetProperty(ref isNonDedupRestoreVersionsVisible, value); } }
        public bool GetDeviceQuotaVisibilty { get { return getDeviceQuotaVisibilty; } set { SetProperty(ref getDeviceQuotaVisibilty, value); } }
        public bool IsLocalRestoreVisibleContext { get { return isLocalRestoreVisibleContext; } set { SetProperty(ref isLocalRestoreVisibleContext, value); } }
        public bool IsVersionColumnVisible { get { return isVersionColumnVisible; } set { SetProperty(ref isVersionColumnVisible, value); } }
        public bool IsDedupTrash { get { return isDedupTrash; } set { SetProperty(ref isDedupTrash, value); } }
        public bool IsViewTrashClicked { get { return isViewTrashClicked; } set { SetProperty(ref isViewTrashClicked, value); } }
        public bool IsSearchViewClicked { get { return isSearchViewClicked; } set { SetProperty(ref isSearchViewClicked, value); } }
        public bool IsLocalSearchViewClicked { get { return isLocalSearchViewClicked; } set { SetProperty(ref isLocalSearchViewClicked, value); } }

        /// <summary>
        /// Set by the tree's Refresh menu; the selected folder is listed again.
        /// </summary>
        public bool IsContextMenuRefreshClicked
        {
            get { return isContextMenuRefreshClicked; }
            set
            {
                SetProperty(ref isContextMenuRefreshClicked, value);
                if (value)
                    RefreshSelectedParent();
            }
        }

        /// <summary>
        /// Column the tree is sorted by ("name", "size", "date modified", "version", or the
        /// column's header text) and the direction.
        /// </summary>
        public string SortByColumnName { get; set; }
        public bool IsAscendingSort { get; set; }

        public ObservableCollection<SearchResultModel> SearchResultList { get { return searchResultList; } set { SetProperty(ref searchResultList, value); } }
        public ObservableCollection<SearchResultModel> SelectedItemsList { get; private set; }

        public bool IsAllSearchItemSelected
        {
            get { return isAllSearchItemSelected; }
            set
            {
                SetProperty(ref isAllSearchItemSelected, value);
                foreach (SearchResultModel item in SearchResultList)
                    item.IsSelected = value;
            }
        }

        public bool NonDedupTrashGridVisible { get { return nonDedupTrashGridVisible; } set { SetProperty(ref nonDedupTrashGridVisible, value); } }
        public bool NonDedupTrashIsPagingVisible { get { return nonDedupTrashIsPagingVisible; } set { SetProperty(ref nonDedupTrashIsPagingVisible, value); } }
        public bool IsNondedupTrashViewEnabled { get { return isNondedupTrashViewEnabled; } set { SetProperty(ref isNondedupTrashViewEnabled, value); } }
        public ObservableCollection<NonDedupFileInfo> NonDedupTrashItems { get { return nonDedupTrashItems; } set { SetProperty(ref nonDedupTrashItems, value); } }

        /// <summary>
        /// Start of each trash page the user has seen (the search's start index) and the last
        /// item's reference of each; "0" is the first page.
        /// </summary>
        public List<string> NonDedupTrashPages { get; set; }
        public List<string> NonDedupTrashRefIds { get; set; }

        /// <summary>
        /// The check box in the trash list's header (select all).
        /// </summary>
        public bool ToggleHeaderCheckboxState { get { return toggleHeaderCheckboxState; } set { SetProperty(ref toggleHeaderCheckboxState, value); } }
        public bool IsPrevTrashPageEnabled { get { return isPrevTrashPageEnabled; } set { SetProperty(ref isPrevTrashPageEnabled, value); } }
        public bool IsNextTrashPageEnabled { get { return isNextTrashPageEnabled; } set { SetProperty(ref isNextTrashPageEnabled, value); } }

        public RelayCommand RefreshCommand { get; private set; }
        public RelayCommand ContextMenuOpeningCommand { get; private set; }
        public RelayCommand SaveRestoreSetCommand { get; private set; }
        public RelayCommand PreviousVersionCOmmand { get; private set; }

        #endregion

        #region Listing

        /// <summary>
        /// Lists the children of a node (the tree's invisible root gets the tree's root row,
        /// RootNodeName, which stands for "/"). The children reach the tree through AuthList.
        /// </summary>
        private void LoadChildren(TreeNode parentNode, TreeList treeList)
        {
            if (parentNode == null || treeList == null)
                return;
            _treeList = treeList;
            if (parentNode.Tag == null)
            {
                uiContext.Send(x => treeList.SetChildren(parentNode, new List<TreeDetails> { new TreeDetails { Name = RootNodeName, FullPath = "/", ResType = TreeDetails.ResourceType.Root } }, false), null);
                if (parentNode.Children.Count > 0)
                    parentNode.Children[0].IsExpanded = true;
                return;
            }
            if (UtilDedup.Instance.IsDedupServer && SelectedMachine == null)
                return;
            IsTreeLoading = true;
            authlist = new AuthList(SelectedMachine, treeList, parentNode, RestoreViewModelService.Instance.SelectedWimVersion);
            authlist.SortRestoreTreeItemsEvent += SortTreeDetails;
            authlist.AuthlistCompleted += AuthlistCompleted;
            authlist.AuthlistCompleted += () => GetChildren(parentNode, treeList, false);
            authlist.TreeClearEventRaise += Authlist_TreeClearEventRaise;
            treeList.TreelistLoaded -= TreelistLoaded;
            treeList.TreelistLoaded += TreelistLoaded;
            if (RestoreType == AuthListType.SnaphotTreeview && RestoreViewModelService.Instance.SnapshotSelectedDate.HasValue)
                authlist.snapShotDetails = new EVSSnapshot(RestoreViewModelService.Instance.SnapshotSelectedDate.Value);
            // RestoreType changes when the screen turns to the snapshot or trash tree.
            lock (_subscriptionLock)
                _subscriptionCountByType[RestoreType] = (_subscriptionCountByType.TryGetValue(RestoreType, out int count) ? count : 0) + 1;
            authlist.GetAuthlistData(RestoreType, parentNode.Tag.ResType == TreeDetails.ResourceType.Root ? "/" : parentNode.Tag.FullPath);
        }

        /// <summary>
        /// Starts over for a device: the tree shows only its root row again.
        /// </summary>
        public void SetDefaultProperties(ComboBoxItemDeviceID device, string path)
        {
            SelectedMachine = device;
            IsWaterMarkVisible = false;
            ContextMenuSearchPath = path;
            if (_treeList != null)
                uiContext.Send(x => _treeList.ClearItems(), null);
        }

        /// <summary>
        /// Leaves search and restores the view's flags for a listing type.
        /// </summary>
        public void ResetProperties(AuthListType restoreType)
        {
            IsSearchGridEnabled = false;
            IsSearchInProgress = false;
            IsCircularProgressVisible = false;
            IsAllSearchItemSelected = false;
            SearchResultList.Clear();
            SelectedItemsList.Clear();
            ContextMenuSearchText = string.Empty;
            IsWaterMarkVisible = false;
            if (restoreType != RestoreType)
                AssignTreeviewType(restoreType.ToString());
        }

        /// <summary>
        /// Lists the whole tree again from its root.
        /// </summary>
        public void RefreshCommandExecute(object o = null)
        {
            UpdateTreeView();
        }

        public async Task ContextMenuRefreshCommandExecute(object o)
        {
            await Task.Run(() => uiContext.Send(x => RefreshSelectedParent(), null));
        }

        #endregion

        #region Context menu

        private TreeDetails SelectedDetails
        {
            get { return _treeList != null && _treeList.SelectedNode != null ? _treeList.SelectedNode.Tag : null; }
        }

        private bool CanContextMenuRefreshCommandExecute()
        {
            TreeDetails details = SelectedDetails;
            return details != null && details.ResType != TreeDetails.ResourceType.File && !IsSearchGridEnabled;
        }

        private bool CanContextMenuSearchCommandExecute()
        {
            TreeDetails details = IsSearchGridEnabled ? null : SelectedDetails;
            ContextMenuSearchPath = details == null ? null : details.FullPath;
            return details != null && details.ResType != TreeDetails.ResourceType.File;
        }

        private bool CanPreviousVersionCOmmandExecute()
        {
            TreeDetails details = SelectedDetails;
            return details != null && details.ResType == TreeDetails.ResourceType.File && RestoreType == AuthListType.OnlineTreeview;
        }

        private bool CanSearchPrevVersionCommandExecute()
        {
            return SelectedItemsList.Count == 1 && !SelectedItemsList[0].IsFolder;
        }

        private bool canGetFolderSizeCommandExecute()
        {
            TreeDetails details = SelectedDetails;
            return details != null && (details.ResType == TreeDetails.ResourceType.Folder || details.ResType == TreeDetails.ResourceType.Drive);
        }

        private bool canGetSearchFolderSizeCommandExecute()
        {
            return SelectedItemsList.Count == 1 && SelectedItemsList[0].IsFolder;
        }

        private bool canReIndexFilesFoldersCommandExecute()
        {
            TreeDetails details = SelectedDetails;
            return isReindexApplicable && details != null && details.ResType != TreeDetails.ResourceType.File;
        }

        #endregion

        #region Search

        /// <summary>
        /// Searches the backup of this tree for searchText under path (from the first page); the
        /// found items replace the tree (SearchResultList).
        /// </summary>
        public void SearchText(string searchText, string path, bool isLocalSearch, bool isWimlibSearch = false)
        {
            IsSearchInProgress = true;
            SearchResultList = new ObservableCollection<SearchResultModel>();
            SelectedItemsList.Clear();
            string searchPath = string.IsNullOrEmpty(path) ? "/" : path.Replace('\\', '/');
            restoreSearch = new RestoreSearch(searchText, searchPath, "0", 0, RestoreType == AuthListType.TrashTreeview, new EVSGlobals(), SearchItemSelected, SearchItemDeSelected)
            {
                IsWimlibSearch = isWimlibSearch,
                SelectedWimVersion = RestoreViewModelService.Instance.SelectedWimVersion,
                ServerRoot = SelectedMachine == null ? null : SelectedMachine.ServerRoot
            };
            Task search = restoreSearch.cont_Search(isLocalSearch || RestoreType == AuthListType.LocalTreeview || isWimlibSearch);
            search.ContinueWith(t => uiContext.Send(x =>
            {
                SearchResultList = restoreSearch.SearchList ?? new ObservableCollection<SearchResultModel>();
                IsSearchInProgress = false;
                IsCircularProgressVisible = false;
                IsWaterMarkVisible = SearchResultList.Count == 0;
            }, null));
        }

        private void SearchItemSelected(SearchResultModel item)
        {
            if (!SelectedItemsList.Contains(item))
                SelectedItemsList.Add(item);
            SelectedItemsListModeified?.Invoke();
        }

        private void SearchItemDeSelected(SearchResultModel item)
        {
            SelectedItemsList.Remove(item);
            SelectedItemsListModeified?.Invoke();
        }

        /// <summary>
        /// Deletes the selected search results from the backup (after confirming, unless the caller
        /// already asked) and takes them out of the results.
        /// </summary>
        public async void DeleteSearchResultSelectedItems(bool isConfirmed = false)
        {
            List<SearchResultModel> selected = SelectedItemsList.ToList();
            if (selected.Count == 0)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("LBL_RESTORE_DELETE_NO_FILES"), PopupType.INFORMATION, WindowType.ERROR);
                return;
            }
            if (!isConfirmed && !BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_DELETESELECTED"), PopupType.WARNING_YES_NO, WindowType.ERROR))
                return;
            IsSearchInProgress = true;
            string error = await new Delete(SelectedMachine, RestoreType).Delete_Function(selected.Select(s => s.Name).ToList(), DeleteType.RestoreDelete);
            IsSearchInProgress = false;
            if (!string.IsNullOrEmpty(error))
            {
                BriveDorMessageBoxForm.Show(error, PopupType.ERROR, WindowType.ERROR);
                return;
            }
            foreach (SearchResultModel item in selected)
            {
                SearchResultList.Remove(item);
                SelectedItemsList.Remove(item);
            }
            SelectedItemsListModeified?.Invoke();
        }

        /// <summary>
        /// Shares the selected search result (or the given one); only files of the account can be
        /// shared.
        /// </summary>
        public void SearchResultShareItem(SearchResultModel item, bool fromContextMenu)
        {
            SearchResultModel shared = item ?? SelectedItemsList.FirstOrDefault();
            if (shared == null || shared.IsFolder)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_FILE_TO_SHARE"), PopupType.INFORMATION, WindowType.Default);
                return;
            }
            ContextMenuSearchPath = shared.Name;
            RestoreViewModelService.Instance.IsShareCommandRaisedExecute();
        }

        #endregion

        #region Delete and trash

        /// <summary>
        /// Paths of the checked items of the tree.
        /// </summary>
        public List<string> GetCheckedItemsToDelete()
        {
            return _treeList == null ? new List<string>() : _treeList.CheckedNodes.Where(n => n.Tag != null && n.Tag.ResType != TreeDetails.ResourceType.Root).Select(n => n.Tag.FullPath).ToList();
        }

        /// <summary>
        /// Deletes the items (the checked ones when null) and takes them out of the tree.
        /// </summary>
        public async void RestoreDeleteSelectedItems(List<string> items)
        {
            List<string> paths = items ?? GetCheckedItemsToDelete();
            if (paths.Count == 0)
                return;
            IsTreeLoading = true;
            string error = await new Delete(SelectedMachine, RestoreType).Delete_Function(paths, RestoreType == AuthListType.TrashTreeview ? DeleteType.TrashDelete : DeleteType.RestoreDelete);
            IsTreeLoading = false;
            if (!string.IsNullOrEmpty(error))
            {
                BriveDorMessageBoxForm.Show(error, PopupType.ERROR, WindowType.ERROR);
                return;
            }
            uiContext.Send(x => _treeList.DeleteCheckedItems(), null);
            IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(_treeList.CheckedNodes.Count > 0);
        }

        /// <summary>
        /// After a trash page was loaded (or items removed): notes where the next page starts
        /// (moveNext), from the last item of this one.
        /// </summary>
        public void UpdateNondedupTrashPages(bool moveNext)
        {
            if (NonDedupTrashItems == null || NonDedupTrashItems.Count == 0)
                return;
            NonDedupFileInfo last = NonDedupTrashItems.Last();
            if (moveNext)
            {
                NonDedupTrashPages.Add(Convert.ToString(Convert.ToInt64(NonDedupTrashPages.Last()) + NonDedupTrashItems.Count));
                NonDedupTrashRefIds.Add(last.RefId ?? "0");
            }
            else
            {
                NonDedupTrashRefIds[NonDedupTrashRefIds.Count - 1] = last.RefId ?? "0";
            }
        }

        /// <summary>
        /// The previous page exists after the first; a next page when this one was full.
        /// </summary>
        public void UpdateEnabledStatusOfNextPreviousButtons()
        {
            IsPrevTrashPageEnabled = NonDedupTrashPages.Count > 1;
            IsNextTrashPageEnabled = NonDedupTrashItems != null && NonDedupTrashItems.Count >= 1000;
        }

        #endregion

        private void Restoreawait(string restoreLocation, bool isRestoreToOrigChecked)
        {
            SaveRestoreSet();
            RestoreViewModelService.Instance.RestoreVM?.RestoreCommonGrid.RestoreNowCommandExecute(null, false, string.Empty);
        }
    }
}
