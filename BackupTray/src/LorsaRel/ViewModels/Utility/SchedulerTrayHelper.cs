/*
 * Keeps the tray's scheduled-job menu and tooltip state in step with backup progress and commands
 * that arrive over TCP, with values kept in profile INI files and a schedule data file, and with
 * the shared IniParams dictionary. The constructor loads resource names and paths and subscribes
 * to TCPTrayClientOperations events. The progress handler records the last op type, whether a
 * scheduled job is running and which kind of backup set is active; ShowHideSchedulerMenuItems and
 * PauseResumeScheduledJobs later read these back. GetImmediateSchedulerData must run before
 * SetSchedulerTime, because it fills the fields that SetSchedulerTime formats. Most methods catch
 * exceptions and write them to the tray trace instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;
using System.IO;
using GarviNix.Scheduler;
using GarviNix.TCP;
using LorsaRel.ViewModels.TCP;
using System.Resources;
using System.Windows;
using System.Globalization;
using LorsaRel.View_Models;
using System.Threading;
using GarviNix.AppResource;

namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// IniParams, objUtil, LOCALPATH and FILEPATHNAME are used below without being declared in this
    /// class, so they come from TrayHelper. IniParams works as an in-memory cache of status flags
    /// such as SCHJOBSTARTED, PauseStatus, DisableAllSchdulers, InteractiveRunning and
    /// ScheduleEmpty, and several methods read it before falling back to files.
    /// </summary>
    public class SchedulerTrayHelper : TrayHelper
    {
        /// <summary>
        /// These are set once in the constructor from resource keys. IBCOMMON is a folder segment
        /// placed between a base path and a trailing backslash. IBWINIDRIVEINI and ELMERAIDRIVE are
        /// always passed together as the file and third arguments of the ReadUserProfile and
        /// WriteUserProfile calls.
        /// </summary>
        public string IBCOMMON { get; private set; }
        public string IBWINIDRIVEINI { get; private set; }
        public string ELMERAIDRIVE { get; private set; }
        public string SCHDATAFILE { get; private set; }
        public string IBWINSERVERINI { get; private set; }
        /// <summary>
        /// AppPath is the application-data path from Util and is the base for most file access
        /// here. ExePath is the executable's base directory and is only used to construct Util
        /// instances.
        /// </summary>
        public string AppPath { get; private set; }
        public string ExePath { get; private set; }

        #region Private fields

        /// <summary>
        /// CheckforSchduleBackupStatus uses dtPrvStatus to measure how long the status "2" has
        /// persisted. sDTPrvStatus is only an empty-or-not marker showing that dtPrvStatus has been
        /// seeded once.
        /// </summary>
        DateTime dtPrvStatus;
        string sDTPrvStatus = "";
        /// <summary>
        /// GetImmediateSchedulerData fills these three fields by ref, and SetSchedulerTime consumes
        /// them afterwards. sBackupsetname and sSmallDate choose which message SetSchedulerTime
        /// builds.
        /// </summary>
        string sSchedulerDateTime = "";
        string sSmallDate = "";
        string sBackupsetname = "";
        string sDesktopName = "";
        /// <summary>
        /// This stays empty when the GUI_EXE_NAME resource is empty. It is then passed as-is to
        /// Util.IsExeRunning.
        /// </summary>
        string BRIVEDOR_GUI_EXE_NAME = string.Empty;
        string SCH_TERM_FILE = "";
        string SCH_RESTORE_TERM_FILE = "";
        /// <summary>
        /// This is set from the backup-set name in progress messages, and
        /// ShowHideSchedulerMenuItems reads it. With the default true, the refresh only clears
        /// Resume and never re-enables Pause.
        /// </summary>
        bool isAdanceBackup = true;
        /// <summary>
        /// Holds distinct, non-empty user names collected from progress messages under the ClientID
        /// rules in BackupProgressResponseReceived.
        /// </summary>
        List<string> UserList = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Resource values and objUtil are assigned before any TCP event is subscribed, so handlers
        /// that log through objUtil or build paths from these names find them already set.
        /// </summary>
        public SchedulerTrayHelper()
        {
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            SCHDATAFILE = AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            AppPath = Util.GetAppDataPath();
            ExePath = AppDomain.CurrentDomain.BaseDirectory;

            objUtil = new Util(AppPath, ExePath);
            // If the resource is empty, the name keeps its string.Empty default.
            if (AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
            {
                BRIVEDOR_GUI_EXE_NAME = AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
            }
            SCH_TERM_FILE = AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
            SCH_RESTORE_TERM_FILE = AppResource.ResourceDictionary.Resources.GetResource("schedulerestoretermfile");

            
            // This adds the server-stopped handler. The four subscriptions below then route pause,
            // stop, progress and completion messages into this helper.
            TcpOperations();
            TCPTrayClientOperations.Instance.PauseCommandReceived += PauseCommandReceived;
            TCPTrayClientOperations.Instance.StopCommandReceived += StopCommandReceived;
            TCPTrayClientOperations.Instance.BackupProgressResponseReceived += BackupProgressResponseReceived;
            TCPTrayClientOperations.Instance.BackupCompletedMessageReceived += Instance_BackupCompletedMessageReceived;
        }


        /// <summary>
        /// A completion message clears the running flag only when the cache already holds
        /// SCHJOBSTARTED as "1". A missing key is not created, so CheckforSchduleBackupStatus keeps
        /// falling back to the XML status in that case.
        /// </summary>
        private void Instance_BackupCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                string sStatus;
                if (IniParams.TryGetValue("SCHJOBSTARTED", out sStatus))
                {
                    if (sStatus == "1")
                    {
                        IniParams["SCHJOBSTARTED"] = "0";
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.Instance_BackupCompletedMessageReceived" + ex.Message);
            }
        }

        /// <summary>
        /// Stop is handled as an unpause: PauseCommandExecute(false) sets PauseStatus to "0",
        /// enables Pause and disables Resume.
        /// </summary>
        private void StopCommandReceived()
        {
            try
            {
                PauseCommandExecute(false);
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.StopCommandReceived" + ex.Message);
            }
        }

        /// <summary>
        /// The bool payload passes straight through. True means the job was paused.
        /// </summary>
        private void PauseCommandReceived(object sender, bool e)
        {
            try
            {
                PauseCommandExecute(e);
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.PauseCommandReceived" + ex.Message);
            }
        }

        /// <summary>
        /// The two branches keep the Pause and Resume enable flags as opposites and mirror the
        /// state into IniParams as PauseStatus "1" or "0".
        /// </summary>
        private void PauseCommandExecute(bool e)
        {
            try
            {
                if (!e)
                {
                    AddToIniParams("PauseStatus", "0");
                    TrayViewModelService.Instance.UpdateSchPauseEnable = true;
                    TrayViewModelService.Instance.UpdateSchResumeEnable = false;
                }
                else
                {
                    AddToIniParams("PauseStatus", "1");
                    TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                    TrayViewModelService.Instance.UpdateSchResumeEnable = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.PauseCommandExecute" + ex.Message);
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// This toggles the disable-all-schedulers flag. The current value is read from the profile
        /// under LOCALPATH, and the opposite value is written back, cached and sent to the service.
        /// Any value other than "1", including empty, counts as enabled, so it becomes "1". The obj
        /// argument is not read.
        /// </summary>
        internal void EnableDisableScheduledJob(object obj)
        {
            string disablechk = "";
            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref disablechk);
                if (disablechk.Trim() == "1")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                    AddToIniParams("DisableAllSchdulers", "0");
                    // IsProfileSpecific is false, so the command is built as a global setting
                    // rather than one tied to a profile.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.DisableAllSchedulers, "0") { IsProfileSpecific = false });
                    TrayViewModelService.Instance.UpdateDisableAllSchIsVisible = false;
                    TrayViewModelService.Instance.UpdateManageAllSchJobs = true;

                }
                else
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "1");
                    AddToIniParams("DisableAllSchdulers", "1");
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.DisableAllSchedulers, "1") { IsProfileSpecific = false });
                    TrayViewModelService.Instance.UpdateDisableAllSchIsVisible = true;
                    TrayViewModelService.Instance.UpdateManageAllSchJobs = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchdulerTrayHelper.EnableDisableScheduledJob, reason: " + ex.Message);
            }
        }

        /// <summary>
        /// This returns true only while a scheduled backup is running. The status comes from
        /// IniParams SCHJOBSTARTED when that key exists, otherwise from the "status" tag of the
        /// schedule XML file. "1" means running and refreshes dtPrvStatus. "2" starts or continues
        /// a timer that rewrites the schedule data to "0" once it fires. Errors return false.
        /// </summary>
        public bool CheckforSchduleBackupStatus()
        {
            string sSchBkpStatus = "";
            try
            {
                // This replaces the shared objUtil with one built on FILEPATHNAME, so every later
                // call in this class that uses objUtil uses this instance.
                objUtil = new Util(AppPath, FILEPATHNAME);
                // The cached value wins over the XML file, so progress messages that set
                // SCHJOBSTARTED take effect without a file read.
                if (IniParams.ContainsKey("SCHJOBSTARTED"))
                {
                    sSchBkpStatus = IniParams["SCHJOBSTARTED"];
                    objUtil.Write_TrayTrace("Value from IniParams: " + sSchBkpStatus);
                }
                else
                {
                    sSchBkpStatus = objUtil.CustomXMLReadTagValue(AppPath + "\\" + IBCOMMON + "\\", SCHDATAFILE, "status");
                    objUtil.Write_TrayTrace("Value from XML: " + sSchBkpStatus);
                }
                // StripNull and Trim normalize the raw value, so padded input such as " 1 " still
                // counts as running.
                if (Util.StripNull(sSchBkpStatus, false).Trim() == "1")
                {
                    dtPrvStatus = DateTime.Now;
                    return true;
                }
                else if (Util.StripNull(sSchBkpStatus, false).Trim() == "2")
                {
                    // This seeds the timer only once, on the first "2" seen. After that
                    // dtPrvStatus moves only on "1" or after a reset.
                    if (sDTPrvStatus == "")
                    {
                        dtPrvStatus = DateTime.Now;
                        sDTPrvStatus = DateTime.Now.ToString();
                    }
                    TimeSpan spentTime = DateTime.Now.Subtract(dtPrvStatus);
                    // This tests the Minutes component of the span, not the total. For example, 3
                    // minutes 10 seconds after dtPrvStatus gives Minutes = 3, so the file is reset
                    // to "0" and the timer restarts.
                    if (spentTime.Minutes >= 2)
                    {
                        objUtil.ChangeSchFileData("0", string.Empty);
                        dtPrvStatus = DateTime.Now;
                    }
                }
                // Status "2", "0", empty or any other value all report not running.
                return false;
            }
            catch (Exception e)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.CheckforSchduleBackupStatus: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// This returns the localized "all scheduled jobs disabled" text only when the profile
        /// value under LOCALPATH is not "0" and IniParams also holds DisableAllSchdulers as "1".
        /// For example, profile "1" with IniParams "0", or with no key, returns an empty string.
        /// Errors also return empty.
        /// </summary>
        public string GetSchedulejobStatus()
        {
            try
            {
                string strDisableVal = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref strDisableVal);
                if (strDisableVal.Trim() == "0")
                {
                    return "";
                }
                else if (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1")
                {
                    return LocalizationUtility.GetLocalizedMessage("MSG_DISABLEDALLSCHJOBS");
                }
                return "";
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.GetSchedulejobStatus, Reason: " + ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// This builds the tray's next-schedule text for a user. The Scheduler fills the raw time
        /// and the immediate flag. A non-empty time is replaced by Util.GetNextScheduleTime, or, if
        /// that throws, re-parsed from "MM-dd-yyyy H:mm:ss". The flag then picks the "starts
        /// immediately" or "starts on" message, and no time gives the "no scheduled jobs" message.
        /// </summary>
        public string GetNextImmediateSchedulerData(string sUsername)
        {
            string strSchedTime = string.Empty;
            string sSmalldate = string.Empty;
            string msgStatus = string.Empty;
            string sBackupsetname = string.Empty;
            bool bImmediately = false;
            Scheduler scheduler = new Scheduler(AppPath);
            // This local objUtil hides the shared field, so both the scheduler call and the error
            // log below use this instance built on ExePath.
            Util objUtil = new Util(AppPath, ExePath);
            try
            {
                
                scheduler.GetImmediateSchedulerData(sUsername, objUtil, IBCOMMON, ref  strSchedTime, ref  sSmalldate, ref  msgStatus, ref  sBackupsetname, ref  bImmediately);
                if (!string.IsNullOrEmpty(strSchedTime))
                {
                    try
                    {
                        strSchedTime= objUtil.GetNextScheduleTime(sUsername,objUtil, null);
                    }
                    catch
                    {
                        // The fallback converts the raw value with the invariant format to the
                        // current culture's default string. If this parse also throws, the outer
                        // catch logs the error and the method returns an empty string.
                        strSchedTime = DateTime.ParseExact(strSchedTime, "MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture).ToString();
                    }
                }


                // The immediate flag is only consulted when a time exists. With an empty time the
                // "no scheduled jobs" message wins even if bImmediately is true.
                if (!string.IsNullOrEmpty(strSchedTime))
                {
                    if (bImmediately)
                    {
                        return LocalizationUtility.GetLocalizedMessage("MSG_NXT_SCHD_JOB_START_IMDTLY");
                    }
                    else
                    {
                        return LocalizationUtility.GetLocalizedMessage("MSG_NXT_SCHD_JOB_START_ON") + " " + strSchedTime;
                    }
                }
                else
                {
                    return LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS");
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteTrayTrace("Error in SchedulerTrayHelper.GetNextImmediateSchedulerData: (" + strSchedTime + ")" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// This builds the "last backup N ago" tooltip from the LastBackupMonitor-&lt;user&gt;
        /// profile value and the user's LastBackupStatus. It returns an empty string when there is
        /// no stored value, when there are too few fields, or on error.
        /// </summary>
        public string GetLastBackup(string strUserName)
        {
            string strValue = "";
            string[] str_Value = { };
            string statusFlag = "";
            DateTime lastBackupDT;
            string showToolTip = "";

            try
            {
                showToolTip = string.Empty;
                statusFlag = string.Empty;

                // The value is stored slash-separated as month/day/year/hour/minute/second, so the
                // DateTime below takes year from field 2, month from 0, day from 1, then hour,
                // minute and second from 3, 4 and 5.
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastBackupMonitor-" + strUserName, ref strValue);
                objUtil.ReadUserServerProfile(strUserName, "LastBackupStatus", ref statusFlag);
                if (strValue.Trim() != "")
                {
                    str_Value = strValue.Split('/');
                    if (str_Value.Length >= 5)
                    {
                        lastBackupDT = new DateTime(int.Parse(Util.ConvertToType("Int32", str_Value[2])),
                                                int.Parse(Util.ConvertToType("Int32", str_Value[0])),
                                                int.Parse(Util.ConvertToType("Int32", str_Value[1])),
                                                int.Parse(Util.ConvertToType("Int32", str_Value[3])),
                                                int.Parse(Util.ConvertToType("Int32", str_Value[4])),
                                                int.Parse(Util.ConvertToType("Int32", str_Value[5])));

                        // Only the two largest non-zero units are shown. For example, a span of 1
                        // day 3 hours 20 minutes formats MSG_DAYS with 1 and MSG_HR with 3, and
                        // the minutes are dropped. A span under one second leaves backupTime
                        // empty.
                        TimeSpan ts = DateTime.Now.Subtract(lastBackupDT);
                        string backupTime = string.Empty;
                        if (ts.Days > 0)
                        {
                            backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), ts.Days.ToString());

                            if (ts.Hours > 0)
                            {
                                backupTime += " " + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_HR"), ts.Hours.ToString());
                            }
                        }
                        else if (ts.Hours > 0)
                        {
                            backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_HR"), ts.Hours.ToString());

                            if (ts.Minutes > 0)
                            {
                                backupTime += " " + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_MN"), ts.Minutes.ToString());
                            }
                        }
                        else if (ts.Minutes > 0)
                        {
                            backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_MN"), ts.Minutes.ToString());

                            if (ts.Seconds > 0)
                            {
                                backupTime += " " + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_S"), ts.Seconds.ToString());
                            }
                        }
                        else if (ts.Seconds > 0)
                        {
                            backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_S"), ts.Seconds.ToString());
                        }

                        // A status starting with "1" is treated as a successful backup. Any other
                        // value, including empty, uses the "no backup attempted" message with the
                        // same elapsed text.
                        if (statusFlag.StartsWith("1"))
                        {
                            showToolTip = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_FILES_BKPD_AGO"), backupTime);
                        }
                        else
                        {
                            //Last Attempt Backup Stopped/Failable
                            showToolTip = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_THERE_NOBKP_ATMPT"), backupTime);
                        }
                    }
                }
                return showToolTip;
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.GetLastBackup: " + ex.Message);
                return "";
            }           
        }

        /// <summary>
        /// This is called from the constructor, so the server-stopped handler is attached for the
        /// lifetime of the instance.
        /// </summary>
        private void TcpOperations()
        {
            TCPTrayClientOperations.Instance.ServerStoppedScheduleJobsEvent += new TCPTrayClientOperations.ServerStoppedScheduleJobsEventHandler(Instance_ServerStoppedScheduleJobsEvent);
        }

        /// <summary>
        /// When the server stops scheduled jobs, this writes "3" into the scheduler term file under
        /// LOCALPATH. If a profile user name exists, it also writes "3" into that user's backup,
        /// local-backup and restore term files. It then records abort reason "31" for the four
        /// operation kinds.
        /// </summary>
        void Instance_ServerStoppedScheduleJobsEvent()
        {
            try
            {
                objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);

                string sUsername = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                if (!string.IsNullOrEmpty(sUsername))
                {
                    // File names embed the raw profile user name. For example, user u1 gives
                    // backup_term_u1.txt, Localbackup_term_u1.txt and restore_term_u1.txt.
                    string sBackupTermFile = "backup_term_" + sUsername + ".txt";
                    string sLocalTermFile = "Localbackup_term_" + sUsername + ".txt";
                    string sRestoreTermFile = "restore_term_" + sUsername + ".txt";

                    objUtil.WriteintoUTF8file(LOCALPATH, sBackupTermFile, "3", true);
                    objUtil.WriteintoUTF8file(LOCALPATH, sLocalTermFile, "3", true);
                    objUtil.WriteintoUTF8file(LOCALPATH, sRestoreTermFile, "3", true);
                }

                objUtil.WriteAbortReason("backup", "31");
                objUtil.WriteAbortReason("schbackup", "31");
                objUtil.WriteAbortReason("restore", "31");
                objUtil.WriteAbortReason("schrestore", "31");
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.Instance_ServerStoppedScheduleJobsEvent: " + ex.Message);
            }
        }

        /// <summary>
        /// This handles one progress message. Contents must hold "&lt;type&gt;::&lt;data&gt;". The
        /// type is stored in optype and the data in strData before anything else, so even
        /// interactive backup messages update the optype that PauseResumeScheduledJobs later reads.
        /// Only non-Backup and non-LocalBackup messages go on to update the pause enable flag,
        /// UserList, SCHJOBSTARTED and the tooltip or percentage.
        /// </summary>
        void BackupProgressResponseReceived(object sender, ProgressResponse response)
        {
            try
            {
                #region Load From UserProfile File
                
                string sUserName = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                #endregion

                

                // If there is no "::", split has one element and split[1] throws, and the outer
                // catch logs the error. A non-numeric prefix makes short.Parse throw the same way.
                string[] split = response.Contents.Split(new string[] { "::" }, StringSplitOptions.None);
                optype = short.Parse(split[0]);
                // This writes the static strData, which is shared by every instance of the class.
                strData = split[1];
                Parser parser = new Parser();
                AttributeDetails attDetails = new AttributeDetails();

                // Interactive backups only set InteractiveRunning to "1", which
                // ShowHideSchedulerMenuItems uses to enable Show Progress when no scheduled job is
                // running. They return before the schedule-specific handling.
                if (response.OpType == OpType.Backup || response.OpType == OpType.LocalBackup) //LocalBackup, Backup 
                {
                    AddToIniParams("InteractiveRunning", "1");
                    return;
                }

                try
                {
                    parser.XMLParser(strData, ref attDetails, optype);
                    // The same numeric prefix is parsed again as a ProgressType name or number. If
                    // that fails, only the inner catch runs, so optype and strData keep the values
                    // already set.
                    ProgressType progType = (ProgressType)Enum.Parse(typeof(ProgressType), split[0]);

                    if (progType == ProgressType.ServerBackup_Progress || progType == ProgressType.MSOutlookBackupProgress || progType == ProgressType.MySqlDatabaseBackupProgress)
                    {
                        string sBkpName = attDetails.fBackUpsetName;
                        // Set names containing any of these markers count as standard sets, so
                        // Pause is enabled. Any other name counts as an advanced set, and Pause is
                        // disabled.
                        if (sBkpName.Contains("Default BackupSet_") || sBkpName.Contains("LocalBackupSet_") || sBkpName.Contains("IDMachineBkset") || sBkpName.Contains("MappedDriveBackupSet_Online_") || (sBkpName.Contains("ExpressBackupSet_") && !string.IsNullOrEmpty(sBkpName)))
                        {
                            isAdanceBackup = false;
                            TrayViewModelService.Instance.UpdateSchPauseEnable = true;
                        }
                        else
                        {
                            isAdanceBackup = true;
                            TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                        }
                    }

                    // A user is added at most once. If the message carries a ClientID, it must
                    // also match the profile user, and the GUI executable must not be running.
                    // Messages without a ClientID add any non-empty user name.
                    if (!UserList.Contains(attDetails.fUserName) && !string.IsNullOrEmpty(attDetails.fUserName))
                    {
                        if (!string.IsNullOrEmpty(response.ClientID) && attDetails.fUserName == sUserName && !Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, false))
                        {
                            UserList.Add(attDetails.fUserName);
                        }
                        else if (string.IsNullOrEmpty(response.ClientID))
                        {
                            UserList.Add(attDetails.fUserName);
                        }
                    }
                    if (optype == 1 || optype == 2 || optype == 5 || optype == 16 || optype == 18) //backup, Local backup
                    {
                        // IsLocalScheduleBackup is reset on every matching message and is true
                        // only for type 5. PauseResumeScheduledJobs reads it when optype is 15.
                        IsLocalScheduleBackup = false;

                        if (optype == 5)//Local backup
                        {
                            IsLocalScheduleBackup = true;
                        }

                        // A "stop" payload, compared case-insensitively, ends the scheduled run.
                        // It clears the tooltip and sets SCHJOBSTARTED to "0", which
                        // CheckforSchduleBackupStatus reads before the XML file.
                        if (strData.ToLowerInvariant().Equals("stop"))
                        {
                            TrayViewModelService.Instance.UpdateTrayToolTip = string.Empty;
                            IniParams["SCHJOBSTARTED"] = "0";
                            attDetails.fBkupstart = string.Empty;
                            return;
                        }
                        else
                        {
                            // Any other payload marks the job as running. fBkupstart "0" with a
                            // file name pushes the total percentage, "1" shows the file name as
                            // the tooltip, and anything else clears the tooltip.
                            IniParams["SCHJOBSTARTED"] = "1";
                            if (attDetails.fBkupstart == "0" && attDetails.fName != null && attDetails.fName != "")
                            {
                                TrayViewModelService.Instance.ScheduleBackupPercentage = attDetails.fTotpercentage;
                            }
                            else if (attDetails.fBkupstart == "1")
                            {
                                TrayViewModelService.Instance.UpdateTrayToolTip = attDetails.fName;
                            }
                            else
                            {
                                TrayViewModelService.Instance.UpdateTrayToolTip = string.Empty;
                            }
                        }
                    }
                    Thread.Sleep(1);
                }
                catch (Exception Ex)
                {
                    objUtil.Write_TrayTrace("Error in Inner try block SchedulerTrayHelper.BackupProgressResponseReceived: " + Ex.Message);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in Outer try block SchedulerTrayHelper.BackupProgressResponseReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// This resets the schedule data status to "0" and writes "3" into the scheduler backup and
        /// restore term files under AppPath. Unlike the server-stopped handler, it does not touch
        /// per-user files or abort reasons.
        /// </summary>
        internal void StopScheduledJobs()
        {
            try
            {
                objUtil.ChangeSchFileData("0", "");
                objUtil.WriteintoUTF8file(AppPath, SCH_TERM_FILE, "3", true);
                objUtil.WriteintoUTF8file(AppPath, SCH_RESTORE_TERM_FILE, "3", true);
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.StopScheduledJobs: " + ex.Message);
            }
        }

        /// <summary>
        /// This recomputes the enabled and visible flags of the scheduler tray menu from the
        /// running status, pause flag, disable-all flag, saved credentials, remote-manage setting
        /// and schedule file. The strsch argument is overwritten by the PAUSEBACKUP_SCH profile
        /// value in either branch, and that value is returned. Nothing here catches exceptions.
        /// </summary>
        public string ShowHideSchedulerMenuItems(string strsch)
        {
            string sExeName = string.Empty;

            if (AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
            {
                sExeName = AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
            }

            // This call can also rewrite the schedule file when status "2" has timed out, and it
            // replaces the shared objUtil.
            if (CheckforSchduleBackupStatus())
            {
                TrayViewModelService.Instance.UpdateScheduledStatus = true;

                // For standard sets, Pause is enabled only while Resume is not. For advanced sets,
                // Resume is turned off and Pause keeps its current value.
                if (!isAdanceBackup)
                {
                    if (TrayViewModelService.Instance.UpdateSchResumeEnable)
                    {
                        TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                    }
                    else
                    {
                        TrayViewModelService.Instance.UpdateSchPauseEnable = true;
                    }
                }
                else
                {
                    if (TrayViewModelService.Instance.UpdateSchResumeEnable)
                    {
                        TrayViewModelService.Instance.UpdateSchResumeEnable = false;
                    }
                }

                // Show Progress is offered only while the GUI executable is not running for the
                // current profile.
                if (!Util.IsExeRunning(sExeName, Util.GetCurrentProfilename()))
                {
                    TrayViewModelService.Instance.UpdateShowProgressEnable = true;
                }
                else
                {
                    TrayViewModelService.Instance.UpdateShowProgressEnable = false;
                }

                // PAUSEBACKUP_SCH "1" means the running job is paused. The Pause item is then
                // hidden, and its enable flag again mirrors the inverse of Resume.
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strsch);
                if (strsch == "1")
                {
                    TrayViewModelService.Instance.UpdateScheduledPauseVisible = false;
                    if (TrayViewModelService.Instance.UpdateSchResumeEnable)
                    {
                        TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                    }
                    else
                    {
                        TrayViewModelService.Instance.UpdateSchPauseEnable = true;
                    }
                }
                else
                {
                    TrayViewModelService.Instance.UpdateScheduledPauseVisible = true;
                }
            }
            else
            {
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strsch);
                if (strsch == "1")
                {
                    TrayViewModelService.Instance.UpdateScheduledPauseVisible = false;
                }

                TrayViewModelService.Instance.UpdateScheduledPauseVisible = true;
                TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                TrayViewModelService.Instance.UpdateScheduledStatus = false;
                // When no scheduled job runs, Show Progress depends on an interactive backup
                // having been flagged by the progress handler and on the GUI executable not
                // running.
                if (IniParams.ContainsKey("InteractiveRunning") && IniParams["InteractiveRunning"] == "1" && !Util.IsExeRunning(sExeName, Util.GetCurrentProfilename()))
                {
                    TrayViewModelService.Instance.UpdateShowProgressEnable = true;
                }
                else
                {
                    TrayViewModelService.Instance.UpdateShowProgressEnable = false;
                }

            }
            // This local strData hides the static field of the same name, so the progress data is
            // not changed here. The next read reuses the variable, and it is cleared before the
            // schedule file is read.
            string strData = string.Empty;
            objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref strData);
            // Disable-all "1" hides the disable item and the manage-all item. Any other value
            // shows both, although the schedule-file check below can still clear manage-all.
            if (strData.Trim() == "1")
            {
                TrayViewModelService.Instance.UpdateDisableAllSchIsVisible = false;
                TrayViewModelService.Instance.UpdateManageAllSchJobs = false;
            }
            else
            {
                TrayViewModelService.Instance.UpdateDisableAllSchIsVisible = true;
                TrayViewModelService.Instance.UpdateManageAllSchJobs = true;
            }

            objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref strData);


            //-----Online backup
            string strUsername, strPass;
            strUsername = "";
            strPass = "";
            // The password is read from <user>.txt in the user's folder and decrypted. With no
            // user name, the password stays empty.
            objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUsername);
            if (strUsername != "")
            {
                objUtil.Read_File(AppPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", strUsername.Trim() + ".txt", ref strPass);
                strPass = GarviNix.Utility.Util.DecryptPwd(strPass);
            }
            // Missing credentials disable the status and disable-all items and skip the web-access
            // logic.
            if (strUsername == "" || strPass == "")
            {
                TrayViewModelService.Instance.UpdateStatusEnabled = false;
                TrayViewModelService.Instance.UpdateIsDisableAllSchEnabled = false;
            }
            else
            {
                // Web access is recomputed only when one of its items is currently set. An empty
                // RemoteManage value counts as "1", which offers Disable. Any other value offers
                // Enable, and bIsRSyncUser turns both off.
                if (TrayViewModelService.Instance.UpdateEnableWebAccess || TrayViewModelService.Instance.UpdateDisableWebAccess)
                {
                    string resetdefault = "";
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", ref resetdefault);
                    if (string.IsNullOrEmpty(resetdefault) || resetdefault.Trim() == "1")
                    {
                        if (!bIsRSyncUser)
                        {
                            TrayViewModelService.Instance.UpdateEnableWebAccess = false;
                            TrayViewModelService.Instance.UpdateDisableWebAccess = true;

                        }
                        else
                        {
                            TrayViewModelService.Instance.UpdateEnableWebAccess = false;
                            TrayViewModelService.Instance.UpdateDisableWebAccess = false;
                        }
                    }
                    else
                    {
                        if (!bIsRSyncUser)
                        {
                            TrayViewModelService.Instance.UpdateEnableWebAccess = true;
                            TrayViewModelService.Instance.UpdateDisableWebAccess = false;
                        }
                        else
                        {
                            TrayViewModelService.Instance.UpdateEnableWebAccess = false;
                            TrayViewModelService.Instance.UpdateDisableWebAccess = false;
                        }

                    }
                }
                TrayViewModelService.Instance.UpdateStatusEnabled = true;
            }
            strData = "";
            // Read_File reports whether the file was read. Content of 10 characters or fewer
            // disables the scheduler item. Longer content enables it and sets manage-all by
            // whether "bksetname=" appears, compared case-insensitively.
            if (objUtil.Read_File(AppPath + IBCOMMON + "\\", SCHDATAFILE, ref strData))//ScheduleFileName
            {
                TrayViewModelService.Instance.UdateSchedulerEnabled = true;

                if (strData.Length > 10)
                {
                    if (strData.ToLowerInvariant().Contains("bksetname="))
                    {
                        TrayViewModelService.Instance.UpdateManageAllSchJobs = true;
                    }
                    else
                    {
                        TrayViewModelService.Instance.UpdateManageAllSchJobs = false;
                    }
                }
                else
                {
                    TrayViewModelService.Instance.UdateSchedulerEnabled = false;
                }

            }
            else
            {
                TrayViewModelService.Instance.UdateSchedulerEnabled = false;
            }


            return strsch;
        }

        #endregion

        /// <summary>
        /// This toggles pause. If the Pause item is visible and enabled, it pauses: it writes
        /// PAUSEBACKUP_SCH "1", caches PauseStatus, sends OnlineSchedulePause and then sends a
        /// PauseCommand. Otherwise it resumes, clearing PAUSEBACKUP_SCH and the user's PAUSEBACKUP.
        /// The PauseCommand type comes from the optype stored by the last progress message.
        /// </summary>
        internal void PauseResumeScheduledJobs()
        {
            try
            {
                string sUsername = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                if (TrayViewModelService.Instance.UpdateScheduledPauseVisible && TrayViewModelService.Instance.UpdateSchPauseEnable)
                {
                    TrayViewModelService.Instance.UpdateSchResumeEnable = true;
                    TrayViewModelService.Instance.UpdateSchPauseEnable = false;
                    TrayViewModelService.Instance.UpdateScheduledPauseVisible = false;
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");
                    AddToIniParams("PauseStatus", "1");
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.OnlineSchedulePause, "1") { IsProfileSpecific = false });
                    // The rule is the same in both branches. Type 5 sends local settings, and type
                    // 15 uses IsLocalScheduleBackup from the last progress message. Any other
                    // value, including the initial 0, sends online settings.
                    if (optype == 5)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.LocalSchSettings, sUsername, "1"));
                    }
                    else if (optype == 15)
                    {
                        if (IsLocalScheduleBackup)
                        {
                            TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.LocalSchSettings, sUsername, "1"));
                        }
                        else
                        {
                            TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.OnlineSchSettings, sUsername, "1"));
                        }
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.OnlineSchSettings, sUsername, "1"));
                    }
                }
                else
                {
                    TrayViewModelService.Instance.UpdateSchPauseEnable = true;
                    TrayViewModelService.Instance.UpdateSchResumeEnable = false;
                    TrayViewModelService.Instance.UpdateScheduledPauseVisible = true;
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    // The per-user path uses the profile user name read above, so an empty name
                    // writes under the common folder's root.
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                    AddToIniParams("PauseStatus", "0");
                    if (optype == 5)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.LocalSchSettings, sUsername, "0"));
                    }
                    else if (optype == 15)
                    {
                        if (IsLocalScheduleBackup)
                        {
                            TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.LocalSchSettings, sUsername, "0"));
                        }
                        else
                        {
                            TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.OnlineSchSettings, sUsername, "0"));
                        }
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.OnlineSchSettings, sUsername, "0"));
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.PauseResumeScheduledJobs: " + ex.Message);
            }
        }
        #region Public properties

        /// <summary>
        /// These public mirrors of bNoSchEvent and bEmptySch are assigned by LoadIniDetails, and
        /// CheckForEmptySchedule updates GetbEmptySch.
        /// </summary>
        public bool GetbNoSchEvent { get; set; }


        public bool GetbEmptySch { get; set; }
        #endregion
        bool bNoSchEvent;
        bool bEmptySch;
        bool bIsRSyncUser;
        bool IsLocalScheduleBackup;
        /// <summary>
        /// This holds the op-type prefix of the last progress message. It starts at 0 until a
        /// message arrives.
        /// </summary>
        int optype;
        /// <summary>
        /// This static field is shared across instances and holds the data part of the last
        /// progress message.
        /// </summary>
        public static string strData = "";

        /// <summary>
        /// This refreshes the fields that SetSchedulerTime reads, so call it before
        /// SetSchedulerTime. A failure only logs, and the fields keep their previous values.
        /// </summary>
        public void GetImmediateSchedulerData(string sUsername)
        {
            string strSchedTime = string.Empty;
            bool bImmediately = false;
            Scheduler scheduler = new Scheduler(AppPath);
            Util objUtil = new Util(AppPath, FILEPATHNAME);
            try
            {
                // The four ref arguments are instance fields, not locals, which is why the results
                // outlive this call. strSchedTime stays empty and appears empty in the log.
                scheduler.GetImmediateSchedulerData(sUsername, objUtil, IBCOMMON, ref  sSchedulerDateTime, ref  sSmallDate, ref  sBackupsetname, ref  sDesktopName, ref  bImmediately);
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.GetNextImmediateSchedulerData: (" + strSchedTime + ")" + ex.Message);
            }
        }

        /// <summary>
        /// This produces the next-schedule notification text and sets the view model's sync
        /// caption. The caption is chosen first from the set name. The text is then chosen from
        /// sSchedulerDateTime and sSmallDate, and a running scheduled job overrides it with
        /// progress or paused text. The out value is assigned on every path, and it is empty on
        /// error.
        /// </summary>
        public void SetSchedulerTime(string UserProfile, DesktopNotifyViewModel vm, out string strNextTransferTime)
        {
            string fnTime = string.Empty;
            string NxtBackup = "";
            string opTypeString = string.Empty;
            try
            {
                Scheduler sch = new Scheduler(AppPath);
                // A restore item set is detected by a case-insensitive name match. Every other
                // name, including empty, is treated as a backup.
                if (sBackupsetname.ToLowerInvariant() == "Restore ItemSet".ToLowerInvariant())
                {
                    opTypeString = LocalizationUtility.GetLocalizedMessage("MSG_OPTIT_REST");
                    SetSyncCaption(LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_LOC"), vm);
                }
                else
                {
                    opTypeString = LocalizationUtility.GetLocalizedMessage("MSG_OPTIT_BKP");
                    SetSyncCaption(LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_ACC"), vm);
                    string bkpsetName = string.Empty;
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref  bkpsetName);
                    if (!string.IsNullOrEmpty(bkpsetName))
                    {
                        // A last scheduled set of NAS type, or whose name ends in "[local]"
                        // compared case-insensitively, replaces the account caption with the
                        // device caption.
                        if (objUtil.GetBackupsetType(bkpsetName, UserProfile) == BackupSetType.NAS || bkpsetName.ToLowerInvariant().EndsWith("[local]"))
                        {
                            SetSyncCaption(LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_DEVC"), vm);
                        }
                    }
                }
                // A date is shown only when the scheduler text and profile are non-empty and
                // sSmallDate is neither of the two listed values. A sSmallDate shorter than 12
                // characters passes this test but sets no text, so NxtBackup stays empty unless a
                // running job overrides it.
                if (sSchedulerDateTime != "" && sSmallDate != "000000010000" && sSmallDate != "000000000000" && UserProfile != "")
                {
                    if (sSmallDate.Length >= 12)
                {
                            try
                            {
                                string shortTimePattenrn = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern;
                                bool is12HourTimeFormat = true;
                                // The UI culture's short time pattern picks the clock style. A
                                // pattern starting with lowercase "h" is treated as a 12-hour
                                // clock.
                                if (shortTimePattenrn.StartsWith("h"))
                                {
                                    is12HourTimeFormat = true;
                                }
                                else
                                {
                                    is12HourTimeFormat = false;
                                }
                                // The split keeps at most two parts, date and the rest. Text
                                // without a space leaves vals[1] out of range, so the catch below
                                // uses the raw scheduler text.
                                string[] vals = sSchedulerDateTime.Split(new char[] { ' ' }, 2);
                                string date = vals[0];
                                string time = vals[1];
                                if (is12HourTimeFormat)
                                {
                                    string ap = "AM";
                                    if (!time.Contains("AM") && !time.Contains("PM"))
                                    {
                                        // A 24-hour time is converted to the 12-hour form. For
                                        // example, "14:30:00" gives hr = 14, then 2 with "PM", so
                                        // the time becomes "02:30 PM". "09:05:00" gives "09:05
                                        // AM".
                                        string[] tmarr = time.Split(':');
                                        int hr = Convert.ToInt32(tmarr[0]);
                                        if (hr > 12 && hr != 24)
                                        {
                                            hr = hr - 12;
                                            ap = "PM";
                                        }
                                        else if (hr == 24)
                                        {
                                            hr = 0;
                                            ap = "PM";
                                        }
                                        if (hr.ToString().Length == 1)
                                        {
                             time = "0" + hr.ToString() + ":" + tmarr[1] + " " + ap;
                                        }
                                        else
                                        {
                                            time = hr.ToString() + ":" + tmarr[1] + " " + ap;
                                        }
                                    }
                                }
                                else
                                {
                                    // Times that already carry AM or PM are moved to a 24-hour
                                    // hour value. For example, an hour of 12 with AM becomes 0 and
                                    // is zero-padded to "00".
                                    if (time.Contains("AM") || time.Contains("PM"))
                                    {
                                        string[] tmarr = time.Split(':');
                                        int hr = Convert.ToInt32(tmarr[0]);
                                        if (time.Contains("PM") && hr != 12)
                                        {
                                            hr = hr + 12;
                                        }
                                        else if (time.Contains("AM") && hr == 12)
                                        {
                                            hr = 0;
                                        }
                                        if (hr.ToString().Length == 1)
                                        {
                                            time = "0" + hr.ToString() + ":" + tmarr[1];
                                        }
                                        else
                                        {
                                            time = hr.ToString() + ":" + tmarr[1];
                                        }
                                    }
                                }
                                try
                                {
                                    // The reformatted date and time above are used only when this
                                    // exact parse fails. On success the text comes from the
                                    // current culture's short date-and-time "g" format.
                                    fnTime = DateTime.ParseExact(sSchedulerDateTime, "MM-dd-yyyy H:mm:ss", CultureInfo.CurrentCulture).ToString("g");
                                }
                                catch
                                {
                                    fnTime = date + " " + time;
                                }
                                NxtBackup = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCHED"),
                                                 opTypeString,
                                                 LocalizationUtility.GetLocalizedMessage("MSG_START_ON"),
                                                 fnTime);
                            }
                            catch (Exception)
                            {
                                // Any failure while reformatting still yields a message, using the
                                // raw scheduler text.
                                NxtBackup = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCHED"),
                                             opTypeString,
                                             LocalizationUtility.GetLocalizedMessage("MSG_START_ON"),
                                             sSchedulerDateTime);
                            }
                }
                }
                else if (sSmallDate == "000000010000")
                {
                    // This exact sSmallDate value selects the "operation starts immediately" text,
                    // built around opTypeString.
                    NxtBackup = LocalizationUtility.GetLocalizedMessage("MSG_NEXT") + opTypeString + LocalizationUtility.GetLocalizedMessage("MSG_OP_START_IMDTLY");
                }
                else
                {
                    NxtBackup = LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS_NOTIFICATION");
                }

                // A running scheduled job replaces whatever text was built above. PAUSEBACKUP_SCH
                // "1", read from the profile under LOCALPATH, selects the paused text instead.
                // Read errors keep the progress text.
                if (CheckforSchduleBackupStatus())
                {
                    try
                    {
                        NxtBackup = LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");
                        string sPause = string.Empty;
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPause);
                        if (sPause == "1")
                        {
                            NxtBackup = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                strNextTransferTime = NxtBackup;
            }
            catch (Exception ex)
            {
                strNextTransferTime = string.Empty;
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.SetSchedulerTime: " + ex.Message);
            }
        }
        /// <summary>
        /// This sets the caption on the given view model. A failure such as a null view model is
        /// only logged.
        /// </summary>
        internal void SetSyncCaption(string sSyncCaption, DesktopNotifyViewModel viewModel)
        {
            try
            {
                viewModel.FilesAlreadyPresentInAccount = sSyncCaption;
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SetSyncCaption: " + ex.Message);
            }
        }

        /// <summary>
        /// This seeds IniParams and the two public flags from disk at startup. It caches the XML
        /// status as SCHJOBSTARTED, the disable-all flag and the pause flag, asks the service about
        /// remote-manage and rsync for the user, and derives ScheduleEmpty from the schedule file.
        /// Empty values are not cached, so missing keys keep the file fallbacks in other methods.
        /// </summary>
        internal void LoadIniDetails(string sUserName)
        {
            try
            {
                string val = "";
                string val2 = "";
                string val3 = "";
                string strData = "";
                val = objUtil.CustomXMLReadTagValue(AppPath + "\\" + IBCOMMON + "\\", SCHDATAFILE, "status");
                if (!string.IsNullOrEmpty(val))
                {
                    AddToIniParams("SCHJOBSTARTED", val);
                }
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref val2);
                if (!string.IsNullOrEmpty(val2))
                {
                    AddToIniParams("DisableAllSchdulers", val2);
                    // Only when the profile value is non-empty are bNoSchEvent and GetbNoSchEvent
                    // set, with true for "1" and false for anything else.
                    if (val2 == "1")
                    {
                        bNoSchEvent = true;
                    }
                    else
                    {
                        bNoSchEvent = false;
                    }
                    GetbNoSchEvent = bNoSchEvent;
                }

                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref val3);

                if (!string.IsNullOrEmpty(val3))
                {
                    AddToIniParams("PauseStatus", val3);
                }

                // These requests are sent only for a non-empty user name. Their replies are
                // handled outside this method.
                if (!string.IsNullOrEmpty(sUserName))
                {
                    TCPTrayClientOperations.Instance.SendMessage(new TCPCommand(Commands.IsAppRemoteManage, sUserName));
                    TCPTrayClientOperations.Instance.SendMessage(new TCPCommand(Commands.IsRsyncUser, sUserName));
                }

                if (File.Exists(AppPath + IBCOMMON + "\\" + SCHDATAFILE))
                {
                    objUtil.Read_File(AppPath + IBCOMMON + "\\", SCHDATAFILE, ref strData);
                    if (strData.Trim() != "")
                    {
                        // Each non-empty line overwrites ScheduleEmpty, so the last non-empty line
                        // decides it. For example, a valid line followed by one missing its set
                        // name gives "1". A "\r" left by CRLF endings counts as non-empty and is
                        // parsed too.
                        string[] strarr = strData.Split('\n');
                        if (strarr.Length != 0)
                        {
                            for (int i = 0; i < strarr.Length; i++)
                            {
                                if (strarr[i] != "")
                                {
                                    GarviNix.Utility.GlobalType.Scheduledval sSchVal = new GarviNix.Utility.GlobalType.Scheduledval();
                                    objUtil.LoadToSchedulerStruct(strarr[i], ref sSchVal);
                                    // A line counts as a real schedule only if the set name, user
                                    // name and day all parsed as non-empty.
                                    if (!string.IsNullOrEmpty(sSchVal.BackupsetName) && !string.IsNullOrEmpty(sSchVal.username) && !string.IsNullOrEmpty(sSchVal.ScheduledForDay))
                                    {
                                        AddToIniParams("ScheduleEmpty", "0");
                                        bEmptySch = false;
                                    }
                                    else
                                    {
                                        AddToIniParams("ScheduleEmpty", "1");
                                        bEmptySch = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        AddToIniParams("ScheduleEmpty", "1");
                        bEmptySch = true;
                    }
                }
                else
                {
                    AddToIniParams("ScheduleEmpty", "1");
                    bEmptySch = true;
                }
                GetbEmptySch = bEmptySch;
            }
            catch (Exception ex)
            {
                objUtil.Write_TrayTrace("Error in SchedulerTrayHelper.LoadIniDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// This applies a ScheduleEmpty value pushed by the service, but only after LoadIniDetails
        /// or another caller has created the key, and only when the value differs. For example,
        /// cached "0" and contents "1" store "1", set GetbEmptySch and raise the backup
        /// notification. A change to "0" raises nothing.
        /// </summary>
        internal void CheckForEmptySchedule(TCPCommand tCPCommand)
        {
            if (IniParams.ContainsKey("ScheduleEmpty"))
            {
                if (IniParams["ScheduleEmpty"] != tCPCommand.Contents)
                {
                    AddToIniParams("ScheduleEmpty", tCPCommand.Contents);
                    if (tCPCommand.Contents == "1")
                    {                        
                        GetbEmptySch = true;
                        TrayViewModelService.Instance.RaiseBackupNotificationEvent();
                    }
                    else
                    {                        
                        GetbEmptySch = false;
                    }
                }
            }
        }
    }
}
