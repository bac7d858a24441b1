using BriveDor.ViewModels;
using BriveDor.ViewModels.Utility;
using Xunit;

namespace WpfApp.Tests
{
    [Collection("WpfApp")]
    public class SignInTests
    {
        private readonly AppFixture app;

        public SignInTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Signing_in_with_the_accounts_password_opens_the_backup_screen()
        {
            ShellViewModel shell = app.Shell;
            string user = app.User;
            Assert.True(shell.IsLoginSuccessful);
            Assert.True(shell.IsBackupGridVisible);
            // What the service and the other programs read: the account signed in on this profile.
            Assert.Equal(user, app.Common("UserName"));
            Assert.Equal("1", app.Common("Loggedin"));
        }
    }
}
