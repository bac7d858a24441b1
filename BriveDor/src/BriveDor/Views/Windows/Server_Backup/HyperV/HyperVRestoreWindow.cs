using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Views.Windows.Server_Backup.HyperV
{
    /// <summary>
    /// The Hyper-V restore wizard (the restore tab's view model): Back, Next, Restore and Close
    /// move through its steps.
    /// </summary>
    public class HyperVRestoreWindow : Window
    {
        public HyperVRestoreWindow()
        {
            HyperVRestoreViewModel viewModel = HyperVControlViewModel.Instance.HyperVRestoreVM;
            DataContext = viewModel;
            Title = LocalizationUtility.GetLocalizationString("HYPERV_RESTORE");
            Width = 640;
            Height = 420;
            Content = WizardButtons.Make("BackCommand", "NextCommand", "HyperVRestoreNowCommand", "CloseHyperVPopupCommand");
        }
    }

    /// <summary>
    /// The row of wizard buttons the server restore windows show, bound to the commands of
    /// their view model.
    /// </summary>
    internal static class WizardButtons
    {
        public static UIElement Make(string back, string next, string restore, string close)
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(12) };
            foreach (string[] button in new[] { new[] { "BACK", back }, new[] { "NEXT", next }, new[] { "RESTORE", restore }, new[] { "CLOSE", close } })
            {
                Button control = new Button { Content = LocalizationUtility.GetLocalizationString(button[0]), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
                control.SetBinding(Button.CommandProperty, new Binding(button[1]));
                buttons.Children.Add(control);
            }
            return buttons;
        }
    }
}
