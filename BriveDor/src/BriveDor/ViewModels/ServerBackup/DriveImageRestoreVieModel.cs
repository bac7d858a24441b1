/*
 * Drives the two disk-image restore tabs, picked by selectedTabIndex: tab 3 writes a drive image
 * onto a listed drive and tab 4 writes a hard-disk or system image onto a listed physical disk.
 * The user picks an .img file through a tree-view dialog, ValidateAndUpdateSelectedPath checks
 * where it sits and stores it in SelectedImageFile, and RestoreNowCommandExecute then reads
 * Backup.ini beside the image, checks the destination and its size, and sends one CRLF-separated
 * ExecuteCommands message over TCP. Progress and completion come back as TCP events that update
 * the shared progress view model, and OnRestoreCompleted picks a result message from
 * Backup.ini-style status files. A cancel request is written as "3" into termination files. The
 * constructor must run its login step first, since it creates restoreUtil and model, which the
 * loaders and validators use.
 */
using BriveDor.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GarviNix.TCP;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views;
using GarviNix.AppResource;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveDor.DiskImageBackup;
using static BriveDor.DiskImageBackup.RestoreUtil;
using static IDUserControlLib.ViewModels.Utility.LocalizationUtility;
using System.Reflection;
using BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup;
using BriveDor.ViewModels.Restore;
using Client.Utility;
using ApplicationCommands = GarviNix.TCP.ApplicationCommands;
using Volume = Backup.Controls.DiskImageControl.Volume;

namespace BriveDor.ViewModels.ServerBackup
{
    /// <summary>
    /// View model for both restore tabs; the tab index passed to the constructor decides which
    /// list, checks and TCP message format each method uses.
    /// </summary>
    public class DriveImageRestoreVieModel : DiskCloneTabViewModelBase
    {

        #region Private Members
        /// <summary>
        /// Filled by GetSelectedPath from the tree-view dialog's mapped-drive path and credentials,
        /// and sent in a NetUseCommand when the chosen image path begins with a backslash.
        /// </summary>
        string UNCUsername, UNCpassword, UNCpath;
        /// <summary>
        /// Index into DriveImageItemSource for tab 3; LoadInitalizations sets it to 0 when that
        /// list has any entries.
        /// </summary>
        int selectedRow;
        /// <summary>
        /// Index into SystemImageItemSource for tab 4; it picks the destination disk's name, index,
        /// size and device id.
        /// </summary>
        int selectedSyatemImageRestoreRow;
        /// <summary>
        /// Set true when a restore is sent; OnRestoreCompleted shows summary messages only while it
        /// is true, and resets it to false only after a RestoreHDD result.
        /// </summary>
        bool DisplayBackupSummary;
        bool isProgressGridVisible;
        /// <summary>
        /// Set from Backup.ini's BitLockerEnabled key; nothing in this class sets it back to false.
        /// On a drive-image result whose volume is not ready, true selects the success message over
        /// the terminated one.
        /// </summary>
        bool isBitlockedRestore = false;
        /// <summary>
        /// Backing store of DriveImageItemSource.
        /// </summary>
        private IEnumerable<BriveDorModels.DiskImage.DiskImgListViewDetails> myVar;
        /// <summary>
        /// The image picker dialog last opened by GetSelectedPath; its network path and credentials
        /// are read after it closes.
        /// </summary>
        private TreeViewWindow treeViewWindow;
        private IEnumerable<BriveDorModels.DiskImage.SystemImgListViewDetails> systemImageItemSource;
        private string selectedImageFile;
        private RelayCommand restoreNowCommand;
        private RelayCommand goToRestoreMediaBuilderCommand;
        private RelayCommand goToRestoreCommand;
        private RelayCommand refreshRestoreDriveImageListView;
        private RelayCommand refreshRestoreSystemImageListView;
        private RelayCommand browseSystemImageFileCommand;
        private RelayCommand browseDriveImageFileCommand;
        /// <summary>
        /// Created in Instance_LoginStatusReceived from the current user and profile; supplies disk
        /// lists, volumes of a disk, partition indexes and removable-disk checks.
        /// </summary>
        private RestoreUtil restoreUtil;
        /// <summary>
        /// Records which restore kind was last sent: DiskRestore for tab 3 and DiskRestoreHDD for
        /// tab 4.
        /// </summary>
        public OpType opTypeActive = OpType.LiveUpdate;
        /// <summary>
        /// Folder names loaded from resources in the constructor; ValidateAndUpdateSelectedPath
        /// compares image folders against them, and IBIDDISKIMAGEDATA also marks images sitting
        /// directly under a drive root.
        /// </summary>
        private string IBIDSYSTEMIMAGEDATA = string.Empty;
        private string IBIDDISKIMAGEDATA = string.Empty;
        /// <summary>
        /// File name of the restore executable; RestoreNowCommandExecute quotes it together with
        /// the application startup path to form the command.
        /// </summary>
        private string IBID_DISKIMAGEBACKUPEXE = string.Empty;
        #endregion

        #region Events

        /// <summary>
        /// Built in the constructor; its parameter is a help-topic string passed to
        /// onHelpDriveCloneCommandExecute.
        /// </summary>
        public RelayCommand onHelpDriveCloneCommand { get; set; }
        /// <summary>
        /// A handler gets the mapped drive letter holding the image and the UNC path behind it;
        /// returning false stops the restore before anything is sent.
        /// </summary>
        public delegate bool NetworkDriveDetailsSeleted(string sDriveLetter, string sUNCPat);
        public event NetworkDriveDetailsSeleted NetworkDriveDetailsSeletedRaise = null;
        #region Raise Events
        #endregion
        #endregion

        #region Public Members
        /// <summary>
        /// Destination drives for tab 3, rebuilt from model.GetDriveImageDetails on load and on
        /// refresh; the setter raises change notification so the bound list redraws.
        /// </summary>
        public IEnumerable<BriveDorModels.DiskImage.DiskImgListViewDetails> DriveImageItemSource
        {
            get => myVar;
            set
            {
                myVar = value;
                RaisePropertyChanged("DriveImageItemSource");
            }
        }
        /// <summary>
        /// Destination disks for tab 4, rebuilt by FillHDDBackupListView; set to an empty sequence
        /// first so it is not left holding an old list.
        /// </summary>
        public IEnumerable<BriveDorModels.DiskImage.SystemImgListViewDetails> SystemImageItemSource
        {
            get => systemImageItemSource;
            set
            {
                systemImageItemSource = value;
                RaisePropertyChanged("SystemImageItemSource");
            }
        }
        /// <summary>
        /// Full path of the chosen image file; an empty string means no image is chosen. Progress
        /// messages also overwrite it with the path saved to the profile when a tab 4 restore
        /// started.
        /// </summary>
        public string SelectedImageFile
        {
            get => selectedImageFile; set
            {
                selectedImageFile = value;
                RaisePropertyChanged("SelectedImageFile");
            }
        }
        /// <summary>
        /// Each command property creates its RelayCommand on first read and keeps it; the setter
        /// can replace it.
        /// </summary>
        public RelayCommand RestoreNowCommand
        {
            get
            {
                if (restoreNowCommand == null)
                {
                    restoreNowCommand = new RelayCommand(RestoreNowCommandExecute);
                }
                return restoreNowCommand;
            }
            set
            {
                restoreNowCommand = value;
            }
        }
        public RelayCommand GoToRestoreMediaBuilderCommand
        {
            get
            {
                if (goToRestoreMediaBuilderCommand == null)
                {
                    goToRestoreMediaBuilderCommand = new RelayCommand(GoToRestoreMediaBuilderCommandExecute);
                }
                return goToRestoreMediaBuilderCommand;
            }
            set
            {
                goToRestoreMediaBuilderCommand = value;
            }
        }
        public RelayCommand GoToRestoreCommand
        {
            get
            {
                if (goToRestoreCommand == null)
                {
                    goToRestoreCommand = new RelayCommand(GoToRestoreCommandExecute);
                }
                return goToRestoreCommand;
            }
            set
            {
                goToRestoreCommand = value;
            }
        }
        public RelayCommand RefreshRestoreDriveImageListView
        {
            get
            {
                if (refreshRestoreDriveImageListView == null)
                {
                    refreshRestoreDriveImageListView = new RelayCommand(RefreshRestoreDriveImageListViewExecute);
                }
                return refreshRestoreDriveImageListView;
            }
            set
            {
                refreshRestoreDriveImageListView = value;
            }
        }
        public RelayCommand RefreshRestoreSystemImageListView
        {
            get
            {
                if (refreshRestoreSystemImageListView == null)
                {
                    refreshRestoreSystemImageListView = new RelayCommand(RefreshRestoreSystemImageListViewExecute);
                }
                return refreshRestoreSystemImageListView;
            }
            set
            {
                refreshRestoreSystemImageListView = value;
            }
        }
        public RelayCommand BrowseSystemImageFileCommand
        {
            get
            {
                if (browseSystemImageFileCommand == null)
                {
                    browseSystemImageFileCommand = new RelayCommand(BrowseSystemImageFileCommandExecute);
                }
                return browseSystemImageFileCommand;
            }
            set
            {
                browseSystemImageFileCommand = value;
            }
        }
        public RelayCommand BrowseDriveImageFileCommand
        {
            get
            {
                if (browseDriveImageFileCommand == null)
                {
                    browseDriveImageFileCommand = new RelayCommand(BrowseDriveImageFileCommandExecute);
                }
                return browseDriveImageFileCommand;
            }
            set
            {
                browseDriveImageFileCommand = value;
            }
        }
        /// <summary>
        /// Lower-case alias of DisplayBackupSummary without change notification.
        /// </summary>
        public bool displayBackupSummary { get => DisplayBackupSummary; set => DisplayBackupSummary = value; }
        public int SelectedRow
        {
            get => selectedRow; set
            {
                selectedRow = value;
                RaisePropertyChanged("SelectedRow");
            }
        }
        public int SelectedSyatemImageRestoreRow
        {
            get => selectedSyatemImageRestoreRow; set
            {
                selectedSyatemImageRestoreRow = value;
                RaisePropertyChanged("SelectedSyatemImageRestoreRow");
            }
        }

        /// <summary>
        /// Besides its own flag, it mirrors the value into CCBackupViewModel's progress flag and
        /// resets the shared RestoreProgressValue: 0 when shown and -1 when hidden. It is set true
        /// when a restore is sent and on every progress message, and false on completion.
        /// </summary>
        public bool IsProgressGridVisible
        {
            get => isProgressGridVisible; set
            {
                isProgressGridVisible = value;
                CCBackupViewModel.Instance.IsDiskCloneProgressVisible = value;

                if (isProgressGridVisible)
                {
                    ViewModelServices.ViewModelService.Instance.RestoreProgressValue = 0;
                }
                else
                {
                    ViewModelServices.ViewModelService.Instance.RestoreProgressValue = -1;
                }
                RaisePropertyChanged("IsProgressGridVisible");
            }
        }
        /// <summary>
        /// Cleared before a NetUseCommand is sent and set true by
        /// Instance_AdvanceBackupCommandMessageReceived when a NetUse reply arrives; the wait loop
        /// in RestoreNowCommandExecute ends on it.
        /// </summary>
        public bool bNetUseRespReceived { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the help page for the two known topic strings and ignores any other topic; a
        /// non-string parameter makes the cast throw, and the empty catch swallows it.
        /// </summary>
        private void onHelpDriveCloneCommandExecute(object o)
        {
            try
            {
                string helpTopic = (string)o;
                if (helpTopic == "DiskImageRestore")
                {
                    Util.OpenHelpUrl("https://www.vendor.example/help/windows-help/os_and_system_image_restore");
                }
                else if (helpTopic == "RestoreDriveImage")
                {
                    Util.OpenHelpUrl("https://www.vendor.example/help/windows-help/restore8");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takes the root of the system directory and drops its trailing backslash, e.g.
        /// "C:\Windows\system32" gives "C:\" and then "C:". Any exception gives "".
        /// </summary>
        private string GetOSDrive()
        {
            try
            {
                return Path.GetPathRoot(Environment.SystemDirectory).TrimEnd('\\');
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Treats an image as an OS image when its lower-cased path contains "diskimage[&lt;os
        /// letter&gt;]" or one of three keywords. With OS drive "C:" the letter becomes "C" and the
        /// pattern "diskimage[c]", so "E:\X\DiskImage[C]\a.img" matches while
        /// "E:\X\DiskImage[D]\a.img" does not. Errors give false.
        /// </summary>
        private bool IsOsImageFile(string imageFilePath)
        {
            try
            {
                string osDrive = GetOSDrive().TrimEnd(':').ToUpperInvariant();
                string imgPathLower = imageFilePath.ToLowerInvariant();
                string diskImagePrefix = $"diskimage[{osDrive.ToLowerInvariant()}]";
                return imgPathLower.Contains(diskImagePrefix) ||
                       imgPathLower.Contains("osimage") ||
                       imgPathLower.Contains("systemimage") ||
                       imgPathLower.Contains("windowsimage");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the path starts with the root name of any network drive, ignoring
        /// case, e.g. "z:\dir\a.img" against a network drive "Z:\". A failure while listing drives
        /// gives false.
        /// </summary>
        private bool IsMappedDrive(string path)
        {
            try
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.DriveType == DriveType.Network && path.StartsWith(drive.Name, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the whole restore start: it checks the image and Backup.ini, validates the
        /// destination for the active tab, works out the byte count, asks for overwrite
        /// confirmation, maps a network drive to UNC form if needed, and sends the TCP command.
        /// Each failed check shows a message and returns before anything is sent, and any exception
        /// is only traced. Steps that run before the tab checks, such as the ImageSize read, apply
        /// to both tabs.
        /// </summary>
        private void RestoreNowCommandExecute(object obj)
        {

            try
            {
                long MaxSize = 0, bytesToRestore = 0;
                string Cmdline = string.Empty, destinationDrive = string.Empty;
                // A local copy; it may be rewritten to UNC form below, while SelectedImageFile
                // keeps the path the user picked.
                string imageFile = SelectedImageFile;
                string sDestinationDriveLetter = Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar).Trim(); // off Windows (no system folder): the root
                string SystemBackedupImage = string.Empty;
                // An empty selection gets a different warning on the hard-disk tab than on the
                // drive tab.
                if (string.IsNullOrEmpty(imageFile))
                {
                    if (selectedTabIndex == 4)//hard disk restore
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_RST_SEL_IMG"), PopupType.Warning, WindowType.Notify, false);
                    }
                    else
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_SELECT_DISKIMAGE_REST"), PopupType.Warning, WindowType.Notify, false);
                    }
                    return;
                }

                // The folder part including its trailing backslash, e.g. "E:\A\B\img.img" gives
                // "E:\A\B\"; a path with no backslash gives "".
                string sourceImagePath = imageFile.Substring(0, imageFile.LastIndexOf('\\') + 1);
                if (!File.Exists(imageFile))
                {
                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_FILE_NOTFOUND"), PopupType.Warning, WindowType.Notify, false);
                    return;
                }

                // Backup.ini in the image's folder supplies the BitLocker flag and backup status;
                // when it is missing this block is skipped, and tab 4 stops at its own Backup.ini
                // check further down.
                string backIni = $"{sourceImagePath}Backup.ini";
                if (File.Exists(backIni))
                {
                    string BitLockerEnabled = string.Empty;
                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "BitLockerEnabled", ref BitLockerEnabled);
                    if (BitLockerEnabled.ToLowerInvariant() == "isenabled")
                    {
                        isBitlockedRestore = true;
                    }
                    string Backupstatus = string.Empty;
                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "BackupStatus", ref Backupstatus);
                    // When the status is not "success", tab 4 refuses outright, while tab 3 asks
                    // yes/no and goes on only on yes; either refusal clears the selection.
                    if (Backupstatus.ToLowerInvariant() != "success")
                    {
                        if (selectedTabIndex == 4)
                        {
                            BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("MSG_INVALID_IMAGE_FILE"), imageFile), PopupType.Warning, WindowType.Notify, false);
                            SelectedImageFile = "";
                            return;
                        }
                        else
                        {
                            if (!BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("DISKIMG_INVALID_IMG_FILE"), imageFile), PopupType.YesNo, WindowType.Notify, false))
                            {
                                SelectedImageFile = "";
                                return;
                            }

                        }
                    }
                }
                // Tab 3 checks: the destination is the list row at SelectedRow, and it needs a
                // disk id, must not be the OS drive or the image's own drive, and may not be
                // removable when the image is an OS image.
                if (selectedTabIndex == 3) //drive image
                {
                    var drives = DriveImageItemSource.ToList();
                    BriveDorModels.DiskImage.DiskImgListViewDetails selectedDstDrive = drives[SelectedRow];
                    destinationDrive = selectedDstDrive.Name.Trim();

                    if (selectedDstDrive == null)
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_SEL_DST_DRIVE"), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }

                    // An empty DiskId is resolved through model.GetDriveID and stored on the list
                    // item, so later code reads it from the row. For example "\??\X" becomes
                    // "\\?\X\" here.
                    destinationDrive = selectedDstDrive.Name.Trim();
                    if (String.IsNullOrEmpty(selectedDstDrive.DiskId.Trim()))
                    {
                        string driveId = model.GetDriveID(selectedDstDrive.Name.Trim());
                        driveId = driveId.Replace("\\??\\", "\\\\?\\"); // Replacing byId as \\?\
                        driveId = $@"{driveId}\"; //Adding "\" needed for diskimage restore utility to work properly
                        selectedDstDrive.DiskId = driveId;
                        if (String.IsNullOrEmpty(selectedDstDrive.DiskId.Trim()))
                        {
                            BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_NO_DRIVE_ID"), PopupType.Warning, WindowType.Notify, false);
                            return;
                        }
                    }

                    //validation
                    if (destinationDrive.ToLowerInvariant() == sDestinationDriveLetter.ToLowerInvariant())
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_OS_DRIVE_SEL"), PopupType.Warning, WindowType.Notify, false);
                        return;
                    };

                    // Together with the OS-drive check above (a case-insensitive compare with
                    // sDestinationDriveLetter, e.g. "C:\"), this refuses a destination equal to
                    // the image path's first three characters, e.g. "E:\" for "E:\A\img.img"; it
                    // matches only when the drive name has that same three-character form.
                    if (destinationDrive == imageFile.Substring(0, 3))
                    {
                        BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("DISKIMG_SAME_SRC_RST"), destinationDrive[0]), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }

                    // The drive type comes from a Volume built on the destination's first letter;
                    // a removable destination combined with an OS image is refused.
                    bool IsDstDrivePendrive = new Volume(destinationDrive.Substring(0, 1)).DriveType == DriveType.Removable;
                    bool isOsImage = IsOsImageFile(imageFile);
                    if (IsDstDrivePendrive && isOsImage)
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_NO_OS_TO_REMOVABLE"), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }

                    if (IsMappedDrive(imageFile))
                    {
                        if (isOsImage && IsDstDrivePendrive)
                        {
                            BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_MAPPEDDRIVE_PENDRIVE_REST"), PopupType.Warning, WindowType.Notify, false);
                            return;
                        }
                    }
                }

                // Tab 4 checks read DiskType, IsSinglePartition and SystemImageBackup from
                // Backup.ini; SystemBackedupImage is later used for the size check, the log text
                // and the TCP message.
                if (selectedTabIndex == 4)
                {
                    string diskType = string.Empty;
                    string isSinglePartition = string.Empty;
                    string SelectedOSName = string.Empty;
                    //validation

                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "DiskType", ref diskType);
                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "IsSinglePartition", ref isSinglePartition);
                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "SystemImageBackup", ref SystemBackedupImage);

                    // Refuses an image whose folder is exactly the IBIDDISKIMAGEDATA folder at a
                    // drive root: for "E:\<that folder>\" the left side is "E:\" plus the folder
                    // name and the right side is the path without its trailing backslash. Images
                    // in deeper folders pass.
                    if (sourceImagePath[0] + ":\\" + IBIDDISKIMAGEDATA == sourceImagePath.TrimEnd('\\'))
                    {
                        ObjUtil.Write_UITrace("[HDD Restore]: Old disk image trying to restore. Aborting Restore.");
                        BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("MSG_OLD_IMAGE_SELECTED"), ELMERAIDRIVE), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }

                    if (!File.Exists(backIni))
                    {
                        ObjUtil.Write_UITrace("[HDD Restore]: Backup.ini was not found. Aborting Restore.");
                        BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("MSG_BACKUP_INI_MISSING"), ELMERAIDRIVE), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }

                    // Only for non-system images whose IsSinglePartition is "false": DiskType must
                    // be set, "<DiskType>.img" must exist beside the image, and
                    // "<DiskType>_BackupStatus" must be "success". With DiskType "GPT", for
                    // example, GPT.img and GPT_BackupStatus are needed.
                    if (SystemBackedupImage.Trim().ToLower() != "true" && !string.IsNullOrEmpty(isSinglePartition) && isSinglePartition.Trim().ToLowerInvariant() == "false")
                    {
                        if (!string.IsNullOrEmpty(diskType))
                        {
                            if (!File.Exists($@"{sourceImagePath}{diskType}.img"))
                            {
                                BriveDorMessageBoxForm.Show($"{string.Format(GetLocalizedMessage("MSG_MBRGPT_FILE_MISSING"))}", PopupType.Warning, WindowType.Notify, false);
                                return;
                            }
                        }
                        else
                        {
                            BriveDorMessageBoxForm.Show($"{string.Format(GetLocalizedMessage("MSG_DISK_TYPE_MISSING"))}", PopupType.Warning, WindowType.Notify, false);
                            return;
                        }

                        string imgBackedupStatus = string.Empty;
                        ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", $"{diskType}_BackupStatus", ref imgBackedupStatus);
                        if (imgBackedupStatus.ToLowerInvariant() != "success")
                        {
                            BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("MSG_INVALID_IMAGE_FAILURE"), imageFile), PopupType.Warning, WindowType.Notify, false);
                            return;
                        }
                    }

                    // The input check runs before the size check, and each shows its own message
                    // before returning false.
                    if (!IsHardDiskRestoreInputValid())
                    {
                        return;
                    }

                    if (!IsHardDiskRestoreSizeValid(SystemBackedupImage))
                    {
                        return;
                    }
                    // For tab 4, destinationDrive becomes the chosen disk's display name, used in
                    // the confirmation, the logs and nothing else.
                    destinationDrive = systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].DiskName;
                }

                // ImageSize is stored like "1048576 bytes"; the text before the last "bytes" is
                // trimmed to "1048576". An empty value falls back to the image file's length. A
                // non-numeric value makes Convert throw, which the outer catch only traces, so
                // nothing is sent.
                string imageLength = string.Empty;
                ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "ImageSize", ref imageLength);
                if (imageLength.Contains("bytes"))
                {
                    imageLength = imageLength.Substring(0, imageLength.LastIndexOf("bytes")).Trim();
                }

                if (!string.IsNullOrEmpty(imageLength))
                {
                    bytesToRestore = Convert.ToInt64(imageLength);
                }
                else
                {
                    FileInfo fI = new FileInfo(imageFile);
                    bytesToRestore = fI.Length;
                }

                // Capacity for tab 3 comes from the ready volume's total size, or from the row's
                // BitlockedSize when the volume is not ready but BitLocker-locked; otherwise it
                // stops as not ready. The restore is refused when the capacity is below the byte
                // count, e.g. a 64 GiB drive for an 80 GB image, and the user must then confirm
                // the overwrite.
                if (selectedTabIndex == 3)
                {
                    var drives = DriveImageItemSource.ToList();
                    BriveDorModels.DiskImage.DiskImgListViewDetails selectedDstDrive = drives[SelectedRow];
                    Volume dI = new Volume(destinationDrive);
                    if (dI.IsReady)
                    {
                        MaxSize = dI.TotalSize;
                    }
                    else if (selectedDstDrive.Bitlocked)
                    {
                        MaxSize = selectedDstDrive.BitlockedSize;
                    }
                    else if (!dI.IsReady)
                    {
                        BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), destinationDrive), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }
                    if (MaxSize < bytesToRestore)
                    {
                        BriveDorMessageBoxForm.Show(string.Format(GetLocalizedMessage("DISKIMG_RST_LESS_SIZE"), destinationDrive[0]), PopupType.Warning, WindowType.Notify, false);
                        return;
                    }
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(GetLocalizationString("MSG_DISKIMG_OVERWRITE_CNFRM"), PopupType.Notify, WindowType.Notify))
                    {
                        return;
                    }
                }
                else if (selectedTabIndex == 4)
                {
                    // The volumes of the chosen disk are joined with commas, e.g. ["C:", "D:"]
                    // gives "C:,D:".
                    string selectedDiskIndex = systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].Index;
                    List<string> volumesOfDisk = restoreUtil.GetVolumesOfDisk(selectedDiskIndex);

                    string strVolumes = string.Empty;
                    foreach (string volume in volumesOfDisk)
                    {
                        strVolumes += volume;
                        strVolumes += ",";
                    }
                    strVolumes = strVolumes.TrimEnd(',');

                    string restoringDisk = $"Restoring disk image will overwrite/format the existing content of the selected disk ({destinationDrive})." +
                    $" It contains volumes ({strVolumes}). Do you wish to continue with the restore?";
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(GetLocalizationString("MSG_DISKIMG_OVERWRITE_CNFRM"), PopupType.Notify, WindowType.Notify))
                    {
                        return;
                    }
                    // Records the op type and the chosen image path in the profile ini;
                    // ParseProgressMessage reads DiskImageRestoreImagePath back into
                    // SelectedImageFile on each progress message.
                    ObjUtil.WriteUserProfile($@"{GlobalOp.sAppPath}{IBCOMMON}\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageOpType", "RestoreHDDClicked");
                    ObjUtil.WriteUserProfile($@"{GlobalOp.sAppPath}{IBCOMMON}\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", SelectedImageFile);
                }

                // Check if the destination drive is a system drive, offline drive and is bitlocker encrypted.
                string destinationDriveLetter = imageFile[0].ToString();
                // destinationDriveLetter holds the image path's first character. When that letter
                // is a network drive, the path is rebuilt on its UNC share: with Z mapped to
                // "\\S\H", "Z:\A\f.img" becomes "\\S\H\A\f.img". sourceImagePath1 keeps the
                // unmapped path for the TCP message.
                string sourceImagePath1 = imageFile;
                if (char.IsLetter(destinationDriveLetter, 0))
                {
                    if (new Volume(destinationDriveLetter).DriveType == DriveType.Network)
                    {
                        // An empty UNC lookup stops the restore, with the letter appended to the
                        // message.
                        string appendedUNCPath = ObjUtil.LetterToUNCPath(destinationDriveLetter);
                        if (string.IsNullOrEmpty(appendedUNCPath.Trim()))
                        {
                            BriveDorMessageBoxForm.Show(GetLocalizationString("MSG_DISKIMGREST_UNCERROR") + destinationDriveLetter, PopupType.Warning, WindowType.Notify, false);
                            return;
                        }
                        imageFile = appendedUNCPath + imageFile.Substring(2);
                        ObjUtil.Write_UITrace($"DiskImageRestore UNC Path - Old: {imageFile}");

                        // The subscribed handler confirms the mapping; false stops the restore
                        // before anything is sent.
                        bool? confirmDriveMapDetails = this.NetworkDriveDetailsSeletedRaise?.Invoke(destinationDriveLetter, appendedUNCPath);
                        if (!confirmDriveMapDetails.Value)
                        {
                            return;
                        }
                        ObjUtil.Write_UITrace($"DiskImageRestore UNC Path: After update: {imageFile}");
                    }
                }
                // Tests SelectedImageFile, not the rewritten imageFile, so this runs only when the
                // user picked a UNC path. It deletes the per-user NetUse status file and
                // MapTrmn.txt, then sends the share path and credentials captured by
                // GetSelectedPath.
                if (SelectedImageFile.Trim().StartsWith("\\"))
                {
                    bNetUseRespReceived = false;
                    ObjUtil.Write_UITrace("Deleting the NetUseCommandStatus file.");
                    Util.DeleteFileEx(ObjUtil.APPDATA_PATH + IBCOMMON + @"\" + CurrentUserData.Username + @"\" + "NetUseCommandStatus.txt");
                    Util.DeleteFileEx(ObjUtil.APPDATA_PATH + IBCOMMON + @"\" + "MapTrmn.txt");

                    ObjUtil.Write_UITrace("sending NetUseCommand TCP message.");
                    TCP.TCPClientOperations.Instance.SendMessage(new NetUseCommand(String.Empty, UNCpath, UNCUsername, UNCpassword, true));
                    // This waits by pumping the message loop until
                    // Instance_AdvanceBackupCommandMessageReceived sets bNetUseRespReceived.
                    // Task.Delay is not awaited, so each pass returns at once and DoEvents alone
                    // keeps the UI alive. Without a reply within two minutes the restore goes on
                    // as after a failed one.
                    DateTime netUseDeadline = DateTime.Now.AddMinutes(2);
                    while (!bNetUseRespReceived && DateTime.Now < netUseDeadline)
                    {
                        Task.Delay(500);
                        System.Windows.Forms.Application.DoEvents();
                    }

                    ObjUtil.Write_UITrace($"DiskImageControl.btnResore_Click:  strSourceImgFile = {imageFile}");
                }

                // Tab 3 turns the stored DiskId into device form by replacing '?' with '.' and
                // trimming the trailing backslash, e.g. "\\?\X\" becomes "\\.\X". The command line
                // gives the image as input, that device as output, block size 4096, and count set
                // to the byte total as computed above.
                string destinationDriveID = string.Empty;
                if (selectedTabIndex == 3)/// drive image
                {
                    string bytestoRestore = Convert.ToString(bytesToRestore);
                    var drives = DriveImageItemSource.ToList();
                    destinationDriveID = drives[SelectedRow].DiskId.Replace("?", ".").TrimEnd('\\');
                    Cmdline = $"if=\"{imageFile}\" iflag=coe of={destinationDriveID} oflag=coe bs=4096 count={bytestoRestore}";
                    ObjUtil.Write_UITrace($"Disk Image Restore Cmdline : {Cmdline}");
                }

                ObjUtil.Write_UITrace(($"Started Disk Image Restore to '{destinationDrive}"));
                // Deletes the previous Disk_trace.txt and sch_term_diskimg.txt; removing the
                // termination file keeps an earlier cancel value "3" from being read as a cancel
                // of this run.
                if (File.Exists($@"{GlobalOp.sAppPath}{IBCOMMON}\Disk_trace.txt"))
                {
                    Util.DeleteFileEx($@"{GlobalOp.sAppPath}{IBCOMMON}\Disk_trace.txt");
                }

                if (File.Exists(GlobalOp.sLogPath + "sch_term_diskimg.txt"))
                {
                    SecureFile.Delete(GlobalOp.sLogPath + "sch_term_diskimg.txt");
                }
                // Writes a header line to the per-user session restore log, then a start line
                // whose text depends on the tab and, for tab 4, on whether the image is a system
                // image.
                ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", ""), "[HEADER:]", LogThreshold.Normal);
                if (selectedTabIndex == 3)
                {
                    ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", ""), $"Started Disk Image Restore to '{destinationDrive}' drive with disk Id = {destinationDriveID}", LogThreshold.Normal);
                }
                else if (selectedTabIndex == 4)
                {
                    if (SystemBackedupImage.Trim().ToLower() == "true")
                    {
                        ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", ""), $"Started Disk Image Restore to '{destinationDrive}'", LogThreshold.Normal);
                    }
                    else
                    {
                        ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(GlobalOp.sLogPath), "Session", "Restore", ""), $"Started Hard Disk Restore to '{destinationDrive}'", LogThreshold.Normal);
                    }
                }
                // The executable path is quoted so a startup folder with spaces stays one token.
                string Command = $"\"{System.Windows.Forms.Application.StartupPath}\\{IBID_DISKIMAGEBACKUPEXE}\"";
                string[] splitedArguments = new string[] { Command, Cmdline };

                // The message body is CRLF-separated fields. Tab 3 sends op type, command, command
                // line, image path (UNC form if mapped), destination drive, device id and the
                // unmapped path. Tab 4 sends op type, command, an empty line, image path, disk
                // index, disk type, unmapped path, the SystemImageBackup value and the device id.
                string RestoreOpType = string.Empty, tcpMessage = string.Empty;
                if (selectedTabIndex == 3)//drive image
                {
                    RestoreOpType = "DiskRestore";
                    opTypeActive = OpType.DiskRestore;
                    tcpMessage = $"{RestoreOpType}\r\n{Command}\r\n{Cmdline}\r\n{imageFile}\r\n{destinationDrive}\r\n{destinationDriveID}\r\n{sourceImagePath1}";
                }
                else if (selectedTabIndex == 4)
                {
                    string diskType = string.Empty;
                    string deviceId = string.Empty;
                    ObjUtil.ReadUserProfile($"{sourceImagePath}\\", "Backup.ini", "DiskBackup", "DiskType", ref diskType);


                    RestoreOpType = "DiskRestoreHDD";
                    opTypeActive = OpType.DiskRestoreHDD;
                    if (SystemBackedupImage.Trim().ToLower() == "true")
                    {
                        // The disk's device id is sent only for system images; otherwise that
                        // field is empty.
                        deviceId = systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].DiskDeviceId.Trim();
                    }
                    tcpMessage = $"{RestoreOpType}\r\n{Command}\r\n{string.Empty}\r\n{imageFile}\r\n{systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].Index}\r\n{diskType}\r\n{sourceImagePath1}\r\n{SystemBackedupImage}\r\n{deviceId}";
                }

                ObjUtil.Write_UITrace("[Disk Image]: Sent TCP message from client.");

                // UI state is set and the stop handler is subscribed before the message is sent,
                // so progress and completion events find them in place;
                // RestoreCompletedMessageReceived removes the handler again.
                IsProgressGridVisible = true;
                ViewModelServices.ViewModelService.Instance.DiskImageStopEvent += Instance_DiskImageStopEvent;
                DisplayBackupSummary = true;
                ViewModelServices.ViewModelService.Instance.IsRestoreInProgress = true;
                RestoreProgressViewModel.Instance.IsProgressBarVisible = false;
                RestoreProgressViewModel.Instance.StartTimer();
                TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.ExecuteCommands, tcpMessage));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.RestoreNowCommandExecute " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Checks that a tab 4 destination can be used: a row is chosen, more than one disk is
        /// listed, and the disk is not the one holding the image, not the OS disk and not a
        /// removable USB disk. It returns false after the first failed check, and false after any
        /// exception.
        /// </summary>
        private bool IsHardDiskRestoreInputValid()
        {
            bool bReturn = false;
            try
            {
                var destinationdiskDatas = systemImageItemSource.ToList();
                BriveDorModels.DiskImage.SystemImgListViewDetails selecteddestinationDiskData = destinationdiskDatas[SelectedSyatemImageRestoreRow];
                if (selecteddestinationDiskData == null)
                {
                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_SELECT_DISK_FOR_RESTORE"), PopupType.Warning, WindowType.Notify, false);
                    return bReturn;
                }

                // A list with a single disk is refused.
                if (systemImageItemSource.Count() == 1)
                {

                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_ATTACH_DISK_FOR_RESTORE"), PopupType.Warning, WindowType.Notify, false);
                    return bReturn;
                }

                // The first two characters of the image path, e.g. "E:", give the partition index
                // of the disk holding the image.
                string sourceImageDrive = SelectedImageFile.Substring(0, 2);

                string sourceImagePartitionIndex = restoreUtil.GetDrivePartitionIndex(sourceImageDrive);
                // The disk name is split on spaces and its second token is compared with partition
                // index strings; e.g. "Disk 1" gives "1". A name with no space leaves no second
                // token, so the removable check below throws and the catch returns false.
                string[] backedupDrieName = selecteddestinationDiskData.DiskName.Split(' ');
                if (backedupDrieName.Length == 2)
                {
                    if (backedupDrieName[1] == sourceImagePartitionIndex)
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_SAME_SOURCE_DESTINATION"), PopupType.Warning, WindowType.Notify, false);
                        return bReturn;
                    }

                    string OSdrive = GetOSDrive(); // off Windows (no system folder): ""
                    string OS_PartitionIndex = restoreUtil.GetDrivePartitionIndex(OSdrive);

                    if (backedupDrieName[1] == OS_PartitionIndex)
                    {
                        BriveDorMessageBoxForm.ShowWithHyperLink(GetLocalizedMessage("MSG_DISK_RUNNING_LIVE_OS"), PopupType.Warning, WindowType.Notify, "WinRE", "https://www.vendor.example/disk-image-os-drive-recovery");
                        return bReturn;
                    }
                }

                if (restoreUtil.IsUSBRemovableDisk(backedupDrieName[1]))
                {
                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_REMOVABLE_DISK_SELECTED"), PopupType.Warning, WindowType.Notify, false);
                    return bReturn;
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.IsHardDiskRestoreInputValid " + ex.Message.ToString());
            }
            return bReturn;
        }

        /// <summary>
        /// Computes the image's total size and compares it with the destination disk's size. The
        /// image size is taken from DiskSize, then ImageSize, then the image file's length, in that
        /// order. Non-system images add a partition-table size. It returns false after a warning or
        /// any exception, e.g. a size value that lacks "bytes" and makes Substring throw.
        /// </summary>
        private bool IsHardDiskRestoreSizeValid(string SystemImageBkpFile)
        {
            bool bReturn = false;
            try
            {
                string imageLength = string.Empty;
                string diskMBRGPTSize = string.Empty;
                string diskType = string.Empty;
                string TotalImageSize = string.Empty;
                bool IsSinglePartition = false;
                string sourceImagePath = Directory.GetParent(SelectedImageFile).FullName;

                ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "DiskSize", ref imageLength);
                if (!string.IsNullOrEmpty(imageLength))
                {
                    imageLength = imageLength.Substring(0, imageLength.LastIndexOf("bytes")).Trim();
                    TotalImageSize = imageLength;
                }
                else
                {
                    ObjUtil.Write_UITrace("[HDD Restore]: Backup.ini => DiskSize key value is empty. Trying to read ImageSize next.");
                    string ImageLength = string.Empty;
                    ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "ImageSize", ref ImageLength);
                    if (!string.IsNullOrEmpty(ImageLength))
                    {
                        ImageLength = ImageLength.Substring(0, ImageLength.LastIndexOf("bytes")).Trim();
                        TotalImageSize = ImageLength;
                    }
                    else
                    {
                        ObjUtil.Write_UITrace("[HDD Restore]: Backup.ini => ImageSize key value is empty. Trying to read size of the physical image file next.");
                        if (File.Exists(SelectedImageFile))
                        {
                            FileInfo fI = new FileInfo(SelectedImageFile);
                            TotalImageSize = Convert.ToString(fI.Length);
                        }
                        else
                        {
                            ObjUtil.Write_UITrace("[HDD Restore]: Backup.ini => Image file not found. Cannot read MBR/GPT size.");
                        }
                    }
                }
                string IsSinglePartitionstr = string.Empty;
                ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "IsSinglePartition", ref IsSinglePartitionstr);
                if (!string.IsNullOrEmpty(IsSinglePartitionstr))
                {
                    if (IsSinglePartitionstr.ToLowerInvariant() == "true")
                    {
                        IsSinglePartition = true;
                    }
                }

                // System images add nothing here. A single-partition image adds 524288000 bytes
                // (500 × 1048576); otherwise "<DiskType>_Size" from Backup.ini is added, and it
                // must not be empty.
                if (SystemImageBkpFile.Trim().ToLower() != "true")
                {

                    if (IsSinglePartition)
                    {
                        diskMBRGPTSize = "524288000";
                    }
                    else
                    {
                        ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", "DiskType", ref diskType);
                        if (!string.IsNullOrEmpty(diskType))
                        {
                            ObjUtil.ReadDiskBackupIniFile(sourceImagePath, "Backup.ini", "DiskBackup", $"{diskType}_Size", ref diskMBRGPTSize);
                            if (!string.IsNullOrEmpty(diskMBRGPTSize))
                            {
                                diskMBRGPTSize = diskMBRGPTSize.Substring(0, diskMBRGPTSize.LastIndexOf("bytes")).Trim();
                            }
                            else
                            {
                                BriveDorMessageBoxForm.Show($"{GetLocalizedMessage("MSG_MBRGPT_SIZE_MISSING")}", PopupType.Warning, WindowType.Notify, false);
                                return bReturn;
                            }
                        }
                    }
                }

                // For example, 60000000000 image bytes plus 524288000 gives 60524288000 bytes
                // needed.
                long backedupImageTotalSize = Convert.ToInt64(TotalImageSize) + (string.IsNullOrEmpty(diskMBRGPTSize) ? 0 : Convert.ToInt64(diskMBRGPTSize));
                string destinationDiskSize = systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].DiskSize;
                // The disk size string ends in a three-character unit that is cut off, and the
                // number is taken as GiB: "100.00 GB" gives 100.00 × 1073741824 = 107374182400
                // bytes.
                long selectedDestinationTotalDiskSize = Convert.ToInt64(Math.Round(Convert.ToDouble(destinationDiskSize.Substring(0, destinationDiskSize.Length - 3)) * 1073741824));

                if (selectedDestinationTotalDiskSize < backedupImageTotalSize)
                {
                    string destinationDisk = systemImageItemSource.ToList()[SelectedSyatemImageRestoreRow].DiskName;
                    BriveDorMessageBoxForm.Show($"{string.Format(GetLocalizedMessage("MSG_RESTORE_INSUFFICIENT_SPACE"), destinationDisk, Util.FormatSizeDiskImg2Digit(backedupImageTotalSize))}", PopupType.Warning, WindowType.Notify, false);
                    return bReturn;
                }

                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in DriveImageRestoreViewModel.IsHardDiskRestoreSizeValid {ex.Message.ToString()}");
                ObjUtil.Write_UITrace(ObjUtil.FormatExceptionData(ex));
            }
            return bReturn;
        }

        /// <summary>
        /// Switches the shared view to the restore page.
        /// </summary>
        private void GoToRestoreCommandExecute(object obj)
        {
            ViewModelServices.ViewModelService.Instance.SetRestoreVisibility(true);
        }

        /// <summary>
        /// Opens the restore-media builder download in the browser; errors are swallowed.
        /// </summary>
        private void GoToRestoreMediaBuilderCommandExecute(object obj)
        {
            try
            {
                Util.OpenHelpUrl("https://www.vendor.example/downloads/DiskImageConverter/BriveDorDiskImageRestoreMediaBuilderSetup.exe");
            }
            catch { }
        }

        /// <summary>
        /// Replaces the drive list with a fresh query; the selected row is left as it was.
        /// </summary>
        private async void RefreshRestoreDriveImageListViewExecute(object o)
        {
            DriveImageItemSource = await model.GetDriveImageDetails();
        }

        /// <summary>
        /// Rebuilds the tab 4 disk list.
        /// </summary>
        private void RefreshRestoreSystemImageListViewExecute(object o)
        {
            FillHDDBackupListView();
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Loads resource names, stores the tab index and builds the help command. It then runs the
        /// login step, which creates restoreUtil and model, and subscribes to the shared TCP
        /// client's progress, completion and advance-command events.
        /// </summary>
        public DriveImageRestoreVieModel(int selectedTab)
        {
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBIDDISKIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
            IBIDSYSTEMIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDSYSTEMIMAGEDATA");
            IBID_DISKIMAGEBACKUPEXE = ResourceDictionary.Resources.GetResource("IBID_DISKIMAGEEXE");

            selectedTabIndex = selectedTab;
            onHelpDriveCloneCommand = new RelayCommand((o) =>
            {
                onHelpDriveCloneCommandExecute(o);
            },
            (o) => { return true; });

            // Must run before any command or loader, since those use restoreUtil and model.
            Instance_LoginStatusReceived(true);
            TCP.TCPClientOperations.Instance.RestoreDiskProgressResponseReceived += new EventHandler<GarviNix.TCP.ProgressResponse>(RestoreProgressResponseReceived);
            TCP.TCPClientOperations.Instance.RestoreDiskImageCompletedMessageReceived += new EventHandler<BackupRestoreResult>(RestoreCompletedMessageReceived);
            TCP.TCPClientOperations.Instance.AdvanceBackupCommandMessageReceived += new EventHandler<AdvanceBackupResponse>(Instance_AdvanceBackupCommandMessageReceived);
        }

        /// <summary>
        /// Only NetUse replies end the wait in RestoreNowCommandExecute; other command types are
        /// ignored.
        /// </summary>
        private void Instance_AdvanceBackupCommandMessageReceived(object sender, AdvanceBackupResponse e)
        {
            try
            {
                if (e.CommandType == AdvanceCommands.NetUse)
                {
                    bNetUseRespReceived = true;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Asks the user to confirm cancelling; tab 4 adds a warning about the disk going offline.
        /// On yes it writes "3" to sch_term_diskimg.txt and sch_term.txt and does not stop anything
        /// itself; completion still arrives through the TCP event.
        /// </summary>
        private void Instance_DiskImageStopEvent()
        {
            try
            {
                string confirmStr = string.Empty;
                if (selectedTabIndex == 4)
                {
                    confirmStr = "Are you sure, you want to cancel Disk Image restore?\n\nHard disk may go to offline mode. Make hard disk online from disk management wizard (diskmgmt.msc), before restoring diskimage once again.";
                }
                else if (selectedTabIndex == 3)
                {
                    confirmStr = "Are you sure, you want to cancel Disk Image restore?";
                }
                if (BriveDorMessageBoxForm.ShowYesNoDialog(confirmStr, PopupType.Notify, WindowType.Notify))
                {
                    ObjUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term_diskimg.txt", "3", true);
                    ObjUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term.txt", "3", true);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.Instance_DiskImageStopEvent " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hides the progress grid, stops both timers and drops the stop handler before the result
        /// is shown, so a later restore subscribes it again cleanly.
        /// </summary>
        private void RestoreCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                IsProgressGridVisible = false;

                RestoreProgressViewModel.Instance.StopTimer();
                RestoreProgressViewModel.Instance.StopElapsedTimer();
                ViewModelServices.ViewModelService.Instance.DiskImageStopEvent -= Instance_DiskImageStopEvent;
                OnRestoreCompleted(e);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.RestoreCompletedMessageReceived " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Chooses the result message for a finished restore on the UI thread. Messages appear only
        /// while DisplayBackupSummary is true and only when the profile ini's AppProfileUser equals
        /// the current stripped profile name. A false Result skips every message, but the
        /// in-progress state is still cleared at the end.
        /// </summary>
        private void OnRestoreCompleted(BackupRestoreResult backupRestoreResult)
        {
            {
                try
                {
                    // Dispatcher.Invoke runs the block on the UI thread and waits for it, since
                    // message boxes and bound properties are touched there.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (backupRestoreResult.Result)
                        {
                            if (DisplayBackupSummary)
                            {
                                string AppProfileUser = "";
                                GlobalOperation globalObj = new GlobalOperation();
                                ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref AppProfileUser);

                                // Drive-image result: the second non-empty line of Contents is a
                                // volume path. A ready volume means success; a volume that is not
                                // ready means success only for a BitLocker restore and terminated
                                // otherwise.
                                if (backupRestoreResult.OpType == OpType.Restore.ToString())
                                {
                                    if (backupRestoreResult.Result)
                                    {
                                        if (!string.IsNullOrEmpty(backupRestoreResult.Contents))
                                        {
                                            string selectedDiskPath = backupRestoreResult.Contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)[1].TrimEnd('\r', '\n');
                                            var drives = DriveImageItemSource.ToList();
                                            BriveDorModels.DiskImage.DiskImgListViewDetails selectedDestinationDrive = drives[SelectedRow];
                                            Volume dI = new Volume(selectedDiskPath);
                                            if (dI.IsReady)
                                            {
                                                if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                                {
                                                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_RST_SUCCESS"), PopupType.Warning, WindowType.Notify, false);
                                                }
                                            }
                                            else
                                            {
                                                if (isBitlockedRestore)
                                                {
                                                    if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                                    {
                                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_RST_SUCCESS"), PopupType.Warning, WindowType.Notify, false);
                                                    }
                                                }
                                                else
                                                {
                                                    if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                                    {
                                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_RST_TERMINATE"), PopupType.Warning, WindowType.Notify, false);
                                                    }
                                                }

                                            }

                                        }
                                    }
                                }

                                else if (backupRestoreResult.OpType == OpType.RestoreHDD.ToString())
                                {
                                    string diskExtractStatus = string.Empty;
                                    string BCDBootStatus = string.Empty;
                                    string ResotexeStatus = string.Empty;
                                    string isExternalDrive = string.Empty;
                                    string isSystemBackup = string.Empty;
                                    string restoreStatus = string.Empty;
                                    string SystemRestoreType = string.Empty;
                                    string RestoreSuccessfulMessage = string.Empty;

                                    // The hard-disk result statuses come from diskrestore.ini
                                    // under the common folder.
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "DiskCleanStatus", ref ResotexeStatus);
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "SystemPartitionRestoreStatus", ref diskExtractStatus);
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "BcdBootStatus", ref BCDBootStatus);
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "IsExternalDrive", ref isExternalDrive);
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "SystemImageBackup", ref isSystemBackup);
                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "RestoreStatus", ref restoreStatus);



                                    // Failures are reported in a fixed order (disk clean, then
                                    // boot files, then system partition), and only the first one
                                    // is shown.
                                    if (ResotexeStatus == "failure")
                                    {
                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_DISK_CLEAN_FAILED"), PopupType.Warning, WindowType.Notify, false);
                                    }
                                    else if (BCDBootStatus == "failure")
                                    {
                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_BOOTFILES_COPY_FAILED"), PopupType.Warning, WindowType.Notify, false);
                                    }
                                    else if (diskExtractStatus == "failure")
                                    {
                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_MBRGPT_RESTORE_FAILED"), PopupType.Warning, WindowType.Notify, false);
                                    }
                                    else if (backupRestoreResult.Result)
                                    {
                                        if (!string.IsNullOrEmpty(backupRestoreResult.Contents))
                                        {

                                            string[] data = backupRestoreResult.Contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

                                            // For a system image, "success" in RestoreStatus shows
                                            // plain success when OSDrive is empty. Otherwise the
                                            // message key depends on SystemPartitionType and
                                            // IsExternalDrive as written below, and any other type
                                            // falls back to DISKIMG_RST_SUCCESS. A status other
                                            // than success shows terminated.
                                            if (isSystemBackup.Trim().ToLower() == "true")
                                            {
                                                if (restoreStatus.Trim().ToLower() == "success")
                                                {
                                                    string OSdrive = string.Empty;
                                                    ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "OSDrive", ref OSdrive);
                                                    if (string.IsNullOrEmpty(OSdrive.Trim()))
                                                    {
                                                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("DISKIMG_RST_SUCCESS"), PopupType.Warning, WindowType.Notify, false);
                                                    }
                                                    else
                                                    {
                                                        SystemRestoreType = string.Empty;
                                                        RestoreSuccessfulMessage = string.Empty;
                                                        ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "SystemPartitionType", ref SystemRestoreType);
                                                        if (SystemRestoreType == "MBR")
                                                        {
                                                            RestoreSuccessfulMessage = isExternalDrive.ToLower() == "true" ? GetLocalizedMessage("SYS_IMAGE_UEFI_SUCCESS") : GetLocalizedMessage("SYS_IMAGE_LEGACY_SUCCESS_BOOT");
                                                        }
                                                        else if (SystemRestoreType == "GPT")
                                                        {
                                                            RestoreSuccessfulMessage = isExternalDrive.ToLower() == "true" ? GetLocalizedMessage("SYS_IMAGE_LEGACY_SUCCESS") : GetLocalizedMessage("SYS_IMAGE_UEFI_SUCCESS_BOOT");
                                                        }
                                                        else
                                                        {
                                                            RestoreSuccessfulMessage = GetLocalizedMessage("DISKIMG_RST_SUCCESS");
                                                        }

                                                        BriveDorMessageBoxForm.Show(RestoreSuccessfulMessage, PopupType.Warning, WindowType.Notify, false);
                                                    }
                                                }
                                                else
                                                {
                                                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), PopupType.Warning, WindowType.Notify, false);
                                                }
                                            }
                                            else
                                            {
                                                // For a non-system image, a ready volume at the
                                                // second line's path selects a message by partition
                                                // type and external flag; a type other than MBR or
                                                // GPT leaves the message empty, and that empty text
                                                // is still shown.
                                                string selectedDiskPath = data[1].TrimEnd('\r', '\n');
                                                Volume dI = new Volume(selectedDiskPath);
                                                if (dI.IsReady)
                                                {
                                                    if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                                    {
                                                        SystemRestoreType = string.Empty;
                                                        RestoreSuccessfulMessage = string.Empty;
                                                        ObjUtil.ReadUserProfile($@"{globalObj.sAppPath}{IBCOMMON}\", "diskrestore.ini", "DiskRestore", "SystemPartitionType", ref SystemRestoreType);
                                                        if (SystemRestoreType == "MBR")
                                                        {
                                                            RestoreSuccessfulMessage = isExternalDrive.ToLower() == "true" ? GetLocalizedMessage("MSG_RESTORE_SUCCESS_LEGACY_MODE_EXTERNAL") : GetLocalizedMessage("MSG_RESTORE_SUCCESS_LEGACY_MODE");
                                                        }
                                                        else if (SystemRestoreType == "GPT")
                                                        {
                                                            RestoreSuccessfulMessage = isExternalDrive.ToLower() == "true" ? GetLocalizedMessage("MSG_RESTORE_SUCCESS_UEFI_MODE_EXTERNAL") : GetLocalizedMessage("MSG_RESTORE_SUCCESS_UEFI_MODE");
                                                        }

                                                        BriveDorMessageBoxForm.Show(RestoreSuccessfulMessage, PopupType.Warning, WindowType.Notify, false);
                                                    }
                                                }
                                                else
                                                {
                                                    if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                                    {
                                                        //Temporary For Special Cases Like Hard Disk set offline
                                                        string cancelOperation = string.Empty;
                                                        // "3" in sch_term_diskimg.txt is the value
                                                        // Instance_DiskImageStopEvent writes, so it reports
                                                        // a user cancel; anything else reports an abrupt
                                                        // end.
                                                        ObjUtil.ReadUTF8file(globalObj.sAppPath, "sch_term_diskimg.txt", ref cancelOperation, -1);
                                                        if (cancelOperation.Trim() == "3")
                                                        {
                                                            BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_OPERATION_CANCELLED"), PopupType.Warning, WindowType.Notify, false);
                                                        }
                                                        else
                                                        {
                                                            BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), PopupType.Warning, WindowType.Notify, false);
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty Contents uses the same cancel-or-terminated
                                            // choice as a volume that is not ready.
                                            if (AppProfileUser == Util.StripSpecialChars(globalObj.sprofilename))
                                            {
                                                //Temporary For Special Cases Like Hard Disk set offline
                                                string cancelOperation = string.Empty;
                                                ObjUtil.ReadUTF8file(globalObj.sAppPath, "sch_term_diskimg.txt", ref cancelOperation, -1);
                                                if (cancelOperation.Trim() == "3")
                                                {
                                                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_OPERATION_CANCELLED"), PopupType.Warning, WindowType.Notify, false);
                                                }
                                                else
                                                {
                                                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), PopupType.Warning, WindowType.Notify, false);
                                                }
                                            }
                                        }

                                    }
                                    // Only this RestoreHDD path resets the summary flag.
                                    DisplayBackupSummary = false;
                                }
                            }
                        }
                        // Runs after any result, success or not: it clears the shared in-progress
                        // flag and running profile and restores the stop button.
                        ViewModelServices.ViewModelService.Instance.IsRestoreInProgress = false;
                        ViewModelServices.ViewModelService.Instance.Restrunningforprofile = "";
                        RestoreProgressViewModel.Instance.StopButtonContent = true;
                    });
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.OnRestoreCompleted " + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Each progress message shows the grid again, which also resets the shared progress value
        /// to 0 through the setter.
        /// </summary>
        private void RestoreProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                IsProgressGridVisible = true;
                ParseProgressMessage(e);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.RestoreProgressResponseReceived " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Records the profile the restore runs for, parses the "::"-separated contents as restore
        /// attributes, and reloads SelectedImageFile from the path saved in the profile. It then
        /// fills the progress view with a "Drive image " or "System image " label according to
        /// OpType; other op types and a null parse update nothing.
        /// </summary>
        private void ParseProgressMessage(ProgressResponse response)
        {
            try
            {
                ViewModelServices.ViewModelService.Instance.Restrunningforprofile = response.ProfileName;

                AttributeDetails attributeDetails = ProgressParser.GetAttributeDetailsFromXml(response.Contents.Split(new string[] { "::" }, StringSplitOptions.None), "restore");

                string diskrestoreSourcePath = string.Empty;
                ObjUtil.ReadUserProfile($@"{GlobalOp.sAppPath}{IBCOMMON}\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", ref diskrestoreSourcePath);
                SelectedImageFile = diskrestoreSourcePath;
                ObjUtil.Write_UITrace($"SelectedImageFile {SelectedImageFile}");


                if (attributeDetails != null)
                {
                    if (response.OpType == OpType.Restore)
                    {
                        RestoreProgressViewModel.Instance.FillProgressDetails(attributeDetails, "", "Drive image ");
                    }
                    else if (response.OpType == OpType.RestoreHDD)
                    {
                        RestoreProgressViewModel.Instance.FillProgressDetails(attributeDetails, "", "System image ");
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in DriveImageRestoreViewModel.ParseProgressMessage {ex.Message.ToString()}");
            }
        }

        #endregion



        /// <summary>
        /// Sets SelectedImageFile; used by validation and by the picker to store or clear a choice.
        /// </summary>
        public void updateImageFilePath(string SelectedImageFilePath)
        {
            SelectedImageFile = SelectedImageFilePath;
        }

        #region Public Methods
        /// <summary>
        /// No backup set is used by the restore tabs.
        /// </summary>
        public override void LoadBackupSet()
        {
        }
        /// <summary>
        /// Loads the list for the active tab and selects its first row when it has any; async void,
        /// so callers do not wait, and errors are only traced.
        /// </summary>
        public override async void LoadInitalizations()
        {
            try
            {
                if (selectedTabIndex == 3)
                {
                    DriveImageItemSource = await model.GetDriveImageDetails();
                    if (DriveImageItemSource.Count() > 0)
                    {
                        SelectedRow = 0;
                    }
                }
                else if (selectedTabIndex == 4)
                {
                    FillHDDBackupListView();
                    if (systemImageItemSource.Count() > 0)
                    {
                        SelectedSyatemImageRestoreRow = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.LoadInitalizations " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Clears the disk list, then fills it from restoreUtil's disk information when any disks
        /// are found; with none found it only writes a trace and the list stays empty.
        /// </summary>
        private void FillHDDBackupListView()
        {
            try
            {

                SystemImageItemSource = Enumerable.Empty<BriveDorModels.DiskImage.SystemImgListViewDetails>();
                IEnumerable<DiskData> sourceDiskList = restoreUtil.GetDiskInformation();

                if (sourceDiskList.Count() > 0)
                {
                    SystemImageItemSource = model.UpdateHDDBackupListView(sourceDiskList);
                    ObjUtil.Write_UITrace($"Getting Disk List from method 1");
                }
                else
                {
                    ObjUtil.Write_UITrace($"Getting Disk List from method 2 - TCP");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.FillHardDiskRestoreListView: " + ex.Message.ToString());
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// With status true, creates restoreUtil for the current user and stripped profile name and
        /// a new disk-image model, then marks the view model as logged in.
        /// </summary>
        private void Instance_LoginStatusReceived(bool status)
        {
            try
            {
                if (status)
                {
                    restoreUtil = new RestoreUtil(BriveDor.ViewModels.Utility.CurrentUserData.Username, Util.StripSpecialChars(BriveDor.ViewModels.Utility.CurrentUserData.ProfileName));
                    model = new BriveDorModels.DiskImage.DiskImageBackupModel(ObjUtil);
                    isLoggedIn = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.Instance_LoginStatusReceived: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Both browse commands open the picker with their own title and pass the result to the
        /// same validation; the command parameter is the calling control, used to find the owner
        /// window.
        /// </summary>
        private void BrowseSystemImageFileCommandExecute(object o)
        {
            try
            {
                string selectedFilePath = GetSelectedPath(GetLocalizationString("HDR_OS_DISKIMAGE_RESTORE_FILE"), o);
                ValidateAndUpdateSelectedPath(selectedFilePath);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.BrowseSystemImageFileCommandExecute: " + ex.Message.ToString());
            }
        }
        private void BrowseDriveImageFileCommandExecute(object o)
        {
            try
            {
                string selectedFilePath = GetSelectedPath(GetLocalizationString("HDR_DISKIMAGE_RESTORE_FILE"), o);
                ValidateAndUpdateSelectedPath(selectedFilePath);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveImageRestoreViewModel.BrowseDriveImageFileCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Checks where the chosen image sits, according to the tab, and stores it in
        /// SelectedImageFile, clearing the selection or returning with a warning when it is
        /// refused. An empty path makes the root lookup throw, and the catch only traces it.
        /// </summary>
        private void ValidateAndUpdateSelectedPath(string strSelectedFilePath)
        {
            try
            {
                string rootDir = Directory.GetDirectoryRoot(strSelectedFilePath);
                // Goes up two folders and keeps the last name, which is the folder under the root
                // when the image lies three folders deep: "E:\F\G\H\x.img" gives "E:\F\G\H", then
                // "E:\F\G", then "E:\F", then "F". A shallower "E:\F\x.img" ends at "E:".
                string dirname = strSelectedFilePath.Substring(0, strSelectedFilePath.LastIndexOf('\\'));

                //go upward till next level root dir exceeds length 2
                if (dirname.Contains('\\'))
                {
                    dirname = dirname.Substring(0, dirname.LastIndexOf('\\'));
                }
                if (dirname.Contains('\\'))
                {
                    dirname = dirname.Substring(0, dirname.LastIndexOf('\\'));
                }
                if (dirname.Contains('\\'))
                {
                    dirname = dirname.Substring(dirname.LastIndexOf('\\') + 1);
                }

                // For a local path on tab 4, the check passes only when that folder name is the
                // IBIDDISKIMAGEDATA or IBIDSYSTEMIMAGEDATA resource, "IDDriveImage" or
                // "IDHDImage"; UNC paths skip it.
                if (selectedTabIndex == 4) //system image - hdd restore
                {
                    if (!strSelectedFilePath.StartsWith(@"\\")
                        && (!dirname.Equals(IBIDDISKIMAGEDATA) || !dirname.Equals(IBIDSYSTEMIMAGEDATA) || !dirname.Equals("IDDriveImage") || !dirname.Equals("IDHDImage"))
                        && !dirname.Equals(ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA")) && !dirname.Equals(ResourceDictionary.Resources.GetResource("IBIDSYSTEMIMAGEDATA"))
                        && !dirname.Equals("IDDriveImage") && !dirname.Equals("IDHDImage"))
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizationString("MSG_OS_DISKIMAGE_INVALIDPATH")
                           + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA") + " / IDDriveImage / "
                           + ResourceDictionary.Resources.GetResource("IBIDSYSTEMIMAGEDATA") + " / IDHDImage folder."
                           , PopupType.Warning, WindowType.Notify, false);
                        updateImageFilePath(string.Empty);
                        return;
                    }
                }
                else // For normal restore
                {
                    // For tab 3, a local path passes only when the folder name is the
                    // IBIDDISKIMAGEDATA resource or "IDDriveImage".
                    if (!strSelectedFilePath.StartsWith(@"\\"))
                    {
                        if ((!dirname.Equals(IBIDDISKIMAGEDATA) || !dirname.Equals(IBIDSYSTEMIMAGEDATA) || !dirname.Equals("IDDriveImage") || !dirname.Equals("IDHDImage"))
                        && !dirname.Equals(ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA")) && !dirname.Equals("IDDriveImage"))
                        {
                            BriveDorMessageBoxForm.Show(GetLocalizationString("MSG_DISKIMAGE_INVALIDPATH")
                               + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA") + " / IDDriveImage folder."
                               , PopupType.Warning, WindowType.Notify, false);
                            updateImageFilePath(string.Empty);
                            return;
                        }
                    }
                    else
                    {
                        // UNC paths repeat the walk: "\\S\H\A\B\x.img" gives "\\S\H\A\B", then
                        // "\\S\H\A", then "\\S\H", then "H", so the share name must match.
                        rootDir = Directory.GetDirectoryRoot(strSelectedFilePath);
                        dirname = strSelectedFilePath.Substring(0, strSelectedFilePath.LastIndexOf('\\'));

                        //go upward till next level root dir exceeds length 2
                        if (dirname.Contains('\\'))
                        {
                            dirname = dirname.Substring(0, dirname.LastIndexOf('\\'));
                        }
                        if (dirname.Contains('\\'))
                        {
                            dirname = dirname.Substring(0, dirname.LastIndexOf('\\'));
                        }
                        if (dirname.Contains('\\'))
                        {
                            dirname = dirname.Substring(dirname.LastIndexOf('\\') + 1);
                        }

                        if ((!dirname.Equals(IBIDDISKIMAGEDATA) || !dirname.Equals(IBIDSYSTEMIMAGEDATA) || !dirname.Equals("IDDriveImage") || !dirname.Equals("IDHDImage"))
                        && !dirname.Equals(ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA")) && !dirname.Equals("IDDriveImage"))
                        {
                            BriveDorMessageBoxForm.Show(GetLocalizationString("MSG_DISKIMAGE_INVALIDPATH")
                               + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA") + " / IDDriveImage folder."
                               , PopupType.Warning, WindowType.Notify, false);
                            updateImageFilePath(string.Empty);
                            return;
                        }
                    }
                    // Tab 3 stores the path here, before the checks below.
                    updateImageFilePath(strSelectedFilePath);
                }


                // Partition-table files MBR.img and GPT.img are refused on both tabs.
                if (strSelectedFilePath.EndsWith("MBR.img") || strSelectedFilePath.EndsWith("GPT.img"))
                {
                    BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_DISKIMG_MBRGPT_ERR"), PopupType.Warning, WindowType.Notify, false);
                    return;
                }
                else if (selectedTabIndex == 4)
                {

                    string SelectedOSName = string.Empty;
                    string isSystemBackup = string.Empty;
                    // Tab 4 needs Backup.ini in the image's folder; its OSName and
                    // SystemImageBackup keys decide acceptance.
                    string NonSystemImagePath = strSelectedFilePath.Substring(0, strSelectedFilePath.LastIndexOf(@"\"));
                    string imageFolderPath = NonSystemImagePath;
                    if (File.Exists($@"{imageFolderPath}{Path.DirectorySeparatorChar.ToString()}Backup.ini"))
                    {
                        ObjUtil.ReadDiskBackupIniFile(NonSystemImagePath, "Backup.ini", "DiskBackup", "OSName", ref SelectedOSName);
                        ObjUtil.ReadDiskBackupIniFile(NonSystemImagePath, "Backup.ini", "DiskBackup", "SystemImageBackup", ref isSystemBackup);
                        // An empty OSName is refused unless the image is a system image.
                        if (string.IsNullOrEmpty(SelectedOSName))
                        {
                            if (isSystemBackup.Trim().ToLower() != "true")
                            {
                                BriveDorMessageBoxForm.Show(GetLocalizationString("HDR_OS_DISKIMAGE_RESTORE_FILE_POPUP"), PopupType.Warning, WindowType.Notify, false);
                                return;
                            }
                        }
                        else if (isSystemBackup.Trim().ToLower() == "true")
                        {
                            // For local paths, doubled backslashes are collapsed, e.g.
                            // "E:\\A\\f.img" becomes "E:\A\f.img"; UNC paths are only trimmed,
                            // since their leading "\\" must stay.
                            if (!strSelectedFilePath.StartsWith(@"\\"))
                            {

                                updateImageFilePath(strSelectedFilePath.Replace(@"\\",@"\"));
                            }
                            else
                            {
                                updateImageFilePath(strSelectedFilePath.Trim());
                            }
                        }
                        else
                        {
                            // An OSName of "Non_OS_Drive" or "Unknown", in any case, is refused as
                            // not an OS image.
                            if (SelectedOSName.Trim().ToLowerInvariant() == "Non_OS_Drive".ToLowerInvariant() || SelectedOSName.Trim().ToLowerInvariant() == "Unknown".ToLowerInvariant())
                            {                            
                                BriveDorMessageBoxForm.Show(GetLocalizationString("HDR_OS_DISKIMAGE_RESTORE_FILE_POPUP"), PopupType.Warning, WindowType.Notify, false);
                                return;
                            }
                            else if(!strSelectedFilePath.StartsWith(@"\\"))
                            {

                                updateImageFilePath(strSelectedFilePath.Replace(@"\\", @"\"));
                            }
                            else
                            {
                                updateImageFilePath(strSelectedFilePath.Trim());
                            }
                        }
                    }
                    else
                    {
                        // With no Backup.ini, the selection is cleared.
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_BACKUP_INI_MISSING"), PopupType.Warning, WindowType.Notify, false);
                        updateImageFilePath(string.Empty);
                        return;
                    }
                }
                else
                {
                    // Tab 3 stores the path again in normalized form.
                    if (!strSelectedFilePath.StartsWith(@"\\"))
                    {

                        updateImageFilePath(strSelectedFilePath.Replace(@"\\", @"\"));
                    }
                    else
                    {

                        updateImageFilePath(strSelectedFilePath.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                string condition = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(condition);
            }
        }

        /// <summary>
        /// Shows the image picker modally over the calling control's window and returns the chosen
        /// file's full path, or "" when nothing usable is picked or on error. On success it also
        /// stores the path and keeps the dialog's network path and credentials for a later
        /// NetUseCommand.
        /// </summary>
        private string GetSelectedPath(string title, object obj)
        {
            try
            {
                treeViewWindow = new TreeViewWindow(title, "", folderMode: false, mapDrive: true, folderOnly: false, dirNodeViewModel: null, fileSelectionType: IDUserControlLib.ViewModels.FolderSelection.FileSelectionType.Imageonly, searchEnabled: true, driveFilters: null, folderSelectionType: FolderSelectionType.BackedImageRestore, independentFileSearchEnabled: true, searchText: "");

                System.Windows.Controls.UserControl uc = obj as System.Windows.Controls.UserControl;
                treeViewWindow.Owner = Window.GetWindow(uc);
                // The owner window is disabled while the dialog is open.
                treeViewWindow.Owner.IsEnabled = false;
                bool? ret = treeViewWindow.ShowDialog();

                string LocalfilePath = "";
                // ShowDialog's result must be true and a tree item must be selected.
                if (ret.Value && treeViewWindow.CustomTree.treeView.SelectedItem != null)
                {
                    // A name without ".img" shows a warning and reopens the picker by calling this
                    // method again.
                    if (!(((DirectoryNodeViewModel)treeViewWindow.CustomTree.treeView.SelectedItem).Name.Contains(".img")))
                    {
                        BriveDorMessageBoxForm.Show(GetLocalizedMessage("MSG_EMB_SELECT_IMG"), PopupType.Warning, WindowType.Notify, false);
                        GetSelectedPath(title, obj);                        
                    }
                    else
                    {
                        LocalfilePath = ((DirectoryNodeViewModel)treeViewWindow.CustomTree.treeView.SelectedItem).FullPath;
                        if (!string.IsNullOrWhiteSpace(LocalfilePath))
                        {
                            updateImageFilePath(LocalfilePath);
                            // These come from the dialog's map-drive fields and are sent when the
                            // restore uses a UNC path.
                            UNCpath = treeViewWindow.NetworkMapDrivePath;
                            UNCUsername = treeViewWindow.NetworkUserName;
                            UNCpassword = treeViewWindow.NetworkPassword;
                            return LocalfilePath;
                        }
                    }
                }
                return LocalfilePath;
            }
            catch (Exception ex)
            {
                string condition = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(condition);
                return String.Empty;
            }
        }
        #endregion
    }
}
