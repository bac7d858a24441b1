using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IDUserControlLib.Views.Windows
{
    /// <summary>
    /// Base of the library's dialogs: the owner, which callers disable while the dialog is open,
    /// is enabled again when it closes; and small helpers to lay out labelled fields.
    /// </summary>
    public class DialogWindow : Window
    {
        public DialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (Owner != null)
                Owner.IsEnabled = true;
            base.OnClosed(e);
        }

        protected static TextBox AddTextField(Panel panel, string label, string path, bool isReadOnly)
        {
            panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(0, 6, 0, 2) });
            TextBox box = new TextBox { MinWidth = 320, IsReadOnly = isReadOnly };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            panel.Children.Add(box);
            return box;
        }

        protected static PasswordBox AddPasswordField(Panel panel, string label, Action<string> setPassword)
        {
            panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(0, 6, 0, 2) });
            PasswordBox box = new PasswordBox { MinWidth = 320 };
            box.PasswordChanged += (s, e) => setPassword(box.Password);
            panel.Children.Add(box);
            return box;
        }

        protected static void AddErrorText(Panel panel)
        {
            TextBlock error = new TextBlock { Foreground = System.Windows.Media.Brushes.Firebrick, TextWrapping = TextWrapping.Wrap, MaxWidth = 320, Margin = new Thickness(0, 6, 0, 0) };
            error.SetBinding(TextBlock.TextProperty, new Binding("ErrorMessage"));
            panel.Children.Add(error);
        }

        protected static void AddButtons(Panel panel, params Button[] buttons)
        {
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            foreach (Button button in buttons)
            {
                button.MinWidth = 80;
                button.Margin = new Thickness(8, 0, 0, 0);
                row.Children.Add(button);
            }
            panel.Children.Add(row);
        }
    }
}
