/*
 * Sends one settings change for a user as a key and a value, exposed as Key and INIValue, within a
 * Command message with the given contents. Both strings are stored as given, with no parsing.
 * IsMPCNameChanged is an extra flag that is false unless the caller passes true.
 */
using System;

namespace GarviNix.TCP
{    
    [Serializable]
    public class RemoteManageSettingsCommand : TCPMessage
    {
        private string username;
        private string key;
        private string inivalue;

        public RemoteManageSettingsCommand(string username, string profile, string key
            , string inivalue, string contents, bool isMPCNameChanged = false) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.key = key;
            this.inivalue = inivalue;
            // isMPCNameChanged is optional and defaults to false, so callers that pass five
            // arguments leave the flag off.
            IsMPCNameChanged = isMPCNameChanged;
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

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public string INIValue
        {
            get
            {
                return inivalue;
            }
            set
            {
                inivalue = value;
            }
        }

        public bool IsMPCNameChanged { get; set; }
    }
}
