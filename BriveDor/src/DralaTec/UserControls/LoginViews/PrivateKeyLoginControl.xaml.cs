/*
 * Code-behind for the private-key login view, keeping two masked boxes and a plain text box in
 * step with the shared ShellViewModel. Masked boxes write into PrivateKey or ConfirmPrivateKey on
 * each change, and the text box is refilled from PrivateKey on each change. Both masked boxes are
 * emptied whenever the view becomes visible. The text handlers do nothing until a DataContext is
 * set.
 */
using BriveDor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static BriveDor.ViewModels.ShellViewModel;

namespace DralaTec.UserControls.LoginViews
{
    /// <summary>
    /// Interaction logic for PrivateKeyLoginControl.xaml
    /// </summary>
    public partial class PrivateKeyLoginMainControl : UserControl
    {
        public PrivateKeyLoginMainControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// To scroll down to end of line as password field is a fixed size with password mask
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            object DataContext = this.DataContext;
            PasswordBox passwordBox = sender as PasswordBox;
            if (DataContext != null)
            {
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                {
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);
                }
                ShellViewModel shellViewModel = DataContext as ShellViewModel;
                // Here only the name "privatekey" maps to PrivateKey; every other masked box wired
                // to this handler feeds ConfirmPrivateKey, whatever its name.
                if (passwordBox.Name.ToLowerInvariant() == "privatekey")
                {
                    shellViewModel.PrivateKey = passwordBox.Password;
                }
                else
                {
                    shellViewModel.ConfirmPrivateKey = passwordBox.Password;
                }
            }
        }

        private void AutoLogin_PasswordChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            object DataContext = this.DataContext;
            TextBox passwordBox = sender as TextBox;
            if (DataContext != null)
            {
                ShellViewModel shellView = DataContext as ShellViewModel;
                // Replaces the box's text with the view-model's PrivateKey, so the box shows the
                // stored key rather than what was typed, then moves the caret to the end.
                passwordBox.Text = shellView.PrivateKey;

                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                {
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);
                }
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldValue = (bool)e.OldValue;
            var newValue = (bool)e.NewValue;
            // Clears only on a hidden-to-visible transition, so a key entered on an earlier visit
            // is not shown again; hiding the view leaves the boxes as they are.
            if (newValue && !oldValue)
            {
                privateKey.Password = string.Empty;
                confPrivateKey.Password = string.Empty;
            }
        }
    }
}
