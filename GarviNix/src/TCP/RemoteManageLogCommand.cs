/*
 * Sends a user name and a profile name as a Command message with the given contents. Both values
 * are stored as passed and remain settable through UserName and ProfileName, so a receiver can
 * read them back after deserialization.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageLogCommand : TCPMessage
    {

        private string username;
        private string profilename;

        public RemoteManageLogCommand(string username, string profile, string contents) : base(contents, MessageType.Command)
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
