/*
 * Lets the user pick a device in DeviceList and passes keyboard choices to the AdoptPCViewModel
 * held in DataContext. Enter, or the shortcut tested first, adds a new device; Alt+O replaces the
 * selected device. On load the first entry is selected and the control takes focus so KeyUp
 * reaches it. Enter pressed inside the list is caught earlier, in PreviewKeyDown.
 */
using BriveDor.ViewModels.LoginProcess.AdoptPC;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    /// <summary>
    /// Interaction logic for AdoptPCSelection.xaml
    /// </summary>
    public partial class AdoptPCSelection : UserControl
    {
        public AdoptPCSelection()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DeviceList.SelectedIndex = 0;
            Keyboard.Focus(this);
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The first condition reads the live keyboard state. Enter is matched from the
                // released key.
                if ((Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.A)) || e.Key == Key.Return)
                {
                    ((AdoptPCViewModel)DataContext).AddNewDevice(null);
                    Keyboard.ClearFocus();
                }
                else if (e.Key == Key.System && e.SystemKey == Key.O)
                {
                    // The direct cast expects a ComboBoxItemDeviceID. With no selection, null is
                    // passed on to ReplaceDevice.
                    GarviNix.Utility.ComboBoxItemDeviceID item = (GarviNix.Utility.ComboBoxItemDeviceID)DeviceList.SelectedItem;
                    ((AdoptPCViewModel)DataContext).ReplaceDevice(item);
                    Keyboard.ClearFocus();
                }
                // The event is marked handled whether or not a branch matched.
                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// A preview handler sees the key before DeviceList does, so Enter can be taken away from
        /// the list.
        /// </summary>
        private void DeviceList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return)
                {
                    base.OnKeyDown(e);
                }
                else
                {
                    ((AdoptPCViewModel)DataContext).AddNewDevice(null);
                    // Marking Enter handled during tunnelling keeps it from reaching the list's
                    // own key handling.
                    e.Handled = true;
                }
            }
            catch
            {
            }
        }
    }
}
