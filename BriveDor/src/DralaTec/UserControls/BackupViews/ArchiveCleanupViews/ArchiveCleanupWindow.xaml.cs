/*
 * Code-behind for the archive cleanup window. It builds the window from its markup and binds it to
 * a cleanup view model.
 */
using BriveDor.ViewModels;
using BriveDor.ViewModels.Backup;
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.BackupViews.ArchiveCleanupViews
{
    /// <summary>
    /// Interaction logic for ArchiveCleanupWindow.xaml
    /// </summary>
    public partial class ArchiveCleanupWindow : Window
    {
        public bool ArchiveCleanupLoadWindowVisible = true, DeleteListLoadWindowVisible = false;
        public ArchiveCleanupWindow()
        {
            InitializeComponent();

            // Each window gets its own new view model, so cleanup state is not shared between
            // window instances.
            this.DataContext = new ArchiveCleanupViewModel();
           
        }
    }
}
