/*
 * Prepares the SQL Server control for either a backup or a restore session. Credentials come from
 * the login dialog, or, when a marker file exists in the IBCOMMON data folder, from the saved
 * backup set through LoadLoginDetails, which sends a login command over the shared TCP client and
 * polls until a reply flag is set. Launch then rebuilds both database list views and subscribes to
 * TCP client events. For backup it lists the server's databases and lays out the backup panel; for
 * restore it reloads saved dump details through LoadRestoreDetails or asks for a backup folder and
 * collects its .dmp files. CheckSchBkpStatus reports the scheduler state so that Launch can send a
 * cancel command for a running or paused scheduled backup, and the two event handlers forward
 * polling stops and reset the restore UI when the server stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using AdvanceBackup.SQLServer;
using GarviNix.AdvanceBackup;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;
using System.Net.Sockets;



namespace AdvanceBackup.SQLServer
{
    public partial class SQLServerControl : UserControl
    {
        #region connect/login to sql server

        /// <summary>
        /// Returns true once the control is populated and shown for the chosen mode, and false when
        /// the user cancels a dialog or any exception occurs. The exception is traced and not
        /// rethrown. Sets m_strServerName, m_strUserName and m_strPassword, which the later backup
        /// set lookup and the other handlers rely on.
        /// </summary>
        public bool Launch(bool isBackup,bool IsFromLocalBackup)
        {
            // Created before the try block so the catch handler can always trace through it.
            util = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
            try
            {
                btnSaveBkpset.Visible = false;
                btnDeleteBkpset.Visible = false;
                // Becomes true when a marker file lets the login dialog be skipped, which means
                // the credentials must instead be read from the saved backup set further down.
                bool flag = false;
                SQLLogin sqlLogin = null;
                lblBkpSizeValue.Text = "0 B";
                List<DatabaseDetail> databaseList = new List<DatabaseDetail>();
               IsRestoreInProgress = false;
                sqlLogin = new SQLLogin();
                // Lets the login dialog's polling stop request reach this control's own
                // StopServicePolling subscribers while the dialog is open.
                sqlLogin.StopServicePolling += new EventHandler<Util.StatusEventArgs>(sqlLogin_StopServicePolling);
                sqlLogin.ApplicationDetails = ApplicationDetails;
                DialogResult isSuccess = System.Windows.Forms.DialogResult.None;
                if (isBackup)
                {
                    // When this marker file exists, the dialog result is faked as OK so that a
                    // pending scheduled backup can resume without asking for credentials.
                    if (File.Exists(ApplicationDetails.AppDataPath + "IBCOMMON\\sqlbkp.txt"))
                    {
                        isSuccess = DialogResult.OK;
                        flag = true;
                    }
                    else
                        isSuccess = sqlLogin.ShowDialog();
                }
                else
                {
                    // Same shortcut for restore, keyed on a separate marker file.
                    if (File.Exists(ApplicationDetails.AppDataPath + "IBCOMMON\\sqlrst.txt"))
                    {
                        isSuccess = DialogResult.OK;
                        flag = true;
                    }
                    else
                        isSuccess = sqlLogin.ShowDialog();
                }


                if (isSuccess == DialogResult.OK)
                {
                    if (!flag)
                    {
                        databaseList = sqlLogin.Databases;
                        m_strServerName = sqlLogin.ServerName;
                        m_strUserName = sqlLogin.UserName;
                        m_strPassword = sqlLogin.Password;
                        this.SimpleDbList = new List<string>();
                        this.SimpleDbList = sqlLogin.SimpleDbList;
                    }
                    else
                    {
                        // Saved credentials are tried first; if they are incomplete or the server
                        // gives no reply within the wait window, the user is shown the login
                        // dialog after all.
                        if (!LoadLoginDetails(ref databaseList))
                        {
                            if (sqlLogin.ShowDialog() == DialogResult.OK)
                            {
                                databaseList = sqlLogin.Databases;
                                m_strServerName = sqlLogin.ServerName;
                                m_strUserName = sqlLogin.UserName;
                                m_strPassword = sqlLogin.Password;
                                this.SimpleDbList = new List<string>();
                                this.SimpleDbList = sqlLogin.SimpleDbList;
                            }
                            else
                            {
                               
                                // Cancelling the fallback dialog aborts the launch. The finally
                                // block still resets the parent cursor.
                                return false;
                            }
                        }
                    }

                    //to remove vertical lines in restore database listview, temperory fix
                    lvwRstDatabases.m_ListViewControl.HideSelection = false;
                    // Removing a newly built delegate works because delegates compare equal by
                    // target and method, so this detaches the handler attached above.
                    sqlLogin.StopServicePolling -= new EventHandler<Util.StatusEventArgs>(sqlLogin_StopServicePolling);
                    lvwBkpDatabases.chk_Selectall.Visible = true;
                    this.lvwBkpDatabases.m_ListViewControl.CheckBoxes = true;
                    this.lvwBkpDatabases.m_ListViewControl.Columns.Clear();
                    this.lvwBkpDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("LVW_COL_DBNAME"), 417);
                    this.lvwBkpDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_SIZE"), 250);
                    // Removing before adding keeps exactly one ItemCheck subscription, even when
                    // Launch runs more than once on the same control.
                    lvwBkpDatabases.m_ListViewControl.ItemCheck -= new ItemCheckEventHandler(m_ListViewControl_ItemCheck);
                    lvwBkpDatabases.m_ListViewControl.ItemCheck += new ItemCheckEventHandler(m_ListViewControl_ItemCheck);  
                    //Restore database listview configuration
                    this.lvwRstDatabases.m_ListViewControl.Columns.Clear();
                    this.lvwRstDatabases.m_ListViewControl.CheckBoxes = true;
                    this.lvwRstDatabases.chk_Selectall.Visible = true;
                    // The restore view has four columns, and LoadRestoreDetails writes the saved
                    // restore status into the fourth one (sub-item index 3).
                    this.lvwRstDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("LVW_COL_DB_BKPFILE"), 317);
                    this.lvwRstDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_SIZE"), 112);
                    this.lvwRstDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("LVW_COL_MOD_DATE"), 143);
                    this.lvwRstDatabases.m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("LV_STATUS"), 119);
                    this.lvwRstDatabases.m_ListViewControl.SelectedIndexChanged += new System.EventHandler(this.m_ListViewControl_SelectedIndexChanged);
                    this.lvwRstDatabases.m_ListViewControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(m_ListViewControl_KeyDown);
                    this.lvwRstDatabases.m_ListViewControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_ListViewControl_KeyDown);
                    // Restricts the restore view to a single selected row, although several rows
                    // can still be checked.
                    this.lvwRstDatabases.m_ListViewControl.MultiSelect = false; 
                    try
                    {
                        // The same remove-then-add pattern stops the singleton TCP client from
                        // calling these handlers twice. Any failure while subscribing is swallowed
                        // so the launch can continue.
                        TCPClientWrapper.Instance.MessageReceived -= new MessageReceivedEventHandler(Instance_MessageReceived);
                        TCPClientWrapper.Instance.MessageReceived += new MessageReceivedEventHandler(Instance_MessageReceived);
                        TCPClientWrapper.Instance.ServerStopped -= new EventHandler<EventArgs>(Instance_ServerStopped);
                        TCPClientWrapper.Instance.ServerStopped += new EventHandler<EventArgs>(Instance_ServerStopped);
                    }
                    catch { }
                    // The check runs only when this control's backup timer is idle and the backup
                    // marker file exists.
                    if (!backupElapsed_Timer.Enabled)
                    {
                        if (File.Exists(ApplicationDetails.AppDataPath + "IBCOMMON\\sqlbkp.txt"))
                        {
                            int iretVal = CheckSchBkpStatus();
                            // Codes 1 (running) and 2 (paused) both lead to a cancel command sent
                            // for the trimmed, lower-cased user name. Codes 3 and 4 send nothing.
                            if ((iretVal == 1) || (iretVal == 2))
                            {
                                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CANCEL_BACKUP, ApplicationDetails.UserName.Trim().ToLowerInvariant()));
                            }
                        }
                    }
                    if (isBackup)
                    {
                        string AccType = string.Empty;
                        // Both values are read from the per-user profile under IBCOMMON\<user>\.
                        // If a key is missing, the value stays empty and the account counts as a
                        // normal one.
                        util.ReadUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + "\\" + ApplicationDetails.UserName.Trim() + "\\", IBWINSERVERINI , ELMERAIDRIVE, "ACCTYPE", ref AccType);
                        string datacenter = string.Empty;
                        util.ReadUserProfile(ApplicationDetails.AppDataPath + IBCOMMON + "\\" + ApplicationDetails.UserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref datacenter);
                        // A comparison such as "PrivateCloud" still matches because the data
                        // centre value is lower-cased first, while the account type must match
                        // "IBWIN" exactly. Either case marks the user with bIsRSyncUser and hides
                        // the backup options panel.
                        if (AccType == "IBWIN" || datacenter.ToLowerInvariant() == "privatecloud")
                        {

                            this.bIsRSyncUser = true;
                            pnlBackupOptions.Hide();

                        }
                        else
                        {
                            this.bIsRSyncUser = false;
                            pnlBackupOptions.Show();
                        }
                        // The layout is relative to other controls, so the order matters: each
                        // position is computed from controls that were placed before it.
                        btnSqlBkpSchNow.Top = txtBackupDest.Bottom + 30;
                        lblTopMessage.Top = 15;
                        pnlBackupOptions.Top = (lblTopMessage.Bottom) + 10;

                        pnlSqlBackup.BringToFront();
                        pnlSqlBackup.Visible = true;
                        pnlSqlRestore.Visible = false;
                        pictOnlineBkpHelp.Left = rbOnlineBkp.Right + 4;
                        rbLocalBkp.Left = pictOnlineBkpHelp.Right + 80;
                        cmbLocalEncrypt.Left = rbLocalBkp.Right + 4;
                        pictLocalBkpHelp.Left = cmbLocalEncrypt.Right + 4;
                        cmbLocalEncrypt.SelectedIndex = 1;

                       
                        txtBackupDest.Left = lblSQLLocalBkpPath.Right + 5;
                        btnBrowsePath.Top = txtBackupDest.Top - 1;
                        // The browse button is aligned with the right edge of the database list
                        // first, so the text box width can fill the gap. For example, with the
                        // text box at Left 120 and the button at Left 500, the width becomes 500 -
                        // 120 - 5 = 375.
                        btnBrowsePath.Left = lvwBkpDatabases.Right - btnBrowsePath.Width;
                        txtBackupDest.Width = btnBrowsePath.Left - txtBackupDest.Left - 5;
                      
                       
                        lblBkpSizeValue.Left = lblBkpSize.Right + 5;

                        btnDeleteBkpset.Left = btnSaveBkpset.Right + 5;
                        // Chained assignment: both set buttons take the Top of the schedule-now
                        // button.
                        btnSaveBkpset.Top = btnDeleteBkpset.Top = btnSqlBkpSchNow.Top;
                        // Right-aligns the size value with the database list; the size label is
                        // then placed 5 pixels to its left.
                        lblBkpSizeValue.Left = lvwBkpDatabases.Right - lblBkpSizeValue.Width;
                        lblBkpSize.Left = lblBkpSizeValue.Left - lblBkpSize.Width - 5;
                        pnlBackupType.Location = new Point(lvwBkpDatabases.Left - 4, lvwBkpDatabases.Bottom + 5);
                        pnlProgress.Location = new Point(lvwBkpDatabases.Left, lvwBkpDatabases.Bottom + 12);
                         // Cleared so that the progress radio button state can be set again for
                         // the new session.
                         bProgresRadioButtonSet= false;
                    }
                    else
                    {
                        // Replaces any previous dump list, so LoadRestoreDetails and
                        // LoadSelectedDMPFiles start from a new list.
                        dmpDetailsList = new List<DMPDetails>();
                        bool bRestoreFromLocal = false;
                        string strFolder = "";
                        List<string> lstDmpFiles = new List<string>();
                        string restoreFile = ApplicationDetails.AppDataPath + IBCOMMON + "\\sqlrst.txt";
                        string DmpListfile = ApplicationDetails.AppDataPath + "\\IBCOMMON\\dmpDetailsList.bin";
                        // Saved restore state is used only when both the restore marker and the
                        // serialized dump list exist. Otherwise the user must pick a folder.
                        if (File.Exists(restoreFile) && File.Exists(DmpListfile))
                        {
                            bRestoreFromLocal = LoadRestoreDetails(DmpListfile);
                        }
                        if (bRestoreFromLocal)
                        {
                            //disable the controls, so that while restore in progress,user cannot change any operation
                            this.EnableDisableCtrl(false);
                        }
                        else
                        {

                            try
                            {
                                do
                                {
                                    // The dialog is shown again until the chosen path ends in
                                    // Constants.SQL_BKP_FOLDER. Cancelling returns false from
                                    // Launch.
                                    LocalFolderBrowseDialog dlg = new LocalFolderBrowseDialog();
                                    dlg.IncludeNetworkDrive = true;
                                    dlg.Caption = string.Format(LocalizationUtility.GetLocalizationString("MSG_SQL_SEL_BKP_DIR"), Constants.SQL_BKP_FOLDER);
                                    dlg.Refresh();
                                    if (dlg.ShowDialog() == DialogResult.OK)
                                    {
                                        strFolder = dlg.SelectedFolder.Trim();
                                        if (!strFolder.EndsWith(Constants.SQL_BKP_FOLDER))
                                        {
                                            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SQL_SEL_BKP_DIR"), Constants.SQL_BKP_FOLDER));
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                } while (strFolder.Substring(strFolder.LastIndexOfAny(new char[] { '\\', '/' }) + 1) != Constants.SQL_BKP_FOLDER);
                            }
                            catch { }
                        }

                        // An ini file in the folder lists instances and their databases; without
                        // it, every file in the folder ending in "].dmp" is collected instead.
                        if (File.Exists(strFolder + "\\Sqlbackup.ini"))
                        {
                            string Instance, DBList;
                            string[] InstanceArray, DbListArray;
                            string strINstance = string.Empty;
                            Instance = DBList = string.Empty;
                            util.ReadUserProfile(strFolder + "\\", "Sqlbackup.ini", "BackupInstance", "Instance", ref Instance);
                            if (!string.IsNullOrEmpty(Instance))
                            {
                                // Instance and database names are separated by the character with
                                // code 8, and empty entries are dropped.
                                InstanceArray = Instance.Split(new char[] { (char)8 }, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < InstanceArray.Length; i++)
                                {
                                    string strInsName = InstanceArray[i];
                                    // DBList is reused across instances. If this read leaves it
                                    // unchanged, the previous instance's list would be read again.
                                    util.ReadUserProfile(strFolder + "\\", "Sqlbackup.ini", strInsName, "BackupDB", ref DBList);
                                    if (!string.IsNullOrEmpty(DBList))
                                    {
                                        DbListArray = DBList.Split(new char[] { (char)8 }, StringSplitOptions.RemoveEmptyEntries);
                                        foreach (string strDbName in DbListArray)
                                        {
                                            // Separators in an instance name are turned into
                                            // spaces so that it forms a single folder name. For
                                            // instance SRV\INST and database Sales, the expected
                                            // file is <folder>\SRV INST\Sales\[Sales].dmp, and it
                                            // is added only if it exists.
                                            strINstance = strInsName.Replace(@"\", " ");//to avoid file path error
                                            strINstance = strINstance.Replace("/", " ");
                                            if (File.Exists(strFolder + "\\" + strINstance + "\\" + strDbName + "\\[" + strDbName + "].dmp"))
                                                lstDmpFiles.Add(strFolder + "\\" + strINstance + "\\" + strDbName + "\\[" + strDbName + "].dmp");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This fallback scans only the top level of the folder, without
                            // recursion.
                            string[] files = System.IO.Directory.GetFiles(strFolder + "\\");
                            for (int i = 0; i < files.Length; i++)
                            {
                                string strFile = files[i];
                                if (strFile.EndsWith("].dmp"))
                                    lstDmpFiles.Add(strFile);
                            }
                        }
                        // The collected paths are handed to LoadSelectedDMPFiles, even when the
                        // list is empty.
                        LoadSelectedDMPFiles(lstDmpFiles.ToArray());
                        pnlSqlRestore.BringToFront();
                        pnlSqlRestore.Visible = true;
                        pnlSqlBackup.Visible = false;

                        // Restore controls are positioned relative to the list view and the table
                        // layout below it.
                        btnBrowseDMP.Top = lvwRstDatabases.Bottom + 5;
                        lblRestoreProgress.Top = tableLayoutPanel1.Bottom +10;
                        pnlProgressRestore.Top = (tableLayoutPanel1.Bottom +5);
                    }


                    this.BringToFront();

                    if (isBackup)
                    {
                        // The list is cleared before filling, so relaunching does not duplicate
                        // rows.
                        this.lvwBkpDatabases.m_ListViewControl.Items.Clear();
                        if (databaseList != null && databaseList.Count > 0)
                        {
                            databaseList.ForEach(delegate(DatabaseDetail database)
                            {
                                // tempdb is always left out of the backup list, whatever its case
                                // or surrounding spaces.
                                if (database.Name.Trim().ToLowerInvariant() != "tempdb")
                                {
                                    ListViewItem item = new ListViewItem();
                                    item.Text = database.Name;
                                    long lsize = 0;
                                    // The reported size is parsed as kilobytes, and an unparsable
                                    // value becomes 0. For example, "2048" gives 2048 * 1024 =
                                    // 2,097,152 bytes before formatting.
                                    long.TryParse(database.Size, out lsize);
                                    item.SubItems.Add(Util.FormatSize(lsize * 1024));
                                    this.lvwBkpDatabases.m_ListViewControl.Items.Add(item);
                                }
                            });

                            // The backup set name embeds the server name with backslashes replaced
                            // by "##". For example, server SRV\INST gives SQL_BKPSET followed by
                            // "(SRV##INST)".
                            LoadSQLBkpSetContent(string.Format("{0}({1})", Constants.SQL_BKPSET, this.m_strServerName.Replace("\\", "##")));
                        }
                    }

                    // Calling both radio button handlers directly brings the dependent controls in
                    // line with whichever button is currently checked.
                    rbOnlineBackup_CheckedChanged(null, null);
                    rbLocalBackup_CheckedChanged(null, null);
                    return true;

                }
                else
                {
              
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Every exception in the launch is traced and turned into a false result.
                util.Write_Trace("Error in SQL Launch. Reason : " + ex.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the parent's wait
                // cursor is always cleared. This needs the control to have a Parent.
                this.Parent.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds the SQL connection from the current backup set named in the shared ini, then
        /// logs in over the TCP client. Returns false when the set is missing, when one of Server,
        /// Username, Password or LocalPath is absent (LocalPath is required even though it is not
        /// read here), when no reply arrives in time, or when an exception is thrown. databaseList
        /// receives this.Databases only on the login path.
        /// </summary>
        private bool LoadLoginDetails(ref List<DatabaseDetail> databaseList)
        {
            bool isSucceeded = true;
            try
            {
                string backupSetname = string.Empty;
                string UserName = string.Empty;
                string serverName = string.Empty;
                string userName = string.Empty;
                string password = string.Empty;
                // The backup set name and the user name both come from the common ini under
                // IBCOMMON, not from the per-user profile.
                util.ReadUserProfile(this.ApplicationDetails.AppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQLCurrBackupSetName", ref backupSetname);
                util.ReadUserProfile(this.ApplicationDetails.AppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref UserName);
                Hashtable hashBackupSetAttributes = util.GetSQLBackupsetContent(UserName, backupSetname);
                if (hashBackupSetAttributes != null && hashBackupSetAttributes.Count > 0)
                {
                    if (hashBackupSetAttributes["Server"] == null || hashBackupSetAttributes["Username"] == null || hashBackupSetAttributes["Password"] == null || hashBackupSetAttributes["LocalPath"] == null)
                    {
                        return false;
                    }
                    serverName = hashBackupSetAttributes["Server"].ToString();
                    userName = hashBackupSetAttributes["Username"].ToString();
                    password = hashBackupSetAttributes["Password"].ToString();

                    // The credentials are stored before the login attempt, so they stay set even
                    // if the wait later times out.
                    m_strServerName = serverName;
                    m_strUserName = userName;
                    m_strPassword = password;
                    try
                    {
                        TCPClientWrapper.Instance.MessageReceived -= new MessageReceivedEventHandler(Instance_MessageReceived);
                        TCPClientWrapper.Instance.MessageReceived += new MessageReceivedEventHandler(Instance_MessageReceived);
                        TCPClientWrapper.Instance.ServerStopped -= new EventHandler<EventArgs>(Instance_ServerStopped);
                        TCPClientWrapper.Instance.ServerStopped += new EventHandler<EventArgs>(Instance_ServerStopped);
                    }
                    catch { }

                    // Starts with an empty list so that only results from this login request can
                    // end up in databaseList.
                    Databases = new List<DatabaseDetail>();
                    TCPClientWrapper.Instance.SendMessage(new SQLLoginCommand(userName, password, serverName));

                    this.Cursor = Cursors.WaitCursor;
                    // The flag must be cleared before waiting; otherwise a reply from an earlier
                    // request would end the loop at once.
                    bTcpRespRecvd = false;
                    // Polls every 500 ms for up to five minutes, pumping UI messages with DoEvents
                    // so that incoming TCP messages can be handled while the method blocks. That
                    // is about 600 iterations at most.
                    DateTime loginDeadline = DateTime.Now.AddMinutes(5);
                    do
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(500);
                    } while (!bTcpRespRecvd && DateTime.Now < loginDeadline);
                    // A timeout gives false, which makes Launch fall back to the login dialog.
                    isSucceeded = bTcpRespRecvd;
                    databaseList = this.Databases;
                    this.Cursor = Cursors.Default;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                isSucceeded = false;
                util.Write_Trace("Error in SQLServerControl.LoadLoginDetails: " + ex.ToString());
            }
            return isSucceeded;
        }

        /// <summary>
        /// Combines the scheduler data file's status tag with an ini flag and returns a code: 1
        /// running, 2 paused, 3 not scheduled, 4 schedulers disabled. Any exception counts as 3,
        /// which Launch treats as nothing to cancel.
        /// </summary>
        private int CheckSchBkpStatus()
        {
            string sPauseStatus = "";
            new EVSGlobals();
            try
            {
                // Only a status of exactly "1" counts as scheduled; any other value or a missing
                // value falls through to the disabled check.
                if (util.CustomXMLReadTagValue(ApplicationDetails.AppDataPath + "\\" + IBCOMMON + "\\", SCHDATAFILE, "status") == "1")
                {
                    util.ReadUserProfile(this.ApplicationDetails.AppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPauseStatus);
                    if (sPauseStatus != "" && sPauseStatus == "1")
                    {
                        return 2;  //"Paused";
                    }
                    else
                        return 1;   //"Running";   
                }
                else
                {
                    util.ReadUserProfile(this.ApplicationDetails.AppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref sPauseStatus);
                    if (sPauseStatus != "" && sPauseStatus == "1")
                    {
                        return 4;  //"Schedulers disabled";
                    }
                    else
                        return 3; //"Not Scheduled";
                }
            }
            catch (Exception)
            {
                return 3;
            }
        }
        #endregion

        /// <summary>
        /// Works in three guarded phases: reading the saved restore statuses from DbCollection.bin,
        /// reading the dump list from the given file, and filling the restore list view. A failure
        /// in any phase is traced and sets bRet to false, which skips the later phases. Launch then
        /// asks the user for a folder instead.
        /// </summary>
        private bool LoadRestoreDetails(string dmpDetailsListFile)
        {
            bool bRet = true;
            List<SQLRestoreStatus> sqlRestoreStatusList = new List<SQLRestoreStatus>();
            try
            {

                // The statuses file path is fixed; only the dump list path is passed in.
                using (Stream stream = File.Open(ApplicationDetails.AppDataPath + "\\IBCOMMON\\DbCollection.bin", FileMode.Open))
                {

                    BinaryFormatter bFormatter = new BinaryFormatter();
                    sqlRestoreStatusList = new List<SQLRestoreStatus>((List<SQLRestoreStatus>)bFormatter.Deserialize(stream));

                }
                

            }
            catch (Exception ex)
            {
                bRet = false;
                util.Write_Trace("Error in SQLServerControl.LoadRestoreDetails DeSerialize dmpDetailsList ex1. Reason: " + ex.ToString());
            }
           
            try
            {
                if (bRet)
                {
                    // The list and the view are cleared only after the statuses have loaded, so a
                    // failed first phase leaves them untouched.
                    dmpDetailsList.Clear();
                    this.lvwRstDatabases.m_ListViewControl.Items.Clear();

                    using (Stream stream = File.Open(dmpDetailsListFile, FileMode.Open))
                    {

                        BinaryFormatter bFormatter = new BinaryFormatter();
                        List<DMPDetails> desDmps = (List<DMPDetails>)bFormatter.Deserialize(stream);
                        dmpDetailsList = new List<DMPDetails>(desDmps);

                    }
                   
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                util.Write_Trace("Error in SQLServerControl.LoadRestoreDetails DeSerialize dmpDetailsList ex2. Reason: " + ex.ToString());
            }
            try
            {
                if (bRet && dmpDetailsList.Count>0)
                {
                    foreach (DMPDetails dmp in dmpDetailsList)
                    {
                        ListViewItem item = new ListViewItem();
                        item.Text = dmp.sDMPName;
                        // A dump file that no longer exists still gets a row, with all three
                        // sub-items empty, so that the column count stays at four.
                        if (File.Exists(dmp.sDMPName))
                        {
                            FileInfo info = new FileInfo(dmp.sDMPName);
                            string dmpsize = Util.FormatSize(Convert.ToInt64(info.Length));
                            string CreationTime = File.GetLastWriteTime(dmp.sDMPName).ToString();
                            item.SubItems.Add(dmpsize);
                            item.SubItems.Add(CreationTime);
                            item.SubItems.Add(string.Empty);
                        }
                        else
                        {
                            item.SubItems.Add(string.Empty);
                            item.SubItems.Add(string.Empty);
                            item.SubItems.Add(string.Empty);
                        }
                        // Inserting at the current count appends the row, so the rows keep the
                        // order of the saved list.
                        this.lvwRstDatabases.m_ListViewControl.Items.Insert(this.lvwRstDatabases.m_ListViewControl.Items.Count, item);
                        //get the restore status for all selected dmp files during login screen
                        if (this.lvwRstDatabases.m_ListViewControl.Items.Count > 0)
                        {
                            SQLRestoreStatus status1 = new SQLRestoreStatus();
                            // Matches the saved status by full dump path. Find returns null when
                            // no status was saved for this file.
                            status1 = sqlRestoreStatusList.Find(x => x.DBName == dmp.sDMPName);
                            if (Object.ReferenceEquals(null,status1))
                            {
                                //no saved restore status for this file
                            }
                            else
                            {
                                string dmpfile = status1.DBName;
                                // Looks up the row whose text equals the matched path. The row was
                                // just added with that same path, so a match is found.
                                int restoreindex = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Linq.Enumerable.Cast<ListViewItem>(this.lvwRstDatabases.m_ListViewControl.Items),
                                                                item => item.Text.Equals(dmpfile)), item => this.lvwRstDatabases.m_ListViewControl.Items.IndexOf(item)));
                                // Sub-item 3 is the status column. Checking the row marks the file
                                // as part of the resumed restore.
                                this.lvwRstDatabases.m_ListViewControl.Items[restoreindex].SubItems[3].Text = status1.Status;
                                this.lvwRstDatabases.m_ListViewControl.Items[restoreindex].Checked = true;
                            }
                        }

                    }


                }
            }
            catch(Exception ex)
            {
                bRet = false;
                util.Write_Trace("Error in SQLServerControl.LoadRestoreDetails. Reason: " + ex.ToString());
            }
            
            return bRet;
        }

        #region Events

        #region sqlLogin_StopServicePolling

        /// <summary>
        /// Re-raises the login dialog's polling stop request, with this control as the sender, only
        /// when someone is subscribed.
        /// </summary>
        void sqlLogin_StopServicePolling(object sender, Util.StatusEventArgs e)
        {
            if (StopServicePolling != null)
            {
                StopServicePolling(this, e);
            }
        }

        #endregion 

        #region Instance_ServerStopped

        /// <summary>
        /// When the server stops, the restore UI is unlocked and its progress display hidden, and
        /// the progress and restore flags are cleared, so that a new operation can be started.
        /// </summary>
        void Instance_ServerStopped(object sender, EventArgs e)
        {
            EnableDisableCtrl(true);
            lblRestoreProgress.Visible = false;
            pnlProgressRestore.Visible = false;
            bProgresRadioButtonSet = false;
            IsRestoreInProgress = false;


        }
        #endregion

        #endregion
    }
}
