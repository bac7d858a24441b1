using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.Office365;
using BriveDor.Views.Windows;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The Microsoft 365 sign-in through the service (in this process), against Microsoft's token
    /// server stand-in (the cloud stand-in, where the setting login.microsoftonline.com points) and
    /// the mailbox library stand-in (its tenant a folder of the test's).
    /// </summary>
    [Collection("Wpf")]
    public class Office365Tests : IDisposable
    {
        private const string Tenant = "7f3c2a10-0000-4000-8000-00000000c0de";
        private readonly WpfHost host;
        private readonly CloudStandIn.Server cloud = new CloudStandIn.Server();
        private readonly string store = Path.Combine(Path.GetTempPath(), "wpf-o365-" + Guid.NewGuid().ToString("N"));

        public Office365Tests(WpfHost host)
        {
            this.host = host;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            cloud.Start(port);
            CloudStandIn.MicrosoftTokenRoutes.AddTenant(cloud, Tenant);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE), "login.microsoftonline.com=http://127.0.0.1:" + port + "\n");
            ResourceDictionary.Resources.LoadResources(1);
            Directory.CreateDirectory(Path.Combine(store, "alice@contoso.example"));
            Directory.CreateDirectory(Path.Combine(store, "bob@contoso.example"));
            Environment.SetEnvironmentVariable("OFFICE365_STANDIN_STORE", store);
        }

        public void Dispose()
        {
            cloud.Dispose();
            Directory.Delete(store, true);
        }

        [Fact]
        public void The_admin_signs_in_and_the_tenants_mailboxes_are_listed()
        {
            host.OnUi(() => ServerBackupViewModel.Instance.Office365ViewCommand.Execute(null));
            Office365LoginViewModel login = host.OnUi(() => Office365ControlViewModel.GetInstance.Office365LoginVM);
            host.OnUi(() =>
            {
                // The sign-in as the user fills it.
                var view = new Office365LoginControl(login);
                TextBox[] fields = ((Panel)view.Content).Children.OfType<TextBox>().ToArray();
                fields[0].Text = "admin@contoso.example";
                fields[1].Text = Tenant;
                ((Panel)view.Content).Children.OfType<Button>().Single().RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            });

            host.WaitFor(() => login.IsLoginSuccess && !login.IsOffice365LoginViewVisible);
            Assert.Equal(new[] { "alice@contoso.example", "bob@contoso.example" }, host.OnUi(() => login.Office365BackupMailBoxes.Select(m => m.MailBoxName).ToArray()));
            Assert.True(host.OnUi(() => Office365ControlViewModel.GetInstance.Office365BackupVM.IsOffice365BackupVisible));
        }
    }
}
