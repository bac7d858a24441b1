/*
 * Carries schedule content for one backup set of a user's profile, sent as a Command message with
 * the given contents. The six-argument constructor first runs the five-argument one through
 * this(...), then fills DeletedSchContent. When the five-argument constructor is called directly,
 * DeletedSchContent stays null.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageSchCommand:TCPMessage
    {

        private string username;
        private string bckupSetName;
        private string schcontent;
        private string profilename;

        public RemoteManageSchCommand(string usernme, string bckupSetName, 
            string content, string profile,string contents) : base(contents, MessageType.Command)
        {
            this.username = usernme;
            this.profilename = profile;
            this.bckupSetName = bckupSetName;
            // This line assigns through the SchContent property rather than the schcontent field.
            // The setter only stores the value, so the result is the same as a direct field write.
            this.SchContent = content;
        }

        /// <summary>With the schedules that were deleted, which the service removes.</summary>
        public RemoteManageSchCommand(string usernme, string bckupSetName, string content, string profile, string contents, string deletedContents)
            : this(usernme, bckupSetName, content, profile, contents)
        {
            DeletedSchContent = deletedContents;
        }

        /// <summary>
        /// This is null unless the six-argument constructor or the setter supplies it. A receiver
        /// can therefore see null here when no deleted schedules were sent.
        /// </summary>
        public string DeletedSchContent { get; set; }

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

        public string SchContent
        {
            get
            {
                return schcontent;
            }
            set
            {
                schcontent = value;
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
