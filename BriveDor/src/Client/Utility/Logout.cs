using System;

namespace BriveDor.ViewModels.LoginProcess
{
    /// <summary>
    /// Asks the window that is open to show the encryption-key screen, when the engine refused
    /// the stored key (the shared engine-status code reports it here; the WinForms window
    /// listens to ShowPvtKeyView).
    /// </summary>
    public class Logout
    {
        public static event EventHandler ShowPvtKeyView;

        public void RaiseShowPvtKeyView()
        {
            EventHandler handler = ShowPvtKeyView;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
