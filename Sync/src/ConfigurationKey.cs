namespace Sync
{
    /// <summary>
    /// Names of the values in a sync configuration file (see UserSettingsReaderWriter). The tray,
    /// the clients and this library name some values differently; such names stand for one entry,
    /// so that what one of them writes the others read.
    /// </summary>
    public static class ConfigurationKey
    {
        // The sync account and its server
        public const string SUserId = "SUserId";
        public const string Syncusername = SUserId, CLIENTID = SUserId, ApiID = SUserId, LOGINNAME = SUserId, UserName = SUserId;
        public const string SPassword = "SPassword";
        public const string SyncPassword = SPassword, PASSWORD = SPassword, ApiPassword = SPassword, Password = SPassword;
        public const string EncryptionKey = "EncryptionKey";
        public const string PrivateKey = EncryptionKey, ENCRYPTION_KEY_STORING_TYPE = EncryptionKey;
        public const string EncodedPassword = "EncodedPassword";
        public const string EncodedEncryptionKey = "EncodedEncryptionKey";
        public const string SourceServerAddress = "SourceServerAddress";
        public const string ARCHIVEBOXFQDN = SourceServerAddress;
        public const string EVSPort = "EVSPort";
        public const string ARCHIVEBOXPORT = EVSPort;

        // Proxy; the type holds a ConfigurationValue
        public const string ProxySettings = "ProxySettings";
        public const string ProxyType = ProxySettings, PROXY_TYPE = ProxySettings;
        public const string ProxyServer = "ProxyServer";
        public const string ProxyName = ProxyServer, SMTP_SERVER_NAME = ProxyServer;
        public const string ProxyPort = "ProxyPort";
        public const string SMTP_SERVER_PORT = ProxyPort;
        public const string UserIdforProxy = "UserIdforProxy";
        public const string ProxyUser = UserIdforProxy, ProxyUsername = UserIdforProxy, SMTP_SERVER_USER_NAME = UserIdforProxy;
        public const string PasswordforProxy = "PasswordforProxy";
        public const string IBDecPwd = PasswordforProxy, SMTP_SERVER_PASSWORD = PasswordforProxy;

        // Values the clients and the tray set for the sync application
        public const string SelectedAccount = "SelectedAccount";
        public const string HashType = "HashType";
        public const string OVERRIDE_MASTER_KEY = "OVERRIDE_MASTER_KEY";
        public const string ENCRYPTION_KEY_TYPE = "ENCRYPTION_KEY_TYPE";
        public const string AppToEngineConnectionName = "AppToEngineConnectionName";
        public const string SYNCRECEIVER_PIPENAME = "SYNCRECEIVER_PIPENAME";
        public const string InstanceID = "InstanceID";
        public const string PNSRegID = "PNSRegID";
        public const string SLAVE_SYNCID = "SLAVE_SYNCID";
        public const string TDSpns = "TDSpns";
        public const string SessionToken = "SessionToken";
        public const string RetryCount = "RetryCount";
        public const string KA_INTERVAL = "KA_INTERVAL";
        public const string LoggedInStatus = "LoggedInStatus";
        public const string AutomaticStartup = "AutomaticStartup";
        public const string DB_STORING = "DB_STORING";
        public const string SMTP_MAIL_NOTIF = "SMTP_MAIL_NOTIF";
        public const string Profile = "Profile";
        public const string DownloadLocationPath = "DownloadLocationPath";
        public const string LAST_SELECTED_PROFILE = "LAST_SELECTED_PROFILE";
        public const string kProtectionMirrorPath = "kProtectionMirrorPath";
        public const string TOTALQUOTA = "TOTALQUOTA";
        public const string USEDQUOTA = "USEDQUOTA";
        public const string ReadDeviceSpeedTest = "ReadDeviceSpeedTest";
        public const string MaxUploadBandwidth = "MaxUploadBandwidth";
        public const string MaxUploadBandwidthIdle = "MaxUploadBandwidthIdle";
        public const string SLEEP_MODE_ATBACKUP = "SLEEP_MODE_ATBACKUP";
        public const string BANDWIDTH_LIMIT = "BANDWIDTH_LIMIT";
        public const string PAUSE_TO = "PAUSE_TO";

        // Values the sync application sets
        public const string Paused = "Paused";
        public const string SYNCFOLDERPATH = "SYNCFOLDERPATH";
        public const string SYNC_FIRST_TIME_COMPLETE = "SYNC_FIRST_TIME_COMPLETE";
    }

    /// <summary>
    /// Values stored under ConfigurationKey names; ToString gives the stored text. The callers'
    /// several names of one value give the same text.
    /// </summary>
    public sealed class ConfigurationValue
    {
        public static readonly ConfigurationValue Manual = new ConfigurationValue("Manual");
        public static readonly ConfigurationValue proxymanual = Manual, PROXY_TYPE_MANUAL = Manual;
        public static readonly ConfigurationValue Auto = new ConfigurationValue("AutoDetect");
        public static readonly ConfigurationValue proxyautodetect = Auto, PROXY_TYPE_AUTO = Auto;
        public static readonly ConfigurationValue NoProxy = new ConfigurationValue("NoProxy");
        public static readonly ConfigurationValue noproxy = NoProxy, PROXY_TYPE_NONE = NoProxy;
        public static readonly ConfigurationValue Default = new ConfigurationValue("Default");
        public static readonly ConfigurationValue DEFAULT = Default;

        private readonly string text;

        private ConfigurationValue(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
