/*
 * Code-behind for the main backup view. It binds to the shared backup view model from
 * ViewModelService and opens the activity log as a modal window when the service raises its
 * view-log event. The UI synchronization context is captured in the constructor, so that event is
 * handed back to the UI thread.
 */
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels;
using DralaTec.UserControls.ShellViews;
using BriveDor.ViewModels.ViewModelServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DralaTec.UserControls.BackupViews
{
    /// <summary>
    /// Interaction logic for BackupMainControl.xaml
    /// </summary>
    public partial class BackupMainControl : UserControl
    {
        System.Threading.SynchronizationContext uisync;
        public BackupMainControl()
        {
            InitializeComponent();
            
            DataContext = ViewModelService.Instance.BackupViewModel;
            // This is captured here because the constructor runs on the UI thread, which is the
            // thread the handler must marshal to.
            uisync = System.Threading.SynchronizationContext.Current;
            
            ViewModelService.Instance.IsViewLogClickRaised += BackupViewModel_IsViewLogClickRaised;
        }

        void BackupViewModel_IsViewLogClickRaised()
        {
            // Send blocks the raising thread until ShowViewlogs returns, which is after the modal
            // log window closes.
            uisync.Send(x =>
            {
                ShowViewlogs();
            }, null);
           
        }
        private void ShowViewlogs()
        {
            ActivityLogWindow activitylogwindow = new ActivityLogWindow { WindowStartupLocation = WindowStartupLocation.CenterScreen, Visibility = Visibility.Visible };
            activitylogwindow.ShowDialog();
        }        
 
    }


}
