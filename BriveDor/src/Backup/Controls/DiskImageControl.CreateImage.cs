/*
 * Validates a disk image backup request and hands it on to scheduling, and also lets the user pick
 * network locations for backup and restore. A Backup Now click checks, in order, the destination
 * selection, the service state, any running image process, the checked sources, the destination
 * itself and its free space. Only when all checks pass does it save the backup set and raise
 * LaunchSchedulerScreen. The two browse links store the chosen server, credentials and new UNC
 * connection in shared fields and NewUNCList. CloseConnections later deletes those connections,
 * and the click's finally block starts it on a background thread on every exit. The remaining
 * handlers keep the path label tooltips in step with lbSelectedPath.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Client.Utility;
using Backup.Forms;
using BriveDor.DiskImageBackup;
using UserControls;
using UserControls.Utility;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Private methods
        /// <summary>
        /// Handles Backup Now(Create Image) button click
        /// </summary>
        private void btnCreateDiskImg_Click(object sender, EventArgs e)
        {
            // Every early return below still passes through the finally block, so pending network
            // connections are closed however the click ends. Any exception is only traced.
            try
            {
                // "--" is the placeholder entry for no destination chosen. A null SelectedItem
                // throws here, and the outer catch only traces it.
                if (cmbbox_Drives.SelectedItem.ToString() == "--")
                {
                    // pictEncryptLocalBackup.AccessibleName holds "on" or "off" as a flag. With
                    // plain local backup the prompt asks for the target drive. In every other mode
                    // it asks for the temporary local destination.
                    if (rbLocalBkp.Checked && pictEncryptLocalBackup.AccessibleName == "off")
                        MessageBoxForm.Show("Select the target destination drive for backup");
                    else
                        MessageBoxForm.Show("Select the temporary local backup destination drive for backup");
                    // Every validation exit re-enables the button, because it is disabled before
                    // the checks run.
                    btnScheduleNow.Enabled = true;
                    return;
                }
                opTypeActive = OpType.DiskImageBackup;
                // The word is spliced into the insufficient-space messages further down. For
                // example, two checked drives on the backup tab give "drives".
                string sDriveOrDisk = "disk";
                try
                {
                    // BackupTab lists drives, and otherwise the HDD list of whole disks is
                    // counted. More than one checked item makes the word plural.
                    if (BackupTab)
                    {
                        if (listView_DrivesList.m_ListViewControl.CheckedItems.Count > 1)
                            sDriveOrDisk = "drives";
                        else
                            sDriveOrDisk = "drive";
                    }
                    else if (this.lvwBackupHDD.m_ListViewControl.CheckedItems.Count > 1)
                        sDriveOrDisk = "disks";
                    else
                        sDriveOrDisk = "disk";
                }
                catch
                { }//Go with default query message of 'disk'

                // With the service stopped, the click raises HandleServiceStopped for listeners
                // and ends without touching the button or any settings.
                if (Util.IsServiceStopped())
                {
                    if (HandleServiceStopped != null)
                        HandleServiceStopped(this, new EventArgs());
                    return;
                }

                btnScheduleNow.Enabled = false;

                // Both image settings are blanked in the INI before a new backup is set up, so no
                // earlier operation type or restore path carries over.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageOpType", string.Empty);
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", string.Empty);
                // If the disk image executable is already running, the user may let it be stopped.
                if (Util.IsExeRunning(IBID_DISKIMAGEBACKUPEXE, false))
                {
                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_OTHER_PROFILE"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        // A Yes answer writes "3" into sch_term_diskimg.txt in the log folder. The
                        // one-second sleep gives the running process time to read it before this
                        // click continues. A No answer still continues.
                        objUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term_diskimg.txt", "3", true);
                        Thread.Sleep(1000);

                    }
                }

                // At least one source must be checked in the list that matches the active tab.
                if (BackupHDDTab)
                {
                    if (this.lvwBackupHDD.m_ListViewControl.CheckedItems.Count <= 0)
                    {
                        btnScheduleNow.Enabled = true;
                        MessageBoxForm.Show("Select the disk(s) for Disk Image backup.", ELMERAIDRIVE);
                        return;
                    }
                }
                else
                {
                    if (listView_DrivesList.m_ListViewControl.CheckedItems.Count <= 0)
                    {
                        btnScheduleNow.Enabled = true;
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRV_BKP"), ELMERAIDRIVE);
                        return;
                    }
                }

                // The destination checks run only when the destination combo is shown, has entries
                // and has non-blank text. Otherwise the else branch at the end asks the user to
                // connect a drive.
                if (cmbbox_Drives.Visible && cmbbox_Drives.Items.Count > 0 && !string.IsNullOrEmpty(cmbbox_Drives.Text.Trim()))
                {
                    // lbSelectedPath holds the full destination, either a drive root such as "E:\"
                    // or a UNC path from the browse link.
                    string sDestWithDriveLet = lbSelectedPath.Text;
                    if (string.IsNullOrEmpty(sDestWithDriveLet))
                    {
                        btnScheduleNow.Enabled = true;
                        MessageBoxForm.Show("Select a location to create the image file", ELMERAIDRIVE);
                        return;
                    }

                    // In local mode with encryption on, a second target drive list must not be
                    // empty.
                    if (rbLocalBkp.Checked && pictEncryptLocalBackup.AccessibleName == "on" && cmbTargetDestDrive.Items.Count == 0)
                    {
                        btnScheduleNow.Enabled = true;
                        MessageBoxForm.Show("Select a location to create the image file", ELMERAIDRIVE);
                        return;
                    }


                    // A disk is a source of the same volume as the destination if any volume
                    // reported for its disk number matches. The volume gets a trailing backslash
                    // to match a root path, so "D:" is compared as "d:\" against "D:\".
                    if (BackupHDDTab)
                    {
                        for (int i = 0; i < this.lvwBackupHDD.m_ListViewControl.CheckedItems.Count; i++)
                        {
                            // SubItems[3] of the HDD list holds the disk number passed to
                            // GetVolumesOfDisk.
                            string diskNumber = this.lvwBackupHDD.m_ListViewControl.CheckedItems[i].SubItems[3].Text;
                            List<string> vols = restoreUtil.GetVolumesOfDisk(diskNumber);
                            foreach (var item in vols)
                            {
                                if (sDestWithDriveLet.ToLowerInvariant() == item.Trim().ToLowerInvariant() + "\\")
                                {
                                    btnScheduleNow.Enabled = true;
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SAME_SRC_BKP"), ELMERAIDRIVE);
                                    cmbbox_Drives.Focus();
                                    return;

                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < listView_DrivesList.m_ListViewControl.CheckedItems.Count; i++)
                        {
                            // Drive list items show the drive root, so the comparison is direct
                            // and case-insensitive.
                            if (sDestWithDriveLet.ToLowerInvariant() == listView_DrivesList.m_ListViewControl.CheckedItems[i].Text.Trim().ToLowerInvariant())
                            {
                                btnScheduleNow.Enabled = true;
                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SAME_SRC_BKP"), ELMERAIDRIVE);
                                cmbbox_Drives.Focus();
                                return;
                            }
                        }
                    }

                    if (!BackupHDDTab)
                    {
                        // Each checked drive needs a drive ID in SubItems[4]. A missing one is
                        // fetched from the drive letter, which is the first character of the item
                        // text.
                        for (int i = 0; i < listView_DrivesList.m_ListViewControl.CheckedItems.Count; i++)
                        {
                            // This will be executed if time stamp is not executed at the time of list drive
                            if (string.IsNullOrEmpty(listView_DrivesList.m_ListViewControl.CheckedItems[i].SubItems[4].Text.Trim()))
                            {
                                string sundid = GetDriveID(listView_DrivesList.m_ListViewControl.CheckedItems[i].SubItems[0].Text.Trim()[0].ToString());
                                // The fetched ID is written back into the list item, so
                                // SaveBackupSet and later clicks find it there. If it is still
                                // blank, the backup cannot go ahead.
                                listView_DrivesList.m_ListViewControl.CheckedItems[i].SubItems[4].Text = sundid;
                                if (string.IsNullOrEmpty(listView_DrivesList.m_ListViewControl.CheckedItems[i].SubItems[4].Text.Trim()))
                                {
                                    btnScheduleNow.Enabled = true;
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_NO_DRIVE_ID"), ELMERAIDRIVE);
                                    return;
                                }
                            }
                        }//For loop - Drives checked
                    }
                    // FAT32 destinations are refused. The message is formatted with the
                    // destination's first character, the drive letter.
                    if (!string.IsNullOrEmpty(sDestWithDriveLet) && objUtil.GetDriveFormat(sDestWithDriveLet).ToLowerInvariant() == "fat32")
                    {
                        btnScheduleNow.Enabled = true;
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_BKP_DEST_FAT32"), sDestWithDriveLet[0].ToString()), ELMERAIDRIVE);
                        return;
                    }

                    string targetDestLetter = cmbTargetDestDrive.Text;

                    try
                    {
                        // SelectedIndex 1 of cmbLocalEncrypt is the local-plus-encrypt mode that
                        // uses a separate target drive. Only its first character, the drive
                        // letter, is checked here.
                        if (rbLocalBkp.Checked && cmbLocalEncrypt.SelectedIndex == 1 && !string.IsNullOrEmpty(targetDestLetter))
                        {
                            targetDestLetter = targetDestLetter[0].ToString();
                            if (char.IsLetter(targetDestLetter, 0))
                            {
                                try
                                {
                                    // A ready target drive has its full combo text stored in the
                                    // INI as the local backup path. A drive that is not ready
                                    // stops the click. An exception from Volume is only traced,
                                    // and the click goes on.
                                    Volume di = new Volume(targetDestLetter);
                                    if (di.IsReady)
                                    {
                                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", cmbTargetDestDrive.Text);
                                    }
                                    else
                                    {
                                        btnScheduleNow.Enabled = true;
                                        MessageBoxForm.Show("Drive " + targetDestLetter + ": is not ready");
                                        return;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objUtil.Write_Trace("Inside***2 " + ex.Message);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace("Error in DiskImageControl.btnCreateDiskImage." + ex.ToString());
                    }

                    // A first character of "\" marks a UNC destination and otherwise is the drive
                    // letter. destWithoutLetter keeps the first two characters, which is "\\" for
                    // UNC paths.
                    string sDestDriveLetter = sDestWithDriveLet[0].ToString();
                    objUtil.Write_Trace("Inside ***4 value of sDestDriveLetter" + sDestDriveLetter);
                    string destWithoutLetter = sDestWithDriveLet.Substring(0, 2);

                    if (sDestDriveLetter != @"\")
                    {
                        objUtil.Write_Trace("Inside ***5");
                        // A mapped network drive is swapped for its UNC path with a trailing
                        // separator, so the rest of the click works on the server path rather than
                        // the letter.
                        Volume driveInfo = new Volume(sDestDriveLetter);
                        objUtil.Write_Trace("Inside ***6");
                        if (driveInfo.DriveType == DriveType.Network)
                        {
                            string UNCPath = objUtil.LetterToUNCPath(sDestDriveLetter);
                            if (string.IsNullOrEmpty(UNCPath.Trim()))
                            {
                                btnScheduleNow.Enabled = true;
                                MessageBoxForm.Show(String.Format("Unable to get the UNC path for destination drive: {0}", sDestDriveLetter));
                                return;
                            }
                            sDestWithDriveLet = UNCPath + Path.DirectorySeparatorChar;
                            // DiskImageMapDetails is shown modally for the mapping.
                            // DiskImgMapWinShown is true only while it is open, and the
                            // StopServicePolling handler is attached only for that time. Any
                            // result other than OK cancels the backup.
                            DiskImageMapDetails objUtilMapDrive = new DiskImageMapDetails(sDestDriveLetter, UNCPath);
                            objUtilMapDrive.StopServicePolling += new EventHandler<Util.StatusEventArgs>(MapDriveDetails_StopServicePolling);
                            DiskImgMapWinShown = true;
                            DialogResult result = objUtilMapDrive.ShowDialog();
                            DiskImgMapWinShown = false;
                            objUtilMapDrive.StopServicePolling -= new EventHandler<Util.StatusEventArgs>(MapDriveDetails_StopServicePolling);
                            if (result != DialogResult.OK)
                            {
                                btnScheduleNow.Enabled = true;
                                return;
                            }
                        }
                        objUtil.Write_Trace("Inside ***7");
                    }
                    else //Backing up as network drive
                    {
                        // For a UNC destination the whole path becomes serverName, which is the
                        // same field the browse link fills.
                        serverName = sDestWithDriveLet;
                    }

                    // get the free space on the disk
                    long destinationFreeSpace = 0;
                    // g_size is zeroed, and its value after the wait is used as the free space.
                    // The worker's return value in destinationFreeSpace is overwritten at that
                    // point.
                    g_size = 0;
                    this.Cursor = Cursors.WaitCursor;

                    // Tabs, panels, the drive list and the button are disabled while the wait loop
                    // pumps messages, so the user cannot change the selection or click again
                    // during the check.
                    EnableDisableCtrls_BtnClick(false);
                    // The free-space query runs on a worker thread. The UI thread polls every 500
                    // ms and calls DoEvents, so the window keeps repainting until the thread
                    // finishes.
                    Thread tCheckFreeSpaceAvailable = new Thread(() => destinationFreeSpace = GetDestinationFreeSize());
                    tCheckFreeSpaceAvailable.Start();
                    do
                    {
                        Thread.Sleep(500);
                        Application.DoEvents();
                    } while (tCheckFreeSpaceAvailable.IsAlive);
                    EnableDisableCtrls_BtnClick(true);

                    this.Cursor = Cursors.Default;
                    btnScheduleNow.Enabled = true;

                    destinationFreeSpace = g_size;
                    // A negative size ends the click without a message.
                    if (destinationFreeSpace < 0)
                        return;

                    long iRequiredSpace = 0;

                    if (BackupHDDTab)
                        iRequiredSpace = GetRequiredSizeHDD();
                    else
                        iRequiredSpace = GetRequiredSize();

                    // sSelectedList collects a readable list of sources. On the HDD tab, "Disk 0,
                    // Disk 1, " becomes "Disk 0, Disk 1" once it is trimmed.
                    string sSelectedList = string.Empty;
                    List<string> sSourceDriveLetterList = new List<string>();

                    if (BackupHDDTab)
                    {
                        for (int i = 0; i < this.lvwBackupHDD.m_ListViewControl.CheckedItems.Count; i++)
                        {
                            sSelectedList += this.lvwBackupHDD.m_ListViewControl.CheckedItems[i].Text.ToString();
                            sSelectedList += ", ";
                        }
                        sSelectedList = sSelectedList.Trim().TrimEnd(',');
                    }
                    else
                    {
                        for (int i = 0; i < listView_DrivesList.m_ListViewControl.CheckedItems.Count; i++)
                        {
                            // On the drive tab each drive letter is kept in sSourceDriveLetterList
                            // for the temporary-space query. The text becomes, for example, "C:,
                            // D:, MBR/GPT".
                            sSourceDriveLetterList.Add(listView_DrivesList.m_ListViewControl.CheckedItems[i].Text[0].ToString());
                            sSelectedList += listView_DrivesList.m_ListViewControl.CheckedItems[i].Text[0].ToString();
                            sSelectedList += ":, ";
                        }
                        sSelectedList += "MBR/GPT";
                    }
                    // For a UNC destination the two-character prefix is replaced by the full
                    // selected path.
                    if (destWithoutLetter == @"\\")
                        destWithoutLetter = lbSelectedPath.Text;

                    string sourceTargetPath = string.Empty;

                    sourceTargetPath = cmbTargetDestDrive.Text;

                    // Local encrypted mode checks two locations: the destination and the target
                    // drive from cmbTargetDestDrive.
                    if (rbLocalBkp.Checked && cmbLocalEncrypt.SelectedIndex == 1)
                    {
                        string windowsDriveLetter = Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar).Trim(); // off Windows (no system folder): the root
                        string message = string.Empty;
                        // The free-space figure for the target is computed with the user name and
                        // the source letters. A negative result is reported as the drive being not
                        // ready or not connected.
                        long tempCacheFreeSpace = objUtil.GetExpressFreeSpace(sourceTargetPath, sTempUserName, sSourceDriveLetterList);

                        if (tempCacheFreeSpace < 0)
                        {
                            message = "Unable to continue the Disk image backup. \n\nReason: Drive " + sourceTargetPath[0].ToString() + ": is not ready / not connected.";
                            MessageBoxForm.Show(message);
                            return;
                        }

                        // When the destination letter and the target drive letter match
                        // case-insensitively, both copies land on one drive. That drive then needs
                        // twice the required space.
                        if (sDestDriveLetter.Trim().ToLower() == sourceTargetPath[0].ToString().Trim().ToLower())
                        {
                            objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: A - Temp and Exp same path.");

                            // For example, with 40 GB required and 70 GB free on the shared drive,
                            // 70 < 80, so the backup is refused. The trace lines that follow only
                            // record which of the two spaces fell short.
                            if (tempCacheFreeSpace < (iRequiredSpace * 2))
                            {
                                objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: A - Temp and Exp same path. - Less than double space");
                                message = "Unable to create Disk Image. \n\nReason: Insufficient space on selected drive for local and encrypted disk image backup. \n\nSelect a drive with adequate space to create a local and encrypted disk image of the source " + sDriveOrDisk + ".";
                                if (destinationFreeSpace < iRequiredSpace && tempCacheFreeSpace < iRequiredSpace)
                                    objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: B - Temp and Exp same path. Temp=NoSpace Portable=NoSpace");
                                else if (destinationFreeSpace < iRequiredSpace && tempCacheFreeSpace > iRequiredSpace)
                                    objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: C - Temp and Exp same path. Temp=NoSpace Portable=SpaceAvbl");
                                else if (destinationFreeSpace > iRequiredSpace && tempCacheFreeSpace < iRequiredSpace)
                                    objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: D - Temp and Exp same path. Temp=SpaceAvbl Portable=NoSpace");
                                else if (destinationFreeSpace > iRequiredSpace && tempCacheFreeSpace > iRequiredSpace)
                                    objUtil.Write_Trace("DiskImageControl.btnCreateDiskImg_Click() - case1: E - Temp and Exp same path. Temp = SpaceAvbl Portable = SpaceAvbl");

                                MessageBoxForm.Show(message, MessageBoxFormButtons.OK);
                                return;
                            }

                        }
                        else
                        {
                            // With separate drives, each space is compared on its own. The message
                            // names the temporary destination, the target drive or both, depending
                            // on which ones are short.
                            if (destinationFreeSpace < iRequiredSpace && tempCacheFreeSpace < iRequiredSpace)
                            {
                                // Drive-letter destinations get wording with "drive", and UNC
                                // destinations, which start with "\", get wording without it.
                                if (!sDestDriveLetter.StartsWith(@"\"))
                                {
                                    message = "Unable to create Disk image. \n\nReason: Insufficient space on selected temporary local backup destination drive and target destination drive.\n\nSelect a temporary local backup destination and target destination drive with adequate space to create a local disk image of the source drive.";
                                }
                                else
                                {
                                    message = "Unable to create Disk image. \n\nReason: Insufficient space on selected temporary local backup destination and target destination drive.\n\nSelect a temporary local backup destination and target destination drive with adequate space to create a local disk image of the source drive.";
                                }
                                MessageBoxForm.Show(message, MessageBoxFormButtons.OK);
                                return;
                            }
                            else if (destinationFreeSpace < iRequiredSpace && tempCacheFreeSpace > iRequiredSpace)
                            {
                                message = "Unable to create Disk Image. \n\nReason: Insufficient space on selected temporary local backup destination.\n\nSelect a temporary local backup destination with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                MessageBoxForm.Show(message, MessageBoxFormButtons.OK);
                                return;
                            }
                            else if (destinationFreeSpace > iRequiredSpace && tempCacheFreeSpace < iRequiredSpace)
                            {
                                // Here the wording depends on whether the target path, not the
                                // destination, is a UNC path.
                                if (!sourceTargetPath.StartsWith(@"\"))
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected target destination drive.\n\nSelect a target destination drive with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }
                                else
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected target destination.\n\nSelect a target destination drive with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }
                                MessageBoxForm.Show(message, MessageBoxFormButtons.OK);
                                return;
                            }
                            else if (destinationFreeSpace > iRequiredSpace && tempCacheFreeSpace > iRequiredSpace)
                            {
                                Application.DoEvents();
                            }
                        }
                    }
                    else
                    {
                        // Outside local encrypted mode only the destination space is compared with
                        // the required size.
                        if (destinationFreeSpace < iRequiredSpace)//if less space is there
                        {
                            string message = string.Empty;
                            // SelectedIndex 0 of cmbLocalEncrypt is plain local backup, so the
                            // message names the target destination. Other modes name the temporary
                            // local backup destination.
                            if (rbLocalBkp.Checked && cmbLocalEncrypt.SelectedIndex == 0)
                            {
                                if (!sDestWithDriveLet.StartsWith(@"\"))
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected target destination drive.\n\nSelect a target destination drive with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }
                                else
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected target destination.\n\nSelect a target destination drive with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }
                            }
                            else
                            {
                                if (!sDestWithDriveLet.StartsWith(@"\"))
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected temporary local backup destination.\n\nSelect a temporary local backup destination with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }
                                else
                                {
                                    message = "Unable to create disk image. \n\nReason: Insufficient space on selected temporary local backup destination.\n\nSelect a temporary local backup destination with adequate space to create a local disk image of the source " + sDriveOrDisk + ".";
                                }

                            }

                            MessageBoxForm.Show(message, MessageBoxFormButtons.OK);
                            return;
                        }
                    }

                    try
                    {
                        // Once all checks pass, sch_term_diskimg.txt is deleted so the "3" written
                        // above does not remain in the log folder. A failed delete is only traced.
                        if (File.Exists(GlobalOp.sLogPath + "sch_term_diskimg.txt"))
                        {
                            File.Delete(GlobalOp.sLogPath + "sch_term_diskimg.txt");
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
                    }
                    Application.DoEvents();


                    // The backup set is saved for the active tab. Only a successful save raises
                    // LaunchSchedulerScreen, with the set name, "[Local]" appended in local mode,
                    // and the local flag.
                    if (BackupHDDTab)
                    {
                        if (SaveBackupSetHDD())
                        {
                            string sBseName = Constants.DISKIMG_BKPSET_HDD;
                            if (rbLocalBkp.Checked)
                                sBseName = sBseName + "[Local]";
                            if (LaunchSchedulerScreen != null)
                                LaunchSchedulerScreen(new AdvanceBackup.ScheduleEventArgs() { BackupSet = sBseName, IsLocalBackup = rbLocalBkp.Checked });
                        }
                    }
                    else
                    {
                        if (SaveBackupSet())
                        {
                            string sBseName = Constants.DISKIMG_BKPSET;
                            if (rbLocalBkp.Checked)
                                sBseName = sBseName + "[Local]";
                            if (LaunchSchedulerScreen != null)
                                LaunchSchedulerScreen(new AdvanceBackup.ScheduleEventArgs() { BackupSet = sBseName, IsLocalBackup = rbLocalBkp.Checked });
                        }
                    }

                }// If control visble and cmb has items
                else
                {
                    // This branch is reached when the destination combo is hidden, empty or blank.
                    // The user is asked to connect an external drive.
                    btnScheduleNow.Enabled = true;
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_CON_EXT_DRV"), ELMERAIDRIVE);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.btnCreateDiskImg_Click: " + ex.ToString());
            }
            finally
            {
                // The connection cleanup runs on its own thread after every path through the
                // click, including the early returns and caught exceptions.
                Thread tParentThread = new Thread(() => CloseConnections());
                tParentThread.Start();
            }
        }

        /// <summary>
        /// All controls a user could use to change the request are switched together, including the
        /// button. Any exception while setting them is ignored.
        /// </summary>
        private void EnableDisableCtrls_BtnClick(bool bEnable)
        {
            try
            {
                this.pictBackupTab.Enabled = bEnable;
                this.pictRestoreTab.Enabled = bEnable;
                this.pictRestoreTabHDD.Enabled = bEnable;
                this.pnlBackupOptions.Enabled = bEnable;
                this.listView_DrivesList.Enabled = bEnable;
                this.pnlBackupOptions1.Enabled = bEnable;
                this.linkLabelEdit.Enabled = bEnable;
                this.btnScheduleNow.Enabled = bEnable;
            }
            catch { }
        }

        /// <summary>
        /// Cleanup happens only when there is a current new UNC connection or either pending list
        /// has entries. The current one is deleted first, then removed from both lists, then every
        /// remaining entry in each list is deleted. The lists and strNewUNC are emptied last, so
        /// the next call finds nothing to do.
        /// </summary>
        public void CloseConnections()
        {
            try
            {
                if (!string.IsNullOrEmpty(strNewUNC) || NetworkView.NewUNCList.Count > 0 || NewUNCList.Count > 0)
                {
                    objUtil.Write_Trace("Trying to delete connection in DiskImageControl.CreateDiskImg_Click1 for server: " + strNewUNC);
                    string sErrMsg = string.Empty;
                    objUtil.CheckNetUse_Delete(strNewUNC, ref sErrMsg, string.Empty);
                    if (sErrMsg != "")
                        objUtil.Write_Trace("Error while trying to delete connection in DiskImageControl.CreateDiskImg_Click1 for server: " + sErrMsg);

                    if (NetworkView.NewUNCList.Contains(strNewUNC))
                        NetworkView.NewUNCList.Remove(strNewUNC);

                    if (NewUNCList.Contains(strNewUNC))
                        NewUNCList.Remove(strNewUNC);

                    // allUNCPaths, which maps user-entered paths to new connections, is cleared
                    // together with the connections it refers to.
                    NetworkView.allUNCPaths.Clear();
                    foreach (string item in NetworkView.NewUNCList)
                    {
                        objUtil.Write_Trace("Trying to delete connection in DiskImageControl.CreateDiskImg_Click1 for server: " + item);
                        objUtil.CheckNetUse_Delete(item, ref sErrMsg, string.Empty);

                        if (sErrMsg != "")
                            objUtil.Write_Trace("Error while trying to delete connection in DiskImageControl.CreateDiskImg_Click1. " + sErrMsg);
                        else
                            objUtil.Write_Trace("Successfully deleted connection in DiskImageControl.CreateDiskImg_Click1 for server: " + item);
                    }

                    foreach (string item in NewUNCList)
                    {
                        objUtil.Write_Trace("Trying to delete connection in DiskImageControl.CreateDiskImg_Click1 for server: " + item);
                        objUtil.CheckNetUse_Delete(item, ref sErrMsg, string.Empty);

                        if (sErrMsg != "")
                            objUtil.Write_Trace("Error while trying to delete connection in DiskImageControl.CreateDiskImg_Click1. " + sErrMsg);
                        else
                            objUtil.Write_Trace("Successfully deleted connection in DiskImageControl.CreateDiskImg_Click1 for server: " + item);
                    }
                    NetworkView.NewUNCList.Clear();
                    NewUNCList.Clear();
                    strNewUNC = string.Empty;
                }
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Error occured in DiskImageControl.CloseConnections: " + ex.ToString());
            }
        }

        /// <summary>
        /// Calls the browse for folder dialog.
        /// </summary>
        private void linkLabelEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The browse dialog publishes its results through static fields. These are copied
                // into the control's shared fields only on OK.
                NetworkPathForBrowser frmObj = new NetworkPathForBrowser();
                if (frmObj.ShowDialog() == DialogResult.OK)
                {
                    strUsername = NetworkPathForBrowser.strUsername;
                    strPassword = NetworkPathForBrowser.strPassword;
                    serverName = NetworkPathForBrowser.serverName;
                    sUserEnteredUNC = NetworkPathForBrowser.sUserEnteredUNC;
                    strNewUNC = NetworkPathForBrowser.strNewUNC;
                    // Each new connection is recorded so CloseConnections can delete it after the
                    // backup click.
                    NewUNCList.Add(strNewUNC);
                    // The SelectedIndexChanged handler is detached while the "Network" entry is
                    // selected, so it does not run for this change. FindString returns -1 if no
                    // entry starts with "Network", which clears the selection.
                    cmbbox_Drives.SelectedIndexChanged -= new System.EventHandler(cmbbox_Drives_SelectedIndexChanged);
                    cmbbox_Drives.SelectedIndex = cmbbox_Drives.FindString("Network");
                    cmbbox_Drives.SelectedIndexChanged += new System.EventHandler(cmbbox_Drives_SelectedIndexChanged);
                    // lbSelectedPath keeps the full server path that the click handler uses. The
                    // display label is cut to 50 characters plus "...", and its tooltip still
                    // shows the full path.
                    lbSelectedPath.Text = serverName;
                    lblSelectedPathDisplay.Text = serverName;

                    if (serverName.Length > 50)
                    {
                        lblSelectedPathDisplay.Text = serverName.Substring(0, 50) + "...";
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxForm.Show(ex.Message.ToString());
            }
        }

        private void linkLabelRestore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                NetworkPathForBrowser frmNetwPath = new NetworkPathForBrowser();
                if (frmNetwPath.ShowDialog() == DialogResult.OK)
                {
                    // The same static dialog results are copied as for backup, and the new
                    // connection is queued for later deletion.
                    strUsername = NetworkPathForBrowser.strUsername;
                    strPassword = NetworkPathForBrowser.strPassword;
                    serverName = NetworkPathForBrowser.serverName;
                    sUserEnteredUNC = NetworkPathForBrowser.sUserEnteredUNC;
                    strNewUNC = NetworkPathForBrowser.strNewUNC;
                    NewUNCList.Add(strNewUNC);
                    // Once restore is completed, need to disconnect all these connections
                    NetworkView objFrmBrows = new NetworkView(true, true);
                    objFrmBrows.DrawNetworkTree(sUserEnteredUNC);
                    NetworkView.strNewUNC = strNewUNC;
                    NetworkView.strUserEnteredPath = sUserEnteredUNC;
                    if (!NetworkView.allUNCPaths.ContainsKey(sUserEnteredUNC))
                        NetworkView.allUNCPaths.Add(sUserEnteredUNC, strNewUNC);
                    if (objFrmBrows.ShowDialog() == DialogResult.OK)
                    {
                        string returnVal = objFrmBrows.SelectedFolder;
                        // System.Disk shouldn't be restored.
                        if (returnVal.EndsWith("MBR.img") || returnVal.EndsWith("GPT.img"))
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SYS_MBR_GPT"));
                            txtDiskImgFilePath.Focus();
                        }
                        else if (RestoreHDDTab)
                        {
                            string sOSName = string.Empty;
                            // The folder is taken up to the last backslash, and it must contain
                            // Backup.ini. A path with no backslash makes Substring throw, and the
                            // outer catch only traces it.
                            string sRestorePath = returnVal.Substring(0, returnVal.LastIndexOf("\\"));

                            if (File.Exists(sRestorePath + Path.DirectorySeparatorChar + "Backup.ini"))
                            {
                                // The OSName key in the DiskBackup section decides eligibility. A
                                // blank value, or "Non_OS_Drive" compared case-insensitively, is
                                // refused.
                                objUtil.ReadDiskBackupIniFile(sRestorePath, "Backup.ini", "DiskBackup", "OSName", ref sOSName);
                                if (string.IsNullOrEmpty(sOSName))
                                {
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_OS_DISK"));
                                    return;
                                }
                                if (sOSName.Trim().ToLowerInvariant() == "Non_OS_Drive".ToLowerInvariant())
                                {
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_OS_DISK"));
                                    return;
                                }


                                if (!returnVal.StartsWith(@"\"))
                                {
                                    // A local path has doubled backslashes collapsed to single
                                    // ones, and a UNC path is kept as it is.
                                    this.txtDiskImgFilePath.Text = returnVal.Replace(@"\\", @"\");
                                }
                                else
                                {
                                    this.txtDiskImgFilePath.Text = returnVal;
                                }
                            }
                            else
                            {
                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_INI_MISSING"), ELMERAIDRIVE);
                                txtDiskImgFilePath.Focus();
                                txtDiskImgFilePath.Clear();
                                return;
                            }
                        }
                        else
                        {

                            // In the drive restore case a path not starting with "\\" is treated
                            // as local and collapsed. UNC paths must pass a folder-name check.
                            if (!returnVal.StartsWith(@"\\"))
                            {
                                this.txtDiskImgFilePath.Text = returnVal.Replace(@"\\", @"\");
                            }
                            else
                            {
                                string root = Directory.GetDirectoryRoot(returnVal);
                                // The file name and then two more levels are stripped, and the
                                // last remaining segment is kept. For
                                // "\\srv\share\IDDriveImage\C\2\x.img" this gives "IDDriveImage",
                                // the folder three levels above the file.
                                string ProductCheck = returnVal.Substring(0, returnVal.LastIndexOf('\\'));
                                if (ProductCheck.Contains('\\'))
                                {
                                    ProductCheck = ProductCheck.Substring(0, (ProductCheck.LastIndexOf('\\')));
                                }
                                if (ProductCheck.Contains('\\'))
                                {
                                    ProductCheck = ProductCheck.Substring(0, (ProductCheck.LastIndexOf('\\')));
                                }
                                if (ProductCheck.Contains('\\'))
                                {
                                    ProductCheck = ProductCheck.Substring((ProductCheck.LastIndexOf('\\') + 1), ((ProductCheck.Length) - (ProductCheck.LastIndexOf('\\') + 1)));

                                }
                                // A UNC selection is rejected only if that folder matches none of
                                // the named folder constants and none of the literal names, nor
                                // the "IBIDDISKIMAGEDATA" resource value. Rejection clears the
                                // path box.
                                if ((!ProductCheck.Equals(IBIDDISKIMAGEDATA)) && (!ProductCheck.Equals(IBIDSYSTEMIMAGEDATA)) && (!ProductCheck.Equals("IDDriveImage")) && (!ProductCheck.Equals("IDHDImage")))
                                {
                                    if ((!ProductCheck.Equals(ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA"))) && (!ProductCheck.Equals("IDDriveImage")))
                                    {
                                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_INVALID_PATH") + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA") + LocalizationUtility.GetLocalizedMessage("MSG_FOLDER"));
                                        txtDiskImgFilePath.Clear();
                                        txtDiskImgFilePath.Focus();
                                        return;
                                    }
                                }
                                this.txtDiskImgFilePath.Text = returnVal;
                            }
                        }
                    }
                    // The browse form is closed and disposed after a selection that completes or
                    // is refused at the MBR/GPT check.
                    objFrmBrows.Close();
                    objFrmBrows.Dispose();
                }
            }
            catch (Exception)
            {
                objUtil.Write_Trace("Exception occured in DiskImageControl.linkLabelRestore_LinkClicked.");
            }
        }

        private void lbSelectedPath_TextChanged(object sender, EventArgs e)
        {
        }
        private void pictVerifyNetworkBackup_Click(object sender, EventArgs e)
        {
            try
            {
                // The tooltip text shows the expected form of a UNC backup location.
                tooltipLocalBkp.SetToolTip(pictVerifyNetworkBackup, "Enter NAS/Network UNC path (\"\\\\IP Address or Computer name\\dir\") \ndetails for backup location");
            }
            catch { }
        }

        private void pictVerifyNetworkRestore_Click(object sender, EventArgs e)
        {
            try
            {
                tooltipLocalBkp.SetToolTip(pictVerifyNetworkRestore, "Enter NAS/Network UNC path (\"\\\\IP Address or Computer name\\dir\") \ndetails for restore location");
            }
            catch { }
        }

        private void lbSelectedPath_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // The label may be narrow, so hovering shows its full text.
                tooltipLocalBkp.SetToolTip(lbSelectedPath, lbSelectedPath.Text);
            }
            catch { }
        }

        private void lbSelectedPath_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                tooltipLocalBkp.Hide(lbSelectedPath);
            }
            catch { }
        }

        private void lblSelectedPathDisplay_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // Hovering the display label shows the full path from lbSelectedPath, not the text
                // cut to 50 characters.
                tooltipLocalBkp.SetToolTip(lblSelectedPathDisplay, lbSelectedPath.Text);
            }
            catch { }
        }

        private void lblSelectedPathDisplay_TextChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
