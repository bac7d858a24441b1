using System;

namespace GarviNix.Utility
{
    /// <summary>
    /// A mapped network drive (or a Wi-Fi drive, keyed by its SSID) with the account that opens
    /// it. The settings screens name the same values driveletter, sharepath, username and
    /// authenticate.
    /// </summary>
    [Serializable]
    public class MapDetails
    {
        /// <summary>Drive ("Z:") or, for a Wi-Fi drive, its SSID.</summary>
        public string LocalPath { get; set; }
        /// <summary>UNC path of the share.</summary>
        public string RemotePath { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>0 when the credentials were verified, 1 when not.</summary>
        public int Autenticate { get; set; }
        /// <summary>The drive is connected and can be opened now.</summary>
        public bool isopen { get; set; }

        public string driveletter { get { return LocalPath; } set { LocalPath = value; } }
        public string sharepath { get { return RemotePath; } set { RemotePath = value; } }
        public string username { get { return UserName; } set { UserName = value; } }
        public int authenticate { get { return Autenticate; } set { Autenticate = value; } }

        public MapDetails()
        {
            LocalPath = string.Empty;
            RemotePath = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            Autenticate = 1;
        }

        public MapDetails(string localPath, string remotePath, string userName, string password, int autenticate)
        {
            LocalPath = localPath;
            RemotePath = remotePath;
            UserName = userName;
            Password = password;
            Autenticate = autenticate;
        }
    }
}
