/*
 * Drives the SQL Server backup and restore screen: backup-mode radio buttons, backup-set save and
 * delete, the folder pickers, the editable restore list of dump files, and the start and end of a
 * restore. Restore rows are kept in two parallel collections, the items of lvwRstDatabases and
 * dmpDetailsList, which are matched by position or by dump name, so any add or remove must touch
 * both. A restore is started by RestoreDB sending a request over the shared TCP client.
 * bgWorkerRestore_RunWorkerCompleted then re-enables the screen and inspects the restore error log
 * file. Handlers swallow or trace their exceptions instead of passing them to the caller.
 */
namespace AdvanceBackup.SQLServer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using UserControls;
    using AdvanceBackup;
    using UserControls.Utility;
    using System.Diagnostics;
    using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
    using GarviNix.TCP;
    using GarviNix.Utility;

    /// <summary>
    /// SQL Server control
    /// </summary>
    public partial class SQLServerControl : UserControl
    {
        #region variable/declarations

        /// <summary>
        /// Declared alongside RefreshSchedulerScreen for hosts that show the scheduler; subscribers
        /// receive no arguments from this control.
        /// </summary>
        public event AdvancedBackup.LaunchScheduleHandler LaunchSchedulerScreen;

        /// <summary>
        /// Raised after a backup set is deleted so the host can redraw the scheduler before the
        /// matching job is removed.
        /// </summary>
        public event AdvancedBackup.RefreshScheduleHandler RefreshSchedulerScreen;

        #endregion

        #region "Private Functions"

        /// <summary>
        /// Remove the selected DMP file
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool RemoveDMPFile(int index)
        {
            try
            {
                // A negative index means no row was chosen, so nothing is removed and no
                // confirmation is shown.
                if (index < 0)
                {
                    return false;
                }
                if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_REM_DMP"), Constants.PRODUCT_NAME, MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                {
                    string dmpName = lvwRstDatabases.m_ListViewControl.Items[index].Text;                    
                    string txtDMPFilePath = txtDataFileName.Text.Trim();
                    // First throws if no DMPDetails has this name; the catch below then traces and
                    // returns false, and the list view row is left in place.
                    DMPDetails dmpToRemove = dmpDetailsList.Cast<DMPDetails>().Where
                        (dmp => dmp.sDMPName.Equals(dmpName)).First();
                    // The search cache is keyed by dump name, so a removed dump must leave it too,
                    // or later searches could return a row that no longer exists.
                    if (lvwRstDatabases.Search_Cache.ContainsKey(dmpName)) 
                    {
                        lvwRstDatabases.Search_Cache.Remove(dmpName);
                    }
                    // The row and its DMPDetails are removed together so the list view and
                    // dmpDetailsList stay aligned by position.
                    lvwRstDatabases.m_ListViewControl.Items.Remove(lvwRstDatabases.m_ListViewControl.Items[index]);
                    dmpDetailsList.Remove(dmpToRemove);

                    // The detail boxes showed the removed row, so they are cleared before another
                    // row is selected and refills them.
                    txtDatabaseName.Text = string.Empty;
                    txtDataFileName.Text = string.Empty;
                    txtLogFileName.Text = string.Empty;
                    txtRstDataFileName.Text = string.Empty;
                    txtRstLogFileName.Text = string.Empty;
                    // bLoading stays true only while the selection is moved by code, and is reset
                    // before returning.
                    bLoading = true;
                    if (lvwRstDatabases.m_ListViewControl.Items.Count > 0)
                    {
                        // Selects the previous row, or the new first row when the first was
                        // removed: removing index 3 selects 2, and removing index 0 selects the
                        // row that moved into 0.
                        int idx = (index > 0) ? (index - 1) : index;
                        lvwRstDatabases.m_ListViewControl.Items[idx].Selected = true;
                    }
                    else
                    {
                        // With no rows left, the select-all box is unchecked so it cannot stay
                        // checked over an empty list.
                        lvwRstDatabases.chk_Selectall.Checked = false;                        
                    }
                    // nGlobalindex counts restore rows, so it drops by one with each removal and
                    // Reset sets it back to zero.
                    nGlobalindex--;
                    bLoading = false;

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Util objUtil = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                objUtil.Write_Trace("RemoveDMPFile. Reason : " + ex.ToString());
                return false;
            }
        }


        #endregion

        #region "Public Functions"

        /// <summary>
        /// Reset the control
        /// </summary>
        public void Reset()
        {
            // Any exception is swallowed, so a failure part way leaves later fields and
            // subscriptions as they were.
            try
            {
                if (dmpDetailsList != null)
                {
                    dmpDetailsList.Clear();
                }
                lblBkpSizeValue.Text = "0 B";
                lvwBkpDatabases.m_ListViewControl.Items.Clear();
                txtBackupDest.Text = string.Empty;
                txtDatabaseName.Text = string.Empty;
                txtDataFileName.Text = string.Empty;
                txtLogFileName.Text = string.Empty;
                txtRstDataFileName.Text = string.Empty;
                txtRstLogFileName.Text = string.Empty;
                lvwRstDatabases.m_ListViewControl.Items.Clear();
                nGlobalindex = 0;
                lblRestoreProgress.Visible = false;
                this.pnlProgressRestore.Visible = false;
                bProgresRadioButtonSet = false;
                IsRestoreInProgress = false;
                BTNVIEWERRORLOG.Visible = false;
                // Removing a handler through a new delegate works because delegates compare equal
                // when target and method match. This stops KeyDown and ItemCheck from reaching
                // this control until they are subscribed again.
                this.lvwRstDatabases.m_ListViewControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.m_ListViewControl_KeyDown);
                this.lvwBkpDatabases.m_ListViewControl.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.m_ListViewControl_ItemCheck);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region All Events

        private void txtbox_AvoidKeyEvents(object sender, KeyEventArgs e)
        {
            try
            {
                // Every key except the caret moves Right, Left, Home and End is flagged as
                // handled, which keeps these text boxes from acting on other KeyDown input.
                if (e.KeyCode != Keys.Right && e.KeyCode != Keys.Left && e.KeyCode != Keys.Home && e.KeyCode != Keys.End)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void txtDatabaseName_Leave(object sender, EventArgs e)
        {
            try
            {
                // An emptied name box is refilled from the stored restore name of the selected
                // row, which assumes a row is selected and that its index matches dmpDetailsList.
                // With no selection, SelectedItems[0] throws and the exception is swallowed.
                if (String.IsNullOrEmpty(txtDatabaseName.Text))
                {
                    string dbName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sRstDataBaseName;
                    if (!string.IsNullOrEmpty(dbName))
                    {
                        // Square brackets are stripped for display, so a stored "[Sales]" shows as
                        // "Sales".
                        txtDatabaseName.Text = dbName.TrimStart('[').TrimEnd(']');
                    }
                }
                if (string.IsNullOrEmpty(txtDatabaseName.Text))
                {
                    // With no name available, bRevertSelection is set instead of saving, so an
                    // empty database name is never written back.
                    bRevertSelection = true;

                    return;
                }
                bRevertSelection = false;
                SaveDatabaseDetails();
            }
            catch (Exception ex)
            {
            }
        }

        private void bgWorkerRestore_RunWorkerCompleted()
        {
            try
            {
                // Controls are re-enabled and the progress panel hidden before the error log is
                // checked, so the screen is usable again even when an error message follows.
                EnableDisableCtrl(true);
                lblRestoreProgress.Visible = false;
                this.pnlProgressRestore.Visible = false;
                this.pnlProgressRestore.SendToBack();
                // DoEvents and Refresh let the hidden panel repaint before a message box can block
                // the UI thread.
                Application.DoEvents();
                this.Refresh();
                IsRestoreInProgress = false;
                // If Access permission denied, then show specific error msg to the user.
                //To view error log
                string file = string.Format("{0}\\{1}\\{2}", ApplicationDetails.AppDataPath, "IBCOMMON", "SQLRestoreError.txt");
                // The error log button is shown only while the restore error file exists, so a
                // clean restore leaves it hidden.
                BTNVIEWERRORLOG.Visible = File.Exists(file);
                if (File.Exists(file))
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        string text = reader.ReadToEnd();
                        reader.Close();
                        // The two texts checked here mean SQL Server refused the restore for lack
                        // of rights, and they get the localized admin-privilege message in place
                        // of a general one.
                        if (text.Contains("DATABASE permission denied") || text.Contains("\"NT AUTHORITY\\SYSTEM\" is not able to access"))
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ADM_PRVG"), string.Empty, MessageBoxFormButtons.OK);
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnViewErrorLog_Click(object sender, EventArgs e)
        {
            string sFileName = "\\SQLRestoreError.txt";
            // Builds the same error file path as the completion handler, with a doubled separator
            // from sFileName's leading backslash, which Windows path handling treats as one.
            string sErrorFile = string.Format("{0}\\{1}\\{2}", ApplicationDetails.AppDataPath, "IBCOMMON", sFileName);
            try
            {
                if (File.Exists(sErrorFile))
                {
                    // Off Windows the desktop's opener (xdg-open) takes a path of this system.
                    Util.OpenServerUrl(sErrorFile.Replace('\\', Path.DirectorySeparatorChar));
                }
            }
            catch (Exception ex)
            {
                Util objUtil = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                objUtil.Write_Trace("btnViewErrorLog_Click. Reason : " + ex.ToString());
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Both selection counts are checked so that SelectedIndices[0] cannot throw. Only
                // the first selected row is removed, even when several are selected.
                if (lvwRstDatabases.m_ListViewControl.SelectedItems.Count > 0 &&
                    lvwRstDatabases.m_ListViewControl.SelectedIndices.Count > 0)
                {
                    int index = lvwRstDatabases.m_ListViewControl.SelectedIndices[0];
                    RemoveDMPFile(index);
                }
            }
            catch (Exception Ex)
            {
                util.Write_Trace(util.FormatExceptionData(Ex));
            }
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The menu opens only over a selected row, so Delete always has a row to act on.
            e.Cancel = lvwRstDatabases.m_ListViewControl.SelectedItems.Count > 0 ? false : true;
        }

        private void pnlSqlBackup_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving over the backup panel clears all toolTip1 tips, including the help tips set
            // by the picture-box clicks below.
            toolTip1.RemoveAll();
        }

        private void TextBox_MouseHover(object sender, EventArgs e)
        {
            // Shared by several text boxes, so the sender is checked before casting. The tip shows
            // the box's full text, which helps when a long path is cut off.
            if (sender is TextBox)
            {
                TextBox txtBox = sender as TextBox;
                txtBoxToolTip.SetToolTip(txtBox, txtBox.Text);
            }
        }

        private void TextBox_MouseLeave(object sender, EventArgs e)
        {
            txtBoxToolTip.RemoveAll();
        }

        private void btnDeleteBkpset_Click(object sender, EventArgs e)
        {
            string strLocal = string.Empty;

            try
            {
                // The suffix follows the backup mode: "[Local]" for local, "[Both]" for both, and
                // none for online.
                if (rbLocalBkp.Checked)
                    strLocal = "[Local]";
                else if (rbBothBackup.Checked)
                    strLocal = "[Both]";

                // Backslashes in the server name become "##", so for server HOST\SQLEXPRESS in
                // local mode the name is SQL_BKPSET followed by "(HOST##SQLEXPRESS)[Local]". The
                // radio handlers load sets with the same pattern.
                string bkpSetName = string.Format("{0}({1}){2}",
                    GarviNix.Utility.Constants.SQL_BKPSET,
                    m_strServerName.Replace("\\", "##"), strLocal);

                if (MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE"), bkpSetName), Constants.PRODUCT_NAME, MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }

                // Enum.Parse turns the text "SQLServer" into the BackupSetType member of that name
                // and would throw if no such member exists. The UI is cleared and the job removed
                // only when RemoveBackupSet returns true.
                if (util.RemoveBackupSet(bkpSetName, (BackupSetType)Enum.Parse(typeof(BackupSetType), "SQLServer"), ApplicationDetails.UserName))
                {
                    // All checked databases are unchecked so the deleted set's selection no longer
                    // shows.
                    foreach (ListViewItem lvi in this.lvwBkpDatabases.m_ListViewControl.CheckedItems)
                    {
                        if (lvi != null)
                        {
                            lvi.Checked = false;
                        }
                    }

                    txtBackupDest.Text = string.Empty;

                    btnDeleteBkpset.Visible = false;
                    btnSaveBkpset.Visible = false;

                    if (RefreshSchedulerScreen != null)
                    {
                        RefreshSchedulerScreen();
                    }

                    // The scheduled job of the same name is removed after the scheduler refresh
                    // has been raised.
                    util.RemoveBackupJob(bkpSetName, (BackupSetType)Enum.Parse(typeof(BackupSetType), "SQLServer"), ApplicationDetails.UserName);
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in btnDeleteBkpset_Click. Reason : " + ex.ToString());
            }

        }

        private void btnSaveBkpset_Click(object sender, EventArgs e)
        {
            // SaveBackupSet handles its own failure reporting; this handler adds only the success
            // message.
            if (SaveBackupSet())
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"));
            }
        }

        /// <summary>
        /// Event which is fired when VersionInfo Visibility is changing
        /// </summary>
        public event EventHandler<VersionInfoArgs> VersionInfoVisibleChanged;

        private void rbOnlineBackup_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // CheckedChanged also fires when the button is unchecked, so work is done only for
                // the button being turned on.
                if (rbOnlineBkp.Checked)
                {
                    // Encryption choice applies only to local backups, so it is disabled in online
                    // mode.
                    cmbLocalEncrypt.Enabled = false;

                    lblSQLLocalBkpPath.Text = LocalizationUtility.GetLocalizationString("LBL_SQL_ONLINE_BKP_PATH");

                    // The label text changes width with language, so the box is placed 5 px after
                    // the label and stretched to 5 px before the browse button: label Right 120
                    // and button Left 400 give Left 125 and Width 270.
                    txtBackupDest.Left = lblSQLLocalBkpPath.Right + 5;
                    txtBackupDest.Width = btnBrowsePath.Left - txtBackupDest.Left - 5;
                    btnBrowsePath.Enabled = true;

                    // Online sets carry no suffix, so this loads the set named SQL_BKPSET plus
                    // "(server)" with "##" for backslashes.
                    LoadSQLBkpSetContent(string.Format("{0}({1}{2})",
                    GarviNix.Utility.Constants.SQL_BKPSET, m_strServerName.Replace("\\", "##"), ""));

                    if (VersionInfoVisibleChanged != null)
                    {
                        // Version information is hidden while online backup is selected.
                        VersionInfoVisibleChanged(this, new VersionInfoArgs(false));
                    }
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in rbOnlineBackup_CheckedChanged. Reason : " + ex.ToString());
            }
        }

        private void rbLocalBackup_CheckedChanged(object sender, EventArgs e)
        {
            string strLocalBkpDest = string.Empty;

            try
            {
                if (rbLocalBkp.Checked)
                {
                    cmbLocalEncrypt.Enabled = true;

                    // Index 0 of the encryption combo uses the portable drive stored in the user
                    // profile. Any other index means an encrypted local backup, whose destination
                    // the user must browse for.
                    if (cmbLocalEncrypt.SelectedIndex == 0)
                    {
                        lblSQLLocalBkpPath.Text = LocalizationUtility.GetLocalizationString("LBL_SQL_LOCAL_BKP_PATH");

                        this.util.ReadUserProfile((ApplicationDetails.AppDataPath + IBCOMMON + "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strLocalBkpDest);

                        if (strLocalBkpDest.Length > 0)
                        {
                            // Only the drive letter of the stored PortableDrive value is kept, so
                            // "E:\Backups" becomes "E:\". Browsing is then disabled to keep the
                            // destination fixed to that drive.
                            strLocalBkpDest = strLocalBkpDest[0].ToString();
                            txtBackupDest.Text = strLocalBkpDest + ":\\";

                            btnBrowsePath.Enabled = false;
                        }
                    }
                    else
                    {
                        lblSQLLocalBkpPath.Text = LocalizationUtility.GetLocalizationString("LBL_SQL_LOCAL_ENC_BKP_PATH");
                        txtBackupDest.Text = string.Empty;

                        btnBrowsePath.Enabled = true;
                    }

                    txtBackupDest.Left = lblSQLLocalBkpPath.Right + 5;
                    txtBackupDest.Width = btnBrowsePath.Left - txtBackupDest.Left - 5;

                    // Local sets carry the "[Local]" suffix after the closing parenthesis, the
                    // same name btnDeleteBkpset_Click builds in local mode.
                    LoadSQLBkpSetContent(string.Format("{0}({1}{2})",
                    GarviNix.Utility.Constants.SQL_BKPSET,
                    m_strServerName.Replace("\\", "##"), "") + "[Local]");
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("Error in rbLocalOrBothBackup_CheckedChanged. Reason : " + ex.ToString());
                // If the profile was read before the failure, the drive root is still filled in,
                // so the destination box is not left blank.
                if (strLocalBkpDest.Length > 0)
                {
                    strLocalBkpDest = strLocalBkpDest[0].ToString();
                    txtBackupDest.Text = strLocalBkpDest + ":\\";
                }
            }
        }

        private void pictDiffHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // The help tips are attached on click rather than at load, and
                // pnlSqlBackup_MouseMove clears them again.
                this.toolTip1.SetToolTip(this.pictDiffHelp, "A \"Differential\" backup is a backup of any extent that \n" +
                    "has changed since the last \"Full\" backup was created.");
            }
            catch
            {
            }
        }

        private void pictIncHelp_Click(object sender, EventArgs e)
        {
            try
            {
                this.toolTip1.SetToolTip(this.pictIncHelp, "Incremental (Log) backups transactions \nthat have changed since the last backup.");
            }
            catch
            {
            }
        }

        private void pictOnlineBkpHelp_Click(object sender, EventArgs e)
        {
            try
            {
                this.toolTip1.SetToolTip(this.pictOnlineBkpHelp, "Backup database(s) to local \ndestination and upload to cloud.");
            }
            catch
            {
            }
        }

        private void pictLocalBkpHelp_Click(object sender, EventArgs e)
        {
            try
            {
                this.toolTip1.SetToolTip(this.pictLocalBkpHelp, "Backup database(s) to local destination.");
            }
            catch
            {
            }
        }

        private void btnBrowsePath_Click(object sender, EventArgs e)
        {
            try
            {
                // A new dialog replaces the field on each click, so no earlier state or selection
                // carries over.
                this.folderBrowserDialog1 = new LocalFolderBrowseDialog();

                // Network drives are allowed for the backup destination, unlike the restore data
                // and log pickers.
                this.folderBrowserDialog1.IncludeNetworkDrive = true;

                this.folderBrowserDialog1.Caption = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR");

                Util objUtil = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                string sLocalPath = string.Empty;
                bool bValid = false;

                // The dialog keeps reopening until a folder with write access is chosen. OK with
                // no folder also reopens it, and Cancel leaves without changing the destination.
                do
                {
                    this.folderBrowserDialog1.Refresh();
                    if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                    {
                        sLocalPath = folderBrowserDialog1.SelectedFolder;
                        if (!string.IsNullOrEmpty(sLocalPath))
                        {
                            bValid = objUtil.ChkforWriteAccess_Folder(sLocalPath);
                            if (!bValid)
                            {
                                MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), sLocalPath), Constants.PRODUCT_NAME, MessageBoxFormButtons.OK);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                while (!bValid);

                // Reached only with a folder that passed the write-access check.
                this.txtBackupDest.Text = sLocalPath;
            }
            catch
            {
            }
        }

        private void btnDataBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                this.folderBrowserDialog1 = new LocalFolderBrowseDialog();

                // Restore data and log folders are limited to non-network drives.
                this.folderBrowserDialog1.IncludeNetworkDrive = false;

                this.folderBrowserDialog1.Caption = LocalizationUtility.GetLocalizationString("MSG_SQL_SEL_DIR");

                this.folderBrowserDialog1.Refresh();
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.txtRstDataFileName.Text = folderBrowserDialog1.SelectedFolder.Trim();
                    // The chosen folder is saved to the selected row's details at once, as it is
                    // when the database name box loses focus.
                    SaveDatabaseDetails();
                }
            }
            catch (Exception ex)
            {
                Util objUtil = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                objUtil.Write_Trace("btnDataBrowse_Click. Reason : " + ex.ToString());
            }
        }

        private void btnLogBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                this.folderBrowserDialog1 = new LocalFolderBrowseDialog();

                this.folderBrowserDialog1.IncludeNetworkDrive = false;

                this.folderBrowserDialog1.Caption = LocalizationUtility.GetLocalizationString("MSG_SQL_SEL_FILE");

                this.folderBrowserDialog1.Refresh();
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.txtRstLogFileName.Text = folderBrowserDialog1.SelectedFolder.Trim();
                    // Saved the same way as the data folder, so the log path goes into the
                    // selected row's details.
                    SaveDatabaseDetails();
                }
            }
            catch (Exception ex)
            {
                Util objUtil = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                objUtil.Write_Trace("btnLogBrowse_Click. Reason : " + ex.ToString());
            }
        }

        public void Savedatabasedetails(ref List<DMPDetails> DmpStructure, string DMPNamepath, string dbname, string Datapath, string LogPath)
        {
            try
            {
                // Every entry whose sDMPName equals DMPNamepath is updated, so duplicate names all
                // receive the same values.
                for (int c = 0; c < DmpStructure.Count; c++)
                {
                    var addNode = DmpStructure[c];

                    // Only non-empty arguments overwrite a field, so passing "" for a path keeps
                    // the value already stored.
                    if (DmpStructure[c].sDMPName == DMPNamepath)
                    {
                        if (dbname != "")
                        {
                            addNode.sRstDataBaseName = dbname;
                        }
                        if (Datapath != "")
                        {
                            addNode.sRstDataPath = Datapath;
                        }
                        if (LogPath != "")
                        {
                            addNode.sRstLogPath = LogPath;
                        }
                    }
                    // Writing the element back keeps the change whether DMPDetails is a class or a
                    // struct, since a struct read from the list is only a copy.
                    DmpStructure[c] = addNode;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void RestoreDB(ref List<string> DbCollection)
        {
            Util UtilObj = new Util(Util.GetLocalPath(), Application.StartupPath);
            try
            {
                string sTempCmds = "";
                bool bUsePortable = false;

                AppPath = ApplicationDetails.AppDataPath + "\\IBCOMMON";

                Util.Delete(false, AppPath + "\\" + ErrorLog);
                
                // Server, user, password and the portable flag are joined with the backspace
                // character '\b' as separator; with bUsePortable false the last field is always
                // "false".
                sTempCmds = m_strServerName + '\b' +
                    m_strUserName + '\b' + m_strPassword + '\b' +
                    "" + (bUsePortable ? "true" : "false");

                // The trace writes "****" in place of the password so it is never logged.
                UtilObj.Write_Trace("SQLServerControl.RestoreDB sTempCmds: " + m_strServerName + '\b' + m_strUserName + '\b' + "****");

                // The previous error log is cleared before the request is sent, so old errors from
                // the file named by ErrorLog are not shown for this restore.
                if(!string.IsNullOrEmpty(ErrorLog))
                {
                    UtilObj.Write_Trace("Deleting: " + AppPath + "\\" + ErrorLog);
                    Util.Delete(false, AppPath + "\\" + ErrorLog);
                }

                    // The restore request carries the connection string, all dmpDetailsList
                    // entries and the chosen databases over the shared TCP client instance.
                    TCPClientWrapper.Instance.SendMessage(
                        new SQLRestore(sTempCmds, dmpDetailsList, DbCollection));                    
                
                // Raised after the request is sent, with status "1", so the host stops service
                // polling during the restore.
                if (StopServicePolling != null)
                {
                    //To stop service polling
                    StopServicePolling(this, new Util.StatusEventArgs("1"));
                }
            }
            catch (Exception ex)
            {
                UtilObj.Write_Trace("Error in SQLServerControl.RestoreDB: " + ex.Message.ToString());
            }
        }

        private void cmbLocalEncrypt_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Same choice as in rbLocalBackup_CheckedChanged: index 0 fixes the destination to
                // the portable drive root, and other indexes clear it and enable browsing.
                if (cmbLocalEncrypt.SelectedIndex == 0)
                {
                    lblSQLLocalBkpPath.Text = LocalizationUtility.GetLocalizationString("LBL_SQL_LOCAL_BKP_PATH");
                    string strLocalBkpDest = string.Empty;
                    this.util.ReadUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strLocalBkpDest);

                    if (strLocalBkpDest.Length > 0)
                    {
                        strLocalBkpDest = strLocalBkpDest[0].ToString();
                        txtBackupDest.Text = strLocalBkpDest + ":\\";

                        btnBrowsePath.Enabled = false;
                    }
                }
                else
                {
                    lblSQLLocalBkpPath.Text = LocalizationUtility.GetLocalizationString("LBL_SQL_LOCAL_ENC_BKP_PATH");
                    txtBackupDest.Text = string.Empty;

                    btnBrowsePath.Enabled = true;
                }

                // Re-laid out because the label text just changed: 5 px after the label, ending 5
                // px before the browse button.
                txtBackupDest.Left = lblSQLLocalBkpPath.Right + 5;
                txtBackupDest.Width = btnBrowsePath.Left - txtBackupDest.Left - 5;
            }
            catch
            { 
            }
        }


        private void pnlSqlBackup_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Sender is cast to Panel so any panel using this handler gets a one-pixel solid
                // border in RGB 159, 172, 184 around its client area.
                ControlPaint.DrawBorder(e.Graphics, ((Panel)sender).ClientRectangle, Color.FromArgb(159, 172, 184), ButtonBorderStyle.Solid);
            }
            catch
            {
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            
            try
            {
                // Writes "3" into SCH_TERM_FILE under the app data path. The progress panel is
                // then hidden and controls re-enabled without waiting for any reply.
                util.WriteintoUTF8file(ApplicationDetails.AppDataPath + "\\", SCH_TERM_FILE, "3",true);
                pnlProgress.Hide();
                bProgresRadioButtonSet = false;
                    EnableDisableCtrl(true);
                }
            catch(Exception ex)
            {
            }           
        }

        private void LBLTXNLOGLOC_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created items, which are disposed only on an explicit
            // Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
