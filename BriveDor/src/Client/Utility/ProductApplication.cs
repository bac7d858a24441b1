namespace Client.Utility
{
    // The product's editions and platforms, as UserDetails.IDRIVEAPPLICATION (the resource "Id")
    // holds them: 1 is the online backup client for Windows, 2 and 3 the portable (local drive)
    // editions, 4 the remote-PC edition.

    /// <summary>The engines an edition talks to.</summary>
    public static class ProductApplication
    {
        public const int BRIVEDOR = 1;
        public const int EVS = 2;
        public const int ENGINE = 3;
        public const int RPS = 4;
    }

    /// <summary>The platforms of an account's computers.</summary>
    public static class APPLICATION
    {
        public const int WindowsApp = 1;
        public const int BRIVEDOR = 1;
        public const int WindowsServer = 5;
        public const int Linux = 6;
        public const int Cross_Platform = 7;
        public const int BRIVEDOR_PHOTOS = 8;
    }

    public enum IDRIVEAPPS : ushort
    {
        BRIVEDOR = 1,
        IDNOTEXPLORER = 5,
        IDRIVEBUSINESS = 6,
        IDMIRRORBACKUP = 7
    }

    public enum Backupapplications
    {
        Default = 1,
        SIS = 5,
        CrossLoginLinux = 6,
        SISLinux = 7
    }

    public static class AppValues
    {
        public enum AppTypes
        {
            All = 0,
            BriveDor = 1,
            TalviVel = 5,
            EBWin = 6
        }
    }
}
