/*
 * Turns messages raised by the backup engine into payloads for the browser-facing channels, and
 * carries over an earlier machine's stored settings when a machine is adopted.
 * Instance_ServerMessageSent branches on the message kind (progress, backup/restore result, TCP
 * command, computer deletion, schedule command). It builds a JSON object when the profile's
 * channel in profileChannelList is a websocket, or an XML-like item string otherwise, and hands
 * each payload to SendData. Progress, result and stop items share the BackupID, RestoreID and
 * SchBkpID fields as their gid. GetOldMachineData rewrites the old machine's stored channel data
 * and replays it through connectedchannel_DataReceived. ParseSchTimeFormat and PrepareBackupset
 * are helpers that normalise a schedule time and condense a backup set's path list.
 */
using GarviNix.TCP;
using GarviNix.Utility;
using RemoteManagement;
using RemoteManagement.RemoteManageUtil;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Threading;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Security;
using office365lib;
using System.ServiceProcess;

using System.Web;
using System.Xml.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RemoteManagement.Channels;
using System.Data;

namespace BrimeRel.RemoteManage
{
    partial class CloudManagement
    {
        /// <summary>
        /// Runs once per engine message. Any exception in any branch, such as a profile missing
        /// from profileChannelList or a malformed message, is caught at the end and only traced, so
        /// that message is dropped.
        /// </summary>
        private void Instance_ServerMessageSent(object sender, MessageEventArgs e)
        {
            string messageToSend = string.Empty;
            object jsonMessageToSend = null;
            object jsonArrayToSend = null;

            try
            {
                // Progress is forwarded only for backup, local backup, restore and
                // restore-to-machine runs. Every other operation type falls through and nothing is
                // sent.
                if (e.Message.Type == MessageType.PROGRESS_RESPONSE)
                {
                    ProgressResponse message = (ProgressResponse)e.Message;
                    // The engine reports its runs as interactive or scheduled backups and
                    // restores; the progress type before "::" tells a local backup.
                    string progressType = message.Contents.Split(':')[0];
                    // Matches the text before the first ':' against the numeric values of both
                    // ProgressType.LOCALBACKUP and ProgressType.LocalBackup. Contents that begin
                    // with either number count as a local backup.
                    bool isLocal = progressType == ((int)ProgressType.LOCALBACKUP).ToString() || progressType == ((int)ProgressType.LocalBackup).ToString();
                    // Interactive and scheduled backups both become BACKUP, or LOCALBACKUP when
                    // isLocal is set. Interactive and scheduled restores become RESTORE. Any other
                    // OpType passes through unchanged, so RESTORE_TO_MACHINE keeps its own value.
                    OpType opType = message.OpType == OpType.InteractiveBackup || message.OpType == OpType.ScheduleBackup ? (isLocal ? OpType.LOCALBACKUP : OpType.BACKUP)
                        : message.OpType == OpType.InteractiveRestore || message.OpType == OpType.ScheduleRestore ? OpType.RESTORE : message.OpType;
                    if (opType == OpType.BACKUP || opType == OpType.LOCALBACKUP || opType == OpType.RESTORE || opType == OpType.RESTORE_TO_MACHINE)
                    {
                        // Drops everything before the first "<item", or, when there is none,
                        // everything before the first "{". If neither occurs, IndexOf returns -1,
                        // Remove throws, and the outer catch discards the message.
                        messageToSend = e.Message.Contents.Contains("<item") ? e.Message.Contents.Remove(0, e.Message.Contents.IndexOf("<item")) : e.Message.Contents.Remove(0, e.Message.Contents.IndexOf("{"));

                        if (profileChannelList[e.Message.ProfileName].IsWebsock)
                        {
                            // The websocket payload is a flat string dictionary. The two prep-list
                            // cases build a fresh one, and the fallback branch replaces it with
                            // the message's own dictionary.
                            IDictionary<string, string> dict = new Dictionary<string, string>();
                            // Both the file-list preparation message and an MSG_ADV message go out
                            // with desc "MSG_PREP_FILE_LIST". The MSG_ADV case sends an empty
                            // bkpSetName.
                            if (messageToSend.Contains("MSG_PREP_FILE_LIST"))
                            {
                                dict.Add("desc", "MSG_PREP_FILE_LIST");
                                dict.Add("username", Util.GetAttributeValue("username=\"", messageToSend));
                                dict.Add("bkpSetName", Util.GetAttributeValue("bkpSetName=\"", messageToSend));
                            }
                            else if (messageToSend.Contains("MSG_ADV"))
                            {
                                dict.Add("desc", "MSG_PREP_FILE_LIST");
                                dict.Add("username", Util.GetAttributeValue("username=\"", messageToSend));
                                dict.Add("bkpSetName", "");
                            }
                            else
                            {
                                // This uses the message's own dictionary rather than a copy
                                // (the item's attributes when the message carries none).
                                // Dictionary.Add throws on a duplicate key, so this content must
                                // not already hold "prgtype" or "gid".
                                dict = message.JObjectContent ?? System.Text.RegularExpressions.Regex.Matches(messageToSend, "(\\w+)=\"([^\"]*)\"").Cast<System.Text.RegularExpressions.Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                            }
                            // Progress type codes: 2 for local backup, 1 for backup, 3 for restore
                            // and 4 for restore-to-machine. Backups carry BackupID as gid and
                            // restores carry RestoreID, so the browser can pair progress with the
                            // later "?stop" item.
                            if (opType == OpType.LOCALBACKUP)
                            {
                                dict.Add("prgtype", "2");
                                dict.Add("gid", this.BackupID.ToString());
                            }
                            else if (opType == OpType.BACKUP)
                            {
                                dict.Add("prgtype", "1");
                                dict.Add("gid", this.BackupID.ToString());
                            }
                            else if (opType == OpType.RESTORE)
                            {
                                dict.Add("prgtype", "3");
                                dict.Add("gid", RestoreID.ToString());
                            }
                            else if (opType == OpType.RESTORE_TO_MACHINE)
                            {
                                dict.Add("prgtype", "4");
                                dict.Add("gid", RestoreID.ToString());
                            }
                            // The dictionary becomes a JSON object with one string property per
                            // key.
                            jsonMessageToSend = JObject.FromObject(dict);
                        }
                        else
                        {
                            // Cuts the item at its last "/>" and appends the attributes before
                            // closing it again. For example, with BackupID 7 a backup item `<item
                            // a="x"/>` becomes `<item a="x" prgtype="1" gid="7"/>`. Content with
                            // no "/>" makes Remove(-1) throw, which the outer catch absorbs.
                            messageToSend = messageToSend.Remove(messageToSend.LastIndexOf("/>"));
                            if (opType == OpType.LOCALBACKUP)
                            {
                                messageToSend = messageToSend + " prgtype=\"2\" gid=\"" + BackupID.ToString() + "\"/>";
                            }
                            else if (opType == OpType.BACKUP)
                            {
                                messageToSend = messageToSend + " prgtype=\"1\" gid=\"" + BackupID.ToString() + "\"/>";
                            }
                            else if (opType == OpType.RESTORE)
                            {
                                messageToSend = messageToSend + " prgtype=\"3\" gid=\"" + RestoreID.ToString() + "\"/>";
                            }
                            else if (opType == OpType.RESTORE_TO_MACHINE)
                            {
                                messageToSend = messageToSend + " prgtype=\"4\" gid=\"" + RestoreID.ToString() + "\"/>";
                            }
                        }

                        // Progress is sent only while IsBrowserConnected reports true for the
                        // profile. Otherwise the update is discarded rather than kept for later.
                        if (IsBrowserConnected(e.Message.ProfileName))
                        {
                            // Websocket channels read JObjectContent and other channels read
                            // datatosend, so only the field matching the channel kind is filled.
                            SendDataDetails data_2 = new SendDataDetails();
                            data_2.profilename = e.Message.ProfileName;
                            data_2.channeltype = ChannelType.PROGRESS_CHANNEL;
                            if (profileChannelList[e.Message.ProfileName].IsWebsock)
                            {
                                data_2.JObjectContent = jsonMessageToSend;
                            }
                            else
                            {
                                data_2.datatosend = messageToSend;
                            }
                            data_2.isProgress = true;
                            SendData(data_2);
                        }
                    }
                }
                else if (e.Message.Type == MessageType.BACKUP_RESTORE_RESULT && (e.Message as BackupRestoreResult) != null)
                {
                    BackupRestoreResult message = (BackupRestoreResult)e.Message;

                    // A result can arrive for a profile with no live channel. In that case the
                    // channel is started first, unless the computer has been deleted for that
                    // user. Later lookups in profileChannelList for the profile rely on this.
                    if (!profileChannelList.ContainsKey(message.ProfileName) && !DeleteComputerUtil.IsComputerDeleted(message.UserName, message.ProfileName))
                    {
                        Start(message.UserName, message.ProfileName, false);

                        RemoteLog.Write_Trace("Machine is offline.Hence starting the websock for profile - " + message.ProfileName + ", before sending backup-restore result");
                    }

                    // CDP results stop here, after any channel start but before the log, summary
                    // and stop sends.
                    if (message.IsCDP)
                        return;

                    // send backup log also if user logged out 
                    LogviewProcess l_obj = new LogviewProcess(APPPATH, EXEPATH);
                    // The latest log entries are read with the argument 30 and pushed on the log
                    // view channel before the summary.
                    SendDataDetails data = new SendDataDetails();
                    data.profilename = message.ProfileName;
                    data.username = message.UserName;
                    data.channeltype = ChannelType.LOGVIEW_CHANNEL;

                    if (profileChannelList[e.Message.ProfileName].IsWebsock)
                    {
                        // The JSON logs must come back as a JArray: the cast on the next line
                        // throws otherwise. datatowrite then wraps their text in a one-element
                        // array under the key "logdata".
                        data.JObjectContent = l_obj.ReadLatestJsonLogs(message.UserName, message.ProfileName, 30);
                        data.datatowrite = JArray.FromObject(new List<Dictionary<string, string>>() { new Dictionary<string, string>() { { "logdata", ((JArray)data.JObjectContent).ToString() } } });
                    }
                    else
                    {
                        data.datatowrite = l_obj.ReadLatestLogs(message.UserName, message.ProfileName, 30);
                    }

                    SendData(data);

                    // Puts a 50 ms gap between the log view send and the sends that follow for
                    // this result.
                    System.Threading.Thread.Sleep(50);
                    // Only "backup", "schbackup" and "restore" results, compared
                    // case-insensitively, get a status summary, a stop item and refreshed backup
                    // events.
                    if (message.OpType.ToLowerInvariant() == "backup" || message.OpType.ToLowerInvariant() == "schbackup" || message.OpType.ToLowerInvariant() == "restore")
                    {
                        string inprogress = "0";
                        string saveTime = GetserverTime(message.ProfileName);

                        string backupsummary = string.Empty;
                        string logStatus = string.Empty;

                        // Reads LastBackupStatus from the user's ini under the common application
                        // folder. That stored value takes priority over the result carried in the
                        // message.
                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + message.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "LastBackupStatus", ref logStatus);

                        // A stored value of three or more characters keeps only its first
                        // character. A shorter or empty value is replaced: Result true with empty
                        // Errors gives "0", and anything else gives "1".
                        if (!string.IsNullOrEmpty(logStatus) && logStatus.Length >= 3)
                            logStatus = logStatus[0].ToString();
                        else
                            logStatus = string.IsNullOrEmpty(message.Errors) && message.Result ? "0" : "1";

                        if (profileChannelList[e.Message.ProfileName].IsWebsock)
                        {
                            IDictionary<string, string> dict = new Dictionary<string, string>();
                            // The server time falls back to the current time, converted by
                            // Util.DatetimeToLong, when GetserverTime returns nothing.
                            string _saveTime = string.IsNullOrEmpty(saveTime) ? Util.DatetimeToLong(DateTime.Now).ToString() : saveTime;

                            Byte localBackup = 0;// false

                            // Backup kind code: 2 for a local backup, 1 for a Wimlib backup and 0
                            // otherwise. IsLocalBackup is checked first, so it wins if both flags
                            // are set.
                            if (message.IsLocalBackup)
                                localBackup = 2;// true - Local Backup
                            else if (message.IsWimlibBackup)
                                localBackup = 1;// true - IBWIN Backup
                            else
                                localBackup = 0;// false - DORMEZO Backup


                            // "lbs" packs time, status and kind with underscores. A successful
                            // local backup at time T gives "T_0_2". "la" holds the raw server time
                            // and may be empty.
                            dict.Add("lbs", _saveTime + "_" + logStatus + "_" + localBackup);
                            dict.Add("la", saveTime);

                            jsonMessageToSend = JObject.FromObject(dict);
                            // The same dictionary is also wrapped in a one-element array. The
                            // websocket summary send uses the object as JObjectContent and the
                            // array as datatowrite.
                            jsonArrayToSend = JArray.FromObject(new List<IDictionary<string, string>> { dict });
                            try
                            {
                                RemoteLog.Write_Trace("[BackupRestoreResult] : " + ((JArray)jsonArrayToSend)?.ToString());
                            }
                            catch (Exception e1)
                            {
                                RemoteLog.Write_Trace("[BackupRestoreResult] ex: " + e1.Message);
                                RemoteLog.Write_Trace("[BackupRestoreResult] : " + _saveTime + "_" + logStatus + "_" + (message.IsLocalBackup ? "1" : "0"));
                            }
                        }
                        else
                        {
                            // The non-websocket summary is an item with inprogress "0", the status
                            // digit and the server time, or the current time when none was
                            // returned.
                            if (!string.IsNullOrEmpty(saveTime))
                                backupsummary = string.Format("<item inprogress=\"{0}\" status=\"{1}\" time=\"{2}\"/>", inprogress, logStatus, saveTime);
                            else
                                backupsummary = string.Format("<item inprogress=\"{0}\" status=\"{1}\" time=\"{2}\"/>", inprogress, logStatus, Util.DatetimeToLong(DateTime.Now));
                            RemoteLog.Write_Trace("[BackupRestoreResult] : " + backupsummary);
                        }


                        // used to propagate the log status to other admins in cloud service machine.
                        try
                        {
                            // Hands the status digit to the profile's propagation channel. Any
                            // failure here is ignored so the remaining sends still happen.
                            masterPropagationChannels[message.ProfileName].UpdateBkpStatustoAdmin(message.ProfileName, logStatus);
                        }
                        catch { }


                        // The summary goes to the backup/restore channel for backups only.
                        // Restores skip it but still get the stop item and events below.
                        if (message.OpType.ToLowerInvariant() != "restore")
                        {
                            SendDataDetails data_1 = new SendDataDetails();
                            data_1.profilename = e.Message.ProfileName;
                            data_1.channeltype = ChannelType.BACKUPRESTORE_CHANNEL;

                            if (profileChannelList[e.Message.ProfileName].IsWebsock)
                            {
                                data_1.JObjectContent = jsonMessageToSend;
                                data_1.datatowrite = jsonArrayToSend;
                            }
                            else
                            {
                                data_1.datatowrite = backupsummary;
                            }
                            SendData(data_1);
                        }

                        // Stop-item codes: schbackup gives 2 with SchBkpID, backup gives 1 with
                        // BackupID, and restore gives 3 with RestoreID. The defaults 1 and 0 are
                        // never used, because the enclosing check admits only these three types.
                        int prgType = 1;
                        int gid = 0;
                        if (message.OpType.ToLowerInvariant() == "schbackup")
                        {
                            prgType = 2;
                            gid = SchBkpID;
                        }
                        else if (message.OpType.ToLowerInvariant() == "backup")
                        {
                            prgType = 1;
                            gid = BackupID;
                        }
                        else if (message.OpType.ToLowerInvariant() == "restore")
                        {
                            prgType = 3;
                            gid = RestoreID;
                        }

                        System.Threading.Thread.Sleep(50);
                        string xmlerr = string.Empty;
                        if (profileChannelList[e.Message.ProfileName].IsWebsock)
                        {
                            // The "?stop" item goes on the progress channel, carrying the same
                            // prgtype/gid pairing that progress items used for this kind of run.
                            IDictionary<string, string> dict = new Dictionary<string, string>()
                            {
                                { "desc", "?stop" },
                                { "prgtype", prgType.ToString() },
                                { "gid", gid.ToString() }
                            };
                            jsonMessageToSend = JObject.FromObject(dict);
                        }
                        else
                        {
                            xmlerr = string.Format("<item desc=\"?stop\" prgtype=\"{0}\" gid=\"{1}\"/>", prgType.ToString(), gid);
                        }
                        SendDataDetails data_logview = new SendDataDetails();
                        data_logview.profilename = e.Message.ProfileName;
                        data_logview.channeltype = ChannelType.PROGRESS_CHANNEL;
                        if (profileChannelList[e.Message.ProfileName].IsWebsock)
                        {
                            data_logview.JObjectContent = jsonMessageToSend;
                        }
                        else
                        {
                            data_logview.datatosend = xmlerr;
                        }
                        SendData(data_logview);

                        // For websocket profiles, the last step sends a fresh backup-event list
                        // for the user on the online-status notification channel.
                        if (profileChannelList[e.Message.ProfileName].IsWebsock)
                        {
                            // Update onlineStatus hub with backup events
                            jsonMessageToSend = GetJsonBackupEvents(message.UserName, e.Message.ProfileName);
                            SendDataDetails data_beInBkpDetails = new SendDataDetails();
                            data_beInBkpDetails.profilename = e.Message.ProfileName;
                            data_beInBkpDetails.channeltype = ChannelType.ONLINE_STATUS_NOTIFICATION;
                            data_beInBkpDetails.JObjectContent = jsonMessageToSend;
                            SendData(data_beInBkpDetails);
                        }
                    }
                }
                else if (e.Message.Type == MessageType.TCP_COMMAND && (e.Message as TCPCommand) != null)
                {
                    // Every TCP command is first passed to SendProgress with false. Only login-ID
                    // creation and checksum reset on a websocket profile also refresh backup
                    // events.
                    TCPCommand message = (TCPCommand)e.Message;
                    SendProgress(message, e.Message, false);
                    if ((e.Message as TCPCommand) != null && ((e.Message as TCPCommand).Command == Commands.CREATE_LOGIN_ID || (e.Message as TCPCommand).Command == Commands.CHECKSUM_RESET) && profileChannelList[e.Message.ProfileName].IsWebsock)
                    {
                        // to update onlinestatus hub- backup event details for available versions
                        jsonMessageToSend = GetJsonBackupEvents(e.Message.Contents, e.Message.ProfileName);
                        SendDataDetails data_checksumDetails = new SendDataDetails();
                        data_checksumDetails.profilename = e.Message.ProfileName;
                        data_checksumDetails.channeltype = ChannelType.ONLINE_STATUS_NOTIFICATION;
                        data_checksumDetails.JObjectContent = jsonMessageToSend;
                        SendData(data_checksumDetails);
                    }
                }
                else if (e.Message is RemoteManageDeleteComputer)
                {
                    // A computer deleted from the account (the console's deletion, a refused
                    // password) ends its link; a new sign-in starts it again.
                    Stop(e.Message.ProfileName);
                }
                else if (e.Message as RemoteManageSchCommand != null)
                {
                    // Schedule commands are formatted and sent by SchedulerFormat first. For
                    // websocket profiles, the refreshed events then use the command's UserName.
                    SchedulerFormat(e.Message);
                    if (profileChannelList[e.Message.ProfileName].IsWebsock)
                    {
                        // to update onlinestatus hub - backup event details (sch backup details)
                        jsonMessageToSend = GetJsonBackupEvents(((RemoteManageSchCommand)e.Message).UserName, e.Message.ProfileName);
                        SendDataDetails data_schDetails = new SendDataDetails();
                        data_schDetails.profilename = e.Message.ProfileName;
                        data_schDetails.channeltype = ChannelType.ONLINE_STATUS_NOTIFICATION;
                        data_schDetails.JObjectContent = jsonMessageToSend;
                        SendData(data_schDetails);
                    }
                }
            }
            catch (Exception Ex)
            {
                RemoteLog.Write_Trace("Instance_ServerMessageSent: " + Ex.Message);
            }
        }


        /// <summary>
        /// Handles an adoption request. Any exception is swallowed silently, including the null cmd
        /// produced when the message is not a RemoteManageAdoptionRequestCommand. A failure
        /// therefore sends nothing and leaves no trace beyond the first log line.
        /// </summary>
        private void GetOldMachineData(TCPMessage message)
        {
            try
            {
                RemoteManageAdoptionRequestCommand cmd = message as RemoteManageAdoptionRequestCommand;

                RemoteLog.Write_Trace("RemoteManageAdoptionRequestCommand received.");

                if (cmd.IsOldDataRequired)
                {
                    // Non-websocket profiles are handled here by reading, rewriting and replaying
                    // the old machine's stored data channel by channel. Websocket profiles
                    // delegate the whole transfer to GetMachineWebsockDataFromJsonDB.
                    if (profileChannelList[cmd.CurrentProfName].IsWebsock == false)
                    {
                        ChannelType[] types = new ChannelType[] {
                                            ChannelType.SCHEDULEDETAILSWIN_CHANNEL,
                                            ChannelType.ADVSCHEDULEDETAILSWIN_CHANNEL,
                                            ChannelType.BACKUPHISTORY_CHANNEL,
                                            ChannelType.BACKUP_CHANNEL};

                        // Channels are replayed in this order: schedule details, advanced schedule
                        // details, backup history, backup settings. A channel with no stored data
                        // for the old profile and MAC is skipped.
                        foreach (ChannelType type in types)
                        {
                            string content_2 = profileChannelList[cmd.CurrentProfName].PersistantStorageRead(cmd.OldMachineProfile, cmd.OldMacID, type);

                            if (!string.IsNullOrEmpty(content_2))
                            {
                                #region INIT OLD DATA
                                RemoteLog.Write_Trace("[CONTENT] : " + content_2);
                                string _content = content_2;
                                #endregion

                                #region COMPRESSION DATA RESTORATION
                                if (type == ChannelType.SCHEDULEDETAILSWIN_CHANNEL || type == ChannelType.ADVSCHEDULEDETAILSWIN_CHANNEL)
                                {
                                    // Schedule data may be stored compressed. On a successful,
                                    // non-empty decompression, the text is read as a JSON list of
                                    // BackupsetStats and reduced to its paths, one per line.
                                    // Otherwise the raw stored text is used as it is.
                                    bool success_1 = Util.DecompressString(content_2, ref _content);
                                    RemoteLog.Write_Trace("[AFTER-COMPRESSION] : " + _content);

                                    if (!string.IsNullOrEmpty(_content) & success_1)
                                    {
                                        // content retrieved as JSON format
                                        _content = string.Join(Environment.NewLine, JsonConvert.DeserializeObject<List<BackupsetStats>>(_content).Select(x => x.path));
                                    }
                                    else
                                        _content = content_2;


                                    #region FILTERING BACKUPSET DATA
                                    List<string> bkpContent = new List<string>();

                                    // Schedule details map to the "Default BackupSet_" set and
                                    // advanced schedule details to "LocalBackupSet_", each
                                    // suffixed with the current profile name.
                                    string backupsetname = type == ChannelType.SCHEDULEDETAILSWIN_CHANNEL ? "Default BackupSet_" : "LocalBackupSet_";

                                    backupsetname = backupsetname + cmd.CurrentProfName;

                                    // The current machine's existing set entries come first,
                                    // followed by the old machine's paths. Distinct compares
                                    // case-insensitively and keeps the first spelling of each
                                    // path.
                                    objUtil.GetBackupSetContent(backupsetname, cmd.UserName, ref bkpContent);

                                    bkpContent.AddRange(_content.Split(new string[] { Environment.NewLine }, StringSplitOptions.None));
                                    bkpContent = bkpContent.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();

                                    List<string> locationToSend = new List<string>();
                                    //Check, whether content is comes from 5.15
                                    if (!_content.StartsWith("/"))
                                        locationToSend = PrepareBackupset(bkpContent);
                                    else
                                        locationToSend = bkpContent;

                                    // The set-name header line, with the name URL-decoded, is
                                    // added only when at least one path remains. With an empty
                                    // list, _content keeps the decoded old text without a header.
                                    if (locationToSend.Count > 0)
                                    {
                                        _content = string.Join(Environment.NewLine, locationToSend.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList());
                                        _content = "<backupsetname=\"" + System.Web.HttpUtility.UrlDecode(backupsetname) + "\"/>" + Environment.NewLine + _content;
                                    }

                                    RemoteLog.Write_Trace("[AFTER-BKPSETPARSING] : " + _content);
                                    #endregion
                                }
                                #endregion

                                #region BACKUP SCHEDULE DATA RESTORATION
                                else
                                {
                                    // Each history line is handled on its own. Lines without a
                                    // bksetname attribute are kept verbatim. Lines whose set name
                                    // starts with neither "Default" nor "Local" are dropped.
                                    // Default/Local lines are kept only when the name contains the
                                    // old profile name, and are then rewritten to the current
                                    // profile.
                                    if (type == ChannelType.BACKUPHISTORY_CHANNEL)
                                    {
                                        _content = string.Empty;
                                        string[] advdata = content_2.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                                        foreach (string a in advdata)
                                        {
                                            string oldmac = string.Empty;
                                            string bksetname = string.Empty;


                                            bksetname = Util.GetAttributeValue("bksetname=\"", a);

                                            if (string.IsNullOrEmpty(bksetname))
                                            {
                                                _content += (string.IsNullOrEmpty(oldmac) ? a : oldmac) + Environment.NewLine;
                                                continue;
                                            }

                                            if (!bksetname.StartsWith("Default") && !bksetname.StartsWith("Local"))
                                            {
                                                continue;
                                            }

                                            if (bksetname.Contains(cmd.OldMachineProfile))
                                            {
                                                #region TO PARSE DEFAULT BACKUPSET NAME
                                                string profilename_replace = "ProfileUser=\"" + cmd.OldMachineProfile + "\"";
                                                string profilename_replaceby = "ProfileUser=\"" + cmd.CurrentProfName + "\"";
                                                // For example, with old profile P and new profile Q,
                                                // ProfileUser="P" becomes ProfileUser="Q" and
                                                // bksetname="Default BackupSet_P" becomes
                                                // bksetname="Default BackupSet_Q". Each kept line
                                                // ends with a newline.
                                                oldmac = a.Replace(profilename_replace, profilename_replaceby);

                                                string bkpset_replace = "bksetname=\"" + bksetname + "\"";
                                                string bkpset_replaceby = bksetname.StartsWith("Default") ? "Default BackupSet_" : "LocalBackupSet_";
                                                bkpset_replaceby = "bksetname=\"" + bkpset_replaceby + cmd.CurrentProfName + "\"";
                                                _content += oldmac.Replace(bkpset_replace, bkpset_replaceby) + Environment.NewLine;
                                                #endregion
                                            }
                                        }
                                    }
                                    else if (type == ChannelType.BACKUP_CHANNEL)
                                    {
                                        // Replaces the stored txt_mpc value with the current
                                        // computer name for this user. When the attribute is
                                        // absent or empty, only a literal empty txt_mpc attribute
                                        // would match the replacement.
                                        string tmpmpc = Util.GetAttributeValue("txt_mpc=\"", content_2);

                                        string replacethis = "txt_mpc=\"" + tmpmpc + "\"";
                                        string machinename = objUtil.GetCompName(cmd.UserName);
                                        string replacewith = "txt_mpc=\"" + machinename + "\"";
                                        _content = _content.Replace(replacethis, replacewith);

                                        #region PARSE EXCLUDE DATA
                                        _content = ParseExcludedData(_content);
                                        #endregion
                                    }
                                }
                                #endregion

                                RemoteLog.Write_Trace("Transferring channel : " + type.ToString() + ", data : " + _content);

                                WebManageDataDetails dataToSend = new WebManageDataDetails();
                                dataToSend.Username = cmd.UserName;
                                dataToSend.ProfileName = cmd.CurrentProfName;
                                // Both schedule channels are replayed as backup-set data. The
                                // history and backup channels keep their own type.
                                dataToSend.DataType = type == ChannelType.SCHEDULEDETAILSWIN_CHANNEL || type == ChannelType.ADVSCHEDULEDETAILSWIN_CHANNEL ? ChannelType.BACKUPSET_CHANNEL : type;
                                dataToSend.Data = _content;

                                connectedchannel_DataReceived(dataToSend);
                            }
                        }
                        // Set after all four channels are replayed, and only on this non-websocket
                        // path.
                        RemoteUtil.IsDataPropagated = true;
                    }
                    else // Fetching Json Object data
                    {
                        GetMachineWebsockDataFromJsonDB(cmd.UserName, cmd.CurrentProfName, cmd.OldMachineProfile, cmd.OldMacID, false, cmd.IsOldDataRequired);
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Tries three formats in turn and returns the first match, re-rendered as "MM-dd-yyyy
        /// H:mm:ss" in the invariant culture. Input in the offset form is converted to local time
        /// by ParseExact before it is rendered. When no format matches, or the input is null, the
        /// input is returned unchanged.
        /// </summary>
        private string ParseSchTimeFormat(string nxtTrfValue)
        {
            string parsedTime = string.Empty;

            try
            {
                parsedTime = DateTime.ParseExact(nxtTrfValue, "MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                         .ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }

            if (string.IsNullOrEmpty(parsedTime))
            {
                try
                {
                    parsedTime = DateTime.ParseExact(nxtTrfValue, "yyyy-MM-dd HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture)
                          .ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch { }
            }

            if(string.IsNullOrEmpty(parsedTime))
            {
                try
                {
                    parsedTime = DateTime.ParseExact(nxtTrfValue, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                          .ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch { }
            }

            if (!string.IsNullOrEmpty(parsedTime))
            {
                return parsedTime;
            }
            return nxtTrfValue;
        }

        /// <summary>
        /// Sorts the caller's list in place, then drops every entry that IsSubPathOf places under
        /// another entry. The result lists folder entries (those ending in '\') first and the
        /// remaining entries after them, each group in sorted order and without duplicates. For
        /// example, if "C:\a\b.txt" is under "C:\a\", then "C:\a\", "C:\a\b.txt" and "C:\c.txt"
        /// become "C:\a\" and "C:\c.txt".
        /// </summary>
        private List<string> PrepareBackupset(List<string> bkpContent)
        {
            bkpContent.Sort();

            List<string> lstOfFiles = new List<string>();
            List<string> lstOfsubFolders = new List<string>();
            List<string> lstOfsubFiles = new List<string>();
            List<string> lstOfFolders = new List<string>();

            try
            {
                // The foreach walks the originally sorted list. Reassigning bkpContent inside the
                // loop changes only what later filters and Except calls see, so already removed
                // entries are still visited without disturbing the enumeration.
                foreach (var item in bkpContent)
                {
                    lstOfsubFolders.AddRange(bkpContent.Where(x => x.IsSubPathOf(item) && x != item));

                    bkpContent = bkpContent.Except(lstOfsubFolders).ToList();
                }

                // Entries ending in a backslash count as folders, and everything else left after
                // Except counts as a file.
                lstOfFolders.AddRange(bkpContent.Where(a => a.EndsWith("\\")));

                lstOfsubFiles.AddRange(bkpContent.Except(lstOfFolders));
                lstOfFiles.AddRange(lstOfFolders);
                lstOfFiles.AddRange(lstOfsubFiles);

                return lstOfFiles;
            }
            catch (Exception)
            {
                RemoteLog.Write_Trace("Exception occured in PrepareBackupset");
                return lstOfFiles;
            }
            finally
            {
                // Only the working lists are cleared. lstOfFiles holds its own copies of the
                // entries and is not cleared, so the list already returned keeps its contents.
                lstOfsubFolders.Clear();
                lstOfFolders.Clear();
                lstOfsubFiles.Clear();
            }
        }


    }
}
