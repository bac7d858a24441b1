using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using OracleLib;

namespace BriveDor.ViewModels.ServerBackup.Oracle_Server
{
    /// <summary>
    /// The Oracle panel of the server backups: its login (the database account the restore
    /// works with), its backup tab and its restore tab.
    /// </summary>
    public class OracleServerControlViewModel : BaseViewModel
    {
        /// <summary>The panel; cleared to build it anew when the user comes from another panel.</summary>
        public static OracleServerControlViewModel _instance;

        public static OracleServerControlViewModel GetInstance
        {
            get { return _instance ?? (_instance = new OracleServerControlViewModel()); }
        }

        public OracleServerControlViewModel()
        {
            OracleServerLoginWindowVM = new OracleServerLoginWindowViewModel();
            OracleServerRestoreVM = new OracleServerRestoreViewModel { OracleServerLoginWindowViewModel = OracleServerLoginWindowVM };
            OracleServerVM = OracleServerRestoreVM.OracleServerVM;
        }

        public OracleServerLoginWindowViewModel OracleServerLoginWindowVM { get; private set; }
        public OracleServerViewModel OracleServerVM { get; private set; }
        public OracleServerRestoreViewModel OracleServerRestoreVM { get; private set; }

        /// <summary>Shows the login in place of the backup and restore tabs.</summary>
        public void LoadLoginWindow()
        {
            OracleServerLoginWindowVM.IsLoginViewVisible = true;
            OracleServerVM.IsOracleServerBackupVisible = false;
            OracleServerRestoreVM.IsOracleServerRestoreVisible = false;
        }
    }

    /// <summary>
    /// The Oracle backup tab: whether it shows, its progress panel and whether a backup runs.
    /// </summary>
    public class OracleServerViewModel : BaseViewModel
    {
        private bool isOracleServerBackupVisible;
        private bool isProgressTabVisible;

        public ServerBackupProgressViewModel OracleBackupProgressInstance { get; } = new ServerBackupProgressViewModel();

        public bool IsOracleServerBackupVisible
        {
            get { return isOracleServerBackupVisible; }
            set { SetProperty(ref isOracleServerBackupVisible, value); }
        }

        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set { SetProperty(ref isProgressTabVisible, value); }
        }
    }

    /// <summary>
    /// The Oracle login: the database account and host (the login view fills them), the Oracle
    /// client library they are used with, and whether the login succeeded.
    /// </summary>
    public class OracleServerLoginWindowViewModel : BaseViewModel
    {
        private bool isLoginSuccess;
        private bool isLoginViewVisible = true;

        public oraclass OracleInstance { get; } = new oraclass();
        public string OracleServerLoginUserName { get; set; }
        public string OraclePassword { get; set; }
        public string OracleServerLoginHostAddress { get; set; }

        public bool IsLoginSuccess
        {
            get { return isLoginSuccess; }
            set { SetProperty(ref isLoginSuccess, value); }
        }

        public bool IsLoginViewVisible
        {
            get { return isLoginViewVisible; }
            set { SetProperty(ref isLoginViewVisible, value); }
        }
    }
}
