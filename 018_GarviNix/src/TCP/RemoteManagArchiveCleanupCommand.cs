using System.Collections.Generic;
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManagArchiveCleanupCommand : TCPMessage
    {

        string username;
        string profilename;

        /// <summary>
        /// Identifies whose archive cleanup to run by user name and profile.
        /// </summary>
        public RemoteManagArchiveCleanupCommand(string username, string profile, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;
        }

        /// <summary>With the cleanup settings as name and value (the remote manager's, or the settings tab's).</summary>
        public RemoteManagArchiveCleanupCommand(string username, string profile, string contents, IDictionary<string, string> settings) : this(username, profile, contents)
        {
            JObjectContent = settings;
        }

        public IDictionary<string, string> JObjectContent { get; set; }

        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }       

        public string ProfileName
        {
            get
            {
                return profilename;
            }
            set
            {
                profilename = value;
            }
        }
    }
}
