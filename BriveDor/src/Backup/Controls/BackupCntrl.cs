/*The below code handles the basic functionality of both online and local backup like 
 * showing online and local backupsets; online and local backup. It also contains the portable backup  functionality.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using System.Diagnostics;
using System.Threading;
using UserControls;
using Client.Forms;
using Client.Utility;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserControls.Utility;
using System.Timers;


namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        /// <summary>
        /// Builds the control once its child controls exist. It reads the resource names that later
        /// make up profile and INI paths, and appends the current profile name to the set name. For
        /// example, a profile "Home" gives "Default BackupSet_Home". It hooks the grid's events and
        /// prepares the timers without starting them. It also captures the current
        /// SynchronizationContext, which BackupElapsed_Timer_Elapsed uses to reach the UI thread,
        /// so the control has to be constructed on the thread that owns its controls.
        /// </summary>
        public BackupCntrl()
        {
            InitializeComponent();
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            APP_ID = ResourceDictionary.Resources.GetResource("Id");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBID_DISKIMAGEBACKUPEXE = ResourceDictionary.Resources.GetResource("IBID_DISKIMAGEEXE");
            backupSetName = backupSetName + Util.GetCurrentProfilename();
            // Every handler is attached to the one grid, whatever the control type. Handlers with
            // "Lcl" in their names run for online and mapped-drive controls too.
            cstmdtgdBkpSetContent.BackupSetSizeChanged += cstmdtgdLclBkpSetContent_BackupSetSizeChanged;
            cstmdtgdBkpSetContent.ItemsChanged += cstmdtgdLclBkpSetContent_ItemsChanged;
            cstmdtgdBkpSetContent.ArchiveCleanupClicked += cstmdtgdBkpSetContent_ArchiveCleanupClicked;
            cstmdtgdBkpSetContent.BackupSetGridChanged += cstmdtgdBkpSetContent_BackupSetGridChanged;
            cstmdtgdBkpSetContent.PermissionDeniedBackupSetAdded += CstmdtgdBkpSetContent_PermissionDeniedBackupSetAdded;
            cstmdtgdBkpSetContent.ItemsChanging += cstmdtgdBkpSetContent_ItemsAdding;
            cstmdtgdBkpSetContent.ItemsRemoveComplete += cstmdtgdLclBkpSetContent_ItemsRemoveComplete;
            cstmdtgdBkpSetContent.AllowChangeBackupSet += cstmdtgdLclBkpSetContent_AllowChangeBackupSet;
            cstmdtgdBkpSetContent.DataGridMouseDown += this.cstmdtgdLclBkpSetContent_DataGridMouseDown;
            cstmdtgdBkpSetContent.DataGridClicked += cstmdtgdBkpSetContent_DataGridClicked;
            // objUtil is built from the log and executable paths. This class uses it for every
            // trace and most profile reads and writes.
            GlobalOperation objGlobal = new GlobalOperation();
            objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);

            // IBWINSERVERINI keeps its empty default unless the resource has text.
            // BackupSetGridChanged and PerformSelectiveArchiveCleanup read the server INI through
            // this name.
            if (ResourceDictionary.Resources.GetResource("IBWINSERVERINI").Length > 0)
            {
                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            }
            // The Tag holds a bool. The ShowProgress setter later overwrites it with the value it
            // is given.
            pic_ShowBkPrgs.Tag = true;

            onlineMsg = LocalizationUtility.GetLocalizedMessage("MSG_ONLINE_BKP_PROGRESS");
            localMsg = LocalizationUtility.GetLocalizedMessage("MSG_LOCAL_BKP_PROGRESS");
            label_ArchiveCleanup.Text = LocalizationUtility.GetLocalizedMessage("PIC_ARCHIVECLEANUP");
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            // Each one-second tick counts BKP_NOTIFY_INTERVAL down by one.
            _notificationTimer = new System.Timers.Timer();
            _notificationTimer.Interval = 1000;
            _notificationTimer.Elapsed += _notificationTimer_Elapsed;
            // Ticks once a second to refresh the elapsed-time label. The shown time comes from
            // StartMillisecond plus the stopwatch's running total.
            backupElapsed_Timer = new System.Timers.Timer();
            backupElapsed_Timer.Interval = 1000;
            backupElapsed_Timer.Elapsed += BackupElapsed_Timer_Elapsed;
            backupElapsed_Stopwatch = new Stopwatch();
            backupElapsed_Stopwatch.Reset();
            StartMillisecond = 0;
            // Captured here so that code running on timer threads can marshal label updates back
            // to the thread that created the control.
            uicontext = System.Threading.SynchronizationContext.Current;
        }

        /// <summary>
        /// Sends the permission-denied items over TCP for a local control, or for any control when
        /// the server is not a dedup server. An online control on a dedup server sends nothing.
        /// Failures are only traced.
        /// </summary>
        private void CstmdtgdBkpSetContent_PermissionDeniedBackupSetAdded(object sender, PermissionDeniedBackupSetAddedEventArgs e)
        {
            try
            {
                if (BackupControlType == Util.BackupControlType.LocalBackup || !UtilDedup.Instance.IsDedupServer)
                {
                    TCPClientWrapper.Instance.SendMessage(new GetPermissionDeniedFoldersStats(e.PermissionDeniedItems));
                    objUtil.Write_Trace("Sent TCP Message for PermissionDeniedFolders");
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CstmdtgdBkpSetContent_PermissionDeniedBackupSetAdded" + ex.Message);
            }
        }

        /// <summary>
        /// Its single object parameter matches System.Threading.TimerCallback, the shape the
        /// backupsetTimer field needs. It asks for an enumeration statistics update driven by the
        /// timer.
        /// </summary>
        private void BackupsetTimer_Elapsed(object sender)
        {
            UpdateEnumerationStatisticsByTimer(true);
        }

        /// <summary>
        /// Runs on a thread-pool thread. For example, StartMillisecond 3,600,000 plus 65,000 ms on
        /// the stopwatch gives 01:01:05. Only Hours, Minutes and Seconds are formatted, so whole
        /// days are not shown: 25 h 0 m 5 s reads 01:00:05.
        /// </summary>
        private void BackupElapsed_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                TimeSpan ApproximateElapsed = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", ApproximateElapsed.Hours, ApproximateElapsed.Minutes, ApproximateElapsed.Seconds);

                // Send blocks the timer thread until the UI thread has set the label. WinForms
                // controls may only be changed on their owning thread.
                uicontext.Send(x =>
                {
                    lblTimeElapsedVal.Text = ElapsedTime;
                }, null);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("BackupElapsed_Timer_Elapsed" + ex.Message);
            }
        }
        /// <summary>
        /// Configures the shared grid and layout from BackupControlType, so that type has to be set
        /// before Load fires. All three branches hide the details panel and the archive cleanup
        /// label and autosize row 4. Only the mapped-drive branch shows picMinusStrip. Any other
        /// type skips the branches, and exceptions are swallowed.
        /// </summary>
        private void BackupCntrl_Load(object sender, EventArgs e)
        {
            try
            {
                if (BackupControlType == Util.BackupControlType.OnlineBackup)
                {
                    cstmdtgdBkpSetContent.IsOnlineBackupDataGrid = true;
                    picMinusStrip.Visible = false;
                    pnl_BackupDetails.Visible = false;


                    label_ArchiveCleanup.Visible = false;
                    tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;

                }
                else if (BackupControlType == Util.BackupControlType.MappedDrive)
                {
                    cstmdtgdBkpSetContent.IsMappedDriveDataGrid = true;
                    picMinusStrip.Visible = true;
                    pnl_BackupDetails.Visible = false;

                    label_ArchiveCleanup.Visible = false;
                    tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;
                }
                else if (BackupControlType == Util.BackupControlType.LocalBackup)
                {
                    cstmdtgdBkpSetContent.IsLocalBackupDataGrid = true;
                    picMinusStrip.Visible = false;
                    tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;
                    label_ArchiveCleanup.Visible = false;
                    pnl_BackupDetails.Visible = false;
                }
                // Places bufferedPanel1 one pixel above pnlTitle's bottom so the two overlap by a
                // pixel. For example, a title bottom of 40 gives Y = 39.
                bufferedPanel1.Location = new Point(0, pnlTitle.Bottom - 1);
                lblSystemBackupProgress.Left = customButton1.Left;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the CurrentBackupInformation singleton before asking IsBackupGoingOn, so the check
        /// sees this control's set type, user and online-running flag. When no backup is running,
        /// nothing is written or stopped.
        /// </summary>
        public void StopBackup(string abortValue)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            CurrentBackupInformation.Instance.BackupsetType = backupsetType;
            CurrentBackupInformation.Instance.UserName = objGlobal.sUsername;
            CurrentBackupInformation.Instance.IsOnlineBackupIsRunning = Client.Forms.Main_UI.bBackupIsRunning;
            if (CurrentBackupInformation.Instance.IsBackupGoingOn())
            {
                // A scheduled run records the abort reason under ABORT_REASON_sch and a manual one
                // under ABORT_REASON_backup. Both keys go in the same INI section.
                if (ScheduleBkpRunning)
                {
                    objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_sch", abortValue);
                }
                else
                    objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_backup", abortValue);
                objUtil.Write_Trace("BackupSet is changed.Terminating the Backup Process");
                // Calls the stop button's click handler directly, so a programmatic stop follows
                // the same path as the user clicking stop.
                pic_StopBackup_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles every add, modify or remove in the grid. In order, it clears the path collection
        /// for online adds and edits that are not mapped-drive pastes. It then needs a user name,
        /// persists the set XML and its content, and turns an emptied grid into a removal. Finally
        /// it either reloads after a paste or notifies the service for online sets.
        /// </summary>
        public void cstmdtgdBkpSetContent_BackupSetGridChanged(object sender, BackupSetGridChangedEventArgs e)
        {
            try
            {                
                if (e.GridChangeType == BackupSetChangeType.Added || e.GridChangeType == BackupSetChangeType.Modified)
                {
                    if (BackupControlType == Util.BackupControlType.OnlineBackup && !cstmdtgdBkpSetContent.IsMappedDrivePasted)
                    {
                        cstmdtgdBkpSetContent.ClearPathCollection();
                    }
                    
                }               
                GlobalOperation objGlobal = new GlobalOperation();
                // Without a user name nothing is persisted or sent. The path collection may
                // already have been cleared above.
                if (String.IsNullOrEmpty(objGlobal.sUsername))
                    return;
                objUtil.WriteBackupSetXML(backupSetName, objGlobal.sUsername, backupsetType);
                // Items are joined one per line with CRLF. For example, "C:\A" and "D:\B" become
                // "C:\A\r\nD:\B", and an empty grid writes an empty string.
                objUtil.WriteBackupSetContent(backupSetName, objGlobal.sUsername, String.Join("\r\n", cstmdtgdBkpSetContent.Items.ToArray()));
                if (cstmdtgdBkpSetContent.Items.Count == 0)
                {
                    // Changing e here alters what the TCP message below reports. An emptied grid
                    // is always sent as Removed with no items, whatever change raised the event.
                    e.GridChangeType = BackupSetChangeType.Removed;
                    e.ModifiedItems = new List<string>();
                }
                else if (!cstmdtgdBkpSetContent.IsMappedDrivePasted)
                {
                    // The statistics label shows the calculating text until new statistics replace
                    // it.
                    lblBkpSetStats_BkpCtrl.Text = LocalizationUtility.GetLocalizationString("MSG_CALCULATING"); ;
                }
                if (cstmdtgdBkpSetContent.IsMappedDrivePasted)
                {
                    // LoadBackupControls is invoked without a null check, so a subscriber must be
                    // attached before a paste reaches this path.
                    LoadBackupControls(Util.BackupControlAlign.MappedDriveTab);
                    if (ReloadNetworkBackupset != null)
                    {
                        // A ReloadNetworkBackupset subscriber, when present, replaces the plain
                        // ReloadBackupSet call.
                        ReloadNetworkBackupset();
                    }
                    else
                    {
                        ReloadBackupSet();
                    }
                    // Resetting the flag last sends the next grid change down the normal path
                    // again.
                    cstmdtgdBkpSetContent.IsMappedDrivePasted = false;
                }
                else
                {
                    if (backupsetType == BackupSetType.Online)
                    {
                        // Stops any pending-backup countdown before the service is told about the
                        // new content.
                        StopBkpPendingNotification();
                    }
                    if (backupsetType == BackupSetType.Online)
                    {
                        TCPClient objTCPClient = TCPClientWrapper.Instance;
                        // The message carries the user, set name, change type, a copy of the
                        // modified items and the profile name with special characters stripped.
                        objTCPClient.SendMessage(new BackupSetContentChanged(objGlobal.sUsername, backupSetName, false, e.GridChangeType, new List<string>(e.ModifiedItems), string.Empty, EnumRequestSource.BACKUPWISE_CLIENT) { ProfileName = GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()) });

                        StartTimerforDefaultBackupsetUpdate();

                        if (UtilDedup.Instance.IsDedupServer)
                        {
                            string strProtocol = string.Empty;
                            // The folder path is built from the userName field, not from
                            // objGlobal.sUsername, under IBCOMMON in the application path.
                            objUtil.ReadUserProfile(
                                objGlobal.sAppPath + IBCOMMON + "\\" + userName + "\\",
                                IBWINSERVERINI,
                                ELMERAIDRIVE, "BACKUPTYPE",
                                ref strProtocol);
                            // A running backup is stopped only when it belongs to this set, a
                            // manual or scheduled online backup is running, and BACKUPTYPE differs
                            // from "NETWORK_INT".
                            if (backupsetType == BackupSetType.Online && UtilDedup.Instance.IsDedupServer && Main_UI.CurrentProgressForBkpsetName == BackupSetName)
                            {
                                if (Main_UI.bBackupIsRunning || Main_UI.IsSchBackupRunning)
                                {
                                    if (strProtocol != "NETWORK_INT")
                                    {
                                        // Waits two seconds on the calling thread before
                                        // StopBackup writes "99" as the abort reason and triggers
                                        // the stop.
                                        System.Threading.Thread.Sleep(2000);
                                        StopBackup("99");
                                    }
                                }
                            }
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                // The trace keeps the message, stack trace and exception type together on
                // consecutive lines.
                objUtil.Write_Trace("cstmdtgdBkpSetContent_BackupSetGridChanged" + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine + ex.GetType().ToString());
            }
        }

        /// <summary>
        /// Counts down once a second. Starting from 3, the first two ticks decrement to 2 and then
        /// 1 and show the notification each time. The third tick sees 1 and stops it, so a start of
        /// N shows N−1 times.
        /// </summary>
        private void _notificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            
            if (BKP_NOTIFY_INTERVAL <= 1)
            {
                StopBkpPendingNotification();
                return;
            }

                // Ticks can overlap on different pool threads when a handler runs long, so the
                // decrement is done under lockObj.
                lock (lockObj)
                {
                    BKP_NOTIFY_INTERVAL--;
                }


            ShowBkpPendingNotification();
        }
        
        /// <summary>
        /// Guards only BKP_NOTIFY_INTERVAL. It is separate from lockObject.
        /// </summary>
        private object lockObj = new object();

        public void ShowHideVisualImg(bool bShow)
        {
          
        }

        private void pict_VisualCues_Clic(object sender, EventArgs e)
        {
            ShowHideVisualImg(false);
        }

        /// <summary>
        /// Opens the tree view unless this control's own set is locked. A locked online set blocks
        /// online controls and a locked local set blocks local ones. A mapped-drive control always
        /// passes both checks. Exceptions are swallowed.
        /// </summary>
        private void cstmdtgdBkpSetContent_DataGridClicked(object sender, EventArgs e)
        {
            try
            {               
                if (BackupControlType != Util.BackupControlType.OnlineBackup || !isOnlineBkpSetLocked)
                {
                    if (BackupControlType != Util.BackupControlType.LocalBackup || !isLocalBkpSetLocked)
                    {
                        ShowLocalTreeView();
                    }
                }
               
            }
            catch
            {
            }
        }

        private void cstmdtgdBkpSetContent_ArchiveCleanupClicked(object sender, ArchiveCleanupEventArgs e)
        {
            // Hands the grid's selected rows straight to the selective cleanup checks.
            PerformSelectiveArchiveCleanup(e.SelectedItems);
        }
        /// <summary>
        /// To handle the left mouse down event in local backup datagrid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cstmdtgdLclBkpSetContent_DataGridMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {            
        }

        /// <summary>
        /// To handle the AllowChangeBackupSet Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cstmdtgdLclBkpSetContent_AllowChangeBackupSet(object sender, UserControls.CompletedEventArgs e)
        {
            try
            {
                // A refused change undoes what ItemsAdding did. An allowed change leaves the wait
                // cursor and disabled button for ItemsChanged to restore.
                if (!e.Status)
                {
                    cstmdtgdBkpSetContent.Cursor = System.Windows.Forms.Cursors.Default;
                    cstbtnChangeBkpSet_BkpCtrl.Enabled = true;
                }
            }
            catch
            {
            }
        }

        private void cstmdtgdLclBkpSetContent_ItemsRemoveComplete(object sender, EventArgs e)
        {
            try
            {
                // Only set here. Nothing in this code clears it again.
                bIsRemoveCompleted = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows a wait cursor and disables the change-set button while the grid alters items.
        /// ItemsChanged or a refused AllowChangeBackupSet restores them.
        /// </summary>
        private void cstmdtgdBkpSetContent_ItemsAdding(object sender, EventArgs e)
        {
            try
            {                
                cstmdtgdBkpSetContent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                cstbtnChangeBkpSet_BkpCtrl.Enabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// After items change, it picks the button text and watermark for an empty or non-empty
        /// grid and restores the cursor and button. It persists the set like BackupSetGridChanged,
        /// but without that handler's user-name check. Mapped-drive and content-changed subscribers
        /// are notified last.
        /// </summary>
        private void cstmdtgdLclBkpSetContent_ItemsChanged(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation objGlobal = new GlobalOperation();
                if (cstmdtgdBkpSetContent.Items.Count == 0)
                {
                    // When the local-specific resource comes back empty, the generic message key
                    // supplies the text.
                    strResourceValue = LocalizationUtility.GetLocalizationString("LBL_MAINUI_LOCAL_BKP_ADD_BKSET");
                    if (string.IsNullOrEmpty(strResourceValue))
                        strResourceValue = LocalizationUtility.GetLocalizationString("MSG_ADD_BKSET");
                    lbl_WaterMarkBkpset_BkpCtrl.Visible = true;
                }
                else
                {
                    strResourceValue = LocalizationUtility.GetLocalizationString("LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET");
                    if (string.IsNullOrEmpty(strResourceValue))
                        strResourceValue = LocalizationUtility.GetLocalizationString("MSG_CHANGE_BKSET");
                    lbl_WaterMarkBkpset_BkpCtrl.Visible = false;
                }
                // The items are in: the change-set button and cursor that ItemsAdding took come back.
                cstbtnChangeBkpSet_BkpCtrl.Enabled = true;
                cstmdtgdBkpSetContent.Cursor = System.Windows.Forms.Cursors.Default;
                objUtil.WriteBackupSetXML(backupSetName, objGlobal.sUsername, backupsetType);
                objUtil.WriteBackupSetContent(backupSetName, objGlobal.sUsername, String.Join("\r\n", cstmdtgdBkpSetContent.Items.ToArray()));
                // A mapped-drive set reports whether it still has items. An empty set then
                // switches the layout to the empty mapped-drive arrangement.
                if (backupsetType == BackupSetType.MappedDrive && setMappedBcksetExists != null)
                {
                    setMappedBcksetExists(cstmdtgdBkpSetContent.Items.Count > 0);
                    System.Threading.Thread.Sleep(10);
                    if (cstmdtgdBkpSetContent.Items.Count == 0)
                    {
                        LoadBackupControls(Util.BackupControlAlign.MappedDriveEmpty);
                    }
                }
                // Raised only when someone subscribes and a user name exists, and it passes the
                // set name.
                if (OnBackupsetcontentChanged != null && !string.IsNullOrEmpty(objGlobal.sUsername))
                {
                    OnBackupsetcontentChanged(backupSetName);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("cstmdtgdLclBkpSetContent_ItemsChanged: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns false after a message when the grid is empty. When the sync-complete flag is
        /// set, it clears the flag and opens a modal sync form: SyncDeleteForm when
        /// IDRIVEAPPLICATION is 1 or 4, the portable form otherwise. It returns true even when no
        /// dialog opened, and exceptions return false.
        /// </summary>
        public bool PerformArchiveCleanup()
        {
            GlobalOperation objGlobal = new GlobalOperation();
            // This Util is built from the application path rather than the log path, and only the
            // catch block below uses it.
            Util objCleanupUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
            try
            {
                if (cstmdtgdBkpSetContent.Items.Count <= 0)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSETEMPTY"), "", MessageBoxFormButtons.OK);
                    return false;
                }
                if (Main_UI.m_OperComplete.IsSyncComplete)
                {
                    if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        SyncDeleteForm frmSyncDelete = new SyncDeleteForm();
                        // Clearing the flag before the dialog opens means later calls skip the
                        // form until something sets the flag again.
                        Main_UI.m_OperComplete.IsSyncComplete = false;
                        frmSyncDelete.ShowSyncScreen("syncmessage");
                        frmSyncDelete.ShowDialog();
                    }
                    else
                    {
                        frmSyncPortableDelete = new frm_PortableSyncDelete();
                        Main_UI.m_OperComplete.IsSyncComplete = false;
                        frmSyncPortableDelete.ShowSyncScreen("syncmessage");
                        frmSyncPortableDelete.ShowDialog();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                objCleanupUtil.Write_Trace("Error in cont_Sync, Reason: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the cleanup gates in order. For rsync or private-cloud users, an ENCON value of "1"
        /// in the server INI ends with a message. Next, reindexing must be complete, or only a
        /// message appears. Only then does SelArchiveClick run. Exceptions are swallowed.
        /// </summary>
        private void PerformSelectiveArchiveCleanup(List<string> selectedItems)
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser || UserDetails.GetUserDetailsObj().bPrivateCloud)
                {
                    string strEncryption = string.Empty;
                    GlobalOperation objGlobal = new GlobalOperation();
                    // The INI path here starts from the log path plus IBCOMMON and the signed-in
                    // user's folder.
                    new Util(objGlobal.sAppPath, objGlobal.sEXEPath).ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref strEncryption);
                    if (strEncryption == "1")
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_AC_ENC"), "", MessageBoxFormButtons.OK);
                        return;
                    }
                }
                if (!Main_UI.m_OperComplete.IsReindexingComplete)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                }
                else
                {
                    SelArchiveClick(selectedItems);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// To set the resource value of the control
        /// </summary>
        private string strResourceValue = "";
        private string strOutofResourceValue = string.Empty;
        /// <summary>
        /// Set by the grid's ItemsRemoveComplete handler.
        /// </summary>
        private bool bIsRemoveCompleted;
        private GarviNix.Utility.Util objUtil;
        private bool IsLocalBackupStopped;
        /// <summary>
        /// These resource-derived names are empty until the constructor fills them. They are joined
        /// as base path + IBCOMMON + "\\" to form profile folders.
        /// </summary>
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string IBCOMMON = string.Empty;
        private string SCH_TERM_FILE = string.Empty;
        private object lockObject = new object();
        private bool IsLocalBackupCompleted = true;
        private BackupSetType backupsetType;
        private string APP_ID = string.Empty;
        /// <summary>
        /// Holds a prefix until the constructor appends the profile name. The BackupSetName setter
        /// replaces the whole value, suffix included.
        /// </summary>
        private string backupSetName = "Default BackupSet_";
        private string DEFAULT_BKPSET = "Default BackupSet";
        private string IBWINSERVERINI = string.Empty;
        private string IBID_DISKIMAGEBACKUPEXE = string.Empty;
        /// <summary>
        /// Used only to build the folder that BACKUPTYPE is read from.
        /// </summary>
        private string userName = string.Empty;
        private bool bPlusImage = true;
        private bool isExcludeLocked = false;
        /// <summary>
        /// Read by the grid click handler to keep a locked set's tree view closed.
        /// </summary>
        private bool isOnlineBkpSetLocked = false;
        private bool isLocalBkpSetLocked = false;
        /// <summary>
        /// TotalSpaceUsed returns "0 KB" until it is assigned.
        /// </summary>
        private string _sTotalSpaceUsed = "0 KB";
        public string strFileName { get; set; }
        public string strPregressText { get; set; }
        public string TotalSpaceUsed
        {
            get
            {
                return _sTotalSpaceUsed;
            }
            set
            {
                _sTotalSpaceUsed = value;
            }
        }

        public string ControlHeader
        {
            get
            {
                return lblControlHeader.Text;
            }
            set
            {
                lblControlHeader.Text = value;
            }
        }

        private Util.BackupControlType _BackupControlType;
        /// <summary>
        /// Plain storage. Load reads it once, so changing it later does not reconfigure the grid or
        /// layout.
        /// </summary>
        public Util.BackupControlType BackupControlType
        {
            set
            {
                _BackupControlType = value;
            }
            get
            {
                return _BackupControlType;
            }
        }

        private System.Timers.Timer _notificationTimer;
        /// <summary>
        /// Countdown value decremented by each notification tick. At 1 or less, the next tick stops
        /// the notification.
        /// </summary>
        private int BKP_NOTIFY_INTERVAL;
        public System.Timers.Timer backupElapsed_Timer;
        public Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// A System.Threading.Timer whose callback shape matches BackupsetTimer_Elapsed.
        /// </summary>
        private System.Threading.Timer backupsetTimer;
        private bool bPrgsExpanded = false;

        private GarviNix.Utility.DriveDetails _selectedDrive;
        /// <summary>
        /// Acts only when the value differs from the current drive, and it reads the new value's
        /// members, so callers pass a non-null drive. The text box shows a UNC drive's display name
        /// or the path with trailing backslashes and colons removed, e.g. "E:\" shows as "E".
        /// </summary>
        public GarviNix.Utility.DriveDetails SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                if (value != _selectedDrive)
                {
                    _selectedDrive = value;
                    if (_selectedDrive.DriveConnectionType == DriveConnectionType.UNC)
                    {
                        displaydrivename = _selectedDrive.DisplayName;
                    }
                    else
                    {
                        displaydrivename = _selectedDrive.Path.TrimEnd('\\', ':');
                    }
                    this.txtBackupLocation.Text = displaydrivename;
                    GlobalOperation objGlobal = new GlobalOperation();
                    // PortableDrive holds a lettered drive's letter, or the folder chosen off
                    // Windows. The name and type are stored joined by a
                    // backspace character, and the device info table is refreshed after the write.
                    objUtil.WriteUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", SelectedDrive.Path.TrimEnd('\\', ':'));
                    objUtil.WriteUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", string.Format("{0}\b{1}", SelectedDrive.DisplayName, SelectedDrive.DriveConnectionType));
                    objUtil.WriteUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableType", SelectedDrive.DriveConnectionType.ToString());
                    // Refreshes the local device info table for the signed-in user after the three
                    // profile values are written.
                    objUtil.CreateLocalDBDeviceInfo(objGlobal.sUsername, false);//Updating DeviceInfo Table
                }
            }
        }
        private bool _localschbkprunning = false;
        /// <summary>
        /// Chooses which abort-reason key StopBackup writes.
        /// </summary>
        public bool ScheduleBkpRunning
        {
            get
            {
                return _localschbkprunning;
            }
            set
            {
                _localschbkprunning = value;
            }
        }
        private DiskImageOpType bdiskimagerunning;

        private string displaydrivename = "";
        /// <summary>
        /// The getter trims, but the setter stores the text as given, so setting " X " reads back
        /// "X".
        /// </summary>
        public string MPCName
        {
            get
            {
                return this.txtBackupLocation.Text.Trim();
            }
            set
            {
                this.txtBackupLocation.Text = value;
            }
        }
        /// <summary>
        /// Write-only. True swaps the buttons panel for the progress panel, autosizes rows 3 and 4,
        /// and, for local backups, hides the details panel too. False only swaps the two panels
        /// back and leaves the row styles as they were.
        /// </summary>
        public bool ShowProgress
        {
            set
            {
                this.pic_ShowBkPrgs.Tag = value;
                if (value)
                {
                    this.pnlBackupButtons.Hide();
                    this.tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;
                    this.pnl_BkpProgress_BkpCtrl.Show();
                    this.tablelayout_Backupcntrl.RowStyles[3].SizeType = SizeType.AutoSize;
                    pnlRoundProgress.Visible = true;
                    if (BackupControlType == Util.BackupControlType.LocalBackup)
                    {
                        pnl_BackupDetails.Visible = false;
                        this.tablelayout_Backupcntrl.RowStyles[4].SizeType = SizeType.AutoSize;
                    }
                }
                else
                {
                    this.pnl_BkpProgress_BkpCtrl.Visible = false;
                    this.pnlBackupButtons.Visible = true;
                }
            }
        }
        public DiskImageOpType bDiskImageRunning
        {
            get { return bdiskimagerunning; }
            set
            {
                bdiskimagerunning = value;
            }
        }
        private System.Diagnostics.Stopwatch bkp_elapsed = new System.Diagnostics.Stopwatch();
        public String BackupSetName
        {
            get
            {
                return backupSetName;
            }

            set
            {
                backupSetName = value;
            }

        }
        /// <summary>
        /// Decides whether grid changes go to the service as online changes and whether
        /// mapped-drive notifications fire. StopBackup also copies it into
        /// CurrentBackupInformation.
        /// </summary>
        public BackupSetType BackupsetType
        {
            get
            {
                return backupsetType;
            }
            set
            {
                backupsetType = value;
            }
        }
        private bool bLoading = false;

        private string mapDriveBkset = "MappedDriveBackupSet_";
        private string prevbkpset = string.Empty;


        /// <summary>
        /// Events raised for the hosting form. LoadBackupControls is called without a null check in
        /// both item handlers, so it needs a subscriber before the grid changes.
        /// </summary>
        public event LaunchScheduleHandler LaunchSchedulerScreen;
        public event EventHandler HandleServiceStopped;
        public event LaunchArchiveCleanupHandler LaunchArchiveCleanupWindow;
        public event LaunchBackupHandler LaunchBackup;
        public event SelectedIndexChangedHandler SelectedDriveChanged;
        public event RefreshQuotaHandler RefreshQuotaClicked;
        public event EventHandler ShowRestoreTabLocal;
        public event EventHandler ShowBackupSettings;
        public event EventHandler AlignBackupControls;
        public event BackupsetupdateHandler OnBackupsetcontentChanged;
        public event BackupsetupdateHandler OnDeleteBackupSet;
        public event BackupsetupdateHandler OnBackupsetChanged;
        public event BackupsetupdateHandler OnBackupsetAdded;
        public event AlignCtrlHandler LoadBackupControls;

        private frm_PortableSyncDelete frmSyncPortableDelete;
        private int nPrgCnt = 0;
        /// <summary>
        /// Receives true while the mapped-drive set has at least one item.
        /// </summary>
        public event MappedbkpsetExistsHandler setMappedBcksetExists;
        private bool bckupstopped = false;
        public bool bPauseBackup = false;

        public event BackupsetrenameeHandler OnBackupSetNameRenamed;
        public event BackupsetCntrlClickedHandler OnBackupSetControlClicked;
        /// <summary>
        /// When subscribed, it replaces ReloadBackupSet after a mapped drive is pasted into the
        /// grid.
        /// </summary>
        public event ReloadNetworkBackupsetHandler ReloadNetworkBackupset;

        /// <summary>
        /// Localized progress texts loaded once in the constructor.
        /// </summary>
        private string onlineMsg = string.Empty;
        private string localMsg = string.Empty;

        private System.Threading.SynchronizationContext uicontext;
        /// <summary>
        /// An offset in milliseconds added to the stopwatch, so a resumed display can continue from
        /// earlier elapsed time.
        /// </summary>
        public long StartMillisecond;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tablelayout_Backupcntrl;
        private UserControls.BufferedPanel pnl_BackupContent;
        private System.Windows.Forms.Label lbl_WaterMarkBkpset_BkpCtrl;
        /// <summary>
        /// One grid serves every control type. Load sets the flag that tells it which kind it is.
        /// </summary>
        private UserControls.CustomDataGrid cstmdtgdBkpSetContent;
        private UserControls.BufferedPanel pnl_BkpProgress_BkpCtrl;
        private System.Windows.Forms.Label lblTimeElapsed;
        /// <summary>
        /// Written from the elapsed timer's thread through uicontext.
        /// </summary>
        private System.Windows.Forms.Label lblTimeElapsedVal;
        private System.Windows.Forms.Label lblTimeLeft;
        private System.Windows.Forms.Label lblTimeLeftVal;
        private UserControls.ProgressBar prgsbar_LocalBackup;
        /// <summary>
        /// Its Tag holds the last value given to ShowProgress.
        /// </summary>
        private System.Windows.Forms.PictureBox pic_ShowBkPrgs;
        private System.Windows.Forms.Label lblBkpProgressPerc_BkpCtrl;
        private System.Windows.Forms.Label lblFilePathName;
        private UserControls.CustomButton cstbtnBackupNow;
        private System.Windows.Forms.Label lblBkpSetStats_BkpCtrl;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer timer_BackupProgress;
        private System.Windows.Forms.Timer timer_Demo;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblControlHeader;
        private System.Windows.Forms.PictureBox picMinusStrip;
        private System.Windows.Forms.Label lblSpaceUsed_BkpCtrl;
        private System.Windows.Forms.FlowLayoutPanel flyPnlBkpLocn;
        private System.Windows.Forms.Label lblBackupLocation_BkpCtrl;
        private System.Windows.Forms.TextBox txtBackupLocation;
        private UserControls.CustomButton cstbtnDriveBrowse;
        private System.Windows.Forms.Label lblBackupeUpFiles;
        private System.Windows.Forms.Label lblRemainingFiles;
        private System.Windows.Forms.FlowLayoutPanel fpnl_BackupButtons;
        private System.Windows.Forms.Panel pnlBackupButtons;
        private CircularProgressBar.CircularProgressBar circularProgressBar1;
        private System.Windows.Forms.Label lblBackupProgress;
        private System.Windows.Forms.Label lblScanning;
        private System.Windows.Forms.Panel pnlRoundProgress;
        private UserControls.BufferedPanel pnl_BackupDetails;
        private System.Windows.Forms.PictureBox toolTipScanning;
        private UserControls.CustomButton cstbtnChangeBkpSet_BkpCtrl;
        private System.Windows.Forms.FlowLayoutPanel fpnl_MultiBkpSet;
        private UserControls.CustomButton cstbtnMultiBkpset;
        private UserControls.BufferedPanel pnl_MultelmeRaset;
        private System.Windows.Forms.ComboBox cmbbox_BackupsetName;
        private System.Windows.Forms.PictureBox pic_BkpsetRemove;
        private System.Windows.Forms.PictureBox pic_BkpsetAdd;
        private System.Windows.Forms.PictureBox pic_MultipleBkpset;
        private UserControls.BufferedPanel bufferedPanel1;
        /// <summary>
        /// Its text is set in the constructor, and Load hides it for online, mapped-drive and local
        /// controls.
        /// </summary>
        private System.Windows.Forms.Label label_ArchiveCleanup;
        private System.Windows.Forms.Label label2;
        private UserControls.CustomButton pictBoxSchedule;
        private UserControls.CustomButton pictBoxBackupNow;
        /// <summary>
        /// Load lines lblSystemBackupProgress up with this button's left edge.
        /// </summary>
        private UserControls.CustomButton customButton1;
        private UserControls.CustomButton customButton2;
        private System.Windows.Forms.Label lblSystemBackupProgress;
    }
}
