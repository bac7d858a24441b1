/*
 * Sends a remote management request for a user's profile, with one refresh flag, as a Command
 * message with the given contents.
 */
using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// RemoteManageRestoreCommand
    /// </summary>
    [Serializable]
    public class RemoteManageRestoreCommand : TCPMessage
    {

        string username;
        string profilename;        
        /// <summary>
        /// This is the only flag the message adds beyond the two names. Receivers read it through
        /// RefreshAll, and it keeps the value given to the constructor unless the setter changes
        /// it.
        /// </summary>
        bool refreshall;

        /// <summary>
        /// The arguments go user, profile, flag, then contents. Only the contents string is passed
        /// to the base, together with MessageType.Command.
        /// </summary>
        public RemoteManageRestoreCommand(string username, string profile, bool refreshall,string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;            
            this.refreshall = refreshall;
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
        public bool RefreshAll
        {
            get
            {
                return refreshall;
            }
            set
            {
                refreshall = value;
            }
        }
    }
}
