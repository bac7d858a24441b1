using System;
using NetworkResourceEnumerator;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// Network checks the backup engine needs before it uses a share.
    /// </summary>
    public static class DedupEngineUtility
    {
        /// <summary>
        /// Opens a connection to the share with the credentials; on failure the reason goes to
        /// listError (and to processWiseErrors).
        /// </summary>
        public static bool VerifyUNCConnection(ref string listError, ref string processWiseErrors, string uncPath, string userName, string password)
        {
            ConnectionStatus status = new NetResourceEnum().OpenSharedPathConnection((uncPath ?? string.Empty).TrimEnd('\\'), userName, password);
            if (status == ConnectionStatus.Connected || status == ConnectionStatus.Success)
                return true;
            listError = status.ToString();
            processWiseErrors += uncPath + ": " + status + Environment.NewLine;
            return false;
        }
    }
}
