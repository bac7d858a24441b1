using System;
using System.Windows.Forms;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix
{
    /// <summary>
    /// The service's one TCP server. It listens on the port saved in the INI by the last start
    /// (a free port when none is saved); TCPServer.Start saves the port it got, for the clients.
    /// </summary>
    public class TCPIP
    {
        private static TCPServer instance;
        private static readonly object sync = new object();

        private TCPIP() { }

        public static TCPServer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                        {
                            Util objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
                            int port = 0;
                            Int32.TryParse(objUtil.ReadPortFromIni(), out port);
                            instance = new TCPServer(port);
                        }
                    }
                }
                return instance;
            }
        }
    }
}
