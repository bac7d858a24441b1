/*
 * Requests the archive cleanup database re-creation status for one user, given to the constructor.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class ArchiveCleanupDBRecreationStatusRequest : TCPMessage
    {
        public ArchiveCleanupDBRecreationStatusRequest(string username)
        {
            UserName = username;
        }

        public string UserName { get; set; }
    }
}
