/*
 * Part of the Backup class: it writes a header into the session log, resets the engine and
 * parameter structs to default values, and raises a cancel flag. DisplayLogHeader reads the
 * operation fields from StructParams and builds log lines from them. It also reads and clears a
 * stored schedule time in a per-user ini file. Both Initialize methods take their struct by ref,
 * so the caller's own variable is reset. StopBackup only sets OPER_CANCEL on the shared objGlobal
 * object; it does not end any work itself.
 */
using System; 
using System.Collections.Generic; 
using System.Timers; 
using GarviNix.Utility;
using System.Security.Cryptography; 
using Microsoft.Win32;
using System.Windows.Forms;
using SqliteWrapper;

namespace GarviNix.BackupRestore
{
    public partial class Backup
    {       
        /// <summary>
        /// Writes header lines for one operation into the session log. Every step runs inside try,
        /// so any exception is caught and written to the trace. For example, a null sOpType throws
        /// at the first ToLowerInvariant call, and the header stops partway through.
        /// </summary>
        private bool DisplayLogHeader(GlobalType.StructParams STRUCT_PARAM, Util objUtil)
        {
            string progsetting="";
            string exschtime = string.Empty;
            try
            {
                // The first lines of the header go to the SESSIONFILE log under the profile user's
                // Session\<op type> folder. The username, time and location lines further down go
                // to STRUCT_PARAM.sSessionFile instead.
                objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "HEADER:", (int)ErrorLevel.DETAILED);
                
                // progsetting holds the op type, which is used as the folder name for the later
                // log lines.
                progsetting=STRUCT_PARAM.sOpType;
                objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, Util.ProductName + " version: " + Util.GetAppVersion() + " Release Date: " + Util.GetReleaseDate(), (int)ErrorLevel.DETAILED);

                // EXPRESS_SYNC - Indicates if express sync settings enabled
                string tPath = string.Empty;
                string expswitch = string.Empty;
                // This username is logged and also picks the per-user folder for the SCH_TIME
                // lookup. The express sync block below may replace it.
                string username = STRUCT_PARAM.sUsername;

                //Note: Check for the express sync settings enabled for the corresponding User.
                if (STRUCT_PARAM.nAppID == ((int)GlobalType.APPLICATIONID.Express_Sync))
                {
                    // The override needs two conditions: a non-empty UserName in the common ini,
                    // and EXPRESSYNCSWITCH equal to "1". If either check fails, sUsername is kept.
                    objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref tPath);
                    if (!string.IsNullOrEmpty(tPath))
                    {
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EXPRESSYNCSWITCH", ref expswitch);
                        if (expswitch == "1")
                        {
                            username = tPath;
                        }
                    }
                }

                // sOpType and OpName are compared in lower case, so "Backup" and "BACKUP" both
                // match "backup".
                if (STRUCT_PARAM.sOpType.ToLowerInvariant() == "backup")
                {
                    // When APPLICATIONID is "2" or "3", the plain label "Backup" is logged and
                    // OpName is not checked, so scheduled and continuous labels are never written
                    // for these IDs.
                    if (APPLICATIONID == "2" || APPLICATIONID == "3")
                        objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Backup", (int)ErrorLevel.DETAILED);
                    else if (STRUCT_PARAM.OpName.ToLowerInvariant() == "backup")
                        objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Interactive Backup", (int)ErrorLevel.DETAILED);
                    else if (STRUCT_PARAM.OpName.ToLowerInvariant() == "schbackup")
                    {
                        objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Scheduled Backup", (int)ErrorLevel.DETAILED);
                        // The schedule time is read from the chosen user's server ini. If it has a
                        // value, it is logged.
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SCH_TIME", ref exschtime);
                        if (!string.IsNullOrEmpty(exschtime))
                        {
                            objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Scheduled Time: " + exschtime, (int)ErrorLevel.DETAILED);
                        }
                        // SCH_TIME is cleared after it is read, so a later header finds no
                        // schedule time unless something writes it again. The read must come
                        // before this write.
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SCH_TIME", "");
                    }
                    else if (STRUCT_PARAM.OpName.ToLowerInvariant() == "cdp")
                    {
                        objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Continuous Data Protection", (int)ErrorLevel.DETAILED);
                    }
                }
                else if (STRUCT_PARAM.sOpType.ToLowerInvariant() == "restore")
                {
                    // The restore label depends on org_loc_restore, which tells an
                    // original-location restore apart from a restore to another place.
                    if (STRUCT_PARAM.OpName.ToLowerInvariant() == "restore")
                    {
                        if (!STRUCT_PARAM.org_loc_restore)
                            objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Restore Operation", (int)ErrorLevel.DETAILED);
                        else
                            objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Restore to Original Location", (int)ErrorLevel.DETAILED);
                    }
                    else if (STRUCT_PARAM.OpName.ToLowerInvariant() == "schrestore")
                    {
                        objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Scheduled Restore", (int)ErrorLevel.DETAILED);
                        // Same read, log and clear sequence as the scheduled backup branch.
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SCH_TIME", ref exschtime);
                        if (!string.IsNullOrEmpty(exschtime))
                        {
                            objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + SESSIONFILE, "Scheduled Time: " + exschtime, (int)ErrorLevel.DETAILED);
                        }
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SCH_TIME", "");
                    }
                }
                // The username and start time are logged only when the resolved username is
                // non-empty. Trim removes padding from the logged name only. OPER_STARTTIME is
                // class state, so it must be set before this call.
                if (!string.IsNullOrEmpty(username))
                {
                    objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + progsetting + "\\" + STRUCT_PARAM.sSessionFile, "Username: " + username.Trim(), (int)ErrorLevel.DETAILED);
                    objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + progsetting + "\\" + STRUCT_PARAM.sSessionFile, "Start Time: " + OPER_STARTTIME.ToString(), (int)ErrorLevel.DETAILED);
                }
                // A backup destination is logged only when it is non-empty and is not just "/".
                if (STRUCT_PARAM.sOpType.ToLowerInvariant() == "backup" && !string.IsNullOrEmpty(STRUCT_PARAM.sDestination) && STRUCT_PARAM.sDestination.Trim() != "/")
                {
                    objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + progsetting + "\\" + STRUCT_PARAM.sSessionFile, "Backup location :'" + STRUCT_PARAM.sDestination.Trim() + "'", (int)ErrorLevel.DETAILED);
                }
                // A restore destination is skipped for original-location restores, since the
                // target is the files' own paths.
                if (STRUCT_PARAM.sOpType.ToLowerInvariant() == "restore" && !string.IsNullOrEmpty(STRUCT_PARAM.sDestination) && !STRUCT_PARAM.org_loc_restore)
                {
                    objUtil.Write_Log("\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + progsetting + "\\" + STRUCT_PARAM.sSessionFile, "Restore location :'" + STRUCT_PARAM.sDestination.Trim() + "'", (int)ErrorLevel.DETAILED);
                }
                return false;
            }
            catch (Exception ex)
            {
                // Only the exception message is traced. The session log may hold a partial header
                // at this point.
                objUtil.Write_Trace("Error in DisplayLogHeader : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Resets every listed engine field so that nothing from a previous run carries over. It
        /// returns true on success and false if any assignment throws.
        /// </summary>
        private bool InitializeEngineParams(ref GlobalType.ENGINE objEngine)
        {
            try
            {                
                objEngine.sUsername = "";
                objEngine.sPassword = "";
                objEngine.sPvtKey = "";
                objEngine.sFilesFrom = "";
                objEngine.sCLUCloseFile = "";
                objEngine.sArgsFile = "";
                objEngine.sSourcePath = "";
                objEngine.sDestPath = "";
                objEngine.sErrorLog = "";
                objEngine.sErrors = "";
                objEngine.sOutputLog = "";
                objEngine.sVSSTemp = "";
                objEngine.sRemainPart = "";
                objEngine.opType = "";
                objEngine.sBWFile = "";
                objEngine.sSessionFile = "";
                objEngine.sDumpPath = "";
                objEngine.sIBTemp = "";
                objEngine.no_mirror_src = "";

                objEngine.iRetrycount = 0;
                objEngine.nTotRetryCount = 0;
                objEngine.BACKUP_MAX_RETRY = 0;

                objEngine.nLPrevFileLength = 0;
                objEngine.dLastCount = 0;
                objEngine.nTenthBlockTransfer = 0;
                objEngine.dCumSize = 0;
                objEngine.dSyncCumSize = 0;


                objEngine.iStatus = false;
                objEngine.bEof = false;
                objEngine.thread_complete = false;
                objEngine.bProxy = false;
                objEngine.EVS_PROXY = false;
                objEngine.bEncStorage = false;
                // The engine's OpName defaults to "backup", while InitializeStructParams sets
                // OpName to an empty string.
                objEngine.OpName = "backup";

                objEngine.sRestoreVersion = "";
                objEngine.sProfileUser = "";
                objEngine.org_loc_restore = false;
                objEngine.IsDedupServer = false;
                objEngine.IsDedupUser = false;
                // New HashSet instances are created here, so entries from an earlier run are
                // dropped rather than kept in a set that is reused.
                objEngine.HSH_SUC_ERR = new HashSet<string>();
                objEngine.HSH_SYNC_UNIQUE = new HashSet<string>();

                // These two flags start as true, unlike the other booleans, which start as false.
                objEngine.isnewcygwin = true;
                objEngine.isnewopenfilebackup = true;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resets the parameter struct the caller passes by ref, so that the caller's copy holds
        /// empty strings, zero retries and false flags. It returns true on success and false on an
        /// exception.
        /// </summary>
        private bool InitializeStructParams(ref GlobalType.StructParams STRUCT_PARAM)
        {
            try
            {

                STRUCT_PARAM.sUsername = "";
                STRUCT_PARAM.sPassword = "";
                STRUCT_PARAM.sPvtKey = "";
                STRUCT_PARAM.sSourcePath = "";
                STRUCT_PARAM.sDestination = "";
                STRUCT_PARAM.nRetryCnt = 0;
                STRUCT_PARAM.sCLUTempPath = "";
                STRUCT_PARAM.bProxy = false;
                STRUCT_PARAM.sOpType = "";
                STRUCT_PARAM.strEVSTemp = "";
                STRUCT_PARAM.sBWFile = "";
                STRUCT_PARAM.sCLUCloseFile = "";
                STRUCT_PARAM.sAppDataPath = "";
                STRUCT_PARAM.sExePath = "";
                STRUCT_PARAM.sVSSTemp = "";
                STRUCT_PARAM.bNoMirrorTrf = false;
                STRUCT_PARAM.sBWFile = "";
                STRUCT_PARAM.sCLUCloseFile = "";
                STRUCT_PARAM.sArgsFile = "";
                STRUCT_PARAM.sFilesFrom = "";
                STRUCT_PARAM.sOutputFile = "";
                STRUCT_PARAM.sErrorFile = "";
                STRUCT_PARAM.sSessionFile = "";
                STRUCT_PARAM.sDumpPath = "";
                STRUCT_PARAM.sCalledFrom = "";
                STRUCT_PARAM.sBksetName = "";
                STRUCT_PARAM.sBksetFile = "";
                STRUCT_PARAM.bRsync = false;
                STRUCT_PARAM.bRsyncEncStorage = false;
                STRUCT_PARAM.sCuttoffTime = "";
                // The upload type is the string "0", not an empty string, so code that parses it
                // gets a number.
                STRUCT_PARAM.sUtilityUploadType = "0";
                // An empty OpName matches none of the label branches in DisplayLogHeader, so the
                // caller has to set it before the header is written.
                STRUCT_PARAM.OpName = "";
                STRUCT_PARAM.sRestoreVersion = "";
                STRUCT_PARAM.sProfileUser = "";
                STRUCT_PARAM.org_loc_restore = false;
                STRUCT_PARAM.isEmbMappedDrive = false;
                STRUCT_PARAM.bWiFiZipFile = false;
                STRUCT_PARAM.IsDedupServer = false;
                STRUCT_PARAM.IsDedupUser = false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Asks the running operation to stop by setting OPER_CANCEL on the shared objGlobal.
        /// Stopping depends on code that reads that flag. If objGlobal is null, nothing happens.
        /// </summary>
        public void StopBackup()
        {
            if (objGlobal != null)
                objGlobal.OPER_CANCEL = true;
        }

    }
}
