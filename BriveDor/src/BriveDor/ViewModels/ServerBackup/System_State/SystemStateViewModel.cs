using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;

namespace BriveDor.ViewModels.ServerBackup.System_State
{
    /// <summary>
    /// The system state panel of the server backups: its destination choice and whether a
    /// system state backup is in progress.
    /// </summary>
    public class SystemStateViewModel : BaseViewModel
    {
        private static SystemStateViewModel instance;
        private bool isProgressTabVisible;

        public static SystemStateViewModel Instance
        {
            get { return instance ?? (instance = new SystemStateViewModel()); }
        }

        public bool IsProgressTabVisible { get { return isProgressTabVisible; } set { SetProperty(ref isProgressTabVisible, value); } }
        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }

        /// <summary>"Online", "Local" or "Express": where the running backup goes.</summary>
        public string CurrentOnlineLocalCloudDriveSelection { get; set; } = "Online";
    }
}
