using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.SendMail;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RemoteManagement.Channels;
using RemoteManagement.RemoteManageUtil;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The service's remote management (main piece): one link to the remote-management server per
    /// profile logged in with an account (profileChannelList), the account's liveness and status
    /// channel to the admin console (masterPropagationChannels), the service's messages relayed
    /// to the console and the console's requests answered and applied here.
    /// </summary>
    internal partial class CloudManagement
    {
        private const string WEBMANAGEINI = "remotemanage.ini";

        /// <summary>
        /// Marks an account's channel name (UsernameforChannel); the admin console's account name
        /// is the channel name without it.
        /// </summary>
        private const string ELMERAID = "_295A88EC";

        private static readonly object instanceLock = new object();
        private static CloudManagement instance;

        private readonly Util objUtil;
        private readonly string APPPATH;
        private readonly string EXEPATH;
        private readonly string IBCOMMON;
        private readonly string IBWINIDRIVEINI;
        private readonly string IBWINSERVERINI;
        private readonly string ELMERAIDRIVE;
        private readonly string APPID;
        private readonly string SCHDATAFILE;
        private readonly Dictionary<string, ProfileChannels> profileChannelList = new Dictionary<string, ProfileChannels>();
        private readonly Dictionary<string, MasterPropagationChannel> masterPropagationChannels = new Dictionary<string, MasterPropagationChannel>();

        /// <summary>
        /// Ids (gid) of the latest interactive backup, restore and scheduled backup, as the
        /// console tells their progress apart.
        /// </summary>
        private int BackupID;
        private int RestoreID;
        private int SchBkpID;

        public static CloudManagement Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new CloudManagement(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
                    }
                    return instance;
                }
            }
        }

        private CloudManagement(string apppath, string exepath)
        {
            APPPATH = apppath;
            EXEPATH = exepath;
            objUtil = new Util(apppath, exepath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            APPID = ResourceDictionary.Resources.GetResource("Id");
            SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");
            TCPIP.Instance.ServerMessageSent += Instance_ServerMessageSent;
            TCPIP.Instance.MessageReceived += Instance_MessageReceived;
        }

        /// <summary>
        /// Starts remote management for every profile logged in with an account.
        /// </summary>
        public void StartAll()
        {
            foreach (KeyValuePair<string, string> profileUser in objUtil.GetLoggedInProfileUsers())
            {
                try
                {
                    Start(profileUser.Value, profileUser.Key, true);
                }
                catch (Exception ex)
                {
                    RemoteLog.Write_Trace("Remote management of " + profileUser.Key + " not started: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the profile's link to the server (unless it is open, remote management is off
        /// for the account or the computer was deleted). With forceupdate the profile's state is
        /// sent to the console once the link is up.
        /// </summary>
        public void Start(string username, string profilename, bool forceupdate)
        {
            ProfileChannels channels;
            ChannelParams channelParams;
            lock (profileChannelList)
            {
                if (string.IsNullOrEmpty(username) || profileChannelList.ContainsKey(profilename) || DeleteComputerUtil.IsComputerDeleted(username, profilename))
                {
                    return;
                }
                string remoteManage = string.Empty;
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", ref remoteManage);
                if (remoteManage == "0")
                {
                    RemoteLog.Write_Trace("Remote management is off for " + username);
                    return;
                }
                channelParams = GetChannelParams(username, profilename);
                channels = new ProfileChannels(channelParams);
                channels.DataReceived += connectedchannel_DataReceived;
                channels.WebsockRequestReceived += connectedchannel_JsonRequestReceived;
                channels.PropagationDataReceived += connectedchannel_PropagationDataReceived;
                channels.AdoptionRequested += (user, profile) => TCPIP.Instance.SendMessage(new RemoteManageAdoptionRequestCommand(user, profile) { ProfileName = profile, IsProfileSpecific = true });
                profileChannelList[profilename] = channels;
            }
            channels.Start();

            MasterPropagationChannel master = new MasterPropagationChannel(channelParams, RemoteUtil.RunOldAPI);
            master.MasterPropagationDataReceived += (user, data, isMemoryCall) => new RequestProcess(APPPATH, EXEPATH, channels.IsWebsock).ParaseMasterPropagationData(user, data, isMemoryCall);
            master.StartPollingThread();
            lock (profileChannelList)
            {
                masterPropagationChannels[profilename] = master;
            }
            UpdateWebManageData(username, profilename, forceupdate);
        }

        /// <summary>
        /// Ends every link (the service stops).
        /// </summary>
        public void StopAll()
        {
            lock (profileChannelList)
            {
                foreach (ProfileChannels channels in profileChannelList.Values)
                {
                    channels.Stop();
                }
                foreach (MasterPropagationChannel master in masterPropagationChannels.Values)
                {
                    master.Stop = true;
                }
                profileChannelList.Clear();
                masterPropagationChannels.Clear();
            }
        }

        /// <summary>
        /// The link's settings: server, port and table server from the resources
        /// (RemoteManageServer, RemoteManagePort, RemoteManageDBServer), the account's password
        /// from its credential file, this computer's ids.
        /// </summary>
        private ChannelParams GetChannelParams(string username, string profilename)
        {
            string password = string.Empty;
            objUtil.Read_File(APPPATH + IBCOMMON + "\\" + username.Trim() + "\\", username.Trim() + ".txt", ref password);
            ChannelParams channelParams = new ChannelParams();
            channelParams.AppPath = APPPATH;
            channelParams.ExePath = EXEPATH;
            channelParams.Username = username;
            channelParams.UsernameforChannel = username + ELMERAID;
            channelParams.ProfileName = profilename;
            channelParams.ServerIP = ResourceDictionary.Resources.GetResource("RemoteManageServer");
            channelParams.PortNo = ResourceDictionary.Resources.GetResource("RemoteManagePort");
            channelParams.DBServerIP = ResourceDictionary.Resources.GetResource("RemoteManageDBServer");
            channelParams.SytemUUID = objUtil.GetUUID(true);
            channelParams.MachineName = Environment.MachineName;
            channelParams.TokenServerTime = new ServerTime();
            channelParams.IsWebSock = true;
            channelParams.UserPassword = Util.ConvertToBase64(Util.DecryptPwd(password.Trim()));
            channelParams.UnitID = objUtil.GetDeviceId(username, true);
            return channelParams;
        }

        /// <summary>
        /// Sends data to the console on the profile's link.
        /// </summary>
        private void SendData(SendDataDetails data)
        {
            ProfileChannels channels;
            lock (profileChannelList)
            {
                profileChannelList.TryGetValue(data.profilename ?? string.Empty, out channels);
            }
            if (channels != null)
            {
                channels.SendData(data);
            }
        }

        private bool IsBrowserConnected(string profilename)
        {
            lock (profileChannelList)
            {
                ProfileChannels channels;
                return profileChannelList.TryGetValue(profilename ?? string.Empty, out channels) && channels.IsBrowserConnected;
            }
        }

        /// <summary>
        /// The server's time now (unix seconds) as the profile's link knows it; "" without a link.
        /// </summary>
        private string GetserverTime(string profilename)
        {
            lock (profileChannelList)
            {
                ProfileChannels channels;
                return profileChannelList.TryGetValue(profilename ?? string.Empty, out channels) ? channels.TokenServerTime.GetServerTime().ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Messages the programs send the service: an adoption of another computer's data, remote
        /// management switched on or off.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is RemoteManageAdoptionRequestCommand)
                {
                    GetOldMachineData(message);
                }
                else if (message is RemoteManageStatusCommand)
                {
                    RemoteManageStatusCommand status = (RemoteManageStatusCommand)message;
                    foreach (KeyValuePair<string, string> profileUser in objUtil.GetLoggedInProfileUsers().Where(p => string.Equals(p.Value, status.UserName, StringComparison.OrdinalIgnoreCase)))
                    {
                        // As the console's disable flag: "1" turns remote management off, "0" on.
                        if (status.Contents == "1")
                        {
                            Stop(profileUser.Key);
                        }
                        else if (status.Contents == "0")
                        {
                            // The link's start waits on its servers: off the thread that reads
                            // this program's messages.
                            KeyValuePair<string, string> profile = profileUser;
                            Task.Run(() => Start(profile.Value, profile.Key, true));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Instance_MessageReceived: " + ex.Message);
            }
        }

        private void Stop(string profilename)
        {
            lock (profileChannelList)
            {
                ProfileChannels channels;
                if (profileChannelList.TryGetValue(profilename, out channels))
                {
                    channels.Stop();
                    profileChannelList.Remove(profilename);
                }
                MasterPropagationChannel master;
                if (masterPropagationChannels.TryGetValue(profilename, out master))
                {
                    master.Stop = true;
                    masterPropagationChannels.Remove(profilename);
                }
            }
        }

        /// <summary>
        /// Settings pushed to all the account's computers: the relay's propagation (text) or the
        /// backup plans of a policy (JSON); afterwards what changed goes back to the console.
        /// </summary>
        private void connectedchannel_PropagationDataReceived(string username, string profilename, object data, bool forceupdate)
        {
            try
            {
                RequestProcess requestprocess = new RequestProcess(APPPATH, EXEPATH, profileChannelList[profilename].IsWebsock);
                requestprocess.RemotemanageStatusChanged += requestprocess_RemotemanageStatusChanged;
                if (data is string)
                {
                    requestprocess.ParasePropagationData(username.ToLowerInvariant(), (string)data, forceupdate);
                }
                else
                {
                    requestprocess.ParaseBkpsetPropagationJsonData(username.ToLowerInvariant(), data, forceupdate);
                }
                UpdateWebManageData(username, profilename, false);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("connectedchannel_PropagationDataReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// A console query on the websocket, answered by connectedchannel_WebsockRequestReceived:
        /// the query's JSON content becomes the request item it reads, with the setting or command
        /// that the query names; the answer goes back on the query's channel.
        /// </summary>
        private KeyValuePair<ChannelType, object> connectedchannel_JsonRequestReceived(WebsockRequest request)
        {
            ChannelType replyType = request.channeltype;
            Dictionary<string, string> attributes = request.JObjectContent is JToken ? RemoteUtil.ConvertFromJObject(request.JObjectContent) : new Dictionary<string, string>();
            switch (request.channeltype)
            {
                case ChannelType.treeview:
                    request.channeltype = ChannelType.ToGetTreeViewFolders;
                    break;
                case ChannelType.restore:
                case ChannelType.lrestore:
                case ChannelType.restorestop:
                case ChannelType.restoreset:
                case ChannelType.getpath:
                case ChannelType.setpath:
                case ChannelType.create_folder:
                    attributes["cmd"] = RemoteUtil.ChannelName(replyType);
                    request.channeltype = ChannelType.ToRestore;
                    break;
                case ChannelType.logdelete:
                    attributes["cmd"] = "logdelete";
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.errorreport:
                    attributes["cmd"] = "senderr";
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.bkplocsize:
                    attributes["cmd"] = "getlsize";
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.setdrive:
                    attributes["cmd"] = "setdrive";
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.systime:
                    attributes["cmd"] = "getsystime";
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.log:
                case ChannelType.getlog:
                    if (!attributes.ContainsKey("noofdays"))
                    {
                        attributes["noofdays"] = "30";
                    }
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.logdetail:
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
                case ChannelType.stopallbackup:
                    ServerOperationsManager.Instance.StopBackups();
                    SendStopData(request.profilename);
                    return new KeyValuePair<ChannelType, object>(replyType, "success");
                default:
                    attributes["setting"] = replyType.ToString();
                    request.channeltype = ChannelType.ToGetLogData;
                    break;
            }
            request.request = "<item " + string.Join(" ", attributes.Select(a => a.Key + "=\"" + a.Value + "\"")) + "/>";
            string reply = connectedchannel_WebsockRequestReceived(request);
            object content = reply;
            try
            {
                if (reply.StartsWith("{") || reply.StartsWith("["))
                {
                    content = JToken.Parse(reply);
                }
            }
            catch (Exception)
            {
            }
            return new KeyValuePair<ChannelType, object>(replyType, content);
        }

        /// <summary>
        /// The settings a console query asks for (setting = the query's name): settings,
        /// schedules, a backup set, exclusions, archive clean-up.
        /// </summary>
        private string GetBackupsettings(string setting, string profilename)
        {
            string username = profileChannelList[profilename].UserName;
            string strippedProfile = Util.StripSpecialChars(profilename);
            switch (setting)
            {
                case "getsettings":
                    return JsonConvert.SerializeObject(ItemAttributes(new SettingsReadWrite(APPPATH, EXEPATH).ReadAllINIvalue(username, profilename)).FirstOrDefault() ?? new Dictionary<string, string>());
                case "getscheduler":
                    return JsonConvert.SerializeObject(ItemAttributes(GetScheduleData(username, profilename, true)));
                case "getdefaultbkpset":
                    return BackupsetJson("Default BackupSet_" + strippedProfile, username);
                case "getlocalbkpset":
                    return BackupsetJson("LocalBackupSet_" + strippedProfile, username);
                case "getmappeddrivebkpset":
                    return BackupsetJson("MappedDriveBackupSet_Online_" + strippedProfile, username);
                case "getdefaultexclude":
                case "getlocalexclude":
                case "getmappedexclude":
                    return JsonConvert.SerializeObject(objUtil.ReadExcludeItems());
                case "getarchivecleanup":
                    {
                        Dictionary<string, string> cleanup = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> key in new Dictionary<string, string> { { "arch_cleanup_checked", "AUTOSYNC" }, { "freq_days", "AutoSyncDays" }, { "freq_percent", "AutoSyncPercent" } })
                        {
                            string value = string.Empty;
                            objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, key.Value, ref value);
                            cleanup[key.Key] = value;
                        }
                        return JsonConvert.SerializeObject(cleanup);
                    }
                case "info":
                    return JsonConvert.SerializeObject(new Dictionary<string, string> { { "hname", Environment.MachineName }, { "nname", objUtil.GetCompName(username) }, { "mid", objUtil.GetUUID(true) }, { "pname", profilename } });
            }
            return string.Empty;
        }

        private string BackupsetJson(string backupsetName, string username)
        {
            List<string> content = new List<string>();
            objUtil.ReadBackupSetContent(backupsetName, username, ref content);
            return JsonConvert.SerializeObject(content.Where(path => !string.IsNullOrEmpty(path)).Select(path => new Dictionary<string, string> { { "path", path }, { "chk", "1" } }));
        }

        /// <summary>
        /// The attributes of each &lt;item .../&gt; line of text.
        /// </summary>
        private static List<Dictionary<string, string>> ItemAttributes(string items)
        {
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            foreach (string line in (items ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    result.Add(XElement.Parse(line.Trim()).Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Backup set contents for a thin client: each entry with its size and file count, as
        /// compressed JSON.
        /// </summary>
        private Dictionary<string, string> GetBackupsetContents(string username, List<string> bkpsetNames)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string bkpsetName in bkpsetNames)
            {
                List<string> content = new List<string>();
                objUtil.ReadBackupSetContent(bkpsetName, username, ref content);
                result[bkpsetName] = Util.CompressString(JsonConvert.SerializeObject(content.Where(path => !string.IsNullOrEmpty(path)).Select(path => AppendSizeAndCount(path, null))));
            }
            return result;
        }

        /// <summary>
        /// A backup set entry with its size and file count: from the statistics items (item
        /// path, size, count) when given, else from the disk.
        /// </summary>
        private string AppendSizeAndCount(string path, List<XElement> items)
        {
            string size = "0", count = "0";
            XElement item = items == null ? null : items.FirstOrDefault(i => string.Equals((string)i.Attribute("path"), path, StringComparison.OrdinalIgnoreCase));
            if (item != null)
            {
                size = (string)item.Attribute("size") ?? "0";
                count = (string)item.Attribute("count") ?? "0";
            }
            else if (Directory.Exists(path))
            {
                FileInfo[] files = new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories);
                size = files.Sum(f => f.Length).ToString();
                count = files.Length.ToString();
            }
            else if (File.Exists(path))
            {
                size = new FileInfo(path).Length.ToString();
                count = "1";
            }
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "path", path }, { "size", size }, { "count", count } });
        }

        /// <summary>
        /// The console's error report request: the service's recent traces (and the
        /// description the request gives) mailed through the account server.
        /// </summary>
        private string SendErrorReport(string username, string profilename, string request)
        {
            bool sent = false;
            try
            {
                StringBuilder report = new StringBuilder();
                report.AppendLine("User: " + username + ", profile: " + profilename + ", computer: " + Environment.MachineName);
                report.AppendLine(Util.GetAttributeValue("desc=\"", request));
                string traceFolder = APPPATH + IBCOMMON + "\\Trace\\";
                foreach (string trace in new[] { ResourceDictionary.Resources.GetResource("TraceFileName"), "RemoteManageTrace.txt" })
                {
                    string path = (traceFolder + trace).Replace('\\', Path.DirectorySeparatorChar);
                    if (File.Exists(path))
                    {
                        string[] lines = File.ReadAllLines(path);
                        report.AppendLine("--- " + trace);
                        report.AppendLine(string.Join(Environment.NewLine, lines.Skip(Math.Max(0, lines.Length - 200))));
                    }
                }
                string to = Util.GetAttributeValue("email=\"", request);
                sent = new SendMail(APPPATH, EXEPATH).HTTPSendEmail(to, username, "Error report from " + Environment.MachineName, report.ToString());
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("SendErrorReport: " + ex.Message);
            }
            return profileChannelList[profilename].IsWebsock ? (sent ? "success" : "failure") : "<item cmd=\"" + (sent ? "ok" : "failed") + "\"/>";
        }

        /// <summary>
        /// A backup the console started: its start goes to the console's progress.
        /// </summary>
        private void SendBackupStatus(WebManageDataDetails data)
        {
            BackupID++;
            SendDataDetails details = new SendDataDetails();
            details.profilename = data.ProfileName;
            details.channeltype = ChannelType.PROGRESS_CHANNEL;
            details.isProgress = true;
            Dictionary<string, string> progress = new Dictionary<string, string> { { "desc", "MSG_PREP_FILE_LIST" }, { "username", data.Username }, { "bkpSetName", data.Data }, { "prgtype", "1" }, { "gid", BackupID.ToString() } };
            details.JObjectContent = JObject.FromObject(progress);
            details.datatosend = "<item " + string.Join(" ", progress.Select(p => p.Key + "=\"" + p.Value + "\"")) + "/>";
            SendData(details);
        }

        /// <summary>
        /// A backup set changed here: its content goes to the console.
        /// </summary>
        private void SendBackupData(string username, string profilename, string backupsetName)
        {
            SendDataDetails details = new SendDataDetails();
            details.profilename = profilename;
            details.username = username;
            details.channeltype = ChannelType.BACKUPSET;
            details.JObjectContent = new JObject { { "bksetname", backupsetName }, { "content", JArray.Parse(BackupsetJson(backupsetName, username)) } };
            SendData(details);
        }

        /// <summary>
        /// The schedules changed here (or by the console): they go to the console.
        /// </summary>
        private void SchedulerFormat(TCPMessage message)
        {
            RemoteManageSchCommand command = (RemoteManageSchCommand)message;
            string profilename = command.ProfileName;
            if (!profileChannelList.ContainsKey(profilename ?? string.Empty))
            {
                return;
            }
            SendDataDetails details = new SendDataDetails();
            details.profilename = profilename;
            details.username = command.UserName;
            details.channeltype = ChannelType.SCHEDULER;
            string schedules = GetScheduleData(command.UserName, profilename, true);
            details.datatosend = schedules;
            details.JObjectContent = JArray.FromObject(ItemAttributes(schedules));
            SendData(details);
        }

        /// <summary>
        /// The service's commands that tell the console something: a backup or restore started
        /// or ended here (progress start and stop with its id).
        /// </summary>
        private void SendProgress(TCPCommand message, TCPMessage original, bool isScheduled)
        {
            if (message.Command != Commands.InteractiveBkpStarted && message.Command != Commands.InteractiveRstStarted)
            {
                return;
            }
            bool isBackup = message.Command == Commands.InteractiveBkpStarted;
            bool started = message.Contents == "1";
            if (started)
            {
                if (isBackup)
                {
                    BackupID++;
                }
                else
                {
                    RestoreID++;
                }
            }
            lock (profileChannelList)
            {
                foreach (string profilename in profileChannelList.Keys.Where(p => string.IsNullOrEmpty(original.ProfileName) || p == original.ProfileName).ToList())
                {
                    SendDataDetails details = new SendDataDetails();
                    details.profilename = profilename;
                    details.channeltype = ChannelType.PROGRESS_CHANNEL;
                    details.isProgress = true;
                    Dictionary<string, string> progress = new Dictionary<string, string> { { "desc", started ? "?start" : "?stop" }, { "prgtype", isScheduled ? "2" : (isBackup ? "1" : "3") }, { "gid", (isScheduled ? SchBkpID : (isBackup ? BackupID : RestoreID)).ToString() } };
                    details.JObjectContent = JObject.FromObject(progress);
                    details.datatosend = "<item " + string.Join(" ", progress.Select(p => p.Key + "=\"" + p.Value + "\"")) + "/>";
                    profileChannelList[profilename].SendData(details);
                }
            }
        }

        /// <summary>
        /// The profile's state that changed (or all of it, forceupdate) goes to the console:
        /// remote status, last backup status, logs, settings, schedules and backup sets.
        /// </summary>
        private void UpdateWebManageData(string username, string profilename, bool forceupdate)
        {
            try
            {
                ProfileChannels channels;
                if (!profileChannelList.TryGetValue(profilename, out channels))
                {
                    return;
                }
                bool websock = channels.IsWebsock;
                Send(profilename, ChannelType.ToSendCommand, GetstatusContent(username, profilename, forceupdate), null);
                Send(profilename, ChannelType.BACKUPRESTORE_CHANNEL, GetBackupStatus(username, profilename, forceupdate, websock), null);
                object logs = null;
                if (GetLogContent(username, profilename, forceupdate, ref logs))
                {
                    JArray jsonLogs = new LogviewProcess(APPPATH, EXEPATH).ReadLatestJsonLogs(username, profilename, 30);
                    Send(profilename, ChannelType.LOGVIEW_CHANNEL, websock ? jsonLogs : logs, websock ? JArray.FromObject(new List<Dictionary<string, string>> { new Dictionary<string, string> { { "logdata", jsonLogs.ToString() } } }) : logs);
                }
                object settings = GetSettingsContent(username, profilename, forceupdate);
                Send(profilename, ChannelType.SETTINGS, websock ? ItemAttributes(settings as string).FirstOrDefault() : settings, null);
                string schedules = GetScheduleData(username, profilename, forceupdate);
                Send(profilename, ChannelType.SCHEDULER, websock ? ItemAttributes(schedules) : schedules, null);
                foreach (KeyValuePair<string, string> backupset in GetBackupsetData(username, profilename, forceupdate))
                {
                    object content = websock ? new JObject { { "bksetname", backupset.Key }, { "content", backupset.Value } } : "<backupsetname=\"" + backupset.Key + "\"/>" + Environment.NewLine + backupset.Value;
                    Send(profilename, ChannelType.BACKUPSET, content, null);
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("UpdateWebManageData: " + ex.Message);
            }
        }

        private void Send(string profilename, ChannelType channelType, object content, object toWrite)
        {
            if (content == null || (content is string && string.IsNullOrEmpty((string)content)) || (content is System.Collections.ICollection && ((System.Collections.ICollection)content).Count == 0))
            {
                return;
            }
            SendDataDetails details = new SendDataDetails();
            details.profilename = profilename;
            details.channeltype = channelType;
            if (content is string)
            {
                details.datatosend = (string)content;
            }
            else
            {
                details.JObjectContent = content as JToken ?? JToken.FromObject(content);
            }
            details.datatowrite = toWrite;
            SendData(details);
        }

        /// <summary>
        /// Adoption on the websocket: the old computer's backup sets, schedules, settings and
        /// clean-up from its remote tables, applied here as if the console had sent them.
        /// </summary>
        private void GetMachineWebsockDataFromJsonDB(string username, string profilename, string oldProfile, string oldMacID, bool isMemoryCall, bool isOldDataRequired)
        {
            if (!isOldDataRequired)
            {
                return;
            }
            ProfileChannels channels = profileChannelList[profilename];
            DBResult result = channels.ReadTable(ChannelType.all, oldProfile, oldMacID);
            if (result == null || !result.Status || result.Data == null)
            {
                RemoteLog.Write_Trace("GetMachineWebsockDataFromJsonDB: no data for " + oldProfile);
                return;
            }
            JObject tables = JObject.Parse(result.Data.ToString())["content"] as JObject;
            if (tables == null)
            {
                return;
            }
            foreach (KeyValuePair<string, ChannelType> table in new Dictionary<string, ChannelType> { { "backupset", ChannelType.BACKUPSET }, { "scheduler", ChannelType.SCHEDULER }, { "settings", ChannelType.SETTINGS }, { "config", ChannelType.ARCHIVECLEANUP } })
            {
                JToken content = tables[table.Key];
                if (content == null || !content.HasValues)
                {
                    continue;
                }
                WebManageDataDetails data = new WebManageDataDetails();
                data.Username = username;
                data.ProfileName = profilename;
                data.DataType = table.Value;
                data.content = content;
                data.Data = content.ToString();
                data.IsAdoptionData = true;
                connectedchannel_DataReceived(data);
            }
            RemoteUtil.IsDataPropagated = true;
        }
    }
}
