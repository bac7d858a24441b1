/*
 * Polls a per-browser status channel on a relay and forwards each new data message to the browser
 * as startstop data. StartPollingThread runs StartPolling on a new thread, which subscribes with
 * sub, decrypts the content of any data reply whose seq differs from the last one handled, and
 * passes it to ParseData. ParseData wraps non-empty text in WebManageDataDetails and hands it to
 * SendDatatoClient. This channel sends no replies and does not read RequestQueue, and it waits
 * five seconds between polls until Stop is set.
 */
using System;
using System.Linq;
using RemoteManagement.RemoteManageUtil;
using System.Threading;
using GarviNix.Utility;
using System.Web;

namespace RemoteManagement.Channels
{
    //used to push Start Stop data to the client web browser
    internal class StartStopChannel : ChannelReadWrite
    {
        /// <summary>
        /// Appended to the channel name so each browser has its own status channel.
        /// </summary>
        private string BrowserID = string.Empty;

        //parameterised constructor with channelparams
        public StartStopChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            // The trace carries the browser ID as well as user and profile, so the log shows which
            // browser the status was meant for.
            RemoteLog.Write_Trace("startstopchannel: " + this.Username + ":::" + this.Profilename + ":::" + BrowserID + ":::::::" + httpcallOutData);
            // An empty decrypted message is traced but not forwarded.
            if (!string.IsNullOrEmpty(httpcallOutData))
            {
                WebManageDataDetails mDetails = new WebManageDataDetails();
                mDetails.DataType = ChannelType.startstop;
                mDetails.Username = this.Username;
                mDetails.ProfileName = this.Profilename;
                mDetails.Data = httpcallOutData;
                this.SendDatatoClient(mDetails);
            }
        }

        //starts the polling thread for accepting the request from the client
        public void StartPollingThread()
        {
            try
            {
                Thread pollingthread = new Thread(new ThreadStart(this.StartPolling));
                pollingthread.Start();
            }
            catch (Exception)
            {
            }
        }

        //polls for the request on the channel
        private void StartPolling()
        {
            // The name is user, machine ID, profile and browser ID joined with "_accstatus" and
            // URL-encoded as one string.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_accstatus");
            string url = string.Empty;
            string method = "sub";
            // Starting at 0 means a first data message whose seq is 0 counts as already handled
            // and is skipped.
            long seq_in = 0;
            // This channel adds cl=1 to every subscribe url, unlike the other channels.
            url = string.Format("?cname={0}&seq=1&cl=1", cname);
            string httpcallResult = string.Empty;
            string typestring = string.Empty;
            try
            {
                do
                {
                    try
                    {
                    // method stays sub for the whole loop; only url and seq_in can change between
                    // passes.
                    httpcallResult = this.httpcall(method, url, "GET");
                    if (!string.IsNullOrEmpty(httpcallResult))
                    {
                        typestring = Util.GetJsonAttribValue("type", httpcallResult);
                        if (typestring.ToLower() == "data")
                        {
                            long seqnumber = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue("seq", httpcallResult)));
                            if (seqnumber != seq_in)
                            {
                                string result = Util.GetJsonAttribValue("content", httpcallResult);
                                seq_in = seqnumber;
                                // seq_in moves before parsing, so a message that fails to parse is
                                // not tried again.
                                this.ParseData(Util.DecryptContent(result));
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop" || typestring.ToLower() == "content is too long")
                        {
                            // ok, noop and content-is-too-long replies all take the server's seq
                            // when present, so an oversized message is skipped with no answer.
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            // This rebuilds the same subscribe url the loop already uses, so in
                            // effect the branch only updates seq_in.
                            url = string.Format("?cname={0}&seq=1&cl=1", cname);
                            method = "sub";
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        // The full exception is logged and the loop carries on after the usual
                        // wait.
                        RemoteLog.Write_Trace("startstopchannel: " + this.Username + ":::" + this.Profilename + ":::" + ex.ToString());
                    }
                    // The wait also means Stop can take up to five seconds plus the httpcall time
                    // to be noticed.
                    Thread.Sleep(5000);
                }
                while (!Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Logged once when the loop exits, whether Stop was set or the outer catch took an
                // error.
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " startstop channel stopped");
            }
        }
    }

}
