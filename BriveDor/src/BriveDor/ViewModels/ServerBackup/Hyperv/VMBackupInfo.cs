using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// A row of the Hyper-V restore list: a backed-up virtual machine (name, id, metadata and
    /// disk files) with its disks as children, or a disk under one.
    /// </summary>
    public class VMBackupInfo : INotifyPropertyChanged
    {
        private bool ischecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMBackupInfo()
        {
            Children = new ObservableCollection<VMBackupInfo>();
        }

        public string Name { get; set; }
        public string VMID { get; set; }
        public string MetaDataFile { get; set; }
        public string VHDFile { get; set; }
        public bool IsCheckboxVisible { get; set; }
        public ObservableCollection<VMBackupInfo> Children { get; private set; }

        public bool Ischecked
        {
            get { return ischecked; }
            set
            {
                ischecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ischecked"));
            }
        }
    }

    /// <summary>
    /// The outcome of one virtual machine's restore, for the summary.
    /// </summary>
    public class RestoreDetails
    {
        public string vmName;
        public bool bSuccess;
        public string sError = string.Empty;
    }
}
