using System;
using System.Diagnostics;
using System.Threading;
using GarviNix.Connect;
using GarviNix.Utility;

namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// The remote-management server's clock and the token ("st") its requests carry, both taken
    /// from the server's servertime reply {"time": unix seconds, "st": token}. Until the server has
    /// answered, the time is this computer's.
    /// </summary>
    public class ServerTime
    {
        private const string SERVERTIME = "servertime";

        private readonly object sync = new object();
        private long serverSeconds;
        private Stopwatch sinceReply;

        public string Token { get; private set; }

        public ServerTime()
        {
            Token = string.Empty;
        }

        /// <summary>
        /// Asks the server for its time and a new token; with runAsync the request runs on its own
        /// thread and this returns at once.
        /// </summary>
        public void StartServerTime(string serverIP, string portNo, bool runAsync)
        {
            if (runAsync)
            {
                new Thread(() => RequestServerTime(serverIP, portNo)) { IsBackground = true }.Start();
            }
            else
            {
                RequestServerTime(serverIP, portNo);
            }
        }

        private void RequestServerTime(string serverIP, string portNo)
        {
            try
            {
                string reply = string.Empty;
                string page = RemoteUtil.RunOldAPI ? "/" + SERVERTIME + "?" : "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + RemoteUtil.GetAPICommand(SERVERTIME) + "&";
                HttpConnect httpcall = new HttpConnect(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
                if (httpcall.HttpWebManagePost(serverIP + ":" + portNo, page, "t=" + Util.DatetimeToLong(DateTime.Now), false, "GET", ref reply) == 0)
                {
                    string time = Util.GetJsonAttribValue("time", reply);
                    string token = Util.GetJsonAttribValue(WebManageConstants.ST, reply);
                    lock (sync)
                    {
                        serverSeconds = Convert.ToInt64(time);
                        sinceReply = Stopwatch.StartNew();
                        Token = token;
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("ServerTime: no reply from " + serverIP + ":" + portNo + " " + reply);
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ServerTime: " + ex.Message);
            }
        }

        /// <summary>
        /// The server's time now, in unix seconds.
        /// </summary>
        public long GetServerTime()
        {
            lock (sync)
            {
                if (sinceReply == null)
                {
                    return Util.DatetimeToLong(DateTime.Now);
                }
                return serverSeconds + (long)sinceReply.Elapsed.TotalSeconds;
            }
        }
    }
}
