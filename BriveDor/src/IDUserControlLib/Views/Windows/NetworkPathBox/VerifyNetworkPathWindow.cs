using System.Windows;
using System.Windows.Controls;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.ViewModels.Utility;

namespace IDUserControlLib.Views.Windows.NetworkPathBox
{
    /// <summary>
    /// Asks for a network path (when it is new) and its credentials, and connects to it; status
    /// tells whether it succeeded.
    /// </summary>
    public class VerifyNetworkPathWindow : DialogWindow
    {
        public VerifyNetworkPathWindowViewModel VerifyNetworkPathWindowVM { get; private set; }

        public bool status
        {
            get { return VerifyNetworkPathWindowVM.Status; }
        }

        public VerifyNetworkPathWindow(bool isNewPath, string path)
        {
            VerifyNetworkPathWindowVM = new VerifyNetworkPathWindowViewModel(isNewPath, path);
            DataContext = VerifyNetworkPathWindowVM;
            VerifyNetworkPathWindowVM.CloseRequested += Close;
            Title = LocalizationUtility.GetLocalizedMessage("AUTHENTICATE");

            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            AddTextField(panel, @"\\server\share", "UNCPath", !isNewPath);
            AddTextField(panel, LocalizationUtility.GetLocalizedMessage("USRNAME"), "Username", false);
            AddPasswordField(panel, LocalizationUtility.GetLocalizedMessage("PASSWORD"), p => VerifyNetworkPathWindowVM.Password = p);
            AddErrorText(panel);
            AddButtons(panel,
                new Button { Content = LocalizationUtility.GetLocalizedMessage("AUTHENTICATE"), Command = VerifyNetworkPathWindowVM.VerifyCommand, IsDefault = true },
                new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), Command = VerifyNetworkPathWindowVM.CancelCommand, IsCancel = true });
            Content = panel;
        }
    }
}
