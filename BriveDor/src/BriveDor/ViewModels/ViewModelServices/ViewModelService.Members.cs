using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.ViewModelServices
{
    public sealed partial class ViewModelService : BaseViewModel
    {
        private BackupViewModel backupViewModel;
        private bool isMicrocentreAccount;

        public delegate void UpdateVisibilityForMicrocentreAccountHandler(bool isMicrocentre);

        /// <summary>
        /// Raised when the account turns out to be (or not to be) a partner-plan account, whose
        /// screens hide some options.
        /// </summary>
        public event UpdateVisibilityForMicrocentreAccountHandler UpdateVisibilityForMicrocentreAccountEvent;

        /// <summary>
        /// The backup screen's view model, made on first use (the backup view binds it).
        /// </summary>
        public BackupViewModel BackupViewModel
        {
            get { return backupViewModel ?? (backupViewModel = new BackupViewModel(null)); }
        }

        public bool IsMicrocentreAccount
        {
            get { return isMicrocentreAccount; }
            set
            {
                isMicrocentreAccount = value;
                UpdateVisibilityForMicrocentreAccountEvent?.Invoke(value);
                RaisePropertyChanged(nameof(IsMicrocentreAccount));
            }
        }
    }
}
