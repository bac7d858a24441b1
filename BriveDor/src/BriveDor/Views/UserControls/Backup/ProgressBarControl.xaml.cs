/*
 * Each instance starts with the shared ProgressViewModel.Instance as its DataContext, so all
 * instances bind to the same progress state.
 */
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.Network;
using System.Windows;
using System.Windows.Controls;

namespace BriveDor.Views.UserControls.Backup
{
    /// <summary>
    /// Interaction logic for ProgressBarControl.xaml
    /// </summary>
    public partial class ProgressBarControl : System.Windows.Controls.UserControl
    {
        public ProgressBarControl()
        {
            InitializeComponent();
            this.DataContext = ProgressViewModel.Instance;
        }
    }
}
