/*
 * Completes a successful sign-in. It records the user, rebinds the registration and logout events,
 * writes encoded credentials, reads per-user INI settings and sends startup TCP commands. It then
 * migrates and normalizes the exclude lists and starts background work for network drives and the
 * whitelist check. ContinueSuccessfulLogin drives the whole sequence and returns false on failure;
 * if credential encoding fails it calls SetLoginFail itself, which clears the stored user and
 * writes Loggedin=0. GetExcludePathsForBackwardCompatability and InitializeExcludeItems, called in
 * that order, can both set isReenumerationRequired, which ContinueSuccessfulLogin then consumes by
 * sending a restart-backup message and clearing the flag. The adopt-PC window and the upgrade
 * dialog are shown under the shared AdoptUpgradeWinLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace BriveDor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using Client.Utility;
    using GarviNix.TCP;
    using global::BriveDor.ViewModels.LoginProcess;
    using global::BriveDor.ViewModels.ViewModelServices;
    using global::BriveDor.ViewModels.Utility;
    using GarviNix.Utility;
    using IDUserControlLib.ViewModels.Utility;
    using global::BriveDor.ViewModels.LoginProcess.AdoptPC;
    using global::BriveDor.ViewModels.EVSOperations;
    using global::BriveDor.ViewModels.BaseViewModels;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading.Tasks;
    public partial class ShellViewModel : BaseViewModel
    {
        #region Public methods
        /// <summary>
        /// ContinueSuccessfulLogin : Call when login is succeseful 
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="passWord">The pass word.</param>
        private bool ContinueSuccessfulLogin(string userName, string passWord)
        {
            // The whole sequence runs in one try, so an exception in any step is logged and yields
            // false. Properties already assigned before that step keep their new values.
            try
            {
                this.objUtil.Write_UITrace("Login Successful for : " + userName);
                this.LoggedInUser = this.UserName = userName;
                // Takes the first character and uppercases it, so "user1" gives "U". An empty
                // userName makes Substring throw, which the catch turns into a false return.
                this.LoggedInUser1stLetter = this.LoggedInUser.Substring(0, 1).ToUpper();
                this.PassWord = passWord;
                this.IsUserChanged = true;
                this.IsDisconnected = false;
                this.ErrorMessage = string.Empty;
                this.ErrorMessageforCancel = string.Empty;
                this.IsMultipleUserAccount = false;
                // Clear and the null assignment run through Dispatcher.Invoke, which blocks until
                // the application's UI thread has executed them. The collection is therefore
                // changed on the dispatcher thread even when this method runs elsewhere.
                if (this.MultiUserAccountList != null && this.MultiUserAccountList.Any())
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.MultiUserAccountList.Clear();
                        this.MultiUserAccountList = null;
                    });
                }
                this.SelectedUser = string.Empty;
                // Both visibility checks read per-user INI data keyed by UserName, so they must
                // come after UserName is assigned above.
                this.CheckForC2CVisibility();
                this.CheckForCloneComputerVisibility();
                // Each handler is removed before it is added, because a repeated login would
                // otherwise attach it twice and run it twice per event. Removing a handler that is
                // not attached does nothing.
                BriveDor.ViewModels.LoginProcess.DeviceRegistration.LaunchAdoptPCWindow -= RaiseLaunchAdoptPCWindow;
                BriveDor.ViewModels.LoginProcess.DeviceRegistration.LaunchAdoptPCWindow += RaiseLaunchAdoptPCWindow;
                BriveDor.ViewModels.LoginProcess.DeviceRegistration.ShowPvtKeyView -= ShowPvtKeyView;
                BriveDor.ViewModels.LoginProcess.DeviceRegistration.ShowPvtKeyView += ShowPvtKeyView;
                BriveDor.ViewModels.LoginProcess.Logout.ShowPvtKeyView -= OnLogoutShowPvtKeyView;
                BriveDor.ViewModels.LoginProcess.Logout.ShowPvtKeyView += OnLogoutShowPvtKeyView;
                // WriteEnodedUsername, started below, encodes CurrentUserData.Username rather than
                // its argument, so these assignments must happen before that task starts.
                CurrentUserData.Username = this.UserName;
                CurrentUserData.Password = this.PassWord;
                // If credential encoding fails or throws, the login stops here. It logs, shows
                // "Login Failed", resets state through SetLoginFail and returns false before any
                // INI or TCP work.
                if (!this.WriteEncodedCredentials())
                {
                    this.objUtil.Write_UITrace("ContinueSuccessfulLogin: WriteEnodedUsername failed for " + userName);
                    this.HideAllErrorMessages();
                    this.ErrorMessage = "Login Failed";
                    this.ErrorMessageVisible = true;
                    this.SetLoginFail();
                    return false;
                }
                //Start independent work parallel
                var EVSEncodeTask = Task.Run(() =>
                {
                    // Runs on a thread-pool task. Its Task<bool> is kept in EVSEncodeTask and this
                    // method goes on without waiting for the result.
                    return WriteEnodedUsername(userName);
                });
                // The third-party sign-in's first-login steps (the password sign-in, Login, took its own).
                LoginBaseObject?.CommonThreadStart(ReadWriteLoginDetails);
                this.UpdateRememberMeStatus();

                // Dedup is enabled only when the value read is exactly "1". Any other value,
                // including the initial "0", disables it before UpdateUsersInfo runs.
                string dedup = "0";
                objUtil.ReadUserProfile(GarviNix.Utility.Util.GetLocalPath() + "IBCOMMON" + "\\" + CurrentUserData.Username + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "IsDedupServer", ref dedup);
                if (dedup == "1")
                {
                    GarviNix.Utility.UtilDedup.Instance.IsDedupServer = true;
                }
                else
                {
                    GarviNix.Utility.UtilDedup.Instance.IsDedupServer = false;
                }
                GarviNix.Utility.UtilDedup.Instance.UpdateUsersInfo();

                // Save Login status
                this.objUtil.WriteUserProfile(CurrentUserData.AppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "Loggedin", "1");
                // Remote Logout 
                string isRemotelogout = string.Empty;
                this.objUtil.ReadUserProfile(AppPath + (this.IBCOMMON + "\\") + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "RemoteLogout", ref isRemotelogout);
                // Both branches send TCP_GUI_ITEM_DISABLE_ALL and differ only in payload. On a
                // remote logout the flag is first cleared, so the attribute payload is sent once
                // per flagged login.
                if (isRemotelogout == "1")
                {
                    // reset the remote logout status to prevent multiple calls
                    this.objUtil.WriteUserProfile(AppPath + (this.IBCOMMON + "\\") + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "RemoteLogout", string.Empty);
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.TCP_GUI_ITEM_DISABLE_ALL, "<item disable=\"0\" block=\"0\"/>"));
                }
                else
                {
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.TCP_GUI_ITEM_DISABLE_ALL, string.Empty));
                }
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.TCP_GUI_GET_NETWORKPATH_FOR_DISPLAY, string.Empty));
                // LoadOpenCloseNetworkDriveDeatils is async void, so it returns at its first
                // incomplete await. LoadMapDriveDetails can therefore start before every network
                // drive has been checked.
                Task.Run(() =>
                {
                            LoadOpenCloseNetworkDriveDeatils();
                            IDUserControlLib.ViewModels.Utility.CheckMapDrive.LoadMapDriveDetails(objUtil);                    
                });

                // Legacy migration must run first because it can rewrite the exclude JSON.
                // InitializeExcludeItems then adds defaults to that JSON, and either step can set
                // isReenumerationRequired.
                this.GetExcludePathsForBackwardCompatability();
                this.InitializeExcludeItems();
                // When the exclude lists changed, the lists are refreshed and a backup restart is
                // requested, then the flag is cleared so the next login does not repeat it unless
                // set again.
                if (this.isReenumerationRequired)
                {
                    GarviNix.MFTEnumeration.ExcludedItems.Instance.RefreshExcludedItemsLists();
                    this.objUtil.Write_Trace("Exclude items changed.Reenumerating from shellviewmodel");
                    // For username "user1" the payload is <item username="user1"
                    // optype="backup"/>.
                    string backupRestoreData = string.Format("<item username=\"{0}\" optype=\"{1}\"/>", CurrentUserData.Username, "backup");
                    // Builds the backup set name from the Windows account name, e.g. "winuser"
                    // gives "Default BackupSet_winuser".
                    string backupSetName = "Default BackupSet_" + Environment.UserName;
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RestartBackupMessage(false, CurrentUserData.Username, Environment.UserName, backupSetName, backupRestoreData));
                    this.isReenumerationRequired = false;
                }

                this.readWriteLoginDetails.WriteLoggedInUser(this.LoggedInUser);

                GlobalOperation operation = new GlobalOperation();
                // Resets the flag before the background whitelist check starts, so no value from
                // an earlier session remains while IsWhiteListDevice runs.
                GarviNix.Utility.Util.IS_WHITELISTED = false;
                Task.Run(() =>
                {
                    // The credentials are read from CurrentUserData when the task runs, not when
                    // it is queued.
                    RestoreViewModelService.Instance.RestoreVM.IsWhiteListDevice(operation.sEXEPath, operation.sAppPath, ViewModels.Utility.CurrentUserData.Username, ViewModels.Utility.CurrentUserData.Password);
                });
                return true;
            }

            catch (Exception ex)
            {
                // Only the exception message is logged; the method falls through to return false.
                this.objUtil.Write_UITrace("Error in ShellViewModel.ContinueSuccessfulLogin: " + ex.Message.ToString());
            }
            // An exception in any step above fails the login, so the caller calls SetLoginFail.
            return false;
        }


        /// <summary>
        /// Walks every drive and handles network drives one after another. It passes the
        /// two-character drive letter, e.g. "Z:\" becomes "Z:", to the UNC lookup and skips drives
        /// with no UNC path. Any exception ends the scan without logging.
        /// </summary>
        private async void LoadOpenCloseNetworkDriveDeatils()
        {
            GarviNix.Utility.MapDetails mapdet = new GarviNix.Utility.MapDetails();
            GarviNix.Utility.UNC.UncUtil objUncutil = new GarviNix.Utility.UNC.UncUtil(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
               DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (DriveInfo d in allDrives)
                {
                    if (d.DriveType == DriveType.Network)
                    {
                        
                        if (string.IsNullOrEmpty(objUncutil.GetUNCPath(d.Name.Substring(0, 2))))
                        {
                            objUtil.Write_Trace("Unable to get the UNC path for  " + d.Name.Substring(0, 2));
                            continue;
                        }
                        // For mapdrive
                        await IDUserControlLib.ViewModels.Utility.CheckMapDrive.IsOpenNetworkMapDrive(d.Name.Substring(0, 2), objUtil, "");
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the clone-backup option only when the user's server profile value CloneBackup is
        /// exactly "1". An exception is logged and leaves the visibility unchanged.
        /// </summary>
        private void CheckForCloneComputerVisibility()
        {
            try
            {
                string isCloneBackup = "";
                this.ObjUtil.ReadUserServerProfile(CurrentUserData.Username, "CloneBackup", ref isCloneBackup);
                if (isCloneBackup == "1")
                {
                    this.IsCloneBackupVisible = true;
                }
                else
                {
                    this.IsCloneBackupVisible = false;
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.CheckForCloneComputerVisibility: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hides the C2C and upgrade controls for partner-plan accounts and sub-accounts, and shows
        /// both otherwise. Both values come from the per-user server INI under sAppPath and
        /// UserName.
        /// </summary>
        private void CheckForC2CVisibility()
        {
            try
            {
                string strPlan = string.Empty;
                bool isPartnerPlan = false;
                bool isSubUser = false;
                string sisSubUser = string.Empty;
                this.ObjUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\" + this.UserName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "SUBACC", ref sisSubUser);
                this.ObjUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\" + this.UserName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "PLAN", ref strPlan);

                // The comparison trims and lowercases the plan, so " Partner " counts as a partner
                // plan while "partner2" does not.
                if (strPlan.Trim().ToLowerInvariant().Equals("PARTNER".ToLowerInvariant()))
                    isPartnerPlan = true;
                // SUBACC must read "true" in any letter case once trimmed; "1" or "yes" do not
                // mark a sub-account.
                if (sisSubUser.Trim().ToLowerInvariant().Equals("true"))
                    isSubUser = true;
                this.IsC2CVisible = false;
                this.IsUpgradeButtonVisible = false;
                if (isPartnerPlan || isSubUser)
                {
                    this.IsC2CVisible = false;
                    this.IsUpgradeButtonVisible = false;
                }
                else
                {
                    this.IsC2CVisible = true;
                    this.IsUpgradeButtonVisible = true;
                }
                // Records only the partner-plan result; a sub-account that is not on the partner
                // plan leaves this false.
                ViewModelService.Instance.IsMicrocentreAccount = isPartnerPlan;
            }

            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.CheckForC2CVisibility: " + ex.Message.ToString());
            }
        }

        private void Instance_OnlineOrLocalStatusReceived(bool val)
        {
            if (val)
            {
                {
                    SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
                }
            }
            else
            {
                SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
            }
        }

        /// <summary>
        /// Ensures the exclude JSON holds default, propagated and user sets. When the default set
        /// is missing or empty, GetDefaultExcludeItems supplies it: the non-editable defaults go
        /// under the default key, the editable defaults are merged into the user items, and
        /// re-enumeration is flagged. The result is always written back to the same file.
        /// </summary>
        private void InitializeExcludeItems()
        {
            try
            {
                HashSet<string> defaultItems = new HashSet<string>();
                HashSet<string> defaultEditableItems = new HashSet<string>();
                HashSet<string> userItems = new HashSet<string>();
                HashSet<string> propagatedItems = new HashSet<string>();
                string jsonFile = GarviNix.Utility.Util.GetAppDataPath() + "\\" + this.IBCOMMON + "\\" + ClientConstants.EXCLUDEJSONFILE;
                if (File.Exists(jsonFile))
                {
                    string json = File.ReadAllText(jsonFile, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(json))
                    {
                        // A null result from deserialization takes none of the keys, so the
                        // default-filling step below runs.
                        Dictionary<string, HashSet<string>> dict = JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(json);
                        if (dict != null && dict.ContainsKey(ClientConstants.DEFAULTEXCLUDEITEMSKEY))
                        {
                            defaultEditableItems = dict[ClientConstants.DEFAULTEXCLUDEITEMSKEY];
                        }
                        if (dict != null && dict.ContainsKey(ClientConstants.USEREXCLUDEITEMSKEY))
                        {
                            userItems = dict[ClientConstants.USEREXCLUDEITEMSKEY];
                        }
                        if (dict != null && dict.ContainsKey(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY))
                        {
                            propagatedItems = dict[ClientConstants.PROPAGATEDEXCLUDEITEMSKEY];
                        }
                        // For example, a file holding only the user key still gets the defaults,
                        // while its existing user entries are kept and the editable defaults are
                        // added to them.
                        if (defaultEditableItems.Count() < 1)
                        {
                            Dictionary<string, HashSet<string>> defaultItemsDict = this.objUtil.GetDefaultExcludeItems();
                            defaultEditableItems = defaultItemsDict[ClientConstants.NONEDITABLEDEFAULTEXCLUDEITEMSKEY];
                            this.isReenumerationRequired = true;
                            userItems.UnionWith(defaultItemsDict[ClientConstants.EDITABLEDEFAULTEXCLUDEITEMSKEY]);
                        }

                        // If the file exists but its text is empty, this block is skipped and no
                        // defaults are filled. The rewrite below then stores only the empty
                        // propagated and user sets.
                        if (defaultEditableItems.Count() > 0)
                        {
                            defaultItems = defaultEditableItems;
                        }
                    }
                }
                else
                {
                    Dictionary<string, HashSet<string>> defaultItemsDict = this.objUtil.GetDefaultExcludeItems();
                    defaultEditableItems = defaultItemsDict[ClientConstants.NONEDITABLEDEFAULTEXCLUDEITEMSKEY];
                    defaultItems = defaultEditableItems;
                    this.isReenumerationRequired = true;
                    userItems.UnionWith(defaultItemsDict[ClientConstants.EDITABLEDEFAULTEXCLUDEITEMSKEY]);
                }

                Dictionary<string, HashSet<string>> settings = new Dictionary<string, HashSet<string>>();
                // The default key is written only when the set has items; the propagated and user
                // keys are always written, possibly empty.
                if (defaultItems != null && defaultItems.Count() > 0)
                {
                    settings.Add(ClientConstants.DEFAULTEXCLUDEITEMSKEY, defaultItems);
                }
                settings.Add(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY, propagatedItems);
                settings.Add(ClientConstants.USEREXCLUDEITEMSKEY, userItems);

                string json2Write = JsonConvert.SerializeObject(settings);
                // Overwrites the file, so key order and content follow settings as built here.
                SecureFile.WriteAllText(jsonFile, json2Write.ToString());
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.RefreshExcludeFile: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Migrates up to four legacy exclude text files into the exclude JSON. Each file found is
        /// read, adjusted by type and renamed with an "_Old" suffix. When at least one file was
        /// found, the JSON is rebuilt: paths found in the non-editable defaults go under the
        /// default key and all others under the user key. Re-enumeration is then flagged.
        /// </summary>
        private void GetExcludePathsForBackwardCompatability()
        {
            try
            {
                List<string> paths = new List<string>();
                List<string> filenames = new List<string>();
                filenames.Add("ExcludeOption.txt");
                filenames.Add("ExcludeFileFullpath.txt");
                filenames.Add("ExcludeWldFld.txt");
                filenames.Add("ExcludeWldFile.txt");
                bool changesMade = false;
                foreach (string filename in filenames)
                {
                    if (File.Exists(AppPath + "\\IBCOMMON\\" + filename))
                    {
                        this.objUtil.Write_Trace("Exclude Backward Compatability : Copying " + filename);
                        changesMade = true;
                        List<string> fileExcludePaths = this.objUtil.FetchOldExcludedPaths(filename);
                        if (filename == "ExcludeOption.txt")
                        {
                            for (int i = 0;i < fileExcludePaths.Count;i++)
                            {
                                // Folder entries get a trailing backslash, e.g. "C:\Temp" becomes
                                // "C:\Temp\".
                                fileExcludePaths[i] = fileExcludePaths[i]+"\\";
                            }
                        }
                        if (filename == "ExcludeWldFld.txt")
                        {
                            for (int i = 0; i < fileExcludePaths.Count; i++)
                            {
                                // Entries without "*" or ":" are wrapped in backslashes, e.g.
                                // "cache" becomes "\cache\". "C:\data" and "*.tmp" stay unchanged.
                                fileExcludePaths[i] = fileExcludePaths[i].Contains("*")||fileExcludePaths[i].Contains(":") ? fileExcludePaths[i] : "\\"+fileExcludePaths[i]+"\\";
                            }
                        }
                        paths.AddRange(fileExcludePaths);
                        string destFile = AppPath + "\\IBCOMMON\\" + filename + "_Old";
                        if (File.Exists(destFile))
                        {
                            // An older "_Old" copy is deleted first because File.Move throws when
                            // the destination already exists.
                            SecureFile.Delete(destFile);
                        }
                        System.IO.File.Move(AppPath + "\\IBCOMMON\\" + filename, destFile);
                    }                    
                }
                // When no legacy file is found, the JSON and the re-enumeration flag are left
                // untouched.
                if (!changesMade) return;
                string jsonFile = AppPath + "\\IBCOMMON\\" + ClientConstants.EXCLUDEJSONFILE;
                GarviNix.Utility.Util.Delete(false, jsonFile);
                Dictionary<string, HashSet<string>> settings = new Dictionary<string, HashSet<string>>();
                HashSet<string> defaultItems = this.ObjUtil.GetDefaultExcludeItems()[ClientConstants.NONEDITABLEDEFAULTEXCLUDEITEMSKEY];
                // The set drops duplicates that appear in more than one legacy file.
                HashSet<string> allItems = new HashSet<string>(paths.Select(x => x));
                // Intersect and Except use the default string comparison, which is case-sensitive,
                // so "C:\Temp\" and "c:\temp\" are treated as different paths.
                IEnumerable<string> intersection = allItems.Intersect(defaultItems.Select(x => x));
                IEnumerable<string> difference = allItems.Except(intersection);

                if (intersection != null)
                {
                    settings.Add(ClientConstants.DEFAULTEXCLUDEITEMSKEY, new HashSet<string>(intersection));
                }
                if (difference != null)
                {
                    settings.Add(ClientConstants.USEREXCLUDEITEMSKEY, new HashSet<string>(difference));
                }
                // The propagated set always starts empty after a migration.
                settings.Add(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY, new HashSet<string>());

                string json2Write = JsonConvert.SerializeObject(settings);
                SecureFile.WriteAllText(jsonFile, json2Write.ToString());
                this.isReenumerationRequired = true;
                this.objUtil.Write_Trace(string.Format("Exclude Backward Compatability : isReenumerationRequired {0}", this.isReenumerationRequired));
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace(this.objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// To get OS Version
        /// </summary>
        /// <param name="verInfo">1-Platform(ID),2-Major,3-Minor</param>
        /// <returns>corresponding version info</returns>
        public long GetVersion(int verInfo)
        {
            // verInfo 1 returns the platform enum as a number, 2 the major version and 3 the minor
            // version; any other value returns 0. For OS version 6.2, passing 2 gives 6 and
            // passing 3 gives 2.
            try
            {
                long Version = 0;
                OperatingSystem OS = Environment.OSVersion;
                System.Version ver = OS.Version;
                if (verInfo == 1)
                    Version = (int)OS.Platform;
                else if (verInfo == 2)
                    Version = ver.Major;
                else if (verInfo == 3)
                    Version = ver.Minor;
                return Version;
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.GetVersion: " + ex.Message.ToString());
                return 0;
            }
        }

        private void OnLogoutShowPvtKeyView(object sender, EventArgs e)
        {
            // Routes the logout event to the same handler used for device registration and the
            // adopt window.
            ShowPvtKeyView();
        }

        private void ShowPvtKeyView()
        {
            // Clears the success flag before starting the private-key prompt, so the login counts
            // as incomplete until the key is supplied.
            this.IsLoginSuccessful = false;
            this.LoginProcess_PrivateKeyRequired();
        }

        private void AdoptWindowObj_WindowClosed(Window window)
        {
            // Drops the reference once the window closes; RaiseLaunchAdoptPCWindow creates a new
            // view model each time.
            this.AdoptWindowObj = null;
        }

        private void UpdateRememberMeStatus()
        {
            // Stores "1" when remember-me is checked and "0" otherwise.
            string value = this.IsRememberMeChecked ? "1" : "0";
            this.ReadWriteLoginDetails.WriteRememberMeStatus(value);
        }

        /// <summary>
        /// To encode user credentials
        /// </summary>
        /// <returns></returns>
        private bool WriteEncodedCredentials()
        {
            try
            {
                EncodeCredentials objWriteCredentials = new EncodeCredentials();
                // An exception from the encoder is caught below and becomes false, which
                // ContinueSuccessfulLogin treats as a failed login.
                return objWriteCredentials.EVSEncode();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.WriteEncodedCredentials" + ex.Message);
                return false;
            }
        }

        private bool WriteEnodedUsername(string username)
        {
            try
            {
                // An existing idwtemp file in the user's folder means no encoding is done and true
                // is returned. The argument only builds this path; the encoder itself uses
                // CurrentUserData.Username.
                if (!System.IO.File.Exists(this.AppPath + this.IBCOMMON + "\\" + username + "\\idwtemp"))
                {
                    return (new GarviNix.Utility.EVSEncode(ViewModels.Utility.CurrentUserData.Username, "stringencodeUname", this.objUtil, ViewModels.Utility.CurrentUserData.APPID, ViewModels.Utility.CurrentUserData.IsRsyncUser).cont_EVSEncode());
                }
                return true;
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_Trace("Error in WriteEncodedUsername : " + ex);
                return false;
            }
        }


        /// <summary>
        /// To Set login fail status
        /// </summary>
        private void SetLoginFail()
        {
            // Clears the user in both the view model and CurrentUserData, marks the global login
            // status false and writes Loggedin=0, reversing what ContinueSuccessfulLogin records.
            this.IsLoginSuccessful = false;
            this.LoggedInUser = string.Empty;
            CurrentUserData.Username = string.Empty;
            CurrentUserData.Password = string.Empty;
            BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.LoginStatus = false;
            // Save Login status
            this.objUtil.WriteUserProfile(CurrentUserData.AppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "Loggedin", "0");
        }

        /// <summary>
        /// Counts private-key attempts in the common INI under "PTRY_" plus UserName. At 10 or
        /// more, a block value from GetLoginFailedBlockTime under 10 shows the too-many-attempts
        /// message and returns without counting. Otherwise the counter, its time entry, the enc
        /// file and the cached private key are reset. The count is then increased and stored.
        /// </summary>
        private void CheckForPrivateKeyAttempts()
        {
            try
            {
                int pTry = 0;
                string pTryCount = string.Empty;
                this.objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PTRY_" + this.UserName, ref pTryCount);

                if (!string.IsNullOrEmpty(pTryCount))
                {
                    // The stored text is converted through ConvertToType and Convert.ToInt16. An
                    // exception there is logged by the catch and no new count is written.
                    pTry = Convert.ToInt16(GarviNix.Utility.Util.ConvertToType("int16", pTryCount));
                }
                else
                {
                    pTry = 0;
                }

                // For example, a stored 10 with a block value of 3 shows the message and keeps the
                // count at 10. A block value of 12 resets the count, so this attempt is stored as
                // 1.
                if (pTry >= 10)
                {
                    double elapsedTime = this.LoginBaseObject.GetLoginFailedBlockTime(this.UserName, true);
                    if (elapsedTime < 10)
                    {
                        this.ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_ATTEMPTS");

                        return;
                    }
                    else
                    {
                        pTry = 0;
                        this.objUtil.WriteUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PTRY_" + this.UserName, "0");
                        this.objUtil.WriteUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PTRYTIME_" + this.UserName, string.Empty);
                        this.objUtil.DeleteEncFile(this.UserName);
                        UserDetails.GetUserDetailsObj().sPvtKey = string.Empty;
                        CurrentUserData.PrivateKey = string.Empty;
                    }
                }

                pTry = pTry + 1;
                this.objUtil.WriteUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PTRY_" + this.UserName, pTry.ToString());

                // Reaching exactly 10 records the time the block starts; the check above compares
                // against it on later calls.
                if (pTry == 10)
                {
                    // The month and day have two digits and the year four; hour, minute and second
                    // are unpadded. All parts are separated by slashes.
                    this.objUtil.WriteUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PTRYTIME_" + this.UserName, DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour.ToString() + "/" + DateTime.Now.Minute.ToString() + "/" + DateTime.Now.Second.ToString());
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.CheckForPrivateKeyAttempts" + ex.Message);
            }
        }

        /// <summary>
        /// SetLoginScreenVisible : Set Login screen visible
        /// </summary>
        private void SetLoginScreenVisible()
        {
            try
            {
                string IsSSOAccount = string.Empty;
                // Uses the userName field for the per-user path. ISSSOACCOUNT equal to "1" shows
                // only the SSO login, and any other value shows only the normal login.
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + "IBCOMMON\\" + this.userName + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "ISSSOACCOUNT", ref IsSSOAccount);
                this.IsSSOVisible = IsSSOAccount == "1";
                this.IsNormaLoginVisible = !this.IsSSOVisible;
                this.IsSSOClickable = true;
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.SetLoginScreenVisible: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handler for DeviceRegistration.LaunchAdoptPCWindow; its return value reports whether
        /// adoption succeeded. It builds a fresh adopt view model, wires its events and device
        /// list, and resets IsComputerDeleted. It then raises LaunchAdoptPC under
        /// AdoptUpgradeWinLock so the window does not open together with the upgrade dialog.
        /// </summary>
        private bool RaiseLaunchAdoptPCWindow(List<ComboBoxItemDeviceID> deviceIDs)
        {
            try
            {
                this.AdoptWindowObj = new AdoptPCWindowViewModel();
                this.AdoptWindowObj.WindowClosed -= this.AdoptWindowObj_WindowClosed;
                this.AdoptWindowObj.WindowClosed += this.AdoptWindowObj_WindowClosed;
                this.AdoptWindowObj.ShowPvtKeyView -= this.ShowPvtKeyView;
                this.AdoptWindowObj.ShowPvtKeyView += this.ShowPvtKeyView;
                this.AdoptWindowObj.DeviceIDs = deviceIDs;
                // This write happens before the login-status check, so IsComputerDeleted is reset
                // even when the method then returns false.
                this.objUtil.WriteUserProfile(GlobalOp.sAppPath + this.IBCOMMON + "\\" + GlobalOp.sUsername + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "IsComputerDeleted", "0");
                if (!ViewModelServices.ViewModelService.Instance.LoginStatus) return false;
                // Set to true before the window is raised; the value is read again afterwards, so
                // a LaunchAdoptPC handler can report failure by setting it to false.
                ViewModelServices.ViewModelService.Instance.IsAdoptionSuccessful = true;
                lock (AdoptUpgradeWinLock)
                {
                    this.LaunchAdoptPC?.Invoke(this.AdoptWindowObj);
                }

                return ViewModelServices.ViewModelService.Instance.IsAdoptionSuccessful;
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.RaiseLaunchAdoptPCWindow: " + ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Shows the confirmation window
        /// </summary>
        private void Instance_ShowQuotaUpgradeConfirmationEvent()
        {
            // Offers the upgrade dialog only when IsShowUpgrade holds and the UserDetails
            // application value is 1 or 4. The user must also still be logged in, and the upgrade
            // button must be visible, which CheckForC2CVisibility allows only for non-partner,
            // non-sub accounts.
            try
            {
                if (this.IsShowUpgrade())
                {
                    if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        if (!ViewModelServices.ViewModelService.Instance.LoginStatus) return;
                        if (this.IsUpgradeButtonVisible)
                        {
                            lock (AdoptUpgradeWinLock)
                            {
                                // Dispatcher.Invoke blocks until the UI thread returns the dialog
                                // result, and AdoptUpgradeWinLock stays held meanwhile.
                                // UpgradeCommandExecute runs only when the dialog returns true.
                                if (Application.Current.Dispatcher.Invoke(() =>
                                {
                                    return IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.ShowUpgradeContinueDialog(
                                        LocalizationUtility.GetLocalizedMessage("MSG_UPGRADEACCOUNT"),
                                        IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Upgrade,
                                        IDUserControlLib.ViewModels.MessageBoxServices.WindowType.Default);

                                }))
                                {
                                    this.UpgradeCommandExecute();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.Instance_ShowQuotaUpgradeConfirmationEvent: " + ex.Message);
            }
        }
        #endregion

    }
}
