using System.Reflection;
using System.Threading;
using WebSocket4Net;

namespace RemoteManagement.RemoteManageUtil
{
    public static class WebSocketExtensions
    {
        private static readonly FieldInfo PingTimer = typeof(WebSocket).GetField("m_WebSocketTimer", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Pings every interval seconds from now on (the server's timeout message sets it): the
        /// package starts its ping timer once, when the socket opens, so the running timer is
        /// rescheduled too.
        /// </summary>
        public static void ChangeAutoSendPingInterval(this WebSocket websocket, int interval)
        {
            websocket.AutoSendPingInterval = interval;
            Timer timer = PingTimer == null ? null : PingTimer.GetValue(websocket) as Timer;
            if (timer != null)
            {
                timer.Change(interval * 1000, interval * 1000);
            }
        }
    }
}
