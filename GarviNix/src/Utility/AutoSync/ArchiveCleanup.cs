/*
 * Runs periodic archive cleanup for each logged-in profile user whose AUTOSYNC setting is "1".
 * AutoArchiveCleanup reuses or renews a login session, then asks GetAutoSyncFilesForDelete for
 * each existing backup set listing's candidate files, which come back empty when their share
 * exceeds the AutoSyncPercent threshold. Files are deleted through WEBDAVDelete for "ibwin"
 * accounts and through EVSDelete otherwise. WEBDAVDelete, after its request, and EVSDelete, only
 * after a successful one, call OperationWriteLog, which turns the output log into session and XML
 * logs and sends a database delete request. The login time and user fields persist between calls,
 * and bEVSDeleteSucceeded carries EVSDelete's outcome back to the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.Security;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using GarviNix.Connect;
using GarviNix.WebDAV;
using GarviNix.BackupRestore;
using GarviNix.LDB;
using GarviNix.TCP;
using System.Diagnostics.CodeAnalysis;

namespace GarviNix.Utility.AutoSync
{
    /// <summary>
    /// Session state lives in instance fields, so a new instance always logs in again on its first
    /// run because sLastLoginUser starts out null.
    /// </summary>
    public class ArchiveCleanup
    {
        #region Fields/Variables/Declarations

        /// <summary>
        /// Names read from the resource dictionary in the constructor and joined with sAppPath to
        /// locate the profile INI files and the per-user folders.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string IBCOMMON = string.Empty;
        private string DUMPPATH = string.Empty;

        /// <summary>
        /// Time of the last Cont_login, which starts as construction time, and the user it was for;
        /// AutoArchiveCleanup checks both against the current user and a 60-minute limit to decide
        /// whether to log in again.
        /// </summary>
        private DateTime dtLoginTime;
        private string sLastLoginUser;
        private string sAppPath = "";
        private string sEXEPath = "";
        private string sAppId = string.Empty;
        private EVSGlobals m_Global = new EVSGlobals();
        /// <summary>
        /// Reset to false at the start of EVSDelete and set to true only when EVS_API_EXECUTE
        /// reports success; AutoArchiveCleanup reads it right after that call to decide whether to
        /// send its own database delete request.
        /// </summary>
        private bool bEVSDeleteSucceeded = false;

        #endregion

        public ArchiveCleanup(string AppPath, string exepath, string sApplicationId)
        {
            Util objUtil = new Util(AppPath, exepath);
            sAppId = sApplicationId;

            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            DUMPPATH = AppResource.ResourceDictionary.Resources.GetResource("DumpPath");
            sEXEPath = exepath;
            sAppPath = AppPath;
            // Gives the first session-age check a baseline; the first call still logs in because
            // no last user is recorded yet.
            dtLoginTime = DateTime.Now;
        }
        /// <summary>
        /// To initiate Archive Cleanup operations based on UserProfile
        /// p_LoggedInProfileUser and p_BackupsetType
        /// Called on Every Hour.
        /// </summary>
        public bool AutoArchiveCleanup(string sCalledFrom)
        {
            Util objUtil = new Util(sAppPath, sEXEPath);
            string sTempUserName = string.Empty;
            string sTempPassword = string.Empty;
            bool tProxyStatus = false;
            bool bRelogin = false;
            List<string> lstFileList;
            string strLoginErrorMessage = string.Empty;
            string sPeriodicCleanupValue = string.Empty;
            Authentication objAuthentication = new Authentication(sAppPath, sEXEPath);
            // An exception escaping the per-user loop stops the remaining users and makes the
            // method return false; the delete and log helpers catch their own errors, so their
            // failures do not end up here.
            try
            {
                // Distinct collapses repeated user names in the logged-in profile map, so each
                // account is processed once per run.
                foreach (string sTempUser in objUtil.GetLoggedInProfileUsers().Values.Distinct().ToList())
                {
                    sTempUserName = Util.StripNull(sTempUser, false).Trim();
                    // Only users whose AUTOSYNC value, trimmed, is exactly "1" take part; the same
                    // variable is later reused for ACCTYPE, which does no harm because it is read
                    // again here for each user.
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + @"\" + sTempUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", ref sPeriodicCleanupValue);
                    if (sPeriodicCleanupValue.Trim().Equals("1") && !string.IsNullOrEmpty(sTempUserName))
                    {
                        objUtil.Write_Trace("Entered Archive cleanup: " + sTempUserName);
                        tProxyStatus = objUtil.GetProxyStatus();
                        // The stored password is read from <user>.txt in the user's folder and
                        // decrypted before it is used for the session checks and the deletes.
                        objUtil.Read_File(sAppPath + IBCOMMON + @"\" + sTempUserName.Trim() + @"\", sTempUserName.Trim() + ".txt", ref sTempPassword);
                        sTempPassword = Util.DecryptPwd(sTempPassword);
                        TimeSpan sessionlength = DateTime.Now.Subtract(dtLoginTime);
                        int minuteslimit = 1;
                        // Sessions are reused for up to 60 minutes. Example: a login 75 minutes
                        // ago gives TotalMinutes 75 ≥ 60, so bRelogin becomes false and Cont_login
                        // runs; a login 20 minutes ago for the same user that still passes
                        // VerifyLoginIni keeps the session.
                        minuteslimit = 60;
                        // check if previous session has expired, or previous login was different user
                        if (!(sessionlength.TotalMinutes >= minuteslimit || string.IsNullOrEmpty(sLastLoginUser) || (sTempUserName.Trim() != sLastLoginUser) || objUtil.VerifyLoginIni(sTempUserName.Trim(), sTempPassword.Trim()) == false))
                        {
                            string sLoginErrorMsg1 = "";
                            // With a still-valid session, bRelogin true means the session is
                            // usable and Cont_login is skipped; when CheckForCancelAccount reports
                            // a problem, its message is kept and, after a one-second pause, a full
                            // login is tried anyway and its result decides.
                            if (!objUtil.CheckForCancelAccount(sTempUserName.Trim(), sTempPassword.Trim(), ref sLoginErrorMsg1))
                            {
                                bRelogin = true;
                            }
                            else
                            {
                                bRelogin = false;
                                strLoginErrorMessage = sLoginErrorMsg1;
                                Thread.Sleep(1000);
                            }
                        }
                        else
                        {
                            bRelogin = false;
                        }
                        if (bRelogin == false) // Need to re-login
                        {
                            SyncLoginOutData objSyncLoginOut = new SyncLoginOutData();
                            // The login result becomes the gate for the cleanup below; the time
                            // and user are recorded even when the login fails.
                            bRelogin = objAuthentication.Cont_login(sTempUserName.Trim(), sTempPassword.Trim(), tProxyStatus, ref strLoginErrorMessage, ref objSyncLoginOut, "ArchiveCleanup");
                            dtLoginTime = DateTime.Now;// remembering the last login time
                            sLastLoginUser = sTempUserName.Trim();
                        }
                        if (bRelogin)
                        {
                            List<string> lstBackupType = new List<string>();
                            // Builds the full path of each backup set listing file, e.g. sAppPath
                            // + IBCOMMON + "\<user>\" + "Set1" + ".txt".
                            lstBackupType = (from item in objUtil.GetBackupsetFilenameBasedOnType(sTempUserName)
                                             select sAppPath + IBCOMMON + "\\" + sTempUserName + "\\" + item.BakupsetFileName + ".txt")
                                           .ToList<string>();
                            #region Archive Cleanup
                            for (int i = 0; i < lstBackupType.Count; i++)
                            {
                                lstFileList = new List<string>();
                                // Listing files that do not exist on disk are skipped without any
                                // trace.
                                if (File.Exists(lstBackupType[i]))
                                {
                                    // Strips the folder and the .txt extension (…\Set1.txt becomes
                                    // Set1) to look up the backup set name used in the logs and
                                    // delete requests.
                                    string sBkpSetName = objUtil.GetBackupsetFilename(lstBackupType[i].Substring(lstBackupType[i].LastIndexOf("\\") + 1).Replace(".txt", string.Empty), sTempUserName.Trim(), true);
                                    long nFileDelCount = 0;
                                    // Fills lstFileList through ref and nFileDelCount with the
                                    // delete count; the returned list is ignored, and an empty
                                    // list, after an error or a percentage abort, skips the
                                    // deletion below.
                                    this.GetAutoSyncFilesForDelete(lstBackupType[i], sTempUserName.Trim(), ref lstFileList, sBkpSetName, ref nFileDelCount);
                                    objUtil.Write_Trace("AutoSync count:" + nFileDelCount);

                                    if (lstFileList.Count > 0)
                                    {
                                        // ACCTYPE selects the delete route: "ibwin" in any letter
                                        // case uses WebDAV, and any other value uses EVS.
                                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sTempUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sPeriodicCleanupValue);
                                        if (sPeriodicCleanupValue.Trim().ToLowerInvariant() == "ibwin")
                                        {
                                            this.WEBDAVDelete(lstFileList, sTempUser, sTempPassword, objUtil, "Periodic Cleanup", sBkpSetName, nFileDelCount);
                                        }
                                        else
                                        {
                                            // EVSDelete writes the list to
                                            // IDTEMP\Delete_AutoSync.txt, the file
                                            // sListingFilePath names below, and on success already
                                            // sends one request through OperationWriteLog; the
                                            // block below then sends a second one through TCPIP
                                            // with this listing.
                                            this.EVSDelete(lstFileList, sTempUser, sTempPassword, sBkpSetName, nFileDelCount);
                                            string sProfileName = string.Empty;
                                            // AppProfileUser from the IBWINIDRIVEINI file in the
                                            // common folder is the profile name put into the
                                            // DBDelete request.
                                            objUtil.ReadUserProfile(sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref sProfileName);
                                            string sListingFilePath = sAppPath + "\\" + Util.CurrentUser(sAppPath) + "\\IDTEMP\\Delete_AutoSync.txt";

                                            // This request uses the name of the backup set being
                                            // cleaned and is sent only after a successful deletion.
                                            if (bEVSDeleteSucceeded)
                                            {
                                                DBDelete objDel2 = new DBDelete(new List<string>(), false, sTempUser, sProfileName, DedupUtility.DBOpType.DELETE, "id", false, sBkpSetName, true, objUtil.GetCompName(sTempUser));
                                                TCPIP.Instance.DeleteDBEntriesForAchiveCleanup(new DeleteDBEntriesArchiveClnupApplicationCommand("MAINUI", objDel2, new StringBuilder(sListingFilePath), ApplicationCommands.ArchiveCleanUp
                                                        , "delete", Process.GetCurrentProcess().Id));
                                                objUtil.Write_Trace("Archive cleanup request sent!");
                                            }
                                        }
                                    }
                                }
                            }
                            // Runs once per user after all backup sets, whether or not anything
                            // was deleted.
                            objUtil.SetRestLdbIniUploadListing("AUTOSYNCLIST", sTempUser, true);
                            #endregion

                        }
                        else
                        {
                            string sLoginErrorMsg = "";
                            // After a failed login, only a cancelled, expired or blocked account
                            // is traced; other login failures are not traced here.
                            if (objUtil.CheckForCancelAccount(sTempUserName.Trim(), sTempPassword.Trim(), ref sLoginErrorMsg))
                            {
                                objUtil.Write_Trace("CreateListingByUser: Account(" + sTempUser.Trim() + ") has been cancelled/Expired/Blocked.");
                            }
                        }
                    }
                }
                // True means the loop finished, not that any deletion succeeded.
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AutoArchiveCleanup. Reason: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Method to fetch files bases on the periodic clean up days.
        /// </summary>
        /// <param name="sBkpsetfile"></param>
        /// <param name="sUserName"></param>
        /// <param name="lstFileList"></param>
        /// <returns></returns>
        public List<string> GetAutoSyncFilesForDelete(string sBkpsetfile, // full path to 'bkpsetfile' to be processed
           string sUserName, ref List<string> lstFileList, string sBkpSetName, ref long nFileCount)
        {
            Util objUtil = new Util(sAppPath, sEXEPath);
            string sAutoSync = string.Empty;
            long nTotalItems = 0;
            double dtFileCount;
            double dtFileItnialPercent = 0;
            string sComputerName = objUtil.GetCompName(sUserName);
            string sProfileName = string.Empty;
            // The profile name is passed to ServerEVSLDBOperations, on which DB_VerifyDBforSync
            // then runs.
            objUtil.ReadUserProfile(sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref sProfileName);
            objUtil.Write_Trace("Periodic Cleanup ProfileName : " + sProfileName);
            EVSLDBOPerations evsldb = new ServerEVSLDBOperations(sAppPath, sEXEPath, sProfileName);
            DateTime dtStartTime = DateTime.Now;
            try
            {
                // Clearing first keeps entries from a previous backup set out of this one.
                lstFileList.Clear();
                // Fills lstFileList with candidate paths, nTotalItems with the total item count
                // and nFileCount with the count to delete, which the logs later report.
                evsldb.DB_VerifyDBforSync(sUserName, sComputerName, sBkpsetfile, true, ref lstFileList, ref nTotalItems, ref nFileCount);
                if (nFileCount != 0)
                {
                    // TotalFileCount is written only for a non-zero count, so a run with nothing
                    // to delete leaves the previous value.
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "TotalFileCount", nFileCount.ToString());
                }
                if (lstFileList.Count > 0)
                {
                    // Share of items to delete, in percent. Example: nFileCount 30 and nTotalItems
                    // 200 give 3000 / 200 = 15.0.
                    dtFileCount = (double)(nFileCount * 100) / nTotalItems;

                    //Reading fields for percent
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", ref sAutoSync);
                    if (sAutoSync.Length > 0)
                    {
                        dtFileItnialPercent = Convert.ToDouble(sAutoSync);
                    }
                    // Example: 15.0 > 10 aborts; because the list is a ref parameter, the caller
                    // sees the empty replacement and deletes nothing, and the abort is recorded in
                    // a session file and XML log instead.
                    if (dtFileCount > dtFileItnialPercent)
                    {
                        //Clearing the AutoSync listing
                        lstFileList = new List<string>();

                        //Creating temp file name and xml file name for AutoSync
                        string strTempTxtfile1 = string.Empty; string strTempTxtfile = string.Empty;
                        strTempTxtfile1 = Util.CreateCDPTimeStampFile();
                        Util.CreateXMLTimeStampFile(strTempTxtfile1, ref strTempTxtfile);
                        // With 15.0 and 10 the message reads "…is 15.00%, which is more than 10%";
                        // the ".00" format gives two decimals.
                        string exceedmsg = "Aborted due to the number of files considered for deletion is " + dtFileCount.ToString(".00") + "%, which is more than " + dtFileItnialPercent + "%";
                        //Creating headers
                        this.CreateHeader(objUtil, strTempTxtfile1, strTempTxtfile, sUserName, "Periodic Cleanup", DateTime.Now, exceedmsg, sBkpSetName);
                        // The XML entry records this run with every count set to zero.
                        objUtil.WriteToXMLFile(dtStartTime, DateTime.Now, sUserName, strTempTxtfile1, 0, 0, 0, 0, 0, "Periodic Cleanup", "string", false);
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error the list is emptied, so nothing is deleted.
                lstFileList = new List<string>();
                objUtil.Write_Trace("Error in AutoSyncDelete. Reason: " + ex.Message);
            }
            // The returned list is the same one the ref parameter holds, which is what
            // AutoArchiveCleanup uses.
            return lstFileList;
        }
        /// <summary>
        /// Method to perform periodic cleanup for Web Backups
        /// </summary>
        /// <param name="lstFileList"></param>
        /// <param name="sUserName"></param>
        /// <param name="sPassword"></param>
        /// <param name="objUtil"></param>
        /// <param name="sOpType"></param>
        public void WEBDAVDelete(List<string> lstFileList, string sUserName, string sPassword, Util objUtil, string sOpType, string sbkpSetName, long nFileDelCount)
        {
            try
            {
                WebDavOperations objWebDav = new WebDavOperations(sAppPath, sEXEPath);
                GlobalType.OperationTypes tOpType = new GlobalType.OperationTypes();
                string sResponse = string.Empty;
                // Builds a WebDAV delete request: port 443, nCgiCall 1, the delete flag set and
                // the file list as deletelist, with empty source and destination.
                RSyncParameters pParameter = new RSyncParameters();
                pParameter.sUsername = sUserName;
                pParameter.sPassword = sPassword;
                pParameter.proxy = objUtil.GetProxyStatus();
                pParameter.sSourcePath = string.Empty;
                pParameter.sDestination = string.Empty;
                pParameter.sPORT = "443";
                pParameter.nCgiCall = 1;
                tOpType.delete = true;
                pParameter.OpType = tOpType;
                string sTempFile = string.Empty;
                Util.CreateTimeStampFile(ref sTempFile);
                string strInputToSSL = Environment.NewLine;
                DateTime contentStartTime = DateTime.Now;
                GlobalType.ENGINE tEngine = new GlobalType.ENGINE();
                pParameter.deletelist = lstFileList;
                // sResponse is filled by this call, while the log below is built from lstFileList.
                objWebDav.WebDav_GetData(ref pParameter, ref sResponse);
                // Each requested file becomes one <item op="deleted" fname=…/> line.
                foreach (string file in lstFileList)
                {
                    strInputToSSL = strInputToSSL + "<item op=\"deleted\" fname=\"" + file + "\"/>" + Environment.NewLine;
                }
                // The closing item carries the caller's count. Example: two files give three
                // non-empty lines after the leading blank one is split away, so
                // OperationWriteLog's check for at least two lines passes; an empty list gives one
                // line and no log.
                strInputToSSL = strInputToSSL + "<item tot_items_deleted=\"" + nFileDelCount.ToString() + "\" />" + Environment.NewLine;
                // Written to <sAppPath>\<current user>\IDTEMP\OutputFile_Delete_AutoSync.txt, the
                // path OperationWriteLog rebuilds from sAppPath, sIBTemp and sOutputLog.
                objUtil.WriteintoUTF8file(sAppPath + "\\" + Util.CurrentUser(sAppPath) + @"\IDTEMP", "OutputFile_Delete_AutoSync.txt", strInputToSSL, true);
                tEngine.sOutputLog = "OutputFile_Delete_AutoSync.txt";
                tEngine.sUsername = sUserName;
                tEngine.sPassword = sPassword;
                tEngine.sIBTemp = Util.CurrentUser(sAppPath) + @"\IDTEMP";
                this.OperationWriteLog(objUtil, tEngine, contentStartTime, DateTime.Now, sOpType, sbkpSetName, nFileDelCount);
            }
            catch (Exception ex)
            {
                // Errors are only traced; AutoArchiveCleanup goes on with the next backup set.
                objUtil.Write_Trace("Error in WEBDAVDelete. Reason: " + ex.Message);
            }
        }
        /// <summary>
        /// Method to perform periodic cleanup for EVS Backups
        /// </summary>
        /// <param name="lstFiles"></param>
        /// <param name="sUserName"></param>
        /// <param name="sPassword"></param>
        private void EVSDelete(List<string> lstFiles, string sUserName, string sPassword, string sBkpSetName, long nFileCount)
        {
            Util objUtil = new Util(sAppPath, sEXEPath);
            // Reset before anything can fail, so an exception or a failed call leaves the flag
            // false for the caller.
            bEVSDeleteSucceeded = false;
            try
            {
                #region Structure

                string sTempFile = "";
                string sSearchType = string.Empty;
                string sPvtKey = string.Empty;
                DateTime dtOTime;
                GlobalType.SearchMethods tSearchFrom = new GlobalType.SearchMethods();
                GlobalType.ENGINE tEngine = new GlobalType.ENGINE();
                GlobalType.RenameDetail tRenameFrom = new GlobalType.RenameDetail();
                GlobalType.OperationTypes tOpType = new GlobalType.OperationTypes();

                #endregion

                EVSOperations objEvs = new EVSOperations(sAppPath, sEXEPath, false);

                //Getting the DeviceId
                EVSGlobals mGlobal = new EVSGlobals();
                // The device id for this user goes into a new EVSGlobals that is handed to the API
                // parameters.
                mGlobal.DeviceId = objUtil.GetDeviceInfo(sUserName).DeviceID;

                Util.CreateTimeStampFile(ref sTempFile);

                // The file list is written one path per line (CRLF) to IDTEMP\Delete_AutoSync.txt,
                // which tEngine.sFilesFrom names for the engine.
                objUtil.WriteintoUTF8file(sAppPath + "\\" + Util.CurrentUser(sAppPath) + @"\IDTEMP", "Delete_AutoSync.txt", string.Join("\r\n", lstFiles.ToArray()), true);

                // File names under IDTEMP for the engine's input list, arguments, output and error
                // logs; OperationWriteLog later reads the output log named by sOutputLog.
                tEngine.sFilesFrom = "Delete_AutoSync.txt";
                string sDestPath1 = "delete_term_AutoSync.txt";
                tEngine.sArgsFile = "Delete_Args_AutoSync.txt";
                tEngine.sOutputLog = "OutputFile_Delete_AutoSync.txt";
                tEngine.sErrorLog = "ErrorFile_Delete_AutoSync.txt";
                tEngine.sUsername = sUserName;
                tEngine.sPassword = sPassword;
                tEngine.sIBTemp = Util.CurrentUser(sAppPath) + @"\IDTEMP";
                tOpType.delete = true;

                //set the pvtkey
                objUtil.GetPvtKey(sUserName, ref sPvtKey);
                // When GetPvtKey yields null or an empty string, the engine gets the literal
                // DEFAULTACCOUNT as its key value.
                if (sPvtKey == null || sPvtKey == string.Empty)
                    tEngine.sPvtKey = "DEFAULTACCOUNT";
                else
                    tEngine.sPvtKey = sPvtKey;

                dtOTime = DateTime.Now;

                bool temp;
                EVSAPIParameters eAPIParameters = new EVSAPIParameters();
                eAPIParameters.IntialiseEVSAPIParameters(mGlobal, tOpType, tSearchFrom, tRenameFrom, tEngine
                    .sUsername, tEngine.sPassword, sDestPath1, tEngine.sFilesFrom, tEngine
                    .sSourcePath, tEngine.sOutputLog, tEngine.sErrorLog, string.Empty, tEngine
                    .sArgsFile, tEngine.sDestPath, tEngine.sIBTemp, "", sSearchType, tEngine.sPvtKey, 
                    4, objUtil.GetProxyStatus(), 0, false, sTempFile, "", "delete", false, tEngine
                    .sPortNum, "", false, "0",string.Empty,0,tEngine.bIsLocalBackup,Util.CurrentUser(sAppPath),
                    false, UtilDedup.Instance.IsDedupServerUser(sUserName), UtilDedup.Instance.IsDedupServerEnabledUser(sUserName),
                    false, "", false, false, "", false);
                
                // OperationWriteLog runs only when EVS_API_EXECUTE returns true, so a failed
                // delete writes no session log and sends no request from here.
                temp = objEvs.EVS_API_EXECUTE(eAPIParameters,null);

                if (temp)
                {
                    bEVSDeleteSucceeded = true;
                    this.OperationWriteLog(objUtil, tEngine, dtOTime, DateTime.Now, "Periodic Cleanup", sBkpSetName, nFileCount);
                }
            }
            catch (Exception ex)
            {
                // Errors are only traced; the flag stays false, so the caller sends no second
                // request.
                objUtil.Write_Trace("Error in EVSDelete. Reason: " + ex.Message);
            }
        }
        /// <summary>
        /// Method to create log file for Autosync
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="objEngine"></param>
        /// <param name="strSartTime"></param>
        /// <param name="strEndTime"></param>
        /// <returns></returns>
        public bool OperationWriteLog(Util objUtil, GlobalType.ENGINE objEngine, DateTime strSartTime, DateTime strEndTime, string sOpType, string sBkpsetName, long nFileDelCount)
        {
            #region Variables

            string strOutput = "";
            string[] strSplitReport = null;
            string strSplit = "";
            string strTempTxtFile = "";
            StringBuilder sbFilename = new StringBuilder(string.Empty);
            string sXMLFileName = "";
            string sComputerName = string.Empty;
            long nTotalFilesVer = 0;
            string sOpName = string.Empty;
            AutoSyncParser syncParser = new AutoSyncParser();
            AutoSyncAttributeDetails syncAttributes = new AutoSyncAttributeDetails();
            DBDelete objDel2 = null;
            // This profile name comes from the current profile with special characters stripped,
            // not from the INI value the caller reads.
            string sProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
            // Delete.txt lives under the app data path rather than sAppPath and receives the
            // deleted file names for the database request.
            string sFilenamePath = Util.GetAppDataPath() + "\\" + objEngine.sIBTemp + "\\Delete.txt";
            #endregion
            try
            {
                sOpName = sOpType;
                // The output log is read from <sAppPath>\<sIBTemp>\<sOutputLog>, matching where
                // WEBDAVDelete writes it.
                bool fRead1 = objUtil.ReadUTF8file(sAppPath + "\\" + objEngine.sIBTemp + "\\", objEngine.sOutputLog, ref strOutput, 0);

                // The timestamped session file name and its XML counterpart are created before the
                // checks below.
                strTempTxtFile = Util.CreateCDPTimeStampFile();
                Util.CreateXMLTimeStampFile(strTempTxtFile, ref sXMLFileName);

                // Returns false without logging when the log could not be read, is empty or no
                // session file name was produced.
                if (fRead1 && strOutput != "" && strTempTxtFile.Length > 0)
                {
                    strSplitReport = strOutput.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    // At least two non-empty lines are needed, e.g. one deleted item plus the
                    // total line; a single line returns false.
                    if (strSplitReport.Length >= 2)
                    {
                        this.CreateHeader(objUtil, strTempTxtFile, sXMLFileName, objEngine.sUsername, sOpName, strEndTime, string.Empty, sBkpsetName);
                        sComputerName = objUtil.GetCompName(objEngine.sUsername.Trim());
                        string sRetVal = "[SUCCESS]\r\n";
                        for (long i = 0; i < strSplitReport.Length; i++)
                        {
                            if (strSplitReport[i] != "")
                            {
                                strSplit = strSplitReport[i];
                                //now read the xml strings, if any.
                                int nXmlPos = strSplit.IndexOf('<');
                                // Text before the first '<' is dropped, so "prefix <item …/>"
                                // becomes "<item …/>"; a line with '<' at position 0 or with none
                                // is kept as it is.
                                if (nXmlPos > 0)
                                {
                                    strSplit = strSplit.Substring(nXmlPos);
                                }
                                // Only self-closing elements are parsed, and XMLParser updates the
                                // one syncAttributes instance shared by all lines.
                                if (strSplit.StartsWith("<") && strSplit.EndsWith("/>"))
                                {
                                    syncParser.XMLParser(sAppPath, sEXEPath, objEngine.sUsername, sOpName.ToLowerInvariant(), strSplit, ref syncAttributes);

                                    if (syncAttributes.fName != "")
                                    {
                                        if (!string.IsNullOrEmpty(sRetVal))
                                        {
                                            sRetVal = string.Empty;
                                        }
                                        // Each named item is appended to both the session file and
                                        // the per-computer XML log.
                                        objUtil.File_WriteAppend(sAppPath + "\\" + IBCOMMON + "\\" + Util.CurrentUser(sAppPath) + @"\Session\" + sOpName + @"\", strTempTxtFile, syncAttributes.fName, true, true, 1, Encoding.Unicode);
                                        objUtil.File_WriteAppend(sAppPath + "\\" + IBCOMMON + @"\logs\" + objEngine.sUsername + @"\" + sComputerName + @"\log\", sXMLFileName, syncAttributes.fName, true, true, 1, Encoding.Unicode);
                                    }
                                    // Names ending in '/' are left out of Delete.txt.
                                    if (!string.IsNullOrEmpty(syncAttributes.fName) && !(syncAttributes.fName).EndsWith("/"))
                                    {
                                        sbFilename.AppendLine(syncAttributes.fName);
                                    }
                                }
                                if (syncAttributes.fTotalItems != 0)
                                {

                                    // The reported total is the caller's nFileDelCount, taken once
                                    // any parsed line has a non-zero total.
                                    nTotalFilesVer = nFileDelCount;
                                }
                            }
                        }

                        // Status 1 and the total go into the XML record; the total stays 0 when no
                        // line had a non-zero total.
                        objUtil.WriteToXMLFile(strSartTime, strEndTime, objEngine.sUsername, strTempTxtFile, 1, nTotalFilesVer, 0, 0, 0, sOpName, "string", false);
                        objUtil.Write_Log("\\" + objEngine.sProfileUser + @"\Session\" + sOpName + @"\" + strTempTxtFile, "", 5);
                        
                        // Overwrites Delete.txt with this run's names, then sends a delete request
                        // through TCPClientWrapper that points at that file.
                        File.WriteAllText(sFilenamePath, sbFilename.ToString());                        
                        objDel2 = new DBDelete(new List<string>(), false, objEngine.sUsername, sProfileName, DedupUtility.DBOpType.DELETE, "id", false, sBkpsetName, true, sComputerName);
                        TCPClientWrapper.Instance.SendMessage(new DeleteDBEntriesArchiveClnupApplicationCommand("MAINUI", objDel2, new StringBuilder(sFilenamePath), ApplicationCommands.ArchiveCleanUp
              , "delete", Process.GetCurrentProcess().Id));
                        // The only path that returns true.
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AutoSync OperationWriteLog. Reason: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Method to create Header of the Session File and XML
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="filename"></param>
        /// <param name="sXMLFileName"></param>
        /// <param name="sUsername"></param>
        /// <param name="sFolderName"></param>
        /// <param name="dtEndTime"></param>
        /// <param name="strExceed"></param>
        /// <returns></returns>
        private bool CreateHeader(Util objUtil, string filename, string sXMLFileName, string sUsername, string sFolderName, DateTime dtEndTime, string strExceed, string sBkpsetName)
        {
            string strContentToWrite = string.Empty;
            string sCompName = string.Empty;
            try
            {
                // The End Time field is taken from DateTime.Now at writing time and formatted with
                // the current culture.
                string strRestore = "[HEADER:]\r\n" + "[Username: " + sUsername + " ]\r\n" + "[Backup set: " + sBkpsetName + " ]\r\n" +
                    "[End Time: " + DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat) + " ]" + "\r\n";
                // A non-empty strExceed marks an aborted run and the message follows the operation
                // tag; otherwise the [Deleted Content] marker comes before the names
                // OperationWriteLog appends.
                if (strExceed.Length > 0)
                {
                    strContentToWrite = strRestore + "[" + sFolderName + " Operation] " + strExceed + Environment.NewLine;
                }
                else
                {
                    strContentToWrite = strRestore + "[" + sFolderName + " Operation]" + Environment.NewLine + "[Deleted Content]";
                }
                // The same text starts both the session file under Session\<sFolderName> and the
                // XML log under logs\<user>\<computer>\log.
                objUtil.File_WriteAppend(sAppPath + "\\" + IBCOMMON + "\\" + Util.CurrentUser(sAppPath) + @"\Session\" + sFolderName + "\\", filename, strContentToWrite, true, true, 0, Encoding.Unicode);
                sCompName = objUtil.GetCompName(sUsername.Trim());
                objUtil.File_WriteAppend(sAppPath + "\\" + IBCOMMON + @"\logs\" + sUsername + @"\" + sCompName + @"\log\", sXMLFileName, strContentToWrite, true, true, 0, Encoding.Unicode);
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AutoSync CreateHeader. Reason: " + ex.Message);
                return false;
            }
        }
    }
}
