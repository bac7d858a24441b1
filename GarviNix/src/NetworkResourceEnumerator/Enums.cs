namespace NetworkResourceEnumerator
{
    public enum ConnectionStatus
    {
        None,
        Success,
        Connected,
        Mapped,
        PathAlreadyMapped,
        AuthenticationRequired,
        InvalidCredentials,
        AuthorizationFailed,
        NotaStorage,
        CannotAccessWifiShare,
        ErrorOccurred,
        // The results of a Wi-Fi storage device's sign-in and share mapping (GarviNix.Wifi).
        SUCCESS,
        ALREADY_CONNECTED,
        ALREADY_MAPPED,
        WRONG_USERNAME_OR_PASSWORD,
        CANNOT_ACCESS,
        NOT_A_STORAGE_DEVICE,
        FAILED
    }

    /// <summary>
    /// Values of the Win32 NETRESOURCE fields, as mpr.dll expects them.
    /// </summary>
    public enum ResourceScope : int
    {
        RESOURCE_CONNECTED = 0x00000001,
        RESOURCE_GLOBALNET = 0x00000002,
        RESOURCE_REMEMBERED = 0x00000003
    }

    public enum ResourceType : int
    {
        RESOURCETYPE_ANY = 0x00000000,
        RESOURCETYPE_DISK = 0x00000001
    }

    public enum ResourceUsage : int
    {
        RESOURCEUSAGE_CONNECTABLE = 0x00000001,
        RESOURCEUSAGE_CONTAINER = 0x00000002,
        RESOURCEUSAGE_ATTACHED = 0x00000010,
        RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED)
    }

    public enum ResourceDisplayType : int
    {
        RESOURCEDISPLAYTYPE_GENERIC = 0,
        RESOURCEDISPLAYTYPE_SERVER = 2,
        RESOURCEDISPLAYTYPE_SHARE = 3
    }
}
