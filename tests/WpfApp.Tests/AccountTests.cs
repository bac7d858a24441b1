using BriveDor.ViewModels;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 3: the account on this computer (log out).</summary>
    [Collection("WpfApp")]
    public class AccountTests
    {
        private readonly AppFixture app;

        public AccountTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Logging_out_returns_to_the_login_screen_and_tells_the_other_programs()
        {
            ShellViewModel shell = app.Shell;
            try
            {
                app.OnUi(() => shell.LogoutCommand.Execute(null));
                Assert.False(shell.IsLoginSuccessful);
                Assert.Equal(string.Empty, shell.LoggedInUser);
                Assert.Equal("0", app.Common("Loggedin"));
            }
            finally
            {
                app.SignedOut();
            }
        }
    }
}
