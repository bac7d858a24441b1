/*
 * Sends a status request for one user as a Command message with the given contents. The user name
 * is the only value it adds, and it stays settable.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageStatusCommand :TCPMessage
    {
       
        string username;

        public RemoteManageStatusCommand(string username,string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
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

    }
}
