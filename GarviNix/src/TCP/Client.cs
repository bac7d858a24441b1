/*
 * Holds data for the TCP layer: ClientObject pairs a TcpClient with a name, and MessageEventArgs
 * carries a TCPMessage as event data. Both expose settable properties over private fields and
 * accept null without checks.
 */
using System;
using System.Net.Sockets;


namespace GarviNix.TCP
{
    public class ClientObject
    {
        private TcpClient client;
        private string clientname;

        public ClientObject(TcpClient tcpclient, string clientname)
        {
            this.client = tcpclient;
            this.ClientName = clientname;
        }

        public TcpClient Client
        {
            get { return client; }
            set { client = value; }
        }

        public string ClientName
        {
            get { return clientname; }
            set { clientname = value; }
        }
    }

    /// <summary>
    /// Deriving from EventArgs lets instances serve as the event-data argument of a standard
    /// EventHandler&lt;MessageEventArgs&gt;.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        TCPMessage message;
        public MessageEventArgs(TCPMessage message)
        {
            this.message = message;
        }

        public TCPMessage Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
    }
}
