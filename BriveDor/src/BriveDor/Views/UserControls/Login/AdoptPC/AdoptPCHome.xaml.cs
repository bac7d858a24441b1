/*
 * Keyboard handling for a device-adoption screen: the add button takes focus when the control
 * becomes visible. On key-up, Return or Alt+A calls the view model's add action, and Alt+R calls
 * its replace action.
 */
namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    using BriveDor.ViewModels.LoginProcess.AdoptPC;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for AdoptPCHome.xaml
    /// </summary>
    public partial class AdoptPCHome : UserControl
    {
        public AdoptPCHome()
        {
            this.InitializeComponent();
            // Gives the control keyboard focus once it is loaded, so the shortcuts work before
            // anything is clicked.
            this.Loaded += (s, e) => { Keyboard.Focus(this); };
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as AdoptPCHome).IsVisible)
            {
                this.addNameDeviceButton.Focus();
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // With Alt held, the event reports Key.System, so the A is read from live keyboard
                // state. The test groups as (Alt and A) or Return.
                if (Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.A) ||
                    e.Key == Key.Return) // A is Add.
                {
                    (this.DataContext as AdoptPCHomeViewModel).AddNewDevice(null);
                    Keyboard.ClearFocus();
                }
                else if (e.Key == Key.System && e.SystemKey == Key.R) // R is Replace.
                {
                    (this.DataContext as AdoptPCHomeViewModel).ReplaceExistingDevice(null);
                    Keyboard.ClearFocus();
                }

                // Every key-up is marked handled, even one that matched nothing.
                e.Handled = true;
            }
            catch { }
        }
    }
}
