/*
 * Drives a restore tree view: it sets which context-menu entries are visible for the selected node
 * or search result, loads child nodes and re-checks the ones listed in a saved restore-set text
 * file, and writes the checked paths back to one of several restore-set files. RestoreType is set
 * by AssignTreeviewType from a view name. It picks the root label, the restore-set file name and
 * many visibility branches. It is also compared with the shared ViewModelService authlistType, so
 * that only the active tree instance reacts to shared events. UpdateTreeView resets the tree and
 * reloads it from the root through GetChildren. AuthlistCompleted later decrements a per-type
 * subscription counter under a lock, clears the loading state when the counter reaches zero and
 * may check the root. In OnContextMenuOpeningHandler later assignments override earlier ones, so
 * the order of its blocks decides the final flags.
 */
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDorModels.RestoreModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TreeControls.Tree;
using ToolTip = System.Windows.Controls.ToolTip;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreGridViewModel : BaseViewModel, ITreeModel
    {
        /// <summary>
        /// isContxtSearchMenu is true when the menu opened on a search result, where no tree
        /// selection is needed. Flags that a path does not assign keep whatever value they had from
        /// the previous opening.
        /// </summary>
        private void OnContextMenuOpeningHandler(bool isContxtSearchMenu)
        {
            //Handles context menu options visibility in restore tree view

            ContextMenuSearchText = "";
            // Several tree instances share the service. Only the one whose RestoreType matches the
            // active list type updates its flags; the others return after just clearing the search
            // text.
            if (ViewModelService.Instance.authlistType != RestoreType)
            {
                return;
            }
            TreeDetails treeDetails = null;
            if (_treeList.SelectedNode != null)
            {
                treeDetails = _treeList.SelectedNode.Tag;
            }
            // A tree menu needs a selected node. A search menu continues with treeDetails possibly
            // null, so every later use outside the tree-only branch checks it for null.
            if (!isContxtSearchMenu)
                if (treeDetails == null)
                {
                    return;
                }
            //Further validations if item is selected

            bool isNotDedupserver = !UtilDedup.Instance.IsDedupServer;

            // isNotDedupserver is negated again here, so device quota shows only on a dedup
            // server, only for a selected folder, and only in the online, local or Wimlib local
            // tree.
            GetDeviceQuotaVisibilty = (!isNotDedupserver && treeDetails != null &&
                                       treeDetails.ResType == TreeDetails.ResourceType.Folder &&
                                      (RestoreType == AuthListType.OnlineTreeview || RestoreType == AuthListType.LocalTreeview || RestoreType == AuthListType.WimlibLocalTreeview));
            IsRefreshCMVisible = (CanContextMenuRefreshCommandExecute());
            // Refresh and re-index visibility come from their CanExecute checks. Re-index is
            // overridden below for files (off) and for the "My Device" node (on).
            IsReIndexFilesFoldersVisible = canReIndexFilesFoldersCommandExecute();
            //if selected tree is local backup, then remove both share context menu options.
            if ((AuthListType.LocalTreeview == ViewModelService.Instance.authlistType)
                || (AuthListType.WimlibLocalTreeview == ViewModelService.Instance.authlistType))
            {
                IsShareCMVisible = false;
            }
            else if (treeDetails != null && isContxtSearchMenu == false && treeDetails.Name == "My account" && UtilDedup.Instance.IsDedupServer)
            {
                // The account root on a dedup server never offers share from the tree menu.
                IsShareCMVisible = false;
            }
            else
            {
                // For tree menus, share is set to true only for the online tree; other tree types
                // keep the previous value here. Search menus always start with share on, and later
                // blocks may turn it off.
                if (!isContxtSearchMenu)
                {
                    //share & file version option need to be enabled only for Restore online
                    if (RestoreType == AuthListType.OnlineTreeview)
                        IsShareCMVisible = true;
                }
                else
                {
                    //In Search, Handles Content Share for Trash and online Restore
                    IsShareCMVisible = true;
                }
            }
            // The Recreate DB option applies only to the "My account" node of a non-rsync user.
            // Any other node, or an rsync user, sets it false. When the profile value is not "1",
            // the flag is left as it was rather than reset.
            if (treeDetails != null && treeDetails.Name == "My account" && UserDetails.GetUserDetailsObj().bIsRsyncUser == false)
            {
                Client.Utility.GlobalOperation objOperation = new Client.Utility.GlobalOperation();
                string sRecreateDBVisibility = string.Empty;
                // The path is the app path, IBCOMMON and the username folder with a trailing
                // separator. The value arrives by ref into a string that starts empty.
                ObjUtil.ReadUserProfile(objOperation.sAppPath + IBCOMMON + "\\" + objOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RecreateDB", ref sRecreateDBVisibility);
                if (sRecreateDBVisibility.Equals("1"))
                {
                    IsRecreateDBVisible = true;
                }
            }
            else
                IsRecreateDBVisible = false;

            if (!isContxtSearchMenu)
            {
                IsPreviousVersionCMVisible = CanPreviousVersionCOmmandExecute();
                // Folder size is not evaluated for trash, so there the flag keeps its earlier
                // value.
                if (RestoreType != AuthListType.TrashTreeview)
                {
                    IsFolderSizeCMVisible = (canGetFolderSizeCommandExecute());
                }


                // Reads the selection again. The guard above already returned for a null tree-menu
                // selection, so this keeps treeDetails in step with the current node.
                if (_treeList.SelectedNode != null)
                {
                    treeDetails = _treeList.SelectedNode.Tag;
                }
                else
                {
                    return;
                }
                // The rename box starts with the node's current name.
                ContextMenuNonDedupRenameText = treeDetails.Name;
                // For files, rename visibility is assigned several times and the last matching
                // step wins. First come the dedup, trash-with-optimized-DB and local rules. Next,
                // application values 2 or 3 or the local list type force it off. Finally the
                // "backup_nightly" name test decides.
                if (treeDetails.ResType == TreeDetails.ResourceType.File)
                {
                    if (!UtilDedup.Instance.IsDedupServer)
                    {
                        if (((AuthListType.TrashTreeview == ViewModelService.Instance.authlistType) && UserDetails.IsOptimizedDB) || (RestoreType == AuthListType.WimlibLocalTreeview) || (RestoreType == AuthListType.LocalTreeview))
                        {
                            IsNonDedupRenameToVisible = false;
                        }
                        else
                        {
                            IsNonDedupRenameToVisible = true;
                        }
                    }
                    else
                    {
                        IsNonDedupRenameToVisible = false;
                    }
                    IsNonDedupRestoreVersionsVisible = false;
                    IsReIndexFilesFoldersVisible = false;
                    //If Express backup user, do not allow to rename files/folders.
                    if ((UserDetails.IDRIVEAPPLICATION == 2) || (UserDetails.IDRIVEAPPLICATION == 3) || (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview))
                    {
                        IsNonDedupRenameToVisible = false;
                    }
                    else if (!UtilDedup.Instance.IsDedupServer)
                    {
                        if (((AuthListType.TrashTreeview == ViewModelService.Instance.authlistType) && UserDetails.IsOptimizedDB) || (RestoreType == AuthListType.WimlibLocalTreeview) || (RestoreType == AuthListType.LocalTreeview))
                        {
                            IsNonDedupRenameToVisible = false;
                        }
                        else
                        {
                            IsNonDedupRenameToVisible = true;
                        }
                    }
                    // This is a case-insensitive substring test: an IndexOf result other than -1
                    // means the name contains "backup_nightly". For example,
                    // "Backup_Nightly_01.zip" hides rename. Any other file name on a non-dedup,
                    // non-local tree sets rename back to true, and that takes precedence over the
                    // earlier steps.
                    if (!(treeDetails.Name.ToLowerInvariant().IndexOf("backup_nightly", 0) == -1))
                    {
                        IsNonDedupRenameToVisible = false;
                    }
                    else
                    {
                        if (!UtilDedup.Instance.IsDedupServer && RestoreType != AuthListType.WimlibLocalTreeview && RestoreType != AuthListType.LocalTreeview)
                        {
                            IsNonDedupRenameToVisible = true;
                        }
                    }
                    // Files in the local, Wimlib local and trash lists never offer previous
                    // versions.
                    if (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview || ViewModelService.Instance.authlistType == AuthListType.WimlibLocalTreeview || ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                    {
                        IsPreviousVersionCMVisible = false;
                    }
                }
                else
                {
                    //Check if selected item is Account root node, Device(s) root node or individual file backup set(s)?
                    if (treeDetails.Name == "My account")
                    {
                        // The account root can be neither renamed nor version-restored.
                        IsNonDedupRenameToVisible = false;
                        IsNonDedupRestoreVersionsVisible = false;
                    }
                    else
                    {
                        // The "My Device" root turns re-index on and hides rename and
                        // restore-versions.
                        if (treeDetails.Name == "My Device")
                        {
                            IsNonDedupRenameToVisible = false;
                            IsReIndexFilesFoldersVisible = true;
                            IsNonDedupRestoreVersionsVisible = false;
                        }
                        else if ((treeDetails.Name.ToLowerInvariant() != "encrypted_data") && (treeDetails.Name.ToLowerInvariant().IndexOf("backup_nightly", 0) == -1))
                        {
                            // Other drives and folders can be renamed unless the name equals
                            // "encrypted_data" in any case or contains "backup_nightly".
                            IsNonDedupRenameToVisible = true;
                        }
                        else
                        {
                            IsNonDedupRenameToVisible = false;
                        }

                        // Share is turned off for any name containing "encrypted_data". This
                        // happens only if share was visible at this point.
                        if (IsShareCMVisible && treeDetails.Name.ToLowerInvariant().IndexOf("encrypted_data", 0) != -1)
                        {
                            IsShareCMVisible = false;
                        }
                        // Restore-versions is hidden for rsync users and for the local and trash
                        // lists. Otherwise it shows only when not on a dedup server.
                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser || ViewModelService.Instance.authlistType == AuthListType.LocalTreeview || ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                        {
                            IsNonDedupRestoreVersionsVisible = false;
                        }
                        else
                        {
                            IsNonDedupRestoreVersionsVisible = !(UtilDedup.Instance.IsDedupServer);
                        }
                    }

                    // This block replaces the name-based rename value set just above for non-file
                    // nodes. The local lists hide rename and versions. A non-dedup server shows
                    // rename unless the node is in trash with an optimized DB. A dedup server
                    // hides rename.
                    if (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview || ViewModelService.Instance.authlistType == AuthListType.WimlibLocalTreeview)
                    {
                        IsNonDedupRenameToVisible = false;
                        IsNonDedupRestoreVersionsVisible = false;
                    }
                    else if (!UtilDedup.Instance.IsDedupServer)
                    {
                        if ((ViewModelService.Instance.authlistType == AuthListType.TrashTreeview) && UserDetails.IsOptimizedDB)
                        {
                            IsNonDedupRenameToVisible = false;
                        }
                        else
                        {
                            IsNonDedupRenameToVisible = true;
                        }
                    }
                    else
                    {
                        IsNonDedupRenameToVisible = false;
                    }
                }


                // Drives and folders show previous versions only while the search grid is on. In
                // that case, and for files, the local, Wimlib and trash lists still hide it, and
                // the online tree asks CanPreviousVersionCOmmandExecute.
                if ((treeDetails.ResType == TreeDetails.ResourceType.Drive || treeDetails.ResType == TreeDetails.ResourceType.Folder) && !IsSearchGridEnabled)
                {
                    IsPreviousVersionCMVisible = false;
                }
                else
                {
                    if (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview || ViewModelService.Instance.authlistType == AuthListType.WimlibLocalTreeview || ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                    {
                        IsPreviousVersionCMVisible = false;
                    }
                    else
                    {
                        IsPreviousVersionCMVisible = CanPreviousVersionCOmmandExecute();
                    }
                }


                // Final override for tree menus: a folder, or any item in the trash list, loses
                // rename, restore-versions and share whatever the earlier steps decided.
                if (treeDetails.ResType == TreeDetails.ResourceType.Folder || ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                {
                    IsNonDedupRenameToVisible = false;
                    IsNonDedupRestoreVersionsVisible = false;
                    IsShareCMVisible = false;
                }
            }
            else if (isContxtSearchMenu)
            {
                //context menu for Search result items. Folder size is allowed only for directory
                IsFolderSizeCMVisible = canGetSearchFolderSizeCommandExecute();
                // Search results start with previous versions off. They get them back only outside
                // the local, Wimlib local and trash lists, through the search-specific CanExecute.
                IsPreviousVersionCMVisible = false;
                if (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview || ViewModelService.Instance.authlistType == AuthListType.WimlibLocalTreeview || ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                {
                    IsPreviousVersionCMVisible = false;
                    // Within those list types, share is hidden here only for the local-tree
                    // instance.
                    if (RestoreType == AuthListType.LocalTreeview)
                    {
                        IsShareCMVisible = false;
                    }
                }
                else
                {
                    IsPreviousVersionCMVisible = CanSearchPrevVersionCommandExecute();
                }
                if (ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                {
                    // In the trash list, search results offer share only in the online-tree
                    // instance. isContxtSearchMenu is always true inside this branch.
                    if (isContxtSearchMenu && RestoreType == AuthListType.OnlineTreeview)
                    {
                        IsShareCMVisible = true;
                    }
                    else
                    {
                        IsShareCMVisible = false;
                    }
                }
            }

            // The trash and snapshot lists never offer search, and the early return skips its
            // CanExecute check.
            if (ViewModelService.Instance.authlistType == AuthListType.TrashTreeview || ViewModelService.Instance.authlistType == AuthListType.SnaphotTreeview)
            {
                IsSearchCMVisible = false;
                return;
            }
            IsSearchCMVisible = CanContextMenuSearchCommandExecute();
        }
        /// <summary>
        /// This is the ITreeModel child loader. When allowAddElement is true, LoadChildren fills
        /// the node first. Then, for the active tree only, checkmarks are restored from the saved
        /// restore-set file. Exceptions are logged to the UI trace and not rethrown.
        /// </summary>
        public async void GetChildren(Object parent, TreeList treeList, bool allowAddElement)
        {
            try
            {
                if (allowAddElement)
                    LoadChildren(parent as TreeNode, treeList);
                string Restoreset;
                bool bRestoresetExists;
                StringBuilder builder = new StringBuilder();
                List<TreeNode> CheckedNode = new List<TreeNode>();

                // Only the instance matching the active list type restores checks, so hidden trees
                // do not read another tree's file.
                if (parent != null && ViewModelService.Instance.authlistType == RestoreType)
                { //Parent note is not null, Reuse checked nodes...
                    // If the whole tree was checked, expanding a node unchecks something so that
                    // single checks can be restored from the file. Names in listDisplayedOs are
                    // compared in lowercase. If the parent's name is in the list, the root is
                    // unchecked. If neither the parent's nor the grandparent's name is in the
                    // list, the root is unchecked. If the grandparent's name is in the list, or
                    // there is no grandparent, only the parent is unchecked.
                    if (treeList.Root.IsChecked == true && parent is TreeNode)
                    {
                        List<string> listDisplayedOs = new List<string>();
                        listDisplayedOs.Add("windows");
                        listDisplayedOs.Add("linux");
                        listDisplayedOs.Add("database");
                        listDisplayedOs.Add("esx");
                        listDisplayedOs.Add("exchange database");
                        if (!listDisplayedOs.Contains((parent as TreeNode).Tag.Name.ToLower()))
                        {
                            var parentNode = parent as TreeNode;
                            if (parentNode.ParentNode != null && !listDisplayedOs.Contains(parentNode.ParentNode.Tag.Name.ToLower()))
                            {
                                treeList.Root.IsChecked = false;
                            }
                            else
                            {
                                (parent as TreeNode).IsChecked = false;
                            }
                        }
                        else
                        {
                            treeList.Root.IsChecked = false;
                        }
                    }

                    // A parent that is fully checked (true) skips the file; only unchecked or
                    // partially checked parents get their children re-checked.
                    if ((parent as TreeNode).IsChecked != true)
                    {
                        // The file is AppPath\IBCOMMON\Username\RestoreFileName.txt. It is read as
                        // UTF-16 (Encoding.Unicode), the same encoding SaveRestoreSet writes with.
                        Restoreset = Path.Combine(CurrentUserData.AppPath, ObjUtil.IBCOMMON, CurrentUserData.Username, RestoreFileName + ".txt");
                        bRestoresetExists = File.Exists(Restoreset);
                        if (bRestoresetExists)
                        {
                            using (StreamReader reader = new StreamReader(Restoreset, System.Text.Encoding.Unicode))
                            {
                                string restoreSetFileContent = reader.ReadToEnd();
                                TreeNode tnParent = (TreeNode)parent;

                                foreach (TreeNode node in tnParent.Children)
                                {
                                    // A match needs the path followed by a newline, so a child
                                    // "C:\a" does not match a saved line "C:\ab". The second form
                                    // replaces the last character of FullPath with the platform
                                    // separator, so a saved line ending in '\' still matches a
                                    // path that ends in another character.
                                    if (restoreSetFileContent.Contains(node.Tag.FullPath + System.Environment.NewLine) || restoreSetFileContent.Contains(node.Tag.FullPath.Remove(node.Tag.FullPath.Length - 1) + Path.DirectorySeparatorChar + System.Environment.NewLine))
                                    {
                                        node.IsChecked = true;
                                    }
                                }
                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.GetChildren: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The loaded event from the tree control ends the instance loading indicator.
        /// </summary>
        private void TreelistLoaded(object sender, EventArgs e)
        {
            IsTreeLoading = false;
        }


        #region NewTree Implementation
        /// <summary>
        /// uiContext.Send runs the clear on the UI context and blocks until it finishes, so the
        /// items are gone before the raising thread continues.
        /// </summary>
        private void Authlist_TreeClearEventRaise()
        {
            uiContext.Send(x => { _treeList.ClearItems(); }, null);
        }
        /// <summary>
        /// Always reports unchecked; earlier checks are instead restored by GetChildren from the
        /// restore-set file.
        /// </summary>
        public bool? IsItemPreviouslyChecked(string nodeLocation)
        {
            return false;
        }
        /// <summary>
        /// Tells listeners whether _treeList holds any checked node at all, based on its
        /// CheckedNodes count.
        /// </summary>
        public async void GetCheckedItem(TreeNode treeNode, TreeList treeList)
        {
            if (_treeList.CheckedNodes.Count > 0)
            {
                IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(true);
            }
            else
            {
                IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(false);
            }
        }

        /// <summary>
        /// EnumRstSet gains the full path of every checked node and is emptied only when no node is
        /// checked. A path added by an earlier call therefore stays while any other node remains
        /// checked. Errors are logged, not rethrown.
        /// </summary>
        public void SaveRestoreSet()
        {
            EVSGlobals EvsGlobal = new EVSGlobals();
            Client.Utility.GlobalOperation ObjOperation = new Client.Utility.GlobalOperation();
            try
            {
                if (_treeList.CheckedNodes.Count == 0)
                    EnumRstSet.Clear();

                foreach (TreeNode treeNode in _treeList.CheckedNodes)
                {
                    if (!EnumRstSet.Contains(treeNode.Tag.FullPath))
                    {
                        EnumRstSet.Add(treeNode.Tag.FullPath);
                    }
                }

                StringBuilder RestoreSet = new StringBuilder();
                string SelectedItem = "";
                // Distinct keeps the first-seen order, so the file lists paths in the order they
                // were added.
                EnumRstSet = EnumRstSet.Distinct().ToList();
                foreach (string RestorePath in EnumRstSet)
                {
                    // For application values 2 or 3, or the local tree, backslashes become forward
                    // slashes: "C:\Docs\a.txt" is written as "C:/Docs/a.txt". Every path ends with
                    // Environment.NewLine, which GetChildren's matching relies on.
                    if ((UserDetails.IDRIVEAPPLICATION == 2) || (UserDetails.IDRIVEAPPLICATION == 3) || (RestoreType.Equals(AuthListType.LocalTreeview)))
                    {
                        SelectedItem = RestorePath.Replace('\\', '/');
                    }
                    else
                    {
                        SelectedItem = RestorePath;
                    }
                    RestoreSet.Append(SelectedItem + Environment.NewLine);
                }

                // Makes sure the per-user folder exists before any file is written into it.
                if (!Directory.Exists(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername))
                {
                    Directory.CreateDirectory(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername);
                }
                // On a non-dedup server both flags simply mean "not the local tree". On a dedup
                // server the first also excludes trash and the second excludes snapshot. Both true
                // selects the file named by the RestoresetFileName resource. For example,
                // non-dedup trash uses the resource-named file, the local tree on either server
                // type uses LocalRestoreSet.txt, and dedup trash or snapshot uses
                // ListViewRestoreSet.txt.
                var isNotTrashOrSnapShot = UtilDedup.Instance.IsDedupServer
                    ? !RestoreType.Equals(AuthListType.LocalTreeview) && !RestoreType.Equals(AuthListType.TrashTreeview)
                    : !RestoreType.Equals(AuthListType.LocalTreeview);
                bool isNotTrashOrSnapShotLocal =
                    UtilDedup.Instance.IsDedupServer
                        ? !RestoreType.Equals(AuthListType.LocalTreeview) && !RestoreType.Equals(AuthListType.SnaphotTreeview)
                        : !RestoreType.Equals(AuthListType.LocalTreeview);
                if (isNotTrashOrSnapShot && isNotTrashOrSnapShotLocal )
                {
                    // The old file is deleted, then the new text is written as UTF-16 through
                    // SecureFile.
                    Util.Delete(false, ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\" + ResourceDictionary.Resources.GetResource("RestoresetFileName"));
                    SecureFile.WriteAllText(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\" + ResourceDictionary.Resources.GetResource("RestoresetFileName"), RestoreSet.ToString(), Encoding.Unicode);
                }
                else
                {
                    if (!(UtilDedup.Instance.IsDedupServer && !RestoreType.Equals(AuthListType.LocalTreeview) && (RestoreType.Equals(AuthListType.TrashTreeview) || RestoreType.Equals(AuthListType.SnaphotTreeview))))
                    {
                        Util.Delete(false, ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\LocalRestoreSet.txt");
                        SecureFile.WriteAllText(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\LocalRestoreSet.txt", RestoreSet.ToString(), Encoding.Unicode);
                    }
                    else
                    {
                        // ListViewRestoreSet.txt is deleted only when it exists, then rewritten.
                        if (File.Exists(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\ListViewRestoreSet.txt"))
                        {
                            Util.Delete(false, ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\ListViewRestoreSet.txt");
                        }
                        SecureFile.WriteAllText(ObjOperation.sAppPath + "\\" + ObjUtil.IBCOMMON + "\\" + ObjOperation.sUsername + "\\ListViewRestoreSet.txt", RestoreSet.ToString(), Encoding.Unicode);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.SaveRestoreSet: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs when a listing finishes. Each completion decrements this type's counter under
        /// _subscriptionLock. The loading flags clear only when the counter reaches zero or below,
        /// and a negative value is reset to 0 so that extra completions do not carry over.
        /// </summary>
        private void AuthlistCompleted()
        {
            try
            {
                lock (_subscriptionLock)
                    _subscriptionCountByType[RestoreType]--;

                int fileCount = 0;
                // Counts top-level Folder-type items; more than one triggers a full
                // RefreshCommandExecute.
                foreach (TreeNode treenode in _treeList.Items)
                {
                    if (treenode.Tag.ResType == TreeDetails.ResourceType.Folder)
                    {
                        fileCount++;
                    }
                }

                if (fileCount > 1)
                {
                    fileCount = 0;
                    RefreshCommandExecute();
                }

                lock (_subscriptionLock)
                {
                    if (_subscriptionCountByType[RestoreType] <= 0)
                    {
                        _subscriptionCountByType[RestoreType] = 0;
                        IsTreeLoading = false;
                        RestoreViewModelService.Instance.RestoreVM.IsLoading = false;
                    }
                }

                // Checks the online tree's root when no top-level non-folder item is unchecked or
                // partially checked. Top-level folders that are not checked do not block this. It
                // also needs more than one item, so a tree holding only one entry is never
                // auto-checked.
                if (ViewModelService.Instance.authlistType == AuthListType.OnlineTreeview)
                {
                    bool isAllItemChecked = true;
                    foreach (TreeNode treenode in RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM._treeList.Items)
                    {
                        if (treenode.IsChecked != false && treenode.IsChecked != null)
                        {
                            continue;
                        }
                        if (treenode.Tag.ResType != TreeDetails.ResourceType.Folder)
                        {
                            isAllItemChecked = false;
                            break;
                        }
                    }
                    if (isAllItemChecked && RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM._treeList.Items.Count > 1)
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM._treeList.Root.IsChecked = true;
                    }
                }
                // Same rule for the local list, applied to the express tree view model held by
                // RestoreViewModelService.
                if (ViewModelService.Instance.authlistType == AuthListType.LocalTreeview)
                {
                    bool isAllItemChecked = true;
                    foreach (TreeNode treenode in RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM._treeList.Items)
                    {
                        if (treenode.IsChecked != false && treenode.IsChecked != null)
                        {
                            continue;
                        }
                        if (treenode.Tag.ResType != TreeDetails.ResourceType.Folder)
                        {
                            isAllItemChecked = false;
                            break;
                        }
                    }
                    if (isAllItemChecked && RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM._treeList.Items.Count > 1)
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM._treeList.Root.IsChecked = true;
                    }
                }
                // Same rule for the Wimlib local tree view model.
                if (ViewModelService.Instance.authlistType == AuthListType.WimlibLocalTreeview)
                {
                    bool isAllItemChecked = true;
                    foreach (TreeNode treenode in RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM._treeList.Items)
                    {
                        if (treenode.IsChecked != false && treenode.IsChecked != null)
                        {
                            continue;
                        }
                        if (treenode.Tag.ResType != TreeDetails.ResourceType.Folder)
                        {
                            isAllItemChecked = false;
                            break;
                        }
                    }
                    if (isAllItemChecked && RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM._treeList.Items.Count > 1)
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM._treeList.Root.IsChecked = true;
                    }
                }

                if (_treeList.Items.Count == 1)
                {
                    // The watermark shows when the tree holds exactly one item, and is hidden
                    // otherwise.
                    IsWaterMarkVisible = true;
                }
                else
                {
                    IsWaterMarkVisible = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.AuthlistCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Drives and folders are expandable. A parent that is not TreeDetails makes the cast null,
        /// and the resulting exception is logged and gives false.
        /// </summary>
        public bool HasChildren(object parent)
        {
            try
            {
                var val = (parent as TreeDetails).ResType;
                return val == TreeDetails.ResourceType.Drive || val == TreeDetails.ResourceType.Folder;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.HasChildren: " + ex.Message.ToString());
            }
            return false;
        }

        public bool IsNodeExpanded()
        {
            // Nodes always start collapsed.
            return false;
        }

        /// <summary>
        /// Reloads the selected drive or folder; files are skipped. A partially checked (null) node
        /// is set to false. An expanded node loses its children by index from the end, so removals
        /// do not shift the remaining indexes. A collapsed node is cleared at once. GetChildren
        /// then reloads it and re-applies checks from the file.
        /// </summary>
        private void RefreshSelectedParent()
        {
            try
            {
                TreeNode treeNode = _treeList.SelectedItem as TreeNode;
                if (treeNode.Tag.ResType != TreeDetails.ResourceType.File)
                {
                    if (treeNode.IsChecked != true)
                    {
                        treeNode.IsChecked = false;
                    }
                    if (treeNode.IsExpanded)
                    {
                        for (int i = treeNode.Children.Count - 1; i >= 0; i--)
                        {
                            treeNode.RemoveChildAt(i);
                        }
                    }
                    else
                    {
                        treeNode.Children.Clear();
                    }


                    GetChildren(treeNode, _treeList, true);
                    IsContextMenuRefreshClicked = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.RefreshSelectedParent: " + ex.Message.ToString());
            }
        }

        public void ClearAuthListTasks()
        {
            // Clears pending listing work only when an authlist exists.
            if (authlist != null)
            {
                authlist.ClearAll();
            }
        }
        #endregion

        /// <summary>
        /// Full reload: it sets both loading flags, applies defaults for the device selected in
        /// restore, unchecks the root and loads its children. The finally block clears the global
        /// flag and raises GridViewReset even on error. The instance IsTreeLoading flag is cleared
        /// later by AuthlistCompleted or TreelistLoaded.
        /// </summary>
        public void UpdateTreeView()
        {
            try
            {
                IsTreeLoading = true;
                ViewModelService.Instance.IsTreeLoading = true;
                SetDefaultProperties(ViewModelService.Instance.SelectedDeviceInRestore, "");
                TreeNode root = _treeList.Root;
                root.IsChecked = false;
                GetChildren(root, _treeList, true);

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.UpdateTreeView: " + ex.Message.ToString());
            }
            finally
            {
                ViewModelService.Instance.IsTreeLoading = false;
                GridViewReset?.Invoke();
            }
        }

        /// <summary>
        /// Maps a view name, compared in lowercase, to RestoreType, the root label and
        /// RestoreFileName, and falls back to the online tree for any unknown name. GetChildren and
        /// SaveRestoreSet read these values, so this must run before the tree is used. Re-index is
        /// allowed only for the local tree.
        /// </summary>
        public void AssignTreeviewType(object restoreViewName)
        {
            try
            {
                isReindexApplicable = false;
                switch (restoreViewName.ToString().ToLowerInvariant())
                {
                    case "localtreeview":
                        RestoreType = AuthListType.LocalTreeview;
                        RootNodeName = "My local";
                        RestoreFileName = "LocalRestoreSet";
                        IsShareCMVisible = false;
                        IsPreviousVersionCMVisible = false;
                        isReindexApplicable = true;
                        IsVersionColumnVisible = false;
                        break;
                    case "wimliblocaltreeview":
                        RestoreType = AuthListType.WimlibLocalTreeview;
                        RootNodeName = "My local";
                        RestoreFileName = "WLocalRestoreSet";
                        IsShareCMVisible = false;
                        IsPreviousVersionCMVisible = false;
                        isReindexApplicable = false;
                        IsVersionColumnVisible = false;
                        break;
                    case "trashtreeview":
                        RestoreType = AuthListType.TrashTreeview;
                        // Trash reads ListViewRestoreSet on a dedup server or with an optimized DB
                        // for this user, and LocalRestoreSet otherwise.
                        if (UtilDedup.Instance.IsDedupServer || ObjUtil.IsOptimizedDB(CurrentUserData.Username))
                        {
                            RestoreFileName = "ListViewRestoreSet";
                        }
                        else
                        {
                            RestoreFileName = "LocalRestoreSet";
                        }
                        RootNodeName = "My trash";
                        break;
                    case "snaphottreeview":
                        RestoreType = AuthListType.SnaphotTreeview;
                        RootNodeName = "My account";
                        RestoreFileName = "ListViewRestoreSet";
                        break;
                    default:
                        RestoreType = AuthListType.OnlineTreeview;
                        IsVersionColumnVisible = true;
                        if (UtilDedup.Instance.IsDedupServer)
                        {
                            RootNodeName = "My account";
                        }
                        else
                        {
                            RootNodeName = "My account";
                        }
                        RestoreFileName = "RestoreSetData";
                        break;


                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.AssignTreeviewType: " + ex.Message.ToString());
            }
        }
        internal Task RestoreNow(string RestoreLocation, bool IsRestoreToOrigChecked)
        {
            // Starts Restoreawait with Task.Factory.StartNew on the default scheduler and returns
            // that task to the caller.
            return Task.Factory.StartNew(() => Restoreawait(RestoreLocation, IsRestoreToOrigChecked));
        }
        private void StopRestore()
        {

        }
        private void HidePreparingFilesCommandExecute(object o)
        {
        }

        private void VmService_TrashViewOpened()
        {
            // Stores the dedup state for trash before the reload, so that bindings see it while
            // the tree loads.
            IsDedupTrash = UtilDedup.Instance.IsDedupServer;
            UpdateTreeView();
        }

        private void VmService_TrashViewClosed()
        {
            IsViewTrashClicked = false;
        }

        /// <summary>
        /// The search grid turns on for the online tree on an online search, or for the local tree
        /// on a local search; otherwise it is left as is. SearchType Online or Local shows that
        /// restore panel, and any other type shows the express one. IsLocalRestoreVisibleContext is
        /// true only for Local.
        /// </summary>
        private void VmService_SearchTextReceived(string searchText, bool showOnlineSearch, string path, SearchType type)
        {
            try
            {
                if ((RestoreType == AuthListType.OnlineTreeview) && showOnlineSearch)
                {
                    IsSearchGridEnabled = true;
                }
                else if ((RestoreType == AuthListType.LocalTreeview) && !showOnlineSearch)
                {
                    IsSearchGridEnabled = true;
                }
                if (type == SearchType.Online)  
                { 
                    RestoreViewModelService.Instance.RestoreVM.IsOnlineRestoreVisible = true;
                    IsLocalRestoreVisibleContext = false;
                }
                else if (type == SearchType.Local)   
                {
                    RestoreViewModelService.Instance.RestoreVM.IsLocalRestoreVisible = true;
                    IsLocalRestoreVisibleContext = true;
                }
                else
                {
                    RestoreViewModelService.Instance.RestoreVM.IsExpressRestoreVisible = true;
                    IsLocalRestoreVisibleContext = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.VmService_SearchTextReceived: " + ex.Message.ToString());
            }
        }

        private void VmService_OnlineRestoreRootNodeReceived(string rootNode)
        {
            if (IsLocalSearchViewClicked)
            {
                // Both branches wrap the name in brackets: "Docs" becomes "[Docs]".
                RestoreRootNode = "[" + rootNode + "]";
                return;
            }
            RestoreRootNode = "[" + rootNode + "]";
        }

        private void VmService_ResetSearchText()
        {
            // Leaving search clears IsSearchViewClicked for the online tree and
            // IsLocalSearchViewClicked for every other type.
            if (RestoreType == AuthListType.OnlineTreeview)
            {
                IsSearchViewClicked = false;
            }
            else
            {
                IsLocalSearchViewClicked = false;
            }
        }

        public void clearEvent()
        {

        }
        internal void SetTreeModel()
        {
            
        }
    }
}
