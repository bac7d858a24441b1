/*
 * Binds the minimized progress view to the single static ProgressViewModel instance instead of
 * creating its own view model.
 */
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.Backup;

namespace BriveDor.Views.UserControls.Backup
{
    /// <summary>
    /// Interaction logic for MinimzedProgressControl.xaml
    /// </summary>
    public partial class MinimzedProgressControl : UserControl
    {
        public MinimzedProgressControl()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against this shared
            // instance.
            this.DataContext = ProgressViewModel.Instance;
        }
    }
}
