/*
 * Keeps one secure WebSocket connection from this machine to the management server, passes
 * incoming requests to subscribers and sends their replies back. OpenWebSock builds the
 * connection. The socket's Opened, Closed, Error and MessageReceived handlers drive everything
 * after that. A shared isRestartRequired flag connects the failure handlers to recovery: Error and
 * Closed set it, Opened clears it, and a 10-second timer calls RestartWebsock whenever it is set.
 * A second timer closes sockets that stay in Connecting and sets the flag so they are rebuilt.
 * Group names are fetched over HTTP once the socket opens and are then updated in place by group
 * messages pushed over the socket.
 */
extern alias SuperSocket179;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.TCP;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using RemoteManagement.Channels;
using RemoteManagement.RemoteManageUtil;
using WebSocket4Net;
using SuperSocket179::SuperSocket.ClientEngine;

namespace RemoteManagement.Websock
{
    internal class WebSocketClient : ChannelReadWrite
    {
        #region Variables
        readonly string computername = string.Empty;
        readonly string macid = string.Empty;
        string IBCOMMON = string.Empty;
        /// <summary>
        /// Resource lookups set in the constructor; GetGroupNames uses IBCOMMON as the folder under
        /// APPPATH that holds each user's password file.
        /// </summary>
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string nickname = string.Empty;
        string browserID = string.Empty;
        private RemoteManageUtil.ServerTime servertoken;
        private string UserName;
        WebSocket websocket = null;
        /// <summary>
        /// Tracks whether StopWebsock has run; RestartWebsock checks it and does nothing once it is
        /// true.
        /// </summary>
        System.Threading.Timer _timer;
        bool stop;
        readonly object RestartWebsockLock;
        /// <summary>
        /// Serializes CloseWebSock, which the wait-to-open timer callback and StopWebsock can call
        /// from different threads.
        /// </summary>
        readonly object CloseWebsockLock;
        DateTime getGrpNameDt = new DateTime();
        string getGrpNameUrl = string.Empty;
        string UnitID = string.Empty;
        string UserPwd = string.Empty;
        /// <summary>
        /// Fires every 10 seconds and calls RestartWebsock whenever isRestartRequired is set, so
        /// all reconnects go through one polling point.
        /// </summary>
        System.Timers.Timer _restartTimer;
        /// <summary>
        /// Thread-pool timer that looks for a socket stuck in Connecting; it is disposed by
        /// StopWebsock.
        /// </summary>
        System.Threading.Timer _waitToOpenTimer;
        private bool _isrestartrequired;
        #endregion

        /// <summary>
        /// Host and port that OpenWebSock puts into the wss URL; a new value takes effect on the
        /// next open or restart.
        /// </summary>
        public string ServerIP { get; set; }
        public string PortNo { get; set; }
        /// <summary>
        /// The handler's return value is the reply: its Key is the channel type and its Value is
        /// the payload that Websocket_MessageReceived passes to SendMessage.
        /// </summary>
        public event WebManageWebsockHandler JsonRequestReceived;
        public event WebSockDataRecievedHandler DataReceived;
        public event ClientConnetionListChanged clientconnectionchanged;
        public event WebsockAdoptMachineDataReceived WebscokAdoptMachineReceived;
        public event websockpropagationDataReceived WebsockPropagationDataReceived;
        public event websockpolicypropagationDataReceived WebsockPolicyPropagationDataReceived;
        public event websockservertokenupdate UpdateWebsockServerToken;

        #region delegate events

        /// <summary>
        /// A handler returns the channel type and payload to send back to the server for the
        /// request it was given.
        /// </summary>
        public delegate KeyValuePair<ChannelType, object> WebManageWebsockHandler(object requestcontent, ChannelType channelType);
        public delegate void WebSockDataRecievedHandler(WebManageDataDetails webData);
        public delegate void ClientConnetionListChanged(string requestcontent, ChannelType channelType);
        public delegate void websockpropagationDataReceived(string username, ChannelType channelType);
        public delegate void websockpolicypropagationDataReceived(string username, object content);
        public delegate void websockservertokenupdate(string username,
            UpdateServerTimeisCalledFrom updateServerTimeisCalledFrom);
        public delegate void WebsockAdoptMachineDataReceived(string username);
        #endregion delegate events

        [DefaultValue("false")]
        public bool IsConnected
        {
            get
            {
                // Reports true just when a socket exists and has finished its handshake;
                // Connecting, Closing and Closed, or no socket at all, give false.
                if (websocket != null && websocket.State == WebSocketState.Open)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Holds the server token passed in through the channel parameters; the setter replaces it
        /// without touching the live connection.
        /// </summary>
        public RemoteManageUtil.ServerTime SetServerToken
        {
            set { servertoken = value; }
            get { return servertoken; }
        }

        /// <summary>
        /// Starts empty. GetGroupNames replaces it with the server's list, UpdateGroupNames
        /// replaces it, and RenameGroupNames and DeleteGroupNames change the list in place. All of
        /// these run on background tasks.
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Every change is traced, so the log shows each point where a restart was requested or
        /// cancelled.
        /// </summary>
        public bool isRestartRequired
        {
            get
            {
                return _isrestartrequired;
            }
            set
            {
                RemoteLog.Write_Trace("isRestartRequired:" + value.ToString());
                _isrestartrequired = value;
            }
        }

        #region InitializeWebManage
        /// <summary>
        /// Copies the connection identity from the channel parameters and starts both recovery
        /// timers. It does not open the socket; OpenWebSock has to be called separately.
        /// </summary>
        public WebSocketClient(ChannelParams channelparams)
            : base(channelparams)
        {
            this.APPPATH = channelparams.AppPath;
            this.EXEPATH = channelparams.ExePath;
            RestartWebsockLock = new object();
            CloseWebsockLock = new object();
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            getGrpNameUrl = ResourceDictionary.Resources.GetResource("GetGrpName");
            this.UserName = channelparams.Username;
            this.UsernameforChannel = channelparams.UsernameforChannel;
            this.ServerIP = channelparams.ServerIP;
            this.PortNo = channelparams.PortNo;
            this.servertoken = channelparams.TokenServerTime;
            this.computername = channelparams.MachineName;
            this.macid = channelparams.SytemUUID;
            this.UnitID = channelparams.UnitID;
            this.UserPwd = channelparams.UserPassword;
            this.GroupNames = new List<string>();
            this.getGrpNameDt = new DateTime();

            // The restart timer starts at once, but it acts only after Error, Closed or the
            // wait-to-open check has set isRestartRequired.
            this._restartTimer = new System.Timers.Timer();
            this._restartTimer.Elapsed += new ElapsedEventHandler(_webSockRestartTimer_Elapsed);
            this._restartTimer.Interval = 10000;
            this._restartTimer.Start();
            RemoteLog.Write_Trace("starting the RestartTimer ");

            //_waitToOpenTimer is added to check the Websock State.
            //In some cases websock State was stuck at Connecting,and even restart is not initiated.
            //Hence added Timer to check websock state for every 1 min,and if the state is in Connecting more than 1 min,Restart is initiated.
            TimerCallback tmc = _waitToOpenTimer_Elapsed;
            _waitToOpenTimer = new System.Threading.Timer(tmc, string.Empty, 120000, 60000);//Initial delay will be 2 mins and 1 min for successive iteration
        }

        /// <summary>
        /// Closing the socket first matters because RestartWebsock returns without doing anything
        /// while a socket is still Connecting. Once CloseWebSock has set websocket to null, the
        /// next restart-timer tick, at most 10 seconds later, builds a fresh connection. If no
        /// socket exists yet, the State access throws, and the catch below only logs it.
        /// </summary>
        private void _waitToOpenTimer_Elapsed(object state)
        {
            try
            {
                if (this.websocket.State == WebSocketState.Connecting)
                {
                    RemoteLog.Write_Trace("Websock connection is in connecting state for more than 1 min.Hence Restarting websock again.. ");
                    CloseWebSock();
                    isRestartRequired = true;
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception in _waitToOpenTimer_Elapsed : " + ex);
            }
        }

        private void _webSockRestartTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (isRestartRequired)
                {
                    // The flag is cleared before restarting. If the new attempt fails and raises
                    // Error or Closed, the flag is set again and the next 10-second tick tries
                    // again.
                    isRestartRequired = false;
                    RemoteLog.Write_Trace("Restarting the Websock Connection from RestartTimer ");
                    RestartWebsock();
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception in _webSockRestartTimer_Elapsed : " + ex);
            }
        }

        #endregion InitializeWebManage

        /// <summary>
        /// When IsOnlytoSend is true, the "client" cookie is left out and no Opened or
        /// MessageReceived handlers are attached. Such a connection never fetches group names or
        /// handles server requests, but its Closed and Error events still request restarts.
        /// </summary>
        public void OpenWebSock(bool IsOnlytoSend = false)
        {
            try
            {
                #region Log
                RemoteLog.Write_Trace("Trying to open Websocket connection");
                #endregion
                string url = "wss://" + ServerIP + ":" + PortNo + "/" + WebManageConstants.EVSNOTIFY_WS + WebManageConstants.EVSNOTIFY + Util.ConvertToBase64forWebsockURL(this.UnitID) + "/" + this.UserName + "/" + this.macid + "/";
                List<KeyValuePair<string, string>> cookieCollect = new List<KeyValuePair<string, string>>();
                if (!IsOnlytoSend)
                {
                    cookieCollect.Add(new KeyValuePair<string, string>("client", WebManageConstants.GID_WIN));
                }
                // These name/value pairs go to the WebSocket constructor as its cookie list, so
                // the server receives the machine and user identity with the handshake request.
                cookieCollect.Add(new KeyValuePair<string, string>("Connection", "Upgrade"));
                cookieCollect.Add(new KeyValuePair<string, string>("macid", this.macid));
                cookieCollect.Add(new KeyValuePair<string, string>("unitid", this.UnitID));
                cookieCollect.Add(new KeyValuePair<string, string>("username", this.UserName));
                cookieCollect.Add(new KeyValuePair<string, string>("usernameb64", this.UserPwd));
                cookieCollect.Add(new KeyValuePair<string, string>("unitidb64", Util.ConvertToBase64forWebsockURL(this.UnitID)));
                // Passes an empty subprotocol, the cookie list, a fixed origin header and
                // WebSocketVersion.None, and limits the TLS handshake to versions 1.0, 1.1 and
                // 1.2.
                this.websocket = new WebSocket(url, string.Empty, null, cookieCollect, null,
                    "https://www.remote-origin.example", WebSocketVersion.None, null,
                    SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12);
                if (!IsOnlytoSend)
                {
                    this.websocket.MessageReceived += Websocket_MessageReceived;
                    this.websocket.Opened += new EventHandler(Websocket_Opened);
                }
                this.websocket.Closed += new EventHandler(Websocket_Closed);
                this.websocket.Error += new EventHandler<SuperSocket179::SuperSocket.ClientEngine.ErrorEventArgs>(Websocket_Error);
                // Pings are sent automatically every 10 seconds until a timeout message from the
                // server changes the interval.
                this.websocket.EnableAutoSendPing = true;
                this.websocket.AutoSendPingInterval = 10;
                // Open starts the connection and returns without waiting. The result arrives later
                // through Opened, Error or Closed, so the URL is traced here before any of those
                // events.
                this.websocket.Open();
                RemoteLog.Write_Trace("Connecting websock to url : " + url + ", version : " + this.websocket.Version);
            }
            catch (Exception cf)
            {
                RemoteLog.Write_Trace("Exception occured in OpenWebSock " + cf.Message);
            }
        }

        void Websocket_Opened(object sender, EventArgs e)
        {
            try
            {
                // A successful open cancels any pending restart request, so the restart timer
                // leaves this connection alone.
                this.isRestartRequired = false;
                RemoteLog.Write_Trace("Connected to Websock");
                // Group names are loaded on a background task because GetGroupNames reads a file,
                // may sleep for 5 seconds and makes an HTTP call, none of which should block the
                // socket's event thread.
                Task.Factory.StartNew(GetGroupNames);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Websocket_Opened: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the response back to the requester
        /// </summary>
        public void SendMessage(object msg, ChannelType ctype, string bid = null, string unitId = "")
        {
            string content = string.Empty ;
            try
            {
                // Only backupstatus messages that name a target unit are wrapped for routing;
                // every other message is sent exactly as ParseDataToWrite formats it.
                bool isadminsenttouser = (ctype == ChannelType.backupstatus
                    && !string.IsNullOrEmpty(unitId));
                content = RemoteUtil.ParseDataToWrite(msg, ctype, bid);
                if (isadminsenttouser)
                {
                    // The routed form is the fixed prefix, the base64 of the target unit ID,
                    // "@MSG:" and then the formatted content.
                    content = "omedcvrt@SENDTO:" + unitId.ConvertToBase64() + "@MSG:" + content;
                }
                websocket.Send(content);
                if (isadminsenttouser)
                {
                    // Logging runs on a separate task so the caller does not wait for the trace
                    // write. Routed messages are logged as sent, and all others are compressed and
                    // encrypted before they go into the log.
                    Task.Factory.StartNew(() =>
                    {
                        RemoteLog.Write_Trace("Websock Message sent, content : " + content);
                    });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        RemoteLog.Write_Trace("Websock Message sent, content : " + content.CompressString().EncryptContent());
                    });
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception occured in SendMessage, " + ex.Message + ", content : " + content);
            }

        }

        /// <summary>
        /// Receives the message from websocketclient
        /// </summary>
        private void Websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                // Empty frames are ignored. Every other frame is parsed into a channel type,
                // content, request id (bid) and backup id (bckpid), which together choose the
                // branch below.
                string message = e.Message;
                if (!string.IsNullOrEmpty(message))
                {
                    ReadChannelDetails readData = RemoteUtil.ParseReadData(message);
                    RemoteLog.Write_Trace("Message received from websock: " + readData.channeltype + "::" + message);
                    if (readData != null)
                    {
                        // Heartbeats are dropped before any dispatch; they need no reply and no
                        // event.
                        if (readData.channeltype == ChannelType.heartbeat)
                        {
                            return;
                        }
                        // Nothing in this method sets this to true, so messages passed to
                        // ParseData from here never raise the propagation event there.
                        bool has_session = false;
                        switch (readData.channeltype)
                        {
                            case ChannelType.timeout:
                                {
                                    if (readData.content != null)
                                    {
                                        // The server sends its timeout in seconds, and pings are
                                        // moved to 3 seconds under it. For example, 30 gives pings
                                        // every 27 seconds. Values below 4 are ignored because
                                        // they would give an interval of 0 or less. Content that
                                        // does not fit in a 16-bit integer throws and is only
                                        // logged.
                                        int newtimout = Convert.ToInt16(readData.content);
                                        if (newtimout >= 4)
                                        {
                                            this.websocket.AutoSendPingInterval = newtimout - 3;
                                            this.websocket.ChangeAutoSendPingInterval(this.websocket.AutoSendPingInterval);
                                            RemoteLog.Write_Trace("Ping time changed to " + this.websocket.AutoSendPingInterval + " secs.");
                                        }
                                    }
                                    break;
                                }
                            // Connection-list changes are first passed to subscribers.
                            // SendLastProgressUpdate then acts only on the connected case,
                            // replaying the last progress to the client that just joined.
                            case ChannelType.list:
                            case ChannelType.connected:
                            case ChannelType.closed:
                                {
                                    if (clientconnectionchanged != null)
                                    {
                                        clientconnectionchanged(readData.content.ToString(), readData.channeltype);
                                    }
                                    SendLastProgressUpdate(readData.channeltype, readData.content.ToString());
                                    break;
                                }
                            // Request channels are answered synchronously. The subscriber builds
                            // the reply, and it is sent back with the original bid so the
                            // requester can match it to its request.
                            case ChannelType.treeview:
                            case ChannelType.log:
                            case ChannelType.restore:
                            case ChannelType.getdefaultbkpset:
                            case ChannelType.getlocalbkpset:
                            case ChannelType.getarchivecleanup:
                            case ChannelType.getscheduler:
                            case ChannelType.getsettings:
                            case ChannelType.getlog:
                            case ChannelType.info:
                            case ChannelType.logdetail:
                            case ChannelType.logdelete:
                            case ChannelType.errorreport:
                            case ChannelType.bkplocsize:
                            case ChannelType.setdrive:
                            case ChannelType.systime:
                            case ChannelType.getpath:
                            case ChannelType.setpath:
                            case ChannelType.lrestore:
                            case ChannelType.restorestop:
                            case ChannelType.restoreset:
                            case ChannelType.getmappeddrivebkpset:
                            case ChannelType.getdefaultexclude:
                            case ChannelType.getlocalexclude:
                            case ChannelType.getmappedexclude:
                            case ChannelType.stopallbackup:
                            case ChannelType.create_folder:
                                {
                                    RemoteLog.Write_Trace("Request Received from WS:" + readData.content + "::" + readData.channeltype);
                                    KeyValuePair<ChannelType, object> restoreobj = JsonRequestReceived(readData.content, readData.channeltype);
                                    SendMessage(restoreobj.Value, restoreobj.Key, readData.bid);
                                    break;
                                }
                            case ChannelType.adoption:
                                RemoteLog.Write_Trace("Adoption request received.");
                                if (WebscokAdoptMachineReceived != null)
                                {
                                    WebscokAdoptMachineReceived(this.UserName);
                                }
                                break;
                            // Group changes run on background tasks. Each handler sleeps for one
                            // second first, so the receive handler returns immediately.
                            case ChannelType.update_groups:
                                RemoteLog.Write_Trace("Groupnames change request received.");
                                Task.Factory.StartNew(() =>
                                {
                                    UpdateGroupNames(readData.content);
                                });
                                break;
                            case ChannelType.rename_group:
                                RemoteLog.Write_Trace("Groupnames rename request received.");
                                Task.Factory.StartNew(() =>
                                {
                                    RenameGroupNames(readData.content);
                                });
                                break;
                            case ChannelType.delete_group:
                                RemoteLog.Write_Trace("Groupnames delete request received.");
                                Task.Factory.StartNew(() =>
                                {
                                    DeleteGroupNames(readData.content);
                                });
                                break;
                            // A policy message raises two events: first the policy payload, then a
                            // general propagation notice for ChannelType.all.
                            case ChannelType.policy:
                                {
                                    if (this.WebsockPolicyPropagationDataReceived != null)
                                    {
                                        this.WebsockPolicyPropagationDataReceived(this.UserName, readData.content);
                                    }
                                    if (this.WebsockPropagationDataReceived != null)
                                    {
                                        this.WebsockPropagationDataReceived(this.Username, ChannelType.all);
                                    }
                                }
                                break;
                            // Every other channel type goes to ParseData, which packages the
                            // content and raises DataReceived.
                            default:
                                ParseData(readData.content, readData.channeltype, readData.bckpid, has_session);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Error in Websocket_MessageReceived : " + ex.Message + ", content : " + e.Message);
            }
        }

        /// <summary>
        /// This will send the progress update of IDMachineBackupset at the time of propagation
        /// </summary>
        private void SendLastProgressUpdate(ChannelType channelType, string content)
        {
            // Only the connected notice triggers a replay; list and closed notices pass through
            // without any action here.
            if (channelType == ChannelType.connected)
            {
                // The content is a JSON array whose first element holds a slash-separated path;
                // the backup identifiers are taken from fixed positions in that path.
                var locationforConnect = JArray.Parse(content)[0].ToObject<ConnectedChannelList>().path.Split('/');
                ProgressResponse progressresponseCon = null;
                string bkpnumfortermfile = string.Empty;
                if (locationforConnect != null)
                {
                    // Reads the schedule term file into bkpnumfortermfile. If that value is "3",
                    // the preparation message below is not sent.
                    objUtil.ReadUTF8file(this.APPPATH, ResourceDictionary.Resources.GetResource("scheduletermfile"), ref bkpnumfortermfile, -1);
                    // A seven-part path, such as "a/b/c/d/e/f/g", uses parts 4 and 5 ("e","f").
                    // Any other length uses parts 3 and 4, and a path with fewer than five parts
                    // throws.
                    if (locationforConnect.Length == 7)
                    {
                        progressresponseCon = TCPIP.Instance.GetLastInteractiveProgress(locationforConnect[4], locationforConnect[5]);
                    }
                    else
                    {
                        progressresponseCon = TCPIP.Instance.GetLastInteractiveProgress(locationforConnect[3], locationforConnect[4]);
                    }
                    if (progressresponseCon != null && progressresponseCon.Type == MessageType.Error)
                    {
                        // While an entire-machine backup is reported as in progress, a file-list
                        // preparation progress for IDMachineBkset is sent first, so the client
                        // shows activity before the stored progress arrives.
                        if (bkpnumfortermfile.Trim() != "3" &&
                            progressresponseCon.Contents.Contains("Entire Machine Backup is in progress"))
                        {

                            IDictionary<string, string> temp = new Dictionary<string, string>();
                            temp.Add("desc", "MSG_PREP_FILE_LIST");
                            temp.Add("username", UserName);
                            temp.Add("bkpSetName", "IDMachineBkset");
                            temp.Add("prgtype", ("2").ToString());
                            temp.Add("gid", ("0").ToString());
                            SendMessage(temp, RemoteManageUtil.ChannelType.progress, null);
                        }
                        // The stored progress is sent 500 ms later on a one-shot timer, so it
                        // reaches the client after the preparation message. A structured
                        // JObjectContent is sent as it is; otherwise the text is converted by
                        // CreateWebSockRequest.
                        System.Timers.Timer timer = new System.Timers.Timer(500);
                        timer.Elapsed += ((object sender, ElapsedEventArgs e)
                            =>
                        {
                            if (progressresponseCon.JObjectContent != null)
                            {
                                SendMessage(JObject.FromObject(progressresponseCon.JObjectContent), ChannelType.progress);
                            }
                            else
                            {
                                SendMessage(CreateWebSockRequest(progressresponseCon), ChannelType.progress);
                            }
                            timer.Enabled = false;
                        });
                        timer.Enabled = true;
                        timer.AutoReset = false;
                    }
                    else
                    {
                        // When there is no stored interactive progress, the current scheduled
                        // backup set is checked instead. Failures while reading it are swallowed,
                        // and no message is sent.
                        if (progressresponseCon == null)
                        {
                            try
                            {
                                string currentprocesssetnumber = objUtil.GetCurrentScheduledBackupSetName();
                                if (bkpnumfortermfile.Trim() != "3" && currentprocesssetnumber == "IDMachineBkset")
                                {
                                    IDictionary<string, string> temp = new Dictionary<string, string>();
                                    temp.Add("desc", "MSG_PREP_FILE_LIST");
                                    temp.Add("username", UserName);
                                    temp.Add("bkpSetName", "IDMachineBkset");
                                    temp.Add("prgtype", ("2").ToString());
                                    temp.Add("gid", ("0").ToString());
                                    SendMessage(temp, RemoteManageUtil.ChannelType.progress, null);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }

        private object CreateWebSockRequest(ProgressResponse response)
        {
            // Drops everything before the first "<item", or before the first "{" when there is no
            // item tag. If neither is present, IndexOf returns -1 and Remove throws
            // ArgumentOutOfRangeException.
            var responsecontent =
                response.Contents.Contains("<item")
                    ? response.Contents.Remove(0, response.Contents.IndexOf("<item"))
                    : response.Contents.Remove(0, response.Contents.IndexOf("{"));
            IDictionary<string, string> temp = new Dictionary<string, string>();
            // Both branches send the same desc. They differ only in where bkpSetName comes from:
            // the bkpSetName attribute when the content mentions MSG_PREP_FILE_LIST, and the desc
            // attribute otherwise.
            if (responsecontent.Contains("MSG_PREP_FILE_LIST"))
            {
                temp.Add("desc", "MSG_PREP_FILE_LIST");
                temp.Add("username", Util.GetAttributeValue("username=\"", responsecontent));
                temp.Add("bkpSetName", Util.GetAttributeValue("bkpSetName=\"", responsecontent));
            }
            else
            {
                temp.Add("desc", "MSG_PREP_FILE_LIST");
                temp.Add("username", Util.GetAttributeValue("username=\"", responsecontent));
                temp.Add("bkpSetName", Util.GetAttributeValue("desc=\"", responsecontent));
            }
            // Maps the operation to prgtype as follows: Backup gives 2, Idle gives 1, Restore
            // gives 3 and Archive gives 4. Any other operation type adds no prgtype key.
            if (response.OpType == OpType.Backup)
            {
                temp.Add("prgtype", ("2").ToString());
            }
            else if (response.OpType == OpType.Idle)
            {
                temp.Add("prgtype", ("1").ToString());
            }
            else if (response.OpType == OpType.Restore)
            {
                temp.Add("prgtype", ("3").ToString());
            }
            else if (response.OpType == OpType.Archive)
            {
                temp.Add("prgtype", ("4").ToString());
            }
            temp.Add("gid", ("0").ToString());
            // The string dictionary is serialized into a flat JSON object, which SendMessage then
            // formats for the progress channel.
            return JObject.FromObject(temp);
        }
        protected void ParseData(object httpcallOutData, ChannelType ctype, string planID, bool isPropData)
        {
            try
            {
                string jsonData = string.Empty;
                if (httpcallOutData != null)
                {
                    // The three per-profile backup-set requests are turned into a generic
                    // backupset request whose Data is the set name built from the profile name.
                    // For all other types, Data stays empty and only content carries the payload.
                    if (ctype == ChannelType.defaultbackupset
                        || ctype == ChannelType.localbackupset
                        || ctype == ChannelType.mappeddrivebackupset)
                    {
                        // The profile's set of that kind, named as the programs name it
                        // ("Default BackupSet_<profile>").
                        string backupsetname = string.Empty;
                        if (ctype == ChannelType.defaultbackupset)
                        {
                            backupsetname = "Default BackupSet_" + Util.StripSpecialChars(Profilename);
                        }
                        else if (ctype == ChannelType.localbackupset)
                        {
                            backupsetname = "LocalBackupSet_" + Util.StripSpecialChars(Profilename);
                        }
                        else
                        {
                            backupsetname = "MappedDriveBackupSet_Online_" + Util.StripSpecialChars(Profilename);
                        }
                        if (string.IsNullOrEmpty(backupsetname))
                        {
                            return;
                        }
                        // The built name is URL-decoded, so escape sequences left in the profile
                        // name are turned back into characters; for example, "%20" becomes a
                        // space.
                        jsonData = System.Web.HttpUtility.UrlDecode(backupsetname);
                        ctype = ChannelType.backupset;
                    }
                }
                WebManageDataDetails webData = new WebManageDataDetails();
                webData.Username = Username;
                webData.DataType = ctype;
                webData.Data = jsonData;
                webData.content = httpcallOutData;
                webData.IsPropData = isPropData;
                webData.BkpPlanID = planID;
                // DataReceived is invoked directly with the packaged data; any exception a
                // subscriber throws is only traced by the catch below.
                DataReceived(webData);
                // The propagation event uses the possibly rewritten type, so subscribers see
                // backupset rather than the original per-profile type.
                if (isPropData && WebsockPropagationDataReceived != null)
                {
                    WebsockPropagationDataReceived(Username, ctype);
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("WebSockClient Parsedata: " + ex.Message);
            }
        }

        private void CloseWebSock()
        {
            try
            {
                // The lock and the null check together make a second call, from the wait timer or
                // StopWebsock, do nothing. Setting the field to null also lets RestartWebsock
                // proceed past its Connecting/Open check.
                lock (CloseWebsockLock)
                {
                    if (this.websocket != null)
                    {
                        this.websocket.Close();
                        this.websocket.Dispose();
                        this.websocket = null;
                        RemoteLog.Write_Trace("WebsockClosed for " + this.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception occured in CloseWebSock: " + ex.Message);
            }
        }

        private void IsMessageSent(bool obj)
        {
        }

        private void Websocket_Error(object sender, SuperSocket179::SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            try
            {
                Exception err = e.Exception;
                int errorCodeWebsocket = 0;
                Win32Exception winErr = null;
                // The Win32 error code is read from the exception itself or from its inner
                // exception. When neither is a Win32Exception, the code is logged as 0.
                winErr = err is Win32Exception ? err as Win32Exception : (err.InnerException is Win32Exception ? err.InnerException as Win32Exception : null);
                if (err is Win32Exception || err.InnerException is Win32Exception)
                {

                    if (winErr != null)
                    {
                        errorCodeWebsocket = winErr.ErrorCode;
                    }
                }
                RemoteLog.Write_Trace("Error occured in connection " + e.Exception.Message + "websocket error code : " + errorCodeWebsocket);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Websocket_Error: " + ex.Message);
            }
            finally
            {
                // The flag is set in finally, so every error, including one thrown while logging,
                // leads to a reconnect attempt on the next restart-timer tick.
                isRestartRequired = true;
            }
        }

        private void Websocket_Closed(object sender, EventArgs e)
        {
            // Every close asks for a restart by default; the check below cancels that request for
            // closes that must not be retried.
            isRestartRequired = true;
            try
            {
                if (e is ClosedEventArgs)
                {
                    ClosedEventArgs closedArgs = e as ClosedEventArgs;
                    RemoteLog.Write_Trace("Websocket_Closed: " + closedArgs.Reason + " ::: " + closedArgs.Code);
                    // 5000 - the call not allowed due to computer is backup but unregistered
                    // 4010 - Password changed from outside
                    if (closedArgs.Code == 5000 || closedArgs.Code == 4010 || closedArgs.Reason.ToLowerInvariant().Trim() == "password authentication failed")
                    {
                        isRestartRequired = false;
                        // Code 4010 or the password-failure reason deletes the computer record for
                        // this user and profile. Code 5000 only stops retries.
                        if (closedArgs.Code != 5000)
                        {
                            objUtil.Write_Trace("password authentication failed while connecting to websock." +
                                                "Hence suspecting the device deletion");
                            DeleteComputerUtil.DeleteComputer(UserName, Profilename, "websock_closed");
                        }
                        RemoteLog.Write_Trace("Avoid websock retry." + closedArgs.Code + "::" + closedArgs.Reason.ToLowerInvariant().Trim());
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("Websock Closed.");
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Error in closed: " + ex.Message);
            }
        }

        /// <summary>
        /// function used to restart web socket connection
        /// </summary>
        private void RestartWebsock()
        {
            try
            {
                if (!stop)
                {
                    RemoteLog.Write_Trace("Restarting websock connection.");
                    if (this.websocket != null)
                    {
                        // A socket that is still Connecting or already Open is left alone; this
                        // keeps the restart timer from replacing a connection that is working or
                        // still being set up.
                        if ((this.websocket.State == WebSocketState.Connecting) || (this.websocket.State == WebSocketState.Open))
                        {
                            RemoteLog.Write_Trace("Returning from RestartWebsock() : " + this.websocket.State);
                            return;
                        }
                    }
                    try
                    {
                        if (this.websocket != null)
                        {
                            // Handlers are removed before Dispose, so late events from the old
                            // socket cannot set the restart flag again or handle messages after
                            // the new socket exists.
                            this.websocket.MessageReceived -= Websocket_MessageReceived;
                            this.websocket.Closed -= Websocket_Closed;
                            this.websocket.Error -= Websocket_Error;
                            this.websocket.Opened -= Websocket_Opened;
                            this.websocket.Dispose();
                            this.websocket = null;
                        }
                        // Restarts always reopen in full mode, with the client cookie, message
                        // handling and the group fetch on open.
                        OpenWebSock();
                    }
                    catch (Exception ex)
                    {
                        RemoteLog.Write_Trace("Error in Restarting websocket: " + ex.Message);
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("Stopped so in RestartWebsock()");
                }
                RemoteLog.Write_Trace("Quitting the RestartWebsock()");
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("RestartWebsock: " + ex.Message);
            }
        }

        public void StopWebsock()
        {
            try
            {
                RemoteLog.Write_Trace("Stopping Websock..");
                // The stop flag is set first, so a restart-timer tick already running skips
                // RestartWebsock. The timers are then released and the socket is closed.
                stop = true;
                this._restartTimer.Stop();
                this._restartTimer.Dispose();
                if (_waitToOpenTimer != null)
                {
                    _waitToOpenTimer.Dispose();
                }
                CloseWebSock();
                // The flag is cleared after the close so that a state left by earlier events reads
                // as not needing a restart; RestartWebsock would return anyway because stop is
                // set.
                isRestartRequired = false;
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("StopWebsock: " + ex.Message);
            }
        }

        #region groupnames

        private void GetGroupNames()
        {
            HttpConnect httpconnect = new HttpConnect(this.APPPATH, this.EXEPATH);
            string output = string.Empty;
            List<string> outputlist = new List<string>();
            string pwd = string.Empty;
            try
            {
                try
                {
                    pwd = File.ReadAllText(this.APPPATH + this.IBCOMMON + "\\" + UserName.Trim() + "\\" + UserName.Trim() + ".txt", Encoding.Unicode);
                }
                catch (Exception)
                {
                    Thread.Sleep(5000);
                    try
                    {
                        pwd = File.ReadAllText(this.APPPATH + this.IBCOMMON + "\\" + UserName.Trim() + "\\" + UserName.Trim() + ".txt", Encoding.Unicode);
                    }
                    catch (Exception ex1)
                    {
                        RemoteLog.Write_Trace("GetServerToken read: " + ex1.Message);
                    }
                }
                // The stored text is decrypted before use; an empty result ends the fetch without
                // changing GroupNames.
                pwd = Util.DecryptPwd(pwd);
                if (string.IsNullOrEmpty(pwd))
                {
                    RemoteLog.Write_Trace("GetServerToken pwd is null");
                    return;
                }
                // The server is queried only when this client's user name differs, ignoring case,
                // from the channel user name; otherwise GroupNames keeps its current value.
                if (Username.ToLowerInvariant() != this.UsernameforChannel.ToLowerInvariant())
                {
                    string servername = ResourceDictionary.Resources.GetResource("TomcatServerName");
                    byte[] ekey1 = UTF8Encoding.UTF8.GetBytes(UserName);
                    byte[] ekey2 = UTF8Encoding.UTF8.GetBytes(pwd);
                    byte[] key = UTF8Encoding.UTF8.GetBytes(WebManageConstants.AES_KEY);
                    byte[] outiv = null;
                    // Sends a form POST with the plain user name, the AES-encrypted password as
                    // pwd and the AES-encrypted user name as auth. Both are encrypted with the
                    // same constant key, and each value is URL-encoded.
                    if (httpconnect.ExecutePost(servername, getGrpNameUrl + "?", "uname=" + HttpUtility.UrlEncode(this.Username) + "&pwd=" + HttpUtility.UrlEncode(ekey2.AESEncrypt(key, ref outiv)) + "&auth=" + HttpUtility.UrlEncode(ekey1.AESEncrypt(key, ref outiv)), this.objUtil.GetProxyStatus(), "POST", out output, "application/json"))
                    {
                        if (!string.IsNullOrEmpty(output))
                        {
                            // The server returns groups as one comma-separated string in "grps".
                            // For example, "Sales,HR" becomes ["Sales","HR"]. An empty value
                            // leaves the current list unchanged.
                            string tokenres = JObject.Parse(output)["grps"].ToObject<string>();
                            if (!string.IsNullOrEmpty(tokenres))
                            {
                                this.GroupNames = tokenres.Split(',').ToList();
                                RemoteLog.Write_Trace("Group Names: " + output);
                            }
                            else
                            {
                                RemoteLog.Write_Trace("Grp output is empty.");
                            }
                        }
                    }
                    else
                    {
                        RemoteLog.Write_Trace("GetGroupNames failed for " + UserName);
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("GetGroupNames: " + ex.Message);
            }
        }

        private void UpdateGroupNames(object content)
        {
            System.Threading.Thread.Sleep(1000);

            try
            {
                // The content must be a JObject of string values; anything else throws on the cast
                // or conversion, and the catch only logs it.
                Dictionary<string, string> groupDict = ((JObject)content).ToObject<Dictionary<string, string>>();

                if (groupDict != null && groupDict.Count > 0)
                {
                    if (groupDict.Keys.Contains("users"))
                    {
                        // The "users" value is split on commas and matched exactly, including
                        // case, against UserName. For example, "amy,bob" applies to bob, whose
                        // list becomes the split of "newGroups".
                        if (groupDict["users"].Split(',').Contains(this.UserName) && groupDict.Keys.Contains("newGroups"))
                        {
                            this.GroupNames = groupDict["newGroups"].Split(',').ToList();
                            RemoteLog.Write_Trace("Group updated to " + string.Join(",", this.GroupNames));
                        }
                        else
                        {
                            RemoteLog.Write_Trace("Username not found for group updation.");
                        }
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("UpdateGroupNames is empty.");
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("UpdateGroupNames: " + ex.Message);
            }
        }

        private void RenameGroupNames(object content)
        {
            System.Threading.Thread.Sleep(1000);

            try
            {
                Dictionary<string, string> groupDict = ((JObject)content).ToObject<Dictionary<string, string>>();

                if (groupDict != null && groupDict.Count > 0)
                {
                    if (groupDict.Keys.Contains("groupname"))
                    {
                        // The old name is removed and the new name is appended at the end. For
                        // example, ["A","B"] renamed from A to C gives ["B","C"]. If the old name
                        // is not in the list, nothing changes.
                        if (this.GroupNames.Contains(groupDict["groupname"]) && groupDict.Keys.Contains("groupnewname"))
                        {
                            this.GroupNames.Remove(groupDict["groupname"]);
                            this.GroupNames.Add(groupDict["groupnewname"]);
                            RemoteLog.Write_Trace("Group renamed from " + groupDict["groupname"]
                                + " to " + groupDict["groupnewname"]
                                + " :: " + string.Join(",", this.GroupNames));
                        }
                        else
                        {
                            RemoteLog.Write_Trace("Groupname not foud for rename :: " + groupDict["groupname"]);
                        }
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("RenameGroupNames is empty.");
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("UpdateGroupNames: " + ex.Message);
            }
        }

        private void DeleteGroupNames(object content)
        {
            System.Threading.Thread.Sleep(1000);

            try
            {
                Dictionary<string, string> groupDict = ((JObject)content).ToObject<Dictionary<string, string>>();

                if (groupDict != null && groupDict.Count > 0)
                {
                    if (groupDict.Keys.Contains("deleted_group"))
                    {
                        // Only the first matching entry is removed, so a name listed twice stays
                        // once. A name that is not in the list is logged and ignored.
                        if (this.GroupNames.Contains(groupDict["deleted_group"]))
                        {
                            this.GroupNames.Remove(groupDict["deleted_group"]);
                            RemoteLog.Write_Trace(groupDict["deleted_group"] + " group is deleted. GroupNames: "
                                + string.Join(",", this.GroupNames));
                        }
                        else
                        {
                            RemoteLog.Write_Trace("Groupname not foud for delete :: " + groupDict["deleted_group"]);
                        }
                    }
                }
                else
                {
                    RemoteLog.Write_Trace("DeleteGroupNames is empty.");
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("DeleteGroupNames: " + ex.Message);
            }
        }
        #endregion
    }
}
