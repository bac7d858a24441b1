/*
 * Backs the private-key check panel. Each key change goes to the ShellViewModel's PrivateKey. The
 * key box is emptied and focused when the panel appears. Enter or Escape on key release is handed
 * to the view model as Return or Escape.
 */
using BriveDor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace BriveDor.Views.UserControls.Login
{
    /// <summary>
    /// Interaction logic for PrivateKeyCheckControl.xaml
    /// </summary>
    public partial class PrivateKeyCheckControl : UserControl
    {
        public PrivateKeyCheckControl()
        {
            InitializeComponent();
        }
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            object dataContext = DataContext;
            PasswordBox passwordBox = sender as PasswordBox;
            if (dataContext != null)
            {
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                    // To fix the item dissapearing issue on tab key event
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);

                ShellViewModel svm = dataContext as ShellViewModel;
                if (passwordBox.Name.ToLowerInvariant() == "privatekey")
                {
                    svm.PrivateKey = passwordBox.Password;
                }
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool oldbool = (bool)e.OldValue;

            // Cleared only on a change from hidden to visible, so the box starts empty each time
            // the panel is shown.
            if ((bool)e.NewValue && oldbool == false)
            {
                privateKey.Password = string.Empty;
            }
            if ((bool)e.NewValue)
            {
                // Focus is queued rather than set directly, so it runs after the visibility change
                // has been processed.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    privateKey.Focus();
                }));
            }
            
            if (this.Visibility == Visibility.Visible)
            {
                Keyboard.Focus(this);
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            ShellViewModel vm = this.DataContext as ShellViewModel;
            
            // Enter, or the system key held with O, is passed on as Return; Escape, or the system
            // key held with C, as Escape. Both checks run, and every key-up is marked handled.
            if ((Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.O)) || (e.Key == Key.Return))
            {
                vm.HandleKeyDownFromCehckPvtKeyControl(sender, Key.Return);
            }
            
            if ((Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.C)) || (e.Key == Key.Escape))
            {
                vm.HandleKeyDownFromCehckPvtKeyControl(sender, Key.Escape);
            }
            e.Handled = true;
        }


    }
}
