/*
 * Keeps a backup panel in step with a running backup. It also starts new backups once any
 * conflicting backup has been settled. UpdateBackupProgressBar turns each progress snapshot into
 * label, bar and event updates, and maps image and SQL percentages onto two halves of one bar. The
 * Backup Now handler checks the service, then settles any backup already running by prompting,
 * writing termination files and pumping messages until bckupstopped turns true. For hybrid mode it
 * also checks the target drive, then starts timer_BackupProgress and raises LaunchBackup. That
 * timer animates the bar until the first real snapshot arrives, which stops it. Settings come from
 * INI profiles read through objUtil and objIDutil.
 */
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using UserControls;
using UserControls.Utility;




namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        #region GUI methods         

        
        /// <summary>
        /// Turns one progress snapshot into the visible state: file name, percentage, bar value,
        /// elapsed and remaining time, and completed and remaining counts. The empty catch swallows
        /// any exception, so a bad field leaves the panel partly updated instead of failing.
        /// Examples are a null fBackUpsetName or a non-integer fTotpercentage such as "45.5" on the
        /// int.Parse paths. Later steps in that call are then skipped.
        /// </summary>
        private void UpdateBackupProgressBar(AttributeDetails attribs)
        {           

            try
            {
                // The first snapshot after Backup Now finds the timer still running, since the
                // click handler enabled it. That snapshot stops the timer, resets the bar to 0
                // from its animated value and resets the elapsed caption. Later snapshots skip
                // this step.
                if (timer_BackupProgress.Enabled)
                {
                    prgsbar_LocalBackup.Value = 0;
                    timer_BackupProgress.Enabled = false;
                    lblTimeElapsed.Text = LocalizationUtility.GetLocalizedMessage("MSG_TIME_ELAPSED");
                }

                if (!string.IsNullOrEmpty(attribs.fName))
                {
                    string fileName = string.Empty;

                    // For the two machine backup set names, the final metadata step is shown word
                    // for word, without the size suffix. The set name is matched trimmed and
                    // case-insensitively. fName is matched trimmed but case-sensitively.
                    if (!string.IsNullOrWhiteSpace(attribs.fBackUpsetName) && 
                        (attribs.fBackUpsetName.Trim().ToLowerInvariant() == "IDMachineBkset".ToLowerInvariant() ||
                        attribs.fBackUpsetName.Trim().ToLowerInvariant() == "IDMachineBkset[Local]".ToLowerInvariant()) &&
                        attribs.fName.Trim() == "Uploading final Machine Backup metadata...")
                    {
                       fileName = "Uploading final Machine Backup metadata...";
                    }
                    else
                    {
                        // Builds the text as the name, four spaces, then the formatted size in
                        // brackets. The whole string then goes through FormatFileName along with
                        // fType.
                        fileName = FormatFileName(attribs.fName + "    [" + FormatSize(attribs.fSize) + "]", attribs.fType);
                    }

                    lblFilePathName.Text = fileName;
                }

                bool isLocalBackupCompleted = false;

                // Contains is a substring test, so the "[Local]" variants of these set names also
                // match. The status label is placed under customButton1 with a 5 pixel gap.
                if (attribs.fBackUpsetName.Contains("IDDiskImageBkset") || attribs.fBackUpsetName.Contains("IDSystemImageBkset") || attribs.fBackUpsetName.Contains("IDSQLServerBkset"))
                {
                    if (BackupControlType == Util.BackupControlType.Both)//For Hybrid Backup, Local part backup has completed
                    {
                        lblSystemBackupProgress.Text = "Local backup completed. Encryption is in progress...";
                    }
                    else // For Cloud, During Local part backup show the message
                    {
                        lblSystemBackupProgress.Text = "Local backup completed. Cloud backup in progress...";
                    }
                    lblSystemBackupProgress.Left = customButton1.Left;
                    lblSystemBackupProgress.Top = customButton1.Bottom + 5;
                    lblSystemBackupProgress.Visible = true;
                }
                // The shown percentage comes from fTotpercentage in one of three ways, depending
                // on the description and set name. Together they split one bar into two phases:
                // first half p/2, second half 50 + p/2.
                string perc_val = "";
                if (!string.IsNullOrEmpty(attribs.fTotpercentage))
                {
                    lblBkpProgressPerc_BkpCtrl.Visible = true;
                   
                    // For disk image progress the raw percent is halved unless the current set is
                    // a "[local]" set without its local encryption flag. Example: "80" becomes 40
                    // when halved and stays 80 otherwise.
                    if (attribs.fDesc.Contains("Disk image"))
                    {
                        string diskimagecurrBkpsetName = string.Empty;

                        // The name of the current disk image set comes from the shared INI in the
                        // common folder under the app path. Its ending decides whether the
                        // encryption flag matters.
                        objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\",
                                           IBWINIDRIVEINI,
                                           ELMERAIDRIVE,
                                           "DiskImageCurrBackupSetName",
                                           ref diskimagecurrBkpsetName);

                        if (diskimagecurrBkpsetName.Trim().ToLowerInvariant().EndsWith("[local]")) // add localonly
                        {
                            string diskimableocalencryption = string.Empty;
                            string diskimableocalencryptionProfile = string.Empty;
                            
                            // A system image local set reads the HDD flavour of the local
                            // encryption key. Any other "[local]" disk image set reads
                            // DiskImageLocalEnc. The name comparison ignores case.
                            diskimableocalencryptionProfile = diskimagecurrBkpsetName.Trim().ToLower() == "IDSystemImageBkset[Local]".ToLower() ? "DiskImageHDDLocalEnc" : "DiskImageLocalEnc";

                            objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\",
                                                                           IBWINIDRIVEINI, ELMERAIDRIVE, diskimableocalencryptionProfile, ref diskimableocalencryption);
                            
                            // Only the exact value "1", after trimming, selects the halved
                            // first-phase mapping. An empty or missing value keeps the raw
                            // percent.
                            if (diskimableocalencryption.Trim() == "1")
                            {
                                isLocalBackupCompleted = true;
                            }
                            else
                            {
                                isLocalBackupCompleted = false;
                            }
                        }
                        else // non local
                            isLocalBackupCompleted = true;

                        if (isLocalBackupCompleted)// add localonly
                        {
                            // Integer division rounds down, so "45" shows 22. A non-integer string
                            // throws, and the catch ends this update.
                            int perc_val_mod = int.Parse(attribs.fTotpercentage) / 2;
                            perc_val = perc_val_mod.ToString();
                        }
                        else //add localonly
                            perc_val = attribs.fTotpercentage;
                    }
                    // added for sql server image backup
                    else if (attribs.fDesc.Contains("SQLProgress"))
                    {
                        lblBkpProgressPerc_BkpCtrl.Visible = true;

                        // added for sql server image backup
                        if (attribs.fDesc.Contains("SQLProgress")) // add localonly
                        {
                            // SQL progress follows the same rule as disk image, using the SQL
                            // current set name and the SQLServerLocalEnc flag.
                            string sqlcurrBkpsetName = string.Empty;

                            objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\",
                                               IBWINIDRIVEINI,
                                               ELMERAIDRIVE,
                                               "SQLCurrBackupSetName",
                                               ref sqlcurrBkpsetName);

                            if (sqlcurrBkpsetName.Trim().ToLowerInvariant().EndsWith("[local]")) // add localonly
                            {
                                string sqlLocalEncrypt = string.Empty;

                                objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\",
                                   IBWINIDRIVEINI,
                                   ELMERAIDRIVE,
                                   "SQLServerLocalEnc",
                                   ref sqlLocalEncrypt);
                                if (sqlLocalEncrypt.Trim() == "1")
                                {
                                    isLocalBackupCompleted = true;
                                }
                                else
                                {
                                    isLocalBackupCompleted = false;
                                }
                            }
                            else
                                isLocalBackupCompleted = true; 

                            if (isLocalBackupCompleted)
                            {
                                int perc_val_mod = int.Parse(attribs.fTotpercentage) / 2;
                                perc_val = perc_val_mod.ToString();
                            }
                            else
                                perc_val = attribs.fTotpercentage;
                        }
                    }
                    else if (attribs.fBackUpsetName.Contains("IDDiskImageBkset") || attribs.fBackUpsetName.Contains("IDSystemImageBkset") || attribs.fBackUpsetName.Contains("IDSQLServerBkset"))
                    {
                        // The second phase for image and SQL sets is reached when the description
                        // is neither disk image nor SQL progress. It maps p onto 50 to 100: "80"
                        // becomes 90, "0" becomes 50 and "100" becomes 100.
                        int perc_val_mod = (50) + ((int.Parse(attribs.fTotpercentage)) / 2);
                        perc_val = perc_val_mod.ToString();
                    }
                    else
                        perc_val = attribs.fTotpercentage;

                   
                    // The label and the UpdatePrgrsPercentage event only change when the text
                    // differs. Repeated snapshots with the same percent therefore raise no events.
                    // The args carry the text and true.
                    if (perc_val + "%" != lblBkpProgressPerc_BkpCtrl.Text)
                    {
                        lblBkpProgressPerc_BkpCtrl.Text = perc_val + "%";
                        if (UpdatePrgrsPercentage != null)
                        {
                            UpdatePrgrsPercentage(this, new Util.ProgressStateEventArgs(lblBkpProgressPerc_BkpCtrl.Text, true));
                        }
                    }
                    prgsbar_LocalBackup.Value = (int)Convert.ToDouble(perc_val);
                }
                else
                {
                    // With no percentage the label is hidden and subscribers get a single space
                    // with false, which marks the percent as not available.
                    lblBkpProgressPerc_BkpCtrl.Visible = false;
                    if (UpdatePrgrsPercentage != null)
                        UpdatePrgrsPercentage(this, new Util.ProgressStateEventArgs(" ", false));   
                    
                }
                if (!string.IsNullOrEmpty(attribs.fTotleft))
                {
                    lblTimeLeft.Visible = lblTimeLeftVal.Visible = true;
                    lblTimeLeftVal.Text = attribs.fTotleft;
                    lblTimeElapsed.Visible = lblTimeElapsedVal.Visible = true;

                    // Elapsed time is StartMillisecond plus the stopwatch. It is formatted from
                    // the Hours, Minutes and Seconds parts only, so a run over a day wraps. For
                    // example 90,061,000 ms, which is 1 day 1:01:01, shows "01:01:01".
                    TimeSpan t = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                    string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        t.Hours,
                        t.Minutes,
                        t.Seconds);
                    // Send blocks until the delegate has set the elapsed text on uicontext. The
                    // value is therefore in place before this method goes on.
                    uicontext.Send(x => { lblTimeElapsedVal.Text = ElapsedTime; }, null);
                }
                else
                {
                    // Without a time-left value the Time Left caption is hidden. Disk image and
                    // SQL runs are the exception: they keep the caption, hide only its value and
                    // still refresh the elapsed time.
                    lblTimeLeft.Visible = lblTimeLeftVal.Visible = false;
                    if (attribs.fDesc.Contains("Disk image") ||
                        attribs.fDesc.Contains("SQLProgress"))
                    {
                        lblTimeLeft.Visible = true;
                        lblTimeLeftVal.Visible = false;
                        lblTimeElapsed.Visible = lblTimeElapsedVal.Visible = true;

                        TimeSpan t = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                        string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                            t.Hours,
                            t.Minutes,
                            t.Seconds);
                        uicontext.Send(x => { lblTimeElapsedVal.Text = ElapsedTime; }, null);
                    }
                }

                if (attribs.fDesc.Contains("Disk image"))
                { // For Disk image Backup, during upload time
                    // This replaces the file name set earlier in this call for every disk image
                    // snapshot.
                    lblFilePathName.Text = "Local backup in progress...";
                }


                // Cloud runs and hybrid image runs get the file counters. Remaining size is
                // fTottrfrate minus fCumSize: 1000 and 400 give 600, which is then passed to
                // FormatSize. Math.Abs shows a remaining count of -3 as 3. The size difference is
                // shown as computed.
                if (BackupControlType == Util.BackupControlType.Cloud ||
                    ((BackupControlType == Util.BackupControlType.Both) && (
                        attribs.fDesc.Contains("Disk image") ||
                        attribs.fBackUpsetName.Contains("IDDiskImageBkset") ||
                        attribs.fBackUpsetName.Contains("IDSystemImageBkset"))))
                {
                    if (attribs.fDesc.Contains("Disk image"))
                    {
                        lblBackupeUpFiles.Visible = lblRemainingFiles.Visible = true;

                        //Update below for Disk Image Backup only
                        lblBackupeUpFiles.Text = attribs.DiskImageCompFiles;
                        lblRemainingFiles.Text = attribs.DiskImageRemFiles;
                    }

                    long remSzBkpFiles1 = 0;

                    remSzBkpFiles1 = Convert.ToInt64(attribs.fTottrfrate) - Convert.ToInt64(attribs.fCumSize);

                    lblBackupeUpFiles.Visible = lblRemainingFiles.Visible = true;
                    lblBackupeUpFiles.Text = "Completed Files: " + Convert.ToString(attribs.fBackedupFilesCount) + " (" + FormatSize(attribs.fCumSize) + ")";
                    lblRemainingFiles.Text = "Remaining Files: " + Convert.ToString(Math.Abs(attribs.fRemainingFilesCount)) + " (" + FormatSize(Convert.ToString(remSzBkpFiles1)) + ")";
                }

                // All non-SQL snapshots get the counters here, whatever the control type. For
                // cloud and hybrid image runs this writes the same texts the previous block set.
                if (!(attribs.fDesc.Contains("SQLProgress")))
                {
                    long remSzBkpFiles1 = 0;

                    remSzBkpFiles1 = Convert.ToInt64(attribs.fTottrfrate) - Convert.ToInt64(attribs.fCumSize);
                    lblRemainingFiles.Text = "Remaining Files: " + Convert.ToString(Math.Abs(attribs.fRemainingFilesCount)) + " (" + FormatSize(Convert.ToString(remSzBkpFiles1)) + ")";

                    lblBackupeUpFiles.Visible = lblRemainingFiles.Visible = true;
                    lblBackupeUpFiles.Text = "Completed Files: " + Convert.ToString(attribs.fBackedupFilesCount) + " (" + FormatSize(attribs.fCumSize) + ")";

                }

                // For Online SQL server bkset or Hybrid SQL server bkset update remaining backup size
                if (BackupControlType == Util.BackupControlType.Cloud ||
                    ((BackupControlType == Util.BackupControlType.Both) && (attribs.fDesc.Contains("SQLProgress") || attribs.fBackUpsetName.Contains("IDSQLServerBkset"))))
                {
                    // calculating remaing backup size after backup by (Total size to backup - completed size)
                    long remSzBkpFiles1 = 0;

                    // SQL snapshots in Cloud or hybrid mode get their counters only here, because
                    // the previous block skips them. Example: 5000 and 1200 give 3800 remaining.
                    remSzBkpFiles1 = Convert.ToInt64(attribs.fTottrfrate) - Convert.ToInt64(attribs.fCumSize);
                    lblRemainingFiles.Text = "Remaining Files: " + Convert.ToString(Math.Abs(attribs.fRemainingFilesCount)) + " (" + FormatSize(Convert.ToString(remSzBkpFiles1)) + ")";

                    lblBackupeUpFiles.Visible = lblRemainingFiles.Visible = true;
                    lblBackupeUpFiles.Text = "Completed Files: " + Convert.ToString(attribs.fBackedupFilesCount) + " (" + FormatSize(attribs.fCumSize) + ")";
                    lblBackupeUpFiles.Visible = lblRemainingFiles.Visible = true;
                }

                // The localized "out of" text is looked up once and cached in
                // strOutofResourceValue. Once it is non-empty, later updates skip the lookup. If
                // it is still empty, the next snapshot tries again.
                if (string.IsNullOrEmpty(strOutofResourceValue))
                {
                    strOutofResourceValue = LocalizationUtility.GetLocalizationString("MSG_OUTOF");

                    strOutofResourceValue = (string.IsNullOrEmpty(strOutofResourceValue)) ? LocalizationUtility.GetLocalizationString("MSG_OUTOF") : strOutofResourceValue;
                }

            }
            catch { }
        }

        #endregion GUI methods

        #region normal methods

        /// <summary>
        /// Makes sure backupSetName is in the user's backup set XML, then raises
        /// LaunchSchedulerScreen with it. When APP_ID is "4" the list is read per profile, using
        /// the stripped profile name. Exceptions are swallowed, so a failed read also skips the
        /// scheduler.
        /// </summary>
        private void cstbtnScheduleBackup_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            try
            {
                List<string> backupSets = new List<string>();

                if (APP_ID != "4")
                {
                    objUtil.ReadXMLBackupset(objGlobal.sUsername, ref backupSets, (int)backupsetType);
                }
                else
                {
                    objUtil.ReadXMLBackupsetWithProfile(objGlobal.sUsername, ref backupSets, (int)backupsetType,
                        Util.StripSpecialChars(Util.GetCurrentProfilename()));
                }
                // The match is exact and case-sensitive. A set differing only in case counts as
                // missing and is written again.
                bool backupSetExists = backupSets.Any(k => { return k.Equals(backupSetName); });

                if (!backupSetExists)
                {
                    // The set is written before the scheduler opens, so the scheduler screen is
                    // raised with a name that is already in the XML.
                    objUtil.WriteBackupSetXML(backupSetName, objGlobal.sUsername, this.backupsetType);
                }

                if (LaunchSchedulerScreen != null)
                {
                    LaunchSchedulerScreen(backupSetName);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs a fixed chain of checks, and any of them can end the click without launching. The
        /// order is: service state, a running disk image job, a running backup of another kind,
        /// hybrid drive checks, empty content, and finally launch. Exceptions are written to the
        /// trace log with the handler name.
        /// </summary>
        private void cstbtnBackupNow_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            try
            {
                GarviNix.Utility.Util objIDutil = new GarviNix.Utility.Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                string username = "";

                // This INI username is passed to IsBackupRunning and also names the per-user
                // folder that holds the BACKUPTYPE value.
                objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\",
                                            IBWINIDRIVEINI,
                                            ELMERAIDRIVE,
                                            "UserName",
                                            ref username);

                // A stopped service only raises HandleServiceStopped. No backup is started, and no
                // prompt or state change happens here.
                if (GarviNix.Utility.Util.IsServiceStopped())
                {
                    if (HandleServiceStopped != null)
                    {
                        HandleServiceStopped(this, new EventArgs());
                    }

                    return;
                }

                // Resource key naming the kind of backup the user asked for, used in the
                // stop-and-start prompt. Network and Both both use the local wording.
                string backupOrlocal = string.Empty;

                if (BackupControlType == Util.BackupControlType.Cloud)
                    backupOrlocal = "BACKUPTYPE_BACKUP";
                else
                    backupOrlocal = "BACKUPTYPE_LOCAL";

                // A disk image executable is running that this control did not start itself, since
                // bdiskimagerunning is none. The user may stop it by writing "3" into
                // sch_term_diskimg.txt, or cancel the click.
                if (GarviNix.Utility.Util.IsExeRunning(IBID_DISKIMAGEBACKUPEXE, false) && bdiskimagerunning == DiskImageOpType.none)
                {
                    bckupstopped = false;

                    if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"),
                        LocalizationUtility.GetLocalizedMessage(backupOrlocal)), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {

                        objIDutil.WriteintoUTF8file(objGlobal.sAppPath, "sch_term_diskimg.txt", "3", true);

                        //// Avoid Freezing of the UI
                        while (!bckupstopped)
                        {
                            // Busy wait with a 1 ms sleep and DoEvents, so the UI keeps painting
                            // and handling messages. The loop ends only when bckupstopped turns
                            // true, and it has no timeout. The click handler stays here until
                            // then.
                            Thread.Sleep(1);
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        return;
                    }

                }
                else if (GarviNix.Utility.Util.IsBackupRunning(username))
                {
                    // BACKUPTYPE in the per-user server INI names the backup that is already
                    // running. This control's type together with that value decides whether to
                    // stop it, refuse, or redirect to the scheduler.
                    string backuptype = string.Empty;
                    bckupstopped = false;
                    objIDutil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\" + username + "\\",
                                                    IBWINSERVERINI,
                                                    ELMERAIDRIVE,
                                                    "BACKUPTYPE",
                                                    ref backuptype);
                    // Cloud mode: a local backup may be stopped after a prompt, and an online
                    // backup is refused. A network backup leads to an offer of the scheduler. CDP
                    // is stopped silently, and an unrecognised value lets the launch go ahead.
                    if (BackupControlType == Util.BackupControlType.Cloud)
                    {
                        if (backuptype == "LOCAL_INT")
                        {
                            bckupstopped = false;
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                // BlockLocalSummary is set to "1" before the termination file is
                                // written. The flag is therefore already in place when the stop
                                // request appears.
                                objIDutil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\",
                                                            IBWINIDRIVEINI,
                                                            ELMERAIDRIVE,
                                                            "BlockLocalSummary",
                                                            "1");

                                // This termination file is named from objGlobal.sUsername, not
                                // from the INI username read above.
                                objIDutil.WriteintoUTF8file(objGlobal.sAppPath, "Localbackup_term_" + objGlobal.sUsername + ".txt", "3", true);

                                ////// Avoid Freezing of the UI
                                while (!bckupstopped)
                                {
                                    Thread.Sleep(1);
                                    Application.DoEvents();
                                }
                            }
                            else
                            {
                                // Declining hides the progress panel, unlike the other declines,
                                // which just return.
                                pnl_BkpProgress_BkpCtrl.Hide();
                                return;
                            }
                        }
                        else if (backuptype == "CDP_UNDERWAY")
                        {
                            // A CDP run is asked to stop without a prompt and without waiting. The
                            // handler goes straight on to the launch checks.
                            objIDutil.WriteintoUTF8file(
                                objGlobal.sAppPath,
                                SCH_TERM_FILE,
                                "3",
                                true);
                        }
                        else if (backuptype == "ONLINE_INT" || backuptype == "ONLINE_SCH")
                        {
                            var DialogResultVal = MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), "", MessageBoxFormButtons.OK);

                            return;
                        }
                        else if (backuptype == "LOCAL_SCH")
                        {
                            bckupstopped = false;
                            // Message for Trying to perform a backup with in-progress local backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                objIDutil.WriteintoUTF8file(objGlobal.sAppPath, SCH_TERM_FILE, "3", true);

                                // For a scheduled local run, BackupEnd is called before the wait,
                                // which the interactive local branch does not do.
                                BackupEnd();

                                ////// Avoid Freezing of the UI
                                while (!bckupstopped)
                                {
                                    Thread.Sleep(1);
                                    Application.DoEvents();
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (backuptype == "NETWORK_INT" || backuptype == "NETWORK_SCH")
                        {
                            // Message for Trying to perform a backup with in-progress network backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_SCH"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_NETWORK"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                if (LaunchSchedulerScreen != null)
                                {
                                    LaunchSchedulerScreen(backupSetName);
                                }
                            }

                            return;
                        }
                    }
                    else if (BackupControlType == Util.BackupControlType.Both)
                    {
                        // Hybrid mode refuses to start while any local backup runs. Online and
                        // network runs lead to an offer of the scheduler, and every path except
                        // CDP returns.
                        if (backuptype == "LOCAL_INT" || backuptype == "LOCAL_SCH")
                        {
                            var DialogResultVal = MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"),
                            "", MessageBoxFormButtons.OK);

                            return;
                        }
                        else if (backuptype == "CDP_UNDERWAY")
                        {
                            objUtil.WriteintoUTF8file(
                                objGlobal.sAppPath,
                                SCH_TERM_FILE,
                                "3",
                                true);
                        }
                        else if (backuptype == "ONLINE_INT" || backuptype == "ONLINE_SCH")
                        {
                            // Message for Trying to perform a backup with in-progress online backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_SCH"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                if (LaunchSchedulerScreen != null)
                                {
                                    LaunchSchedulerScreen(backupSetName);
                                }
                            }

                            return;
                        }
                        else if (backuptype == "NETWORK_INT" || backuptype == "NETWORK_SCH")
                        {
                            // Message for Trying to perform a backup with in-progress network backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_SCH"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_NETWORK"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                if (LaunchSchedulerScreen != null)
                                {
                                    LaunchSchedulerScreen(backupSetName);
                                }
                            }

                            return;
                        }
                    }
                    else if (BackupControlType == Util.BackupControlType.Network)
                    {
                        // Network mode mirrors the cloud rules with network wording. Here it is a
                        // running network backup that gets refused.
                        if (backuptype == "LOCAL_INT")
                        {
                            bckupstopped = false;
                            // Message for Trying to perform a backup with in-progress local backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"),LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP")),
                           "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                objIDutil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\",
                                                            IBWINIDRIVEINI,
                                                            ELMERAIDRIVE,
                                                            "BlockLocalSummary",
                                                            "1");

                                objIDutil.WriteintoUTF8file(objGlobal.sAppPath, "Localbackup_term_" + objGlobal.sUsername + ".txt", "3", true);

                                ////// Avoid Freezing of the UI
                                while (!bckupstopped)
                                {
                                    Thread.Sleep(1);
                                    Application.DoEvents();
                                }
                            }
                            else
                            {
                                pnl_BkpProgress_BkpCtrl.Hide();
                                return;
                            }
                        }
                        else if (backuptype == "CDP_UNDERWAY")
                        {
                            objIDutil.WriteintoUTF8file(
                                objGlobal.sAppPath,
                                SCH_TERM_FILE,
                                "3",
                                true);
                        }
                        else if (backuptype == "NETWORK_INT" || backuptype == "NETWORK_SCH")
                        {
                            var DialogResultVal = MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"),
                            "", MessageBoxFormButtons.OK);

                            return;
                        }
                        else if (backuptype == "LOCAL_SCH")
                        {
                            bckupstopped = false;
                            // Message for Trying to perform a backup with in-progress local backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_NETWORK")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                objIDutil.WriteintoUTF8file(objGlobal.sAppPath, SCH_TERM_FILE, "3", true);

                                BackupEnd();
                                
                                ////// Avoid Freezing of the UI
                                while (!bckupstopped)
                                {
                                    Thread.Sleep(1);
                                    Application.DoEvents();
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (backuptype == "ONLINE_INT" || backuptype == "ONLINE_SCH")
                        {
                            // Message for Trying to perform a backup with in-progress online backup
                            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_SCH"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_BACKUP"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_NETWORK")),
                        "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                if (LaunchSchedulerScreen != null)
                                {
                                    LaunchSchedulerScreen(backupSetName);
                                }
                            }

                            return;
                        }
                    }
                }

                // Hybrid backups need the selected drive to be ready and writable first. A path
                // DriveInfo cannot accept makes the constructor throw, and the outer catch logs it
                // without launching.
                if (BackupControlType == Util.BackupControlType.Both)
                {
                    if (!(new DriveInfo(SelectedDrive.Path).IsReady))
                    {
                        if (SelectedDrive.DriveConnectionType == DriveConnectionType.WifiDrive)
                        {
                            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_WIFI_NOT_CONNECTED"), SelectedDrive.DisplayName), "", MessageBoxFormButtons.OK);
                        }
                        else
                        {
                            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_DRIVE_NOT_CONNECTED"), SelectedDrive.DisplayName), "", MessageBoxFormButtons.OK);
                        }

                        return;
                    }
                    else if (
                        !objUtil.ChkforWriteAccess_Folder(SelectedDrive.Path + "\\" +
                                                          UserDetails.strPortablePath + "\\"))
                    {
                        // The write test targets the portable folder under the drive root, not the
                        // root itself. Failure shows the permission message with the drive's
                        // display name.
                        MessageBoxForm.Show(
                            Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), SelectedDrive.DisplayName), "", MessageBoxFormButtons.OK);
                        return;
                    }

                    // While the content grid is busy updating, the click is refused instead of
                    // queued.
                    if (this.cstmdtgdBkpSetContent.IsBusy)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_UPDBCKPSET"), "", MessageBoxFormButtons.OK);
                        return;
                    }
                    else if (SelectedDrive.DriveConnectionType == DriveConnectionType.WifiDrive)
                    {
                        // For Wi-Fi drives, a running Wi-Fi schedule needs the WifelmeRaSch flag
                        // set to "1" and the background or service executable running. Confirming
                        // writes the termination file and carries on at once without waiting.
                        // Declining cancels the click.
                        string wifiSch = "0";
                        objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\",
                                                      IBWINIDRIVEINI,
                                                      ELMERAIDRIVE,
                                                      "WifelmeRaSch",
                                                      ref wifiSch);
                        if (wifiSch == "1")
                        {
                            if (Util.IsExeRunning(ResourceDictionary.Resources.GetResource("BackgroundExe"), false) || Util.IsExeRunning(ResourceDictionary.Resources.GetResource("ServiceExe"), false))
                            {
                                if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_SCH_IN_PROG"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                                {
                                    objUtil.WriteintoUTF8file(objGlobal.sAppPath, SCH_TERM_FILE, "3", true);
                                }
                                else
                                {
                                    return;
                                }
                            }

                        }
                    }

                    // The backup file list is refreshed only after every hybrid check has passed,
                    // so the empty-content test below sees current items.
                    UpdateBackupFiles(false);
                }

                // Empty content does not launch at once. Locked sets return silently, and a
                // declined or failed ShowLocalTreeView returns too. Cloud mode then also requires
                // the default set for the profile to have content.
                if (cstmdtgdBkpSetContent.Items.Count == 0)
                {
                    if ((BackupControlType == Util.BackupControlType.Cloud && isOnlineBkpSetLocked) ||
                        (BackupControlType == Util.BackupControlType.Both && isLocalBkpSetLocked)
                       )
                    {
                        return;
                    }

                    if (!ShowLocalTreeView())
                        return;

                    if (BackupControlType == Util.BackupControlType.Cloud)
                    {
                        List<string> lstBkpContent = new List<string>();

                        // This local backupSetName shadows the field of the same name. The field,
                        // used later for prevbkpset, is unchanged.
                        string backupSetName = @"Default BackupSet_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename);

                        objUtil.ReadBackupSetContent(backupSetName, userName,
                            ref lstBkpContent);

                        if (lstBkpContent.Count == 0)
                            return;
                    }
                }

                // Clearing ActiveControl takes focus off whichever child held it before the
                // launch.
                this.ActiveControl = null;

                // Nothing happens unless LaunchBackup has a subscriber; in that case the animation
                // timer is not started either. In cloud mode the destination text is resolved
                // first, because it is passed to LaunchBackup.
                if (LaunchBackup != null)
                {
                    if (BackupControlType == Util.BackupControlType.Cloud)
                    {
                        UpdateBackupDestination();
                        prevbkpset = backupSetName;
                    }

                    // The timer is enabled before the launch, so the bar animates until
                    // UpdateBackupProgressBar receives its first snapshot and stops it.
                    timer_BackupProgress.Enabled = true;
                    LaunchBackup(txtBackupLocation.Text, BackupControlType, false);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("btnBackupNow_Click: " + ex.ToString());
            }
        }

        /// <summary>
        /// Resolves the text of the destination box. Any MIRROR value other than "0" shows the
        /// computer name for userName. "0" shows the contents of the file named by the
        /// BackupLocation resource in the per-user folder.
        /// </summary>
        private void UpdateBackupDestination()
        {

            string mirror = string.Empty;

            GlobalOperation objGlobalOperation = new GlobalOperation();

            objUtil.ReadUserProfile(objGlobalOperation.sAppPath + IBCOMMON + "\\" + objGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE,
                         "MIRROR", ref mirror);

            if (mirror != "0")
            {
                txtBackupLocation.Text = objUtil.GetCompName(userName);

            }
            else
            {
                string backuploc = ResourceDictionary.Resources.GetResource("BackupLocation");
                string strBackupLocation = string.Empty;

                objUtil.Read_File(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\",
                    backuploc, ref strBackupLocation);

                txtBackupLocation.Text = strBackupLocation;
            }
        }

        public void SetBackupType(bool IsOnlineBackup)
        {

        }

        /// <summary>
        /// Handles scanning status 
        /// </summary>
        /// <param name="statustext"></param>
        public void SetScanningText(string statustext)
        {
            try
            {
                // Callers use this to show scan status in lblBackupProgress. Any exception is
                // logged with its message only and not rethrown.
                lblBackupProgress.Text = statustext;
            }
            catch(Exception ex)
            {
                objUtil.Write_Trace("SetScanningText: " + ex.Message);
            }
        }

        /// <summary>
        /// Gives an indeterminate animation: each tick adds 1 and wraps at 100 back to 0, so the
        /// bar cycles through 0 to 99. The bar caption and the taskbar status text are cleared on
        /// every tick, and errors are swallowed.
        /// </summary>
        private void timer_BackupProgress_Tick(object sender, EventArgs e)
        {
            try
            {
                prgsbar_LocalBackup.Value++;

                if (prgsbar_LocalBackup.Value >= 100)
                {
                    prgsbar_LocalBackup.Value = 0;
                }

                prgsbar_LocalBackup.ProgressText = "";

                GarviNix.Utility.TaskBarAnimator.TaskBarHelper.ShowStatus("");
            }
            catch { }
        }

        #endregion normal methods
    }
}
