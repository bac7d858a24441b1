using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Runs one operation of the engine exe (CmdLineEXEName beside the program) and waits for it:
    /// EVSLaunch writes the arguments to the UTF-8 args file and starts the exe with
    /// --utf8-cmd=, the engine writes its XML output and error logs into the temp folder, which
    /// the callers read afterwards.
    /// </summary>
    public class EVSOperations
    {
        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private bool RSYNC_ARCHITECTURE = false;
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string CMD_EXE_NAME = string.Empty;

        /// <summary>
        /// Each line the engine writes to its standard output, for the operations that list there
        /// (auth-list, device list, snapshot).
        /// </summary>
        public event EVSLaunch.AuthListOutputHandler AuthListOutputReceived;

        /// <summary>Port used when a retried call goes to the alternate port.</summary>
        public const string EVS_RETRY_PORT = "4437";

        public EVSOperations(string sAppPath, string sExePath, bool bRsyncArchitecture)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
            RSYNC_ARCHITECTURE = bRsyncArchitecture;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            CMD_EXE_NAME = ResourceDictionary.Resources.GetResource("CmdLineEXEName");
        }

        /// <summary>
        /// Sets the one operation flag named by sOperation (the engine opType or operation name)
        /// and clears the others. Unknown names leave every flag clear.
        /// </summary>
        public bool InitializeOpStruct(string sOperation, ref GlobalType.OperationTypes OpType)
        {
            try
            {
                OpType = new GlobalType.OperationTypes();
                switch (sOperation.Trim().ToLowerInvariant())
                {
                    case "backup": OpType.backup = true; break;
                    case "restore": OpType.restore = true; break;
                    case "authlist": OpType.authlist = true; break;
                    case "authlist_trash": OpType.authlist_trash = true; break;
                    case "recur_list": OpType.recur_list = true; break;
                    case "search": OpType.search = true; break;
                    case "delete": OpType.delete = true; break;
                    case "mto": OpType.mto = true; break;
                    case "createdir": OpType.createdir = true; break;
                    case "rename": OpType.rename = true; break;
                    case "versions": OpType.versions = true; break;
                    case "dft": OpType.dft = true; break;
                    case "bandwidth_up": OpType.bandwidth_up = true; break;
                    case "bandwidth_dn": OpType.bandwidth_dn = true; break;
                    case "getsize": OpType.getfoldersize = true; break;
                    case "emptytrash": OpType.emptyTrash = true; break;
                    case "snapshot":
                    case "snap-shot": OpType.snapshot = true; break;
                    case "snapshots": OpType.snapshots = true; break;
                    case "getquotasize": OpType.getquotasize = true; break;
                    case "getquotasizefrom": OpType.getquotasizefrom = true; break;
                    case "stringencodepswd": OpType.stringencodepswd = true; break;
                    case "stringencodekey": OpType.stringencodekey = true; break;
                    case "stringencodersynckey": OpType.stringencodersynckey = true; break;
                    case "exists": OpType.exists = true; break;
                    case "download": OpType.download = true; break;
                    case "property": OpType.property = true; break;
                    case "reindex": OpType.reindex = true; break;
                    case "createfilelink": OpType.createfilelink = true; break;
                    case "getindexes": OpType.getIndexes = true; break;
                    case "getdevicelist": OpType.getDeviceList = true; break;
                    case "mdt-check": OpType.syncCheck = true; break;
                    case "fileindex-last": OpType.getLastIndex = true; break;
                    case "getdbtype": OpType.getDBType = true; break;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Form with the server-by-address switch first; device and file index come from the
        /// parameters.
        /// </summary>
        public bool EVS_API_EXECUTE(EVSAPIParameters APIParameters, bool bRetryWithIP, object param, string backupSetName)
        {
            return EVS_API_EXECUTE(APIParameters, backupSetName, APIParameters.deviceId, APIParameters.fileIndexNumber, bRetryWithIP ? true : param);
        }

        /// <summary>
        /// Runs the operation set in APIParameters.strucOptType and waits for the engine to end.
        /// Unless bSimpleExecute is set, a run that failed on the connection is repeated up to
        /// nRetryCnt times. True when the engine ran to its end without an error; the error text
        /// is left in APIParameters.sErrors. param carries snapshot details, or true to reach the
        /// server by its address instead of its name.
        /// </summary>
        public bool EVS_API_EXECUTE(EVSAPIParameters APIParameters, string backupSetName = "", string deviceId = "", string fileIndexNumber = "", object param = null)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, APIParameters.sProfileUser);
            try
            {
                if (APIParameters.objGlobal == null)
                    APIParameters.objGlobal = new EVSGlobals();
                if (APIParameters.IsEVSRetry && APIParameters.objGlobal.bUse4437Port && !RSYNC_ARCHITECTURE)
                    APIParameters.sPortNum = EVS_RETRY_PORT;

                bool bRetryWithIP = param is bool && (bool)param;
                object launchParam = param is bool ? null : param;
                EVSLaunch objLaunch = new EVSLaunch(APPDATA_PATH, EXEPATH, RSYNC_ARCHITECTURE, APIParameters.sProfileUser);
                objLaunch.AuthListOutputReceived += line => AuthListOutputReceived?.Invoke(line);
                EVSError objError = new EVSError(APPDATA_PATH, EXEPATH);
                int nMaxRuns = APIParameters.bSimpleExecute ? 1 : Math.Max(1, APIParameters.nRetryCnt);

                for (int nRun = 1; nRun <= nMaxRuns; nRun++)
                {
                    StringBuilder cmdParam;
                    if (!objLaunch.PrepareCommandParameters(APIParameters, GetModuleString(APIParameters.sUsername, bRetryWithIP), string.Empty, backupSetName,
                                                             deviceId, fileIndexNumber, out cmdParam, launchParam) || cmdParam == null)
                    {
                        objUtil.Write_Trace("EVS_API_EXECUTE: engine arguments could not be prepared for " + APIParameters.opType);
                        return false;
                    }

                    Process ps = null;
                    if (!objLaunch.ExecuteCmd(APIParameters.objGlobal, cmdParam.ToString(), APIParameters.sUsername, APIParameters.sPassword, APIParameters.sPrivatekey,
                                              APPDATA_PATH + APIParameters.strIBTemp, APIParameters.sArgsFile, GetEngineExePath(), APIParameters.sSessionFile,
                                              APIParameters.bEncStorage, ref ps, APIParameters.opType ?? string.Empty, APIParameters.sSSLExeName, backupSetName,
                                              APIParameters.IsImpersonationRequired, launchParam))
                        return false;

                    if (!objLaunch.CheckProcessComplete(APIParameters.objGlobal, ps, APIParameters.terminateFile))
                        return false;

                    GlobalType.ENGINE objEngine = new GlobalType.ENGINE();
                    objEngine.sUsername = APIParameters.sUsername;
                    objEngine.opType = APIParameters.opType;
                    objEngine.OpName = APIParameters.OpName;
                    string sErrors = string.Empty;
                    bool bParsed = objError.ParseEVSErrors(APIParameters.objGlobal, ref objEngine, APPDATA_PATH + APIParameters.strIBTemp + "\\", APIParameters.sErrorLog, ref sErrors,
                                                           APIParameters.sUsername, APIParameters.opType, APIParameters.sSessionFile, APIParameters.OpName ?? string.Empty,
                                                           APIParameters.sProfileUser, false, false);
                    APIParameters.sErrors = sErrors;
                    if (bParsed)
                        return string.IsNullOrEmpty(sErrors);

                    if (APIParameters.objGlobal.OPER_ABORT || APIParameters.objGlobal.OPER_CANCEL)
                        return false;
                    if (nRun < nMaxRuns)
                        Thread.Sleep(2000);
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in EVS_API_EXECUTE - " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Full path of the engine exe, in the program folder.
        /// </summary>
        public string GetEngineExePath()
        {
            return EXEPATH.TrimEnd('\\', '/') + "\\" + CMD_EXE_NAME;
        }

        /// <summary>
        /// "user@server::home": the account's storage on the engine server named RSYNCSERVER in
        /// the user's server profile (its address when bUseIP).
        /// </summary>
        public string GetModuleString(string sUsername, bool bUseIP = false)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            string sServer = string.Empty;
            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RSYNCSERVER", ref sServer);
            sServer = sServer.Trim();
            if (bUseIP && sServer != string.Empty)
            {
                try
                {
                    string sHost = sServer.Split(':')[0];
                    IPAddress[] addresses = Dns.GetHostAddresses(sHost);
                    if (addresses.Length > 0)
                        sServer = addresses[0].ToString() + sServer.Substring(sHost.Length);
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("GetModuleString: could not resolve " + sServer + " - " + ex.Message);
                }
            }
            return sUsername.Trim() + "@" + sServer + "::home";
        }
    }
}
