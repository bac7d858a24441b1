/*
 * Reports free and total space for a backup destination to bound views. DriveSizeCommand passes
 * the destination's string form to setQuota. setQuota sets IsReady and, only when ready,
 * AvailableSpace and TotalSize; a destination that is not ready leaves the earlier sizes in place.
 * Each property setter raises PropertyChanged so bindings refresh. All errors are swallowed, which
 * leaves whatever values were already set.
 */
using GarviNix.AppResource;
using BriveDorModels.RestoreModel;
using IDUserControlLib.ViewModels.Commands;
using System;
using System.IO;
using System.Windows.Input;
using GarviNix.Utility;
using static GarviNix.Utility.GlobalType;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.UserControls.DriveSizeInfo
{
    class DriveSizeInfoViewModel : BaseViewModel
    {
        #region Private variables

        private bool isReady = false;
        private string availableSpace;
        private string totalSize;
        #endregion

        #region Public properties
        public bool IsReady
        {
            get
            {
                return this.isReady;
            }

            set
            {
                this.isReady = value;
                RaisePropertyChanged("IsReady");
            }
        }

        public string AvailableSpace
        {
            get
            {
                return this.availableSpace;
            }

            set
            {
                this.availableSpace = value;
                RaisePropertyChanged("AvailableSpace");
            }
        }

        public string TotalSize
        {
            get
            {
                return this.totalSize;
            }

            set
            {
                this.totalSize = value;
                RaisePropertyChanged("TotalSize");
            }
        }

        public ICommand DriveSizeCommand { get; private set; }

        #endregion

        #region Constructor
        public DriveSizeInfoViewModel()
        {
            DriveSizeCommand = new RelayCommand(DriveSizeCommandExecuted);
        }
        #endregion

        #region Commands

        private void DriveSizeCommandExecuted(object destination)
        {
            try
            {
                // A null destination does nothing, so the earlier values stay as they are.
                if (destination != null)
                {
                    setQuota(destination.ToString());
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Private methods
        private async void setQuota(string destination)
        {
            try
            {
                // Paths without a leading backslash are treated as drive paths for DriveInfo. A
                // leading backslash, as in a UNC share, takes the accessibility check and
                // GetDiskFreeSpaceEx path instead.
                if (!destination.StartsWith("\\"))
                {
                    var drive = new DriveInfo(destination);
                    // For mapped network drives the connection check replaces DriveInfo.IsReady,
                    // using the drive name without its trailing backslash, such as "Z:".
                    IsReady = drive.DriveType == DriveType.Network? CheckMapDrive.IsNetworkDriveConnected(drive.Name.TrimEnd('\\')) : drive.IsReady;
                    if (IsReady)
                    {
                        AvailableSpace = FormatBytes(drive.AvailableFreeSpace);
                        TotalSize = FormatBytes(drive.TotalSize);
                    }
                }
                else
                {
                    ulong FreeBytesAvailable = 0;
                    ulong TotalNumberOfBytes = 0;
                    ulong TotalNumberOfFreeBytes = 0;
                    // Set to false before the await, so bindings show not-ready while the
                    // accessibility check is pending.
                    IsReady = false;
                    var IsLocationAccessibleResponse = await new GarviNix.Utility.Util().IsLocationAccessible(destination);
                    if (IsLocationAccessibleResponse)
                    {
                        // Trimming and re-adding ensures exactly one trailing backslash: both
                        // "\\srv\share" and "\\srv\share\" become "\\srv\share\".
                        IsReady = Util.GetDiskFreeSpaceEx(destination.TrimEnd('\\') + "\\", ref FreeBytesAvailable, ref TotalNumberOfBytes, ref TotalNumberOfFreeBytes);
                        if (IsReady)
                        {
                            // Uses the volume's total free bytes rather than FreeBytesAvailable,
                            // cast from ulong to long for formatting.
                            AvailableSpace = FormatBytes((long)TotalNumberOfFreeBytes);
                            TotalSize = FormatBytes((long)TotalNumberOfBytes);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the TB suffix is reached, then rounds
        /// to two places away from zero. Whole values print without decimals, tenths with one and
        /// the rest with up to two. For example, 1536 gives "1.5 KB", 1048576 gives "1 MB" and 1100
        /// gives "1.07 KB".
        /// </summary>
        private string FormatBytes(long bytes)
        {
            try
            {
                string[] suffix = { "B", "KB", "MB", "GB", "TB" };
                double dblBytes = bytes;
                int i = 0;

                // The bound on i stops at TB, so larger values stay in TB, such as 2048 TB.
                // Negative input skips the loop and prints in B.
                for (; dblBytes >= 1024 && i < suffix.Length - 1; i++, dblBytes /= 1024)
                {
                }

                dblBytes = Math.Round(dblBytes, 2, MidpointRounding.AwayFromZero);
                return (dblBytes % 1 == 0) ? String.Format("{0:0} {1}", dblBytes, suffix[i]) : ((dblBytes * 10) % 1 == 0) ? String.Format("{0:0.0} {1}", dblBytes, suffix[i]) : String.Format("{0:0.##} {1}", dblBytes, suffix[i]);
            }
            catch
            {
                return string.Format("{0} B", bytes);
            }
        }
        #endregion
    }
}
