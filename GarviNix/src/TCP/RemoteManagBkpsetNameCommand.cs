/*
 * Tells the receiver about a backup set name for a user's profile, with a flag that is true for an
 * addition. It is sent as a Command message with the given contents. IsBkpsetAdd reads and writes
 * the IsAdd field.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManagBkpsetNameCommand : TCPMessage
    {

        string username;
        string profilename;
        /// <summary>
        /// This field defaults to true, but the only constructor overwrites it with IsAdded.
        /// </summary>
        bool IsAdd = true;

        public RemoteManagBkpsetNameCommand(string username, string profile, bool IsAdded, 
            string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;
            this.IsAdd = IsAdded;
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
        public bool IsBkpsetAdd
        {
            get
            {
                return IsAdd;
            }
            set
            {
               IsAdd=value;
            }
        }
    }
}
