using System.Collections.Generic;
using System.Windows.Controls;
using BriveDor.ViewModels;
using BriveDor.ViewModels.LoginProcess;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 2: two-step verification at sign-in (the code window's view model).</summary>
    [Collection("WpfApp")]
    public class TwoStepTests
    {
        private readonly AppFixture app;

        public TwoStepTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void An_account_with_two_step_verification_signs_in_once_the_code_window_accepts_the_mailed_code()
        {
            ShellViewModel shell = app.Shell;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            string user = app.NewAccount();
            Dictionary<string, string> twoStep = app.Cloud.Get<Dictionary<string, string>>("twofa.accounts");
            lock (twoStep)
                twoStep[user] = user + "@example.com";
            string shownTo = null;
            bool wrongCodeRefused = false;
            ShellViewModel.OTPWindowOpenHandler codeWindow = (mail, type) =>
            {
                shownTo = mail;
                OTPVerifyViewModel window = app.OnUi(() => new OTPVerifyViewModel(mail, type));
                bool? closed = null;
                window.OTPWindowCloseReceived += status => closed = status;
                app.OnUi(() => window.VerifyCommand.Execute(new PasswordBox { Password = "000000" }));
                wrongCodeRefused = closed == null && window.VaildErrorMsg;
                string code = app.Cloud.Get<Dictionary<string, string>>("twofa.codes")[user];
                app.OnUi(() => window.VerifyCommand.Execute(new PasswordBox { Password = code }));
                return closed == true;
            };
            shell.OTPWindowOpenReceived += codeWindow;
            try
            {
                app.SignIn(user);
                Assert.Equal(user.Substring(0, 3) + new string('*', user.Length - 3) + "@example.com", shownTo);
                Assert.True(wrongCodeRefused);
                Assert.True(shell.IsLoginSuccessful);
                Assert.Equal(user, app.Common("UserName"));
            }
            finally
            {
                shell.OTPWindowOpenReceived -= codeWindow;
                app.OnUi(() => shell.LogoutCommand.Execute(null));
            }
        }
    }
}
