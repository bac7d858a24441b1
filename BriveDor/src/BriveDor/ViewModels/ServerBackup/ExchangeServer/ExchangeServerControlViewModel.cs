using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.ServerBackup.ExchangeServer
{
    /// <summary>
    /// The Exchange panel of the server backups: its backup and restore tabs' view models and the
    /// Exchange server they work on. Opening the backup tab lists the server's databases (the
    /// Exchange helper's listing, MSExchangeServer.Fillexchangeview2010).
    /// </summary>
    public class ExchangeServerControlViewModel : BaseViewModel
    {
        private static ExchangeServerControlViewModel instance;
        private bool isExchangeServerBackupTabChecked;
        private ExchangeServerBackupViewModel exchangeServerBackupVM;
        private ExchangeServerRestoreViewModel exchangeServerRestoreVM;

        public static ExchangeServerControlViewModel Instance
        {
            get { return instance ?? (instance = new ExchangeServerControlViewModel()); }
        }

        public ServerBackupViewModel ServerBackupVM { get; set; }

        /// <summary>The installed Exchange (version as ExchangeServerUtil found it).</summary>
        public MSExchangeServer exchangeServer { get; set; }

        public ExchangeServerBackupViewModel ExchangeServerBackupVM
        {
            get { return exchangeServerBackupVM ?? (exchangeServerBackupVM = new ExchangeServerBackupViewModel()); }
        }

        public ExchangeServerRestoreViewModel ExchangeServerRestoreVM
        {
            get { return exchangeServerRestoreVM ?? (exchangeServerRestoreVM = new ExchangeServerRestoreViewModel()); }
        }

        public bool IsExchangeServerBackupTabChecked
        {
            get { return isExchangeServerBackupTabChecked; }
            set
            {
                SetProperty(ref isExchangeServerBackupTabChecked, value);
                if (value)
                    LoadDatabases();
            }
        }

        /// <summary>
        /// The server's databases for the backup tab, the saved selection checked.
        /// </summary>
        public void LoadDatabases()
        {
            exchangeServer = new MSExchangeServer(ExchangeServerUtil.sExchangeVersion);
            string serverName = string.Empty;
            string error = string.Empty;
            Hashtable databases = new Hashtable();
            exchangeServer.Fillexchangeview2010(ref serverName, ref databases, ref error);
            if (!string.IsNullOrEmpty(error))
                ObjUtil.Write_UITrace("ExchangeServerControlViewModel.LoadDatabases: " + error);
            string names = databases["EXCHDatabaseNames"] as string ?? string.Empty;
            ExchangeServerBackupVM.MSExchangeServerDBDetails = new ObservableCollection<MSEXchangeServerDatabaseDetails>(
                names.Split(new[] { SpecialCharacters.Backspace }, System.StringSplitOptions.RemoveEmptyEntries).Select(n => new MSEXchangeServerDatabaseDetails(n)));
            ExchangeServerBackupVM.Initialize_MSExchangeServerBackup_View();
        }
    }

    /// <summary>
    /// The installed Exchange's version, and the folder pickers of the Exchange screens.
    /// </summary>
    public static class ExchangeServerUtil
    {
        /// <summary>2010, 2013 ... ; 0 when Exchange is not installed.</summary>
        public static long sExchangeVersion;

        public static void GetExchangeVersionInfo()
        {
            sExchangeVersion = new MSExchangeServer(0).IsExchange();
        }

        /// <summary>
        /// A folder the user picks (a restore's backup folder with restore), owned by the view's
        /// window; empty when cancelled.
        /// </summary>
        public static string GetSelectedPath(string title, object view, bool restore)
        {
            TreeViewWindow window = new TreeViewWindow(title, string.Empty, false, false, false, null, restore ? FolderSelectionType.RestorePathSelection : FolderSelectionType.Standard);
            Window owner = Window.GetWindow(view as UserControl);
            if (owner != null)
            {
                window.Owner = owner;
                owner.IsEnabled = false;
            }
            if (window.ShowDialog() != true || window.CustomTree.SelectedTreeItem == null)
                return string.Empty;
            return window.CustomTree.SelectedTreeItem.FullPath;
        }
    }

    /// <summary>
    /// The steps of an Exchange restore, shown before a restore starts (Restore confirms it) or
    /// on their own ("how to restore").
    /// </summary>
    public class ExchangeServerRestoreStepsViewModel : BaseViewModel
    {
        public ExchangeServerRestoreStepsViewModel(bool isHowToRestore)
        {
            IsRestoreVisible = !isHowToRestore;
            Steps = LocalizationUtility.GetLocalizationString("EXCH_RESTORE_STEPS");
            RestoreCommand = new RelayCommand(o => Restore = true, o => IsRestoreVisible);
        }

        public string Steps { get; private set; }
        public bool IsRestoreVisible { get; private set; }

        /// <summary>The user confirmed the restore.</summary>
        public bool Restore { get; set; }

        public RelayCommand RestoreCommand { get; private set; }
    }
}
