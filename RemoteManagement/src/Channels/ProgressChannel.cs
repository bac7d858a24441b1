/*
 * Polls a per-browser progress channel on its own thread every five seconds. It pushes local
 * progress text and forwards received content to DataReceived subscribers. The loop starts by
 * pushing a fullstop item. After that, the type field of each JSON reply decides whether the next
 * request is a clear, a subscribe or a push. Content from a data reply is held, then decrypted and
 * passed to ParseData only on the next ok, noop or too-long reply. Text set through
 * CurrentProgressStatus is read by the loop, pushed on the next pass and cleared.
 */
using System;
using System.Threading;
using GarviNix;
using GarviNix.Utility;
using RemoteManagement.RemoteManageUtil;
using System.Web;

namespace RemoteManagement.Channels
{
    class ProgressChannel : ChannelReadWrite
    {
        private string browserid = string.Empty;

        /// <summary>
        /// The browser ID becomes part of the channel name, so each browser gets a separate
        /// channel.
        /// </summary>
        public ProgressChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.browserid = browserid;
        }
        /// <summary>
        /// Empty content is dropped; anything else is raised as a progress event.
        /// </summary>
        protected override void ParseData(string httpcallOutData)
        {
            if (!string.IsNullOrEmpty(httpcallOutData))
            {
                WebManageDataDetails eventargs = new WebManageDataDetails();
                eventargs.DataType = ChannelType.progress;
                eventargs.Username = this.Username;
                eventargs.ProfileName = this.Profilename;
                eventargs.Data = httpcallOutData;
                SendDatatoClient(eventargs);
            }
        }
        /// <summary>
        /// Each call starts one more thread. Threads are foreground by default, so a running loop
        /// keeps the process alive until Stop is set.
        /// </summary>
        public void StartPollingThread()
        {
            try
            {
                Thread prgsthread = new Thread(StartPolling);
                prgsthread.Start();
            }
            catch (Exception)
            {
            }
        }

        private void StartPolling()
        {
            // Channel name is channel user + machine ID + profile + browser ID + "_progress". It
            // is URL-encoded for the old API and encrypted for the new one.
            string cname = RemoteUtil.RunOldAPI ? HttpUtility.UrlEncode(UsernameforChannel + GetMachineID() + Profilename + this.browserid + "_progress") : GarviNix.Utility.Util.EncryptContent(UsernameforChannel + GetMachineID() + Profilename + this.browserid + "_progress");

            // The first request pushes the URL-encoded fullstop item; "&con=1" is added only for
            // the new API.
            string subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.CONTENT + "=" + HttpUtility.UrlEncode("<item desc=\"?fullstop\"/>") + "{1}", cname, RemoteUtil.RunOldAPI ? string.Empty : "&con=1");

            // Starting at 0 means the first data reply with any other seq is accepted.
            long seq = 0;
            string operation = string.Empty;
            string returndata = string.Empty;

            string subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDPUSH : RemoteUtil.GetAPICommand(WebManageConstants.PUSH);
            string subscriptiondata = string.Empty;
            try
            {
                do
                {
                    // POST when UseHttps is set, GET otherwise.
                    returndata = this.httpcall(subapi, subdata, RemoteUtil.UseHttps ? "POST" : "GET");
                    if (!string.IsNullOrEmpty(returndata))
                    {
                        operation = Util.GetJsonAttribValue(WebManageConstants.TYPE, returndata);
                        // A data reply is acted on only when its seq differs from the last one
                        // seen. Example: seq is 4 and a reply carries 4, so it is ignored; a reply
                        // with 5 is stored and the next request becomes a clear.
                        if (operation.ToLowerInvariant() == WebManageConstants.DATA || operation.ToLowerInvariant() == WebManageConstants.OLDDATA)
                        {
                            long tempSeq = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata)));
                            if (tempSeq != seq)
                            {
                                string contentdata = Util.GetJsonAttribValue(WebManageConstants.CONTENT, returndata);
                                seq = tempSeq;
                                subscriptiondata = contentdata;
                                subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", cname);
                                subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDCLEAR : RemoteUtil.GetAPICommand(WebManageConstants.CLEAR);
                            }
                        }
                        else if (operation.ToLowerInvariant() == WebManageConstants.OK || operation.ToLowerInvariant() == WebManageConstants.NOOP || operation.ToLowerInvariant() == WebManageConstants.CONTENT_IS_TOO_LONG)
                        {
                            // An ok, noop or too-long reply updates seq if it carries one, then
                            // either delivers the held content or switches back to subscribing.
                            string operationseq = Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata);
                            if (!string.IsNullOrEmpty(operationseq))
                            {
                                seq = Convert.ToInt64(Util.ConvertToType("int64", operationseq));
                            }
                            if (!string.IsNullOrEmpty(subscriptiondata))
                            {
                                // Clearing after delivery makes each held payload reach ParseData
                                // once.
                                this.ParseData(GarviNix.Utility.Util.DecryptContent(subscriptiondata));
                                subscriptiondata = string.Empty;
                            }
                            else
                            {
                                // Nothing is held, so the next request resubscribes with seq=1.
                                subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", cname);
                                subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
                            }
                        }
                        // Pending progress overrides whatever request was chosen above. If a data
                        // reply just switched to clear, the push is sent instead on that pass.
                        if (!string.IsNullOrEmpty(currentProgressstring))
                        {
                            subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.CONTENT + "={1}", cname, GarviNix.Utility.Util.EncryptContent(currentProgressstring));
                            subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDPUSH : RemoteUtil.GetAPICommand(WebManageConstants.PUSH);
                            currentProgressstring = string.Empty;
                        }
                    }
                    // The wait is the same whether or not a reply came back.
                    Thread.Sleep(5 * 1000);
                } while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Logged whether the loop ended through Stop or an exception.
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " prgschannel stopped");
            }
        }
    }
}
