/*
 * Closes the window that contains this control when Enter, or the shortcut tested in KeyUp, is
 * released. It takes keyboard focus on load and again whenever it becomes visible, so key releases
 * reach its KeyUp handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriveDor.ViewModels.LoginProcess.AdoptPC;

namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    /// <summary>
    /// Interaction logic for AdoptPCResult.xaml
    /// </summary>
    public partial class AdoptPCResult : UserControl
    {
        public AdoptPCResult()
        {
            InitializeComponent();
            Loaded += (s, e) => { Keyboard.Focus(this); };
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControl _this = sender as UserControl;
            // Reads the sender's Visibility rather than the event's new value. Focusable is set
            // first because Keyboard.Focus only succeeds on focusable elements.
            if (_this.Visibility == Visibility.Visible)
            {
                _this.Focusable = true;
                Keyboard.Focus(_this);
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter is matched from the released key. The other condition reads the live
                // keyboard state, not the event.
                if ((Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.F)) || e.Key == Key.Return)
                {
                    // GetWindow returns null when the control is not hosted in a window, and then
                    // Close is skipped.
                    Window.GetWindow(this)?.Close();
                    Keyboard.ClearFocus();
                }
                // Every KeyUp is marked handled, whichever branch ran.
                e.Handled = true;
            }
            catch
            {
            }
        }
    }
}
