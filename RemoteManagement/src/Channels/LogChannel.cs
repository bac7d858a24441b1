/*
 * Runs a background loop that answers log requests a browser posts on its own relay channel.
 * StartPollingThread starts StartPolling on a new thread. Each pass makes one httpcall whose
 * method and url were chosen by the previous reply. A new data message is decrypted and given to
 * the LogViewRequestReceived handler, and a non-empty answer is encrypted and pushed on the next
 * pass. An ok or noop reply switches the call to a websockr subscribe from seq=1. seq_in holds the
 * last seq handled so a repeated message is skipped, and the loop runs until Stop is set.
 */
using System;
using System.Linq;
using RemoteManagement.RemoteManageUtil;
using System.Threading;
using GarviNix.Utility;
using System.Web;

namespace RemoteManagement.Channels
{
    //used to send Log data to the client web browser
    internal class LogChannel : ChannelReadWrite
    {
        /// <summary>
        /// Appended to the channel name in StartPolling, so two browsers with the same user,
        /// machine and profile poll separate channels.
        /// </summary>
        private string BrowserID = string.Empty;

        //event delegate for accepting the log request from client
        public event WebManageLogviewHandler LogViewRequestReceived;

        //callback to send the response back to the client
        public delegate string WebManageLogviewHandler(string requestcontent);

        //parameterised constructor with channelparams
        public LogChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            // StartPolling does not call ParseData; incoming log requests go to the
            // LogViewRequestReceived handler instead.
            string resresult = Util.DecompressString(httpcallOutData);
            base.ParseData(resresult);
        }

        //starts the polling thread for accepting the request from the client
        public void StartPollingThread()
        {
            try
            {
                // The thread object is not kept; the loop on it ends only when Stop becomes true.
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
            // The name is user, machine ID, profile and browser ID joined with "_log" and
            // URL-encoded as one string, e.g. "u1", "M1", "p", "b7" give "u1M1pb7_log" before
            // encoding.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_log");
            string url = string.Empty;
            string method = "sub";
            // Starting at 0 means a first data message whose seq is 0 counts as already handled
            // and is skipped.
            long seq_in = 0;
            // Only the first pass subscribes with sub; later subscribe calls use websockr with the
            // same query.
            url = string.Format("?cname={0}&seq=1", cname);
            string httpcallResult = string.Empty;
            string typestring = string.Empty;
            RemoteLog.Write_Trace("Started Log Channel");
            try
            {
                do
                {
                    try
                    {
                    // Every call is a GET, including a push, which carries the encrypted response
                    // in the content query parameter.
                    httpcallResult = this.httpcall(method, url, "GET");
                    // An empty reply leaves url, method and seq_in unchanged, so the same call is
                    // made again on the next pass.
                    if (!string.IsNullOrEmpty(httpcallResult))
                    {
                        // Each comparison below lower-cases the type, so matching ignores case; a
                        // type that fits none of the branches changes nothing.
                        typestring = Util.GetJsonAttribValue("type", httpcallResult);
                        if (typestring.ToLower() == "data")
                        {
                            long seqnumber = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue("seq", httpcallResult)));
                            if (seqnumber != seq_in)
                            {
                                string Response = string.Empty;
                                string result = Util.GetJsonAttribValue("content", httpcallResult);
                                // seq_in is set before the handler runs, so a request whose
                                // handler throws is not handed over a second time.
                                seq_in = seqnumber;
                                // Empty content still uses up the seq but sends nothing and leaves
                                // url and method as they were.
                                if (!string.IsNullOrEmpty(result))
                                {
                                    // With no subscriber Response stays empty, which leads to the
                                    // websockr branch below.
                                    if (this.LogViewRequestReceived != null)
                                    {
                                        RemoteLog.Write_Trace("logreqChannel: " + this.Username + ":::" + this.Profilename + ":::" + Util.DecryptContent(result));
                                        // The handler gets the decrypted request text, and the
                                        // string it returns is the whole answer sent back.
                                        Response = this.LogViewRequestReceived.Invoke(Util.DecryptContent(result));
                                    }
                                    if (!string.IsNullOrEmpty(Response))
                                    {
                                        RemoteLog.Write_Trace("logresChannel: " + this.Username + ":::" + this.Profilename + ":::" + Response);
                                        // The encrypted answer rides in the content parameter and
                                        // is sent by the httpcall on the following pass.
                                        url = string.Format("?cname={0}&content={1}", cname, Util.EncryptContent(Response));
                                        // Responses on this channel go out with push rather than
                                        // websock, which the restore and tree channels use.
                                        method = "push";
                                        
                                    }
                                    else
                                    {
                                        // With no answer to send, the next call is a websockr
                                        // subscribe from seq=1.
                                        url = string.Format("?cname={0}&seq=1", cname);
                                        method = "websockr";
                                    }
                                }
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop")
                        {
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                // seq_in follows the server's seq so the next data message is
                                // compared against it; with no seq the old value stays.
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            // This also replaces any push url set on an earlier pass with a
                            // websockr subscribe.
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "websockr";
                        }
                        else if (typestring.ToLower() == "content is too long")
                        {
                            RemoteLog.Write_Trace("logresChannel: " + this.Username + ":::" + this.Profilename + ":::Content too long");
                            // An oversized message is answered with a fixed toolong item so the
                            // browser learns it was dropped; seq_in does not change.
                            url = string.Format("?cname={0}&content={1}", cname, Util.EncryptContent("<item cmd=\"toolong\"/>"));
                            method = "push";
                        }

                    }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one pass is logged and the loop goes on, with url and
                        // method keeping their last values.
                        RemoteLog.Write_Trace("LogChannel: " + this.Username + ":::" + this.Profilename + ":::" + ex.ToString());
                    }
                    // The one-millisecond sleep keeps this loop close to continuous polling, so
                    // log requests get quick answers.
                    Thread.Sleep(1);
                }
                while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Logged once when the loop exits, whether Stop was set or the outer catch took an
                // error.
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " logchannel stopped");
            }
        }  

    }

}
