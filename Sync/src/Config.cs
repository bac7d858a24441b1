namespace Sync
{
    /// <summary>
    /// The editions the sync settings are written for, as the clients' IDRIVEAPPLICATION holds
    /// them: the backup client (1), and the classic sync and backup editions.
    /// </summary>
    public enum Config
    {
        ELMERA = 1,
        BACKUP = 1,
        CLASSIC_SYNC = 8,
        CLASSIC_BACKUP = 9
    }

    /// <summary>Values of the sync configuration.</summary>
    public static class UserSettings
    {
        /// <summary>How the sync engine keeps the encryption key (ENCRYPTION_KEY_TYPE).</summary>
        public enum EncryptionKeyType
        {
            TDS_NOHASH
        }
    }
}
