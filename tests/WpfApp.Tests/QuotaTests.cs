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
            // The first press reads the used space the engine keeps on file; with none stored yet
            // it asks for a press to calculate, which asks the engine for the account's quota.
            string calculating = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_CAL_QUOTA");
            app.OnUi(() => shell.UserQuotaCommand.Execute(null));
            AppFixture.WaitUntil(() => shell.UserQuota != calculating && !string.IsNullOrEmpty(shell.UserQuota), 60);
            // The press to calculate comes a moment later (the stored time of the first is whole seconds).
            System.Threading.Thread.Sleep(1500);
            app.OnUi(() => shell.UserQuotaCommand.Execute(null));
            AppFixture.WaitUntil(() => !string.IsNullOrEmpty(shell.QuotaPercent), 60);
            Assert.Equal("", shell.UserQuota + " | " + shell.QuotaPercent);
        }
    }
}
