/*
 * Applies remote-management requests from a web console to the local backup client: schedules,
 * settings, backup sets and their names, archive cleanup, locks, status switches, backup starts
 * and adoption logouts. ParseRequest routes a request by channel and, for most channels, by socket
 * mode to an attribute-text parser or a JSON parser. The parsers write INI files, backup set XML,
 * the schedule store or the lock file through Util, notify connected clients over TCP, and queue
 * file enumeration where a selection changes. The propagation entry points fan one account's data
 * out to that account's signed-in profiles, skipping items whose stored id or time shows they were
 * already applied. The master-channel path does the same with its own marker file and without lock
 * checks, and it can also patch the lock string and start a remote reinstall. Most errors are
 * caught and logged inside the parsers, so one failed request does not stop the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using GarviNix;
using GarviNix.Utility;
using GarviNix.TCP;
using GarviNix.Scheduler;
using BrimeRel.RemoteManage;
using GarviNix.Impersonation;
using Microsoft.Win32;
using GarviNix.AppResource;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RemoteManagement.RemoteManageUtil;
using GarviNix.MFTEnumeration;
using GarviNix.Utility.CDP;
using static GarviNix.Utility.GlobalType;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The fields below are set once in the constructor and then only read, and each parser builds
    /// its own working objects per call. The three events pass work to subscribers, which decide
    /// what happens after a status change, a backup start or a backup set change.
    /// </summary>
    class RequestProcess
    {
        /// <summary>
        /// Helper not bound to any profile, used for INI, XML, trace and file access. ParseStatus,
        /// ParseJsonStatus and both propagation fan-outs declare a profile-bound Util local of the
        /// same name, which hides this field inside those methods.
        /// </summary>
        Util objUtil;
        public delegate void RemoteManageStatusHandler(string  profilename);
        /// <summary>
        /// Raised with the profile name after a disable or block value has been written to the
        /// user's server INI. It fires once per value present, so a request that carries both
        /// disable and block raises it twice.
        /// </summary>
        public event RemoteManageStatusHandler RemotemanageStatusChanged;

        public delegate void BackupStatusHandler(WebManageDataDetails data);
        /// <summary>
        /// Raised with the whole request right before BackupProcess.StartBackup in both progress
        /// parsers. In the JSON path, Data has already been replaced by the backup set name by the
        /// time subscribers see it.
        /// </summary>
        public event BackupStatusHandler BackupStatusEvent;

        public delegate void BackupsetUpdateHandlerforNonDedup(string userName, string profileName, string backupsetName);

        /// <summary>
        /// Raised with user, profile and set name when a set changed and this class queued no
        /// enumeration for it. In ParseBkpsetData that is for users who are neither thin clients
        /// nor dedup server users. In UpdateBackupSetFilesAndEnumerate it is for any set that is
        /// not on a thin client and is not a dedup user's default set.
        /// </summary>
        public event BackupsetUpdateHandlerforNonDedup BackupsetUpdateEvent;

        /// <summary>
        /// APPPATH is the root that every INI, lock-file and backup set path here is built on, by
        /// plain string joining. EXEPATH is handed to helper objects, and for app id "1" it becomes
        /// the installer's /DIR target.
        /// </summary>
        string APPPATH = string.Empty, EXEPATH = string.Empty;

        /// <summary>
        /// Read from the resource dictionary: two INI file names, the name passed as the third
        /// argument of most INI reads and writes, the common folder name, and the app id that
        /// changes backup set tracking and installer switches. The JSON time stamps pass the
        /// literals "settings", "config", "scheduler" or "backupset" in that third position
        /// instead.
        /// </summary>
        string IBWINSERVERINI = string.Empty, IBWINIDRIVEINI = string.Empty, ELMERAIDRIVE = string.Empty, IBCOMMON = string.Empty, APPID = string.Empty;
       
        /// <summary>
        /// Fixed for the life of the instance. When true, most channels are parsed from the JSON in
        /// requestdetails.content, and when false, from the attribute text in requestdetails.Data.
        /// The settings, scheduler and archive cleanup handlers also check it themselves.
        /// </summary>
        bool IsWebSock;
        /// <summary>
        /// Property names of the three lists inside the JSON exclude value. Here they are used only
        /// by the adoption merge in ParseSettingsData, to read the default list and to write all
        /// three lists.
        /// </summary>
        static string DEFAULTEXCLUDEITEMSKEY = "DefaultExcludedItems";
        static string USEREXCLUDEITEMSKEY = "UserExcludedItems";
        static string PROPAGATEDEXCLUDEITEMSKEY = "PropagatedExcludedItems";
        #region Constants

        /// <summary>
        /// Per-profile INI for markers of console data: propagation ids, JSON time stamps, and the
        /// schdata, settingsdata and backupset entries.
        /// </summary>
        const string WEBMANAGEINI = "remotemanage.ini";

        /// <summary>
        /// Per-profile INI where the master channel keeps the same kind of markers. Because the
        /// file is separate, an id recorded on one channel does not stop the same id from being
        /// applied on the other.
        /// </summary>
        const string MASTERPROPINI = "mprop.ini";

        /// <summary>
        /// The default set of a profile is this prefix followed by the profile name. Enumeration
        /// and verification requests in this class build the name the same way.
        /// </summary>
        const string DEFAULTBKPSET = "Default BackupSet_";

        #endregion

        #region Public Functions

        /// <summary>
        /// Only stores the arguments and reads the resource names. No INI file is opened until a
        /// request arrives.
        /// </summary>
        public RequestProcess(string apppath, string exepath, bool iswebsock)
        {
            APPPATH = apppath;

            EXEPATH = exepath;

            // This Util has no profile. Methods that need profile context create their own.
            objUtil = new Util(apppath, exepath);

            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");

            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");

            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            APPID = ResourceDictionary.Resources.GetResource("Id");

            IsWebSock = iswebsock;
        }

        /// <summary>
        /// Routes one console request by channel type. The socket mode (JSON or attribute text)
        /// decides which parser handles most channels. Exceptions are swallowed here, so this
        /// always returns true.
        /// </summary>
        public bool ParseRequest(WebManageDataDetails requestdetails)
        {
            try
            {
                // Each case hands off to a handler and breaks. The handlers catch their own
                // errors, so the outer catch mostly covers failures in building the case
                // arguments, such as the JArray cast for lock data.
                switch (requestdetails.DataType)
                {
                    case ChannelType.SCHEDULER:
                        // The whole request is passed on. The scheduler router reads Username,
                        // ProfileName, Data, content and IsPropData from it.
                        ParseSchedulerData(requestdetails);
                        break;

                    case ChannelType.BACKUPSET:
                        if (IsWebSock)
                        {
                            ParseJsonBkpsetData(requestdetails);
                        }
                        else
                        {
                            ParseBkpsetData(requestdetails);
                        }
                        break;

                    // One handler serves both socket modes, and it branches on IsWebSock
                    // internally.
                    case ChannelType.SETTINGS:
                        ParseSettingsData(requestdetails);
                        break;

                    // Both channels reach the same parsers. The JSON parser acts only when
                    // DataType is BKP_PROGRESS, so a REMOTEREMOTE request in socket mode is
                    // converted and then dropped.
                    case ChannelType.REMOTEREMOTE:
                    case ChannelType.BKP_PROGRESS:
                        if (IsWebSock)
                        {
                            ParseJsonProgress(requestdetails);
                        }
                        else
                        {
                            ParseProgress(requestdetails);
                        }
                        break;

                    // The status parsers return false when remote management was disabled, but
                    // this dispatcher ignores that result.
                    case ChannelType.REMOTESTUS:
                        if (IsWebSock)
                        {
                            ParseJsonStatus(requestdetails);
                        }
                        else
                        {
                            ParseStatus(requestdetails);
                        }
                        break;

                    // Adds or removes one named file-type backup set for the request's profile.
                    case ChannelType.BKPSETNAMES:
                        if (IsWebSock)
                        {
                            ParseJsonBackupsetNames(requestdetails);
                        }
                        else
                        {
                            ParseBackupsetNames(requestdetails);
                        }
                        break;
                    // The text branch hands over the raw attribute text. The JSON branch hands
                    // over content and IsPropData. When IsPropData is true, content must be a
                    // JArray whose first object holds the per-key times.
                    case ChannelType.ARCHIVECLEANUP:
                        if (IsWebSock)
                        {
                            ParseJsonArchivecleanup(requestdetails.Username, requestdetails.ProfileName, requestdetails.content,requestdetails.IsPropData);
                        }
                        else
                        {
                            Parsearchivecleanup(requestdetails.Username, requestdetails.ProfileName, requestdetails.Data);
                        }
                        break;
                    // This is the only channel handled off the calling thread, so ParseRequest
                    // returns before any adoption logout message is sent.
                    case ChannelType.ADOPTIONACCEPT:
                        // Adoption runs on a thread pool task so the request dispatcher is not
                        // blocked. Its exceptions are handled inside ParseAdoptionData.
                        Task.Factory.StartNew(() =>{ ParseAdoptionData(requestdetails); });
                        break;
                    // Lock data is per user. The profile name is used only for the time marker and
                    // to address the notification.
                    case ChannelType.REMOTELOCK:
                        // Lock data is always read as JSON, whatever the socket mode, and the
                        // content must be a JArray.
                        ParseJsonLockData(requestdetails.Username, requestdetails.ProfileName, (JArray)requestdetails.content);
                        break;

                    #region WIN-RESTORE

                    case ChannelType.WINRESTORE:

                        break;

                    case ChannelType.WINRESTORERECOVERY:

                        break;

                    #endregion

                    case ChannelType.INSTALLAGENT:

                        break;

                    case ChannelType.GETWINRECALL:

                        break;

                    case ChannelType.REMOTECLIENTS:

                        break;
                }

            }

            catch (Exception ex)
            {
            }

            return true;

        }

        #endregion

        #region Settings

        /// <summary>
        /// Writes console settings for one user and profile, then tells clients and starts
        /// follow-up work. In socket mode, propagated data is first filtered by per-key time, and
        /// adoption data has its exclude lists merged. In text mode the attribute text is written
        /// as received. After the write, an exclude or CPU-option change queues enumeration of the
        /// default set, a changed verify_bkset starts selection verification, verify_now "1"
        /// re-enumerates file sets, and a throttle change pushes the new CPU value.
        /// </summary>
        void ParseSettingsData(WebManageDataDetails requestdetails)
        {
            try
            {
                string oldproxyport = string.Empty;
                SettingsReadWrite objsettings = new SettingsReadWrite(APPPATH, EXEPATH);
                string verifynow = string.Empty;
                bool excludeitemschanged = false;
                string bkpsetname = string.Empty;
                // Set in either branch when a throttle value arrives, and read once at the end to
                // push the new value to clients.
                bool cputhrottlechanged = false;
                if (IsWebSock)
                {
                    // Only the socket branch reads this old value. In text mode oldproxyport stays
                    // empty, so any non-empty verify_bkset differs from it and starts
                    // verification.
                    objUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "VerifySelectionDuration", ref oldproxyport);
                    // Assigned in both branches below. The propagated branch returns early instead
                    // when nothing is newer than what is stored.
                    Dictionary<string, string> data;
                    // Direct data converts straight into a dictionary. Propagated data is an array
                    // whose first object maps each setting name to JSON text that carries its own
                    // time and value.
                    if (!requestdetails.IsPropData)
                    {
                        // No time check applies to direct console data, so it overwrites stored
                        // values whatever their age.
                        data = RemoteUtil.ConvertSettingsDataFromJson(requestdetails.content);
                    }
                    else
                    {
                        // Gathers only the accepted settings with their bare values, so the
                        // dictionary built from it has the same shape as direct data.
                        JObject newdetails = new JObject();
                        // "systime" and empty values are dropped before the per-key time check, so
                        // only real setting entries, each a JSON object with "time" and "value",
                        // are compared.
                        foreach (KeyValuePair<string, JToken> item in new JObject((((JArray)requestdetails.content)[0] as JObject).Properties().Where(iterator => iterator.Name != "systime" && iterator.Value != null && !string.IsNullOrEmpty(iterator.Value.ToString()))))
                        {
                            // The per-item try keeps one bad entry from dropping the others. A
                            // value that is not JSON, or that has no "time", skips only that key.
                            try
                            {
                                // Each property's value is itself JSON text, so it is parsed again
                                // to reach its "time" and "value".
                                JObject obj = JObject.Parse(item.Value.ToString());
                                string strtime = string.Empty;
                                // The time key is the setting name, "_" and the user name, stored
                                // in the profile folder's remotemanage.ini under "settings". Two
                                // users of one profile therefore keep separate times for the same
                                // setting.
                                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.ProfileName + "\\", WEBMANAGEINI, "settings", item.Key + "_" + requestdetails.Username, ref strtime);
                                // This is last-writer-wins per setting. A propagated value applies
                                // only when its "time" is strictly newer than the time stored for
                                // this key and user. A missing stored time always accepts. For
                                // example, stored 100 with incoming 100 is skipped, and incoming
                                // 101 is applied.
                                if ((string.IsNullOrEmpty(strtime) || (long.Parse(obj["time"].ToString()) - long.Parse(strtime)) > 0))
                                {
                                    // Only the "value" token goes on to the INI write. The time is
                                    // kept in remotemanage.ini.
                                    newdetails.Add(item.Key, obj["value"]);
                                    // The stored time is advanced only for values that were
                                    // accepted, so a replay of older data is ignored later.
                                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.ProfileName + "\\", WEBMANAGEINI, "settings", item.Key + "_" + requestdetails.Username, obj["time"].ToString());
                                }

                            }
                            catch (Exception e)
                            {

                            }
                        }
                        // When every propagated value is stale, nothing is written and no client
                        // notification or enumeration is triggered.
                        if (newdetails.Count <= 0) return;
                        // Converts the accepted subset into the dictionary shape the direct branch
                        // produces, so the code below treats both sources alike.
                        data = RemoteUtil.ConvertFromJObject(newdetails);
                    }
                    
                    // Adoption data keeps its excludes as separate full-path and part-path lists,
                    // which are reshaped here into the single lst_exclude value.
                    if (requestdetails.IsAdoptionData)
                    {
                        // Only adoption requests that carry a lst_exclude key are considered for
                        // the merge.
                        if (data.ContainsKey("lst_exclude"))
                        {
                            // Adoption merging runs only when the incoming lst_exclude is empty.
                            // The old full-path and part-path lists are then merged into the new
                            // JSON exclude format.
                            if (string.IsNullOrEmpty(data["lst_exclude"]))
                            {
                                // A failure anywhere in the merge is logged, and the INI write
                                // below still runs with data as it was before the merge.
                                try
                                {
                                    // Maps each of the three list keys to its paths, and is
                                    // serialized below into the new lst_exclude value.
                                    Dictionary<string, List<string>> exclDataAsJSON = new Dictionary<string, List<string>>();
                                    string lstData = string.Empty;
                                    objUtil.Write_Trace("Adopting machine from OldUI to NEwUI");
                                    objUtil.Write_Trace("Old FullPathExclude Data:" + data["lst_fullexclude"].ToString());
                                    objUtil.Write_Trace("Old PartPathExclude Data:" + data["lst_partexclude"].ToString());
                                    //default data
                                    HashSet<string> defaultPaths =objUtil.ReadExcludeItems()[DEFAULTEXCLUDEITEMSKEY];

                                    //Old data from new UI
                                    HashSet<string> oldNewUiPaths= new HashSet<string>(data["lst_fullexclude"].Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                                        .Where(x=>x.EndsWith("1")).Select(x => new string(x.Take(x.Length-1).ToArray())).ToList());

                                    // Each legacy part-path line ends in a one-character flag.
                                    // Only lines ending in "1" are kept, with the flag and
                                    // trailing backslashes removed, so C:\Temp\1 becomes C:\Temp.
                                    // The full-path list above is filtered the same way but keeps
                                    // its trailing backslashes.
                                    List<string> oldOldUiPaths = new HashSet<string>(data["lst_partexclude"].Split(Environment.NewLine.ToCharArray(),StringSplitOptions.RemoveEmptyEntries)
                                        .Where(x=>x.EndsWith("1")).Select(x => new string(x.Take(x.Length-1).ToArray()).TrimEnd(new char[] { '\\' })).ToList()
                                        .Select(x=> 
                                                {
                                                    // Each entry stays as it is unless it matches one of
                                                    // the three legacy spellings, which are compared
                                                    // case-insensitively.
                                                    string y = x;
                                                    // Three legacy part-path forms are rewritten to the
                                                    // spelling the default exclude list uses, so the
                                                    // intersection with the defaults below can match
                                                    // them.
                                                    if (x.ToLowerInvariant() == "idrivelocal")
                                                    {
                                                        // The bare folder name is wrapped in a backslash on
                                                        // each side, keeping the casing it arrived with.
                                                        y = "\\" + x + "\\";
                                                    }
                                                    else if (x.ToLowerInvariant() == "~*.tmp")
                                                    {
                                                        // The leading "~" is dropped, leaving the plain
                                                        // wildcard pattern.
                                                        y = "*.tmp";
                                                    }
                                                    else if (x.ToLowerInvariant() == "c:\\users\\*\\appdata")
                                                    {
                                                        // The trimming above removed this path's trailing
                                                        // backslash, and it is restored here for this one
                                                        // path.
                                                        y = x + "\\";
                                                    }
                                                    return y;
                                                }

                                                    ))
                                                .ToList();

                                    //merge both old data
                                    var userExcludeItems = oldNewUiPaths.Union(oldOldUiPaths).ToList<string>();

                                    //intersection of Default and old new UI data
                                    List<string> defaultExcludeItems = userExcludeItems.Intersect(defaultPaths,new HashsetStringComparer()).ToList();

                                    //only user data
                                    List<string> usrExcludeItems = userExcludeItems.Except(defaultExcludeItems,new HashsetStringComparer()).ToList();

                                    // Only old entries that also appear in the default list go
                                    // under the default key. A default that the old lists did not
                                    // contain is left out of this list.
                                    exclDataAsJSON.Add(DEFAULTEXCLUDEITEMSKEY, defaultExcludeItems);

                                    // Adoption brings nothing from propagation, so this list
                                    // starts empty.
                                    exclDataAsJSON.Add(PROPAGATEDEXCLUDEITEMSKEY, new List<string>());

                                    // Every old entry that is not a default is kept as a user
                                    // exclude.
                                    exclDataAsJSON.Add(USEREXCLUDEITEMSKEY, usrExcludeItems);

                                    if (exclDataAsJSON != null)
                                    {
                                        // The result is one JSON object whose property names are
                                        // the three list keys.
                                        lstData = JsonConvert.SerializeObject(exclDataAsJSON);
                                        // After JSON serialization, & and ' are escaped as XML
                                        // entities because the result is written out through the
                                        // INI/XML settings path.
                                        lstData = lstData.Replace("&", "&amp;");
                                        lstData = lstData.Replace("'", "&apos;");
                                    }

                                    objUtil.Write_Trace("Merged lst_Exclude Data:" + lstData.ToString());
                                    // Replaces the empty incoming value, so the INI write stores
                                    // the merged form.
                                    data["lst_exclude"] = lstData.ToString();
                                    objUtil.Write_Trace("Added merged value under lst_Exclude");
                                    // The old keys are removed so that only the merged lst_exclude
                                    // is written.
                                    data.Remove("lst_fullexclude");
                                    data.Remove("lst_partexclude");
                                    objUtil.Write_Trace("Removed the old keys");
                                }
                                catch (Exception ex)
                                {
                                    // On failure, the empty lst_exclude and both old keys stay in
                                    // data and are passed to WriteJsontoINI as received.
                                    objUtil.Write_Trace("Error occured in adoption parsing : " + ex.Message);
                                }
                            }
                        }
                    }   
                    // The IsPropData flag is passed for two separate parameters.
                    objsettings.WriteJsontoINI(data, requestdetails.Username, requestdetails.ProfileName, requestdetails.IsPropData, requestdetails.IsPropData, requestdetails.IsAdoptionData);
                    // The users info is refreshed both on the TCP side and in the dedup utility
                    // before clients are told the settings changed.
                    TCPIP.Instance.SendMessage(new UpdateUsersInfoCommand());
                    UtilDedup.Instance.UpdateUsersInfo();
                    // Both follow-up values are read from the data that was just written. A null
                    // value becomes empty, which turns that follow-up off.
                    if (data.ContainsKey("verify_now"))
                    {
                        verifynow = data["verify_now"] != null ? data["verify_now"].ToString() : string.Empty;
                    }
                    if (data.ContainsKey("verify_bkset"))
                    {
                        bkpsetname = data["verify_bkset"] != null ? data["verify_bkset"].ToString() : string.Empty;
                    }
                    // A change to the exclude list or to chk_optcpu invalidates the current file
                    // selection, so the default backup set is enumerated again.
                    excludeitemschanged = data.ContainsKey("lst_exclude") || data.ContainsKey("lst_partexclude") || data.ContainsKey("chk_optcpu");
                    // In socket mode an empty slider value does not count as a throttle change.
                    // Text mode counts the key as soon as it appears in the text.
                    if(data.ContainsKey("slide_cputhrottle")&& !string.IsNullOrEmpty(data["slide_cputhrottle"]))
                    {
                        cputhrottlechanged = true;
                    }
                }
                else
                {
                    // Text mode writes the raw attribute text. The two flags are true and false
                    // here, where the JSON call fills both from IsPropData.
                    objsettings.WritetoINI(requestdetails.Data, requestdetails.Username, requestdetails.ProfileName, true, false);
                    TCPIP.Instance.SendMessage(new UpdateUsersInfoCommand());
                    UtilDedup.Instance.UpdateUsersInfo();
                    // verify_now and verify_bkset are taken from the same attribute text after it
                    // has been written.
                    verifynow = Util.GetAttributeValue("verify_now=\"", requestdetails.Data);
                    bkpsetname = Util.GetAttributeValue("verify_bkset=\"", requestdetails.Data);
                    // Text mode looks for lst_fullexclude and lst_partexclude, and socket mode for
                    // lst_exclude and lst_partexclude. chk_optcpu counts in both modes.
                    excludeitemschanged = requestdetails.Data.Contains("lst_fullexclude") || requestdetails.Data.Contains("lst_partexclude") || requestdetails.Data.Contains("chk_optcpu");
                    if (requestdetails.Data.Contains("slide_cputhrottle"))
                    {
                        cputhrottlechanged = true;
                    }
                }
                // Clients are told once per request, before any enumeration or verification is
                // queued.
                SendDatatoClients(new RemoteManageSettingsCommand(requestdetails.Username, requestdetails.ProfileName, string.Empty, string.Empty, "settingscmd") { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                if (excludeitemschanged)
                {
                    RemoteLog.Write_Trace("Enumeration started in PRQ from RM");
                    // Targets only the profile's default set and is tagged USERSIGNIN, unlike the
                    // NORMAL requests queued for verify_now below.
                    FileEnumRequest defReq = new FileEnumRequest(DEFAULTBKPSET + requestdetails.ProfileName, requestdetails.Username, requestdetails.ProfileName, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.USERSIGNIN);
                    FileEnumHandler.Instance.EnqueueRequest(defReq);
                }
                if (!string.IsNullOrEmpty(bkpsetname))
                {
                    // oldproxyport holds the VerifySelectionDuration value read before the new
                    // settings were written. Verification runs only when the incoming verify_bkset
                    // differs from it.
                    if (!oldproxyport.Equals(bkpsetname))
                    {
                        var _reqData = new EnumReqeuestData() { BackupSetName = DEFAULTBKPSET + requestdetails.ProfileName, ProfileName = requestdetails.ProfileName, UserName = requestdetails.Username};
                        // The verifier always gets the profile's default set. The verify_bkset
                        // value only decides whether this call happens.
                        BackupSetVerifier.Instance.VerifySelection(_reqData, false);
                    }
                }
                // "1" forces every file-type backup set of the user to be enumerated again, not
                // only the default set.
                if (verifynow == "1")
                {
                    List<string> bkpsetnames = new List<string>();
                    // Reads the user's file-type set names through ReadXMLBackupset, with no
                    // profile filter argument unlike the names parser, and queues one enumeration
                    // per name under the current profile.
                    objUtil.ReadXMLBackupset(requestdetails.Username, ref bkpsetnames, (int)BackupSetType.FILE);
                    foreach (string _Name in bkpsetnames)
                    {
                        FileEnumRequest objReq = new FileEnumRequest(_Name, requestdetails.Username, requestdetails.ProfileName, false, BackupSetChangeType.ADDORREMOVE, new List<string>(),false,EnumRequestSource.NORMAL);
                        FileEnumHandler.Instance.EnqueueRequest(objReq);
                        objUtil.Write_Trace("Remote Manage Propagate backupset reenumeration for " + _Name);
                    }
                }
                if (cputhrottlechanged)
                {
                    // Clients receive the throttle value read back after the INI write, not the
                    // raw incoming slider value.
                    TCPIP.Instance.SendMessage(new ThrottleCPUUsageCommand(objUtil.GetCPUThrottleValue()));
                    RemoteLog.Write_Trace("Started Throttling CPU from RM...");
                    cputhrottlechanged = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining steps. For example, a failed INI write also
                // skips the client notice, enumeration and verification.
                RemoteLog.Write_Trace("ParseSettingsData: " + ex.Message);
            }
        }
        /// <summary>
        /// Handles the adoption logout signal on the background task that ParseRequest started.
        /// Profiles are chosen from the signed-in map by an exact, case-sensitive match of the
        /// account name.
        /// </summary>
        void ParseAdoptionData(WebManageDataDetails requestdetails)
        {
            try
            {
                // Only the value "1" means an adoption logout. It is sent to every signed-in
                // profile that belongs to this account.
                if (!string.IsNullOrEmpty( requestdetails.Data) && requestdetails.Data == "1")
                {
                    RemoteLog.Write_Trace("Recieved adoption logout message parser");
                    // Keys of the signed-in map are profile names and values are account names.
                    // Only profiles whose account equals the request's user are kept.
                    List<string> lstDBProfiles = objUtil.GetLoggedInProfileUsers().Where(item => item.Value == requestdetails.Username).Select(item => item.Key).ToList();
                    foreach(string s in lstDBProfiles)
                    {
                        RemoteLog.Write_Trace("Logout message sent for account " + requestdetails.Username + ", profileName : " + s);
                        // One logout command is sent per profile. When no profile matches, neither
                        // a command is sent nor the AdoptLogout flag written.
                        SendDatatoClients(new RemoteManageAdoptionRequestCommand(requestdetails.Username, s) { ProfileName = s, IsProfileSpecific = true });
                        // The flag goes to the account folder's server INI, not to a profile
                        // folder, so each profile writes the same entry again.
                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", "1");
                    }
                }
            }
            catch (Exception e)
            {
                RemoteLog.Write_Trace("Exception in parsing adoption request");
            }
        }

        #endregion

        #region Archive Cleanup
        /// <summary>
        /// Writes the archive cleanup switch, day limit and percent limit for a user, then notifies
        /// clients for the given profile. The values are stored in the username folder, not a
        /// profile folder.
        /// </summary>
        void Parsearchivecleanup(string username, string profilename, object content)
        {
            try
            {
                string arch_cleanup_checked = string.Empty;
                string freq_days = string.Empty;
                string freq_percent = string.Empty;
                // Stays empty in text mode, and is passed to the client command either way.
                IDictionary<string, string> data = new Dictionary<string, string>();
                if (!IsWebSock)
                {
                    string xmlContent = (string)content;
                    // Only the cmd attribute decides whether the three values are read at all.
                    string value = Util.GetAttributeValue("cmd=\"", xmlContent);
                    // The values apply only when cmd is "cleanup". Any other cmd still results in
                    // the clients being notified below, with nothing written.
                    if (value == "cleanup")
                    {
                        arch_cleanup_checked = Util.GetAttributeValue("arch_cleanup_checked=\"", xmlContent);
                        // The day and percent values are trimmed, but the checkbox value is not.
                        freq_days = Util.GetAttributeValue("freq_days=\"", xmlContent).Trim();
                        freq_percent = Util.GetAttributeValue("freq_percent=\"", xmlContent).Trim();
                    }
                }
                else
                {
                    // A missing cmd or value key throws here, and the catch logs it, so nothing is
                    // written for that request.
                    data = RemoteUtil.ConvertFromJObject(content);
                    if (data["cmd"] == "cleanup")
                    {
                        arch_cleanup_checked =  data["arch_cleanup_checked"].Trim();
                        freq_days = data["freq_days"].Trim();
                        freq_percent = data["freq_percent"].Trim();
                    }
                }

                // Each value is written only when it is present, so a partial update (as built by
                // the propagation paths, one key at a time) keeps the other stored values.
                if (!string.IsNullOrEmpty(arch_cleanup_checked))
                {
                    // AUTOSYNC holds the switch, and AutoSyncDays and AutoSyncPercent hold the two
                    // limits, all in the user's server INI.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", arch_cleanup_checked);
                }
                if (!string.IsNullOrEmpty(freq_days))
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", freq_days);
                }
                if (!string.IsNullOrEmpty(freq_percent))
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", freq_percent);
                }
                // Content is cast to string here. The JSON branch passes a JObject, so in that
                // mode the cast throws before the notification and is logged.
                SendDatatoClients(new RemoteManagArchiveCleanupCommand(username, profilename, (string)content,data) { ProfileName = profilename, IsProfileSpecific = true });
            }
            catch(Exception ex)
            {
                RemoteLog.Write_Trace("Parsearchivecleanup: " + ex.Message);

            }
        }

        #endregion

        #region Backupset Names

        /// <summary>
        /// Adds or deletes a file-type backup set named in the attribute text. Any other cmd value
        /// is ignored. Clients are notified only when the XML write or the removal reports success.
        /// </summary>
        void ParseBackupsetNames(WebManageDataDetails requestdetails)
        {
            try
            {
                string strdata = requestdetails.Data;
                if (Util.GetAttributeValue("cmd=\"", strdata) == "add")
                {
                    // The name is used as received, and only the duplicate check ignores case.
                    string bkpsetname = Util.GetAttributeValue("bkpsetname=\"", strdata);
                    List<string> bkpsetnames = new List<string>();
                    // The existing names are read for this profile only, with the profile name
                    // passed through StripSpecialChars.
                    objUtil.ReadXMLBackupsetWithProfile(requestdetails.Username, ref bkpsetnames, (int)BackupSetType.FILE,Util.StripSpecialChars(requestdetails.ProfileName));
                    // Names are compared case-insensitively against the profile's file sets, so
                    // "Docs" and "docs" are treated as the same set and the add is dropped.
                    if (bkpsetnames.Any(bkpname => bkpname.ToLowerInvariant() == bkpsetname.ToLowerInvariant()))
                    {
                        RemoteLog.Write_Trace(bkpsetname + " already exists");
                        return;
                    }
                    // A failed write sends nothing, so clients keep their current list.
                    if (objUtil.WriteBackupSetXML(bkpsetname, requestdetails.Username, requestdetails.ProfileName,BackupSetType.FILE))
                    {
                        SendDatatoClients(new RemoteManagBkpsetNameCommand(requestdetails.Username, requestdetails.ProfileName, true, bkpsetname) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    }

                }
                else if (Util.GetAttributeValue("cmd=\"", strdata) == "del")
                {
                    string bkpsetname = Util.GetAttributeValue("bkpsetname=\"", strdata);
                    // No existence check is made first. RemoveBackupSet's result alone decides
                    // whether clients hear of the deletion.
                    if (objUtil.RemoveBackupSet(bkpsetname, BackupSetType.FILE, requestdetails.Username,requestdetails.ProfileName))
                    {
                        SendDatatoClients(new RemoteManagBkpsetNameCommand(requestdetails.Username, requestdetails.ProfileName, false, bkpsetname) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    }

                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParseBackupsetNames: " + ex.Message);
            }

        }

        #endregion

        #region Remote User Status


        /// <summary>
        /// Applies the disable and block switches from attribute text to the user's server INI.
        /// Each switch is handled only when its attribute name appears in the text.
        /// </summary>
        public bool ParseStatus(WebManageDataDetails requestdetails)
        {
            // Bound to the request's profile, this hides the shared field for the rest of the
            // method.
            Util objUtil = new Util(APPPATH, EXEPATH, requestdetails.ProfileName);
            string DisableValue = string.Empty;
            try
            {
                #region Controlling Disable & Block

                // Attribute names are found by a plain substring search over the whole text.
                string strdata = requestdetails.Data;

                if (strdata.Contains("disable="))
                {
                    DisableValue = Util.GetAttributeValue("disable=\"", strdata);

                    // disable "1" stores RemoteManage "0". Any other value clears it, which
                    // re-enables remote management.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", DisableValue == "1" ? "0" : string.Empty);

                    string cmd = string.Format("<type=\"disable\" value=\"{0}\"/>", DisableValue);
                    if (RemotemanageStatusChanged!=null)
                    {
                       RemotemanageStatusChanged(requestdetails.ProfileName);
                    }
                }
                if (strdata.Contains("block="))
                {
                    string value = Util.GetAttributeValue("block=\"", strdata);

                    // The block value is stored as given, while disable is mapped before it is
                    // stored.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", value);

                    string cmd = string.Format("<type=\"block\" value=\"{0}\"/>", value);

                    // Clients receive the block command as attribute text. For example, a block
                    // value "1" becomes <type="block" value="1"/>.
                    SendDatatoClients(new RemoteManageStatusCommand(requestdetails.Username, cmd) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    if (RemotemanageStatusChanged != null)
                    {
                        RemotemanageStatusChanged(requestdetails.ProfileName);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {

            }

            // This returns false only when this request disabled remote management. An exception
            // earlier still returns the default, true.
            if (DisableValue == "1")
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        #endregion


        #region  Remote Backup Progress

        /// <summary>
        /// Starts a backup from attribute text when the command allows it. A stop or pause command
        /// leads to no action in this method.
        /// </summary>
        void ParseProgress(WebManageDataDetails requestdetails)
        {
            try
            {
                //if the stop/pause field is not there and backupsetname field is there then start the backup

                string cmd = Util.GetAttributeValue("cmd=\"", requestdetails.Data).ToLowerInvariant();
                // A backup starts only when there is a backup set name and the command is neither
                // stop nor pause. The status event is raised before the backup begins.
                if (cmd != "stop" && cmd != "pause" && !string.IsNullOrEmpty(Util.GetAttributeValue("backupsetname=\"", requestdetails.Data)))
                {
                    // A new BackupProcess is made per request. StartBackup gets false here, where
                    // the JSON path passes true.
                    BackupProcess obj_Backup = new BackupProcess(APPPATH, EXEPATH);
                    BackupStatusEvent?.Invoke(requestdetails);
                    obj_Backup.StartBackup(requestdetails, false);

                }
            }
            catch (Exception ex)
            { 
                
            }
        }

        #endregion


        #region Client communication

        /// <summary>
        /// Client delivery is best effort. A send failure is swallowed so the INI changes already
        /// made are not rolled back or interrupted.
        /// </summary>
        void SendDatatoClients(TCPMessage msgtosend)
        {
            try
            {
                // Most notifications in this class go through here. The few direct
                // TCPIP.Instance.SendMessage calls elsewhere are not wrapped, and their failures
                // reach the caller's catch.
                TCPIP.Instance.SendMessage(msgtosend);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region SchedulerData

        /// <summary>
        /// Routes scheduler requests. Text requests and JSON propagated data both reach a schedule
        /// parser with the master-channel flag set, which bypasses lock bits. Direct JSON data is
        /// applied with lock checks.
        /// </summary>
        void ParseSchedulerData(WebManageDataDetails schrequestdetails)
        {
            if (!IsWebSock)
            {
                ParseSchedulerData(schrequestdetails.Username, schrequestdetails.ProfileName, schrequestdetails.Data, true);
            }
            else
            {
                if (schrequestdetails.IsPropData)
                {
                    ParaseSchPropagationJsonData(schrequestdetails.Username, schrequestdetails.ProfileName, schrequestdetails.content, true);
                    return;
                }
                else
                {
                    // Direct console JSON passes the flag as false, so locked schedule attributes
                    // are skipped.
                    ParseJsonSchedulerData(schrequestdetails.Username, schrequestdetails.ProfileName, schrequestdetails.content,false);
                }
            }
        }
        /// <summary>
        /// Applies one or more schedule lines, each an attribute-text item for one backup set. For
        /// each line it loads the schedule list, finds or creates the record for the set and user,
        /// applies the listed attributes in the order of lstSkippedSettings, and writes the record
        /// if it has a next-transfer time. One client notification follows all lines.
        /// </summary>
        void ParseSchedulerData(string username, string profilename, string data, bool bCallfromMasterChannel)
        {
            string s_BkpsetName = string.Empty;
            bool isStopScheduleFromRemote = false;
            // These are the only schedule attributes applied. Each one is skipped when its lock
            // bit is set, unless the call comes from the master channel.
            List<string> lstSkippedSettings = new List<string>() { "freq", "nxttrftime", "cutoff", "email", "desknoti","misssch","mailnoti"};
            // Read once per request, before the try, and indexed through LockBitInfo for each
            // attribute. A failure in this read is not caught by this method's handler.
            string settingsLockValues = objUtil.GetRemoteManageLockSettings(username);
            try
            {
                string strContent = data;
                // Splitting on CR and LF with empty entries removed handles CRLF and LF input
                // alike.
                foreach (string schdata in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    strContent = schdata;
                    // Reset per line, so a stop from one line does not carry into the next.
                    isStopScheduleFromRemote = false;
                    // A line without bksetname gives an empty name, which skips both the lookup
                    // and the default fill and leaves a fresh Scheduledval.
                    s_BkpsetName = Util.GetAttributeValue("bksetname=\"", strContent);
                    // Lock bits are looked up with a prefix: "d" for sets whose name starts with
                    // "Default", and "l" for all others. For example, "dfreq" or "lcutoff".
                    string lockValueHead = s_BkpsetName.StartsWith("Default") ? "d" : "l";
                    // New helper objects are made per line. The lookup below uses the SchBackup's
                    // m_schlist after loading.
                    SchBackup objschback = new SchBackup(APPPATH, EXEPATH);
                    int i_recordCount = 0;
                    Scheduledval Schval = new Scheduledval();
                    // The schedule list is loaded fresh for each line, so edits written for an
                    // earlier line are visible to later ones.
                    objschback.LoadSchData(ref Schval, true, false, false, ref i_recordCount);
                    List<Scheduledval> m_schvallist = objschback.m_schlist;
                    Scheduledval schUser = new Scheduledval();
                    Scheduler objsch = new Scheduler(APPPATH);

                    // With a loaded list, the set is looked up case-insensitively by set name and
                    // user. With an empty list, a default record is built directly.
                    if (m_schvallist.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(s_BkpsetName))
                        {
                            try
                            {
                                // First throws when no record matches the set and user. The catch
                                // then builds a new record with default values.
                                schUser = m_schvallist.First(schval => (schval.BackupsetName.ToLowerInvariant() == s_BkpsetName.ToLowerInvariant() && schval.username.ToLowerInvariant() == username.ToLowerInvariant()));
                            }

                            catch (Exception Ex)
                            {

                                // The default record already holds a next-transfer time, so a new
                                // record passes the write check at the end of the line unless that
                                // time is replaced.
                                FillSchDefaultValue(username, s_BkpsetName, profilename, ref schUser);

                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(s_BkpsetName))
                    {
                        FillSchDefaultValue(username, s_BkpsetName, profilename, ref schUser);
                    }

                    foreach (string schtmpval in lstSkippedSettings)
                    {
                        // Attributes are matched as the name followed by =", so an attribute must
                        // be spelled exactly that way to be applied.
                        if (strContent.Contains(schtmpval + "=\""))
                        {
                            // Lock bits use the d or l prefix. An attribute with no LockBitInfo
                            // entry is not blocked.
                            if (!bCallfromMasterChannel && RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo.ContainsKey(lockValueHead + schtmpval) && settingsLockValues[RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo[lockValueHead + schtmpval]] == '1')
                            {
                                continue;
                            }
                            string schValue = Util.GetAttributeValue(schtmpval + "=\"", strContent);

                            if (schtmpval.ToLowerInvariant() == "nxttrftime")
                            {
                                // The next-transfer time is ignored for immediate and hourly
                                // schedules, where the frequency alone sets it.
                                if (schUser.ScheduledForDay.ToLowerInvariant() != "immediate" && schUser.ScheduledForDay.ToLowerInvariant() != "hourly")
                                {
                                    schUser.Nexttransfer = schValue;

                                    string[] dateValues = schUser.Nexttransfer.Trim().Split(' ');

                                    if (dateValues.Length >= 1)
                                    {
                                        // Today's date is formatted and parsed back with the same
                                        // invariant pattern, so only the day reaches DaysAdd.
                                        string date = DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);

                                        string time = string.Empty;

                                        // The incoming value can be "H:mm:ss" or "date H:mm:ss".
                                        // Only the time part is used, paired with today's date,
                                        // and DaysAdd advances it from there.
                                        if (dateValues.Length == 1)
                                        {
                                            time = dateValues[0];
                                        }
                                        else
                                        {
                                            time = dateValues[1];
                                        }

                                        // The time must be in H:mm:ss form, such as "7:05:00" or
                                        // "19:05:00". Any other form throws, and the whole request
                                        // is logged and abandoned, including lines not yet
                                        // processed.
                                        string nexttranfer = objsch.DaysAdd(schUser.ScheduledForDay, DateTime.ParseExact(date.Trim(), "MM-dd-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(time, "H:mm:ss", CultureInfo.InvariantCulture), true);

                                        string timeformat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

                                        // DaysAdd returns text in the current culture's short-date
                                        // plus long-time format, so it is parsed with that same
                                        // pattern.
                                        schUser.Nexttransfer = DateTime.ParseExact(nexttranfer, timeformat, CultureInfo.CurrentCulture).ToString();
                                    }
                                }

                                continue;
                            }

                            else if (schtmpval.ToLowerInvariant() == "freq")
                            {
                                string strCutomDay = string.Empty;

                                // An empty frequency stops the schedule. The break skips the rest
                                // of this line's attributes, and the record is written with the
                                // stop flag.
                                if (string.IsNullOrEmpty(schValue))
                                {
                                    isStopScheduleFromRemote = true;
                                    break;
                                }

                                // Immediate schedules take the current time as the next transfer
                                // and skip DaysAdd.
                                if (schValue.ToLowerInvariant() == "immediate")
                                {
                                    schUser.Nexttransfer = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                                    // Both fields take the raw value with its casing kept.
                                    schUser.ScheduledForDay = schUser.Frequency = schValue;
                                }
                                else
                                {
                                    // Hourly schedules and records with no previous transfer time
                                    // compute from now. Other schedules compute from the stored
                                    // next-transfer time.
                                    if (schValue.ToLowerInvariant() == "hourly" || string.IsNullOrEmpty(schUser.Nexttransfer))
                                    {
                                        // Hourly schedules restart from the current time, whatever
                                        // next transfer is stored.
                                        strCutomDay = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        strCutomDay = schUser.Nexttransfer;
                                    }

                                    if (!string.IsNullOrEmpty(strCutomDay))
                                    {
                                        string[] sch_upd_values = strCutomDay.Split(' ');

                                        // DaysAdd runs only when the base has both an "MM-dd-yyyy"
                                        // date and an "H:mm:ss" time. A value in any other shape
                                        // leaves Nexttransfer as it was.
                                        if (sch_upd_values.Length >= 2)
                                        {
                                            // Both parts use the invariant MM-dd-yyyy and H:mm:ss
                                            // patterns, the same form that FillSchDefaultValue and
                                            // the immediate branch write.
                                            schUser.Nexttransfer = objsch.DaysAdd(schValue, DateTime.ParseExact(sch_upd_values[0], "MM-dd-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(sch_upd_values[1], "H:mm:ss", CultureInfo.InvariantCulture), true);
                                        }

                                    }

                                    // Both fields get the new frequency. nxttrftime is handled
                                    // after freq in lstSkippedSettings, so it sees this value.
                                    schUser.ScheduledForDay = schUser.Frequency = schValue;
                                }

                                continue;

                            }

                            else if (schtmpval.ToLowerInvariant() == "cutoff")
                            {
                                // A cutoff is stored only when the record already has a
                                // next-transfer time. It is normalised to ':' separators, so
                                // "22.30.00" becomes "22:30:00".
                                if (!string.IsNullOrEmpty(schUser.Nexttransfer))
                                {
                                    // An empty cutoff is not parsed. The empty string is stored in
                                    // the record and in the _Cutoff entry, clearing both.
                                    if (!string.IsNullOrEmpty(schValue))
                                    {
                                        // Any time text the invariant parser accepts, such as
                                        // "22:30" or "10:30 PM", becomes the current culture's
                                        // long time string before the separators are normalised.
                                        schValue = DateTime.Parse(schValue, CultureInfo.InvariantCulture).ToLongTimeString();
                                    }

                                    schUser.CuttOffTime = schValue.Replace('.', ':').Replace('-', ':').Replace(',', ':');
                                    // The cutoff is also written per set to the user's server
                                    // profile, under the set name followed by "_Cutoff".
                                    objUtil.WriteUserServerProfile($"{s_BkpsetName}_Cutoff", schUser.CuttOffTime, username);
                                }
                            }

                            else if (schtmpval.ToLowerInvariant() == "email")
                            {
                                // Keeps at most five non-empty addresses.
                                schUser.Mailto = LimitEmails(schValue, 5);
                            }

                            else if (schtmpval.ToLowerInvariant() == "mailnoti")
                            {
                                // mailnoti is handled after email in this list, so a "0" here
                                // clears any addresses set earlier on the same line.
                                schUser.mailnoti = schValue;

                                // Turning mail notifications off also clears the recipients.
                                if (string.IsNullOrEmpty(schValue) || schValue == "0")
                                {
                                    schUser.Mailto = string.Empty;
                                }
                            }

                            else if (schtmpval.ToLowerInvariant() == "desknoti")
                            {
                                // Desktop-notify and missed-backup values are machine-wide INI
                                // entries, not per backup set.
                                objUtil.WriteUserProfile(APPPATH + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", schValue);
                            }

                            else if (schtmpval.ToLowerInvariant() == "misssch")
                            {
                                objUtil.WriteUserProfile(APPPATH + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", schValue);
                            }
                        }
                    }
                    // A record without a next-transfer time is never written. Only the trace is
                    // logged.
                    if (!string.IsNullOrEmpty(schUser.Nexttransfer))
                    {
                        objschback.WriteSchData(schUser, username, isStopScheduleFromRemote, true, false);
                    }

                    else
                    {
                        RemoteLog.Write_Trace("ParseSchedulerData: " + username + " nxttrftime is empty." + data);
                    }

                }

                // One notification goes out per request, and it carries the name of the last set
                // processed.
                SendDatatoClients(new RemoteManageSchCommand(username, s_BkpsetName, string.Empty, profilename, "SchCmd") { ProfileName = profilename, IsProfileSpecific = true });
            }
            catch (Exception ex)
            {
                // A failure ends the whole request. Later lines are not applied, and no
                // notification is sent.
                RemoteLog.Write_Trace("ParseSchedulerData: " + ex.Message);
            }
        }
        /// <summary>
        /// Fills a new schedule record for a set that has none. Each field except the drive is
        /// fixed or computed. The drive follows LocalPortableDrive from the machine-wide INI,
        /// trimmed, or is empty. Errors are swallowed, leaving whatever fields were set before the
        /// failure.
        /// </summary>
        void FillSchDefaultValue(string username, string sBackupSetName, string sProfileName, ref Scheduledval schUser)
        {
            SchUtil objschutil = new SchUtil(APPPATH);

            string remotedrive = string.Empty;
            try
            {
                // A new record defaults to the next transfer two hours from now, mirroring on,
                // destination "/", and encryption option "0". The drive comes from
                // LocalPortableDrive when that is set.
                schUser.Nexttransfer = DateTime.Now.AddHours(2).ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                schUser.BackupsetName = sBackupSetName;
                // The record number comes from SchUtil for the common folder.
                schUser.recordno = objschutil.GetNewSchRecordNo(IBCOMMON).ToString();
                schUser.ProfileUser = sProfileName;
                // ScheduledForDay starts empty. A later nxttrftime line on a new record therefore
                // goes through DaysAdd with an empty frequency, unless a freq line set one first.
                schUser.ScheduledForDay = "";
                schUser.username = username;
                schUser.Mirroring = "1";
                schUser.destination = "/";
                schUser.EncOption = "0";

                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref remotedrive);
                if (!string.IsNullOrEmpty(remotedrive))
                {
                    schUser.Drive = remotedrive.Trim();
                }
                else
                {
                    schUser.Drive = "";
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Bkpset data

        /// <summary>
        /// Replaces a backup set's content from a request whose first line names the set. The
        /// content is the second line as JSON in socket mode, the rest of the text otherwise, or
        /// compressed JSON on thin clients. The set XML and content are written and clients are
        /// told, then enumeration or BackupsetUpdateEvent follows depending on the client type.
        /// </summary>
        void ParseBkpsetData(WebManageDataDetails bkpsetrequestdetails)
        {
            try
            {
                // Without a backupsetname attribute, nothing happens.
                string sBackupsetName = Util.GetAttributeValue("backupsetname=\"", bkpsetrequestdetails.Data);
                if (!String.IsNullOrEmpty(sBackupsetName))
                {
                    string content = string.Empty;
                    if (IsWebSock)
                    {
                        // In socket mode the content is expected on the second line. A single-line
                        // message throws here and is swallowed.
                        content = bkpsetrequestdetails.Data.Split(new string[] { Environment.NewLine }, StringSplitOptions.None)[1];
                        // An empty second line is written as empty content.
                        if (!string.IsNullOrEmpty(content))
                        {
                            var list = JsonConvert.DeserializeObject<List<BackupsetStats>>(content);
                            // Only each entry's path is kept, one per line. The entries' other
                            // fields are dropped.
                            content = string.Join(Environment.NewLine, list.Select(x => x.path));
                        }
                    }

                    else
                    {
                        // Removing this exact header leaves the remaining lines as the content. A
                        // header spelled any other way stays in the content.
                        string blankBackupsetEntryString = string.Format("<backupsetname=\"{0}\"/>" + Environment.NewLine, sBackupsetName);

                        content = bkpsetrequestdetails.Data.Replace(blankBackupsetEntryString, string.Empty);
                    }

                    // Thin clients receive compressed JSON. A literal "\"\"" means an empty
                    // selection.
                    if (Util.IsThinClient)
                    {
                        // On thin clients the content computed above is discarded and rebuilt from
                        // the compressed body.
                        string blankBackupsetEntryString = string.Format("<backupsetname=\"{0}\"/>" + Environment.NewLine, sBackupsetName);

                        content = Util.DecompressString(bkpsetrequestdetails.Data.Replace(blankBackupsetEntryString, string.Empty));

                        content = content == "\"\"" ? string.Empty : content;

                        if (!string.IsNullOrEmpty(content))
                        {
                            var list = JsonConvert.DeserializeObject<List<BackupsetStats>>(content);
                            content = string.Join(Environment.NewLine, list.Select(x => x.path));
                        }
                    }

                    // Names beginning with "localbackupset_" are stored as local-drive sets, and
                    // all other names as file sets.
                    objUtil.WriteBackupSetXML(sBackupsetName, bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, sBackupsetName.ToLowerInvariant().StartsWith("localbackupset_") ? BackupSetType.LOCALDRIVE : BackupSetType.FILE);

                    // Content is written under the set name and user. The profile is not passed
                    // here.
                    objUtil.WriteBackupSetContent(sBackupsetName, bkpsetrequestdetails.Username, content);

                    // Clients hear of the change before any enumeration is queued.
                    SendDatatoClients(new RemoteManageBkpSetCommand(bkpsetrequestdetails.Username, sBackupsetName, bkpsetrequestdetails.ProfileName, "BkpsetCmd") { ProfileName = bkpsetrequestdetails.ProfileName, IsProfileSpecific = true });

                    if (Util.IsThinClient)
                    {
                        // Thin clients enumerate default and local sets again right away. Other
                        // dedup users enumerate only default sets. Everyone else is handled by the
                        // BackupsetUpdateEvent subscriber.
                        if(sBackupsetName.ToLowerInvariant().StartsWith("default")|| sBackupsetName.ToLowerInvariant().StartsWith("local"))
                        {
                            FileEnumRequest objReq = new FileEnumRequest(sBackupsetName, bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL);
                            FileEnumHandler.Instance.EnqueueRequest(objReq);
                            objUtil.Write_Trace("Remote Manage backupset reenumeration for " + sBackupsetName);
                        }

                        objUtil.Write_Trace("ParseBkpsetData RefreshCDPDictionary.");
                        // The CDP dictionary is refreshed on a new thread only for default sets,
                        // even when a local set was enumerated above.
                        if (sBackupsetName.ToLowerInvariant().StartsWith("default"))
                            new Thread(CDPBkpsetUtil.Instance.RefreshCDPDictionary).Start();
                    }
                    else if (UtilDedup.Instance.IsDedupServerUser(bkpsetrequestdetails.Username))
                    {
                        if (sBackupsetName.ToLowerInvariant().StartsWith("default"))
                        {
                            FileEnumRequest objReq = new FileEnumRequest(sBackupsetName, bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL);
                            FileEnumHandler.Instance.EnqueueRequest(objReq);
                            objUtil.Write_Trace("Remote Manage backupset reenumeration for " + sBackupsetName);

                            objUtil.Write_Trace("ParseBkpsetData RefreshCDPDictionary.");
                            new Thread(CDPBkpsetUtil.Instance.RefreshCDPDictionary).Start();
                        }
                           
                    }
                    else
                    {
                        // For these users nothing is enumerated here, and the subscriber takes
                        // over.
                        BackupsetUpdateEvent?.Invoke(bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, sBackupsetName);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Fans a JSON array out to every signed-in profile of the user. It appends "_" and the
        /// profile name to each item's bksetname and passes each item alone to
        /// ParseJsonSchedulerData with the master-channel flag set.
        /// </summary>
        public void ParaseBkpsetPropagationJsonData(string username, object data, bool forceupdate)
        {
            List<string> profiles = new List<string>();
            string backupsetcontent = string.Empty;
            try
            {
                var db = objUtil.GetLoggedInProfileUsers(); ;
                foreach (var item in db)
                {
                    // The user name is compared against a lower-cased value, so it must already be
                    // lower case to match.
                    if (item.Value.ToLowerInvariant() == username)
                    {
                        profiles.Add(item.Key);
                    }
                }
                foreach (string profile in profiles)
                {
                    foreach (JToken value in data as JArray)
                    {
                        // The profile suffix is appended to a copy of the token for each profile,
                        // so every call sees only its own "name_profile".
                        JToken profilevalue = value.DeepClone();
                        // A missing bksetname gives just "_" followed by the profile name.
                        profilevalue["bksetname"] = value["bksetname"]?.ToString() + "_" + profile;
                        // Wrapped in a one-element array, because the scheduler parser reads a
                        // JArray.
                        JArray newdata = new JArray(profilevalue);
                        ParseJsonSchedulerData(username, profile, newdata, true);
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParaseSchPropagationJsonData: " + ex.Message);
            }
        }


        /// <summary>
        /// Applies attribute-text propagation lines to every signed-in profile of the user. After
        /// the users filter, each typed line (sch, set, bkpset, arch_cleanup) of each profile is
        /// checked against lock bits and against the last id stored in remotemanage.ini. Lines that
        /// pass are applied through the matching parser, and their ids are recorded.
        /// </summary>
        public void ParasePropagationData(string username, string data, bool forceupdate)
        {
            List<string> profiles = new List<string>();
            // Read once, outside the try, and updated by CheckLockBitIndex as keys are met. The
            // same string serves every profile.
            string settingsLockValues = objUtil.GetRemoteManageLockSettings(username);
            string remoteflag = string.Empty;
            try
            {
                // Without a users attribute, every user is accepted.
                string users = Util.GetAttributeValue("users=\"", data);
                if (!string.IsNullOrEmpty(users))
                {
                    // Names are trimmed, so "a, b" matches both a and b.
                    string[] usernames = users.Split(new char[] { ',' }).Select(item => item.Trim()).ToArray();
                    // The request is dropped unless the users list contains "all" or this exact
                    // user name. This comparison is case-sensitive.
                    if (Array.IndexOf(usernames, "all") < 0 && Array.IndexOf(usernames, username) < 0)
                    {
                        return;
                    }
                }

                foreach (KeyValuePair<string, string> item in objUtil.GetLoggedInProfileUsers())
                {
                    // Only the stored account name is lower-cased, so a username with capital
                    // letters matches no profile and nothing is applied.
                    if (item.Value.ToLowerInvariant() == username)
                    {
                        profiles.Add(item.Key);
                    }
                }

                foreach (string profile in profiles)
                {
                    // A profile-bound Util hides the shared one for this profile's reads and
                    // writes.
                    Util objUtil = new Util(APPPATH, EXEPATH, profile);

                    // The RemoteManage flag is read from the account folder, so every profile in
                    // the loop sees the same value.
                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + username.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", ref remoteflag);
                    
                    // A profile with remote management disabled ("0") is skipped, unless
                    // forceupdate overrides it.
                    if (remoteflag == "0" && !forceupdate)
                    {
                        continue;
                    }

                    // Lines are split on CRLF only, so LF-only input stays a single line.
                    foreach (string _ContentVal in data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string type = Util.GetAttributeValue("type=\"", _ContentVal);

                        // Lines without a type attribute are skipped.
                        if (string.IsNullOrEmpty(type))
                        {
                            continue;
                        }

                        // Each line carries an id, a key and a value. The id is what gets stored
                        // once the line is applied.
                        string propID = Util.GetAttributeValue("id=\"", _ContentVal);

                        string settingskey = Util.GetAttributeValue("key=\"", _ContentVal);

                        string settingsValue = Util.GetAttributeValue("value=\"", _ContentVal);

                        string st_existingpropID = string.Empty;

                        // Declared per line, so each id comparison starts from an empty stored
                        // value.
                        string backupsetcontent = string.Empty;

                        if (RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo.ContainsKey(settingskey))
                        {
                            // CheckLockBitIndex runs before the lock string is indexed. A locked
                            // key is skipped for this line only.
                            settingsLockValues = RemoteManagement.RemoteManageUtil.RemoteUtil.CheckLockBitIndex(settingsLockValues, settingskey);
                            if (settingsLockValues[RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo[settingskey]] == '1')
                            {
                                continue;
                            }
                        }

                        // Types are matched case-insensitively, and an unknown type does nothing.
                        switch (type.ToLowerInvariant())
                        {  
                            case "sch":
                                {
                                    st_existingpropID = "sch_" + settingskey + "_" + username;
                                    string bkpsetName = Util.GetAttributeValue("bksetname=\"", _ContentVal);
                                    if (string.IsNullOrEmpty(bkpsetName))
                                    {
                                        // Without a set name, only the desktop-notify and
                                        // missed-backup keys apply. Any other schedule key ends
                                        // this line.
                                        if (settingskey.Contains("desknoti") || settingskey.Contains("misssch"))
                                        {
                                            st_existingpropID = settingskey + "_" + username;
                                        }
                                        else
                                        {
                                            // The break ends the switch for this line, and the
                                            // loop goes on with the next line.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // The marker key uses the d or l prefix, so the default
                                        // set and the other sets keep separate ids for the same
                                        // attribute.
                                        st_existingpropID = (bkpsetName.Contains("Default") ? "d" : "l") + settingskey + "_" + username;
                                        // A second lock check, derived from the set name and key,
                                        // can skip the line even when the plain key had no lock
                                        // entry.
                                        var skipCheckResult = RemoteUtil.GetSchBkpsetNameForLockBitInfo(bkpsetName, settingskey);
                                        if (skipCheckResult.Item1)
                                        {
                                            if (settingsLockValues[RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo[skipCheckResult.Item2]] == '1')
                                            {
                                                // This continue moves to the next line, so the
                                                // locked line's id is not recorded.
                                                continue;
                                            }
                                        }

                                    }

                                    // This read uses forward slashes in the path while the writes
                                    // use backslashes. Windows resolves both to the same file.
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "/" + profile + "/", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, ref backupsetcontent);


                                    // Each propagated item is applied once per id. The id is
                                    // stored after it is applied, so a resend with the same id
                                    // does nothing.
                                    if (backupsetcontent != propID)
                                    {
                                        // The backup set name gets the stripped profile suffix so
                                        // it matches the per-profile schedule record.
                                        string schcmd = string.Format("<item bksetname=\"{0}\" {1}=\"{2}\"/>", string.IsNullOrEmpty(bkpsetName) ? string.Empty : bkpsetName + "_" + Util.StripSpecialChars(profile),
                                                                 settingskey, settingsValue);
                                        // Passed with the master-channel flag false, so the text
                                        // parser's own lock checks also apply.
                                        ParseSchedulerData(username, profile, schcmd, false);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, "schdata", "1");
                                        // The scheduler parser swallows its own errors, so the id
                                        // is recorded even when applying the line failed.
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, propID);
                                    }
                                    break;
                                }

                            case "set":
                                {
                                    st_existingpropID = "set_" + settingskey + "_" + username;

                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "/", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, ref backupsetcontent);
                                    if (backupsetcontent != propID)
                                    {
                                        // Unlike the sch case, the id is stored before the setting
                                        // is written.
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, propID);
                                        string backupipLogPath = string.Empty;
                                        SettingsReadWrite obj_setting_rw = new SettingsReadWrite(APPPATH, EXEPATH);
                                        // For example, key lst_partexclude with value v becomes
                                        // <item lst_partexclude="v"/>.
                                        string xml = string.Format("<item {0}=\"{1}\"/>", settingskey, settingsValue);
                                        // The flags are false and true here, while the master
                                        // channel passes true and true to the same call.
                                        obj_setting_rw.WritetoINI(xml, username, profile, false, true);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, "settingsdata", "1");
                                        SendDatatoClients(new RemoteManageSettingsCommand(username, profile, string.Empty, string.Empty, "settingscmd") { ProfileName = profile, IsProfileSpecific = true });
                                        // Only a part-path exclude change queues enumeration of
                                        // the profile's default set here.
                                        if (xml.Contains("lst_partexclude"))
                                        {
                                            RemoteLog.Write_Trace("Enumeration started in PPD");
                                            FileEnumRequest defReq = new FileEnumRequest(DEFAULTBKPSET + profile, username, profile, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.USERSIGNIN);
                                            FileEnumHandler.Instance.EnqueueRequest(defReq);
                                        }
                                        
                                    }
                                    break;
                                }

                            case "bkpset":
                                {
                                    // Any key containing "Default" maps to the single name
                                    // "Default BackupSet". Other keys are used as the set name
                                    // itself.
                                    string st_BkpSetValue = settingskey.Contains("Default") ? "Default BackupSet" : settingskey;
                                    if (string.IsNullOrEmpty(st_BkpSetValue))
                                    {
                                        // An empty key yields an empty name, and the line is
                                        // skipped.
                                        break;
                                    }

                                    // For app ids other than "4", any non-default set is tracked
                                    // under the same "locCont" key. App "4" tracks sets other than
                                    // default and localbackupset under their own names.
                                    if (APPID != "4")
                                    {
                                        st_existingpropID = (st_BkpSetValue.Contains("Default") ? "defCont" : "locCont") + "_" + username;
                                        // The set name gets the profile suffix, so "Default
                                        // BackupSet" becomes "Default BackupSet_" followed by the
                                        // profile.
                                        st_BkpSetValue = st_BkpSetValue + "_" + profile;
                                    }
                                    else
                                    {
                                        if (st_BkpSetValue.ToLowerInvariant().StartsWith("default"))
                                        {
                                            st_existingpropID = "defCont" + "_" + username;
                                            st_BkpSetValue = st_BkpSetValue = st_BkpSetValue + "_" + profile;
                                        }
                                        else if (st_BkpSetValue.ToLowerInvariant().Equals("localbackupset"))
                                        {
                                            st_existingpropID = "locCont" + "_" + username;
                                            st_BkpSetValue = st_BkpSetValue = st_BkpSetValue + "_" + profile;
                                        }
                                        else
                                        {
                                            // Under app "4", other sets keep their name without
                                            // the profile suffix, and the marker key is the name
                                            // followed directly by the user, with no separator.
                                            st_existingpropID = st_BkpSetValue + username;
                                        }

                                    }


                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, ref backupsetcontent);

                                    // A propagation that failed is not recorded, so it is applied again next time.
                                    if (backupsetcontent != propID && ParsePropagateBkpSetData(username, profile, st_BkpSetValue, Util.GetAttributeValue("value=\"", _ContentVal), false))
                                    {

                                        string backupsets = string.Empty;
                                        // backupset lists the names already propagated into this
                                        // profile.
                                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, "backupset", ref backupsets);
                                        if (!string.IsNullOrEmpty(backupsets))
                                        {
                                            // The list of set names in the INI is joined with
                                            // "<<". A name is appended only when it is not already
                                            // there.
                                            if (!backupsets.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries).Contains(st_BkpSetValue))
                                            {
                                                backupsets = backupsets + "<<" + st_BkpSetValue;
                                                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, "backupset", backupsets);
                                            }
                                        }
                                        else
                                        {
                                            // The first propagated set starts the list on its own.
                                            objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, "backupset", st_BkpSetValue);

                                        }

                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, propID);
                                    }
                                    break;
                                }

                            case "arch_cleanup":
                                {
                                    string backupipLogPath = string.Empty;
                                    {
                                        // Each archive key keeps its own id, so a change to the
                                        // days does not mark the percent as applied.
                                        st_existingpropID = "arch_" + settingskey + "_" + username;
                                    }
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, ref backupipLogPath);

                                    if (backupipLogPath != propID)
                                    {
                                        // Wrapped as a cleanup command with one attribute, so in
                                        // text mode Parsearchivecleanup writes only that value.
                                        string archive_File_XML = string.Format("<item cmd=\"cleanup\" {0}=\"{1}\"/>", settingskey, settingsValue);
                                        Parsearchivecleanup(username, profile, archive_File_XML);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", WEBMANAGEINI, ELMERAIDRIVE, st_existingpropID, propID);
                                    }
                                    break;
                                }
                        }

                    }
                    // This marker is written for every profile that was processed, even when no
                    // line changed.
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "UpdatePersistant", "1");
                }
                // The global flag shows whether this call had data and at least one signed-in
                // profile for the user.
                RemoteManagement.RemoteManageUtil.RemoteUtil.IsDataPropagated = !string.IsNullOrEmpty(data) && profiles.Count > 0;
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParasePropagationData: " + ex.ToString());

            }
        }

        /// <summary>
        /// Turns propagated selection lines into paths to add and to remove for a backup set,
        /// resolving environment variables, shorthands and special folders while impersonating the
        /// profile's user, then applies them through UpdateBackupSet. Returns true when the update
        /// succeeded or the set is locked. Returns false on failure, which callers use to decide
        /// whether to record the id.
        /// </summary>
        bool ParsePropagateBkpSetData(string username, string profilename, string backupsetname, string content, bool bCallfromMasterChannel)
        {
            List<string> lstbkpsetcontent = new List<string>();
            List<string> lstremovecontent = new List<string>();
            List<string> pathsFromContent = new List<string>();
            try
            {
                string settingsLockValues = objUtil.GetRemoteManageLockSettings(username);
                if (!bCallfromMasterChannel)
                {
                    // The lock check applies only to console propagation. The master channel
                    // bypasses locks.
                    var lockBitCheck = RemoteUtil.GetBkpsetNameForLockBitInfo(backupsetname, profilename);
                    if (lockBitCheck.Item1)
                    {
                        if (settingsLockValues[RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo[lockBitCheck.Item2]] == '1')
                        {
                            // A locked set reports success, so the caller records the id and the
                            // locked line is not retried.
                            return true;
                        }
                    }
                }
                // Splitting on both CR and LF with empty entries removed handles CRLF and LF input
                // alike.
                string[] splitcontent = content.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // The ".domain" suffix is removed from the profile name before impersonating, so
                // environment and folder lookups resolve in that user's context.
                string pname = !string.IsNullOrEmpty(Environment.UserDomainName) ? profilename.Replace($".{Environment.UserDomainName}", string.Empty) : profilename;

                pathsFromContent = splitcontent.ToList();

                using (ImpersonationUtil.ImpersonateAsUser(Util.GetUpdatedProfileName(pname)))
                {
                    RemoteLog.Write_Trace("[DOMAIN-AI] : " + Environment.UserDomainName);
                    RemoteLog.Write_Trace("[ORIGPNAME] : " + profilename);
                    RemoteLog.Write_Trace("[ENVPNAME] : " + pname);

                    // Each line is classified in order: %VAR% forms first, then the root and user
                    // shorthands, then the legacy special-folder names, and finally plain paths
                    // kept as given.
                    pathsFromContent.ForEach(item =>
                    {
                        // The last character of each line is a selection flag and is removed from
                        // the path. "0" marks a path to add, and anything else marks a path to
                        // remove.
                        string path = item.Substring(0, item.Length - 1);

                        // A run of trailing backslashes collapses to one, so C:\Data\\\ becomes
                        // C:\Data\.
                        if (path.EndsWith("\\"))
                        {
                            path = path.TrimEnd(new char[] { '\\' });
                            path = path + "\\"; // for relative path
                        }

                        //for filtering the selecteditems
                        bool selecteditem = item.Substring(item.Length - 1, 1) == "0" ? true : false;

                        //some special win folders doesn't have the desired path when given %location%
                        string strspecialnames = SpecialFolderMapper(path.TrimEnd(new char[] { '\\' }).ToLowerInvariant()) + "\\"; // for relative path

                        RemoteLog.Write_Trace("path : " + path);

                        // A path such as "%APPDATA%\" is expanded through the default, user,
                        // process and machine scopes in turn. An unknown variable keeps its bare
                        // name followed by "\".
                        if (!string.IsNullOrEmpty(path) && path.StartsWith("%") && path.EndsWith("\\"))
                        {
                            if (path.EndsWith("\\"))
                            {
                                path = path.TrimEnd(new char[] { '\\' });
                            }
                            // Only the whole-variable form %NAME%\ is looked up directly. A form
                            // such as %NAME%\sub\ goes to ExpandEnvironmentVariables below.
                            if (path.EndsWith("%"))
                            {
                                path = path.TrimEnd(new char[] { '%' });
                                path = path.TrimStart(new char[] { '%' });

                                RemoteLog.Write_Trace("path ;" + path);

                                try
                                {
                                    path = path.Trim();
                                    // The single-argument lookup reads the process environment.
                                    // The user, process and machine targets are tried only when it
                                    // returns nothing.
                                    string envpath = Environment.GetEnvironmentVariable(path);

                                    RemoteLog.Write_Trace("[ENVPATH] " + envpath + "bkpset : " + path + "bkplength : " + path.Length);

                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.User);
                                    }
                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.Process);
                                    }
                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.Machine);
                                    }

                                    RemoteLog.Write_Trace("[ENVPATHVAL] " + envpath);

                                    path = (string.IsNullOrEmpty(envpath) ? path : envpath) + "\\"; // for relative path
                                }
                                catch (Exception ex)
                                {

                                }

                                // The resolved path goes to the add list or the remove list by the
                                // flag read earlier.
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }
                            }
                            else
                            {
                                // ExpandEnvironmentVariables leaves unknown variables as written,
                                // so %NOPE%\x only gains a trailing backslash.
                                path = Environment.ExpandEnvironmentVariables(path) + "\\"; // for relative path
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }
                            }
                        }
                        else
                        {
                            // The shorthands "root\" (all fixed drives) and "user\" (the user
                            // profile folder) are expanded, and the return stops further handling
                            // of this item.
                            if (!string.IsNullOrEmpty(path) && path.ToLowerInvariant() == "root\\" || path.ToLowerInvariant() == "user\\")
                            {
                                List<string> rpath = GetAllMatchingPaths(path.ToLowerInvariant());
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.AddRange(rpath);
                                }
                                else
                                {
                                    lstremovecontent.AddRange(rpath);
                                }
                                return;
                            }
                            else if (path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "my music" ||
                                     path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "my video" ||
                                     path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "my pictures")
                            {
                                // GetSpecialFolder gets the path text itself here, while the other
                                // special names pass a folder identifier. When it returns nothing,
                                // the mapped folder of the impersonated user is used.
                                string pathvalue = objUtil.GetSpecialFolder(profilename, path);
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                RemoteLog.Write_Trace("[SPECIAL]" + pathvalue);

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "my documents")
                            {
                                // My Documents is looked up under the Personal identifier.
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "Personal");
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "my desktop")
                            {
                                // My Desktop is looked up under the Desktop identifier, with the
                                // same fallback as above.
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "Desktop");
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "downloads" || path.TrimEnd(new char[] { '\\' }).ToLowerInvariant() == "download")
                            {
                                //downloads folder
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "{374DE290-123F-4565-9164-39C4925E467B}");
                                // The registry-based download path is the second choice. If every
                                // lookup fails, the entry becomes the lower-cased name plus a
                                // backslash, such as downloads\.
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = GetDownloadPath();

                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }

                            }
                            else
                            {
                                // Plain paths are kept as received after the backslash normalising
                                // above.
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }
                            }
                        }
                    });

                    // Adds and removals are applied in one update, so the set reflects the full
                    // propagated selection.
                    if (!objUtil.UpdateBackupSet(backupsetname, username, profilename, lstbkpsetcontent, lstremovecontent))
                        return false;
                    // Sent only after UpdateBackupSet succeeded. A failed update returns false
                    // without notifying anyone.
                    SendDatatoClients(new RemoteManageBkpSetCommand(username, backupsetname, profilename, "BkpsetCmd") { ProfileName = profilename, IsProfileSpecific = true });

                    RemoteLog.Write_Trace("pnme: " + profilename);

                    // This condition groups as thin client OR (dedup user AND default set).
                    if (Util.IsThinClient || UtilDedup.Instance.IsDedupServerUser(username) && backupsetname.ToLowerInvariant().StartsWith("default"))
                    {
                        // The queued request is tagged NORMAL and names the propagated set, not
                        // the profile's default set.
                        FileEnumRequest objReq = new FileEnumRequest(backupsetname, username, profilename, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL);
                        FileEnumHandler.Instance.EnqueueRequest(objReq);
                        objUtil.Write_Trace("Remote Manage Propagate backupset reenumeration for " + backupsetname);
                    }
                    objUtil.Write_Trace("ParsePropagateBkpSetData RefreshCDPDictionary.");
                    // The CDP dictionary refresh runs on its own thread after every successful
                    // update, whatever the set or client type.
                    new Thread(CDPBkpsetUtil.Instance.RefreshCDPDictionary).Start();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failure to impersonate, reports false, so the caller
                // leaves the id unrecorded and the line is applied again next time.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the current user's download folder from a registry value under the current-user
        /// hive, falling back to a downloads folder inside the user profile. It returns empty when
        /// an exception occurs before the fallback is reached.
        /// </summary>
        string GetDownloadPath()
        {
            string downloadpath = string.Empty;
            try
            {
                RegistryKey lm = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main");
                if (lm != null)
                    downloadpath = (string)lm.GetValue("Default Download Directory");

                // The fallback joins the user profile folder and "downloads" directly.
                if (string.IsNullOrEmpty(downloadpath))
                    downloadpath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\downloads";
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception occured in GetDownloadPath");
            }

            return downloadpath;
        }

        /// <summary>
        /// Expands the user\ and root\ shorthands into real paths. Any other key, or an exception,
        /// yields an empty list.
        /// </summary>
        List<string> GetAllMatchingPaths(string key)
        {
            List<string> list = new List<string>();

            try
            {
                if (key == "user\\")
                {
                    // The user folder is taken as the parent of the Desktop folder for the current
                    // (impersonated) user.
                    string userdir = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)).FullName;
                    RemoteLog.Write_Trace("[userpath] " + userdir);
                    if (!string.IsNullOrEmpty(userdir))
                    {
                        list.Add(userdir + "\\");
                    }
                    else
                    {
                        // When the parent lookup gives nothing, the literal key is kept so the
                        // entry is not lost.
                        list.Add(key);
                    }
                }
                else if (key == "root\\")
                {
                    // Only fixed drives are included. If there are none, the literal key is kept
                    // so the entry is not lost.
                    var drives = DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Fixed).Select(y => y.Name);
                    if (drives.Any())
                    {
                        // Drive names already end with a backslash, such as C:\.
                        list.AddRange(drives);
                    }
                    else
                    {
                        list.Add(key);
                    }
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Maps the legacy display names to the current user's special folders. Any other name is
        /// returned unchanged.
        /// </summary>
        string SpecialFolderMapper(string name)
        {
            // The name must already be lower-cased and free of trailing backslashes, as both
            // selection parsers prepare it before the call.
            switch (name)
            {
                case "my music":
                    name = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                    RemoteLog.Write_Trace("[SPECIAL] My music path : " + name);
                    break;
                case "my video":
                    name = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                    RemoteLog.Write_Trace("[SPECIAL] My video path : " + name);
                    break;
                case "my pictures":
                    name = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    RemoteLog.Write_Trace("[SPECIAL] My pictures path : " + name);
                    break;
                case "my documents":
                    name = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    RemoteLog.Write_Trace("[SPECIAL] My documents path : " + name);
                    break;
                case "my desktop":
                    name = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    RemoteLog.Write_Trace("[SPECIAL] My desktop path : " + name);
                    break;
            }
            return name;
        }

        /// <summary>
        /// Entry point for master-channel data. Memory calls carry lines of text: either a pusers
        /// header followed by typed lines, or lock and unlock lines with user lists. Persistent
        /// calls carry XML read by GetUserInfoFromXML. Both build a MasterPropInfo list for the
        /// private overload.
        /// </summary>
        public void ParaseMasterPropagationData(string username, string data, bool IsMemoryCall)
        {
            try
            {
                // The data arrives compressed and is decompressed first in both modes, before it
                // is split into lines or loaded as XML.
                data = Util.DecompressString(data);
                // IsMemoryCall picks the line format. Otherwise the data is read as an XML
                // document that can hold several users.
                if (IsMemoryCall)
                {
                    string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    List<MasterPropInfo> lstmasterinfo = new List<MasterPropInfo>();
                    //if line0 has "users" then it has all data.....
                    //we need to update only specified users data.
                    if (lines[0].Contains("pusers=\""))
                    {
                        // The request applies only when this user is in the comma-separated pusers
                        // list (case-insensitive) or the list is exactly "all". Otherwise nothing
                        // in it is applied.
                        if (!Util.GetAttributeValue("pusers=\"", lines[0]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(k => k.ToLowerInvariant() == username.ToLowerInvariant())
                                && !Util.GetAttributeValue("pusers=\"", lines[0]).ToLowerInvariant().Equals("all"))
                        {
                            return;
                        }
                        //for all the lines we need to check the line type (sch,set,bkpset..)
                        for (int i = 1; i < lines.Length; i++)
                        {
                            // Every line after the header becomes one item. The header itself does
                            // not.
                            RemoteLog.Write_Trace("MP: " + lines[i]);
                            MasterPropInfo mpinfo = new MasterPropInfo();
                            mpinfo.AttributeName = Util.GetAttributeValue("key=\"", lines[i]);
                            mpinfo.Value = Util.GetAttributeValue("value=\"", lines[i]);
                            mpinfo.BkpsetName = Util.GetAttributeValue("bksetname=\"", lines[i]);
                            mpinfo.ID = Util.GetAttributeValue("id=\"", lines[i]);
                            mpinfo.Type = Util.GetAttributeValue("type=\"", lines[i]);
                            lstmasterinfo.Add(mpinfo);
                        }
                    }
                    else
                    {
                        // Without a pusers header, each line is read as a lock or unlock line and
                        // becomes a lock item when it names this user.
                        foreach (string line in lines)
                        {
                            string usernames = string.Empty;
                            //lock user
                            if (line.Contains("lousers=\""))
                            {
                                usernames = Util.GetAttributeValue("lousers=\"", line);
                            }
                            else if (line.Contains("ulusers=\""))
                            {
                                //unlock user
                                usernames = Util.GetAttributeValue("ulusers=\"", line);
                            }
                            else
                            {
                                // A line with neither key is logged. usernames stays empty, and
                                // the check below drops the line.
                                RemoteLog.Write_Trace("ParaseMasterPropagationData: Invalid Key");
                            }
                            // The "all" check is an exact string match. A list such as "a,all"
                            // matches only through the per-name comparison.
                            if (usernames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(k => k.ToLowerInvariant() == username.ToLowerInvariant()) || usernames == "all")
                            {
                                MasterPropInfo mpinfo = new MasterPropInfo();
                                mpinfo.AttributeName = Util.GetAttributeValue("key=\"", line);
                                mpinfo.Value = Util.GetAttributeValue("value=\"", line);
                                // Lock and unlock lines both become lock items. Whether a position
                                // is set or cleared depends only on the value.
                                mpinfo.Type = "lock";
                                lstmasterinfo.Add(mpinfo);
                            }
                        }
                    }
                    // An empty list skips the overload, so no markers are written and
                    // IsDataPropagated keeps its value.
                    if (lstmasterinfo.Count > 0)
                        ParaseMasterPropagationData(username, lstmasterinfo);

                }
                else
                {
                    RemoteLog.Write_Trace("[Persistant] : Entered.");
                    List<MasterPropInfo> lstmasterinfo = new List<MasterPropInfo>();
                    MasterPropInfo mpinfo = new MasterPropInfo();
                    mpinfo.AttributeName = "lock";
                    mpinfo.Type = "lock";
                    // A default all-zero lock entry is used when the user's XML has no lock
                    // element or cannot be parsed. This way the persistent path always writes a
                    // lock string to the file.
                    mpinfo.Value = "00000000000000000000000";
                    // On success the out list holds this user's items. On failure it holds
                    // whatever was read before the failure.
                    if (GetUserInfoFromXML(username, data, out lstmasterinfo))
                    {
                        // The default lock is added only when the XML has no lock entry of its
                        // own, so an explicit lock is never overwritten by the all-zero default.
                        if(!lstmasterinfo.Any(item => item.Type.ToLowerInvariant() == "lock"))
                        {
                            lstmasterinfo.Add(mpinfo);
                        }
                        ParaseMasterPropagationData(username, lstmasterinfo);
                    }
                    else
                    {
                        // A failed parse still sends the default lock item, so the stored lock
                        // string is replaced by that value.
                        lstmasterinfo.Add(mpinfo);
                        ParaseMasterPropagationData(username, lstmasterinfo);
                        RemoteLog.Write_Trace("Master prop xml parsing failed for " + username);
                    }
                }
                // This marker is written after every pass, whether it succeeded or not. The
                // "install" case reads it back, and a reinstall runs only when it equals "update".
                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "masterpropinstall", "update");
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParaseMasterPropagationData: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies master-channel items to every signed-in profile of the user, matching account
        /// names case-insensitively. Ids are compared with those stored in mprop.ini. Lock and
        /// notification items have no id check and are written each time.
        /// </summary>
        void ParaseMasterPropagationData(string username, List<MasterPropInfo> lstmasterinfo)
        {
            List<string> profiles = new List<string>();
            string remoteflag = string.Empty;
            try
            {
                foreach (KeyValuePair<string, string> item in objUtil.GetLoggedInProfileUsers())
                {
                    if (item.Value.ToLowerInvariant() == username.ToLowerInvariant())
                    {
                        profiles.Add(item.Key);
                    }
                }
                //update to all profiles
                foreach (string profile in profiles)
                {
                    Util objUtil = new Util(APPPATH, EXEPATH, profile);
                    foreach (MasterPropInfo lineitem in lstmasterinfo)
                    {
                        string type = lineitem.Type;
                        string id = lineitem.ID;
                        string attrName = lineitem.AttributeName;
                        string value = lineitem.Value;
                        string propfileid = string.Empty;
                        string storedid = string.Empty;
                        switch (type.ToLowerInvariant())
                        {
                            case "sch":
                                {
                                    propfileid = string.Empty;
                                    string bkpsetName = lineitem.BkpsetName;
                                    if (string.IsNullOrEmpty(bkpsetName))
                                    {
                                        if (attrName.Contains("desknoti") || attrName.Contains("misssch"))
                                        {
                                            // Without a set name, only the desktop-notify and
                                            // missed-backup keys apply, as on the console channel.
                                            propfileid = attrName + "_" + username;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        propfileid = (bkpsetName.Contains("Default") ? "d" : "l") + attrName + "_" + username;
                                    }
                                    // These are master-channel copies of the propagation cases.
                                    // Ids are tracked in mprop.ini instead of remotemanage.ini,
                                    // and lock bits are not checked.
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "/" + profile + "/", MASTERPROPINI, ELMERAIDRIVE, propfileid, ref storedid);
                                    if (storedid != id)
                                    {
                                        string schcmd = string.Format("<item bksetname=\"{0}\" {1}=\"{2}\"/>", string.IsNullOrEmpty(bkpsetName) ? string.Empty : bkpsetName + "_" + Util.StripSpecialChars(profile),
                                                                     attrName, value);
                                        // The master-channel flag is true, so lock bits never
                                        // block master schedule data.
                                        ParseSchedulerData(username, profile, schcmd, true);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, "schdata", "1");
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, id);
                                    }
                                    break;
                                }
                            case "set":
                                {
                                    propfileid = "set_" + attrName + "_" + username;
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "/", MASTERPROPINI, ELMERAIDRIVE, propfileid, ref storedid);
                                    if (storedid != id)
                                    {
                                        objUtil.WriteUserProfile(APPPATH + "\\" + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, id);
                                        string backupipLogPath = string.Empty;
                                        SettingsReadWrite obj_setting_rw = new SettingsReadWrite(APPPATH, EXEPATH);
                                        string settingcmd = string.Format("<item {0}=\"{1}\"/>", attrName, value);
                                        // Both flags are true here, while console propagation
                                        // passes false and true.
                                        obj_setting_rw.WritetoINI(settingcmd, username, profile, true, true);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, "settingsdata", "1");
                                        SendDatatoClients(new RemoteManageSettingsCommand(username, profile, string.Empty, string.Empty, "settingscmd") { ProfileName = profile, IsProfileSpecific = true });
                                        if (settingcmd.Contains("lst_partexclude"))
                                        {
                                            RemoteLog.Write_Trace("Enumeration started in PMPD");
                                            FileEnumRequest defReq = new FileEnumRequest(DEFAULTBKPSET + profile, username, profile, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.USERSIGNIN);
                                            FileEnumHandler.Instance.EnqueueRequest(defReq);
                                        }
                                    }
                                    break;
                                }
                            case "bkpset":
                                {
                                    // The set name and marker key are chosen as in console
                                    // propagation, but they are read from and written to
                                    // mprop.ini.
                                    string bkpsetname = attrName.Contains("Default") ? "Default BackupSet" : attrName;

                                    if (string.IsNullOrEmpty(bkpsetname))
                                    {
                                        break;
                                    }
                                    if (APPID != "4")
                                    {
                                        propfileid = (bkpsetname.Contains("Default") ? "defCont" : "locCont") + "_" + username;
                                        bkpsetname = bkpsetname + "_" + profile;
                                    }
                                    else
                                    {
                                        if (bkpsetname.ToLowerInvariant().StartsWith("default"))
                                        {
                                            propfileid = "defCont" + "_" + username;
                                            bkpsetname = bkpsetname + "_" + profile;
                                        }
                                        else if (bkpsetname.ToLowerInvariant().Equals("localbackupset"))
                                        {
                                            propfileid = "locCont" + "_" + username;
                                            bkpsetname = bkpsetname + "_" + profile;
                                        }
                                        else
                                        {
                                            propfileid = bkpsetname + username;
                                        }
                                    }
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, ref storedid);
                                    // Called with the master-channel flag true, so locked sets are
                                    // still updated.
                                    if (storedid != id && ParsePropagateBkpSetData(username, profile, bkpsetname, lineitem.Value, true))
                                    {
                                        string backupsets = string.Empty;
                                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, "backupset", ref backupsets);
                                        if (!string.IsNullOrEmpty(backupsets))
                                        {
                                            if (!backupsets.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries).Contains(bkpsetname))
                                            {
                                                backupsets = backupsets + "<<" + bkpsetname;
                                                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, "backupset", backupsets);
                                            }
                                        }
                                        else
                                        {
                                            objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, "backupset", bkpsetname);
                                        }
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, id);
                                    }
                                    break;
                                }
                            case "lock":
                                {
                                    // Lock items patch the per-user adminall file, so with several
                                    // signed-in profiles the same change is written once per
                                    // profile.
                                    string adminlock = string.Empty;
                                    // The attribute name is taken as a zero-based position in the
                                    // lock string. For example, key "5" with value "1" sets the
                                    // sixth character to '1' and leaves the other characters as
                                    // they are.
                                    int index = Convert.ToInt16(Util.ConvertToType("int16", attrName));
                                    //read all the info from the lock file
                                    if (Util.FileExists(APPPATH + IBCOMMON + "\\" + username + "\\" + "adminall"))
                                    {
                                        Util.FileReadLineAll(APPPATH + IBCOMMON + "\\" + username + "\\", "adminall", true, Encoding.UTF8, 1, ref adminlock);
                                    }

                                    // When there is no lock file, or it is empty, every position
                                    // starts unlocked ('0'). This gives the per-index merge below
                                    // a base to patch.
                                    if (string.IsNullOrEmpty(adminlock))
                                    {
                                        adminlock = "0000000000000000000000000000000000000000";
                                    }

                                    StringBuilder sBuilder = new StringBuilder(adminlock);
                                    // An attribute named "lock" carries the whole lock string,
                                    // which replaces the stored one outright instead of being
                                    // merged character by character.
                                    if (attrName.ToLowerInvariant() != "lock")
                                    {
                                        // If the stored lock string is too short for the position,
                                        // it is padded with '0' first. For example, a length of 40
                                        // and an index of 45 gives diff 5, so 6 zeros are appended
                                        // and the length becomes 46, which makes index 45 valid.
                                        if (sBuilder.Length <= index)
                                        {
                                            int diff = (index - sBuilder.Length);
                                            sBuilder.Append('0', diff + 1);
                                        }
                                        // Only the first character of the value is used, so a
                                        // value of "10" at some index stores just '1'.
                                        sBuilder[index] = value[0];
                                    }
                                    else
                                    {
                                        sBuilder = new StringBuilder(value);
                                    }

                                    // The file is rewritten whole with the patched string.
                                    objUtil.WriteFile(APPPATH + IBCOMMON + "\\" + username + "\\", "adminall", sBuilder.ToString(), Encoding.UTF8, false);
                                    SendDatatoClients(new RemoteManageLockCommand(username, "lockcmd") { ProfileName = profile, IsProfileSpecific = false });

                                    break;
                                }
                            case "noti":
                                // Written to the account's server INI each time the item arrives,
                                // with no id check.
                                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", lineitem.Value);
                                break;
                            case "install":
                                {
                                    string installstatus = string.Empty;
                                    int currentid = 0;
                                    int previousid = 0;
                                    try
                                    {
                                        // Install ids use the same set_ key form in mprop.ini as
                                        // settings.
                                        propfileid = "set_" + attrName + "_" + username;
                                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, ref storedid);
                                        // TryParse leaves 0 on failure, so a missing or
                                        // non-numeric stored id lets any positive new id proceed.
                                        int.TryParse(storedid, out previousid);
                                        int.TryParse(id, out currentid);

                                        // Read from the machine-wide INI, not from the profile
                                        // folder.
                                        objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "masterpropinstall", ref installstatus);

                                        RemoteLog.Write_Trace("[BEFORE REMOTEINSTALL] :" + "CurrentID : " + currentid + ", PreviousID : " + previousid + ", INSTALL : " + installstatus);
                                        // A reinstall needs a strictly larger numeric id than the
                                        // stored one. An id that is not numeric parses as 0, so it
                                        // never triggers a reinstall. For example, stored "7" and
                                        // incoming "8" proceed, while stored "7" and incoming "7"
                                        // do not.
                                        if (currentid > previousid)
                                        {
                                            // The new id is stored before the reinstall is
                                            // attempted, so a failed install is not retried for
                                            // the same id.
                                            objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, id);
                                            if (installstatus == "update")
                                            {
                                                ReinstallDesktopApp(profile);
                                            }
                                        }
                                        else
                                        {
                                            RemoteLog.Write_Trace("[FAILED REMOTEINSTALLATION] :" + "CurrentID : " + currentid + ", PreviousID : " + previousid + ", INSTALL : " + installstatus);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        RemoteLog.Write_Trace("[FAILED REMOTEINSTALLATION] exception occured.\n" + ex.Message + "\n" + ex.StackTrace);
                                    }
                                    break;
                                }
                            case "arch_cleanup":
                                {
                                    propfileid = "arch_" + attrName + "_" + username;
                                    objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, ref storedid);
                                    if (storedid != id)
                                    {
                                        string archive_File_XML = string.Format("<item cmd=\"cleanup\" {0}=\"{1}\"/>", attrName, value);
                                        Parsearchivecleanup(username, profile, archive_File_XML);
                                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profile + "\\", MASTERPROPINI, ELMERAIDRIVE, propfileid, id);
                                    }
                                    break;
                                }
                        }
                    }
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "UpdatePersistant", "1");
                }
                // True only when the list had items and at least one signed-in profile matched.
                RemoteManagement.RemoteManageUtil.RemoteUtil.IsDataPropagated = lstmasterinfo.Count > 0 && profiles.Count > 0;
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParasePropagationData: " + ex.ToString());

            }
        }
        /// <summary>
        /// Reads the /Admin/User elements and, for the first whose id equals the username exactly,
        /// turns each child element into a MasterPropInfo. Returns false when data is empty, no
        /// element matches, or parsing throws. After a throw, the out list keeps the items read so
        /// far.
        /// </summary>
        bool GetUserInfoFromXML(string username, string data, out List<MasterPropInfo> lstSettingsInfo)
        {
            lstSettingsInfo = new List<MasterPropInfo>();
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // With XmlResolver set to null, no external resources are fetched while the
                    // document loads.
                    XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(data);
                    // Only the first User element whose id matches exactly is used. Each child
                    // element becomes one entry named after its tag.
                    foreach (XmlNode node in xmlDocument.SelectNodes("/Admin/User"))
                    {
                        // A User element without an id attribute throws here, and the whole parse
                        // reports false.
                        if (node.Attributes["id"].Value == username)
                        {
                            foreach (XmlNode cnode in node.ChildNodes)
                            {
                                MasterPropInfo mpinfo = new MasterPropInfo();
                                // The child's tag becomes AttributeName. Its attributes are
                                // matched by name case-insensitively, and any others are ignored.
                                mpinfo.AttributeName = cnode.Name;
                                foreach (XmlAttribute attr in cnode.Attributes)
                                {
                                    if (string.Compare(attr.Name, "id", true) == 0)
                                    {
                                        mpinfo.ID = attr.Value;
                                    }
                                    if (string.Compare(attr.Name, "type", true) == 0)
                                    {
                                        mpinfo.Type = attr.Value;
                                    }
                                    if (string.Compare(attr.Name, "bksetname", true) == 0)
                                    {
                                        mpinfo.BkpsetName = attr.Value;
                                    }
                                    if (string.Compare(attr.Name, "value", true) == 0)
                                    {
                                        mpinfo.Value = attr.Value;
                                    }
                                }
                                lstSettingsInfo.Add(mpinfo);
                            }
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
                
            }
            return false;
        }
        /// <summary>
        /// Starts a silent reinstall of the desktop app through SetupDownloadManager. It first
        /// records in the machine-wide INI which profile asked, that the install is remote, and
        /// which users had the GUI open. Manual calls are limited to once per day and announce the
        /// update to clients first.
        /// </summary>
        public void ReinstallDesktopApp(string profilename, bool isAutoUpdate = false)
        {
            string strprevDate = string.Empty;
            DateTime prevDate = DateTime.Now;
            try
            {
                string exename = ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
                // The GUI executable name is lower-cased and has ".exe" removed, the form
                // Process.GetProcessesByName takes.
                exename = exename.ToLowerInvariant().Replace(".exe", string.Empty);
                objUtil.ReadUserProfile(APPPATH + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INSTALLEDDATE", ref strprevDate);
                if (!string.IsNullOrEmpty(strprevDate))
                {
                    // Without a stored date, prevDate stays at now, but the skip check below does
                    // not apply.
                    prevDate = objUtil.GetDate(strprevDate);
                }
                DateTime curDate = objUtil.GetDate(objUtil.FormatDate());
                // A manual remote install runs at most once per calendar day, compared with the
                // recorded install date. An auto-update skips this date check.
                if (!isAutoUpdate && !string.IsNullOrEmpty(strprevDate) && curDate.Date <= prevDate.Date)
                {
                    RemoteLog.Write_Trace(string.Format("Remote Install skipped: stprevDate = {0} prevDate = {1} curDate = {2}", strprevDate, prevDate.Date.ToString(), curDate.Date.ToString()));
                    objUtil.Write_Software_Update_Trace(string.Format("Remote Install skipped: stprevDate = {0} prevDate = {1} curDate = {2}", strprevDate, prevDate.Date.ToString(), curDate.Date.ToString()));
                    return;
                }
                if (!isAutoUpdate)
                {
                    // Connected clients are told that an update is under way before the installer
                    // starts. Auto-updates skip this notice.
                    TCPIP.Instance.SendMessage(new TCPCommand(Commands.UNKNOWN, "APP_UPDATE_IN_PROGRESS"));
                }

                RemoteLog.Write_Trace("Remote Install");

                string[] loggedInprocessUsers;

                // These are the account names, without the domain, that currently run the desktop
                // GUI process. They are stored so those sessions can be relaunched after the
                // install.
                List<string> userList = Process.GetProcessesByName(exename).Select(proc => proc.WindowsIdentity().Name.Substring(proc.WindowsIdentity().Name.LastIndexOf("\\") + 1)).ToArray().ToList();
                // With no GUI process running, the list is empty and LAUNCHPROFILES is written as
                // an empty string.
                loggedInprocessUsers = userList.ToArray();

                // These INI flags are written before the download starts, so the installer side
                // can see which profile asked for the install and that it is remote.
                objUtil.WriteUserProfile(APPPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "Install", Util.StripSpecialChars(profilename));
                objUtil.WriteUserProfile(APPPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "REMOTEINSTALL", "1");
                objUtil.WriteUserProfile(APPPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "LAUNCHPROFILES", string.Join(",", loggedInprocessUsers));
                if (isAutoUpdate)
                {
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyAutoUpdate", "1");
                }
                SetupDownloadManager objDown = new SetupDownloadManager();
                // Only for app id "1" does the installer receive an explicit target directory and
                // the /silent switch. Every other app id installs /verysilent into the installer's
                // default location.
                if (APPID == "1")
                {
                    objDown.CommandlineAgs = "/DIR=\"" + EXEPATH + "\" /silent /remote /SUPPRESSMSGBOXES /NORESTART";
                }
                else
                {
                    objDown.CommandlineAgs = "/verysilent /remote /SUPPRESSMSGBOXES /NORESTART";
                }

                // Download and install run with the switches chosen above. Errors go to the
                // software update trace.
                objDown.DownloadAndInsatll();
            }
            catch(Exception ex)
            {
                objUtil.Write_Software_Update_Trace("ReinstallDesktopApp: " + ex.Message);
            }

        }

        #endregion

        #region V2

        /// <summary>
        /// Applies a lock string from JSON, taking "lockinfo" first and "lock" second, and ignoring
        /// the request when neither is present. The value replaces the user's adminall file only
        /// when its time is newer than the time stored for this profile and user.
        /// </summary>
        void ParseJsonLockData(string username, string profilename, JArray content)
        {
            try
            {
                JObject data = content[0] as JObject;
                JObject obj = new JObject();
                if (data["lockinfo"] != null)
                {
                    
                    // The property is itself JSON text holding "time" and "value".
                    obj = JObject.Parse(data["lockinfo"].ToString());
                }
                else if (data["lock"] != null)
                {
                    obj = JObject.Parse(data["lock"].ToString());
                }
                else
                {
                    return;
                }
                string strtime = string.Empty;
                // The time is kept per profile, in remotemanage.ini under "config", with the key
                // "lockinfo_" followed by the user name.
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "config", "lockinfo_" + username, ref strtime);
                // A lock update applies only when its "time" is strictly newer than the stored
                // time for this user in this profile, which keeps out stale or repeated lock
                // pushes.
                if (!string.IsNullOrEmpty(strtime) && (long.Parse(obj["time"].ToString()) - long.Parse(strtime)) <= 0)
                {
                    return;
                }
                // The lock file is written per user, not per profile, so the notification below is
                // sent with IsProfileSpecific false.
                objUtil.WriteFile(APPPATH + IBCOMMON + "\\" + username + "\\", "adminall", obj["value"].ToString(), Encoding.UTF8, false);
                SendDatatoClients(new RemoteManageLockCommand(username, "lockcmd") { ProfileName = profilename, IsProfileSpecific = false });
                // The time is recorded only after the file write and the notification, so a
                // failure before this point lets the same update be tried again.
                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "config", "lockinfo_" + username, obj["time"].ToString());

            }
            catch (Exception e)
            {
                RemoteLog.Write_Trace("ParseJsonLockData: " + e.Message);
            }
        }

        /// <summary>
        /// Applies archive cleanup values from JSON. Direct data is used as it is. Propagated data
        /// keeps only the three cleanup keys, each filtered by its own stored time in the profile's
        /// remotemanage.ini. Non-empty values are written to the user's server INI, and clients are
        /// notified even when nothing was written.
        /// </summary>
        void ParseJsonArchivecleanup(string username, string profilename, object content, bool IsPropData)
        {
            try
            {
                Dictionary<string, string> data;
                if (!IsPropData)
                {
                    // Direct data has no time check and is written whatever is stored.
                    data = RemoteUtil.ConvertFromJObject(content);
                }
                else
                {
                    JObject newdetails = new JObject();
                    JObject viewables = (content as JArray)[0] as JObject;
                    var archiveCleanupPropertyList = new List<string>() { "arch_cleanup_checked", "freq_days", "freq_percent" };
                    // Only the three archive cleanup keys are taken from the propagated object.
                    // Each must carry its own newer "time" to be applied.
                    foreach (KeyValuePair<string, JToken> item in new JObject(viewables.Properties().Where(iterator => archiveCleanupPropertyList.Contains(iterator.Name) && iterator.Value != null && !string.IsNullOrEmpty(iterator.Value.ToString()))))
                    {
                        try
                        {
                            JObject obj = JObject.Parse(item.Value.ToString());
                            string strtime = string.Empty;
                            objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "config", item.Key + "_" + username, ref strtime);
                            // This is the same strictly-newer rule as for settings, but the times
                            // live under "config" with the key name, "_" and the user name.
                            if ((string.IsNullOrEmpty(strtime) || (long.Parse(obj["time"].ToString()) - long.Parse(strtime)) > 0))
                            {
                                newdetails.Add(item.Key, JObject.Parse(item.Value.ToString())["value"]);
                                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "config", item.Key + "_" + username, obj["time"].ToString());
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    var time = (content as JArray)[0] as JObject ;

                    var timedata = time.Properties().Where(X => X.Name == "freq_percent").FirstOrDefault();

                    // Only accepted keys reach data, so a propagation where every key is stale
                    // leaves it empty and nothing is written.
                    data = RemoteUtil.ConvertFromJObject(newdetails);
                    
                }
                // Once data is non-empty, each of the three keys is read when present. A missing
                // key is treated as empty and is not written.
                if (data.Count > 0)
                {
                    string arch_cleanup_checked = data.ContainsKey("arch_cleanup_checked") ? data["arch_cleanup_checked"].Trim() : string.Empty;
                    string freq_days = data.ContainsKey("freq_days") ? data["freq_days"].Trim() : string.Empty;
                    string freq_percent = data.ContainsKey("freq_percent") ? data["freq_percent"].Trim() : string.Empty;

                    if (!string.IsNullOrEmpty(arch_cleanup_checked))
                    {
                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", arch_cleanup_checked);
                    }
                    if (!string.IsNullOrEmpty(freq_days))
                    {
                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", freq_days);
                    }
                    if (!string.IsNullOrEmpty(freq_percent))
                    {
                        objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", freq_percent);
                    }
                }
                // Here the user name also fills the profile argument and ProfileName.
                SendDatatoClients(new RemoteManagArchiveCleanupCommand(username, username, string.Empty,data) { ProfileName = username, IsProfileSpecific = true });
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Parsearchivecleanup: " + ex.Message);

            }
        }

        /// <summary>
        /// JSON form of the backup set names parser, with the same add and delete rules. cmd and
        /// bkpsetname come from the converted dictionary. A missing cmd key throws and is logged,
        /// and any other cmd does nothing.
        /// </summary>
        void ParseJsonBackupsetNames(WebManageDataDetails requestdetails)
        {
            try
            {

                Dictionary<string, string> data = RemoteUtil.ConvertFromJObject(requestdetails.content);
                if (data["cmd"] == "add")
                {
                    string bkpsetname = data["bkpsetname"];
                    List<string> bkpsetnames = new List<string>();
                    objUtil.ReadXMLBackupsetWithProfile(requestdetails.Username, ref bkpsetnames, (int)BackupSetType.FILE, Util.StripSpecialChars(requestdetails.ProfileName));
                    // The duplicate check ignores case, as in the text form.
                    if (bkpsetnames.Any(bkpname => bkpname.ToLowerInvariant() == bkpsetname.ToLowerInvariant()))
                    {
                        RemoteLog.Write_Trace(bkpsetname + " already exists");
                        return;
                    }
                    if (objUtil.WriteBackupSetXML(bkpsetname, requestdetails.Username, requestdetails.ProfileName, BackupSetType.FILE))
                    {
                        SendDatatoClients(new RemoteManagBkpsetNameCommand(requestdetails.Username, requestdetails.ProfileName, true, bkpsetname) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    }

                }
                else if (data["cmd"] == "del")
                {
                    string bkpsetname = data["bkpsetname"];
                    if (objUtil.RemoveBackupSet(bkpsetname, BackupSetType.FILE, requestdetails.Username, requestdetails.ProfileName))
                    {
                        SendDatatoClients(new RemoteManagBkpsetNameCommand(requestdetails.Username, requestdetails.ProfileName, false, bkpsetname) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    }

                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParseBackupsetNames: " + ex.Message);
            }

        }

        /// <summary>
        /// JSON form of the status parser. "dk" carries the disable value and "blc" the block
        /// value, with the same writes and events as the attribute-text form.
        /// </summary>
        public bool ParseJsonStatus(WebManageDataDetails requestdetails)
        {

            Util objUtil = new Util(APPPATH, EXEPATH, requestdetails.ProfileName);
            string DisableValue = string.Empty;
            try
            {
                Dictionary<string, string> data = RemoteUtil.ConvertFromJObject(requestdetails.content);
                #region Controlling Disable & Block
                // Keys are matched exactly. A request with neither key changes nothing and returns
                // true.
                if (data.Keys.Contains("dk"))
                {
                    DisableValue = data["dk"];

                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", DisableValue == "1" ? "0" : string.Empty);

                    string cmd = string.Format("<type=\"disable\" value=\"{0}\"/>", DisableValue);
                    if (RemotemanageStatusChanged != null)
                    {
                        RemotemanageStatusChanged(requestdetails.ProfileName);
                    }
                }
                if (data.Keys.Contains("blc"))
                {
                    string value = data["blc"];

                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + requestdetails.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", value);

                    string cmd = string.Format("<type=\"block\" value=\"{0}\"/>", value);

                    SendDatatoClients(new RemoteManageStatusCommand(requestdetails.Username, cmd) { ProfileName = requestdetails.ProfileName, IsProfileSpecific = true });
                    if (RemotemanageStatusChanged != null)
                    {
                        RemotemanageStatusChanged(requestdetails.ProfileName);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {

            }
            
            if (DisableValue == "1")
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// Starts a backup for a BKP_PROGRESS request whose JSON names a backup set. The name
        /// replaces Data before the event and StartBackup see the request.
        /// </summary>
        void ParseJsonProgress(WebManageDataDetails requestdetails)
        {
            try
            {
                Dictionary<string, string> data = RemoteUtil.ConvertFromJObject(requestdetails.content);
                if (requestdetails.DataType == ChannelType.BKP_PROGRESS)
                {
                    // A missing backupsetname key throws and is logged instead of being ignored.
                    string backupsetname = data["backupsetname"];
                    if (!string.IsNullOrEmpty(backupsetname))
                    {
                        // This overwrites Data on the request object itself, so any later reader
                        // of this request sees the set name instead of the original text.
                        requestdetails.Data = backupsetname;
                        BackupProcess obj_Backup = new BackupProcess(APPPATH, EXEPATH);
                        BackupStatusEvent?.Invoke(requestdetails);
                        // true here, where the text path passes false.
                        obj_Backup.StartBackup(requestdetails, true);

                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Error occured in ParseJsonProgress, message : " + ex.Message);
            }
           
        }


        /// <summary>
        /// Filters propagated schedule data by time before applying it. Each array element is one
        /// backup set. Every attribute other than bksetname and systime must be JSON with its own
        /// "time" and "value", and it is kept only when newer than the stored time. The filtered
        /// records go to ParseJsonSchedulerData with the master-channel flag set.
        /// </summary>
        public void ParaseSchPropagationJsonData(string username, string profilename, object data, bool forceupdate)
        {
            List<string> profiles = new List<string>();
            string backupsetcontent = string.Empty;
            try
            {
                
                JArray viewBackupsetsList = data as JArray;
                JArray SchedulerRecordList = new JArray();
                foreach (JObject singleScheduledBackupsetDetails in viewBackupsetsList)
                {
                    JObject newdetails = new JObject();
                    foreach (KeyValuePair<string, JToken> item in new JObject(singleScheduledBackupsetDetails.Properties().Where(iterator => iterator.Name != "bksetname" && iterator.Name != "systime" && iterator.Value != null && !string.IsNullOrEmpty(iterator.Value.ToString()))))
                    {
                        try
                        {
                            string strtime = string.Empty;
                            JObject obj = JObject.Parse(item.Value.ToString());
                            // Scheduler times are tracked per attribute, per backup set and per
                            // user. For example, "freq_Default BackupSet_alice".
                            string key = item.Key + "_" + singleScheduledBackupsetDetails["bksetname"]?.ToString() + "_" + username;
                            // Times are read from the "scheduler" section of the profile's
                            // remotemanage.ini.
                            objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "scheduler", key, ref strtime);
                            if (string.IsNullOrEmpty(strtime) || (long.Parse(obj["time"].ToString()) - long.Parse(strtime)) > 0)
                            {
                                // The stored time advances as soon as the attribute is accepted,
                                // before the scheduler parser runs. A later failure in that parser
                                // therefore does not cause a retry of this value.
                                newdetails.Add(item.Key, obj["value"]);
                                objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + profilename + "\\", WEBMANAGEINI, "scheduler", key, obj["time"].ToString());
                            }

                        }
                        catch (Exception e)
                        {
                        }
                    }
                    // bksetname is always set, even when no attribute was newer, so
                    // ParseJsonSchedulerData can identify the set. That method then drops records
                    // where this is the only key.
                    newdetails["bksetname"] = singleScheduledBackupsetDetails["bksetname"]?.ToString() + "_" + profilename;
                    
                    SchedulerRecordList.Add(newdetails);
                }
                // All records go in one call, so a single client notification follows.
                ParseJsonSchedulerData(username, profilename, SchedulerRecordList, true);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParaseSchPropagationJsonData: " + ex.Message);
            }
        }

        /// <summary>
        /// JSON form of the schedule parser. Records holding only one key are dropped first. For
        /// each remaining record it finds or creates the schedule entry, applies the known
        /// attributes in alphabetical order, and writes the entry if it has a next-transfer time.
        /// One notification with the last set name follows.
        /// </summary>
        void ParseJsonSchedulerData(string username, string profilename, object data, bool bCallfromMasterChannel)
        {
            string s_BkpsetName = string.Empty;
            bool isStopScheduleFromRemote = false;
            List<string> lstSkippedSettings = new List<string>() { "freq", "nxttrftime", "cutoff", "email", "desknoti",
                                                                    "misssch", "mailnoti"};
            string settingsLockValues = objUtil.GetRemoteManageLockSettings(username);
            List<Dictionary<string, string>> data1 = new List<Dictionary<string, string>>();
            try
            {
                // A record with exactly one key is dropped, whatever that key is. A record with
                // two or more keys must contain bksetname, or the lookup below throws.
                List<Dictionary<string, string>> schData = (data as JArray).ToObject<List<Dictionary<string, string>>>()
                    .Where(item => item.Count > 1).ToList();
                foreach (Dictionary<string, string> onebackupset in schData)
                {
                    s_BkpsetName = onebackupset["bksetname"];
                    isStopScheduleFromRemote = false;
                    // The d prefix needs the exact, case-sensitive "Default" start, as in the text
                    // parser.
                    string lockValueHead = s_BkpsetName.StartsWith("Default") ? "d" : "l";
                    SchBackup objschback = new SchBackup(APPPATH, EXEPATH);
                    int i_recordCount = 0;
                    Scheduledval Schval = new Scheduledval();
                    objschback.LoadSchData(ref Schval, true, false, false, ref i_recordCount);
                    List<Scheduledval> m_schvallist = objschback.m_schlist;
                    Scheduledval schUser = new Scheduledval();
                    Scheduler objsch = new Scheduler(APPPATH);

                    if (m_schvallist.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(s_BkpsetName))
                        {
                            try
                            {
                                schUser = m_schvallist.First(schval => (schval.BackupsetName.ToLowerInvariant() == s_BkpsetName.ToLowerInvariant() && schval.username.ToLowerInvariant() == username.ToLowerInvariant()));
                            }

                            catch (Exception Ex)
                            {

                                FillSchDefaultValue(username, s_BkpsetName, profilename, ref schUser);

                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(s_BkpsetName))
                    {
                        FillSchDefaultValue(username, s_BkpsetName, profilename, ref schUser);
                    }

                    // Attributes are applied in alphabetical order: cutoff, desknoti, email, freq,
                    // mailnoti, misssch, nxttrftime. So a new frequency is set before nxttrftime
                    // is computed from it, and a mail address arrives before mailnoti can clear
                    // it.
                    foreach (string schtmpval in lstSkippedSettings.OrderBy(item => item))
                    {
                        if (onebackupset.ContainsKey(schtmpval))
                        {
                            // Master-channel calls, which include every propagated record, skip
                            // this lock check.
                            if (!bCallfromMasterChannel && RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo.ContainsKey(lockValueHead + schtmpval) && settingsLockValues[RemoteManagement.RemoteManageUtil.RemoteUtil.LockBitInfo[lockValueHead + schtmpval]] == '1')
                            {
                                continue;
                            }
                            string schValue = onebackupset[schtmpval];

                            if (schtmpval.ToLowerInvariant() == "nxttrftime")
                            {
                                // A freq of "immediate" or "hourly" in the same record is applied
                                // first, because freq sorts before nxttrftime, so the nxttrftime
                                // value is then ignored.
                                if (schUser.ScheduledForDay.ToLowerInvariant() != "immediate" && schUser.ScheduledForDay.ToLowerInvariant()!= "hourly")
                                {
                                    schUser.Nexttransfer = schValue;
                                    string[] dateValues = schUser.Nexttransfer.Trim().Split(' ');
                                    if (dateValues.Length >= 1)
                                    {
                                        string date = DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                                        string time = string.Empty;
                                        if (dateValues.Length == 1)
                                        {
                                            time = dateValues[0];
                                        }
                                        else
                                        {
                                            time = dateValues[1];
                                        }
                                        string nexttranfer = objsch.DaysAdd(schUser.ScheduledForDay, DateTime.ParseExact(date.Trim(), "MM-dd-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(time, "H:mm:ss", CultureInfo.InvariantCulture), true);
                                        string timeformat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                                        schUser.Nexttransfer = DateTime.ParseExact(nexttranfer, timeformat, CultureInfo.CurrentCulture).ToString();
                                    }
                                }
                                continue;
                            }

                            if (schtmpval.ToLowerInvariant() == "freq")
                            {
                                string strCutomDay = string.Empty;

                                if (string.IsNullOrEmpty(schValue))
                                {
                                    isStopScheduleFromRemote = true;
                                    // The break leaves the attribute loop. In alphabetical order,
                                    // cutoff, desknoti and email have already been applied, while
                                    // mailnoti, misssch and nxttrftime are skipped.
                                    break;
                                }

                                if (schValue.ToLowerInvariant() == "immediate")
                                {
                                    schUser.Nexttransfer = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                                    schUser.ScheduledForDay = schUser.Frequency = schValue;
                                }
                                else
                                {
                                    if (schValue.ToLowerInvariant() == "hourly" || string.IsNullOrEmpty(schUser.Nexttransfer))
                                    {
                                        strCutomDay = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        strCutomDay = schUser.Nexttransfer;
                                    }

                                    if (!string.IsNullOrEmpty(strCutomDay))
                                    {
                                        string[] sch_upd_values = strCutomDay.Split(' ');

                                        if (sch_upd_values.Length >= 2)
                                        {
                                            schUser.Nexttransfer = objsch.DaysAdd(schValue, DateTime.ParseExact(sch_upd_values[0], "MM-dd-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(sch_upd_values[1], "H:mm:ss", CultureInfo.InvariantCulture), true);
                                        }

                                    }

                                    schUser.ScheduledForDay = schUser.Frequency = schValue;
                                }

                                continue;

                            }

                            if (schtmpval.ToLowerInvariant() == "cutoff")
                            {
                                // cutoff sorts first, so it sees the stored or default
                                // next-transfer time, not one that freq in the same record would
                                // set.
                                if (!string.IsNullOrEmpty(schUser.Nexttransfer))
                                {
                                    if (!string.IsNullOrEmpty(schValue))
                                    {
                                        schValue = DateTime.Parse(schValue, CultureInfo.InvariantCulture).ToLongTimeString();
                                    }

                                    schUser.CuttOffTime = schValue.Replace('.', ':').Replace('-', ':').Replace(',', ':');
                                    objUtil.WriteUserServerProfile($"{s_BkpsetName}_Cutoff",schUser.CuttOffTime , username);
                                    
                                }
                            }

                            if (schtmpval.ToLowerInvariant() == "email")
                            {
                                schUser.Mailto = LimitEmails(schValue, 5);
                            }

                            if (schtmpval.ToLowerInvariant() == "mailnoti")
                            {
                                schUser.mailnoti = schValue;
                                if (string.IsNullOrEmpty(schValue) || schValue == "0")
                                {
                                    schUser.Mailto = string.Empty;
                                }
                            }

                            if (schtmpval.ToLowerInvariant() == "desknoti")
                            {
                                objUtil.WriteUserProfile(APPPATH + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", schValue);
                            }

                            if (schtmpval.ToLowerInvariant() == "misssch")
                            {
                                objUtil.WriteUserProfile(APPPATH + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", schValue);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(schUser.Nexttransfer))
                    {
                        objschback.WriteSchData(schUser, username, isStopScheduleFromRemote, true,false);
                    }
                    else
                    {
                        RemoteLog.Write_Trace("ParseJsonSchedulerData: " + username + " nxttrftime is empty." + data);
                    }

                }

                // Sent even when no record was processed, in which case the set name is empty.
                SendDatatoClients(new RemoteManageSchCommand(username, s_BkpsetName, string.Empty, profilename, "SchCmdtoMainUI") { ProfileName = profilename, IsProfileSpecific = true });
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParseJsonSchedulerData: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps at most maxCount non-empty ';'-separated addresses, joined with "; ". For example,
        /// with 5, "a;b;;c" becomes "a; b; c". Empty input is returned as it is.
        /// </summary>
        private static string LimitEmails(string value, int maxCount)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Trim runs before the empty filter, so entries made only of spaces are dropped
                // too. Take stops at maxCount.
                var mails= value.Split(';').Select(e => e.Trim()).Where(e => !string.IsNullOrEmpty(e)).Take(maxCount);
                return string.Join("; ", mails);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Applies backup set content from JSON. Direct data is a list of entries whose paths
        /// replace the named set. Propagated data is a list of sets, each with its own time, merged
        /// into the profile's default or local set. Errors are logged.
        /// </summary>
        private void ParseJsonBkpsetData(WebManageDataDetails bkpsetrequestdetails)
        {
            try
            {
                // In JSON mode, Data holds the backup set name and not request text.
                string sBackupsetName = bkpsetrequestdetails.Data;
                if (!String.IsNullOrEmpty(sBackupsetName))
                {
                    string content = string.Empty;
                    if (content != null)
                    {
                        if(!bkpsetrequestdetails.IsPropData)
                        {
                            if ((bkpsetrequestdetails.content as JArray) is JArray)
                            {
                                // Only each entry's path is used here. The chk flag matters only
                                // on the propagation path.
                                content = string.Join(Environment.NewLine, System.Linq.Enumerable.Select((bkpsetrequestdetails.content as JArray).ToObject<List<BackupsetStats>>(), x => x.path)
                                    .Where((item) =>
                                    {
                                        // Entries that are empty or contain only slashes or
                                        // backslashes are dropped.
                                        return !string.IsNullOrEmpty(item.TrimEnd(new[] { '/', '\\' })) && !string.IsNullOrWhiteSpace(item.TrimEnd(new[] { '/', '\\' }));
                                    }));
                            }
                            else
                                content = string.Empty;
                            // Direct data goes in with IsPropData false, so the result is one list
                            // under the set's own type.
                            var blist = UpdateBackupsetDetails(bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, sBackupsetName, content,false);
                            UpdateBackupSetFilesAndEnumerate(bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, sBackupsetName, blist);
                        }
                        else
                        {
                            //Backupset propagation is only for Default backup and Mapped drive
                            //parse it every time when it comes in to rm directory
                            //update if file time is greater than the old files.
                            foreach(var item in (JArray)bkpsetrequestdetails.content)
                            {
                                // Propagated sets whose names contain "_" are skipped, so
                                // platform-suffixed sets such as "_mac" or "_linux" are never
                                // applied here.
                                if(item["bkpsetname"].ToString().Contains("_") || item["bkpsetname"].ToString().ToLowerInvariant().EndsWith("_mac") || item["bkpsetname"].ToString().ToLowerInvariant().EndsWith("_linux"))
                                {
                                    continue;
                                }

                                // bkpcontent is JSON text holding "time" and a "value" that is
                                // itself a JSON array of entries.
                                JObject obj = JObject.Parse(item["bkpcontent"].ToString());

                                string strtime = string.Empty;
                                // The time key is the incoming set name, "_" and the user name,
                                // under "backupset" in the profile's remotemanage.ini.
                                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + bkpsetrequestdetails.ProfileName + "\\", WEBMANAGEINI, "backupset", item["bkpsetname"].ToString() + "_" + bkpsetrequestdetails.Username, ref strtime);
                                if (string.IsNullOrEmpty(strtime) || (long.Parse(obj["time"].ToString()) - long.Parse(strtime)) > 0)
                                {
                                    // The target is the profile's default set or local set, chosen
                                    // by each item's name.
                                    sBackupsetName = (item["bkpsetname"].ToString().ToLowerInvariant().StartsWith("default") ? DEFAULTBKPSET : "LocalBackupSet_") + bkpsetrequestdetails.ProfileName;

                                    // Entries are merged into the existing set content, with adds
                                    // and removals applied.
                                    WriteBackupsetFromPropJsonData(bkpsetrequestdetails.Username, bkpsetrequestdetails.ProfileName, sBackupsetName, JArray.Parse(obj["value"].ToString()).ToObject<List<BackupsetStats>>());

                                    // The write logs its own errors, so a failed merge still
                                    // advances the stored time.
                                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\" + bkpsetrequestdetails.ProfileName + "\\", WEBMANAGEINI, "backupset", item["bkpsetname"].ToString() + "_" + bkpsetrequestdetails.Username, obj["time"].ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ParseJsonBkpsetData: " + ex.Message);

            }
        }

        /// <summary>
        /// Writes each typed list to its backup set and tells clients about each one. It then
        /// queues enumeration or raises BackupsetUpdateEvent by the same client-type rules as
        /// ParseBkpsetData, except that a dedup user's non-default set raises the event here.
        /// </summary>
        private void UpdateBackupSetFilesAndEnumerate(string username, string profilename, string bkpsetname, Dictionary<BackupSetType, List<string>> bkpSetCollection)
        {
            foreach (var _bkpset in bkpSetCollection)
            {
                // Every type other than file or local drive is written to the per-profile
                // mapped-drive online set.
                bkpsetname = (_bkpset.Key == BackupSetType.FILE || _bkpset.Key == BackupSetType.LOCALDRIVE) ? bkpsetname : $"MappedDriveBackupSet_Online_{profilename}";
                objUtil.WriteBackupSetXML(bkpsetname, username, profilename, _bkpset.Key);
                // Empty and slash-only paths are dropped before the content is written, as on the
                // direct JSON path.
                objUtil.WriteBackupSetContent(bkpsetname, username, string.Join(Environment.NewLine, _bkpset.Value.Where(item => !string.IsNullOrEmpty(item.TrimEnd(new[] { '/', '\\' })) && !string.IsNullOrWhiteSpace(item.TrimEnd(new[] { '/', '\\' })))));
                objUtil.Write_Trace($"Prop Bkpset: {bkpsetname} :: {string.Join(Environment.NewLine, _bkpset.Value)}");
                SendDatatoClients(new RemoteManageBkpSetCommand(username, bkpsetname, profilename, "BkpsetCmd") { ProfileName = profilename, IsProfileSpecific = true });

                if (Util.IsThinClient)
                {
                    if (bkpsetname.ToLowerInvariant().StartsWith("default") || bkpsetname.ToLowerInvariant().StartsWith("local"))
                    {
                        FileEnumRequest objReq = new FileEnumRequest(bkpsetname, username, profilename, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL);
                        FileEnumHandler.Instance.EnqueueRequest(objReq);
                        objUtil.Write_Trace("Remote Manage backupset reenumeration for " + bkpsetname);
                        objUtil.Write_Trace("ParseBkpsetData RefreshCDPDictionary.");
                    }
                    
                    // On thin clients the CDP dictionary refresh runs only for default sets.
                    if (bkpsetname.ToLowerInvariant().StartsWith("default"))
                        new Thread(CDPBkpsetUtil.Instance.RefreshCDPDictionary).Start();
                }
                else if (UtilDedup.Instance.IsDedupServerUser(username) && bkpsetname.ToLowerInvariant().StartsWith("default"))
                {
                    FileEnumRequest objReq = new FileEnumRequest(bkpsetname, username, profilename, false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL);
                    FileEnumHandler.Instance.EnqueueRequest(objReq);
                    objUtil.Write_Trace("Remote Manage backupset reenumeration for " + bkpsetname);

                    objUtil.Write_Trace("ParseBkpsetData RefreshCDPDictionary.");
                    new Thread(CDPBkpsetUtil.Instance.RefreshCDPDictionary).Start();

                }
                else
                {
                    BackupsetUpdateEvent?.Invoke(username, profilename, bkpsetname);
                }

            }
        }

        private Dictionary<BackupSetType, List<string>> UpdateBackupsetDetails(string username, string profilename, string bkpsetname, string bkpsetdata, bool IsPropData)
        {
            try
            {
                // The set's own type comes from its name: a localbackupset_ prefix means local
                // drive, and anything else means file.
                BackupSetType type = bkpsetname.ToLowerInvariant().StartsWith("localbackupset_") ? BackupSetType.LOCALDRIVE : BackupSetType.FILE;
                Dictionary<BackupSetType, List<string>> lsbkpsetcontent = new Dictionary<BackupSetType, List<string>>();
                if (IsPropData)
                {
                    // Propagated data is split into default and mapped-drive sets by the utility.
                    // Direct data stays as a single list of the set's own type.
                    lsbkpsetcontent = objUtil.ParseDefaultAndMappedDriveBkpSets(bkpsetdata.Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries).ToList(), type);
                }
                else
                {
                    // Direct data is split on CR and LF without removing empty entries, so a CRLF
                    // line end leaves empty strings. They are dropped later when the content is
                    // written.
                    lsbkpsetcontent.Add(type, bkpsetdata.Split(Environment.NewLine.ToArray()).ToList());
                }
                return lsbkpsetcontent;
                
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("UpdateBackupsetDetails: " + ex.Message);
                // A null return means parsing failed. The propagation caller checks for it before
                // writing.
                return null;
            }

        }

        /// <summary>
        /// Merges propagated entries into an existing set. Each path is resolved as in
        /// ParsePropagateBkpSetData, but here an entry is an add unless its chk is "0". The merged
        /// content is split by type and written through UpdateBackupSetFilesAndEnumerate after
        /// impersonation ends.
        /// </summary>
        void WriteBackupsetFromPropJsonData(string username, string profilename, string backupsetname, List<BackupsetStats> content)
        {
            List<string> lstbkpsetcontent = new List<string>();
            List<string> lstremovecontent = new List<string>();
            try
            {
                // The ".domain" part is removed from the profile name before impersonating, as in
                // ParsePropagateBkpSetData.
                string pname = !string.IsNullOrEmpty(Environment.UserDomainName) ? profilename.Replace($".{Environment.UserDomainName}", string.Empty) : profilename;

                Dictionary<BackupSetType, List<string>> bkpsetNameDataList;

                using (ImpersonationUtil.ImpersonateAsUser(Util.GetUpdatedProfileName(pname)))
                {
                    RemoteLog.Write_Trace("[DOMAIN-AI] : " + Environment.UserDomainName);
                    RemoteLog.Write_Trace("[ORIGPNAME] : " + profilename);
                    RemoteLog.Write_Trace("[ENVPNAME] : " + pname);


                    content.ForEach(item =>
                    {
                        string path = item.path;

                        if (path.EndsWith("\\"))
                        {
                            path = path.TrimEnd(new[] { '\\' });
                            path = path + "\\"; // for relative path
                        }
                        //for filtering the selecteditems
                        bool selecteditem = item.chk != "0";

                        //some special win folders doesn't have the desired path when given %location%
                        string strspecialnames = SpecialFolderMapper(path.TrimEnd(new[] { '\\' }).ToLowerInvariant()) + "\\"; // for relative path

                        RemoteLog.Write_Trace("path : " + path);
                        // Paths that start with "%" and end with a backslash are treated as
                        // environment-variable entries, as in the text propagation parser.
                        if (!string.IsNullOrEmpty(path) && path.StartsWith("%") && path.EndsWith("\\"))
                        {
                            if (path.EndsWith("\\"))
                            {
                                path = path.TrimEnd(new[] { '\\' });
                            }
                            if (path.EndsWith("%"))
                            {
                                path = path.TrimEnd(new[] { '%' });
                                path = path.TrimStart(new[] { '%' });

                                try
                                {
                                    path = path.Trim();
                                    string envpath = Environment.GetEnvironmentVariable(path);

                                    RemoteLog.Write_Trace("[ENVPATH] " + envpath + "bkpset : " + path + "bkplength : " + path.Length);

                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.User);
                                    }
                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.Process);
                                    }
                                    if (string.IsNullOrEmpty(envpath))
                                    {
                                        envpath = Environment.GetEnvironmentVariable(path, EnvironmentVariableTarget.Machine);
                                    }

                                    RemoteLog.Write_Trace("[ENVPATHVAL] " + envpath);

                                    path = (string.IsNullOrEmpty(envpath) ? path : envpath) + "\\"; // for relative path
                                }
                                catch (Exception ex)
                                {

                                }




                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }

                            }
                            else
                            {
                                path = Environment.ExpandEnvironmentVariables(path) + "\\"; // for relative path
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }
                            }
                        }
                        else
                        {
                            // The root\ and user\ shorthands expand to fixed drives or the user
                            // folder, and the return ends handling of this entry only.
                            if (!string.IsNullOrEmpty(path) && path.ToLowerInvariant() == "root\\" || path.ToLowerInvariant() == "user\\")
                            {
                                List<string> rpath = GetAllMatchingPaths(path.ToLowerInvariant());
                                if (selecteditem)
                                {
                                    lstbkpsetcontent.AddRange(rpath);
                                }
                                else
                                {
                                    lstremovecontent.AddRange(rpath);
                                }
                                return;
                            }
                            else if (path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "my music" ||
                                     path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "my video" ||
                                     path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "my pictures")
                            {
                                // GetSpecialFolder gets the path text itself for these three
                                // names. An empty answer falls back to the mapped folder of the
                                // impersonated user.
                                string pathvalue = objUtil.GetSpecialFolder(profilename, path);
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "my documents")
                            {
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "Personal");
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "my desktop")
                            {
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "Desktop");
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }
                            }
                            else if (path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "downloads" || path.TrimEnd(new[] { '\\' }).ToLowerInvariant() == "download")
                            {
                                //downloads folder
                                string pathvalue = objUtil.GetSpecialFolder(profilename, "{374DE290-123F-4565-9164-39C4925E467B}");
                                // The registry-based path is the second choice, and the
                                // lower-cased name with a backslash is the last.
                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = GetDownloadPath();

                                if (string.IsNullOrEmpty(pathvalue))
                                    pathvalue = strspecialnames;
                                else
                                    pathvalue = pathvalue + "\\";

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(pathvalue);
                                }
                                else
                                {
                                    lstremovecontent.Add(pathvalue);
                                }

                            }
                            else
                            {

                                if (selecteditem)
                                {
                                    lstbkpsetcontent.Add(path);
                                }
                                else
                                {
                                    lstremovecontent.Add(path);
                                }
                            }
                        }
                    });
                    // The merged content already includes the existing set with these adds and
                    // removals applied. It is then split by set type and written.
                    string lsbkpsetcontent = objUtil.UpdatedBackupSetContent(backupsetname, username, profilename, lstbkpsetcontent, lstremovecontent);


                    // Passed with IsPropData true, so the utility separates default and
                    // mapped-drive entries.
                    bkpsetNameDataList = UpdateBackupsetDetails(username, profilename, backupsetname, lsbkpsetcontent,true);
                }

                if (bkpsetNameDataList != null)
                { 
                    // Writing happens after the impersonation scope has ended, under the process's
                    // own identity.
                    UpdateBackupSetFilesAndEnumerate(username, profilename, backupsetname, bkpsetNameDataList);
                }
                
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("GetBackupsetFromPropJsonData: " + ex.Message);
            }
            
        }

        #endregion
    }

}
