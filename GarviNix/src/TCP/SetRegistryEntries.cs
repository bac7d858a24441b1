/*
 * Carries a user name, a device ID and a server root, sent as a Command message with the given
 * contents. All three are auto-properties that stay settable.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class SetRegistryEntries : TCPMessage
    {
        public string UserName { get; set; }
        public string DeviceID { get; set; }
        public string ServerRoot { get; set; }

        public SetRegistryEntries(string username, string deviceID, string serverRoot, string contents) : base(contents, MessageType.Command)
        {
            UserName = username;
            DeviceID = deviceID;
            ServerRoot = serverRoot;
        }
    }
}
