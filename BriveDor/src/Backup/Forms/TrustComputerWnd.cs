namespace Backup.Forms
{
    /// <summary>
    /// Trusts this computer for restores (Main_UI.IstrustedDevice): the signed-in account gets a
    /// code, checked like the sign-in's two-step code.
    /// </summary>
    public class TrustComputerWnd : OTPVerifyWindow
    {
        public TrustComputerWnd()
            : base(new Client.Utility.GlobalOperation().sUsername, string.Empty, string.Empty)
        {
            Name = "TrustComputerWnd";
            password = new Client.Utility.GlobalOperation().sPassword;
        }

        /// <summary>Has a code sent; false when the server sent none.</summary>
        public bool SendOtp(bool bResend)
        {
            return Check2FAEnable();
        }
    }
}
