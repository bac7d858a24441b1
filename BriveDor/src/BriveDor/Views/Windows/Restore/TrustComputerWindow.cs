using DralaTec.UserControls.ShellViews.OTPVerificationWindow;

namespace BriveDor.Views.Windows.Restore
{
    /// <summary>
    /// Trusts this computer before restores and deletes: the code sent to the account's e-mail
    /// (TrustComputerWindowHelper.SendOtp), checked as the sign-in's two-step code; _status is true
    /// once it was accepted.
    /// </summary>
    public class TrustComputerWindow : OTPVerifyWindow
    {
        public TrustComputerWindow(string email)
            : base(email, "1")
        {
        }
    }
}
