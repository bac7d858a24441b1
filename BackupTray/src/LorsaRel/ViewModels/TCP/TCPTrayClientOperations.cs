using System;
using System.Collections.Generic;
using System.Threading;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;

namespace LorsaRel.ViewModels.TCP
{
    /// <summary>
    /// The tray's link to the backup service (the main program's is TCPClientOperations): it
    /// registers as the tray, asks every 2 minutes whether the service answers (and connects anew
    /// when it does not within 20 seconds), and hands each message of the service or of the other
    /// programs to the tray's view models as an event.
    /// </summary>
    public class TCPTrayClientOperations
    {
        public delegate void QuotaTimerEventHandler(bool bStart);
        public delegate void ServerStoppedScheduleJobsEventHandler();
        public delegate void LoadPreferencesOnClientConnect();
        public delegate void ClearINIOnClientDisconnect();
        public delegate void DesktopNotification();
        public delegate void SendErrorReportLaunch();
        public delegate void PreferencesLaunch();
        public delegate void OpenManageScheduledJobs();
        public delegate void LoginChangedReceivedEventHandler(TCPCommand command);
        public delegate void ShowScheduleProgressHandler();
        public delegate void ApplicationCloseEventHandler();
        public delegate void TrayEventHandler();
        public delegate string GetUserNameHandler();

        public event EventHandler<ProgressResponse> BackupProgressResponseReceived;
        public event EventHandler<BackupRestoreResult> BackupCompletedMessageReceived;
        public event EventHandler<bool> PauseCommandReceived;
        public event TrayEventHandler StopCommandReceived;
        public event TrayEventHandler CloseAppEvent;
        public event TrayEventHandler CloseTrayProgressReceivedEvent;
        public event TrayEventHandler ShowServiceStoppedMessageEvent;
        public event TrayEventHandler ShutdownEvent;
        public event QuotaTimerEventHandler QuotaTimerEvent;
        public event ServerStoppedScheduleJobsEventHandler ServerStoppedScheduleJobsEvent;
        public event LoadPreferencesOnClientConnect LoadIniDetailsOnClientConnection;
        public event ClearINIOnClientDisconnect ClearINIOnClientDisconnection;
        public event DesktopNotification DesktopNotificationEventRecieved;
        public event SendErrorReportLaunch SendErrorReportLaunchEventRecieved;
        public event PreferencesLaunch PreferencestLaunchEventRecieved;
        public event OpenManageScheduledJobs OpenManageScheduledJobsRecieved;
        public event LoginChangedReceivedEventHandler LoginChangedReceived;
        public event ShowScheduleProgressHandler ShowScheduleProgress;
        public event ApplicationCloseEventHandler ApplicationCloseEvent;
        /// <summary>
        /// The signed-in user, asked for when the link is made.
        /// </summary>
        public event GetUserNameHandler GetUserName;

        private static readonly object _lock = new object();
        private static TCPTrayClientOperations _instance;

        private readonly List<string> serveractivecalls = new List<string>();
        private readonly System.Timers.Timer servicetestertimer = new System.Timers.Timer(120 * 1000);
        private readonly System.Timers.Timer waittimer = new System.Timers.Timer(20 * 1000);
        private bool bIsSvcStopWarningShown;

        private TCPTrayClientOperations()
        {
            servicetestertimer.Elapsed += servicetestertimer_Elapsed;
            waittimer.Elapsed += waittimer_Elapsed;
            waittimer.AutoReset = false;
        }

        public static TCPTrayClientOperations Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ?? (_instance = new TCPTrayClientOperations());
                }
            }
        }

        /// <summary>
        /// Connects to the service (the port it keeps in the settings). Runs again on its own thread
        /// when the service stops answering.
        /// </summary>
        public void CreateClient()
        {
            try
            {
                TCPClient client = TCPClientWrapper.Instance;
                client.clientConnected += client_clientConnected;
                client.clientDisconnected += client_clientDisconnected;
                client.MessageReceived += Instance_MessageReceived;
                client.ServerStopped += Instance_ServerStopped;
                client.CloseApp += Instance_CloseApp;
                servicetestertimer.Start();
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("Tray CreateClient: " + ex.Message + Environment.NewLine);
            }
        }

        public void SendMessage(TCPMessage message)
        {
            TCPClientWrapper.Instance.SendMessage(message);
        }

        public bool IsServiceStopped()
        {
            return Util.IsServiceStopped();
        }

        /// <summary>
        /// Registers as the tray and tells the service who is signed in; then the view models load
        /// their settings.
        /// </summary>
        private void client_clientConnected(object sender, EventArgs e)
        {
            try
            {
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.TRAYREGISTER, "TRAY"));
                bIsSvcStopWarningShown = false;
                string userName = GetUserName?.Invoke();
                if (!string.IsNullOrEmpty(userName))
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UPDATEUSERNAME, userName));
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.PASSINGCAPTION, userName));
                }
                TCPServer.WriteTrace("Tray Registered");
                LoadIniDetailsOnClientConnection?.Invoke();
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("Tray client connected: " + ex.Message + Environment.NewLine);
            }
        }

        /// <summary>
        /// The cached settings go; they are read again on the next connection.
        /// </summary>
        private void client_clientDisconnected(object sender, EventArgs e)
        {
            ClearINIOnClientDisconnection?.Invoke();
        }

        /// <summary>
        /// The service stopped: running scheduled jobs are told to stop, and the user once.
        /// </summary>
        private void Instance_ServerStopped(object sender, EventArgs e)
        {
            ServerStoppedScheduleJobsEvent?.Invoke();
            if (!bIsSvcStopWarningShown && IsServiceStopped())
            {
                bIsSvcStopWarningShown = true;
                ShowServiceStoppedMessageEvent?.Invoke();
            }
        }

        private void Instance_CloseApp(object sender, EventArgs e)
        {
            CloseAppEvent?.Invoke();
        }

        /// <summary>
        /// Asks the service whether it is active; its answer must come within 20 seconds.
        /// </summary>
        private void servicetestertimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (IsServiceStopped())
            {
                return;
            }
            string time = DateTime.Now.ToLongTimeString();
            lock (serveractivecalls)
            {
                serveractivecalls.Add(time);
            }
            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ISSERVERACTIVE, time));
            waittimer.Start();
        }

        /// <summary>
        /// No answer while the service runs: the link is dropped and made anew.
        /// </summary>
        private void waittimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (serveractivecalls)
            {
                if (serveractivecalls.Count == 0 || !Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    return;
                }
                serveractivecalls.Clear();
            }
            TCPServer.WriteLog("Tray no reply from service" + Environment.NewLine);
            TCPClient client = TCPClientWrapper.Instance;
            client.clientConnected -= client_clientConnected;
            client.clientDisconnected -= client_clientDisconnected;
            client.MessageReceived -= Instance_MessageReceived;
            client.ServerStopped -= Instance_ServerStopped;
            client.CloseApp -= Instance_CloseApp;
            client.StopListening();
            new Thread(CreateClient).Start();
        }

        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                // Any message shows that the service is alive.
                waittimer.Stop();
                lock (serveractivecalls)
                {
                    serveractivecalls.Clear();
                }
                if (message is ProgressResponse)
                {
                    BackupProgressResponseReceived?.Invoke(this, (ProgressResponse)message);
                }
                else if (message is BackupRestoreResult)
                {
                    BackupCompletedMessageReceived?.Invoke(this, (BackupRestoreResult)message);
                }
                else if (message is PauseCommand)
                {
                    PauseCommandReceived?.Invoke(this, message.Contents == "1");
                }
                else if (message is BkpRestStopCommand)
                {
                    StopCommandReceived?.Invoke();
                }
                else if (message is ShutDownCommand)
                {
                    ShutdownEvent?.Invoke();
                }
                else if (message is TCPCommand)
                {
                    RemoteLoadMethod((TCPCommand)message);
                }
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("Tray message received: " + ex.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// The requests the main program and the service send to the tray.
        /// </summary>
        private void RemoteLoadMethod(TCPCommand command)
        {
            switch (command.Command)
            {
                case Commands.WM_LOGIN_CHANGE:
                case Commands.LOGINCHANGED:
                    LoginChangedReceived?.Invoke(command);
                    break;
                case Commands.SENDERRREP:
                case Commands.WM_ERR_REP:
                    SendErrorReportLaunchEventRecieved?.Invoke();
                    break;
                case Commands.LOAD_SHELLVIEW:
                    // The WPF program asks the running tray for the error report this way.
                    if (command.Contents == "WM_ERR_REP")
                    {
                        SendErrorReportLaunchEventRecieved?.Invoke();
                    }
                    break;
                case Commands.PREF:
                case Commands.PREFPROXY:
                    PreferencestLaunchEventRecieved?.Invoke();
                    break;
                case Commands.WM_MNGALLSCH:
                    OpenManageScheduledJobsRecieved?.Invoke();
                    break;
                case Commands.SHOW_NOTIFICATION:
                case Commands.BRIVEDOR_BACKUP_NOTIFICATION:
                    DesktopNotificationEventRecieved?.Invoke();
                    break;
                case Commands.SHOW_PROGRESS:
                case Commands.COMMAND_SCHBACKUPINPROGRESS:
                    ShowScheduleProgress?.Invoke();
                    break;
                case Commands.COMMAND_CLOSE_TRAY:
                    CloseTrayProgressReceivedEvent?.Invoke();
                    break;
                case Commands.APPCLOSE:
                    ApplicationCloseEvent?.Invoke();
                    break;
            }
        }
    }
}
