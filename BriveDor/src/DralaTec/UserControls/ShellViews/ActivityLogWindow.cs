using System.Windows;
using System.Windows.Forms.Integration;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// The activity log (the widget library's log viewer: backup and restore logs, their
    /// details and deletion).
    /// </summary>
    public class ActivityLogWindow : Window
    {
        public ActivityLogWindow()
        {
            Title = "Activity log";
            Width = 900;
            Height = 600;
            Content = new WindowsFormsHost { Child = new global::UserControls.LogViewer() };
        }
    }
}
