using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Properties
{
    /// <summary>
    /// Titles of the server backups' folder pickers, from the message table.
    /// </summary>
    public static partial class Resources
    {
        public static string HYPERV_BACKUP_LOCATION_TITLE
        {
            get { return LocalizationUtility.GetLocalizedMessage("HYPERV_BACKUP_LOCATION_TITLE"); }
        }

        public static string EXCH_BACKUP_LOCATION_TITLE
        {
            get { return LocalizationUtility.GetLocalizedMessage("EXCH_BACKUP_LOCATION_TITLE"); }
        }
    }
}
