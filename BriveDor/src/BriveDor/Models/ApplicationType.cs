namespace Client.Constants
{
    /// <summary>
    /// Editions UserDetails.IDRIVEAPPLICATION is compared with: this product (BRIVEDOR), and
    /// the co-branded editions, which this build never is.
    /// </summary>
    public static class ApplicationType
    {
        public const int BRIVEDOR = 1;
        public const int CLOUDBACKUP = 7;
        public const int SHADOWPROTECT = 8;
        public const int BriveDor360 = 9;
    }
}
