using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BriveDor.ViewModels.LoginProcess;
using IDUserControlLib.ViewModels.Utility;

namespace DralaTec.UserControls.ShellViews.OTPVerificationWindow
{
    /// <summary>
    /// Two-step verification: the code sent by e-mail or SMS, or from the authenticator app
    /// (OTPVerifyViewModel does the work); _status is true once the code was accepted.
    /// </summary>
    public class OTPVerifyWindow : Window
    {
        public bool _status;

        public OTPVerifyWindow(string mailId, string otpType)
        {
            OTPVerifyViewModel vm = new OTPVerifyViewModel(mailId, otpType);
            DataContext = vm;
            vm.OTPWindowCloseReceived += status =>
            {
                _status = status;
                Close();
            };
            Title = LocalizationUtility.GetLocalizedMessage("AUTHENTICATE");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            TextBlock sentTo = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
            sentTo.SetBinding(TextBlock.TextProperty, new Binding("MailID"));
            panel.Children.Add(sentTo);
            PasswordBox code = new PasswordBox { MinWidth = 240 };
            panel.Children.Add(code);
            TextBlock error = new TextBlock { Foreground = System.Windows.Media.Brushes.Firebrick, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 };
            error.SetBinding(TextBlock.TextProperty, new Binding("RateLimiterErrorMessage"));
            panel.Children.Add(error);
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            row.Children.Add(new Button { Content = LocalizationUtility.GetLocalizedMessage("OK"), MinWidth = 80, IsDefault = true, Command = vm.VerifyCommand, CommandParameter = code });
            row.Children.Add(new Button { Content = "Resend", MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), Command = vm.ResendLink });
            row.Children.Add(new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true, Command = vm.CancelCommand });
            panel.Children.Add(row);
            Content = panel;
        }
    }

    /// <summary>
    /// Two-step verification with an authenticator app: the same window, for the app's code.
    /// </summary>
    public class QRVerificationWindow : OTPVerifyWindow
    {
        public QRVerificationWindow()
            : base(string.Empty, "3")
        {
        }
    }
}
