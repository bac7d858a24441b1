using WebSocket4Net;

namespace RemoteManagement.RemoteManageUtil
{
    public static class WebSocketExtensions
    {
        /// <summary>
        /// Pings every interval seconds from now on (the server's timeout message sets it).
        /// </summary>
        public static void ChangeAutoSendPingInterval(this WebSocket websocket, int interval)
        {
            websocket.AutoSendPingInterval = interval;
        }
    }
}
