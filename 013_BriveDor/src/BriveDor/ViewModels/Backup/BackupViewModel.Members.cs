using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.Backup
{
    public partial class BackupViewModel : BaseViewModel
    {
        public delegate bool LoadTreeHandler();
        public delegate void BackupTreeHandler();

        /// <summary>
        /// The backup folder tree view loads its drives (true once loaded).
        /// </summary>
        public static event LoadTreeHandler OnLoadTree;

        /// <summary>
        /// The tree shows the selected folders, or the whole computer.
        /// </summary>
        public static event BackupTreeHandler OnCheckingFolderView;
        public static event BackupTreeHandler OnCheckingEntireComputer;

        /// <summary>
        /// The tree's checks are saved as the backup set, or its exclusions shown.
        /// </summary>
        public static event BackupTreeHandler OnSavingTree;
        public static event BackupTreeHandler OnSetExcludeView;
    }
}
