/*
 * Works out which cloud bucket (device id) this computer is linked to after login. GetDeviceList
 * fetches the account's device list and then does one of three things: it hands the list to
 * LinkComputer to create or adopt a bucket, it ends an auto-login whose remembered bucket is gone,
 * or it flags that the stored device id no longer matches any listed bucket. A flagged case either
 * creates a new bucket through RequestForNewBucket on thin clients or raises the static
 * LaunchAdoptPCWindow event, then rereads the device id and server root from the profile. The
 * final step aligns the local computer name with the linked bucket's nickname, raises
 * BucketCreationCompleted and sets the shared IsBucketCreationCompleted flag. The events are
 * static, so every instance shares the same subscribers.
 */
namespace BriveDor.ViewModels.LoginProcess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using Client.Utility; 
    using GarviNix.BackupRestore;
    using GarviNix.Deduplication.Indexing;
    using GarviNix.MFTEnumeration;
    using GarviNix.TCP;
    using GarviNix.Utility;
    using BriveDor.ViewModels.EVSOperations;
    using BriveDor.ViewModels.Utility;
    using BriveDor.ViewModels.ViewModelServices;

    /// <summary>
    /// Raised to show the encryption key screen, and when the computer's bucket is ready.
    /// </summary>
    public delegate void ShowPvtEncViewHandler();

    /// <summary>
    /// Handles the computer registration - device id
    /// </summary>
    public class DeviceRegistration
    {
        #region DelegateDeclaration

        /// <summary>
        /// This delegate will trigger LaunchAdoptPCWindow once there are any archived computer existed
        /// </summary>
        public delegate bool LaunchAdoptPCHandler(List<ComboBoxItemDeviceID> deviceIDs);

        #endregion Delegate End

        #region EventDeclaration

        /// <summary>
        /// Event to launch AdoptPc Window once there are any archived computer existed. 
        /// </summary>
        public static event LaunchAdoptPCHandler LaunchAdoptPCWindow;
        /// <summary>
        /// Event to launch show pvt key view
        /// </summary>
        public static event ShowPvtEncViewHandler ShowPvtKeyView;
        /// <summary>
        ///  Event to inform bucket creation completed
        /// </summary>
        public static event ShowPvtEncViewHandler BucketCreationCompleted;
        #endregion EventEnd

        /// <summary>
        /// Built once in the constructor and used by GetDeviceList and RequestForNewBucket;
        /// LinkComputer declares locals with the same names, so inside it only its catch block
        /// reaches these fields.
        /// </summary>
        Client.Utility.GlobalOperation GlobalOp;
        Util objUtil;

        /// <summary>
        /// Path and ini names are captured once at construction, so values assigned to
        /// CurrentUserData or ClientConstants later are not picked up by this instance.
        /// </summary>
        string AppPath = string.Empty;
        string ExePath = string.Empty;
        string ProfileName = string.Empty;
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string IBCOMMON = string.Empty;
        /// <summary>
        /// Backup set name sent with the RSYNCHING command when LinkComputer finds existing desktop
        /// buckets.
        /// </summary>
        string DEFAULT_BKPSET = "Default BackupSet";
        #region Constructor

        public DeviceRegistration()
        {
            this.AppPath = CurrentUserData.AppPath;
            this.ExePath = CurrentUserData.ExePath;
            this.ProfileName = CurrentUserData.ProfileName;
            this.IBWINSERVERINI = ClientConstants.IBWINSERVERINI;
            this.IBWINIDRIVEINI = ClientConstants.IBWINIDRIVEINI;
            this.ELMERAIDRIVE = ClientConstants.ELMERAIDRIVE;
            this.IBCOMMON = "IBCOMMON";
            this.GlobalOp = new Client.Utility.GlobalOperation();
            // The profile name is passed with special characters stripped, matching the name
            // RequestForNewBucket puts on the backup set message.
            this.objUtil = new Util(this.AppPath, this.ExePath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
        }

        #endregion Constructor End

        #region EventRaising

        /// <summary>
        /// Catches anything a handler throws and logs it, so that when this runs from
        /// RequestForNewBucket's finally block a handler failure cannot replace that method's
        /// return value or its exception.
        /// </summary>
        private void RaiseOnBuckeCreation()
        {
            try
            {
                BucketCreationCompleted?.Invoke();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace(this.objUtil.FormatExceptionData(ex));
            }
        }


        #endregion EventRaising End


        /// <summary>
        /// Get the Device List
        /// </summary>
        public async void GetDeviceList(ReadWriteLoginDetails readWriteLogin, bool IsUserChanged, bool IsAutoLogin)
        {
            /// Holds the device id
            List<ComboBoxItemDeviceID> deviceIdNodes = new List<ComboBoxItemDeviceID>();
            // Cleared at the start and set back to true only in the finally block, so the flag
            // stays false for the whole time the list is being processed.
            ViewModelService.Instance.IsBucketCreationCompleted = false;
            try
            {
                var obj = new RestorePCDetails(AuthListType.OnlineTreeview);
                string deviceId = string.Empty;
                string serverRoot = string.Empty;

                // Becomes true only when the account has a desktop bucket but the stored device id
                // is empty or matches none of them; it drives the adopt/new-bucket block further
                // down.
                bool isAdoptPCEvntArgsRequired = false;
                /// Wait briefly for the list to be loaded completely
                Thread.Sleep(100);
                // The method is async void, so callers cannot await it or observe its exceptions;
                // failures end in the catch below and the finally block still runs.
                var listCollection = await obj.GetDeviceList();

                if (listCollection != null)
                {
                    deviceIdNodes = listCollection.ToList();
                }
                else
                {
                    // A null list reaches LinkComputer, which does nothing when its argument is
                    // null; the return still runs the finally block, so completion is still
                    // signalled.
                    LinkComputer(null);
                    return;
                }

                // True for an empty list as well as for a list that holds only non-desktop items.
                if (deviceIdNodes.Count(item => item.IsDesktopBucket) == 0)
                {
                    /// Write the device Id as empty string
                    string loginStatus = readWriteLogin.ReadRememberMeStatus();
                    // Applies to an auto-login with remember-me stored as "1". If machine details
                    // exist, the user is logged off with the CloudDelete reason and the service is
                    // told to stop remote management. If machine details are missing, execution
                    // falls through to LinkComputer without clearing the last backup status.
                    if (IsAutoLogin && !string.IsNullOrEmpty(loginStatus) && loginStatus == "1")//first time login if content remove local contentchanges no need  to track
                    {
                        if (readWriteLogin.IsMachineDetailsAvailable())
                        {
                            this.objUtil.Write_UITrace("Auto login aborted due to bucket delete");
                            new AccountLogout().LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(this.GlobalOp.sUsername, this.GlobalOp.sprofilename, string.Empty));
                            return;
                        }
                    }
                    else
                    {
                        // Every path that is not an auto-login with remember-me "1" clears the
                        // stored last backup status before linking.
                        this.objUtil.WriteUserServerProfile("LASTBACKUPSTATUS_RM", string.Empty, this.GlobalOp.sUsername);
                    }

                    // Every item in this list is a non-desktop bucket, so LinkComputer goes
                    // straight to RequestForNewBucket. LinkComputer contains no await, so it runs
                    // to the end before this line returns.
                    LinkComputer(deviceIdNodes);
                }
                else
                {
                    // Fills deviceId and serverRoot through the ref parameters; both stay empty if
                    // nothing is stored.
                    readWriteLogin.ReWriteDeviceId(ref deviceId, ref serverRoot);

                    // Mobile-only accounts never set the adopt flag, so for them this branch only
                    // reads the stored values.
                    if (!this.objUtil.CheckforMobileOnlyAcc(Utility.CurrentUserData.Username))
                    {
                        /// Adopt PC is supposed to be invoked when there is no bucket existing for the user. 
                        /// If there is no such bucket exists or the device id we read from DB of profile falls, then Adopt PC is supposed to be invoked
                        /// The scenarios include, when the user has archived the required bucket or when the user hasnt archived but deleted from webconsole
                        if (string.IsNullOrEmpty(deviceId) || (deviceIdNodes.All(item => item.DeviceID != deviceId)))
                        {
                            // Example: a stored id "A" with listed ids "B" and "C" sets the flag,
                            // and so does an empty stored id whatever the list holds.
                            isAdoptPCEvntArgsRequired = true;
                        }
                    }
                }

                // An empty FileIndexNumber is treated like a user change below, so a profile with
                // no saved index triggers a refresh on a dedup server.
                string fileIndexNumber = string.Empty;
                objUtil.ReadUserProfile(this.objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\" + Utility.CurrentUserData.Username + "\\"
                     , IBWINSERVERINI
                    , ELMERAIDRIVE
                    , "FileIndexNumber"
                    , ref fileIndexNumber);
                // Only on a dedup server: user info is updated both through the service message
                // and locally, and then the last index for this user is found and saved.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (IsUserChanged || string.IsNullOrEmpty(fileIndexNumber))
                    {
                        TCPClientWrapper.Instance.SendMessage(new UpdateUsersInfoCommand());
                        UtilDedup.Instance.UpdateUsersInfo();
                        //SendLastIndexUserInfo to dedup
                        LastIndexFinder lastIndexFinder = new LastIndexFinder();
                        lastIndexFinder.FindLastIndexAndSave(Utility.CurrentUserData.Username);
                    }
                }
                //If any change in last bucket we will show adopt pc

                 if (isAdoptPCEvntArgsRequired)
                {
                    /// Clear the LastBackup Status
                    this.objUtil.WriteUserServerProfile("LASTBACKUPSTATUS_RM", string.Empty, this.GlobalOp.sUsername);
                    /// Check whether any of the bucket is archived.
                    /// If there is any, launch AdoptPC Window
                    bool adoptPC = false;
                    // Thin clients get no adopt window; a new bucket is requested directly, and
                    // adoptPC is set to true so the profile values are reread below.
                    if (Util.IsThinClient)
                    {
                        // No AdoptPC window for thinclient. create new Bucket directly
                        objUtil.Write_UITrace("Adoption for Thin Client: Requesting New bucket");
                        adoptPC = true;
                        deviceId = RequestForNewBucket(deviceIdNodes, this.GlobalOp);
                        objUtil.Write_UITrace("Adoption for Thin Client: New bucket created");
                        isAdoptPCEvntArgsRequired = false;
                    }
                    else
                        adoptPC = RaiseAdoptPCEvent(deviceIdNodes);

                    // False when the adopt window was not handled or no handler is subscribed; in
                    // that case nothing is reread and the tree is not refreshed.
                    if (adoptPC)
                    {//checking if any there is change in Last Bucket from Adopt PC
                        // DeviceId and ServerRoot are reread from the user's profile ini instead
                        // of reusing the local variables from before adoption.
                        objUtil.ReadUserProfile(string.Concat(this.GlobalOp.sAppPath, IBCOMMON, "\\", GlobalOp.sUsername, "\\"),
                                    IBWINSERVERINI,
                                    ELMERAIDRIVE,
                                    "DeviceId",
                                    ref deviceId);
                        this.objUtil.ReadUserProfile(string.Concat(this.GlobalOp.sAppPath, IBCOMMON, "\\", GlobalOp.sUsername, "\\"),
                                   IBWINSERVERINI,
                                   ELMERAIDRIVE,
                                  "ServerRoot",
                                   ref serverRoot);

                        // The online tree's loading state is switched off before the refresh so
                        // the restore view reloads with the current bucket.
                        RestoreViewModelService.Instance.SetTreeLoading(AuthListType.OnlineTreeview, false);                       
                        RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.RefreshCommandExecute(null, false);

                        isAdoptPCEvntArgsRequired = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the full exception data that
                // RaiseOnBuckeCreation writes.
                this.objUtil.Write_UITrace("Error in DeviceRegistration.GetDeviceList: " + ex.Message.ToString());
            }
            finally
            {
                // Runs even after an early return or an exception. If the failure came before the
                // list was filled, deviceIdNodes is empty and the loop is skipped.
                string deviceID_LinkedComp = this.objUtil.GetDeviceInfo(this.GlobalOp.sUsername).DeviceID;
                string userMPCName = objUtil.GetCompName(this.GlobalOp.sUsername);
                foreach (ComboBoxItemDeviceID item in deviceIdNodes)
                {
                    // Nicknames are compared case-insensitively: a local name "office-pc" against
                    // the nickname "Office-PC" changes nothing, while "Laptop" renames the
                    // computer. Only the first matching item is applied because of the break.
                    if (deviceID_LinkedComp == item.DeviceID && userMPCName.ToLowerInvariant() != item.NickName.ToLowerInvariant())
                    {
                        this.objUtil.SetCompName(this.GlobalOp.sUsername, item.NickName, false);
                        TCPClientWrapper.Instance.SendMessage(new UpdateNickName(this.GlobalOp.sUsername, item.NickName, string.Empty));

                        // Builds the per-user folder under the portable backup path so the new
                        // name can be written into the local DB XML of the linked server root.
                        string portPath = this.objUtil.GetPortablePath(this.objUtil.APPDATA_PATH, BackupSetType.Backup);
                        string IBWANTED = portPath + this.GlobalOp.sUsername + "\\";
                        this.objUtil.UpdateMPCNameInLocalDBXML(this.objUtil.GetDeviceInfo(this.GlobalOp.sUsername).ServerRoot, IBWANTED, this.GlobalOp.sUsername, item.NickName);
                        TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(this.GlobalOp.sUsername, Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, true));
                        objUtil.Write_UITrace("Changed MPCName from " + userMPCName + " to " + item.NickName + " in Settings");
                        break;
                    }
                }
                // Raised here even if RequestForNewBucket's finally has already raised it in this
                // pass, so handlers can run twice for one call.
                BucketCreationCompleted?.Invoke();
                ViewModelService.Instance.IsBucketCreationCompleted = true;
            }
        }

        /// <summary>
        /// Link Computer action based on Available DeviceID list
        /// </summary>
        public async void LinkComputer(List<ComboBoxItemDeviceID> details)
        {
            try
            {
                // A local GlobalOperation and a Util built from the log and exe paths are used
                // here instead of the instance fields.
                List<ComboBoxItemDeviceID> deviceIDs = new List<ComboBoxItemDeviceID>();
                GlobalOperation GlobalOp = new GlobalOperation();
                Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                string deviceId = string.Empty;
                try
                {
                    // A null argument skips all work, which is the path GetDeviceList takes when
                    // the device list could not be fetched.
                    if (details != null)
                    {
                        // ToList copies the list, so a bucket that RequestForNewBucket adds goes
                        // into this copy and not into the caller's list.
                        deviceIDs = details.ToList();
                        if (deviceIDs.Count(item => item.IsDesktopBucket) == 0)
                        {
                            deviceId = RequestForNewBucket(deviceIDs, GlobalOp);
                        }
                        else
                        {//bucket count is not 0
                            // The default backup set is reported as syncing before the adopt step.
                            // DeviceId is reread afterwards whatever adoptPC turns out to be.
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.RSYNCHING, DEFAULT_BKPSET));
                            bool adoptPC = false;
                            if (Util.IsThinClient)
                            {
                                adoptPC = true;
                                deviceId = RequestForNewBucket(deviceIDs, GlobalOp);
                            }
                            else
                            {
                                adoptPC = RaiseAdoptPCEvent(deviceIDs);
                            }
                            objUtil.ReadUserProfile(string.Concat(GlobalOp.sAppPath, IBCOMMON, "\\", GlobalOp.sUsername, "\\"),
                                       IBWINSERVERINI,
                                       ELMERAIDRIVE,
                                       "DeviceId",
                                       ref deviceId);
                            if (adoptPC)
                            {
                                RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.RefreshCommandExecute(null, false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.objUtil.Write_UITrace("Error in DeviceRegistration.LinkComputer: " + ex.Message.ToString());
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Request for new deviceID and register with server
        /// </summary>
        private string RequestForNewBucket(List<ComboBoxItemDeviceID> deviceIDNodes, GlobalOperation GlobalOp)
        {
            try
            {
                // The computer name stored for the user becomes the requested bucket name, sent
                // together with the OS release and the profile name.
                string dName = this.objUtil.GetCompName(GlobalOp.sUsername);
                BucketManagement obj = new BucketManagement(System.Environment.UserName);
                string responseValue = string.Empty;
                objUtil.Write_UITrace("DeviceRegistration.RequestForNewBucket: ");
                string OSRelease = Util.GetOperatingSystem();
                BucketCreationError errorMsg = default(BucketCreationError);
                BucketInfo bucketInfo = default(BucketInfo);
                // On success the returned device id gets fixed text added before and after it and
                // is appended to the caller's list, which is what lets GetDeviceList's name check
                // see the new bucket.
                if (obj.CreateNewBucket_API(GlobalOp.sUsername, dName, OSRelease, GlobalOp.sprofilename, ref bucketInfo, ref errorMsg))
                {
                    responseValue = "5c0b" + bucketInfo.DeviceId + "4b5z";
                    deviceIDNodes.Add(new ComboBoxItemDeviceID() { NickName = bucketInfo.NickName, DeviceID = responseValue });

                    TCPClient tCPClient = TCPClientWrapper.Instance;
                    // A CreateBackupSet change for the default backup set, with empty content and
                    // the stripped profile name, is sent to the service so it can set up the set
                    // for the new bucket.
                    BackupSetContentChanged backupSetContentChanged = new BackupSetContentChanged(GlobalOp.sUsername, ViewModelUtility.DefaultBackupSetName, false, BackupSetChangeType.CreateBackupSet, new List<string>() { }, string.Empty, EnumRequestSource.TASKMANAGER);
                    backupSetContentChanged.ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
                    tCPClient.SendMessage(backupSetContentChanged);

                }
                // Checked whatever the create call returned. On PvtVerificationFailed the key view
                // event is raised and responseValue stays empty.
                if (errorMsg == BucketCreationError.PvtVerificationFailed)
                {//Check if the pvt key is changed remotely and goto key page to get pvt key from user
                    string pvtStatusKey = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\",
                        IBWINIDRIVEINI,
                        ELMERAIDRIVE,
                        "StatusKey",
                        ref pvtStatusKey);
                    objUtil.Write_UITrace("CreateNewLocation: Pvt Key Verification Failed");
                    RaiseShowPvtKeyView();
                }
                // An empty string means no bucket was created.
                return responseValue;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in DeviceRegistration.RequestForNewBucket: " + ex.Message);
                // Rethrown after logging; the finally block raises bucket-creation completion on
                // success, on failure and on an exception alike.
                throw;
            }
            finally
            {
                RaiseOnBuckeCreation();
            }
        }

        /// <summary>
        /// Raise the event of ShowPvtKeyView when the bucket verification gets failed
        /// </summary>
        private void RaiseShowPvtKeyView()
        {
            // Does nothing when no handler is subscribed.
            ShowPvtKeyView?.Invoke();
        }

        /// <summary>
        /// Raise if adopt pc is needed
        /// </summary>
        /// <param name="deviceIDs">device id collection</param>
        /// <returns>Adopt PC</returns>
        private bool RaiseAdoptPCEvent(List<ComboBoxItemDeviceID> deviceIDs)
        {
            // Returns false when no handler is subscribed. With several handlers, the multicast
            // call returns only the last handler's result.
            if (LaunchAdoptPCWindow != null)
            {
                return LaunchAdoptPCWindow(deviceIDs);
            }

            return false;
        }
    }
}
