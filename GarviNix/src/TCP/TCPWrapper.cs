/*
 * Keeps a TCP link from this process to a service on a configured port, and defines the
 * serializable message classes sent over that link with BinaryFormatter. TCPClientWrapper hands
 * out one shared TCPClient and builds a new one whenever none exists or the current one is flagged
 * not connected. A TCPClient starts StartListening on its own thread, which issues an asynchronous
 * connect. The callback, Listen, either retries or starts a BackgroundWorker that deserializes
 * incoming messages in a loop and raises MessageReceived for each on the thread pool. A read
 * failure resets the connection state and starts StartListening again, while SendMessage writes to
 * the same stream under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using Microsoft.Win32;
using GarviNix.Utility;
using GarviNix.LDB;
using static BriveDor.DiskImageBackup.RestoreUtil;

using OpType = GarviNix.TCP.OpType;


namespace GarviNix.TCP
{
    /// <summary>
    /// Lazy holder for the single TCPClient this process sends through; the private constructor
    /// keeps it from being instantiated.
    /// </summary>
    public class TCPClientWrapper
    {
        /// <summary>
        /// Shared by every caller of Instance and replaced only inside the getter.
        /// </summary>
        private static TCPClient instance;
        private TCPClientWrapper() { }
        public static TCPClient Instance
        {
            get
            {

                // A new client is built when none exists or when Connected is false. In the shown
                // code, only StopListening or the setter clears that flag. Connected does not
                // follow the socket, so a client whose socket dropped but whose flag is still true
                // is returned as is and reconnects through its own read-failure path.
                if (instance == null || !instance.Connected)
                {
                    GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                    Util objutil = new Util(Util.GetLocalPath(), Application.StartupPath);
                    // TryParse leaves portNo at 0 for a missing or non-numeric value.
                    // StartListening resets _port and rereads the ini, with a registry fallback,
                    // so this value is replaced before the first connect.
                    string port = objutil.ReadPortFromIni();
                    int portNo = 0;
                    Int32.TryParse(port, out portNo);
                    instance = new TCPClient(portNo);
                    // Set before any connection exists; from here on Instance returns this object
                    // until something clears Connected.
                    instance.Connected = true;
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// StartListening, the Listen callback, the worker handlers and StopListening all read and
    /// write _tcpClient, _running and linkUp from different threads. Only StartListening and
    /// StopListening serialize on lock(this); SendMessage uses its own lock and the rest take none.
    /// </summary>
    public class TCPClient
    {
        /// <summary>
        /// Target host defaults to the loopback address; only the two-argument constructor changes
        /// it.
        /// </summary>
        private string _ipaddress = IPAddress.Loopback.ToString();

        /// <summary>
        /// Port handed to BeginConnect. StartListening resets it from the ini or registry, and
        /// Listen replaces it with a nonzero ini value before a retry.
        /// </summary>
        private int _port;
        private GarviNix.Utility.Util objUtil;
        private TcpClient _tcpClient = null;
        /// <summary>
        /// One formatter serves both the read loop and SendMessage; its Binder is consulted to
        /// resolve type names while deserializing.
        /// </summary>
        private BinaryFormatter _bFormatter = null;
        /// <summary>
        /// Serializes SendMessage calls so that two threads' messages do not interleave bytes on
        /// the shared stream.
        /// </summary>
        private object syncsendmessageobject = new object();
        private BackgroundWorker _bgWlistener = null;
        /// <summary>
        /// True from the moment StartListening issues a connect until a read failure or
        /// StopListening clears it. It ends the StartListening retry loop and keeps the read loop
        /// in _bgWlistener_DoWork going.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Overwritten with a new background thread each time a read failure restarts
        /// StartListening.
        /// </summary>
        private Thread _connectionThread;
        /// <summary>
        /// A flag for TCPClientWrapper only: the setter and StopListening change it, a dropped
        /// socket does not.
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// Any exception during setup is swallowed, so a failure before the last line leaves an
        /// object with no connect thread running.
        /// </summary>
        public TCPClient(int port)
        {
            try
            {
                // The resource value names the registry subkey that StartListening falls back to
                // when the ini gives no port.
                ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                _port = port;
                objUtil = new GarviNix.Utility.Util(GarviNix.Utility.Util.GetLocalPath(), Application.StartupPath);
                _bFormatter = new BinaryFormatter();
                _bFormatter.Binder = new TCPMessageBinder();
                _running = false;
                // Connecting starts at once on a separate thread, so creating a client needs no
                // further call before it tries to reach the service.
                _connectionThread = new Thread(StartListening);
                _connectionThread.Start();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// this(port) runs first, so the connect thread is already started when _ipaddress is
        /// assigned, and the first BeginConnect can run before the address is set.
        /// </summary>
        public TCPClient(string ipaddress, int port)
            : this(port)
        {
            _ipaddress = ipaddress;
        }
        /// <summary>
        /// Raised from a thread-pool work item per message, so handlers can run concurrently and in
        /// a different order than the messages arrived.
        /// </summary>
        public event MessageReceivedEventHandler MessageReceived;
        /// <summary>
        /// Raised from the connect callback on every successful connect, reconnects included.
        /// </summary>
        public event EventHandler<EventArgs> clientConnected;
        /// <summary>
        /// Raised on the worker thread when the read loop fails and a TcpClient is still held, just
        /// before the socket is closed.
        /// </summary>
        public event EventHandler<EventArgs> clientDisconnected;
        /// <summary>
        /// Raised on the worker thread when a ServiceStopped command arrives, or from
        /// RunWorkerCompleted when the worker was cancelled and this had not yet been raised.
        /// </summary>
        public event EventHandler<EventArgs> ServerStopped;
        public event EventHandler<EventArgs> CloseApp;

        /// <summary>
        /// Set once ServerStopped has been raised for the current connection so that
        /// RunWorkerCompleted does not raise it again; Listen clears it on each new connection.
        /// </summary>
        private bool IsStopped = false;
        private string ELMERAIDRIVE = string.Empty;
        public bool Connected
        {
            get { return connected; }
            set { connected = value; }
        }
        /// <summary>The link to the service is up: clientConnected was raised and the link has not dropped since.</summary>
        public bool LinkUp
        {
            get { return linkUp && _running; }
        }
        /// <summary>
        /// Cleared when StartListening builds a fresh TcpClient and set in Listen after the socket
        /// connects. The read-failure paths leave it set, but LinkUp still reads false there
        /// because they clear _running.
        /// </summary>
        private bool linkUp;
        /// <summary>
        /// BeginConnect callback. It waits five seconds, then either starts the reader or issues
        /// another BeginConnect with itself as the callback, so a target that is down is retried
        /// through the same TcpClient after each wait. EndConnect is not called; success is judged
        /// from Client.Connected.
        /// </summary>
        private void Listen(IAsyncResult result)
        {
            TcpClient cptcpscmgrLsnr = result.AsyncState as TcpClient;

            TCPServer.WriteLog("call Beginconnect" + Environment.NewLine);
            try
            {
                Thread.Sleep(5000);
                int iniPort;
                // A nonzero ini port overrides _port, so a port changed between attempts is used
                // by the retry below. Example: _port is 5050 and the ini now reads 6060, so the
                // retry connects to 6060; an ini value of 0 or text keeps 5050.
                if (int.TryParse(objUtil.ReadPortFromIni(), out iniPort) && iniPort != 0)
                    _port = iniPort;

                if (cptcpscmgrLsnr.Client != null)
                {
                    if (cptcpscmgrLsnr.Client.Connected)
                    {
                        TCPServer.WriteLog("TCP Client Connected:" + cptcpscmgrLsnr.Client.LocalEndPoint + Environment.NewLine);
                        // Set before clientConnected is raised, so a handler reading LinkUp
                        // already sees true; _running was set by StartListening when the connect
                        // was issued.
                        linkUp = true;
                        if (clientConnected != null)
                            clientConnected(this, new EventArgs());

                        IsStopped = false;
                        _running = true;

                        // The worker's DoWork runs the blocking read loop and passes each message
                        // out through ReportProgress to _bgWlistener_ProgressChanged;
                        // RunWorkerCompleted reacts to the e.Cancel set inside DoWork.
                        _bgWlistener = new BackgroundWorker();
                        _bgWlistener.DoWork += new DoWorkEventHandler(_bgWlistener_DoWork);
                        _bgWlistener.WorkerReportsProgress = true;
                        _bgWlistener.ProgressChanged += new ProgressChangedEventHandler(_bgWlistener_ProgressChanged);
                        _bgWlistener.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bgWlistener_RunWorkerCompleted);
                        _bgWlistener.WorkerSupportsCancellation = true;
                        _bgWlistener.RunWorkerAsync();
                    }
                    else
                    {
                        TCPServer.WriteLog("Recall Beginconnect" + Environment.NewLine);
                        if (!cptcpscmgrLsnr.Client.Connected)
                        {
                            // Retries on the field rather than on cptcpscmgrLsnr; the two are the
                            // same object unless _tcpClient was replaced in between.
                            _tcpClient.BeginConnect(_ipaddress, _port, Listen, _tcpClient);
                        }

                    }

                }


            }
            catch (Exception ex)
            {
                // Exceptions here, including one thrown by a retry BeginConnect, are only logged,
                // and no further attempt is issued from this method.
                TCPServer.WriteLog("TCP Server Listen: " + ex.ToString());
            }
        }

        /// <summary>
        /// Raises ServerStopped only when DoWork set e.Cancel and the event has not already been
        /// raised. Trace: ServiceStopped arrives, DoWork raises the event and sets IsStopped; a
        /// later read failure ends the worker with Cancelled true, but IsStopped is already true,
        /// so no second event follows.
        /// </summary>
        private void _bgWlistener_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled && !IsStopped)
                {
                    IsStopped = true;
                    if (ServerStopped != null)
                        ServerStopped(this, new EventArgs());
                }
            }
            catch (Exception) { }
        }



        /// <summary>
        /// Connects to the service, unless this client does already (its constructor starts it).
        /// </summary>
        public void StartClientConnection()
        {
            // StartListening returns at once when _running is already true; while another thread
            // is inside its retry loop, this call waits on lock(this) until that loop ends.
            StartListening();
        }

        /// <summary>
        /// Holds lock(this) for the whole retry loop. A pass builds a TcpClient and issues a
        /// connect only when _tcpClient is null. If one already exists, the loop ends immediately
        /// with _running true and no new connect.
        /// </summary>
        public void StartListening()
        {
            try
            {
                lock (this)
                {
                    while (!_running)
                    {
                        try
                        {
                            if (_tcpClient == null)
                            {
                                linkUp = false;
                                _tcpClient = new TcpClient();
                                GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(GarviNix.Utility.Util.GetLocalPath(), Application.StartupPath);
                                // Port lookup order: the ini first; if that yields 0 (missing,
                                // empty, non-numeric or "0"), the subkey under HKLM, then the same
                                // subkey under HKCU, value TcpPort. If none supplies one, the
                                // connect goes to port 0.
                                _port = 0;
                                int.TryParse(objUtil.ReadPortFromIni(), out _port);
                                if (_port == 0)
                                {
                                    RegistryKey rKey = Registry.CurrentUser;
                                    RegistryKey sKey = null;
                                    //Try HKLM
                                    RegistryKey mKey = Registry.LocalMachine;
                                    if (mKey != null)
                                    {
                                        sKey = mKey.OpenSubKey(string.Format("Software\\{0}W", ELMERAIDRIVE));
                                    }
                                    if (sKey == null && rKey != null)
                                    {
                                        sKey = rKey.OpenSubKey(string.Format("Software\\{0}W", ELMERAIDRIVE));
                                    }
                                    if (sKey != null)
                                    {
                                        // When the key exists without a TcpPort value, GetValue
                                        // returns null and ToString throws; the catch below then
                                        // discards the TcpClient and retries after one second.
                                        Int32.TryParse(sKey.GetValue("TcpPort").ToString(), out _port);

                                    }
                                }
                                // Only starts the connect. _running is set right after, before the
                                // outcome is known, which is why LinkUp also requires linkUp.
                                _tcpClient.BeginConnect(_ipaddress, _port, Listen, _tcpClient);
                            }

                            _running = true;
                        }
                        catch
                        {
                            // Resets state so the next pass builds a fresh TcpClient; the
                            // one-second sleep spaces the retries, and the lock stays held
                            // throughout.
                            _running = false;
                            _tcpClient = null;
                            Thread.Sleep(1000);
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drained by ReadQueue; Queue&lt;T&gt; itself does no locking.
        /// </summary>
        Queue<TCPMessage> messageQueue = new Queue<TCPMessage>();
        /// <summary>
        /// Runs once per ReportProgress call and forwards the message to MessageReceived on its own
        /// thread-pool work item. A UserState that is not a TCPMessage becomes null and is dropped
        /// without raising anything.
        /// </summary>
        private void _bgWlistener_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                TCPMessage msg = e.UserState as TCPMessage;
                ThreadPool.QueueUserWorkItem(delegate (object msgtmp)
                {
                    if ((MessageReceived != null) && (msg != null))
                    {
                        MessageReceived(this, msgtmp as TCPMessage);
                    }
                }, msg);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Each Deserialize call blocks until a whole message arrives, and _running is checked only
        /// between messages, so the loop ends through one of the catches below. Each catch closes
        /// the socket, clears _running and _tcpClient, and starts StartListening on a new
        /// background thread. The clearing must come first, because StartListening builds a
        /// TcpClient only when the field is null and loops only while _running is false.
        /// </summary>
        private void _bgWlistener_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                TCPMessage msg = null;
                while (_running)
                {
                    msg = (TCPMessage)_bFormatter.Deserialize(_tcpClient.GetStream());
                    TCPCommand cmd = msg as TCPCommand;
                    // ServerStopped is raised here and IsStopped set so that RunWorkerCompleted
                    // skips its own raise. e.Cancel takes effect only when DoWork returns, so
                    // reading continues meanwhile, and the command is still reported below like
                    // any other message.
                    if ((cmd != null) && (cmd.Command == Commands.ServiceStopped))
                    {
                        if (ServerStopped != null)
                            ServerStopped(this, new EventArgs());
                        IsStopped = true;
                        e.Cancel = true;
                    }
                    _bgWlistener.ReportProgress(0, msg);


                }
            }
            catch (SerializationException)//When ClientDisconnected,this Exception handled gracefully
            {
                if (_tcpClient != null)
                {
                    if (clientDisconnected != null)
                    {
                        clientDisconnected(this, new EventArgs());
                    }
                    _tcpClient.Close();
                }
                _running = false;
                _tcpClient = null;
                _connectionThread = new Thread(StartListening);
                _connectionThread.IsBackground = true;
                _connectionThread.Start();
            }
            catch (DecoderFallbackException)//When ClientDisconnected,this Exception handled gracefully
            {
                if (clientDisconnected != null)
                {
                    clientDisconnected(this, new EventArgs());
                }
                _tcpClient.Close();
                _running = false;
                _tcpClient = null;
                _connectionThread = new Thread(StartListening);
                _connectionThread.IsBackground = true;
                _connectionThread.Start();
            }
            catch (OutOfMemoryException)//When ClientDisconnected,this Exception handled gracefully
            {
                if (clientDisconnected != null)
                {
                    clientDisconnected(this, new EventArgs());
                }
                _tcpClient.Close();
                _running = false;
                _tcpClient = null;
                _connectionThread = new Thread(StartListening);
                _connectionThread.IsBackground = true;
                _connectionThread.Start();
            }
            catch (IOException ex)//When ClientDisconnected,this Exception handled gracefully
            {
                if (_tcpClient != null)
                {
                    if (clientDisconnected != null)
                    {
                        clientDisconnected(this, new EventArgs());
                    }
                    _tcpClient.Close();
                }
                _running = false;
                _tcpClient = null;
                // An IOException whose inner Win32Exception has ErrorCode 10054 also marks the
                // worker cancelled. RunWorkerCompleted then raises ServerStopped unless a
                // ServiceStopped command already did; any other IOException only reconnects.
                // e.Result is set too, but RunWorkerCompleted does not read it.
                Win32Exception winex = ex.InnerException as Win32Exception;
                if (winex != null && winex.ErrorCode == 10054)
                {
                    e.Result = true;
                    e.Cancel = true;
                }
                _connectionThread = new Thread(StartListening);
                _connectionThread.IsBackground = true;
                _connectionThread.Start();
                TCPServer.WriteLog("IO Exception " + ex.ToString() + Environment.NewLine);
            }
            catch (Exception ex)//When ClientDisconnected,this Exception handled gracefully
            {
                if (_tcpClient != null)
                {
                    if (clientDisconnected != null)
                    {
                        clientDisconnected(this, new EventArgs());
                    }
                    _tcpClient.Close();
                }
                _running = false;
                _tcpClient = null;
                _connectionThread = new Thread(StartListening);
                _connectionThread.IsBackground = true;
                _connectionThread.Start();
                TCPServer.WriteLog("Listen Exception " + ex.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Polling consumer for messageQueue: dequeues one message at a time, skips nulls and
        /// raises MessageReceived for each on a thread-pool item. When the queue is empty it sleeps
        /// 10 ms, and it leaves only by rethrowing an exception.
        /// </summary>
        private void ReadQueue()
        {
            try
            {
                object obj = new object();
                while (true)
                {
                    TCPMessage msg = null;
                    if (messageQueue.Count > 0)
                    {

                        msg = messageQueue.Dequeue();
                        if (msg == null)
                            continue;
                        lock (obj)
                        {
                            ThreadPool.QueueUserWorkItem(delegate (object msgtmp)
                            {
                                if ((MessageReceived != null) && (msg != null))
                                {
                                    MessageReceived(this, msgtmp as TCPMessage);
                                }
                            }, msg);
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Waits on lock(this), so it cannot run while StartListening is inside its retry loop.
        /// Clearing connected makes the next TCPClientWrapper.Instance build a new client. Closing
        /// the socket makes the blocked read in _bgWlistener_DoWork fail, and every catch there
        /// starts StartListening again on this object.
        /// </summary>
        public void StopListening()
        {
            try
            {
                lock (this)
                {
                    if (_running)
                    {
                        if (_tcpClient != null)
                        {
                            _tcpClient.Close();
                            _running = false;
                            connected = false;
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Sends only when a TcpClient exists and its socket reports connected; otherwise the
        /// message is dropped with no error. Serialization or write failures are written to the
        /// trace through objUtil and not rethrown, so callers cannot tell whether a message went
        /// out.
        /// </summary>
        public void SendMessage(TCPMessage message)
        {
            try
            {
                if (_tcpClient != null)
                {
                    if (_tcpClient.Connected)
                    {
                        lock (syncsendmessageobject)
                        {
                            _bFormatter.Serialize(_tcpClient.GetStream(), message);
                            // Only WM_START, WM_ERR_REP and WM_MNGALLSCH commands are traced, and
                            // only after they have been written.
                            if (message is TCPCommand)
                            {
                                TCPCommand cmd = message as TCPCommand;

                                if (cmd != null)
                                {
                                    if ((cmd.Command == Commands.WM_START))
                                    {
                                        TCPServer.WriteTrace("Sending " + cmd.Command);
                                    }
                                    else if ((cmd.Command == Commands.WM_ERR_REP))
                                    {
                                        TCPServer.WriteTrace("Sending " + cmd.Command);
                                    }
                                    else if ((cmd.Command == Commands.WM_MNGALLSCH))
                                    {
                                        TCPServer.WriteTrace("Sending " + cmd.Command);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }
    }

    /// <summary>
    /// Lets callers send without knowing which side of the link they run on:
    /// ServiceMessageDispatcher goes through TCPIP.Instance, ClientMessageDispatcher through
    /// TCPClientWrapper.Instance.
    /// </summary>
    public abstract class TCPMessageDispatcher
    {
        public abstract void DispatchMessage(TCPMessage messge);
    }

    public class ServiceMessageDispatcher : TCPMessageDispatcher
    {
        public override void DispatchMessage(TCPMessage messge)
        {
            TCPIP.Instance.SendMessage(messge);
        }
    }

    public class ClientMessageDispatcher : TCPMessageDispatcher
    {
        public override void DispatchMessage(TCPMessage messge)
        {
            // Going through Instance can build a new TCPClient and start its connect thread;
            // SendMessage then drops the message if that new socket is not connected yet.
            TCPClientWrapper.Instance.SendMessage(messge);
        }
    }
    /// <summary>
    /// Base of every message on the link. BinaryFormatter writes its private fields together with
    /// those of the derived class, and the reading side resolves the types through
    /// TCPMessageBinder.
    /// </summary>
    [Serializable]
    public class TCPMessage
    {
        private MessageType _messageType;
        private string _messageContents;
        private string _profileName;
        private bool _isprofileSpecific;

        /// <summary>
        /// Leaves Contents and ProfileName null, IsProfileSpecific false and Type at its default;
        /// subclasses that chain here set whatever else they need themselves.
        /// </summary>
        public TCPMessage() { }

        /// <summary>
        /// ProfileName comes from Util.CurrentUser when the message is built, that is, on the
        /// sending side, and the message is marked profile-specific.
        /// </summary>
        public TCPMessage(string contents, MessageType type)
        {
            Contents = contents;
            Type = type;
            _profileName = GarviNix.Utility.Util.CurrentUser(GarviNix.Utility.Util.GetLocalPath());
            _isprofileSpecific = true;
        }

        public MessageType Type
        {
            get { return _messageType; }
            set { _messageType = value; }
        }

        public string Contents
        {
            get { return _messageContents; }
            set { _messageContents = value; }
        }

        public string ProfileName
        {
            get { return _profileName; }
            set { _profileName = value; }
        }

        public bool IsProfileSpecific
        {
            get { return _isprofileSpecific; }
            set { _isprofileSpecific = value; }
        }
    }
    /// <summary>
    /// Type is always Command and contents defaults to empty. The read loop checks Command for
    /// ServiceStopped, and SendMessage traces three of its values.
    /// </summary>
    [Serializable]
    public class TCPCommand : TCPMessage
    {
        private Commands _command;
        public TCPCommand(Commands command, string contents = "")
            : base(contents, MessageType.Command)
        {
            _command = command;
        }
        public Commands Command
        {
            get { return _command; }
            set { _command = value; }
        }
    }
    [Serializable]
    public class EnumOperationStatusRequest : TCPMessage
    {
        /// <summary>
        /// Uses the parameterless base, so Type keeps its default, and ProfileName stays null and
        /// IsProfileSpecific false unless set afterwards.
        /// </summary>
        public EnumOperationStatusRequest(string backupsetname)
        {
            this.BackupSetName = backupsetname;
        }
        public string BackupSetName { get; set; }
    }

    [Serializable]
    public class UpdateEnumerationStatistics:TCPMessage
    {
        /// <summary>
        /// ProfileName here is the base property; IsProfileSpecific stays false because the
        /// parameterless base constructor runs.
        /// </summary>
        public UpdateEnumerationStatistics(string username, string backupsetname, string profilename)
        {
            this.BackupSetName = backupsetname;
            this.UserName = username;
            this.ProfileName = profilename;
        }
        public string BackupSetName { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// Carries no fields of its own: the type is the message, and Contents stays null.
    /// </summary>
    [Serializable]
    public class ClearEnumerationStatistics : TCPMessage
    {
        
    }

    [Serializable]
    public class BackupSetChangedFromContextMenu : TCPMessage
    {
        /// <summary>
        /// Sets IsProfileSpecific itself because the parameterless base constructor leaves it
        /// false.
        /// </summary>
        public BackupSetChangedFromContextMenu( string backupsetname, List<string> addedItems, string profileName, string userName)
        {
            this.BackupSetName = backupsetname;
            this.AddedItems = addedItems;
            this.IsProfileSpecific = true;
            this.ProfileName = profileName;
            this.UserName = userName;
        }
        public string BackupSetName { get; set; }
        public List<string> AddedItems { get; set; }
        public string UserName { get; set; }
    }

    [Serializable]
    public class PauseCommand : TCPMessage
    {
        private PauseType _pausetype;
        private string _username;
        /// <summary>
        /// Goes through the Command constructor, so ProfileName is the sender's current user and
        /// the message is profile-specific.
        /// </summary>
        public PauseCommand(PauseType pausetype, string usernme, string contents)
            : base(contents, MessageType.Command)
        {
            _pausetype = pausetype;
            _username = usernme;
        }
        public PauseType Pausetype
        {
            get { return _pausetype; }
            set { _pausetype = value; }
        }
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }
    }
    [Serializable]
    public class BkpRestStopCommand : TCPMessage
    {
        private string username;
        private bool isbackup;
        public BkpRestStopCommand(string usernme, bool isbkp, string contents = "")
            : base(contents, MessageType.Command)
        {
            this.username = usernme;
            this.isbackup = isbkp;
        }
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public bool IsBackup
        {
            get { return isbackup; }
            set { isbackup = value; }
        }
    }

    /// <summary>
    /// Built through the parameterless base, so Type keeps its default and Contents stays null.
    /// </summary>
    [Serializable]
    public class BkpPendingNotifyTimer : TCPMessage
    {
        public BkpPendingNotifyTimer(string bkpsetName, string profileName, string username)
        {
            this.BkpSetName = bkpsetName;
            this.ProfileName = profileName;
            this.UserName = username;
        }
        public string BkpSetName { get; set; }

        public string UserName { get; set; }
        /// <summary>
        /// Hides TCPMessage.ProfileName. The constructor fills this one, so code reading the value
        /// through a TCPMessage reference sees the base field, which stays null here.
        /// </summary>
        public string ProfileName { get; set; }

    }

    [Serializable]
    public class ExcludeNode : TCPMessage
    {
        public string NodeItem_Path { get; set; }
        public bool IsExcluded { get; set; }
        public string BackupsetName { get; set; }
        /// <summary>
        /// Built through the parameterless base, so ProfileName is null and IsProfileSpecific
        /// false.
        /// </summary>
        public ExcludeNode(string nodeItem_Path, bool isExcluded, string backupsetName)
        {
            NodeItem_Path = nodeItem_Path;
            IsExcluded = isExcluded;
            BackupsetName = backupsetName;
        }
    }

    [Serializable]
    public class UpdateEMBBackupCount : TCPMessage
    {
        /// <summary>
        /// BackupType is a bool here, not an enum.
        /// </summary>
        public UpdateEMBBackupCount(string username, bool backupType, int backupCnt, string contents) : base(contents, MessageType.Command)
        {
            this.UserName = username;
            this.BackupType = backupType;
            this.BackupCnt = backupCnt;
        }
        public string UserName { get; set; }
        public bool BackupType { get; set; }
        public int BackupCnt { get; set; }



    }

    /// <summary>
    /// Three constructors. Two fill BackgroundProfileName from Util.CurrentUser, and the one
    /// without a process id uses the current process's Id.
    /// </summary>
    [Serializable]
    public class ApplicationCommand : TCPMessage
    {
        private string _clientid;
        private string _backgroudprofilename;
        private ApplicationCommands appcommand;
        private int procid;



        /// <summary>A command of this process.</summary>
        public ApplicationCommand(string clientid, ApplicationCommands cmd, string contents)
            : this(clientid, cmd, contents, System.Diagnostics.Process.GetCurrentProcess().Id)
        {
        }

        /// <summary>
        /// With five positional arguments whose fifth is a string, this overload wins over the next
        /// one, because the next would need its optional bkpSetName filled by default. new
        /// ApplicationCommand(id, cmd, text, pid, "x") sets BackupsetName to "x". The derived
        /// command classes reach this overload with four arguments.
        /// </summary>
        public ApplicationCommand(string clientid, ApplicationCommands cmd, string contents, int processid, string bkpSetName = "")
            : base(contents, MessageType.Command)
        {
            _clientid = clientid;
            appcommand = cmd;
            procid = processid;
            _backgroudprofilename = GarviNix.Utility.Util.CurrentUser(GarviNix.Utility.Util.GetLocalPath());
            BackupsetName = bkpSetName;
        }

        /// <summary>
        /// Reached only with six arguments or by naming backgroudprofilename; only this overload
        /// takes the profile name from the caller.
        /// </summary>
        public ApplicationCommand(string clientid, ApplicationCommands cmd, string contents, int processid, string backgroudprofilename, string bkpSetName = "")
            : base(contents, MessageType.Command)
        {
            _clientid = clientid;
            appcommand = cmd;
            procid = processid;
            _backgroudprofilename = backgroudprofilename;
            BackupsetName = bkpSetName;
        }
        public string ClientID
        {
            get { return _clientid; }
            set { _clientid = value; }
        }

        public string BackgroundProfileName
        {
            get { return _backgroudprofilename; }
            set { _backgroudprofilename = value; }
        }

        public ApplicationCommands AppCommand
        {
            get { return appcommand; }
            set { appcommand = value; }
        }

        public int ProcID
        {
            get { return procid; }
            set { procid = value; }
        }

        /// <summary>
        /// Neither this nor IsDedupUser is set by any constructor; both are false until assigned.
        /// </summary>
        public bool IsDedupServer { get; set; }

        public bool IsDedupUser { get; set; }

        public string BackupsetName { get; set; }
    }
    /// <summary>
    /// The four-argument base call gives BackgroundProfileName the current user and BackupsetName
    /// an empty string.
    /// </summary>
    [Serializable]
    public class DeleteDBEntriesApplicationCommand : ApplicationCommand
    {
        private DBDelete _deletedetails;
        public DeleteDBEntriesApplicationCommand(string clientid, DBDelete deletedetails,
            ApplicationCommands cmd, string contents, int processid)
            : base(clientid, cmd, contents, processid)
        {
            _deletedetails = deletedetails;
        }
        public DBDelete DeleteDetails
        {
            get { return _deletedetails; }
            set { _deletedetails = value; }
        }
    }
    [Serializable]
    public class DeleteDBEntriesArchiveClnupApplicationCommand : ApplicationCommand
    {
        private StringBuilder _filePath;
        private DBDelete _deletedetails;
        /// <summary>
        /// The StringBuilder is serialized with the message, so the receiver works on its own
        /// deserialized copy.
        /// </summary>
        public DeleteDBEntriesArchiveClnupApplicationCommand(string clientid, DBDelete deletedetails, StringBuilder filePath,
            ApplicationCommands cmd, string contents, int processid)
            : base(clientid, cmd, contents, processid)
        {
            _filePath = filePath;
            _deletedetails = deletedetails;
        }
        public StringBuilder FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        public DBDelete DeleteDetails
        {
            get { return _deletedetails; }
            set { _deletedetails = value; }
        }
    }
    [Serializable]
    public class SearchDBApplicationCommand : ApplicationCommand
    {
        private DBSearch _searchdetails;
        public SearchDBApplicationCommand(string clientid, DBSearch searchdetails,
            ApplicationCommands cmd, string contents, int processid)
            : base(clientid, cmd, contents, processid)
        {
            _searchdetails = searchdetails;
        }
        public DBSearch SearchDetails
        {
            get { return _searchdetails; }
            set { _searchdetails = value; }
        }
    }
    [Serializable]
    public class RenameDBEntriesApplicationCommand : ApplicationCommand
    {
        private DBRename _renamedetails;
        public RenameDBEntriesApplicationCommand(string clientid, DBRename renamedetails,
            ApplicationCommands cmd, string contents, int processid)
            : base(clientid, cmd, contents, processid)
        {
            _renamedetails = renamedetails;
        }
        public DBRename RenameDetails
        {
            get { return _renamedetails; }
            set { _renamedetails = value; }
        }


    }
    [Serializable]
    public class UpdateDeviceIdCommand : ApplicationCommand
    {
        private string _userName;
        /// <summary>
        /// ProfileName overwrites the current-user value that the base constructor chain stored.
        /// </summary>
        public UpdateDeviceIdCommand(string clientid, ApplicationCommands cmd, string contents, int processid, string userName, string profileName)
            : base(clientid, cmd, contents, processid)
        {
            _userName = userName;
            this.ProfileName = profileName;
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
    }
    [Serializable]
    public class ProgressResponse : TCPMessage
    {
        private string clientid;
        private OpType optype;
        private string usernme;
        private string scalledfrom;
        private BackupType bkpSetType;
        /// <summary>
        /// Type is Progress and the progress text goes to Contents. BkpSetType and IsCached are not
        /// set by either constructor, nor JObjectContent by this one.
        /// </summary>
        public ProgressResponse(string clientid, string progress, OpType type, string username, string calledfrom)
            : base(progress, MessageType.Progress)
        {
            this.clientid = clientid;
            optype = type;
            usernme = username;
            scalledfrom = calledfrom;
        }

        public ProgressResponse(string clientid, string progress, OpType type, string username, string calledfrom, IDictionary<string, string> jsonContent)
            : this(clientid, progress, type, username, calledfrom)
        {
            // The dictionary travels through BinaryFormatter, so its concrete type must be
            // serializable; otherwise SendMessage only traces the failure.
            JObjectContent = jsonContent;
        }

        /// <summary>
        /// The progress fields as name/value pairs, for the web dashboard.
        /// </summary>
        public IDictionary<string, string> JObjectContent { get; set; }

        public string ClientID
        {
            get { return clientid; }
            set { clientid = value; }
        }

        public BackupType BkpSetType
        {
            get { return bkpSetType; }
            set { bkpSetType = value; }
        }

        public OpType OpType
        {
            get { return optype; }
            set { optype = value; }
        }
        public string UserName
        {
            get { return usernme; }
            set { usernme = value; }
        }
        public string sCalledFrom
        {
            get { return scalledfrom; }
            set { scalledfrom = value; }
        }

        public bool IsCached { get; set; }
    }
    [Serializable]
    public class DiskListResponse : TCPMessage
    {
        private IEnumerable<DiskData> _diskList;
        /// <summary>
        /// Contents is set by the base constructor and again below. The object behind DiskList is
        /// serialized as is, so its concrete type must be serializable.
        /// </summary>
        public DiskListResponse(string contents, IEnumerable<DiskData> collection)
            : base(contents, MessageType.Command)
        {
            Contents = contents;
            _diskList = collection;
        }
        public IEnumerable<DiskData> DiskList
        {
            get { return _diskList; }
            set { _diskList = value; }
        }
    }

    [Serializable]
    public class NetUseResponse : TCPMessage
    {
        private bool _result;
        public NetUseResponse(string contents, bool result)
            : base(contents, MessageType.Command)
        {
            Contents = contents;
            _result = result;
        }
        public bool Result
        {
            get { return _result; }
            set { _result = value; }
        }
    }
    [Serializable]
    public class BackupRestoreResult : TCPMessage
    {
        private bool _result;
        private string _errors;
        private string _sessionfile;
        private string _opType;
        private bool _islocalbckup;
        private bool _isschedule;
        private string _usernme;
        /// <summary>
        /// errors is stored both as Contents through the base and as Errors.
        /// </summary>
        public BackupRestoreResult(bool res, string errors, string sessionfile, string optype, bool islocalbkp, bool isschbkp, string usrnme) : base(errors, MessageType.Result)
        {
            _result = res;
            _errors = errors;
            _sessionfile = sessionfile;
            _opType = optype;
            _islocalbckup = islocalbkp;
            _isschedule = isschbkp;
            _usernme = usrnme;
        }

        public bool Result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }
        public string SessionFile
        {
            get { return _sessionfile; }
            set { _sessionfile = value; }
        }
        /// <summary>
        /// A string here, unlike the OpType enum on ProgressResponse.
        /// </summary>
        public string OpType
        {
            get { return _opType; }
            set { _opType = value; }
        }
        public bool IsLocalBackup
        {
            get { return _islocalbckup; }
            set { _islocalbckup = value; }
        }
        public bool IsSchedule
        {
            get { return _isschedule; }
            set { _isschedule = value; }
        }

        public string UserName
        {
            get { return _usernme; }
            set { _usernme = value; }
        }

        /// <summary>
        /// The result of a continuous (CDP) backup pass.
        /// </summary>
        public bool IsCDP { get; set; }

        /// <summary>
        /// The backup went to the local image store (wimlib).
        /// </summary>
        public bool IsWimlibBackup { get; set; }

    }

    /// <summary>
    /// Like SystemPartitionRestoreMessage and DummyProgressMessage, this uses type Info and keeps
    /// its errors text both in Contents and in Errors.
    /// </summary>
    [Serializable]
    public class ChkdskOpMessage : TCPMessage
    {
        private string _errors;
        private bool _bShow;
        public ChkdskOpMessage(string errors, bool bShow)
            : base(errors, MessageType.Info)
        {
            _errors = errors;
            _bShow = bShow;
        }
        public string Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        public bool bShow
        {
            get { return _bShow; }
            set { _bShow = value; }
        }
    }

    [Serializable]
    public class SystemPartitionRestoreMessage : TCPMessage
    {
        private string _errors;
        private bool _bShow;
        private string _message;
        public SystemPartitionRestoreMessage(string errors, bool bShow, string message)
            : base(errors, MessageType.Info)
        {
            _errors = errors;
            _bShow = bShow;
            _message = message;
        }
        public string Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        public bool Show
        {
            get { return _bShow; }
            set { _bShow = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
    [Serializable]
    public class DummyProgressMessage : TCPMessage
    {
        private string _errors;
        private bool _bShow;
        public DummyProgressMessage(string errors, bool bShow)
            : base(errors, MessageType.Info)
        {
            _errors = errors;
            _bShow = bShow;
        }
        public string Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        public bool Show
        {
            get { return _bShow; }
            set { _bShow = value; }
        }


    }

    /// <summary>
    /// The public constructor sets Contents to empty and Type to Command. The protected one leaves
    /// Type, Contents and AdvCommand at their defaults. Every subclass shown chains to the public
    /// one.
    /// </summary>
    [Serializable]
    public abstract class AdvanceBackupCommand : TCPMessage
    {
        private AdvanceCommands advancecommand;

        protected AdvanceBackupCommand() { }

        public AdvanceBackupCommand(AdvanceCommands advcmd)
            : base(string.Empty, MessageType.Command)
        {
            advancecommand = advcmd;
        }

        public AdvanceCommands AdvCommand
        {
            get { return advancecommand; }
            set { advancecommand = value; }
        }


    }
    [Serializable]
    public class VMwareLoginCommand : AdvanceBackupCommand
    {
        private string username;
        private string password;
        private string server;
        private string port;
        private Util.VMwareHostType host;
        /// <summary>
        /// AdvCommand is fixed to VMWareList; the port is kept as the given string, not parsed.
        /// </summary>
        public VMwareLoginCommand(string srvrip, string portno, string usrnme, string pswd, Util.VMwareHostType hosttype)
            : base(AdvanceCommands.VMWareList)
        {
            username = usrnme;
            password = pswd;
            server = srvrip;
            port = portno;
            host = hosttype;
        }

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Server
        {
            get { return server; }
            set { server = value; }
        }
        public string Port
        {
            get { return port; }
            set { port = value; }
        }
        public Util.VMwareHostType Host
        {
            get { return host; }
            set { host = value; }
        }
    }

    [Serializable]
    public class GetPermissionDeniedFoldersStats : TCPMessage
    {
        /// <summary>
        /// Property initializers run before the constructor body, which then replaces the list with
        /// the argument, so passing null leaves the property null.
        /// </summary>
        public GetPermissionDeniedFoldersStats(List<string> folders) : base("", MessageType.Command)
        {
            this.PermissionDeniedFolders = folders;
        }
        public List<string> PermissionDeniedFolders { get; set; } = new List<string>();
    }

    [Serializable]
    public class SnapshotFolderStatsMessage :TCPMessage
    {
        /// <summary>
        /// The initializer's dictionary is replaced by the argument, so a null argument leaves the
        /// property null.
        /// </summary>
        public SnapshotFolderStatsMessage(Dictionary<string, Int64> snapshotFolderStats) : base("", MessageType.Command)
        {
            this.snapshotFolderStats = snapshotFolderStats;
        }

        public Dictionary<string, Int64> snapshotFolderStats { get; set; } = new Dictionary<string, Int64>();
    }

    [Serializable]
    public class VDDKDownloadCommand : AdvanceBackupCommand
    {
        private string vmversion;
        /// <summary>
        /// AdvCommand is fixed to VDDKDownload; the version string travels unchanged.
        /// </summary>
        public VDDKDownloadCommand(string vmversion) : base(AdvanceCommands.VDDKDownload)
        {
            this.vmversion = vmversion;
        }
        public string VMVersion
        {
            get { return vmversion; }
            set { vmversion = value; }
        }
    }


    [Serializable]
    public class SQLLoginCommand : AdvanceBackupCommand
    {
        private string username;
        private string password;
        private string server;
        /// <summary>
        /// AdvCommand is fixed to SQLLogin; the credentials travel as given.
        /// </summary>
        public SQLLoginCommand(string usrnme, string pswd, string srvr)
            : base(AdvanceCommands.SQLLogin)
        {
            username = usrnme;
            password = pswd;
            server = srvr;
        }
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Server
        {
            get { return server; }
            set { server = value; }
        }
    }
    [Serializable]
    public class NetUseCommand : AdvanceBackupCommand
    {
        private string _driveLetter;
        private string _uncPath;
        private string _username;
        private string _password;
        /// <summary>
        /// AdvCommand is fixed to NetUse; isDiskImageRestore defaults to false for callers that
        /// omit it.
        /// </summary>
        public NetUseCommand(string driveLetter, string uncPath, string username, string password, bool isDiskImageRestore = false)
            : base(AdvanceCommands.NetUse)
        {
            _driveLetter = driveLetter;
            _uncPath = uncPath;
            _username = username;
            _password = password;
            IsDiskImageRestore = isDiskImageRestore;
        }

        /// <summary>The share holds the image a disk image restore reads (the WPF restore screen's request).</summary>
        public bool IsDiskImageRestore { get; set; }

        public string DriveLetter
        {
            get { return _driveLetter; }
            set { _driveLetter = value; }
        }
        public string UncPath
        {
            get { return _uncPath; }
            set { _uncPath = value; }
        }
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
    [Serializable]
    public class Office365LoginCommand : AdvanceBackupCommand
    {
        private string username;
        private string password;
        private string server;
        /// <summary>
        /// AdvCommand is fixed to Office365Login; the fields mirror SQLLoginCommand.
        /// </summary>
        public Office365LoginCommand(string usrnme, string pswd, string srvr)
            : base(AdvanceCommands.Office365Login)
        {
            username = usrnme;
            password = pswd;
            server = srvr;
        }
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Server
        {
            get { return server; }
            set { server = value; }
        }
    }

    [Serializable]
    public class OracleLoginCommand : AdvanceBackupCommand
    {
        private string username;
        private string password;
        private string server;
        /// <summary>
        /// AdvCommand is fixed to OracleLogin; the fields mirror SQLLoginCommand.
        /// </summary>
        public OracleLoginCommand(string usrnme, string pswd, string srvr)
            : base(AdvanceCommands.OracleLogin)
        {
            username = usrnme;
            password = pswd;
            server = srvr;
        }
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Server
        {
            get { return server; }
            set { server = value; }
        }
    }
}
