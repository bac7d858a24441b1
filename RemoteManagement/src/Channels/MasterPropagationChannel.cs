/*
 * Keeps one user's remote-management link with the server. A loop on its own thread long-polls the
 * user's master propagation group and raises decrypted pushed content through
 * MasterPropagationDataReceived. The same loop sends a status report after each authentication
 * failure and about every 15 minutes; the constructor sends the first one. UpdateBkpStatustoAdmin
 * and ReadMasterPropagationChannel are separate calls that use the same server address, port and
 * token. The shared servertoken supplies the st value for every request, and the process-wide
 * RemoteUtil.RunOldAPI flag picks the request format; a reset reply to a status report can switch
 * it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Threading;
using GarviNix.Connect;
using System.Security;
using GarviNix.Utility;
using Microsoft.Win32;
using RemoteManagement.RemoteManageUtil;

using GarviNix.AppResource;

namespace RemoteManagement.Channels
{
    /// <summary>
    /// Polls the master propagation group for pushed settings on its own thread and reports
    /// liveness, account status, alerts and the last backup result for UserName.
    /// </summary>
    public class MasterPropagationChannel
    {        
        /// <summary>
        /// Base name for the poll group ("_master_prop_grp" appended) and the stored-value key
        /// ("_master_prop_serv_grp" appended). With ELMERAID removed, it is also sent as the
        /// account name.
        /// </summary>
        private String UsernameforChannel = String.Empty;            
        private String APPPATH = String.Empty;
        private String EXEPATH = String.Empty;

        
        /// <summary>
        /// Sent as hname in status pushes, URL-encoded for the old API and encrypted for the new
        /// one.
        /// </summary>
        private String computername = String.Empty;
        /// <summary>
        /// Sent as mid. The old API sends it without URL encoding; the new API encrypts it.
        /// </summary>
        private String macid = String.Empty;

        /// <summary>
        /// Stripped from UsernameforChannel before it is sent as the account name in status pushes.
        /// </summary>
        private String ELMERAID= "_295A88EC";
        /// <summary>
        /// These four resource values are read once in the constructor and combined into profile
        /// paths of the form APPPATH + IBCOMMON + "\" plus, for per-user data, UserName + "\".
        /// </summary>
        private String IBCOMMON  =String.Empty;
        private String IBWINSERVERINI = String.Empty;
        private String IBWINIDRIVEINI = String.Empty;
        private String ELMERAIDRIVE = String.Empty;
        
        HttpConnect httpcall;  
        Util objUtil;
        System.Windows.Forms.Timer clientdetailsUpdatetoAdmin;
        /// <summary>
        /// Refreshed from GetCompName(UserName) before every push, so the value sent is never older
        /// than the current report.
        /// </summary>
        private String nickname = String.Empty;
        /// <summary>
        /// Only old API requests send this tag as ver; new API requests always send evs004.
        /// </summary>
        private String evsVers = String.Empty;
        /// <summary>
        /// Client type sent as ct; stays "0" unless the profile marks the machine as a thin client,
        /// then "2".
        /// </summary>
        private String ct = "0";
        /// <summary>
        /// Its Token is read again at each request, so a refresh made by StartServerTime in the
        /// poll loop is picked up by the next request of any method here.
        /// </summary>
        private ServerTime servertoken;
        /// <summary>
        /// Counts status replies for log throttling. It is read and written by whichever thread
        /// calls UpdateAliveTimetoAdmin, including the constructor's thread and the poll thread.
        /// </summary>
        private int CALL_COUNT = 0;
        private bool IsThinClient = false;

        public String ServerIP { get; set; }
        public String PortNo { get; set; }
        /// <summary>
        /// Checked only at the end of each loop pass, after the 20 second wait. Setting it can
        /// therefore take up to one request plus 20 seconds to end polling. If it is already true
        /// when polling starts, one pass still runs.
        /// </summary>
        public bool Stop { get; set; }
        /// <summary>
        /// IsMemoryCall is always true for data raised from polling.
        /// </summary>
        public delegate void MasterPropagationDataReceivedHandler(String username, String data,Boolean IsMemoryCall);
        /// <summary>
        /// Raised on the polling thread. An exception from a handler reaches the loop's catch and
        /// ends polling for good.
        /// </summary>
        public event MasterPropagationDataReceivedHandler MasterPropagationDataReceived;

        /// <summary>
        /// Compared case-insensitively with the user of each logged-in profile to decide which
        /// profiles get status reports.
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// Reads the thin client flag from the profile before choosing the version tag, then sends
        /// one liveness update immediately.
        /// </summary>
        public MasterPropagationChannel(ChannelParams channelParamsObj, Boolean IsItOldAPI = false)
        {
            APPPATH = channelParamsObj.AppPath;
            EXEPATH = channelParamsObj.ExePath;
            // The resource names must be loaded before the profile read below, which builds its
            // path from IBCOMMON, IBWINIDRIVEINI and ELMERAIDRIVE.
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

            UserName = channelParamsObj.Username;            
            UsernameforChannel = channelParamsObj.UsernameforChannel;
            ServerIP = channelParamsObj.ServerIP;
            PortNo = channelParamsObj.PortNo;           
            servertoken = channelParamsObj.TokenServerTime;
            computername = channelParamsObj.MachineName;
            macid = channelParamsObj.SytemUUID;       

            httpcall = new HttpConnect(APPPATH, EXEPATH);
            objUtil = new Util(APPPATH, EXEPATH);

            String ThinClient = String.Empty;
            // Reads the IsMSP value from the common profile location into ThinClient by reference;
            // ThinClient starts empty, so nothing read leaves a normal client.
            objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsMSP", ref ThinClient);
            // Only an exact "1" after trimming counts; any other value, including empty, leaves a
            // normal client.
            if (ThinClient.Trim() == "1")
            {
                IsThinClient = true;
            }
            if (!IsThinClient)
            {
                // The version tag depends on both the thin client flag and RemoteUtil.UseHttps at
                // construction time; a later change of UseHttps does not update it.
                this.evsVers = RemoteUtil.UseHttps ? "evs004" : "evs003";
            }
            else
            {
                this.evsVers = RemoteUtil.UseHttps ? "evs005" : "evs003";
                this.ct = "2";
            }
            // Runs synchronously on the caller's thread, so construction waits for any status
            // requests it sends.
            UpdateAliveTimetoAdmin(false);
            RemoteLog.Write_Trace("MP registered for " + UserName + ":::" + ServerIP);
        }

        /// <summary>
        /// Raises the event only for non-empty decrypted content, with UserName as the owner.
        /// </summary>
        void ParseData(string httpcallOutData)
        {
            // Logged for every call, even when the content is empty and no event is raised.
            RemoteLog.Write_Trace("MasterPropagationChannel: "+ UserName);
            if (!String.IsNullOrEmpty(httpcallOutData))
            {
                // With no subscribers the content is dropped. prevseqno has already moved on, so
                // that sequence is not delivered again.
                if (MasterPropagationDataReceived != null)
                {
                    MasterPropagationDataReceived.Invoke(UserName, httpcallOutData,true);
                }
            }            
        }        
        /// <summary>
        /// Runs the poll loop on a new foreground thread, so it can keep the process alive until
        /// Stop is set; failures to start are swallowed.
        /// </summary>
        public void StartPollingThread()
        {
            try
            {
                // Each call starts a separate loop with its own sequence and counters. Every loop
                // sends its own heartbeats and shares servertoken and CALL_COUNT with the others.
                Thread taskstarter = new Thread(() =>
                {
                    StartPolling();
                });
                taskstarter.Start();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Long poll loop: one request, then a 20 second wait, repeated until Stop is true. Any
        /// exception ends the loop for good.
        /// </summary>
        void StartPolling()
        {
            ResourceDictionary.Resources.InitializeThread();
            // Old API sends the group name URL-encoded; the new API sends it encrypted.
            String username = RemoteUtil.RunOldAPI ? HttpUtility.UrlEncode(UsernameforChannel + "_master_prop_grp") : Util.EncryptContent(UsernameforChannel + "_master_prop_grp");
            // The old API request has no query yet, so parameters start with "?"; the new API URL
            // already ends in the API id, so they continue with "&".
            String delimeter = RemoteUtil.RunOldAPI ? "?" : "&";
            // The sequence parameter sent is always 1; duplicates are filtered on the client side
            // through prevseqno instead. On the new API this gives "&<CNAME>=<encrypted
            // group>&<SEQ>=1".
            String obj = String.Format(delimeter + WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", username);
            Int64 prevseqno = 0;
            string type = String.Empty;
            


            String httpcallOutData = String.Empty;
            // The command is taken again after each ok or noop reply, so a later switch to the old
            // API changes SUB from then on.
            String SUB = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
            // Proxy status is read once per loop start and reused for every poll request.
            Boolean interneturl = objUtil.GetProxyStatus();  
            // Counted for the life of the loop and checked before incrementing. The first four
            // failures (counts 0 to 3) refresh at once; from the fifth failure on, each waits two
            // minutes first.
            int invalidAuCount = 0;
            int mpiterations = 0;
            RemoteLog.Write_Trace("Started MP Channel: " + UserName);            
            try
            {
                RemoteLog.Write_Trace("msst: " + servertoken.GetServerTime());
                do
                {
                    // The old API uses POST only when HTTPS is on. The new API always uses GET and
                    // appends CON=1 to the query.
                    if (RemoteUtil.RunOldAPI)
                    {
                        httpcall.HttpWebManagePost(ServerIP + ":" + PortNo + "/", SUB, obj + "&st=" + servertoken.Token, interneturl, RemoteUtil.UseHttps ? "POST" : "GET", ref httpcallOutData);
                    }                    
                    else
                        httpcall.HttpWebManagePost(ServerIP + ":" + PortNo + "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=", SUB, obj + "&" + WebManageConstants.CON + "=1&" + WebManageConstants.ST + "=" + servertoken.Token, interneturl, "GET", ref httpcallOutData);
                    // An empty reply skips all handling and goes straight to the wait.
                    if (!String.IsNullOrEmpty(httpcallOutData))
                    {
                        type = Util.GetJsonAttribValue(WebManageConstants.TYPE, httpcallOutData);
                        // Type values are compared lowercased, so the server may send any casing.
                        if ((type.ToLowerInvariant() == WebManageConstants.DATA) || type.ToLowerInvariant() == WebManageConstants.OLDDATA)
                        {
                            Int64 currseqno = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue(WebManageConstants.SEQ, httpcallOutData)));
                            // The same sequence number means content already delivered, so it is
                            // not raised again.
                            if (currseqno != prevseqno)
                            {
                                String encryptcontent = Util.GetJsonAttribValue(WebManageConstants.CONTENT, httpcallOutData);
                                // Recorded before decrypting and raising, so this sequence number
                                // is treated as delivered even when the decrypted content is
                                // empty.
                                prevseqno = currseqno;
                                ParseData(Util.DecryptContent(encryptcontent));
                            }

                        }
                        else if (type.ToLowerInvariant() == WebManageConstants.OK || type.ToLowerInvariant() == WebManageConstants.NOOP)
                        {
                            // Adopting the server's sequence here means a later data reply with
                            // the same number is skipped. After a noop with seq 7, data with seq 7
                            // is ignored and data with seq 8 is raised.
                            String seqno = Util.GetJsonAttribValue(WebManageConstants.SEQ, httpcallOutData);
                            if (!string.IsNullOrEmpty(seqno))
                            {
                                prevseqno = Convert.ToInt64(Util.ConvertToType("int64", seqno));
                            }

                            // Rebuilds the request from the unchanged username and delimeter, so
                            // only SUB below can differ from the loop's first request.
                            obj = String.Format(delimeter + WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", username);
                            SUB = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
                        }                            
                        else if (type.ToLowerInvariant() == WebManageConstants.USER_AUTHENTICATION_FAILED)
                        {
                            RemoteLog.Write_Trace("Masterauth failed ::::" + invalidAuCount.ToString() + "  serverip= " + ServerIP);
                            if (invalidAuCount > 3)
                            {
                                RemoteLog.Write_Trace("MP 2 mins sleep");
                                Thread.Sleep(120000);
                            }
                            // Refreshes the shared token before the next poll. Other requests that
                            // read servertoken.Token also use the new value.
                            servertoken.StartServerTime(ServerIP, PortNo, false);
                            invalidAuCount++;
                            UpdateAliveTimetoAdmin(false);
                            // Restarts the 15 minute liveness cycle, since an update was just
                            // sent.
                            mpiterations = 1;
                        }                                                     
                    }
                    // The wait follows every reply type, including data, so replies are processed
                    // at most once per 20 seconds.
                    Thread.Sleep(20000);
                    mpiterations++;                    
                    // With a 20 second wait, 45 iterations is 900 seconds; resetting to 1 makes
                    // each following update come after 44 more iterations.
                    if (mpiterations % 45 == 0)
                    {//call after every 15 mins
                        mpiterations = 1;
                        UpdateAliveTimetoAdmin(false);
                    }
                } while (!Stop);
            }
            catch (Exception ex)
            {
                // Only the exception text is logged; the thread ends and nothing here restarts
                // polling.
                RemoteLog.Write_Trace(UserName + " Error MasterPropagationChannel: " + ex.ToString());
            }
            finally
            {
                RemoteLog.Write_Trace(UserName + "  MasterPropagationChannel stopped");
            }
        } 
        
        

        /// <summary>
        /// Pushes one status report for every logged-in profile whose user matches UserName,
        /// ignoring case; with no match nothing is sent.
        /// </summary>
        public void UpdateAliveTimetoAdmin(Boolean updatelastactivity)
        {                     
            try
            {
                // Each pair holds a profile name as Key and its user as Value; users with several
                // profiles get one request per profile.
                KeyValuePair<String, String>[] loggedInProfileUsers = objUtil.GetLoggedInProfileUsers();                
                String reply = string.Empty;

                for (Int32 i = 0; i < loggedInProfileUsers.Length; i++)
                {
                    KeyValuePair<String, String> profileUserPair = loggedInProfileUsers[i];
                    // A null Value or UserName throws here, and the catch below then skips every
                    // remaining profile.
                    if (profileUserPair.Value.ToLowerInvariant() == UserName.ToLowerInvariant()) //username to validate :)
                    {
                        String profilename = profileUserPair.Key;

                        nickname = objUtil.GetCompName(UserName);
                        // Sent inside at as "<server time>_<status>".
                        String BackupStatus = RemoteUtil.GetAccStatus(APPPATH, EXEPATH, UserName, profilename);                                                                        
                        String lastactivitytime = String.Empty;
                        // Last activity is only reported when the caller asks, so routine
                        // heartbeats do not move it.
                        if (updatelastactivity)
                        {
                            lastactivitytime = "&" + WebManageConstants.LA + "=" + servertoken.GetServerTime();
                        }
                        // Alerts are only added to the request when the encrypted text is
                        // non-empty.
                        String alerts = Util.EncryptContent(RemoteUtil.GetAlerts(APPPATH, EXEPATH, UserName, profilename));                        
                        if (RemoteUtil.RunOldAPI)
                        {                                                       
                            // Old API form: values are URL-encoded and placed after "?" in the
                            // second argument. POST is used when HTTPS is on.
                            httpcall.HttpWebManagePost(ServerIP + ":" + PortNo,
                                      "/" + WebManageConstants.OLDCDPUSH,
                                      "?cname=" + HttpUtility.UrlEncode(UserName) + "&" +
                                     "aname=" + HttpUtility.UrlEncode(UsernameforChannel.Replace(ELMERAID, String.Empty)) + "&" +
                                      "pname=" + HttpUtility.UrlEncode(profilename) + "&" +
                                      "hname=" + HttpUtility.UrlEncode(computername) + "&" +
                                      "mid=" + macid + "&type=win&" +
                                      "at=" + servertoken.GetServerTime() + "_" + BackupStatus +
                                     lastactivitytime + 
                                     (!string.IsNullOrEmpty(alerts)? "&as=" + alerts : string.Empty) +
                                     "&nname=" + HttpUtility.UrlEncode(nickname)
                                    + "&ver=" + evsVers + "&ct=" + ct + "&"
                                    + "st=" + servertoken.Token,
                                    objUtil.GetProxyStatus(), RemoteUtil.UseHttps ? "POST" : "GET",
                                    ref reply);
                        }                        
                        else
                        {
                            // New API form: the whole query, with each identity value encrypted,
                            // goes in the second argument and the third is empty. It is always
                            // sent with GET and the fixed version evs004.
                            httpcall.HttpWebManagePost(ServerIP + ":" + PortNo,
                                "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + RemoteUtil.GetAPICommand(WebManageConstants.CDPUSH) + "&" +
                                    WebManageConstants.CNAME + "=" + Util.EncryptContent(UserName) + "&" +
                                    WebManageConstants.PNAME + "=" + Util.EncryptContent(profilename) + "&" +
                                    WebManageConstants.HNAME + "=" + Util.EncryptContent(computername) + "&" +
                                    WebManageConstants.MID + "=" + Util.EncryptContent(macid)+"&"+
                                    WebManageConstants.NNAME + "=" + Util.EncryptContent(nickname) + "&" +
                                    WebManageConstants.ANAME + "=" + Util.EncryptContent(UsernameforChannel.Replace(ELMERAID, String.Empty)) + "&" +
                                    WebManageConstants.TYPE + "=win&"+
                                    WebManageConstants.AT + "=" + servertoken.GetServerTime() + "_" + BackupStatus +
                                    lastactivitytime +
                                    (!string.IsNullOrEmpty(alerts) ? "&" + WebManageConstants.AS + "=" + alerts : string.Empty) +
                                    "&" + WebManageConstants.VER + "=evs004&ct=" + ct + "&" +
                                    WebManageConstants.CON + "=1&" +
                                    WebManageConstants.ST + "=" + servertoken.Token,
                                String.Empty, objUtil.GetProxyStatus(), "GET",
                                ref reply);
                        }
                        // A reset reply switches this and all later requests in the process to the
                        // old API.
                        if (Util.GetJsonAttribValue(WebManageConstants.TYPE, reply) == WebManageConstants.RESET)
                        {
                            RemoteUtil.RunOldAPI = true;
                            // Once switched, every later request in the process, including poll
                            // requests after their next ok or noop reply, uses the old API
                            // constants.
                            WebManageConstants.ConvertToOldAPI();
                        }
                        // Logs only every twelfth reply to keep the trace small; CALL_COUNT is
                        // shared by all matching profiles.
                        if (CALL_COUNT % 12 == 0)
                        {
                            // Starting from 0, the 1st, 13th and 25th replies are logged: each
                            // logged call resets to 0 and then counts up to 1.
                            CALL_COUNT = 0;
                            RemoteLog.Write_Trace("[UpdateAliveTimetoAdmin] : " + reply);
                        }
                        CALL_COUNT = CALL_COUNT + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. A failure on one profile stops reports for the rest
                // in this call.
                RemoteLog.Write_Trace("UpdateAliveTimetoAdmin: " + ex.Message);
            }
           
        }

        

        /// <summary>
        /// Reports a finished backup for one profile with status, account state, alerts and last
        /// activity in one request.
        /// </summary>
        public void UpdateBkpStatustoAdmin(String profilename, string status)
        {            
            String reply = String.Empty;            
            String backupstatus = String.Empty;            
            try
            {
                nickname = objUtil.GetCompName(UserName);

                // Reads LastBackupStatus from the user's own folder, unlike the constructor, which
                // reads from the common folder.
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "LastBackupStatus", ref backupstatus);
                // Only the third character of the stored status is sent, as a suffix after status;
                // shorter or missing values add nothing. For "AB3" the suffix is "_3".
                if (!string.IsNullOrEmpty(backupstatus) && backupstatus.Length >= 3)
                {
                    backupstatus = "_" + backupstatus[2].ToString();
                }
                else
                {
                    backupstatus = String.Empty;
                }                

                // Account status is sent in at as "<server time>_<status>", the same form as in
                // heartbeats.
                String BackupStatus = RemoteUtil.GetAccStatus(APPPATH, EXEPATH, UserName, profilename);
                // Unlike heartbeats, alerts are always sent here, with an empty as value when the
                // encrypted text is empty.
                String alerts = Util.EncryptContent(RemoteUtil.GetAlerts(APPPATH, EXEPATH, UserName, profilename));                
                // Logs the encrypted names and the URL-encoded profile before the request, so a
                // failure can still be traced to its profile.
                RemoteLog.Write_Trace("[UpdateBkpStatustoAdmin-Content] :  + cname = " +
                                            Util.EncryptContent(UserName) +
                                            " &aname=" + Util.EncryptContent(UsernameforChannel.Replace(ELMERAID, String.Empty)) +
                                            "&pname=" + HttpUtility.UrlEncode(profilename));
                if (RemoteUtil.RunOldAPI)
                {                    
                    // lbs joins the caller's status with the stored suffix. For status "S" and
                    // stored "AB3" it becomes "<server time>_S_3", and la is always sent with the
                    // current server time.
                    httpcall.HttpWebManagePost(ServerIP + ":" + PortNo,
                                      "/" + WebManageConstants.OLDCDPUSH,
                                      "?cname=" + HttpUtility.UrlEncode(UserName) + "&" +
                                     "aname=" + HttpUtility.UrlEncode(UsernameforChannel.Replace(ELMERAID, string.Empty)) + "&" +
                                      "pname=" + HttpUtility.UrlEncode(profilename) + "&" +
                                      "hname=" + HttpUtility.UrlEncode(computername) + "&" +
                                      "mid=" + macid + "&type=win&" +
                                      "at=" + servertoken.GetServerTime() + "_" + BackupStatus + "&" +
                                      "as=" + alerts + "&" +
                                      "lbs=" + servertoken.GetServerTime() + "_" + status + backupstatus +
                                     "&la=" + servertoken.GetServerTime() + "&nname=" + HttpUtility.UrlEncode(nickname)
                                    + "&ver=" + evsVers + "&ct=" + ct + "&"
                                    + "st=" + servertoken.Token,
                                    objUtil.GetProxyStatus(), RemoteUtil.UseHttps ? "POST" : "GET",
                                    ref reply);
                }                
                else
                {
                    // Sends the same fields in the new API form, with values encrypted and the
                    // version fixed at evs004.
                    httpcall.HttpWebManagePost(ServerIP + ":" + PortNo,
                        "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + RemoteUtil.GetAPICommand(WebManageConstants.CDPUSH) + "&" +
                            WebManageConstants.CNAME + "=" + Util.EncryptContent(UserName) + "&" +
                            WebManageConstants.PNAME + "=" + Util.EncryptContent(profilename) + "&" +
                            WebManageConstants.HNAME + "=" + Util.EncryptContent(computername) + "&" +
                            WebManageConstants.MID + "=" + Util.EncryptContent(macid)+"&"+
                            WebManageConstants.NNAME + "=" + Util.EncryptContent(nickname) + "&" +
                            WebManageConstants.ANAME + "=" + Util.EncryptContent(UsernameforChannel.Replace(ELMERAID, string.Empty)) + "&" +
                            WebManageConstants.TYPE + "=win&" +
                            WebManageConstants.AT + "=" + servertoken.GetServerTime() + "_" + BackupStatus + "&" +
                            WebManageConstants.AS + "=" + alerts + "&" +
                            WebManageConstants.LBS + "=" + servertoken.GetServerTime() + "_" + status +  backupstatus +
                            "&" + WebManageConstants.LA + "=" + servertoken.GetServerTime() +
                            "&" + WebManageConstants.VER + "=evs004&ct=" + ct + "&" +
                            WebManageConstants.CON + "=1&" +
                            WebManageConstants.ST + "=" + servertoken.Token,
                        String.Empty, objUtil.GetProxyStatus(), "GET",
                        ref reply);
                }
                // Every backup reply is logged, with no throttling.
                RemoteLog.Write_Trace("[UpdateBkpStatustoAdmin] : " + reply);
            }
            catch (Exception ex)
            {

                // On failure nothing is retried, and the reply already received, if any, is not
                // logged.
                RemoteLog.Write_Trace("UpdateBkpStatustoAdmin: " + ex.Message);
            }

        }

        /// <summary>
        /// Reads the stored group value from the server; returns empty if the read throws.
        /// </summary>
        public String ReadMasterPropagationChannel()
        {
            String data = String.Empty;
            String key = String.Empty;
            try
            {    
                // The key is passed unencrypted and differs from the poll group name, which uses
                // "_master_prop_grp".
                key = UsernameforChannel + "_master_prop_serv_grp";
                // Uses the shared PersistentStorageReadWrite instance with the same server, port
                // and current token as the polling requests.
                data = PersistentStorageReadWrite.Instance.Read(ServerIP, PortNo, key, servertoken.Token);
            }
            catch (Exception ex)
            {                
            }
            // Any failure and an empty stored value look the same to the caller.
            return data;
        }        
    }
}
