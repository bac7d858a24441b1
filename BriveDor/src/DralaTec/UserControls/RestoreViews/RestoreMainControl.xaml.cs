/*
 * Code-behind for the main restore view. Each control instance creates its own RestoreViewModel
 * and binds to it. When that view model raises its view-log event, the control opens the activity
 * log window. The handler runs on whatever thread raised the event.
 */
using BriveDor.ViewModels.EVSOperations;
using DralaTec.UserControls.ShellViews;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Restore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace DralaTec.UserControls.RestoreViews
{
    /// <summary>
    /// Interaction logic for RestoreMainControl.xaml
    /// </summary>
    public partial class RestoreMainControl : UserControl
    {
        public RestoreMainControl()
        {
            InitializeComponent();
           var  restoreViewModel= new RestoreViewModel();
            this.DataContext = restoreViewModel;
           restoreViewModel.IsViewLogClickRaised += Vm_IsViewLogClickRaised;
        }
        
        private void Vm_IsViewLogClickRaised()
        {
            ActivityLogWindow activitylogwindow = new ActivityLogWindow { WindowStartupLocation = WindowStartupLocation.CenterScreen,Visibility=Visibility.Visible };
            // ShowDialog is modal, so the code that raised the event waits here until the log
            // window is closed.
            activitylogwindow.ShowDialog();
        }

        private void Vm_SetModelStatusReceived(RestoreGridViewModel vm, AuthListType type)
        {
           
        }
    }
}
