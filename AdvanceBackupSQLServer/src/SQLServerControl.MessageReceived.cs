/*
 * Handles messages from the backup service's TCP connection and turns them into state changes in
 * the SQL Server backup and restore screen: progress display, scheduled-run results, database
 * lists after login, parsed dump files for restore, the wait cursor and the pause state.
 * Instance_MessageReceived first moves itself onto the UI thread, then dispatches on the message's
 * runtime type; AdvanceBackupResponse is matched twice, first to store login results and then in a
 * second, separate check for dump parsing and restore completion. The pause button, incoming pause
 * commands and progress messages all meet in PauseResumeClicked, which owns bPauseBackup and the
 * elapsed-time stopwatch. islocalprogress, set by each accepted progress message, decides which
 * pause type the button sends.
 */
namespace AdvanceBackup.SQLServer
{
    using AdvanceBackup.Properties;
    using GarviNix;
    using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
    using GarviNix.TCP;
    using GarviNix.Utility;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using UserControls;
    using UserControls.Utility;

    public partial class SQLServerControl : UserControl
    {
        /// <summary>
        /// Single entry point for every incoming message. The outer catch traces any exception
        /// raised while dispatching, including one thrown inside the marshalled Invoke call.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                // Control.Invoke is synchronous and re-enters this method on the UI thread with
                // the same arguments, so all handling below runs in the else branch on the UI
                // thread.
                if (base.InvokeRequired)
                {
                    base.Invoke(new SQLLogin.ParameterizedMethodInvoker(this.Instance_MessageReceived), new object[] { sender, message });
                }
                else
                {
                    if (message is ProgressResponse)
                    {
                        try
                        {
                            string str;
                            // Subscribers are told with status "0" to stop polling the service as
                            // soon as progress arrives.
                            if (this.StopServicePolling != null)
                            {
                                this.StopServicePolling(this, new Util.StatusEventArgs("0"));
                            }
                            string path = string.Empty;
                            ProgressResponse response = message as ProgressResponse;
                            // A failed backup hides the progress panel and re-enables the
                            // controls. Clearing bProgresRadioButtonSet lets the next run pick its
                            // radio button again, and nothing else in the message is read.
                            if (response.sCalledFrom.Equals("SQLBackupFailed"))
                            {
                                this.pnlProgress.Hide();
                                this.bProgresRadioButtonSet = false;
                                this.EnableDisableCtrl(true);
                                return;
                            }
                            string contents = response.Contents;
                            // Contents are "<ProgressType name>::<payload>";
                            // StringSplitOptions.None keeps empty parts, so "DatabaseProgres::x"
                            // gives ["DatabaseProgres", "x"]. Enum.Parse throws if the first part
                            // is not a ProgressType name, and the catch below traces that error.
                            string[] strArray = contents.Split(new string[] { "::" }, StringSplitOptions.None);
                            if (strArray.Length == 0)
                            {
                                util.Write_Trace("ERROR: SQLServerControl-Instance_MessageReceived()-Array empty. Contents value:" + contents);
                                return;
                            }
                            ProgressType type = (ProgressType) Enum.Parse(typeof(ProgressType), strArray[0]);
                            // DatabaseProgres is always handled. Backup and file progress are
                            // handled only when the contents carry the SQL Server backup set
                            // marker or the SQL progress message key; any other progress is
                            // ignored.
                            if ((type == ProgressType.DatabaseProgres)
                                || ((type == ProgressType.BackupProgress) && (response.Contents.Contains("IDSQLServerBkset") || response.Contents.Contains("MSG_ADV_SQL_BKPPROG")))
                                || ((type == ProgressType.FileProgress) && (response.Contents.Contains("IDSQLServerBkset") || response.Contents.Contains("MSG_ADV_SQL_BKPPROG"))))
                            {
                                // File-level progress marks the run as local.
                                // pic_PauseResume_Click reads islocalprogress to choose between
                                // the local and the online pause command.
                                if (type == ProgressType.FileProgress)
                                {
                                    this.islocalprogress = true;
                                }
                                else
                                {
                                    this.islocalprogress = false;
                                }
                                bool localEncrypt = false;
                                path = string.Empty;
                                // The current backup set name read here is reused below: it is
                                // trimmed for the local test, passed to CheckProperRadioButton,
                                // and passed to UpdateSQLProgress.
                                this.util.ReadUserProfile(this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\",
                                                          this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "SQLCurrBackupSetName",
                                                          ref path);
                                str = path.Trim();
                                // Only a set whose name ends in "[local]" (any case) reads its
                                // encryption flag. For example, "Nightly [Local]" with
                                // SQLServerLocalEnc "1" gives true, and "0" or empty gives false.
                                // Every other set name gives true.
                                if (str.ToLowerInvariant().EndsWith("[local]"))
                                {
                                    string sqlLocalEnc = string.Empty;
                                    this.util.ReadUserProfile(
                                        this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\",
                                        this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "SQLServerLocalEnc", ref sqlLocalEnc);
                                    if (sqlLocalEnc.Trim() == "1")
                                    {
                                        localEncrypt = true;
                                    }
                                    else
                                    {
                                        localEncrypt = false;
                                    }
                                }
                                else
                                {
                                    localEncrypt = true;
                                }
                                // Restore progress, the SQL backup's own (local or both), and
                                // backup progress that is not a disk or system image backup, drive
                                // the backup progress display. Pure SQL progress goes to the
                                // restore list instead.
                                if ((response.OpType == OpType.SQLRestoreProgress) || (response.OpType == OpType.SQLLocal) || (response.OpType == OpType.SQLBoth) || (((response.OpType == OpType.Backup)
                                                                                        && !response.Contents.Contains
                                                                                                ("IDDiskImageBkset"))
                                                                                       && (
                                                                                           !response.Contents.Contains
                                                                                                ("IDSystemImageBkset")
                                                                                               &&
                                                                                               !response.Contents.Contains
                                                                                                    (
                                                                                                        "Disk Image local backup is in progress"))))
                                {
                                    // The radio buttons are set once per run. The flag is cleared
                                    // again on a failure message and on a scheduled Backup result.
                                    if (!this.bProgresRadioButtonSet)
                                    {
                                        this.CheckProperRadioButton(path, response);
                                        this.bProgresRadioButtonSet = true;
                                    }
                                    string path1 = "";
                                    string path2 = "";
                                    // The per-user flag PAUSEBACKUP lives in the user's own
                                    // subfolder; the scheduled flag PAUSEBACKUP_SCH lives in the
                                    // common folder. Either one at "1" switches the display to
                                    // paused. This path only ever pauses; it never resumes.
                                    util.ReadUserProfile(this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\" + this.ApplicationDetails.UserName + @"\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "PAUSEBACKUP", ref path1);
                                    util.ReadUserProfile(this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref path2);
                                    if ((path1 == "1") || (path2 == "1"))
                                    {
                                        this.bPauseBackup = true;
                                        this.PauseResumeClicked(true);
                                    }
                                    // strArray[1] is the payload after the type name.
                                    this.UpdateSQLProgress(response, strArray[1], localEncrypt, response.OpType, path);
                                }
                                else if (response.OpType == OpType.SQLProgress)
                                {
                                    string contentsRestore = string.Empty;
                                    // Restore progress names a dump file and its status. The
                                    // status goes into column index 3 of the restore list row
                                    // whose text equals that dump path; the SQLParseDMP branch
                                    // below builds each row with exactly that column.
                                    if (strArray.Length >= 2)
                                    {
                                        contentsRestore = strArray[1];
                                        if (!string.IsNullOrEmpty(contentsRestore))
                                        {
                                            SQLParserResponseRestore di = new SQLParserResponseRestore();
                                            di = this.ParseRestore(contentsRestore);
                                            string dmpfile = di.mDmpName;
                                            string send = di.sStatus;
                                            if ((!string.IsNullOrEmpty(dmpfile)) && (!string.IsNullOrEmpty(send)))
                                            {
                                                var q = lvwRstDatabases.m_ListViewControl.Items.Cast<ListViewItem>().Where(item => item.Text.Equals(dmpfile)).Select(item => lvwRstDatabases.m_ListViewControl.Items.IndexOf(item)).FirstOrDefault();
                                                lvwRstDatabases.m_ListViewControl.Items[q].SubItems[3].Text = send;
                                            }
                                        }
                                    }
                                    // The raw payload is also passed on with "0" as its second
                                    // argument.
                                    this.UpdateSQLRestoreProgress(strArray[1], "0");
                                }
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        catch (Exception exception)
                        {
                            if (this.util != null)
                            {
                                this.util.Write_Trace("Error on receiving SQL backup progress response " +
                                    exception.ToString());
                            }
                        }
                    }
                    else if (message is BackupRestoreResult)
                    {
                        // Any result clears cachedresponse before it is examined. AppProfileUser
                        // is read so the result can be matched to the current profile.
                        BackupRestoreResult backupRestoreResult = message as BackupRestoreResult;
                        string appProfileUser = "";
                        this.cachedresponse = null;
                        this.util.ReadUserProfile(this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "AppProfileUser", ref appProfileUser);
                        // OpType arrives as a string here, so it is compared with the enum
                        // member's name.
                        if (backupRestoreResult.OpType == OpType.UnderProgress.ToString())
                        {
                            if (backupRestoreResult.Errors == "BKP_UNDERWAY")
                            {
                                string backupType = "";
                                // BACKUPTYPE is read from the folder of the user named in the
                                // result, not from the folder of the user running this screen.
                                this.util.ReadUserProfile(this.ApplicationDetails.AppDataPath + this.IBCOMMON + @"\" + backupRestoreResult.UserName + @"\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "BACKUPTYPE", ref backupType);
                                // Only a result for this profile (special characters stripped) and
                                // this user (case-insensitive) is reported. Otherwise the method
                                // only re-enables the button below.
                                if ((appProfileUser == Util.StripSpecialChars(Util.GetCurrentProfilename())) && (string.Compare(backupRestoreResult.UserName, this.ApplicationDetails.UserName.Trim(), true) == 0))
                                {
                                    if (backupType == "ONLINE_INT")
                                    {
                                        this.util.Write_Trace("Unable to proceed as the backup operation is underway");
                                    }
                                    else if (backupType == "CDP_UNDERWAY")
                                    {
                                        // A CDP run that is already underway writes "3" to
                                        // SCH_TERM_FILE instead of tracing.
                                        this.util.WriteintoUTF8file(this.ApplicationDetails.AppDataPath, this.SCH_TERM_FILE, "3", true);
                                    }
                                    else if ((backupType == "LOCAL_INT") || ((backupType == "LOCAL_SCH") || (backupType == "ONLINE_SCH")))
                                    {
                                        string underwayMessage = string.Empty;
                                        if ((backupType == "LOCAL_SCH") || (backupType == "LOCAL_INT"))
                                        {
                                            // Both local types build the message with the local
                                            // type name and ONLINE_SCH uses the online name. The
                                            // message is written to the trace only, not shown to
                                            // the user.
                                            underwayMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));
                                        }
                                        else if (backupType == "ONLINE_SCH")
                                        {
                                            underwayMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_ONLINE"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));
                                        }
                                        this.util.Write_Trace(underwayMessage);
                                    }
                                }
                                // The schedule-now button is re-enabled for any BKP_UNDERWAY
                                // result, matched or not, and handling stops.
                                this.btnSqlBkpSchNow.Enabled = true;
                                return;
                            }
                        }
                        else if ((string.Compare(backupRestoreResult.OpType, "Backup", true) == 0) && backupRestoreResult.IsSchedule)
                        {
                            // A finished scheduled Backup (name compared case-insensitively) takes
                            // the screen out of progress mode. The stopwatch is reset so the next
                            // run's elapsed time starts at zero.
                            this.pnlProgress.Visible = false;
                            this.bProgresRadioButtonSet = false;
                            this.EnableDisableCtrl(true);
                            this.backupElapsed_Stopwatch.Stop();
                            this.backupElapsed_Stopwatch.Reset();
                            this.backupElapsed_Timer.Stop();
                        }
                    }
                    else if (message is AdvanceBackupResponse)
                    {
                        AdvanceBackupResponse response2 = message as AdvanceBackupResponse;
                        AdvanceCommands commandType = response2.CommandType;
                        if (commandType == AdvanceCommands.SQLLogin)
                        {
                            // The response-received flag is set even when the login failed. A
                            // failed login then returns, so the second AdvanceBackupResponse check
                            // below does not run for it.
                            this.bTcpRespRecvd = true;
                            if (!response2.IsSuccess)
                            {
                                return;
                            }
                            if (response2.Response != null)
                            {
                                // If Response is not a List<DatabaseDetail>, `as` yields null and
                                // the count check below ends handling. Databases and SimpleDbList
                                // end up holding the response's own lists.
                                List<DatabaseDetail> response = response2.Response as List<DatabaseDetail>;
                                this.Databases = new List<DatabaseDetail>();
                                this.Databases = response;
                                this.SimpleDbList = new List<string>();
                                this.SimpleDbList = response2.SimpleDBList;
                            }
                            // A login with no databases stops here. Otherwise control falls
                            // through to the second check, where SQLLogin matches no case and only
                            // stops polling.
                            if ((this.Databases == null) || (this.Databases.Count <= 0))
                            {
                                return;
                            }
                        }
                    }
                    // This check is separate from the chain above, so it sees every
                    // AdvanceBackupResponse that was not ended by a return there.
                    if (message is AdvanceBackupResponse)
                    {
                        if (this.StopServicePolling != null)
                        {
                            this.StopServicePolling(this, new Util.StatusEventArgs("0"));
                        }
                        AdvanceBackupResponse response3 = message as AdvanceBackupResponse;
                        switch (response3.CommandType)
                        {
                            case AdvanceCommands.SQLParseDMP:
                                {
                                    // Each SQLParseDMP response describes one dump file. Its
                                    // details are kept in dmpDetailsList, copied into the restore
                                    // text boxes, and appended as a checked row in the restore
                                    // list.
                                    if (!(response3.Response is DMPDetails))
                                    {
                                        break;
                                    }
                                    DMPDetails item = response3.Response as DMPDetails;
                                    this.dmpDetailsList.Add(item);
                                    if (!string.IsNullOrEmpty(item.sDMPName))
                                    {
                                        // Only the part after the last backslash is shown:
                                        // "D:\Bak\db.dmp" becomes "db.dmp". With no backslash,
                                        // LastIndexOf gives -1, so the whole name is kept.
                                        this.lblDMPFileName.Text = item.sDMPName.Substring(item.sDMPName.LastIndexOf(@"\") + 1);
                                    }
                                    this.txtDataFileName.Text = item.sDMPDataPath;
                                    this.txtLogFileName.Text = item.sDMPLogPath;
                                    if (item.sRstDataName != null)
                                    {
                                        // The first and last characters are dropped, so "[Sales]"
                                        // becomes "Sales".
                                        this.txtDatabaseName.Text = item.sRstDataBaseName.Substring(1, item.sRstDataBaseName.Length - 2);
                                    }
                                    if (item.sRstDataPath != null)
                                    {
                                        // The folder part of the target path is kept. For
                                        // "D:\x.mdf" that is "D:", which gets a backslash so that
                                        // Directory.Exists tests the drive root rather than the
                                        // drive's current directory.
                                        string path = item.sRstDataPath.Substring(0, item.sRstDataPath.LastIndexOf('\\'));
                                        if (path.Trim().Length == 2)
                                        {
                                            path = path + @"\";
                                        }
                                        // A folder that does not exist on this machine leaves the
                                        // box empty, so the user must choose one.
                                        if (Directory.Exists(path))
                                        {
                                            this.txtRstDataFileName.Text = path;
                                        }
                                        else
                                        {
                                            this.txtRstDataFileName.Text = string.Empty;
                                        }
                                    }
                                    if (item.sRstLogPath != null)
                                    {
                                        // The same folder extraction and root handling as for the
                                        // data path, applied to the log target.
                                        string logFolder = item.sRstLogPath.Substring(0, item.sRstLogPath.LastIndexOf('\\'));
                                        if (logFolder.Trim().Length == 2)
                                        {
                                            logFolder = logFolder + @"\";
                                        }
                                        if (Directory.Exists(logFolder))
                                        {
                                            this.txtRstLogFileName.Text = logFolder;
                                        }
                                        else
                                        {
                                            this.txtRstLogFileName.Text = string.Empty;
                                        }
                                    }
                                    // Counts one step for each parsed dump file received.
                                    nGlobalindex = nGlobalindex + 1;
                                    ListViewItem dmpRow = new ListViewItem();
                                    dmpRow.Text = item.sDMPName;
                                    // Row layout: column 0 is the full dump path, 1 is the
                                    // formatted size, 2 is the last write time, and 3 is the
                                    // status later filled by restore progress. A missing file
                                    // still gets three empty columns so index 3 exists.
                                    if (File.Exists(item.sDMPName))
                                    {
                                        FileInfo info = new FileInfo(item.sDMPName);
                                        string fileSize = Util.FormatSize(Convert.ToInt64(info.Length));
                                        string dtmAccessDate = File.GetLastWriteTime(item.sDMPName).ToString();
                                        dmpRow.SubItems.Add(fileSize);
                                        dmpRow.SubItems.Add(dtmAccessDate);
                                        dmpRow.SubItems.Add(string.Empty);
                                    }
                                    else
                                    {
                                        dmpRow.SubItems.Add(string.Empty);
                                        dmpRow.SubItems.Add(string.Empty);
                                        dmpRow.SubItems.Add(string.Empty);
                                    }
                                    // Inserting at Count appends the row. The newest row is then
                                    // checked and the list focused, so each parsed dump is
                                    // selected for restore by default.
                                    this.lvwRstDatabases.m_ListViewControl.Items.Insert(this.lvwRstDatabases.m_ListViewControl.Items.Count, dmpRow);
                                    if (this.lvwRstDatabases.m_ListViewControl.Items.Count > 0)
                                    {
                                        this.lvwRstDatabases.m_ListViewControl.Items[this.lvwRstDatabases.m_ListViewControl.Items.Count - 1].Checked = true;
                                        this.lvwRstDatabases.m_ListViewControl.Focus();
                                    }
                                    break;
                                }
                            case AdvanceCommands.SQLRestore:
                                // A SQLRestore response ends the restore through the same
                                // completion routine the restore worker uses.
                                this.bgWorkerRestore_RunWorkerCompleted();
                                break;
                        }
                    }
                    else if (message is TCPCommand)
                    {
                        TCPCommand command = message as TCPCommand;
                        // While mailbox details are being fetched, the contents "1" show the wait
                        // cursor; any other value restores the default cursor.
                        if ((command != null) && (command.Command == Commands.GettingMBoxDetails))
                        {
                            if (command.Contents == "1")
                            {
                                base.Cursor = Cursors.WaitCursor;
                            }
                            else
                            {
                                base.Cursor = Cursors.Default;
                            }
                        }
                    }
                    else if (message is PauseCommand)
                    {
                        PauseCommand command2 = message as PauseCommand;
                        switch (command2.Pausetype)
                        {
                            // Online pause commands for Exchange and SQL share one path: "0"
                            // resumes and any other value pauses.
                            case PauseType.ExchPauseBackup:
                            case PauseType.SQLPauseBackup:
                                {
                                    if (command2.Contents == "0")
                                    {
                                        this.bPauseBackup = false;
                                    }
                                    else
                                    {
                                        this.bPauseBackup = true;
                                    }
                                    this.PauseResumeClicked(this.bPauseBackup);
                                    return;
                                }
                            case PauseType.ExchPauseBackupLocal:
                            // Local pause commands compute the state separately.
                            // PauseResumeClicked still stores it in bPauseBackup, so both branches
                            // leave the field matching the display.
                            case PauseType.SQLPauseBackupLocal:
                                {
                                    bool pauseState = false;
                                    if (command2.Contents == "0")
                                    {
                                        pauseState = false;
                                    }
                                    else
                                    {
                                        pauseState = true;
                                    }
                                    this.PauseResumeClicked(pauseState);
                                    return;
                                }
                            default:
                                {
                                    return;
                                }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this.util.Write_Trace("Error in SQLServerControl.Instance_MessageReceived: " + exception.ToString());
            }
        }

        /// <summary>
        /// Toggles pause from the button. Both profile flags are written first, and they are the
        /// same pair the progress handler reads. Clearing them on resume keeps the next progress
        /// message from switching the display back to paused. The command sent is local or online
        /// according to islocalprogress, and any exception is swallowed without a trace.
        /// </summary>
        private void pic_PauseResume_Click(object sender, EventArgs e)
        {
            try
            {

                if (this.bPauseBackup)
                {
                    util.WriteUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    util.WriteUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + @"\" + ApplicationDetails.UserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");

                    this.bPauseBackup = false;
                    if (!islocalprogress)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.SQLPauseBackup, this.ApplicationDetails.UserName, "0"));
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.SQLPauseBackupLocal, this.ApplicationDetails.UserName, "0"));
                    }
                 
                }
                else
                {
                    // Pausing writes the same two flags with "1", in the reverse order, so a
                    // progress message read later keeps the display paused.
                    util.WriteUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + @"\" + ApplicationDetails.UserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "1");
                    util.WriteUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");

                    this.bPauseBackup = true;
                    if (!islocalprogress)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.SQLPauseBackup, this.ApplicationDetails.UserName, "1"));
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.SQLPauseBackupLocal, this.ApplicationDetails.UserName, "1"));
                    }



                }
                // The display is synced from the new state after the command is sent.
                this.PauseResumeClicked(this.bPauseBackup);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Single place where the pause state reaches the screen; it is called by the button, by
        /// progress messages and by incoming pause commands. A paused run shows the play image and
        /// stops the stopwatch without resetting it, so resuming continues the same elapsed count.
        /// The timer is enabled on resume but never disabled here. Exceptions are swallowed.
        /// </summary>
        public void PauseResumeClicked(bool bpause)
        {
            try
            {
                this.bPauseBackup = bpause;
                if (this.bPauseBackup)
                {
                    this.pictpauseresume.Image = AdvanceBackup.Properties.Resources.play_btn;
                    this.backupElapsed_Stopwatch.Stop();
                }
                else
                {
                    this.pictpauseresume.Image = AdvanceBackup.Properties.Resources.pause_btn;
                    this.backupElapsed_Stopwatch.Start();
                    this.backupElapsed_Timer.Enabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the local or online radio button for the running backup. It returns without change
        /// when the set name is empty and the contents carry neither the SQL Server backup set
        /// marker nor "[local]". A set name ending in "[local]" (any case), or contents containing
        /// "[Local]", selects local, and the encryption combo is set to index 1 when
        /// SQLServerLocalEnc is "1", otherwise index 0. Anything else selects online. It pauses the
        /// calling UI thread for 10 ms before and after, and swallows any exception.
        /// </summary>
        private void CheckProperRadioButton(string strCurrBkpSetName, ProgressResponse response)
        {
            try
            {
                if ((string.IsNullOrEmpty(strCurrBkpSetName) && !response.Contents.Contains("IDSQLServerBkset")) && !response.Contents.Contains("[local]"))
                {
                    return;
                }
                Thread.Sleep(10);
                if (strCurrBkpSetName.Trim().ToLowerInvariant().EndsWith("[local]") || response.Contents.Contains("[Local]"))
                {
                    this.rbLocalBkp.Checked = true;
                    string bKPSET = string.Empty;
                    this.util.ReadUserProfile(this.ApplicationDetails.AppDataPath + @"IBCOMMON\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "SQLServerLocalEnc", ref bKPSET);
                    if (bKPSET.Trim() == "1")
                    {
                        this.cmbLocalEncrypt.SelectedIndex = 1;
                    }
                    else
                    {
                        this.cmbLocalEncrypt.SelectedIndex = 0;
                    }
                }
                else
                {
                    this.rbOnlineBkp.Checked = true;
                }
                Thread.Sleep(10);
            }
            catch
            {
            }
        }
    }
}
