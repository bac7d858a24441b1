using System;

namespace Sync
{
    /// <summary>
    /// The sync account's values: its stored password, its account information from the account
    /// service, and the encryption of values handed to the engine.
    /// </summary>
    public static class EVSAPI
    {
        /// <summary>
        /// The password stored in the user's sync configuration; empty when there is none.
        /// </summary>
        public static string GetBriveDorPassword(string sUserName)
        {
            string sPassword = UserSettingsReaderWriter.GetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.SPassword);
            return sPassword == UserSettingsReaderWriter.NoFileorKey ? string.Empty : sPassword;
        }

        /// <summary>
        /// Asks the account service about the account in its XML form:
        /// &lt;login message="SUCCESS" dedup="on|off" evssrvr="server"/&gt;, or another message
        /// with a desc when the login fails. Failures of the request come back as
        /// "Error occurred: ..." (see BriveDorAccountInfo.ExecuteApi).
        /// </summary>
        public static string GetSyncAccountInfo(string sUserName, string sPassword, string sConfigurationFilePath)
        {
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "EVSAPI::GetSyncAccountInfo for the configuration " + sConfigurationFilePath);
            string url = BriveDorAccountInfo.AccountServer + "/appjsp/AccountCheck.jsp?username=" + Uri.EscapeDataString(sUserName ?? string.Empty) + "&password=" + Uri.EscapeDataString(sPassword ?? string.Empty);
            return BriveDorAccountInfo.ExecuteApi(url, "GET", null, null, null);
        }

        /// <summary>
        /// The value in the form the engine's string encoding takes (3DES, see EncryptionDecryption).
        /// </summary>
        public static string EncryptString(string strValue)
        {
            return EncryptionDecryption.Encrypt(strValue ?? string.Empty, "TDS_NOHASH");
        }
    }
}
