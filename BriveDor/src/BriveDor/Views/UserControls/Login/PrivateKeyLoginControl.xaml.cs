namespace BriveDor.Views.UserControls.Login
{
    using BriveDor.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for PrivateKeyLoginControl.xaml
    /// </summary>
    public partial class PrivateKeyLoginControl : UserControl
    {
        // Set when Return on the Cancel button ran its command on key-down, so the matching
        // key-up is not also treated as OK.
        private bool returnUsedByCancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivateKeyLoginControl"/> class.
        /// </summary>
        public PrivateKeyLoginControl()
        {
            // Keyboard focus goes to the control itself on load so that its KeyUp handler receives
            // Return and Escape before any child has focus.
            this.InitializeComponent();
            this.Loaded += (s, e) => { Keyboard.Focus(this); };
        }

        /// <summary>
        /// Handles the Changed event of the Password control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            // Both password boxes share this handler; the box name decides which view model
            // property is written, so renaming a box in XAML changes where its text goes.
            var context = DataContext;
            PasswordBox pb = sender as PasswordBox;
            if (context != null)
            {
                // Moving the caret to the end keeps typed characters appending after a
                // programmatic password change.
                if (EditingCommands.MoveToLineEnd.CanExecute(null, pb)) EditingCommands.MoveToLineEnd.Execute(null, pb);
                ShellViewModel svm = context as ShellViewModel;
                if (pb.Name.ToLowerInvariant() == "privatekey") svm.PrivateKey = pb.Password;
                else svm.ConfirmPrivateKey = pb.Password;
            }
        }

        /// <summary>
        /// Writes the private key held by the view model back into the password box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void AutoLogin_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            var context = DataContext;
            // Copies the view model key into the box, which raises this handler again with the
            // same value.
            TextBox pb = sender as TextBox;
            if (context != null)
            {
                ShellViewModel svm = context as ShellViewModel;
                pb.Text = svm.PrivateKey;
                if (EditingCommands.MoveToLineEnd.CanExecute(null, pb)) EditingCommands.MoveToLineEnd.Execute(null, pb);
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both boxes are cleared only on a hidden-to-visible change, so a key typed earlier is
            // never shown when the screen returns.
            bool oldVal = (bool)e.OldValue;
            if ((bool)e.NewValue == true && oldVal == false)
            {
                this.privateKey.Password = string.Empty;                
                this.confPrivateKey.Password = string.Empty;
            }

            // Focus is deferred through the dispatcher because an element that has only just
            // become visible may not accept focus yet.
            if (this.Visibility == Visibility.Visible) this.Dispatcher.BeginInvoke(new System.Action(() => { this.PrivateKeyButton.Focus(); }));
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Switching the option discards both entered keys, so a key and its confirmation
            // always come from the same choice.
            this.privateKey.Password = string.Empty;
            this.confPrivateKey.Password = string.Empty;
        }

        /// <summary>
        /// Handles the KeyUp event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            ShellViewModel shellVM = this.DataContext as ShellViewModel;

            if (e.Key == Key.Return && this.returnUsedByCancel)
            {
                this.returnUsedByCancel = false;
                e.Handled = true;
                return;
            }

            // Key.System is set while Alt is held, so Alt+O acts like Return and Alt+C acts like
            // Escape.
            if (Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.O) ||
                e.Key == Key.Return) // O is OK.
            {
                shellVM.HandleKeyDownFromPrivateKeyLoginControl(sender, Key.Return);
                Keyboard.ClearFocus();
            }

            if (Keyboard.IsKeyDown(Key.System) && Keyboard.IsKeyDown(Key.C) ||
                e.Key == Key.Escape) // C is Cancel.
            {
                shellVM.HandleKeyDownFromPrivateKeyLoginControl(sender, Key.Escape);
                Keyboard.ClearFocus();
            }

            // Every key release is marked handled here, so it never bubbles to parent views.
            e.Handled = true;
        }

        private void pvtKeyChk_Checked(object sender, RoutedEventArgs e)
        {
            // Focus is queued through the dispatcher so it runs after the check or load has
            // finished laying out the box.
            this.privateKey.Dispatcher.BeginInvoke(new System.Action(() => { this.privateKey.Focus(); }));
        }

        private void privateKey_Loaded(object sender, RoutedEventArgs e)
        {
            this.pvtKeyChk_Checked(null, null);
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A new Return clears the flag, in case the key-up after Cancel went to another screen.
            if (e.Key == Key.Return) this.returnUsedByCancel = false;

            // Return on the focused Cancel button runs its command here and is handled, so KeyUp
            // does not also treat it as OK.
            if (e.Key == Key.Return && this.CancelButton.IsFocused &&
                this.CancelButton.Command != null &&
                this.CancelButton.Command.CanExecute(null))
            {
                this.CancelButton.Command.Execute(null);
                this.returnUsedByCancel = true;
                e.Handled = true;
                return;
            }

            // Tab order is forced to PrivateKeyButton, then CancelButton, then DefaultRadioButton,
            // whatever the layout order is.
            if (e.Key == Key.Tab && this.PrivateKeyButton.IsFocused)
            {
                this.CancelButton.Focus();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Tab && this.CancelButton.IsFocused)
            {
                this.DefaultRadioButton.Focus();
                e.Handled = true;
            }
        }
    }
}
