namespace BackupTray
{
    /// <summary>
    /// The products the tray serves (IDRIVEAPPLICATION): BriveDor and its reseller edition, and
    /// ElmeRa and its OEM edition.
    /// </summary>
    internal static class ApplicationID
    {
        public const int BRIVEDOR = 1;
        public const int BRIVEDOR_NSP = 2;
        public const int ELMERA = 3;
        public const int ELMERA_OEM = 4;
    }
}
