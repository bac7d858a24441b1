using GarviNix.MFTEnumeration;
using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// Message sent to Utility to start archive cleanup database re-creation 
    /// </summary>    
    [Serializable]
    public class StartArchiveCleanupDBRecreationCommand : TCPMessage
    {
        /// <summary>
        /// Logged in user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Selected profile name
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Backupset name
        /// </summary>
        public string BackupSetName { get; set; }

        /// <summary>
        /// All three names are needed to identify which cleanup database to rebuild.
        /// </summary>
        public StartArchiveCleanupDBRecreationCommand(string username, string profilename, string backupsetname, string contents) : base(contents, MessageType.Command)
        {
            UserName = username;
            ProfileName = profilename;
            BackupSetName = backupsetname;
        }
    }

    [Serializable]
    public class DeleteLocalDBRecordsRequest : TCPMessage
    {
        /// <summary>
        /// Logged in user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Selected profile name
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Search keyword
        /// </summary>
        public string SearchKeyword { get; set; }

        /// <summary>
        /// Device Destination
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Device ID
        /// </summary>
        public string DiskID { get; set; }

        /// <summary>
        /// The backupsetname argument is accepted but not stored, so the receiver cannot read it.
        /// The other values are passed through unchanged.
        /// </summary>
        public DeleteLocalDBRecordsRequest(string username, string profilename, string backupsetname, string contents,
            string searchKeyWord,string destination, string diskID) : base(contents, MessageType.Command)
        {
            UserName = username;
            ProfileName = profilename;
            SearchKeyword = searchKeyWord;
            Destination = destination;
            DiskID = diskID;
        }
    }
}
