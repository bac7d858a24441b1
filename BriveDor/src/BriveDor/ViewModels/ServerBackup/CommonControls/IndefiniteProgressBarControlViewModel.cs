using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.ServerBackup.CommonControls
{
    /// <summary>
    /// A progress panel with no percentage (the restore to Microsoft 365): its heading and the
    /// item being worked on.
    /// </summary>
    public class IndefiniteProgressBarControlViewModel : BaseViewModel
    {
        private string headerText;
        private string fileNameText;

        public string HeaderText
        {
            get { return headerText; }
            set { SetProperty(ref headerText, value, "HeaderText"); }
        }

        public string FileNameText
        {
            get { return fileNameText; }
            set { SetProperty(ref fileNameText, value, "FileNameText"); }
        }
    }
}
