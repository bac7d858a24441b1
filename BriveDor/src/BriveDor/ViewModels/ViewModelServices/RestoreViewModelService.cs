using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.Utility;
using GarviNix.Utility;
using TreeControls.Tree;

namespace BriveDor.ViewModels.ViewModelServices
{
    /// <summary>
    /// The hub of the restore screen: it holds the restore view model (RestoreVM, set by its
    /// constructor), answers for the tree of each listing (online, express, local disk image,
    /// trash), and passes the restore screen's notices between its parts.
    /// </summary>
    public class RestoreViewModelService : BaseViewModel
    {
        private static readonly object padlock = new object();
        private static RestoreViewModelService instance;

        public static RestoreViewModelService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                            instance = new RestoreViewModelService();
                    }
                }
                return instance;
            }
        }

        private RestoreViewModelService()
        {
            WimVersions = new Dictionary<string, string>();
            WimlibVersionList = new ObservableCollection<string>();
        }

        public delegate void BackButtonHandler(bool isBackButtonClicked);
        public delegate int GetTreeItemsCountHandler(AuthListType type);
        public delegate void HideLHSGridHandler(bool showLHS);
        public delegate void IsAnyItemChecked(bool isChecked);
        public delegate void LocalRestoreMachineSelectionChangedHandler(ComboBoxItemDeviceID localRestoreOptionsSelectedMachine);
        public delegate void RaiseExpandProgressHandler(bool expand);
        public delegate void SearchDeleteFromContextMenu();
        public delegate void ShowProgressMainGridHandler(bool showProgress);
        public delegate void RestoreMessageHandler(string message, bool visible);
        public delegate void DefaultHandler();

        public event BackButtonHandler BackButtonClickEvent;
        public event GetTreeItemsCountHandler GetTreeItemsCountEvent;
        public event HideLHSGridHandler HideLHSGrid;
        public event IsAnyItemChecked IsAnyItemCheckedEventRaised;
        public event LocalRestoreMachineSelectionChangedHandler LocalRestoreMachineSelectionChangedEvent;
        public event RaiseExpandProgressHandler ExpandProgress;
        public event SearchDeleteFromContextMenu SearchDeleteContext;
        public event ShowProgressMainGridHandler ShowProgressMainGrid;
        public event RestoreMessageHandler RestoreMessageEvent;
        public event IsAnyItemChecked IsTreeServerDeleteCompleted;
        public event DefaultHandler IsShareCommandRaised;

        public RestoreViewModel RestoreVM { get; set; }

        /// <summary>
        /// The date picked in the snapshot view; listings and searches then show the account as
        /// it was at that date.
        /// </summary>
        public DateTime? SnapshotSelectedDate { get; set; }

        /// <summary>
        /// The local image versions, by the backup time shown (to their UTC ticks).
        /// </summary>
        public Dictionary<string, string> WimVersions { get; private set; }
        public ObservableCollection<string> WimlibVersionList { get; set; }
        public string SelectedWimVersion { get; set; }
        public object SelectedWimRestoreOption { get; set; }
        public bool IsVersionUIVisible { get; set; }

        private ComboBoxItemDeviceID localRestoreOptionsSelectedMachine;

        public ComboBoxItemDeviceID LocalRestoreOptionsSelectedMachine
        {
            get { return localRestoreOptionsSelectedMachine; }
            set
            {
                localRestoreOptionsSelectedMachine = value;
                LocalRestoreMachineSelectionChangedEvent?.Invoke(value);
            }
        }

        private bool isRestoreBackButtonClicked;

        public bool IsRestoreBackButtonClicked
        {
            get { return isRestoreBackButtonClicked; }
            set
            {
                isRestoreBackButtonClicked = value;
                BackButtonClickEvent?.Invoke(value);
            }
        }

        private bool isLHSGridVisible = true;

        public bool IsLHSGridVisible
        {
            get { return isLHSGridVisible; }
            set
            {
                isLHSGridVisible = value;
                HideLHSGrid?.Invoke(value);
            }
        }

        /// <summary>
        /// The tree view model that shows a listing.
        /// </summary>
        public RestoreGridViewModel GetTreeViewModel(AuthListType type)
        {
            if (RestoreVM == null)
                return null;
            switch (type)
            {
                case AuthListType.OnlineTreeview:
                    return RestoreVM.RestoreOnlineTreeVM;
                case AuthListType.LocalTreeview:
                    return RestoreVM.RestoreExpressTreeVM;
                case AuthListType.WimlibLocalTreeview:
                    return RestoreVM.RestoreWimlibLocalTreeVM;
                default:
                    return RestoreVM.RestoreTreeVM;
            }
        }

        /// <summary>
        /// The paths checked in the listing's tree (what a restore of that listing takes).
        /// </summary>
        public List<string> GetRestroreList(AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            if (tree == null)
                return new List<string>();
            return GetCheckedItems(type).Select(n => n.Tag.FullPath).ToList();
        }

        public ICollection<TreeNode> GetCheckedItems(AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            return tree == null || tree._treeList == null ? new List<TreeNode>() : tree._treeList.CheckedNodes;
        }

        public int GetCheckedItesmCount(AuthListType type, Util util)
        {
            try
            {
                // The trash of a non-dedup account is a list (NonDedupFileInfo), not the tree.
                RestoreDedupTrashHeaderVM trash = RestoreVM == null ? null : RestoreVM.RestoreTrashHeaderVM;
                if (type == AuthListType.TrashTreeview && trash != null && trash.IsNonDedupNonOptimisedDB && trash.NonDedupFileInfo != null)
                    return trash.NonDedupFileInfo.CheckedItems == null ? 0 : trash.NonDedupFileInfo.CheckedItems.Count;
                return GetCheckedItems(type).Count;
            }
            catch (Exception ex)
            {
                util.Write_UITrace("Error in RestoreViewModelService.GetCheckedItesmCount: " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Takes the checked items out of the listing's tree (after they were deleted).
        /// </summary>
        public void DeleteCheckedItems(AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            if (tree != null && tree._treeList != null)
                tree._treeList.DeleteCheckedItems();
        }

        public bool GetTreeLoading(AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            return tree != null && tree.IsTreeLoading;
        }

        public void SetTreeLoading(AuthListType type, bool isLoading)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            if (tree != null)
                tree.IsTreeLoading = isLoading;
        }

        public void setTreeViewEnable(bool isEnabled, AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            if (tree != null)
                tree.Istreeenabled = isEnabled;
        }

        /// <summary>
        /// Lists the listing of the current restore source again.
        /// </summary>
        public void RefreshTreeViewExecute()
        {
            RestoreVM?.RestoreCommonHeaderVM.RefreshCommandExecute(null, false);
        }

        /// <summary>
        /// Lists the listing again (the snapshot view after its date changed).
        /// </summary>
        public void UpdateRestoreTree(AuthListType type)
        {
            RestoreGridViewModel tree = GetTreeViewModel(type);
            if (tree != null)
                tree.UpdateTreeView();
        }

        public int GetTreeItemsCount(AuthListType type)
        {
            return GetTreeItemsCountEvent != null ? GetTreeItemsCountEvent(type) : 0;
        }

        public void SetItemChecked(bool isChecked)
        {
            IsAnyItemCheckedEventRaised?.Invoke(isChecked);
        }

        public void RestoreMessageEventExecute(string message, bool visible)
        {
            RestoreMessageEvent?.Invoke(message, visible);
        }

        public void IsTreeServerDeleteCompletedExecute(bool isDeleted)
        {
            IsTreeServerDeleteCompleted?.Invoke(isDeleted);
        }

        public void IsShareCommandRaisedExecute()
        {
            IsShareCommandRaised?.Invoke();
        }

        public void SearchDeleteFromContext()
        {
            SearchDeleteContext?.Invoke();
        }

        public void ShowProgressGrid(bool showProgress)
        {
            ShowProgressMainGrid?.Invoke(showProgress);
        }

        public void RaiseExpandProgress(bool expand)
        {
            ExpandProgress?.Invoke(expand);
        }

        /// <summary>
        /// Writes the terminate file of a running operation (content "3" asks it to stop) in the
        /// shared data folder.
        /// </summary>
        public void WriteTerminateFile(string fileName, string content)
        {
            new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName).WriteintoUTF8file(CurrentUserData.AppPath, fileName, content, true);
        }
    }
}
