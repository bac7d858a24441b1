/*
 * Builds a serializable command message that names the user and profile for an archive clean-up
 * and can carry string settings with it. Both constructors pass the contents text to the base
 * message as a Command, and the second one runs the first before it copies the settings.
 */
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

        /// <summary>
        /// As above, with the clean-up values the console set (arch_cleanup_checked, freq_days,
        /// freq_percent).
        /// </summary>
        public RemoteManagArchiveCleanupCommand(string username, string profile, string contents, IDictionary<string, string> data) : this(username, profile, contents)
        {
            // The settings are copied into a new dictionary, so later changes to the caller's
            // dictionary do not reach this message. A null argument leaves the property null.
            JObjectContent = data == null ? null : new Dictionary<string, string>(data);
        }

        public Dictionary<string, string> JObjectContent { get; set; }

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
