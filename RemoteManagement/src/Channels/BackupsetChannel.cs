/*
 * Polls a server channel on its own thread and forwards backupset data to the web client. Each
 * data message names a backup set. ParseData reads stored data keyed on that name, prefixes a tag
 * holding the name, and hands the result to SendDatatoClient. Queued requests are stored under the
 * same kind of key and then pushed in encrypted form. The url and method carry over between
 * passes, so a push is repeated until an ok, noop or too-long reply switches back to the subscribe
 * request.
 */
using System;
using System.Linq;

using RemoteManagement.RemoteManageUtil;
using System.Threading;
using System.Web;
using GarviNix.Utility;

namespace RemoteManagement.Channels
{
    //used to send Backupset data to the client web browser
    internal class BackupsetChannel : ChannelReadWrite
    {
        /// <summary>
        /// Browser identifier from the constructor; it becomes part of the channel name, so
        /// different browser IDs poll different channels.
        /// </summary>
        private string BrowserID = string.Empty;
        //parameterised constructor with channelparams
        public BackupsetChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }

        //parses the http channel response and convert into the Webmanage data format
        protected override void ParseData(string httpcallOutData)
        {
            RemoteLog.Write_Trace("BkpChannel: " + this.Username + ":::" + this.Profilename + ":::" + HttpUtility.UrlDecode(httpcallOutData));
            // The key is Username + machine ID + Profilename + the decoded message. StartPolling
            // builds its write key the same way from datatosend, so a message equal to an earlier
            // datatosend reads back that request's datatowrite.
            string str = PersistentStorageReadWrite.Instance.Read(this.ServerIP, this.PortNo, this.Username + this.GetMachineID() + this.Profilename + HttpUtility.UrlDecode(httpcallOutData), this.serverToken.Token);
            // Example: the message Set1 gives <backupsetname="Set1"/>, then a newline, then the
            // stored string.
            str = "<backupsetname=\"" + HttpUtility.UrlDecode(httpcallOutData) + "\"/>" + Environment.NewLine + str;
            WebManageDataDetails mDetails = new WebManageDataDetails();
            mDetails.DataType = ChannelType.backupset;
            mDetails.Username = this.Username;
            mDetails.ProfileName = this.Profilename;
            mDetails.Data = str;
            RemoteLog.Write_Trace("bkpsetData: " + str);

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
            // Example: user u, machine m, profile p and browser b give umpb_bkpset, URL-encoded
            // for the query string.
            string cname = HttpUtility.UrlEncode(this.Username + this.GetMachineID() + this.Profilename + this.BrowserID + "_bkpset");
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
                            // Repeated sequence numbers are skipped: with seq_in 4, seq 4 is
                            // ignored and seq 5 is parsed. seq_in changes only after ParseData
                            // returns, so a message whose parsing throws is tried again on the
                            // next pass.
                            if (seqnumber != seq_in)
                            {
                                string result = Util.GetJsonAttribValue("content", httpcallResult);
                                this.ParseData(Util.DecryptContent(result));
                                seq_in = seqnumber;
                            }
                        }
                        else if (typestring.ToLower() == "ok" || typestring.ToLower() == "noop")
                        {
                            string seqnumber = Util.GetJsonAttribValue("seq", httpcallResult);
                            if (!string.IsNullOrEmpty(seqnumber))
                            {
                                // The server's seq replaces seq_in, so later data messages are
                                // compared against it.
                                seq_in = Convert.ToInt64(Util.ConvertToType("int64", seqnumber));
                            }
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "sub";
                        }
                        else if (typestring.ToLower() == "content is too long")
                        {
                            RemoteLog.Write_Trace("backupsetChannel: " + this.Username + ":::" + this.Profilename + ":::Content too long");
                            url = string.Format("?cname={0}&seq=1", cname);
                            method = "sub";
                        }
                        // At most one queued request is handled per pass, and only after a
                        // non-empty reply.
                        if (this.RequestQueue.Count > 0)
                        {
                               
                                SendDataDetails sendData = (SendDataDetails)this.RequestQueue.Dequeue();
                                PersistentStorageReadWrite.Instance.Write(this.ServerIP, this.PortNo, this.Username + this.GetMachineID() + this.Profilename + sendData.datatosend, sendData.datatowrite, this.serverToken.Token);
                                 url = string.Format("?cname={0}&content={1}", cname, Util.EncryptContent(sendData.datatosend));
                                 method = "push";
                            
                        }
                    }
                    }
                    catch (Exception)
                    {
                    }
                    // The inner catch swallows every exception, so each pass reaches this
                    // five-second wait. Stop is checked only after the wait.
                    Thread.Sleep(5000);
                }
                while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " bkpchannel stopped");
            }
        }

    }

}
