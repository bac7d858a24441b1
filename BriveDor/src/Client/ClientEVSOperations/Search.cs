/*
 * Runs a backup file search, or a trash or snapshot listing, by driving an external operation
 * through ExecuteThread and then filling a shared ListViewControl with the results. cont_Search is
 * the entry point. It checks and sets static completion flags on Main_UI, builds the
 * GlobalOperation settings, and resets the terminate files, whose content "3" means stop and "0"
 * means run. It then reads results one of two ways: line by line through AddtoListViewForRSync,
 * filtered by SearchPatternMatching, or as a whole file through AddtoListView. Both add rows
 * through AddingItemsToListView and then update the paging counters on Main_UI. m_UIForm is only
 * assigned inside cont_Search, so the other instance methods rely on it having run first.
 */
using System;

using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Management;

using Microsoft.Win32;

using Client.Utility;
using Client.Forms;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using Backup.Controls;
using Backup;
using UserControls;
using UserControls.Utility;
using System.Windows.Forms.Automation;
using System.Media;
using System.Reflection.Emit;

namespace Client.ClientEVSOperations
{
    #region Class Search
	/// <summary>
	/// Search for the specified text in the file list.
	/// </summary>
	public class Search
    {

        #region Structures
        #region COPYDATASTRUCT
        /// <summary>
        /// COPYDATASTRUCT
        /// </summary>
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// The fields follow the field order of the Win32 COPYDATASTRUCT that goes with
            /// WM_COPYDATA, so reordering them would change the marshalled layout.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion
        #endregion
        #region VARIABLES
        /// <summary>
        /// Parsed with Convert.ToInt64 in cont_Search, so it must hold a numeric string; an empty
        /// string throws there and ends in the outer catch. AddtoListViewForRSync also uses it as
        /// the line offset where reading starts.
        /// </summary>
        string m_StartPage = "";
        string m_EndPage = "";
        string strResourceValue;
        string m_StartRestype = "";
        /// <summary>
        /// Appended to m_Path to form GlobalOp.sSourcePath, which SearchPatternMatching later
        /// treats as a wildcard pattern.
        /// </summary>
        string m_SearchTxt = "";
        string sVerificationCheck = "";
        string m_Path = "";
        string IBWINSERVERINI = "";
        string IBWINIDRIVEINI = "";
        string ELMERAIDRIVE = "";
        string IBCOMMON = "";
        /// <summary>
        /// Null until cont_Search looks up the open "Main_UI" form; every later helper dereferences
        /// it without checking.
        /// </summary>
        Main_UI m_UIForm = null;
        bool m_FromSearchDelete = false;
        /// <summary>
        /// Drives the paging bookkeeping. 0 moves the counters back in UpadateSearchCount, and any
        /// positive value advances them and records page bounds. 3 only updates the ref id and file
        /// type cursor. Values below 2 allow the rsync fast path in cont_Search.
        /// </summary>
        int m_FrwdBckButtton = 0;
        /// <summary>
        /// Forced to false by the constructor on a dedup server or an optimized database, whatever
        /// the caller passed.
        /// </summary>
        bool m_TrashSearch = false;
        /// <summary>
        /// Only consulted when m_TrashSearch is true: true selects snapshot mode, false selects
        /// trash mode.
        /// </summary>
        private bool isSnapShotSearch;
        private int m_ItemCount;
        /// <summary>
        /// Row count captured before this search runs; UpadateSearchCount subtracts it from
        /// SearchEndCount when paging backwards.
        /// </summary>
        private int m_PrvItemCount;
        private UserControls.ListViewControl listview_Search;
        private bool m_IsLastPage = false;
        /// <summary>
        /// Set by AddingItemsToListView when a record named "/" arrives. That record is not shown,
        /// so the full-page threshold and the backward step both drop by one.
        /// </summary>
        private bool m_IsDummyFileReceived = false;
        private EVSGlobals objGlobal;
        private const int GWL_WNDPROC = (-4);
        private const int WM_COPYDATA = 0x4A;
        private bool IsOptimizedDb = false;
        #endregion
        #region Constructors

        /// <summary>
        /// Constructs the search object.
        /// </summary>
        /// <param name="searchtxt">Text to be searched</param>
        /// <param name="path">Search on specified path only</param>
        /// <param name="start">Start of search in the list of</param>
        /// <param name="listeview">listcontrol</param>
        /// <param name="button">indicating forward, backward or fresh search</param>
        public Search(string searchtxt, string path, string start, ref ListViewControl listeview, int button, bool trashSearch, EVSGlobals objGlbParam, string startfrestype = "", bool FromsearchDelete = false)
		{
            objGlobal = objGlbParam;
            listview_Search = listeview;
            m_SearchTxt = searchtxt;
            m_Path = path;
            m_StartPage = start;
            m_StartRestype = startfrestype;
            m_FrwdBckButtton = button;
            // Taken here, before any search clears the list, so it reflects the page that was on
            // screen.
            m_PrvItemCount = listeview.m_ListViewControl.Items.Count;
            m_FromSearchDelete = FromsearchDelete;
            // These four resource values name the profile folder, INI file and section that
            // cont_Search reads the recalculate flag and StatusKey from.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            GlobalOperation gopr = new GlobalOperation();
            Util util = new Util(gopr.sLogPath, gopr.sEXEPath);

            // Dedup servers and optimized databases never run a trash search, so the flag is
            // cleared for them.
            if (UtilDedup.Instance.IsDedupServer || util.IsOptimizedDB(gopr.sUsername))
            {
                m_TrashSearch = false;
            }
            else
            {
                m_TrashSearch = trashSearch;
            }
 		}
        #endregion

        #region cont_Search
        /// <summary>
        /// cont_Search
        /// </summary>
        /// <param name="IsLocalSearch">Search in the local backup</param>
        public void cont_Search(bool IsLocalSearch)
        {
            ExecuteThread exeThread = new ExecuteThread();

            GlobalOperation GlobalOp = new GlobalOperation();
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            GlobalType.RenameDetail rnDetail = new GlobalType.RenameDetail();
            Parser objXmlparser = new Parser();
            string myPath = string.Empty;

            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);

            String strResult = "";
            String strOutData = string.Empty;
            String strLog = String.Empty;

            string recalculateChk = "";
            bool bRecalculateChk = false;
            DateTime dt = DateTime.Now;
            dt = dt.ToLocalTime();
            string currDateTime = dt.ToString();
            try
            {
                // Reentrancy guard: the method returns silently while a search or reindexing is
                // running. The flag cleared next is restored at the end of the method and in the
                // catch block, so an exception cannot leave searches blocked.
                if (!Main_UI.m_OperComplete.IsSearchComplete || !Main_UI.m_OperComplete.IsReindexingComplete)
                    return;
                
                Main_UI.m_OperComplete.IsSearchComplete = false;

                GlobalOp.OpType = "search";

                // Gets a unique arguments file name; myPath is passed by ref and reused for each
                // later file, which is why it is reset to "" before each call.
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "Search_Args",
                        ".txt", ref myPath);

                GlobalOp.sArgsFile = myPath;
                GlobalOp.nTotRetryCount = 4;

                //Enumeration of forms.
                m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
                // If Main_UI is not open, m_UIForm is null and this line throws; the exception is
                // caught below, which releases the completion flags.
                m_UIForm.lblNoItems.Hide();
                m_UIForm.CloseVersionHistory();

                listview_Search.Cursor = Cursors.WaitCursor;


                // On a dedup server the device id depends on the scope: a local search uses the
                // tree's DiskID, a remote one uses its DeviceID, and it is empty when the tree is
                // unavailable.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (m_UIForm != null && m_UIForm.TreeView_Remote != null && m_UIForm.TreeView_Remote.m_treeViewAdv != null)
                    {
                        if (IsLocalSearch)
                        {
                            GlobalOp.deviceID = m_UIForm.TreeView_Remote.m_treeViewAdv.DiskID;
                        }
                        else
                        {
                            GlobalOp.deviceID = m_UIForm.TreeView_Remote.m_treeViewAdv.DeviceID;
                        }
                    }
                    else
                    {
                        GlobalOp.deviceID = string.Empty;
                    }

                }


                // Exactly one mode flag is set on strucSearch, either search, Snapshot or Trash,
                // and the matching progress message is shown.
                if (!m_TrashSearch)
                {
                    strucSearch.search = true;
                    ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_SEARCHING"));
                }
                else
                {
                    if (isSnapShotSearch)
                    {
                        strucSearch.Snapshot = true;
                        ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_SNAPSHOT_LIST_GEN"));
                    }
                    else
                    {
                        strucSearch.Trash = true;
                        ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_TRASH_LIST_GEN"));
                    }
                }


                // A remote search that follows a delete waits 7 seconds; DelaySearch keeps pumping
                // messages, so the UI stays responsive.
                if (m_FromSearchDelete && !IsLocalSearch)
                {
                    DelaySearch(7000); //Recalculating if restore already run
                }

                //Refresh the form to show searching message.
                Application.DoEvents();

                // Page requests start at m_StartPage and are capped at 1000 results. The same
                // nMaxLimit later decides the last page and the backward step: with 1000 rows the
                // page is full, with 850 it is the last page.
                strucSearch.nStartVal = Convert.ToInt64(m_StartPage);
                strucSearch.frestype = m_StartRestype;
                strucSearch.fromsearchdelete = m_FromSearchDelete;
                strucSearch.Limit = true;
                strucSearch.nMaxLimit = 1000;

                //Data\Output_Log_*.txt
                //Create the Log file.
                myPath = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "OutputFile_Search",
                        ".txt", ref myPath);
                GlobalOp.sOutputLog = myPath;

                //Data\Error_Log_*.txt
                //Create the Error Log file.
                myPath = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "ErrortFile_Search",
                   ".txt", ref myPath);
                GlobalOp.sErrorLog = myPath;
                if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && !m_Path.EndsWith("/"))
                {
                    GlobalOp.sSourcePath = m_Path + "/" + m_SearchTxt;
                }
                else
                {
                    GlobalOp.sSourcePath = m_Path + m_SearchTxt;
                }
                // Temporary output folder under the current user's directory; both result readers
                // look for the output log there.
                GlobalOp.sLocalTemp = Util.CurrentUser(GlobalOp.sAppPath) + "\\IDTEMP";

                myPath = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "search_term_" + Util.CurrentUser(GlobalOp.sAppPath),
         ".txt", ref myPath);
                GlobalOp.sTerminateFile = myPath;

                //Call appropriate methods if portable.
                if ((Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3) || (IsLocalSearch))
                {
                    GlobalOp.nPortable = Client.Utility.UserDetails.IDRIVEAPPLICATION;
                    GlobalOp.sPortablePath = m_UIForm.GetPortablePath() + GlobalOp.sUsername + "\\";
                    if (IsLocalSearch)
                    {
                        GlobalOp.bIsLocalBackup = true;
                    }
                }

                //Delete all terminate files.
                int i = 1;
                while (File.Exists("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + (i).ToString() + ".txt"))
                {
                    m_UIForm.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + (i++).ToString() + ".txt", "3");

                }

                //Write the terminate file as "3"
                m_UIForm.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                m_UIForm.WriteTerminateFile(GlobalOp.sTerminateFile, "3");

                //Refresh the form to read the terminate file.
                Application.DoEvents();

                Thread.Sleep(1000);

                Application.DoEvents();


                //Write the terminate file as "0"
                m_UIForm.WriteTerminateFile(GlobalOp.sTerminateFile, "0");

                strLog = "Search done for '" + m_SearchTxt + "'.\r\n";

                // The ReCalculate_<user> profile value is split on "<<", and a first token of "1"
                // enables recalculation. "1<<x" gives true; an empty value gives an empty array
                // and stays false.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + (IBCOMMON) + "\\"
                     , IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + GlobalOp.sUsername, ref recalculateChk);
                string[] plainRecalculate = recalculateChk.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                if (plainRecalculate != null && plainRecalculate.Length > 0 && plainRecalculate[0].Equals("1")) bRecalculateChk = true;

                if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    GlobalOp.sSSLExeName = ResourceDictionary.Resources.GetResource("SSLRST");
                }
                else
                {
                    GlobalOp.sSSLExeName = "";
                }

                if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    Main_UI.m_RsyncOperComplete.IsSearchStopped = false;
                }
                // Without recalculation, rsync users with a button value below 2 skip the external
                // run and read the existing output log directly. Otherwise ThreadInterface runs
                // the operation and reports problems in sVerificationCheck.
                if (!bRecalculateChk && Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && m_FrwdBckButtton < 2)
                {
                    GlobalOp.sSSLExeName = "";
                    AddtoListViewForRSync(strResult, objXmlparser, GlobalOp, strucSearch, exeThread);
                    strLog += "Search operation returned with '" + listview_Search.m_ListViewControl.Items.Count + "' record(s).";
                }
                else if (exeThread.ThreadInterface(GlobalOp, strucSearch, rnDetail, ref sVerificationCheck))
                {


                    // An empty verification string means the operation succeeded and its output
                    // can be read.
                    if (sVerificationCheck == "")
                    {
                        //Read the output file and update the list control.
                        if (!bRecalculateChk && Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && strucSearch.search)
                        {
                            AddtoListViewForRSync(strResult, objXmlparser, GlobalOp, strucSearch, exeThread);
                            strLog += "Search operation returned with '" + listview_Search.m_ListViewControl.Items.Count + "' record(s).";
                        }
                        else
                        {
                            // Waits 5 seconds before reading the whole output file, then reads the
                            // terminate file. If it holds "3", another search has stopped this one
                            // and the list is left as it was.
                            System.Threading.Thread.Sleep(5000);
                            bool bRet = objUtil.ReadUTF8file(GlobalOp.sAppPath + "\\" + GlobalOp.sLocalTemp + "\\",
                                                exeThread.sOutData, ref strResult, 0);
                            objUtil.ReadUTF8file(GlobalOp.sAppPath, GlobalOp.sTerminateFile, ref strOutData, 0);
                            if (bRet && !strOutData.Equals("3"))
                            {
                                AddtoListView(strResult, objXmlparser, GlobalOp, strucSearch);
                                strLog += "Search operation returned with '" + listview_Search.m_ListViewControl.Items.Count + "' record(s).";
                            }
                            else if (!strOutData.Equals("3"))
                            {
                                listview_Search.m_ListViewControl.Items.Clear();
                                m_UIForm.lblNoItems.Show();
                                ShowProcessing(false, "");
                                listview_Search.Cursor = Cursors.Arrow;
                            }
                        }

                    }
                    else
                    {
                        // On verification failure the progress display is hidden first. Only the
                        // "encryption verification failed" text opens the private key screen:
                        // StatusKey "1", empty or null passes true, "0" passes false, and any
                        // other value shows nothing more.
                        string Chk = "";
                        ShowProcessing(false, "");
                        listview_Search.Cursor = Cursors.Arrow;
                        LoginControl Login = new LoginControl(m_UIForm);
                        if (sVerificationCheck != "")
                        {
                            Write_Trace(sVerificationCheck);
                            if (sVerificationCheck.ToLowerInvariant() == "encryption verification failed")
                            {
                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "");
                                objUtil.ReadUserProfile(GlobalOp.sLogPath + (IBCOMMON) + "\\"
                                   , IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref Chk);
                                if (Chk == "1" || Chk == "" || Chk == null)
                                {
                                    m_UIForm.ShowPrivateKeyScreen(Login, GlobalOp.sUsername, GlobalOp.sPassword, true, true);
                                }
                                else if (Chk == "0")
                                {
                                    m_UIForm.ShowPrivateKeyScreen(Login, GlobalOp.sUsername, GlobalOp.sPassword, false, true);
                                }
                                strLog += "Unable to continue the operation as the private encryption key verification has failed.";
                            }
                        }
                    }
                }
                else
                {
                    // Same handling as the verification failure branch above, for when
                    // ThreadInterface itself returns false.
                    string Chk = "";
                    ShowProcessing(false, "");
                    listview_Search.Cursor = Cursors.Arrow;
                    LoginControl Login = new LoginControl(m_UIForm);
                    if (sVerificationCheck != "")
                    {
                        Write_Trace(sVerificationCheck);
                        if (sVerificationCheck.ToLowerInvariant() == "encryption verification failed")
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "");
                            objUtil.ReadUserProfile(GlobalOp.sLogPath + (IBCOMMON) + "\\"
                               , IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref Chk);
                            if (Chk == "1" || Chk == "" || Chk == null)
                            {
                                m_UIForm.ShowPrivateKeyScreen(Login, GlobalOp.sUsername, GlobalOp.sPassword, true, true);
                            }
                            else if (Chk == "0")
                            {
                                m_UIForm.ShowPrivateKeyScreen(Login, GlobalOp.sUsername, GlobalOp.sPassword, false, true);
                            }
                            strLog += "Unable to continue the operation as the private encryption key verification has failed.";
                        }
                    }
                }
                // Both flags are released here so the next search can pass the guard at the top of
                // the method.
                Main_UI.m_RsyncOperComplete.IsSearchStopped = true;
                Main_UI.m_OperComplete.IsSearchComplete = true;

                // A "device deleted from account" message logs the user off and stops sync, after
                // the completion flags have been released.
                if (sVerificationCheck.ToLowerInvariant().Contains("device deleted from account"))
                {
                    Main_UI _mainUI = (Main_UI)Application.OpenForms["Main_UI"];
                    _mainUI.LogOffFromAccount(LogOffAccountReason.CloudDelete);
                    _mainUI.StopSync();
                }

                if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SSLRST"), true);
                }

            }
            catch (Exception ee)
            {
                // Logs the error, hides the progress display and releases both completion flags so
                // later searches are not locked out. Because show is false, the fallback trash
                // text is passed but not displayed.
                Write_Trace(ee.Message);
                strResourceValue = LocalizationUtility.GetLocalizationString("MSG_TRASH_LIST_GEN");
                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Generating trash list" : strResourceValue;
                ShowProcessing(false, strResourceValue);
                Main_UI.m_RsyncOperComplete.IsSearchStopped = true;
                Main_UI.m_OperComplete.IsSearchComplete = true;

            }

        }
        #endregion

        #region ThreadSafe
        public static void ThreadSafe(Action action)
        {
        }
        #endregion

        #region AddtoListViewForRSync
        /// <summary>
        /// Fill the list view with files/folders.
        /// </summary>
        /// <param name="strData">search output data</param>
        private bool AddtoListViewForRSync(string strData, Parser objXmlparser, GlobalOperation GlobalOp
            , GlobalType.SearchMethods strucSearch, ExecuteThread threadExecute)
        {
            // Reads the output log one line at a time, starting at line nStartVal. It stops when
            // nMaxLimit matches are added, when ReadUTF8FileLine sets bMove at the end, when the
            // terminate file holds "3", or when the error log has content. Only self-closing XML
            // records that pass SearchPatternMatching become rows.
            AttributeDetails xmlAttrib = new AttributeDetails();
            string inputLine = "";

            long lFileLinCount = 25;
            string strTerminate = string.Empty;
            bool bMove = false;
            long hitCount = 0;
            int cnt = 1;
            long nTotalLinesRead = 0;
            bool firstItem = true;
            Util objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
            string sSearchfFilePath = string.Empty;

            try
            {
                sSearchfFilePath = GlobalOp.sAppPath + GlobalOp.sLocalTemp + "\\" + GlobalOp.sOutputLog;
                // Despite its name, nTotalLinesRead is the cap on matched rows, not on lines read.
                // lFileLinCount is advanced by ReadUTF8FileLine, and its final value becomes the
                // next page's start offset.
                nTotalLinesRead = strucSearch.nMaxLimit;
                lFileLinCount = strucSearch.nStartVal;

                // The leading "/" is dropped because SearchPatternMatching compares against file
                // names with their first character already removed.
                if (GlobalOp.sSourcePath.StartsWith("/"))
                {
                    GlobalOp.sSourcePath = GlobalOp.sSourcePath.Substring(1);
                }

				while ((!bMove) && (hitCount < nTotalLinesRead))
				{
                    //Check whether to continue the operation.
                    if (hitCount % 100 == 0)
                    {
                        objUtil.ReadUTF8file(GlobalOp.sAppPath, GlobalOp.sTerminateFile, ref strTerminate, 0);
                        if (strTerminate.Equals("3"))
                            break;
                        Thread.Sleep(10);
                    }

                    if (objUtil.ReadUTF8FileLine(sSearchfFilePath, ref lFileLinCount, ref inputLine, ref bMove) == true)
                    {
                        if (inputLine != "")
                        {
                            // Text before the first "<" is discarded. When there is no "<" at all,
                            // IndexOf returns -1, the line is left unchanged and fails the
                            // StartsWith check below.
                            int nStartOfXml = inputLine.IndexOf("<");
                            if (nStartOfXml > 0)
                            {
                                inputLine = inputLine.Substring(nStartOfXml);
                            }
                            if (inputLine.StartsWith("<") && inputLine.EndsWith("/>"))
                            {
                                objXmlparser.XMLParser(GlobalOp, inputLine, ref xmlAttrib);

                                if (!string.IsNullOrEmpty(xmlAttrib.fName))
                                {
                                    // Records inside the backup_restore_logs_do_not_delete folder
                                    // are excluded even when they match.
                                    if (SearchPatternMatching(xmlAttrib, GlobalOp.sSourcePath, GlobalOp.sUsername) &&
                                        !xmlAttrib.fName.Contains("/backup_restore_logs_do_not_delete/"))
                                    {
                                        // The list is cleared only when the first match arrives,
                                        // so a search with no matches leaves old rows until the
                                        // hitCount check below clears them.
                                        if (firstItem)
                                        {
                                            listview_Search.m_ListViewControl.Items.Clear();
                                            firstItem = false;
                                        }
                                        AddingItemsToListView(xmlAttrib, objUtil);
                                        hitCount++;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed line read is checked against the error log: any error text is
                        // traced and ends the loop. Otherwise the loop only ends if bMove was set,
                        // and if it was not, the read is tried again.
                        string strErrCode = "";
                        objUtil.ReadUTF8file(GlobalOp.sAppPath + Util.CurrentUser(GlobalOp.sAppPath) + "\\IDTEMP\\", GlobalOp.sErrorLog, ref strErrCode, 0);

                        if (!string.IsNullOrEmpty(strErrCode))
                        {
                            objUtil.Write_Trace(strErrCode);
                            break;
                        }
                        //if error log file read fails, move while loop anyways to stop.
                        else if (bMove == true)
                        {
                            break;
                        }
                    }

                    // Pumps messages every 20 iterations; cnt is reset to 0 and then incremented
                    // to 1, keeping the cycle at 20.
                    if ((cnt % 20) == 0)
                    {
                        cnt = 0;
                        Thread.Sleep(2);
                        Application.DoEvents();
                    }
                    cnt++;
                }
				m_ItemCount = listview_Search.m_ListViewControl.Items.Count;
                // No matches clear any rows still shown and show the empty label; the finally
                // block still hides the progress display.
                if (hitCount == 0)
                {
                    if (listview_Search.m_ListViewControl.Visible)
                    {
                        if (m_ItemCount != 0)
                        {
                            listview_Search.m_ListViewControl.Items.Clear();
                        }
                        m_UIForm.lblNoItems.Show();
                    }
                    return false;
                }
                int iTotalItemsCount;
                m_ItemCount = iTotalItemsCount = listview_Search.m_ListViewControl.Items.Count;
                // A short page on a paged request is the last page, and the total becomes
                // SearchEndCount plus the rows shown: an end count of "1000" and 250 rows give the
                // MSG_OF text followed by 1250.
                if (iTotalItemsCount < strucSearch.nMaxLimit && (m_FrwdBckButtton != 0))
				{
					m_IsLastPage = true;
					m_UIForm.SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + (Convert.ToInt32(m_UIForm.SearchEndCount) + m_ItemCount).ToString(); ;

				}
                // Records this page's start and row count, plus the file line offset reached, so
                // the next forward request can resume from there.
                if (m_FrwdBckButtton > 0)
                {
                    string spage = m_StartPage;
                    SetSearchPages(spage, listview_Search.m_ListViewControl.Items.Count.ToString(), lFileLinCount.ToString(), "");
                }

    
                UpadateSearchCount(strucSearch);
          
            }
            catch (Exception exp)
            {
                Write_Trace("AddtoListView: " + exp.Message);
                return false;
            }
            finally
            {
                ShowProcessing(false, "");
                listview_Search.Cursor = Cursors.Arrow;
            }
            return true;
		}
        #endregion

        #region SearchPatternMatching
        private bool SearchPatternMatching(AttributeDetails xmlAttrib, string searchPattern, string sUserName)
        {
            // The first character, normally the leading "/", is removed and the name is
            // lowercased. Only records of type "F" are considered, and the two ldb list files are
            // never matched.
            string fileName = xmlAttrib.fName.Substring(1).ToLowerInvariant();
            string searchPath = string.Empty;
            int index = -1;

            if (!string.IsNullOrEmpty(xmlAttrib.fName) && xmlAttrib.frestype.Equals("F") && 
                !fileName.Equals("filelist_final.ldb") &&
                !fileName.Equals("filelist.ldb"))
            {
                // "*" and "*.*" match every file without further checks.
                if (searchPattern.Equals("*") || searchPattern.Equals("*.*"))
                    return true;

                // When the name has a folder part, the pattern's folder, up to its last "/", must
                // be a prefix of the name after any snapshot folder segment is removed. Then only
                // the last name part (keeping its "/") is compared with the pattern's name part.
                // With no "/" in the pattern the folder is "", which every name starts with.
                if (fileName.LastIndexOf("/") >= 0)
                {
                    searchPath = searchPattern.Substring(0, (searchPattern.LastIndexOf("/") + 1));
                    string backupNum = Util.ParseSnapShotFoldersIndex("/" + searchPath, sUserName);
                    if (!string.IsNullOrEmpty(backupNum))
                    {
                        searchPath = searchPath.Replace("BackUp_nightly." + backupNum + "_" + sUserName + "/", "");
                        searchPattern = searchPattern.Replace("BackUp_nightly."+ backupNum + "_" + sUserName + "/", "");
                    }
                    searchPath = searchPath.ToLowerInvariant();
                    if (!fileName.StartsWith(searchPath))
                    {
                        return false;
                    }

                    fileName = fileName.Substring(fileName.LastIndexOf("/"));
                    searchPattern = searchPattern.Substring(searchPath.Length);
                }

                // Each piece between '*' characters must appear in order, with each search
                // continuing after the previous hit. "rep*.pdf" against "/report.pdf" finds "rep"
                // at 1, then ".pdf" in "ort.pdf", so it matches. Pieces are not anchored, so "a*"
                // also matches "/data".
                foreach (string subpattern in searchPattern.Split('*'))
                {
                    if ((index = fileName.IndexOf(subpattern.ToLowerInvariant())) == -1)
                    {
                        return false;
                    }
                    fileName = fileName.Substring(index + subpattern.Length);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region AddtoListView
		/// <summary>
		/// Fill the list view with files/folders.
		/// </summary>
		/// <param name="strData">search output data</param>
		private bool AddtoListView(string strData, Parser objXmlparser, GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch)
		{	
			// ItemChecked is detached during the bulk fill so adding rows raises no check
			// handling; the finally block reattaches it on every exit path.
			listview_Search.m_ListViewControl.ItemChecked-=new  ItemCheckedEventHandler(listview_Search.m_ListViewControl_ItemChecked);
            AttributeDetails xmlAttrib = new AttributeDetails();
            string[] strArray = null;
            string data = "";
			string refid = "";
			string frestype = "";
            string strTerminate = string.Empty;
            Util objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);

			try
			{
                // Splitting on both "\n" and "\r" and removing empty entries turns CRLF output
                // into one entry per line.
                strArray = strData.Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
							
                // Only IDRIVEAPPLICATION values 1 to 4 are processed; any other value shows the
                // empty label and returns false.
                if ((Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4) ||
					((Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3) ))
					{
						if (strArray.Length == 0)
						{
							if (listview_Search.m_ListViewControl.Visible)
							{
								m_UIForm.lblNoItems.Show();
							}
							return false;
						}
		
						bool firstItem = true;
						int allcount = 0; 
						allcount = strArray.Length;
                        m_IsDummyFileReceived = false;
						// Rows are cleared before parsing, and the dummy flag is reset so a
						// previous page cannot affect this one's thresholds.
						listview_Search.m_ListViewControl.Items.Clear();
						
						for (long i = 0; i < allcount; i++)
						{
                            if (i % 100 == 0)
                            {
                                objUtil.ReadUTF8file(GlobalOp.sAppPath, GlobalOp.sTerminateFile, ref strTerminate, 0);
                                if (strTerminate.Equals("3"))
                                    break;
                            }
                            
                            if (strArray[i] != "")
                            {
                                data = strArray[i];
                               
                                int indexOfXml = data.IndexOf('<');
                                if (indexOfXml > 0)
                                {
                                    data = data.Substring(indexOfXml);
                                }

                                if (data.StartsWith("<") && data.EndsWith("/>") )
                                {
                                    objXmlparser.XMLParser(GlobalOp, data, ref xmlAttrib);

                                    // refid and frestype end up holding the last record's values,
                                    // which serve as the cursor passed to SetSearchPages or to
                                    // Main_UI.
                                    if (xmlAttrib.fName != "")
                                    {
                                        if (firstItem)
                                        {
                                            listview_Search.m_ListViewControl.Items.Clear();
                                            firstItem = false;
                                        }
                                        if (xmlAttrib.fRefId != null || xmlAttrib.fRefId != "")
                                        {
                                            refid = xmlAttrib.fRefId;
                                            
                                        }
                                        if (xmlAttrib.frestype != null && xmlAttrib.frestype != "")
                                        {
                                            frestype = xmlAttrib.frestype;
                                        }
                                        AddingItemsToListView(xmlAttrib, objUtil);
                                    }
                                }
                            }
                            // Pumps messages every 10 lines so the window keeps repainting during
                            // large result sets.
                            if ((i % 10) == 0)
                            {
                                Application.DoEvents();
                            }
						}
                        int iTotalItemsCount;

                        // With the dummy "/" record the server counts one row that is not shown,
                        // so the full-page threshold is nMaxLimit - 1: 999 rows plus the dummy is
                        // a full page, 998 is the last.
                        if (m_IsDummyFileReceived == false)
                        {
                            m_ItemCount = iTotalItemsCount = listview_Search.m_ListViewControl.Items.Count;
                            if ((iTotalItemsCount < strucSearch.nMaxLimit) && (m_FrwdBckButtton != 0))
                            {
                                m_IsLastPage = true;
                                // After a search-delete the end count is recomputed as start +
                                // rows - 1, so start 1001 with 250 rows gives 1250.
                                if (strucSearch.fromsearchdelete)
                                {
                                    m_UIForm.SearchEndCount = (Convert.ToInt32(m_UIForm.SearchStartCount) + m_ItemCount - 1).ToString();
                                    m_UIForm.SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + (Convert.ToInt32(m_UIForm.SearchStartCount) + m_ItemCount - 1).ToString(); ;
                                }
                                else
                                {
                                    m_UIForm.SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + (Convert.ToInt32(m_UIForm.SearchEndCount) + m_ItemCount).ToString(); ;
                                }
					        }
                        }
                        else
                        {
                            m_ItemCount = iTotalItemsCount = listview_Search.m_ListViewControl.Items.Count;
                            if ((iTotalItemsCount < (strucSearch.nMaxLimit - 1)) && (m_FrwdBckButtton != 0))
                            {
                                m_IsLastPage = true;
                                if (strucSearch.fromsearchdelete)
                                {
                                    m_UIForm.SearchEndCount = (Convert.ToInt32(m_UIForm.SearchStartCount) + m_ItemCount - 1).ToString();
                                    m_UIForm.SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + (Convert.ToInt32(m_UIForm.SearchStartCount) + m_ItemCount - 1).ToString(); ;
                                }
                                else
                                {
                                    m_UIForm.SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF").Trim() + "   " + (Convert.ToInt32(m_UIForm.SearchEndCount) + m_ItemCount).ToString(); ;
                                }
                            }
                        }
				  
                        // Button value 3 only hands the cursor to Main_UI and skips the page
                        // bounds and count updates.
                        if (m_FrwdBckButtton == 3)
                        {
                            m_UIForm.updateRefID(refid);
                            m_UIForm.updatefrestype(frestype);
                        }
                        else
                        {
                            if (m_FrwdBckButtton > 0)
                            {
                                string pstart = m_StartPage;
                                SetSearchPages(pstart, listview_Search.m_ListViewControl.Items.Count.ToString(), refid, frestype);
                            }
                            UpadateSearchCount(strucSearch);
                        }
						
						if (listview_Search.m_ListViewControl.Visible && listview_Search.m_ListViewControl.Items.Count == 0)
						{
							m_UIForm.lblNoItems.Show();
						}

						return true;
					}
					else
					{
						if (listview_Search.m_ListViewControl.Visible)
						{
							m_UIForm.lblNoItems.Show();
						}
						return false;
					}
				}
				catch (Exception exp)
				{
					Write_Trace("AddtoListView: " + exp.Message);
					return false;
				}
				finally
				{
					listview_Search.m_ListViewControl.ItemChecked+=new  ItemCheckedEventHandler(listview_Search.m_ListViewControl_ItemChecked);
					ShowProcessing(false, "");
					listview_Search.Cursor = Cursors.Arrow;
				}

		}
		#endregion

		#region AddingItemsToListView
		public void AddingItemsToListView(AttributeDetails arrItem, Util objUtil)
		{
			ListViewItem lvi = null;
			try

			{
                // A record named exactly "/" is a marker only: it sets the dummy flag and adds no
                // row.
                if (arrItem.fName == "/")
                {
                    m_IsDummyFileReceived = true;
                }
                else
                {
                    if (!arrItem.fName.StartsWith("/"))
                    {
                        arrItem.fName = "/" + arrItem.fName;
                    }

                    m_UIForm.lblNoItems.Hide(); 

                    // On a dedup server the whole path is converted for display. Otherwise a split
                    // into at most three parts turns "/C/Users/a.txt" into "C" and "Users/a.txt",
                    // shown as "C\" plus the converted rest. A name with a single segment has no
                    // third part, and the resulting exception is logged and the row skipped.
                    if (UtilDedup.Instance.IsDedupServer)
                    {
                        if (arrItem.fName.EndsWith("/"))
                            lvi = listview_Search.m_ListViewControl.Items.Add(Util.ConvertToWinPath(arrItem.fName), 1); //Folder Icon
                        else
                            lvi = listview_Search.m_ListViewControl.Items.Add(Util.ConvertToWinPath(arrItem.fName), 0); //File Icon
                    }
                    else
                    {
                        string[] arrFName = arrItem.fName.Split(new char[] { '/' }, 3);
                        if (arrItem.fName.EndsWith("/"))
                            lvi = listview_Search.m_ListViewControl.Items.Add(arrFName[1] + "\\" + Util.ConvertToWinPath(arrFName[2]), 1); //Folder Icon
                        else
                            lvi = listview_Search.m_ListViewControl.Items.Add(arrFName[1] + "\\" + Util.ConvertToWinPath(arrFName[2]), 0); //File Icon
                    }

                    // A version column is added only when the list's second column header is the
                    // version header, for non-rsync users with sync disabled, so subitems stay
                    // aligned with the columns.
                    if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && !objUtil.IsSyncEnabled(Client.Utility.UserDetails.GetUserDetailsObj().sUsername)
                        && listview_Search.m_ListViewControl.Columns[1].Text.Equals(LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_VERSION")))
                    {
                        lvi.SubItems.Add(arrItem.fVersion);
                    }
                    string sFileSize = m_UIForm.FormatSize(arrItem.fSize);
                    // Type "F" always shows a size; other types show a size unless the name ends
                    // in "/", which gets a blank cell.
                    if (arrItem.frestype.ToUpper() == "F")
                    {
                        lvi.SubItems.Add(sFileSize);
                    }
                    else
                    {
                        if (!arrItem.fName.EndsWith("/"))
                        {
                            lvi.SubItems.Add(sFileSize);
                        }
                        else
                        {
                            lvi.SubItems.Add("");
                        }
                    }

                    lvi.SubItems.Add(arrItem.fMod_Time);
                }

            }
			catch (Exception exp)
			{
				Write_Trace("AddingItemsToListView: " + exp.Message);
			}

		}
		#endregion
		
        #region ShowProcessing
		private void ShowProcessing(bool show, string str)
		{
			m_UIForm.ShowProcessing(show, str);
		}
        #endregion

        #region SetSearchPages
		private void SetSearchPages(string start, string end, string refid ,string frestype)
		{
			m_UIForm.SetSearchPageValues(start, end, refid , frestype);
		}
		#endregion

        #region UpadateSearchCount
		private void UpadateSearchCount(GlobalType.SearchMethods strucSearch)
		{
            // Forward requests add 1 to the start count. Backward requests step the start back by
            // nMaxLimit, or by one less when the dummy record was received, and move the end back
            // by the rows shown before. Start "2001", end "2500" and 500 previous rows give 1001
            // and 2000.
            if (m_FrwdBckButtton > 0)
			{
				m_UIForm.SearchStartCount = (Convert.ToInt32(m_UIForm.SearchStartCount) + 1).ToString();
			}
			else if (m_FrwdBckButtton == 0)
			{
                if (m_IsDummyFileReceived == false)
                {
                    m_UIForm.SearchStartCount = (Convert.ToInt32(m_UIForm.SearchStartCount) - strucSearch.nMaxLimit).ToString();
                }
                else
                {
                    m_UIForm.SearchStartCount = (Convert.ToInt32(m_UIForm.SearchStartCount) - (strucSearch.nMaxLimit - 1)).ToString();
                }
				m_UIForm.SearchEndCount = (Convert.ToInt32(m_UIForm.SearchEndCount) - m_PrvItemCount).ToString();
			}
		}
		#endregion

        #region  Write_Trace
		/// <summary>
		/// Exceptions from logging are swallowed, so a tracing failure never interrupts a search or
		/// its error handling.
		/// </summary>
		public void Write_Trace(string str)
		{
			try
			{
				GlobalOperation gopr = new GlobalOperation();
				Util trace = new Util(gopr.sLogPath, gopr.sEXEPath);
				trace.Write_Trace(str);
			}
			catch{}
		}
		#endregion

        #region DelaySearch
        /// <summary>
        /// Non-positive delays return immediately. The WinForms timer ticks on the UI thread, so
        /// the loop must pump messages with DoEvents for Tick to run and clear Enabled. This only
        /// works when called on a thread with a message loop, and it blocks the caller for roughly
        /// the given time.
        /// </summary>
        public void DelaySearch(int milliseconds)
        {
            System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();

            if (milliseconds == 0 || milliseconds < 0) return;

            timer1.Interval = milliseconds;
            timer1.Enabled = true;
            timer1.Start();
            

            timer1.Tick += (s, e) =>
            {
                timer1.Enabled = false;
                timer1.Stop();

            };

            while (timer1.Enabled)
            {
                Application.DoEvents();
            }
        }
        #endregion
    }
		#endregion
}
