/*
 * Drives the header bar of the restore trash view and the commands behind it: permanently deleting
 * or emptying trash, moving items back to their original place, and closing the view. Two modes
 * run side by side. On a dedup server or an optimized database, the checked nodes of the shared
 * trash tree are used, and emptying runs as a background thread operation configured through a
 * GlobalOperation. Otherwise a paged list held in NonDedupFileInfo is filled by a trash Search and
 * edited item by item. Most state lives in the RestoreViewModelService.Instance and
 * ViewModelService.Instance singletons, so these handlers set their loading, paging and button
 * flags directly. AssignListViewForNonDedupTrash must run before list mode is used, and
 * empty-trash logging depends on GetGlobalParms having set the temp folder and output file names
 * the log step reads.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TreeControls.Tree;
using Client.Utility;

namespace BriveDor.ViewModels.Restore
{
    /// <summary>
    /// View model bound by the trash header; its commands are built in the constructor and each one
    /// forwards to a private handler that updates both this object and the shared restore view
    /// models.
    /// </summary>
    public class RestoreDedupTrashHeaderVM : BaseViewModel
    {
        /// <summary>
        /// Backing store for the list-mode trash items and their checked set; it is replaced by
        /// InitialiseNonDedupView and created on demand when a search finishes first.
        /// </summary>
        private NonDedupFileInfo nonDedupFileInfo;
        private bool isTrashHeaderVisible;
        private bool isNonDedupNonOptimisedDB;
        private bool isFluidBarVisible;
        private bool isPagingVisible;
        private bool isAnyItemChecked;
        /// <summary>
        /// Set to true after a move to original finishes; CloseTrashViewCommandExecute reads it to
        /// decide whether the online tree must be refreshed.
        /// </summary>
        private bool isMoveToOriginalExecuted;
        /// <summary>
        /// Handler signature for OpenEmptyTrashConfirmationWindowEvent: no arguments and a bool
        /// answer.
        /// </summary>
        public delegate bool OpenEmptyTrashConfirmationWindow();
        private bool isTrashBackButtonEnabled;



        public NonDedupFileInfo NonDedupFileInfo
        {
            get { return nonDedupFileInfo; }
            set
            {
                nonDedupFileInfo = value;
                RaisePropertyChanged("NonDedupFileInfo");
            }
        }

        public bool IsTrashHeaderVisible
        {
            get { return isTrashHeaderVisible; }
            set
            {
                isTrashHeaderVisible = value;
                RaisePropertyChanged("IsTrashHeaderVisible");
            }
        }
        public bool IsNonDedupNonOptimisedDB
        {
            get { return isNonDedupNonOptimisedDB; }
            set
            {
                isNonDedupNonOptimisedDB = value;
                RaisePropertyChanged("IsNonDedupNonOptimisedDB");
            }
        }

        public bool IsFluidBarVisible
        {
            get { return isFluidBarVisible; }
            set
            {
                isFluidBarVisible = value;
                RaisePropertyChanged("IsFluidBarVisible");
            }
        }
        public bool IsPagingVisible
        {
            get { return isPagingVisible; }
            set
            {
                isPagingVisible = value;
                RaisePropertyChanged("IsPagingVisible");
            }
        }
        public bool IsAnyItemChecked
        {
            get { return isAnyItemChecked; }
            set
            {
                // Notification is raised only on a real change, so repeated check events with the
                // same state do not re-notify bindings.
                if (isAnyItemChecked != value)
                {
                    isAnyItemChecked = value;
                    RaisePropertyChanged("IsAnyItemChecked");
                }
            }
        }

        public bool IsMoveToOriginalExecuted
        {
            get { return isMoveToOriginalExecuted; }
            set
            {
                // Same change guard as IsAnyItemChecked: setting true twice raises one
                // notification.
                if (isMoveToOriginalExecuted != value)
                {
                    isMoveToOriginalExecuted = value;
                    RaisePropertyChanged("IsMoveToOriginalExecuted");
                }
            }
        }

        public bool IsTrashBackButtonEnabled
        {
            get { return isTrashBackButtonEnabled; }
            set
            {
                isTrashBackButtonEnabled = value;
                RaisePropertyChanged("IsTrashBackButtonEnabled");
            }
        }

        /// <summary>
        /// Each of the three commands has a can-execute delegate that returns true, so the buttons'
        /// enabled state comes from separate bound flags such as IsTrashBackButtonEnabled.
        /// </summary>
        public RelayCommand MoveToOriginalTrashCommand { get; set; }
        public RelayCommand DeleteForEverCommand { get; set; }
        public RelayCommand CloseTrashViewCommand { get; set; }
        /// <summary>
        /// Name of the session log subfolder; EmptyTrashWriteLog sets it to "Delete" before calling
        /// CreateHeader, which builds its session path from it, so the assignment must stay ahead
        /// of that call.
        /// </summary>
        string foldername = "";

        public event OpenEmptyTrashConfirmationWindow OpenEmptyTrashConfirmationWindowEvent;


        /// <summary>
        /// Hides the header through ResetProperties, wires the commands to their handlers and
        /// starts with the back button enabled.
        /// </summary>
        public RestoreDedupTrashHeaderVM(AuthListType restoreType)
        {
            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
            ResetProperties(restoreType);

            MoveToOriginalTrashCommand = new IDUserControlLib.ViewModels.Commands.RelayCommand(o =>
            {
                MoveToOriginalTrashCommandExecute(o);
            }, o =>
            {
                return true;
            });


            DeleteForEverCommand = new IDUserControlLib.ViewModels.Commands.RelayCommand(o =>
            {
                DeleteForEverCommandExecute(o);
            }, o =>
            {
                return true;
            });


            CloseTrashViewCommand = new RelayCommand(o =>
            {
                CloseTrashViewCommandExecute(o);
            }, o =>
            {
                return true;
            });


            IsTrashBackButtonEnabled = true;
        }

        /// <summary>
        /// Reloads the list-mode trash from the server; on a dedup server it does nothing. The
        /// Search result arrives through Srch_OnsearchTaskCompletedEvent, and once the search
        /// awaits out, the page list and the next and previous buttons are recomputed. Exceptions
        /// are logged and not rethrown, so callers continue even if the reload fails.
        /// </summary>
        private async Task GetTrashItems()
        {
            try
            {
                if (!UtilDedup.Instance.IsDedupServer)
                {
                    // The fluid bar shows progress while paging is hidden; the completion handler
                    // reverses both.
                    IsPagingVisible = false;
                    IsFluidBarVisible = true;
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.ToggleHeaderCheckboxState = false;

                    Search srch = new Search(SearchType.Trash);
                    // Subscribed before the search starts so the results reach the list; each call
                    // subscribes on a new Search object.
                    srch.OnsearchTaskCompletedEvent += Srch_OnsearchTaskCompletedEvent;
                    // Cleared again by the completion handler, not here.
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsSearchInProgress = true;
                    await srch.cont_Search();

                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateNondedupTrashPages(false);
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateEnabledStatusOfNextPreviousButtons();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.GetTrashItems: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the list from search results: entries with a null or empty Name are skipped,
        /// the rest are added through NonDedupFileInfo.AddTrashItem and the resulting collection is
        /// handed to the tree view model. For example, three results with one unnamed give two
        /// items, Count 2 is above 0, so paging, empty-trash and put-back are enabled; zero results
        /// disable both buttons but leave paging visibility as it was.
        /// </summary>
        internal void Srch_OnsearchTaskCompletedEvent(List<TreeControls.Tree.TreeDetails> details)
        {
            try
            {
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Clear();

                // An instance created here has no IsListViewItemChecked subscription; only
                // InitialiseNonDedupView adds one.
                if (NonDedupFileInfo == null)
                {
                    NonDedupFileInfo = new NonDedupFileInfo();
                }

                foreach (TreeControls.Tree.TreeDetails item in details)
                {
                    if (!String.IsNullOrEmpty(item.Name))
                    {
                        NonDedupFileInfo.AddTrashItem(item, NonDedupFileInfo);
                    }
                }
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems = NonDedupFileInfo.NonDedupTrashItems;


                if (RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Count > 0)
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashIsPagingVisible = true;
                    RestoreViewModelService.Instance.RestoreVM.IsEmptyTrashButtonEnabled = true;
                    RestoreViewModelService.Instance.RestoreVM.IsPutBackButtonEnabled = true;
                }
                else
                {
                    RestoreViewModelService.Instance.RestoreVM.IsEmptyTrashButtonEnabled = false;
                    RestoreViewModelService.Instance.RestoreVM.IsPutBackButtonEnabled = false;
                }
                // Loading and search flags are cleared whatever the item count, so the spinner
                // stops on an empty trash too.
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsSearchInProgress = false;
                NonDedupFileInfo.ShowPagingCollection();
                IsFluidBarVisible = false;
                IsPagingVisible = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.Srch_OnsearchTaskCompletedEvent: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Starts a fresh list-mode store and subscribes the check handler, so check events from
        /// earlier instances are no longer followed through this property.
        /// </summary>
        private void InitialiseNonDedupView()
        {
            NonDedupFileInfo = new NonDedupFileInfo();
            NonDedupFileInfo.IsListViewItemChecked += NonDedupFileInfo_IsListViewItemChecked;
        }

        /// <summary>
        /// Reports only the edges of the checked set: the first item checked (count 1 with
        /// isChecked) or the last one unchecked (count 0 without). Checking a second item makes the
        /// count 2, so nothing changes and IsAnyItemChecked stays true; unchecking one of two
        /// leaves count 1 with isChecked false, which also changes nothing.
        /// </summary>
        private void NonDedupFileInfo_IsListViewItemChecked(bool isChecked)
        {
            if ((NonDedupFileInfo.CheckedItems.Count == 1) & (isChecked))
            {
                RestoreViewModelService.Instance.SetItemChecked(isChecked);
                IsAnyItemChecked = isChecked;
            }

            if (NonDedupFileInfo.CheckedItems.Count == 0 && !isChecked)
            {
                RestoreViewModelService.Instance.SetItemChecked(isChecked);
                IsAnyItemChecked = isChecked;
            }
        }

        /// <summary>
        /// Returns the header to its hidden, tree-mode state.
        /// </summary>
        public void ResetProperties(AuthListType restoreType)
        {
            IsTrashHeaderVisible = false;
            IsNonDedupNonOptimisedDB = false;
        }

        /// <summary>
        /// Hides the header and the shared trash view and clears list paging before any refresh, so
        /// the next trash visit starts from the first page.
        /// </summary>
        private void CloseTrashViewCommandExecute(object o)
        {
            IsTrashHeaderVisible = false;
            ViewModelService.Instance.IsTrashVisible = false;
            InitializeNonDedupPagingParameters();
            // set 'autListType' to 'OnlineTreeview' and refresh the control if move back is executed
            if (IsMoveToOriginalExecuted)
            {
                ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
                RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.RefreshCommandExecute(null, false);
            }
        }

        /// <summary>
        /// Hides list paging and restarts the page list and the reference id list with the single
        /// entry "0"; every list-changing operation and the close command call it before paging is
        /// recomputed.
        /// </summary>
        private void InitializeNonDedupPagingParameters()
        {
            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashIsPagingVisible = false;
            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashPages = new List<string> { "0" };
            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashRefIds = new List<string> { "0" };
        }

        /// <summary>
        /// Handles the delete command. On a dedup server or optimized database it empties the whole
        /// trash after a trust check and a yes/no prompt; otherwise it deletes only the selected
        /// list items. Restore options stay disabled for the run and are re-enabled on every path
        /// that passes this point, including the catch block. Being async void, any exception past
        /// an await is handled only by this method's own catch.
        /// </summary>
        private async void DeleteForEverCommandExecute(object o)
        {
            try
            {
                // This check returns before restore options are disabled, so nothing needs
                // re-enabling on this path.
                if (GarviNix.Utility.Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OPERATION_FAILED_SS"), PopupType.Info, WindowType.Main, false);
                    return;
                }

                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = false;

                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer || Client.Utility.UserDetails.IsOptimizedDB)
                {
                    // An untrusted device or a "no" answer skips the work and falls through to the
                    // shared cleanup after the branches.
                    if (RestoreViewModelService.Instance.RestoreVM.IstrustedDevice())
                    {
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_EXECUTE_EMPTY_TRASH"), PopupType.Warning, WindowType.Main))
                        {

                            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = true;

                            string strMessage = LocalizationUtility.GetLocalizedMessage("MSG_DELETING_FROM_TRASH");
                            // Default search and rename structures are passed unchanged to the
                            // thread operation.
                            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
                            GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
                            Client.Utility.Parser objparser = new Client.Utility.Parser();
                            Client.ClientEVSOperations.ExecuteThread m_threadExecute = new Client.ClientEVSOperations.ExecuteThread();
                            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
                            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(m_GlobalOp.sLogPath, m_GlobalOp.sEXEPath);
                            // Must run before EmptyTrash: it fills the operation type, temp
                            // folder, file names and retry count the thread uses, and writes the
                            // input file.
                            GetGlobalParms(m_GlobalOp);

                            await EmptyTrash(m_GlobalOp, strucSearch, strucRename, m_threadExecute);
                        }
                    }
                }
                else
                {
                    // ToList takes a snapshot, so removing these items from the shared collection
                    // below does not disturb the enumeration.
                    var itemsToDelete = RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Where(a => a.SelectedTrashItem).ToList();
                    if (itemsToDelete.Count == 0)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_RESTORE_TRASH_NO_FILES_NONDEDUP"), PopupType.Info, WindowType.Main, false);
                        // Re-enabled here because the early return skips the cleanup at the end.
                        RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
                        return;
                    }

                    if (RestoreViewModelService.Instance.RestoreVM.IstrustedDevice())
                    {
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_DELETESELECTEDPERMANENTLY"), PopupType.Warning, WindowType.Main))
                        {
                            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = true;
                            Delete deleteObj = new Delete(RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.SelectedMachine, AuthListType.TrashTreeview);
                            // Paging is reset before the delete; it is rebuilt below either by a
                            // full reload or by UpdateNondedupTrashPages.
                            InitializeNonDedupPagingParameters();
                            await deleteObj.Delete_Function(itemsToDelete.Select(a => a.FullPath).ToList(), DeleteType.RestoreDelete);
                            foreach (var item in itemsToDelete)
                            {
                                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Remove(item);
                            }
                            // Compares against the items still left after removal: deleting 5 of 8
                            // leaves 3, 5 >= 3, so the trash is reloaded from the server; deleting
                            // 2 of 10 leaves 8, so only the pages are recomputed locally.
                            if (itemsToDelete.Count >= RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Count)
                            {
                                await GetTrashItems();
                            }
                            else
                            {
                                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateNondedupTrashPages(false);
                            }
                            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateEnabledStatusOfNextPreviousButtons();
                            // The header "select all" checkbox is cleared since the items it
                            // covered may be gone.
                            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.ToggleHeaderCheckboxState = false;
                        }
                    }
                }

                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;

                if (RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM._treeList.Items.Count == 1)
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsWaterMarkVisible = true;
                }

                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
            }
            catch (Exception ex)
            {
                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.DeleteForEverCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs the thread interface on the thread pool so the UI stays responsive. Success needs
        /// isExecuted true and an empty errors string; only then is the log written and the tree
        /// cleared by unchecking the root, dropping its children and deleting checked items. Any
        /// other result is reported to the service with false. Exceptions are logged here, so the
        /// caller's catch never sees them.
        /// </summary>
        private async Task EmptyTrash(Client.Utility.GlobalOperation m_GlobalOp, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, Client.ClientEVSOperations.ExecuteThread m_threadExecute)
        {
            try
            {
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = true;
                // Captured before the run so the log header and XML record cover the whole
                // operation.
                DateTime starttime = DateTime.Now;
                Client.ClientEVSOperations.TaskResults result = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename));
                if (result.isExecuted && String.IsNullOrEmpty(result.errors))
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
                    EmptyTrashWriteLog(ObjUtil, m_GlobalOp, starttime);
                    TreeList tree = RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM._treeList;
                    tree.Root.IsChecked = false;
                    tree.ClearRootNodeChildren();
                    tree.DeleteCheckedItems();
                }
                else
                {
                    // Reports the server delete as not completed.
                    RestoreViewModelService.Instance.IsTreeServerDeleteCompletedExecute(false);
                }
                // Reset on both outcomes, since the checked selection is no longer meaningful
                // after the run.
                IsAnyItemChecked = false;
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.EmptyTrash: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Writes the empty-trash result to the session log and the per-user log plus an XML
        /// record, using the util instance passed in. Success is judged from the tot_items_deleted
        /// attribute in the output log: a value of 12 gives a success message and status 1, while
        /// 0, an empty value or an unreadable log gives a failure message and status 2. A
        /// non-numeric value makes Convert.ToInt32 throw, after the header is already written, and
        /// the method returns false.
        /// </summary>
        private Boolean EmptyTrashWriteLog(GarviNix.Utility.Util ObjUtil, Client.Utility.GlobalOperation m_GlobalOp, DateTime starttime)
        {

            string LogFile = "";
            AttributeDetails m_AttributeDetails = new AttributeDetails();
            Client.Utility.Parser objparser = new Client.Utility.Parser();
            string fileName = "";
            string folderPath = "";
            string sXMLFileName = "";
            long totalSizeOfSourceFiles = 0;
            try
            {
                // Computer name derived from the user name; it names the per-user log subfolder.
                folderPath = ObjUtil.GetCompName(m_GlobalOp.sUsername.Trim());
                GarviNix.Utility.Util.CreateTimeStampFile(ref fileName);
                foldername = "Delete";
                // The output log is read from the temp folder GetGlobalParms set up, under the
                // file name stored in sOutputLog.
                ObjUtil.ReadUTF8file((m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\"), m_GlobalOp.sOutputLog, ref LogFile, 0);
                GarviNix.Utility.Util.CreateXMLTimeStampFile(fileName, ref sXMLFileName);
                string strLogMessage = string.Empty;
                int isExecuted = 1;
                // The header is written before the result message so each log file opens with it.
                CreateHeader(m_GlobalOp, ObjUtil, fileName, sXMLFileName, starttime);
                int deletedItemsCount = 0;
                if (!String.IsNullOrEmpty(LogFile))
                {
                    string DeletedItemsCount = GarviNix.Utility.Util.GetAttributeValue("tot_items_deleted=\"", LogFile);
                    if (!String.IsNullOrEmpty(DeletedItemsCount.Trim()))
                    {
                        deletedItemsCount = Convert.ToInt32(DeletedItemsCount.Trim());
                    }
                    if (deletedItemsCount > 0)
                    {
                        // The message is built from localized strings and lowercased with the
                        // invariant culture.
                        strLogMessage = (LocalizationUtility.GetLocalizationString("BTN_EMPTY_TRASH") + " " + LocalizationUtility.GetLocalizationString("MSG_LOG_STATUS_SUCCESS") + ".").ToLowerInvariant();
                    }
                    else
                    {
                        strLogMessage = (LocalizationUtility.GetLocalizationString("BTN_EMPTY_TRASH") + " " + LocalizationUtility.GetLocalizationString("MSG_LOG_STATUS_FAILURE") + ".").ToLowerInvariant();
                        isExecuted = 2;
                    }

                }
                else
                {
                    strLogMessage = (LocalizationUtility.GetLocalizationString("BTN_EMPTY_TRASH") + " " + LocalizationUtility.GetLocalizationString("MSG_LOG_STATUS_FAILURE") + ".").ToLowerInvariant();
                    isExecuted = 2;
                }

                // The same message is appended to both files: the session file named by the
                // timestamp and the XML-named log under the computer folder.
                ObjUtil.File_WriteAppend((m_GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + Util.CurrentUser(m_GlobalOp.sAppPath) + "\\Session\\" + foldername) + "\\", fileName, strLogMessage, true, true, 3, System.Text.Encoding.Unicode, false);
                ObjUtil.File_WriteAppend(m_GlobalOp.sAppPath + "\\" + IBCOMMON + "\\logs\\" + m_GlobalOp.sUsername + "\\" + folderPath + "\\" + "log\\", sXMLFileName, strLogMessage, true, true, 3, System.Text.Encoding.Unicode, false);
                // The total source size is passed as 0, and the operation is tagged "emptytrash".
                ObjUtil.WriteToXMLFile(starttime, DateTime.Now, m_GlobalOp.sUsername, fileName, isExecuted, totalSizeOfSourceFiles, 0, 0, 0, "emptytrash");


                return true;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in EmptyTrashWriteLog:" + (ex.InnerException != null ? ex.InnerException.ToString() : string.Empty) + ex.Message.ToString() + ex.StackTrace.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds a header block with a HEADER marker, the user name, the start time formatted with
        /// the invariant culture as MM/dd/yyyy HH:mm:ss and the localized operation label, then
        /// appends it to the session file and the per-computer log file. Any exception is swallowed
        /// and reported as false.
        /// </summary>
        private bool CreateHeader(Client.Utility.GlobalOperation m_GlobalOp, GarviNix.Utility.Util ObjUtil, string fileName, string sXMLFileName, DateTime starttime)
        {
            string filedetails = string.Empty;
            string folderName = string.Empty;
            try
            {
                filedetails = "[HEADER:]" + System.Environment.NewLine + "[" + LocalizationUtility.GetLocalizationString("PROXY_USERNAME") + ": " + m_GlobalOp.sUsername + " ]" + System.Environment.NewLine + "[" + LocalizationUtility.GetLocalizationString("MSG_LOG_START_TIME") + starttime.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " ]" + System.Environment.NewLine;
                filedetails = filedetails + LocalizationUtility.GetLocalizationString("LOG_MSG_EMPTYTRASH_OP") + System.Environment.NewLine;
                ObjUtil.File_WriteAppend((m_GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + Util.CurrentUser(m_GlobalOp.sAppPath) + "\\Session\\" + foldername) + "\\", fileName, filedetails, true, true, 0, System.Text.Encoding.Unicode, false);
                // Same computer-name folder as EmptyTrashWriteLog uses, so header and message land
                // in one file.
                folderName = ObjUtil.GetCompName(m_GlobalOp.sUsername.Trim());
                ObjUtil.File_WriteAppend(m_GlobalOp.sAppPath + "\\" + IBCOMMON + "\\logs\\" + m_GlobalOp.sUsername + "\\" + folderName + "\\" + "log\\", sXMLFileName, filedetails, true, true, 0, System.Text.Encoding.Unicode, false);
                return true;
            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// Fills a GlobalOperation for the "emptyTrash" operation: args file, four retries, no
        /// window handle, this process, a terminate file, the IDTEMP temp folder under the current
        /// user, and output, error and input file names. On a dedup server it also takes the device
        /// id of the device selected in restore. Errors are only logged, so callers continue with
        /// whatever fields were set.
        /// </summary>
        private void GetGlobalParms(Client.Utility.GlobalOperation m_GlobalOp)
        {
            try
            {
                m_GlobalOp.OpType = "emptyTrash";
                m_GlobalOp.sArgsFile = "emptyTrash_Args.txt";
                m_GlobalOp.nTotRetryCount = 4;
                m_GlobalOp.frmHandle = 0;
                m_GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                m_GlobalOp.sTerminateFile = Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP\\emptyTrash_term_" + Util.CurrentUser(m_GlobalOp.sLogPath) + ".txt";
                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP";
                m_GlobalOp.sOutputLog = "OutputFile_EmptyTrash.txt";
                m_GlobalOp.sErrorLog = "ErrorFile_EmptyTrash.txt";
                m_GlobalOp.sFilesFrom = "InputFile_EmptyTrash.txt";

                if (UtilDedup.Instance.IsDedupServer)
                {
                    m_GlobalOp.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                }

                // Any old input file is removed first so the write below starts from nothing.
                if (System.IO.File.Exists(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom))
                {
                    SecureFile.Delete(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom);
                }

                Util.CreateDirStructure(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom);
                // The input file's whole content is the text "/".
                SecureFile.WriteAllText(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom, "/");
            }

            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.GetGlobalParms: " + ex.Message.ToString());
            }


        }

        /// <summary>
        /// Forwards the processing message and its visibility to the restore service, which shows
        /// or hides it.
        /// </summary>
        public void ShowProcesssing(string message, bool visible)
        {
            RestoreViewModelService.Instance.RestoreMessageEventExecute(message, visible);
        }

        /// <summary>
        /// Checked nodes of the trash tree, as reported by the restore service.
        /// </summary>
        private ICollection<TreeNode> GetCheckedNodes()
        {
            return RestoreViewModelService.Instance.GetCheckedItems(AuthListType.TrashTreeview);
        }

        /// <summary>
        /// Removes moved items from whichever view is active: the shared trash tree in dedup or
        /// optimized mode, the list in NonDedupFileInfo otherwise.
        /// </summary>
        private void DeleteCheckedNodes()
        {
            try
            {
                if (ObjUtil.IsOptimizedDB(CurrentUserData.Username) || UtilDedup.Instance.IsDedupServer)
                {
                    RestoreViewModelService.Instance.DeleteCheckedItems(AuthListType.TrashTreeview);
                }
                else
                {
                    NonDedupFileInfo.DeleteCheckedNodesFromList();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.DeleteCheckedNodes: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handles the move-back command. After the service and selection checks it locks the UI,
        /// builds an EVSMoveToOriginal from checked tree nodes or checked list items, and runs its
        /// cont_MTO on the thread pool. It then refreshes the active view. The catch block restores
        /// the back button, fluid bar, tree enablement, restore options and loading flag, so a
        /// failure leaves the view usable.
        /// </summary>
        private async void MoveToOriginalTrashCommandExecute(object o)
        {
            try
            {
                if (GarviNix.Utility.Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OPERATION_FAILED_SS"), PopupType.Info, WindowType.Main, false);
                    return;
                }

                // Nothing is locked yet, so an empty selection can return directly.
                if (RestoreViewModelService.Instance.GetCheckedItesmCount(AuthListType.TrashTreeview, ObjUtil) == 0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_RESTORE_TRASH_NO_FILES"), PopupType.Info, WindowType.Main, false);
                    return;
                }
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = true;
                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = false;
                GarviNix.Utility.EVSGlobals m_EVSGlobals = new GarviNix.Utility.EVSGlobals();
                // Stays 0 in tree mode; only the list path uses it.
                int itemsToMove = 0;

                //Show Processing...
                IsTrashBackButtonEnabled = false;
                ShowProcesssing(LocalizationUtility.GetLocalizedMessage("MSG_MOVING"), true);

                EVSMoveToOriginal EVSmto;
                // Tree mode disables the trash tree so checks cannot change while nodes are being
                // moved.
                if (ObjUtil.IsOptimizedDB(CurrentUserData.Username) || UtilDedup.Instance.IsDedupServer)
                {
                    RestoreViewModelService.Instance.setTreeViewEnable(false, AuthListType.TrashTreeview);
                    EVSmto = new EVSMoveToOriginal(m_EVSGlobals, GetCheckedNodes().ToList());
                }
                else
                {
                    IsFluidBarVisible = true;
                    EVSmto = new EVSMoveToOriginal(m_EVSGlobals, NonDedupFileInfo.CheckedItems);
                    // Counted before the move because DeleteCheckedNodes later empties the checked
                    // set.
                    itemsToMove = NonDedupFileInfo.CheckedItems.Count;
                }
                // Paging is reset before the move; the list path below rebuilds it.
                InitializeNonDedupPagingParameters();
                var result = Task.Run(() => EVSmto.cont_MTO());
                await result;
                // Reached only when the move task ended without an exception, since awaiting a
                // faulted task throws into the catch block; the move is then recorded so that
                // closing the view refreshes the online tree.
                if (result.IsCompleted)
                {
                    IsMoveToOriginalExecuted = true;
                    IsFluidBarVisible = false;
                    RestoreViewModelService.Instance.setTreeViewEnable(true, AuthListType.TrashTreeview);

                }

                // List mode: the moved items are dropped locally; if at least as many were moved
                // as remain, 6 moved with 4 left for example, the trash is reloaded, otherwise, 2
                // moved with 9 left, only the pages are recomputed.
                if (!UtilDedup.Instance.IsDedupServer && !ObjUtil.IsOptimizedDB(CurrentUserData.Username))
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.ToggleHeaderCheckboxState = false;
                    DeleteCheckedNodes();
                    if (itemsToMove >= RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Count)
                    {
                        await GetTrashItems();
                    }
                    else
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateNondedupTrashPages(false);
                    }
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.UpdateEnabledStatusOfNextPreviousButtons();
                }

                // Because && binds tighter than ||, this reads as (optimized database, restore
                // type TrashTreeview and not a dedup server) or a dedup server.
                if (ObjUtil.IsOptimizedDB(CurrentUserData.Username) && RestoreViewModelService.Instance.RestoreVM.restoreType == AuthListType.TrashTreeview && UtilDedup.Instance.IsDedupServer == false || UtilDedup.Instance.IsDedupServer)
                {
                    var tree = RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM._treeList;
                    if (tree.Nodes.Count > 0)
                    {
                        if (tree.Nodes[0].IsChecked != null)
                        {
                            // A checked first node means the whole tree was selected, so the root
                            // is unchecked and all children cleared before the remaining checked
                            // items are deleted.
                            if (tree.Nodes[0].IsChecked ?? false)
                            {
                                tree.Root.IsChecked = false;
                                tree.ClearRootNodeChildren();
                            }
                        }
                    }
                    tree.DeleteCheckedItems();
                    // Reloads the trash tree from the server after the local removal.
                    await RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.ContextMenuRefreshCommandExecute(null);
                }
                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
                IsTrashBackButtonEnabled = true;
            }
            catch (Exception ex)
            {
                IsTrashBackButtonEnabled = true;
                IsFluidBarVisible = false;
                RestoreViewModelService.Instance.setTreeViewEnable(true, AuthListType.TrashTreeview);
                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.MoveToOriginalTrashCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Switches the header into list mode and starts loading: flag first, then a new store with
        /// its check subscription, then reset paging, then the search. GetTrashItems is started
        /// without being awaited, so this method returns while the search runs; errors from the
        /// search are handled inside GetTrashItems.
        /// </summary>
        internal void AssignListViewForNonDedupTrash()
        {
            try
            {
                IsNonDedupNonOptimisedDB = true;
                InitialiseNonDedupView();
                InitializeNonDedupPagingParameters();
                GetTrashItems();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreDedupTrashHeaderVM.AssignListViewForNonDedupTrash: " + ex.Message.ToString());
            }
        }
    }
}
