/*
 * Builds a localized plain-text status report for a finished or aborted scheduled backup or
 * restore job, then sends it to a notification endpoint on the configured server with one HTTP
 * POST per recipient. The constructor stores the app-data and executable paths and reads several
 * resource keys once. SendEMail uses Util to read counts, flags and an abort-reason code from a
 * per-user profile file and a shared profile file. It turns the abort code into message lines and
 * a local exit code, derives a bracketed status tag from the counts and that code, and calls
 * HTTPSendEmail for each address. The mail shows whatever those profile keys hold when SendEMail
 * runs.
 */
#region NameSpaces
using System;
using System.Text;
using System.Web;
using System.Net.Mail;
using System.Threading;


using GarviNix.Utility;
using GarviNix.Connect;
using GarviNix.AppResource;
using GarviNix.Localization;


using System.Net.NetworkInformation;
#endregion NameSpaces

namespace GarviNix.Utility.SendMail
{
    /// <summary>
    /// Instances carry no per-call state beyond the resource values and paths set in the
    /// constructor, so one instance can send several reports.
    /// </summary>
    public class SendMail
    {
        /// <summary>
        /// Name of the per-user profile file, which is read from a folder named after the user
        /// under the common folder.
        /// </summary>
        string IBWINSERVERINI = "";
        /// <summary>
        /// Name of the shared profile file, which is read from the common folder itself and holds
        /// the job's counts and abort reason.
        /// </summary>
        string IBWINIDRIVEINI = "";
        /// <summary>
        /// Passed as the third argument to every ReadUserProfile call and inserted into some
        /// user-facing messages.
        /// </summary>
        string ELMERAIDRIVE  = "";
        /// <summary>
        /// Root folder that every profile path starts with; profile folders are built as
        /// APPDATA_PATH + IBCOMMON + "\\" and, for per-user files, the user name plus "\\".
        /// </summary>
        public  string APPDATA_PATH  = "";
        public  string EXEPATH  = "";
        public  string IBCOMMON  = "";
        /// <summary>
        /// Compared with "1" and "4" to choose the signature name, the quota warning and the
        /// notification URL path; any other value leaves the signature name and the URL path empty.
        /// </summary>
        public  string APPLICATIONID  = "";

        #region SendMail
        /// <summary>
        /// Resource keys are read here once, so a change to the resources after construction is not
        /// seen by this instance.
        /// </summary>
        public SendMail(string sAppDataPath, string sExePath)
        {
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            APPLICATIONID = ResourceDictionary.Resources.GetResource("Id");
            APPDATA_PATH = sAppDataPath;
            EXEPATH = sExePath;
        }
        #endregion SendMail

        #region SendEMail
        /// <summary>
        /// Returns false when alerts are blocked for the user or when any exception is thrown while
        /// building or sending. Otherwise it returns true, even if every per-address send fails,
        /// because send results are only traced. It also returns true early, with no mail sent,
        /// once the account-cancellation mail has already gone out five times. A null schJobType
        /// throws at the first ToLowerInvariant and so ends in the catch with false.
        /// </summary>
        public bool SendEMail(string sEmailToList,string sUserName,string sBkpSetName,string SchActualTime,string sCutoffTime,bool bBkpStatus,string schbkpStartTime,string schbkpEndTime,string schJobType, bool bisLocalBackup)
        {
            #region Local variable
            string strQuotaValue                    =   "";
            string strTypeOfMail                    =   string.Empty;
            string strSubject                       =   string.Empty;
            string strReportSubject                 =   string.Empty;
            string strCompanyName                   =   string.Empty;
            string sFiles                           =   string.Empty;
            string sFilesInSync                     =   string.Empty;
            string sFilesInBackup                   =   string.Empty;
            string sFilesInError                    =   string.Empty;
            string sNormalBackup                    =   string.Empty;
            string sBkpSetSize                      =   string.Empty;
            string sMailAccountType                 =   string.Empty;
            // Local exit code chosen by the abort-reason switch and later overrides. It starts at
            // 0, meaning no abort, and only decides the status tag, the end-time line and the
            // quota line.
            int iExitCode                            =    0;
            string sEmailParam                      =   string.Empty;
            string sApplicationName                 =   string.Empty;
            System.Text.StringBuilder sMailContent  =   new System.Text.StringBuilder("");
            // A single Util instance is shared by every profile read, profile write and trace line
            // in this call.
            Util objUtil                            =   new Util(APPDATA_PATH, EXEPATH);
            #endregion Local Variable
            // The localization language must be configured and applied before any
            // GetLocalizedMessage call below, or the mail text would use another culture.
            LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
            // This changes the UI culture of the calling thread itself, and the change stays in
            // effect after the method returns.
            Thread.CurrentThread.CurrentUICulture   =   new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
            try
            {
                // The account type read here is checked later for "ibsync" to decide the wording
                // of the already-present files line and whether the asterisk footnote appears.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sMailAccountType);

                string sBlockAlert = string.Empty;
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", ref sBlockAlert);

                // Only the exact value "1" blocks the mail; an empty or any other value lets it
                // through, and nothing else in the method runs when it is blocked.
                if (sBlockAlert == "1")
                {
                    objUtil.Write_Trace("Email notification is blocked by Admin for " + sUserName);
                    return false;
                }

                // Both "backup" and "schbackup" produce the Backup wording. Any other job type,
                // including unexpected ones, is reported as a restore.
                if (schJobType.ToLowerInvariant() == "backup" || schJobType.ToLowerInvariant() == "schbackup")
                {
                    strTypeOfMail    =   "Backup";
                    strSubject=LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_BACKEDUP");
                }
                else
                {
                    strTypeOfMail    =   "Restore";
                    strSubject = LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_RESTORED");
                }
                
                // These three checks turn null into an empty string, so the set name and times
                // show as empty text in the mail.
                if (string.IsNullOrEmpty(sBkpSetName))
                {
                    sBkpSetName     =   "";
                }
                if (string.IsNullOrEmpty(sCutoffTime))
                {
                    sCutoffTime     =   "";
                }
                if (string.IsNullOrEmpty(SchActualTime))
                {
                    SchActualTime     =   "";
                }
                
                // The company name fills the computer-name line and is quoted inside the
                // data-verification message.
                strCompanyName      =   objUtil.GetCompName(sUserName);
                // Counts for files considered, already present, transferred and failed, plus the
                // NORMALBACKUP flag, all come from the shared profile rather than the user folder.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CONSIDERCNT", ref sFiles);
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SYNCCNT", ref sFilesInSync);
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BACKEDUPCNT", ref sFilesInBackup);
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ERRORCNT", ref sFilesInError);
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "NORMALBACKUP", ref sNormalBackup);
                // The backup set size is the only count-like value read from the per-user file.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BKPSETSIZE", ref sBkpSetSize);
                string sDenied = "";
                // Sch_Perm_Deny equal to "1" suppresses the no-files message in case "10" and
                // later adds an access-rights line and forces exit code 3.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Sch_Perm_Deny", ref sDenied);
                // FilesNotFound is not used
                string FilesNotFound = "";
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Sch_File_Dir_Not_Found", ref FilesNotFound);
                string FilesNotExist = "";
                // Sch_File_Dir_Missing equal to "1" forces exit code 3 after the switch; "2" lets
                // an errored job still count as partially successful in the failure-percentage
                // test.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Sch_File_Dir_Missing", ref FilesNotExist);
                // An empty size is left empty. A positive size is turned into readable text by
                // FormatSize, and zero or a negative value becomes "0 bytes". A value that cannot
                // be parsed as a long throws and ends in the catch.
                if (sBkpSetSize != "")
                {
                    if (long.Parse(Util.ConvertToType("Int64",sBkpSetSize.Trim())) > 0)
                    {
                        sBkpSetSize = Util.FormatSize(long.Parse(Util.ConvertToType("Int64",sBkpSetSize.Trim())));
                    }
                    else
                    {
                        sBkpSetSize = "0 bytes";
                    }
                }
                // These four counts drive every count line, the status tag and the mail subject,
                // so a parse failure here aborts the whole mail through the catch.
                long lTransferCount =   Convert.ToInt64(Util.ConvertToType("Int64",sFilesInBackup));
                long lFilesCount    =   Convert.ToInt64(Util.ConvertToType("Int64",sFiles));
                long lSyncCount     =   Convert.ToInt64(Util.ConvertToType("Int64",sFilesInSync));
                long lErrorCount    =   Convert.ToInt64(Util.ConvertToType("Int64",sFilesInError));

                // Any id other than "1" or "4" leaves the application name empty, so the signature
                // line reads just " Support.".
                if (APPLICATIONID == "1")
                {
                    sApplicationName = "BriveDor";
                }
                else if (APPLICATIONID == "4")
                {
                    sApplicationName = "ElmeRa";
                }
                // Header lines: greeting, user reference, computer name, set name in quotes and
                // scheduled time, each ended with CRLF.
                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_DEAR") + Util.ProductName + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_USER") + ",\r\n");
                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REF") + " : " + LocalizationResourceManager.GetLocalizedMessage("USRNAME") + " - " + sUserName + ".\r\n");
                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_MPC_NAME") + " : " + strCompanyName + "\r\n");

                sMailContent.Append(strTypeOfMail+ " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_SET") + " : '" + sBkpSetName + "'\r\n");
                sMailContent.Append(strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_SCHTIME") + " : " + SchActualTime + "\r\n");

                // If no start time was passed, the current local time at mail-building time is
                // used instead.
                if (string.IsNullOrEmpty(schbkpStartTime))
                {
                    schbkpStartTime = System.DateTime.Now.ToString();
                }
                sMailContent.Append(strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_START_TIME") + schbkpStartTime + "\r\n");
                // Count lines appear only when NORMALBACKUP is "1", the job is a restore, or the
                // set is the local machine backup set. In every other case the mail skips straight
                // to the abort-reason text.
                if ((sNormalBackup == "1") || schJobType.ToLowerInvariant() == "restore" || sBkpSetName== "IBMachineBkset[Local]")
                {
                    // Each count line is added only when its count is above zero, so zero counts
                    // produce no line at all.
                    if (lFilesCount > 0)
                    {
                        sMailContent.Append(String.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILECONSIDERFOR"), strTypeOfMail.ToLowerInvariant()) + ": " + lFilesCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + "\r\n");
                    }
                    if (lSyncCount > 0)
                    {
                        // Only the exact job type "backup" takes this branch. "schbackup" falls to
                        // the else branch and gets the local wording for present files and the
                        // restore wording for transferred files.
                        if (schJobType.ToLowerInvariant() == "backup")
                        {
                            BackupSetType? eBackupType = objUtil.GetBackupsetType(sBkpSetName, sUserName);
                            // The asterisk wording is used only for a default-type set on an
                            // "ibsync" account that is neither a dedup server user nor on an
                            // optimized database. The same test, plus the job being a backup, adds
                            // the footnote that explains the asterisk after the signature.
                            if (eBackupType == BackupSetType.Default && sMailAccountType.ToLowerInvariant() == "ibsync" && !UtilDedup.Instance.IsDedupServerUser(sUserName) && !objUtil.IsOptimizedDB(sUserName))
                            {
                                sMailContent.Append("Files already present* in your account: " + lSyncCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + "\r\n");
                            }
                            else
                            {
                                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_FILES_PRESENT_ACC") + lSyncCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + "\r\n");
                            }
                        }
                        else
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_FILES_PRESENT_LOC") + lSyncCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + "\r\n");
                        }
                    }
                    if (lTransferCount > 0)
                    {
                        if (schJobType.ToLowerInvariant() == "backup")
                        {
                            // For backups the transferred-files line also carries the formatted
                            // set size read earlier, which may be empty if BKPSETSIZE was empty.
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_FILES_NOW_BACKUP") + lTransferCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + ", " + LocalizationResourceManager.GetLocalizedMessage("MSG_CONT_BKPSET_SIZE") + ": "+ sBkpSetSize + "\r\n");
                        }
                        else
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_FILES_NOW_RESTORE") + lTransferCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + "\r\n");
                        }
                    }

                    if (lErrorCount > 0)
                    {
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILESFAILTO") + " " + strTypeOfMail.ToLowerInvariant() + ": " + lErrorCount.ToString() + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") +"\r\n");
                    }
                }
                string sAbortReason = string.Empty;
                // The abort reason is a numeric code stored as text in the shared profile. A
                // missing value is normalized to the empty string so that case "" can match it.
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_sch", ref sAbortReason);
                if (string.IsNullOrEmpty(sAbortReason))
                {
                    sAbortReason = "";
                }
                switch (sAbortReason)
                {
                    // Reason "0" and no reason share this branch. With NORMALBACKUP "0", no
                    // errors, a backup job and at least one file considered, it adds the
                    // data-verification text and sets 23, which later forces a failed status tag.
                    case "0"://data verification message
                    case "":
                        if (sNormalBackup == "0" && lErrorCount == 0 && schJobType.ToLowerInvariant() == "backup" && lFilesCount >0)
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_SOMEWRONG") + " \"" + strCompanyName + "\". ");
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FURTHERINVEST") + "\r\n");
                            iExitCode = 23;
                            objUtil.Write_Trace("Data verification mail sent.");
                        }
                        break;
                    case "1":
                        // Reason "1" reports the cutoff time and sets 4, the same code as a user
                        // cancel, so the status tag reads cancelled.
                        sMailContent.Append(String.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_CUT_OFF_TIME"), sCutoffTime, strTypeOfMail) + "\r\n");
                        iExitCode = 4;
                        break;
                    case "3":
                        // The message depends on the mail type derived earlier. Both branches set
                        // 3, which later yields a failed status tag.
                        if (strTypeOfMail.ToLowerInvariant() == "backup")
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_BKP_UNEXP_ERR") + "\r\n");
                        }
                        else if (strTypeOfMail.ToLowerInvariant() == "restore")
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_REST_UNEXP_ERR") + "\r\n");
                        }
                        iExitCode = 3;
                        break;
                    case "4":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_COULDNOTCOMPL") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") +LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_OP_CANCELLED_BY_USER") + "\r\n");
                        iExitCode = 4;
                        break;
                    case "5":
                    case "15":
                        // Reasons "5" and "15" both report a cancelled account and a reactivation
                        // hint.
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED"), new string[] { sUserName, LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_ACC_CANCELED") }) + "\r\n" + Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_REACTIVATE_ACC"),ELMERAIDRIVE) + "\r\n");
                        
                        ////Count 5 for sending account cancellation email
                        string strAccCancelCnt = string.Empty;
                        // EMAIL_ACC_CANCEL counts cancellation mails in the per-user file. Empty
                        // writes 1 and sends; stored values 1 to 4 are incremented and sent; 5 or
                        // more returns true with no mail. A trace from empty: empty→1, 1→2, 2→3,
                        // 3→4, 4→5 gives five mails, then the sixth call stops. A non-numeric
                        // stored value throws and ends in the catch.
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMAIL_ACC_CANCEL", ref strAccCancelCnt);
                        if (string.IsNullOrEmpty(strAccCancelCnt))
                        {
                            objUtil.WriteUserServerProfile("EMAIL_ACC_CANCEL", "1", sUserName);
                        }
                        else
                        {
                            int iAccCancelCnt = Convert.ToInt32(strAccCancelCnt);
                            if (iAccCancelCnt >= 5)
                            {
                                return true;
                            }
                            else
                            {
                                objUtil.WriteUserServerProfile("EMAIL_ACC_CANCEL", (iAccCancelCnt + 1).ToString(), sUserName);
                            }
                        }
                        // Exit code 5, like 7, also suppresses the quota warning later on.
                        iExitCode = 5;
                        break;
                    case "6":
                    case "18":
                        // Reasons "6" and "18" both report the account as under maintenance.
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED"), new string[] { sUserName, LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_ACC_MAINTENANCE") }) + "\r\n");
                        iExitCode = 6;
                        break;
                    case "7":
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED"), new string[] { sUserName, LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_ACC_EXPIRED") }) + "\r\n");
                        iExitCode = 7;
                        break;
                    case "8":
                        // The disable message is filled with the job type in lower case.
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_DISABLE_SCH_JOB"), new string[] { schJobType.ToLowerInvariant()}) + "\r\n");
                        iExitCode = 8;
                        break;
                    case "10":
                        // When permission was denied ("1"), no no-files text is added here and the
                        // exit code stays 0. The access-rights line after the switch then reports
                        // the problem and sets 3.
                        if ((sDenied != "1"))
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_COULDNOTCOMPL") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_NO_FILES_TO") + " " + strTypeOfMail.ToLowerInvariant() + "\r\n");
                            iExitCode = 10;
                        }
                        break;
                    case "12":
                        // The exit code is still 0 when the switch starts, so this adds the end
                        // time whenever one was passed. The general end-time line after the switch
                        // skips code 12, so the end time appears only once.
                        if (!string.IsNullOrEmpty(schbkpEndTime) && iExitCode != 12)
                        {
                            sMailContent.Append(strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_END_TIME") + " " + schbkpEndTime + "\r\n");
                        }
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUEOP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_GENERIC_MSG") + "\r\n");
                        iExitCode = 12;
                        break;
                    case "13":
                        // The private-key verification message is added only when an end time was
                        // passed; exit code 13 is set either way and yields a failed status tag.
                        if (!string.IsNullOrEmpty(schbkpEndTime) && iExitCode != 13)
                        {

                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED") + "\r\n");
                        }
                        iExitCode = 13;
                        break;
                    case "17":
                        if (schJobType.ToLowerInvariant() == "backup")
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH") + "\r\n");
                        }
                        else
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH") + "\r\n");
                        }
                        iExitCode = 17;
                        break;
                    case "19":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUEOP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_OUTPUT_FILE_PARSING_ERR") + "\r\n");
                        iExitCode = 19;
                        break;
                    case "20":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_EFAILED_TO_CREATE_VOL") + "\r\n");
                        iExitCode = 20;
                        break;
                    case "21":
                        {
                            string sPageStatus = string.Empty;
                            // PortableDrive is read from the shared profile. When it is empty the
                            // write-denied message names no location; otherwise it names the drive
                            // followed by ":\", the StrPortablePath resource and a trailing
                            // backslash, all in quotes.
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sPageStatus);
                            if (string.IsNullOrEmpty(sPageStatus))
                            {
                                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUELOCSCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_WRITEPERMDENY") + "\r\n");
                            }
                            else
                            {
                                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUELOCSCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_WRITEPERMDENY") + "'" + sPageStatus + ":\\" + ResourceDictionary.Resources.GetResource("StrPortablePath") + "\\'" + "\r\n");
                            }
                        }
                        iExitCode = 21;
                        break;
                    case "22":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUESCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY") + "\r\n");
                        iExitCode = 22;
                        break;
                    case "25":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUESCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_DEV_NOT_CONNECTED") + "\r\n");
                        iExitCode = 25;
                        break;
                    case "26":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUESCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_UNABLE_TO_VERIFY_DEV_CON") + "\r\n");
                        // Reason "26" uses a different message from "25" but the same exit code
                        // 25.
                        iExitCode = 25;
                        break;
                    case "31":
                        // The restart steps are fixed English text; only the service-stopped
                        // sentence is localized, and the SCM entry is filled from the
                        // ServiceDisplayName resource.
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUESCHBKP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + String.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\r\n" +
                                        " To restart, follow the steps:\n\n" +
                                        String.Format("1. Open the Service Control Manager (SCM) \n" +
                                        "2. Locate '{0}' in SCM \n" +
                                        "3. Right-click and choose 'Start'", ResourceDictionary.Resources.GetResource("ServiceDisplayName")) + "\r\n" + "\r\n");
                        iExitCode = 31;
                        break;
                    case "33":
                        string sPath = string.Empty;
                        // The drive path key depends on the set name: the local machine set uses
                        // EMBLOCALBACKUPPATH from the user file, the two local image sets use
                        // DISKIMGLOCALBACKUPPATH, and every other set uses PortableDrive from the
                        // shared file. In each case the value is shown with ":\" appended.
                        if (sBkpSetName == "IBMachineBkset[Local]")
                        {
                            string strLocalDiveType = string.Empty;
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", ref sPath);
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPDRIVETYPE", ref strLocalDiveType);
                            sMailContent.Append(string.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_DRIVE_NOT_CONNECTED"), new object[] { LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), string.Format("{0}:\\", sPath) }) + "\r\n");
                        }
                        else if (sBkpSetName == "IDDiskImageBkset[Local]" || sBkpSetName == "IDSystemImageBkset[Local]")
                        {
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", ref sPath);
                            sMailContent.Append(string.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_DRIVE_NOT_CONNECTED"), new object[] { LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), string.Format("{0}:\\", sPath) }) + "\r\n");
                        }
                        else
                        {
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sPath);
                            sMailContent.Append(string.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_DRIVE_NOT_CONNECTED"), new object[] { LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), string.Format("{0}:\\", sPath) }) + "\r\n");
                        }
                        
                        
                        iExitCode = 33;
                        break;
                    case "34":
                        string strDriveandUid = string.Empty;
                        // PortableNameAndType is split on the backspace character with empty parts
                        // dropped. The first part is used as the device type only when there are
                        // at least two parts; otherwise the message is filled with an empty type.
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref strDriveandUid);
                        string[] sPortableNameAndType = strDriveandUid.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                        string strDriveType = string.Empty;
                        if (sPortableNameAndType.Length > 1)
                        {
                            strDriveType = sPortableNameAndType[0];
                        }
                        sMailContent.Append(string.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_DEVICE_NOT_CONNECTED"), new object[] { LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), strDriveType }) + "\r\n");
                        iExitCode = 34;
                        break;
                    case "40":
                        //Account blocked for consecutively entering all invalid passwords 
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED"), new string[] { sUserName, LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_ACC_BLOCKED") + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_UNBLOCK_ACC") }) + "\r\n");
                        iExitCode = 40;
                        break;
                    case "41":
                        sMailContent.Append(Util.GetMsg(LocalizationResourceManager.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED"), new string[] { sUserName, LocalizationResourceManager.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET") + "\r\n\r\n" + LocalizationResourceManager.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE") }) + "\r\n");
                        iExitCode = 41;
                        break;
                    case "42":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_NOCONTINUEOP") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + "failed to get the device information" + "\r\n");
                        iExitCode = 42;
                        break;
                    case "45":
                        // This note is always added for reason "45". The exit code becomes 45,
                        // which forces a failed status tag, only when no files were considered;
                        // otherwise it stays 0.
                        sMailContent.Append("Note: Files / folders may not be considered for backup if the selected drives are disconnected" + "\r\n");

                        if (lFilesCount == 0)
                        {
                            iExitCode = 45;
                        }
                        else
                        {
                            iExitCode = 0;
                        }
                        break;
                    case "46":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "Unexpected error." + "\r\n");
                        iExitCode = 46;
                        break;
                    case "47":
                        sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "This computer has been replaced by another computer." + "\r\n");
                        // Reason "47" shares exit code 46 with "46", so both later force a failed
                        // status tag.
                        iExitCode = 46;
                        break;
                    case "105":
                        sMailContent.Append("ACL metadata upload failed." + "\r\n");
                        iExitCode = 105;
                        break;
                    case "505":
                        string sArchEnabledLocalDest = string.Empty;
                        // Only the local machine set whose drive type reads exactly "Network" gets
                        // a message and code 505. Any other set name or drive type adds nothing
                        // and leaves the exit code at 0.
                        if (sBkpSetName == "IBMachineBkset[Local]")
                        {
                            string strLocalDiveType = string.Empty;
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", ref sArchEnabledLocalDest);
                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPDRIVETYPE", ref strLocalDiveType);
                            if (strLocalDiveType == "Network")
                            {
                                sMailContent.Append("Unable to continue the scheduled Backup. Reason: Network device disconnected / no enough free space on device for [" + sArchEnabledLocalDest + "]. " + "\r\n");
                                iExitCode = 505;
                            }
                        }
                        break;
                }

                // Added for every outcome that has an end time except code 12, whose case branch
                // has already written it.
                if (!string.IsNullOrEmpty(schbkpEndTime) && iExitCode != 12)
                {
                    sMailContent.Append(strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_END_TIME") + " " + schbkpEndTime + "\r\n");
                }

                if (APPLICATIONID == "1")
                {
                    // The quota warning applies only to application id "1", is skipped for the
                    // cancelled (5) and expired (7) codes, and needs QUOTALIMIT equal to "1".
                    if (!((iExitCode == 5) || (iExitCode == 7)))
                    {
                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref strQuotaValue);
                        if (!string.IsNullOrEmpty(strQuotaValue) && strQuotaValue == "1")
                        {
                            sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_ONEMOREFILESNOTRF") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_EXCEEDQUOTA") + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_UPGRADEFORBKP")+"\r\n");
                        }
                    }
                }

                // These checks run after the switch, so they replace any code set there. For
                // example, a user cancel (4) with permission denied becomes 3, and its tag reads
                // failed rather than cancelled.
                if (sDenied == "1")
                {
                    sMailContent.Append("[" + string.Format(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_INSUFFACCESSRIGHT"), ELMERAIDRIVE) + "]" + "\r\n");
                    iExitCode = 3;
                }
                
                // A missing file or folder flag of "1" forces exit code 3 without adding any text
                // of its own.
                if (FilesNotExist == "1")
                {
                    iExitCode = 3;
                }

                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REGARDS") + "\r\n");
                sMailContent.Append(sApplicationName + " Support." + "\r\n");
                // The footnote explains the asterisk added to the already-present line. It uses
                // the same conditions as that line, but restricted to the exact job type "backup".
                if (lSyncCount > 0)
                {
                    BackupSetType? eBackupType = objUtil.GetBackupsetType(sBkpSetName, sUserName);
                    if (eBackupType == BackupSetType.Default && sMailAccountType.ToLowerInvariant() == "ibsync" && schJobType.ToLowerInvariant() == "backup" && !UtilDedup.Instance.IsDedupServerUser(sUserName) && !objUtil.IsOptimizedDB(sUserName))
                    {
                        sMailContent.Append("\r\n" + "* If files are in Trash, they may be restored directly to the account if the files match your backup set" + "\r\n" + "items during backup. These files will be included in the 'Files already present' count.");
                    }
                }
                // Version and release date form a footer separated by blank lines, and they come
                // after the signature.
                string sVersion          =   Util.GetAppVersion();
                string sReleaseDate      =   Util.GetReleaseDate();
                sMailContent.Append("\r\n");
                sMailContent.Append("\r\n");
                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_VERSION")   +   sVersion +          "\r\n");
                sMailContent.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_RELEASEDATE")+   sReleaseDate +      "\r\n");
                sMailContent.Append("\r\n");
                sMailContent.Append("\r\n");

                string sBackupStatus    =   string.Empty;
                // This block runs only for a job that considered files, had errors and kept exit
                // code 0. It compares the error share of files that were not already present with
                // a threshold.
                if (lFilesCount > 0 && lErrorCount > 0 && iExitCode == 0)
                {
                    string sFailurePercentValue = string.Empty;
                    string sFailPercent         = string.Empty;
                    // The default threshold is 5 percent. FailPercentValue from the user file
                    // replaces it, and FailPercent equal to "0" sets it to 0, so any positive
                    // error share fails.
                    long sValue                 = 5;
                    objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValue", ref sFailurePercentValue);
                    objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercent", ref sFailPercent);
                    if (string.IsNullOrEmpty(sFailurePercentValue))
                    {
                        sValue = 5;
                    }
                    else
                    {
                        sValue = Convert.ToInt64(Util.ConvertToType("Int64", sFailurePercentValue));
                    }
                    if (sFailPercent == "0")
                    {
                        sValue = 0;
                    }
                    // The ratio is errors divided by (considered minus already present), times
                    // 100. For example, 100 considered, 20 present and 3 errors give 3/80*100 =
                    // 3.75, which is within 5 and so counts as partial success. If considered
                    // equals present, the double division of a positive count by zero gives
                    // infinity and the test fails. FilesNotExist "2" forces partial success
                    // regardless of the ratio.
                    if ((lErrorCount / ((double)(lFilesCount) - lSyncCount) * 100) <= sValue || FilesNotExist == "2")
                    {
                        // The successful text is joined to the mail type with no space, and the
                        // asterisk marks partial success.
                        sBackupStatus = " [" + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_SUCCESSFUL") + strTypeOfMail + "*]";
                        if (strTypeOfMail.ToLowerInvariant() == "restore")
                        {
                            sMailContent.Append("\r\n" + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_REST_PARTIAL_SUCC"));
                        }
                        else if (strTypeOfMail.ToLowerInvariant() == "backup")
                        {
                            sMailContent.Append("\r\n"+LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_BKP_PARTIAL_SUCC"));
                        }
                    }
                    else if (lErrorCount > 0 || (lTransferCount == 0 && lFilesCount == 0 && lSyncCount == 0 && lErrorCount == 0) || (lTransferCount == 0 && lFilesCount == 1 && lSyncCount == 0 && lErrorCount == 0))
                    {
                        sBackupStatus = " [" + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FAILED") + " " + strTypeOfMail + "]";
                    }
                }
                 
                else if (iExitCode == 4)
                {
                    sBackupStatus = " [" + strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_CANCELLED") + "]";
                }
                else
                {
                    // Codes 1, 3, 12 and 13 always give the failed tag. Any other code gives it
                    // only when there are errors, so a clean run with code 0 keeps an empty tag
                    // until the success rule below.
                    switch (iExitCode)
                    {
                        case 1:
                        case 3:
                        case 12:
                        case 13:
                            sBackupStatus = " [" + strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FAILED") + "]";
                            break;
                        default:
                            if (lErrorCount > 0)
                            {
                                sBackupStatus = " [" + strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FAILED") + "]";
                            }
                            break;
                    }
                }
                // These codes override whatever tag was chosen above and force the failed tag.
                switch (iExitCode)
                {
                    case 23:
                    case 42:
                    case 46:
                    case 45:
                        sBackupStatus = " [" + strTypeOfMail + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FAILED") + "]";
                        break;
                    default:
                        break;
                }

                // The success tag requires something transferred or already present, no errors and
                // exit code 0. For example, 10 transferred, 0 present, 0 errors and code 0 give
                // the successful text followed by the mail type. Because it runs last, it replaces
                // an empty tag.
                if (lTransferCount > 0 || lSyncCount > 0 )
                {
                    if (lErrorCount <= 0 && iExitCode == 0)
                    {
                        sBackupStatus = " [" + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_SUCCESSFUL") + strTypeOfMail + "]";
                    }
                }
                // The subject prefix follows the same backup-or-restore split as the mail type,
                // with a "Local" variant when bisLocalBackup is true.
                if (schJobType.ToLowerInvariant() == "backup" || schJobType.ToLowerInvariant() == "schbackup")
                {
                    if (!bisLocalBackup)
                    {
                        strReportSubject = "Backup Status Report";
                    }
                    else
                    {
                        strReportSubject = "Local Backup Status Report";
                    }
                }
                else
                {
                    if (!bisLocalBackup)
                    {
                        strReportSubject = "Restore Status Report";
                    }
                    else
                    {
                        strReportSubject = "Local Restore Status Report";
                    }
                }
                // From here lFilesCount means files considered but not already present. The
                // subject test uses this adjusted count, while the subject text still shows the
                // raw considered count from the sFiles string.
                lFilesCount = lFilesCount - lSyncCount;

                sEmailParam = sEmailToList;
                // Recipients may be separated by semicolons, commas or spaces, and empty entries
                // are dropped. An empty list sends nothing but still returns true.
                string[] m_AddressTo = sEmailParam.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (m_AddressTo.Length > 0)
                {
                    // Each address gets its own POST with the same subject and body, and a failure
                    // for one address does not stop the others.
                    foreach (string address in m_AddressTo)
                    {
                        bool bSendEmailResult = false;
                        if (!string.IsNullOrEmpty(address))
                        {
                            // The transferred-out-of-considered part is added to the subject only
                            // when files were transferred and at least one considered file was not
                            // already present. Otherwise the subject is the prefix, the user name
                            // and the status tag.
                            if (lTransferCount > 0 && lFilesCount > 0)
                            {
                                bSendEmailResult = HTTPSendEmail(address, "support@mailer.example", strReportSubject + " [" + sUserName + "] [" + strSubject + " " + LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_FILES") + ": " + lTransferCount.ToString() + LocalizationResourceManager.GetLocalizedMessage("MSG_OUTOF") + sFiles + "]" + sBackupStatus, sMailContent.ToString());
                            }
                            else
                            {
                                bSendEmailResult = HTTPSendEmail(address, "support@mailer.example", strReportSubject + " [" + sUserName + "]" + sBackupStatus, sMailContent.ToString());
                            }
                            if (bSendEmailResult)
                            {
                                objUtil.Write_Trace("Email Notification sent to " + address);
                            }
                            else
                            {
                                objUtil.Write_Trace("Email Notification failed to " + address);
                            }
                        }
                    }
                }
                objUtil.Write_Trace("Exit SendEmail");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception in building or sending is traced with its message and reported as
                // false, so the caller cannot tell it apart from a blocked alert.
                objUtil.Write_Trace("Error in SendMail. Reason: " + ex.Message);
                return false;
            }
        }
        #endregion SendEMail

        #region HTTPSendEmail
        /// <summary>
        /// Sends one notification by posting a form-encoded body to the configured server. It
        /// returns the ExecutePost result, or false if an exception is thrown.
        /// </summary>
        public bool HTTPSendEmail(string strToEmailId, string strFromEmailId, string strSubject, string strContent)
        {
            string strParams        =   "";
            string strResponse      =   "";
            string strURLPath       =   "";
            string strServer        =   string.Empty;
            HttpConnect objHttpConnect        =   new HttpConnect(APPDATA_PATH,EXEPATH);
            Util objUtil                =   new Util(APPDATA_PATH,EXEPATH);
            try
            {
                // Semicolons become commas, so a caller passing a semicolon-separated list
                // directly sends the endpoint a comma-separated EMAIL value.
                strToEmailId                =   strToEmailId.Replace(";", ",");
                // Each field is URL-encoded separately so that "&", "=" and line breaks in the
                // subject or body cannot split the form fields. The body carries only EMAIL,
                // SUBJECT and CONTENT.
                strParams = "EMAIL=" + HttpUtility.UrlEncode(strToEmailId);
                strParams = strParams + "&SUBJECT=" + HttpUtility.UrlEncode(strSubject);
                strParams = strParams + "&CONTENT=" + HttpUtility.UrlEncode(strContent);

                // The server name is read from resources on every call, not cached in the
                // constructor.
                strServer = ResourceDictionary.Resources.GetResource("ServerName");

                // The endpoint path depends on the application id. Any id other than "1" or "4"
                // leaves the path empty.
                if (APPLICATIONID == "1")
                {
                    strURLPath = "/sc/cgi-bin/Notify_email_brivedor?";
                }
                else if (APPLICATIONID == "4")
                {
                    strURLPath = "/cgi-bin/Notify_email?";
                }
                    
                // The fourth argument is false, the method is POST and the content type matches
                // the URL-encoded body; the response text is received but the result depends only
                // on the returned flag.
                if (objHttpConnect.ExecutePost( strServer, strURLPath , strParams, false, "POST", out strResponse, "application/x-www-form-urlencoded"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are traced through a separate Util instance and turned into false,
                // which SendEMail records as a failed send for that address.
                objUtil.Write_Trace("Error in HTTPSendEmail : " + ex.Message);
                return false;
            }
        }
        #endregion HTTPSendEmail
    }
}
