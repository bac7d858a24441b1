/*
 * Turns SQL Server backup and restore progress messages into updates on the control's panels, and
 * loads, saves and schedules the SQL backup set definition. UpdateSQLProgress and
 * UpdateSQLRestoreProgress pass each raw message to Parse, which pulls attribute values into a
 * SQLParserResponse. From that they set the progress bar, percentage label, file counts and times.
 * Elapsed time is StartMillisecond plus backupElapsed_Stopwatch; that pair and
 * bProgresRadioButtonSet carry state from one message to the next. SaveBackupSet validates the
 * form, registers the set with util.WriteBackupSetXML and then writes a Unicode _bkpdata.txt file.
 * btnSqlBkpSchNow_Click only opens the scheduler after that save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using UserControls;
using GarviNix.Utility;
using GarviNix.TCP;
using System.Net.NetworkInformation;
using System.Text;
using System.Collections;
using UserControls.Utility;
using Microsoft.Win32;
using Backup.Forms;

namespace AdvanceBackup.SQLServer
{
    public partial class SQLServerControl : UserControl
    {
        /// <summary>
        /// Acts only when the opType argument is SQLLocal or SQLBoth, and only on messages for the
        /// logged-in user. A message containing MSG_ADV_SQL_BKPPROG resets the panel for a new run,
        /// and any other message updates progress. Any exception ends the handler through the outer
        /// catch, so labels already set before the failure keep their new values.
        /// </summary>
        private void UpdateSQLProgress(ProgressResponse response, string strMsgArr,
            bool bIsOnlineOrExpress, OpType opType, string strCurrBkpSetName)
        {
            try
            {
                if ((opType == OpType.SQLLocal) || (opType == OpType.SQLBoth))
                {
                    // This marker starts a run: the value labels are hidden, the bar and label go
                    // to zero, the stopwatch restarts and StartMillisecond is cleared, so elapsed
                    // time counts from zero.
                    if (response.Contents.Contains("MSG_ADV_SQL_BKPPROG"))
                    {
                        lblTimeElapsed_Val.Visible = false;
                        lblCompletedFiles_Val.Visible = false;
                        lblRemainingFiles_Val.Visible = false;
                        progressBarBkp.Value = 0;
                        lblBkpProgressPerc_BkpCtrl.Text = "0%";
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                        pictpauseresume.Visible = false;
                        lblDiskImgBkpProg.Text = "SQL Local backup is in progress...";
                        StartMillisecond = 0;
                        lblDiskImgFilePath.Text = string.Empty;
                        lblDiskImgFilePath.Visible = false;
                    }
                    // The user name comparison ignores case, and only the stored name is trimmed,
                    // not response.UserName.
                    if (string.Compare(response.UserName, ApplicationDetails.UserName.Trim(), true) == 0)
                    {
                        // The first message for this user shows the panel and locks the editing
                        // controls through EnableDisableCtrl(false). DoEvents lets the panel paint
                        // before the slower updates below.
                        if (!pnlProgress.Visible)
                        {
                            EnableDisableCtrl(false);
                            pnlProgress.Show();
                            pnlProgress.BringToFront();
                            Application.DoEvents();
                        }
                        string strContent = strMsgArr; string strPercent = string.Empty;
                        SQLParserResponse sQLParserResponse = null;
                        // Every later field (percentage, times, counts, file name) is read from
                        // this single parsed object.
                        sQLParserResponse = Parse(strContent);
                        bool bIsOnlineOrExpressAndBoth = false;
                        // CheckProperRadioButton runs once per operation, and this flag stops it
                        // repeating. btnRestore_Click clears the flag so the next operation
                        // selects the radio button again.
                        if (!bProgresRadioButtonSet)
                        {
                            CheckProperRadioButton(strCurrBkpSetName, response);
                            bProgresRadioButtonSet = true;
                        }
                        // Start messages skip this block. Only follow-up messages change the
                        // percentage and the time labels.
                        if (!(response.Contents.Contains("MSG_ADV_SQL_BKPPROG")))
                        {
                            if (response.OpType == OpType.SQLLocal)
                            {
                                pictpauseresume.Visible = false;
                                // The elapsed baseline is taken only while backupElapsed_Timer is
                                // still stopped. So the first message carrying telapse seeds it,
                                // and later messages rely on the stopwatch.
                                if (!backupElapsed_Timer.Enabled && sQLParserResponse != null && !string.IsNullOrEmpty(sQLParserResponse.TotElapsedTime))
                                {
                                    string[] arrSysts = sQLParserResponse.TotElapsedTime.Split(':');
                                    long lttlStartTime = 0;
                                    // telapse is split as hours:minutes:seconds into milliseconds.
                                    // For example, "01:02:03" gives 3600000 + 120000 + 3000 =
                                    // 3723000.
                                    lttlStartTime = long.Parse(arrSysts[0]) * 3600 * 1000 + long.Parse(arrSysts[1]) * 60 * 1000 + long.Parse(arrSysts[2]) * 1000;
                                    string strXMLData = "";
                                    util.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref strXMLData);
                                    if (!string.IsNullOrEmpty(strXMLData))
                                    {
                                        string[] strPreRunSts = strXMLData.Split(':');
                                        long.Parse(strPreRunSts[0]);
                                        long.Parse(strPreRunSts[1]);
                                        long.Parse(strPreRunSts[2]);
                                    }                                    
                                    // In the SQLLocal branch the baseline is only the message's
                                    // own telapse. The SQLBoth branch below can also add a stored
                                    // earlier total.
                                    StartMillisecond = lttlStartTime;
                                    // Starting the timer marks the baseline as taken. The
                                    // restarted stopwatch then measures time since this message,
                                    // and every elapsed display below shows StartMillisecond plus
                                    // its reading.
                                    backupElapsed_Timer.Start();
                                    backupElapsed_Stopwatch.Reset();
                                    backupElapsed_Stopwatch.Start();
                                }
                                if (response.OpType == OpType.SQLLocal)
                                {
                                    // When the caller reports a two-phase run, the local phase
                                    // fills only the first half of the bar.
                                    if (bIsOnlineOrExpress)
                                    {
                                        bIsOnlineOrExpressAndBoth = true;
                                    }
                                }
                                // A cached response is kept in cachedresponse, and
                                // bcachedresponserecieved is raised so other code in the class can
                                // act on it.
                                if (response.IsCached)
                                {
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }
                                if (bIsOnlineOrExpressAndBoth)
                                {
                                    // Integer division halves the reported value. For example,
                                    // totpers "80" shows 40%, and "75" shows 37%.
                                    progressBarBkp.Value = int.Parse(sQLParserResponse.ProgressPercentage) / 2;
                                    int percentage = int.Parse(sQLParserResponse.ProgressPercentage) / 2;
                                    strPercent = percentage.ToString() + "%";
                                }
                                else
                                {
                                    progressBarBkp.Value = int.Parse(sQLParserResponse.ProgressPercentage);
                                    int percentage = int.Parse(sQLParserResponse.ProgressPercentage);
                                    strPercent = percentage.ToString() + "%";
                                }
                                // The label sits 10 px right of the bar. The in-bar text x
                                // position uses the character count, not pixel width: a 200 px bar
                                // with "40%" gives (200 - 3) / 2 = 98.
                                lblBkpProgressPerc_BkpCtrl.Left = progressBarBkp.Right + 10;
                                lblBkpProgressPerc_BkpCtrl.Text = strPercent;
                                progressBarBkp.ProgressTextLocation = new Point((progressBarBkp.Width - strPercent.Length) / 2, 2);

                                lblDiskImgFilePath.Text = string.Empty;
                            }
                            else if (response.OpType == OpType.SQLBoth && response.Contents.Contains("IDSQLServerBkset"))
                            {

                                // PAUSEBACKUP_SCH is read from the common INI file. A value of "1"
                                // keeps the elapsed timer from starting below.
                                string sPauseFile = string.Empty;
                                util.ReadUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + "\\",
                                    IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPauseFile);
                                if (!backupElapsed_Timer.Enabled && sQLParserResponse != null && !string.IsNullOrEmpty(sQLParserResponse.TotElapsedTime))
                                {
                                    string[] arrSysts = sQLParserResponse.TotElapsedTime.Split(':');
                                    long lttlStartTime = 0, lttlPrevTime = 0;
                                    lttlStartTime = long.Parse(arrSysts[0]) * 3600 * 1000 + long.Parse(arrSysts[1]) * 60 * 1000 + long.Parse(arrSysts[2]) * 1000;
                                    string strXMLData = "";
                                    util.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref strXMLData);
                                    if (!string.IsNullOrEmpty(strXMLData))
                                    {
                                        string[] strPreRunSts = strXMLData.Split(':');
                                        lttlPrevTime = long.Parse(strPreRunSts[0]) * 3600 * 1000 + long.Parse(strPreRunSts[1]) * 60 * 1000 + long.Parse(strPreRunSts[2]) * 1000;
                                    }
                                    // While bPauseBackup is set, the stored DISKIMAGETIMEELAPSED
                                    // total is added so the clock carries on. For example, a
                                    // stored "00:10:00" plus a message telapse of "00:05:00" gives
                                    // 900000 ms.
                                    if (bPauseBackup)
                                    {
                                        StartMillisecond = lttlStartTime + lttlPrevTime;
                                    }
                                    else
                                    {
                                        StartMillisecond = lttlStartTime;
                                    }
                                    // With the pause flag at "1" the timer stays off, so the next
                                    // message takes this baseline branch again instead of using
                                    // the stopwatch.
                                    if (sPauseFile != "1")
                                    {
                                        backupElapsed_Timer.Start();
                                        backupElapsed_Stopwatch.Reset();
                                        backupElapsed_Stopwatch.Start();
                                    }
                                }
                                // The pause/resume icon is shown only for SQLBoth backup-set
                                // messages; the SQLLocal path and start messages hide it.
                                pictpauseresume.Visible = true;
                                // A [Local] set with encryption selected (index 1) counts as
                                // two-phase even if the caller passed false: the backup first,
                                // then encryption.
                                if (response.Contents.Contains("[Local]") &&
    response.Contents.Contains("IDSQLServerBkset") && cmbLocalEncrypt.SelectedIndex == 1)
                                {
                                    bIsOnlineOrExpress = true;
                                }
                                if (response.OpType == OpType.SQLBoth)
                                {
                                    if (bIsOnlineOrExpress)
                                    {
                                        bIsOnlineOrExpressAndBoth = true;
                                    }
                                }
                                if (response.IsCached)
                                {
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }
                                // The second phase maps into 50–100. For example, totpers "60"
                                // gives 50 + 60 / 2 = 80%.
                                if (bIsOnlineOrExpressAndBoth)
                                {
                                    // The status text depends on the selected radio button.
                                    // Local-with-encryption reports encryption. Online reports
                                    // encryption for a [Local] message with encryption on, and the
                                    // cloud phase otherwise.
                                    if (rbLocalBkp.Checked)
                                    {
                                        if (cmbLocalEncrypt.SelectedIndex == 1)
                                        {
                                            lblDiskImgBkpProg.Text = "Local backup completed. Encryption is in progress...";
                                        }
                                    }
                                    else if (rbOnlineBkp.Checked)
                                    {
                                        if (cmbLocalEncrypt.SelectedIndex == 1 && response.Contents.Contains("[Local]"))
                                        {
                                            lblDiskImgBkpProg.Text = "Local backup completed. Encryption is in progress...";
                                        }
                                        else
                                        {
                                            lblDiskImgBkpProg.Text = "Local backup completed. Cloud backup is in progress...";
                                        }
                                    }
                                    progressBarBkp.Value = 50 + (int.Parse(sQLParserResponse.ProgressPercentage) / 2);
                                    int percentage = 50 + (int.Parse(sQLParserResponse.ProgressPercentage) / 2);
                                    strPercent = percentage.ToString() + "%";
                                }
                                else
                                {
                                    progressBarBkp.Value = int.Parse(sQLParserResponse.ProgressPercentage);
                                    int percentage = int.Parse(sQLParserResponse.ProgressPercentage);
                                    strPercent = percentage.ToString() + "%";
                                }

                                lblBkpProgressPerc_BkpCtrl.Left = progressBarBkp.Right + 10;
                                lblBkpProgressPerc_BkpCtrl.Text = strPercent;
                                progressBarBkp.ProgressTextLocation = new Point((progressBarBkp.Width - strPercent.Length) / 2, 2);
                                lblDiskImgFilePath.Text = sQLParserResponse.FileName;
                                lblDiskImgFilePath.Visible = true;
                            }
                            // A non-empty tleft shows the time-left value. In both branches the
                            // elapsed text is StartMillisecond plus the stopwatch, formatted as
                            // two-digit hours, minutes and seconds.
                            if (!string.IsNullOrEmpty(sQLParserResponse.TotTimeLeft))
                            {
                                lblTimeRemaining_Val.Visible = lblTimeRemaining_Val.Visible = true;
                                lblTimeRemaining_Val.Text = sQLParserResponse.TotTimeLeft;
                                lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                                // For example, a baseline of 3723000 ms plus 7000 ms on the
                                // stopwatch gives 3730000 ms, shown as "01:02:10".
                                TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                                string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                 ts.Hours,
                                 ts.Minutes,
                                 ts.Seconds
                                 );
                                // uicontext.Send runs the label write synchronously through the
                                // captured UI synchronization context.
                                uicontext.Send(delegate (object x)
                                {
                                    lblTimeElapsed_Val.Text = ElapsedTime;
                                }, null);
                            }
                            else
                            {
                                // Without tleft, the "time remaining" caption stays visible while
                                // its value label is hidden.
                                lblTimeRemaining.Visible = true;
                                lblTimeRemaining_Val.Visible = false;
                                lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                                TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                                string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                 ts.Hours,
                                 ts.Minutes,
                                 ts.Seconds
                                 );
                                uicontext.Send(delegate (object x)
                                {
                                    lblTimeElapsed_Val.Text = ElapsedTime;
                                }, null);
                            }
                            // When telapse is present, the elapsed value is made visible and
                            // written once more from the same baseline.
                            if (!string.IsNullOrEmpty(sQLParserResponse.TotElapsedTime))
                            {
                                lblTimeElapsed_Val.Visible = true;
                                TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                                string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                 ts.Hours,
                                 ts.Minutes,
                                 ts.Seconds
                                 );
                                uicontext.Send(delegate (object x)
                                {
                                    lblTimeElapsed_Val.Text = ElapsedTime;
                                }, null);
                            }
                        }
                        // The heading follows response.OpType, which is a separate value from the
                        // opType argument checked at the top. For SQLBoth it keeps the text set
                        // earlier.
                        if (response.OpType == OpType.SQLRestore)
                        {
                            lblDiskImgBkpProg.Text = "SQL restore is in progress...";
                        }
                        else if (response.OpType == OpType.SQLLocal)
                        {
                            lblDiskImgBkpProg.Text = "SQL Local backup is in progress...";
                        }
                        lblCompletedFiles_Val.Visible = true;
                        lblRemainingFiles_Val.Visible = true;
                        
                        // The file name and time left are overwritten for every message that gets
                        // this far, start messages included.
                        lblDiskImgFilePath.Text = sQLParserResponse.FileName;
                        lblTimeRemaining_Val.Text = sQLParserResponse.TotTimeLeft;
                        try
                        {
                            // In the SQLProgress layout the remaining size is fTottrfrate itself.
                            // Otherwise it is fTottrfrate minus fCumSize, so 1000 and 400 give
                            // 600. If either value is not numeric, this catch keeps the previous
                            // label text without aborting the rest of the update.
                            long lRemainingSize = strContent.Contains("SQLProgress")
                                ? Convert.ToInt64(sQLParserResponse.fTottrfrate)
                                : Convert.ToInt64(sQLParserResponse.fTottrfrate) - Convert.ToInt64(sQLParserResponse.fCumSize);
                            lblCompletedFiles_Val.Text = Convert.ToString(sQLParserResponse.CompletedFiles)
                                + " (" + FormatSize(sQLParserResponse.fCumSize) + ")";
                            lblRemainingFiles_Val.Text = Convert.ToString(sQLParserResponse.RemainingFiles) +
                                " (" + FormatSize(Convert.ToString(lRemainingSize)) + ")";

                        }
                        catch
                        { }
                        // At 100% the counters drop their size suffix: the completed count is the
                        // reported count plus one, so "4" shows "5", and the remaining count shows
                        // "0".
                        if (int.Parse(sQLParserResponse.ProgressPercentage) == 100)
                        {
                            lblCompletedFiles_Val.Text = Convert.ToString(int.Parse(sQLParserResponse.CompletedFiles) + 1);
                            lblRemainingFiles_Val.Text = "0";
                        }
                        // Shows the elapsed-time and time-left rows for every message that reaches
                        // this point.
                        flow_DiskImgProg_TimeElapsed.Show();
                        flow_DiskImgProg_TimeEstimated.Show();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Converts the text with Util.ConvertToType("int64") and formats it with Util.FormatSize.
        /// Any failure, such as empty or non-numeric text, returns "0".
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// The tooltip names the action the icon will take: "Resume" while bPauseBackup is set,
        /// "Pause" otherwise.
        /// </summary>
        private void Pictpauseresume_MouseHover(object sender, EventArgs e)
        {

            try
            {
                if (bPauseBackup)
                {
                    tooltipLocalBkp.SetToolTip(pictpauseresume, "Resume");
                }
                else
                {
                    tooltipLocalBkp.SetToolTip(pictpauseresume, "Pause");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Drives the separate restore panel and does not check the user or the operation type. A
        /// reported 100 is capped at 99 before display, so the bar never reaches 100% from this
        /// method. sizeRemaining comes from the caller and is shown unchanged.
        /// </summary>
        private void UpdateSQLRestoreProgress(string strMsgArr, string sizeRemaining)
        {
            try
            {
                if (!pnlProgressRestore.Visible)
                {
                    pnlProgressRestore.Show();
                    pnlProgressRestore.BringToFront();
                    Application.DoEvents();
                }
                string strContent = strMsgArr; string strPercent = string.Empty;
                SQLParserResponse sQLParserResponse = null;
                sQLParserResponse = Parse(strContent);
                // The percentage is replaced in the parsed object itself, so every later use in
                // this method sees 99 instead of 100.
                if (int.Parse(sQLParserResponse.ProgressPercentage) == 100)
                {
                    sQLParserResponse.ProgressPercentage = "99";
                }
                progressBarRestore.Value = int.Parse(sQLParserResponse.ProgressPercentage);
                strPercent = int.Parse(sQLParserResponse.ProgressPercentage).ToString() + "%";
                lblResProgressPerc_BkpCtrl.Text = strPercent;
                progressBarRestore.ProgressTextLocation = new Point((progressBarRestore.Width - strPercent.Length) / 2, 2);
                lblDiskImgFilePath_Restore.Text = "SQL restore is in progress...";
                // Elapsed time is copied straight from telapse here, not computed from the
                // stopwatch. When telapse is empty, the label keeps its previous text.
                if (!string.IsNullOrEmpty(sQLParserResponse.TotElapsedTime))
                {
                    lblTimeElapsed_Val_Restore.Text = sQLParserResponse.TotElapsedTime;
                }

                lblTimeRemaining_Val_Restore.Text = sQLParserResponse.TotTimeLeft;
                lblCompletedFiles_Val_Restore.Text = sQLParserResponse.CompletedFiles;
                lblRemainingFiles_Val_Restore.Text = sQLParserResponse.RemainingFiles;
                lblDMPFileName.Text = sQLParserResponse.FileName;
                if (int.Parse(sQLParserResponse.ProgressPercentage) == 100)
                {
                    lblCompletedFiles_Val_Restore.Text = Convert.ToString(int.Parse(sQLParserResponse.CompletedFiles) + 1);
                    lblRemainingFiles_Val_Restore.Text = "0";
                }
                lblSizeRemaining.Text = sizeRemaining;
                flow_DiskImgProg_TimeElapsed_Restore.Show();
                flow_DiskImgProg_TimeEstimated_Restore.Show();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Reads only the dmpname and restorestatus attributes. It returns null if either lookup
        /// throws.
        /// </summary>
        private SQLParserResponseRestore ParseRestore(string content)
        {
            SQLParserResponseRestore objSQLResponse = null;
            try
            {
                objSQLResponse = new SQLParserResponseRestore
                {
                    mDmpName = Util.GetAttributeValue("dmpname=\"", content),
                    sStatus = Util.GetAttributeValue("restorestatus=\"", content)
                };
                return objSQLResponse;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads desc, totpers, telapse and tleft from any message, then picks one of two attribute
        /// layouts. Messages containing "SQLProgress" give completedfiles, remainingfiles,
        /// completedsize and remainingsize, and remainingsize goes into fTottrfrate. Other messages
        /// give backedupFilesCount, remainingFilesCount, totrfsize and cumsize. Each key includes
        /// the opening quote, so only the value between the quotes is looked up.
        /// </summary>
        private SQLParserResponse Parse(string content)
        {
            try
            {
                SQLParserResponse objSQLResponse = null;
                objSQLResponse = new SQLParserResponse();
                objSQLResponse.ProgressStatus = Util.GetAttributeValue("desc=\"", content);
                objSQLResponse.ProgressPercentage = Util.GetAttributeValue("totpers=\"", content);
                objSQLResponse.TotElapsedTime = Util.GetAttributeValue("telapse=\"", content);
                objSQLResponse.TotTimeLeft = Util.GetAttributeValue("tleft=\"", content);
                if (content.Contains("SQLProgress"))
                {
                    objSQLResponse.CompletedFiles = Util.GetAttributeValue("completedfiles=\"", content);
                    objSQLResponse.RemainingFiles = Util.GetAttributeValue("remainingfiles=\"", content);
                    objSQLResponse.fCumSize = Util.GetAttributeValue("completedsize=\"", content);
                    objSQLResponse.fTottrfrate = Util.GetAttributeValue("remainingsize=\"", content);
                    objSQLResponse.FileName = Util.GetAttributeValue("fname=\"", content);
                }
                else
                {
                    // An error in this layout leaves the remaining fields unset but still returns
                    // the object with the common fields.
                    try
                    {
                        objSQLResponse.CompletedFiles = Util.GetAttributeValue("backedupFilesCount=\"", content);
                        objSQLResponse.RemainingFiles = Util.GetAttributeValue("remainingFilesCount=\"", content);
                        objSQLResponse.FileName = Util.GetAttributeValue("fname=\"", content);
                        objSQLResponse.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                        objSQLResponse.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                        objSQLResponse.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                        
                    }
                    catch { }
                }
                return objSQLResponse;
            }
            catch (Exception ex)
            {
                // A failure while reading the common fields returns null instead of a partly
                // filled object.
                return null;
            }
        }

        /// <summary>
        /// Fills the backup form from a saved set. Every database item is unchecked first, so items
        /// not in the set stay clear. The size label is reset to "0 B". Errors are written to the
        /// trace file through a new Util instance.
        /// </summary>
        private void LoadSQLBkpSetContent(string sBkpSetName)
        {
            try
            {
                string sSelectAll = string.Empty;
                lvwBkpDatabases.m_ListViewControl.Items.OfType<ListViewItem>().ToList().ForEach(item => item.Checked = false);
                Hashtable oHashValues = util.GetSQLBackupsetContent(ApplicationDetails.UserName, sBkpSetName);
                lblBkpSizeValue.Text = "0 B";
                if (oHashValues.Count > 0)
                {
                    if (oHashValues["LocalPath"] != null)
                    {
                        txtBackupDest.Text = oHashValues["LocalPath"].ToString();
                    }
                    if (oHashValues["SelectAll"] != null)
                    {
                        sSelectAll = oHashValues["SelectAll"].ToString();
                    }
                    if (oHashValues["BackupType"] != null)
                    {
                        // Only "inc", trimmed and in any case, selects incremental. Any other
                        // BackupType value, including "diff", selects differential.
                        if (oHashValues["BackupType"].ToString().Trim().ToLower() == "inc")
                        {
                            rbInc.Checked = true;
                        }
                        else
                        {
                            rbDiff.Checked = true;
                        }
                    }
                    // Select-all checks every listed database. Otherwise only items whose text
                    // exactly matches an entry in the Databases array are checked, and the match
                    // is case-sensitive.
                    if (sSelectAll.Trim().ToLower().Equals(Constants.SELECTALLTRUE))
                    {
                        lvwBkpDatabases.chk_Selectall.Checked = true;
                        lvwBkpDatabases.m_ListViewControl.Items.OfType<ListViewItem>().ToList().ForEach(item => item.Checked = true);
                    }
                    else
                    {
                        if (oHashValues["Databases"] != null && oHashValues["Databases"] is string[])
                        {
                            string[] srdatabases = oHashValues["Databases"] as string[];
                            foreach (ListViewItem lstItem in lvwBkpDatabases.m_ListViewControl.Items)
                            {
                                if (new List<string>(srdatabases).Contains(lstItem.Text))
                                {
                                    lstItem.Checked = true;
                                }
                            }
                        }
                    }
                }
                List<string> oList = new List<string>();
                int val = Convert.ToInt32(BackupSetType.SQLServer);
                util.ReadXMLBackupset(ApplicationDetails.UserName, ref oList, val);
                // The Save and Delete buttons appear only when the user's SQL Server set list
                // holds this exact unsuffixed name, with backslashes in the server name turned
                // into "##". For example, "HOST\SQLEXPRESS" becomes "HOST##SQLEXPRESS".
                if (oList.Count > 0 && oList.Contains(string.Format("{0}({1})", Constants.SQL_BKPSET, m_strServerName.Replace("\\", "##"))))
                {
                    btnSaveBkpset.Visible = true;
                    btnDeleteBkpset.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Util obj = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                obj.Write_Trace("Error in LoadSQLBkpSetContent. Reason : " + ex.ToString());

            }
        }

        /// <summary>
        /// SaveBackupSet must succeed first. The scheduler then gets the same set name, with
        /// "[Local]" or "[Both]" added, or no suffix when neither option is selected, and it is
        /// raised only if someone subscribed.
        /// </summary>
        private void btnSqlBkpSchNow_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveBackupSet())
                {
                    string sBackupSet = string.Format("{0}({1})", Constants.SQL_BKPSET, m_strServerName.Replace("\\", "##"));
                    if (rbLocalBkp.Checked)
                    {
                        sBackupSet += "[Local]";
                    }
                    else if (rbBothBackup.Checked)
                    {
                        sBackupSet += "[Both]";
                    }
                    if (this.LaunchSchedulerScreen != null)
                    {
                        this.LaunchSchedulerScreen(new ScheduleEventArgs
                        {
                            BackupSet = sBackupSet,
                            IsLocalBackup = rbLocalBkp.Checked
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in SQL btnSqlBkpSchNow_Click. Reason : " + ex.ToString());
            }
        }

        /// <summary>
        /// Checks run in a fixed order: destination set, drive ready, at least one database
        /// checked, enough space, recovery model for incremental, then network-drive mapping. The
        /// first failure shows a message (the space check shows its own) and returns false. Only
        /// after every check passes is anything written, so a failed check leaves stored files
        /// unchanged.
        /// </summary>
        private bool SaveBackupSet()
        {
            try
            {
                string sDriveLttr = string.Empty;
                string strBkpDestDrive = txtBackupDest.Text.ToString();
                // These system databases are exempt from the simple-recovery check below.
                List<string> SQlDb = new List<string> { "master", "model", "msdb" };
                string simpleLog = string.Empty;
                // At most 10 database names are listed, but every match is counted. For example,
                // 12 simple-recovery databases list the first 10 and add " [. . .]".
                int simplecount = 0, maxsimple = 10;
                if (string.IsNullOrEmpty(strBkpDestDrive))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_SEL_SQL"));
                    return false;
                }
                if (!Util.IsDriveReady(strBkpDestDrive))
                {
                    MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"),
                        strBkpDestDrive.Substring(0, 3)), ELMERAIDRIVE);
                    return false;
                }
                if (lvwBkpDatabases.m_ListViewControl.CheckedItems.Count <= 0)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_SEL_DB"));
                    return false;
                }
                if (!CheckIsSpaceAvailable())
                {
                    return false;
                }
                List<string> lstSqlDBs = new List<string>();
                foreach (ListViewItem item in lvwBkpDatabases.m_ListViewControl.CheckedItems)
                {
                    if (item != null)
                    {
                        lstSqlDBs.Add(item.Text);
                    }
                    // The check applies only to incremental backups. A checked database is flagged
                    // when its trimmed, case-insensitive name is in SimpleDbList.
                    if (rbInc.Checked)
                    {
                        foreach (string _sdb in SimpleDbList)
                        {
                            if (item.Text.Trim().ToLower() == _sdb.Trim().ToLower()
                                && !SQlDb.Contains(item.Text.Trim().ToLower()))
                            {
                                if (simplecount < maxsimple)
                                {
                                    simpleLog = simpleLog + item.Text.Trim() + "; ";
                                }
                                simplecount += 1;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(simpleLog))
                {
                    simpleLog = simpleLog.TrimEnd(';');
                    if (simplecount > maxsimple)
                    {
                        simpleLog += " [. . .]";
                    }
                    MessageBoxForm.Show("" + string.Format("Following databases are in Simple recovery model." +
                        "\nTo Support Incremental backup, Please change the" +
                        "\nrecovery model of database to Bulk-logged or Full.\n\n{0}", simpleLog));
                    return false;
                }

                // The first character of the destination is used as the drive letter. For a
                // network drive, its UNC path must resolve, and the mapping dialog must return OK,
                // or the save stops.
                sDriveLttr = strBkpDestDrive[0].ToString();
                DriveInfo d = new DriveInfo(sDriveLttr);
                if (d.DriveType == DriveType.Network)
                {
                    string strNetworkName = util.LetterToUNCPath(sDriveLttr);
                    if (string.IsNullOrEmpty(strNetworkName.Trim()))
                    {
                        MessageBoxForm.Show("Unable to get the UNC path for destination drive: " + sDriveLttr);
                        return false;
                    }
                    DiskImageMapDetails objDiskImageMapDetails = new DiskImageMapDetails(sDriveLttr, strNetworkName);
                    // The handler is attached only while the modal dialog is open, so its
                    // StopServicePolling events reach this control's subscribers during that time.
                    objDiskImageMapDetails.StopServicePolling += MapDriveDetails_StopServicePolling;
                    DialogResult drslt = objDiskImageMapDetails.ShowDialog();
                    objDiskImageMapDetails.StopServicePolling -= MapDriveDetails_StopServicePolling;
                    if (drslt != DialogResult.OK)
                    {
                        return false;
                    }
                }
                
                // The suffix records the destination mode. For a local set with encryption (index
                // 1), answering No to the confirmation cancels the save. The chosen encryption
                // index is stored as SQLServerLocalEnc.
                string sSelectAll = (lvwBkpDatabases.chk_Selectall.Checked) ? Constants.SELECTALLTRUE : Constants.SELECTALLFALSE;
                string sBackupSetName = string.Format("{0}({1})", Constants.SQL_BKPSET, m_strServerName.Replace("\\", "##"));
                if (rbLocalBkp.Checked)
                {
                    if (cmbLocalEncrypt.SelectedIndex == 1 &&
                      MessageBoxForm.Show("Would you like to encrypt the local backup data?"
                      , UserControls.MessageBoxFormButtons.YesNo)
                      == System.Windows.Forms.DialogResult.No)
                    {
                        return false;
                    }
                    sBackupSetName += "[Local]";
                    util.WriteUserProfile(ApplicationDetails.AppDataPath + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                "SQLServerLocalEnc", Convert.ToString(cmbLocalEncrypt.SelectedIndex));
                }
                else if (rbBothBackup.Checked)
                {
                    sBackupSetName += "[Both]";
                }                
                // The XML registration must succeed before the data file is written. If it fails,
                // a message is shown and nothing more is written.
                if (util.WriteBackupSetXML(sBackupSetName, ApplicationDetails.UserName, BackupSetType.SQLServer))
                {
                    // Builds key=value lines for Server, Username, Password (passed through
                    // Util.EncryptPwd), LocalPath, BackupType (diff or inc) and SelectAll, then
                    // one database name per line.
                    string strPath = string.Format("Server={0}", m_strServerName);
                    strPath = string.Format("{0}\r\n{1}", strPath, "Username=" + m_strUserName);
                    strPath = string.Format("{0}\r\n{1}", strPath, "Password=" + Util.EncryptPwd(m_strPassword));
                    strPath = string.Format("{0}\r\n{1}", strPath, "LocalPath=" + strBkpDestDrive);
                    strPath = string.Format("{0}\r\n{1}", strPath, "BackupType=" + (rbDiff.Checked ? "diff" : "inc"));
                    strPath = string.Format("{0}\r\n{1}", strPath, "SelectAll=" + sSelectAll);
                    strPath = string.Format("{0}\r\n{1}", strPath, string.Join(Environment.NewLine, lstSqlDBs.ToArray()));
                    string sBackupSetFile = util.GetBackupsetFilename(sBackupSetName, ApplicationDetails.UserName, false);
                    // The file goes under AppDataPath\IBCOMMON\<user>\ as the set's file name plus
                    // "_bkpdata.txt", written in UTF-16.
                    if (!util.WriteFile(string.Format("{0}\\{1}\\{2}\\",
                        ApplicationDetails.AppDataPath, "IBCOMMON", ApplicationDetails.UserName), sBackupSetFile + "_bkpdata.txt",
                        strPath, UnicodeEncoding.Unicode))
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSET"));
                        return false;
                    }
                }
                else
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSETXML"));
                    return false;
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in SQL SaveBackupSet. Reason : " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Re-raises the mapping dialog's event with this control as the sender, if anyone
        /// subscribed.
        /// </summary>
        private void MapDriveDetails_StopServicePolling(object sender, Util.StatusEventArgs e)
        {
            if (StopServicePolling != null)
                StopServicePolling(this, e);
        }



        /// <summary>
        /// Refuses to start while the sqlbkp.txt marker exists in IBCOMMON, or when no restore item
        /// is listed or checked. Otherwise it resets the restore state, removes the previous
        /// SQLRestoreError.txt, locks the controls and passes the checked names to RestoreDB.
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                if (System.IO.File.Exists(ApplicationDetails.AppDataPath + "\\IBCOMMON" + "\\sqlbkp.txt"))
                {
                    MessageBoxForm.Show("SQL backup is in progress, try later.");
                    return;
                }
                if (lvwRstDatabases.m_ListViewControl.Items.Count <= 0)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_SEL_DMP_RST"));
                    return;
                }
                if (lvwRstDatabases.m_ListViewControl.CheckedItems.Count <= 0)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_SEL_DMP_RST"));
                    return;
                }
                List<string> lstSQLDBRestore = new List<string>();
                foreach (ListViewItem listviewItem in lvwRstDatabases.m_ListViewControl.CheckedItems)
                {
                    lstSQLDBRestore.Add(listviewItem.Text);
                }
                BTNVIEWERRORLOG.Visible = false;
                IsRestoreInProgress = true;
                // Cleared so the next progress handler selects the matching radio button again.
                bProgresRadioButtonSet = false;
                string prevErr = @"\SQLRestoreError.txt";
                string prevPath = string.Format("{0}\\{1}\\{2}", ApplicationDetails.AppDataPath, "IBCOMMON", prevErr);
                Util.Delete(false, prevPath);
                lblResProgressPerc_BkpCtrl.Text = "0%";
                progressBarRestore.Value = 0;
                foreach (ListViewItem item in lvwRstDatabases.m_ListViewControl.CheckedItems)
                {
                    // Clears the fourth column of each checked row so the new run's results start
                    // empty.
                    item.SubItems[3].Text = string.Empty;
                }
                EnableDisableCtrl(false);
                RestoreDB(ref lstSQLDBRestore);
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in SQL btnRestore_Click. Reason : " + ex.ToString());
            }
        }

        /// <summary>
        /// A single flag locks or unlocks both the restore and the backup controls. Enabling also
        /// hides the restore progress panel, while disabling leaves it as it is. Errors are ignored
        /// so a partial toggle does not throw.
        /// </summary>
        private void EnableDisableCtrl(bool bEnable)
        {
            try
            {
                btnBrowseDMP.Enabled = bEnable;
                lvwRstDatabases.Enabled = bEnable;
                txtDatabaseName.Enabled = bEnable;
                btnDataBrowse.Enabled = bEnable;
                btnLogBrowse.Enabled = bEnable;
                btnRestore.Enabled = bEnable;
                if (bEnable)
                {
                    pnlProgressRestore.Visible = false;
                }
                pnlBackupOptions.Enabled = bEnable;
                lvwBkpDatabases.Enabled = bEnable;
                pnlBackupType.Enabled = bEnable;
                btnBrowsePath.Enabled = btnSaveBkpset.Enabled = btnDeleteBkpset.Enabled = bEnable;
            }
            catch { }
        }
    }
}
