/*
 * Signals a status change for a user's profile, carrying the user name and the profile name in a
 * Command message with the given contents. Both names are stored as passed and can be replaced
 * through their setters before the message is sent.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class LSOstatusChangedCommand : TCPMessage
    {

        private string username;
        private string profilename;

        public LSOstatusChangedCommand(string username, string profile, string contents) : base(contents, MessageType.Command)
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
