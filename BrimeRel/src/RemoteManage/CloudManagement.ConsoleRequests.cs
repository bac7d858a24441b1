/*
 * Handles requests and pushed data arriving on a profile's remote-management channel, and builds
 * the status, log, settings, schedule and backup-set payloads sent back over it. Request messages
 * are dispatched by channel type to the tree-view, log, command and restore handlers, which return
 * a reply string; pushed data goes to a fresh RequestProcess whose events are wired to this class
 * for the length of the call. profileChannelList, keyed by profile name, is the shared state: its
 * IsWebsock flag picks JSON or the XML-like item format for each reply. Most Get* builders share
 * one pattern: read a flag key from the profile's web-manage INI, build content when the flag is
 * set or forceupdate is true, then clear the key so the same change is not sent twice. Exceptions
 * are mostly caught here, leaving each result at the value it held when the error occurred.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Impersonation;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Wimlib;
using BrimeRel.RemoteManage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RemoteManagement;
using RemoteManagement.Channels;
using RemoteManagement.RemoteManageUtil;

namespace BrimeRel.RemoteManage
{
    internal partial class CloudManagement
    {
        /// <summary>
        /// Returns the reply text for one request; channel types other than the three below, and
        /// requests that match no branch, get an empty string. A thrown exception (for example a
        /// profile missing from profileChannelList, or a non-numeric noofdays) is swallowed, and
        /// childData is returned as it stood at that moment.
        /// </summary>
        private string connectedchannel_WebsockRequestReceived(WebsockRequest requestcontent)
        {
            string childData = string.Empty;
            try
            {
                if (requestcontent.channeltype == ChannelType.ToGetTreeViewFolders)
                {
                    // The request is an XML-like string; GetAttributeValue pulls the quoted value
                    // after the given prefix, and an empty name means nothing is returned.
                    var childName = Util.GetAttributeValue("name=\"", requestcontent.request);
                    if (!string.IsNullOrEmpty(childName))
                    {
                        // Only whether a non-empty type attribute is present matters here; its
                        // value is never inspected, and its presence routes the node to the
                        // local-backup tree instead of the folder tree.
                        bool isFile = !string.IsNullOrEmpty(Util.GetAttributeValue("type=\"", requestcontent.request)) ? true : false;
                        if (!isFile)
                        {
                            childData = TreeviewProcess.GetChildrens(childName, requestcontent.profilename);
                            // Thin clients get the reply compressed; an empty reply is left as is
                            // so the caller still sees an empty string.
                            if (Util.IsThinClient && !string.IsNullOrEmpty(childData))
                            {
                                childData = Util.CompressString(childData);
                            }
                        }
                        else
                        {
                            childData = objUtil.GetRemoteTreeLocalBackupChilds(requestcontent.username, requestcontent.profilename, childName);
                            if (Util.IsThinClient && !string.IsNullOrEmpty(childData))
                            {
                                childData = Util.CompressString(childData);
                            }
                        }
                    }
                }
                else if (requestcontent.channeltype == ChannelType.ToGetLogData)
                {
                    LogviewProcess logviewProcess = new LogviewProcess(APPPATH, EXEPATH);
                    // The log branch checks attributes in a fixed order: noofdays, then setting,
                    // then cmd, then a plain log-file read. A request carrying both noofdays and
                    // cmd is therefore treated as a latest-logs read.
                    string latest = Util.GetAttributeValue("noofdays=\"", requestcontent.request);
                    if (!string.IsNullOrEmpty(latest))
                    {
                        childData = logviewProcess.ReadLatestLogs(requestcontent.username, requestcontent.profilename, Convert.ToInt32(latest));
                    }
                    else if (!string.IsNullOrEmpty(Util.GetAttributeValue("setting=\"", requestcontent.request)))
                    {
                        childData = GetBackupsettings(Util.GetAttributeValue("setting=\"", requestcontent.request), requestcontent.profilename);
                    }
                    else if (!string.IsNullOrEmpty(Util.GetAttributeValue("cmd=\"", requestcontent.request)))
                    {
                        string command = Util.GetAttributeValue("cmd=\"", requestcontent.request);
                        // Command names are compared case-insensitively, so "SetDrive" and
                        // "setdrive" both match; an unknown command leaves the reply empty.
                        if (command.ToLowerInvariant() == "senderr")
                        {
                            childData = SendErrorReport(requestcontent.username, requestcontent.profilename, requestcontent.request);
                        }
                        else if (command.ToLowerInvariant() == "setdrive")
                        {
                            childData = SetLocalBackupDrive(requestcontent.username, requestcontent.profilename, Util.GetAttributeValue("drive=\"", requestcontent.request));
                        }
                        else if (command.ToLowerInvariant() == "getlsize")
                        {
                            childData = GetLocalBackupSize(requestcontent.username, requestcontent.profilename);
                        }
                        else if (command.ToLowerInvariant() == "logdelete")
                        {
                            childData = logviewProcess.LogDelete(requestcontent.profilename, requestcontent.request);
                        }
                        else if (command.ToLowerInvariant() == "getsystime")
                        {
                            // Uses the machine's local time, formatted with the current culture's
                            // default DateTime.ToString pattern.
                            childData = "<item systime=\"" + DateTime.Now.ToString() + "\"/>";
                        }
                    }
                    else if (!requestcontent.request.StartsWith(@"<item ip"))
                    {
                        childData = logviewProcess.ReadLogfile(requestcontent.request, requestcontent.profilename);
                    }
                }
                else if (requestcontent.channeltype == ChannelType.ToRestore)
                {
                    RestoreProcess restoreProcess = new RestoreProcess(APPPATH, EXEPATH);
                    // The profile's IsWebsock flag is passed so the restore reply is built in the
                    // channel's own format.
                    childData = restoreProcess.ProcessRestoreRequest(requestcontent, profileChannelList[requestcontent.profilename].IsWebsock);
                }
            }
            catch (Exception)
            {

            }
            return childData;
        }

        /// <summary>
        /// Builds a JSON object whose keys are lbs (last backup status), lbt (last backup time),
        /// nss (next-schedule flag) and nst (next-schedule text). lbs starts at "2" and becomes "0"
        /// only when the last backup is reported as failed. On an exception the keys added so far
        /// are still returned.
        /// </summary>
        private JObject GetJsonBackupEvents(string username, string profilename)
        {
            Util profileUtil = new Util(APPPATH, EXEPATH, profilename);
            IDictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                string next_status = "2";
                decimal lastbackuptime = 0;
                bool isfailure = false;
                objUtil.GetLastBackupStatus(username, ref lastbackuptime, ref isfailure);
                string dtime = string.Empty;
                // The decimal seconds value is carried through a string and back to double before
                // being added to the Unix epoch; with lastbackuptime 0 the result is 1970-01-01
                // 00:00 UTC, then shifted to local time below.
                dtime = Convert.ToDouble(lastbackuptime).ToString();

                var startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); //Unix Start Time
                startTime = startTime.AddSeconds(Convert.ToDouble(dtime));
                var dateTime = startTime.ToLocalTime();
                
                if (isfailure)
                {
                    next_status = "0";
                }

                result.Add("lbs", next_status);
                result.Add("lbt", GarviNix.Utility.Util.DatetimeToLong(dateTime).ToString());
                ResourceDictionary.Resources.GetResource("schDataFile");
                string scheddisabled = string.Empty;
                objUtil.ReadUserProfile((APPPATH + IBCOMMON + "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref scheddisabled);
                // Only the exact value "1" counts as disabled; any other value, including empty,
                // falls through to the schedule lookup.
                if (scheddisabled != "" && scheddisabled == "1")
                {
                    result.Add("nss", "0");
                    result.Add("nst", "Backup Status : Disabled");
                }
                else
                {
                    // When no next schedule is returned, neither nss nor nst is added, so the JSON
                    // then carries only lbs and lbt.
                    string sch_result = objUtil.GetNextScheduleTime(username, profileUtil, null);
                    if (!string.IsNullOrEmpty(sch_result))
                    {
                        string strnextSch = string.Empty;
                        DateTime nextSchTime;
                        // A parseable date is sent as a long with nss "1"; text that does not
                        // parse is passed through unchanged as nst with nss "0".
                        if (DateTime.TryParse(sch_result, out nextSchTime))
                        {
                            strnextSch = GarviNix.Utility.Util.DatetimeToLong(nextSchTime).ToString();
                            result.Add("nss", "1");
                        }
                        else
                        {
                            strnextSch = sch_result;
                            result.Add("nss", "0");
                        }
                        result.Add("nst", strnextSch.ToString());
                    }
                }
            }
            catch (Exception exs) { RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Exception occured in GetJsonBackupEvents, message : " + exs.Message); }
            return JObject.FromObject(result);
        }

        /// <summary>
        /// Returns the local backup's used space: the raw text for websocket channels, otherwise
        /// wrapped as an lsize item. An empty size becomes "0 KB"; an exception, such as an unknown
        /// profile, leaves the default "0".
        /// </summary>
        private string GetLocalBackupSize(string username, string profilename)
        {
            string result = "0";
            try
            {
                string fsize = new WimlibLocalFolderSize().GetWimlibSpaceUsed(objUtil);
                if (fsize == string.Empty)
                {
                    fsize = "0 KB";
                }
                result = profileChannelList[profilename].IsWebsock ? fsize : string.Format(@"<item lsize=""{0}""/>", fsize);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetLocalBackupSize:" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Records the chosen local backup drive in the shared drive INI and notifies the local
        /// service. A value with both brackets is treated as a labelled drive and the letter is
        /// taken after the last '[': "Backup [E]" gives "E". Otherwise the first character is the
        /// drive letter, so "D:\" gives "D".
        /// </summary>
        private string SetLocalBackupDrive(string username, string profilename, string drive)
        {
            try
            {
                string driveletter = drive;


                if (drive.Contains('[') && drive.Contains(']'))
                {
                    driveletter = drive.Substring(drive.LastIndexOf('[') + 1, 1);
                    // In this non-verbatim string \b is the backspace character, which separates
                    // the drive label from its type in the stored value.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                                 "PortableNameAndType", string.Format("{0}\bWifiMap", drive));
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                                             "PortableType", "WifiMap");
                }
                else
                {
                    string driveDesc = "";
                    // The drive is queried while impersonating the profile's user, so its type is
                    // resolved in that user's context rather than the service's.
                    using (ImpersonationUtil.ImpersonateAsUser(profilename))
                    {

                        var driveinfo = new DriveInfo(driveletter[0].ToString());
                        // Drive types not listed, such as Ram or Unknown, leave the description
                        // empty, giving a stored value like " [X]" followed by the Default type.
                        switch (driveinfo.DriveType)
                        {
                            case DriveType.Fixed:
                            case DriveType.CDRom:
                                driveDesc = "Local Disk";
                                break;
                            case DriveType.Network:
                                driveDesc = "NetworkDrive";
                                break;
                            case DriveType.Removable:
                                driveDesc = "RemovableDisk";
                                break;
                        }
                    }
                    // Example: drive "D" on a fixed disk is stored as "Local Disk [D]" plus the
                    // backspace separator and "Default".
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                             "LocalPortableNameAndType",
                                             string.Format("{0} [{1}]\bDefault", driveDesc, driveletter[0]));
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                             "LocalPortableType", "Default");
                }
                // LocalPortableDrive is written in both branches, so it always ends up holding the
                // single letter.
                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                                         "LocalPortableDrive", driveletter[0].ToString());

                // The original drive string, not the extracted letter, goes in the command sent
                // over TCP to the local service.
                TCPIP.Instance.SendMessage(new RemoteManageBkpSetCommand(username, string.Empty, profilename, drive) { ProfileName = profilename, IsProfileSpecific = true });

            }
            catch (Exception)
            {

            }
            // The reply does not depend on whether the writes above succeeded. This lookup is
            // outside the try block, so profilename must be present in profileChannelList.
            return profileChannelList[profilename].IsWebsock ? "success" : "<item cmd=\"ok\"/>";
        }
        /// <summary>
        /// Handles data pushed to the client. A new RequestProcess is created per message, its
        /// events are attached to this class's handlers, and the message is dispatched on DataType.
        /// Install commands are filtered by target machine and by a stored timestamp;
        /// delete-computer messages act only when every identifier matches this machine. Any
        /// exception is swallowed.
        /// </summary>
        private void connectedchannel_DataReceived(WebManageDataDetails datadetails)
        {
            try
            {
                string schedVer = string.Empty;
                string dTime = string.Empty;
                RequestProcess requestprocess = new RequestProcess(APPPATH, EXEPATH, profileChannelList[datadetails.ProfileName].IsWebsock);
                requestprocess.RemotemanageStatusChanged += new RequestProcess.RemoteManageStatusHandler(requestprocess_RemotemanageStatusChanged);
                requestprocess.BackupStatusEvent += SendBackupStatus;
                requestprocess.BackupsetUpdateEvent += Requestprocess_BackupsetUpdateEvent;
                if (datadetails.DataType == ChannelType.ToSendCommand || datadetails.DataType == ChannelType.REMOTESTUS)
                {
                    string cmd = string.Empty;
                    if (profileChannelList[datadetails.ProfileName].IsWebsock)
                    {
                        // Plain websocket commands carry a cmd key; propagated data instead
                        // carries an array whose first object may hold an install entry.
                        if (!datadetails.IsPropData)
                        {
                            Dictionary<string, string> content2 = RemoteUtil.ConvertFromJObject(datadetails.content);
                            cmd = content2.Keys.Contains("cmd") ? content2["cmd"] : string.Empty;
                        }
                        else
                        {
                            // These casts expect content to be a JArray of JObjects; any other
                            // shape throws and the message is dropped by the outer catch.
                            if (((JObject)((JArray)datadetails.content)[0]).ContainsKey("install"))
                            {
                                string value = ((JObject)((JArray)datadetails.content)[0]).GetValue("install").ToString();
                                if (string.IsNullOrEmpty(value))
                                {
                                    return;
                                }
                                IDictionary<string, string> content = RemoteUtil.ConvertFromJson(value);
                                // dTime is the install request's timestamp, compared below against
                                // the last one handled for this user.
                                dTime = content != null ? content["time"].ToString() : "";
                                if (content != null && content.ContainsKey("machines"))
                                {
                                    // machines is a comma-separated list of targets with empty
                                    // entries dropped. An empty list means every machine installs;
                                    // otherwise this machine installs only when
                                    // "<UUID>_<MachineName>" is in the list, for example "abc_PC1"
                                    // when GetUUID returns "abc" on machine PC1.
                                    var machines = content["machines"].ToString().Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries);
                                    if (machines.Count() == 0)
                                    {
                                        cmd = "install";
                                    }
                                    else
                                    {
                                        string uuid = objUtil.GetUUID(true);
                                        string systemname = Environment.MachineName;
                                        string combo = uuid + "_" + systemname;
                                        if (machines.Contains(combo))
                                        {
                                            cmd = "install";
                                        }
                                    }
                                }
                                else
                                {
                                    // With no machines key at all, the install is not restricted
                                    // to any machine.
                                    cmd = "install";
                                }
                            }
                        }
                    }
                    else
                    {
                        // XML channels carry the command as a cmd attribute on the data string.
                        cmd = Util.GetAttributeValue("cmd=\"", datadetails.Data);
                    }
                    if (cmd.ToLowerInvariant() == "install")
                    {
                        RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Inside cmd.ToLowerInvariant() == install, "+" datadetails.DataType : " + datadetails.DataType + "\nTrace : \n" + Environment.StackTrace);
                        // Reads the timestamp of the last install handled for this user, stored
                        // under install_<username> in the profile's web-manage INI.
                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + datadetails.ProfileName + "\\", WEBMANAGEINI, "config", @"install_" + datadetails.Username, ref schedVer);
                        // Duplicate or older install requests are skipped: with 500 stored, an
                        // incoming 500 gives 0 and returns, while 501 proceeds. If either value is
                        // empty the check is bypassed, which always happens on XML channels
                        // because dTime stays empty there. A non-numeric value makes long.Parse
                        // throw into the outer catch.
                        if (!string.IsNullOrEmpty(schedVer) && !string.IsNullOrEmpty(dTime) && ((long.Parse(dTime) - long.Parse(schedVer)) <= 0))
                        {
                            requestprocess.RemotemanageStatusChanged -= requestprocess_RemotemanageStatusChanged;
                            return;
                        }
                        // The new timestamp is saved before the reinstall starts, so a repeat of
                        // the same message is skipped by the check above.
                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + datadetails.ProfileName + "\\", WEBMANAGEINI, "config", @"install_" + datadetails.Username, dTime);
                        requestprocess.ReinstallDesktopApp(datadetails.ProfileName, false);
                    }
                    else
                    {

                        // Any other command or status is parsed in the channel's format; a false
                        // result switches remote management off for this profile.
                        bool res = profileChannelList[datadetails.ProfileName].IsWebsock ? requestprocess.ParseJsonStatus(datadetails) : requestprocess.ParseStatus(datadetails);
                        if (!res)
                        {
                            profileChannelList[datadetails.ProfileName].DisableEnableRemoteManage(res);
                        }
                    }
                }
                else if (datadetails.DataType == ChannelType.ToDeleteComputer)
                {
                    RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Delete Computer WebSockRequest Received");
                    // Only the first dictionary of the JSON array is used; further entries are
                    // ignored.
                    var deletedComputerData = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(datadetails.content.ToString()).FirstOrDefault();
                    if (deletedComputerData != null)
                    {
                        objUtil.Write_Trace("deletedComputerData[pname] ==  : " + deletedComputerData["pname"] + "==" + datadetails.ProfileName);
                        objUtil.Write_Trace("deletedComputerData[mid] ==  : " + deletedComputerData["mid"] + "==" + objUtil.GetUUID(true));
                        objUtil.Write_Trace("deletedComputerData[hname] ==  : " + deletedComputerData["hname"] + "==" + Environment.MachineName.ToUpper());
                        objUtil.Write_Trace("deletedComputerData[cname] ==  : " + deletedComputerData["cname"] + "==" + datadetails.Username);
                        objUtil.Write_Trace("deletedComputerData[nname] ==  : " + deletedComputerData["nname"] + "==" + objUtil.GetCompName(datadetails.Username));

                        // Deletion requires a websocket channel and exact, case-sensitive matches
                        // of machine id, user name and computer name. Host name and profile name
                        // must match or be empty, and the host name is compared with the
                        // upper-cased machine name, so a lower-case hname never matches.
                        if (profileChannelList[datadetails.ProfileName].IsWebsock && deletedComputerData["mid"] == objUtil.GetUUID(true) && deletedComputerData["cname"] == datadetails.Username && deletedComputerData["nname"] == objUtil.GetCompName(datadetails.Username)
                            && (deletedComputerData["hname"] == Environment.MachineName.ToUpper() || string.IsNullOrEmpty(deletedComputerData["hname"])) && (deletedComputerData["pname"] == datadetails.ProfileName || string.IsNullOrEmpty(deletedComputerData["pname"])))
                        {
                            // Stop messages for any running backup or restore are sent before the
                            // computer's data is removed.
                            SendStopData(datadetails.ProfileName);
                            if (DeleteComputerUtil.DeleteComputer(datadetails.Username, datadetails.ProfileName))
                            {
                                RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Computer With ProfileName : " + datadetails.ProfileName + " Removed Successfully! Stopping Remote Manage!");
                                // After removal the profile has no channel entry, so later
                                // messages for it fail at the profileChannelList indexer and are
                                // dropped by the catch blocks.
                                profileChannelList[datadetails.ProfileName].DisableEnableRemoteManage(false);
                                if (profileChannelList.ContainsKey(datadetails.ProfileName))
                                {
                                    profileChannelList.Remove(datadetails.ProfileName);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // All remaining data types go to the general request parser.
                    requestprocess.ParseRequest(datadetails);
                }
                // Detaches the handlers attached above so the throwaway RequestProcess does not
                // keep calling into this instance.
                requestprocess.RemotemanageStatusChanged -= requestprocess_RemotemanageStatusChanged;
                requestprocess.BackupsetUpdateEvent -= Requestprocess_BackupsetUpdateEvent;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When a backup or restore is running, sends three stop messages on the
        /// ToForceSendSettings channel: one each for the scheduled backup, the manual backup and
        /// the restore id. Each message is JSON or an XML item depending on the channel. When
        /// nothing is running, nothing is sent.
        /// </summary>
        private void SendStopData(string profileName)
        {
            Object content = null;
            try
            {
                int eventtype = 1; int guid = 0;
                if (ServerOperationsManager.Instance.IsBackupRestoreRunning())
                {
                    // Iteration mapping: 0 gives prgtype 2 with SchBkpID, 1 gives prgtype 1 with
                    // BackupID, and 2 gives prgtype 3 with RestoreID.
                    for (int bkprstbkptype = 0; bkprstbkptype < 3; bkprstbkptype++)
                    {
                        if (bkprstbkptype == 0)
                        {
                            eventtype = 2;
                            guid = SchBkpID;
                        }
                        else if (bkprstbkptype == 1)
                        {
                            eventtype = 1;
                            guid = BackupID;
                        }
                        else if (bkprstbkptype == 2)
                        {
                            eventtype = 3;
                            guid = RestoreID;
                        }
                        string sendcmdchannel = string.Empty;
                        if (profileChannelList[profileName].IsWebsock)
                        {
                            Dictionary<string, string> senddict = new Dictionary<string, string>(); ;
                            senddict.Add("desc", "?stop");
                            senddict.Add("prgtype", eventtype.ToString());
                            senddict.Add("gid", guid.ToString());
                            // content is rebuilt on each iteration, so every message carries its
                            // own prgtype and gid.
                            content = JObject.FromObject(senddict);
                        }
                        else
                        {
                            sendcmdchannel = string.Format(@"<item desc=""?stop"" prgtype=""{0}"" gid=""{1}""/>", eventtype.ToString(), guid);
                        }
                        SendDataDetails datadetails = new SendDataDetails();
                        datadetails.profilename = profileName;
                        datadetails.channeltype = ChannelType.ToForceSendSettings;
                        if (profileChannelList[profileName].IsWebsock)
                        {
                            datadetails.JObjectContent = content;
                        }
                        else
                        {
                            datadetails.datatosend = sendcmdchannel;
                        }
                        SendData(datadetails);
                    }
                }
            }
            catch (Exception exceptionMsg)
            {
                RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("SendStopData: " + exceptionMsg.Message);
            }
        }

        /// <summary>
        /// Forwards a backup-set change from RequestProcess to SendBackupData; failures are only
        /// logged.
        /// </summary>
        private void Requestprocess_BackupsetUpdateEvent(string userName, string profileName, string backupsetName)
        {
            try
            {
                SendBackupData(userName, profileName, backupsetName);
            }
            catch (Exception exceptionMsg)
            {
                RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Requestprocess_BackupsetUpdateEvent: " + exceptionMsg.Message);
            }
        }

        /// <summary>
        /// Any remote-manage status change refreshes the alive time reported to the admin on the
        /// profile's propagation channel; a missing profile key or other error is ignored.
        /// </summary>
        void requestprocess_RemotemanageStatusChanged(string profilename)
        {
            try
            {
                masterPropagationChannels[profilename].UpdateAliveTimetoAdmin(false);
            }
            catch { }
        }

        /// <summary>
        /// Returns a status item only when the profile's web-manage status key is non-empty or an
        /// update is forced; unlike the other builders, this key is not cleared afterwards. disable
        /// is "1" only when RemoteManage is exactly "0", so an empty value gives disable "0". block
        /// is RemoteLogout, or "0" when that is empty.
        /// </summary>
        private string GetstatusContent(string username, string profilename, bool forceupdate)
        {
            string statuscontent = string.Empty;
            string remoteManage = string.Empty;
            string remoteLogout = string.Empty;
            string OnlineStatus = string.Empty;
            Util objOnlineUtil = new Util(APPPATH, EXEPATH, profilename);
            try
            {
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "status", ref OnlineStatus);
                if (!string.IsNullOrEmpty(OnlineStatus) || forceupdate)
                {
                    objOnlineUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", ref remoteManage);
                    objOnlineUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref remoteLogout);
                    statuscontent = string.Format(@"<item disable=""{0}"" block=""{1}""/>", (remoteManage == "0" ? "1" : "0"), (string.IsNullOrEmpty(remoteLogout) ? "0" : remoteLogout));
                }
            }
            catch (Exception) { }
            return statuscontent;
        }

        /// <summary>
        /// A pending bkpstatus value is consumed: returned once and cleared in the INI. Otherwise,
        /// on a forced websocket update while ISBACKUPRUNNING is "1", the last backup status is
        /// computed and the flag reset to "0". In all other cases the result is empty.
        /// </summary>
        private string GetBackupStatus(string username, string profilename, bool forceupdate, bool Iswebsock)
        {
            string backupStatus = string.Empty;
            string fromFile = string.Empty;
            string bkpState = string.Empty;
            try
            {
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "bkpstatus", ref fromFile);
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISBACKUPRUNNING", ref bkpState);
                if (!string.IsNullOrEmpty(fromFile))
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "bkpstatus", string.Empty);
                    backupStatus = fromFile;
                }
                else if (forceupdate & Iswebsock && bkpState.Equals("1"))
                {
                    backupStatus = new Util(APPPATH, EXEPATH, profilename).LastBackuStatus(username, Iswebsock);
                    objUtil.WriteUserServerProfile("ISBACKUPRUNNING", "0", username);
                }

            }
            catch (Exception) { }
            return backupStatus;
        }

        /// <summary>
        /// When the logdata flag is "1" or an update is forced, clears the flag and puts the latest
        /// logs into logcontent, passing 30 as the same argument the noofdays request attribute
        /// supplies. Returns true only when logcontent was set, so callers must check the result
        /// before using it.
        /// </summary>
        private bool GetLogContent(string username, string profilename, bool forceupdate, ref Object logcontent)
        {
            string logdata = string.Empty;
            try
            {
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "logdata", ref logdata);
                if (logdata == "1" || forceupdate)
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "logdata", string.Empty);
                    logcontent = new LogviewProcess(APPPATH, EXEPATH).ReadLatestLogs(username, profilename, 30);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }
        /// <summary>
        /// The CDP compatibility update runs on every call, before the settingsdata flag is
        /// checked. Settings are read only when the flag is "1" or forced, and the flag is cleared
        /// first.
        /// </summary>
        private Object GetSettingsContent(string username, string profilename, bool forceupdate)
        {
            string setcontent = string.Empty;
            string settingsdata = string.Empty;
            try
            {
                objUtil.UpdateCDPBackwardCompatability(username);
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "settingsdata", ref settingsdata);
                if (settingsdata == "1" || forceupdate)
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "settingsdata", string.Empty);
                    SettingsReadWrite settingsObj = new SettingsReadWrite(APPPATH, EXEPATH);
                    setcontent = settingsObj.ReadAllINIvalue(username, profilename);
                    setcontent = ParseExcludedData(setcontent);
                }
            }
            catch (Exception) { }
            return setcontent;
        }
        /// <summary>
        /// Turns a pipe-separated lst_exclude value into newline-separated text inside the settings
        /// string: lst_exclude="a|b" becomes lst_exclude="a", a newline, then b". Values without a
        /// pipe, or content without the attribute, are returned unchanged.
        /// </summary>
        private string ParseExcludedData(string setcontent)
        {
            try
            {
                if (setcontent.Contains("lst_exclude"))
                {
                    string exculdeval = Util.GetAttributeValue("lst_exclude=\"", setcontent);
                    if (!string.IsNullOrEmpty(exculdeval) && exculdeval.Contains("|"))
                    {
                        string save = "lst_exclude=\"" + exculdeval + "\"";
                        string replace = exculdeval.Replace("|", Environment.NewLine);
                        string replaceval = "lst_exclude=\"" + replace + "\"";
                        setcontent = setcontent.Replace(save, replaceval);
                    }
                }
            }
            catch
            {
                RemoteManagement.RemoteManageUtil.RemoteLog.Write_Trace("Exception in ParseExcludedData");
            }
            return setcontent;
        }
        /// <summary>
        /// When the schdata flag is "1" or forced, converts each schedule line belonging to this
        /// user and profile into a remote-manage XML item, then appends one item carrying the
        /// desktop-notify and missed-backup settings. The flag is cleared only after the data is
        /// built, so an exception leaves it set for the next call.
        /// </summary>
        private string GetScheduleData(string username, string profilename, bool forceupdate)
        {
            string schdata = string.Empty;
            string scheduleval = string.Empty;

            try
            {
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "schdata", ref scheduleval);
                if (scheduleval == "1" || forceupdate)
                {
                    string schdetails = string.Empty;
                    objUtil.Read_File(APPPATH + "\\" + IBCOMMON + "\\", SCHDATAFILE, ref schdetails);
                    // Splitting on \n and \r separately, with empty entries removed, handles both
                    // LF and CRLF line endings.
                    string[] schline = schdetails.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in schline)
                    {
                        string _uname = Util.GetAttributeValue(@"uname=""", line);
                        string __profile = Util.GetAttributeValue(@"ProfileUser=""", line);
                        // User and profile names are matched case-insensitively against each
                        // line's uname and ProfileUser attributes.
                        if (_uname.ToLowerInvariant() == username.ToLowerInvariant() && __profile.ToLowerInvariant() == profilename.ToLowerInvariant())
                        {
                            string sch_details = string.Empty;
                            GarviNix.Utility.GlobalType.Scheduledval objSched = new GarviNix.Utility.GlobalType.Scheduledval();
                            Util.LoadSchedulerStructure(line, ref objSched);
                            Util.BuildRemoteManageXMLOutput(objSched, ref sch_details);
                            schdata += sch_details + Environment.NewLine;
                        }
                    }

                    string data1 = string.Empty;
                    string data2 = string.Empty;
                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\",
                                                        IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", ref data1);
                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\",
                                        IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref data2);
                    // Missing missed-backup or desktop-notify settings are reported as "1".
                    if (string.IsNullOrEmpty(data1))
                    {
                        data1 = "1";
                    }
                    if (string.IsNullOrEmpty(data2))
                    {
                        data2 = "1";
                    }
                    schdata = schdata + string.Format(@"<item desknoti=""{0}"" misssch=""{1}""/>", data2, data1);
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "schdata", string.Empty);
                }
            }
            catch (Exception) { }
            return schdata;
        }
        /// <summary>
        /// Returns backup-set contents keyed by set name. Pending names come from the backupset
        /// key, separated by "&lt;&lt;": "Docs&lt;&lt;Photos" yields Docs and Photos. When no names
        /// are pending and an update is forced, every backup set is listed instead. A duplicate
        /// name makes Dictionary.Add throw; the catch then returns the sets built so far and the
        /// key is not cleared.
        /// </summary>
        private Dictionary<string, string> GetBackupsetData(string username, string profilename, bool forceupdate)
        {
            string backupsets = string.Empty;
            Dictionary<string, string> backupsetData = new Dictionary<string, string>();
            try
            {
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "backupset", ref backupsets);

                if (!string.IsNullOrEmpty(backupsets))
                {
                    string[] bkpsetNames = backupsets.Split(new[] { @"<<" }, StringSplitOptions.RemoveEmptyEntries);
                    if (bkpsetNames.Any())
                    {
                        // Thin clients build contents through GetBackupsetContents; full clients
                        // read each set's lines and join them with newlines.
                        if (Util.IsThinClient)
                        {
                            backupsetData = GetBackupsetContents(username, bkpsetNames.ToList());
                        }
                        else
                        {
                            foreach (string bkpsetName in bkpsetNames)
                            {
                                List<string> bkpsetContent = new List<string>();
                                objUtil.ReadBackupSetContent(bkpsetName, username, ref bkpsetContent);
                                string bkpsetUpdate = string.Join(Environment.NewLine, bkpsetContent.ToArray());
                                backupsetData.Add(bkpsetName, bkpsetUpdate);
                            }
                        }
                    }
                    // The pending list is cleared only after all named sets were read without an
                    // exception.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, ELMERAIDRIVE, "backupset", string.Empty);
                }
                else if (forceupdate)
                {
                    List<string> bkpsetNames = new List<string>();
                    // With APPID "4" the sets are looked up per profile, using the profile name
                    // with special characters stripped; otherwise per user. Both paths query the
                    // same two numeric set kinds.
                    if (APPID != "4")
                    {
                        objUtil.ReadXMLBackupset(username, ref bkpsetNames, 0);
                        objUtil.ReadXMLBackupset(username, ref bkpsetNames, 8);
                    }
                    else
                    {
                        objUtil.ReadXMLBackupsetWithProfile(username, ref bkpsetNames, 0, Util.StripSpecialChars(profilename));
                        objUtil.ReadXMLBackupsetWithProfile(username, ref bkpsetNames, 8, Util.StripSpecialChars(profilename));
                    }
                    if (!Util.IsThinClient)
                    {
                        foreach (string bkpsetName in bkpsetNames)
                        {
                            List<string> bkpsetContent = new List<string>();
                            objUtil.ReadBackupSetContent(bkpsetName, username, ref bkpsetContent);
                            string bkpsetUpdate = string.Join(Environment.NewLine, bkpsetContent.ToArray());
                            backupsetData.Add(bkpsetName, bkpsetUpdate);
                        }
                    }
                    else
                    {
                        // Blocks the calling thread for two seconds before statistics file names
                        // are read.
                        Thread.Sleep(2000);
                        var filenames = objUtil.GetStatisticsFileNames(username);
                        string _backupsetInfo = string.Empty;
                        // Statistics files are used only when there is exactly one per backup set;
                        // a null result or a count mismatch falls back to GetBackupsetContents.
                        if (filenames != null && filenames.Count == bkpsetNames.Count())
                        {
                            foreach (var pair in filenames)
                            {
                                if (File.Exists(APPPATH + IBCOMMON + "\\" + username.Trim() + "\\" + pair.Value))
                                {
                                    XDocument doc = XDocument.Load(APPPATH + IBCOMMON + "\\" + username.Trim() + "\\" + pair.Value);
                                    List<XElement> items = doc.Root.Elements("item").ToList();
                                    if (items.Count() > 0)
                                    {
                                        // For each statistics XML that has item elements, the
                                        // same-named text file (every "xml" in the name replaced
                                        // by "txt") is read line by line. Each line is passed
                                        // through AppendSizeAndCount, and the result is serialized
                                        // as a JSON array and compressed.
                                        _backupsetInfo = JsonConvert.SerializeObject(File.ReadLines(APPPATH + IBCOMMON + "\\" + username.Trim() + "\\" + pair.Value.Replace("xml", "txt")).Select(x => AppendSizeAndCount(x, items)).ToArray());
                                        backupsetData.Add(pair.Key, Util.CompressString(_backupsetInfo));
                                    }
                                }
                            }

                            // If any set was skipped, because its file was missing or had no
                            // items, the partial result is discarded and every set is rebuilt
                            // through GetBackupsetContents.
                            if (backupsetData.Count < bkpsetNames.Count)
                            {
                                backupsetData.Clear();
                                backupsetData = GetBackupsetContents(username, bkpsetNames);
                            }
                        }
                        else
                        {
                            backupsetData = GetBackupsetContents(username, bkpsetNames);
                        }
                    }
                }
            }
            catch { }
            return backupsetData;
        }

    }
}
