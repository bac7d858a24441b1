/*
 * Polls a per-browser request channel every five seconds on its own thread. Each new decrypted
 * message becomes a WebManageDataDetails for DataReceived subscribers. The channel type comes from
 * a channel attribute in the message. For backup-set messages, the stored data for the named set
 * is read from PersistentStorageReadWrite and placed after a line with the set name. The loop only
 * subscribes, and data replies with a new seq are delivered at once. An error in one pass is
 * logged and polling continues after the sleep.
 */
using GarviNix;
using GarviNix.Utility;
using RemoteManagement.RemoteManageUtil;
using System;
using System.Threading;
using System.Web;

namespace RemoteManagement.Channels
{
    class RequestReceiverChannel : ChannelReadWrite
    {
        /// <summary>
        /// Part of the channel name, so each browser polls a separate channel.
        /// </summary>
        private string BrowserID = string.Empty;

        public RequestReceiverChannel(ChannelParams channelParam, string browserid)
            : base(channelParam)
        {
            this.BrowserID = browserid;
        }
        /// <summary>
        /// Any exception here is logged, and no event is raised for that message.
        /// </summary>
        protected override void ParseData(string httpcallOutData)
        {
            try
            {
                RemoteLog.Write_Trace("RequestReceived: " + this.Username + ":::" + this.Profilename + ":::" + httpcallOutData);

                if (!(string.IsNullOrEmpty(httpcallOutData)))
                {
                    // Reads the value after 'channel="' in the message and maps it to a
                    // ChannelType.
                    ChannelType channelType = RemoteUtil.GetChannelType(Util.GetAttributeValue(WebManageConstants.CHANNEL + "=\"", httpcallOutData));
                    if (channelType == ChannelType.backupset)
                    {
                        string BackupSetName = Util.GetAttributeValue("name=\"", httpcallOutData);
                        // A backup-set message without a name is dropped without raising anything.
                        if (string.IsNullOrEmpty(BackupSetName))
                        {
                            return;
                        }
                        // Storage key is channel user + machine ID + profile + decoded set name,
                        // read with the ServerIP and PortNo values and the current token.
                        string returnval = PersistentStorageReadWrite.Instance.Read(n, m, this.UsernameforChannel + this.GetMachineID() + this.Profilename + HttpUtility.UrlDecode(BackupSetName), serverToken.Token);
                        // Example: name "My%20Set" gives a first line <backupsetname="My Set"/>,
                        // then the stored text on the next line.
                        httpcallOutData = "<backupsetname=\"" + HttpUtility.UrlDecode(BackupSetName) + "\"/>" + Environment.NewLine + returnval;
                    }

                    WebManageDataDetails eventargs = new WebManageDataDetails();
                    eventargs.Username = this.Username;
                    eventargs.ProfileName = this.Profilename;
                    eventargs.DataType = channelType;
                    eventargs.Data = httpcallOutData;
                    SendDatatoClient(eventargs);
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("RequestReceiverChannel Parsedata: " + ex.Message);
            }
        }

        /// <summary>
        /// Each call starts one more foreground thread.
        /// </summary>
        public void StartPollingThread()
        {
            try
            {
                Thread reqrecvthread = new Thread(StartPolling);
                reqrecvthread.Start();
            }
            catch (Exception)
            {
            }
        }

        private void StartPolling()
        {
            // Channel name is channel user + machine ID + profile + browser ID + "_req",
            // URL-encoded or encrypted by API mode.
            string cname = RemoteUtil.RunOldAPI ? HttpUtility.UrlEncode(UsernameforChannel + this.GetMachineID() + this.Profilename + BrowserID + "_req") : GarviNix.Utility.Util.EncryptContent(UsernameforChannel + this.GetMachineID() + this.Profilename + BrowserID + "_req");
            // The first subscribe adds con=1 in new mode and CL=1 in both modes.
            string subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1&" + (RemoteUtil.RunOldAPI ? string.Empty : "con=1&") + WebManageConstants.CL + "=1", cname);

            long seq = 0;
            string operation = string.Empty;
            string returndata = string.Empty;
            string subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);

            try
            {
                do
                {
                    // The per-pass try lets one failed request or bad reply end that pass only,
                    // not the loop.
                    try
                    {
                    returndata = this.httpcall(subapi, subdata, RemoteUtil.UseHttps ? "POST" : "GET");
                    if (!string.IsNullOrEmpty(returndata))
                    {
                        operation = Util.GetJsonAttribValue(WebManageConstants.TYPE, returndata);
                        // Also matches a literal "data" type.
                        if (operation.ToLowerInvariant() == WebManageConstants.DATA || operation.ToLowerInvariant()=="data")
                        {
                            long tempSeq = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata)));
                            // A seq equal to the last one is a repeat and is skipped.
                            if (tempSeq != seq)
                            {
                                string contentdata = Util.GetJsonAttribValue(WebManageConstants.CONTENT, returndata);
                                seq = tempSeq;
                                // Delivered at once, with no wait for a later reply.
                                ParseData(GarviNix.Utility.Util.DecryptContent(contentdata));                                
                            }
                        }
                        else if (operation.ToLowerInvariant() == WebManageConstants.OK || operation.ToLowerInvariant() == WebManageConstants.NOOP || operation.ToLowerInvariant() == WebManageConstants.CONTENT_IS_TOO_LONG)
                        {
                            string operationseq = Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata);
                            if (!string.IsNullOrEmpty(operationseq))
                            {
                                seq = Convert.ToInt64(Util.ConvertToType("int64", operationseq));
                            }
                            // The resubscribe keeps CL=1 but leaves out the con=1 the first
                            // new-mode request carried.
                            subdata = string.Format(WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1&" + WebManageConstants.CL + "=1", cname);
                            subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
                        }
                    }

                    }
                    catch (Exception ex)
                    {
                        // Logs the full exception text, including the stack trace.
                        RemoteLog.Write_Trace("RequestReceiverChannel: " + this.Username + ":::" + this.Profilename + ":::" + ex.ToString());
                    }
                    // The sleep also runs after a failed pass, so errors are retried every five
                    // seconds.
                    Thread.Sleep(5 * 1000);
                } while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Logged whether the loop ended through Stop or an exception outside the per-pass
                // handler.
                RemoteLog.Write_Trace(this.Username + "  " + this.Profilename + " RequestReceiverChannel stopped");
            }
        }
    }
}
