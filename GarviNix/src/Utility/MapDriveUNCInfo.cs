/*
 * Holds a drive letter, its UNC path, and a user name and password; all four start null and are
 * unchecked.
 */
namespace GarviNix.Utility
{
    public class MapDriveUNCInfo
    {

        public string DriveLetter
        {
            get;
            set;
        }


        public string UNCPath
        {
            get;
            set;
        }


        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }
    }
}
