/*
 * Handles the step where the signed-in user either registers this computer as a new backup set or
 * takes over an existing device's backup set, then sends the window to a result, rename or error
 * view. AddNewDevice and ReplaceDevice, bound through the two commands, set the isAdoptionSelected
 * flag and hand off to CreateLocation. CreateLocation runs the matching server call on a
 * background task and passes the resulting BucketCreationError to LocationCreated. LocationCreated
 * reads the same flag to pick its wording and follow-up, so the flag must be set before
 * CreateLocation runs and must not change while the task is pending. Views are not switched here:
 * ChangeView and ShowPvtKeyViewFromAdopt are raised for the window view model to act on, and
 * sibling view models are shared instances fetched from AdoptVMRepository.
 */
using System;
using Client.Utility;
using GarviNix.BackupRestore;
using IDUserControlLib.ViewModels.Commands;
using BriveDor.ViewModels.BaseViewModels;
using BriveDorModels.AdoptPC;
using System.Threading.Tasks;
using System.Linq;
using System.Net;
using System.Windows;
using static GarviNix.BackupRestore.BucketManagement;
using System.Windows.Automation;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using Util = GarviNix.Utility.Util;
using BucketInfo = GarviNix.BackupRestore.BucketInfo;
using GarviNix.TCP;

namespace BriveDor.ViewModels.LoginProcess.AdoptPC
{
    public partial class AdoptPCViewModel : BaseViewModel, IAdoptViewModel
    {
        /// <summary>
        /// Raised with the type of the view model to show next; the window view model subscribes
        /// and makes that type's shared instance current.
        /// </summary>
        public event ChangeViewEventHandler ChangeView;
        /// <summary>
        /// Not raised in this class, but part of IAdoptViewModel, so the window view model
        /// subscribes to it like the other two events.
        /// </summary>
        public event CloseWindowEventHandler CloseWindow;
        /// <summary>
        /// Raised only after an encryption verification failure, and only after the switch to the
        /// rename view, so the window can show the private key view.
        /// </summary>
        public event ShowPvtKeyViewHandler ShowPvtKeyViewFromAdopt;

        private AdoptPCModel _modelObj;
        /// <summary>
        /// The setter raises change notification so bindings follow a replaced model;
        /// LoadingAnimVisibility on this model drives the busy animation.
        /// </summary>
        public AdoptPCModel ModelObj
        {
            get { return _modelObj; }
            set
            {
                _modelObj = value;
                RaisePropertyChanged("ModelObj");
            }
        }

        private AdoptHeaderViewModel _headerVM;
        /// <summary>
        /// Every read first copies the current model's Header into the shared header view model, so
        /// the header reflects this page even though the instance is shared. Both fields must be
        /// set before any read.
        /// </summary>
        public AdoptHeaderViewModel HeaderVM
        {
            get
            {
                _headerVM.ModelObj = _modelObj.Header;
                return _headerVM;
            }
            set
            {
                _headerVM = value;
                RaisePropertyChanged("HeaderVM");
            }
        }

        private RelayCommand _addNewDevice;
        /// <summary>
        /// Created on first read and then cached; runs AddNewDevice.
        /// </summary>
        public RelayCommand AddNewDeviceCommand
        {
            get
            {
                if (_addNewDevice == null)
                {
                    _addNewDevice = new RelayCommand(AddNewDevice);
                }
                return this._addNewDevice;
            }
            set
            {
                this._addNewDevice = value;
            }
        }

        private RelayCommand<ComboBoxItemDeviceID> _continueCommand;
        /// <summary>
        /// Passes the combo box item the user selected to ReplaceDevice, which does nothing when
        /// that item is null.
        /// </summary>
        public RelayCommand<ComboBoxItemDeviceID> ContinueCommand
        {
            get
            {
                if (_continueCommand == null)
                {
                    _continueCommand = new RelayCommand<ComboBoxItemDeviceID>(ReplaceDevice);
                }
                return this._continueCommand;
            }
            set
            {
                this._continueCommand = value;
            }
        }

        /// <summary>
        /// ModelObj must be assigned before HeaderVM is read, because the getter used by the
        /// SetPreviousView call dereferences _modelObj.Header.
        /// </summary>
        public AdoptPCViewModel()
        {
            ModelObj = new AdoptPCModel();
            HeaderVM = AdoptVMRepository.Get(typeof(AdoptHeaderViewModel)) as AdoptHeaderViewModel;
            HeaderVM.SetPreviousView(null);
        }

        /// <summary>
        /// Chooses between the create path (false) and the adopt path (true); read by
        /// CreateLocation when starting the call and again by LocationCreated when the result
        /// arrives.
        /// </summary>
        bool isAdoptionSelected = false;

        /// <summary>
        /// Method for adding new device as backupset
        /// </summary>
        /// <param name="obj">command parameter to track the creation process</param>
        public void AddNewDevice(object obj)
        {
            try
            {
                // Cleared first so CreateLocation takes the create-new path even if an earlier
                // replace attempt set the flag.
                isAdoptionSelected = false;
                ModelObj.LoadingAnimVisibility = true;
                string ngName = string.Empty;
                // Loads a stored nickname from IBMPC.txt in the user's folder into ngName by ref;
                // an empty or missing value falls back to the machine's host name.
                this.ObjUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + @"\" + GlobalOp.sUsername + @"\", @"IBMPC.txt", ref ngName);
                ngName = (string.IsNullOrEmpty(ngName)) ? Dns.GetHostName() : ngName;
                // The named argument leaves bucketInfo null; on the create path LocationCreated
                // does not read it.
                CreateLocation(nickName: ngName);
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.AddNewDevice " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Method for replacing existing backupset
        /// </summary>
        /// <param name="device">device selected by the user to be replaced</param>
        public void ReplaceDevice(ComboBoxItemDeviceID device)
        {
            try
            {
                // Set before the null check, so a null device leaves the flag true without
                // starting any call.
                isAdoptionSelected = true;
                if (device != null)
                {
                    var vm = device;
                    var deviceId = device.DeviceID;
                    // The device ID goes through AppendDeviceId before it is used for the adoption
                    // call and the later remote request.
                    deviceId = this.ObjUtil.AppendDeviceId(deviceId);
                    // OS describes this computer, not the selected device. Location keeps the
                    // first non-empty segment split on ">>>": "A>>>B" gives "A", ">>>B" gives "B",
                    // and an empty string gives empty.
                    var selectedDevice = new BucketInfo()
                    {
                        NickName = device.NickName,
                        ServerRoot = device.ServerRoot,
                        DeviceId = deviceId,
                        OS = Util.GetOperatingSystem(),
                        CreationTime = device.BucketCreationTime,
                        IPAddress = device.IpAddress,
                        Location = device.Location.Split(new string[] { ">>>" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty,
                        UID = device.UID,
                    };

                    // Only a non-empty location that matches neither excluded value (compared
                    // case-insensitively) can lead to the pull-data prompt; anything else goes
                    // straight to adoption.
                    if (!string.IsNullOrEmpty(selectedDevice.Location) && selectedDevice.Location.ToLowerInvariant() != "na" && selectedDevice.Location.ToLowerInvariant() != "bangalore")
                    {
                        // A device with no OS text, or one that mentions windows or microsoft,
                        // goes to the replace view instead. No adoption call is started on this
                        // branch, so the busy animation stays off.
                        if (vm.OperatingSystem == null || string.IsNullOrEmpty(vm.OperatingSystem) || vm.OperatingSystem.ToLowerInvariant().Contains("windows") || vm.OperatingSystem.ToLowerInvariant().Contains("microsoft"))
                        {
                            this.ObjUtil.Write_UITrace("[ADOPTION] ask user to pull data, " + selectedDevice.Location.ToLowerInvariant());
                            var pcReplVM = AdoptVMRepository.Get(typeof(AdoptPCReplaceViewModel)) as AdoptPCReplaceViewModel;
                            // The nickname is upper-cased before ProcessCompName, and the replace
                            // view receives the full BucketInfo built above.
                            pcReplVM?.SetAdoptionDescription(ObjUtil.ProcessCompName(selectedDevice.NickName.ToUpperInvariant()), selectedDevice);
                            RaiseChangeView(typeof(AdoptPCReplaceViewModel));
                        }
                        else
                        {
                            this.ObjUtil.Write_UITrace("[ADOPTION] Skipped pulling data, " + selectedDevice.Location.ToLowerInvariant());
                            // The animation is switched on before the background call;
                            // LocationCreated switches it off whatever the outcome.
                            ModelObj.LoadingAnimVisibility = true;
                            CreateLocation(selectedDevice);
                        }
                    }
                    else
                    {
                        this.ObjUtil.Write_UITrace("[ADOPTION] Skipped pulling data, " + selectedDevice.Location.ToLowerInvariant());
                        ModelObj.LoadingAnimVisibility = true;
                        CreateLocation(selectedDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.ReplaceDevice " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Creates new backupset on adding new device or
        /// adopts device when user selects an already existing device for backup
        /// </summary>
        /// <param name="bucketInfo">have the info of the device which needs to be adopted</param>
        /// <param name="nickName">have the name of the device which needs to be created as new backupset</param>
        private void CreateLocation(BucketInfo bucketInfo = null, string nickName = "")
        {
            try
            {
                if (isAdoptionSelected)
                {
                    BucketInfo adoptedBucketInfo = null;
                    // adoptedBucketInfo is a captured local. The out argument assigns it inside
                    // the task, and the continuation reads it only after that task has finished.
                    // err.Result is the returned error code.
                    Task.Run(() => { return AdoptPCLocation(bucketInfo, out adoptedBucketInfo); }).ContinueWith(err => LocationCreated(bucketInfo, adoptedBucketInfo, err.Result));
                }
                else
                {
                    // bucketInfo is null on this path, so the continuation only carries the error
                    // code.
                    Task.Run(() => { return CreateNewLocation(nickName); }).ContinueWith(err => LocationCreated(bucketInfo, error: err.Result));
                }
            }
            catch (Exception ex)
            {
                // The task bodies catch their own exceptions, so this catch sees only failures
                // while starting the tasks.
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.CreateLocation " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Method to call the API for Adopting location
        /// </summary>
        /// <param name="bucketInfo">have the info of the device which needs to be adopted</param>
        private BucketCreationError AdoptPCLocation(BucketInfo bucketInfo, out BucketInfo bucketInfoResponse)
        {
            // Starts as SUCCESS. If AdoptPC throws, the catch sets an error code for the caller.
            var bucketResponse = BucketCreationError.SUCCESS;
            // Preset so the out parameter always holds an object, even when AdoptPC throws before
            // filling it.
            bucketInfoResponse = new BucketInfo();
            try
            {
                var objBackupRestoreHandler = new BucketManagement(System.Environment.UserName);

                // The name sent is this computer's stored name, not the nickname of the device
                // being taken over.
                string deviceName = ObjUtil.GetCompName(GlobalOp.sUsername);
                // AdoptPC writes both the returned device info and the error code through ref,
                // which can replace the SUCCESS preset.
                objBackupRestoreHandler.AdoptPC(GlobalOp.sUsername, bucketInfo.DeviceId, bucketInfo.ServerRoot, deviceName, bucketInfo.OS, UserDetails.GetUserDetailsObj().sProfilename, ref bucketInfoResponse, ref bucketResponse);
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.AdoptPCLocation " + ex.Message.ToString());
                // Any exception is reported as SERVER_MAINTENANCE, which produces the generic
                // "could not be replaced" message.
                bucketResponse = BucketCreationError.SERVER_MAINTENANCE;
            }
            return bucketResponse;
        }

        /// <summary>
        /// Method to call the API for creating new location
        /// </summary>
        /// <param name="nickName">Name of the new location</param>
        private BucketCreationError CreateNewLocation(string nickName)
        {
            // As with adoption, an exception sets an error code as the result.
            var bucketResponse = BucketCreationError.SUCCESS;
            try
            {
                var objBackupRestoreHandler = new BucketManagement(System.Environment.UserName);
                GlobalOperation objGlobal = new GlobalOperation();
                var osName = Util.GetOperatingSystem();
                // Filled by ref from the API but not used afterwards.
                BucketInfo bucketInfo = null;
                // The nickname is stored and sent over TCP only when the API returns true. Both
                // places get it trimmed and upper-cased, so " office pc " becomes "OFFICE PC". On
                // false, bucketResponse holds whatever code the API set.
                if (objBackupRestoreHandler.CreateNewBucket_API(objGlobal.sUsername, nickName, osName, objGlobal.sprofilename, ref bucketInfo, ref bucketResponse))
                {
                    ObjUtil.SetCompName(objGlobal.sUsername, nickName.Trim().ToUpper());
                    TCPClientWrapper.Instance.SendMessage(new UpdateNickName(objGlobal.sUsername, nickName.Trim().ToUpper(), string.Empty));
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.CreateNewLocation " + ex.Message.ToString());
                // As in AdoptPCLocation, an exception turns into the generic failure message.
                bucketResponse = BucketCreationError.SERVER_MAINTENANCE;
            }
            return bucketResponse;
        }

        /// <summary>
        /// Called on Location creation (Adding new device) or 
        /// Adoption (Replacing existing device) happens
        /// Moves to appropriate views based on the flow and the API response
        /// </summary>
        /// <param name="bucketInfo">location info of the device which got adopted</param>
        /// <param name="bucketInfoResponse">response from API call AdoptPC</param>
        /// <param name="error">error code retrieved from the API call CreateNewBucket_API or AdoptPC</param>
        private void LocationCreated(BucketInfo bucketInfo = null, BucketInfo bucketInfoResponse = null, BucketCreationError error = BucketCreationError.SUCCESS)
        {
            try
            {
                // Cleared for every error code, including codes that match none of the branches
                // below.
                ModelObj.LoadingAnimVisibility = false;
                string NewMPCNickName = string.Empty;
                string operationDone = string.Empty;
                if (!isAdoptionSelected)
                {
                    operationDone = "create";
                    // On the create path the name is read back from the stored computer name,
                    // which CreateNewLocation sets on success. If that is empty, the host name is
                    // used, upper-cased like the stored value.
                    NewMPCNickName = this.ObjUtil.GetCompName(GlobalOp.sUsername);
                    NewMPCNickName = string.IsNullOrEmpty(NewMPCNickName) ? Dns.GetHostName().ToUpperInvariant() : NewMPCNickName.ToUpperInvariant();
                }
                else
                {
                    operationDone = "adopt";
                    // On the adopt path bucketInfo must be non-null; its nickname becomes the
                    // displayed and recorded name.
                    NewMPCNickName = bucketInfo.NickName.ToUpperInvariant();
                }

                if (error == BucketCreationError.SUCCESS)
                {
                    // Both profile keys are overwritten with empty values after a successful
                    // create or adopt.
                    this.ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + GlobalOp.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, @"AdoptLogout", "");
                    this.ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + GlobalOp.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, @"IS_DELETE_NOTIF_PENDING", "");

                    // The new root is the portable app data path plus the user name and a trailing
                    // backslash. It is passed with the previous ServerRoot from GetDeviceInfo so
                    // the local DB XML can record the new nickname.
                    string serverRoot = ObjUtil.GetPortablePath(ObjUtil.APPDATA_PATH, default(BackupSetType)) + GlobalOp.sUsername + @"\";
                    this.ObjUtil.UpdateMPCNameInLocalDBXML(this.ObjUtil.GetDeviceInfo(GlobalOp.sUsername).ServerRoot, serverRoot, GlobalOp.sUsername, NewMPCNickName);

                    var pcResVM = AdoptVMRepository.Get(typeof(AdoptPCResultViewModel)) as AdoptPCResultViewModel;
                    // The result view is filled before the switch so it shows the right name and
                    // operation when it appears.
                    pcResVM.SetAdoptionDescription(ObjUtil.ProcessCompName(NewMPCNickName), operationDone);
                    RaiseChangeView(typeof(AdoptPCResultViewModel));

                    // Only an adoption then sends RemoteManageAdoptionRequestCommand, with the
                    // adopted location, UID and device ID and both flags false; the trace logs the
                    // same values first.
                    if (isAdoptionSelected)
                    {
                        ObjUtil.Write_UITrace("Calling RemoteManageAdoptionRequestCommand from AdoptPC , uname : "
                            + GlobalOp.sUsername + ", pname : " + UserDetails.GetUserDetailsObj().sProfilename + ", mid : MACHINE_ID_PLACEHOLDER, did : "
                            + bucketInfo.DeviceId + ", olddataNeeded : " + false.ToString());

                        TCPClientWrapper.Instance.SendMessage(new RemoteManageAdoptionRequestCommand(GlobalOp.sUsername, GlobalOp.sprofilename,
                            bucketInfo.Location, bucketInfo.UID, false, bucketInfo.DeviceId, false));
                    }
                }
                else if (error == BucketCreationError.NAME_ALREADY_EXISTS)
                {
                    // A duplicate name shows the rename view with its default description, not an
                    // error text.
                    var pcRenVM = AdoptVMRepository.Get(typeof(AdoptPCRenameViewModel)) as AdoptPCRenameViewModel;
                    pcRenVM?.SetAdoptionDescription();
                    RaiseChangeView(typeof(AdoptPCRenameViewModel));
                }
                else if (error == BucketCreationError.ENC_VERIF_FAILED)
                {
                    // The three error branches build the same message and differ only in the
                    // reason. Only this branch also raises ShowPvtKeyViewFromAdopt, after the
                    // rename view is shown, because once the window sets its private key flag, any
                    // later view change closes the window.
                    var createWord = !isAdoptionSelected ? "created" : "replaced";
                    var pcRenVM = AdoptVMRepository.Get(typeof(AdoptPCRenameViewModel)) as AdoptPCRenameViewModel;
                    pcRenVM?.SetErrorDescription("Your computer '" + ObjUtil.ProcessCompName(NewMPCNickName.Trim().ToUpperInvariant()) + "' could not be " + createWord + " due to encryption verification failure. Please try again.");
                    RaiseChangeView(typeof(AdoptPCRenameViewModel));
                    RaiseShowPvtView();
                }
                else if (error == BucketCreationError.HTTP_REQUEST_FAILED)
                {
                    var createWord = !isAdoptionSelected ? "created" : "replaced";
                    var pcRenVM = AdoptVMRepository.Get(typeof(AdoptPCRenameViewModel)) as AdoptPCRenameViewModel;
                    pcRenVM?.SetErrorDescription("Your computer '" + ObjUtil.ProcessCompName(NewMPCNickName.Trim().ToUpperInvariant()) + "' could not be " + createWord + " due to unreachable network. Please try again.");
                    RaiseChangeView(typeof(AdoptPCRenameViewModel));
                }
                else if (error == BucketCreationError.SERVER_MAINTENANCE)
                {
                    var createWord = !isAdoptionSelected ? "created" : "replaced";
                    var pcRenVM = AdoptVMRepository.Get(typeof(AdoptPCRenameViewModel)) as AdoptPCRenameViewModel;
                    pcRenVM?.SetErrorDescription("Your computer '" + ObjUtil.ProcessCompName(NewMPCNickName.Trim().ToUpperInvariant()) + "' could not be " + createWord + ". Please try again.");
                    RaiseChangeView(typeof(AdoptPCRenameViewModel));
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in AdoptPCViewModel.LocationCreated " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Invokes ChangeView function from AdoptPCWindowViewModel.cs
        /// </summary>
        /// <param name="viewModelType">sets the current view based on this parameter</param>
        private void RaiseChangeView(Type viewModelType)
        {
            // Does nothing when no window view model has subscribed.
            ChangeView?.Invoke(viewModelType);
        }

        private void RaiseShowPvtView()
        {
            ShowPvtKeyViewFromAdopt?.Invoke();
        }
    }
}
