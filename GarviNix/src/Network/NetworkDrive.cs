namespace GarviNix.Network
{
    /// <summary>
    /// The network (NAS) destination of a local backup.
    /// </summary>
    public static class NetworkDrive
    {
        /// <summary>
        /// Connects to the backup's folder on the share with the drive's password: "0" when
        /// connected, else the error code.
        /// </summary>
        public static string ConnectNetwork(string drive, string uncPath, string password)
        {
            ConnectionResult result = ConnectionManager.ConnectToUncPath(uncPath, string.Empty, password, ConnectionMode.Temporary);
            return result.Status == NetConnectionStatus.Connected ? "0" : result.ErrorCode.ToString();
        }
    }
}
