/*
 * Polls a server channel on its own thread and forwards settings data to the web client. New data
 * messages are decrypted and passed through ParseData to SendDatatoClient. A message that fails
 * there is logged and skipped. A queued request is stored on a separate thread under a fixed
 * settings key, and its datatosend is pushed on the next pass. The push repeats until an ok, noop
 * or too-long reply switches back to the subscribe request.
 */
using System;
using System.Linq;
using RemoteManagement.RemoteManageUtil;
using System.Threading;
using GarviNix.Utility;
using System.Web;

namespace RemoteManagement.Channels
{
    //used to send Settings data to the client web browser
    internal class SettingsChannel : ChannelReadWrite
    {
        private string BrowserID = string.Empty;

        //parameterised constructor with channelparams
        public SettingsChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            // The data is not checked for empty here, so an empty message is still sent to the
            // client.
            RemoteLog.Write_Trace("settChannel: " + this.Username + ":::" + this.Profilename + ":::" + httpcallOutData);
            WebManageDataDetails mDetails = new WebManageDataDetails();
            mDetails.DataType = ChannelType.settings;
            mDetails.Username = this.Username;
            mDetails.ProfileName = this.Profilename;
            mDetails.Data = httpcallOutData;
            this.SendDatatoClient(mDetails);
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
            // Example: user u, machine m, profile p and browser b give umpb_setting, URL-encoded
            // for the query string.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_setting");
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
                    // Only the ParseData call has its own catch. An exception here, in the seq
                    // conversion, or in the ok or queue handling leaves the loop, and the finally
                    // block logs that the channel stopped.
                    httpcallResult = this.httpcall(method, url, "GET");
                    if (!string.IsNullOrEmpty(httpcallResult))
                    {
                        typestring = Util.GetJsonAttribValue("type", httpcallResult);
                        if (typestring.ToLower() == "data")
                        {
                            long seqnumber = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue("seq", httpcallResult)));
                            // Example: with seq_in 7, a repeated seq 7 is skipped and seq 8 is
                            // handled.
                            if (seqnumber != seq_in)
                            {
                                string result = Util.GetJsonAttribValue("content", httpcallResult);
                                try
                                {
                                    this.ParseData(Util.DecryptContent(result));
                                }
                                catch (Exception ex)
                                {
                                    RemoteLog.Write_Trace("settChannel: " + this.Username + ":::" + this.Profilename + " message not processed: " + ex.Message);
                                }
                                // seq_in is set after ParseData, whether or not it throws, so a
                                // message that cannot be processed is skipped and polling goes on.
                                seq_in = seqnumber;
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop" || typestring.ToLower() == "content is too long")
                        {
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                // Any seq in the reply replaces seq_in, and the request returns to
                                // subscribe with seq=1, which ends any push.
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "sub";
                        }
                      
                        // At most one queued request is handled per pass, and only after a
                        // non-empty reply.
                        if (this.RequestQueue.Count > 0)
                        {
                            SendDataDetails sendData = (SendDataDetails)this.RequestQueue.Dequeue();
                            new Thread(() =>
                            {
                                // Every settings write uses the key Username + machine ID +
                                // Profilename + _setting, whatever the request.
                                PersistentStorageReadWrite.Instance.Write(this.ServerIP, this.PortNo, this.Username + this.GetMachineID() + this.Profilename + "_setting", sendData.datatowrite, this.serverToken.Token);                    
                                return;
                            }).Start();
                            // The content parameter carries datatosend, and this push is sent on
                            // each pass until an ok, noop or too-long reply arrives.
                            url = string.Format("?cname={0}&content={1}", cname, sendData.datatosend);
                            method = "push";
                        }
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
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " settingchannel stopped");
            }
        }  

    }

}
