/*
 * Runs the "mto" operation on items selected either in a search-result list view or in the remote
 * tree. cont_MTO claims a shared operation flag and names the per-run output, error, argument,
 * file-list and terminate files on a GlobalOperation. WritetoMoveFile then writes the selected
 * paths to a file list, and ExecuteThread.ThreadInterface runs the operation from that list. On a
 * dedup server or optimized database the tree supplies the paths, and large-file folder paths go
 * to a second list that is run after the first. After success the list view or tree is refreshed
 * and the run is logged; an encryption verification failure opens the private key screen instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using GarviNix.Utility;
using GarviNix.AppResource;
using Client.TreeViews;
using Client.Utility;
using Client.Forms;
using Microsoft.Win32;
using System.Security.Principal;
using UserControls;
using GarviNix;
namespace Client.ClientEVSOperations
{
    class EVSMoveToOriginal
    {
        /// <summary>
        /// The main form is looked up by name in Application.OpenForms, so both constructors expect
        /// a form named "Main_UI" of that type to be open.
        /// </summary>
        Main_UI m_UIForm;
        Backup.Controls.LoginControl frmLogin;
        /// <summary>
        /// Filled by ThreadInterface through a ref argument; an empty value after a run means no
        /// verification problem was reported.
        /// </summary>
        string sVerificationCheck = "";
        UserControls.ListViewControl listview_Search;
        TreeView.Controls.Tree.TreeViewAdv m_RemoteTree;
        EVSGlobals objGlobal;
        /// <summary>
        /// These four resource strings are read once per instance and later combined into the user
        /// profile path and keys used to read "StatusKey".
        /// </summary>
        string IBWINSERVERINI = "";
        string IBWINIDRIVEINI = "";
        string ELMERAIDRIVE = "";
        string IBCOMMON = "";
        public Boolean IsOptimizedDB { get; set; }
        /// <summary>
        /// Constructor for tree-driven runs; listview_Search stays null here, so code paths that
        /// touch the list view belong to the other constructor.
        /// </summary>
        public EVSMoveToOriginal(ref TreeView.Controls.Tree.TreeViewAdv remoteTree, EVSGlobals objGlobalParam,Boolean isoptimizedDB=false)
        {
            objGlobal = objGlobalParam;
            m_RemoteTree = remoteTree;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
            frmLogin = new Backup.Controls.LoginControl(m_UIForm);
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            GlobalOperation globalop = new GlobalOperation();
            IsOptimizedDB = isoptimizedDB;
        }
        /// <summary>
        /// Constructor for search-list runs; m_RemoteTree stays null and IsOptimizedDB keeps its
        /// default of false.
        /// </summary>
        public EVSMoveToOriginal(ref UserControls.ListViewControl listview,EVSGlobals objGlobalParam)
        {
            objGlobal = objGlobalParam;
            listview_Search = listview;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
            frmLogin = new Backup.Controls.LoginControl(m_UIForm);
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }
        /// <summary>
        /// Entry point for one run: resolves the device, claims the completion flag, writes the
        /// path lists, runs up to two passes, refreshes the UI and releases the flag.
        /// </summary>
        public void cont_MTO()
        {
            ExecuteThread objExecuteThread = new ExecuteThread();
            GlobalType.SearchMethods SE_enum = new GlobalType.SearchMethods();
            GlobalType.RenameDetail searchRnmDetail = new GlobalType.RenameDetail();
            GlobalOperation globOpr = new GlobalOperation();
            Util objUtil = new Util(globOpr.sLogPath, globOpr.sAppPath);
            WriteLog OperLog = new WriteLog();
            string str = "";
            DateTime StartTimeStamp = DateTime.Now;

            // A dedup server takes the device from the remote tree, or empty when no tree was
            // given; otherwise it comes from the list view's Tag, if one is set.
            if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
            {
                if (listview_Search != null && listview_Search.Tag != null)
                {
                    globOpr.deviceID = listview_Search.Tag.ToString();
                }
            }
            else
            {
                if (m_RemoteTree != null)
                    globOpr.deviceID = m_RemoteTree.DeviceID;
                else
                    globOpr.deviceID = string.Empty;
            }

            try
            {
                // Another move or delete still running makes this call return at once; the return
                // is inside the try, so the finally still sends its refresh message.
                if (Client.Forms.Main_UI.m_OperComplete.IsMTOComplete == false || Client.Forms.Main_UI.m_OperComplete.IsDeleteComplete == false)
                {
                    return;
                }
                else
                {
                    // Cleared here and set back to true at the end of the try or in the catch, so
                    // a failing run does not block later runs.
                    Client.Forms.Main_UI.m_OperComplete.IsMTOComplete = false;
                }
                globOpr.OpType = "mto";

                string fileName = "";
                // Each call fills fileName through a ref argument, which is cleared before the
                // next call so the earlier name is not passed in again.
                objUtil.VerifyAndReassignFileName(globOpr.sAppPath, "OutputFile_MTO", ".txt", ref fileName);
                globOpr.sOutputLog = fileName;
                fileName = "";
                objUtil.VerifyAndReassignFileName(globOpr.sAppPath, "ErrorFile_MTO", ".txt", ref fileName);
                globOpr.sErrorLog = fileName;
                fileName = "";
                objUtil.VerifyAndReassignFileName(globOpr.sAppPath, "MTO_Args", ".txt", ref fileName);
                globOpr.sArgsFile = fileName;
                fileName = "";
                objUtil.VerifyAndReassignFileName(globOpr.sAppPath, "MTOFile", ".txt", ref fileName);
                globOpr.sFilesFrom = fileName;
                fileName = "";
                // The terminate file name carries the current user, so each user gets a separate
                // file name.
                objUtil.VerifyAndReassignFileName(globOpr.sAppPath, "mto_term_" + Util.CurrentUser(globOpr.sAppPath), ".txt", ref fileName);
                globOpr.sTerminateFile = fileName;
                globOpr.nTotRetryCount = 4;
                // a file list left in the folder from an earlier run needs to be deleted
                if (System.IO.File.Exists(globOpr.sAppPath + globOpr.sLocalTemp + "\\" + globOpr.sFilesFrom))
                    System.IO.File.Delete(globOpr.sAppPath + globOpr.sLocalTemp + "\\" + globOpr.sFilesFrom);
                // A large-file list left from an earlier run is removed too, so the second pass
                // below only runs on paths written during this run.
                if (System.IO.File.Exists(globOpr.sAppPath + globOpr.sLocalTemp + "\\" + "LargeFileMTO.txt"))
                    System.IO.File.Delete(globOpr.sAppPath + globOpr.sLocalTemp + "\\" + "LargeFileMTO.txt");
                ShowProcessing(true);
                TreeViewControl_Old JVControl = new TreeViewControl_Old();
                bool writeStatus = false;
                // Passing the tree control selects the tree branch of
                // WritetoDeleteFileFromTreeView; the overload without it leaves TVControl null and
                // uses the search cache.
                if (UtilDedup.Instance.IsDedupServer||IsOptimizedDB)
                {
                    writeStatus = WritetoMoveFile(globOpr, objUtil, JVControl);
                }
                else
                {
                    writeStatus = WritetoMoveFile(globOpr, objUtil);
                }
                if (writeStatus)
                {
                    // At most two passes: the first runs the normal file list, the second runs
                    // LargeFileMTO.txt if that file exists.
                    int openAttempts = 0;
                    do
                    {
                        openAttempts++;
                        if (openAttempts == 1)
                        {
                            // A continue inside do-while jumps to the condition; with openAttempts
                            // at 1 the loop goes on to the large-file pass, skipping the normal
                            // run.
                            if (!System.IO.File.Exists(globOpr.sAppPath + "\\" + globOpr.sLocalTemp + "\\" + globOpr.sFilesFrom))
                                continue;
                        }
                        else
                        {
                            // A missing large-file list ends the loop; otherwise the operation is
                            // switched to that list and marked as a large-file operation.
                            if (!System.IO.File.Exists(globOpr.sAppPath + "\\" + globOpr.sLocalTemp + "\\" + "LargeFileMTO.txt"))
                                break;
                            globOpr.sFilesFrom = "LargeFileMTO.txt";
                            globOpr.IsLargeFileOperation = true;
                        }
                        if (objExecuteThread.ThreadInterface(globOpr, SE_enum, searchRnmDetail, ref sVerificationCheck, false))
                        {
                            if (sVerificationCheck == "")
                            {
                                // List-view mode: removes the processed entries from the cache and
                                // view, marks the remote tree for refresh, then updates the search
                                // counts.
                                if (!UtilDedup.Instance.IsDedupServer && !IsOptimizedDB)
                                {
                                    DeleteListViewItems();

                                    Main_UI.m_bRefreshRemoteTree = true;

                                    // When the total count shows the localized "MSG_OF_MANY" text,
                                    // the search is re-run with the search bar text instead of
                                    // recounting the remaining items.
                                    if (m_UIForm.SearchTotalCount == UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_OF_MANY")) // Bug # 9552
                                    {
                                        Search search = new Search(m_UIForm.SearchBar.m_RoundTextbox.Text, "/", m_UIForm.GetRefID(), ref listview_Search, 2,true,objGlobal, m_UIForm.GetFrestype());
                                        search.cont_Search(false);
                                    }
                                    else
                                    {
                                        // Builds the count text as the trimmed "MSG_OF" text,
                                        // three spaces, then the number of items left; with 12
                                        // items left the number shown is 12.
                                        m_UIForm.SearchTotalCount = " " + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + listview_Search.m_ListViewControl.Items.Count;
                                        m_UIForm.SearchEndCount = listview_Search.m_ListViewControl.Items.Count.ToString();
                                    }

                                    //Bug # 9012 - Added the code to retrieve accounts and servers list
                                    Dictionary<string, string> deviceIDList = new Dictionary<string, string>();
                                    Dictionary<string, string> serverRootIDList = new Dictionary<string, string>();
                                    GetDeviceList(deviceIDList, serverRootIDList);
                                    // The list-view branch logs only the device dictionary, while
                                    // the tree branch below also passes the server root
                                    // dictionary.
                                    OperLog.OperationWriteLog(objUtil, globOpr, StartTimeStamp, deviceIDList);
                                    ShowProcessing(false);
                                }
                                else
                                {
                                    //To refresh the Level0 TreeNodes
                                    if (m_RemoteTree.Root.Children[0].ToString() == "My Account" 
                                        || m_RemoteTree.Root.Children[0].ToString() == "My Device" 
                                        || m_RemoteTree.Root.Children[0].ToString() == "My Trash")
                                    {
                                        // Calls DeleteTreeNodes on whatever child is at index 0,
                                        // as many times as the node had children when counting
                                        // began.
                                        int accounts = m_RemoteTree.Root.Children[0].Children.Count;
                                        while (accounts > 0)
                                        {
                                            JVControl.DeleteTreeNodes(m_RemoteTree.Root.Children[0].Children[0], false);
                                            accounts--;
                                        }
                                    }
                                    else
                                    {
                                        JVControl.DeleteTreeNodes(m_RemoteTree.Root.Children[0], false);
                                    }
                                    // Bug 11614: Code to clear all the nodes from list.
                                    if (m_RemoteTree.Root.Children.Count > 0)
                                    {
                                        JVControl.UnCheckAll(m_RemoteTree.Root.Children[0]);
                                    }

                                    // Redraws the tree after its nodes were removed and unchecked.
                                    m_RemoteTree.FullUpdate();
                                    Dictionary<string, string> deviceIDList = new Dictionary<string, string>();
                                    Dictionary<string, string> serverRootIDList = new Dictionary<string, string>();
                                    GetDeviceList(deviceIDList, serverRootIDList);
                                    OperLog.OperationWriteLog(objUtil, globOpr, StartTimeStamp, deviceIDList, serverRootIDList);
                                }
                            }
                            else
                            {
                                Write_Trace(sVerificationCheck);
                                // The comparison ignores case; any other non-empty verification
                                // text is only traced.
                                if (sVerificationCheck.ToLowerInvariant() == ("Encryption Verification Failed").ToLowerInvariant())
                                {
                                    MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "", MessageBoxFormButtons.OK);
                                    objUtil.ReadUserProfile(globOpr.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref str);
                                    // A "StatusKey" of "1", empty or null opens the private key
                                    // screen with true as the fourth argument, "0" with false; any
                                    // other value opens nothing.
                                    if (str == "1"||str==""||str==null)
                                    {
                                        m_UIForm.ShowPrivateKeyScreen(frmLogin, globOpr.sUsername, globOpr.sPassword, true,true);
                                    }
                                    else if (str == "0")
                                    {
                                        m_UIForm.ShowPrivateKeyScreen(frmLogin, globOpr.sUsername, globOpr.sPassword, false, true);
                                    }
                                }
                            }
                        }
                        else if (sVerificationCheck != "")
                        {
                            Write_Trace(sVerificationCheck);
                            if (sVerificationCheck.ToLowerInvariant() == ("Encryption Verification Failed").ToLowerInvariant())
                            {
                                MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "", MessageBoxFormButtons.OK);
                                objUtil.ReadUserProfile(globOpr.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref str);
                                if (str == "1" || str == "" || str == null)
                                {
                                    m_UIForm.ShowPrivateKeyScreen(frmLogin, globOpr.sUsername, globOpr.sPassword, true, true);
                                }
                                else if (str == "0")
                                {
                                    m_UIForm.ShowPrivateKeyScreen(frmLogin, globOpr.sUsername, globOpr.sPassword, false, true);
                                }
                            }
                        }
                    }
                    while (openAttempts < 2);
                }
                // Clears the processing indicator; in list-view mode it was already cleared after
                // logging, so this call covers failed or skipped runs too.
                if (!UtilDedup.Instance.IsDedupServer && !IsOptimizedDB)
                    ShowProcessing(false);
                Client.Forms.Main_UI.m_OperComplete.IsMTOComplete = true;
                listview_Search.ChkSelectAll = false;
            }
            catch (Exception ex)
            {
                Write_Trace(ex.Message);
                ShowProcessing(false);
                Client.Forms.Main_UI.m_OperComplete.IsMTOComplete = true;
            }
            finally
            {
                // Runs on every exit, including the early return for a busy operation, so a home
                // refresh is requested after each call.
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.REFRESH_USER_HOME, string.Empty));
            }
        }
        #region GetDeviceList
        //Bug #9012 Added the code to retrieve the accounts and server list information
        /// <summary>
        /// This method will retrieve the accounts and servers information.
        /// </summary>
        /// <returns>returns the deviceIDList dictionary</returns>
        Dictionary<string, string> GetDeviceList(Dictionary<string, string> deviceIDList, Dictionary<string, string> serverRootIDList)
        {
            // Keys are each item's DeviceID and ServerRoot, both mapped to the nickname; a
            // repeated DeviceID or ServerRoot makes Dictionary.Add throw ArgumentException.
            foreach (ComboBoxItemDeviceID comboboxItem in m_UIForm.cmbbox_DeviceList.Items)
            {
                deviceIDList.Add(comboboxItem.DeviceID, comboboxItem.NickName);
                serverRootIDList.Add(comboboxItem.ServerRoot, comboboxItem.NickName);
            }
            // Returns the same dictionary the caller passed in; cont_MTO uses the filled arguments
            // and ignores the return value.
            return deviceIDList;
        }
        #endregion

        /// <summary>
        /// Writes the selected paths, one per line, into the file list under sAppPath plus
        /// sLocalTemp; returns false when nothing is selected or an exception occurs.
        /// </summary>
        bool WritetoDeleteFileFromTreeView(GlobalOperation m_GlobalOp, TreeViewControl_Old TVControl, Util objUtil, Main_UI m_UIForm)
        {
            string strFile = "";
            string LargeFileStrFile = "";
            try
            {
                if (TVControl == null)
                {
                    // List-view branch: the checked item count only gates the operation, while the
                    // paths come from Search_Cache entries whose value is true.
                    if (listview_Search.m_ListViewControl.CheckedItems.Count <= 0)
                    {
                        m_UIForm.ShowNotSelected(Util.MessageBoxOperation.SelectFile);
                        return false;
                    }
                    foreach (string strKey in listview_Search.Search_Cache.Keys)   //Fix for issues:10623, 10624 and 10625. TFS #9559.
                    {
                        if (listview_Search.Search_Cache[strKey])
                        {
                            if (strFile == "")
                                strFile = strKey;
                            else
                                strFile = strFile + Environment.NewLine + strKey;
                        }
                    }
                    objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, m_GlobalOp.sFilesFrom, strFile, true);
                    return true;
                }
                else
                {
                    List<string> fileStream;

                    // With true as the second argument, DeleteTreeNodes is used here to return the
                    // selected paths for the root's first level-0 node.
                    fileStream = TVControl.DeleteTreeNodes(m_RemoteTree.Root.Children[0], true);

                    if (fileStream.Count < 1)
                    {
                        m_UIForm.ShowNotSelected(Util.MessageBoxOperation.SelectFile);
                        return false;
                    }
                    for (int i = 0; i < fileStream.Count; i++)
                    {
                        // On a dedup server, paths inside a large-file folder go to a separate
                        // list that feeds the second pass in cont_MTO.
                        if (objUtil.IsLargeFileFolderSelected(fileStream[i])&& UtilDedup.Instance.IsDedupServer)
                        {
                            if (LargeFileStrFile == "")
                                LargeFileStrFile = fileStream[i];
                            else
                                LargeFileStrFile = LargeFileStrFile + Environment.NewLine + fileStream[i];
                            if (UtilDedup.Instance.IsDedupServer)
                            {
                                // The check is on the accumulated string, so only a list
                                // consisting solely of two backslashes becomes "/"; otherwise
                                // every backslash in the list so far becomes "/".
                                if (LargeFileStrFile == "\\\\")
                                    LargeFileStrFile = "/";
                                else
                                    LargeFileStrFile = LargeFileStrFile.Replace("\\", "/");
                            }
                            
                        }
                        else
                        {
                            if (strFile == "")
                                strFile = fileStream[i];
                            else
                                strFile = strFile + Environment.NewLine + fileStream[i];
                            
                            if (UtilDedup.Instance.IsDedupServer)
                            {
                                 if (strFile == "\\\\")
                                    strFile = "/";
                                 else
                                    strFile = strFile.Replace("\\", "/");
                            }
                        }
                        // True for i = 0, 10, 20 and so on, letting the UI process messages during
                        // long selections.
                        if ((i % 10) == 0)
                        {
                            Application.DoEvents();
                        }

                    }
                    // A list is written only when it has content; with at least one path returned,
                    // at least one of the two files is written.
                    if (!string.IsNullOrEmpty(strFile))
                    {
                        objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, m_GlobalOp.sFilesFrom, strFile, true);
                    }
                    if (!string.IsNullOrEmpty(LargeFileStrFile))
                    {
                        objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, "LargeFileMTO.txt", LargeFileStrFile, true);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("WritetoDeleteFileFromTreeView :  " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Wraps WritetoDeleteFileFromTreeView, tracing and returning false on exceptions.
        /// </summary>
        private bool WritetoMoveFile(GlobalOperation m_GlobalOp, Util objUtil, TreeViewControl_Old TVControl = null)
        {
            try
            {
                Boolean isWritetoFileSuccess = WritetoDeleteFileFromTreeView(m_GlobalOp, TVControl, objUtil, m_UIForm);
                string filePath = m_GlobalOp.sAppPath + IBCOMMON + "\\" + m_GlobalOp.sUsername + "\\" + "ListViewRestoreSet" + ".txt";
                return isWritetoFileSuccess;
            }
            catch (Exception ex)
            {
                Write_Trace("WritetoMoveFile:  " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Removes the processed entries both from the search cache and from the visible list.
        /// </summary>
        private void DeleteListViewItems()
        {
            try
            {
                ListView.CheckedListViewItemCollection lviCollection = listview_Search.m_ListViewControl.CheckedItems;  //Fix for issues:10623, 10624 and 10625. TFS #9559.
                // Iterates over a copied key list so cache entries can be removed inside the loop
                // without breaking enumeration.
                foreach (string strKey in listview_Search.Search_Cache.Keys.ToList())   //Fix for issues:10623, 10624 and 10625. TFS #9559.
                {
                    if (listview_Search.Search_Cache[strKey])
                    {
                        listview_Search.Search_Cache.Remove(strKey);
                    }
                }
                // BeginUpdate and EndUpdate suspend redrawing while the checked items are removed.
                listview_Search.m_ListViewControl.BeginUpdate();
                foreach (ListViewItem lvItem in lviCollection)
                {
                    listview_Search.m_ListViewControl.Items.Remove(lvItem);
                }  
                listview_Search.m_ListViewControl.EndUpdate();
            }
            catch (Exception ex)
            {
                Write_Trace("DeleteListViewItems:  " + ex.Message);
            }
        }
        /// <summary>
        /// Shows or hides the form's processing indicator with the localized "MSG_MOVING" text;
        /// exceptions are traced instead of reaching cont_MTO.
        /// </summary>
        private void ShowProcessing(bool show)
        {
            try
            {
                m_UIForm.ShowProcessing(show, UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MOVING"));
            }
            catch (Exception ex)
            {
                Write_Trace("ShowProcessing:  " + ex.Message);
            }
        }

        #region Write_Trace

        /// <summary>
        /// Builds a new GlobalOperation and Util on each call to write the trace; any exception,
        /// including from logging, is discarded so tracing never interrupts the caller.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                GlobalOperation globalop = new GlobalOperation();
                Util objUtil = new Util(globalop.sLogPath, globalop.sEXEPath);
                objUtil.Write_Trace(str);
            }
            catch { }
        }
        #endregion

    } // class
}
