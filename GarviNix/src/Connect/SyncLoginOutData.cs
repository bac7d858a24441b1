namespace GarviNix.Connect
{
    /// <summary>
    /// What the log-in call (Authentication.Cont_login) hands back besides its result: the sync
    /// account mapped to this user and the sync push-notification server.
    /// </summary>
    public class SyncLoginOutData
    {
        public string strMappedSyncUser = string.Empty;
        public string strMappedSyncUserPwd = string.Empty;
        public string strSyncPNS = string.Empty;
    }
}
