/*
 * Fills two disk list views, one for whole-disk backup and one for whole-disk restore, from
 * DiskData collections, and arranges the control's panels, labels, pictures and lists for three
 * tab modes: drive backup, disk backup and drive restore. The list updaters can be called from any
 * thread; they re-enter themselves on the UI thread through Invoke before touching controls. Each
 * align method sets the four tab flags so that only its own is true. It then shows and hides
 * controls and places most of them relative to ones placed just before, so the order of statements
 * fixes the layout. Errors are written to the trace through objUtil instead of being rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using GarviNix.Utility;
using BriveDor.DiskImageBackup;
using static BriveDor.DiskImageBackup.RestoreUtil;
using UserControls.Utility;
using System.Security.Cryptography;
using System.Collections.Concurrent;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Delegates
        /// <summary>
        /// Its signature matches both list updaters, so Invoke can call either one again on the UI
        /// thread with the same collection.
        /// </summary>
        private delegate void ParameterizedMethodInvoker(IEnumerable<DiskData> List);
        #endregion
        /// <summary>
        /// Updates the List view in Backup HDD
        /// </summary>
        private void UpdateHDDBackupListView(IEnumerable<DiskData> collection)
        {
            try
            {
             // From a worker thread, Invoke blocks until this same method has run on the UI
             // thread, where the else branch does the work. An exception in that second call is
             // caught and logged by that call's own try.
             if (this.InvokeRequired)
                {
                    this.Invoke(new ParameterizedMethodInvoker(UpdateHDDBackupListView), collection);
                }
                else
                {
                    lvwBackupHDD.m_ListViewControl.Items.Clear();
                    // Index is passed to SubItems.Add, so it is a string and the sort is textual:
                    // indexes "10" and "2" are listed as 10 before 2.
                    IEnumerable<DiskData> collect = collection.OrderBy(x => x.Index);
                    // collect is a deferred query, so Count() sorts and walks it once here and the
                    // foreach sorts and walks it again.
                    objUtil.Write_Trace("HDD Backup - ListView collection count: " + collect.Count());
                    foreach (DiskData data in collect)
                    {
                        ListViewItem lvItem = new ListViewItem();
                        lvItem.Text = "Disk " + data.Index;
                        lvItem.SubItems.Add(data.DeviceID);
                        // An empty or null Size shows "0". Any other value must parse as Int64, or
                        // Convert throws; the outer catch then logs it with the rows added so far
                        // left in the list.
                        string getSz = !string.IsNullOrEmpty(data.Size) ? GarviNix.Utility.Util.FormatSize(Convert.ToInt64(data.Size)) : "0";
                        lvItem.SubItems.Add(getSz);
                        // Column 3 holds the raw index and column 4 the raw byte count. Both are
                        // hidden by zero widths below but stay readable from the item.
                        lvItem.SubItems.Add(data.Index);
                        lvItem.SubItems.Add(data.Size);
                        lvItem.SubItems.Add(data.MediaType);
                        lvwBackupHDD.m_ListViewControl.Items.Add(lvItem);
                    }
                    // The list must have at least seven columns. Otherwise this throws, and the
                    // outer catch skips LoadBackupSetHDD and the cursor reset.
                    lvwBackupHDD.m_ListViewControl.Columns[2].Width = 95;
                    lvwBackupHDD.m_ListViewControl.Columns[3].Width = 0;
                    lvwBackupHDD.m_ListViewControl.Columns[4].Width = 0;
                    lvwBackupHDD.m_ListViewControl.Columns[5].Width = 130;
                    lvwBackupHDD.m_ListViewControl.Columns[6].Width = 0;
                    // Runs only after the rows exist, and only on the backup side; the restore
                    // updater has no matching call.
                    LoadBackupSetHDD();
                    try
                    {
                        // A failure while restoring the cursor is swallowed and is not written to
                        // the trace.
                        this.Cursor = Cursors.Default;
                    }
                    catch (Exception)
                    { }
                }

               
            }
            catch (Exception ex)
            {
                // Logged only; the list may be left cleared or partly filled.
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            } 
        }
        /// <summary>
        /// Updates Restore HDD List view
        /// </summary>
        private void UpdateHDDRestoreListView(IEnumerable<DiskData> collection)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ParameterizedMethodInvoker(UpdateHDDRestoreListView), collection);
                }
                else
                {
                    // Same fill as the backup list. Only columns 3 and 4, the raw index and raw
                    // size, are hidden afterwards, and no backup set is loaded.
                    lvwRestoreHDD.m_ListViewControl.Items.Clear();
                    IEnumerable<DiskData> collect = collection.OrderBy(x => x.Index);
                    objUtil.Write_Trace("HDD Restore - ListView collection count: " + collect.Count());

                    foreach (DiskData data in collect)
                    {
                        ListViewItem lvItem = new ListViewItem();
                        lvItem.Text = "Disk " + data.Index;
                        lvItem.SubItems.Add(data.DeviceID);
                        string getSz = !string.IsNullOrEmpty(data.Size) ? GarviNix.Utility.Util.FormatSize(Convert.ToInt64(data.Size)) : "0";
                        lvItem.SubItems.Add(getSz);
                        lvItem.SubItems.Add(data.Index);
                        lvItem.SubItems.Add(data.Size);
                        lvItem.SubItems.Add(data.MediaType);
                        lvwRestoreHDD.m_ListViewControl.Items.Add(lvItem);
                    }
                    // Requires at least five columns. Column 2 keeps its designed width here,
                    // unlike in the backup list.
                    lvwRestoreHDD.m_ListViewControl.Columns[3].Width = 0;
                    lvwRestoreHDD.m_ListViewControl.Columns[4].Width = 0;
                    try
                    {
                        this.Cursor = Cursors.Default;
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception ex)
            {
                // Logged only; the restore list may be left cleared or partly filled.
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }

        }
        
        /// <summary>
        /// Clears only the launched flag. Tab flags and layout are left as they are.
        /// </summary>
        public void Reset()
        {
            launched = false;  
        }

        /// <summary>
        /// Lays out the drive backup tab: a checkable drive list, backup options, destination and
        /// path labels. It ends by closing connections on a worker thread and loading the backup
        /// set.
        /// </summary>
        private void BackupCtrlsAlign()
        {
            try
            {
                // Only one of the four tab flags is true after this block. The other align methods
                // keep the same rule for their own tab.
                BackupTab = true;
                BackupHDDTab = false;
                RestoreTab = false;
                RestoreHDDTab = false;
                lblRestoreHDDDesc.Hide();
                pnlDummyProg.Hide();
                lblBackupDescrption.Show();
                lblDrivesList.Show();
                lblDrivesList.BringToFront();
                lblDestinationDrive.Visible = true;
                pnlRestorepOptions1.Hide();
                pnlRestorepOptions2.Hide();
                btnResore.Hide();
                btnScheduleNow.Show();
                pnlBackupOptions.Show();
                listView_DrivesList.Show();
                lvwRestoreHDD.Hide();
                lvwBackupHDD.Hide();
                tooltipLocalBkp.RemoveAll();
                // The selected tab gets its _01 image and the other tabs their _02 image; the
                // other align methods follow the same pattern.
                pictBackupTab.Image = Backup.Properties.Resources.backup_diskimg_01;
                pictRestoreTab.Image = Backup.Properties.Resources.restore_diskimg_02;
                pictRestoreTabHDD.Image = Backup.Properties.Resources.harddiskrestore_diskimg_02;
                pictRestoreTabHDD.SizeMode = PictureBoxSizeMode.AutoSize;
                pictBackupTabHDD.Image = Backup.Properties.Resources.backup_disk_02;
                lblDiskClone.Text = "Disk Clone:";
                lblBackupDescrption.Text = "Backup your entire drive with OS and all, restore the same to similar or dissimilar hardware";
                lblDrivesList.Text = "  Source drive(s) for backup";
                // With drives listed, an unencrypted local backup is labelled as the target
                // destination. An encrypted local backup or a non-local one is labelled as a
                // temporary local path. With no drives, a localized message is shown and
                // lblSelectedBackupPath keeps its previous text.
                if (cmbbox_Drives.Items.Count > 0)
                {
                    if (rbLocalBkp.Checked)
                    {
                        // The picture's AccessibleName carries the encryption on/off state, and
                        // only the exact text "on" counts as on.
                        if (pictEncryptLocalBackup.AccessibleName == "on")
                        {
                            lblRefreshMsg.Text = "Temporary local backup destination ";
                            lblSelectedBackupPath.Text = "Temporary local backup path: ";
                        }
                        else
                        {
                            lblRefreshMsg.Text = "Target destination drive";
                            lblSelectedBackupPath.Text = "Target destination path: ";
                        }
                    }
                    else
                    {
                        lblRefreshMsg.Text = "Temporary local backup destination ";
                        lblSelectedBackupPath.Text = "Temporary local backup path: ";
                    }
                    lblRefreshMsg.Refresh();
                    lblRefreshMsg.BringToFront();
                }
                else
                {
                    lblRefreshMsg.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("DISKIMG_CON_EXT_DRV");
                }

                // The chain starts from the description label. Options panel first, then the drive
                // list panel 33 below it; the list is 75 below the options, progress 10 below the
                // list, and options1 26 below the list. Example: a 900 x 700 control gives a 810 x
                // 316 list.
                pnlBackupOptions.Location = new Point(lblBackupDescrption.Left - 85, lblBackupDescrption.Bottom + 28);
                pnlDriveList.Location = new Point(pnlBackupOptions.Left, pnlBackupOptions.Bottom + 33);
                listView_DrivesList.Size = new System.Drawing.Size(this.Width - 90, this.Height - 384);

                listView_DrivesList.Location = new Point(pnlBackupOptions.Left, (pnlBackupOptions.Bottom) + 75);
                pnlProgress.Top = listView_DrivesList.Bottom + 10;
                pnlBackupOptions1.Location = new Point(listView_DrivesList.Left - 4, listView_DrivesList.Bottom + 26);
                // While the progress panel is visible, the options and destination panels stay
                // hidden. Otherwise options1 is shown on top.
                if (pnlProgress.Visible == true)
                {
                    pnlBackupOptions1.Visible = pnlDestinationDrive.Visible = false;
                }
                else
                {
                    pnlBackupOptions1.Visible = true;
                    pnlBackupOptions1.BringToFront();
                } 
                // The destination panel sits at a fixed 409 pixels right of options1, level with
                // it.
                pnlDestinationDrive.Location = new Point(pnlBackupOptions1.Left + 409, listView_DrivesList.Bottom + 26);
                if (pnlProgress.Visible == false)
                {
                    pnlDestinationDrive.BringToFront();
                }
                pictRefreshList.Location = new System.Drawing.Point(lblDrivesList.Right + 2, lblDrivesList.Top - 2);
                btnScheduleNow.Location = new Point(pnlDiskImage.Right - btnScheduleNow.Width - 7, pnlDiskImage.Bottom - btnScheduleNow.Height - 30);
                // Path label goes 8 below options1, the path display to its right, the edit link
                // 15 below the label and the verify picture right of the link. Each line reads the
                // position set just before, so reordering them shifts the rest.
                lblSelectedBackupPath.Location = new Point(pnlBackupOptions1.Left + 2, pnlBackupOptions1.Bottom + 8);
                lblSelectedBackupPath.BringToFront();
                lblSelectedPathDisplay.Location = new System.Drawing.Point(lblSelectedBackupPath.Right + 5, lblSelectedBackupPath.Top);
                lblSelectedPathDisplay.BringToFront();

                linkLabelEdit.Location = new System.Drawing.Point(pnlBackupOptions1.Left+2, lblSelectedBackupPath.Bottom + 15);
                linkLabelEdit.BringToFront();

                pictVerifyNetworkBackup.Location = new System.Drawing.Point(linkLabelEdit.Right+2, linkLabelEdit.Top +2);
                pictVerifyNetworkBackup.BringToFront();

                // The restore link and its verify picture belong to the restore tab only.
                linkLabelRestore.Visible = pictVerifyNetworkRestore.Visible = false;
                pnlDummyProg.Location = new Point(pnlProgress.Left, pnlProgress.Top);
                pnlHowTo.Location = new Point(listView_DrivesList.Right + 15, listView_DrivesList.Top - 2);
                pnlHowTo.Show(); 
                // Backup picks several drives, so checkboxes and select-all are turned on.
                // RestoreCtrlsAlign turns both off.
                listView_DrivesList.chk_Selectall.Visible = true;
                listView_DrivesList.m_ListViewControl.Columns[0].Text = "   Name";
                listView_DrivesList.m_ListViewControl.CheckBoxes = true;
                pnlBackupOptions.Show();
                pnlBackupOptions.BringToFront();
                // Help pictures 3, 2 and 4 go to the drive-backup positions, and 5 and 6, used by
                // the disk backup tab, are hidden.
                pictDiskImgHelp3.Location = new Point(18, 45);
                pictDiskImgHelp2.Location = new Point(18, 96);
                pictDiskImgHelp4.Location = new Point(18, 160);
                pictDiskImgHelp5.Visible = pictDiskImgHelp6.Visible = false;
                // Encrypted local backup selects entry 1 and shows the destination panel unless
                // progress is visible; anything else selects entry 0. A changed SelectedIndex
                // raises the combo's SelectedIndexChanged event.
                if (rbLocalBkp.Checked && pictEncryptLocalBackup.AccessibleName == "on")
                {
                    cmbLocalEncrypt.SelectedIndex = 1;

                    if (pnlProgress.Visible == true)
                        pnlDestinationDrive.Visible = false;
                    else
                    {
                        pnlDestinationDrive.Visible = true;
                        pnlDestinationDrive.BringToFront();
                    }
                }
                else
                    cmbLocalEncrypt.SelectedIndex = 0;

                // Items[0] is read only when the combo has entries. A leading "--" entry is
                // a placeholder, so with it two entries mean one real drive.
                int tempValue = (cmbbox_Drives.Items.Count > 0 && cmbbox_Drives.Items[0].ToString() == "--") ? 2 : 1;

                // The no-external-drive notice is shown only while the path label is hidden. It is
                // placed 30 pixels below options1, with the storage hint 47 below.
                if (cmbbox_Drives.Items.Count == tempValue && (!lblSelectedBackupPath.Visible))
                {
                    lblNoExternalDrive.Location = new Point(pnlBackupOptions1.Left, pnlBackupOptions1.Bottom + 30);
                    lblImageRequires.Location = new Point(lblNoExternalDrive.Right + 1, pnlBackupOptions1.Bottom + 30);
                    lblLocationToStore.Location = new Point(pnlBackupOptions1.Left, pnlBackupOptions1.Bottom + 47);
                    lblNoExternalDrive.Show();
                    lblImageRequires.Show();
                    lblLocationToStore.Show();
                }
                else
                {
                    lblNoExternalDrive.Hide();
                    lblImageRequires.Hide();
                    lblLocationToStore.Hide();
                }
                // Selects the first destination when there are entries and none is chosen yet, so
                // the destination combo is never left blank here.
                if (cmbTargetDestDrive.SelectedIndex == -1 && (cmbTargetDestDrive.Items.Count) >= 1)
                {
                    cmbTargetDestDrive.SelectedIndex = 0;
                    cmbTargetDestDrive.Refresh();
                }
                // CloseConnections runs on a new thread that is not joined, so the UI is not held
                // up. The thread is a foreground thread, so it keeps the process alive until it
                // ends. Every visit to the tab starts another one.
                Thread thread = new Thread(() =>
                {
                    CloseConnections();
                });
                thread.Start();
                listView_DrivesList.Refresh();
                // Runs after the list and panels are placed and shown.
                LoadBackupSet();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.BackupCtrlsAlign: " + ex.ToString());
            } 
        }

        /// <summary>
        /// Lays out the disk backup tab: the drive list is swapped for the disk list, with the same
        /// options, destination and path controls placed under it.
        /// </summary>
        private void BackupHDDCtrlsAlign()
        {
            try
            {
                // Read before the flags are cleared. Coming from the restore tab moves the options
                // panels 20 pixels below the disk list instead of 26.
                bool restoreTab = RestoreTab;
                BackupTab = false;
                BackupHDDTab = true;
                RestoreTab = false;
                RestoreHDDTab = false;
                lblRestoreHDDDesc.Hide();
                pnlDummyProg.Hide();
                lblBackupDescrption.Hide();
                lblDiskClone.Text = "Disk Image Backup";
                lblDrivesList.Show();
                lblDrivesList.BringToFront();
                pnlRestorepOptions1.Hide();
                pnlRestorepOptions2.Hide();
                btnResore.Hide();
                btnScheduleNow.Show();
                pnlBackupOptions.Show();
                listView_DrivesList.Hide();
                lvwRestoreHDD.Hide();
                pnlHowTo.Hide();
                lvwBackupHDD.Show();
                tooltipLocalBkp.RemoveAll();
                pictBackupTab.Image = Backup.Properties.Resources.backup_diskimg_02;
                pictRestoreTab.Image = Backup.Properties.Resources.restore_diskimg_02;
                pictRestoreTabHDD.Image = Backup.Properties.Resources.harddiskrestore_diskimg_02;
                pictRestoreTabHDD.SizeMode = PictureBoxSizeMode.AutoSize;
                pictBackupTabHDD.Image = Backup.Properties.Resources.backup_disk_01;
                lblBackupDescrption.Text = "Backup your entire hard disk, with OS and all, to restore the same to similar or dissimilar hardware";
                lblDrivesList.Text = "  Source disk(s) for backup";
                if (cmbbox_Drives.Items.Count > 0)
                {
                    if (rbLocalBkp.Checked)
                    {
                        if (pictEncryptLocalBackup.AccessibleName == "on")
                        {
                            lblRefreshMsg.Text = "Temporary local backup destination ";
                            lblSelectedBackupPath.Text = "Temporary local backup path: ";
                        }
                        else
                        {
                            lblRefreshMsg.Text = "Target destination drive";
                            lblSelectedBackupPath.Text = "Target destination path: ";
                        }
                    }
                    else
                    {
                        lblRefreshMsg.Text = "Temporary local backup destination ";
                        lblSelectedBackupPath.Text = "Temporary local backup path: ";
                    }
                }
                else
                {
                    lblRefreshMsg.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("DISKIMG_CON_EXT_DRV");
                }

                pnlBackupOptions.Location = new Point(lblBackupDescrption.Left - 85, lblBackupDescrption.Bottom + 28);
                pnlDriveList.Location = new Point(pnlBackupOptions.Left, pnlBackupOptions.Bottom + 33);
                // Sized like the drive list, but its location is not set here. The how-to panel
                // and progress panel follow its designed position.
                lvwBackupHDD.Size = new System.Drawing.Size(this.Width - 90, this.Height - 384);
                pnlHowTo.Location = new Point(lvwBackupHDD.Right + 15, lvwBackupHDD.Top - 2);
                pnlHowTo.Show();
                pnlProgress.Top = lvwBackupHDD.Bottom + 10;
                int value = 26;
                if (restoreTab)
                    value = 20;
                pnlBackupOptions1.Show();
                pnlBackupOptions1.BringToFront();
                pnlBackupOptions1.Refresh();
                pnlDestinationDrive.Refresh();
                pictRefreshList.Location = new System.Drawing.Point(lblDrivesList.Right + 5, lblDrivesList.Top - 2);
                btnScheduleNow.Location = new Point(pnlDiskImage.Right - btnScheduleNow.Width - 7, pnlDiskImage.Bottom - btnScheduleNow.Height - 30);
                pnlDummyProg.Location = new Point(pnlProgress.Left, pnlProgress.Top);
                lblSelectedPathDisplay.BringToFront();
                linkLabelEdit.Location = new System.Drawing.Point(pnlBackupOptions1.Left+2, lblSelectedBackupPath.Bottom + 15);
                linkLabelEdit.BringToFront();
                pictVerifyNetworkBackup.Location = new System.Drawing.Point(linkLabelEdit.Right+2, linkLabelEdit.Top +2);  
                pictVerifyNetworkBackup.BringToFront();
                pnlBackupOptions.Show();
                pnlBackupOptions.BringToFront();
                // With the schedule button disabled, the options, destination and path display are
                // hidden. They are not shown again in this method.
                if (btnScheduleNow.Enabled == false)
                {
                    pnlBackupOptions1.Visible = pnlDestinationDrive.Visible = lblSelectedPathDisplay.Visible = false;
                }
                // Help pictures 5 and 6 get the disk-backup positions, and 3, 2 and 4 are hidden.
                pictDiskImgHelp5.Location = new Point(18, 45);
                pictDiskImgHelp6.Location = new Point(18, 105);
                pictDiskImgHelp3.Visible = pictDiskImgHelp2.Visible = pictDiskImgHelp4.Visible = false;
                // Same encryption rule as in the drive backup tab. Entry 1 shows the destination
                // panel unless progress is visible.
                if (rbLocalBkp.Checked && pictEncryptLocalBackup.AccessibleName == "on")
                {
                    cmbLocalEncrypt.SelectedIndex = 1;
                    if (pnlProgress.Visible == true)
                        pnlDestinationDrive.Visible = false;
                    else
                    {
                        pnlDestinationDrive.Visible = true;
                        pnlDestinationDrive.BringToFront();
                    }
                }
                else
                    cmbLocalEncrypt.SelectedIndex = 0;
                if (cmbTargetDestDrive.SelectedIndex == -1 && (cmbTargetDestDrive.Items.Count) >= 1)
                {
                    cmbTargetDestDrive.SelectedIndex = 0;
                    cmbTargetDestDrive.Refresh();
                }

                // Placed after the show and hide steps, using the 20 or 26 offset chosen above.
                // The path label and display then follow from this position.
                pnlBackupOptions1.Location = new Point(lvwBackupHDD.Left - 4, lvwBackupHDD.Bottom + value);
                pnlDestinationDrive.Location = new Point(pnlBackupOptions1.Left + 409, lvwBackupHDD.Bottom + value);
                lblSelectedBackupPath.Location = new Point(pnlBackupOptions1.Left+2, pnlBackupOptions1.Bottom + 8);
                lblSelectedPathDisplay.Location = new System.Drawing.Point(lblSelectedBackupPath.Right + 5, lblSelectedBackupPath.Top);
                lblSelectedBackupPath.BringToFront();
                // Same unjoined foreground thread as in the drive backup tab, started on every
                // visit.
                Thread thread = new Thread(() =>
                {
                    CloseConnections();
                });
                thread.Start();
            }
            catch (Exception ex)
            {
                // The trace text is the same as in BackupCtrlsAlign, so log entries from both
                // methods read alike.
                objUtil.Write_Trace("Error in DiskImageControl.BackupCtrlsAlign: " + ex.ToString());
            } 
        }
        /// <summary>
        /// Lays out the restore tab: an image file path box with browse button, a single-choice
        /// drive list and the restore button. The backup controls are hidden.
        /// </summary>
        private void RestoreCtrlsAlign()
        {
            try
            {
                // Sets a static on SystemBrowseDialog, so it affects every user of that dialog;
                // neither backup align method resets it.
                UserControls.SystemBrowseDialog.fileBrowser = true;
                RestoreTab = true;
                RestoreHDDTab = false;
                BackupHDDTab = false;
                BackupTab = false;
                lblDrivesList.Show();
                lblDrivesList.BringToFront();
                lblRestoreHDDDesc.Hide();
                lblBackupDescrption.Hide();
                pnlBackupOptions1.Hide();
                pnlDummyProg.Visible = false;
                pnlRestorepOptions1.Show();
                pictRefreshList.Show();
                btnScheduleNow.Hide();
                pnlBackupOptions.Hide();
                btnResore.Show();
                listView_DrivesList.Show();
                listView_DrivesList.BringToFront();
                // Keeps the chosen target drive highlighted while focus moves to the path box or
                // browse button.
                listView_DrivesList.m_ListViewControl.HideSelection = false;
                lvwRestoreHDD.Hide();
                lvwBackupHDD.Hide();
                linkLabelEdit.Hide();
                lblSelectedBackupPath.Hide();
                pnlDestinationDrive.Hide();
                tooltipLocalBkp.RemoveAll();
                pictBackupTab.Image = Backup.Properties.Resources.backup_diskimg_02;
                pictRestoreTab.Image = Backup.Properties.Resources.restore_diskimg_01;
                pictRestoreTabHDD.Image = Backup.Properties.Resources.harddiskrestore_diskimg_02;
                pictRestoreTabHDD.SizeMode = PictureBoxSizeMode.AutoSize;
                pictBackupTabHDD.Image = Backup.Properties.Resources.backup_disk_02;
                lblDiskClone.Text = "Restore your backed up image data";
                lblBackupDescrption.Text = "Restore your backed up disk image data to a drive";
                lblDrivesList.Text = "  " + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("DISKIMG_DRIVE_LIST_LBL_DST");
                lblSelDiskImgFile.Text = "Select the downloaded Drive Image file";
                lblStep1Restore.Text = "From the Restore tab, choose to restore from BriveDor account and\r\ndownload the BriveDorDiskImage / GarviZoImage folder containing the drive image file.";
                label4.Text = "Restore the encrypted BriveDorDiskImage / GarviZoImage folder to an \r\nexternal device to decrypt and then follow Step 2.";
                // Placed from the hidden description label, whose position stays valid while
                // hidden: 90 pixels left of it and 15 below.
                pnlRestorepOptions1.Width = this.Width - 85;
                pnlRestorepOptions1.Location = new Point(lblBackupDescrption.Left -5 - 85, lblBackupDescrption.Bottom + 15);
                // Height - 415 makes this list 31 pixels shorter than in the backup tab, leaving
                // room for the restore options above it.
                listView_DrivesList.Size = new System.Drawing.Size(this.Width - 90, this.Height - 415);
                // Stretches the path box between the label and the browse button, with gaps of 10
                // and 5. Example: label Right 200 and button Left 600 give Left 210 and Width 385.
                txtDiskImgFilePath.Left = lblSelDiskImgFile.Right + 10;
                txtDiskImgFilePath.Width = btnBrowseDiskImgFile.Left - txtDiskImgFilePath.Left - 5;
                pictRefreshList.Location = new System.Drawing.Point(lblDrivesList.Right + 5, lblDrivesList.Top - 2);
                // The offsets add up to 30 above the panel bottom, the same gap used for the
                // schedule button.
                btnResore.Location = new Point(pnlDiskImage.Right - btnResore.Width - 7, pnlDiskImage.Bottom - btnResore.Height - 80 + 40+10);
                // Placed from the hidden backup options panel, 70 and 112 pixels below it, to
                // clear the taller restore options.
                pnlDriveList.Location = new Point(pnlBackupOptions.Left, pnlBackupOptions.Bottom + 70);
                listView_DrivesList.Location = new Point(pnlBackupOptions.Left, pnlBackupOptions.Bottom + 112);
                pnlProgress.Top = listView_DrivesList.Bottom + 10;
                // The image path is cleared on every visit, so a path from an earlier visit is not
                // reused.
                txtDiskImgFilePath.Text = string.Empty;
                lbSelectedPath.Hide();
                lblSelectedPathDisplay.Visible = false;
                linkLabelEdit.Hide();
                pictVerifyNetworkBackup.Hide();
                // Right-aligns the restore link with the path box, 2 pixels past its edge and 7
                // below it.
                linkLabelRestore.Location = new Point(txtDiskImgFilePath.Right - linkLabelRestore.Width + 2, txtDiskImgFilePath.Bottom + 7);
                linkLabelRestore.Show();
                // The link stands under the path box, below the panel's designed height.
                pnlRestorepOptions1.Height = Math.Max(pnlRestorepOptions1.Height, linkLabelRestore.Bottom + 2);
                // The verify picture sits just right of the link. It is shown on top because it
                // may overlap the panel border.
                pictVerifyNetworkRestore.Location = new Point(linkLabelRestore.Right + 2, linkLabelRestore.Top+2);
                pictVerifyNetworkRestore.Show();
                pictVerifyNetworkRestore.BringToFront();
                pnlHowTo.Location = new Point(listView_DrivesList.Right + 15, listView_DrivesList.Top - 2);
                pnlHowTo.Show();
                // Restore takes one target drive, so checkboxes and select-all are off and the
                // name header loses its leading spaces.
                listView_DrivesList.chk_Selectall.Visible = false;
                listView_DrivesList.m_ListViewControl.Columns[0].Text = "Name";
                listView_DrivesList.m_ListViewControl.CheckBoxes = false;
                pnlBackupOptions.Hide();
                pictDiskImgHelp3.Location = new Point(18, 45);
                pictDiskImgHelp2.Location = new Point(18, 96);
                pictDiskImgHelp4.Location = new Point(18, 160);
                pictDiskImgHelp5.Visible = pictDiskImgHelp6.Visible = false;
                // Puts the remaining-size readout directly right of the estimated-time readout, on
                // the same top line.
                flow_DiskImgRstProg_SizeRemaining.Location = new Point(flow_DiskImgProg_TimeEstimated.Right, flow_DiskImgProg_TimeEstimated.Top);
            }
            catch (Exception ex)
            {
                // Logged only; controls placed before the failing line keep their new state.
                objUtil.Write_Trace("Error in DiskImageControl.RestoreCtrlsAlign: " + ex.ToString());
            }
        }

    }
}
