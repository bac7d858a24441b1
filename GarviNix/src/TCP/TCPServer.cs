/*
 * Runs a loopback-only TCP hub between this service and its local client programs, exchanging
 * TCPMessage objects serialized with one shared BinaryFormatter. Start opens the listener, and
 * ListenForClientConnections gives each accepted socket a BackgroundWorker whose
 * _bgwListener_DoWork loop reads messages and dispatches them by type: some are handled
 * in-process, some are answered on the same socket, and others are relayed to other clients
 * through MessageReceived and ReSendMessage. Outbound traffic from the service goes through the
 * public SendMessage(TCPMessage), which only enqueues into messageQueue under syncobject. The
 * ReadQueue thread started by the constructor dequeues each message and picks recipients by
 * ClientName within profiles. Routing relies on three shared maps that the reader workers and
 * ReadQueue both use: _clientsDictionary (profile to connected clients), _userDetailsDictionary
 * (profile to lowercase user) and UserProgressState (user to the last progress per OpType).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using GarviNix.Utility;
using GarviNix.MFTEnumeration;
using GarviNix.Utility.CDP;
using GarviNix.Deduplication.Indexing;
using GarviNix.AppResource;
using GarviNix.LDB;
using BriveDor.DiskImageBackup;
using GarviNix.BackupPendingNotification;
using GarviNix.SplitfileSnapshotBackup;

namespace GarviNix.TCP
{
    /// <summary>
    /// One instance serves one port; the constructor prepares state and the queue thread, and
    /// nothing is accepted until Start runs.
    /// </summary>
    public class TCPServer
    {
        #region Constants
        /// <summary>
        /// Guards messageQueue: SendMessage(TCPMessage) enqueues under it and ReadQueue dequeues
        /// under it, so producers on many threads and the single consumer never touch the Queue at
        /// the same moment.
        /// </summary>
        readonly Object syncobject = new Object();
        /// <summary>
        /// Held around every Serialize call in the two direct SendMessage overloads, so writes made
        /// through the one shared _bFormatter happen one at a time whichever thread or socket they
        /// target.
        /// </summary>
        readonly Object syncsendmessageobject = new Object();
        /// <summary>
        /// Passed by ref into StartBackupRestore and then copied into the BackupRestoreResult;
        /// being a field, it carries whatever text the most recent StartBackup call left in it.
        /// </summary>
        string sEVSErrors = "";

        /// <summary>
        /// user as key, dictionary of lastresponse for a profile of user.
        /// </summary>
        private Dictionary<String, Dictionary<OpType, ProgressResponse>> UserProgressState = new Dictionary<String, Dictionary<OpType, ProgressResponse>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Dictionary containing last response of specific Operation for an user and its profile.
        /// </summary>
        private Dictionary<OpType, ProgressResponse> dictLastProgress = new Dictionary<OpType, ProgressResponse>();
        #endregion

        #region Objects

        /// <summary>
        /// Process name read from the "BackgroundExe" resource; the ApplicationCommand branch asks
        /// GetProcessOwners for the owners of that process to decide whether a backup is forwarded
        /// to other clients or run here.
        /// </summary>
        private string strBackgroundExe = string.Empty;

        /// <summary>
        /// Manual-reset and created unsignalled; CheckForCDPEntry can wait on it and a
        /// BackupSetFileCreated command sets it. Nothing in this class resets it, so once it is
        /// set, later waits return at once.
        /// </summary>
        private ManualResetEvent backupSetFileCreatredNotifier = new ManualResetEvent(false);

        #endregion

        #region IntializerAndProperties
        /// <summary>
        /// Zero asks the system for a free port; Start then replaces it with the bound port, and
        /// the SocketException path sets it back to zero before retrying.
        /// </summary>
        private int _port;
        /// <summary>
        /// Bound to IPAddress.Loopback, so only processes on the same machine can connect; it is
        /// replaced after a SocketException and set to null by Stop.
        /// </summary>
        private TcpListener _tcpListener;
        /// <summary>
        /// Maps a profile name to its registered clients; REGISTERCLIENT keeps at most one entry
        /// per ClientName inside a profile by replacing an older one with the same name.
        /// </summary>
        private Dictionary<string, List<ClientObject>> _clientsDictionary;
        /// <summary>
        /// Loop condition for the accept thread and for every per-client read loop; Start acts only
        /// while it is false.
        /// </summary>
        private bool _running;

        /// <summary>
        /// gets the user profile and user name information.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> UserDetailsDictionary
        {
            // Builds a new dictionary on each read, so callers get a copy and cannot change the
            // server's own map.
            get
            {
                return new Dictionary<string, string>(_userDetailsDictionary);
            }
        }
        /// <summary>
        /// Profile name to lowercase user name, written only by WM_LOGIN_CHANGE; reverse lookups
        /// from user to profiles go through its values.
        /// </summary>
        private Dictionary<string, string> _userDetailsDictionary;
        /// <summary>
        /// Backing delegate for MessageReceived; the reader loop invokes it with the client's
        /// TcpClient as sender, which TCPServer_MessageReceived uses to leave that client out of
        /// the relay.
        /// </summary>
        private MessageReceivedEventHandler _messageReceived;
        /// <summary>
        /// Backing delegate for ServerMessageSent; ReadQueue raises it for each dequeued message,
        /// and SetInteractiveFlagsForTray raises it for the interactive start and stop commands.
        /// </summary>
        private EventHandler<MessageEventArgs> _serverMessageSent;
        private bool _disposed = false;

        /// <summary>
        /// A single formatter is shared by all reader workers and writers; the constructor sets
        /// TCPMessageBinder as its Binder, so type resolution during Deserialize goes through that
        /// binder.
        /// </summary>
        private BinaryFormatter _bFormatter;
        /// <summary>
        /// Runs ListenForClientConnections; the reader's general catch restarts the server only
        /// when this thread is null or no longer alive.
        /// </summary>
        private Thread _connectionThread;
        /// <summary>
        /// Reassigned for every accepted client, so it refers only to the newest worker; earlier
        /// workers keep running on their own.
        /// </summary>
        private BackgroundWorker _bgwListener;
        private BackgroundWorker _bgwSender;
        /// <summary>
        /// Shared helper used for tracing, the port ini file, registry writes and backup-set file
        /// reads.
        /// </summary>
        private Util objUtil;

        public ManualResetEvent ClientDictionaryReady = new ManualResetEvent(false);

        /// <summary>
        /// Event that is fired when `ClientDictionary` gets populated.
        /// </summary>        
        public ManualResetEvent ClientDictionaryReadyEvent = new ManualResetEvent(false);

        /// <summary>
        /// Queue to hold the data when multiple thread is trying to send messages to UI
        /// </summary>
        private Queue<TCPMessage> messageQueue = new Queue<TCPMessage>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="port">Port for the server to listen on</param>
        public TCPServer(int port)
        {
            // Any failure here is only logged, so a failure partway through leaves the later
            // fields unassigned and later calls that use them fail.
            try
            {
                strBackgroundExe = ResourceDictionary.Resources.GetResource("BackgroundExe");
                // The field is static, so each construction overwrites the value used by Start to
                // build the registry subkey name.
                ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                // Built from the local path and the application start-up folder; the same pair is
                // used again by the static WriteTrace.
                objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);

                /* Default handler */
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                // Keeps the requested port; zero is resolved to a real port in Start.
                _port = port;
                // Only created here; it does not listen until Start calls _tcpListener.Start.
                _tcpListener = new TcpListener(IPAddress.Loopback, port);
                // Starts empty, so ReadQueue drops queued messages until a client registers.
                _clientsDictionary = new Dictionary<string,List<ClientObject>>();
                _userDetailsDictionary = new Dictionary<string, string>();                
                _running = false;
                // Created once and shared; the binder set next applies to every Deserialize call
                // in the reader loop.
                _bFormatter = new BinaryFormatter();
                _bFormatter.Binder = new TCPMessageBinder();

                // The consumer of messageQueue starts at once, even before Start; as a background
                // thread it does not keep the process alive, and it loops for the object's
                // lifetime.
                Thread readqueuethread = new Thread(this.ReadQueue) { IsBackground = true };
                readqueuethread.Start();
            }
            catch (Exception e)
            {
                // Construction failures are reported on the console and in TCPTrace.txt; nothing
                // is rethrown to the caller.
                Console.WriteLine("Constructor:" + e.Message);
                WriteLog("TCPServer Constructor:" + e.Message + Environment.NewLine);

            }
        }

        static List<TcpClient> connectedclients = new List<TcpClient>();

        static string ELMERAIDRIVE = string.Empty;

        /// <summary>
        /// Application.ThreadException covers exceptions on Windows Forms threads; this handler
        /// only writes them to the TCP log.
        /// </summary>
        void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WriteLog("Unhandled Thread exception in tcp server: " + e.Exception.ToString() + Environment.NewLine);
        }
        #endregion

        #region Start listening

        /// <summary>
        /// Start listener.
        /// </summary>
        public void Start()
        {
            try
            {
                // Calling Start while already running does nothing, so the listener is not started
                // twice.
                if (!_running)
                {
                    // Removes any earlier subscription before the add below; delegate removal
                    // matches by target and method, so a new delegate instance removes the old one
                    // and the handler ends up attached once even after retries.
                    MessageReceived -= new MessageReceivedEventHandler(TCPServer_MessageReceived);
                    // May throw SocketException when the port is taken, which sends control to the
                    // retry on an ephemeral port further down.
                    _tcpListener.Start();

                    //If zero is passed prot then system will randomly select port and immediately available to use
                    if (_port == 0)
                    {
                        // With port zero the system binds a free ephemeral port, for example
                        // 50123; reading it back from LocalEndpoint lets the ini file and registry
                        // store that real number instead of zero.
                        _port = (_tcpListener.LocalEndpoint as IPEndPoint).Port;
                    }

                    // Saves the bound port to the ini file before the registry copy is written.
                    objUtil.WritePortToIni(_port.ToString());
                    try
                    {
                        // Opens "Software\<ELMERAIDRIVE>W" under LocalMachine for writing and
                        // falls back to CurrentUser when OpenSubKey returns null because the key
                        // is missing.
                        RegistryKey rtmpBasekey = Registry.LocalMachine.OpenSubKey(string.Format("Software\\{0}W", ELMERAIDRIVE), true);
                        if (rtmpBasekey == null)
                            rtmpBasekey = Registry.CurrentUser.OpenSubKey(string.Format("Software\\{0}W", ELMERAIDRIVE), true);
                        // If neither hive has the key, no port is written to the registry and
                        // startup goes on.
                        if (rtmpBasekey != null)
                        {
                            // Stores the port as a string value named TcpPort, then reads it back
                            // only to log it.
                            rtmpBasekey.SetValue("TcpPort", _port.ToString());
                            WriteLog("Write To Registry" + rtmpBasekey.GetValue("TcpPort").ToString() + Environment.NewLine);
                            rtmpBasekey.Close();
                        }
                    }
                    catch (Exception e1)
                    {
                        // Any registry failure is traced here, and startup continues to the
                        // listener thread regardless.
                        objUtil.Write_Trace("TCPServer restarted due to : " + e1.ToString());
                    }


                    // Set before the thread starts so the accept loop's while condition is already
                    // true when it begins.
                    _running = true;
                    // Accepting happens on this dedicated thread, because AcceptTcpClient blocks.
                    _connectionThread = new Thread(new ThreadStart(ListenForClientConnections));
                    _connectionThread.Start();
                    _connectionThread.IsBackground = true;
                    // From here on every message raised through MessageReceived is also relayed to
                    // the other clients by TCPServer_MessageReceived.
                    MessageReceived += new MessageReceivedEventHandler(TCPServer_MessageReceived);                    
                    WriteTrace("Server started");
                }
            }
            catch (UnauthorizedAccessException)
            {
                // This path writes TcpPort under CurrentUser using Util.ProductName for the key
                // name; _running stays false and no accept thread starts, so a later Start call
                // tries the whole sequence again.
                RegistryKey rtmpBasekey = Registry.CurrentUser.OpenSubKey(string.Format("Software\\{0}W", Util.ProductName), true);
                if (rtmpBasekey != null)
                {
                    rtmpBasekey.SetValue("TcpPort", _port.ToString());
                    WriteLog("Write To Registry" + rtmpBasekey.GetValue("TcpPort").ToString() + Environment.NewLine);
                    rtmpBasekey.Close();
                }
            }
            catch (SocketException e)
            {
                // Resetting to zero and building a new listener makes the retry bind whatever port
                // the system offers instead of the one that failed.
                _port = 0;
                _tcpListener = new TcpListener(IPAddress.Loopback, _port);
                // Waits one second before retrying; each further SocketException repeats this by
                // calling Start again recursively.
                Thread.Sleep(1000);
                MessageReceived -= new MessageReceivedEventHandler(TCPServer_MessageReceived);
                Start();
                // Logged only after the recursive Start has returned.
                WriteLog("Server socket exception " + e.Message + Environment.NewLine);
            }
            catch (Exception e)
            {
                // Other failures are written to both the TCP log and the trace, and the server
                // stays stopped until Start is called again.
                WriteLog("Server Start!" + e + Environment.NewLine);
                objUtil.Write_Trace("TCPServer Restarted due to : " + e.ToString());

            }
        }
        
        /// <summary>
        /// Event handler to respond to any message comming in on the event.
        /// </summary>        
        private void TCPServer_MessageReceived(object sender, TCPMessage message)
        {
            // When the sender is a TcpClient (the reader loop), that client is left out of the
            // relay; when the sender is not a TcpClient, the cast gives null and no connected
            // client is excluded.
            ReSendMessage(sender as TcpClient, message);
        }

        /// <summary>
        /// Runs on its own thread for each login. It acts only when the previous user differs from
        /// the new one, ignoring case; it reads the backup-set file, may wait for
        /// BackupSetFileCreated, and then rebuilds the CDP dictionary. A null PreviousUser or
        /// Contents throws inside the try and is only logged.
        /// </summary>
        void CheckForCDPEntry(LoginCommand cmd)
        {
            try
            {
                Dictionary<string, List<BackupSetInformation>> listBackupSetInformation = new Dictionary<string, List<BackupSetInformation>>();
                // Same user (for example "U1" then "u1") means nothing to refresh, so the method
                // ends without reading any file.
                if (cmd.PreviousUser.ToLowerInvariant() != cmd.Contents.ToLowerInvariant())
                {

                    // Fills the dictionary for this profile and user from the backup-set file.
                    objUtil.ReadBackupSetFileContent(cmd.ProfileName, cmd.Contents, ref listBackupSetInformation);
                    if (listBackupSetInformation == null)
                    {
                        // Waits with no timeout until a BackupSetFileCreated command sets the
                        // notifier.
                        backupSetFileCreatredNotifier.WaitOne();
                    }
                    objUtil.Write_Trace("CheckForCDPEntry calling RefreshCDPDictionary");
                    // The refresh happens after the read and any wait, so it sees the backup-set
                    // file as it stands then.
                    CDPBkpsetUtil.Instance.RefreshCDPDictionary();
                }
            }
            catch (Exception ex)
            {
                // Errors end this login's refresh; the login itself was already recorded by the
                // reader loop.
                WriteLog("Error in CheckForCDPEntry" + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine + ex.ToString());
            }
        }
        #endregion

        #region Process Commands received from clients except ApplicationCommand(BackupAndRestore)

        /// <summary>
        /// Processes Application commands.
        /// </summary>
        /// <param name="message">
        /// Messages that are instruction in direction to the service or BGLauncher.exe and responses
        /// to those instructions from BGLauncher.exe or the server respectively.
        /// </param>
        public void ProcessApplicationCommands(TCPMessage message)
        {
            // Runs on a BackgroundWorker thread from Appbgworker_DoWork, or through the profile
            // overload. Messages that are not ApplicationCommand are ignored, and each AppCommand
            // selects one handler. Every exception, including a failed cast inside a handler, is
            // swallowed here, so the sender gets no error reply.
            try
            {
                ApplicationCommand applcmd = message as ApplicationCommand;
                if (applcmd != null)
                {
                    // Backup and Restore share StartBackup; the input string passed in decides
                    // which operation runs.
                    if (applcmd.AppCommand == ApplicationCommands.Backup || //ApplicationCommands.Backup
                        applcmd.AppCommand == ApplicationCommands.Restore) //ApplicationCommands.Restore
                    {
                        StartBackup(applcmd.Contents, applcmd.ClientID, applcmd.ProcID);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.RestartBackup)
                    {
                        objUtil.Write_Trace("TCP Command Received : ApplicationCommands.RestartBackup , Contents : " + applcmd.Contents);
                        // Contents is parsed by RestartBackup for the username and optype
                        // attributes; the profile comes from the message.
                        RestartBackup(applcmd.Contents, applcmd.ProfileName);
                    }
                    else if(applcmd.AppCommand == ApplicationCommands.DiskImage)
                    {
                        objUtil.Write_Trace("[Disk Image]: TCP Command Received : ApplicationCommands.DiskImage , Contents: " + applcmd.Contents);
                        // The profile must already be in _userDetailsDictionary through
                        // WM_LOGIN_CHANGE; otherwise the indexer throws, the catch below swallows
                        // it, and no disk image operation starts.
                        string username = _userDetailsDictionary[applcmd.ProfileName];
                        StartDiskImageRestore(applcmd.Contents, username, applcmd.ProfileName);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.Search)
                    {
                        // Each of these handlers casts the message to its own command type with
                        // as, so a message of another type ends in a null dereference that the
                        // catch below swallows.
                        Search(message);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.Delete)
                    {
                        DeleteDBEntries(message);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.Rename)
                    {
                        RenameDBEntries(message);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.UpdateDeviceId)
                    {
                        FindLastIndex(message);
                    }
                    else if (applcmd.AppCommand == ApplicationCommands.ArchiveCleanUp)
                    {
                        DeleteDBEntriesForAchiveCleanup(message);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Processes Application commands per Profile.
        /// </summary>
        /// <param name="profile">User profile with which the application uses the TCP channel.</param>
        /// <param name="message">
        /// Messages that are instruction in direction to the service or BGLauncher.exe and responses
        /// to those instructions from BGLauncher.exe or the server respectively.
        /// </param>
        public void ProcessApplicationCommands(string profile, TCPMessage message)
        {
            // The profile argument plays no part; the call is handed on unchanged to the
            // single-argument overload.
            try
            {
                ProcessApplicationCommands(message);
            }            
            catch (Exception ex)
            { 
                
            }
        }
        /// <summary>
        /// Starts Backup and retwrieves log data.
        /// </summary>
        /// <param name="backupinput">Parameters input for the ApplicationCommands.Backup operation.</param>
        /// <param name="clientid">Id of the requesting client.</param>
        /// <param name="processid">Process id of the requesting client.</param>
        private void StartBackup(string backupinput, string clientid, int processid)
        {
            // Parses the input, starts the operation, and queues the BackupRestoreResult so
            // ReadQueue can notify MAINUI clients and clear cached progress. It then either
            // re-enqueues enumeration of the profile's default backup set when a verification was
            // missed, or asks for a CDP temp merge on a qualifying backup. Exceptions are
            // swallowed.
            try
            {
                ServerOperationsManager opMgr = ServerOperationsManager.Instance;
                GlobalType.StructParams pInput = opMgr.GetBackupData(backupinput);
                // Marks the parameters as coming from this service; when a BGLAUNCHER client
                // disconnects, only cached progress marked "background" or "int-background" is
                // dropped, so progress carrying this value stays.
                pInput.sCalledFrom = "int-service";
                string errCode = string.Empty;
                // Fills sEVSErrors and errCode, which go into the result message built next.
                bool result = opMgr.StartBackupRestore(pInput, ref sEVSErrors, clientid, processid, out errCode);

                WriteLog("Before send backuprestoreresult" + Environment.NewLine);
                // IsSchedule is true only when OpName is exactly "schbackup"; ReadQueue uses it to
                // decide whether to clear interactive progress and to send the tray stop flags.
                TCPMessage backupresult = new BackupRestoreResult(result, sEVSErrors, errCode, pInput.sOpType, pInput.bIsLocalBackup, pInput.OpName == "schbackup", pInput.sUsername) { ProfileName = pInput.sProfileUser };
                // Queued rather than written directly, so ReadQueue does the routing to the user's
                // MAINUI clients.
                SendMessage(backupresult);
                WriteLog("After send backuprestoreresult" + Environment.NewLine);
                string CDPBackupSetPath = pInput.sAppDataPath + @"IBCOMMON\" + pInput.sUsername + @"\LDBNEW\" + pInput.sProfileUser + "\\" + pInput.sUsername + "_CDPTemp.ibds"; ;
                objUtil.Write_Trace("[Verify Backupset] : Interactive Backup-IsBackupSetVerificationMissed value: " + BackupSetVerifier.Instance.IsBackupSetVerificationMissed.ToString());
                if (BackupSetVerifier.Instance.IsBackupSetVerificationMissed)
                {
                    // The flag is cleared before the rework so a single missed verification is
                    // handled once.
                    BackupSetVerifier.Instance.IsBackupSetVerificationMissed = false;
                    if (File.Exists(CDPBackupSetPath))
                    {
                        // The old temp file is deleted so the enumeration queued below starts from
                        // the backup set's full content.
                        Util.DeleteFileEx(CDPBackupSetPath);
                    }
                    // The content is read from "Default BackupSet_" followed by the profile, for
                    // example "Default BackupSet_p1", while the enumeration is queued under
                    // pInput.sBksetName.
                    string backupsetname = "Default BackupSet_" + pInput.sProfileUser;
                    List<string> listContent = new List<string>();
                    objUtil.GetBackupSetContent(backupsetname, pInput.sUsername, ref listContent);
                    // Queued as an ADD of the whole content list, with EnumRequestSource.Others.
                    ServerOperationsManager.Instance.EnqueEnumRequest(pInput.sBksetName, pInput.sUsername, pInput.sProfileUser, false, BackupSetChangeType.ADD, listContent, false, EnumRequestSource.Others);
                }
                else if (pInput.sOpType.IndexOf("backup", StringComparison.InvariantCultureIgnoreCase) == 0 && File.Exists(CDPBackupSetPath)
                    && UtilDedup.Instance.IsDedupServerUser(pInput.sUsername) && !ServerOperationsManager.IsBackupRestarted && !FileEnumHandler.Instance.IsEnumInProgress(pInput.sBksetName))
                {
                    // if ecs2, then schedule cdp temp merging
                    ServerOperationsManager.Instance.CDPTempMergeRequest(pInput.sUsername, pInput.sProfileUser, pInput.sBksetName);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Pulls the username and optype attribute values out of the content string and asks
        /// ServerOperationsManager to restart that backup for the given profile; empty content is
        /// logged and ignored, and errors are swallowed.
        /// </summary>
        private void RestartBackup(string content, string profilename)
        {
            try
            {
                if (string.IsNullOrEmpty(content))
                {
                    WriteLog("Restart backup content is empty.");
                    return;
                }
                // GetAttributeValue is given the text up to the opening quote, for example
                // username="u1" in the content yields the value for the username attribute.
                string username = Util.GetAttributeValue("username=\"", content);
                string opType = Util.GetAttributeValue("optype=\"", content);

                WriteLog("Restart Backup " + content + Environment.NewLine);
                ServerOperationsManager.Instance.RestartBackup(username, profilename,opType);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Looks up every profile whose stored user matches username ignoring case, then the TRAY
        /// clients in those profiles. On start it sends InteractiveStarted "1" to them and always
        /// raises the start commands through ServerMessageSent. On stop it sends "0" and raises the
        /// matching stop command only when a TRAY client was found and no interactive or disk image
        /// progress is still cached for the user.
        /// </summary>
        private void SetInteractiveFlagsForTray(string username, bool bstart, bool bIsBackup)
        {
            List<ClientObject> listSelectedClient = new List<ClientObject>();
            try
            {
                // The query is deferred, so it is evaluated again each time Contains runs in the
                // client query below.
                IEnumerable<string> selectedprofiles = from user in _userDetailsDictionary
                                                       where user.Value.ToLowerInvariant() == username.ToLowerInvariant()
                                                       select user.Key;  // Retrieve profile part from selected data.

                if (selectedprofiles != null)
                {
                    // Retrieve trayapp client information from client dictionary.
                    listSelectedClient = (from lstclient in (from lst in _clientsDictionary
                                                             where selectedprofiles.Contains(lst.Key)
                                                             select lst.Value).ToList()
                                          from client in lstclient
                                          where client.ClientName == "TRAY"
                                          select client).ToList(); // Check for `TRAY` client.

                    if (listSelectedClient != null && listSelectedClient.Count > 0)
                    {
                        if (bstart)
                        {
                            // Sent directly to the selected trays, not through messageQueue.
                            SendMessage(listSelectedClient, new TCPCommand(Commands.InteractiveStarted, "1"));
                        }
                        else
                        {
                            // A job that ended before its progress (its engine missing) left no state.
                            Dictionary<OpType, ProgressResponse> lstStatus = UserProgressState.ContainsKey(username) ? UserProgressState[username] : new Dictionary<OpType, ProgressResponse>();
                            // ReadQueue removes the finished operation's cache entry before
                            // calling here; for example after a backup ends, InteractiveBackup is
                            // gone, and if no restore or disk image entry remains the trays
                            // receive "0", otherwise they keep their started state.
                            if (!(lstStatus.ContainsKey(OpType.InteractiveBackup) || lstStatus.ContainsKey(OpType.InteractiveRestore) || lstStatus.ContainsKey(OpType.DiskImageBackup) || lstStatus.ContainsKey(OpType.DiskImageRestore)))
                            {
                                SendMessage(listSelectedClient, new TCPCommand(Commands.InteractiveStarted, "0"));

                                // Do not remove the previous command.  Because the previous command has a logic to notify all trays within a profile.
                                if (_serverMessageSent != null)
                                {
                                    // The backup or restore variant of the stop command is chosen
                                    // by bIsBackup.
                                    if (bIsBackup)
                                        _serverMessageSent(this, new MessageEventArgs(new TCPCommand(Commands.InteractiveBkpStarted, "0")));
                                    else
                                        _serverMessageSent(this, new MessageEventArgs(new TCPCommand(Commands.InteractiveRstStarted, "0")));
                                }
                            }
                        }
                    }


                    //Sends information to all the tray applications.
                    //Required for interruption handling 
                    //because we need to notify all the tray applications 
                    //that the interaction is started or stopped.
                    if (bstart)
                    {
                        // These start notifications sit outside the TRAY check, so
                        // ServerMessageSent subscribers hear of a start even when no TRAY client
                        // of the user is connected.
                        if (_serverMessageSent != null)
                        {
                            _serverMessageSent(this, new MessageEventArgs(new TCPCommand(Commands.InteractiveStarted, "1")));
                        }

                        if (_serverMessageSent != null)
                        {
                            if (bIsBackup)
                                _serverMessageSent(this, new MessageEventArgs(new TCPCommand(Commands.InteractiveBkpStarted, "1")));
                            else
                                _serverMessageSent(this, new MessageEventArgs(new TCPCommand(Commands.InteractiveRstStarted, "1")));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (listSelectedClient != null)
                    listSelectedClient = null;
            }
        }

        /// <summary>
        /// Start Disk Image backup and restore.
        /// </summary>
        /// <param name="diskimageparms">Input Parameters for starting the Disk Image Backup and Restore operation.</param>
        /// <param name="username">User name of the user.</param>
        /// <param name="profilename">Profile name of the user.</param>
        private void StartDiskImageRestore(string diskimageparms, string username, string profilename)
        {
            // The raw parameter string is handed on unchanged to StartDiskImageBackup with the
            // user and profile.
            ServerOperationsManager.Instance.StartDiskImageBackup(diskimageparms, username, profilename);
        }
        /// <summary>
        /// Runs the search through ServerOperationsManager and queues the result; ReadQueue sends a
        /// DBReadResponseCommand to the MAINUI client of that response's ProfileName.
        /// </summary>
        private void Search(TCPMessage message)
        {
            DBReadResponse searchDBResult = null;
            SearchDBApplicationCommand SearchDetails = message as SearchDBApplicationCommand;
            searchDBResult = ServerOperationsManager.Instance.Search(SearchDetails.SearchDetails);
            SendMessage(new DBReadResponseCommand(searchDBResult));
        }

        /// <summary>
        /// Hands the delete details on to ServerOperationsManager; no reply is queued.
        /// </summary>
        private void DeleteDBEntries(TCPMessage message)
        {
            DeleteDBEntriesApplicationCommand deleteCommand = message as DeleteDBEntriesApplicationCommand;
            ServerOperationsManager.Instance.DeleteDBEntries(deleteCommand.DeleteDetails);
        }

        /// <summary>
        /// Archive cleanup scenario wise db delete flow call
        /// </summary>
        /// <param name="message">command arguments</param>
        /// <summary>
        /// The last interactive backup or restore progress kept for the user, when the profile is
        /// one of the user's; null otherwise.
        /// </summary>
        public ProgressResponse GetLastInteractiveProgress(string username, string profilename)
        {
            // Returns null when the user is empty or has no cached state, or when the profile is
            // unknown or belongs to another user (compared ignoring case). Otherwise the cached
            // InteractiveBackup wins over InteractiveRestore; for example with both cached, the
            // backup response is returned.
            Dictionary<OpType, ProgressResponse> lstDict;
            if (string.IsNullOrEmpty(username) || !UserProgressState.TryGetValue(username, out lstDict))
                return null;
            string profileUser;
            // A null profile is looked up as the empty string, so TryGetValue gets a non-null key.
            if (!_userDetailsDictionary.TryGetValue(profilename ?? string.Empty, out profileUser) ||
                !string.Equals(profileUser, username, StringComparison.InvariantCultureIgnoreCase))
                return null;

            ProgressResponse result;
            if (lstDict.TryGetValue(OpType.InteractiveBackup, out result) || lstDict.TryGetValue(OpType.InteractiveRestore, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Public entry that passes the archive cleanup file path and delete details on to
        /// ServerOperationsManager.
        /// </summary>
        public void DeleteDBEntriesForAchiveCleanup(TCPMessage message)
        {
            objUtil.Write_Trace("Received Archive cleanup command");
            DeleteDBEntriesArchiveClnupApplicationCommand deleteCommand = message as DeleteDBEntriesArchiveClnupApplicationCommand;
            ServerOperationsManager.Instance.DeleteDBEntriesForArchiveCleanup(deleteCommand.FilePath, deleteCommand.DeleteDetails);
        }

        /// <summary>
        /// Hands the rename details on to ServerOperationsManager; no reply is queued.
        /// </summary>
        private void RenameDBEntries(TCPMessage message)
        {
            RenameDBEntriesApplicationCommand renameCommand = message as RenameDBEntriesApplicationCommand;
            ServerOperationsManager.Instance.RenameDBEntries(renameCommand.RenameDetails);
        }

        /// <summary>
        /// The user comes from the UpdateDeviceIdCommand and the profile from the base message; a
        /// fresh LastIndexFinder runs the lookup each time.
        /// </summary>
        private void FindLastIndex(TCPMessage message)
        {
            UpdateDeviceIdCommand command = message as UpdateDeviceIdCommand;

            LastIndexFinder finder = new LastIndexFinder();
            finder.ExecuteLastIndexCommand(command.UserName, message.ProfileName);
        }
       

        #endregion

        #region Network Code
        /// <summary>
        /// Stop server.
        /// </summary>
        public void Stop()
        {
            // Sends ServiceStopped to every registered client through the direct list overload, so
            // the notice is written before the listener closes rather than waiting in
            // messageQueue.
            if (_running)
            {
                // Each program hears that the service stops (its TCPClient raises ServerStopped).
                SendMessage((from lst in _clientsDictionary from item in lst.Value select item).ToList(), new TCPCommand(Commands.ServiceStopped, string.Empty));
                // Stopping the listener makes the blocked AcceptTcpClient throw, which ends
                // ListenForClientConnections through its catch.
                _tcpListener.Stop();
                _tcpListener = null;
                // Read loops check this only between messages, so a worker blocked in Deserialize
                // ends when its socket read fails.
                _running = false;
            }
        }

        /// <summary>
        /// Accept client connection.
        /// </summary>
        /// <returns>Running status.</returns>
        public bool Running()
        {
            return _running;
        }

        /// <summary>
        /// Stop listening.
        /// </summary>
        public void StopListening()
        {
            try
            {
                lock (this)
                {
                    if (_running)
                    {
                        TcpClient client = _tcpListener.AcceptTcpClient();
                        client.Close();
                        _running = false;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Connection handler.
        /// </summary>
        private void ListenForClientConnections()
        {
            // Accepts one connection at a time and gives it a BackgroundWorker that runs
            // _bgwListener_DoWork with the TcpClient as argument, so reading happens off this
            // thread. The loop ends when _running turns false or when AcceptTcpClient throws, for
            // example after Stop.
            try
            {
                while (_running)
                {
                    lock (this)
                    {
                        // Blocks until a local client connects.
                        TcpClient client = _tcpListener.AcceptTcpClient();
                        WriteLog("TCP Server Accepted Client" + client.Client.RemoteEndPoint + Environment.NewLine);
                        _bgwListener = new BackgroundWorker();
                        _bgwListener.DoWork += new DoWorkEventHandler(_bgwListener_DoWork);

                        _bgwListener.WorkerReportsProgress = true;
                        _bgwListener.ProgressChanged += new ProgressChangedEventHandler(_bgwListener_ProgressChanged);
                        // The TcpClient reaches _bgwListener_DoWork as e.Argument.
                        _bgwListener.RunWorkerAsync(client);                  
                    }
                }
            }
            catch (Exception e)
            {
                WriteLog("Server start listening " + e.Message + Environment.NewLine);
            }
        }

        private void _bgwSender_DoWork(object sender, DoWorkEventArgs e)
        {
            var argument = e.Argument;
            TCPMessage msg = new TCPMessage(DateTime.Now.ToString(), MessageType.Info);
            DateTime DT = DateTime.Now;
            while (msg != null)
            {
                Thread.Sleep(2);
                msg = new TCPMessage(DateTime.Now.ToString(), MessageType.Info);
                if (DT.AddMinutes(10) <= DateTime.Now)
                {
                    break;
                }
            }
            
        }

        private void _bgwListener_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var message = e.UserState as TCPMessage;
            if (_messageReceived != null && message != null)
            {
                _messageReceived(this, message);
            }
        }

        /// <summary>
        /// Reads one message at a time from this client and dispatches it until _running is false
        /// or the stream fails. TCPCommand goes through the Command switch; other types go through
        /// the else-if chain, where the first matching branch wins. A general failure unregisters
        /// the client, closes the socket and may restart the server.
        /// </summary>
        private void _bgwListener_DoWork(object sender, DoWorkEventArgs e)
        {
            
            TcpClient client = e.Argument as TcpClient;
            TCPMessage message = null;

            if (client != null)
            {
                try
                {
                    while (_running)
                    {
                        message = null;
                        // Blocks until a whole serialized object arrives; a closed or broken
                        // stream throws and leaves the loop.
                        message = (TCPMessage)_bFormatter.Deserialize(client.GetStream());
                        if (message is TCPCommand)
                        {
                            TCPCommand cmd = message as TCPCommand;

                            if (cmd == null)
                            {
                                continue;
                            }

                            switch (cmd.Command)
                            {
                                // Contents carries the client's name, for example "MAINUI" or
                                // "TRAY", and the registration is kept under the message's
                                // ProfileName.
                                case Commands.REGISTERCLIENT:
                                    ClientObject clientobj = new ClientObject(client, cmd.Contents);

                                    if (_clientsDictionary != null)
                                    {
                                        if (_clientsDictionary.ContainsKey(message.ProfileName))
                                        {
                                            // A client name already registered in this profile is
                                            // treated as an old connection: for example a MAINUI
                                            // that reconnects replaces its earlier entry rather
                                            // than adding a second one.
                                            ClientObject existingclient = _clientsDictionary[message.ProfileName].Where(clientitem => clientitem.ClientName == clientobj.ClientName).FirstOrDefault();
                                            if (existingclient != null)
                                            {
                                                //Removing disconnected items from list
                                                WriteLog("Removed--" + existingclient.ClientName + Environment.NewLine);
                                                _clientsDictionary[message.ProfileName].Remove(existingclient);
                                            }
                                           _clientsDictionary[message.ProfileName].Add(clientobj);
                                        }
                                        else
                                        {
                                            List<ClientObject> lstClient = new List<ClientObject>
                                                                               {
                                                                                   clientobj
                                                                               };
                                            // The first client of a profile creates that profile's
                                            // list.
                                            _clientsDictionary.Add(message.ProfileName, lstClient);
                                        }
                                    }
                                    //Event singnalled that the client dictionary is initialized.
                                    ClientDictionaryReadyEvent.Set();

                                    break;

                                case Commands.ServiceAlive:
                                    // Echoes the same Contents back to this sender only, which
                                    // lets the client confirm that the service answers.
                                    SendMessage(client, new TCPCommand(Commands.ServiceAlive, message.Contents));
                                    break;

                                case Commands.APPCLOSE:                                    
                                    // Removes this sender from each profile list and also prunes
                                    // entries whose sockets report not connected; this socket is
                                    // not closed and the read loop keeps going.
                                    foreach (List<ClientObject> lstclients in _clientsDictionary.Values)
                                    {
                                        WriteLog("Before MainUI Remove:" + lstclients.Count + Environment.NewLine);
                                        var selecclient = from clientObj in lstclients
                                                          where clientObj.Client == client
                                                          select clientObj;

                                        if (selecclient != null && selecclient.Any())
                                        {
                                            // Only the first matching entry per list is removed by
                                            // this call; RemoveAll on the next line prunes any
                                            // entry that reports not connected.
                                            lstclients.Remove(selecclient.FirstOrDefault());
                                        }
                                        lstclients.RemoveAll(clientObj => clientObj.Client.Connected == false);
                                        WriteLog("After MainUI Remove:" + lstclients.Count + Environment.NewLine);
                                    }
                                    break;

                                case Commands.GetLastInteractiveProgress:
                                    // Contents is the user name. Stored users are lowercase and
                                    // this comparison is case-sensitive, so Contents must be
                                    // lowercase for the requesting profile to match, while the
                                    // UserProgressState lookup below ignores case.
                                    List<string> lstprofiles = (from user in _userDetailsDictionary
                                                                where user.Value == cmd.Contents
                                                                select user.Key).ToList();

                                    if (UserProgressState.ContainsKey(cmd.Contents))
                                    {
                                        Dictionary<OpType, ProgressResponse> lstDict = UserProgressState[cmd.Contents];
                                        ProgressResponse result = null;

                                        // A response is sent only when the requesting profile
                                        // belongs to that user; backup and restore can both be
                                        // sent, backup first.
                                        if (lstDict.ContainsKey(OpType.InteractiveBackup) && lstprofiles.Contains(cmd.ProfileName))
                                        {
                                            result = lstDict[OpType.InteractiveBackup];

                                            if (result != null)
                                            {
                                                // IsCached is set on the stored instance itself, so
                                                // it stays true on that cached object until a newer
                                                // response replaces it.
                                                result.IsCached = true;
                                                SendMessage(client, result);
                                            }
                                        }
                                        if (lstDict.ContainsKey(OpType.InteractiveRestore) && lstprofiles.Contains(cmd.ProfileName))
                                        {
                                            result = lstDict[OpType.InteractiveRestore];

                                            if (result != null)
                                            {
                                                result.IsCached = true;
                                                SendMessage(client, result);
                                            }
                                        }
                                    }

                                    lstprofiles.Clear();
                                    lstprofiles = null;

                                    break;

                                case Commands.GetLastSchedulerProgress:
                                    // Gathers schedule responses from every user, not only the
                                    // requester, grouped by OpType with the first found kept per
                                    // type.
                                    Dictionary<OpType, ProgressResponse> lstSchedProgressData = (from lst in (from dict in UserProgressState
                                                                                                           from response in dict.Value
                                                                                                           select response).ToList()
                                                                                                 where (lst.Key == OpType.ScheduleBackup || lst.Key == OpType.ScheduleRestore)
                                                                                                 select lst).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.First().Value);

                                    ProgressResponse result1 = null;

                                    if (lstSchedProgressData.ContainsKey(OpType.ScheduleBackup))
                                    {
                                        result1 = lstSchedProgressData[OpType.ScheduleBackup];
                                    }

                                    // When both exist the restore response overwrites the backup
                                    // one, so at most one cached schedule response is sent.
                                    if (lstSchedProgressData.ContainsKey(OpType.ScheduleRestore))
                                    {
                                        result1 = lstSchedProgressData[OpType.ScheduleRestore];
                                    }

                                    if (result1 != null)
                                    {
                                        result1.IsCached = true;
                                        SendMessage(client, result1);
                                    }

                                    break;

                                case Commands.GetLastDiskImageProgress:
                                    List<string> lstDIUsers = (from user in _userDetailsDictionary
                                                               where user.Value == cmd.Contents
                                                               select user.Key).ToList();

                                    if (UserProgressState.ContainsKey(cmd.Contents))
                                    {
                                        Dictionary<OpType, ProgressResponse> lstDIDict = UserProgressState[cmd.Contents];
                                        ProgressResponse result2 = null;

                                        // Disk image backup is preferred over restore, and unlike
                                        // the interactive request no profile check is made.
                                        if (lstDIDict.ContainsKey(OpType.DiskImageBackup))
                                        {
                                            result2 = lstDIDict[OpType.DiskImageBackup];
                                        }
                                        else if (lstDIDict.ContainsKey(OpType.DiskImageRestore))
                                        {
                                            result2 = lstDIDict[OpType.DiskImageRestore];
                                        }

                                        if (result2 != null)
                                        {
                                            result2.IsCached = true;
                                            SendMessage(client, result2);
                                        }
                                    }

                                    lstDIUsers.Clear();
                                    lstDIUsers = null;

                                    break;

                                case Commands.WM_LOGIN_CHANGE:
                                    // Stores the user in lowercase under the profile, replacing
                                    // any earlier user for that profile.
                                    if (_userDetailsDictionary != null)
                                    {
                                        if (_userDetailsDictionary.ContainsKey(cmd.ProfileName))
                                        {
                                            _userDetailsDictionary[cmd.ProfileName] = cmd.Contents.ToLowerInvariant();
                                        }
                                        else
                                        {
                                            _userDetailsDictionary.Add(cmd.ProfileName, cmd.Contents.ToLowerInvariant());
                                        }

                                        if (cmd is LoginCommand)
                                        {
                                            LoginCommand login = cmd as LoginCommand;

                                            // With UpdateClients set, the login is raised through
                                            // MessageReceived, which relays it to the other
                                            // clients through TCPServer_MessageReceived.
                                            if (login.UpdateClients && _messageReceived != null && message != null)
                                            {
                                                _messageReceived(client, message);
                                            }

                                            // A different previous user (ignoring case) gets
                                            // EnableInteractiveBackup sent straight back to this
                                            // client.
                                            if (login.PreviousUser.ToLowerInvariant() != login.Contents.ToLowerInvariant())
                                            {
                                                this.SendMessage(client, new TCPCommand(Commands.EnableInteractiveBackup, string.Empty));
                                            }

                                            // Runs on a separate thread because CheckForCDPEntry
                                            // may wait for BackupSetFileCreated; waiting here
                                            // would stop this connection from reading, including
                                            // that message if it came on this socket.
                                            new Thread(() => CheckForCDPEntry(login)).Start();
                                        }
                                    }
                                    break;

                                case Commands.BackupButtonStatus:
                                    ServerOperationsManager.Instance.SetInteractiveBackupButtonState(cmd.Contents, cmd.ProfileName);
                                    break;

                                case Commands.BackupSetDetailsRequest:
                                    // The reply goes straight to the requesting client; Contents
                                    // and ProfileName select the backup sets.
                                    Dictionary<string, BackupSetEnumData> lstbksetEnumData = ServerOperationsManager.Instance.GetBackupSetDetails(cmd.ProfileName, cmd.Contents);
                                    this.SendMessage(client, new BackupSetDetailsResponse(lstbksetEnumData));
                                    if (lstbksetEnumData != null && lstbksetEnumData.Count > 0)
                                    {
                                        TimeSpan expirytime;
                                        // Only the first backup set in the dictionary is checked
                                        // for a pending automatic backup; when one is due, its
                                        // expiry time goes to the same client in a
                                        // StartAutoBkpTimerMessage.
                                        if (PendingNotificationManagement._Instance.GetAutoBackupStartTime(lstbksetEnumData.First().Key, out expirytime))
                                        {
                                            this.SendMessage(client, new StartAutoBkpTimerMessage(lstbksetEnumData.First().Key, expirytime, string.Empty, cmd.ProfileName));
                                        }
                                    }
                                    break;

                                case Commands.BackupSetFileCreated:
                                    objUtil.Write_Trace("case BackupSetFileCreated");
                                    // Releases CheckForCDPEntry threads waiting for the backup-set
                                    // file.
                                    backupSetFileCreatredNotifier.Set();
                                    break;
                                    
                                case Commands.RefreshExcludeList:
                                    // The local exclusion lists are refreshed before the command
                                    // is relayed to the other clients and handed to a worker.
                                    ExcludedItems.Instance.RefreshExcludedItemsLists();
                                    BackgroundWorker bgworker = new BackgroundWorker();
                                    bgworker.DoWork += new DoWorkEventHandler(Appbgworker_DoWork);
                                    ReSendMessage(client, message);
                                    bgworker.RunWorkerAsync(message);
                                    break;

                                case Commands.UpdateDBExcludedItems:
                                    ServerOperationsManager.Instance.UpdateAllExcludedItems();
                                    break;

                                case Commands.ClearEnumDataFromDictionary:
                                    FileEnumHandler.Instance.ClearAllBackupsetsEnumData(message.Contents);
                                    break;

                                case Commands.IsChecksumcalculationInProgress:
                                    // Contents is the backup set name; nothing is reported while
                                    // enumeration runs or once checksum creation has finished.
                                    if (FileEnumHandler.Instance.IsEnumInProgress(cmd.Contents) || ServerOperationsManager.Instance.IsChecksumCreationFinished(cmd.Contents))
                                        break;
                                    objUtil.Write_Trace("Checksum is going on . Updating Optype with Calculating Checksum...");
                                    EnumOperationType opType = EnumOperationType.ChkcsumCreation;
                                    // The status message goes through TCPIP.Instance rather than
                                    // this server's queue.
                                    TCPIP.Instance.SendMessage(new BackupSetEnumOperationStatusMessage(cmd.Contents, opType, string.Empty));
                                    break;

                                case Commands.StopAutoBackupCommand:
                                    // Contents names the notification to remove; true is passed as
                                    // the second argument.
                                    PendingNotificationManagement._Instance.RemoveNotification(message.Contents, true);
                                    break;

                                case Commands.GetDiskList:
                                    // The profile must have a stored user; otherwise the indexer
                                    // throws and the general catch below treats it like a broken
                                    // connection.
                                    RestoreUtil objResUtil = new RestoreUtil(_userDetailsDictionary[message.ProfileName], message.ProfileName);
                                    IEnumerable<RestoreUtil.DiskData> objdiskData = objResUtil.GetDiskInformation();
                                    TCPIP.Instance.SendMessage(new DiskListResponse(string.Empty, objdiskData));
                                    break;

                                case Commands.LocalDriveSelectionChanged: //To clear the backup set data in other open tray
                                    // The indexer throws when the profile has no registered
                                    // clients, which ends this connection through the general
                                    // catch; when present, only the profile's BGLAUNCHER client
                                    // receives the command.
                                    List<ClientObject> lstSyncClients1 = _clientsDictionary[message.ProfileName];
                                    if (lstSyncClients1 == null)
                                        break;

                                    var objSyncClient = GetClient(lstSyncClients1, "BGLAUNCHER");
                                    if (objSyncClient == null)
                                        break;
                                    SendMessage(objSyncClient.Client, message);
                                    break;

                                default:
                                    // Unhandled commands are raised through MessageReceived with
                                    // this client as sender, so subscribers, including the relay
                                    // to the other clients, see them.
                                    if (_messageReceived != null && message != null)
                                    {
                                        _messageReceived(client, message);
                                    }

                                    /* To fix the scenario where some status message are not received by the GUI
                                     */
                                    if (cmd.Command == Commands.BACKUP_SUCCESS || 
                                        cmd.Command == Commands.WM_ERR_REP ||
                                        cmd.Command == Commands.WM_MNGALLSCH)
                                    {
                                        // These three commands are also traced on arrival.
                                        WriteTrace(cmd.Command + " -recieved");
                                    }
                                    break;
                            }
                        }
                        else if ((message is RemoteManageSchCommand) || 
                            (message is RemoteManageBkpSetCommand) ||
                            (message is RemoteManageSettingsCommand)||
                            (message is RemoteManageLogCommand)||
                            (message is RemoteManageRestoreCommand)||
                            (message is RemoteManageStatusCommand)||
                            (message is RemoteManagBkpsetNameCommand)||
                            (message is RemoteManagArchiveCleanupCommand))
                        {
                            // Remote-management messages get no local handling; raising
                            // MessageReceived hands them to subscribers and to the relay.
                            if (_messageReceived != null && message != null)
                            {
                                _messageReceived(client,message);
                            }
                        }
                        else if (message is LSOStatusChangedCommand)
                        {
                            try
                            {
                                // The value is copied into a local before the lambda so the task
                                // uses this message's status even if the loop reads a new message
                                // before it runs; the catch covers only starting the task.
                                string status = message.Contents;
                                Task.Factory.StartNew(() =>
                                {
                                    objUtil.ChangeLSOstatus(status);
                                });                               
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        else if (message is ThrottleCPUUsageCommand)
                        {
                            // Applies the message's percentage to CPU throttling, with an empty
                            // string as the second argument.
                            ThrottleCPUUsage.ThrottleProcessCPU((message as ThrottleCPUUsageCommand).ThrottlePercentage, "");
                        }
                        else if (message is VerifyMapConnectionCommand)
                        {
                            // The settings' mapped drive check: the drive's share connected with
                            // its credentials (when it has them), then let go as NetUseCommand does.
                            VerifyMapConnectionCommand verify = message as VerifyMapConnectionCommand;
                            List<string> errors = new List<string>();
                            string unc = string.Empty, error = string.Empty;
                            // Credentials are sent only when AuthenticationRequired equals 1; any
                            // other value checks the drive with empty user name and password.
                            bool authenticate = verify.AuthenticationRequired == 1;
                            bool connected = objUtil.CheckNetUseCommand(verify.DrivePath, authenticate ? verify.Username : string.Empty, authenticate ? verify.Password : string.Empty, ref errors, ref unc, string.Empty);
                            // The connection made for the check is deleted again through the
                            // returned UNC path, so the check leaves no mapping behind.
                            if (connected)
                                objUtil.CheckNetUse_Delete(unc, ref error, string.Empty);
                            // On failure the reply carries the error chosen by GetErrorByPriority;
                            // on success the error text is empty; the UNC path is returned either
                            // way.
                            this.SendMessage(client, new VerifyMapConnectionResponse(connected, connected ? string.Empty : objUtil.GetErrorByPriority(errors), string.Empty, unc));
                        }
                        else if (message is AdvanceBackupCommand)
                        {
                            try
                            {
                                var abc = message as AdvanceBackupCommand;
                                GarviNix.AdvanceBackup.AdvanceBackupDataProvider obj =
                                        new GarviNix.AdvanceBackup.AdvanceBackupDataProvider();
                                // Brackets the work with DataFetchingInProgress "1" and "0"; if
                                // processing throws, only the "1" has gone out and the error is
                                // traced.
                                this.SendMessage(client, new TCPCommand(Commands.DataFetchingInProgress, "1"));
                                GarviNix.TCP.AdvanceBackupResponse response = obj.ProcessAdvanceBackupcommand(abc);
                                this.SendMessage(client, new TCPCommand(Commands.DataFetchingInProgress, "0"));
                                this.SendMessage(client, response);
                            }
                            catch (Exception ex)
                            {
                                WriteTrace("Error in processing advancebackup " + ex.ToString());
                            }
                        }
                        else if (message is GarviNix.TCP.RemoteManagBkpsetNameCommand || message is RemoteManageLockCommand)
                        {
                            if (_messageReceived != null && message != null)
                            {
                                _messageReceived(client, message);
                            }
                        }
                        else if (message is GarviNix.TCP.RemoteManageAdoptionRequestCommand)
                        {
                            if (_messageReceived != null && message != null)
                            {
                                _messageReceived(client, message);
                            }
                        }
                        else if (message is GarviNix.TCP.RemoteManageStopCommand)
                        {
                            if (_messageReceived != null && message != null)
                            {
                                _messageReceived(client, message);
                            }
                        }
                        else if (message is ApplicationCommand)
                        {
                            // Decides who runs the command: the service runs it on a worker, or it
                            // is relayed to the other clients when a process named
                            // strBackgroundExe is owned by the command's background profile.
                            // Backup and Restore then also send the tray start notifications.
                            bool isInteractiveBackup = true;
                            ApplicationCommand appCommand = message as ApplicationCommand;
                            WriteTrace(appCommand.AppCommand + " recieved");
                            
                            /* Check whether the current command is being currently handled
                            * by BGLauncher.exe or the Service itself.
                            */
                            var appbgworker = new BackgroundWorker();
                            appbgworker.DoWork += new DoWorkEventHandler(Appbgworker_DoWork);                                                      
                            // The profile must already have a user from WM_LOGIN_CHANGE; otherwise
                            // the indexer throws before any routing and the general catch closes
                            // this connection.
                            string username = _userDetailsDictionary[appCommand.ProfileName];
                            
                            /* Decide Backup operations that are to be handled by the separate BGLauncher.exe*/
                            BackupSetType? backupsetType = objUtil.GetBackupsetType(appCommand.BackupsetName, username);

                            /* Service handles database and disk image commands, default backupsets
                            * and local backupsets that are not on a network drive.
                            *
                            * Otherwise BGLauncher.exe handles the request when it runs for the profile.
                            */
                            if (appCommand.AppCommand == ApplicationCommands.DiskImage ||
                                appCommand.AppCommand == ApplicationCommands.Search ||
                                appCommand.AppCommand == ApplicationCommands.Delete ||
                                appCommand.AppCommand == ApplicationCommands.Rename ||
                                appCommand.AppCommand == ApplicationCommands.ArchiveCleanUp)
                            {
                                objUtil.Write_Trace("Backup picked up by service");
                                appbgworker.RunWorkerAsync(appCommand);
                            }
                            else if (backupsetType == BackupSetType.Default || 
                                (backupsetType == BackupSetType.LocalBackup && 
                                objUtil.PortableDriveType != DriveConnectionType.Network))
                            {
                                objUtil.Write_Trace("Backup picked up by service");
                                appbgworker.RunWorkerAsync(appCommand);
                            }
                            else
                            {
                                // Owners of the background process are lowercased so they can be
                                // matched against the lowercased BackgroundProfileName.
                                List<string> lstprofilenames = (from item in GarviNix.Utility.Util.GetProcessOwners(strBackgroundExe)
                                                                select item.ToLowerInvariant()).ToList();

                                // Example: if the background process runs under "p1" and
                                // BackgroundProfileName is "P1", the command is relayed to the
                                // other clients; if no such process runs for it, the service takes
                                // it.
                                if (lstprofilenames.Contains(appCommand.BackgroundProfileName.ToLowerInvariant()))
                                {
                                    objUtil.Write_Trace("Backup picked up by bglauncher");
                                    ReSendMessage(client, message);
                                }
                                else
                                {
                                    objUtil.Write_Trace("Backup picked up by service");
                                    appbgworker.RunWorkerAsync(appCommand);
                                }
                            }

                            // Only Backup and Restore send the tray start notifications; the flag
                            // picks which started command is raised.
                            if (appCommand.AppCommand == ApplicationCommands.Backup)
                            {
                                isInteractiveBackup = true;
                                SetInteractiveFlagsForTray(username, true, isInteractiveBackup);                                
                            }
                            else if (appCommand.AppCommand == ApplicationCommands.Restore)
                            {
                                isInteractiveBackup = false;
                                SetInteractiveFlagsForTray(username, true, isInteractiveBackup);
                            }                                                      
                        }
                        else if (message is ProgressResponse ||
                            message is BackupRestoreResult ||
                            message is PauseCommand ||
                            message is BkpRestStopCommand ||
                            message is BackupSetChangedFromContextMenu ||
                            message is BkpPendingNotifyTimer)
                        {
                            // These messages are queued for ReadQueue to route;
                            // BackupSetChangedFromContextMenu has no branch of its own there, so
                            // it follows the generic profile-specific or all-clients routing.
                            SendMessage(message);
                            if (message is BackupSetChangedFromContextMenu)
                            {
                                objUtil.Write_Trace("BackupSetChangedFromContextMenu calling RefreshCDPDictionary");
                                // A context-menu change rebuilds the CDP dictionary and is also
                                // raised through MessageReceived.
                                CDPBkpsetUtil.Instance.RefreshCDPDictionary();
                                if (_messageReceived != null && message != null)
                                    _messageReceived(client, message);
                            }
                        }
                        /* Backupset change detection handling */
                        else if (message is BackupSetContentChanged)
                        {
                            BackupSetContentChanged obj_ChangeAlertMessage = message as BackupSetContentChanged;

                            objUtil.Write_Trace("BackupSetContentChanged Type = "
                                + obj_ChangeAlertMessage.BkpSetChangeType + " calling RefreshCDPDictionary");
                            // The CDP dictionary is rebuilt for every change type before the dedup
                            // check.
                            CDPBkpsetUtil.Instance.RefreshCDPDictionary();

                            // Only changes for dedup server users are raised to subscribers and
                            // the relay.
                            if (UtilDedup.Instance.IsDedupServerUser(obj_ChangeAlertMessage.UserName))
                            {
                                if (_messageReceived != null && message != null)
                                    _messageReceived(client, message);
                            }
                        }
                        else if (message is BackupEnumerationStats)
                        {
                            var enumStats = message as BackupEnumerationStats;
                            // A new statistics object with the same fields and ProfileName is
                            // built and sent through TCPIP.Instance.
                            TCPIP.Instance.SendMessage(new BackupEnumerationStats(enumStats.FileCount, enumStats.FileSize,
                                enumStats.IsMFTScanningProgressData, enumStats.MFTFileFolderName, enumStats.Contents)
                            { ProfileName = enumStats.ProfileName });
                        }
                        else if (message is RestartBackupMessage)
                        {
                            objUtil.Write_Trace("[ExcludeListChange:3 - Received RestartBackupMessage in Server");

                            RestartBackupMessage backupSetChangeData = message as RestartBackupMessage;

                            if (backupSetChangeData != null)
                            {
                                if (backupSetChangeData.IsBackupRestartRequired)
                                {
                                    // Each pair is profile (Key) and user (Value); a backup
                                    // restart of op type "backup" is requested for every logged-in
                                    // pair.
                                    List<KeyValuePair<string, string>> lstKeyValuepairs = objUtil.GetLoggedInProfileUsers();
                                    foreach (KeyValuePair<string, string> item in lstKeyValuepairs)
                                    {
                                        objUtil.Write_Trace("[ExcludeListChange:4 - Restarting Backup for Profile : " + item.Key + " and user: " + item.Value);
                                        ServerOperationsManager.Instance.RestartBackup(item.Value, item.Key, "backup");
                                    }
                                }
                                // The message is raised whether or not a restart was required.
                                if (_messageReceived != null && message != null)
                                    _messageReceived(client, message);
                            }
                        }
                        else if (message is UpdateNickName)
                        {
                            UpdateNickName data = message as UpdateNickName;

                            if (message != null)
                            {
                                // The nickname is trimmed and uppercased before it is saved, for
                                // example " pc1 " becomes "PC1".
                                objUtil.SetCompName(data.UserName, data.NickName.Trim().ToUpper(), true);
                            }
                        }
                        else if (message is GetPermissionDeniedFoldersStats)
                        {
                            GetPermissionDeniedFoldersStats data = message as GetPermissionDeniedFoldersStats;

                            if (message != null)
                            {
                                try
                                {
                                    Dictionary<string, string> permissionDeniedFolderPath;
                                    long size = 0;

                                    // Maps each requested folder to a snapshot path, and returns
                                    // through the out dictionary the snapshots that were created
                                    // so they can be removed afterwards.
                                    Dictionary<string, string> permissionDeniedFolders = objUtil.GetSnapshotPathsForFolderPaths(data.PermissionDeniedFolders, out permissionDeniedFolderPath);
                                    Dictionary<string, long> folderSizeFromShadow = new Dictionary<string, long>();
                                    foreach (string path in data.PermissionDeniedFolders)
                                    {
                                        
                                        if (permissionDeniedFolders != null && permissionDeniedFolders.ContainsKey(path))
                                        {
                                            string shadowpath = permissionDeniedFolders[path];
                                            // The size is measured on the snapshot copy of the
                                            // folder.
                                            size = objUtil.GetSnapshotFolderSize(shadowpath);
                                        }

                                        // A path repeated in the request is recorded once.
                                        if (!folderSizeFromShadow.ContainsKey(path))
                                            folderSizeFromShadow.Add(path, size);
                                    }

                                    foreach(KeyValuePair<string,string> item in permissionDeniedFolderPath)
                                    { 
                                            // Snapshots created for the measurement are deleted
                                            // with VSS before the result is sent.
                                            GarviNix.SplitfileSnapshotBackup.Utility.Instance.DeleteSnapshotWithVSS(item.Value);
                                    }

                                    // The sizes are queued for ReadQueue's generic routing; any
                                    // error in this block is swallowed and no reply is sent.
                                    this.SendMessage(new SnapshotFolderStatsMessage(folderSizeFromShadow));
                                }
                                catch(Exception ex)
                                { 
                                
                                }
                            }
                        }
                        else if (message is SetRegistryEntries)
                        {
                            SetRegistryEntries data = message as SetRegistryEntries;

                            if (message != null)
                            {
                                // Writes the device id, server root and user name to the registry,
                                // passing true as the last argument.
                                objUtil.WriteDeviceIdToRegistry(data.DeviceID, data.ServerRoot, data.UserName, true);
                            }
                        }
                        else if (message is ClearArchiveCleanupDB)
                        {
                            ClearArchiveCleanupDB data = message as ClearArchiveCleanupDB;

                            if (data != null)
                            {
                                // Hands the archive cleanup data on to ServerOperationsManager.
                                ServerOperationsManager.Instance.ClearArchiveCleanupDB(data.ArchiveCleanupData);
                            }
                        }
                        else if(message is EnumOperationStatusRequest)
                        {
                            EnumOperationStatusRequest request = message as EnumOperationStatusRequest;
                            // The current enumeration status of the named set is queued; ReadQueue
                            // sends it to the MAINUI client of the message's profile.
                            this.SendMessage(new BackupSetEnumOperationStatusMessage(request.BackupSetName, OperationStatus.Instance.GetStatus(request.BackupSetName), string.Empty));
                        }
                        else if (message is ArchiveCleanupDBRecreationStatusRequest)
                        {
                            ArchiveCleanupDBRecreationStatusRequest request = message as ArchiveCleanupDBRecreationStatusRequest;
                            // Reads the recreation status for the user and queues it for routing.
                            ArchiveCleanupDBRecreationResponse status = ArchiveCleanupDBRecreation.Instance.GetStatus(request.UserName);
                            this.SendMessage(new ArchiveCleanupDBRecreationStatusResponse(status, string.Empty));
                        }
                        else if (message is DeleteDataFromAllDatabases)
                        {
                            DeleteDataFromAllDatabases request = message as DeleteDataFromAllDatabases;
                            // Runs on the thread pool so this connection keeps reading while
                            // databases are deleted.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(RequestDatabaseDelete), request.DeleteDbRequestArgs);
                        }
                        else if (message is GarviNix.TCP.ExcludeNode)
                        {
                            ExcludeNode request = message as ExcludeNode;
                            // Sets or clears the exclusion of one node in the named backup set.
                            ServerOperationsManager.Instance.UpdateSingleExcludedItem(request.NodeItem_Path, request.IsExcluded, request.BackupsetName);

                        }
                        else if (message is StartArchiveCleanupDBRecreationCommand)
                        {
                            StartArchiveCleanupDBRecreationCommand command = message as StartArchiveCleanupDBRecreationCommand;
                            // Starts recreation of the archive cleanup database for the given
                            // user, profile and backup set.
                            ArchiveCleanupDBRecreation.Instance.StartDBRecreation(command.UserName, command.ProfileName, command.BackupSetName);
                        }
                        else if (message is DeleteLocalDBRecordsRequest)
                        {
                            DeleteLocalDBRecordsRequest lDeleteDBRecordsRequest = message as DeleteLocalDBRecordsRequest;
                            //Send to BGLauncher
                            List<ClientObject> lSyncClients1;

                            if (lDeleteDBRecordsRequest is DeleteLocalDBRecordsRequest)
                            {
                                // Forwarded only to the BGLAUNCHER client of the message's
                                // profile; an unknown profile makes the indexer throw into the
                                // general catch.
                                lSyncClients1 = _clientsDictionary[message.ProfileName];
                                if (lSyncClients1 != null)
                                {
                                    var objSyncClient = GetClient(lSyncClients1, "BGLAUNCHER");
                                    if (objSyncClient != null)
                                        SendMessage(objSyncClient.Client, message);
                                }
                            }
                        }
                    }
                }
                catch (SerializationException se)
                {
                    // A serialization failure ends this read loop; unlike the general catch, the
                    // client is neither closed nor removed from the dictionary.
                    objUtil.Write_Trace("Have you forgotten to Serialize your message? " + objUtil.FormatExceptionData(se));
                }
                catch (DecoderFallbackException de)
                {
                    // Decoding failures likewise end the loop after tracing, without unregistering
                    // the client.
                    objUtil.Write_Trace(objUtil.FormatExceptionData(de));
                }
                catch (Exception exp)
                {
                    // Any other failure is treated as a lost connection. The client is removed
                    // from every profile list and the socket is closed. The ready event is reset
                    // when no clients remain, and unless the client was a CONTEXTMENU the server
                    // restarts when the accept thread is gone.
                    ClientObject selecclient = null;
                    foreach (List<ClientObject> lst in _clientsDictionary.Values)
                    {
                        WriteLog("Exception TCPServer Listen" + exp.ToString() + exp.Message + Environment.NewLine);
                        // Clients are matched by reference to this connection's TcpClient.
                        selecclient = (from clientObj in lst
                                       where clientObj.Client == client
                                       select clientObj).FirstOrDefault();
                        if (selecclient != null)
                        {
                            WriteLog("TCPServer Removed Client:"
                                + selecclient.ClientName + selecclient.Client.Client.RemoteEndPoint + Environment.NewLine);
                            // When a BGLAUNCHER drops, cached progress that it produced is
                            // discarded for the profile's user so clients are not shown stale
                            // background progress.
                            if (selecclient.ClientName == "BGLAUNCHER")
                            {
                                /* Get the BackgroundProfileName using the current ClientName*/
                                var backgroundProfileName = (from bgclient in _clientsDictionary
                                                             where bgclient.Value == lst
                                                             select bgclient.Key).FirstOrDefault();
                                if (_userDetailsDictionary.ContainsKey(backgroundProfileName))
                                {
                                    string userName = _userDetailsDictionary[backgroundProfileName];
                                    if (UserProgressState.ContainsKey(userName))
                                    {
                                        Dictionary<OpType, ProgressResponse> recentresponse = UserProgressState[userName];

                                        // Selects the entries marked "background" or
                                        // "int-background"; for example {InteractiveBackup from
                                        // "int-service", ScheduleBackup from "background"} leaves
                                        // only InteractiveBackup after the Except below.
                                        Dictionary<OpType, ProgressResponse> recentremainingresponse = (from response in recentresponse.Cast<KeyValuePair<OpType, ProgressResponse>>()
                                                                                                        where response.Value.sCalledFrom == "background"
                                                                                                        || response.Value.sCalledFrom == "int-background"
                                                                                                        select response).ToDictionary(response => response.Key,
                                                                                                        response => response.Value);
                                        // Except compares whole key and value pairs, so only pairs
                                        // present in the background selection are removed.
                                        var recentexceptremaining = recentresponse.Except(recentremainingresponse);

                                        //Remove all background backups recentresponse 
                                        UserProgressState[userName] = recentexceptremaining.ToDictionary(response => response.Key,
                                                                                        response => response.Value);
                                    }
                                }
                            }
                            //Removing disconnected items from list
                            lst.RemoveAll(clientObj => clientObj.ClientName == selecclient.ClientName);
                        }
                    }
                    // Closing after the loop frees the socket whether or not the client was found
                    // in any list.
                    client.Close();
                    /* Reset events if no more clients in connection */

                    if (!_clientsDictionary.Values.Any(lst => lst.Count > 0))
                    {
                        // Reset only when every profile list is empty, so waiters block again
                        // until the next REGISTERCLIENT.
                        ClientDictionaryReadyEvent.Reset();
                        WriteLog("Reset Event Called" + Environment.NewLine);
                    }
                    // if selected client is CONTEXTMENU module then we no need to restart service
                    if (selecclient != null && selecclient.ClientName.IndexOf("CONTEXTMENU") >= 0)
                    {
                        objUtil.Write_Trace("TCPServer is about to restart but it won't restart due to client CONTEXTMENU closed.");
                    }
                    else
                    {
                        // Restarts only when the accept thread has ended; _running and the handler
                        // are cleared first so Start passes its guard and subscribes once.
                        if (_connectionThread == null || !_connectionThread.IsAlive)
                        {
                            WriteTrace("TCPServer restarted due to : " + exp.ToString());
                            _running = false;
                            MessageReceived -= new MessageReceivedEventHandler(TCPServer_MessageReceived);
                            Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the CDP Dictionary
        /// </summary>
        void UpdateCDPDict(string username, string profilename, string backupsetname, BackupSetChangeType bkpsetchangetype, List<string> ChangedItems)
        {
            // Edits the cached content list of one backup set in CDPBkpsetUtil in place, under a
            // lock on that dictionary. ADD appends, REMOVE subtracts, and any other change type
            // reloads the list from the backup-set file. An unknown profile throws from the
            // indexer and is traced.
            try
            {
                // An empty dictionary means nothing is cached yet, so there is nothing to update.
                if (CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet.Count == 0)
                    return;

                lock (CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet)
                {
                    List<BackupSetInformation> lstBackupSetInformation = CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet[profilename];
                    List<string> lstContent = null;
                    if (lstBackupSetInformation != null)
                    {
                        // Takes the content list of the first entry matching both the backup set
                        // name and the user account.
                        lstContent = (from bsi in (from BackupSetInformation bkinfo in lstBackupSetInformation
                                                   select bkinfo)
                                      where bsi.BackupSetName == backupsetname && bsi.UserAccount == username
                                      select bsi.BackupSetContent).FirstOrDefault();
                    }

                    if (lstContent == null)
                        return;

                    if (bkpsetchangetype == BackupSetChangeType.ADD)
                    {
                        // Appends as given, so items already present are duplicated.
                        lstContent.AddRange(ChangedItems);
                    }
                    else if (bkpsetchangetype == BackupSetChangeType.REMOVE)
                    {
                        // Except also removes duplicates: for example [a, b, a, c] minus [c] gives
                        // [a, b]; the same list object is then refilled so other holders see the
                        // change.
                        var afterremove = lstContent.Except(ChangedItems).ToList();
                        lstContent.Clear();
                        lstContent.AddRange(afterremove);
                    }
                    else
                    {
                        Dictionary<string, List<BackupSetInformation>> dictBackupSetInformation = new Dictionary<string, List<BackupSetInformation>>();
                        // Re-reads the file for the profile and user, then replaces the cached
                        // content with the matching set's content.
                        objUtil.ReadBackupSetFileContent(profilename, username, ref dictBackupSetInformation);
                        List<string> content = (from bsi in dictBackupSetInformation[profilename]
                                                where bsi.BackupSetName == backupsetname && bsi.UserAccount == username
                                                select bsi.BackupSetContent).FirstOrDefault();

                        lstContent.Clear();
                        lstContent.AddRange(content);
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Exception inside UpdateDict:" + e.ToString());
            }
        }

        /// <summary>
        /// Thread-pool callback; the argument is cast with as and passed on with this server as
        /// sender.
        /// </summary>
        private void RequestDatabaseDelete(object args)
        {
            DeleteDatabaseRequestArgs reqArgs = args as DeleteDatabaseRequestArgs;
            ServerOperationsManager.Instance.Instance_DatabaseDeleteRequested(this, reqArgs);
        }

        /// <summary>
        /// Worker body shared by the ApplicationCommand and RefreshExcludeList paths; the argument
        /// is cast to TCPMessage and passed to ProcessApplicationCommands.
        /// </summary>
        private void Appbgworker_DoWork(object sender, DoWorkEventArgs e)
        {
            Object taskID = e.Argument;
            if (taskID != null)
            {
                TCPMessage message = taskID as TCPMessage;
                this.ProcessApplicationCommands(message);
            }
        }

        /// <summary>
        /// The single consumer of messageQueue. It polls, sleeping 10 ms when empty, and routes
        /// each message by type to MAINUI, TRAY, BGLAUNCHER or whole profiles; progress responses
        /// are cached on the way. Messages are dropped when no profile is registered, but
        /// ServerMessageSent is still raised for them. Exceptions inside the loop are logged and
        /// the loop goes on.
        /// </summary>
        private void ReadQueue()
        {
            List<ClientObject> clients = null;
            try
            {
                while (true)
                {
                    try
                    {
                        TCPMessage message = null;
                        if (message is BackupRestoreResult)
                        {
                            WriteLog("ReadQueue Message queue count: " + messageQueue.Count + Environment.NewLine);
                        }
                        // Count is read outside the lock; this thread is the only one that
                        // dequeues, so a positive count cannot drop to zero before the Dequeue.
                        if (messageQueue.Count > 0)
                        {
                            if (message is BackupRestoreResult)
                            {
                                WriteLog("ReadQueue before dequeue count: " + messageQueue.Count + Environment.NewLine);
                            }
                            lock (syncobject)
                            {
                                message = messageQueue.Dequeue();
                                if (messageQueue.Count <= 0)
                                {
                                    messageQueue.Clear();
                                }
                            }
                            if (message is BackupRestoreResult)
                            {
                                WriteLog("ReadQueue after Dequeue: " + messageQueue.Count + Environment.NewLine);
                            }
                            // With no registered profile the message is not sent to anyone, though
                            // it is still raised to ServerMessageSent below.
                            if (message != null && _clientsDictionary.Count > 0)
                            {
                                if (message is ProgressResponse ||
                                    message is BackupRestoreResult)
                                {
                                    if (message is ProgressResponse)
                                    {
                                        var progRespons = message as ProgressResponse;
                                        // The response is cached before routing, so a client that
                                        // asks for the last progress right after this gets the new
                                        // one.
                                        CacheRecentResponse(progRespons);

                                        IEnumerable<string> selectedprofiles = from user in _userDetailsDictionary
                                                                               where user.Value.ToLowerInvariant() == progRespons.UserName.ToLowerInvariant()
                                                                               select user.Key;  // Retrieve profile part from selected data.

                                        if (selectedprofiles != null)
                                        {
                                            // Gathers every client of every profile belonging to
                                            // the response's user, matching the user ignoring
                                            // case.
                                            List<ClientObject> profileClients = (from lstclient in (from lst in _clientsDictionary
                                                                                                    where selectedprofiles.Contains(lst.Key)
                                                                                                    select lst.Value).ToList()
                                                                                 from client in lstclient
                                                                                 select client).ToList();

                                            // Retrieve only the MAINUI client.
                                            clients = null;
                                            clients = GetClientList(profileClients, "MAINUI");
                                            // A response with a ClientID goes only to the user's
                                            // MAINUI clients; one without it also goes to TRAY
                                            // clients of every profile.
                                            if (!string.IsNullOrEmpty(progRespons.ClientID))
                                            {
                                                if (clients != null && clients.Count > 0)
                                                {
                                                    SendMessage(clients, message);
                                                }
                                            }
                                            else
                                            {
                                                if (clients != null)
                                                {
                                                    SendMessage(clients, message);
                                                }
                                                // Part of interruption handling.
                                                List<ClientObject> lstSyncClients = (from lst in _clientsDictionary
                                                                                     from item in lst.Value
                                                                                     select item).ToList();

                                                // TRAY clients are taken from all profiles, not only
                                                // the user's own.
                                                List<ClientObject> lstSyncTrayClient = GetClientList(lstSyncClients, "TRAY");
                                                if (lstSyncTrayClient != null && lstSyncTrayClient.Count > 0)
                                                {
                                                    SendMessage(lstSyncTrayClient, message);
                                                }
                                            }
                                        }
                                    }
                                    else if (message is BackupRestoreResult)
                                    {
                                        var res = message as BackupRestoreResult;

                                        WriteLog("Result from user " + res.UserName + Environment.NewLine);
                                        WriteLog("UserDetails:" + Environment.NewLine);

                                        // Writes every known profile and user pair to the log to
                                        // help trace who receives the result.
                                        foreach (KeyValuePair<string, string> user in _userDetailsDictionary)
                                        {
                                            WriteLog("Profile " + user.Key.ToString() ?? "");
                                            WriteLog("User " + user.Value.ToString() + Environment.NewLine);
                                        }

                                        IEnumerable<string> selectedprofiles = from user in _userDetailsDictionary
                                                                               where user.Value.ToLowerInvariant() == res.UserName.ToLowerInvariant()
                                                                               select user.Key;  // Retrieve profile part from selected data.

                                        if (selectedprofiles != null)
                                        {
                                            // Retrieve only the MAINUI client.
                                            clients = (from lstclient in (from lst in _clientsDictionary
                                                                          where selectedprofiles.Contains(lst.Key)
                                                                          select lst.Value).ToList()
                                                       from client in lstclient
                                                       where client.ClientName == "MAINUI"
                                                       select client).ToList(); // Check for `MAINUI` client.

                                            if (clients != null && clients.Count > 0)
                                            {
                                                SendMessage(clients, message);
                                                WriteLog("BackupRestoreResult sent:" + message.Contents + Environment.NewLine);
                                            }

                                            //Removing information when backup or restore is not running.
                                            if (string.Equals(res.OpType, "Backup", StringComparison.OrdinalIgnoreCase) && UserProgressState.ContainsKey(res.UserName) && !res.IsSchedule)
                                            {
                                                UserProgressState[res.UserName].Remove(OpType.InteractiveBackup);
                                            }
                                            else if (string.Equals(res.OpType, "Restore", StringComparison.OrdinalIgnoreCase) && UserProgressState.ContainsKey(res.UserName) && !res.IsSchedule)
                                            {
                                                UserProgressState[res.UserName].Remove(OpType.InteractiveRestore);
                                            }
                                            else if (res.OpType == OpType.DiskImageBackup.ToString() || res.OpType == OpType.DiskImageRestore.ToString())
                                            {
                                                if (UserProgressState.ContainsKey(res.UserName))
                                                {
                                                    UserProgressState[res.UserName].Remove(OpType.DiskImageBackup);
                                                    UserProgressState[res.UserName].Remove(OpType.DiskImageRestore);
                                                }
                                            }
                                        }

                                        if (!res.IsSchedule)
                                        {
                                            // Runs after the cache entry is removed so the tray
                                            // stop check sees the updated state; this call passes
                                            // false for bIsBackup, so the restore variant of the
                                            // stop command is the one raised.
                                            SetInteractiveFlagsForTray(res.UserName, false, false);
                                        }

                                    }
                                }
                                else if (message is PauseCommand)
                                {
                                    var pausecmd = message as PauseCommand;

                                    // Exact comparison against stored lowercase users, so the
                                    // pause command's UserName must be lowercase to find its
                                    // profiles.
                                    IEnumerable<string> selectedprofiles = from user in _userDetailsDictionary
                                                                           where user.Value == pausecmd.UserName
                                                                           select user.Key;  // Retrieve profile part from selected data.

                                    if (selectedprofiles != null)
                                    {
                                        // Retrieve only the MAINUI client.
                                        List<ClientObject> lstPauseClient = (from lstclient in (from lst in _clientsDictionary
                                                                                                where selectedprofiles.Contains(lst.Key)
                                                                                                select lst.Value).ToList()
                                                                             from client in lstclient
                                                                             where client.ClientName == "MAINUI"
                                                                             select client).ToList(); // Check for `MAINUI` client.

                                        if (lstPauseClient != null && lstPauseClient.Count > 0)
                                        {
                                            SendMessage(lstPauseClient, message);
                                        }

                                        //Interruption handling to notify all the trayapps.                                        
                                        if (pausecmd.Pausetype == (PauseType.Schedule | PauseType.Online)
                                           || pausecmd.Pausetype == (PauseType.Schedule | PauseType.Local))
                                        {
                                            List<ClientObject> lstSyncClients = (from lst in _clientsDictionary
                                                                                 from item in lst.Value
                                                                                 select item).ToList();

                                            List<ClientObject> lstSyncTrayClient = GetClientList(lstSyncClients, "TRAY");
                                            if (lstSyncTrayClient != null && lstSyncTrayClient.Count > 0)
                                            {
                                                SendMessage(lstSyncTrayClient, message);
                                            }

                                        }
                                    }
                                }
                                else if (message is BkpRestStopCommand)
                                {
                                    var stopcmd = message as BkpRestStopCommand;

                                    string activity = string.Empty;
                                    if (stopcmd.IsBackup)
                                    {
                                        activity = "backup";
                                    }
                                    else
                                    {
                                        activity = "restore";
                                    }

                                    // The stop is carried out here before the user's MAINUI
                                    // clients are told.
                                    ServerOperationsManager.Instance.StopBackup(stopcmd.UserName, stopcmd.ProfileName, activity);

                                    IEnumerable<string> selectedprofiles = from user in _userDetailsDictionary
                                                                           where user.Value == stopcmd.UserName
                                                                           select user.Key;  // Retrieve profile part from selected data.

                                    if (selectedprofiles != null)
                                    {
                                        // Retrieve only the MAINUI client.
                                        clients = (from lstclient in (from lst in _clientsDictionary
                                                                      where selectedprofiles.Contains(lst.Key)
                                                                      select lst.Value).ToList()
                                                   from client in lstclient
                                                   where client.ClientName == "MAINUI"
                                                   select client).ToList(); // Check for `MAINUI` client.

                                        if (clients != null && clients.Count > 0)
                                        {
                                            SendMessage(clients, message);
                                        }
                                    }
                                }
                                else if (message is BkpPendingNotifyTimer)
                                {
                                    BkpPendingNotifyTimer timermsg = message as BkpPendingNotifyTimer;

                                    // No client receives this message; a pending notification is
                                    // added unless the backup set is still being enumerated.
                                    if (!FileEnumHandler.Instance.IsEnumInProgress(timermsg.BkpSetName))
                                    {
                                        PendingNotificationManagement._Instance.AddNotification(timermsg.BkpSetName, timermsg.UserName, timermsg.ProfileName);
                                    }
                                }
                                else if (message is BackupEnumerationStats)
                                {
                                    if (message is BackupEnumerationStats)
                                    {
                                        // The indexer throws for an unregistered profile; the
                                        // inner catch logs it and the message is dropped.
                                        // Otherwise only the first MAINUI of the profile receives
                                        // it.
                                        List<ClientObject> lstSyncClients1 = _clientsDictionary[message.ProfileName];

                                        if (lstSyncClients1 != null)
                                        {
                                            var objSyncClient = GetClient(lstSyncClients1, "MAINUI");
                                            if (objSyncClient != null)
                                                SendMessage(objSyncClient.Client, message);
                                        }
                                    }
                                }
                                else if (message is UpdateEnumerationStatistics)
                                {
                                    UpdateEnumerationStatistics lEnumStatsMessage = message as UpdateEnumerationStatistics;
                                    if (lEnumStatsMessage != null)
                                    {
                                        //Send to maimui
                                        List<ClientObject> lstSyncClients1 = _clientsDictionary[lEnumStatsMessage.ProfileName];

                                        if (lstSyncClients1 != null)
                                        {
                                            var objSyncClient = GetClient(lstSyncClients1, "MAINUI");
                                            if (objSyncClient != null)
                                                SendMessage(objSyncClient.Client, message);
                                        }
                                    }
                                }
                                else if (message is StartAutoBkpTimerMessage)
                                {
                                    StartAutoBkpTimerMessage lAutoBkpTimerMessage = message as StartAutoBkpTimerMessage;
                                    if (lAutoBkpTimerMessage != null)
                                    {
                                        //Send to maimui
                                        List<ClientObject> lstSyncClients1 = _clientsDictionary[lAutoBkpTimerMessage.ProfileName];

                                        if (lstSyncClients1 != null)
                                        {
                                            var objSyncClient = GetClient(lstSyncClients1, "MAINUI");
                                            if (objSyncClient != null)
                                                SendMessage(objSyncClient.Client, lAutoBkpTimerMessage);
                                        }
                                    }
                                }
                                else if (message is BackupSetEnumOperationStatusMessage)
                                {
                                    if (message is BackupSetEnumOperationStatusMessage)
                                    {
                                        List<ClientObject> lstSyncClients1 = _clientsDictionary[message.ProfileName];

                                        if (lstSyncClients1 != null)
                                        {
                                            var objSyncClient = GetClient(lstSyncClients1, "MAINUI");
                                            if (objSyncClient != null)
                                                SendMessage(objSyncClient.Client, message);
                                        }
                                    }
                                }
                                else if (message is DBReadResponseCommand)
                                {
                                    if (message is DBReadResponseCommand)
                                    {
                                        // Search results go to the first MAINUI client of the
                                        // message's profile.
                                        List<ClientObject> lstSyncClients1 = _clientsDictionary[message.ProfileName];

                                        if (lstSyncClients1 != null)
                                        {
                                            var objSyncClient = GetClient(lstSyncClients1, "MAINUI");
                                            if (objSyncClient != null)
                                                SendMessage(objSyncClient.Client, message);
                                        }
                                    }
                                }
                                else
                                {
                                    clients = null;
                                    // Generic routing: a profile-specific message goes to every
                                    // client of that profile, including the one that sent it; any
                                    // other message goes to all registered clients.
                                    if (message != null && message.IsProfileSpecific && _clientsDictionary.ContainsKey(message.ProfileName))
                                    {
                                        clients = _clientsDictionary[message.ProfileName];
                                    }
                                    else if (message != null && !message.IsProfileSpecific)
                                    {
                                        clients = (from lst in _clientsDictionary
                                                   from item in lst.Value
                                                   select item).ToList();
                                    }

                                    if (clients != null && clients.Count > 0)
                                    {
                                        SendMessage(clients, message);
                                    }
                                }
                            }
                            // Raised for every dequeued message, whether or not any client
                            // received it.
                            if (message != null && _serverMessageSent != null)
                            {
                                _serverMessageSent(this, new MessageEventArgs(message));
                            }
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Caught inside the loop so one bad message does not stop the consumer
                        // thread.
                        WriteLog("TCPServer Inside while ReadQueue : " + ex
                            + Environment.NewLine + "Stack trace : " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("TCPServer ReadQueue" + ex.Message);
            }
            finally
            {
                if (clients != null)
                {
                    clients = null;
                }
            }
        }

        /// <summary>
        /// First client with exactly this name, or null when none matches.
        /// </summary>
        ClientObject GetClient(List<ClientObject> lstclients, string clientname)
        {
            return (from client in lstclients.Cast<ClientObject>()
                    where client.ClientName == clientname
                    select client).FirstOrDefault();
        }

        /// <summary>
        /// All clients with exactly this name; an empty list when none match.
        /// </summary>
        List<ClientObject> GetClientList(List<ClientObject> lstclients, string clientname)
        {
            return (from client in lstclients.Cast<ClientObject>()
                    where client.ClientName == clientname
                    select client).ToList();
        }
        /// <summary>
        /// Event handler to control the server broadcast messages.
        /// </summary>
        public event MessageReceivedEventHandler MessageReceived
        {
            // Custom accessors store handlers in _messageReceived, which the reader loop invokes
            // with the sending TcpClient.
            add { _messageReceived += value; }
            remove { _messageReceived -= value; }
        }

        public event EventHandler<MessageEventArgs> ServerMessageSent
        {
            // Handlers go into _serverMessageSent, raised by ReadQueue and by
            // SetInteractiveFlagsForTray.
            add { _serverMessageSent += value; }

            remove { _serverMessageSent -= value; }
        }


        #endregion

        #region Task specific methods

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="clients">Clients.</param>
        /// <param name="message">Message.</param>
        private void SendMessage(List<ClientObject> clients, TCPMessage message)
        {
            // Writes directly to each client, skipping null entries and sockets that report not
            // connected; a failure on one client is swallowed so the rest still receive the
            // message.
            try
            {
                foreach (ClientObject client in clients)
                {
                    try
                    {
                        if (client != null && client.Client.Connected)
                        {
                            lock (syncsendmessageobject)
                            {
                                // The lock makes writes through the shared formatter happen one at
                                // a time across threads.
                                _bFormatter.Serialize(client.Client.GetStream(), message);
                            }
                        }
                    }
                    catch
                    { }

                }
            }
            catch (Exception e)
            {
                WriteLog("TCPServer SendMessage(List<TcpClient> clients, TCPMessage message)" + e.Message);
            }
        }

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="client">Client.</param>
        /// <param name="message">Message.</param>
        private void SendMessage(TcpClient client, TCPMessage message)
        {
            // Writes to a single socket under the same send lock; no Connected check is made, and
            // a failed write is only logged.
            try
            {
                lock (syncsendmessageobject)
                {
                    _bFormatter.Serialize(client.GetStream(), message);
                }
            }
            catch (Exception e)
            {
                WriteLog("TCPServer SendMessage(TcpClient client, TCPMessage message)" + e.Message);
            }
        }

        /// <summary>
        /// Only enqueues; the write to clients happens later on the ReadQueue thread, so this
        /// returns without waiting for delivery.
        /// </summary>
        public void SendMessage(TCPMessage message)
        {
            try
            {
                lock (syncobject)
                {
                    if (message is BackupRestoreResult)
                    {
                        WriteLog("Before Enqueue:" + messageQueue.Count + Environment.NewLine);
                    }
                    messageQueue.Enqueue(message);
                    if (message is BackupRestoreResult)
                    {
                        WriteLog("After Enqueue:" + messageQueue.Count + Environment.NewLine);
                    }
                }
            }
            catch (Exception e)
            {
                WriteLog("TCPServer SendMessage(TCPMessage message)" + e.ToString());
            }

        }

        /// <summary>
        /// Caches the recent response produced by the service
        /// </summary>
        /// <param name="message">Gets the recent response and removes those response after the progress has completed.</param>
        private void CacheRecentResponse(ProgressResponse message)
        {
            // Keeps the latest response per user and OpType. OpType.None is never cached, and
            // ScheduleStop clears both schedule entries instead of being stored. For example, a
            // ScheduleBackup response followed by ScheduleStop leaves the user with no schedule
            // entry. A user's first response creates the inner dictionary unless its type is None
            // or ScheduleStop.
            if (UserProgressState.ContainsKey(message.UserName))
            {
                Dictionary<OpType, ProgressResponse> existingresponse = UserProgressState[message.UserName];
                if (message.OpType != OpType.None && message.OpType != OpType.ScheduleStop)
                {
                    if (existingresponse.ContainsKey(message.OpType))
                    {
                        // A newer response of the same type replaces the older one.
                        existingresponse[message.OpType] = message;
                    }
                    else
                    {
                        existingresponse.Add(message.OpType, message);
                    }
                }
                else if (message.OpType == OpType.ScheduleStop && (existingresponse.ContainsKey(OpType.ScheduleBackup) || existingresponse.ContainsKey(OpType.ScheduleRestore)))
                {
                    //Remove both key back up and restore because they both sense the same variable.
                    existingresponse.Remove(OpType.ScheduleRestore);
                    existingresponse.Remove(OpType.ScheduleBackup);
                }
            }
            else if (message.OpType != OpType.None && message.OpType != OpType.ScheduleStop)
            {
                Dictionary<OpType, ProgressResponse> dictlastresponse = new Dictionary<OpType, ProgressResponse>();
                dictlastresponse.Add(message.OpType, message);
                UserProgressState.Add(message.UserName, dictlastresponse);
            }
        }

        /// <summary>
        /// Sends message with the client parameter being removed from sending the messages.
        /// </summary>
        /// <param name="fromClient">The client whom message has to be skipped.</param>
        /// <param name="message">The message being passed to the existing clients.</param>
        public void ReSendMessage(TcpClient fromClient, TCPMessage message)
        {
            // Relays a message to every client except fromClient, caching progress responses
            // first. Non-profile-specific messages go to all profiles and profile-specific ones
            // only to their own profile. The lists are copied, so RemoveAll changes only the copy
            // and not the registered clients.
            try
            {
                List<ClientObject> clients = null;
                
                if (message is ProgressResponse)
                {
                    CacheRecentResponse(message as ProgressResponse);
                }

                if (!message.IsProfileSpecific)
                {
                    clients = new List<ClientObject>((from lst in _clientsDictionary.ToList()
                                                      from item in lst.Value
                                                      select item).ToList());
                    // Clients are compared by TcpClient reference, so with a null fromClient no
                    // connected client is left out.
                    clients.RemoveAll(clientobj => clientobj.Client == fromClient);
                    SendMessage(clients, message);
                }
                else if (_clientsDictionary.ContainsKey(message.ProfileName))
                {
                    clients = new List<ClientObject>(_clientsDictionary[message.ProfileName]);
                    clients.RemoveAll(clientobj => clientobj.Client == fromClient);
                    SendMessage(clients, message);
                }
            }
            catch (Exception e)
            {
                WriteLog("TCPServer ReSendMessage(TcpClient fromClient,TCPMessage message)" + e.Message);
            }
        }

        #endregion

        #region Class Logging
        /// <summary>
        /// Appends a line stamped with the long time format to TCPTrace.txt in the start-up folder
        /// only when that file already exists, so nothing is written until the file is created;
        /// errors are swallowed.
        /// </summary>
        public static void WriteLog(string message)
        {
            StreamWriter tsw = null;
            try
            {
                if (File.Exists(Application.StartupPath + "\\TCPTrace.txt"))
                {
                    using (tsw = new StreamWriter(new FileStream(Application.StartupPath + "\\TCPTrace.txt", FileMode.Append, FileAccess.Write, FileShare.Write)))
                    {
                        tsw.WriteLine(String.Format("[{0}] - {1}", DateTime.Now.ToLongTimeString(), message));
                        tsw.Close();
                        tsw.Dispose();
                        tsw = null;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (tsw != null)
                {
                    tsw.Close();
                    tsw.Dispose();
                }
            }
        }


        public static void WriteTrace(string message)
        {
            // Builds a new Util on each call, so it can be used from static code without the
            // instance's objUtil.
            Util utilObj = new Util(Util.GetLocalPath(), Application.StartupPath);
            utilObj.Write_Trace(message);

        }
        #endregion
    }
}
