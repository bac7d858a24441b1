/*
 * Builds a serializable stop command aimed at one user and profile. The base message is built as a
 * Command, and its contents text is empty when the caller leaves it out.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageStopCommand :TCPMessage
    {
       
        string username;
        string profilename;

        /// <summary>
        /// The stop request is aimed at one user and profile.
        /// </summary>
        public RemoteManageStopCommand(string username, string profile, string contents = "") : base(contents, MessageType.Command)
        {
            // Both values are stored as given, with no check for null or empty.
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
