/*
 * Polls a server channel over HTTP for one user and profile, and passes what it receives to
 * subscribers of DataReceived. The constructor copies connection settings from a ChannelParams.
 * Subclasses run their own polling loops and call httpcall for each request. They hand the
 * decrypted content to an overridden ParseData, which builds a WebManageDataDetails that
 * SendDatatoClient raises. Stop and the progress string set through CurrentProgressStatus are
 * shared between the caller and a subclass's polling thread.
 */
using GarviNix;
using GarviNix.Connect;
using GarviNix.Utility;
using RemoteManagement.RemoteManageUtil;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;

namespace RemoteManagement.Channels
{
    class ChannelReadWrite
    {
        /// <summary>
        /// Write-only; ProgressChannel's loop pushes the stored text on its next pass and then
        /// clears the field, so each value is sent once.
        /// </summary>
        public string CurrentProgressStatus { set { currentProgressstring = value; } }

        /// <summary>
        /// The attribute does not initialise the property; it starts false as any bool does.
        /// Polling loops test it only after their sleep, so setting it ends polling within about
        /// one pass.
        /// </summary>
        [DefaultValue(false)]
        public bool Stop { get; set; }

        public delegate void WebManageDataReceivedHandler(WebManageDataDetails datadetails);

        public event WebManageDataReceivedHandler DataReceived;
        protected string Username = string.Empty;
        protected string UsernameforChannel = string.Empty;
        protected string APPPATH = string.Empty;
        protected string EXEPATH = string.Empty;
        protected Util objUtil;
        protected string Profilename = string.Empty;
        /// <summary>
        /// Filled by AddtoQueue and exposed to subclasses through RequestQueue.
        /// </summary>
        Queue<object> resqueue;
        private string ELMERAIDRIVE = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;

        protected string m = string.Empty;
        protected string n = string.Empty;

        public string ServerIP { get { return n; } }
        public string PortNo { get { return m; } }

        protected ServerTime serverToken;
        protected string currentProgressstring = string.Empty;
        protected Queue<object> RequestQueue { get { return resqueue; } }

        /// <summary>
        /// Copies the settings once; objUtil is built from the same paths and later supplies the
        /// machine ID that goes into channel names.
        /// </summary>
        public ChannelReadWrite(ChannelParams channelParam)
        {
            this.APPPATH = channelParam.AppPath;
            this.EXEPATH = channelParam.ExePath;
            this.Username = channelParam.Username;
            this.Profilename = channelParam.ProfileName;
            this.n = channelParam.ServerIP;
            this.m = channelParam.PortNo;
            this.serverToken = channelParam.TokenServerTime;
            this.UsernameforChannel = channelParam.UsernameforChannel;
            this.ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            this.IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            this.IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            this.resqueue = new Queue<object>();
            objUtil = new Util(APPPATH, EXEPATH);
        }

        /// <summary>
        /// Returns the response text, or empty if the request throws. With RunOldAPI the operation
        /// is the path and the token is added as ST; otherwise the path is ENTRYPOINT with API_ID
        /// set to the operation, plus CON=1 and the token. For host "h", port "p", operation "sub"
        /// and old layout: host "h:p", path "/sub", query "?data&amp;{ST}=token". When the first
        /// call returns 2, one more POST is sent without the token and CON.
        /// </summary>
        protected virtual string httpcall(string operation, string data, string Requestmethod)
        {
            string output = string.Empty;
            try
            {
                HttpConnect httpcall = new HttpConnect(APPPATH, EXEPATH);

                if (RemoteUtil.RunOldAPI)
                {
                    int connectionstatus = httpcall.HttpWebManagePost(n + ":" + m, "/" + operation, "?" + data + "&" + WebManageConstants.ST + "=" + serverToken.Token, false, Requestmethod, ref output);

                    if (connectionstatus == 2)
                    {
                        httpcall.HttpWebManagePost(n + ":" + m, "/" + operation, "?" + data, false, "POST", ref output);
                    }
                }
                else
                {
                    int connectionstatus = httpcall.HttpWebManagePost(n + ":" + m, "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + operation, "&" + data + "&" + WebManageConstants.CON + "=1&" + WebManageConstants.ST + "=" + serverToken.Token, false, Requestmethod, ref output);

                    if (connectionstatus == 2)
                    {
                        httpcall.HttpWebManagePost(n + ":" + m, "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + operation, "&" + data, false, "POST", ref output);
                    }
                }
            }
            catch (Exception)
            {
            }
            return output;
        }
        /// <summary>
        /// Uses GetUUID(true); subclasses put this ID into channel and storage names.
        /// </summary>
        protected string GetMachineID()
        {
            return this.objUtil.GetUUID(true);
        }
        /// <summary>
        /// Default only traces the text; the polling subclasses override it.
        /// </summary>
        protected virtual void ParseData(string httpReceiveddata)
        {
            RemoteLog.Write_Trace(httpReceiveddata);
        }

        /// <summary>
        /// Runs handlers on the calling thread, which is the polling thread when a subclass loop
        /// calls it.
        /// </summary>
        protected void SendDatatoClient(WebManageDataDetails receiveddata)
        {
            if (DataReceived != null)
            {
                DataReceived(receiveddata);
            }
        }

        /// <summary>
        /// Any exception from Enqueue is discarded.
        /// </summary>
        public void AddtoQueue(SendDataDetails data)
        {
            try
            {
                this.resqueue.Enqueue(data);
            }
            catch (Exception)
            {
            }
        }
    }
}
