/*
 * Identifies one backup set for remote management by user, set name and profile, and sends it as a
 * Command message with the given contents string. All three values are stored exactly as passed,
 * with no null or empty checks, so a null name goes through unchanged.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageBkpSetCommand : TCPMessage
    {
        private string username;       
        private string bckupSetName;
        private string profilename;

        /// <summary>
        /// The parameter order is user, backup set, profile, then contents. Because all four are
        /// strings, swapping two of them still compiles without any error.
        /// </summary>
        public RemoteManageBkpSetCommand(string usernme, string bckupSetName, 
            string profile,string contents) : base(contents, MessageType.Command)
        {
            this.username = usernme;
            this.bckupSetName = bckupSetName;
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

        public string BackupSetName
        {
            get
            {
                return bckupSetName;
            }
            set
            {
                bckupSetName = value;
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
