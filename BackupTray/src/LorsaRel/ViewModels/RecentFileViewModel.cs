/*
 * Holds one entry of a recent-files list. The constructor takes a full path, a display name and an
 * operation code. It turns the code into a localized label and flags the entry as deleted when the
 * code marks a deletion. OpenFileCommand passes its command parameter to the shared sync helper so
 * the file can be opened.
 */
using LorsaRel.View_Models;
using LorsaRel.ViewModels.Utility;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;

namespace LorsaRel.ViewModels
{
    public class RecentFileViewModel : BaseViewModel
    {
        private string _fullPath;
        private string _displayName;
        private string _opeartionName;
        private bool _isDeleted;

        /// <summary>
        /// Codes 0 and 5 are the manual and automatic delete labels, so only they set IsDeleted.
        /// Example: op 2 gives the sync-down label and false; op 9 gives an empty label and false.
        /// </summary>
        public RecentFileViewModel(string fullPath, string fileName, int op)
        {
            _fullPath = fullPath;
            _displayName = fileName;
            _opeartionName = GetOperationName(op);
            _isDeleted = op == 0 || op == 5;
        }

        public string FileName
        {
            get
            {
                return _displayName;
            }
        }
        public string OperationName
        {
            get
            {
                return _opeartionName;
            }
        }
        public string FullPath
        {
            get
            {
                return _fullPath;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
        }

        RelayCommand openFileCommand = null;
        public RelayCommand OpenFileCommand
        {
            get
            {
                if (openFileCommand == null)
                {
                    openFileCommand = new RelayCommand(this.OpenFileCommandExecute);
                }
                return openFileCommand;
            }
            set
            {
                openFileCommand = value;
            }
        }
        /// <summary>
        /// Codes 0 through 5 each map to one localized label key. Any other code yields an empty
        /// string.
        /// </summary>
        private string GetOperationName(int op)
        {
            switch (op)
            {
                case 0:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_DELETED");
                case 1:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_SYNCUP");
                case 2:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_SYNCDN");
                case 3:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_RENAMED");
                case 4:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_AUTORENAMED");
                case 5:
                    return LocalizationUtility.GetLocalizationString("LBL_RECENT_AUTODELETED");
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// The command parameter, not FullPath, is what gets opened. A parameter that is not a
        /// string throws InvalidCastException.
        /// </summary>
        private void OpenFileCommandExecute(object obj)
        {
            TrayViewModelService.Instance.SyncHelper.FileOpenCommand((string)obj);
        }
    }
}
