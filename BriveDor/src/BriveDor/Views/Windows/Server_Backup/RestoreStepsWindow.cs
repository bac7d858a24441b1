using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Views.Windows
{
    /// <summary>
    /// Shows the steps of a restore (its view model's Steps); Restore (when the view model offers
    /// it, RestoreCommand) confirms and closes.
    /// </summary>
    public class RestoreStepsWindow : Window
    {
        public RestoreStepsWindow()
        {
            Width = 520;
            Height = 360;
            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button restore = new Button { Content = LocalizationUtility.GetLocalizationString("RESTORE"), MinWidth = 80 };
            restore.SetBinding(Button.CommandProperty, new Binding("RestoreCommand"));
            restore.Click += (s, e) => Close();
            Button close = new Button { Content = LocalizationUtility.GetLocalizationString("CLOSE"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            close.Click += (s, e) => Close();
            buttons.Children.Add(restore);
            buttons.Children.Add(close);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            TextBlock steps = new TextBlock { TextWrapping = TextWrapping.Wrap };
            steps.SetBinding(TextBlock.TextProperty, new Binding("Steps"));
            panel.Children.Add(new ScrollViewer { Content = steps });
            Content = panel;
        }
    }
}
