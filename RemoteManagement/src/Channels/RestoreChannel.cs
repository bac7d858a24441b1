/*
 * Polls a server channel on its own thread and answers the restore requests that arrive on it.
 * Each new data message is decrypted and passed to the RestoreRequestReceived handler. A non-empty
 * string returned by the handler is encrypted and sent back with the websock method on the next
 * pass. ok and noop replies switch to a websockr request with seq=1. A too-long reply sends a
 * fixed toolong item instead. The loop has no wait between passes, so each call follows the
 * previous one at once.
 */
using System;
using System.Linq;
using RemoteManagement.RemoteManageUtil;
using System.Threading;
using GarviNix.Utility;
using System.Web;

namespace RemoteManagement.Channels
{
    //used to send Restore data to the client web browser
    internal class RestoreChannel : ChannelReadWrite
    {
        private string BrowserID = string.Empty;

        //event delegate for accepting the restore request from client
        public event WebManageRestoreHandler RestoreRequestReceived;

        //callback to send the response back to the client
        public delegate string WebManageRestoreHandler(string requestcontent);

        //parameterised constructor with channelparams
        public RestoreChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            string resresult = Util.DecompressString(httpcallOutData);

            // Empty input sends nothing; otherwise the string is forwarded unchanged as restore
            // data.
            if (!string.IsNullOrEmpty(httpcallOutData))
            {
                WebManageDataDetails mDetails = new WebManageDataDetails();
                mDetails.DataType = ChannelType.restore;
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
                // Errors while creating or starting the thread are swallowed without logging.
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
            // Example: user u, machine m, profile p and browser b give umpb_restore, URL-encoded
            // for the query string.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_restore");
            string url = string.Empty;
            string method = "sub";
            long seq_in = 0;
            url = string.Format("?cname={0}&seq=1", cname);
            string httpcallResult = string.Empty;
            string typestring = string.Empty;
            try
            {
                do
                {
                    try
                    {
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
                                // seq_in is set before the handler runs, so a request whose
                                // handler throws is not delivered again.
                                seq_in = seqnumber;
                                if (!string.IsNullOrEmpty(result))
                                {
                                    string Response = string.Empty;
                                    // With no handler attached, Response stays empty and the url
                                    // and method from the previous pass are reused.
                                    if (this.RestoreRequestReceived != null)
                                    {
                                        RemoteLog.Write_Trace("restoreChannel: " + this.Username + ":::" + this.Profilename + ":::" + Util.DecryptContent(result));
                                        // The handler's return value is the reply that goes back
                                        // to the client.
                                        Response = this.RestoreRequestReceived.Invoke(Util.DecryptContent(result));
                                    }
                                    if (!string.IsNullOrEmpty(Response))
                                    {
                                        // The reply remains the request until an ok, noop or
                                        // too-long reply replaces url and method, so it is sent
                                        // again on passes that get data or an empty reply.
                                        url = string.Format("?cname={0}&content={1}", cname, Util.EncryptContent(Response));
                                        method = "websock";
                                    }
                                }
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop")
                        {
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                // Any seq in the reply replaces seq_in, and polling then continues
                                // with websockr and seq=1.
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "websockr";
                        }
                        else if (typestring.ToLower() == "content is too long")
                        {
                            RemoteLog.Write_Trace("RestoreChannel: " + this.Username + ":::" + this.Profilename + ":::Content too long");
                            // Answers the client with a fixed toolong item, encrypted like a
                            // normal reply, and leaves seq_in unchanged.
                            url = string.Format("?cname={0}&content={1}", cname, Util.EncryptContent("<item cmd=\"toolong\"/>"));
                            method = "websock";

                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        // Errors in a pass are logged with the full exception, and the loop goes
                        // straight on to the next call.
                        RemoteLog.Write_Trace("RestoreChannel: " + this.Username + ":::" + this.Profilename + ":::" + ex.ToString());
                    }
                }
                while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs both when Stop ends the loop and when an exception escapes it.
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " restorechannel stopped");
            }
        }  

    }

}
