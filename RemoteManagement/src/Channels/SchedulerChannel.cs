/*
 * Polls a server channel on its own thread and forwards scheduler data to the web client. New data
 * messages are decrypted and passed through ParseData to SendDatatoClient unchanged. Queued
 * requests are never pushed on the channel. Each one is written to persistent storage on a
 * separate thread, while the loop keeps subscribing with seq=1 every five seconds.
 */
using System;
using System.Linq;
using RemoteManagement.RemoteManageUtil;
using System.Threading;
using GarviNix.Utility;
using System.Web;

namespace RemoteManagement.Channels
{
    //used to send Scheduler data to the client web browser
    internal class SchedulerChannel : ChannelReadWrite
    {
        private string BrowserID = string.Empty;

        //parameterised constructor with channelparams
        public SchedulerChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            string resresult = Util.DecompressString(httpcallOutData);
            RemoteLog.Write_Trace("schChannel: " + this.Username + ":::" + this.Profilename + ":::" + httpcallOutData);
            // Empty input is dropped; otherwise the string goes to the client as it is.
            if (!string.IsNullOrEmpty(httpcallOutData))
            {
                WebManageDataDetails mDetails = new WebManageDataDetails();
                mDetails.DataType = ChannelType.scheduler;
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
            // Example: user u, machine m, profile p and browser b give umpb_sch, URL-encoded for
            // the query string.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_sch");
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
                                // seq_in is set before parsing, so a message whose decryption or
                                // parsing throws is not retried.
                                seq_in = seqnumber;
                                this.ParseData(Util.DecryptContent(result));
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop" || typestring.ToLower() == "content is too long")
                        {
                            // A too-long reply is handled like ok and noop: any seq it carries
                            // replaces seq_in.
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "sub";
                        }
                       
                        // At most one queued item is handled per pass, only after a non-empty
                        // reply, and only its datatowrite is used.
                        if (this.RequestQueue.Count > 0)
                        {
                                SendDataDetails sendData = (SendDataDetails)this.RequestQueue.Dequeue();
                                // The write runs on its own thread, so the poll loop does not wait
                                // for storage.
                                new Thread(() =>
                            {
                                // Every scheduler write uses the same key, Username + machine ID +
                                // Profilename + _sch, whatever the request.
                                PersistentStorageReadWrite.Instance.Write(this.ServerIP, this.PortNo, this.Username + this.GetMachineID() + this.Profilename + "_sch", sendData.datatowrite, this.serverToken.Token);                               
                                return;
                            }).Start();

                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged with the message only, and the loop goes on to the
                        // wait.
                        RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " schchannel error: " + ex.Message);
                    }
                    // Stop is checked only after this five-second wait.
                    Thread.Sleep(5000);
                }
                while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " schchannel stopped");
            }
        } 

    }

}
