// The tray's windows in their plainest form (their XAML is not in the repository): each shows its
// view model (DataContext) and closes or hides when the view model asks. Window titles are the
// names the tray finds them by.
using System.Windows;
using LorsaRel.View_Models;
using LorsaRel.ViewModels;

namespace LorsaRel.Views.Windows
{
    /// <summary>
    /// The backup status notification above the tray.
    /// </summary>
    public class DesktopNotification : Window
    {
        public DesktopNotification()
        {
            DesktopNotifyViewModel viewModel = new DesktopNotifyViewModel();
            viewModel.CloseAppEvent += Hide;
            DataContext = viewModel;
        }
    }

    /// <summary>
    /// The progress of a scheduled backup or restore.
    /// </summary>
    public class ShowProgress : Window
    {
        public ShowProgress()
        {
            ShowProgressViewModel viewModel = new ShowProgressViewModel();
            viewModel.CloseAppEvent += () => Dispatcher.Invoke(Hide);
            DataContext = viewModel;
        }
    }
}

namespace LorsaRel.Views
{
    /// <summary>
    /// The proxy settings.
    /// </summary>
    public class Preferences : Window
    {
        public Preferences()
        {
            Title = "Preferences";
            PreferencesViewModel viewModel = new PreferencesViewModel();
            viewModel.CloseAppEvent += Close;
            DataContext = viewModel;
        }
    }

    /// <summary>
    /// The error report to support.
    /// </summary>
    public class SendErrorReport : Window
    {
        public SendErrorReport()
        {
            Title = "SendErrorReport";
            ErrorReportViewModel viewModel = new ErrorReportViewModel();
            viewModel.HideWindowEvent += Hide;
            viewModel.CloseAppEvent += Close;
            DataContext = viewModel;
        }
    }

    /// <summary>
    /// The activity log (its view is not in the repository).
    /// </summary>
    public class ActivityLogLaunch : Window
    {
        public ActivityLogLaunch()
        {
            Title = "ActivityLog";
        }
    }
}
