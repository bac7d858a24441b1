using System.Windows;
using System.Windows.Controls;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.ViewModels.Utility;

namespace IDUserControlLib.Views.Windows.NetworkPathBox
{
    /// <summary>
    /// Asks for the credentials of a mapped drive's share and connects the drive; its
    /// DataContext, a MapDriveAuthWindowViewModel, holds the result.
    /// </summary>
    public class MapDriveAuthWindow : DialogWindow
    {
        public MapDriveAuthWindow(string driveLetter, string uncPath, bool isUNCPathEditable)
        {
            MapDriveAuthWindowViewModel vm = new MapDriveAuthWindowViewModel(driveLetter, uncPath, isUNCPathEditable);
            DataContext = vm;
            vm.CloseRequested += Close;
            Title = LocalizationUtility.GetLocalizedMessage("AUTHENTICATE") + " " + vm.MapDriveLetter + ":";

            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            AddTextField(panel, "UNC", "UNCPath", !isUNCPathEditable);
            AddTextField(panel, LocalizationUtility.GetLocalizedMessage("USRNAME"), "Username", false);
            AddPasswordField(panel, LocalizationUtility.GetLocalizedMessage("PASSWORD"), p => vm.Password = p);
            AddErrorText(panel);
            AddButtons(panel,
                new Button { Content = LocalizationUtility.GetLocalizedMessage("AUTHENTICATE"), Command = vm.ConnectCommand, IsDefault = true },
                new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), Command = vm.CancelCommand, IsCancel = true });
            Content = panel;
        }
    }
}
