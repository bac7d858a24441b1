/*
 * Code-behind for the view that changes the backup set. It reuses the single backup view model
 * from ViewModelService, so changes made here are seen by every other view bound to it.
 */
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.BackupViews
{
    /// <summary>
    /// Interaction logic for ChangeBackupSet.xaml
    /// </summary>
    public partial class ChangeBackupSet : UserControl
    {
        public ChangeBackupSet()
        {
            InitializeComponent();
            this.DataContext = BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.BackupViewModel;
        }
    }
}
