using System.Collections.Generic;
using System.ComponentModel;
using GarviNix.Utility;

namespace BriveDorModels.AdoptPC
{
    /// <summary>
    /// What the adoption screens show: the account's computers to replace, the header, and
    /// whether an operation is running.
    /// </summary>
    public class AdoptPCModel : INotifyPropertyChanged
    {
        private bool loadingAnimVisibility;

        public event PropertyChangedEventHandler PropertyChanged;

        public AdoptPCModel()
        {
            Header = new AdoptHeaderModel();
            DeviceIDs = new List<ComboBoxItemDeviceID>();
        }

        public AdoptHeaderModel Header { get; set; }
        public List<ComboBoxItemDeviceID> DeviceIDs { get; set; }

        public bool LoadingAnimVisibility
        {
            get { return loadingAnimVisibility; }
            set
            {
                loadingAnimVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LoadingAnimVisibility)));
            }
        }
    }

    /// <summary>
    /// The adoption screens' header: its title and whether it offers a way back.
    /// </summary>
    public class AdoptHeaderModel
    {
        public string Title { get; set; }
        public bool IsBackVisible { get; set; }
    }
}
