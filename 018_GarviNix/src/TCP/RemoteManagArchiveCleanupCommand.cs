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
