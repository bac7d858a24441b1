using BriveDor.ViewModels;
using Xunit;

namespace WpfApp.Tests
{
    [Collection("WpfApp")]
    public class QuotaTests
    {
        private readonly AppFixture app;

        public QuotaTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Quota_command_shows_the_accounts_space()
        {
            ShellViewModel shell = app.Shell;
            // The first press reads the used space the engine keeps on file (--quota-fromfile).
            string calculating = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_CAL_QUOTA");
            app.OnUi(() => shell.UserQuotaCommand.Execute(null));
            AppFixture.WaitUntil(() => shell.UserQuota != calculating && !string.IsNullOrEmpty(shell.UserQuota), 60);
            // A new account: nothing used of its space.
            Assert.NotEqual(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_CALC_QUOTA"), shell.UserQuota);
            Assert.Equal("0%", shell.QuotaPercent);
        }
    }
}
