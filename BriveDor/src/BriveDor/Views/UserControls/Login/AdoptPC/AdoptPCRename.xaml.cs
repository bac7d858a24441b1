/*
 * Keyboard handling for a device-rename screen: the control takes focus once loaded. A key-up of
 * Return or Alt+S runs the view model's SubmitCommand and then clears keyboard focus.
 */
namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    using BriveDor.ViewModels.LoginProcess.AdoptPC;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for AdoptPCRename.xaml
    /// </summary>
    public partial class AdoptPCRename : UserControl
    {
        public AdoptPCRename()
        {
            this.InitializeComponent();
            this.Loaded += (s, e) => { Keyboard.Focus(this); };
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // With Alt held, the key arrives as Key.System, so S is checked through live
                // keyboard state. Return alone also submits.
                if (Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.S) ||
                    e.Key == Key.Return) // S is Submit.
                {
                    (this.DataContext as AdoptPCRenameViewModel).SubmitCommand.Execute(null);
                    Keyboard.ClearFocus();
                }

                e.Handled = true;
            }
            catch { }
        }
    }
}
