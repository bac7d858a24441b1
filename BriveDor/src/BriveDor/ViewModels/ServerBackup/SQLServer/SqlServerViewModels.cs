using System.Windows;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using GarviNix.TCP;

namespace BriveDor.ViewModels.ServerBackup.SQLServer
{
    /// <summary>
    /// The SQL Server panel of the server backups: which of its pages shows (login, backup,
    /// restore) and whether the login to the SQL Server succeeded.
    /// </summary>
    public class SqlServerControlViewModel : BaseViewModel
    {
        private static SqlServerControlViewModel instance;
        private bool loginSuccess;
        private bool isSqlBackupTabVisible;
        private bool isSqlRestoreTabVisible;
        private bool isSqlLoginPageVisible;
        private bool sqlServerBackup;

        public static SqlServerControlViewModel Instance
        {
            get { return instance ?? (instance = new SqlServerControlViewModel()); }
        }

        public bool LoginSuccess { get { return loginSuccess; } set { SetProperty(ref loginSuccess, value); } }
        public bool IsSqlBackupTabVisible { get { return isSqlBackupTabVisible; } set { SetProperty(ref isSqlBackupTabVisible, value); } }
        public bool IsSqlRestoreTabVisible { get { return isSqlRestoreTabVisible; } set { SetProperty(ref isSqlRestoreTabVisible, value); } }
        public bool IsSqlLoginPageVisible { get { return isSqlLoginPageVisible; } set { SetProperty(ref isSqlLoginPageVisible, value); } }
        public bool SqlServerBackup { get { return sqlServerBackup; } set { SetProperty(ref sqlServerBackup, value); } }
    }

    /// <summary>
    /// The SQL Server backup page: its destination choice (online, local, express) and the
    /// progress of a running SQL backup, which the service reports over TCP.
    /// </summary>
    public class SqlBackupViewModel : BaseViewModel
    {
        private static SqlBackupViewModel instance;
        private bool isProgressTabVisible;

        public static SqlBackupViewModel Instance
        {
            get { return instance ?? (instance = new SqlBackupViewModel()); }
        }

        public bool IsProgressTabVisible { get { return isProgressTabVisible; } set { SetProperty(ref isProgressTabVisible, value); } }
        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }

        /// <summary>"Online", "Local" or "Express": where the running backup goes.</summary>
        public string CurrentOnlineLocalCloudDriveSelection { get; set; } = "Online";

        public ServerBackupProgressViewModel SqlProgressBackupControlInstance { get; } = new ServerBackupProgressViewModel();

        /// <summary>
        /// A SQL backup's progress shows the progress page; its result hides it.
        /// </summary>
        public void Instance_MessageReceived(object sender, TCPMessage message)
        {
            ProgressResponse progress = message as ProgressResponse;
            if (progress != null && (progress.OpType == OpType.SQLProgress || progress.OpType == OpType.SQLLocal || progress.OpType == OpType.SQLBoth))
            {
                CurrentOnlineLocalCloudDriveSelection = progress.OpType == OpType.SQLLocal ? "Local" : "Online";
                IsProgressTabVisible = true;
            }
            else if (message is BackupRestoreResult && IsProgressTabVisible && ((BackupRestoreResult)message).OpType.IndexOf("SQL", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                IsProgressTabVisible = false;
            }
        }
    }
}
