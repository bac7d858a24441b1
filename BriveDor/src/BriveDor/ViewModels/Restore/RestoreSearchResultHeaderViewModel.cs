using System.Collections.ObjectModel;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;

namespace BriveDor.ViewModels.Restore
{
    /// <summary>
    /// The header shown over a restore search's results: what was searched where, the versions
    /// of a local disk-image search, and back, delete and share of the checked results.
    /// </summary>
    public class RestoreSearchResultHeaderViewModel : BaseViewModel
    {
        public delegate void SearchHeaderHandler();

        public event SearchHeaderHandler GoBackEvent;
        public event SearchHeaderHandler DeleteEvent;
        public event SearchHeaderHandler ShareEvent;

        private bool isVisible;
        private bool isVersionVisible;
        private bool isOnlineSearch;
        private bool isDeleteBtnEnabled;
        private string searchLocation = string.Empty;
        private string searchHeaderName = string.Empty;
        private string searchText = string.Empty;
        private ObservableCollection<string> wimlibVersionList = new ObservableCollection<string>();

        public RestoreSearchResultHeaderViewModel()
        {
            GoBackCommand = new RelayCommand(o => GoBackEvent?.Invoke());
            DeleteCommand = new RelayCommand(o => DeleteEvent?.Invoke());
            ShareCommand = new RelayCommand(o => ShareEvent?.Invoke());
        }

        public RelayCommand GoBackCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommand ShareCommand { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        public bool IsVersionVisible
        {
            get { return isVersionVisible; }
            set { SetProperty(ref isVersionVisible, value); }
        }

        public bool IsOnlineSearch
        {
            get { return isOnlineSearch; }
            set { SetProperty(ref isOnlineSearch, value); }
        }

        public bool IsDeleteBtnEnabled
        {
            get { return isDeleteBtnEnabled; }
            set { SetProperty(ref isDeleteBtnEnabled, value); }
        }

        /// <summary>
        /// Where the search looked, as "[Location: ...]".
        /// </summary>
        public string SearchLocation
        {
            get { return searchLocation; }
            set { SetProperty(ref searchLocation, value); }
        }

        public string SearchHeaderName
        {
            get { return searchHeaderName; }
            set { SetProperty(ref searchHeaderName, value); }
        }

        public string SearchText
        {
            get { return searchText; }
            set { SetProperty(ref searchText, value); }
        }

        public ObservableCollection<string> WimlibVersionList
        {
            get { return wimlibVersionList; }
            set { SetProperty(ref wimlibVersionList, value); }
        }

        public void ResetProperties()
        {
            IsVisible = false;
            IsVersionVisible = false;
            IsDeleteBtnEnabled = false;
            SearchText = string.Empty;
            SearchLocation = string.Empty;
        }
    }
}
