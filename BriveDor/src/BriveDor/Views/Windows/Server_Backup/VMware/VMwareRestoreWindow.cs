using System.Windows;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.Views.Windows.Server_Backup.HyperV;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Views.Windows.Server_Backup.VMware
{
    /// <summary>
    /// The VMware restore wizard (the restore tab's view model): Back, Next, Restore and Close
    /// move through its steps.
    /// </summary>
    public class VMwareRestoreWindow : Window
    {
        public VMwareRestoreWindow()
        {
            DataContext = VMWareViewModel.Instance.VMwareRestoreVM;
            Title = LocalizationUtility.GetLocalizationString("VMWARE_RESTORE");
            Width = 640;
            Height = 420;
            Content = WizardButtons.Make("BackCommand", "NextCommand", "VMWareRestoreNowCommand", "CloseVMwarePopupCommand");
        }
    }
}
