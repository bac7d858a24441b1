using BriveDor.ViewModels;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Jobs 3 and 2: log out, and the login screen's user-name suggestions.</summary>
    [Collection("WpfApp")]
    public class AccountTests
    {
        private readonly AppFixture app;

        public AccountTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Logging_out_returns_to_the_login_screen_which_suggests_the_account_again()
        {
            ShellViewModel shell = app.Shell;
            try
            {
                app.OnUi(() => shell.LogoutCommand.Execute(null));
                Assert.False(shell.IsLoginSuccessful);
                Assert.Equal(string.Empty, shell.LoggedInUser);
                Assert.Equal("0", app.Common("Loggedin"));
                // The login screen suggests the account signed in before as its name is typed.
                string user = app.User;
                app.OnUi(() =>
                {
                    shell.UserName = user.Substring(0, 5);
                    shell.Getusernames();
                });
                Assert.Contains(user, shell.AutoCompSource);
            }
            finally
            {
                app.SignedOut();
            }
        }
    }
}
