/*
 * Drives the backup flow of the partial Backup class. EnumerateBackupSet starts the enumeration
 * worker and shows a placeholder progress window while it waits for the worker to produce work.
 * BackupOperation then polls the worker's dump counters and hands items to up to four engine
 * threads, A to D. It loops until every dumped item is consumed and enumeration has finished, or
 * until the shared objGlobal.OPER_ABORT or OPER_CANCEL flag is set. A separate handler forwards
 * progress XML through messageDispatcher, and GetCheckSums collects the "fname" attributes from a
 * file holding one XML item per line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GarviNix.TCP;
using GarviNix.Utility;
using System.Diagnostics;
using GarviNix.Progress;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// This module holds main logic for backup
    /// </summary>
    public partial class Backup
    {
        #region Private Functions

        /// <summary>
        /// This function manages backup by controlling enumeration thread and backup thread
        /// </summary>
        /// <param name="objEnumThread"></param>	

        private Boolean BackupOperation(EnumWorker objEnumThread,
            ref BackupThread objBThreadA,
            ref BackupThread objBThreadB,
            ref BackupThread objBThreadC,
            ref BackupThread objBThreadD,
            Util objUtil,
            ref GlobalType.ENGINE objEngineA,
            ref GlobalType.ENGINE objEngineB,
            ref GlobalType.ENGINE objEngineC,
            ref GlobalType.ENGINE objEngineD,
            ref long fileDumpIndex,
            ref long fileCurrentIndex,
            ref List<string> LstIndexFile,
            GlobalType.SearchMethods strucSearch,
			GlobalType.RenameDetail strucRename,
            GlobalType.OperationTypes strucOptType,
            ref EVSOperations objExecute,
            ref GlobalType.StructParams STRUCT_PARAM,
            long hwnd,
			ref EVSError objEVSError,
            Process pWinProcess,
            bool bOpenFileBackup,
            bool bZipFileBackup,
            bool bWebDevFileBackup = false
            )
        {
            // Returns true whenever the loop ends, including after an abort or cancel. It returns
            // false only when an exception escapes, and in that case it also sets OPER_ABORT.
            try
            {

                // Sampled once at the top of each pass. The same value is used later in that pass
                // by both the index-advance test and the exit test.
                Boolean bEnumThreadComplete = false;
                // Stays false unless the server and the user both use dedup and a link creation
                // object exists. While it is true, the loop is kept alive after all items are
                // consumed, except for the "logupload" operation.
                Boolean bIsLinkCreationThreadAlive = false;
                do
                {
                    bEnumThreadComplete = objEnumThread.IsThreadComplete;
                    // Only one counter pair is used per pass. The flags are tested in the order
                    // open-file, zip, WebDAV, then general, so if several flags are true the first
                    // one in that order wins.
                    if (bOpenFileBackup == true)
                    {
                        // Differentiating the OFB and menu backup as bOpenFileBackup will be true only for ofb.
                        fileDumpIndex = objEnumThread.EThOpenFileDmpCnt;
                        // Clamps the current index down to the worker's current dump count so it
                        // never runs ahead of what has been dumped. For example, a current index
                        // of 7 with a current dump count of 5 becomes 5.
                        if (fileCurrentIndex >= objEnumThread.EThOpenFileCurrentDmpCnt)
                        {
                            fileCurrentIndex = objEnumThread.EThOpenFileCurrentDmpCnt;
                        }
                    }
                    else if (bZipFileBackup)
                    {
                        fileDumpIndex = objEnumThread.EThZIPFileDmpCnt;
                        if (fileCurrentIndex >= objEnumThread.EThZipFileCurrentDmpCnt)
                        {
                            fileCurrentIndex = objEnumThread.EThZipFileCurrentDmpCnt;
                        }
                    }
                    else if (bWebDevFileBackup == true)
                    {
                        fileDumpIndex = objEnumThread.EThWebDavDmpCnt;
                        if (fileCurrentIndex >= objEnumThread.EThWebDavCurrentDmpCnt)
                        {
                            fileCurrentIndex = objEnumThread.EThWebDavCurrentDmpCnt;
                        }
                    }
                    else
                    {
                        // using the file dump count for all the types of operation other than OFB.
                        fileDumpIndex = objEnumThread.EThFileDmpCnt;
                        if (fileCurrentIndex >= objEnumThread.EThFileCurrentDmpCnt)
                        {
                            fileCurrentIndex = objEnumThread.EThFileCurrentDmpCnt;
                        }
                    }

                    // Abort and cancel are checked after the counters are refreshed but before any
                    // engine is dispatched.
                    if (objGlobal.OPER_ABORT || (objGlobal.OPER_CANCEL))
                    {
                        break;
                    }
                    // Engines are dispatched only while the current index has not passed the dump
                    // index. Once it has, the pass does only the retry check, engine management
                    // and the exit test.
                    if (fileCurrentIndex <= fileDumpIndex)
                    {
                        //Launch/Execute thread			
                        ExecuteBackupThreads(objEnumThread,
                            ref objBThreadA,
                            objUtil,
                            ref objEngineA,
                            ref fileDumpIndex,
                            ref fileCurrentIndex,
							ref LstIndexFile,
							strucSearch,
							strucRename,
                            strucOptType,
                            ref objExecute,
                            "outputlogA.txt",
                            "errorlogA.txt",
                            "argsA",
                            ref STRUCT_PARAM,
                            hwnd,
                            bOpenFileBackup,
                            bZipFileBackup,
                            pWinProcess,
                            bWebDevFileBackup
                            );
                        // Each later engine re-checks abort and cancel, because the previous
                        // ExecuteBackupThreads call may have set them.
                        if (!objGlobal.OPER_ABORT  && !(objGlobal.OPER_CANCEL))
                        {
                            ExecuteBackupThreads(objEnumThread,
                                ref objBThreadB,
                                objUtil,
                                ref objEngineB,
                                ref fileDumpIndex,
                                ref fileCurrentIndex,
                                ref LstIndexFile,
								strucSearch,
								strucRename,
                                strucOptType,
                                ref objExecute,
                                "outputlogB.txt",
                                "errorlogB.txt",
                                "argsB",
                                ref STRUCT_PARAM,
                                hwnd,
                                bOpenFileBackup,
                                bZipFileBackup,
                                pWinProcess,
                                bWebDevFileBackup
                                );
                        }
                        // Engines C and D run only in multi-engine mode and never for open-file
                        // backup, so open-file backup uses at most engines A and B.
                        if (!objGlobal.OPER_ABORT && !(objGlobal.OPER_CANCEL) && STRUCT_PARAM.bMultiEngine && !bOpenFileBackup)
                        {
                            ExecuteBackupThreads(objEnumThread,
                                    ref objBThreadC,
                                    objUtil,
                                    ref objEngineC,
                                    ref fileDumpIndex,
                                    ref fileCurrentIndex,
                                    ref LstIndexFile,
                                    strucSearch,
									strucRename,
                                    strucOptType,
                                    ref objExecute,
                                    "outputlogC.txt",
                                    "errorlogC.txt",
                                    "argsC",
                                    ref STRUCT_PARAM,
                                    hwnd,
                                    bOpenFileBackup,
                                    bZipFileBackup,
                                    pWinProcess,
                                    bWebDevFileBackup
                                    );
                        }
                        if (!objGlobal.OPER_ABORT && !(objGlobal.OPER_CANCEL) && STRUCT_PARAM.bMultiEngine && !bOpenFileBackup)
                        {
                            ExecuteBackupThreads(objEnumThread,
                                    ref objBThreadD,
                                    objUtil,
                                    ref objEngineD,
                                    ref fileDumpIndex,
                                    ref fileCurrentIndex,
                                    ref LstIndexFile,
                                    strucSearch,
									strucRename,
                                    strucOptType,
                                    ref objExecute,
                                    "outputlogD.txt",
                                    "errorlogD.txt",
                                    "argsD",
                                    ref STRUCT_PARAM,
                                    hwnd,
                                    bOpenFileBackup,
                                    bZipFileBackup,
                                    pWinProcess,
                                    bWebDevFileBackup
                                    );
                        }
                    }

                    //Check for common retry count and max retry count exceed
                    if ((objEngineA.nTotRetryCount + objEngineB.nTotRetryCount + objEngineC.nTotRetryCount + objEngineD.nTotRetryCount) >= (STRUCT_PARAM.nRetryCnt) ||
                        COMMON_RETRY_COUNT >= MAX_COMMON_RETRY)
                    {
                        // Fires when the engines' summed retries reach the configured limit. For
                        // example, with nRetryCnt 5 and retries of 2, 1, 1 and 1, the sum is 5 and
                        // this fires. The flag then ends the do-while at its condition after the
                        // rest of this pass runs.
                        objGlobal.OPER_ABORT = true;
                        objUtil.WriteAbortReason(objEngineA.OpName, "12");
                    }

                    // Called on every pass, including a pass that just set abort. hwnd is passed
                    // by reference, so later passes use whatever value this call leaves in it.
                    ManageDualEngine(objEVSError, objUtil, ref objEngineA, ref objEngineB, ref objEngineC, ref objEngineD, STRUCT_PARAM.sCLUCloseFile, pWinProcess, ref hwnd, bEnumThreadComplete, STRUCT_PARAM.sBksetName);

                    // The 20 ms pause keeps the polling loop from spinning the CPU between checks.
                    Thread.Sleep(20); // Sleep 20 Milli Secs

                    // Pushes the current index one past the dump index only when all four engines
                    // are idle, none has pending retries, enumeration is complete and the two
                    // indexes are equal. For example, with dump index 40 and current index 40,
                    // this sets current to 41, which lets the exit test below succeed.
                    if ((objEngineA.iStatus == false) && (objEngineB.iStatus == false) && (objEngineC.iStatus == false) && (objEngineD.iStatus == false) && (fileCurrentIndex == fileDumpIndex))
                    {
                        if ((bEnumThreadComplete == true) && (objEngineA.iRetrycount == 0 && objEngineB.iRetrycount == 0 && objEngineC.iRetrycount == 0 && objEngineD.iRetrycount == 0))
                        {
                            fileCurrentIndex++;
                        }
                    }
                    // The link creation thread is polled only when both dedup flags are set.
                    // Otherwise bIsLinkCreationThreadAlive keeps its last value, which starts as
                    // false.
                    if (STRUCT_PARAM.IsDedupServer && STRUCT_PARAM.IsDedupUser)
                    {
                        if (null != objFileLinkCreation)
                        {
                            bIsLinkCreationThreadAlive = objFileLinkCreation.IsLinkCreationThreadAlive;
                        }
                    }
                    if (fileCurrentIndex > fileDumpIndex)
                    {
                        // Leaves once enumeration has finished and, unless the operation is
                        // "logupload", no link creation thread is alive. Otherwise the loop keeps
                        // polling without dispatching anything new.
                        if (bEnumThreadComplete == true && !(STRUCT_PARAM.OpName != "logupload" && bIsLinkCreationThreadAlive == true))
                        {
                            break;
                        }
                    }
                } while (!objGlobal.OPER_ABORT && !(objGlobal.OPER_CANCEL));

                objUtil.Write_Trace("Exiting Backup Flow :" + System.Environment.NewLine + 
                    "fileCurrentIndex = " + fileCurrentIndex + System.Environment.NewLine +
                    "fileDumpIndex = " + fileDumpIndex + System.Environment.NewLine +
                    "bEnumThreadComplete = " + bEnumThreadComplete.ToString() + System.Environment.NewLine +
                    "STRUCT_PARAM.OpName = " + STRUCT_PARAM.OpName + System.Environment.NewLine +
                    "objGlobal.OPER_ABORT = " + objGlobal.OPER_ABORT.ToString() + System.Environment.NewLine +
                    "objGlobal.OPER_CANCEL = " + objGlobal.OPER_CANCEL.ToString() + System.Environment.NewLine +
                    "objGlobal.TotalFileCnt_Succ = " + objGlobal.TotalFileCnt_Succ + System.Environment.NewLine +
                    "objGlobal.TotalFileCnt_Sync = " + objGlobal.TotalFileCnt_Sync + System.Environment.NewLine +
                    "objGlobal.TotalFileCnt_Err = " + objGlobal.TotalFileCnt_Err + System.Environment.NewLine
                    );

                // The final engine management call is made only when the loop ended without abort
                // or cancel.
                if (!objGlobal.OPER_ABORT && !(objGlobal.OPER_CANCEL))
                {
                    ManageDualEngine(objEVSError, objUtil, ref objEngineA, ref objEngineB, ref objEngineC, ref objEngineD, STRUCT_PARAM.sCLUCloseFile, pWinProcess, ref hwnd, bEnumThreadComplete, STRUCT_PARAM.sBksetName);
                }
                return true;

            }
            catch (Exception e1)
            {
                objGlobal.OPER_ABORT = true;
                objUtil.Write_Trace("Error in BackupOperation - " + e1.ToString());
                return false;
            }
        }

        /// <summary>
        /// This function manages enumeration by controlling enumeration thread
        /// </summary>
        /// <param name="objEnumThread"></param>
        /// <returns></returns>
        private Boolean EnumerateBackupSet(string sOptype,
            Util objUtil,
            EnumWorker objEnumThread,
			GlobalType.SearchMethods strucSearch,
			GlobalType.RenameDetail strucRename,
			GlobalType.OperationTypes strucOptType,
			EVSOperations objExecute,
            GlobalType.ENGINE objEngine,
			ref long hwnd,
            object param=null
            )
        {
            // Returns true once the worker has produced work. It returns false on launch failure,
            // on an empty set, on abort or cancel during the wait, or when the worker finished
            // with nothing to process.
            try
            {
                //Launch/Execute thread
                try
                {
                    // The worker receives the "*.*" pattern, the shared link creation object and
                    // the optional param.
                    objEnumThread.LaunchEnumThread(objGlobal, strucSearch, strucRename, strucOptType, objExecute, objEngine, "*.*", sOptype, objFileLinkCreation, param);

                    if (messageDispatcher != null)
                    {
                        // SCHJOBSTARTED is sent only when the upload type is "0" and the caller is
                        // "service" or "background" (compared case-insensitively). It is marked as
                        // not profile-specific but carries the engine's profile name.
                        if (objEngine.sUtilityUploadType == "0")
                        {
                            if (objEngine.sCalledFrom.ToLowerInvariant() == "service" || objEngine.sCalledFrom.ToLowerInvariant() == "background")
                            {
                                messageDispatcher.DispatchMessage(new TCPCommand(Commands.SCHJOBSTARTED, "1")
                                {
                                    IsProfileSpecific = false,
                                    ProfileName = objEngine.sProfileUser
                                });
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A launch failure clears OPER_START and also sets OPER_ABORT.
                    objUtil.Write_Trace("Error in enumthread creation - " + e.ToString());
                    OPER_START = false;
                    objGlobal.OPER_ABORT = true;
                    return false;
                }

                // For empty check
                if (objEnumThread.IsEThEmptySet)
                {
                    // An empty set returns false without setting OPER_ABORT, unlike the
                    // nothing-to-process case below. The finally block still writes its trace
                    // line.
                    return false;
                }

                //Manage progress bar	during enumeration	
                do
                {

                    // The progress type is recomputed on each pass. A local backup overrides the
                    // online backup type, and any opType other than "backup" or "restore" stays
                    // None.
                    ProgressType progType = ProgressType.None;

                    if (objEngine.opType.ToLowerInvariant() == "backup")
                    {
                        progType = ProgressType.OnlineBackup;
                    }
                    else if (objEngine.opType.ToLowerInvariant() == "restore")
                    {
                        progType = ProgressType.OnlineRestore;
                    }

                    if (objEngine.opType.ToLowerInvariant() == "backup" && objEngine.bIsLocalBackup == true)
                    {
                        progType = ProgressType.LocalBackup;
                    }

                    bool displayProgress = false;
                    // A null or empty OpName also enables progress. It is then set to "" below so
                    // the later ToLowerInvariant calls do not fail on null.
                    if (!string.IsNullOrEmpty(objEngine.OpName))
                    {
                        if (objEngine.OpName.ToLowerInvariant() == "backup" ||
                            objEngine.OpName.ToLowerInvariant() == "schbackup" ||
                            objEngine.OpName.ToLowerInvariant() == "restore" ||
                            objEngine.OpName.ToLowerInvariant() == "schrestore")
                        {
                            displayProgress = true;
                        }
                    }else
                    {
                        displayProgress = true;
                    }

                    if (displayProgress == true)
                    {

                        if (string.IsNullOrEmpty(objEngine.OpName))
                            objEngine.OpName = "";
                        if (messageDispatcher != null)
                        {
                            // The placeholder progress is shown for a non-dedup server. On a dedup
                            // server it is shown only while neither link progress nor sync
                            // progress is ready.
                            if (!objEngine.IsDedupServer || (objEngine.IsDedupServer && !IsLinkFilesProgressReady && !objEngine.IsSyncFilesProgressReady))
                            {
                                // Show dummy progress
                                string clientId = string.Empty;
                                OpType opType = Util.GetOpType(ref objEngine);
                                // Scheduled backup and restore send an empty client id. Other
                                // operations use ClientID.
                                if (objEngine.OpName.ToLowerInvariant() != "schbackup" && objEngine.OpName.ToLowerInvariant() != "schrestore")
                                {
                                    clientId = ClientID;
                                }
                                // The first display builds and stores the message data. Later
                                // passes reuse that data and show the window again only while the
                                // synced file count is zero or less.
                                if (progressdata.DummyProgressInstance.IsDummyProgressShown == false)
                                {
                                    GarviNix.Progress.DummyProgress.MessageData msg = new GarviNix.Progress.DummyProgress.MessageData()
                                    {
                                        ClientId = clientId,
                                        Op = progType,
                                        Type = opType,
                                        UserName = objEngine.sUsername,
                                        CalledFrom = objEngine.sCalledFrom,
                                        ProfileName = objEngine.sProfileUser
                                    };

                                    progressdata.DummyProgressInstance.Data = msg;
                                    progressdata.DummyProgressInstance.Show(objEngine.sBksetName);
                                }
                                else
                                {
                                    //When nothing to backup after startup window should be displayed
                                    if (objGlobal.TotalFileCnt_Sync <= 0)
                                    {
                                        progressdata.DummyProgressInstance.Show(objEngine.sBksetName);
                                    }
                                }
                            }
                        }
                    }

                    // Abort and cancel are checked after the 500 ms sleep, so a flag set during
                    // the wait makes this method return false.
                    Thread.Sleep(500); // Avoid too much CPU usage
                    if (objGlobal.OPER_ABORT || (objGlobal.OPER_CANCEL))
                    {
                        return false;
                    }
                }

                while ((objEnumThread.EThFileDmpCnt <= 0) && (objEnumThread.IsEThOpenFile == false) && (objEnumThread.IsThreadComplete == false));

                //Check for completion
                if (objEnumThread.IsThreadComplete == true && objEnumThread.EThFileDmpCnt == 0 && objEnumThread.IsEThOpenFile == false && objGlobal.TotalFileCnt == 0 && objEnumThread.IsEThZipFile == false)
                {
                    // The wait loop ends when a dumped count is positive, open files are found, or
                    // the thread completes. A completed run with no dumps, no open files, no zip
                    // files and a total count of zero is treated as nothing to process, so it sets
                    // OPER_ABORT.
                    objGlobal.OPER_ABORT = true;
                    return false;
                }
                //Success
                return true;
            }
            catch (Exception e2)
            {
                objUtil.Write_Trace("Error in EnumerateBackupSet - " + e2.ToString());
                objGlobal.OPER_ABORT = true;
                return false;
            }
            finally
            {
                // Runs on every exit path, including the returns inside the try block.
                objUtil.Write_Trace("[Progress]: Exiting EnumerateBackupSet Function...");
            }

        } // End of EnumerateBackupSet - 2

        
        /// <summary>
        /// Forwards a progress XML payload to the dispatcher, prefixed with the integer value of
        /// ProgressType.WiFelmeRa and "::". Scheduled runs send ScheduleBackup with an empty client
        /// id, and other runs send InteractiveBackup with ClientID. Any exception is only traced,
        /// by its message.
        /// </summary>
        void wifelmera_WifiFileBackupProgress(string xmldata, EVSGlobals objGlobal, string calledfrom, string profile, bool IsSchBkp)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                // The user name is taken from the raw XML text by its username attribute, not by
                // parsing the document.
                string username = Util.GetAttributeValue("username=\"", xmldata);
             
                if (messageDispatcher != null)
                {
                    string cId = string.Empty;
                    OpType opType;
                    if (IsSchBkp)
                    {
                        opType = OpType.ScheduleBackup;
                    }
                    else
                    {
                        opType = OpType.InteractiveBackup;
                        cId = ClientID;
                    }
                    messageDispatcher.DispatchMessage(new ProgressResponse(cId, ((int)ProgressType.WiFelmeRa) + "::" + xmldata.Trim(), opType, username, calledfrom) { ProfileName = profile});
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("wifelmera_WifiFileBackupProgress: " + e.Message);
            }
        }


        /// <summary>
        /// Reads the file line by line and parses each non-empty line as its own XML document with
        /// an "item" root. It returns the non-empty "fname" values in file order, keeping
        /// duplicates. Lines that fail to parse or lack the attribute are skipped. If the file
        /// cannot be opened, the list comes back empty; if reading fails partway, it holds whatever
        /// was collected so far.
        /// </summary>
        private List<string> GetCheckSums(string inputfile)
        {
            string strLine;
            List<string> lstXMLFilePaths = new List<string>();

            try
            {
                using (StreamReader srInput = new StreamReader(inputfile))
                {
                    while ((strLine = srInput.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(strLine))
                        {
                            try
                            {
                                XmlDocument xDoc = new XmlDocument();
                                // With no resolver, DTDs and external entities referenced by a
                                // line are not fetched while it is parsed.
                                xDoc.XmlResolver = null;
                                xDoc.LoadXml(strLine);

                                // Get file name
                                string filePath = xDoc.SelectSingleNode("item").Attributes.GetNamedItem("fname").Value;
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    lstXMLFilePaths.Add(filePath);
                                }
                            }
                            catch
                            {

                            }
                        }
                    } // End of While
                } // End of Using
            }
            catch
            {
            }


            // The result is never null, even when every line was skipped or reading failed.
            return lstXMLFilePaths;
        }
        #endregion
    } //End of Class Backup
} //End of NameSpace
