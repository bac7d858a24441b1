/*
 * Declares types for Windows network-resource calls, namely a resource-type enum, the Win32
 * NETRESOURCE structure and a set of Win32 error codes, along with two enums that label streaming
 * restore and progress kinds.
 */
using System;
using System.Runtime.InteropServices;

namespace GarviNix.Utility
{
    public enum RESOURCETYPE : uint
    {
        RESOURCETYPE_ANY = 0x00000000,
        RESOURCETYPE_DISK = 0x00000001,
        RESOURCETYPE_PRINT = 0x00000002,
        /// <summary>
        /// The enum is backed by uint because 0xFFFFFFFF does not fit in the default int backing
        /// type.
        /// </summary>
        RESOURCETYPE_UNKNOWN = 0xFFFFFFFF
    }

    /// <summary>
    /// Without a StructLayout attribute a C# struct is laid out sequentially, so the field order
    /// must match the native structure; each string is marshalled as a pointer to a UTF-16 string.
    /// </summary>
    public struct NETRESOURCE
    {
        public uint dwScope;
        public uint dwType;
        public uint dwDisplayType;
        public uint dwUsage;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpLocalName;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpRemoteName;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpComment;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpProvider;

    }

    /// <summary>
    /// Has no access modifier, so it is internal to this assembly; each value is the Win32 error
    /// number its name denotes.
    /// </summary>
    enum NetError
    {
        ERROR_SUCCESS = 0,
        ERROR_ACCESS_DENIED = 5,
        ERROR_INVALID_ACCESS = 12,
        ERROR_INVALID_DRIVE = 15,
        ERROR_BAD_NETPATH = 53,
        ERROR_INVALID_PASSWORD = 86,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_SESSION_CREDENTIAL_CONFLICT = 1219,
        ERROR_REMOTE_SESSION_LIMIT_EXCEEDED = 1220,
        ERROR_NO_NETWORK = 1222,
        ERROR_CANCELLED = 1223,
        ERROR_CONNECTION_REFUSED = 1225,
        ERROR_HOST_UNREACHABLE = 1232,
        ERROR_LOGON_FAILURE = 1326,
        ERROR_ACCOUNT_RESTRICTION = 1327,
        ERROR_INVALID_LOGON_HOURS = 1328,
        ERROR_PASSWORD_EXPIRED = 1330,
        ERROR_ACCOUNT_DISABLED = 1331
    }

    /// <summary>
    /// Members take implicit values 0, 1 and 2 by position, so inserting or reordering members
    /// changes their numbers.
    /// </summary>
    public enum StreamingRestoreType
    {
        /// <summary>
        /// Considered as a 'Regular' file restore
        /// </summary>
        RawImageFile,

        /// <summary>
        /// Virtual Environment Restore
        /// </summary>
        VirtualEnvironment,

        /// <summary>
        /// Considered as a 'Disk Image' restore
        /// </summary>
        VirtualDisk
    }

    /// <summary>
    /// Values are set explicitly from 0 to 4, so they stay fixed if members are reordered.
    /// </summary>
    public enum StreamingProgressType
    {
        /// <summary>
        /// Progress Type is 'Regular'
        /// </summary>
        REGULAR = 0,
        VMwareBackup = 1,
        VMwareRestore = 2,
        HypervBackup = 3,
        HypervRestore = 4
    }
}
