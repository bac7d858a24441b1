/*
 * Runs the delete-indexes operation through EVSOperations and retries it on failure.
 * ExecuteDeleteIndexCommand fixes the operation name and calls ExecuteEVSCommand. That method
 * builds the API parameters from the engine settings and from this instance's four uniquely named
 * work files, executes them, and asks CheckEVSErrors whether the run failed, needs a retry or
 * succeeded. A retry waits about a minute while polling for abort or cancel, then recurses with
 * the engine retry flag set and, after a DNS failure, with an IP fallback. The finishing paths,
 * apart from abort or cancel, write the operation's output file to the index trace.
 */
using System;
using System.Threading;
using GarviNix.BackupRestore;
using GarviNix.Utility;
using static GarviNix.Utility.GlobalType;

namespace GarviNix.Deduplication.Indexing
{
    public class DeleteIndexHelper
    {
        /// <summary>
        /// retryCount is an instance field that nothing here resets, so these three retries are
        /// shared by all calls made on one instance.
        /// </summary>
        private const int MAX_RETRY_COUNT = 3;
        /// <summary>
        /// Number of 2-second sleeps between retries: 30 × 2 s gives a pause of about 60 seconds,
        /// and the abort and cancel flags are checked after every sleep.
        /// </summary>
        private const int INDEX_CALL_COUNT = 30;

        private int retryCount;
        private int indexCallCount;

        private Util objUtil;

        public string IndexFileName = string.Empty;
        public string IndexOutputFile = string.Empty;
        public string IndexArgsFile = string.Empty;
        public string IndexErrorFile = string.Empty;

        private string _guidValue = string.Empty;

        public DeleteIndexHelper()
        {
            // A GUID without hyphens gives each instance distinct names for its input, output,
            // argument and error files, so two helpers do not share work files.
            _guidValue = Guid.NewGuid().ToString().Replace("-", string.Empty);
            IndexFileName = _guidValue + "_" + "DeleteIndexFile.txt";
            IndexOutputFile = _guidValue + "_" + "DeleteIndexOut.txt";
            IndexArgsFile = _guidValue + "_" + "DeleteIndexArgs.txt";
            IndexErrorFile = _guidValue + "_" + "DeleteIndexError.txt";

            // This Util, not the one passed to ExecuteDeleteIndexCommand, is the one
            // LogDeleteIndexCommandOutput writes its traces through.
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
        }

        public bool ExecuteDeleteIndexCommand(EVSGlobals objGlobal, Util objUtil, ref GlobalType.ENGINE objEngineA, EVSOperations objExecute, String DeviceId)
        {
            return ExecuteEVSCommand(objGlobal, objUtil, ref objEngineA, objExecute, DeviceId, "deleteindexes");
        }

        private bool ExecuteEVSCommand(EVSGlobals objGlobal, Util objUtil, ref GlobalType.ENGINE objEngineA, EVSOperations objExecute, String DeviceId, String operation, bool bRetryWithIP = false)
        {
            OperationTypes opstruct = new OperationTypes();
            objExecute.InitializeOpStruct(operation, ref opstruct);

            string Cutofftime = string.Empty;
            EVSAPIParameters APIParameters = new EVSAPIParameters();
            APIParameters.IntialiseEVSAPIParameters(objGlobal, opstruct, new SearchMethods(), new RenameDetail(), objEngineA.sUsername, objEngineA.sPassword, objEngineA.sCLUCloseFile, IndexFileName, objEngineA.sSourcePath, IndexOutputFile, IndexErrorFile, objEngineA.sBWFile, IndexArgsFile, objEngineA.sDestPath, objEngineA.sIBTemp, "", Cutofftime, objEngineA.sPvtKey, 1, objEngineA.EVS_PROXY, 0, true, objEngineA.sSessionFile, objEngineA.no_mirror_src, operation, objEngineA.bRsync, objEngineA.sPortNum, objEngineA.sCutoffTime, objEngineA.bEncStorage, objEngineA.sUtilityUploadType, objEngineA.sSSLExeName, 0, objEngineA.bIsLocalBackup, objEngineA.sProfileUser, objEngineA.org_loc_restore, objEngineA.IsDedupServer, objEngineA.IsDedupUser, false, false);
            // iRetrycount is set to 1 after an earlier attempt asked for a retry; that marks this
            // call as a retry and sets the shared global port flag before execution.
            if (objEngineA.iRetrycount == 1)
            {
                APIParameters.IsEVSRetry = true;
                objGlobal.bUse4437Port = true;
            }

            objExecute.EVS_API_EXECUTE(APIParameters, objEngineA.sBksetName, DeviceId, String.Empty, bRetryWithIP);
            // CheckEVSErrors gives three outcomes: a failed parse returns true with retryRequired,
            // leftover error text returns false, and anything else returns true.
            bool bRes = CheckEVSErrors(objGlobal, APIParameters, ref objEngineA, out bool retryRequired);
            
            if(retryRequired)
            {
                if(retryCount < MAX_RETRY_COUNT)
                {
                    objEngineA.iRetrycount = 1;
                    while (indexCallCount < INDEX_CALL_COUNT)
                    {
                        Thread.Sleep(2 * 1000);

                        if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                        {
                            // An abort or cancel during the wait ends the command with true, with
                            // no further attempt and no output logging.
                            return true;
                        }
                        indexCallCount++;
                    }

                    indexCallCount = 0;
                    retryCount++;

                    // After a DNS lookup failure the error text is cleared and the next attempt is
                    // told to connect by IP; any other error retries with bRetryWithIP false.
                    if (objEngineA.sErrors == EVSError.EVS_ERR_DNS_NOT_FOUND)
                    {
                        objEngineA.sErrors = string.Empty;
                        bRetryWithIP = true;
                    }
                    else
                    {
                        bRetryWithIP = false;
                    }

                    // The recursive call's result becomes this call's result, and MAX_RETRY_COUNT
                    // bounds the depth.
                    return ExecuteEVSCommand(objGlobal, objUtil, ref objEngineA, objExecute, DeviceId, operation, bRetryWithIP);
                }
                else
                {
                    // Once the retries are used up, the failure is only traced and the method
                    // still returns true.
                    objUtil.Write_IndexTrace("Delete index command has failed.");
                    LogDeleteIndexCommandOutput(APIParameters, ref objEngineA);
                    return true;
                }
            }

            objUtil.Write_IndexTrace("Sending request to delete the del_indicate is completed.");
            LogDeleteIndexCommandOutput(APIParameters, ref objEngineA);
            
            return bRes;
        }

        /// <summary>
        /// Traces the full text of the output file named by APIParameters.sOutputLog under the
        /// engine's temp folder, or notes that the file is absent. Any exception is caught and
        /// traced, so logging cannot fail the command.
        /// </summary>
        void LogDeleteIndexCommandOutput(EVSAPIParameters APIParameters, ref ENGINE objEngine)
        {
            try
            {
                string OutputFilePath = System.IO.Path.Combine(objEngine.sAppDataPath, objEngine.sIBTemp, APIParameters.sOutputLog);

                String strFileContent = "";
                if (System.IO.File.Exists(OutputFilePath))
                {
                    objUtil.ReadUTF8file(objEngine.sAppDataPath + objEngine.sIBTemp + "\\", APIParameters.sOutputLog, ref strFileContent, -1);
                    objUtil.Write_IndexTrace("Delete index command output content : " + strFileContent);
                }
                else
                {
                    objUtil.Write_IndexTrace("Output file " + OutputFilePath + " doesnt exist.");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_IndexTrace("Error while logging delete index command output: " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the run's error log into objEngine.sErrors. A false from ParseEVSErrors is
        /// treated as a reason to retry, and true is returned. A successful parse returns false
        /// only when it left error text: sErrors = "X" gives false, and sErrors = "" gives true.
        /// </summary>
        private bool CheckEVSErrors(EVSGlobals objGlobal, EVSAPIParameters APIParameters, ref ENGINE objEngine, out bool retryRequired)
        {
            retryRequired = false;
            EVSError errProcess = new EVSError(objEngine.sAppDataPath, objEngine.sExePath);

            if (errProcess.ParseEVSErrors(objGlobal, ref objEngine, objEngine.sAppDataPath + objEngine.sIBTemp + "\\", APIParameters.sErrorLog, ref objEngine.sErrors, objEngine.sUsername, objEngine.opType, objEngine.sSessionFile, objEngine.OpName, objEngine.sProfileUser, false, false))
            {
                if (objEngine.sErrors != "")
                {
                    Utility.IDLogger.WriteTrace("Delete index has failed with error : " + objEngine.sErrors);
                    return false;
                }
            }
            else
            {
                retryRequired = true;
            }

            return true;
        }
    }
}
