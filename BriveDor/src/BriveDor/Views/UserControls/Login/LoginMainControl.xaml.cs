/*
 * Forwards each private-key password box's value to the ShellViewModel DataContext, choosing the
 * target property by the sending box's name compared in lower case: "privatekey" and "pvtkey" both
 * set PrivateKey, "confprivatekey" sets ConfirmPrivateKey, and other names are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BriveDor.ViewModels;

namespace BriveDor.Views.UserControls.Login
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
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            object dataContext = DataContext;
            // One handler serves several boxes, so the box comes from sender rather than a named
            // field.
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
                else if (passwordBox.Name.ToLowerInvariant() == "pvtkey")
                {
                    svm.PrivateKey = passwordBox.Password;
                }
                else if (passwordBox.Name.ToLowerInvariant() == "confprivatekey")
                {
                    svm.ConfirmPrivateKey = passwordBox.Password;
                }
            }
        }
    }
}
