/*
 * Builds newline-separated path lists from the user's selection into temp files, runs an "mto"
 * operation over them through ExecuteThread, and turns that operation's output log into put-back
 * session and log entries. cont_MTO sets up a fresh GlobalOperation with reserved file names and
 * writes a regular list. On a dedup server it also writes a separate large-file list. It then runs
 * one pass per list, in that order. After the large-file pass succeeds, or when no large-file list
 * exists, WritePutBackLog parses the output log, setting the shared foldername field before
 * CreateHeader reads it. A cancel-done TCP message is sent whenever cont_MTO finishes, whether or
 * not it threw.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarviNix.Utility;
using Client.ClientEVSOperations;
using Client.Utility;
using System.IO;
using System.Text;
using System.Diagnostics;
using IDUserControlLib.ViewModels.Utility;
using System.Globalization;
using BriveDor.ViewModels.Utility;
using GarviNix;
using BriveDor.ViewModels.ViewModelServices;
namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// Each instance is built with either tree nodes or flat list items; only the matching list
    /// field is set, and the other stays null.
    /// </summary>
    class EVSMoveToOriginal
    {
        EVSGlobals objGlobal;
        List<TreeControls.Tree.TreeNode> _selectedItems;
        List<NonDedupFileInfo> _selectedListItems;
        /// <summary>
        /// Path segment read from the resource dictionary in both constructors and placed between
        /// the app path and the session or log folders.
        /// </summary>
        string IBCOMMON = "";
        /// <summary>
        /// Written by WritePutBackLog before it calls CreateHeader, so both write into the same
        /// "PutBack" session folder.
        /// </summary>
        string foldername = "";
        public EVSMoveToOriginal(EVSGlobals objGlobalParam, List<TreeControls.Tree.TreeNode> selectedItems)
        {
            objGlobal = objGlobalParam;
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            _selectedItems = selectedItems;
        }

        public EVSMoveToOriginal(EVSGlobals objGlobalParam, List<NonDedupFileInfo> selectedItems)
        {
            objGlobal = objGlobalParam;
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            _selectedListItems = selectedItems;
        }

        /// <summary>
        /// Returns the result of the last ExecuteThread pass that ran, or the default TaskResults
        /// if no pass ran or an exception was caught before one did.
        /// </summary>
        public async Task<TaskResults> cont_MTO()
        {
            ExecuteThread m_threadExecute = new ExecuteThread();
            GlobalOperation m_GlobalOp = new GlobalOperation();
            Util objUtil = new Util(m_GlobalOp.sLogPath, m_GlobalOp.sAppPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
            GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
            DateTime strSartTime = DateTime.Now;
            TaskResults objtaskResult = default(TaskResults);
            // The device ID is only copied when a device is selected in the restore view;
            // otherwise GlobalOperation keeps its own value.
            if (ViewModelService.Instance.SelectedDeviceInRestore != null)
            {
                m_GlobalOp.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
            }

            try
            {
                m_GlobalOp.OpType = "mto";

                // Each VerifyAndReassignFileName call fills MTOFile3 by ref from a base name and
                // extension; the variable is cleared before each reuse so one call's result is not
                // passed into the next.
                string MTOFile3 = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "OutputFile_MTO", ".txt", ref MTOFile3);
                m_GlobalOp.sOutputLog = MTOFile3;

                MTOFile3 = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "ErrorFile_MTO", ".txt", ref MTOFile3);
                m_GlobalOp.sErrorLog = MTOFile3;
                MTOFile3 = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "MTO_Args", ".txt", ref MTOFile3);
                m_GlobalOp.sArgsFile = MTOFile3;
                MTOFile3 = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "MTOFile", ".txt", ref MTOFile3);
                m_GlobalOp.sFilesFrom = MTOFile3;
                MTOFile3 = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "mto_term_" + Util.CurrentUser(m_GlobalOp.sAppPath), ".txt", ref MTOFile3);
                m_GlobalOp.sTerminateFile = MTOFile3;
                m_GlobalOp.nTotRetryCount = 4;

                // Lists left from an earlier run are removed first, so the existence checks in the
                // pass loop below depend on what this run writes.
                if (File.Exists(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom))
                {
                    SecureFile.Delete(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom);
                }
                if (File.Exists(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + "LargeFileMTO.txt"))
                {
                    SecureFile.Delete(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + "LargeFileMTO.txt");
                }
                string fromWeb = "";
                string dedupSelectedPaths = "";
                // Tree-node selection is used for optimized-database users or on a dedup server;
                // this branch iterates only _selectedItems, so it expects the tree-node
                // constructor.
                if (objUtil.IsOptimizedDB(CurrentUserData.Username) || UtilDedup.Instance.IsDedupServer)
                {
                    foreach (TreeControls.Tree.TreeNode item in _selectedItems)
                    {
                        // Namespace nodes contribute no path.
                        if (item.Tag.ResType != TreeControls.Tree.TreeDetails.ResourceType.NameSpace)
                        {
                            string forWeb = item.Tag.FullPath;
                            // On a dedup server, large-file folders are kept out of the regular
                            // list and collected only in dedupSelectedPaths.
                            if (UtilDedup.Instance.IsDedupServer && objUtil.IsLargeFileFolderSelected(forWeb))
                            {
                                // Large-file folders go only to the large-file list below.
                            }
                            else if (fromWeb == "")
                            {
                                fromWeb = forWeb;
                            }
                            else
                            {
                                fromWeb = fromWeb + Environment.NewLine + forWeb;
                            }
                            if (UtilDedup.Instance.IsDedupServer)
                            {
                                if (objUtil.IsLargeFileFolderSelected(item.Tag.FullPath) && UtilDedup.Instance.IsDedupServer)
                                {
                                    if (dedupSelectedPaths == "")
                                    {
                                        dedupSelectedPaths = item.Tag.FullPath;
                                    }
                                    else
                                    {
                                        dedupSelectedPaths = dedupSelectedPaths + Environment.NewLine + item.Tag.FullPath;
                                    }

                                    if (UtilDedup.Instance.IsDedupServer)
                                    {
                                        // The check is against the whole accumulated string, so
                                        // only a sole entry of two backslashes becomes "/";
                                        // otherwise every backslash in the list is replaced, e.g.
                                        // "\\srv\dir" becomes "//srv/dir".
                                        if (dedupSelectedPaths == @"\\")
                                        {
                                            dedupSelectedPaths = "/";
                                        }
                                        else
                                        {
                                            dedupSelectedPaths = dedupSelectedPaths.Replace(@"\", "/");
                                        }
                                    }
                                }
                                else
                                {
                                    // Same root mapping for the regular list; Replace runs over
                                    // the entire list built so far, and entries already converted
                                    // contain no backslashes, so they are unchanged.
                                    if(fromWeb == @"\\")
                                    {
                                        fromWeb = "/";
                                    }
                                    else
                                    {
                                        fromWeb = fromWeb.Replace(@"\", "/");
                                    }
                                }
                            }

                            // These writes run once per non-namespace node, and each passes the
                            // whole list accumulated so far rather than just the current path.
                            if (!string.IsNullOrEmpty(fromWeb))
                            {
                                objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, m_GlobalOp.sFilesFrom, fromWeb, true);
                            }
                            if (!string.IsNullOrEmpty(dedupSelectedPaths))
                            {
                                objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, "LargeFileMTO.txt", dedupSelectedPaths, true);
                            }
                        }
                    }
                }
                else
                {
                    fromWeb = "";
                    dedupSelectedPaths = "";

                    // Reached when both IsOptimizedDB and IsDedupServer were false; paths are
                    // joined with newlines and keep their original separators.
                    foreach (NonDedupFileInfo nonDedupFileInfo in _selectedListItems)
                    {
                        if (objUtil.IsLargeFileFolderSelected(nonDedupFileInfo.FullPath) && UtilDedup.Instance.IsDedupServer)
                        {
                            if (dedupSelectedPaths == "")
                            {
                                dedupSelectedPaths = nonDedupFileInfo.FullPath;
                            }
                            else
                            {
                                dedupSelectedPaths = dedupSelectedPaths + Environment.NewLine + nonDedupFileInfo.FullPath;
                            }
                        }
                        else {
                            if (fromWeb == "")
                            {
                                fromWeb = nonDedupFileInfo.FullPath;
                            }
                            else
                            {
                                fromWeb = fromWeb + Environment.NewLine + nonDedupFileInfo.FullPath;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(fromWeb))
                    {
                        objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, m_GlobalOp.sFilesFrom, fromWeb, true);
                    }
                    if (!string.IsNullOrEmpty(dedupSelectedPaths))
                    {
                        objUtil.WriteintoUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp, "LargeFileMTO.txt", dedupSelectedPaths, true);
                    }
                }

                try
                {
                    // Pass 0 runs the regular list and pass 1 the large-file list; a failed pass 0
                    // is traced but does not stop pass 1.
                    for (int j = 0; j < 2; j++)
                    {
                        if (j == 0)
                        {
                            if (File.Exists(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom))
                            {
                                objUtil.Write_UITrace("EVSMoveToOriginal.cont_MTO: ");
                                objtaskResult = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename));
                            }
                            else
                            {
                                // No regular list was written, so go straight to the large-file
                                // pass.
                                continue;
                            }
                        }
                        else
                        {
                            if (File.Exists(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\" + "LargeFileMTO.txt"))
                            {
                                // Repoints the same GlobalOperation at the large-file list, so
                                // pass 1 reuses every other setting from pass 0.
                                m_GlobalOp.sFilesFrom = "LargeFileMTO.txt";
                                m_GlobalOp.IsLargeFileOperation = true;
                            }
                            else
                            {
                                // With no large-file list, the put-back log is written from
                                // whatever pass 0 left in the output log, whether pass 0 succeeded
                                // or not, and the loop ends.
                                _ = WritePutBackLog(objUtil, m_GlobalOp, strSartTime);
                                break;
                            }
                            objUtil.Write_UITrace("EVSMoveToOriginal.cont_MTO: ");
                            objtaskResult = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename));
                        }

                        // Success means isExecuted is true and errors is null or empty; only a
                        // pass-1 success returns here, while a pass-0 success just moves on to
                        // pass 1.
                        if (objtaskResult.isExecuted && string.IsNullOrEmpty(objtaskResult.errors))
                        {
                            if (j == 1)
                            {
                                _ = WritePutBackLog(objUtil, m_GlobalOp, strSartTime);
                                return objtaskResult;
                            }
                        }
                        else
                        {
                            if (objtaskResult.errors != "")
                            {
                                objUtil.Write_UITrace(objtaskResult.errors);
                                // The lowercased error text is compared with a localized string,
                                // and on a match the private-key view is raised through
                                // AccountLogout.
                                if (objtaskResult.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                                {
                                    LoginProcess.AccountLogout objLogout = new LoginProcess.AccountLogout();
                                    objLogout.RaiseShowPvtKeyView();
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The inner catch covers the pass loop and the outer one covers setup and list
                    // building; both only trace the message, so the method still returns
                    // objtaskResult.
                    objUtil.Write_UITrace("Error in EVSMoveToOriginal.cont_MTO: " + e.Message.ToString());
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in EVSMoveToOriginal.cont_MTO: " + ex.Message.ToString());
            }
            finally
            {
                // Sent in finally, so it goes out after success, failure or a caught exception
                // alike.
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.TCP_MTO_CANCEL_DONE));
            }
            return objtaskResult;
        }

        /// <summary>
        /// Returns true only when the output log was read and is non-empty, a timestamp name was
        /// created, and the log splits into more than two pieces; cont_MTO discards the result.
        /// </summary>
        private bool WritePutBackLog(Util objUtil, GlobalOperation m_GlobalOp, DateTime strSartTime)
        {
            try
            {
                string strUserProfilePath = "";
                bool dateFlag = false;
                string strTimeStamp = "";
                string strXMLTimeStamp = "";
                string strOutput = "";
                string[] lines;
                string line = "";
                long nTotalItems = 0;

                Parser objParser = new Parser();
                AttributeDetails objOutputInfo = new AttributeDetails();

                strUserProfilePath = objUtil.GetCompName(m_GlobalOp.sUsername.Trim());

                // dateFlag reports whether a timestamp name was produced; strTimeStamp becomes the
                // session file name, and strXMLTimeStamp, derived from it, the log file name.
                dateFlag = Util.CreateTimeStampFile(ref strTimeStamp);

                foldername = "PutBack";
                bool flag = objUtil.ReadUTF8file(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\", m_GlobalOp.sOutputLog, ref strOutput, 0);

                Util.CreateXMLTimeStampFile(strTimeStamp, ref strXMLTimeStamp);
                if (flag && strOutput != "" && dateFlag)
                {
                    // Splitting on both '\n' and '\r' leaves an empty piece inside each CRLF pair.
                    // So "x\r\n" gives "x", "", "", length 3, which passes the check, while a
                    // single line with no line break gives length 1 and writes nothing.
                    lines = strOutput.Split('\n', '\r');
                    if (lines.Length > 2)
                    {
                        _ = CreateHeader(m_GlobalOp, objUtil, strTimeStamp, strXMLTimeStamp, strSartTime);
                        string success = "[SUCCESS]" + Environment.NewLine;
                        for (long i = 0; i < lines.Length; i++)
                        {
                            if (lines[i] != "")
                            {
                                line = lines[i];
                                // Any prefix before the first '<' is cut away, e.g. "log: <f
                                // .../>" becomes "<f .../>"; a line already starting with '<' has
                                // index 0 and is kept as is.
                                int index = line.IndexOf('<');
                                if (index > 0)
                                {
                                    line = line.Substring(index);
                                }

                                // Only self-closing elements are parsed; objOutputInfo is reused
                                // across lines, so values from the last parsed element persist
                                // into later lines.
                                if (line.StartsWith("<") && line.EndsWith("/>"))
                                {
                                    objParser.XMLParser(m_GlobalOp, line, ref objOutputInfo);

                                    if (objOutputInfo.fName != "")
                                    {
                                        if (!string.IsNullOrEmpty(success))
                                        {
                                            success = string.Empty;
                                        }

                                        string strFileName = objOutputInfo.fName;

                                        // Whenever a profile path exists, the name is rebuilt with
                                        // a '/' after every segment, the last included. So
                                        // "/home/docs/a.txt" splits into "", "home", "docs",
                                        // "a.txt" and becomes "/home/docs/a.txt/", or
                                        // "/<profile>/docs/a.txt/" for a dedup server user, whose
                                        // s[1] is replaced. A name with no '/' leaves one element,
                                        // so s[1] throws and the catch returns false.
                                        if (!string.IsNullOrEmpty(strUserProfilePath))
                                        {
                                            string[] s = strFileName.Split('/');
                                            if (UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username))
                                            {
                                                s[1] = strUserProfilePath;
                                            }
                                            string strUpdatedPath = string.Empty;
                                            foreach (string ss in s)
                                            {
                                                strUpdatedPath = strUpdatedPath + ss + @"/";
                                            }
                                            strFileName = strUpdatedPath;

                                        }

                                        // The same entry goes to the session file under the
                                        // current user's PutBack folder and to the timestamped log
                                        // under the user's profile log folder, the two paths
                                        // CreateHeader also writes.
                                        _ = objUtil.File_WriteAppend(m_GlobalOp.sAppPath + @"\" + IBCOMMON + @"\" + Util.CurrentUser(m_GlobalOp.sAppPath) + @"\Session\" + foldername + @"\", strTimeStamp, strFileName, true, true, 1, Encoding.Unicode, false);
                                        _ = objUtil.File_WriteAppend(m_GlobalOp.sAppPath + @"\" + IBCOMMON + @"\logs\" + m_GlobalOp.sUsername + @"\" + strUserProfilePath + @"\log\", strXMLTimeStamp, strFileName, true, true, 1, Encoding.Unicode, false);

                                    }

                                }
                                // Checked for every non-empty line, so with objOutputInfo
                                // persisting, the count from the last parsed element that carried
                                // one wins. "archive cleanup" uses the delete counter instead, but
                                // cont_MTO sets OpType to "mto", so that case does not arise from
                                // it.
                                if (objOutputInfo.fTotalItems != 0)
                                {
                                    if (m_GlobalOp.OpType.ToLowerInvariant() == "archive cleanup")
                                    {
                                        nTotalItems = m_GlobalOp.nFileDelCount;
                                    }
                                    else
                                    {
                                        nTotalItems = objOutputInfo.fTotalItems;
                                    }
                                }
                            }
                        }

                        // Writes the summary record with status 1, this run's start and end times,
                        // and the item count found above, which stays 0 if no element carried one.
                        int nStatus = 1;
                        _ = objUtil.WriteToXMLFile(strSartTime, DateTime.Now, m_GlobalOp.sUsername, strTimeStamp, nStatus, nTotalItems,0, 0, 0, m_GlobalOp.OpType.ToLowerInvariant());
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("Exception in WritePutBackLog:" + e.InnerException?.ToString() + e.Message.ToString() + e.StackTrace?.ToString());
                return false;
            }


        }

        /// <summary>
        /// Writes the same header text to the session file and the log file, and needs foldername
        /// set first, which WritePutBackLog does before calling it.
        /// </summary>
        private bool CreateHeader(GlobalOperation GlobalOp, Util objUtil, string filename, string sXMLFileName, DateTime strStartTime)
        {
            string strHeader = string.Empty;
            string strUserProfilePath = string.Empty;
            try
            {
                // Invariant culture keeps the start time as month/day/year with 24-hour time,
                // whatever the machine's culture.
                string StartTime = strStartTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                strHeader = "[HEADER:]" + Environment.NewLine + "[" + LocalizationUtility.GetLocalizationString("MSG_LOG_START_TIME") + ": " + GlobalOp.sUsername + " ]" + Environment.NewLine + "[" + LocalizationUtility.GetLocalizationString("MSG_LOG_START_TIME") + StartTime + " ]" + Environment.NewLine;
                strHeader = strHeader + LocalizationUtility.GetLocalizationString("LOG_MSG_PUTBACK_OP") + Environment.NewLine + LocalizationUtility.GetLocalizationString("LOG_MSG_MOVED_CONT");
                // The argument 0 here, against 1 for entry lines in WritePutBackLog, is the only
                // difference between header and entry writes to these files.
                _ = objUtil.File_WriteAppend(GlobalOp.sAppPath + @"\" + IBCOMMON + @"\" + Util.CurrentUser(GlobalOp.sAppPath) + @"\Session\" + foldername + @"\", filename, strHeader, true, true, 0, Encoding.Unicode, false);
                strUserProfilePath = objUtil.GetCompName(GlobalOp.sUsername.Trim());
                _ = objUtil.File_WriteAppend(GlobalOp.sAppPath + @"\" + IBCOMMON + @"\logs\" + GlobalOp.sUsername + @"\" + strUserProfilePath + @"\log\", sXMLFileName, strHeader, true, true, 0, Encoding.Unicode, false);

                return true;
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("Exception in CreateHeader:" + e.InnerException?.ToString() + e.Message.ToString() + e.StackTrace?.ToString());
                return false;
            }
        }
    }
}
