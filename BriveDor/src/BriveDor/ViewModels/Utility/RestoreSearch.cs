/*
 * Runs a restore-side search for items under a backup path and, on most routes, parses the results
 * into SearchResultModel rows held in SearchList. The constructor fixes the search text, path,
 * start page, button value and trash flag. cont_Search then fills a GlobalOperation and a
 * SearchMethods request and signals any earlier search to stop through terminate files. It runs
 * the search through ExecuteThread and sends the output to a wim image search, to a line-by-line
 * log reader for rsync users, or to a parser of the whole output file. Both readers poll the
 * terminate file and stop when it holds "3".
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Client;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.Utility;
using BriveDorModels.RestoreModel;
using IDUserControlLib.ViewModels.Utility;
using GarviNix.AppResource;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Connect;
using Newtonsoft.Json.Linq;
using GarviNix.Wimlib;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// RestoreSearch
    /// </summary>
    public class RestoreSearch
    {
        #region Private members
        private string strResourceValue;      
        /// <summary>
        /// Button value from the constructor; cont_Search streams the rsync log directly only while
        /// this is below 2, and a nonzero value takes part in the last-page check.
        /// </summary>
        private int m_FrwdBckButtton;
        /// <summary>
        /// Kept from the constructor only on non-dedup servers without an optimized database; when
        /// set, the request uses the Trash or Snapshot flag instead of the plain search flag.
        /// </summary>
        private bool m_TrashSearch;
        private bool isSnapShotSearch = false;
        int m_ItemCount = 0;
        int m_PrvItemCount = 0;
        bool m_IsLastPage = false;
        private bool IsOptimizedDb;
        #endregion

        #region Public members
        /// <summary>
        /// Replaced with a new collection on every whole-file or wim parse and on empty or failed
        /// runs. It is left as it was when a run stops on the "3" marker or when the wim key check
        /// fails.
        /// </summary>
        public ObservableCollection<SearchResultModel> SearchList { get; set; }
        public Util objUtil = null;
        private EVSGlobals objGlobal = null;
        private ItemSelectedEventHandler Add = null;
        private ItemSelectedEventHandler Remove = null;
        /// <summary>
        /// Selects the wim image route in cont_Search and the local full-backup portable path;
        /// SelectedWimVersion picks the wim file and its reference wims.
        /// </summary>
        public bool IsWimlibSearch { get; set; }
        public string SelectedWimVersion { get; set; }
        public string ServerRoot { get; set; }
        #endregion

        #region Private Constants members
        private string m_StartPage = "";
        private string m_SearchTxt = "";
        private string m_Path = "";
        /// <summary>
        /// Filled from resources in the constructor and used to locate the profile entry that holds
        /// the ReCalculate option.
        /// </summary>
        string IBWINIDRIVEINI = "";
        string ELMERAIDRIVE = "";
        string IBCOMMON = "";
        #endregion

        /// <summary>
        /// RestoreSearch
        /// </summary>
        /// <param name="searchtxt"></param>
        /// <param name="path"></param>
        /// <param name="start"></param>
        /// <param name="button"></param>
        /// <param name="trashSearch"></param>
        /// <param name="objGlbParam"></param>
        /// <param name="add"></param>
        /// <param name="remove"></param>
        public RestoreSearch(string searchtxt, string path, string start, int button, bool trashSearch, EVSGlobals objGlbParam, ItemSelectedEventHandler add, ItemSelectedEventHandler remove)
        {
            // Stores the request inputs; the search text and path are joined into the source path
            // only when cont_Search runs.
            objGlobal = objGlbParam;
            m_SearchTxt = searchtxt;
            m_Path = path;
            m_StartPage = start;
            m_FrwdBckButtton = button;
            m_PrvItemCount = 0;
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            GlobalOperation glbOperation = new GlobalOperation();
            objUtil = new Util(glbOperation.sLogPath, glbOperation.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            // Trash search is honoured only when the server is not a dedup server and the user's
            // database is not optimized; otherwise cont_Search falls back to a plain search.
            if (!UtilDedup.Instance.IsDedupServer && !objUtil.IsOptimizedDB(glbOperation.sUsername))
            {
                // for snapshot search also trash search is considered to produce the trashed objects along 
                m_TrashSearch = trashSearch;
            }
            else
            {
                m_TrashSearch = false;
            }
            Add = add;
            Remove = remove;
        }

        /// <summary>
        /// ContinueSearch
        /// </summary>
        /// <param name="IsLocalSearch"></param>
        /// <param name="start"></param>
        /// <param name="frestype"></param>
        /// <param name="FromPrevButton"></param>
        public async System.Threading.Tasks.Task cont_Search(bool IsLocalSearch, string start = "0", string frestype = "", bool FromPrevButton = false)
        {
            // Builds one search request, runs it and routes the output to a reader. start is
            // parsed with Convert.ToInt32, so a non-numeric value throws and ends in the catch at
            // the bottom without touching SearchList.
            ExecuteThread exeThread = new ExecuteThread();    // ExecuteThread CLass Object for Calling ExecuteThreadMethods
            GlobalOperation glbOperation = new GlobalOperation();    // GlobalOperation CLass Object for Calling Methods
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            GlobalType.RenameDetail physicalLocationFileRenameList = new GlobalType.RenameDetail();
            Parser objXmlparser = new Parser();
            string strArg = string.Empty;
            string errors = "";
            string strData = string.Empty;
            string strOption = string.Empty;

            try
            {
                // set the search as running
                BriveDor.ViewModels.ViewModelServices.ViewModelService.GetOperationStatus.IsSearchComplete = false;
                glbOperation.OpType = "search";

                // file to search with args
                objUtil.VerifyAndReassignFileName(glbOperation.sAppPath, "Search_Args", ".txt", ref strArg);
                glbOperation.sArgsFile = strArg;

                glbOperation.nTotRetryCount = 4;
                // Local searches take the selected device's ServerRoot, remote ones its DeviceID.
                // A remote search with no ID then falls back to CurrentUserData.DeviceId and
                // finally to a lookup by username. A local search with no selected device keeps an
                // empty ID.
                if (ViewModelService.Instance.SelectedDeviceInRestore != null)
                {
                    if (IsLocalSearch)
                    {
                        glbOperation.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.ServerRoot;
                    }
                    else
                    {
                        glbOperation.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                    }
                }
                if (string.IsNullOrEmpty(glbOperation.deviceID) && !IsLocalSearch)
                {
                    glbOperation.deviceID = CurrentUserData.DeviceId;
                }
                if (string.IsNullOrEmpty(glbOperation.deviceID) && !IsLocalSearch)
                {
                    glbOperation.deviceID = objUtil.GetDeviceInfo(CurrentUserData.Username).DeviceID;
                }
                // Exactly one request flag is set: Snapshot or Trash for a trash search, and the
                // plain search flag otherwise, which both remaining branches set alike.
                if (m_TrashSearch)
                {
                    if (isSnapShotSearch)
                        strucSearch.Snapshot = true;
                    else
                        strucSearch.Trash = true;
                }
                else if (!m_TrashSearch && GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    strucSearch.search = true;
                }
                else
                {
                    strucSearch.search = true;
                }
                strucSearch.nStartVal = Convert.ToInt32(start);
                strucSearch.Limit = true;

                // Increased search limit to 1001 - requirement: show next if there are results > 1000
                strucSearch.nMaxLimit = 1001;

                strucSearch.frestype = frestype;

                strArg = "";
                objUtil.VerifyAndReassignFileName(glbOperation.sAppPath, "OutputFile_Search", ".txt", ref strArg);
                glbOperation.sOutputLog = strArg;
                strArg = "";
                objUtil.VerifyAndReassignFileName(glbOperation.sAppPath, "ErrortFile_Search", ".txt", ref strArg);
                glbOperation.sErrorLog = strArg;
                if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    if (!m_Path.EndsWith("/"))
                    {
                        glbOperation.sSourcePath = m_Path + "/" + m_SearchTxt;
                    }
                    else
                    {
                        glbOperation.sSourcePath = m_Path + m_SearchTxt;
                    }
                }
                else
                {
                    glbOperation.sSourcePath = m_Path + m_SearchTxt;
                }
                // sLocalTemp is relative; readers later prefix it with sAppPath to find output and
                // error files.
                glbOperation.sLocalTemp = Util.CurrentUser(glbOperation.sAppPath) + "\\IDTEMP";
                strArg = "";
                objUtil.VerifyAndReassignFileName(glbOperation.sAppPath, "search_term_" + Util.CurrentUser(glbOperation.sAppPath), ".txt", ref strArg);
                glbOperation.sTerminateFile = strArg;
                // Portable applications (values 2 and 3), local searches and wim searches all get
                // a portable path; wim searches use the local full-backup root, the rest the local
                // backup root.
                if ((Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3) || IsLocalSearch || IsWimlibSearch)
                {
                    glbOperation.nPortable = Client.Utility.UserDetails.IDRIVEAPPLICATION;
                    if (IsWimlibSearch)
                    {
                        glbOperation.sPortablePath = objUtil.GetPortablePath(objUtil.APPDATA_PATH, BackupSetType.LocalFullBackup) + glbOperation.sUsername + '\\';
                    }
                    else
                    {
                        glbOperation.sPortablePath = objUtil.GetPortablePath(objUtil.APPDATA_PATH, BackupSetType.Local) + glbOperation.sUsername + '\\';
                    }
                    if (IsLocalSearch)
                    {
                        glbOperation.bIsLocalBackup = true;
                    }
                }
                // Writes "3" into search_term_<user>1.txt, search_term_<user>2.txt and so on while
                // each exists by its relative name. It then writes "3" into the unnumbered file
                // and this run's file, so earlier searches polling any of them stop. The
                // one-second pause gives them time to read it before this run's file is reset to
                // "0".
                int r = 1;
                while (File.Exists("search_term_" + Util.CurrentUser(glbOperation.sAppPath) + r + ".txt"))
                {
                    WriteTerminateFile("search_term_" + Util.CurrentUser(glbOperation.sAppPath) + r++ + ".txt", "3");
                }

                WriteTerminateFile("search_term_" + Util.CurrentUser(glbOperation.sAppPath) + ".txt", "3");
                WriteTerminateFile(glbOperation.sTerminateFile, "3");
                Thread.Sleep(1000);
                WriteTerminateFile(glbOperation.sTerminateFile, "0");

                // The ReCalculate profile value is split on "<<"; a first token of "1", as in
                // "1<<x", marks the search as coming from a recalculation and keeps rsync users on
                // the whole-file route below.
                objUtil.ReadUserProfile(glbOperation.sAppPath + IBCOMMON + '\\', IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + glbOperation.sUsername, ref strOption);
                string[] trashRecalSearchOption = strOption.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                bool searchFromRsyncRecall = false;
                if (trashRecalSearchOption != null && trashRecalSearchOption.Length > 0 && trashRecalSearchOption[0].Equals("1"))
                {
                    searchFromRsyncRecall = true;
                }
                // Rsync users run the search through the SSLRST executable; everyone else passes
                // an empty name.
                if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    glbOperation.sSSLExeName = ResourceDictionary.Resources.GetResource("SSLRST");
                }
                else
                {
                    glbOperation.sSSLExeName = string.Empty;
                }
                glbOperation.OpType = "search";
                Write_UITrace("RestoreSearch.cont_Search :  ");
                TaskResults exeResults = await exeThread.ThreadInterfaceAsync(glbOperation, strucSearch, physicalLocationFileRenameList);

                // This branch runs before the execution result is checked. Rsync users outside a
                // recalculation with a button value of 0 or 1 always stream the output log, even
                // if the search did not execute.
                if (!searchFromRsyncRecall && Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && m_FrwdBckButtton < 2)
                {
                    glbOperation.sSSLExeName = string.Empty;
                    AddtoListViewForRSync(strData, objXmlparser, glbOperation, strucSearch, exeThread);
                }
                else if (IsWimlibSearch)
                {
                        var wimLocation = Directory.GetParent(glbOperation.sPortablePath.TrimEnd('\\')).FullName;
                        var deviceID = string.Empty;
                        if (ViewModelService.Instance.SelectedDeviceInRestore != null)
                        {
                            // On a dedup server the wim folder is named after ServerRoot rather
                            // than DeviceID.
                            if (UtilDedup.Instance.IsDedupServer)
                            {
                                deviceID = ViewModelService.Instance.SelectedDeviceInRestore.ServerRoot;
                            }
                            else
                            {
                                deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                            }
                        }
                        var localWimDir = Path.Combine(wimLocation, "Local", glbOperation.sUsername, deviceID);
                        var tempLocation = Path.Combine(glbOperation.sAppPath, objUtil.IBCOMMON, glbOperation.sUsername, "idwtemp");
                        var configObj = new WimlibConfigHelper(localWimDir, objUtil, RestoreViewModelService.Instance.SelectedWimRestoreOption);

                        //Verify Enc Key
                        if (!configObj.VerifyHashForEncKey(tempLocation))
                            return;

                        var selectedWimFileInfo = configObj.GetSelectedWimFileInfo(SelectedWimVersion);
                        var refWims = configObj.GetRefWims(SelectedWimVersion);
                        if (refWims.Count > 1)
                        {
                            refWims.Reverse();
                        }
                        // The wim command gets the same offset and 1001-row limit as the main
                        // request, plus the reference wims and the terminate file so it can be
                        // stopped the same way.
                        var wimSearchCmd = new WimlibSearchCommand(selectedWimFileInfo.WimFilePath, selectedWimFileInfo.LastIndex, m_SearchTxt, m_Path, tempLocation, strucSearch.nStartVal, strucSearch.nMaxLimit, refWims, FromPrevButton, glbOperation.sTerminateFile);
                        wimSearchCmd.Execute();
                        if (wimSearchCmd.IsExecutionSuccess)
                        {
                            // The "wimsearch" type makes AddtoListView number each row itself,
                            // since these results carry no reference ID.
                            glbOperation.OpType = "wimsearch";
                            string strSearchResults = "";
                            bool bSearchResultsFileExists = objUtil.ReadUTF8file(wimSearchCmd.OutputPath, "SearchResults.txt" , ref strSearchResults);
                            objUtil.ReadUTF8file(glbOperation.sAppPath, glbOperation.sTerminateFile, ref errors);
                            // There are three outcomes: results that were not stopped are parsed,
                            // a missing results file gives an empty list, and a "3" in the
                            // terminate file leaves SearchList unchanged.
                            if (bSearchResultsFileExists && !errors.Equals("3"))
                            {
                                AddtoListView(strSearchResults, objXmlparser, glbOperation, strucSearch);
                            }
                            else if (!errors.Equals("3"))
                            {
                                SearchList = new ObservableCollection<SearchResultModel>();
                            }
                        }
                        else
                        {
                            SearchList = new ObservableCollection<SearchResultModel>();
                        }
                }
                else if (exeResults.isExecuted)
                {
                    // Even after a successful run, a plain search by an rsync user outside a
                    // recalculation is read by the streaming log reader instead of the whole-file
                    // parser.
                    if (!searchFromRsyncRecall && Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && strucSearch.search)
                    {
                        AddtoListViewForRSync(strData, objXmlparser, glbOperation, strucSearch, exeThread);
                    }
                    else
                    {
                        // The output file named by ExecuteThread is read from sAppPath\sLocalTemp;
                        // parsing proceeds only if it exists and the run was not stopped.
                        bool listExists = objUtil.ReadUTF8file(glbOperation.sAppPath + "\\" + glbOperation.sLocalTemp + "\\", exeThread.sOutData, ref strData);
                        objUtil.ReadUTF8file(glbOperation.sAppPath, glbOperation.sTerminateFile, ref errors);
                        if (listExists && !errors.Equals("3"))
                        {
                            AddtoListView(strData, objXmlparser, glbOperation, strucSearch);
                        }
                        else if(!errors.Equals("3"))
                        {
                            SearchList = new ObservableCollection<SearchResultModel>();
                        }
                    }
                }
                else if (exeResults.errors != "")
                {
                    Write_UITrace(exeResults.errors);
                    // The error text is lowercased before it is compared with the localized
                    // encryption-verification message; a match opens the private key view through
                    // AccountLogout.
                    if (exeResults.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                    {
                        var logout = new BriveDor.ViewModels.LoginProcess.AccountLogout();
                        logout.RaiseShowPvtKeyView();
                    }
                }

                if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    // After every search by an rsync user, Util.IsExeRunning is called for the
                    // SSLRST executable with its flag set to true.
                    Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SSLRST"), true);
                }

            }
            catch (Exception e)
            {
                // Any failure is only traced; strResourceValue gets the localized trash-list text,
                // or the built-in English text when that lookup is empty.
                Write_UITrace("Error in RestoreSearch.cont_Search :  " + e.Message);
                strResourceValue = LocalizationUtility.GetLocalizationString("MSG_TRASH_LIST_GEN");
                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Generating trash list" : strResourceValue;
            }
        }

        /// <summary>
        /// Writes the given value into a file under sAppPath; failures are only traced, so
        /// cont_Search goes on even if a stop value could not be written.
        /// </summary>
        public void WriteTerminateFile(string file, string data)
        {
            GlobalOperation glbOperation = new GlobalOperation();    // GlobalOperation CLass Object for Calling Methods
            try
            {
                objUtil.WriteintoUTF8file(glbOperation.sAppPath, file, data, true);
            }
            catch (Exception e)
            {
                Write_UITrace("Error in RestoreSearch.StopWrite :  " + e.Message);
            }
        }

        /// <summary>
        /// AddtoListViewForRSync
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="objXmlparser"></param>
        /// <param name="GlobalOp"></param>
        /// <param name="strucSearch"></param>
        /// <param name="threadExecute"></param>
        /// <returns></returns>
        private bool AddtoListViewForRSync(string strData, Parser objXmlparser, GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch, ExecuteThread threadExecute)
        {
            // Reads the output log one line at a time, starting from the nStartVal position handed
            // by reference to ReadUTF8FileLine. Matching items are counted in j up to nMaxLimit;
            // returns false when nothing matched or on an exception.
            AttributeDetails xmlAttrib = new AttributeDetails();
            string strLineFromMetaData = "";
            long strLine = 25;
            string errors = string.Empty;
            bool bReadStatus = false;
            long j = 0;
            int iAppDelayCount = 1;

            long maxCount = 0;
            string sLogPath = string.Empty;

            try
            {
                sLogPath = GlobalOp.sAppPath + GlobalOp.sLocalTemp + @"\" + GlobalOp.sOutputLog;
                maxCount = strucSearch.nMaxLimit;
                strLine = strucSearch.nStartVal;
                // The leading "/" is dropped because SearchPatternMatching also strips the first
                // character of each item name before comparing.
                if (GlobalOp.sSourcePath.StartsWith(@"/"))
                {
                    GlobalOp.sSourcePath = GlobalOp.sSourcePath.Substring(1);
                }

                // The loop ends when the reader reports completion, j reaches the limit, the
                // terminate file holds "3" or the error log has text.
                while (!bReadStatus && j < maxCount)
                {
                    // j counts only matches, so this check and its 10 ms pause run on every line
                    // read while the match count sits at a multiple of 100, including zero.
                    if (j % 100 == 0)
                    {
                        objUtil.ReadUTF8file(GlobalOp.sAppPath, GlobalOp.sTerminateFile, ref errors, 0);
                        if (errors.Equals("3"))
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    // A failed line read consults the error log first; an empty log with no
                    // completion flag makes the loop try the next read.
                    if (!objUtil.ReadUTF8FileLine(sLogPath, ref strLine, ref strLineFromMetaData, ref bReadStatus))
                    {
                        objUtil.ReadUTF8file(GlobalOp.sAppPath + Util.CurrentUser(GlobalOp.sAppPath) + "\\IDTEMP\\", GlobalOp.sErrorLog, ref errors, 0);
                        if (!string.IsNullOrEmpty(errors))
                        {
                            objUtil.Write_UITrace(errors);
                            break;
                        }
                        if (bReadStatus)
                        {
                            break;
                        }
                        continue;
                    }

                    if (strLineFromMetaData != "")
                    {
                        // Text before the first '<' is dropped, so "x<item/>" becomes "<item/>"; a
                        // line without '<' stays as it is and fails the check below.
                        int startIndex = strLineFromMetaData.IndexOf('<');
                        if (startIndex > 0)
                            strLineFromMetaData = strLineFromMetaData.Substring(startIndex);
                        // Only complete self-closing elements on a single line are parsed;
                        // anything else is skipped without counting.
                        if (strLineFromMetaData.StartsWith("<") && strLineFromMetaData.EndsWith("/>"))
                        {
                            objXmlparser.XMLParser(GlobalOp, strLineFromMetaData, ref xmlAttrib, "");
                            // An item counts only if it has a name, matches the pattern and is not
                            // under the backup_restore_logs_do_not_delete folder.
                            if (!string.IsNullOrEmpty(xmlAttrib.fName) && SearchPatternMatching(xmlAttrib, GlobalOp.sSourcePath, GlobalOp.sUsername) &&
                                !xmlAttrib.fName.Contains("/backup_restore_logs_do_not_delete/"))
                            {
                                AddingItemsToListView(xmlAttrib, objUtil);
                                j++;
                            }
                        }
                    }

                    // The counter starts at 1 and is reset at 20, so every 20th pass sleeps 2 ms.
                    if (iAppDelayCount % 20 == 0)
                    {
                        // resting thread to let other thread work
                        iAppDelayCount = 0;
                        Thread.Sleep(2);
                    }
                    iAppDelayCount++;
                }
                m_ItemCount = 0;
                if (j == 0)
                {
                    return false;
                }
                if (m_ItemCount % strucSearch.nMaxLimit != 0 && m_FrwdBckButtton != 0)
                {
                    m_IsLastPage = true;
                }
            }
            catch (Exception e)
            {
                Write_UITrace("Error in RestoreSearch.AddtoListView: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches the item name against a wildcard search pattern
        /// </summary>
        /// <param name="xmlAttrib"></param>
        /// <param name="searchPattern"></param>
        /// <param name="sUserName"></param>
        /// <returns></returns>
        private bool SearchPatternMatching(AttributeDetails xmlAttrib, string searchPattern, string sUserName)
        {
            // Matches only file rows whose type is "F" and skips the two filelist .ldb names. "*"
            // and "*.*" match every file; otherwise the folder prefix must match and the rest is a
            // wildcard check, with any exception returning false.
            try
            {
                // The first character of the name is dropped and the rest is lowercased, so
                // "/Docs/A.txt" becomes "docs/a.txt".
                string path = xmlAttrib.fName.Substring(1).ToLowerInvariant();
                string restoreLocation = string.Empty;

                int strtPos = -1;
                if (!string.IsNullOrEmpty(xmlAttrib.fName) && xmlAttrib.frestype.Equals("F") && !path.Equals("filelist_final.ldb") && !path.Equals("filelist.ldb"))
                {
                    if (searchPattern.Equals("*") || searchPattern.Equals("*.*"))
                    {
                        return true;
                    }
                    if (path.LastIndexOf("/") >= 0)
                    {
                        // The folder part of the pattern runs through its last "/". A pattern
                        // without "/" gives an empty folder, which every path starts with.
                        restoreLocation = searchPattern.Substring(0, searchPattern.LastIndexOf("/") + 1);
                        string _index = Util.ParseSnapShotFoldersIndex("/" + restoreLocation, sUserName);
                        if (!string.IsNullOrEmpty(_index))
                        {
                            // When the folder names a nightly snapshot, that snapshot segment is
                            // removed from both the folder and the pattern so the live path can be
                            // compared.
                            restoreLocation = restoreLocation.Replace("BackUp_nightly." + _index + "_" + sUserName + "/", "");
                            searchPattern = searchPattern.Replace("BackUp_nightly." + _index + "_" + sUserName + "/", "");
                        }
                        restoreLocation = restoreLocation.ToLowerInvariant();
                        if (!path.StartsWith(restoreLocation))
                        {
                            return false;
                        }
                        // Only the last segment of the path, with its leading "/", and the pattern
                        // text after the folder are kept for the wildcard check.
                        path = path.Substring(path.LastIndexOf("/"));
                        searchPattern = searchPattern.Substring(restoreLocation.Length);
                    }
                    // Each piece between "*" must appear after the previous one. For "rep*.txt"
                    // against "/report.txt", "rep" is found at 1 leaving "ort.txt", then ".txt" is
                    // found at 3, so it matches. Pieces need not start the name, and empty pieces
                    // match at 0.
                    foreach (var pattern in searchPattern.Split('*'))
                    {
                        if ((strtPos = path.IndexOf(pattern.ToLowerInvariant())) == -1)
                        {
                            return false;
                        }
                        path = path.Substring(strtPos + pattern.Length);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Write_UITrace("Error in RestoreSearch.SearchPatternMatching: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// AddtoListView
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="objXmlparser"></param>
        /// <param name="GlobalOp"></param>
        /// <param name="strucSearch"></param>
        /// <returns></returns>
        private bool AddtoListView(string strData, Parser objXmlparser, GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch)
        {
            // Parses a whole output text into SearchList, one line at a time; returns true once
            // the lines are processed and false when there are none, the application value is
            // outside 1 to 4, or an exception occurs.
            AttributeDetails xmlAttrib = new AttributeDetails();
            string[] strLine = null;
            string strLineFromMetaData = "";
            string errors = string.Empty;
            // The list is replaced before parsing, so earlier rows disappear even when this
            // returns false.
            SearchList = new ObservableCollection<SearchResultModel>();
            try
            {
                strLine = strData.Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                // Both halves require at least one line, so together they accept application
                // values 1 to 4 and return false with an empty list otherwise.
                if ((strLine.Length > 0 && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)) ||
                    (strLine.Length > 0 && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)))
                {
                    int progressBarValue = 0;
                    progressBarValue = strLine.Length;
                    for (long j = 0; j < progressBarValue; j++)
                    {
                        // Here j counts every line, so the terminate file is read once per 100
                        // lines and a "3" stops parsing with the rows added so far.
                        if (j % 100 == 0)
                        {
                            objUtil.ReadUTF8file(GlobalOp.sAppPath, GlobalOp.sTerminateFile, ref errors, 0);
                            if (errors.Equals("3"))
                            {
                                break;
                            }
                        }
                        if (strLine[j] != "")
                        {
                            strLineFromMetaData = strLine[j];
                            int startIndex = strLineFromMetaData.IndexOf('<');
                            if (startIndex > 0)
                                strLineFromMetaData = strLineFromMetaData.Substring(startIndex);
                            if (strLineFromMetaData.StartsWith("<") && strLineFromMetaData.EndsWith("/>"))
                            {
                                objXmlparser.XMLParser(GlobalOp, strLineFromMetaData, ref xmlAttrib, "");
                                if (xmlAttrib.fName != "")
                                {
                                    // The wim lib search command doesnt provide "frefid" in result.
                                    // We are injecting the value for frefid based on loop index
                                    if (GlobalOp.OpType == "wimsearch")
                                    {
                                        // With a start of 1000, the first line (j = 0) gets
                                        // "1001"; skipped lines still advance j.
                                        xmlAttrib.fRefId = (strucSearch.nStartVal + j + 1).ToString();
                                    }

                                    // CreateSearchObj runs twice, and only the second object is
                                    // kept. A null return would throw here and end the parse
                                    // through the catch, keeping the rows already added.
                                    if (CreateSearchObj(xmlAttrib).Name != null)
                                    {
                                        SearchList.Add(CreateSearchObj(xmlAttrib));
                                    }
                                }
                            }
                        }
                    }
                    m_ItemCount = 0;
                    if (m_ItemCount % strucSearch.nMaxLimit != 0 && m_FrwdBckButtton != 0)
                    {
                        m_IsLastPage = true;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Write_UITrace("Error in RestoreSearch.AddtoListView: " + e.Message);
                return false;
            }

        }

        /// <summary>
        /// CreateSearchObj method for assigning the xml values to respective fields in grid
        /// </summary>
        /// <param name="XmlAttrib"></param>
        /// <returns></returns>
        private SearchResultModel CreateSearchObj(AttributeDetails XmlAttrib)
        {
            try
            {
                // A missing type is inferred from the name and written back into the attribute:
                // "notes.txt" becomes "F", "Photos" becomes "D".
                if (XmlAttrib.frestype == "")
                {
                    if (XmlAttrib.fName.Contains(".")) { XmlAttrib.frestype = "F"; }
                    else { XmlAttrib.frestype = "D"; }
                }
                var result = new SearchResultModel(XmlAttrib.fName, XmlAttrib.fVersion, XmlAttrib.fSize, XmlAttrib.fMod_Time, XmlAttrib.fRefId, XmlAttrib.frestype);

                // Wim indexes are copied only when present, so a blank value keeps the model's own
                // default.
                if (!string.IsNullOrWhiteSpace(XmlAttrib.WimIndexes))
                {
                    result.WimIndexes = XmlAttrib.WimIndexes;
                }
                result.Wlib = XmlAttrib.wlib;
                // Removing before adding keeps each handler attached once; a null Add or Remove
                // leaves the event unchanged.
                result.ItemSelected -= Add;
                result.ItemSelected += Add;
                result.ItemDeSelected -= Remove;
                result.ItemDeSelected += Remove;
                return result;
            }
            catch (Exception e)
            {
                Write_UITrace("Error in RestoreSearch.CreateSearchObj: " + e.Message);
            }

            // Reached only after an exception, so callers must handle a null result.
            return null;
        }

        /// <summary>
        /// AddingItemsToListView method for adding the items to grid
        /// </summary>
        /// <param name="arrItem"></param>
        /// <param name="objUtil"></param>
        public void AddingItemsToListView(AttributeDetails arrItem, Util objUtil)
        {
            // Non-directory names get a leading "/", so "docs/a.txt" becomes "/docs/a.txt"; types
            // "D" and "d" are left alone. The attribute is changed in place.
            try
            {
                if (arrItem.frestype.ToUpper() != "D" && !arrItem.fName.StartsWith("/"))
                {
                    arrItem.fName = "/" + arrItem.fName;
                }
            }
            catch (Exception e)
            {
                Write_UITrace("Error in RestoreSearch.AddingItemsToListView: " + e.Message);
            }
        }

        /// <summary>
        /// Writes a UI trace entry
        /// </summary>
        /// <param name="str"></param>
        public void Write_UITrace(string str)
        {
            // All failures are swallowed so that tracing can never break a search.
            try
            {
                GlobalOperation glbOperation = new GlobalOperation();    // GlobalOperation CLass Object for Calling Methods
                objUtil.Write_UITrace(str);
            }
            catch
            {
            }

        }

        #region P/Invokes

        /// <summary>
        /// Standard Win32 values: the window-procedure index for window-long calls and the
        /// WM_COPYDATA message ID.
        /// </summary>
        private const int GWL_WNDPROC = (-4);
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout: a pointer-sized tag, a byte count and a pointer
        /// to the data.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion
    }
}
