/*
 * Turns progress messages from the backup service into UI updates for online, local and network
 * backups, restores, disk-image and SQL jobs, and bandwidth throttling. It runs on the UI thread
 * and splits the "type::path" payload. For progress types that carry a progress file, it loads
 * that file into an AttributeDetails through m_XmlParser. It then works out the backup destination
 * from the backup-set name and progress type and stores it in the shared bkptype field. Next it
 * starts the matching elapsed timer and stopwatch, seeded from the "h:m:s" elapsed text. Later
 * blocks show or hide progress panels, set running and scheduled flags, read pause settings from
 * profile files, and push values to the controls and the taskbar.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Backup.Controls;
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using UserControls.Utility;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        /// <summary>
        /// Called once for each progress message. It may arrive on a non-UI thread, so it first
        /// re-enters itself through Invoke; only the UI-thread pass does any work. Much of its
        /// state lives in form fields (bkptype, TempDiskImageType, bSchBackupIsRunning, nPrgCnt,
        /// the running and panel flags), so each message builds on what earlier messages left
        /// behind.
        /// </summary>
        private void BackupRestoreStatusChanged(ProgressResponse response)
        {
            // Every failure below is caught by the single handler at the end. This includes a
            // payload without "::", a non-numeric type, or elapsed text that is not "h:m:s". In
            // that case the message is abandoned partway, and any UI changes already made stay in
            // place.
            try
            {
                // Control members may only be touched on the thread that created the form, so a
                // call from the network thread must be marshalled.
                if (InvokeRequired)
                {
                    // Invoke runs the delegate synchronously on the UI thread, so the caller
                    // blocks until that pass finishes. In the re-entered call InvokeRequired is
                    // false, so it takes the else branch.
                    Invoke(new DataReceivedHandler(BackupRestoreStatusChanged), new object[] { response });
                }
                else
                {
                    // On this branch the code is already on the UI thread, so the context captured
                    // into the uicontext field is the form's own context.
                    uicontext = SynchronizationContext.Current;
                    // Holds the numeric prefix of the payload. Later tests compare it with 5 and 1
                    // to pick local or online when the set name alone does not decide.
                    short type = 0;
                    // Becomes true when the backup-set name starts with one of the special-set
                    // prefixes listed below. Those sets are then classified the same way as the
                    // default set.
                    bool bisSqlorExchange = false;
                    String backupset = string.Empty;
                    // This object is only filled when the parser runs. For progress types outside
                    // the five parsed below, its fields keep whatever the AttributeDetails
                    // constructor gives them.
                    AttributeDetails xmlobj = new AttributeDetails();
                    // This is the only place in this method that sets the flag to true before
                    // classification. The backup branch further down assigns it again from the op
                    // type.
                    if (response.OpType == OpType.BACKUP)
                        bSchBackupIsRunning = true;

                    // Contents has the form "<number>::<second part>". For example, "5::stop"
                    // splits into ["5", "stop"], which gives type 5 and filepath "stop".
                    String data = response.Contents;
                    GlobalOperation gp = new GlobalOperation();
                    Util utilobj = new Util(gp.sAppPath, gp.sEXEPath);
                    // StringSplitOptions.None keeps empty pieces. A payload with no "::" gives a
                    // one-element array, so datSplit[1] throws and the handler at the end catches
                    // it.
                    string[] datSplit = data.Split(new string[] { "::" }, StringSplitOptions.None);
                    // short.Parse throws on non-numeric text. Enum.Parse on the next line accepts
                    // the same numeric string and maps it to the enum member with that value, so
                    // type and protype always describe the same number.
                    type = short.Parse(datSplit[0]);
                    GarviNix.TCP.ProgressType protype = (GarviNix.TCP.ProgressType)Enum.Parse(typeof(GarviNix.TCP.ProgressType), datSplit[0]);
                    // Only these progress types set gp.OpType before gp is passed to the parser.
                    // Any other type leaves OpType at its constructor value.
                    if (protype == GarviNix.TCP.ProgressType.RESTORE)
                        gp.OpType = "Restore";
                    else if (protype == GarviNix.TCP.ProgressType.BACKUP || protype == GarviNix.TCP.ProgressType.LOCALBACKUP)
                        gp.OpType = "Backup";
                    else if (protype == GarviNix.TCP.ProgressType.DISKIMAGE)
                        gp.OpType = "DiskImage";
                    else if (protype == GarviNix.TCP.ProgressType.SQLBACKUP)
                        gp.OpType = "SQLBackup";
                    // The second part is used in three ways: as a progress-file path, as the
                    // literal "stop" (which later suppresses progress and label updates), or for
                    // BANDWIDTH as a percentage string.
                    string filepath = datSplit[1];
                    // The parser runs only for the five operation types. BANDWIDTH messages skip
                    // it, because their second part is a number, not a file.
                    if (protype == GarviNix.TCP.ProgressType.RESTORE || protype == GarviNix.TCP.ProgressType.BACKUP || protype == GarviNix.TCP.ProgressType.LOCALBACKUP || protype == GarviNix.TCP.ProgressType.DISKIMAGE || protype == GarviNix.TCP.ProgressType.SQLBACKUP)
                    {
                        // XMLParser fills xmlobj through the ref argument. Every later decision
                        // reads its fields: set name, description, elapsed time, percentage and
                        // user name.
                        m_XmlParser.XMLParser(gp, filepath, ref xmlobj);
                    }

                    // The set name drives the destination classification below and the
                    // special-case checks for image and SQL sets.
                    backupset = xmlobj.fBackUpsetName;

                    // Both checks are substring tests, so one name could match both. Each match
                    // only turns off the advanced mode of its own control.
                    if (backupset.Contains("Default BackupSet_"))
                    {
                        OnlineBackupControl.IsAdvancedBackup(false);
                    }

                    if (backupset.Contains("LocalBackupSet_"))
                    {
                        LocalBackupControl.IsAdvancedLocalBackup(false);
                    }

                    // An empty name never overwrites the remembered set name, so a message without
                    // one keeps the name from the last message that had one.
                    if (!string.IsNullOrEmpty(backupset))
                    {
                        CurrentProgressForBkpsetName = backupset;
                    }

                    // Every test is a prefix match against a shared constant. A single match is
                    // enough to treat the set like the default set when the destination is chosen.
                    if (backupset.StartsWith(GarviNix.Utility.Constants.SQL_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.EXCH_BRICK_BKPSET_FOLDER) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.ORACLE_BKPSET_NAME) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.HYPERV_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.EXCH_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.SHP_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.SYSST_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.VMWARE_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.OFFICE365_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.DISKIMG_BKPSET) ||
                        backupset.StartsWith(GarviNix.Utility.Constants.DISKIMG_BKPSET_HDD))
                    {
                        bisSqlorExchange = true;
                    }



                    // The branches are tried in order and the first match wins. For example,
                    // "LocalBackupSet_2" becomes LOCAL_DRIVE even when type is 1. A name such as
                    // "Docs [Local]" also becomes LOCAL_DRIVE, because the suffix test lower-cases
                    // the name first. If nothing matches, bkptype keeps the value an earlier
                    // message gave it, since it is a field.
                    if (backupset.StartsWith("MappedDriveBackupSet"))
                    {
                        bkptype = BackupType.NETWORK_DRIVE;
                    }
                    else if (backupset.StartsWith("LocalBackupSet_") || backupset.ToLowerInvariant().EndsWith("[local]"))
                    {
                        bkptype = BackupType.LOCAL_DRIVE;
                    }
                    else if (backupset.StartsWith(DEFAULT_BKPSET) | bisSqlorExchange)
                    {
                        // For the default and special sets, the destination follows the numeric
                        // prefix. Type 5 picks local and any other value picks online.
                        if (type == 5)
                            bkptype = BackupType.LOCAL_DRIVE;
                        else
                            bkptype = BackupType.ONLINE_BACKUP;
                    }
                    else if (response.OpType == OpType.BACKUP && protype == GarviNix.TCP.ProgressType.BACKUP && UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        // Sets matching none of the name rules still count as online when a BACKUP
                        // op type arrives with a BACKUP progress type and the user-details
                        // application check here holds.
                        bkptype = BackupType.ONLINE_BACKUP;

                    }
                    else if (type == 5)
                    {
                        // These last two branches fall back on the numeric prefix alone. Any other
                        // prefix leaves bkptype unchanged.
                        bkptype = BackupType.LOCAL_DRIVE;
                    }
                    else if (type == 1)
                    {
                        bkptype = BackupType.ONLINE_BACKUP;
                    }

                    // The online elapsed clock starts only for online backups that are not
                    // restores and not "stop" messages. It also stays off for the disk-image and
                    // SQL op types and descriptions, because those are timed by the dedicated
                    // blocks further down.
                    if (bkptype == BackupType.ONLINE_BACKUP && protype != GarviNix.TCP.ProgressType.RESTORE && !xmlobj.fDesc.Contains("MSG_ADV_SQL_BKPPROG") && !xmlobj.fDesc.Contains("Disk Image local backup is in progress") && response.OpType != OpType.DISKIMAGE_BACKUP && response.OpType != OpType.SQLSERVERONLINEBACKUP && response.OpType != OpType.EXCHANGE_ONLINE_BACKUP && filepath != "stop")
                    {
                        // Starting the backupElapsed_Timer.
                        if (!(xmlobj.fBackUpsetName.Contains("IDDiskImageBkset") || xmlobj.fBackUpsetName.Contains("IDSQLServerBkset") || xmlobj.fBackUpsetName.Contains("IDSystemImageBkset")))
                        {
                            // The Enabled check makes the start happen once per run. Later
                            // messages leave the running timer and stopwatch alone instead of
                            // resetting them.
                            if (!OnlineBackupControl.backupElapsed_Timer.Enabled)
                            {
                                if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                {
                                    // fTotelapse is read as "hours:minutes:seconds". For example,
                                    // "01:02:03" gives 3600000 + 120000 + 3000 = 3723000 ms. Fewer
                                    // than three fields throws; extra fields are ignored.
                                    string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                    long startTimeMSElapsed = 0;
                                    startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                    // StartMillisecond carries the time already spent before this
                                    // client started watching. The stopwatch restarted below then
                                    // counts from zero on top of it.
                                    OnlineBackupControl.StartMillisecond = startTimeMSElapsed;
                                }
                                // The timer is enabled first and then the stopwatch is zeroed.
                                // This order means the Enabled guard above already sees the clock
                                // as running on the next message.
                                OnlineBackupControl.backupElapsed_Timer.Start();
                                OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                                OnlineBackupControl.backupElapsed_Stopwatch.Start();
                            }
                        }
                        else
                        {
                            //Added for diskimage case here
                            if ((!string.IsNullOrEmpty(xmlobj.fTotelapse) || xmlobj.fDesc == "MSG_PREP_FILE_LIST") && !OnlineBackupControl.backupElapsed_Timer.Enabled)
                            {
                                // For image and SQL sets, the clock may also start on the
                                // file-list preparation message, which carries no elapsed time.
                                // The start value adds the reported elapsed time to the
                                // DISKIMAGETIMEELAPSED value stored in the user's server profile.
                                long startTimeMSElapsed = 0;
                                long profileTimeElapsedMS = 0;
                                if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                {
                                    string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                    startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) +
                                                          (long.Parse(timelaspeArr[2]) * 1000));
                                }
                                string readval = "";
                                // The profile value uses the same "h:m:s" form. If it is empty,
                                // profileTimeElapsedMS stays 0 and only the reported time counts.
                                utilobj.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref readval);
                                if (!string.IsNullOrEmpty(readval))
                                {
                                    string[] diskimgTimeElapsedArr = readval.Split(new char[] { ':' });
                                    profileTimeElapsedMS = ((long.Parse(diskimgTimeElapsedArr[0]) * 3600000) +
                                                             (long.Parse(diskimgTimeElapsedArr[1]) * 60000) +
                                                             (long.Parse(diskimgTimeElapsedArr[2]) * 1000));
                                }

                                // For example, a reported "00:10:00" with a profile value of
                                // "00:05:30" gives 600000 + 330000 = 930000 ms.
                                OnlineBackupControl.StartMillisecond = startTimeMSElapsed + profileTimeElapsedMS;
                                OnlineBackupControl.backupElapsed_Timer.Start();
                                OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                                OnlineBackupControl.backupElapsed_Stopwatch.Start();
                            }
                        }
                    }
                    else if (bkptype == BackupType.LOCAL_DRIVE && protype != GarviNix.TCP.ProgressType.RESTORE && !xmlobj.fDesc.Contains("Disk Image local backup is in progress") && response.OpType != OpType.DISKIMAGE_BACKUP && response.OpType != OpType.SQLSERVERONLINEBACKUP && response.OpType != OpType.EXCHANGE_ONLINE_BACKUP && filepath != "stop")
                    {
                        // Starting the LocalBackupControl.backupElapsed_Timer.
                        if (!(xmlobj.fBackUpsetName.Contains("IDDiskImageBkset") || xmlobj.fBackUpsetName.Contains("IDSystemImageBkset")
                            || xmlobj.fBackUpsetName.Contains("IDSQLServerBkset")))
                        {
                            // This mirrors the online block but uses the local control's own
                            // timer, stopwatch and StartMillisecond. A local run never disturbs
                            // the online clock here.
                            if (!LocalBackupControl.backupElapsed_Timer.Enabled)
                            {
                                if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                {
                                    string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                    long startTimeMSElapsed = 0;
                                    startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                    LocalBackupControl.StartMillisecond = startTimeMSElapsed;
                                }
                                LocalBackupControl.backupElapsed_Timer.Start();
                                LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                LocalBackupControl.backupElapsed_Stopwatch.Start();
                            }
                        }
                        else
                        {
                            //Added for diskimage case here
                            if ((!string.IsNullOrEmpty(xmlobj.fTotelapse) || xmlobj.fDesc == "MSG_PREP_FILE_LIST") && !LocalBackupControl.backupElapsed_Timer.Enabled)
                            {
                                // This is the local counterpart of the image/SQL start. It adds
                                // the same profile value to the reported elapsed time before
                                // starting the local clock.
                                long startTimeMSElapsed = 0;
                                long profileTimeElapsedMS = 0;
                                if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                {
                                    string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                    startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) +
                                                          (long.Parse(timelaspeArr[2]) * 1000));
                                }
                                string readval = "";
                                utilobj.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref readval);
                                if (!string.IsNullOrEmpty(readval))
                                {
                                    string[] diskimgTimeElapsedArr = readval.Split(new char[] { ':' });
                                    profileTimeElapsedMS = ((long.Parse(diskimgTimeElapsedArr[0]) * 3600000) +
                                                             (long.Parse(diskimgTimeElapsedArr[1]) * 60000) +
                                                             (long.Parse(diskimgTimeElapsedArr[2]) * 1000));
                                }

                                // Both pieces were converted to milliseconds with the same
                                // hours/minutes/seconds weights, so simple addition is correct.
                                LocalBackupControl.StartMillisecond = startTimeMSElapsed + profileTimeElapsedMS;
                                LocalBackupControl.backupElapsed_Timer.Start();
                                LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                LocalBackupControl.backupElapsed_Stopwatch.Start();
                            }
                        }
                    }
                    else if (bkptype == BackupType.NETWORK_DRIVE && protype != GarviNix.TCP.ProgressType.RESTORE)
                    {
                        // Starting the NetworkBackupControl.backupElapsed_Timer.
                        if (!NetworkBackupControl.backupElapsed_Timer.Enabled)
                        {
                            // The network clock has fewer exclusions than the online and local
                            // clocks: only restores are left out. It is seeded from fTotelapse in
                            // the same way.
                            if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                            {
                                string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                long startTimeMSElapsed = 0;
                                startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                NetworkBackupControl.StartMillisecond = startTimeMSElapsed;
                            }
                            NetworkBackupControl.backupElapsed_Timer.Start();
                            NetworkBackupControl.backupElapsed_Stopwatch.Reset();
                            NetworkBackupControl.backupElapsed_Stopwatch.Start();
                        }
                    }


                    // Any backup message by progress type or op type locks the MPC setting against
                    // editing. This method never unlocks it.
                    if (protype == GarviNix.TCP.ProgressType.BACKUP || protype == GarviNix.TCP.ProgressType.LOCALBACKUP || response.OpType == OpType.BACKUP || response.OpType == OpType.LOCAL_BACKUP)
                    {
                        settingsControl.IsMPCEditable = false;
                    }

                    // A local disk-image description stops both the online and the local clocks
                    // and zeroes their start offsets. The earlier timer blocks skip this
                    // description, so nothing in this message restarts them.
                    if (xmlobj.fDesc.Contains("Disk Image local backup is in progress"))
                    {
                        // isdiskimagestarted is set true both here and for the SQL description
                        // below. This method never clears it.
                        isdiskimagestarted = true;
                        OnlineBackupControl.backupElapsed_Stopwatch.Stop();
                        OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                        OnlineBackupControl.backupElapsed_Timer.Stop();

                        LocalBackupControl.backupElapsed_Stopwatch.Stop();
                        LocalBackupControl.backupElapsed_Stopwatch.Reset();
                        LocalBackupControl.backupElapsed_Timer.Stop();

                        OnlineBackupControl.StartMillisecond = 0;
                        LocalBackupControl.StartMillisecond = 0;
                    }
                    // The advanced SQL description gets the same treatment. Both clocks are
                    // stopped and zeroed, and isdiskimagestarted is set.
                    if (xmlobj.fDesc.Contains("MSG_ADV_SQL_BKPPROG"))
                    {
                        isdiskimagestarted = true;
                        OnlineBackupControl.backupElapsed_Stopwatch.Stop();
                        OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                        OnlineBackupControl.backupElapsed_Timer.Stop();

                        LocalBackupControl.backupElapsed_Stopwatch.Stop();
                        LocalBackupControl.backupElapsed_Stopwatch.Reset();
                        LocalBackupControl.backupElapsed_Timer.Stop();

                        OnlineBackupControl.StartMillisecond = 0;
                        LocalBackupControl.StartMillisecond = 0;

                    }
                    // Online DiskImage Backup
                    if (protype == GarviNix.TCP.ProgressType.DISKIMAGE && !bShowDiskImgProgressClicked && !IsServiceStopped() && UserDetails.GetUserDetailsObj().bLogedin)
                    {
                        // The disk-image block runs only while the disk-image progress view has
                        // not been dismissed, the service is running and a user is logged in. Op
                        // types other than disk-image or exchange online backup are treated as a
                        // restore in the else branch.
                        if (response.OpType == OpType.DISKIMAGE_BACKUP || response.OpType == OpType.EXCHANGE_ONLINE_BACKUP)
                        {

                            // TempDiskImageType is a field, so the profile is read only while it
                            // is empty. Later messages reuse the cached name.
                            if (string.IsNullOrEmpty(TempDiskImageType))
                            {
                                utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref TempDiskImageType);
                            }
                            // A cached set name containing "[local]" in any letter case moves this
                            // image job to the local destination, whatever the name classification
                            // gave earlier.
                            if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                bkptype = BackupType.LOCAL_DRIVE;

                            // The user name in the message must match the signed-in user, ignoring
                            // case. This stops another account's job from taking over this
                            // window's progress panels.
                            if (bkptype == BackupType.ONLINE_BACKUP && string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                bShowBckupProgressClicked = false;
                                bBackupIsRunning = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                else
                                {
                                    // The small progress panel appears unless the user is already
                                    // on the backup tab with the online view selected and showing
                                    // progress. In that one case the panel hides, since the full
                                    // view already shows the job.
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (OnlineBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbLocalBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                    bBackupShowProgreesPanel = true;
                                }
                                // A scheduled run replaces the schedule panel with the "scheduled
                                // backup" caption and clears the schedule status text.
                                if (bSchBackupIsRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }
                            // This is the local counterpart. It marks the local backup as not
                            // complete and requests the progress panel.
                            if (bkptype == BackupType.LOCAL_DRIVE && string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                m_OperComplete.IsLocalBackupComplete = false;
                                bBackupShowProgreesPanel = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                if (!bShowProgressRecieved)
                                {
                                    // This mirrors the online test. The panel hides only when the
                                    // backup tab is open on the local view and that view already
                                    // shows progress.
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (LocalBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbOnlineBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                }
                                // The online control's end flag is cleared even on the local path.
                                OnlineBackupControl.SetBackupEndFlag(false);
                                m_OperComplete.IsLocalBackupComplete = false;

                                // The local path decides the scheduled caption from the online
                                // control's ScheduleBkpRunning flag, not from bSchBackupIsRunning.
                                if (OnlineBackupControl.ScheduleBkpRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }
                            // To increment backup elapsed time.
                            if (bkptype == BackupType.ONLINE_BACKUP && protype != GarviNix.TCP.ProgressType.RESTORE)
                            {
                                if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                {
                                    if (!LocalBackupControl.backupElapsed_Timer.Enabled)
                                    {
                                        if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                        {
                                            string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                            long startTimeMSElapsed = 0;
                                            startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                            LocalBackupControl.StartMillisecond = startTimeMSElapsed;
                                        }
                                        LocalBackupControl.backupElapsed_Timer.Start();
                                        LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                        LocalBackupControl.backupElapsed_Stopwatch.Start();
                                    }

                                }
                                else
                                {
                                    // This uses the same once-per-run online clock start as the
                                    // earlier block. It is needed because the disk-image op type
                                    // was excluded there.
                                    if (!OnlineBackupControl.backupElapsed_Timer.Enabled)
                                    {
                                        if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                        {
                                            string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                            long startTimeMSElapsed = 0;
                                            startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                            OnlineBackupControl.StartMillisecond = startTimeMSElapsed;
                                        }
                                        OnlineBackupControl.backupElapsed_Timer.Start();
                                        OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                                        OnlineBackupControl.backupElapsed_Stopwatch.Start();
                                    }
                                }
                            }
                            else if (bkptype == BackupType.LOCAL_DRIVE && protype != GarviNix.TCP.ProgressType.RESTORE)
                            {
                                // Local image jobs start the local clock here, for the same
                                // reason: the earlier local block excluded the disk-image op type.
                                if (!LocalBackupControl.backupElapsed_Timer.Enabled)
                                {
                                    if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                    {
                                        string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                        long startTimeMSElapsed = 0;
                                        startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                        LocalBackupControl.StartMillisecond = startTimeMSElapsed;
                                    }

                                    LocalBackupControl.backupElapsed_Timer.Start();
                                    LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                    LocalBackupControl.backupElapsed_Stopwatch.Start();
                                }
                            }

                            // Marks the online control as running a disk-image backup. The restore
                            // branch at the end sets the Restore value instead.
                            lblDiskImgProgress.Text = LocalizationUtility.GetLocalizedMessage("DISKIMG_BKPUNDERWAY");
                            OnlineBackupControl.bDiskImageRunning = DiskImageOpType.Backup;
                            if (string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                            
                                // For a cached response, the pause state is read again from the
                                // profile files. A "1" in either the scheduler pause key or the
                                // per-user pause key sets the online pause flag. This code never
                                // sets the flag back to false.
                                if (response.IsCached)
                                {
                                    string mpc_s = "";
                                    // The user folder name comes from the file under gp.sLogPath.
                                    // The per-user pause file is then looked up in that folder
                                    // under gp.sAppPath.
                                    utilobj.ReadUserProfile(gp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref mpc_s);

                                    string localpause = "";
                                    string localSchedulertegtpause = "";
                                    utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref localSchedulertegtpause);
                                    utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\" + mpc_s + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref localpause);
                                    if (localpause == "1" || localSchedulertegtpause == "1")
                                        OnlineBackupControl.bPauseBackup = true;
                                }
                                // A "stop" message skips pushing values and the taskbar update, so
                                // the controls keep their last progress.
                                if (filepath != "stop")
                                {
                                    if (bkptype == BackupType.ONLINE_BACKUP)
                                    {
                                        if (string.IsNullOrEmpty(TempDiskImageType))
                                        {
                                            utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref TempDiskImageType);
                                        }
                                        if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                        {
                                            LocalBackupControl.UpdateLocalProgress(xmlobj);
                                        }
                                        else
                                        {
                                            OnlineBackupControl.UpdateLocalProgress(xmlobj);
                                        }
                                    }

                                    else if (bkptype == BackupType.LOCAL_DRIVE)
                                    {
                                        // Local image jobs send the parsed progress to the local
                                        // control, which draws its own view from xmlobj.
                                        LocalBackupControl.UpdateLocalProgress(xmlobj);
                                    }

                                    //Added to update the taskbar icon with backup process
                                    TaskBarHelper.ShowStatus(xmlobj.fTotpercentage);
                                }
                            }
                        }
                        else
                        {
                            // Any other op type under a disk-image progress type is shown as a
                            // disk-image restore. No percentages are pushed in this case.
                            lblDiskImgProgress.Text = LocalizationUtility.GetLocalizedMessage("DISKIMG_RESTUNDERWAY");
                            OnlineBackupControl.bDiskImageRunning = DiskImageOpType.Restore;
                        }
                    }

                    // Online SQL Server Backup
                    if (protype == GarviNix.TCP.ProgressType.SQLBACKUP && !bShowDiskImgProgressClicked && !IsServiceStopped() && UserDetails.GetUserDetailsObj().bLogedin)
                    {
                        // The SQL block follows the disk-image block step by step for the SQL
                        // server online op type. It shares the same cached set name, pause reads
                        // and clock starts.
                        if (response.OpType == OpType.SQLSERVERONLINEBACKUP)
                        {
                            if (string.IsNullOrEmpty(TempDiskImageType))
                            {
                                utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref TempDiskImageType);
                            }
                            // The same "[local]" override applies, so a local SQL job uses the
                            // local panels and the local clock.
                            if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                bkptype = BackupType.LOCAL_DRIVE;

                            // The online panel handling matches the disk-image case, including the
                            // user-name and login checks.
                            if (bkptype == BackupType.ONLINE_BACKUP && string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                bShowBckupProgressClicked = false;
                                bBackupIsRunning = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                else
                                {
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (OnlineBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbLocalBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                    bBackupShowProgreesPanel = true;
                                }
                                if (bSchBackupIsRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }
                            // Local SQL jobs reset the local completion flag and the online end
                            // flag, the same as local image jobs.
                            if (bkptype == BackupType.LOCAL_DRIVE && string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                m_OperComplete.IsLocalBackupComplete = false;
                                bBackupShowProgreesPanel = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                if (!bShowProgressRecieved)
                                {
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (LocalBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbOnlineBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                }
                                OnlineBackupControl.SetBackupEndFlag(false);
                                m_OperComplete.IsLocalBackupComplete = false;

                                if (OnlineBackupControl.ScheduleBkpRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }

                            // To increment backup elapsed time.
                            if (bkptype == BackupType.ONLINE_BACKUP && protype != GarviNix.TCP.ProgressType.RESTORE)
                            {
                                // This uses the same clock selection as the image block: the local
                                // clock when the cached name is local, otherwise the online clock,
                                // each started only once.
                                if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                {
                                    if (!LocalBackupControl.backupElapsed_Timer.Enabled)
                                    {
                                        if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                        {
                                            string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                            long startTimeMSElapsed = 0;
                                            startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                            LocalBackupControl.StartMillisecond = startTimeMSElapsed;
                                        }
                                        LocalBackupControl.backupElapsed_Timer.Start();
                                        LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                        LocalBackupControl.backupElapsed_Stopwatch.Start();
                                    }

                                }
                                else
                                {
                                    if (!OnlineBackupControl.backupElapsed_Timer.Enabled)
                                    {
                                        if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                        {
                                            string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                            long startTimeMSElapsed = 0;
                                            startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                            OnlineBackupControl.StartMillisecond = startTimeMSElapsed;
                                        }
                                        OnlineBackupControl.backupElapsed_Timer.Start();
                                        OnlineBackupControl.backupElapsed_Stopwatch.Reset();
                                        OnlineBackupControl.backupElapsed_Stopwatch.Start();
                                    }
                                }
                            }
                            else if (bkptype == BackupType.LOCAL_DRIVE && protype != GarviNix.TCP.ProgressType.RESTORE)
                            {
                                // Local SQL runs start the local clock if it is not already
                                // running.
                                if (!LocalBackupControl.backupElapsed_Timer.Enabled)
                                {
                                    if (!string.IsNullOrEmpty(xmlobj.fTotelapse))
                                    {
                                        string[] timelaspeArr = xmlobj.fTotelapse.Split(new char[] { ':' });
                                        long startTimeMSElapsed = 0;
                                        startTimeMSElapsed = ((long.Parse(timelaspeArr[0]) * 3600000) + (long.Parse(timelaspeArr[1]) * 60000) + (long.Parse(timelaspeArr[2]) * 1000));
                                        LocalBackupControl.StartMillisecond = startTimeMSElapsed;
                                    }

                                    LocalBackupControl.backupElapsed_Timer.Start();
                                    LocalBackupControl.backupElapsed_Stopwatch.Reset();
                                    LocalBackupControl.backupElapsed_Stopwatch.Start();
                                }
                            }

                            // SQL backups reuse the disk-image "backup underway" caption. Unlike
                            // the image block, they do not set bDiskImageRunning here.
                            lblDiskImgProgress.Text = LocalizationUtility.GetLocalizedMessage("DISKIMG_BKPUNDERWAY");
                            if (string.Compare(response.UserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                        
                                // This repeats the cached pause check from the image block and can
                                // only turn pausing on.
                                if (response.IsCached)
                                {
                                    string mpc_s = "";
                                    utilobj.ReadUserProfile(gp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref mpc_s);

                                    string localpause = "";
                                    string localSchedulertegtpause = "";
                                    utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref localSchedulertegtpause);
                                    utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\" + mpc_s + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref localpause);
                                    if (localpause == "1" || localSchedulertegtpause == "1")
                                        OnlineBackupControl.bPauseBackup = true;
                                }


                                // Progress goes to the local control when the cached name is
                                // local, and to the online control otherwise. "stop" suppresses
                                // it.
                                if (filepath != "stop")
                                {
                                    if (bkptype == BackupType.ONLINE_BACKUP)
                                    {
                                        if (string.IsNullOrEmpty(TempDiskImageType))
                                        {
                                            utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref TempDiskImageType);
                                        }
                                        if (TempDiskImageType != "" && TempDiskImageType.ToLowerInvariant().Contains("[local]"))
                                        {
                                            LocalBackupControl.UpdateLocalProgress(xmlobj);
                                        }
                                        else
                                        {
                                            OnlineBackupControl.UpdateLocalProgress(xmlobj);
                                        }
                                    }

                                    else if (bkptype == BackupType.LOCAL_DRIVE)
                                    {
                                        LocalBackupControl.UpdateLocalProgress(xmlobj);
                                    }
                                    //Added to update the taskbar icon with backup process
                                    TaskBarHelper.ShowStatus(xmlobj.fTotpercentage);
                                }
                            }
                        }
                        else
                        {
                            // Any other op type under the SQL progress type is shown as a
                            // disk-image restore and marked as such on the online control.
                            lblDiskImgProgress.Text = LocalizationUtility.GetLocalizedMessage("DISKIMG_RESTUNDERWAY");
                            OnlineBackupControl.bDiskImageRunning = DiskImageOpType.Restore;
                        }
                    }

                    //restore dispaly in progress bar
                    if (protype == GarviNix.TCP.ProgressType.RESTORE)
                    {
                        // Records which profile the restore belongs to. The restore clock starts
                        // once, with no seeded offset, so it counts from the first restore message
                        // this client sees.
                        gp.OpType = "Restore";
                        restrunningforprofile = response.ProfileName;

                        if (!restoreElapsed_Timer.Enabled)
                        {
                            restoreElapsed_Timer.Start();
                            restoreElapsed_Stopwatch.Reset();
                            restoreElapsed_Stopwatch.Start();
                        }

                        // Restore messages match the user name from the progress file, not from
                        // the response. The panels are only touched while the restore view has not
                        // been dismissed and the service is running.
                        if (!bShowRestProgressClicked && !IsServiceStopped() && string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                        {
                            // The main restore panel is first shown only if the full restore panel
                            // is hidden, no show-progress request is pending and stop was not
                            // clicked.
                            if (!panelRestoreProg.Visible && !bShowProgressRecieved && !breststopclicked)
                            {
                                pnl_MainUI_ProgRest.Visible = true;
                            }
                            bRestoreIsRunning = true;
                            bRestoreShowProgreesPanel = true;
                            if (bShowProgressRecieved)
                            {
                                ShowRestProgress();
                            }
                            if (!bShowProgressRecieved)
                            {
                                // Without a show-progress request, visibility is decided again by
                                // the tab. Off the restore tab the small panel shows; on it, the
                                // panel hides and the full restore view is refreshed directly.
                                if (tab_MainTabCntrl.SelectedTab != Restoretabpage)
                                {
                                    pnl_MainUI_ProgRest.Visible = true;
                                }
                                else
                                {
                                    pnl_MainUI_ProgRest.Visible = false;
                                    ShowRestProgress();
                                }
                            }

                            // The scheduled-restore flag is recalculated unless the op type is
                            // EMAIL and a description is present. In that case it keeps its
                            // earlier value.
                            if ((String.IsNullOrEmpty(xmlobj.fDesc)) || (response.OpType != OpType.EMAIL))
                            {
                                bSchRestoreIsRunning =
                                    (response.OpType == OpType.SCHEDULER_RESTORE) ? true : false;
                            }

                            if (bSchRestoreIsRunning)
                            {
                                lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHRESTORE") + " ...";
                                lbl_schstatus.Text = "";
                            }
                        }

                        if (string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0)
                        {
                            if (xmlobj.fDesc == "" || xmlobj.fDesc == null)
                            {
                                // Only every few messages update the bar. It updates when nPrgCnt
                                // is a multiple of ten (0, 10, 20 and so on), and this method
                                // resets the counter to zero after the update.
                                if (nPrgCnt % 10 == 0)
                                {
                                    UpdateRestoreProgressBar(xmlobj);
                                    //Added to update the taskbar icon with restore process
                                    TaskBarHelper.ShowStatus(xmlobj.fTotpercentage);
                                    nPrgCnt = 0;
                                }
                            }
                            else
                            {
                                // The description is treated as a localization key. If no text is
                                // found for it, the raw description is shown as it is.
                                string desc = LocalizationUtility.GetLocalizationString(xmlobj.fDesc);
                                if (string.IsNullOrEmpty(desc))
                                {
                                    desc = xmlobj.fDesc;
                                }
                                lblRestFilePath.Text = desc;
                                lblRestTimeElapsed.Text = LocalizationUtility.GetLocalizedMessage("MSG_TIME_ELAPSED");
                                lblRestTimeElapsedVal.Text = xmlobj.fTotelapse;
                                // A described restore message resets the restore stopwatch and the
                                // progress control, then enables the restore progress timer to
                                // drive the display.
                                rst_elapsed.Reset();
                                SetResetRestoreProgressctl(false);
                                timer_RestoreProgress.Enabled = true;
                            }
                        }
                    }
                    else if (protype == GarviNix.TCP.ProgressType.BACKUP || protype == GarviNix.TCP.ProgressType.LOCALBACKUP)
                    {
                        // Records the profile and tells the online control whether this is an
                        // online backup (true) or a local one (false).
                        gp.OpType = "Backup";
                        bckuprunningforprofile = response.ProfileName;
                        OnlineBackupControl.SetBackupType((protype == GarviNix.TCP.ProgressType.BACKUP));
                        // The scheduled flags are recalculated unless the op type is EMAIL and a
                        // description is present. A BACKUP op type counts as scheduled.
                        if ((String.IsNullOrEmpty(xmlobj.fDesc)) || response.OpType != OpType.EMAIL)
                        {
                            if (protype == GarviNix.TCP.ProgressType.BACKUP)
                            {
                                if (bkptype == BackupType.ONLINE_BACKUP)
                                {
                                    // The chained assignment sets both the online control's flag
                                    // and the form's bSchBackupIsRunning. Non-online destinations
                                    // with this progress type go to the network control instead.
                                    OnlineBackupControl.ScheduleBkpRunning = bSchBackupIsRunning = (response.OpType == OpType.BACKUP) ? true : false;
                                }
                                else
                                {
                                    NetworkBackupControl.ScheduleBkpRunning = bSchBackupIsRunning = (response.OpType == OpType.BACKUP) ? true : false;
                                }
                            }
                            else if (protype == GarviNix.TCP.ProgressType.LOCALBACKUP)
                            {
                                // LOCALBACKUP messages update only the local control's flag and
                                // leave bSchBackupIsRunning unchanged.
                                LocalBackupControl.ScheduleBkpRunning = (response.OpType == OpType.BACKUP) ? true : false;
                            }
                        }

                        // For cached responses, either pause key set to "1" pauses the backup.
                        // Image and SQL sets pause the control that matches the progress type, and
                        // all other sets pause the online control.
                        if (response.IsCached)
                        {
                            string mpc = "";
                            utilobj.ReadUserProfile(gp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref mpc);

                            string localpause = "";
                            string localSchedulertegtpause = "";
                            utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref localSchedulertegtpause);
                            utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\" + mpc + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref localpause);
                            if (localpause == "1" || localSchedulertegtpause == "1")
                            {
                                if (xmlobj.fBackUpsetName.Contains("IDDiskImageBkset") || xmlobj.fBackUpsetName.Contains("IDSystemImageBkset") || xmlobj.fBackUpsetName.Contains("IDSQLServerBkset"))
                                {
                                    if (protype == GarviNix.TCP.ProgressType.LOCALBACKUP)
                                        LocalBackupControl.bPauseBackup = true;
                                    else
                                        OnlineBackupControl.bPauseBackup = true;
                                }
                                else
                                    OnlineBackupControl.bPauseBackup = true;
                            }
                        }
                        string bkpType = string.Empty;
                        utilobj.ReadUserProfile(gp.sAppPath + IBCOMMON + "\\" + gp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref bkpType);
                        // BACKUP messages drive the online panels. LOCALBACKUP messages drive the
                        // local panels in the else branch.
                        if (protype == GarviNix.TCP.ProgressType.BACKUP)
                        {
                            // The "underway" caption is left as it is for "stop" messages.
                            if (filepath != "stop")
                            {
                                lbl_BkpMsgDisplay.Text = LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_UNDERWAY");
                            }
                            // The panel work needs a matching user from the progress file, a
                            // running service, a signed-in user and a backup view that has not
                            // been dismissed.
                            if (!bShowBckupProgressClicked && !IsServiceStopped() && string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                bShowBckupProgressClicked = false;
                                bBackupIsRunning = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                else
                                {
                                    // This uses the same visibility rule as the image path. The
                                    // panel hides only when the online view on the backup tab
                                    // already shows progress.
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (OnlineBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbLocalBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                    bBackupShowProgreesPanel = true;
                                }
                                if (bSchBackupIsRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }
                        }
                        else
                        {
                            if (filepath != "stop")
                            {
                                // Local backups show the local "underway" caption instead.
                                lbl_BkpMsgDisplay.Text = LocalizationUtility.GetLocalizedMessage("LOCAL_BKP_UNDERWAY");
                            }
                            if (!bShowBckupProgressClicked && !IsServiceStopped() && string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                m_OperComplete.IsLocalBackupComplete = false;
                                bBackupShowProgreesPanel = true;
                                if (bShowProgressRecieved)
                                {
                                    ShowBackupProgress();
                                }
                                if (!bShowProgressRecieved)
                                {
                                    // This uses the same rule with the local view. The panel hides
                                    // only on the backup tab with local selected and its progress
                                    // already shown.
                                    if (tab_MainTabCntrl.SelectedTab != Backuptabpage || (LocalBackupControl.IsProgressShown == false) || (tab_MainTabCntrl.SelectedTab == Backuptabpage && rdbOnlineBackup.Checked))
                                    {
                                        pnl_BkpMainUI_Progress.Visible = true;
                                    }
                                    else
                                    {
                                        pnl_BkpMainUI_Progress.Visible = false;
                                    }
                                }
                            }
                            // This check is separate from the one above. Completion flags and the
                            // scheduled caption are refreshed even when the local view was
                            // dismissed or the service check fails.
                            if (string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                            {
                                OnlineBackupControl.SetBackupEndFlag(false);
                                m_OperComplete.IsLocalBackupComplete = false;

                                if (OnlineBackupControl.ScheduleBkpRunning)
                                {
                                    pnl_SchBackup.Visible = false;
                                    lbl_BackupProgress.Text = LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP") + " ...";
                                    lbl_schstatus.Text = "";
                                }
                            }
                        }
                        // Progress values go to the control matching bkptype. If bkptype names
                        // none of the three controls, only the taskbar is updated.
                        if (filepath != "stop" && string.Compare(xmlobj.fUserName, gp.sUsername, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                        {
                            if (bkptype == BackupType.ONLINE_BACKUP)
                            {
                                OnlineBackupControl.UpdateLocalProgress(xmlobj);
                            }
                            else if (bkptype == BackupType.LOCAL_DRIVE)
                            {
                                LocalBackupControl.UpdateLocalProgress(xmlobj);
                            }
                            else if (bkptype == BackupType.NETWORK_DRIVE)
                            {
                                NetworkBackupControl.UpdateLocalProgress(xmlobj);
                            }
                            //Added to update the taskbar icon with backup process
                            TaskBarHelper.ShowStatus(xmlobj.fTotpercentage);
                        }
                    }
                    else if (protype == GarviNix.TCP.ProgressType.BANDWIDTH)
                    {
                        // For bandwidth messages the second part is a throttle percentage. "-1"
                        // returns with no change at all.
                        if (filepath == "-1")
                            return;
                        // An empty value or "0" is shown as full bandwidth. For example, "60" sets
                        // the label to "60%" and the slider to 60, while "0" sets both to 100.
                        if (filepath != "" && filepath != "0")
                        {
                            lbl_BWPercentage.Text = filepath + "%";
                            sliderBandwidth.Value = short.Parse(Util.ConvertToType("int16", filepath));
                        }
                        else
                        {
                            lbl_BWPercentage.Text = "100%";
                            sliderBandwidth.Value = 100;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Only the exception message is traced. The exception is not rethrown, so the
                // sender never learns that a message failed.
                Write_Trace("BackupRestoreStatusChanged:  " + ex.Message);
            }

        }


    }
}
