using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace IDUserControlLib.ViewModels.MessageBoxServices
{
    /// <summary>
    /// The popup window of BriveDorMessageBoxForm: title, message, an optional link and a row of
    /// buttons; Ask answers the index of the button that closed it (-1 when closed otherwise).
    /// </summary>
    internal class MessageBoxWindow : Window
    {
        private int answer = -1;

        internal static int Ask(string message, PopupType popupType, WindowType windowType, bool checkOnTop, string linkText, string url, params string[] buttons)
        {
            MessageBoxWindow window = new MessageBoxWindow(message, popupType, checkOnTop || windowType == WindowType.Tray || windowType == WindowType.TOPMOST, linkText, url, buttons);
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != window && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.ShowDialog();
            return window.answer;
        }

        private MessageBoxWindow(string message, PopupType popupType, bool topMost, string linkText, string url, string[] buttons)
        {
            Title = ResourceDictionary.Resources.GetResource("SAppName") + " - " + BriveDorMessageBoxForm.KindOf(popupType);
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = topMost;
            MaxWidth = 520;

            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message ?? string.Empty, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) });
            if (!string.IsNullOrEmpty(linkText) && !string.IsNullOrEmpty(url))
            {
                Hyperlink link = new Hyperlink(new Run(linkText));
                link.Click += (s, e) => BriveDorMessageBoxForm.OpenLink(url);
                panel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 0, 0, 12) });
            }
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            for (int i = 0; i < buttons.Length; i++)
            {
                int index = i;
                Button button = new Button { Content = buttons[i], MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsDefault = i == 0 };
                button.Click += (s, e) =>
                {
                    answer = index;
                    Close();
                };
                row.Children.Add(button);
            }
            panel.Children.Add(row);
            Content = panel;
            Background = SystemColors.WindowBrush;
        }
    }
}
