using System.IO;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.ServerBackup.Office365;
using BriveDor.ViewModels.Utility;
using GarviNix.TCP;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Views.Windows
{
    /// <summary>
    /// The Microsoft 365 sign-in (its login view model's view): the tenant's admin account and its
    /// directory (tenant) id. Sign in keeps them where the backup, the restore and the service's
    /// sign-in read them (IBCOMMON\user.txt and tenant.txt) and asks the service for the tenant's
    /// mailboxes (Office365LoginCommand), whose answer the view model takes; the view model's
    /// OnLogin brings the sign-in back.
    /// </summary>
    public class Office365LoginControl : UserControl
    {
        private readonly TextBox admin = new TextBox();
        private readonly TextBox tenant = new TextBox();

        public Office365LoginControl(Office365LoginViewModel login)
        {
            DataContext = login;
            login.OnLogin += (s, e) => Visibility = Visibility.Visible;
            Button signIn = new Button { Content = "Sign in", MinWidth = 80, IsDefault = true, Margin = new Thickness(0, 8, 0, 0) };
            signIn.Click += (s, e) => SignIn(login);
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = LocalizationUtility.GetLocalizedMessage("USRNAME") });
            panel.Children.Add(admin);
            panel.Children.Add(new TextBlock { Text = "Tenant ID" });
            panel.Children.Add(tenant);
            panel.Children.Add(signIn);
            Content = panel;
        }

        private void SignIn(Office365LoginViewModel login)
        {
            string folder = CurrentUserData.AppPath + "IBCOMMON\\";
            File.WriteAllText(folder + "user.txt", admin.Text.Trim());
            File.WriteAllText(folder + "tenant.txt", tenant.Text.Trim());
            login.UserName = admin.Text.Trim();
            TCPClientWrapper.Instance.SendMessage(new Office365LoginCommand(login.UserName, "tenant=" + tenant.Text.Trim(), string.Empty));
        }
    }
}
