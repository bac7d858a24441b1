/*
 * Rebuilds a user's local database (LDB) listing of the files held on the backup server, driven by
 * status entries in an INI profile. AutoRsyncLDBRestore picks users from a "<<"-separated list,
 * marks each as in progress and hands it to CreateListingByUser, which logs in (reusing a recent
 * login) and calls RecreateLDB. RecreateLDB clears a temp folder, removes any old listing on the
 * server, asks a server CGI to produce filelist_final.ldb, polls for it, downloads it through
 * DoLDBFileRestore and parses it in ConstructLDB into batched RecordDetails plus quota values.
 * Status entries are written as "status<<MM/dd/yyyy", where "2" means in progress, "1" done and
 * "0" failed.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using GarviNix.Connect;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.WebDAV;
using GarviNix.BackupRestore;
using static GarviNix.LDB.DedupUtility;


namespace GarviNix.Utility.RSyncLDB
{
    /// <summary>
    /// Keep one instance for repeated runs: the login time and last user fields carry over between
    /// CreateListingByUser calls and let a recent login be reused.
    /// </summary>
    public class UtilLDB
    {
        #region Variable Declaration
        /// <summary>
        /// Base application-data folder; every INI, password and temp path here is built from it
        /// plus IBCOMMON.
        /// </summary>
        protected string APPDATA_PATH = string.Empty;
        protected string EXEPATH = string.Empty;
        /// <summary>
        /// INI names and the section name used by every profile read and write, all filled from the
        /// resource dictionary in the constructor.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        protected string IBCOMMON = string.Empty;
        protected string APPLICATIONID = string.Empty;
        /// <summary>
        /// Its sMasterDBPath is set by GetLDBPath to the folder the listing is downloaded into.
        /// </summary>
        public GlobalType.LocalDatabase StructLDB;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first span measured in CreateListingByUser is far
        /// above 60 minutes and a full login is forced.
        /// </summary>
        private DateTime dtLoginTime;
        /// <summary>
        /// Set only after Cont_login is attempted; an empty value disables login reuse.
        /// </summary>
        private string sLastLoginUser = string.Empty;
        #endregion

        #region Constructor Defination
        /// <summary>
        /// Only stores the paths and looks up resource strings; no file or network work happens
        /// until a method is called.
        /// </summary>
        public UtilLDB(string sAppPath, string sExePath)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            APPLICATIONID = AppResource.ResourceDictionary.Resources.GetResource("Id");
        }
        #endregion

        #region Function Defination
        /*****************************************************************
        * Name: AutoRsyncLDBRestore
        * Description: To Restore The Ldb File
        *****************************************************************/
        public bool AutoRsyncLDBRestore(string sCalledFrom)
        {
            // Walks the pending-user list and starts a listing rebuild for each user whose last
            // result is missing, failed or at least 7 days old. Returns false when the list is
            // empty or an exception escapes, and true otherwise, even when individual users fail.
            Util UtilObj = new Util(APPDATA_PATH, EXEPATH);

            string sUserList = string.Empty;
            string[] arrUserList = null;
            string sDBStatus;
            string sUserName = string.Empty;
            try
            {
                // RecalculateListing sits in the shared IDrive INI, not in a per-user folder; an
                // empty value means nothing is queued.
                UtilObj.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RecalculateListing", ref sUserList);
                if (string.IsNullOrEmpty(sUserList))
                {
                    return false;
                }

                sUserList = Util.StripNull(sUserList, false).Trim();
                // Empty pieces are dropped, so "userA<<userB<<" gives ["userA","userB"]; the
                // reverse then processes userB first, the user added last.
                arrUserList = sUserList.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                Array.Reverse(arrUserList);
                // Reached only when the list held nothing but separators.
                if (arrUserList.Length == 0)
                {
                    return false;
                }
                else
                {
                    foreach (string sUser in arrUserList)
                    {
                        sUserName = Util.StripNull(sUser, false).Trim();

                        if (String.IsNullOrEmpty(sUserName))
                        {
                            continue;
                        }
                        else
                        {
                            string sRestoreStatus = string.Empty;
                            int nTotalDays = 0;
                            // Reads this user's ReCalculate_ entry; a blank entry leaves both
                            // outputs at their defaults, which the next test treats as due.
                            GetDBStatusAndDate(sUser, UtilObj, ref sRestoreStatus, ref nTotalDays);
                            // A user with "1" or "2" dated 3 days ago is skipped; the same entry
                            // dated 7 or more days ago, a "0", or no entry at all triggers a
                            // rebuild.
                            if (sRestoreStatus.Equals(string.Empty) || sRestoreStatus.Equals("0") || nTotalDays >= 7)
                            {
                                // Status "2" and the current-user key are written before the
                                // rebuild starts, because RecreateLDB's polling loop reads
                                // ReCalculateCurrentUser and that user's status to decide whether
                                // to keep waiting.
                                UtilObj.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + sUserName, "2<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                                UtilObj.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculateCurrentUser", sUserName);

                                CreateListingByUser(UtilObj, sUserName, sCalledFrom);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                UtilObj.Write_Trace("Error in AutoRsyncLDBRestore. Reason: " + ex.Message);
                return false;
            }
        }

        /*****************************************************************
       * Name: GetDBStatusAndDate
       * Description: To GetDBStatusAndDate
       *****************************************************************/
        public void GetDBStatusAndDate(string sUserName, Util objUtil, ref string dbStatus, ref int totalDays)
        {
            // Parses a "status<<MM/dd/yyyy" entry into the status text and the whole number of
            // days since that date. Outputs are left unchanged when the entry is blank, so callers
            // must seed them.
            string sDBStatus = string.Empty;
            string sRestoreDate = string.Empty;
            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + sUserName, ref sDBStatus);

            try
            {
                // Blank entries skip parsing entirely; the ref outputs keep whatever the caller
                // passed in.
                if (sDBStatus.Trim().Length > 0)
                {
                    string[] arrDBRelatedInfo = sDBStatus.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                    // The status is stored before the date is parsed, so an entry with no date
                    // part still sets dbStatus and then fails at index 1 into the catch.
                    dbStatus = arrDBRelatedInfo[0];
                    sRestoreDate = arrDBRelatedInfo[1];
                    // Fixed character positions of MM/dd/yyyy: year from 6 for 4, month from 0 for
                    // 2, day from 3 for 2; any other layout throws and is only traced.
                    DateTime restoreDate = new DateTime(int.Parse(Util.ConvertToType("Int32", sRestoreDate.Substring(6, 4))), int.Parse(Util.ConvertToType("Int32", sRestoreDate.Substring(0, 2))), int.Parse(Util.ConvertToType("Int32", sRestoreDate.Substring(3, 2))));
                    TimeSpan timeSpan = DateTime.Now.Subtract(restoreDate);
                    // The cast truncates, so 7.9 days counts as 7 and a rebuild is not yet due.
                    totalDays = (int)timeSpan.TotalDays;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetDBStatusAndDate Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Logs a single user in and, if that succeeds, rebuilds the listing and updates the
        /// RecalculateListing list through SetRestLdbIniUploadListing. Only accounts whose ACCTYPE
        /// is "ibwin" are handled; any other type returns without doing anything.
        /// </summary>
        public void CreateListingByUser(Util objUtil, string sUserName, string sCalledFrom)
        {
            try
            {
                bool isProxyUsed = false, bIsLogged = false;
                string sAcctType = string.Empty;
                string sPassword = string.Empty;
                string motive = string.Empty;
                Authentication objAuthn = new Authentication(APPDATA_PATH, EXEPATH);

                // ACCTYPE lives in the per-user server INI under the user's own folder.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI,
                        ELMERAIDRIVE, "ACCTYPE", ref sAcctType);

                if (!String.IsNullOrEmpty(sAcctType) && sAcctType.Trim().ToLowerInvariant() == "ibwin")
                {
                    isProxyUsed = objUtil.GetProxyStatus();

                    // The stored password is read from "<user>.txt" in the user's folder and
                    // decrypted before use; an empty result stops the method silently.
                    objUtil.Read_File(APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName.Trim() + ".txt", ref sPassword);
                    sPassword = Util.DecryptPwd(sPassword);
                    if (!String.IsNullOrEmpty(sUserName) && !String.IsNullOrEmpty(sPassword))
                    {
                        TimeSpan span = DateTime.Now.Subtract(dtLoginTime);
                        int nLoginIntervalInMins = 60;

                        nLoginIntervalInMins = 60;

                        // A previous login is reused only when all hold: under 60 minutes have
                        // passed, the same user logged in last, and VerifyLoginIni accepts the
                        // credentials. Example: same user 45 minutes later with valid INI gives
                        // reuse; 61 minutes later forces Cont_login.
                        if (span.TotalMinutes < nLoginIntervalInMins && String.IsNullOrEmpty(sLastLoginUser) == false && sUserName.Trim() == sLastLoginUser && objUtil.VerifyLoginIni(sUserName.Trim(), sPassword.Trim()))
                        {
                            string sMotive = "";
                            // Even on the reuse path the account is checked for cancellation, and
                            // a cancelled account ends the method before any server work.
                            if (objUtil.CheckForCancelAccount(sUserName.Trim(), sPassword.Trim(), ref sMotive))
                            {
                                objUtil.Write_Trace("CreateListingByUser: Account(" + sUserName.Trim() + ") has been cancelled/Expired.");
                                return;
                            }
                            else
                            {
                                bIsLogged = true;
                            }
                        }
                        else
                        {
                            bIsLogged = false;
                        }

                        if (!bIsLogged)
                        {
                            //Obtain SyncLoginOutData from Cont_login
                            SyncLoginOutData objLoginOut = new SyncLoginOutData();
                            // Login timestamp and user are recorded after the attempt whatever its
                            // result, so a later call within 60 minutes can take the reuse path,
                            // which still requires VerifyLoginIni to pass.
                            bIsLogged = objAuthn.Cont_login(sUserName.Trim(), sPassword.Trim(), isProxyUsed, ref motive, ref objLoginOut, "Listing");
                            dtLoginTime = DateTime.Now;
                            sLastLoginUser = sUserName.Trim();
                        }

                        if (bIsLogged)
                        {
                            if (RecreateLDB(sUserName, sPassword, sCalledFrom))
                            {
                                // The listing flag is updated only when RecreateLDB reports
                                // success.
                                objUtil.SetRestLdbIniUploadListing("RecalculateListing", sUserName, true);
                            }
                        }
                        else
                        {
                            string sMotive = "";
                            // A failed login is only traced when the server reports the account
                            // cancelled or expired; no status entry is written here.
                            if (objUtil.CheckForCancelAccount(sUserName.Trim(), sPassword.Trim(), ref sMotive))
                            {
                                objUtil.Write_Trace("CreateListingByUser: Account(" + sUserName.Trim() + ") has been cancelled/Expired.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CreateListingByUser Reason: " + ex.ToString());
            }
        }

        /*****************************************************************
        * Name: RecreateLDB
        * Description: To Recreate LDB FILE
        *****************************************************************/
        public bool RecreateLDB(string sUserName, string sPassword, string sCalledFrom)
        {
            // Returns true when the listing was downloaded and loaded, or when polling stopped for
            // another user whose entry is "1" and under 7 days old; every other path writes "0"
            // and returns false.
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                HttpConnect objHttp = new HttpConnect(APPDATA_PATH, EXEPATH);

                string sDBPath = string.Empty;
                string sResponse = string.Empty;
                string sWebDavServername = string.Empty;
                bool bIsFileExists = false;
                string sServername = string.Empty;

                // An empty path, as when GetDatabasePath failed, ends the run before any server
                // call.
                GetLDBPath(sUserName, sPassword, ref sDBPath);
                if (String.IsNullOrEmpty(sDBPath))
                {
                    return false;
                }

                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI,
                      ELMERAIDRIVE, "WEBDAVSERVER", ref sWebDavServername);
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI,
                       ELMERAIDRIVE, "SERVERNAME", ref sServername);

                // Deleting the old filelist_final.ldb and filelist.ldb first keeps the polling
                // loop from finding a stale listing.
                CheckFileExists(sUserName, sPassword, objUtil, true, ref bIsFileExists);

                // One server name selects the short listing CGI, every other server the "_long"
                // one; either request runs on its own thread and is not awaited, because arrival
                // of the file is detected by polling instead.
                if (sServername.Equals("www.backupservice.example"))
                {
                    Thread thrd123 = new Thread(delegate()
                     {
                         objHttp.ExecutePost(sWebDavServername, "/cgi-bin/localdb_list_files_server.cgi?", "user=" + sUserName.Trim() + "&passwd=" + Uri.EscapeDataString(sPassword.Trim()), false, "POST", out sResponse, "application/x-www-form-urlencoded");
                     });
                    thrd123.Start();
                }
                else
                {
                    Thread thrd23 = new Thread(delegate()
                     {
                         objHttp.ExecutePost(sWebDavServername, "/cgi-bin/localdb_list_files_server_long.cgi?", "user=" + sUserName.Trim() + "&passwd=" + Uri.EscapeDataString(sPassword.Trim()), false, "POST", out sResponse, "application/x-www-form-urlencoded");
                     });
                    thrd23.Start();
                }
                    
                // Reset because the first CheckFileExists reports the file as present before
                // deleting it.
                bIsFileExists = false;

                string sCurrentUserName = string.Empty;
                string DBRestoreStatus = string.Empty;
                int totalDays = 0;
                int i = 0;

                //Retry download till 4 hours. Even if it is in queue more than 4 hours will give up.
                do
                {
                    // Each pass waits 30 seconds and adds 30 to i, so i counts elapsed seconds;
                    // 14400 is 4 hours, and the loop gives up on the pass where i reaches 14430.
                    Thread.Sleep(30000);
                    i = i + 30;
                    objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sCurrentUserName);
                    // Reads the status of whichever user is current now; if that user's entry is
                    // blank, DBRestoreStatus keeps the value from the previous pass.
                    GetDBStatusAndDate(sCurrentUserName, objUtil, ref DBRestoreStatus, ref totalDays);

                    // Stops waiting when another user has taken over and that user's status is not
                    // "1", or on timeout; otherwise the server is polled again for
                    // filelist_final.ldb.
                    if ((sCurrentUserName != sUserName && DBRestoreStatus != "1") || i > 14400)
                    {
                        break;
                    }
                    else
                    {
                        CheckFileExists(sUserName, sPassword, objUtil, false, ref bIsFileExists);
                    }
                }
                while (bIsFileExists.Equals(false));

                if (bIsFileExists)
                {
                    // RsyncDownload returns true whenever DoLDBFileRestore throws nothing,
                    // whatever it returns; the downloaded file is expected at sDBPath +
                    // "\filelist_final.ldb".
                    if (RsyncDownload(sUserName, sPassword, sCalledFrom, sDBPath))
                    {
                        ConstructLDB(sDBPath + "\\filelist_final.ldb", sUserName);
                        // Success writes "1" with today's date, which keeps this user out of
                        // AutoRsyncLDBRestore for the next 7 days, and clears the current-user
                        // key.
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + sUserName, "1<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculateCurrentUser", string.Empty);
                    }
                    else
                    {
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE
                           , "ReCalculate_" + sUserName, "0<<" + DateTime.Today.ToString("MM/dd/yyyy"));
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                            ELMERAIDRIVE, "ReCalculateCurrentUser", string.Empty);
                        return false;
                    }
                }
                else
                {
                    // With no file, a failure is recorded when another user took over or when
                    // the 4-hour limit passes for the same user.
                    if (sCurrentUserName != sUserName)
                    {
                        // Same test as AutoRsyncLDBRestore plus "2": only when the other user's
                        // entry shows no recent success is this user marked failed and the listing
                        // flag updated; a recent "1" falls through to return true with nothing
                        // written.
                        if (DBRestoreStatus.Equals(string.Empty) || DBRestoreStatus.Equals("0") || DBRestoreStatus.Equals("2") || totalDays >= 7)
                        {
                            objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE
                          , "ReCalculate_" + sUserName, "0<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                            objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                                ELMERAIDRIVE, "ReCalculateCurrentUser", string.Empty);

                            objUtil.SetRestLdbIniUploadListing("RecalculateListing", sUserName, true);

                            return false;
                        }
                    }
                    else
                    {
                        // Same user but no file, which here means the 4-hour limit passed.
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE
                          , "ReCalculate_" + sUserName, "0<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                            ELMERAIDRIVE, "ReCalculateCurrentUser", string.Empty);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RecreateLDB Reason: " + ex.ToString());
                // Any exception records failure for this user and frees the current-user key, so a
                // stuck run does not block others.
                objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE
                   , "ReCalculate_" + sUserName, "0<<" + DateTime.Today.ToString("MM/dd/yyyy"));
                objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                    ELMERAIDRIVE, "ReCalculateCurrentUser", string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Prepares an empty per-user TempListingDB folder under the application path and returns
        /// it through sDBPath, also storing it in StructLDB. If the base folder does not exist,
        /// sDBPath stays at the base path, or empty when GetDatabasePath failed.
        /// </summary>
        private void GetLDBPath(string sUserName, string sPassword, ref string sDBPath)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                string sSubPath = sDBPath = StructLDB.sMasterDBPath = GetDatabasePath();
                try
                {
                    // Sub path is base + IBCOMMON + "\<user>\", ending in a backslash.
                    sSubPath = sDBPath + IBCOMMON + "\\" + sUserName + "\\";
                }
                catch { }

                if (Directory.Exists(sDBPath))
                {
                    // An existing temp folder is emptied file by file and removed before
                    // recreation, so no listing from an earlier run can be parsed by mistake.
                    if (Directory.Exists(sSubPath + "TempListingDB"))
                    {
                        DirectoryInfo oDirecorty1 = new DirectoryInfo(sSubPath + "TempListingDB");
                        foreach (FileInfo file in oDirecorty1.GetFiles())
                        {
                            Util.Delete(false, file.FullName);
                        }
                        Util.Delete(true, sSubPath + "TempListingDB");
                    }

                    Directory.CreateDirectory(sSubPath + "TempListingDB");
                    // No trailing backslash, which is why callers append "\filelist_final.ldb".
                    sDBPath = sSubPath + "TempListingDB";
                }

                StructLDB.sMasterDBPath = sDBPath;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetLDBPath: " + ex.Message);
            }
        }

        /// <summary>
        /// Asks the WebDAV layer whether /filelist_final.ldb exists for the user over port 443 and,
        /// when deleteFile is set and it does, deletes it together with /filelist.ldb. isFileExists
        /// reports presence before any delete; on an exception it keeps the caller's value.
        /// </summary>
        private void CheckFileExists(string sUserName, string sPassword, Util objUtil, bool deleteFile, ref bool isFileExists)
        {
            try
            {
                WebDavOperations objWebDav = new WebDavOperations(APPDATA_PATH, EXEPATH);
                GlobalType.OperationTypes objOpType = new GlobalType.OperationTypes();
                string strDestination = "";
                RSyncParameters structRSyncVal = new RSyncParameters();
                string sResponse = string.Empty;

                structRSyncVal.sUsername = sUserName;
                structRSyncVal.sPassword = sPassword;
                structRSyncVal.proxy = objUtil.GetProxyStatus();
                structRSyncVal.sSourcePath = string.Empty;
                structRSyncVal.sDestination = string.Empty;
                structRSyncVal.sPORT = "443";
                structRSyncVal.nCgiCall = 1;

                objOpType.exists = true;
                objOpType.delete = false;
                structRSyncVal.OpType = objOpType;
                structRSyncVal.sSourcePath = "/filelist_final.ldb";
                structRSyncVal.deletelist = null;
                // The same parameter struct is reused for the delete, with the operation switched
                // from exists to delete and a delete list added.
                isFileExists = objWebDav.WebDav_GetData(ref structRSyncVal, ref strDestination);

                if (isFileExists && deleteFile)
                {
                    objOpType.exists = false;
                    objOpType.delete = true;
                    structRSyncVal.OpType = objOpType;
                    List<string> deletelist = new List<string>();
                    deletelist.Add("/filelist_final.ldb");
                    deletelist.Add("/filelist.ldb");
                    structRSyncVal.deletelist = deletelist;
                    objWebDav.WebDav_GetData(ref structRSyncVal, ref strDestination);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CheckFileExists: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the downloaded listing line by line, turning folder headers and "-r" file lines
        /// into RecordDetails, and writes the summed file sizes as used quota. Records are sent to
        /// ServerOperationsManager in batches of 10,000, and whatever remains is sent in the
        /// finally block, even after an error.
        /// </summary>
        private void ConstructLDB(string downloadPath, string userName)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            StreamReader fileRead = new StreamReader(downloadPath);
            EVSLDBOPerations EVSLDBOp = new GarviNix.LDB.ServerEVSLDBOperations(APPDATA_PATH, EXEPATH, Util.GetCurrentProfilename());
            string sLine = string.Empty;
            string sFilePath = string.Empty;
            int iFileCount = 0;
            string ldbFilename = string.Empty;
            string ldbFilesize = string.Empty;
            int nCheck = 0;
            string ldbFileLMD = string.Empty;

            bool bIsRecordSet = true;
            long sTempUsedQuota = 0;
            List<GarviNix.LDB.RecordDetails> lstRecordDetails = new List<GarviNix.LDB.RecordDetails>();

            string sProfilename = string.Empty;
            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref sProfilename);
            // Backup set name is "Default BackupSet_" followed by the AppProfileUser value; its ID
            // is looked up per batch.
            string sBkpSetName = "Default BackupSet_" + sProfilename;
            try
            {
                while ((sLine = fileRead.ReadLine()) != null)
                {
                    try
                    {
                        if (String.IsNullOrEmpty(sLine))
                        {
                            continue;
                        }

                        if (sLine.Trim().Length >= 2)
                        {
                            // Header lines carry the server folder. Example:
                            // "/home/sites/x/user1/Docs:" becomes "/home/sites/x/user1/Docs/",
                            // "/user1/" is found at 13, nCheck becomes 13+5+1=19, and sFilePath is
                            // "/Docs/".
                            if (sLine.Contains("/home/sites/") && sLine.Substring(0, 2) != "-r")
                            {
                                sLine = sLine.Replace(":", "/");
                                nCheck = sLine.IndexOf("/" + userName + "/");
                                if (nCheck >= 0)
                                {
                                    nCheck = nCheck + userName.Length + 1;
                                    sFilePath = sLine.Substring(nCheck, (sLine.Length - nCheck));
                                }
                            }
                            else if (sLine.Substring(0, 2) == "-r" && !sFilePath.Contains("backup_restore_logs_do_not_delete"))
                            {
                                FormatLine(sFilePath, sLine, ref ldbFilename, ref ldbFilesize, ref ldbFileLMD);
                                ldbFilename = Util.ConvertToUnixPath(ldbFilename);

                                // The main database is initialised once, on the first file line,
                                // so a listing with no file lines never initialises it.
                                if (bIsRecordSet)
                                {
                                    EVSLDBOp.DB_InitializeDB(APPDATA_PATH, userName, DBOpType.MAINDB, "");
                                    bIsRecordSet = false;
                                }

                                // The size is parsed while the record is built, so a non-numeric
                                // size throws before the record is added or counted; the inner
                                // catch logs the line and parsing continues.
                                lstRecordDetails.Add(new RecordDetails()
                                {
                                    FilePath = ldbFilename,
                                    Size = Convert.ToInt64(ldbFilesize),
                                    FileVersion = 0,
                                    LastDateModified = ldbFileLMD,
                                    SyncDate = "NA",
                                    IsImageFile = false
                                });

                                sTempUsedQuota += long.Parse(ldbFilesize);

                                iFileCount++;
                                // Sleeps 2 ms after every 25th file.
                                if ((iFileCount % 25) == 0)
                                {
                                    Thread.Sleep(2);
                                }

                                // At 10,000 records a copy of the list is sent and the list
                                // cleared, which bounds memory for large listings.
                                if (lstRecordDetails.Count > 0 && lstRecordDetails.Count % 10000 == 0)
                                {
                                    ServerOperationsManager.Instance.Instance_FileFound(new MFTEnumeration.FileFoundEventArgs()
                                    {
                                        BackupSetId = DedupUtility.GetBkpSetID(sBkpSetName),
                                        BackupSetName = sBkpSetName,
                                        ListFiles = new List<GarviNix.LDB.RecordDetails>(lstRecordDetails),
                                        ProfileName = sProfilename,
                                        UserName = userName,
                                        MPCName = objUtil.GetCompName(userName)
                                    });
                                    lstRecordDetails.Clear();
                                }


                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace("Download Complete Method, Inside the Loop: "
                            + "Error In Inserting to LDB: " + ex.ToString() + "; Line:" + sLine.ToString());
                    }
                }

                try
                {
                    // Quota is written from the running byte total of all parsed file lines, not
                    // from the database.
                    WriteQuotaToINI(sTempUsedQuota.ToString(), objUtil, userName);
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in cleaning up db while calling DB_GetUsedQuotaFromLDB: " + ex.Message);
                    objUtil.WriteUserProfile(APPDATA_PATH + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE
                       , "ReCalculate_" + userName, "0<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Download Complete Method, Outside the Loop: Error In Inserting in to LDB from FileList_final.ldb file: " + ex.ToString());
            }
            finally
            {
                fileRead.Close();
                // Sends the remaining records, which can be an empty list, after closing the
                // reader.
                ServerOperationsManager.Instance.Instance_FileFound(new MFTEnumeration.FileFoundEventArgs()
                {
                    BackupSetId = DedupUtility.GetBkpSetID(sBkpSetName),
                    BackupSetName = sBkpSetName,
                    ListFiles = new List<GarviNix.LDB.RecordDetails>(lstRecordDetails),
                    ProfileName = sProfilename,
                    UserName = userName,
                    MPCName = objUtil.GetCompName(userName)
                });
                lstRecordDetails.Clear();
            }

        }

        /// <summary>
        /// Renames the first file in dbPath whose name contains ".templdb" through
        /// Util.RenameIBTFileForMerge and stops there; a missing folder does nothing.
        /// </summary>
        private void RenameTempLdbFileToIbt(Util objUtil, string dbPath)
        {
            try
            {
                DirectoryInfo DirInfo = new DirectoryInfo(dbPath);
                if (DirInfo.Exists)
                {
                    foreach (FileInfo file in DirInfo.GetFiles())
                    {
                        if (String.Compare(file.Name, ".") != 0 && String.Compare(file.Name, "..") != 0 && file.Name.IndexOf(".templdb") != -1)
                        {
                            Util.RenameIBTFileForMerge(dbPath, file.Name);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RenameTempLdbFileToIbt: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes used quota in bytes (USPACEBYTES) and in MB (UsedSpace), then reads TQUOTA and
        /// writes it in MB as TotalSpace. MB values use integer division, so 1572864 bytes gives 1.
        /// </summary>
        private void WriteQuotaToINI(string usedQuota, Util ObjUtil, string sUsername)
        {
            string tQuota = "";

            try
            {
                ObjUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername,
                    IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", usedQuota);

                long usedQtaInMB = long.Parse(Util.ConvertToType("int64", usedQuota));
                if (usedQtaInMB != 0)
                    usedQtaInMB = usedQtaInMB / 1024 / 1024;
                ObjUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername, IBWINSERVERINI, ELMERAIDRIVE, "UsedSpace", usedQtaInMB.ToString());

                ObjUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername,
                                        IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref tQuota);

                // A TQUOTA that does not parse throws here after both used-space values have
                // already been written; the catch only traces it.
                long tQuotaInMB = long.Parse(Util.ConvertToType("int64", tQuota));
                if (tQuotaInMB != 0)
                    tQuotaInMB = tQuotaInMB / 1024 / 1024;
                ObjUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername, IBWINSERVERINI, ELMERAIDRIVE, "TotalSpace", tQuotaInMB.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("WriteQuotaToINI: " + ex.Message);
            }
        }

        /// <summary>
        /// Pulls size, modified time and file name out of one listing line. It drops the first four
        /// space-separated fields, takes the fifth as the size, takes the next 19 characters as the
        /// timestamp with dashes turned to slashes, skips 29 characters from the timestamp's start,
        /// drops one more token if a space remains, and prefixes the rest with the folder path.
        /// </summary>
        private void FormatLine(string rootFolderPath, string line, ref string ldbFileName, ref string ldbFileSize, ref string ldbFileLMD)
        {
            string strLine = string.Empty;
            int pos = line.IndexOf(" ", 0) + 1;

            // A line with no space leaves all outputs as passed in; only the slash replacement at
            // the end runs.
            if (pos > 0)
            {
                if (pos > 0)
                    strLine = line.Substring(pos - 1).TrimStart();

                pos = strLine.Trim().IndexOf(" ", 0) + 1;
                if (pos > 0)
                    strLine = strLine.TrimStart().Substring(pos - 1).TrimStart();

                pos = strLine.Trim().IndexOf(" ", 0) + 1;
                if (pos > 0)
                    strLine = strLine.TrimStart().Substring(pos - 1).TrimStart();

                pos = strLine.Trim().IndexOf(" ", 0) + 1;
                if (pos > 0)
                    strLine = strLine.TrimStart().Substring(pos - 1).TrimStart();

                pos = strLine.Trim().IndexOf(" ", 0) + 1;
                if (pos > 0)
                    ldbFileSize = strLine.Trim().Substring(0, pos).Trim();

                if (pos > 0)
                    strLine = strLine.TrimStart().Substring(pos - 1).TrimStart();

                // Throws when fewer than 19 characters remain, which the caller's per-line catch
                // logs.
                ldbFileLMD = strLine.Trim().Substring(0, 19).Trim();
                ldbFileLMD = string.Format(ldbFileLMD, "yyyy/mm/dd hh:mm:ss");
                ldbFileLMD = ldbFileLMD.Replace("-", "/");

                strLine = strLine.TrimStart().Substring(29).TrimStart();

                pos = strLine.Trim().IndexOf(" ", 0) + 1;
                if (pos > 0)
                    ldbFileName = rootFolderPath + "/" + strLine.TrimStart().Substring(pos - 1).TrimStart();
                else
                    ldbFileName = rootFolderPath + "/" + strLine.TrimStart();
            }

            // Slashes become backslashes here; ConstructLDB then passes the name through
            // ConvertToUnixPath.
            ldbFileName = ldbFileName.Replace("/", "\\");
        }
        /*****************************************************************
        * Name: RsyncDownload
        * Description: To Download the LDB file listing to the local path
        ****************************************************************/
        public bool RsyncDownload(string sUserName, string sPassword, string sCalledFrom, string sDestinationPath)
        {
            // Returns true whenever DoLDBFileRestore completes without throwing, even if it
            // returned false; only exceptions give false.
            Util objUtil = new Util(APPDATA_PATH, EXEPATH); string sComputerName = string.Empty;
            try
            {
                DoLDBFileRestore(sUserName.Trim(), sPassword, sCalledFrom, sDestinationPath);
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in RsyncDownload. Reason: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Downloads /filelist_final.ldb into sDestinationPath by running the restore engine with a
        /// one-entry list file. Accounts whose type is not "ibwin" wait 30 seconds and return false
        /// without downloading.
        /// </summary>
        public bool DoLDBFileRestore(string sUsername, string sPassword, string sCalledFrom, string sDestinationPath)
        {
            string sRestorePath = string.Empty;
            string s_Stat = string.Empty;
            string sAcctType = string.Empty;
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            GlobalType.Scheduledval schPayload = new GlobalType.Scheduledval();
            GlobalType.StructParams objParam = new GlobalType.StructParams();
            Backup objrestore = new Backup();
            Authentication _Authn = new Authentication(APPDATA_PATH, EXEPATH);

            try
            {
                //Restrict for PV accounts
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAcctType);
                if (sAcctType.Trim().ToLowerInvariant() != "ibwin")
                {
                    Thread.Sleep(30000);
                    return false;
                }

                string sHostName = objUtil.GetCompName(sUsername);
                objUtil.GetProxyStatus();

                // The list file holds the single server path to restore and is written in Unicode;
                // objParam.sBksetFile points to it below.
                objUtil.WriteFile(APPDATA_PATH + IBCOMMON + "\\" + sUsername + "\\", "RestoreLDBFileListing.txt", @"/filelist_final.ldb", Encoding.Unicode);

                #region From Comparison

                schPayload.username = sUsername;
                schPayload.Mirroring = "0";
                // Destination is the TempListingDB folder from GetLDBPath, where ConstructLDB
                // later expects the file.
                schPayload.destination = sDestinationPath;
                schPayload.EncOption = "0";
                schPayload.Password = sPassword.Trim();

                objParam.sCLUTempPath = "LDBTEMP";
                objParam.sCLUCloseFile = "ldb_term.txt";
                objParam.OpName = "dbdownload";

                // ReadUserDetails fills objParam for a restore; the lines after it override
                // logging, VSS and the list file, so they must stay after this call.
                objUtil.ReadUserDetails(sCalledFrom, "RestoreLDBFileListing.txt", schPayload, false, "restore", 3, true, false, "", ref objParam);
                objParam.bNoLog = true;
                objParam.bDisableVSS = true;
                objParam.sBksetFile = APPDATA_PATH + IBCOMMON + "\\" + sUsername + "\\RestoreLDBFileListing.txt";
                objParam.IsDedupServer = UtilDedup.Instance.IsDedupServerUser(sUsername);
                objParam.IsDedupUser = UtilDedup.Instance.IsDedupServerEnabledUser(sUsername);
                #endregion

                objrestore.TotBackedupSize = 0;

                // The download runs through Backup.DoBackup with the restore-type parameters built
                // above; its result is this method's return value.
                return objrestore.DoBackup(objParam, ref s_Stat, 0, null);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("DoLDBFileRestore. Reason: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Makes sure the application directory structure exists and returns APPDATA_PATH; on an
        /// exception it returns an empty string, which leads RecreateLDB to stop with false.
        /// </summary>
        public string GetDatabasePath()
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            string path = string.Empty;

            try
            {
                Util.CreateDirStructure(APPDATA_PATH);
                path = APPDATA_PATH;
                return path;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetLocalDatabasePath Reason: " + ex.ToString());
                path = string.Empty;
                return path;
            }
        }
        #endregion
    }
}
