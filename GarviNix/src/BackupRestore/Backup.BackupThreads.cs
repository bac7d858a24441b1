using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web;

#region BriveDor

using GarviNix;
using GarviNix.Utility;
using static Microsoft.Win32.Registry;
#if !BRIVEDOR_CROSS      
using Ionic.Zip;
#endif
#region GlobalsType
using ENGINE = GarviNix.Utility.GlobalType.ENGINE;
using StructParams = GarviNix.Utility.GlobalType.StructParams;
#endregion


#endregion BriveDor


namespace GarviNix.BackupRestore
{
    public partial class Backup
    {
        /// <summary>
        /// Function that returns the backupset name
        /// </summary>
        public string BackupsetName
        {
            get { return backupsetname; }
        }

        public EVSGlobals GlobalObject
        {
            get { return objGlobal; }
        }

        #region Code_for_Backup

        #region Method for resource
        private bool AllocateSrcFileForEngine(EnumWorker objEnumThread, Util objUtil, ref StructParams STRUCT_PARAM, ref ENGINE objEngine, ref List<string> LstIndexFile, ref long fileCurrentIndex, ref long fileDumpIndex, string sOutFile, string sErrFile, string sArgsFile, bool bOpenFileBackup, bool bZipFileBackup, bool bWebDavRestore = false)
        {
            try
            {
                //Delete files from VSS temp location for each run.
                if (bOpenFileBackup && objEngine.sFilesFrom != null && objEngine.sVSSTemp != null && objEngine.sFilesFrom != "" && objEngine.sVSSTemp != "")
                {
                    objUtil.DeleteFilesFromVSSTemp(objEngine.sVSSTemp, APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\", objEngine.sFilesFrom);
                }

                // Start - Intializing the source and destination path of the engine
                objEngine.sFilesFrom = GetSourceFile(objEnumThread, objEngine, ref LstIndexFile, ref fileCurrentIndex, fileDumpIndex, bOpenFileBackup, bZipFileBackup, bWebDavRestore);
                #region File Juggling

                /* if source file is not accessible contiguously i.e., 
                    either openfile or mapfile condition:
                    1. If openfile is not accessible, the change it to mapfile 
                    and check for its existence then.
                    2. If mapfile is still not available, then source could 
                    be accessed from original location defined in the file system
                */

                if (!Util.FileExists(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\" + objEngine.sFilesFrom) && objEngine.sFilesFrom.IndexOf("map") == -1)
                {
                    if (objEngine.sFilesFrom.IndexOf("openfile") >= 0)
                        objEngine.sFilesFrom = objEngine.sFilesFrom.Replace("openfile", "mapfile");
                    else if (objEngine.sFilesFrom.IndexOf("file") >= 0)
                        objEngine.sFilesFrom = objEngine.sFilesFrom.Replace("file", "mapfile");

                    if (Util.FileExists(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\" + objEngine.sFilesFrom))
                        objEngine.bMappedDrive = true;
                    else
                        objEngine.bMappedDrive = false;
                }
                #endregion File Juggling
                // End - Intializing the source and destination path of the engine
                if (!string.IsNullOrEmpty(objEngine.sFilesFrom) && File.Exists(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\" + objEngine.sFilesFrom))
                {
                    if (bOpenFileBackup && !objEngine.bMappedDrive)
                    {
                        objEngine.sVSSTemp = STRUCT_PARAM.sVSSTemp;
                        bool boolFileExits = false;

                        objEngine.isopenfile = true;

                        string sSourcePath = "";
                        string sDriveName = "";
                        string sDestination_Path = "";

                        objUtil.Write_Trace("-----------openfiletrace : isnewopenfilebackup " + objEngine.isnewopenfilebackup);
                        if (objEngine.isnewcygwin && objEngine.isnewopenfilebackup && !(objEngine.bRsync))
                        {
                            //Update the openfile paths to the temp location (using the new method of backup)
                            if (!objUtil.UpdateOpenFilePathToCopyPath(objGlobal, ref objEngine, APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\", objEngine.sFilesFrom, out sSourcePath, out boolFileExits, out sDestination_Path, out sDriveName))
                            {
                                objUtil.Write_Trace("UpdateOpenFilePathToCopyPath is failed.");

                                string sOpTypeVal = STRUCT_PARAM.sOpType;

                                // Continue to the next file
                                if (!objEngine.bNoLog)
                                    objUtil.Write_Log(@"\" + objEngine.sProfileUser + @"\Session\" + sOpTypeVal + @"\" + objEngine.sSessionFile, "[Failed to read the file; It is either open or locked]", 2);
                            }
                        }
                        else
                        {
                            //Move the openfile items to the temp folder.
                            if (!objUtil.MoveFilesToVSSTemp(objGlobal, ref objEngine, APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\", objEngine.sFilesFrom, out sSourcePath, out boolFileExits))
                            {
                                objUtil.Write_Trace("Openfile item move to temp location is failed.");

                                string sOpTypeVal = STRUCT_PARAM.sOpType;


                                // Continue to the next file
                                if (!objEngine.bNoLog)
                                    objUtil.Write_Log(@"\" + objEngine.sProfileUser + @"\Session\" + sOpTypeVal + @"\" + objEngine.sSessionFile, "[Failed to read the file; It is either open or locked]", 2);

                            }
                        }

                        if (sSourcePath.Trim() != "")
                        {
                            if (!objUtil.WriteintoUTF8file(APPDATA_PATH + objEngine.sIBTemp + @"\", objEngine.sFilesFrom, sSourcePath, true))
                            {
                                objUtil.Write_Trace("Failed to write into: " + APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sFilesFrom);
                                return false;
                            }

                            if (objEngine.isnewcygwin && objEngine.isnewopenfilebackup && !(objEngine.bRsync))
                            {
                                sDestination_Path = Util.ConvertToUnixPath(sDestination_Path).Substring(14);
                                sDestination_Path = "/proc/sys" + sDestination_Path;
                                STRUCT_PARAM.sSourcePath = sDestination_Path;
                                objUtil.Write_Trace("[Open file trace] - Shadow copy path : " + sDestination_Path + "  [for]   Drivename : " + sDriveName);
                            }
                            else
                            {
                                //Udpating with vsstemp to take care of both online and usb backup
                                STRUCT_PARAM.sSourcePath = Util.ConvertToUnixPath(objEngine.sVSSTemp);
                            }
                            if (!STRUCT_PARAM.sSourcePath.EndsWith("/"))
                                STRUCT_PARAM.sSourcePath = STRUCT_PARAM.sSourcePath + "/";

                            if (objEngine.isnewcygwin && objEngine.isnewopenfilebackup && !(objEngine.bRsync))
                            {
                                if (UtilDedup.Instance.IsDedupServerUser(STRUCT_PARAM.sUsername))
                                {
                                    if (objEngine.bIsLocalBackup)
                                    {
                                        STRUCT_PARAM.sDestination = Util.ConvertToUnixPath(objUtil.GetPortablePath(objUtil.APPDATA_PATH) + objEngine.sUsername + @"\" + objUtil.GetDeviceInfo(objEngine.sUsername).ServerRoot) + Util.ConvertToUnixPath(sDriveName);
                                    }
                                    else
                                    {
                                        STRUCT_PARAM.sDestination = Util.ConvertToUnixPath(sDriveName);
                                    }
                                }
                                else if (objEngine.bIsLocalBackup)
                                {
                                    STRUCT_PARAM.sDestination = Util.ConvertToUnixPath(objUtil.GetPortablePath(objUtil.APPDATA_PATH) + objEngine.sUsername + @"\" + objUtil.GetCompName(STRUCT_PARAM.sUsername)) + Util.ConvertToUnixPath(sDriveName);
                                }
                                else
                                {
                                    STRUCT_PARAM.sDestination = objUtil.GetCompName(STRUCT_PARAM.sUsername) + Util.ConvertToUnixPath(sDriveName);
                                }
                                if (!STRUCT_PARAM.sDestination.EndsWith("/"))
                                    STRUCT_PARAM.sDestination = STRUCT_PARAM.sDestination + "/";
                            }
                        }
                        else
                        {
                            if (boolFileExits == false)
                            {
                                objUtil.Write_Trace("Failed Copying the openfile items from dump path to outisde path for actual backup, as data is empty : " + sSourcePath);

                                string sOpTypeVal = STRUCT_PARAM.sOpType;

                                // Continue to the next file
                                if (!objEngine.bNoLog)
                                    objUtil.Write_Log(@"\" + objEngine.sProfileUser + @"\Session\" + sOpTypeVal + @"\" + objEngine.sSessionFile, "[Failed to read the file; It is either open or locked]", 2);
                            }

                            return false;
                        }
                    }
                    else if (!objUtil.CopyFile(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\" + objEngine.sFilesFrom, APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sFilesFrom, objEngine.opType, objEngine.sSessionFile, objEngine.sProfileUser))
                    {
                        objGlobal.OPER_ABORT = true;
                        return false;
                    }
                    if (!bRetainOutputFile)
                    {
                        objEngine.sOutputLog = sOutFile;
                        objEngine.sErrorLog = sErrFile;
                        objEngine.sArgsFile = sArgsFile;
                    }
                    else if (bRetainOutputFile)
                    {
                        var name = DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss_fff", System.Globalization.CultureInfo.InvariantCulture);

                        objEngine.sOutputLog = sOutFile + name;
                        objEngine.sErrorLog = sErrFile + name;
                        objEngine.sArgsFile = sArgsFile + name;
                    }

                    if (bZipFileBackup)
                        STRUCT_PARAM.bWiFiZipFile = true;
                    else
                        STRUCT_PARAM.bWiFiZipFile = false;

                    SetRestGlobalParameter(ref STRUCT_PARAM, objEngine.sFilesFrom,STRUCT_PARAM.nRetryCnt, ref objEngine, true, STRUCT_PARAM.sOpType);
                    // End - Setting the engine parameter
                }

                objEngine.HSH_SUC_ERR.Clear();
                objEngine.HSH_SYNC_UNIQUE.Clear();

                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool ExecuteBackupThreads(EnumWorker objEnumThread, ref BackupThread objBThread, Util objUtil, ref ENGINE objEngine, ref long fileDumpIndex, ref long fileCurrentIndex, ref List<string> LstIndexFile, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, GlobalType.OperationTypes strucOptType, ref EVSOperations objExecute, string sOutFile, string sErrFile, string sArgsFile, ref StructParams STRUCT_PARAM, long hwnd, bool bOpenFileBackup, bool bZipFileBackup, Process pWinProcess, bool bWebDavRestore = false)
        {
            try
            {
                // Engine will stop exectuing the backup set if there have been no threads available.
                if (!objBThread.THREAD_ENGINE_STATUS && objEngine.bEof == true)
                {
                    // Executes the backup engines if there are more files to be processed or during first execution of every engine.
                    if (fileDumpIndex > fileCurrentIndex || objEngine.iRetrycount == 1)
                    {
                        if (objEngine.iRetrycount == 1)
                        {
                            objEngine.nTotRetryCount += 1;

                            COMMON_RETRY_COUNT += 1;

                            objEngine.dCumSize = 0;

                            objEngine.dSyncCumSize = 0;
                        }
                        else
                        {
                            objEngine.nTotRetryCount = 0;
                        }

                        // Execute the thread as long as the retry count is less than the maximum retry limit.
                        if (objEngine.nTotRetryCount <= STRUCT_PARAM.nRetryCnt)
                        {
                            // Allocate new source file only for new threads (not retried ones)
                            if (objEngine.iRetrycount == 0)
                                AllocateSrcFileForEngine(objEnumThread, objUtil, ref STRUCT_PARAM, ref objEngine, ref LstIndexFile, ref fileCurrentIndex, ref fileDumpIndex, sOutFile, sErrFile, sArgsFile, bOpenFileBackup, bZipFileBackup, bWebDavRestore);

                            // If the dump is not created or if there is some issue in the read access,
                            // operation has to be aborted.
                            if (!Util.FolderExists(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath))
                            {
                                string sOpType = STRUCT_PARAM.sOpType;

                                if (!objEngine.bNoLog)
                                    objUtil.Write_Log(@"\" + objEngine.sProfileUser + @"\Session\" + sOpType + @"\" + objEngine.sSessionFile, "[Unable to proceed the operation. Reason : dump path not found]", 2);

                                objGlobal.OPER_ABORT = true;
                            }

                            //Continue the operation if the thread does not have any problem in accessing the source file.
                            if (objEngine.sFilesFrom != null && objEngine.sFilesFrom != "" && File.Exists(APPDATA_PATH + objEngine.sIBTemp + @"\" + objEngine.sDumpPath + @"\" + objEngine.sFilesFrom))
                            {
                                if (bZipFileBackup && objEngine.opType.ToLowerInvariant() == "backup")
                                {
                                    string sDeviceId = string.Empty;
                                    if (STRUCT_PARAM.IsDedupServer)
                                    {
                                        sDeviceId = STRUCT_PARAM.deviceId;
                                    }
                                    else
                                    {
                                        sDeviceId = objUtil.GetCompName(objEngine.sUsername);
                                    }


                                    string sLocalMirrorPath = string.Empty;

                                    if (APPLICATIONID == "1")
                                    {
                                        sLocalMirrorPath = APPDATA_PATH + IBCOMMON + @"\BriveDorLocal\" + objEngine.sUsername + @"\";
                                    }
                                    else if (APPLICATIONID == "4")
                                    {
                                        sLocalMirrorPath = APPDATA_PATH + IBCOMMON + @"\ElmeRaLocal\" + objEngine.sUsername + @"\";
                                    }

                                    Util.CreateDirStructure(sLocalMirrorPath + sDeviceId + @"\");

                                    objEngine.sDestPath = sLocalMirrorPath + sDeviceId + @"\";

                                    objGlobal.sPortablePath = sLocalMirrorPath;
                                }
                                if (objEngine.sDestPath == null || objEngine.sDestPath == "")
                                {
                                    if (objEngine.opType.ToLowerInvariant() == "restore")
                                    {
                                        if (!objEngine.org_loc_restore)
                                        {
                                            if (!objEngine.bNoLog)
                                                objUtil.Write_Log(@"\" + objEngine.sProfileUser + @"\Session\" + objEngine.opType + @"\" + objEngine.sSessionFile, "[Unable to proceed the operation. Reason : empty destination path]", 2);

                                            objGlobal.OPER_ABORT = true;
                                        }
                                        else
                                        {
                                            objEngine.sDestPath = Util.ConvertToUnixPath(APPDATA_PATH);
                                            if (!objEngine.sDestPath.EndsWith("/"))
                                                objEngine.sDestPath = objEngine.sDestPath + "/";
                                        }
                                    }
                                }
                                if (!objBThread.GetBackupThreadStatus())
                                {
                                    EngineWait(ref STRUCT_PARAM, ref objEngine, objUtil, ref hwnd, pWinProcess);

                                    // iRetrycount = 0 determines that thread is having the recent file.
                                    objEngine.iRetrycount = 0;

                                    // Stores the sEof flag only if the cancel/abort event is not initiated.
                                    objEngine.bEof = false;

                                    objEngine.sErrors = "";

                                    objEngine.nLPrevFileLength = 0;
                                    objEngine.sRemainPart = "";

                                    // Do not proceed with the remaining engine execution,
                                    // if the operation has been cancelled/aborted.
                                    if (!objGlobal.OPER_CANCEL && !objGlobal.OPER_ABORT)
                                    {

                                        // Start - Calculation of no_mirror variables
                                        // added support for -no_mirror backup
                                        if (objGlobal.NO_MIRROR_TRF || objEngine.bMappedDrive)
                                        {
                                            if (objEngine.sFilesFrom != "")
                                            {
                                                string sNoMirrorSrcPath = "";
                                                string sNMirrorSrcPath = "";

                                                objUtil.RetrieveNoMirrorSrc(objGlobal, objEngine.sFilesFrom, objEngine.bMappedDrive, ref sNoMirrorSrcPath, ref sNMirrorSrcPath);
                                                if (sNMirrorSrcPath != "")
                                                {
                                                    string new_dst = objEngine.sDestPath;
                                                    sNMirrorSrcPath = Util.ConvertToUnixPath(sNMirrorSrcPath);

                                                    if (new_dst.IndexOf(sNMirrorSrcPath) == -1)
                                                    {
                                                        // Changes made for No_Mirror Backup set issue, where by destination path is being updated twice,
                                                        // starts with '/' for local source path. Hence compromising the flow for windows no mirror backup
                                                        // set, wherein there path does not start with '/'. In short, feeding the right destination path
                                                        if (objEngine.sBksetName == "IBMachineBkset[Local]" && sNMirrorSrcPath.StartsWith("/") && objEngine.sDestPath.EndsWith(@"/"))
                                                        {
                                                            objEngine.sDestPath = objEngine.sDestPath.Substring(0, objEngine.sDestPath.Length - 1);
                                                            objEngine.sDestPath = objEngine.sDestPath + sNMirrorSrcPath;
                                                        }
                                                        else
                                                        {
                                                            objEngine.sDestPath = objEngine.sDestPath + sNMirrorSrcPath;
                                                        }
                                                    }

                                                    if (objGlobal.IDRIVEAPPLICATION == GlobalType.EvsApplication.ELMERA || objEngine.bIsLocalBackup)
                                                        objEngine.sDestPath = Util.ConvertToUnixPath(objEngine.sDestPath);
                                                }

                                                if (objEngine.opType.ToLowerInvariant() == "backup")
                                                    sNoMirrorSrcPath = Util.ConvertToUnixPath(sNoMirrorSrcPath);

                                                objEngine.no_mirror_src = sNoMirrorSrcPath;

                                                if (objEngine.opType.ToLowerInvariant() == "restore")
                                                {
                                                    if (objEngine.bRsync && objEngine.no_mirror_src.ToLowerInvariant().IndexOf(@"/encrypted_data/") != -1)
                                                    {
                                                        objEngine.bEncStorage = true;
                                                    }
                                                    else
                                                    {
                                                        objEngine.bEncStorage = false;
                                                    }
                                                }
                                            }
                                        }
                                        // End - Calculation of no_mirror variables
                                        if (string.IsNullOrEmpty(objEngine.OpName))
                                        {
                                            objEngine.OpName = "";
                                        }
                                        CreateEngine(ref objBThread, ref objEngine, strucSearch, strucRename, strucOptType, objExecute, bOpenFileBackup, ref fileCurrentIndex);

                                    }
                                }
                            }
                        }
                    }
                }

                // Stores the engine thread status for reference.
                objEngine.iStatus = objBThread.THREAD_ENGINE_STATUS;

                // Updates the percentage value in the engine along with other parameter
                // to know whether the engine has completed its operations with
                // regards to COMPLETED_DIALOG.
                objEngine.thread_complete = objBThread.THREAD_ENGINE_COMPLETE;

                // Whenever the operation is aborted or cancelled, all the engine update
                // have to be made complete to avoid improper updates in the engine status to UI.
                if (objGlobal.OPER_CANCEL || objGlobal.OPER_ABORT)
                    objBThread.THREAD_ENGINE_COMPLETE = true;

                return true;
            }
            catch (Exception ex)
            {
                objGlobal.OPER_ABORT = true;
                objUtil.Write_Trace("Error in ExecuteBackupThreads - " + ex.ToString());
                return false;
            }
        }

        #endregion Method for resource

        #region Progress bar
        private TimeSpan TotalEstTimeForEMBMetaData()
        {
            return new TimeSpan(0, 5, 0);
        }
       
        private string IncrementElapsedTime(string timeElapsed, TimeSpan tsp_1sec)
        {
            string returnValue;
            if (string.IsNullOrWhiteSpace(timeElapsed))
            {
                returnValue = "00:00:00";
            }
            else
            {
                try
                {
                    string[] arrElapsed = timeElapsed.Split(':');

                    int hr = 0;
                    Int32.TryParse(arrElapsed[0], out hr);

                    int mn = 0;
                    Int32.TryParse(arrElapsed[1], out mn);

                    int sec = 0;
                    Int32.TryParse(arrElapsed[2], out sec);

                    TimeSpan tspItem = new TimeSpan(hr, mn, sec);
                    tspItem = tspItem.Add(tsp_1sec);
                    returnValue = string.Format("{0:D2}:{1:D2}:{2:D2}", tspItem.Hours, tspItem.Minutes, tspItem.Seconds);
                }
                catch (Exception ex)
                {
                    returnValue = "00:00:00";
                }
            }
            return returnValue;
        }
        #endregion Progress bar
        #region Prepare for Backup

        private bool InitializeDoBackup(ref Util objUtil, string opType, string sTempLocation)
        {
            try
            {
                if (DUMPPATH != "" && IBTEMP != "")
                    Util.Delete(true, APPDATA_PATH + IBTEMP + @"\" + DUMPPATH + @"\");

                if (IBTEMP != "")
                    Util.Delete(true, APPDATA_PATH + IBTEMP + @"\");

                objGlobal.TotalFileCnt = 0;
                objGlobal.TotalBkSetSize = 0;
                objGlobal.TotalFileCnt_Succ = 0;
                objGlobal.TotalFileCnt_Sync = 0;
                objGlobal.TotalFileCnt_Err = 0;
                objGlobal.OPER_ABORT = false;
                objGlobal.OPER_CANCEL = false;

                if (DUMPPATH != "" && IBTEMP != "")
                    Util.Delete(true, APPDATA_PATH + IBTEMP + @"\" + DUMPPATH + @"\");

                if (IBTEMP != "")
                    Util.Delete(true, APPDATA_PATH + IBTEMP + @"\");

                return true;
            }
            catch
            {
                objGlobal.OPER_ABORT = true;
                return false;
            }
        }
        #endregion Prepare for Backup

        #endregion Code_for_Backup

    }
}
