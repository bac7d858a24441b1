/*
 * Runs a search operation on a worker thread through ExecuteThread.ThreadInterfaceAsync and turns
 * the resulting output file into a list of TreeDetails. Both public methods fill a GlobalOperation
 * with the current user's credentials and paths and create the args, output, error and terminate
 * file names with VerifyAndReassignFileName. They then run the operation with Task.Run and parse
 * self-closing tag lines from the output file. On success they raise OnsearchTaskCompletedEvent
 * with the list they also return; on reported errors they log and may show the private key view or
 * log off. The search type and device entry given to the constructor decide which flags and device
 * ID are sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.Utility;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Utility;
using TreeControls.Tree;

namespace BriveDor.ViewModels.EVSOperations {
    /// <summary>
    /// Holds a profile-specific Util plus the search type and optional device entry chosen at
    /// construction; each search call builds its own GlobalOperation and result list.
    /// </summary>
    class Search
    {
        private string AppPath = string.Empty;

        private string ExePath = string.Empty;

        /// <summary>
        /// Built for the current profile; used for UI trace logging and for choosing the temp file
        /// names each search uses.
        /// </summary>
        private Util objUtil;

        /// <summary>
        /// Must be non-null when UtilDedup reports a dedup server, because both searches
        /// dereference it then; with the default null, the dereference throws inside the try and
        /// the search returns an empty list.
        /// </summary>
        private ComboBoxItemDeviceID deviceID;

        private SearchType searchType;

        /// <summary>
        /// Page size for SearchSelectedVms, which is larger than the fixed 1000 used by
        /// cont_Search.
        /// </summary>
        private const int FILE_SEARCH_SET = 5000;
        /// <summary>
        /// Passed as the start value of every SearchSelectedVms request.
        /// </summary>
        private long NEXT_SEACH_PAGE_NO = 0;

        /// <summary>
        /// Paths come from CurrentUserData, and the profile name has special characters stripped
        /// before Util is built.
        /// </summary>
        public Search(SearchType searchtype, ComboBoxItemDeviceID deviceid = null)
        {
            AppPath = CurrentUserData.AppPath;
            ExePath = CurrentUserData.ExePath;
            objUtil = new Util(AppPath, ExePath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            searchType = searchtype;
            deviceID = deviceid;
        }
        /// <summary>
        /// Subscribers receive the same list instance that the search method returns, and only
        /// after a run that reported no errors.
        /// </summary>
        public delegate void SearchTaskCompleted(List<TreeDetails> details);
        public event SearchTaskCompleted OnsearchTaskCompletedEvent;

        /// <summary>
        /// Requests up to 1000 results from startindex across the whole source tree and parses
        /// name, version, modified time, size and ref id for each entry.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TreeDetails>> cont_Search(long startindex = 0)
        {
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            Parser psr = new Parser();
            GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
            string filepath = string.Empty;
            var pathss = new List<TreeDetails>();

            try
            {
                objUtil.Write_UITrace("Search.cont_Search: ");

                ExecuteThread m_threadExecute = new ExecuteThread();
                GlobalOperation m_GlobalOp = new GlobalOperation();

                m_GlobalOp.sUsername = CurrentUserData.Username;
                m_GlobalOp.sPassword = CurrentUserData.Password;
                m_GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                m_GlobalOp.sAppPath = CurrentUserData.AppPath;
                m_GlobalOp.sEXEPath = CurrentUserData.ExePath;
                m_GlobalOp.OpType = "search";

                // The search flag is set for Account and Local, Trash only for Trash; any other
                // type leaves both false.
                strucSearch.nStartVal = startindex;
                strucSearch.nMaxLimit = 1000;
                strucSearch.search = searchType == SearchType.Account || searchType == SearchType.Local;
                strucSearch.Trash = searchType == SearchType.Trash;
                strucSearch.Limit = true;

                // filepath is filled by ref and cleared after each use so the next call receives
                // an empty value instead of the previous name.
                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "Search_Args", ".txt", ref filepath);
                m_GlobalOp.sArgsFile = filepath; filepath = "";

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "OutputFile_Search", ".txt", ref filepath);
                m_GlobalOp.sOutputLog = filepath; filepath = "";

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "ErrortFile_Search", ".txt", ref filepath);
                m_GlobalOp.sErrorLog = filepath; filepath = "";

                // The terminate file name includes the current user, so each user gets a separate
                // file.
                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "search_term_" + Util.CurrentUser(CurrentUserData.AppPath), ".txt", ref filepath);
                m_GlobalOp.sTerminateFile = filepath;
                // This relative folder is later appended directly to AppPath to locate the output
                // file.
                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sAppPath) + "\\IDTEMP";

                // On a dedup server, a Local search sends the device's ServerRoot and every other
                // type sends its DeviceID.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (searchType == SearchType.Local)
                    {
                        m_GlobalOp.deviceID = deviceID.ServerRoot;
                    }
                    else
                    {
                        m_GlobalOp.deviceID = deviceID.DeviceID;
                    }                
                }

                // A single backslash makes the search start at the root.
                m_GlobalOp.sSourcePath = "\\";
                // Task.Run keeps the operation off the caller's thread; no snapshot details are
                // passed for this kind of search.
                var _TaskResult = await System.Threading.Tasks.Task.Run(() => m_threadExecute.ThreadInterfaceAsync(
                                       m_GlobalOp,
                                       strucSearch,
                                       strucRename,
                                       false,
                                       null));

                // Success needs both isExecuted and an error string that is null or empty.
                if (_TaskResult.isExecuted && string.IsNullOrEmpty(_TaskResult.errors))
                {
                    // No separator is inserted between AppPath and sLocalTemp; for example "A" +
                    // "U\\IDTEMP" + "\\" + "out.txt" gives "AU\\IDTEMP\\out.txt". ReadLines reads
                    // lazily while the loop runs.
                    var filename = File.ReadLines(CurrentUserData.AppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sOutputLog, Encoding.UTF8);
                    foreach (string line in filename)
                    {
                        // Only lines shaped like a self-closing tag are results; other lines in
                        // the output are skipped.
                        if (line.StartsWith("<") && line.EndsWith("/>"))
                        {
                            // The prefixes include the opening quote, so GetAttributeValue
                            // receives the text right before each value; FullPath and Name both
                            // take the fname value.
                            pathss.Add(new TreeDetails()
                            {
                                FullPath = Util.GetAttributeValue("fname=\"", line),
                                Name = Util.GetAttributeValue("fname=\"", line),
                                Version = Util.GetAttributeValue("file_ver=\"", line),
                                ModifiedDate = Util.GetAttributeValue("mod_time=\"", line),
                                Size = Util.GetAttributeValue("size=\"", line),
                                RefId = Util.GetAttributeValue("ref_id=\"", line),
                            });
                        }
                    }
                    var countl = pathss.Count;
                    // The event fires before the method returns, with the same list.
                    OnsearchTaskCompletedEvent?.Invoke(pathss);
                }
                else if (_TaskResult.errors != "")
                {
                    // The error text is lowercased and checked twice, independently, so both
                    // actions can happen for one message.
                    objUtil.Write_UITrace(_TaskResult.errors);
                    var logoffMode = new AccountLogout();
                    // An exact match with the localized encryption-verification message asks the
                    // UI to show the private key view.
                    if (_TaskResult.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                    {
                        logoffMode.RaiseShowPvtKeyView();
                    }

                    // A substring match means the device was removed, so the account is logged off
                    // for the cloud-delete reason and sync is stopped.
                    if (_TaskResult.errors.ToLowerInvariant().Contains("device deleted from account"))
                    {
                        logoffMode.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                        ViewModelService.Instance.RaiseStopSync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the list is returned with whatever entries were
                // added before the failure.
                objUtil.Write_UITrace("Error in Search.cont_Search: " + ex.Message);
            }

            return pathss;
        }

        /// <summary>
        /// Searches below the given path with case setting on and up to FILE_SEARCH_SET results. In
        /// snapshot mode it limits results by date instead of setting the search flag, and only
        /// names are parsed.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TreeDetails>> SearchSelectedVms(string path, bool isSnapshotSearch)
        {
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            Parser psr = new Parser();
            GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
            string filepath = string.Empty;
            var pathss = new List<TreeDetails>();

            try
            {
                objUtil.Write_UITrace("Search.cont_Search: ");

                ExecuteThread m_threadExecute = new ExecuteThread();
                GlobalOperation m_GlobalOp = new GlobalOperation();

                m_GlobalOp.sUsername = CurrentUserData.Username;
                m_GlobalOp.sPassword = CurrentUserData.Password;
                m_GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                m_GlobalOp.sAppPath = CurrentUserData.AppPath;
                m_GlobalOp.sEXEPath = CurrentUserData.ExePath;
                m_GlobalOp.OpType = "search";

                // setcase and Limit are always on here, while cont_Search sets neither setcase nor
                // a device-type branch.
                strucSearch.setcase = true;
                strucSearch.Limit = true;
                strucSearch.nMaxLimit = FILE_SEARCH_SET;
                strucSearch.nStartVal = NEXT_SEACH_PAGE_NO;

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "Search_Args", ".txt", ref filepath);
                m_GlobalOp.sArgsFile = filepath; filepath = "";

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "OutputFile_Search", ".txt", ref filepath);
                m_GlobalOp.sOutputLog = filepath; filepath = "";

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "ErrortFile_Search", ".txt", ref filepath);
                m_GlobalOp.sErrorLog = filepath; filepath = "";

                objUtil.VerifyAndReassignFileName(CurrentUserData.AppPath, "search_term_" + Util.CurrentUser(CurrentUserData.AppPath), ".txt", ref filepath);
                m_GlobalOp.sTerminateFile = filepath;
                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sAppPath) + "\\IDTEMP";

                // Unlike cont_Search, DeviceID is sent on a dedup server whatever the search type.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    m_GlobalOp.deviceID = deviceID.DeviceID;
                }

                // The caller's path is used as the search root instead of the single backslash.
                m_GlobalOp.sSourcePath = path;

                // The snapshot details are always passed, left empty when this is not a snapshot
                // search.
                GlobalType.SnapshotDetails snapshotstruct = new GlobalType.SnapshotDetails();

                // For a snapshot search the range runs from 1 January 1980 to the selected
                // snapshot date, both converted with DatetimeToLong and sent as strings; the cast
                // requires SnapshotSelectedDate to hold a value.
                if (isSnapshotSearch)
                {
                    strucSearch.Snapshot = true;
                    snapshotstruct.endDate = Convert.ToString(Util.DatetimeToLong((DateTime)RestoreViewModelService.Instance.SnapshotSelectedDate));
                    snapshotstruct.startDate = Convert.ToString(Util.DatetimeToLong(new DateTime(1980, 1, 1)));
                }
                else
                {
                    // Outside snapshot mode the search flag is set only for Account, so a Local
                    // search sends it false here.
                    strucSearch.search = searchType == SearchType.Account;
                }

                var _TaskResult = await System.Threading.Tasks.Task.Run(() => m_threadExecute.ThreadInterfaceAsync(
                    m_GlobalOp,
                    strucSearch,
                    strucRename,
                    false,
                    snapshotstruct));

                if (_TaskResult.isExecuted && string.IsNullOrEmpty(_TaskResult.errors))
                {
                    // The output file is found the same way as in cont_Search, by appending
                    // sLocalTemp and the output name to AppPath.
                    var filename = File.ReadLines(CurrentUserData.AppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sOutputLog, Encoding.UTF8);
                    foreach (string line in filename)
                    {
                        if (line.StartsWith("<") && line.EndsWith("/>"))
                        {
                            // Only the fname value is kept, for both FullPath and Name; the other
                            // attributes are ignored.
                            pathss.Add(new TreeDetails()
                            {
                                FullPath = Util.GetAttributeValue("fname=\"", line),
                                Name = Util.GetAttributeValue("fname=\"", line),
                            });
                        }
                    }

                    OnsearchTaskCompletedEvent?.Invoke(pathss);
                }
                else if (_TaskResult.errors != "")
                {
                    // Error handling matches cont_Search: an exact match shows the private key
                    // view, and a device-deleted message logs off and stops sync.
                    objUtil.Write_UITrace(_TaskResult.errors);
                    var logoffMode = new AccountLogout();
                    if (_TaskResult.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                    {
                        logoffMode.RaiseShowPvtKeyView();
                    }

                    if (_TaskResult.errors.ToLowerInvariant().Contains("device deleted from account"))
                    {
                        logoffMode.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                        ViewModelService.Instance.RaiseStopSync();
                    }
                }
            }
            catch (Exception ex)
            {
                // The returned list holds whatever entries were parsed before the exception.
                objUtil.Write_UITrace("Error in Search.cont_Search: " + ex.Message);
            }

            return pathss;
        }
    }
}
