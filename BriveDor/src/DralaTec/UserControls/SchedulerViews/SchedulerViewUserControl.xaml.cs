/*
 * Scheduler view that, once its XAML is initialised, creates a new SchedulerViewModel and binds it
 * as DataContext.
 */
using BriveDor.ViewModels;
using BriveDor.ViewModels.Scheduler;
using System.Windows.Controls;

namespace DralaTec.UserControls.SchedulerViews
{
    public partial class SchedulerViewUserControl : UserControl
    {
        public SchedulerViewUserControl()
        {
            InitializeComponent();
            DataContext = new SchedulerViewModel();
        }
    }
}
