/*
 * Validates a chosen disk image file and restore target, then sends the service a
 * newline-separated command that starts the restore. The target is either a drive from one list
 * (RestoreTab) or a whole hard disk from another (RestoreHDDTab). Checks run in order: the service
 * is running, the image path exists, Backup.ini reports success, the target is selected and valid,
 * and the user confirms. For network images, a mapped drive letter is turned into a UNC path. A
 * UNC path typed directly triggers a net-use request, and the handler waits for
 * bNetUseRespReceived before sending. Credentials per server live in MapIMDet.txt, one XML item
 * per line; the two save helpers rewrite it with the current entry first (currentuse="1") and
 * every kept entry marked "0".
 */
#region USINGS
using System;
using System.IO;
using System.Collections;             //Addded for sorting
using System.Drawing;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;           //Added for modifiers
using Microsoft.Win32;
using System.Runtime.InteropServices; //Added for Speed optimition of list view

using System.Threading;

using Newtonsoft.Json;
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor;

using UserControls;
using UserControls.Utility;
using AdvanceBackup;

using Client.Utility;
using Backup.Forms;
using System.Diagnostics.Eventing.Reader;
using System.Xml;
using System.Runtime.CompilerServices;
using FileInfo = System.IO.FileInfo;
using Color = System.Drawing.Color;
using System.Security.Cryptography;
using System.Xml.XPath;

using BriveDor.DiskImageBackup;
using System.Linq;
using System.Management;
using System.Collections.Generic;
using System.Xml.Serialization;
using Control = System.Windows.Forms.Control;

#endregion USINGS
#region NAMESPACE
namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region DiskImageBackup Methods

        //Button press func of restore
        private void btnResore_Click(object sender, EventArgs e)
        {
            // Any exception thrown below is caught at the end and only written to the trace log.
            // The user sees no message box for it.
            try
            {
                // When the service is stopped, HandleServiceStopped is raised (if anyone
                // subscribed) and nothing else happens: no INI value, label or timer is touched.
                if (Util.IsServiceStopped())
                {
                    if (this.HandleServiceStopped != null) this.HandleServiceStopped(this, new EventArgs());
                    return;
                }

                // Clears the stored operation type and image path before any validation. Only the
                // hard-disk branch writes them again after its confirmation, so a drive restore or
                // an aborted attempt leaves both empty.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageOpType", string.Empty);
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", string.Empty);


                // Blanks the remaining-size and percentage labels so values from an earlier run
                // are not shown while the new one starts.
                lblRstSizeRemaining.Text = lblRstSizeRemaining_Val.Text = lblBkpProgressPerc_BkpCtrl.Text = string.Empty;

                // The progress thread is started only when the worker exists and is idle, so a
                // second click while it runs does not start another.
                if (worker != null && !worker.IsBusy)
                {
                    StartProgressThread();
                }

                long lImageSize = 0;
                string sArguments = string.Empty;
                string sRestoreDriveLetter = string.Empty;
                string sHDD_Device = string.Empty;

                string imgFilePath = txtDiskImgFilePath.Text.Trim();
                // Keeps everything up to and including the last separator, so it is the image's
                // folder with a trailing separator. For "E:\Img\disk.img" it gives "E:\Img\"; if
                // the path has no separator, LastIndexOfAny returns -1 and the result is empty.
                string imgFilePathNoPrefix = imgFilePath.Substring(0, imgFilePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                string drvsysdirdrive = Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar).Trim(); // off Windows (no system folder): the root
                // Filled only on the hard-disk tab from the SystemImageBackup key; it is later
                // compared with "true" to choose system-image handling and the text of the log
                // line.
                string strImgFileName = string.Empty;
                string backupIniFile = string.Empty;
                // Stops and zeroes the elapsed-time stopwatch and timer, and resets
                // StartMillisecond, so the new restore's elapsed time counts from zero.
                backupElapsed_Stopwatch.Stop();
                backupElapsed_Stopwatch.Reset();
                backupElapsed_Timer.Stop();
                StartMillisecond = 0;

                // An empty path is refused with a tab-specific message: the hard-disk tab uses a
                // localized text, the drive tab a fixed English one. Focus then returns to the
                // path box.
                if (string.IsNullOrEmpty(imgFilePath))
                {
                    if (RestoreHDDTab)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SEL_IMG"), ELMERAIDRIVE);
                    }
                    else
                    {
                    MessageBoxForm.Show("Select the Disk Image file(.img) from BriveDorDiskImage / IDDriveImage folder, you wish to restore.", ELMERAIDRIVE);
                    }
                    txtDiskImgFilePath.Focus();
                    return;
                }
                else if (!File.Exists(imgFilePath))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_FILE_NOTFOUND"), ELMERAIDRIVE);
                    txtDiskImgFilePath.Focus();
                    return;
                }
                else
                {
                    // Backup.ini is expected in the image's own folder, e.g. "E:\Img\Backup.ini".
                    // When it is missing, this status check is skipped here; only the hard-disk
                    // branch refuses a missing ini later.
                    backupIniFile = imgFilePathNoPrefix + "Backup.ini";
                    if (File.Exists(backupIniFile))
                    {
                        string backupStatus = string.Empty;
                        objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", "BackupStatus", ref backupStatus);
                        // Any status other than "success" (compared case-insensitively) counts as
                        // a failed backup, and that includes an empty value.
                        if (backupStatus.ToLowerInvariant() != "success")
                        {
                            // On the hard-disk tab a failed image is refused outright and the path
                            // is cleared. On the drive tab the user may still go on by answering
                            // Yes.
                            if (RestoreHDDTab)
                            {
                                MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_INVALID_IMAGE_FILE"), imgFilePath), ELMERAIDRIVE);
                                txtDiskImgFilePath.Focus();
                                txtDiskImgFilePath.Clear();
                                return;
                            }
                            DialogResult dialogResult = MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_INVALID_IMG_FILE"), imgFilePath), ELMERAIDRIVE, MessageBoxFormButtons.YesNo);
                            if (dialogResult == DialogResult.No)
                            {
                                txtDiskImgFilePath.Focus();
                                txtDiskImgFilePath.Clear();
                                return;
                            }
                        }
                    }
                }

                // Drive-restore checks: a drive must be selected, its device ID must be known, and
                // it must be neither the OS drive nor the drive that holds the image.
                if (RestoreTab)
                {
                    if (listView_DrivesList.m_ListViewControl.SelectedItems.Count <= 0)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DST_DRIVE"), ELMERAIDRIVE);
                        listView_DrivesList.Focus();
                        return;
                    }

                    // The first column of the selected row is the drive letter text, e.g. "E:\".
                    // It is used for the checks below and for the Volume lookup.
                    sRestoreDriveLetter = listView_DrivesList.m_ListViewControl.SelectedItems[0].Text.Trim();

                    // Column 4 caches the device ID. When it is empty, GetDriveID is asked for it,
                    // an "\??\" prefix becomes "\\?\", and a trailing backslash is added. The
                    // result is stored back into the row so later steps read it from there.
                    if (string.IsNullOrEmpty(listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[4].Text.Trim()))
                    {
                        string sdisk_id = GetDriveID(listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[0].Text.Trim());
                        sdisk_id = sdisk_id.Replace(@"\??\", @"\\?\") + @"\";
                        listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[4].Text = sdisk_id;
                        if (string.IsNullOrEmpty(listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[4].Text.Trim()))
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_NO_DRIVE_ID"), ELMERAIDRIVE);
                            return;
                        }
                    }

                    // Case-insensitive comparison with the system root, so "c:\" and "C:\" both
                    // block a restore onto the running OS drive.
                    if (sRestoreDriveLetter.ToLowerInvariant() == drvsysdirdrive.ToLowerInvariant())
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_OS_DRIVE_SEL"), ELMERAIDRIVE);
                        listView_DrivesList.Focus();
                        return;
                    }

                    // The first three characters of the image path are its drive root, e.g. "E:\"
                    // for "E:\Img\disk.img". A matching target would overwrite the image while it
                    // is being read, so it is refused.
                    if (sRestoreDriveLetter == imgFilePath.Substring(0, 3))
                    {
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SAME_SRC_RST"), sRestoreDriveLetter[0].ToString()), ELMERAIDRIVE);
                        listView_DrivesList.Focus();
                        return;
                    }
                }
                else if (RestoreHDDTab)
                {
                    string prefix = string.Empty;
                    string isPartitionImage = string.Empty;

                    // DiskType names the partition-table image that sits beside the main image;
                    // IsSinglePartition and SystemImageBackup decide which extra checks apply.
                    objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", "DiskType", ref prefix);
                    objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", "IsSinglePartition", ref isPartitionImage);
                    objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", "SystemImageBackup", ref strImgFileName);

                    // When the image folder is the IBIDDISKIMAGEDATA folder directly under a drive
                    // root (e.g. "E:\" + IBIDDISKIMAGEDATA), the image is treated as an old disk
                    // image and refused.
                    if (imgFilePathNoPrefix[0].ToString() + ":\\" + IBIDDISKIMAGEDATA == imgFilePathNoPrefix.TrimEnd('\\'))
                    {
                        objUtil.Write_Trace("[HDD Restore]: Old disk image trying to restore. Aborting Restore.");
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OLD_IMAGE_SELECTED"), ELMERAIDRIVE);
                        txtDiskImgFilePath.Focus();
                        txtDiskImgFilePath.Clear();
                        return;
                    }
                    else if (!File.Exists(backupIniFile))
                    {
                        objUtil.Write_Trace("[HDD Restore]: Backup.ini was not found. Aborting Restore.");
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_INI_MISSING"), ELMERAIDRIVE);
                        txtDiskImgFilePath.Focus();
                        txtDiskImgFilePath.Clear();
                        return;
                    }
                    else
                    {
                        // The partition-table checks apply only to a non-system image whose
                        // IsSinglePartition is exactly "false" (case-insensitive). An empty or
                        // other value skips them. With DiskType "X", the file "X.img" must exist
                        // beside the image.
                        if (strImgFileName.Trim().ToLower() != "true" && !string.IsNullOrEmpty(isPartitionImage) && isPartitionImage.Trim().ToLowerInvariant() == "false")
                        {
                            if (!string.IsNullOrEmpty(prefix))
                            {
                                if (!File.Exists(imgFilePathNoPrefix + prefix + ".img"))
                                {
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_MBRGPT_FILE_MISSING"));
                                    return;
                                }
                            }
                            else
                            {
                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_DISK_TYPE_MISSING"));
                                return;
                            }

                            string strMBRGPTBackupStatus = string.Empty;
                            // The key is built from the disk type, e.g. "X_BackupStatus" for
                            // DiskType "X". Its value must be "success" for the partition-table
                            // image to be used.
                            objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", prefix + "_BackupStatus", ref strMBRGPTBackupStatus);
                            if (strMBRGPTBackupStatus.ToLowerInvariant() != "success")
                            {
                                MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_INVALID_IMAGE_FAILURE"), imgFilePath), ELMERAIDRIVE);
                                txtDiskImgFilePath.Focus();
                                txtDiskImgFilePath.Clear();
                                return;
                            }
                        }
                    }

                    // The two helpers show their own messages on failure, so this branch just
                    // returns. The size check is given the SystemImageBackup value.
                    if (!IsHardDiskRestoreInputValid())
                    {
                        return;
                    }

                    if (!IsHardDiskRestoreSizeValid(strImgFileName))
                    {
                        return;
                    }

                    // For a hard disk, the selected row's first column takes the place of a drive
                    // letter in later messages and log lines.
                    sRestoreDriveLetter = lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[0].Text;
                }


                string sSize = string.Empty;
                // ImageSize may carry a unit, e.g. "8192 bytes". The text before the last "bytes"
                // is trimmed to give "8192". An empty value falls back to the image file's length.
                // A non-numeric value makes Convert.ToInt64 throw, which the outer catch only
                // traces.
                objUtil.ReadDiskBackupIniFile(imgFilePathNoPrefix, "Backup.ini", "DiskBackup", "ImageSize", ref sSize);
                if (sSize.Contains("bytes"))
                    sSize = sSize.Substring(0, sSize.LastIndexOf("bytes")).Trim();

                if (!string.IsNullOrEmpty(sSize))
                {
                    lImageSize = Convert.ToInt64(sSize);
                }
                else
                {
                    FileInfo FI = new FileInfo(imgFilePath);
                    lImageSize = FI.Length;
                }

                if (RestoreTab) 
                {
                    // The target drive must be ready and at least as large as the image. For
                    // example, a 4 GB drive with a 6 GB image is refused before any confirmation
                    // is asked.
                    Volume dInfo = new Volume(sRestoreDriveLetter);
                    if (!dInfo.IsReady)
                    {
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), sRestoreDriveLetter), ELMERAIDRIVE);
                        return;
                    }
                    else if (dInfo.TotalSize < lImageSize)
                    {
                        MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_LESS_SIZE"), sRestoreDriveLetter[0].ToString()), ELMERAIDRIVE);
                        return;
                    }

                    if (MessageBoxForm.Show("Restoring a drive/system image overwrites all the existing drive contents with the image file. Are you sure you want to proceed?", ELMERAIDRIVE, MessageBoxFormButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }

                if (RestoreHDDTab)
                {
                    // Column 3 of the selected disk row is the disk number. Its volumes are joined
                    // with commas, e.g. ["C:", "D:"] gives "C:,D:".
                    string diskNumber = lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[3].Text;
                    List<string> volsOfSelectedHdd = restoreUtil.GetVolumesOfDisk(diskNumber);

                    string volumeLabelsValue = string.Empty;
                    foreach (string volume in volsOfSelectedHdd)
                    {
                        volumeLabelsValue += volume;
                        volumeLabelsValue += ",";
                    }

                    volumeLabelsValue = volumeLabelsValue.TrimEnd(',');
                    string message = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_HDD_CONFIRMATION"), sRestoreDriveLetter, volumeLabelsValue);

                    if (MessageBoxForm.Show("Restoring a drive/system image overwrites all the existing drive contents with the image file. Are you sure you want to proceed?", ELMERAIDRIVE, MessageBoxFormButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }

                    // Only the hard-disk restore records its operation type and the typed image
                    // path in the INI, and only after the user has confirmed.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageOpType", "RestoreHDDClicked");
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", txtDiskImgFilePath.Text);

                }

                #region Converting a mapped network path to UNC path
                // A path starting with a letter whose volume is a network drive is rewritten to
                // UNC form. For example, "Z:\Img\a.img" with unc "\\srv\share" becomes
                // "\\srv\share\Img\a.img", because Substring(2) keeps "\Img\a.img".
                string drive = imgFilePath[0].ToString();
                // Keeps the path exactly as typed. It travels as the last listed path field of the
                // TCP message, next to the converted imgFilePath.
                string strSourceImgFile = imgFilePath;

                if (char.IsLetter(drive, 0))
                {
                    Volume dInfo = new Volume(drive);
                    if (dInfo.DriveType == DriveType.Network)
                    {
                        string unc = objUtil.LetterToUNCPath(drive);
                        if (string.IsNullOrEmpty(unc.Trim()))
                        {
                            MessageBoxForm.Show("DiskImageRestore: Unable to get the UNC path of the source drive: " + drive);
                            return;
                        }

                        imgFilePath = unc + imgFilePath.Substring(2);
                        objUtil.Write_Trace("DiskImageRestore UNC Path - Old: " + imgFilePath);
                        // The dialog lets the user confirm or change the mapping.
                        // StopServicePolling is forwarded only while it is open, and
                        // DiskImgMapWinShown marks that time. Any result other than OK abandons
                        // the restore.
                        DiskImageMapDetails MapDriveDetails = new DiskImageMapDetails(drive, unc);
                        MapDriveDetails.bDiskImageRestore = true;
                        MapDriveDetails.StopServicePolling += MapDriveDetails_StopServicePolling;
                        DiskImgMapWinShown = true;
                        DialogResult result = MapDriveDetails.ShowDialog();
                        DiskImgMapWinShown = false;
                        MapDriveDetails.StopServicePolling -= MapDriveDetails_StopServicePolling;
                        if (result != DialogResult.OK)
                            return;
                        // When the dialog returns a different UNC, only the old prefix is
                        // replaced. For example, "\\srv\share\Img\a.img" becomes
                        // "\\srv2\share\Img\a.img" for UNCPath "\\srv2\share".
                        if (!string.IsNullOrEmpty(MapDriveDetails.UNCPath) && MapDriveDetails.UNCPath != unc)
                        {
                            imgFilePath = imgFilePath.Replace(unc, MapDriveDetails.UNCPath);
                        }
                        objUtil.Write_Trace("DiskImageRestore UNC Path: After update: " + imgFilePath);
                    }
                }
                #endregion


                #region Added For Deleting Restore status file & creating network connections
                // This checks the text box, not imgFilePath, so only a UNC path typed directly
                // enters here. A mapped letter converted above does not.
                if (txtDiskImgFilePath.Text.Trim().StartsWith(@"\"))
                {
                    // The UI switches to the progress view and disables controls before the wait,
                    // so nothing can be changed while the net-use reply is pending.
                    btnResore.Enabled = false;
                    pnlProgress.Visible = true;
                    pnlDestinationDrive.Visible = pnlBackupOptions1.Visible = false;
                    lblDiskImgBkpProg.Text = "Image restore in progress...";
                    lblBkpProgressPerc_BkpCtrl.Text = string.Empty;
                    lblDiskImgBkpProg.Show();
                    lblDiskImgBkpProg.BringToFront();

                    EnableDisableCtrls(false);
                    Application.DoEvents();

                    // The flag is reset before the handler is subscribed, so a reply from an
                    // earlier request cannot end this wait at once.
                    bNetUseRespReceived = false;

                    TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;

                    objUtil.Write_Trace("Deleting the NetUseCommandStatus file.");
                    // Removes NetUseCommandStatus.txt and MapTrmn.txt, which may be left from
                    // earlier runs, before the request is sent.
                    Util.DeleteFileEx(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName +"\\"+ "NetUseCommandStatus.txt");
                    Util.DeleteFileEx(objUtil.APPDATA_PATH + IBCOMMON + "\\" + "MapTrmn.txt");
                    objUtil.Write_Trace("sending NetUseCommand TCP message.");
                    // The request carries the static UNC, user name and password kept on
                    // DiskImageControl. StopServicePolling is then raised with status "1".
                    TCPClientWrapper.Instance.SendMessage(new NetUseCommand(string.Empty, DiskImageControl.sUserEnteredUNC, DiskImageControl.strUsername, DiskImageControl.strPassword));
                    if (StopServicePolling != null)
                        StopServicePolling(this, new Util.StatusEventArgs("1"));

                    // Waits for the service's net-use reply by polling every 500 ms and pumping
                    // messages so the UI stays alive. Without a reply within two minutes the
                    // restore goes on as after a failed one.
                    DateTime netUseDeadline = DateTime.Now.AddMinutes(2);
                    do
                    {
                        System.Threading.Thread.Sleep(500);
                        Application.DoEvents();

                    } while (!bNetUseRespReceived && DateTime.Now < netUseDeadline);

                    // The handler is removed after the loop, whether a reply came or the two
                    // minutes ran out.
                    TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;

                    objUtil.Write_Trace("DiskImageControl.btnResore_Click:  strSourceImgFile = " + imgFilePath);
                    objUtil.Write_Trace("DiskImageControl.btnResore_Click: strNewUNC = " + strNewUNC);
                    // When the reply gave a new UNC and the path still uses the UNC the user
                    // entered, only the server part is swapped. For example,
                    // "\\host\share\Img\a.img" with strNewUNC "\\newhost\share" gives
                    // tempUNCString "\share\Img\a.img" and tempNewUNCString "newhost", so the
                    // result is "\\newhost\share\Img\a.img".
                    if (!string.IsNullOrEmpty(strNewUNC) && imgFilePath.StartsWith(DiskImageControl.sUserEnteredUNC) && !imgFilePath.StartsWith(strNewUNC))
                    {
                        //Entered UNC is not like \\192.168.0.3\public\ then find the share name and calculate the Folder name accordingly... 
                        string tempUNCString = imgFilePath.Trim(new char[] { '\\' });

                        if (tempUNCString.Contains('\\'))
                            tempUNCString = tempUNCString.Substring(tempUNCString.IndexOf('\\'));

                        string tempNewUNCString = strNewUNC.Trim(new char[] { '\\' });

                        if (tempNewUNCString.Contains('\\'))
                            tempNewUNCString = tempNewUNCString.Substring(0, tempNewUNCString.IndexOf('\\'));

                        imgFilePath = @"\\" + tempNewUNCString + tempUNCString;
                    }
                    objUtil.Write_Trace("DiskImageControl.btnResore_Click : DiskImageRestore for path starting with \\ - UNC path after update : " + imgFilePath);
 
                }
                #endregion


                if (RestoreTab)
                {
                    string sz = Convert.ToString(lImageSize);

                    // The cached device ID has "?" replaced by "." and the trailing backslash
                    // removed, so "\\?\X\" becomes "\\.\X" for the of= argument.
                    sHDD_Device = listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[4].Text.Replace(@"?", ".").TrimEnd(new char[] { '\\' });

                    // count is the image size in bytes and bs is fixed at 4096. For an 8192-byte
                    // image the line ends "bs=4096 count=8192". The input path is quoted because
                    // it may contain spaces.
                    sArguments = @"if=""" + imgFilePath + @""" iflag=coe of=" + sHDD_Device + " oflag=coe bs=4096 count=" + sz;

                    objUtil.Write_Trace("Disk Image Restore Cmdline : " + sArguments);
                }

                objUtil.Write_Trace("Started Disk Image Restore to '" + (RestoreTab ? sRestoreDriveLetter: sRestoreDriveLetter));

                // Removes Disk_trace.txt and sch_term_diskimg.txt from an earlier run before the
                // new restore starts.
                if (File.Exists(GlobalOp.sAppPath + IBCOMMON + "\\" + "Disk_trace.txt"))
                {
                    Util.DeleteFileEx(GlobalOp.sAppPath + IBCOMMON + "\\" + "Disk_trace.txt");
                }

                if (System.IO.File.Exists(GlobalOp.sLogPath + "sch_term_diskimg.txt"))
                {
                    System.IO.File.Delete(GlobalOp.sLogPath + "sch_term_diskimg.txt");
                }

                EnableDisableCtrls(false);

                startTime = DateTime.Now.ToLocalTime();

                // A header line goes into the user's restore session log, followed by one start
                // line that depends on the tab.
                objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", sSessionlog), "[HEADER:]", 0);


                if (RestoreTab)
                {
                    objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", sSessionlog), "Started Disk Image Restore to '" + sRestoreDriveLetter + "' drive with disk Id = " + sHDD_Device, 0);
                }
                else if (RestoreHDDTab)
                {
                    // A system image (SystemImageBackup "true") is logged as a disk image restore,
                    // and anything else as a hard disk restore.
                    if (strImgFileName.Trim().ToLower() == "true")
                    {
                        objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", sSessionlog), "Started Disk Image Restore to '" + sRestoreDriveLetter + "'", 0);    
                    }
                    else
                    {
                        objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", sSessionlog), "Started Hard Disk Restore to '" + sRestoreDriveLetter + "'", 0);
                    }
                }

                // The backup executable's full path is quoted, so a start-up folder with spaces
                // stays a single field.
                string path = @"""" + Application.StartupPath + "\\" + IBID_DISKIMAGEBACKUPEXE + @"""";

                string operation = string.Empty;
                string strTCPMessage = string.Empty;
                if (RestoreTab)
                {
                    // The drive-restore message has seven lines: operation, executable, dd-style
                    // arguments, converted image path, drive letter, device ID and the path as
                    // typed.
                    operation = "DiskRestore";
                    opTypeActive = OpType.DISK_RESTORE;
                    strTCPMessage = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}", 
                    operation, path, sArguments, imgFilePath, sRestoreDriveLetter, sHDD_Device, strSourceImgFile); 
                }
                else if (RestoreHDDTab)
                {
                    string prefix = string.Empty;
                    string selectedDiskLabel = string.Empty;

                    // DiskType is read again, here through ReadUserProfile, for the prefix field
                    // of the message.
                    objUtil.ReadUserProfile(imgFilePathNoPrefix + @"\", "Backup.ini", "DiskBackup", "DiskType", ref prefix);
                    
                    operation = "DiskRestoreHDD";
                    opTypeActive = OpType.DISK_RESTORE_HDD;

                    if (strImgFileName.Trim().ToLower() == "true")
                    {
                        selectedDiskLabel = lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[1].Text.ToString().Trim();
                    }

                    // The hard-disk message has nine lines: operation, executable, an empty
                    // argument line, converted image path, disk number from column 3, DiskType,
                    // the path as typed, the SystemImageBackup value, and the disk label from
                    // column 1 (left empty when the image is not a system image).
                    strTCPMessage = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n{7}\r\n{8}", 
                        operation, path, string.Empty, imgFilePath, lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[3].Text, prefix, strSourceImgFile,strImgFileName,selectedDiskLabel);
                    
                }

                objUtil.Write_Trace("[Disk Image]: Sent TCP message from client.");
                // The command goes out as an ApplicationCommand from "MAINUI" with this process's
                // ID. The method returns right after sending, and the restore itself runs on the
                // receiving side.
                TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.DiskImage, strTCPMessage, System.Diagnostics.Process.GetCurrentProcess().Id));
            }
            catch (Exception eX)
            {
                objUtil.Write_Trace("Error in DiskImageControl.btnResore_Click: " + eX.ToString());
            }
        }

        

        /// <summary>
        /// Writes a credential line for strSelectedPath as the first entry of MapIMDet.txt with
        /// currentuse="1". The user name and password come from the static NetworkPathForBrowser.vs
        /// list, from the file when that list is empty, or from a credentials dialog.
        /// </summary>
        private void SaveMapDriveDetails(string server, string strSelectedPath)
        {

            string selectedUserName = string.Empty;
            string encryptedPwd = string.Empty;
            string type = "*";
            string fileName = string.Empty;
            string fileContent = string.Empty;
            string details = string.Empty;
            objUtil.Write_Trace("Saving Map Drive Details");

            try
            {
                // The in-memory list is filled from the file only when it is empty. Only entries
                // whose drive is "\\" or "*" are taken, reduced to their server part:
                // "\\srv\share\dir" becomes "\\srv". Passwords are decrypted. A server goes into
                // validatedServers once, but a vs entry is added for every matching line.
                if (NetworkPathForBrowser.vs.Count == 0)
                {
                    string userName = string.Empty;
                    string password = string.Empty;

                    fileName = objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\MapIMDet.txt";
                    if (File.Exists(fileName))
                        objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\", "MapIMDet.txt", ref fileContent);

                    string[] locationArray0 = fileContent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string currloc in locationArray0)
                    {
                        if (currloc.Contains("drive"))
                        {
                            // Each line is parsed on its own as one XML element. Read moves the
                            // reader onto that element so GetAttribute can see its attributes.
                            XmlReader theDoc = XmlReader.Create(new StringReader(currloc));
                            theDoc.Read();

                            if (theDoc.GetAttribute("drive").Trim() == @"\\" || theDoc.GetAttribute("drive").Trim() == @"*")
                            {
                                string unc = theDoc.GetAttribute("unc").Trim();
                                unc = unc.Substring(2);
                                unc = unc.Substring(0, unc.IndexOf(@"\"));
                                unc = @"\\" + unc;

                                userName = theDoc.GetAttribute("username").Trim();
                                password = theDoc.GetAttribute("password").Trim();
                                password = Util.DecryptPwd(password);

                                if (!NetworkPathForBrowser.validatedServers.Contains(unc))
                                {
                                    NetworkPathForBrowser.validatedServers.Add(unc);
                                }

                                NetworkPathForBrowser.validatedServersStruct values = new NetworkPathForBrowser.validatedServersStruct(unc, userName, password, "Network");
                                NetworkPathForBrowser.vs.Add(values);
                            }
                        }
                    }
                }

                foreach (NetworkPathForBrowser.validatedServersStruct vs in NetworkPathForBrowser.vs)
                {
                    // For "Network" entries the server argument is replaced by the server part of
                    // strSelectedPath. For example, "\\srv\share\Img" gives "\\srv".
                    if (vs.drive == "Network")
                    {
                        server = strSelectedPath.Substring(2);
                        server = server.Substring(0, server.IndexOf('\\'));
                        server = @"\\" + server;
                    }

                    // The first entry whose UNC equals the server supplies the user name and the
                    // password, which is converted with xmlCharConversion and then encrypted
                    // again. An "IP" entry sets the line's drive type to "\\"; otherwise it stays
                    // "*".
                    if (vs.UNC == server)
                    {
                        selectedUserName = vs.userName;

                        encryptedPwd = Util.xmlCharConversion(vs.password, false);
                        encryptedPwd = Util.EncryptPwd(encryptedPwd);

                        if (vs.drive == "IP")
                        {
                            type = @"\\";
                        }

                        break;
                    }
                    else
                    {
                        // With no exact match, only the server parts are compared. "\\srv\a" and
                        // "\\srv\b" both reduce to "\\srv" and so match.
                        string servFrmUs = server.Substring(2);
                        if (servFrmUs.Contains(@"\"))
                            servFrmUs = servFrmUs.Substring(0, servFrmUs.IndexOf(@"\"));
                        servFrmUs = @"\\" + servFrmUs;


                        string servFrmVS = vs.UNC.Substring(2);
                        if (servFrmVS.Contains(@"\"))
                            servFrmVS = servFrmVS.Substring(0, servFrmVS.IndexOf(@"\"));
                        servFrmVS = @"\\" + servFrmVS;

                        if (servFrmVS == servFrmUs)
                        {
                            selectedUserName = vs.userName;

                            encryptedPwd = Util.xmlCharConversion(vs.password, false);
                            encryptedPwd = Util.EncryptPwd(encryptedPwd);

                            if (vs.drive == "IP")
                            {
                                type = @"\\";
                            }

                            break;
                        }
                    }
                }

                // When no entry supplied both a name and a password, a credentials dialog asks for
                // them. On OK, SaveMapDetails stores this control's serverName, strUsername and
                // strPassword members, while the line built below uses the dialog's static values.
                // On cancel, both fields stay empty.
                if (string.IsNullOrEmpty(selectedUserName) || string.IsNullOrEmpty(encryptedPwd))
                {
                    CredentialsForNetworkPath credentails = new CredentialsForNetworkPath(server);
                    if (credentails.ShowDialog() == DialogResult.OK)
                    {
                        SaveMapDetails(serverName, strUsername, strPassword, "Network");
                        NetworkPathForBrowser.validatedServers.Add(serverName);

                        selectedUserName = CredentialsForNetworkPath.strUsername;

                        encryptedPwd = CredentialsForNetworkPath.strPassword;
                        encryptedPwd = Util.EncryptPwd(encryptedPwd);

                        NetworkPathForBrowser.validatedServersStruct newVS = new NetworkPathForBrowser.validatedServersStruct(serverName, selectedUserName, CredentialsForNetworkPath.strPassword, "Network");
                        NetworkPathForBrowser.vs.Add(newVS);
                    }
                }

                // This new line, marked currentuse="1", becomes the first line of the rewritten
                // file.
                details = ("<item drive=\"" + type + "\" " +
                              "unc=\"" + strSelectedPath + "\" " +
                              "username=\"" + selectedUserName + "\" " +
                              "password=\"" + encryptedPwd + "\" " +
                              "currentuse=\"1\"/>");


                // The file is read again and deleted, then rewritten from details alone.
                // WriteFile_Append on the now missing file therefore produces the full new
                // content.
                fileName = objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\MapIMDet.txt";
                if (File.Exists(fileName))
                {
                    objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\", "MapIMDet.txt", ref fileContent);
                    Util.DeleteFileEx(fileName);
                }
                string[] locationArray = fileContent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string currloc in locationArray)
                {
                    if (currloc.Contains("drive"))
                    {
                        XmlReader theDoc = XmlReader.Create(new StringReader(currloc));
                        theDoc.Read();

                        // Old entries are kept unless their unc equals strSelectedPath or is
                        // contained in it. For example, "\\srv\share" is dropped when saving
                        // "\\srv\share\Img". Kept entries are rebuilt with currentuse="0".
                        if (theDoc.GetAttribute("unc").Trim() != strSelectedPath && !strSelectedPath.Contains(theDoc.GetAttribute("unc")))
                        {
                            string strcontent = ("<item drive=\"" + theDoc.GetAttribute("drive").Trim() + "\" " +
                              "unc=\"" + theDoc.GetAttribute("unc").Trim() + "\" " +
                              "username=\"" + theDoc.GetAttribute("username").Trim() + "\" " +
                              "password=\"" + theDoc.GetAttribute("password").Trim() + "\" " +
                              "currentuse=\"0\"/>");
                            details = details + Environment.NewLine + strcontent;
                        }
                    }
                }
                // Written in Unicode (UTF-16), with the new entry first and the kept entries after
                // it.
                objUtil.WriteFile_Append(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\", "MapIMDet.txt", details, System.Text.Encoding.Unicode);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Stores one server credential as a drive="*" line, placed first with currentuse="1" and
        /// an encrypted password. The rest of MapIMDet.txt is rewritten after it. Exceptions are
        /// swallowed without a trace entry.
        /// </summary>
        private void SaveMapDetails(string serverName, string strUsername, string strPassword, string driveType)
        {
            objUtil.Write_Trace("Saving Map Drive Details");
            string fileName = string.Empty;
            string details = string.Empty;
            string encryptedPwd = string.Empty;
            string strcontent = string.Empty;
            string fileContent = string.Empty;
            // The current user's folder name is looked up once and reused for both the read path
            // and the write path.
            string uName = Util.CurrentUser(objUtil.APPDATA_PATH);
            try
            {
                encryptedPwd = Util.EncryptPwd(strPassword);

                // Ampersands and apostrophes in the name, server or encrypted password are
                // escaped, so each line can later be parsed as one XML element.
                string strcontent1 = "<item drive=\"*\" " +
                              "unc=\"" + serverName + "\" " +
                              "username=\"" + strUsername + "\" " +
                              "password=\"" + encryptedPwd + "\" " +
                              "currentuse=\"1\"/>";
                //Replacing & with &amp; for XML Characters
                strcontent1 = strcontent1.Replace("&", "&amp;");
                //Replacing ' with &apos; for XML Characters
                strcontent1 = strcontent1.Replace("'", "&apos;");
                details = strcontent1;


                fileName = objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + uName + "\\MapIMDet.txt";
                // The old content is kept in memory before the file is deleted. Everything is then
                // written back through WriteFile_Append with the new line first.
                if (File.Exists(fileName))
                {
                    objUtil.Write_Trace("DiskImageControl.SaveMapDetails: Deleting file: " + fileName);
                    
                    objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + uName + "\\", "MapIMDet.txt", ref fileContent);
                    
                    Util.DeleteFileEx(fileName);
                }
                string[] locationArray = fileContent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string currloc in locationArray)
                {
                    if (currloc.Contains("drive"))
                    {
                        XmlReader theDoc = XmlReader.Create(new StringReader(currloc));
                        theDoc.Read();
                        // Lines whose drive is not "*" are copied unchanged. A "*" line for the
                        // same server is dropped, so after saving, exactly one "*" entry exists
                        // for it: the new one.
                        if (theDoc.GetAttribute("drive").Trim() != "*")
                        {
                            details = details + Environment.NewLine + currloc;
                        }
                        else
                        {
                            if (theDoc.GetAttribute("unc").Trim() != serverName)
                            {
                                // GetAttribute returns unescaped text, so & and ' are escaped
                                // again when the line is rebuilt. The rebuilt line gets
                                // currentuse="0".
                                strcontent = ("<item drive=\"" + theDoc.GetAttribute("drive").Trim() + "\" " +
                                  "unc=\"" + theDoc.GetAttribute("unc").Trim() + "\" " +
                                  "username=\"" + theDoc.GetAttribute("username").Trim() + "\" " +
                                  "password=\"" + theDoc.GetAttribute("password").Trim() + "\" " +
                                  "currentuse=\"0\"/>");
                                //Replacing & with &amp; for XML Characters
                                strcontent = strcontent.Replace("&", "&amp;");
                                //Replacing ' with &apos; for XML Characters
                                strcontent = strcontent.Replace("'", "&apos;");
                                details = details + Environment.NewLine + strcontent;
                            }
                        }
                    }
                }

                // Writes the rebuilt list in Unicode (UTF-16), with the new entry first.
                objUtil.WriteFile_Append(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + uName + "\\", "MapIMDet.txt", details, System.Text.Encoding.Unicode);
                objUtil.Write_Trace("DiskImageBackup.SaveMapDetails: Details saved to file " + fileName);

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Forwards the map dialog's StopServicePolling to this control's own subscribers with the
        /// same arguments. It is hooked only while that dialog is shown.
        /// </summary>
        private void MapDriveDetails_StopServicePolling(object sender, Util.StatusEventArgs e)
        {
            if (StopServicePolling != null)
                StopServicePolling(this, e);
        }
        #endregion DiskImageBackup Methods
    }
}
#endregion NAMESPACE
