using System;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using RemoteManagement.RemoteManageUtil;
using RemoteManagement.Websock;

namespace RemoteManagement.Channels
{
    /// <summary>
    /// The remote-management link of one account on one Windows profile: the websocket to the
    /// server, the propagation channel of the account,
    /// the browsers connected to it and the remote tables. Console pushes come out as DataReceived,
    /// console queries as WebsockRequestReceived (whose answer goes back to the browser that
    /// asked), propagated settings as PropagationDataReceived.
    /// </summary>
    public class ProfileChannels
    {
        private readonly ChannelParams channelParams;
        private readonly Util objUtil;
        private readonly HashSet<string> browsers = new HashSet<string>();
        private WebSocketClient websocket;
        private PropagationChannel propagation;

        public delegate void DataReceivedHandler(WebManageDataDetails datadetails);
        public delegate KeyValuePair<ChannelType, object> WebsockRequestHandler(WebsockRequest request);
        public delegate void PropagationDataHandler(string username, string profilename, object data, bool forceupdate);
        public delegate void AdoptionHandler(string username, string profilename);

        public event DataReceivedHandler DataReceived;
        public event WebsockRequestHandler WebsockRequestReceived;
        public event PropagationDataHandler PropagationDataReceived;
        public event AdoptionHandler AdoptionRequested;

        public ProfileChannels(ChannelParams channelParams)
        {
            this.channelParams = channelParams;
            this.objUtil = new Util(channelParams.AppPath, channelParams.ExePath, channelParams.ProfileName);
            if (channelParams.TokenServerTime == null)
            {
                channelParams.TokenServerTime = new ServerTime();
            }
        }

        public bool IsWebsock
        {
            get { return channelParams.IsWebSock; }
        }

        public string UserName
        {
            get { return channelParams.Username; }
        }

        public string ProfileName
        {
            get { return channelParams.ProfileName; }
        }

        public ServerTime TokenServerTime
        {
            get { return channelParams.TokenServerTime; }
        }

        /// <summary>
        /// The groups the account belongs to, as the server last named them.
        /// </summary>
        public List<string> GroupNames
        {
            get { return websocket != null ? websocket.GroupNames : new List<string>(); }
        }

        /// <summary>
        /// A browser of the console is connected to this computer's link.
        /// </summary>
        public bool IsBrowserConnected
        {
            get
            {
                lock (browsers)
                {
                    return browsers.Count > 0;
                }
            }
        }

        /// <summary>
        /// Takes the server's token and time, then opens the link.
        /// </summary>
        public void Start()
        {
            channelParams.TokenServerTime.StartServerTime(channelParams.ServerIP, channelParams.PortNo, false);
            propagation = new PropagationChannel(channelParams.Username, channelParams.UsernameforChannel, channelParams.AppPath, channelParams.ExePath);
            propagation.PropagationDataReceived += (username, data, forceupdate) => RaisePropagation(data, forceupdate);
            propagation.StartPollingThread(channelParams.ServerIP + ":" + channelParams.PortNo, channelParams.TokenServerTime);
            websocket = new WebSocketClient(channelParams);
            websocket.DataReceived += Websocket_DataReceived;
            websocket.JsonRequestReceived += Websocket_JsonRequestReceived;
            websocket.clientconnectionchanged += Websocket_ClientConnectionChanged;
            websocket.WebsockPolicyPropagationDataReceived += (username, content) => RaisePropagation(content, true);
            websocket.WebscokAdoptMachineReceived += username =>
            {
                if (AdoptionRequested != null)
                {
                    AdoptionRequested(username, channelParams.ProfileName);
                }
            };
            websocket.OpenWebSock();
            RemoteLog.Write_Trace("Remote management started for " + channelParams.Username + " on " + channelParams.ProfileName);
        }

        /// <summary>
        /// Ends the link: remote management of this profile is off until it is started again.
        /// </summary>
        public void Stop()
        {
            if (websocket != null)
            {
                websocket.StopWebsock();
                websocket = null;
            }
            if (propagation != null)
            {
                propagation.Stop = true;
            }
            lock (browsers)
            {
                browsers.Clear();
            }
        }

        /// <summary>
        /// Turns remote management of this profile on (a new link) or off (the link ends).
        /// </summary>
        public void DisableEnableRemoteManage(bool enable)
        {
            RemoteLog.Write_Trace("Remote management " + (enable ? "enabled" : "disabled") + " for " + channelParams.ProfileName);
            Stop();
            if (enable)
            {
                Start();
            }
        }

        /// <summary>
        /// What the polling channels of another computer of this account stored for a channel
        /// (adoption of that computer): its schedules, settings, default and local backup sets.
        /// </summary>
        public string PersistantStorageRead(string oldProfile, string oldMacID, ChannelType type)
        {
            string suffix;
            switch (type)
            {
                case ChannelType.scheduler:
                    suffix = "_sch";
                    break;
                case ChannelType.settings:
                    suffix = "_setting";
                    break;
                case ChannelType.defaultbackupset:
                    suffix = "Default BackupSet_" + oldProfile;
                    break;
                case ChannelType.localbackupset:
                    suffix = "LocalBackupSet_" + oldProfile;
                    break;
                default:
                    return string.Empty;
            }
            return PersistentStorageReadWrite.Instance.Read(channelParams.ServerIP, channelParams.PortNo, channelParams.UsernameforChannel + oldMacID + oldProfile + suffix, channelParams.TokenServerTime.Token);
        }

        /// <summary>
        /// Sends data to the console on the websocket (JSON content, or the text); what is to be
        /// stored (datatowrite) goes to the remote tables.
        /// </summary>
        public void SendData(SendDataDetails data)
        {
            try
            {
                object content = data.JObjectContent ?? data.datatosend;
                if (websocket != null && websocket.IsConnected && content != null)
                {
                    websocket.SendMessage(content, data.channeltype);
                }
                if (data.datatowrite != null && !data.isProgress)
                {
                    DBReadWrite.Instance.ProcessRequest(channelParams.DBServerIP, "443", DBPath, ContentDetails(), data.datatowrite, data.channeltype);
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ProfileChannels.SendData: " + ex.Message);
            }
        }

        /// <summary>
        /// The remote tables of a computer of this account (its profile and machine id); all: every
        /// table. Data is the server's JSON reply, its content the stored tables.
        /// </summary>
        public DBResult ReadTable(ChannelType channelType, string profileName, string machineID)
        {
            ContentDetails details = ContentDetails();
            details.pname = profileName;
            details.mid = machineID;
            details.macid = machineID;
            return DBReadWrite.Instance.ProcessRequest(channelParams.DBServerIP, "443", DBPath, details, null, channelType, DBChannelType.read);
        }

        /// <summary>
        /// The endpoint of this computer's tables: its unit.
        /// </summary>
        private string DBPath
        {
            get { return Util.ConvertToBase64forWebsockURL(channelParams.UnitID); }
        }

        private ContentDetails ContentDetails()
        {
            return new ContentDetails
            {
                cname = channelParams.Username,
                aname = channelParams.UsernameforChannel,
                pname = channelParams.ProfileName,
                mid = channelParams.SytemUUID,
                usernamepwd = channelParams.UserPassword,
                unitid = channelParams.UnitID,
                macid = channelParams.SytemUUID
            };
        }

        private void RaisePropagation(object data, bool forceupdate)
        {
            if (PropagationDataReceived != null)
            {
                PropagationDataReceived(channelParams.Username, channelParams.ProfileName, data, forceupdate);
            }
        }

        private void Websocket_DataReceived(WebManageDataDetails webData)
        {
            Channel_DataReceived(webData);
        }

        private void Channel_DataReceived(WebManageDataDetails webData)
        {
            webData.ProfileName = channelParams.ProfileName;
            if (DataReceived != null)
            {
                DataReceived(webData);
            }
        }

        private KeyValuePair<ChannelType, object> Websocket_JsonRequestReceived(object requestcontent, ChannelType channelType)
        {
            WebsockRequest request = new WebsockRequest();
            request.channeltype = channelType;
            request.username = channelParams.Username;
            request.profilename = channelParams.ProfileName;
            request.JObjectContent = requestcontent;
            request.request = requestcontent == null ? string.Empty : requestcontent.ToString();
            if (WebsockRequestReceived == null)
            {
                return new KeyValuePair<ChannelType, object>(channelType, null);
            }
            return WebsockRequestReceived(request);
        }

        /// <summary>
        /// list: the browsers connected now; connected and closed: one that came or went. Each is
        /// a JSON array of {"path": ".../&lt;user&gt;/&lt;profile&gt;/&lt;browser id&gt;"}.
        /// </summary>
        private void Websocket_ClientConnectionChanged(string requestcontent, ChannelType channelType)
        {
            try
            {
                List<string> paths = JArray.Parse(requestcontent).Select(item => item.ToObject<ConnectedChannelList>().path).ToList();
                lock (browsers)
                {
                    if (channelType == ChannelType.list)
                    {
                        browsers.Clear();
                    }
                    foreach (string path in paths)
                    {
                        if (channelType == ChannelType.closed)
                        {
                            browsers.Remove(path);
                        }
                        else
                        {
                            browsers.Add(path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ClientConnectionChanged: " + ex.Message);
            }
        }
    }
}
