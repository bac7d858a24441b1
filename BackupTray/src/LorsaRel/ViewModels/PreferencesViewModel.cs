/*
 * Backs the proxy preferences window. The constructor resolves resource names and locates the sync
 * configuration file, then sets the layout direction. It then loads the proxy type, server, port,
 * user name and encrypted password from the user profile INI and the password file. While the
 * window is open, user name and password setters persist at once, and most edits end in
 * SaveProxyDetailsForSync, which mirrors the values into the sync configuration.
 * HandleSettingsCommand applies the chosen radio option. OK validates server and port, then saves
 * through SaveCheckFoldersCommand, which also grows the AutoComp.ini suggestion lists that
 * ServerNameChangedCommand reads.
 */
using GarviNix.Utility;
using LorsaRel.ViewModels.Utility;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace LorsaRel.ViewModels
{
    public class PreferencesViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved in the constructor; AppPath + IBCOMMON + "\\" is the folder for every INI and
        /// password file access in this class.
        /// </summary>
        public string IBCOMMON { get; private set; }
        Dictionary<string, string> IniParams = new Dictionary<string, string>();
        public string IBWINIDRIVEINI { get; private set; }
        public string ELMERAIDRIVE { get; private set; }
        public string SCHDATAFILE { get; private set; }
        /// <summary>
        /// Static, so each new instance overwrites the value seen by every instance.
        /// </summary>
        public static string IBWINSERVERINI { get; private set; }
        string installType;
        List<string> UserList = new List<string>();
        private Mutex mutex;

        /// <summary>
        /// Raised with false by OKCommandExecute after the save has run.
        /// </summary>
        public event PreferenceseWindowOpenHandler PreferencesWindowCloseRecieved;
        /// <summary>
        /// Static, so subscribers hear every instance. It carries the plain password for the view
        /// to show, or an empty string to clear it.
        /// </summary>
        public static event PasswordChangedEventHandler PasswordChangedEvent;
        /// <summary>
        /// Raised by Cancel, and at the end of SaveCheckFoldersCommand once all values are written.
        /// </summary>
        public event CloseApp CloseAppEvent;


        /// <summary>
        /// Each command below is created on first read and then reused; the setter lets a caller
        /// replace it.
        /// </summary>
        RelayCommand handleSettings = null;
        public RelayCommand HandleSettings
        {
            get
            {
                if (handleSettings == null)
                {
                    handleSettings = new RelayCommand(this.HandleSettingsCommand);
                }
                return handleSettings;
            }
            set
            {
                handleSettings = value;
            }
        }

        RelayCommand saveCheckFolders = null;
        public RelayCommand SaveCheckFolders
        {
            get
            {
                if (saveCheckFolders == null)
                {
                    saveCheckFolders = new RelayCommand(this.SaveCheckFoldersCommand);
                }
                return saveCheckFolders;
            }
            set
            {
                saveCheckFolders = value;
            }
        }

        RelayCommand serverNameChanged = null;
        public RelayCommand ServerNameChanged
        {
            get
            {
                if (serverNameChanged == null)
                {
                    serverNameChanged = new RelayCommand(this.ServerNameChangedCommand);
                }
                return serverNameChanged;
            }
            set
            {
                serverNameChanged = value;
            }
        }

        /// <summary>
        /// Set once in the constructor from the stored CurrentLanguage.
        /// </summary>
        bool isFlowDirRightToLeft = false;
        public bool IsFlowDirRightToLeft
        {
            get
            {
                return isFlowDirRightToLeft;
            }
            set
            {
                this.isFlowDirRightToLeft = value;
                base.RaisePropertyChanged("IsFlowDirRightToLeft");
            }
        }

        RelayCommand portNumberChanged = null;
        public RelayCommand PortNumberChanged
        {
            get
            {
                if (portNumberChanged == null)
                {
                    portNumberChanged = new RelayCommand(this.PortNumberChangedCommandExecute);
                }
                return portNumberChanged;
            }
            set
            {
                portNumberChanged = value;
            }
        }


        /// <summary>
        /// obj is the port text from the view. Non-empty text hides the error. This method does not
        /// assign PortName; it syncs whatever PortName already holds. A null obj throws inside the
        /// try and is only traced.
        /// </summary>
        private void PortNumberChangedCommandExecute(object obj)
        {
            try
            {
                if (!string.IsNullOrEmpty(obj.ToString()))
                {
                    ErrorMessageDisplay = false;
                }

                SaveProxyDetailsForSync();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.PortNumberChangedCommandExecute" + ex.Message.ToString());
            }
        }

        RelayCommand autoListChanged = null;
        public RelayCommand AutoListChanged
        {
            get
            {
                if (autoListChanged == null)
                {
                    autoListChanged = new RelayCommand(this.AutoListChangedCommand);
                }
                return autoListChanged;
            }
            set
            {
                autoListChanged = value;
            }
        }
        RelayCommand closePopUp = null;
        public RelayCommand CancelCommand
        {
            get
            {
                if (closePopUp == null)
                {
                    closePopUp = new RelayCommand(this.ClosePopUpCommand);
                }
                return closePopUp;
            }
            set
            {
                closePopUp = value;
            }
        }
        /// <summary>
        /// Closes without saving anything; the values already written by setters and change
        /// commands stay written.
        /// </summary>
        private void ClosePopUpCommand(object obj)
        {
            try
            {
                CloseAppEvent?.Invoke();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.ClosePopUpCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// Built in the constructor with a CanExecute that returns true, so the button is never
        /// disabled.
        /// </summary>
        public RelayCommand OKCommand { get; private set; }

        /// <summary>
        /// Server is checked before port, so with both empty only the server message shows. Both
        /// checks are skipped when NoProxy is set. On success SaveCheckFoldersCommand raises
        /// CloseAppEvent first, then this method raises PreferencesWindowCloseRecieved.
        /// </summary>
        void OKCommandExecute(object obj)
        {
            try
            {
                if (string.IsNullOrEmpty(ServerName) && (!NoProxy))
                {
                    ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_ERR_PROXY_SERVER");
                    ErrorMessageDisplay = true;
                }
                else if (string.IsNullOrEmpty(PortName) && (!NoProxy))
                {
                    ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_ERR_PROXY_PORT");
                    ErrorMessageDisplay = true;
                }
                else
                {
                    this.ErrorMessageDisplay = false;
                    this.SaveCheckFoldersCommand(true);
                    this.PreferencesWindowCloseRecieved?.Invoke(false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.OKCommandExecute" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// The code here only ever sets this to false, through UpdateServerNameVisibility.
        /// </summary>
        private bool serverNameSuggestionVisible = false;
        public bool ServerNameSuggestionVisible
        {
            get
            {
                return serverNameSuggestionVisible;
            }
            set
            {
                if (serverNameSuggestionVisible != value)
                {
                    serverNameSuggestionVisible = value;
                    base.RaisePropertyChanged("ServerNameSuggestionVisible");
                }
            }
        }
        /// <summary>
        /// NoProxy, AutoDetect and Manual act as radio flags. Their setters do not clear each
        /// other, so loading sets just one of them.
        /// </summary>
        bool noProxy = false;
        public bool NoProxy
        {
            get
            {
                return noProxy;
            }
            set
            {
                this.noProxy = value;
                base.RaisePropertyChanged("NoProxy");
            }
        }
        bool autoDetect = false;
        public bool AutoDetect
        {
            get
            {
                return autoDetect;
            }
            set
            {
                autoDetect = value;
                base.RaisePropertyChanged("AutoDetect");
            }
        }

        bool manual = false;
        public bool Manual
        {
            get
            {
                return manual;
            }
            set
            {
                manual = value;
                base.RaisePropertyChanged("Manual");
            }
        }
        /// <summary>
        /// Turns on the server and port fields. Load, auto detect and manual set it; the no-proxy
        /// branch clears it.
        /// </summary>
        bool serverSettings = false;
        public bool ServerSettings
        {
            get
            {
                return serverSettings;
            }
            set
            {
                serverSettings = value;
                base.RaisePropertyChanged("ServerSettings");
            }
        }

        /// <summary>
        /// Copies the picked suggestion into ServerName and closes the popup. A null pick is
        /// ignored.
        /// </summary>
        private void AutoListChangedCommand(object obj)
        {
            if (obj == null)
                return;
            ServerName = obj.ToString();
            IsOpen = false;
        }

        public ObservableCollection<string> ServerNameAutoList
        {
            get
            {
                return serverNameAutoList;
            }
            set
            {
                serverNameAutoList = value;
            }
        }

        /// <summary>
        /// Rebuilds the suggestions from the comma-separated Server key in AutoComp.ini. It keeps
        /// entries that begin with the typed text, using a case-sensitive, culture-aware
        /// StartsWith. Example: stored "proxy1,proxy2,other" and typed "pro" give proxy1 and proxy2
        /// and open the popup. Empty text gives no suggestions.
        /// </summary>
        private void ServerNameChangedCommand(object obj)
        {
            try
            {
                // Cleared first so suggestions from the previous keystroke do not linger.
                serverNameAutoList.Clear();
                string comparer = obj.ToString();
                string proxyServerList = string.Empty;
                ObjUtil.ReadFromIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Server", ref proxyServerList);
                // RemoveEmptyEntries drops the blanks left by leading, trailing or doubled commas.
                var serverList = new List<string>(proxyServerList.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));
                if (!string.IsNullOrEmpty(obj.ToString()))
                {
                    ErrorMessageDisplay = false;
                }
                foreach (var server in serverList)
                {
                    if ((!string.IsNullOrEmpty(comparer)) && server.StartsWith(comparer))
                    {
                        ServerNameAutoList.Add(server);
                    }
                }
                if (ServerNameAutoList.Count > 0)
                {
                    IsOpen = true;
                }
                SaveProxyDetailsForSync();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.ServerNameChangedCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// obj is ignored. Each of server, port and user name is appended to its AutoComp.ini list
        /// only when the list lacks an exact, case-sensitive match. Example: Server "a,b" and
        /// ServerName "c" become "a,b,c". An empty list gives ",c", which Trim(',') turns into "c".
        /// An empty ServerName appends a lone comma that Trim removes, leaving the list as before.
        /// Server, user and port are also written to the user profile.
        /// </summary>
        private void SaveCheckFoldersCommand(object obj)
        {
            try
            {
                //Save user fill Server name into Settings file.
                string proxyServerList = string.Empty;
                ObjUtil.ReadFromIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Server", ref proxyServerList);
                var serverList = new List<string>(proxyServerList.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));
                if (!serverList.Contains(ServerName))
                {
                    proxyServerList = proxyServerList + "," + ServerName;
                    ObjUtil.WriteIntoIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Server", proxyServerList.Trim(','));
                }
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ServerName);
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ProxyUserName);
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", PortName);
                // The same list variable is reused for the port list and then the user name list.
                serverList.Clear();

                string portNumber = string.Empty;
                ObjUtil.ReadFromIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Port", ref portNumber);
                serverList = new List<string>(portNumber.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));
                if (!serverList.Contains(PortName))
                {
                    portNumber = portNumber + "," + PortName;
                    ObjUtil.WriteIntoIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Port", portNumber.Trim(','));
                }
                serverList.Clear();

                string userList = string.Empty;
                ObjUtil.ReadFromIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Username", ref userList);
                serverList = new List<string>(userList.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));
                if (!serverList.Contains(ProxyUserName))
                {
                    userList = userList + "," + ProxyUserName;
                    ObjUtil.WriteIntoIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Username", userList.Trim(','));
                }
                serverList.Clear();
                // Raised only after every write above has finished.
                CloseAppEvent();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.SaveCheckFoldersCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// ErrorMessage and ErrorMessageDisplay notify only on a real change.
        /// </summary>
        private string errorMessage = null;
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }
        private bool errorMessageDisplay = false;
        public bool ErrorMessageDisplay
        {
            get
            {
                return errorMessageDisplay;
            }
            set
            {
                if (errorMessageDisplay != value)
                {
                    errorMessageDisplay = value;
                    RaisePropertyChanged("ErrorMessageDisplay");
                }
            }
        }
        /// <summary>
        /// Every assignment notifies and rereads AutoComp.ini through UpdateServerNameVisibility,
        /// including assignments made while loading.
        /// </summary>
        string serverName = string.Empty;
        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
                this.RaisePropertyChanged("ServerName");
                UpdateServerNameVisibility();
            }
        }
        /// <summary>
        /// The equality check keeps a same-value assignment from rewriting the password file and
        /// sync configuration.
        /// </summary>
        string password = string.Empty;
        public string ProxyPassWord
        {
            get
            {
                return password;
            }
            set
            {
                if (password != value)
                {
                    password = value;
                    this.RaisePropertyChanged("ProxyPassWord");
                    PasswordChangedCommand();
                }
            }
        }
        /// <summary>
        /// Non-empty password: encrypt it, delete the old file, write the new one as Unicode. Empty
        /// password: only delete the file, so SetUsernamePassword finds nothing next time. Both
        /// paths then sync.
        /// </summary>
        private void PasswordChangedCommand()
        {
            try
            {
                if (ProxyPassWord != "")
                {
                    string encrypedPwd = ProxyPassWord;
                    encrypedPwd = Util.EncryptPwd(encrypedPwd);
                    Util.Delete(false, AppPath + IBCOMMON + "\\ibpwtemptxt");
                    ObjUtil.WriteFile(AppPath + IBCOMMON + "\\", "ibpwtemptxt", encrypedPwd, Encoding.Unicode, false);
                }
                else
                {
                    Util.Delete(false, AppPath + IBCOMMON + "\\ibpwtemptxt");
                }
                SaveProxyDetailsForSync();
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.PasswordChangedCommand: " + e.Message);
            }
        }

        /// <summary>
        /// ProxyType is compared case-insensitively: "auto" sets AutoDetect, "manual" sets Manual,
        /// and anything else or a missing value sets NoProxy. These match the "Auto", "Manual" and
        /// "No Proxy" values written by HandleSettingsCommand. Example: "No Proxy" sets NoProxy,
        /// and the else branch below then blanks the server and port even if they are stored.
        /// </summary>
        private void LoadProxyDetails()
        {
            string proxyType = string.Empty;
            string proxyServer = string.Empty;

            try
            {
                //Read Proxy Type
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
                if (proxyType != "")
                {
                    if (proxyType.ToLowerInvariant() == "auto")
                        AutoDetect = true;
                    else if (proxyType.ToLowerInvariant() == "manual")
                        Manual = true;
                    else
                        NoProxy = true;
                }
                else
                    NoProxy = true;

                //Read Server Name
                proxyServer = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref proxyServer);
                ServerName = proxyServer;

                //Read Port Number
                string portNumber = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref portNumber);
                PortName = portNumber;

                //Enable/Disable Server Settings
                if (ServerName != "")
                    ServerSettings = true;

                // The ServerName != "" check above can already enable the server fields, even in
                // no-proxy mode.
                proxyServer = string.Empty;

                if (AutoDetect)
                {
                    AutoDetect = true;
                    // The flag starts false, so this changes nothing during load.
                    // SetUsernamePassword runs afterwards and can still turn it on.
                    ProxyCredentialsRequired = false;
                    ServerSettings = true;
                }
                else if (Manual)
                {
                    Manual = true;
                    ServerSettings = true;
                }
                else
                {
                    // Clearing these only changes memory and the view; the profile keeps its
                    // stored server and port.
                    ServerName = string.Empty;
                    PortName = string.Empty;
                }

                //SetUsernamePassword
                SetUsernamePassword();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.LoadProxyDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Assigning ProxyUserName runs its setter, so the value read here is written straight back
        /// to the profile and the sync file. A non-empty user name or a non-empty password file
        /// turns credentials on. The decrypted password goes through ProxyPassWord, which
        /// re-encrypts and rewrites the file, and is then raised so the view's password box can
        /// show it.
        /// </summary>
        public void SetUsernamePassword()
        {
            try
            {
                //Read Username
                string str = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref str);
                ProxyUserName = str;
                if (!string.IsNullOrEmpty(ProxyUserName))
                {
                    ProxyCredentialsRequired = true;
                }

                //Read Password
                str = string.Empty;
                ObjUtil.Read_File(AppPath + IBCOMMON + "\\", "ibpwtemptxt", ref str);
                if (str != "")
                {
                    ProxyCredentialsRequired = true;
                    ProxyPassWord = Util.DecryptPwd(str);
                    PasswordChangedEvent?.Invoke(ProxyPassWord);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.SetUsernamePassword: " + ex.Message);
            }
        }

        /// <summary>
        /// obj is either a localized radio label or an internal key. The dictionary maps labels to
        /// keys; any other text passes through and is lowercased. If two localized labels are
        /// equal, Add throws and the whole call is only traced. Each branch acts only when its flag
        /// is already set; otherwise nothing happens.
        /// </summary>
        private void HandleSettingsCommand(object obj)
        {
            try
            {
                Dictionary<string, string> spinnervalues = new Dictionary<string, string>();
                spinnervalues.Add(LocalizationUtility.GetLocalizationString("PROXY_RADIO_BTN_NO_PROXY"), "no proxy");
                spinnervalues.Add(LocalizationUtility.GetLocalizationString("PROXY_RADIO_BTN_MANUAL"), "manual");
                spinnervalues.Add(LocalizationUtility.GetLocalizationString("PROXY_RADIO_BTN_AUTO_DETECT"), "auto detect");
                var value = obj.ToString();
                if (spinnervalues.TryGetValue(value, out var val))
                {
                    value = val;
                }
                switch (value.ToLower())
                {
                    case "no proxy":
                        if (NoProxy)
                        {
                            // Clearing ProxyUserName writes an empty user to the profile. Turning
                            // credentials off also raises a password clear when they were on; the
                            // event below clears it for the view in every case.
                            ErrorMessageDisplay = false;
                            ProxyUserName = string.Empty;
                            ServerName = string.Empty;
                            PortName = string.Empty;
                            ProxyCredentialsRequired = false;
                            ServerSettings = false;
                            ProxyPassWord = string.Empty;
                            PasswordChangedEvent?.Invoke(string.Empty);
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "No Proxy");
                            SaveProxyDetailsForSync();
                            NoProxy = true;
                        }
                        break;

                    case "auto detect":
                        // If the lookup fills server and port, they are used and "Auto" is stored.
                        // If it fails, a message shows and the mode falls back to Manual.
                        // AutoDetect stays true in that fallback, but SaveProxyDetails checks
                        // Manual first, so the sync file still gets proxymanual.
                        if (autoDetect)
                        {
                            string id_server = "";
                            string id_port = "";
                            if (ClsCommon.GetProxyFromIE(ref id_server, ref id_port))
                            {
                                ServerName = id_server;
                                PortName = id_port;
                                ProxyCredentialsRequired = false;
                                ServerSettings = true;
                                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "Auto");
                            }
                            else
                            {
                                MessageBoxServices.BriveDorMessageBoxForm.Show(TextMessages.ShowMessage(5), MessageBoxServices.PopupType.INFORMATION, MessageBoxServices.WindowType.VIEWLOGTIP, false);
                                Manual = true;
                                ServerSettings = true;
                                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "Manual");
                            }
                            ErrorMessageDisplay = false;
                            SaveProxyDetailsForSync();
                        }
                        break;
                    // Only the stored type changes here; the server and port the user types are
                    // saved through the change commands and OK.
                    case "manual":
                        if (Manual)
                        {
                            ErrorMessageDisplay = false;
                            Manual = true;
                            ServerSettings = true;
                            SaveProxyDetailsForSync();
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "Manual");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.HandleSettingsCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// Extra catch layer, so a failure while syncing never escapes a setter or command.
        /// </summary>
        private void SaveProxyDetailsForSync()
        {
            try
            {
                SaveProxyDetails();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferenceViewModel.SaveProxyDetailsForSync : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// An empty server, user, port or password skips its write, so the sync file keeps whatever
        /// it held before for that key. The type is always written, with priority Manual, then
        /// AutoDetect, then noproxy. The password is stored as held in memory, not in the encrypted
        /// form used by the password file.
        /// </summary>
        private void SaveProxyDetails()
        {
            try
            {
                if (!string.IsNullOrEmpty(ServerName))
                {
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, Sync.ConfigurationKey.ProxyName, this.ServerName);
                }

                if (!string.IsNullOrEmpty(ProxyUserName))
                {
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, Sync.ConfigurationKey.ProxyUser, ProxyUserName);
                }

                if (!string.IsNullOrEmpty(PortName))
                {
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, Sync.ConfigurationKey.ProxyPort, this.PortName);
                }

                Sync.ConfigurationValue proxyType = this.Manual == true ? Sync.ConfigurationValue.proxymanual : (this.AutoDetect == true ? Sync.ConfigurationValue.proxyautodetect : Sync.ConfigurationValue.noproxy);
                Sync.UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, Sync.ConfigurationKey.ProxyType, proxyType.ToString());

                if (!string.IsNullOrEmpty(ProxyPassWord))
                {
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, Sync.ConfigurationKey.IBDecPwd, ProxyPassWord);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.SaveProxyDetails : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Unlike ProxyUserName, this setter does not persist; port changes are saved by
        /// PortNumberChanged and by OK.
        /// </summary>
        string portName = string.Empty;
        public string PortName
        {
            get
            {
                return this.portName;
            }
            set
            {
                this.portName = value;
                this.RaisePropertyChanged("PortName");
            }
        }

        /// <summary>
        /// Every assignment, even an unchanged one, writes the profile and syncs.
        /// </summary>
        string proxyUserName = string.Empty;
        public string ProxyUserName
        {
            get
            {
                return this.proxyUserName;
            }
            set
            {
                this.proxyUserName = value;
                this.RaisePropertyChanged("ProxyUserName");
                UpdateUserNameToFile();
            }
        }

        private void UpdateUserNameToFile()
        {
            try
            {
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ProxyUserName);
                SaveProxyDetailsForSync();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.UpdateUserNameToFile : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Turning it off clears ProxyUserName, which persists, and asks the view to clear its
        /// password box. ProxyPassWord itself and the password file are left unchanged here.
        /// </summary>
        private bool proxyCredentialsRequired = false;
        public bool ProxyCredentialsRequired
        {
            get
            {
                return this.proxyCredentialsRequired;
            }
            set
            {
                if (proxyCredentialsRequired != value)
                {
                    this.proxyCredentialsRequired = value;
                    if (!this.proxyCredentialsRequired)
                    {
                        this.ProxyUserName = string.Empty;
                        PasswordChangedEvent?.Invoke(string.Empty);
                    }
                    this.RaisePropertyChanged("ProxyCredentialsRequired");
                }
            }
        }

        /// <summary>
        /// Open state of the server-name suggestion popup.
        /// </summary>
        private bool isOpen = false;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }

        /// <summary>
        /// Full path of the sync configuration, set in the constructor before any setter can call
        /// SaveProxyDetails.
        /// </summary>
        private string strSyncConfigFile = string.Empty;
        private TrayViewModel trayViewModel = null;
        private ObservableCollection<string> serverNameAutoList = new ObservableCollection<string>();

        /// <summary>
        /// This method only ever hides suggestions. It hides them when NoProxy is set, or when
        /// AutoComp.ini holds at most one server. Example: a stored "proxy1" alone hides them,
        /// since there is nothing else to suggest.
        /// </summary>
        private void UpdateServerNameVisibility()
        {
            try
            {
                string proxyServerList = string.Empty;
                if (NoProxy)
                {
                    ServerNameSuggestionVisible = false;
                }
                ObjUtil.ReadFromIni(AppPath + IBCOMMON + "\\", "AutoComp.ini", "ProxySettings", "Server", ref proxyServerList);
                var serverList = new List<string>(proxyServerList.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));

                if (serverList.Count <= 1)
                {
                    ServerNameSuggestionVisible = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in PreferencesViewModel.SaveProxyDetails : " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Resource names come first because every path below uses them. The UserName value under
        /// the ELMERAIDRIVE section gives the location passed to the sync path engine.
        /// LoadProxyDetails runs last because its setters already write to strSyncConfigFile.
        /// </summary>
        public PreferencesViewModel()
        {
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            SCHDATAFILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            string installedLocation = string.Empty;
            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref installedLocation);
            strSyncConfigFile = Sync.PathEngine.GetSyncConfigFullFilePath(installedLocation);
            OKCommand = new RelayCommand(
               (o) =>
               {
                   OKCommandExecute(o); ;
               },
               (o) =>
               {
                   return true;
               });
            Flow_DirectionChanged();
            IsOpen = false;
            LoadProxyDetails();
        }
        /// <summary>
        /// The match is exact and case-sensitive; only these two culture names switch the layout to
        /// right-to-left.
        /// </summary>
        private void Flow_DirectionChanged()
        {
            try
            {
                string CurrentLang = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref CurrentLang);
                IsFlowDirRightToLeft = CurrentLang == "ar-SA" || CurrentLang == "he-IL";
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in FileFolderSelectionViewModel.Flow_DirectionChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Delegate types for the three events declared at the top of the class.
        /// </summary>
        public delegate void CloseApp();
        public delegate void PasswordChangedEventHandler(string password);
        public delegate void PreferenceseWindowOpenHandler(bool status);
    }
}
