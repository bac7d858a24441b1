/*
 * Sends read and write requests for a remote database over HTTP and, separately, over a websocket.
 * DBReadWrite is a lazily created singleton: its public ProcessRequest maps a ChannelType to a
 * table and wraps the caller's content in a DBReadWriteRequest. The private overload serializes
 * that request to DBRestAPIJsonFormat, Base64-encodes it and posts it through DBHttpCall, making
 * up to three attempts. For log writes, the stored logs are first read back through the same
 * request object and merged with the new entries before the write goes out. DBWebsock blocks one
 * caller until its socket reports a reply, a close or an error, and then returns the DBResult that
 * its event handlers filled in.
 */
namespace RemoteManagement.RemoteManageUtil
{
    using GarviNix;
    using GarviNix.Connect;
    using GarviNix.Utility;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Bson;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using RemoteManagement.RemoteManageUtil;
    using SuperSocket.ClientEngine;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Policy;
    using System.Threading;
    using System.Web;
    using System.Web.Hosting;
    using System.Windows.Forms;
    using WebSocket4Net;

    internal class DBReadWrite
    {
        private Queue<DBReadWriteRequest> qReadWriteRequest;
        private Util objUtil;
        private readonly AutoResetEvent RequsetProcessStartSignal;
        private static object lockinstance = new object();
        public event websockservertokenupdate UpdateWebsockServerToken;

        private string APPPATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        private static DBReadWrite instance;

        /// <summary>
        /// Resolves the local data path and the entry assembly's folder. The folder then gets a
        /// trailing backslash so it always ends in a separator; for example C:\App becomes C:\App\.
        /// </summary>
        private DBReadWrite()
        {

            this.APPPATH = Util.GetLocalPath();
            this.EXEPATH = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            if (!this.EXEPATH.EndsWith("\\"))
                this.EXEPATH = this.EXEPATH + "\\";

            this.qReadWriteRequest = new Queue<DBReadWriteRequest>();
            this.RequsetProcessStartSignal = new AutoResetEvent(true);
            this.objUtil = new Util(this.APPPATH, this.EXEPATH);
        }

        /// <summary>
        /// Uses double-checked locking. The outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building an
        /// instance.
        /// </summary>
        public static DBReadWrite Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockinstance)
                    {
                        if (instance == null)
                            instance = new DBReadWrite();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds the request from contentdetails and picks the table from channelType; ptoken is
        /// always sent as "0". Backup set and scheduler channels return null without any database
        /// call, so callers must handle null as well as a DBResult. An unmatched channel is only
        /// traced and is still sent with the table property's default value. Any exception returns
        /// a new DBResult whose Status is false and whose Data is null.
        /// </summary>
        public DBResult ProcessRequest(string ip, string portno, string dbpath, ContentDetails contentdetails, object content, ChannelType channelType, DBChannelType dBChannelType = DBChannelType.insert)
        {
            DBReadWriteRequest dbReadWriteRequest = new DBReadWriteRequest();
            try
            {
                dbReadWriteRequest.channeltype = dBChannelType;
                dbReadWriteRequest.cname = contentdetails.cname;
                dbReadWriteRequest.aname = contentdetails.aname;
                dbReadWriteRequest.pname = contentdetails.pname;
                dbReadWriteRequest.mid = contentdetails.mid;
                dbReadWriteRequest.content = content;
                dbReadWriteRequest.unitid = contentdetails.unitid;
                dbReadWriteRequest.usernamepwd = contentdetails.usernamepwd;
                dbReadWriteRequest.macid = contentdetails.macid;
                dbReadWriteRequest.ptoken = "0";
                switch (channelType)
                {
                    case ChannelType.backupstatus:
                    case ChannelType.startstop:
                    case ChannelType.register:
                        dbReadWriteRequest.table = DBTableNames.userinformation;
                        break;
                    case ChannelType.backupset:
                    case ChannelType.defaultbackupset:
                    case ChannelType.localbackupset:
                        dbReadWriteRequest.table = DBTableNames.backupset;
                        return null;
                    case ChannelType.scheduler:
                    case ChannelType.schedulerdelete:
                        return null;
                    case ChannelType.settings:
                        dbReadWriteRequest.table = DBTableNames.settings;
                        break;
                    case ChannelType.log:
                        dbReadWriteRequest.table = DBTableNames.logs;
                        // Runs before the write and may replace dbReadWriteRequest.content with
                        // the merged log list. It puts channeltype back afterwards, so the call
                        // below still writes.
                        ReadOldLogDetails(ip, portno, dbpath, dbReadWriteRequest);
                        break;
                    case ChannelType.archivecleanup:
                        dbReadWriteRequest.table = DBTableNames.config;
                        break;
                    case ChannelType.adoption:
                        dbReadWriteRequest.table = DBTableNames.userinformation;
                        break;
                    case ChannelType.all:
                        dbReadWriteRequest.table = DBTableNames.all;
                        break;
                    case ChannelType.nextScheduleTime:
                        dbReadWriteRequest.table = DBTableNames.userinformation;
                        break;
                    default:
                        RemoteLog.Write_Trace("ProcessRequest no type found :" + channelType.ToString());
                        break;
                }
                return ProcessRequest(ip, portno, dbpath, dbReadWriteRequest);

            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ProcessRequestDB with content: " + ex.Message);
                return new DBResult();
            }
        }

        /// <summary>
        /// Reads the stored logs and, if the newest local entry is new, puts the local entries not
        /// stored yet in front of them. The stored list is first cut to 499 entries and the result
        /// to 500; for example, 500 stored entries become 499 and adding one new entry gives 500. On any read
        /// or parse failure the request content is left as it was. The channel type is restored in
        /// finally, because the read reuses the caller's request object.
        /// </summary>
        private void ReadOldLogDetails(string ip, string portno, string dbpath, DBReadWriteRequest request)
        {
            DBChannelType currentChannelType = request.channeltype;
            request.channeltype = DBChannelType.read;
            request.table = DBTableNames.logs;
            int logCount = 500;
            try
            {
                // The read carries the new log content in request.content as well, because only
                // channeltype and table are changed for it.
                DBResult dBResult = ProcessRequest(ip, portno, dbpath, request);
                if (dBResult.Status && dBResult.Data != null)
                {
                    // The content field of a read reply holds the stored-log wrapper that
                    // ParseLogDataArray unwraps.
                    var logJson = JsonConvert.DeserializeObject<DBJsonFormat>(dBResult.Data.ToString());

                    if (logJson != null && logJson.content != null)
                    {
                        object logData = logJson.content;
                        if (logData is JArray)
                        {
                            var oldLogsArray = ParseLogDataArray(logData);
                            if (oldLogsArray != null && oldLogsArray.Count > 0)
                            {
                                if (oldLogsArray.Count >= logCount)
                                {
                                    oldLogsArray = oldLogsArray.Take(logCount - 1).ToList();
                                }

                                // Lists are treated as newest-first, so the first stored entry is
                                // taken as the latest one in the database.
                                var latestDBLog = oldLogsArray.First();
                                var currentLogArray = ParseLogDataArray(request.content);

                                if (currentLogArray != null && currentLogArray.Count > 0)
                                {
                                    // Nothing is appended when the newest local entry already
                                    // matches the newest stored one, or when it has no "mpc" key.
                                    // In that case the content becomes the stored list, trimmed if
                                    // needed and re-wrapped.
                                    if (RemoteUtil.CompareLatestLogs(latestDBLog, currentLogArray.First()) || !currentLogArray.First().ContainsKey("mpc"))
                                    {
                                        currentLogArray = oldLogsArray;
                                        RemoteLog.Write_Trace("Latest log already present in DB");
                                    }
                                    else
                                    {
                                        // Drops local entries that match any stored entry, puts
                                        // the rest in front and caps the result at 500. For
                                        // example, 499 stored entries plus 4 local entries, 1 of
                                        // them already stored, give 3 + 499 = 502, which is cut to
                                        // 500.
                                        currentLogArray = currentLogArray.Where(log => !oldLogsArray.Any(old => RemoteUtil.CompareLatestLogs(old, log))).Concat(oldLogsArray).Take(logCount).ToList();
                                        RemoteLog.Write_Trace("Latest log is not present in DB,Hence appending..");
                                    }

                                    var logdataArray = currentLogArray.Count > 0 ? JArray.FromObject(currentLogArray) : null;
                                    // Re-wraps the list in the shape ParseLogDataArray reads: a
                                    // one-element array whose logdata value is the list serialized
                                    // as a JSON string.
                                    var content = JArray.FromObject(new List<Dictionary<string, string>>() { new Dictionary<string, string>() { { "logdata", logdataArray.ToString() } } });
                                    request.content = content;
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Error in getting/parsing/appending old logs from db with current log : " + ex.Message);
            }
            finally
            {
                request.channeltype = currentChannelType;
            }
        }

        /// <summary>
        /// Unwraps a log payload: a JArray whose first object has a logdata key, whose value is in
        /// turn a JSON array string of string-to-string entries. Returns null when logData is not a
        /// JArray, the array is empty, the key is missing or the inner string does not parse. These
        /// failures are traced, not thrown. An inner array with no entries gives an empty list,
        /// which is why callers also check Count.
        /// </summary>
        private List<Dictionary<string, string>> ParseLogDataArray(object logData)
        {
            List<Dictionary<string, string>> logDataList = null;
            try
            {
                Dictionary<string, string> logDict = (((logData as JArray)).ToObject<List<Dictionary<string, string>>>()).First();
                if (logDict.Count > 0 && logDict.ContainsKey("logdata"))
                {
                    logDataList = (JArray.Parse(logDict["logdata"])).ToObject<List<Dictionary<string, string>>>();
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Error in parsing logs from db / current log : " + ex.Message);
            }
            return logDataList;
        }


        /// <summary>
        /// Sends one request. The fields are copied to DBRestAPIJsonFormat, with cname sent out as
        /// username. The result is then serialized, Base64-encoded and posted as a read (sub) or a
        /// write (push), depending on channeltype.
        /// </summary>
        private DBResult ProcessRequest(string ip, string portno, string dbpath, DBReadWriteRequest request)
        {
            int iRetryCount = 3;
            try
            {
                DBResult dbResponse;
                DBRestAPIJsonFormat dBJsonFormat = new DBRestAPIJsonFormat();
                dBJsonFormat.channeltype = request.channeltype.ToString();
                dBJsonFormat.table = request.table.ToString();                
                dBJsonFormat.unitid = request.unitid;
                dBJsonFormat.usernamepwd = request.usernamepwd;
                dBJsonFormat.ptoken = request.ptoken;
                dBJsonFormat.macid = request.macid;
                dBJsonFormat.username = request.cname;
                dBJsonFormat.content = request.content;

                if (request.channeltype == DBChannelType.read)
                {
                    // Only reads carry an operation: custom for the all table and pkey for every
                    // other table. On writes the operation is serialized as null.
                    dBJsonFormat.operation = (request.table == DBTableNames.all) ? DBOperationType.custom.ToString() : DBOperationType.pkey.ToString();
                }

                string dbRequest = JsonConvert.SerializeObject(dBJsonFormat);
                string guid = Guid.NewGuid().ToString();
                // The GUID only labels this trace line, and the request body is logged in
                // encrypted form.
                RemoteLog.Write_Trace("DB request: " + guid + "   ::   " + Util.EncryptContent(dbRequest));
                // Makes up to three attempts and pauses 5 seconds after each failure, the last one
                // included. Failing three times logs DBRetry 2, 1 and 0 and sleeps 15 seconds in
                // total. A retry depends only on Status.
                do
                {
                    // A fresh DBHttpCall on each attempt gives every try its own DBResult.
                    DBHttpCall httpCall = new DBHttpCall();
                    dbResponse = httpCall.PostHttpCall(ip, portno, dbpath, (request.channeltype == DBChannelType.read), Util.ConvertToBase64(dbRequest));
                    iRetryCount -= 1;
                    if (!dbResponse.Status)
                    {
                        RemoteLog.Write_Trace("DBRetry "+ iRetryCount);
                        Thread.Sleep(5000);
                    }
                }
                while (!dbResponse.Status && iRetryCount > 0);

                // Replies to log-table reads are logged compressed; all other replies are logged
                // as they are. If Data is null here, ToString throws and the catch below returns a
                // fresh DBResult with Status false.
                if (request.channeltype == DBChannelType.read && request.table == DBTableNames.logs)
                {
                    RemoteLog.Write_Trace("DB response is " + dbResponse.Status + " and value is " + Util.CompressString(dbResponse.Data.ToString()));
                }
                else
                {
                    RemoteLog.Write_Trace("DB response is " + dbResponse.Status + " and value is " + dbResponse.Data.ToString());
                }
                return dbResponse;
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ProcessRequestDB: " + ex.Message);
                return new DBResult();
            }
        }

        /// <summary>
        /// Posts a caller-built dictionary unchanged, always as a write (push). It uses the same
        /// three-attempt retry with 5-second pauses as the private ProcessRequest. No table mapping
        /// or log merge happens here.
        /// </summary>
        public DBResult ProcessBackupPolicyRequest(string ip, string portno, string dbpath, Dictionary<string, object> dBJsonFormat)
        {
            int iRetryCount = 3;
            try
            {
                DBResult dbResponse;
                string dbRequest = JsonConvert.SerializeObject(dBJsonFormat);
                string guid = Guid.NewGuid().ToString();
                RemoteLog.Write_Trace("DB request: " + guid + "   ::   " + Util.EncryptContent(dbRequest));
                do
                {
                    DBHttpCall httpCall = new DBHttpCall();
                    dbResponse = httpCall.PostHttpCall(ip, portno, dbpath, false, Util.ConvertToBase64(dbRequest));
                    iRetryCount -= 1;
                    if (!dbResponse.Status)
                    {
                        RemoteLog.Write_Trace("DBRetry " + iRetryCount);
                        Thread.Sleep(5000);
                    }
                }
                while (!dbResponse.Status && iRetryCount > 0);
                RemoteLog.Write_Trace("DB response is " + dbResponse.Status + " and value is " + dbResponse.Data.ToString());
                return dbResponse;
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("ProcessRequestDB: " + ex.Message);
                return new DBResult();
            }
        }


        /// <summary>
        /// Handlers receive an UpdateServerTimeisCalledFrom value and return a string.
        /// </summary>
        public delegate string websockservertokenupdate(UpdateServerTimeisCalledFrom updateServerTimeisCalledFrom);
    }

    /// <summary>
    /// Each StartWebsock call opens a socket, sends contenttosend once the socket opens and blocks
    /// until a handler sets RequsetUpdateFinishedSignal. The handlers run on the socket's threads
    /// and write into the dbResult field, which StartWebsock returns.
    /// </summary>
    internal class DBWebsock
    {
        /// <summary>
        /// Starts unset so that WaitOne in StartWebsock blocks. The message, close and error
        /// handlers each set it.
        /// </summary>
        private readonly AutoResetEvent RequsetUpdateFinishedSignal;
        private WebSocket4Net.WebSocket websocket;
        private DBResult dbResult;
        private string contenttosend = string.Empty;

        public DBWebsock()
        {
            this.RequsetUpdateFinishedSignal = new AutoResetEvent(false);
            dbResult = new DBResult();
        }

        public DBResult StartWebsock(string endpoint, string content, string token)
        {
            try
            {
                this.contenttosend = content;
                List<KeyValuePair<string, string>> customHeaderItems = new List<KeyValuePair<string, string>>();
                customHeaderItems.Add(new KeyValuePair<string, string>("client", WebManageConstants.GID_WIN));
                customHeaderItems.Add(new KeyValuePair<string, string>("st", token));

                // Sends the client id and the token as custom headers, and allows TLS 1.0, 1.1 and
                // 1.2.
                websocket = new WebSocket4Net.WebSocket(endpoint, string.Empty, cookies: null, customHeaderItems: customHeaderItems, userAgent: null, origin: "https://www.remotemanage.example", WebSocketVersion.None, httpConnectProxy: null, System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12, 0);

                websocket.Opened += Websocket_Opened;
                websocket.MessageReceived += Websocket_MessageReceived;
                websocket.Closed += Websocket_Closed;
                websocket.Error += Websocket_Error;

                // Pings every 10 seconds until a timeout message from the server changes the
                // interval.
                websocket.EnableAutoSendPing = true;
                websocket.AutoSendPingInterval = 10;
                websocket.Open();
                RemoteLog.Write_Trace("DB url : " + Util.EncryptContent(endpoint));
                // Blocks with no timeout until a reply, close or error handler sets the signal.
                RequsetUpdateFinishedSignal.WaitOne();
                websocket.Dispose();
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("Exception occured in StartWebsock " + ex.Message);
                dbResult.Status = false;

                // Closes with the reason ?stop, which Websocket_Closed recognizes and does not
                // trace.
                if (websocket != null)
                {
                    try
                    {
                        websocket.Close("?stop");
                        websocket.Dispose();
                    }
                    catch { }
                }
            }
            finally
            {
                websocket = null;
            }
            return dbResult;
        }

        private void Websocket_Opened(object sender, EventArgs e)
        {
            try
            {
                websocket.Send(contenttosend);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("DB_Websocket_Opened: " + ex.Message);
            }
        }

        /// <summary>
        /// A timeout message carries the server's timeout value. For values of 4 or more, the ping
        /// interval becomes three less (30 gives 27), and the original content is sent again. Any
        /// other message is the reply: it is Base64-decoded into Data, Status is set to true and
        /// the waiting caller is released.
        /// </summary>
        private void Websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                ReadChannelDetails readChannelDetails = RemoteUtil.ParseReadData(e.Message);
                if (readChannelDetails.channeltype == ChannelType.timeout)
                {
                    int timeout = Convert.ToInt16(readChannelDetails.content);
                    if (timeout >= 4) { websocket.AutoSendPingInterval = (timeout - 3); websocket.ChangeAutoSendPingInterval(websocket.AutoSendPingInterval); }
                    websocket.Send(contenttosend);
                }
                else
                {
                    dbResult.Status = true;
                    dbResult.Data = Util.ConvertFromBase64(e.Message);
                    RequsetUpdateFinishedSignal.Set();
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("DB_Websocket_MessageReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// Marks an authentication failure when the reason reads user authentication failed (in any
        /// case, after trimming) or the code is 4009, and stores the code as Data. The finally
        /// block always releases the waiting caller, so a close without any reply returns whatever
        /// dbResult holds at that point.
        /// </summary>
        private void Websocket_Closed(object sender, EventArgs e)
        {
            try
            {
                if (e is ClosedEventArgs)
                {
                    var closedstatus = e as ClosedEventArgs;
                    if (closedstatus.Reason.ToLowerInvariant() != "?stop")
                    {
                        RemoteLog.Write_Trace("DB_Closed with reason: " + closedstatus.Reason);

                    }

                    if (closedstatus.Reason.ToLowerInvariant().Trim() == "user authentication failed" || closedstatus.Code == 4009)
                    {
                        dbResult.Status = false;
                        dbResult.Data = closedstatus.Code.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("DB_Websocket_Closed: " + ex.Message);
            }
            finally
            {
                RequsetUpdateFinishedSignal.Set();
            }
        }

        /// <summary>
        /// Any socket error marks the result as failed and releases the caller; Data keeps whatever
        /// it held.
        /// </summary>
        private void Websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            try
            {
                dbResult.Status = false;
                RemoteLog.Write_Trace("Received DB_Error: " + e.Exception.Message);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("DB_Websocket_Error: " + ex.Message);
            }
            finally
            {
                RequsetUpdateFinishedSignal.Set();
            }
        }
    }

    /// <summary>
    /// Each instance holds one DBResult, which PostHttpCall fills in and returns by reference.
    /// </summary>
    internal class DBHttpCall
    {
        private DBResult dbResult;
        public DBHttpCall()
        {
            dbResult = new DBResult();
        }

        /// <summary>
        /// Posts to port 443 of serverip at /EVSNOTIFY_REST/sub? for reads or /push? for writes.
        /// The body is endpoint=dbpath&amp;data=request, where request is already Base64, and the
        /// proxy status comes from Util. Status is true only when HttpWebManagePost returns 0. Any
        /// non-empty reply is Base64-decoded whatever the status. A reply containing password
        /// authentication failed (in any case) becomes the code 4010, an empty reply gives an empty
        /// Data, and an exception gives Status false with Data null.
        /// </summary>
        public DBResult PostHttpCall(string serverip, string portno, string dbpath, bool read, string request)
        {
            string response = string.Empty;
            try
            {
                Util cmnutil = new Util(Util.GetLocalPath(), System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                HttpConnect httpConnect = new HttpConnect(Util.GetLocalPath(), System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                dbResult.Status = httpConnect.HttpWebManagePost(serverip + ":443", "/" + WebManageConstants.EVSNOTIFY_REST + "/" + (read ? "sub" : "push") + "?", "endpoint=" + dbpath + "&data=" + request, cmnutil.GetProxyStatus(), "POST", ref response) == 0;
                
                if (!(string.IsNullOrEmpty(response)))
                {
                    response = Util.ConvertFromBase64(response);
                    if (response.ToLowerInvariant().Contains("password authentication failed"))
                    {
                        dbResult.Data = "4010";
                    }
                    else
                    {
                        dbResult.Data = response;
                    }
                }
                else
                {
                    dbResult.Data = string.Empty;
                }
            }
            catch(Exception ex)
            {
                RemoteLog.Write_Trace("PostHttpCall: " + ex.Message);
                dbResult.Status = false;
                dbResult.Data = null;
            
            }
            return dbResult;
        }
    }

    /// <summary>
    /// Carries one request between the public and the private ProcessRequest. ReadOldLogDetails
    /// changes channeltype, table and content on it in place.
    /// </summary>
    internal class DBReadWriteRequest
    {
        public string endpoint { get; set; }

        public DBChannelType channeltype { get; set; }

        public DBTableNames table { get; set; }

        public DBOperationType operation { get; set; }

        public string cname { get; set; }

        public string aname { get; set; }

        public string pname { get; set; }

        public string mid { get; set; }

        /// <summary>
        /// Sent unchanged as DBRestAPIJsonFormat.content. For log writes it may be replaced by the
        /// merged log wrapper.
        /// </summary>
        public object content { get; set; }

        public string token { get; set; }
        public string usernamepwd { get; set; }
        public string unitid { get; set; }
        public string ptoken { get; set; }
        public string macid { get; set; }
    }

    /// <summary>
    /// Identity fields supplied by the caller and copied one-to-one into a DBReadWriteRequest.
    /// </summary>
    internal class ContentDetails
    {
        public string cname { get; set; }

        public string aname { get; set; }

        public string pname { get; set; }

        public string mid { get; set; }

        public string usernamepwd { get; set; }

        public string unitid { get; set; }

        public string macid { get; set; }
    }

    /// <summary>
    /// The shape a read reply is deserialized into. ReadOldLogDetails uses only its content.
    /// </summary>
    internal class DBJsonFormat
    {
        public string channeltype { get; set; }

        public string table { get; set; }

        public string cname { get; set; }

        public string aname { get; set; }

        public string pname { get; set; }

        public string mid { get; set; }

        public object content { get; set; }

        public string operation { get; set; }

        public string unitdisable { get; set; }
    }

    /// <summary>
    /// The wire shape that the private ProcessRequest posts. Property names become the JSON keys,
    /// and properties left unset, such as operation on writes, go out as null.
    /// </summary>
    internal class DBRestAPIJsonFormat
    {
        public string channeltype { get; set; }

        public string table { get; set; }

        public string unitid { get; set; }

        public string username { get; set; }
        public string usernamepwd { get; set; }
        public object macid { get; set; }
        public object content { get; set; }

        public string ptoken { get; set; }
        public string operation { get; set; }
    }
}
