/*
 * Connects the UI side to a background service over TCP through a shared client wrapper, sends
 * registration and liveness probes, and turns each incoming message into an event or a view-model
 * update. A 30-second timer sends a SERVERTEST command carrying the current time string, records
 * that string as pending and starts a 20-second wait timer. Any received message stops the wait
 * timer and clears the pending list. If the wait timer still fires with probes pending while the
 * service executable runs, every handler is unhooked, the wrapper stops listening and CreateClient
 * runs again, so the whole hookup repeats. Callers reach the single object through Instance and
 * must call CreateClient before any message or probe flows.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.MFTEnumeration;
using Client.Utility;
using System.Threading;
using System.Windows.Controls;

namespace BriveDor.ViewModels.TCP
{
    /// <summary>
    /// The constructor is private, so Instance is the only way to get an object, and every
    /// subscriber shares the same events and timers.
    /// </summary>
    public class TCPClientOperations
    {
        /// <summary>
        /// Lets ShowServiceStoppedMessageEvent fire at most once per connection. The tester timer
        /// or the ServerStopped handler sets it to true, and client_clientConnected sets it back to
        /// false.
        /// </summary>
        private bool bIsSvcStopWarningShown = false;

        /// <summary>
        /// Raised for UpdateEnumerationStatistics messages, carrying the user name and backup set
        /// name from the message.
        /// </summary>
        public event EventHandler<UpdateStatsToMainUIEventArgs> EnumerationStatsReceived;
        /// <summary>
        /// Parameterless callback types used by the UI events below. StringDelegate carries a
        /// single text argument.
        /// </summary>
        public delegate void OpenSettingsTab();
        public delegate void CDPEnabledDisabled();
        public delegate void ShowServiceStoppedMessage();
        public delegate void StringDelegate(string message);


        /// <summary>
        /// Monitor object that guards lazy creation of _instance in Instance.
        /// </summary>
        static readonly object _lock = new object();
        static TCPClientOperations _instance = null;

        public event EventHandler<BackupSetEnumOperationStatusMessage> BackupSetEnumOperationStatusMessageReceived;
        public event EventHandler<RemoteManagBkpsetCommand> BackupSetValueReceived;
        public event EventHandler<BackupEnumerationStats> BackupsetStatsReceived;
        /// <summary>
        /// One progress message can raise more than one of these events. A Restore progress whose
        /// contents mention "disk image" raises both RestoreProgressResponseReceived and
        /// RestoreDiskProgressResponseReceived.
        /// </summary>
        public event EventHandler<ProgressResponse> BackupProgressResponseReceived;
        public event EventHandler<BackupRestoreResult> BackupCompletedMessageReceived;
        public event EventHandler<ProgressResponse> RestoreProgressResponseReceived;
        public event EventHandler<ProgressResponse> RestoreDiskProgressResponseReceived;
        public event EventHandler<BackupRestoreResult> RestoreCompletedMessageReceived;
        public event EventHandler<BackupRestoreResult> RestoreDiskImageCompletedMessageReceived;
        public event EventHandler<AdvanceBackupResponse> AdvanceBackupCommandMessageReceived;
        public event EventHandler<bool> PauseCommandReceived;
        public event OpenSettingsTab OpenSettingsTabEvent;
        public event CDPEnabledDisabled CDPEnabledDisabledEvent;
        public event StringDelegate LogOffFromAccount;
        public event ShowServiceStoppedMessage ShowServiceStoppedMessageEvent;


        /// <summary>
        /// Time strings of SERVERTEST probes still awaiting a reply. A non-empty list when
        /// waittimer fires is read as "the service did not answer".
        /// </summary>
        List<string> serveractivecalls = new List<string>();
        string ServiceName = string.Empty;
        /// <summary>
        /// Backup set name sent with EnumOperationStatusRequest and, on dedup servers, with
        /// EnumRequiredbkpsetName when a connection is made.
        /// </summary>
        string DEFAULT_BKPSET = "Default BackupSet";

        /// <summary>
        /// Probe interval of 30,000 ms. System.Timers.Timer defaults to AutoReset, so once started
        /// in CreateClient it keeps ticking every 30 seconds.
        /// </summary>
        System.Timers.Timer servicetestertimer = new System.Timers.Timer(30 * 1000);
        /// <summary>
        /// Reply deadline of 20,000 ms. Each probe starts it, any received message stops it, and
        /// its own handler stops it first so it fires once per probe.
        /// </summary>
        System.Timers.Timer waittimer = new System.Timers.Timer(20 * 1000);

        private TCPClientOperations()
        {
        
        }

        /// <summary>
        /// Creation happens under _lock, so concurrent first calls get the same object. The inner
        /// lock takes the same monitor again; Monitor is re-entrant, so it does not block.
        /// </summary>
        public static TCPClientOperations Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        lock (_lock)
                        {
                            _instance = new TCPClientOperations();
                        }
                    }
                    return _instance;
                }
            }
        }
        /// <summary>
        /// Holds the same wrapper singleton as TCPClientWrapper.Instance and is reassigned on every
        /// CreateClient call.
        /// </summary>
        internal static TCPClient TcpClient;
        /// <summary>
        /// Message handlers are attached before StartClientConnection, so a connection made during
        /// that call still reaches client_clientConnected. ServerStopped is not attached here;
        /// client_clientConnected attaches it for each connection.
        /// </summary>
        public void CreateClient()
        {
            try
            {
                TcpClient = GarviNix.TCP.TCPClientWrapper.Instance;
                GarviNix.TCP.TCPClientWrapper.Instance.clientConnected += client_clientConnected;
                GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
                TcpClient.StartClientConnection();
                GarviNix.TCP.TCPClientWrapper.Instance.CloseApp += Instance_CloseApp;
                servicetestertimer.Elapsed += servicetestertimer_Elapsed;
                waittimer.Elapsed += waittimer_Elapsed;
                // Only the tester timer starts here. The wait timer starts per probe in
                // servicetestertimer_Elapsed.
                servicetestertimer.Start();
            }
            catch { }
        }

        /// <summary>
        /// Runs 20 seconds after a probe when no message arrived in between. It either rebuilds the
        /// connection or, if the service is stopped, drops pending probes.
        /// </summary>
        void waittimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                waittimer.Stop();
                // Example: a probe at one tick leaves one string pending. With no message in 20
                // seconds and the service executable running, Count is 1, so the reconnect branch
                // runs. If pending probes exist but the executable is not running and the service
                // is not stopped, neither branch acts.
                if (serveractivecalls.Count > 0 && Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    serveractivecalls.Clear();
                    TCPServer.WriteLog("Main UI no reply from service" + Environment.NewLine);
					// All handlers, including both timer Elapsed handlers, come off before
					// CreateClient adds them again. Without this, each reconnection would add
					// another copy of every handler and send duplicate probes.
					GarviNix.TCP.TCPClientWrapper.Instance.clientConnected -= client_clientConnected;
					GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
					GarviNix.TCP.TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
                    GarviNix.TCP.TCPClientWrapper.Instance.CloseApp -= Instance_CloseApp;

                    servicetestertimer.Elapsed -= servicetestertimer_Elapsed;
                    waittimer.Elapsed -= waittimer_Elapsed;
                    GarviNix.TCP.TCPClientWrapper.Instance.StopListening();
                    // Reconnection runs on a new thread so this timer callback returns without
                    // waiting for it. The timers keep running; only their handlers were removed
                    // and are re-added by CreateClient.
                    Thread t = new System.Threading.Thread(() => CreateClient());
                    t.Start();
                }
                else if (IsServiceStopped())
                {
                    // Stale probes are discarded and ServerStopped is detached before
                    // EndBackupRestore is called.
                    serveractivecalls.Clear();
                    GarviNix.TCP.TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
                    this.EndBackupRestore();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each tick while the service runs records the current time string, sends it as SERVERTEST
        /// and arms the reply deadline, then returns. While the service is stopped, the warning
        /// event fires once per connection and EndBackupRestore runs on every tick.
        /// </summary>
        void servicetestertimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!IsServiceStopped())
            {
                string content = DateTime.Now.ToLongTimeString();
                serveractivecalls.Add(content);
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SERVERTEST, content));
                waittimer.Start();
                return;
            }
            else if (IsServiceStopped() && !bIsSvcStopWarningShown)
            {
                bIsSvcStopWarningShown = true;
                if (ShowServiceStoppedMessageEvent != null)
                {
                    ShowServiceStoppedMessageEvent();
                }
            }
            EndBackupRestore();
        }

        /// <summary>
        /// Attached in client_clientConnected and detached here, so it runs at most once per
        /// connection. The warning shows only if the service is stopped at that moment and no
        /// warning has gone out yet.
        /// </summary>
        void Instance_ServerStopped(object sender, System.EventArgs e)
        {
            try
            {
                if (IsServiceStopped() && !bIsSvcStopWarningShown)
                {
                    bIsSvcStopWarningShown = true;
                    if (ShowServiceStoppedMessageEvent != null)
                    {
                        ShowServiceStoppedMessageEvent();
                    }
                }
                GarviNix.TCP.TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
                EndBackupRestore();
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Dispatches by message type. Any arrival counts as proof the service is alive, so the
        /// deadline is stopped and the pending probes are cleared before anything else.
        /// </summary>
        void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                waittimer.Stop();
                serveractivecalls.Clear();
                // This is a separate if rather than part of the chain below. A progress message
                // therefore also falls into the else branch at the result check, where it matches
                // nothing unless it is also one of the listed types.
                if (message.Type == MessageType.PROGRESSRESPONSE)
                {
                    ProgressResponse progRespMsg = message as ProgressResponse;
                    if (progRespMsg.OpType == OpType.Backup
                        && (BackupProgressResponseReceived != null))
                    {
                        BackupProgressResponseReceived.Invoke(this, progRespMsg);
                    }
                    // Continuous backup progress goes to the same event as ordinary backup
                    // progress.
                    if (progRespMsg.OpType == OpType.ContinuousBackup
                        && (BackupProgressResponseReceived != null))
                    {
                        BackupProgressResponseReceived.Invoke(this, progRespMsg);
                    }
                    // Archive, cleanup, location replacement, database and local backup work all
                    // report through the backup progress event.
                    if ((progRespMsg.OpType == OpType.Archive
                        || progRespMsg.OpType == OpType.ArchiveCleanup
                        || progRespMsg.OpType == OpType.ReplaceLocation
                        || progRespMsg.OpType == OpType.FullReplaceLocation
                        || progRespMsg.OpType == OpType.DBRebuilding
                        || progRespMsg.OpType == OpType.LocalBackup
                        || progRespMsg.OpType == OpType.DBDownload
                        || progRespMsg.OpType == OpType.DBUpload
                        || progRespMsg.OpType == OpType.SyncDBRebuilding) && BackupProgressResponseReceived != null)
                    {
                        BackupProgressResponseReceived.Invoke(this, progRespMsg);
                    }
                    // Browse progress is treated as restore progress, together with Restore and
                    // VMRestore.
                    if ((progRespMsg.OpType == OpType.Restore
                        || progRespMsg.OpType == OpType.VMRestore
                        || progRespMsg.OpType == OpType.Browse)
                        && (RestoreProgressResponseReceived != null))
                    {
                        RestoreProgressResponseReceived.Invoke(this, progRespMsg);
                    }
                    // Disk image progress is recognised by the text "disk image" in any letter
                    // case. A RestoreHDD message without that text raises no event here.
                    if ((progRespMsg.OpType == OpType.Restore
                        || progRespMsg.OpType == OpType.RestoreHDD) && progRespMsg.Contents.ToLowerInvariant().Contains("disk image")
                        && (RestoreDiskProgressResponseReceived != null))
                    {

                        RestoreDiskProgressResponseReceived.Invoke(this, progRespMsg);
                    }

                    // Retry notices arrive as Metadata with "::"-separated contents, and the first
                    // segment names a ProgressType. Example: "Backup::...MSG_RETRYING..." parses
                    // to Backup and raises the backup event with the whole original message. A
                    // first segment that is not a ProgressType name makes Enum.Parse throw, and
                    // the outer catch logs it.
                    if (progRespMsg.OpType == OpType.Metadata && progRespMsg.Contents.Contains("MSG_RETRYING"))
                    {
                        string[] progRespArray = progRespMsg.Contents.Split(new string[] { @"::" }, StringSplitOptions.None);
                        var Status = ProgressParser.GetAttributeDetailsFromXml(progRespArray, "backup");

                        ProgressType progressType = (ProgressType)Enum.Parse(typeof(ProgressType), progRespArray[0]);
                        if (progressType == ProgressType.Backup)
                        {
                            if (BackupProgressResponseReceived != null)
                            {
                                BackupProgressResponseReceived.Invoke(this, progRespMsg);
                            }

                        }
                        else if (progressType == ProgressType.Restore)
                        {
                            if (RestoreProgressResponseReceived != null)
                            {
                                RestoreProgressResponseReceived.Invoke(this, progRespMsg);
                            }
                        }


                    }
                }
                if (message.Type == MessageType.BACKUPRESTORERESULT)
                {
                    if (message is BackupRestoreResult)
                    {
                        BackupRestoreResult BackupRestoreResult = message as BackupRestoreResult;
                        // The result's OpType is a string here. Backup and restore results are
                        // matched by name ignoring case, while disk image results are matched
                        // against the exact enum name (Restore, RestoreHDD: the service names disk image results so).
                        if ((BackupCompletedMessageReceived != null) && BackupRestoreResult.OpType.Equals("Backup", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The stop flag is set before the event is raised, so subscribers to
                            // scheduled or local backup results already see it.
                            if (BackupRestoreResult.IsSchedule || BackupRestoreResult.IsLocalBackup)
                                ViewModelService.Instance.IsBackupStopped = true;
                            BackupCompletedMessageReceived(this, BackupRestoreResult);
                        }
                        // Restore and VMRestore results are matched ignoring case.
                        if (RestoreCompletedMessageReceived != null)
                        {
                            if (BackupRestoreResult.OpType.Equals("Restore", StringComparison.InvariantCultureIgnoreCase) || BackupRestoreResult.OpType.Equals("VMRestore", StringComparison.InvariantCultureIgnoreCase))
                            {
                                RestoreCompletedMessageReceived(this, BackupRestoreResult);
                            }
                        }

                        if (RestoreDiskImageCompletedMessageReceived != null)
                        {
                            // A result named exactly "Restore" raises both
                            // RestoreCompletedMessageReceived and this event. "restore" in lower
                            // case raises only the former, and "RestoreHDD" raises only this one.
                            if ((BackupRestoreResult.OpType == OpType.Restore.ToString() || BackupRestoreResult.OpType == OpType.RestoreHDD.ToString()))
                            {
                                RestoreDiskImageCompletedMessageReceived(this, BackupRestoreResult);
                            }

                        }
                    }
                }
                else
                {
                    if (message is TCPCommand)
                    {
                        TCPCommand Command = message as TCPCommand;
                        switch (Command.Command)
                        {
                            case Commands.ShowProgress:
                                TCPServer.WriteLog("ShowProgress Recieved");
                                break;
                            // The pending list was already emptied at the top of this method, so
                            // Remove normally finds nothing. The echo's arrival has already
                            // stopped the deadline.
                            case Commands.SERVERTEST:
                                if (serveractivecalls.Contains(Command.Contents))
                                {
                                    serveractivecalls.Remove(Command.Contents);
                                }
                                waittimer.Stop();
                                break;
                            // Contents that match the default or mapped-drive set name ignoring
                            // case raise BackupSetValueReceived with the current user and the name
                            // as ViewModelUtility spells it. Any other set name is ignored.
                            case Commands.RefreshBackupSet:
                                if (Command.Contents.ToLowerInvariant().Equals(ViewModelUtility.DefaultBackupSetName.ToLowerInvariant()))
                                {
                                    if (this.BackupSetValueReceived != null)
                                    {
                                        this.BackupSetValueReceived(this, new RemoteManagBkpsetCommand(CurrentUserData.Username, ViewModelUtility.DefaultBackupSetName));
                                    }
                                }
                                if (Command.Contents.ToLowerInvariant().Equals(ViewModelUtility.MappedDriveBackupSetName.ToLowerInvariant()))
                                {
                                    if (this.BackupSetValueReceived != null)
                                    {
                                        this.BackupSetValueReceived(this, new RemoteManagBkpsetCommand(CurrentUserData.Username, ViewModelUtility.MappedDriveBackupSetName));
                                    }
                                }
                                break;
                            case Commands.OpenSetingsTab:
                                if (OpenSettingsTabEvent != null)
                                {
                                    OpenSettingsTabEvent();
                                }

                                break;
                            case Commands.OpenCDPBackup:
                                if (CDPEnabledDisabledEvent != null)
                                {
                                    CDPEnabledDisabledEvent();
                                }

                                break;
                            // The next cases set flags or call into view models instead of raising
                            // this class's events.
                            case Commands.DashboardLoginCommand:
                                {
                                    ViewModelService.Instance.RaiseDBCompletionMessage();
                                }
                                break;
                            case Commands.ExitShellPopUp:
                                {
                                    ShellViewModel.Instance().InvokeWindowMaximizeStateEvent();
                                }
                                break;
                            case Commands.SyncRefresh:
                                {
                                    ViewModelService.Instance.RefreshSyncTab_IfSyncTabIsSelected = true;
                                }
                                break;                            
                            // Only the contents "1" request a sync tab refresh; any other value is
                            // ignored. The bucket replacement response below follows the same
                            // rule.
                            case Commands.ResetAccountResponse:
                                {
                                    if(Command.Contents=="1")
                                        ViewModelService.Instance.RefreshSyncTab_IfSyncTabIsSelected = true;
                                }
                                break;
                             case Commands.ReplaceBucketResponse:
                                {
                                    if(Command.Contents=="1")
                                        ViewModelService.Instance.RefreshSyncTab_IfSyncTabIsSelected = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else if (message is BackupSetChangedFromContextMenu)
                    {
                    }
                    else if ((message is RemoteManageSchCommand))
                    {
                        ViewModelService.Instance.RaiseRefreshSchedule(true);
                    }
                    else if ((message is RemoteManageBkpSetCommand))
                    {
                        // Copies the wire command's user and set name into the local event-args
                        // type declared at the end of this namespace.
                        RemoteManageBkpSetCommand bkpsetCommand = message as RemoteManageBkpSetCommand;
                        RemoteManagBkpsetCommand rManagBkpsetCommand = new RemoteManagBkpsetCommand(bkpsetCommand.UserName, bkpsetCommand.BackupSetName);
                        if (this.BackupSetValueReceived != null)
                        {
                            this.BackupSetValueReceived(this, rManagBkpsetCommand);
                        }
                    }
                    else if ((message is RemoteManageSettingsCommand))
                    {
                        // Settings changes and archive cleanup commands both lead to a plain
                        // settings refresh.
                        ViewModelService.Instance.RefreshSettings();
                    }
                    else if (message is RemoteManageRestoreCommand)
                    {
                        // Both flags are set. The remote restore itself is left to code that reads
                        // them.
                        ViewModelService.Instance.IsRemoteManageRestore = true;
                        ViewModelService.Instance.IsRemoteManageTriggered = true;
                    }
                    else if (message is RemoteManageStatusCommand)
                    {
                        // Desktop access is blocked only when the contents contain "block",
                        // Util.GetAttributeValue reads "1" for the value=" key, and the command's
                        // profile matches the local profile. Then the user's 2FA value is stored
                        // as "1" and the disconnect and web-block flags are set.
                        Util util = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                        var cmd = message as RemoteManageStatusCommand;
                        if (cmd.Contents.Contains("block"))
                        {
                            
                            if (Util.GetAttributeValue("value=\"",cmd.Contents)=="1"
                                && cmd.ProfileName == Client.Utility.UserDetails.GetUserDetailsObj().sProfilename)
                            {
                                
                                util.Set2FAValue(cmd.UserName, "1");

                                BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsDisconnect = true;
                                BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsDeskTopAccessBlockedFromWeb = true;
                            }
                           
                        }
                        
                    }
                    else if (message is RemoteManageAdoptionRequestCommand)
                    {
                        // The user name comparison uses string ==, so it is ordinal and
                        // case-sensitive. Commands for any other user are ignored, and the
                        // delete-computer case below works the same way.
                        if ((message as RemoteManageAdoptionRequestCommand).UserName == CurrentUserData.Username)
                        {
                            AccountLogout l = new AccountLogout();
                            l.LogOffFromAccount(AccountLogout.LogOffAccountReason.DeleteOrAdopted);
                        }
                    }
                    else if (message is RemoteManageDeleteComputer)
                    {
                        if ((message as RemoteManageDeleteComputer).UserName == CurrentUserData.Username)
                        {
                            AccountLogout l = new AccountLogout();
                            l.LogOffFromAccount(AccountLogout.LogOffAccountReason.DashboardDelete);
                        }
                    }
                    else if (message is RemoteManagBkpsetNameCommand)
                    {
                    }

                    else if (message is BackupEnumerationStats)
                    {
                    BackupEnumerationStats backupenumstats = message as BackupEnumerationStats;
                    if (this.BackupsetStatsReceived != null)
                        BackupsetStatsReceived(this, backupenumstats);
                    }
                    else if (message is BackupSetDetailsResponse)
                    {
                        // Raises one BackupsetStatsReceived per dictionary entry, using the key as
                        // the set name. Example: a response with two sets yields two events, each
                        // with that set's file count and size, and with false and an empty string
                        // in between.
                        foreach (KeyValuePair<string, BackupSetEnumData> keyVal in (message as BackupSetDetailsResponse).BkpSetDetails)
                        {
                            if (BackupsetStatsReceived != null)
                                BackupsetStatsReceived(this, new BackupEnumerationStats(keyVal.Value.TotalFileCount, keyVal.Value.TotalFileSize, false, string.Empty, keyVal.Key));
                        }
                    }
                    else if (message is BackupSetEnumOperationStatusMessage)
                    {
                        BackupSetEnumOperationStatusMessage msg = message as BackupSetEnumOperationStatusMessage;
                        if (msg != null)
                        {
                            if (BackupSetEnumOperationStatusMessageReceived != null)
                                BackupSetEnumOperationStatusMessageReceived(this, msg);
                        }
                    }
                    else if (message is RemoteManageLockCommand)
                    {

                        // Lock settings are reloaded for the user named in the command.
                        var cmd = message as RemoteManageLockCommand;
                        ViewModelService.Instance.UpdateRemoteManageLockSettings(cmd.UserName);
                    }
                    else if (message is RemoteManagArchiveCleanupCommand)
                    {
                        ViewModelService.Instance.RefreshSettings();
                    }
                    else if (message is UpdateEnumerationStatistics)
                    {
                        // The set name is passed to the constructor and then assigned again before
                        // the event is raised.
                        var cmd = message as UpdateEnumerationStatistics;
                        UpdateStatsToMainUIEventArgs e = new UpdateStatsToMainUIEventArgs(cmd.UserName, cmd.BackupSetName);
                        e.BackupSetName = cmd.BackupSetName;
                        EnumerationStatsReceived?.Invoke(this, e);
                    }
                    else if (message is ClearEnumerationStatistics)
                    {
                    }
                    else if (message is StartAutoBkpTimerMessage)
                    {

                    }
                    else if (message is StopAutoBkpTimerMessage)
                    {

                    }
                    else if (message is ArchiveCleanupDBRecreationStatusResponse)
                    {
     
                    }
                    else if (message is AdvanceBackupResponse)
                    {
                        AdvanceBackupResponse advbkpResponse = message as AdvanceBackupResponse;
                        if (AdvanceBackupCommandMessageReceived != null)
                        {
                            AdvanceBackupCommandMessageReceived(this, advbkpResponse);
                        }
                    }

                }
            }
            catch (Exception ex_)
            {
                // An exception thrown by any subscriber or view-model call stops handling of this
                // message, including any later events it would have raised, and is logged with its
                // full text.
                TCPServer.WriteLog("Main_UI message recieved exception :" + ex_.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Runs on each connection and registers this process with the service. It announces the
        /// name MAINUI, sends the tray close notice, sends an untracked liveness probe, sends a
        /// login if a user is set, asks for the default set's enumeration status and sends the user
        /// name.
        /// </summary>
        void client_clientConnected(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation GlobalUserDetails = new GlobalOperation();
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UI2BFUNLOADED, "CloseTray"));

                //Service alive test.
                string content = DateTime.Now.ToLongTimeString();
                // This probe is not added to serveractivecalls and does not start waittimer, so a
                // missing reply does not trigger a reconnect.
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SERVERTEST, content));
                // The check uses CurrentUserData.Username, but the login carries GlobalOperation's
                // sUsername in both arguments.
                if ((CurrentUserData.Username != null) && (CurrentUserData.Username != string.Empty))
                {
                    TCPClientWrapper.Instance.SendMessage(new LoginCommand(false, GlobalUserDetails.sUsername, GlobalUserDetails.sUsername));
                }

                // This handler is removed again in Instance_ServerStopped and in both branches of
                // waittimer_Elapsed, so each connection adds it anew.
                TCPClientWrapper.Instance.ServerStopped += Instance_ServerStopped;
                // Cleared so a service stop after this connection warns again.
                bIsSvcStopWarningShown = false;
                TCPServer.WriteLog("MainUI Subscribed to server stopped" + Environment.NewLine);
                TCPServer.WriteTrace("MainUI Registered");
                TCPClientWrapper.Instance.SendMessage(new EnumOperationStatusRequest(DEFAULT_BKPSET));
                if (GlobalUserDetails.sUsername != null)
                {
                    // The user name is sent lower-cased.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.USER, GlobalUserDetails.sUsername.ToLower()));

                }
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.EnumRequiredbkpsetName,
                        DEFAULT_BKPSET));
                }

            }
            catch (System.Exception ex)
            {
                TCPServer.WriteLog("Mainui client connected " + ex.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Routes by the simple runtime class name. TCPMessage, ApplicationCommand and every other
        /// type are forwarded to the wrapper. Only a message whose class is named SyncCommand is
        /// dropped without sending.
        /// </summary>
        public void SendMessage(TCPMessage message)
        {
            switch (message.GetType().Name)
            {
                case "TCPMessage":
                    {
                        TCPClientWrapper.Instance.SendMessage(message);
                    }
                    break;
                case "ApplicationCommand":
                    {
                        ApplicationCommand com = (ApplicationCommand)message;
                        TCPClientWrapper.Instance.SendMessage(com);
                    }
                    break;
                case "SyncCommand":
                    break;
                default:
                    {
                        TCPClientWrapper.Instance.SendMessage(message);
                    }
                    break;
            }
        }


        void Instance_CloseApp(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Raises LogOffFromAccount with the given text when it has subscribers.
        /// </summary>
        private void RaiseLogOffFromAccount(string message)
        {
            if (this.LogOffFromAccount != null)
            {
                this.LogOffFromAccount(message);
            }

        }



        /// <summary>
        /// Asks Util whether the service is stopped and rethrows any exception unchanged to the
        /// timer or stop handler that called it.
        /// </summary>
        private bool IsServiceStopped()
        {
            try
            {
                return Util.IsServiceStopped();
            }
            catch (Exception e)
            {
                throw;
            }
        }


        private void ApplicationClose()
        {
        }

        /// <summary>
        /// Called by both timer handlers and the ServerStopped handler whenever the service is
        /// found stopped.
        /// </summary>
        public void EndBackupRestore()
        {
        }
    }


    /// <summary>
    /// Event data for BackupSetValueReceived, carrying the user and backup set name. It is built
    /// from RefreshBackupSet commands and from RemoteManageBkpSetCommand messages.
    /// </summary>
    public class RemoteManagBkpsetCommand : System.EventArgs
    {
        public string BackupSetName { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// Takes the user name first and the set name second, which is the reverse of the property
        /// order.
        /// </summary>
        public RemoteManagBkpsetCommand(string username, string backupSetName)
        {
            this.BackupSetName = backupSetName;
            this.UserName = username;
        }
    }
}
