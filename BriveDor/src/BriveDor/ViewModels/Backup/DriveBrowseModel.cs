/*
 * Holds one entry of the drive list: a display name, a numeric index that the drive-filling code
 * sets from the connection type, and the drive's details. Only the name and index raise change
 * notifications.
 */
using GarviNix.Utility;

namespace BriveDor.ViewModels.Backup
{
    internal class DriveBrowseModel : BaseViewModels.BaseViewModel
    {
        public DriveDetails DriveDetail { get; set; }

        private string driveName;
        public string DriveName
        {
            get { return driveName; }
            set
            {
                // The equality check skips the notification when the same name is assigned again.
                if (driveName != value)
                {
                    driveName = value;
                    RaisePropertyChanged("DriveName");
                }
            }
        }

        private int driveIndex;
        public int DriveIndex
        {
            get { return driveIndex; }
            set
            {
                if (driveIndex != value)
                {
                    driveIndex = value;
                    RaisePropertyChanged("DriveIndex");
                }
            }
        }

    }
}
