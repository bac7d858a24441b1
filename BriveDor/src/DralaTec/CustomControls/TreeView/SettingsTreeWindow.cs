using System.Windows;
using System.Windows.Controls;
using IDUserControlLib.ViewModels.Utility;

namespace DralaTec.CustomControls.TreeView
{
    /// <summary>
    /// The settings' window to check folders and files of this computer (its tree is the backup
    /// tree, BackupTreeView); ShowDialog answers true for OK.
    /// </summary>
    public class SettingsTreeWindow : Window
    {
        public BackupTreeView tree { get; private set; }

        public SettingsTreeWindow()
        {
            Width = 520;
            Height = 560;
            tree = new BackupTreeView();
            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            Button ok = new Button { Content = LocalizationUtility.GetLocalizedMessage("OK"), MinWidth = 80, IsDefault = true };
            ok.Click += (s, e) => DialogResult = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true });
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(tree);
            Content = panel;
        }
    }
}
