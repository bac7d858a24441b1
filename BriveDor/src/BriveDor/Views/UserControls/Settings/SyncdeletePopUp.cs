using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.EVSOperations;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Views.UserControls.Settings
{
    /// <summary>
    /// Archive clean-up's list of backed-up files that are no longer on this computer (Filelist,
    /// filled by the clean-up). Delete removes them from the backup; closing the window ends the
    /// clean-up (SyncWindowCloseEvent).
    /// </summary>
    public class SyncdeletePopUp : Window
    {
        public delegate void SyncDeleteWindowOpenHandler();
        public event SyncDeleteWindowOpenHandler SyncWindowCloseEvent;

        public ListView Filelist { get; private set; }
        public TextBlock OperationMessage1 { get; private set; }
        public Button SyncDelete { get; private set; }

        public SyncdeletePopUp()
        {
            Title = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
            Width = 560;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            OperationMessage1 = new TextBlock { Text = LocalizationUtility.GetLocalizedMessage("MSG_FILES_SCANNING"), Visibility = Visibility.Hidden, Margin = new Thickness(0, 0, 0, 8) };
            DockPanel.SetDock(OperationMessage1, Dock.Top);
            panel.Children.Add(OperationMessage1);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            SyncDelete = new Button { Content = LocalizationUtility.GetLocalizedMessage("DELETE"), MinWidth = 80 };
            SyncDelete.Click += async (s, e) =>
            {
                List<string> files = Filelist.Items.Cast<object>().Select(item => item.ToString()).ToList();
                SyncDelete.IsEnabled = false;
                string errors = await new Delete(null, AuthListType.OnlineTreeview).Delete_Function(files, DeleteType.RestoreDelete);
                if (!string.IsNullOrEmpty(errors))
                    BriveDorMessageBoxForm.Show(errors, PopupType.ERROR);
                Close();
            };
            Button cancel = new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            cancel.Click += (s, e) => Close();
            buttons.Children.Add(SyncDelete);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            Filelist = new ListView();
            panel.Children.Add(Filelist);
            Content = panel;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (Owner != null)
                Owner.IsEnabled = true;
            SyncWindowCloseEvent?.Invoke();
            base.OnClosed(e);
        }
    }
}
