using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriveDor.ViewModels.LoginProcess.AdoptPC;

namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    /// <summary>
    /// Interaction logic for AdoptPCReplace.xaml
    /// </summary>
    public partial class AdoptPCReplace : UserControl
    {
        public AdoptPCReplace()
        {
            InitializeComponent();
            // Keyboard focus is taken on load so the KeyUp shortcuts work without a click first.
            Loaded += (s, e) => { Keyboard.Focus(this); };
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Key.System is reported while Alt is held, so this tests Alt+S; the check runs on
                // KeyUp, so the released key is read from the event.
                if (e.Key == Key.System && e.SystemKey == Key.S)
                {
                    ((AdoptPCReplaceViewModel)DataContext).Skip(null);
                    Keyboard.ClearFocus();
                }
                else if ((Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.O)) || e.Key == Key.Return)
                {
                    ((AdoptPCReplaceViewModel)DataContext).Continue(null);
                    Keyboard.ClearFocus();
                }
                // Every key release is marked handled, whether or not it matched a shortcut.
                e.Handled = true;
            }
            catch
            {
            }
        }
    }
}
