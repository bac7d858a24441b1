/*
 * Code-behind for a login view that copies each masked password box's text into the shared
 * ShellViewModel as the user types. The change handler does nothing until a DataContext is set.
 * Once one is, it moves the caret to the line end and picks the view-model property by the sending
 * box's name.
 */
#pragma warning disable CC0021
using BriveDor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static BriveDor.ViewModels.ShellViewModel;

namespace DralaTec.UserControls.LoginViews
{
    /// <summary>
    /// Interaction logic for LoginMainControl.xaml
    /// </summary>
    public partial class LoginMainControl : UserControl
    {
        public LoginMainControl()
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
                // Names are lowercased before comparison, so "PrivateKey" and "PvtKey" both feed
                // PrivateKey. A box with any other name besides confPrivateKey only gets its caret
                // moved.
                if (passwordBox.Name.ToLowerInvariant() == "privatekey" || passwordBox.Name.ToLowerInvariant() == "pvtkey")
                {
                    shellViewModel.PrivateKey = passwordBox.Password;
                }
                else if (passwordBox.Name.ToLowerInvariant() == "confprivatekey")
                {
                    shellViewModel.ConfirmPrivateKey = passwordBox.Password;
                }
            }
        }
    }
}
