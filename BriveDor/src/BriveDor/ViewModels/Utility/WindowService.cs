using System.Linq;
using System.Windows;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The program's open windows.
    /// </summary>
    public static class WindowService
    {
        /// <summary>
        /// Closes the dialogs (every window but the main one), as when the user signs out.
        /// </summary>
        public static void CloseAllOpenDialogWindows()
        {
            Application application = Application.Current;
            if (application == null)
                return;
            application.Dispatcher.Invoke(() =>
            {
                foreach (Window window in application.Windows.Cast<Window>().Where(w => w != application.MainWindow).ToList())
                    window.Close();
            });
        }
    }
}
