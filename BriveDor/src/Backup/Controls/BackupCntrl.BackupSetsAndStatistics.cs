/*
 * Drives the backup-set panel of BackupCntrl for online, portable and mapped-drive backups. It
 * loads the set's paths into the cstmdtgdBkpSetContent grid, fills the set selector, applies
 * remote lock settings and shows size, file-count and scanning status. InitializeBackupControl
 * sets up the grid for the control type, then calls LoadBackupSet, Loadcontrolswithbackuptype and
 * UpdateBackupSetLockSettings, which set the lock flags the change-set click handler reads.
 * Statistics arrive through UpdateEnumerationStatus and UpdateEnumerationTotalStatistics, or by
 * polling in UpdateEnumerationStatisticsByTimer, which can stop backupsetTimer once enumeration
 * completes. lblScanning is shared by enumeration progress and the pending-backup countdown run by
 * _notificationTimer, so the status handler leaves it visible while that timer runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using GarviNix;
using GarviNix.Utility;
using Client.Forms;
using Client.Utility;
using UserControls;
using UserControls.Utility;
using GarviNix.MFTEnumeration;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        /// <summary>
        /// Opens the sync/delete screen for the archive items only when no backup is running, the
        /// set grid has items and the shared IsSyncComplete flag says the last sync finished.
        /// Otherwise it shows a localized message, or does nothing when a sync is still marked
        /// open. Errors are only traced.
        /// </summary>
        private void SelArchiveClick(List<String> selectedItems)
        {
            GlobalOperation objGlobal = new GlobalOperation();
            Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);

            try
            {
                // Before moving to syn, check if backup is running or not
                if (!Main_UI.bBackupIsRunning)
                {
                    GlobalOperation loGlob = new GlobalOperation();
                    Client.Forms.Main_UI mainUI = (Client.Forms.Main_UI)Application.OpenForms["Main_UI"];


                    // An empty grid means there is nothing to sync, so the user is told the set is
                    // empty instead.
                    if (cstmdtgdBkpSetContent.Items.Count <= 0)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSETEMPTY"), "", MessageBoxFormButtons.OK);
                    }
                    else
                    {
                        // Disable Sync form if SyncScreen is Used by another process.
                        if (Main_UI.m_OperComplete.IsSyncComplete.Equals(true))
                        {
                            // The Windows app variants get the modeless SyncDeleteForm with the
                            // selected items; every other app gets the portable form as a modal
                            // dialog, which is not handed the selection.
                            if (Client.Utility.UserDetails.IDRIVEAPPLICATION == AppName.BrivedorForWindows || Client.Utility.UserDetails.IDRIVEAPPLICATION == AppName.BriveDorPC)
                            {
                                SyncDeleteForm objPCSyncClass = new SyncDeleteForm();
                                // Clearing the shared flag before showing the form stops a second
                                // click from opening another sync screen until the flag is set
                                // back to true.
                                Main_UI.m_OperComplete.IsSyncComplete = false;
                                objPCSyncClass.lstSelArchiveItems = selectedItems;
                                objPCSyncClass.ShowSyncScreen("syncmessage");
                                objPCSyncClass.Show();
                            }
                            else
                            {
                                frmSyncPortableDelete = new frm_PortableSyncDelete();
                                Main_UI.m_OperComplete.IsSyncComplete = false;
                                frmSyncPortableDelete.ShowSyncScreen("syncmessage");
                                // ShowDialog blocks this handler until the portable sync form
                                // closes.
                                frmSyncPortableDelete.ShowDialog();
                            }
                        }
                    }
                }
                else
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), "", MessageBoxFormButtons.OK);
                }
            }
            catch (Exception exp) { objUtil.Write_Trace("Error in SelArchiveClick, Reason: " + exp.ToString()); }
        }

        /// <summary>
        /// Sets up the grid for the current BackupControlType and loads its content. User and set
        /// name go onto the grid before LoadBackupSet reads them. UpdateBackupSetLockSettings runs
        /// last, after the set is loaded, to refresh the lock icon and the grid's lock flags.
        /// </summary>
        public void InitializeBackupControl()
        {
            GlobalOperation objGlobal = new GlobalOperation();
            objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
            try
            {
                userName = objGlobal.sUsername;
                cstmdtgdBkpSetContent.UserName = objGlobal.sUsername;
                cstmdtgdBkpSetContent.BACKUPSET_NAME = backupSetName;
                string mirrorpath = string.Empty;
                objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI,
                    ELMERAIDRIVE,
                    "MIRROR", ref mirrorpath);
                // Any MIRROR value other than "0" marks the grid as a mirror path.
                cstmdtgdBkpSetContent.IsMirrorPath = mirrorpath != "0";
                cstmdtgdBkpSetContent.AddContextMenu(true);
                string strValue = string.Empty;
                objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI,
                   ELMERAIDRIVE,
                   "DATACENTER", ref strValue);


                pnlTitle.Show();

                // Places the grid one pixel below the title panel that was just shown.
                cstmdtgdBkpSetContent.Top = pnlTitle.Bottom + 1;
                if (BackupControlType == Util.BackupControlType.OnlineBackup)
                {
                    // With no user signed in and an empty grid, the online control shows the
                    // default set from Util.GetDefaultBackupset.
                    if (string.IsNullOrEmpty(objGlobal.sUsername) && cstmdtgdBkpSetContent.Items.Count == 0)
                    {
                        // The three grid handlers are detached while the default paths are added,
                        // so filling the grid does not run their change handling. They are then
                        // attached again in the same order.
                        cstmdtgdBkpSetContent.ItemsChanged -= new System.EventHandler(this.cstmdtgdLclBkpSetContent_ItemsChanged);
                        cstmdtgdBkpSetContent.BackupSetGridChanged -= new System.EventHandler<BackupSetGridChangedEventArgs>(this.cstmdtgdBkpSetContent_BackupSetGridChanged);
                        cstmdtgdBkpSetContent.ItemsChanging -= new System.EventHandler(this.cstmdtgdBkpSetContent_ItemsAdding);
                        cstmdtgdBkpSetContent.Items.AddRange(Util.GetDefaultBackupset());
                        cstmdtgdBkpSetContent.ItemsChanged += new System.EventHandler(this.cstmdtgdLclBkpSetContent_ItemsChanged);
                        cstmdtgdBkpSetContent.BackupSetGridChanged += new System.EventHandler<BackupSetGridChangedEventArgs>(this.cstmdtgdBkpSetContent_BackupSetGridChanged);
                        cstmdtgdBkpSetContent.ItemsChanging += new System.EventHandler(this.cstmdtgdBkpSetContent_ItemsAdding);
                    }

                    UpdateBackupDestination();
                    // The timer is created stopped, with infinite due time and period;
                    // StartTimerforDefaultBackupsetUpdate arms it later.
                    backupsetTimer = new System.Threading.Timer(BackupsetTimer_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
                }
                else if (BackupControlType == Util.BackupControlType.PortableBackup)
                {
                    flyPnlBkpLocn.Visible = true;
                    lblSpaceUsed_BkpCtrl.Visible = true;

                    // For a network drive the display name is shown; for a local drive the path
                    // loses trailing backslashes and colons, so "E:\" becomes "E".
                    if (SelectedDrive != null)
                    {
                        if (SelectedDrive.DriveConnectionType == DriveConnectionType.Network)
                        {
                            txtBackupLocation.Text = SelectedDrive.DisplayName;
                        }
                        else
                        {
                            txtBackupLocation.Text = SelectedDrive.Path.TrimEnd('\\', ':');
                        }
                    }
                }

                // Loading runs after the per-type setup, so the grid already has its user, set
                // name and context menu.
                LoadBackupSet(objGlobal.sUsername);

                AlignLocalBackupControls();

                // A portable control with no paths asks the host to align the backup controls to
                // the bottom. A mapped-drive control with paths reports that a mapped set exists
                // and asks for the default centred layout.
                if (BackupControlType == Util.BackupControlType.PortableBackup)
                {
                    if (cstmdtgdBkpSetContent.PathCollection.Count == 0)
                    {
                        if (LoadBackupControls != null)
                        {
                            LoadBackupControls(Util.BackupControlAlign.BottomAlign);
                        }
                    }
                }
                if (BackupControlType == Util.BackupControlType.MappedDriveBackup)
                {
                    if (cstmdtgdBkpSetContent.PathCollection.Count > 0)
                    {
                        if (LoadBackupControls != null)
                        {
                            if (setMappedBcksetExists != null)
                            {
                                setMappedBcksetExists(true);
                            }
                            // Blocks the calling thread for 10 ms between reporting the mapped set
                            // and requesting the layout.
                            System.Threading.Thread.Sleep(10);
                            LoadBackupControls(Util.BackupControlAlign.DefaultCenter);
                        }
                    }
                }
                Loadcontrolswithbackuptype();
                UpdateBackupSetLockSettings();
            }
            catch (Exception exp) { objUtil.Write_Trace("Error in LocalBackup_Load: " + exp.ToString()); }
        }

        /// <summary>
        /// Applies per-type settings. For portable backup it sets the grid and backupsetType to
        /// Portable, picks the selected drive from the common profile, and sets the location label
        /// and tooltip. Online and mapped-drive controls only get the backup-now tooltip.
        /// </summary>
        private void Loadcontrolswithbackuptype()
        {
            GlobalOperation objGlobal = new GlobalOperation();
            try
            {

                ToolTip tt = new ToolTip();
                if (BackupControlType == Util.BackupControlType.PortableBackup)
                {
                    string portableDrive = string.Empty;
                    cstmdtgdBkpSetContent.SelectedBackupSetType = BackupSetType.Portable;
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                        "PortableDrive", ref portableDrive);
                    if (!string.IsNullOrEmpty(portableDrive))
                    {
                        string selectedDrivedata = string.Empty;
                        objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                            "PortableNameAndType", ref selectedDrivedata);
                        // A one-letter PortableDrive value such as "E" becomes "E:" before
                        // parsing; longer values are passed as they are.
                        SelectedDrive = DriveDetails.ParseDriveString(portableDrive.Length == 1 ? portableDrive + ":" : portableDrive, selectedDrivedata);
                    }
                    else
                    {
                        string selectedDrivedata = string.Empty;
                        objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                           "PortableNameAndType", ref selectedDrivedata);
                        // With no saved portable drive, the drive of the system directory is used,
                        // so "C:\Windows\system32" gives "C:".
                        SelectedDrive = DriveDetails.ParseDriveString(Environment.SystemDirectory.Substring(0, 2), selectedDrivedata);
                    }
                    backupsetType = BackupSetType.Portable;
                    lblBackupLocation_BkpCtrl.Text = LocalizationUtility.GetLocalizedMessage("MSG_BKP_LOCATION");
                    tt.SetToolTip(pictBoxBackupNow, LocalizationUtility.GetLocalizedMessage("TT_MSG_LOCAL_BACKUPNOW"));

                    if (!string.IsNullOrEmpty(objGlobal.sUsername))
                    {
                        // Portable quota is fetched on a separate thread, only when a user name is
                        // known, so this method does not wait for it.
                        Thread objpordata = new Thread(GetPortableQuato);
                        objpordata.Start();
                    }
                }
                else if (BackupControlType == Util.BackupControlType.OnlineBackup || BackupControlType == Util.BackupControlType.MappedDriveBackup)
                {
                    tt.SetToolTip(pictBoxBackupNow, LocalizationUtility.GetLocalizedMessage("TT_CSTBTNBACKUPNOW")); // setting tooltip text
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Loadcontrolswithbackuptype: " + ex.ToString());
            }
        }
        /// <summary>
        /// Reads the remote-managed lock string for the user and keeps positions 7 and 8 as the
        /// online and local set lock flags. A null, empty or under-22-character string leaves both
        /// flags as they were. The lock icon on the change-set button is shown only when the flag
        /// for this control's own type is set, and both flags are copied to the grid.
        /// </summary>
        public void UpdateBackupSetLockSettings()
        {
            GlobalOperation objGlobal = new GlobalOperation();
            // This method is public and may run before InitializeBackupControl has created
            // objUtil.
            if (objUtil == null)
            {
                // init objUtil and pass necessary values
                objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
            }

            string lockSettings = objUtil.GetRemoteManageLockSettings(objGlobal.sUsername);

            if (!string.IsNullOrEmpty(lockSettings) && lockSettings.Length >= 22)
            {
                isOnlineBkpSetLocked = lockSettings[7] == '1';         // 7 OnlineBackupSetLock

            }
            if (!string.IsNullOrEmpty(lockSettings) && lockSettings.Length >= 22)
            {
                isLocalBkpSetLocked = lockSettings[8] == '1';          // 8 LocalBackupSetLock
            }

            if (BackupControlType == Util.BackupControlType.PortableBackup &&
                isLocalBkpSetLocked)
            {
                cstbtnChangeBkpSet_BkpCtrl.ImageStyle.ShowImage = true;
            }
            else if (BackupControlType == Util.BackupControlType.OnlineBackup && isOnlineBkpSetLocked)
            {
                cstbtnChangeBkpSet_BkpCtrl.ImageStyle.ShowImage = true;
            }
            else
            {
                cstbtnChangeBkpSet_BkpCtrl.ImageStyle.ShowImage = false;
            }
            // Invalidate makes the button repaint so a changed ShowImage takes effect.
            cstbtnChangeBkpSet_BkpCtrl.Invalidate();
            cstmdtgdBkpSetContent.IsOnlineBackupSetLocked = isOnlineBkpSetLocked;
            cstmdtgdBkpSetContent.IsLocalBackupSetLocked = isLocalBkpSetLocked;
        }
        public void AlignLocalBackupControls()
        {
        }

        /// <summary>
        /// Non-online controls show the "calculating" text while the set reloads; the online
        /// control keeps its label. The reload uses the user name stored by
        /// InitializeBackupControl.
        /// </summary>
        public void ReloadBackupSet()
        {
            if (BackupControlType != Util.BackupControlType.OnlineBackup)
                lblBkpSetStats_BkpCtrl.Text = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");

            LoadBackupSet(userName);
        }

        #region "Loading Backupset"

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-enters itself through the grid's
        /// Invoke and ignores any exception from that call. On the UI thread, with a non-empty user
        /// name, it refills the set selector, clears the grid and loads the current set's paths. An
        /// empty user name only resets the cursor.
        /// </summary>
        public void LoadBackupSet(string sUsername)
        {
            if (cstmdtgdBkpSetContent.InvokeRequired)
            {
                try
                {
                    cstmdtgdBkpSetContent.Invoke((delegateLoadBkSet)(() => LoadBackupSet(sUsername)));
                }
                catch
                {
                }

            }
            else
            {
                try
                {
                    if (!String.IsNullOrEmpty(sUsername))
                    {
                        if (objUtil == null)
                        {
                            GlobalOperation objGlobal = new GlobalOperation();
                            objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                        }

                        // An online control whose APP_ID is "4" fills the selector through
                        // FillBackupSetCombobox, which can also write the default set to the
                        // backup set XML.
                        if (BackupControlType == Util.BackupControlType.OnlineBackup &&
                            APP_ID == "4")
                        {
                            FillBackupSetCombobox();
                        }
                        else if (BackupControlType == Util.BackupControlType.OnlineBackup)
                        {
                            // The set box: the default set and the sets added in it.
                            List<string> sets = new List<string> { DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename() };
                            objUtil.ReadXMLBackupset(sUsername, ref sets, (int)BackupSetType.BACKUP);
                            cmbbox_BackupsetName.Items.Clear();
                            cmbbox_BackupsetName.Items.AddRange(sets.ToArray());
                            // IndexOf returns -1 when backupSetName is not listed, which leaves no
                            // set selected.
                            cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.IndexOf(backupSetName);
                        }
                        // Only the online panel keeps several sets.
                        fpnl_MultiBkpSet.Visible = BackupControlType == Util.BackupControlType.OnlineBackup;

                        cstmdtgdBkpSetContent.Items.Clear();


                        List<string> list = new List<string>();
                        cstmdtgdBkpSetContent.Cursor = Cursors.WaitCursor;

                        // Only online controls load the set named in backupSetName. Portable and
                        // mapped-drive controls always load a fixed name built from the current
                        // profile, such as "LocalBackupSet_" plus the profile name.
                        string currentBackupSetName = backupSetName;
                        if (BackupControlType != Util.BackupControlType.OnlineBackup)
                        {
                            if (BackupControlType == Util.BackupControlType.PortableBackup)
                            {
                                currentBackupSetName = "LocalBackupSet_" + Util.GetCurrentProfilename();
                            }
                            else
                            {
                                currentBackupSetName = "MappedDriveBackupSet_Online_" + Util.GetCurrentProfilename();
                            }
                        }

                        // When the set content can't be read, the size label shows zero and the
                        // watermark appears. The early return still passes through finally, so the
                        // wait cursor is reset.
                        if (objUtil.ReadBackupSetContent(currentBackupSetName, sUsername, ref list) == false)
                        {
                            lblBkpSetStats_BkpCtrl.Text = "Size: 0.00 B";
                            lbl_WaterMarkBkpset_BkpCtrl.Show();
                            return;
                        }
                        else
                        {
                            lbl_WaterMarkBkpset_BkpCtrl.Hide();
                            cstmdtgdBkpSetContent.Items = new ExtendedList<string>(list);

                            //Get the initial statistics when defaultbackupset is selected.
                            if (BackupControlType == Util.BackupControlType.OnlineBackup)
                            {
                                // On a dedup server the online grid refreshes its statistics at
                                // once and its own size calculation is marked stopped.
                                if (UtilDedup.Instance.IsDedupServer)
                                {
                                    cstmdtgdBkpSetContent.RefreshItems(
                                        null, new UpdateStatsToMainUIEventArgs(sUsername, currentBackupSetName));
                                    cstmdtgdBkpSetContent.SizeCalculationStopped = true;
                                }
                            }
                        }

                        cstmdtgdBkpSetContent.Refresh();
                    }
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("LoadBackupSet: " + ex.ToString());
                }
                finally
                {
                    cstmdtgdBkpSetContent.Cursor = Cursors.Default;
                }
            }
        }
        #endregion

        #region Enumeration statistics
        /// <summary>
        /// Stops the timer, then arms it for a first callback after 60 seconds and one every 30
        /// seconds after that. Calling it again restarts that schedule. Exceptions are swallowed.
        /// </summary>
        public void StartTimerforDefaultBackupsetUpdate()
        {
            try
            {
                if (backupsetTimer != null)
                {
                    backupsetTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                backupsetTimer.Change(60000, 30000);

                objUtil.Write_Trace("Timer for DefaultBackupset Enumeration Statistics started.");

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes statistics for the default set of the user named in the common profile. When
        /// stopTimer is true and the grid reports enumeration complete, it stops backupsetTimer so
        /// polling ends. Calls off the UI thread are re-run through Invoke with the same argument.
        /// </summary>
        public void UpdateEnumerationStatisticsByTimer(bool stopTimer = true)
        {
            string defaultBackupsetName = string.Empty;
            bool isEnumCompleted = false;
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() => UpdateEnumerationStatisticsByTimer(stopTimer)));

                }
                else
                {
                    string userName = "";
                    // The default set name is always DEFAULT_BKPSET, "_" and the profile name, so
                    // the emptiness check below hinges on userName.
                    defaultBackupsetName = DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename();

                    GlobalOperation objGlobal = new GlobalOperation();
                    if (objUtil == null)
                    {
                        // init objUtil and pass necessary values
                        objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
                    }
                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\", IBWINIDRIVEINI,
                        ELMERAIDRIVE,
                        "UserName", ref userName);

                    if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(defaultBackupsetName))
                    {
                        UpdateStatsToMainUIEventArgs updateStatsToMainUIEventArgs = new UpdateStatsToMainUIEventArgs(userName, defaultBackupsetName);
                        cstmdtgdBkpSetContent.RefreshItems(null, updateStatsToMainUIEventArgs);

                        // The grid reports through the event args whether enumeration is done;
                        // only then are totals read and shown.
                        if (updateStatsToMainUIEventArgs.IsEnumCompleted)
                        {
                            isEnumCompleted = true;
                            Statistics s = EnumerationStatistics.Instance.GetTotalStatistics(userName, defaultBackupsetName);
                            // When enumeration has produced neither a count nor a size, zeros are
                            // shown instead of empty text.
                            if (s.Size == null && s.Count == null)
                            {
                                s.Count = "0";
                                s.Size = "0.00 B";
                            }
                            UpdateEnumerationTotalStatistics(defaultBackupsetName, s.Count, s.Size, false, string.Empty);
                            lblBkpSetStats_BkpCtrl.Visible = true;
                        }
                    }
                    if (stopTimer && isEnumCompleted)
                    {
                        backupsetTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        objUtil.Write_Trace("Timer for DefaultBackupset Enumeration Statistics stopped.");
                    }

                }


            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in UpdateEnumerationStatisticsByTimer() : " + ex);
            }
        }



        /// <summary>
        /// Unlike the timer path, this never stops a timer. It refreshes the given set and shows
        /// the stats label when enumeration is complete. Otherwise it shows the scanning label, but
        /// only while the round progress panel is hidden. Exceptions are ignored.
        /// </summary>
        public void UpdateEnumerationStatistics(string userName, string backupsetName)
        {
            try
            {
                UpdateStatsToMainUIEventArgs updateStatsToMainUIEventArgs = new UpdateStatsToMainUIEventArgs(userName, backupsetName);
                cstmdtgdBkpSetContent.RefreshItems(null, updateStatsToMainUIEventArgs);
                if (updateStatsToMainUIEventArgs.IsEnumCompleted)
                {
                    lblBkpSetStats_BkpCtrl.Show();
                }
                else
                {
                    if (!pnlRoundProgress.Visible)
                        lblScanning.Show();
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the grid's path collection; exceptions are ignored.
        /// </summary>
        public void ClearEnumerationStatistics()
        {
            try
            {
                cstmdtgdBkpSetContent.ClearPathCollection();
            }
            catch { }
        }

        /// <summary>
        /// Stores the wait as whole seconds and restarts _notificationTimer, then shows the
        /// countdown at once instead of waiting for the first tick. Convert.ToInt32 rounds the
        /// seconds, so 90.6 s becomes 91.
        /// </summary>
        public void StartBkpPendingNotifyTimer(TimeSpan waitingTime)
        {
            BKP_NOTIFY_INTERVAL = Convert.ToInt32(waitingTime.TotalSeconds);
            _notificationTimer.Stop();
            _notificationTimer.Start();
            ShowBkpPendingNotification();
        }

        /// <summary>
        /// Writes the countdown to lblScanning from BKP_NOTIFY_INTERVAL. Up to 60 seconds it is
        /// shown in seconds. Above that it is shown in minutes, rounded by Convert.ToInt32 to the
        /// nearest whole number with ties to even, so both 90 s and 150 s show "2 minutes".
        /// </summary>
        private void ShowBkpPendingNotification()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => ShowBkpPendingNotification()));
                return;
            }

            lblScanning.Show();

            string lsBackupInterval = string.Empty;
            TimeSpan BKP_INTERVAL = new TimeSpan(0, 0, BKP_NOTIFY_INTERVAL);

            if (BKP_NOTIFY_INTERVAL <= 60)
            {
                lsBackupInterval = BKP_NOTIFY_INTERVAL.ToString() + " seconds";
            }
            else
            {
                lsBackupInterval = Convert.ToInt32(BKP_INTERVAL.TotalMinutes) + " minutes";
            }

            lblScanning.Text = string.Format("Your Backup will start within {0} ", lsBackupInterval);
            // The case-insensitive prefix check shows the tooltip icon only while the label holds
            // the countdown text.
            toolTipScanning.Visible = lblScanning.Text.ToLowerInvariant().
                StartsWith("Your Backup will start within".ToLowerInvariant()) ? true : false;
        }

        /// <summary>
        /// Stops the countdown, clears the scanning text and shows the stats label again,
        /// marshalled to the UI thread like the show method.
        /// </summary>
        public void StopBkpPendingNotification()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => StopBkpPendingNotification()));
                return;
            }
            _notificationTimer.Stop();

            lblBkpSetStats_BkpCtrl.Visible = true;
            lblScanning.Text = string.Empty;
            toolTipScanning.Visible = false;
        }

        public void EnableScanningControls()
        {
            lblScanning.Hide();
            toolTipScanning.Hide();
        }

        /// <summary>
        /// Applies totals only for the set this control shows. A numeric size is formatted through
        /// Util.FormatSize; other text is kept as it is. The count and size line is written only on
        /// a dedup server, with "Total:" for online and "Size:" for other controls. "file" stays
        /// singular only when the count is exactly "1".
        /// </summary>
        public void UpdateEnumerationTotalStatistics(string backupSetName, string totalFilesCount, string totalSize, bool IsMFTData, string MFTData)
        {

            if (BackupSetName == backupSetName)
            {
                long lSize;
                totalSize = long.TryParse(totalSize, out lSize) ? Util.FormatSize(lSize) : totalSize;
                if (UtilDedup.Instance.IsDedupServer == true)
                {
                    if (this.BackupControlType == Util.BackupControlType.OnlineBackup)
                    {
                        lblBkpSetStats_BkpCtrl.Text = "Total: " + totalFilesCount +
                      (totalFilesCount == "1" ? " file" : " files") +
                      " / " + totalSize;
                    }
                    else
                    {
                        lblBkpSetStats_BkpCtrl.Text = "Size: " + totalFilesCount
                        + (totalFilesCount == "1" ? " file" : " files") +
                        " / " + totalSize;
                    }
                }

                // A scan path longer than 30 characters is cut to its first 10 and last 16
                // characters around "...", so a 40-character path shows 29 characters after
                // "Scanning: ". Shorter paths are shown in full, and an empty path clears the
                // label.
                if (!string.IsNullOrEmpty(MFTData))
                {
                    string lblstr = string.Empty;

                    if (MFTData.Length > 30)
                    {
                        lblstr = "Scanning: " + MFTData.Substring(0, 10) + "..." + MFTData.Substring(MFTData.Length - 16, 16);
                    }
                    else
                    {
                        lblstr = "Scanning: " + MFTData;
                    }
                    lblScanning.Text = lblstr;

                }
                else
                    lblScanning.Text = string.Empty;

                toolTipScanning.Visible = false;
            }

        }

        /// <summary>
        /// Reacts only to status for the set this control shows. Started, Pending and InProgress
        /// show "Initializing..." in place of the stats label. When the round progress panel is
        /// visible, the scanning label is hidden instead.
        /// </summary>
        public void UpdateEnumerationStatus(string backupSetName, EnumOperationType status)
        {
            if (BackupSetName == backupSetName)
            {
                switch (status)
                {
                    case EnumOperationType.Started:
                    case EnumOperationType.Pending:
                    case EnumOperationType.InProgress:
                        if (!pnlRoundProgress.Visible)
                        {
                            lblScanning.Show();
                            lblBkpSetStats_BkpCtrl.Visible = false;
                            lblScanning.Text = "Initializing...";
                        }
                        else
                        {
                            lblScanning.Hide();
                        }
                        toolTipScanning.Visible = false;
                        break;
                    default:
                        // Any other status hides the scanning label and tooltip only while the
                        // pending-backup timer is stopped, so an active countdown message stays
                        // visible.
                        if (_notificationTimer.Enabled == false)
                        {
                            toolTipScanning.Visible = lblScanning.Visible = false;
                        }
                        break;
                }

            }
        }


        /// <summary>
        /// Fills the set selector with the user's Simple sets for the current profile, skipping
        /// duplicates. When there are none, the default set is added and written to the backup set
        /// XML. Each add selects the new item, but the final selection is prevbkpset when set,
        /// otherwise the default set. If that name is not listed, IndexOf gives -1 and nothing is
        /// selected.
        /// </summary>
        private void FillBackupSetCombobox()
        {
            List<String> selectedbkpsetlist = new List<String>();
            GlobalOperation objGlob = new GlobalOperation();
            cmbbox_BackupsetName.Items.Clear();
            if (objUtil == null)
            {
                objUtil = new Util(objGlob.sLogPath, objGlob.sEXEPath);
            }
            objUtil.ReadXMLBackupsetWithProfile(objGlob.sUsername, ref selectedbkpsetlist, (int)BackupSetType.Simple,
                Util.GetCurrentProfilename());

            if (selectedbkpsetlist.Count == 0)
            {
                cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.
                    Add(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename());
                objUtil.WriteBackupSetXML(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename(), objGlob.sUsername, BackupSetType.Simple);
            }
            else
            {
                foreach (var item in selectedbkpsetlist)
                {
                    if (cmbbox_BackupsetName.Items.Contains(item) == false)
                    {
                        cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.Add(item);
                    }
                }
            }
            if (string.IsNullOrEmpty(prevbkpset))
            {
                cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.
                    IndexOf(DEFAULT_BKPSET + "_" + Util.GetCurrentProfilename());
            }
            else
                cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.IndexOf(prevbkpset);
        }
        #endregion

        /// <summary>
        /// Shows the grid's reported size. On a dedup server, Simple sets are skipped, and
        /// UpdateEnumerationTotalStatistics writes their label instead. A null set type falls
        /// through and the size is shown.
        /// </summary>
        private void cstmdtgdLclBkpSetContent_BackupSetSizeChanged(object sender, BackupSetSizeChangedEventArgs e)
        {
            string name = e.BackupSetName;
            GlobalOperation _Globaloperation = new GlobalOperation();
            BackupSetType? setType = objUtil.GetBackupsetType(name, _Globaloperation.sUsername);

            if (UtilDedup.Instance.IsDedupServer == true)
            {
                if (setType == BackupSetType.Simple) return;
            }

            lblBkpSetStats_BkpCtrl.Text = "Size: " + e.Size;

        }

        /// <summary>
        /// Opens the set tree view unless a scheduled or interval backup of this grid's kind is
        /// running, or this control's set is locked. For a locked set it only attaches the lock
        /// help tooltip to the button and returns.
        /// </summary>
        private void cstbtnChangeBkpSet_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation objGlobal = new GlobalOperation();
                new Util(objGlobal.sLogPath, objGlobal.sEXEPath);

                string lsusernam = "";

                objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI,
                                ELMERAIDRIVE,
                                "UserName", ref lsusernam);

                // The running-backup check reads the user name from the common profile and
                // BACKUPTYPE from the per-user server profile. Online and local grids are blocked
                // only when not in advanced mode. Mapped-drive grids are blocked whenever a
                // network backup of either kind runs.
                if (Util.IsBackupRunning(lsusernam))
                {
                    string lsbkptype = "";

                    objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI,
                                ELMERAIDRIVE,
                                "BACKUPTYPE", ref lsbkptype);
                    if (cstmdtgdBkpSetContent.IsOnlineBackupDataGrid == true &&
                       (lsbkptype == "ONLINE_SCH" || lsbkptype == "ONLINE_INT") &&
                       cstmdtgdBkpSetContent.IsAdvancedBackup == false)
                    {

                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_STOP"), "", MessageBoxFormButtons.OK);
                        return;
                    }

                    if (cstmdtgdBkpSetContent.IsLocalBackupDataGrid == true &&
                        (lsbkptype == "LOCAL_SCH" || lsbkptype == "LOCAL_INT") &&
                        cstmdtgdBkpSetContent.IsAdvancedLocalBackup == false)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_STOP"), "", MessageBoxFormButtons.OK);
                        return;
                    }

                    if (cstmdtgdBkpSetContent.IsMappedDriveDataGrid == true &&
                        (lsbkptype == "NETWORK_SCH" || lsbkptype == "NETWORK_INT"))
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_STOP"), "", MessageBoxFormButtons.OK);
                        return;
                    }
                }

                if ((isOnlineBkpSetLocked == true &&
                      BackupControlType == Util.BackupControlType.OnlineBackup)
                     || (isLocalBkpSetLocked == true &&
                      BackupControlType == Util.BackupControlType.PortableBackup)
                    )
                {
                    string lockIconHelp = GarviNix.AppResource.ToolTips.
                                          GetLocalizationString("MSG_LOCKICON_HELP");
                    // An empty help string leaves the button's tooltip unchanged; the click still
                    // returns without opening the tree view.
                    if (!string.IsNullOrEmpty(lockIconHelp))
                    {
                        toolTip1.SetToolTip(cstbtnChangeBkpSet_BkpCtrl, lockIconHelp);
                    }

                    return;
                }

                ShowLocalTreeView();
            }
            catch (Exception exp) { objUtil.Write_Trace("Error in btnChangeBkpSet_Click. Reason : " + exp.ToString()); }
        }


    }
}
