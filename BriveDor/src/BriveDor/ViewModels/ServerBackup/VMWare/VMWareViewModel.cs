/*
 * Holds the state and commands behind one shared VMware screen, covering login, saved credentials,
 * and backup and restore progress. The login command checks the IP, port, user and password
 * fields, and in backup mode hands the login to the async method on VMwareBackupVM. Replies arrive
 * later as TCP messages at Instance_MessageReceived, which covers login results, VDDK download
 * results, progress lines and scheduled backup results. That handler updates bound properties
 * through the dispatcher and stores the credentials and autocomplete lists in ini files. Saved
 * credentials are parsed line by line as XML item elements into VMWareDictLoginDetails, keyed by
 * IP, and listed in VMWareIPcomboBoxitems. The save and remove methods rebuild the credentials
 * file from that dictionary.
 */
using System;
using System.IO;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.BaseViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GarviNix;
using BriveDor.ViewModels.Settings;
using TreeControls.Tree;
using VmwareBackup;
using AttributeDetails = Client.Utility.AttributeDetails;

using IDUserControlLib.ViewModels;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using GarviNix.AppResource;
using BriveDor.ViewModels.Utility;
using GarviNix.TCP;
using BriveDor.ViewModels.Backup;
using GarviNix.Utility;
using BriveDorModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Restore;
using HypervBackup;
using IDUserControlLib.ViewModels.FolderSelection;
using LocalizationUtility = IDUserControlLib.ViewModels.Utility.LocalizationUtility;
using RelayCommand = IDUserControlLib.ViewModels.Commands.RelayCommand;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using TreeViewWindow = IDUserControlLib.TreeViewWindow;
using VirtualMachineInfo = VmwareBackup.VmwareStreamingClient.VirtualMachineInfo;
using VMwareHostType = GarviNix.Utility.Util.VMwareHostType;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    /// <summary>
    /// Only one instance exists, built by the private constructor and reached through Instance.
    /// Methods that read through Instance and methods that read through this therefore reach the
    /// same object and the same fields.
    /// </summary>
    public class VMWareViewModel : BaseViewModel
    {
        /// <summary>
        /// A settable holder for one host's address, port, user name and password, plus a validity
        /// flag and message. It has no logic of its own.
        /// </summary>
        public class VMwareCredentials
        {
            public string IPAddress { get; set; }
            public string Port { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public bool IsValid { get; set; }
            public string ValidationMessage { get; set; }
        }
        public TreeControls.Tree.TreeList _treeList = null;
        private bool TreeLoaded = false;
		/// <summary>
		/// Filled from SynchronizationContext.Current every time the login command runs, and null
		/// before the first login attempt.
		/// </summary>
		private SynchronizationContext uiContext;
        /// <summary>
        /// Set to true when a matched VMware progress message has type TOTALLOCAL, and to false for
        /// every other matched type.
        /// </summary>
        private bool islocalprogress;
        MapDriveAuthWindow MapDriveDetails;
        bool bNetUseRespReceived = false;
        public long StartMillisecond;
        /// <summary>
        /// Cleared to null whenever a BackupRestoreResult message arrives, whatever its operation
        /// type.
        /// </summary>
        ProgressResponse cachedresponse = null;
        bool bcachedresponserecieved = false;
        bool bPauseBackup = false;
        public bool isCancelRestoreSuccess = false;
        private string selectedLocalDrive;
        private string selectedExpressDrive;
        /// <summary>
        /// Set to true after each VDDK download response has been handled, whether the download
        /// succeeded or failed.
        /// </summary>
        private bool bVDDKDownloadRespReceived = false;
        /// <summary>
        /// Combines the machine-wide CommonApplicationData folder with fixed subfolders and a file
        /// name. Being static readonly, it is computed once when the type is first initialized.
        /// </summary>
        private static readonly string ProgressFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BriveDor", "IBCOMMON", "vhdConvertProgress.txt");
        private RestoreCommonHeaderGrid restoreCommonHeaderVM;
        private bool _isRestoreSnapTrashVisible;
        private bool _showNextOnStep2;
        private Window _vmwarePopupWindow;

        /// <summary>
        /// Raised with the new password whenever code fills or clears VMWarePassword from saved or
        /// reset data, so the view can copy the value into its password box.
        /// </summary>
        public event UpdateVMWarePasswordHandler UpdateVMWarePassword;
        public event AddChildrenToTreeViewHandler AddChildrenToTreeView;
        public bool VMWareAnyOneRestoreFail
        {
            get;set;
        }
        /// <summary>
        /// Raised by the IsFullScreenExpand setter: true when the left grid becomes hidden, false
        /// when it is shown again.
        /// </summary>
        public event Action<bool> ChangeLeftGridSize;
		#region -- Singleton implementation

		/// <summary>
		/// Lock object used only by the Instance getter while the single instance is being created.
		/// </summary>
		public static readonly object signleTonLockObj = new object();

		private static VMWareViewModel instance = null;

		// Thread safe or double-checked singleton
		public static VMWareViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					lock (signleTonLockObj)
					{
						// The second check inside the lock covers a thread that waited on the
						// lock. Without it, that thread would create a second instance after
						// another thread had already built one.
						if (instance == null)
							instance = new VMWareViewModel();
					}
				}
				return instance;
			}
		}
        /// <summary>
        /// Set to true only when a VDDK download succeeds. Nothing in this class sets it back to
        /// false.
        /// </summary>
        public static bool bVDDKDownLoadSuccess { get; set; }
		#endregion

		#region--Constructor.
		/// <summary>
		/// Creates the child view models and relay commands, gives the port its default of "443",
		/// and subscribes to selection and language changes. All steps share one try, so an
		/// exception stops every assignment after the one that threw.
		/// </summary>
		private VMWareViewModel()
        {
            try
            {
                VMwareRestoreVM = new VMwareRestoreViewModel();
                bgwVMwareRestore = new BackgroundWorker();
                VMwareBackupVM = new VMwareBackupViewModel();
                // The backing field starts false, so this counts as a change. The setter therefore
                // also copies true into ServerBackupViewModel.Instance.IsLoginButtonEnabled.
                IsLoginButtonEnabled = true;
                VMWarePort = "443";
                // The IP list has to exist before LoadVMWareLoginDetails or
                // LoadLoginDetailsVMHostType add to it or clear it.
                VMWareIPcomboBoxitems = new ObservableCollection<ComboBoxItem>();
                // The backing field is already false, so the setter's guard skips the assignment
                // and IsLoginButtonEnabled is not touched here.
                VMWareConnectingLabelVisible = false;
                IsVMWareRestoreButtonEnabled = true;
                // All commands created here can always execute, because their can-execute
                // delegates return true.
                LogintoELXiCommand = new RelayCommand(LogintoELXiCommandExecute, o => { return true; });
                CancelVMwareLoginCommand = new RelayCommand(CancelVMwareLoginCommandExecute, o => { return true; });
                VMWareResetLoginDetailsCommand = new RelayCommand(VMWareResetLoginDetailsCommandExecute, o => { return true; });
                TempPathFileBrowserCommand = new RelayCommand(o => TempPathFileBrowserCommandExecute(o), o => { return true; });
                VMWareRemoveSelectedCredentialsCommand = new RelayCommand(VMWareRemoveSelectedCredentialsCommandExecute, o => { return true; });
                VMWareRemoveAllCredentialsCommand = new RelayCommand(VMWareRemoveAllCredentialsCommandExecute, o => { return true; });
                OnHelpVMWareRestoreCommand = new RelayCommand(OnHelpVMWareRestoreCommandExecute);
                PasswordChangedCommand = new RelayCommand(PasswordChangedCommandExecute, o => true);
                // SelectedVMs gets its value from a property initializer, which runs before the
                // constructor body, so the collection already exists when the handler is attached.
                SelectedVMs.CollectionChanged += SelectedVMs_CollectionChanged;
                ViewModelService.Instance.ApplicationLanguageChanged += Instance_ApplicationLanguageChanged;

            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        /// <summary>
        /// Resets the login button text after a language change, choosing a vCenter or ESX key from
        /// the current checkbox state. The VMWareVcenterChecked setter, by contrast, uses the
        /// single VMWARE_LOGIN key in both branches.
        /// </summary>
        private void Instance_ApplicationLanguageChanged()
        {
            if (_vmwareVcenterChecked)
                LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_VCENTER");
            else
                LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ESX");
        }

        #region -- Restore Code.
        /// <summary>
        /// Records the profile name that the restore is running under, then passes the message to
        /// the parser. Any exception is logged and goes no further.
        /// </summary>
        private void RestoreProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = e.ProfileName;
                ParseProgressMessage(e);
            }
            catch (Exception e1)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreProgressResponseReceived: " + e1.Message.ToString());
            }
        }

        private void ParseProgressMessage(ProgressResponse response)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = response.ProfileName;
                // Splitting with StringSplitOptions.None keeps empty fields, so each value stays
                // at its position when the array is handed to the parser in restore mode.
                AttributeDetails attribdet = ProgressParser.GetAttributeDetailsFromXml(response.Contents.Split(new string[] { "::" }, StringSplitOptions.None), "restore");
                if (attribdet != null)
                {
                    // While the restore is paused, incoming progress is dropped rather than
                    // stored, so the display picks up again with the next message after resume.
                    if (RestoreProgressViewModel.Instance.IsBackupPaused == false)
                        RestoreProgressViewModel.Instance.FillVmwareRestoreProgress(attribdet);//Update progress
                }
            }
            catch (Exception e1)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ParseProgressMessage: "+e1.Message.ToString());
            }
        }
        public RestoreCommonHeaderGrid RestoreCommonHeaderVM
        {
            get
            {
                return restoreCommonHeaderVM;
            }
            set
            {
                restoreCommonHeaderVM = value;
                RaisePropertyChanged("RestoreCommonHeaderVM");
            }
        }

        /// <summary>
        /// Handles the reply to a VDDK download request. A failure shows its message unless the
        /// message is empty or contains the user-cancel text. A success sets the static flag and
        /// stops listening for TCP messages.
        /// </summary>
        private void HandleVDDKDownloadResponse(bool IsSuccess, string ErrorMessage)
        {
            try
            {
                ObjUtil.Write_Trace("VMWareControl: Received AdvanceBackupResponse for HandleVDDKDownloadResponse TCP message.");
                if (!IsSuccess)
                {
                    if (!ErrorMessage.Contains("Operation canceled by user. Form was closed while operation was in progress.") && !String.IsNullOrEmpty(ErrorMessage))
                    {
                        BriveDorMessageBoxForm.Show(ErrorMessage, PopupType.INFO, WindowType.STANDARD, false);
                    }
                    return;
                }
                else
                {
                    bVDDKDownLoadSuccess = true;
                    // Sleeps for two seconds on whichever thread delivered the message before the
                    // handler is detached.
                    Thread.Sleep(2000);
                    // After this, the TCP client no longer calls Instance_MessageReceived, so
                    // login, progress and result messages stop reaching this view model until the
                    // handler is attached again.
                    GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(ex));
            }
        }
        #endregion
        #region properties.
        /// <summary>
        /// Like most flags in this class, the setter raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public bool IsCommonHeaderVisible
        {
            get { return _isCommonHeaderVisible; }
            set
            {
                if (_isCommonHeaderVisible != value)
                {
                    _isCommonHeaderVisible = value;
                    RaisePropertyChanged("IsCommonHeaderVisible");

                }
            }
        }
        public bool IsRestoreGridEnabled
        {
            get { return _isRestoreGridEnabled; }
            set
            {
                if (_isRestoreGridEnabled != value)
                {
                    _isRestoreGridEnabled = value;
                    RaisePropertyChanged("IsRestoreGridEnabled");
                }
            }
        }

        public bool IsVersionUIVisible
        {
            get
            {
                return _isVersionUIVisible;
            }
            set
            {
                if (_isVersionUIVisible != value)
                {
                    _isVersionUIVisible = value;
                    RaisePropertyChanged("IsVersionUIVisible");
                }
            }
        }

        public bool IsRestoreSnapTrashVisible
        {
            get { return _isRestoreSnapTrashVisible; }
            set
            {
                if (_isRestoreSnapTrashVisible != value)
                {
                    _isRestoreSnapTrashVisible = value;
                    RaisePropertyChanged("IsRestoreSnapTrashVisible");
                }
            }
        }

        /// <summary>
        /// Unlike the guarded setters around it, this one raises PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        public bool ShowNextOnStep2
        {
            get { return _showNextOnStep2; }
            set
            {
                _showNextOnStep2 = value;
                RaisePropertyChanged("ShowNextOnStep2");
            }
        }

        /// <summary>
        /// Starts as true through its backing field, and is set to false when a login succeeds in
        /// restore mode.
        /// </summary>
        public bool IsLoginSucceed
        {
            get { return _isLoginSucceed; }
            set
            {
                if (_isLoginSucceed != value)
                {
                    _isLoginSucceed = value;
                    RaisePropertyChanged("IsLoginSucceed");
                }
            }
        }

		#endregion
		/// <summary>
		/// Computed again on every read. All returns true for an empty collection, so having no VMs
		/// selected counts as a valid form. Change notifications come from the two handlers below.
		/// </summary>
		public bool IsFormValid => SelectedVMs.All(vm => vm.IsValid);
		/// <summary>
		/// Keeps a PropertyChanged subscription on every VM added to SelectedVMs and removes it
		/// from VMs taken out. It then tells the view that IsFormValid may have changed.
		/// </summary>
		private void SelectedVMs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			try
			{
				if (e.NewItems != null)
				{
					foreach (VMDisplayModel vm in e.NewItems)
						vm.PropertyChanged += VMItem_PropertyChanged;
				}
				if (e.OldItems != null)
				{
					foreach (VMDisplayModel vm in e.OldItems)
						vm.PropertyChanged -= VMItem_PropertyChanged;
				}

				RaisePropertyChanged(nameof(IsFormValid));
			}
			catch (Exception ex)
			{
                ObjUtil.Write_Trace("Exception in SelectedVMs_CollectionChanged :" + ex.Message);
			}
		}
		/// <summary>
		/// Only changes to a VM's IsValid property re-raise IsFormValid. Changes to any other VM
		/// property are ignored here.
		/// </summary>
		private void VMItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				if (e.PropertyName == nameof(VMDisplayModel.IsValid))
					RaisePropertyChanged(nameof(IsFormValid));
			}
			catch (Exception ex)
			{
				ObjUtil.Write_Trace("Exception in VMItem_PropertyChanged :" + ex.Message);
			}
		}
		#region -- Backup Code.
		/// <summary>
		/// Estimated remaining seconds scale elapsed time by the uncompleted bytes. Example: 40 s
		/// elapsed for 200 of 1000 bytes gives 40/200*800 = 160 s. A zero completed size throws a
		/// divide-by-zero inside the try, so the method then returns 0.
		/// </summary>
		internal static decimal CalculateEstimatedTime(string strTotalSize, string strCompletedSize, TimeSpan ts)
        {
            decimal estTimeInSeconds = 0;
            try
            {
                long iTotalSize = 0;
                long iCompletedSize = 0;
                // Convert.ToInt64 turns a null string into 0 and throws on text that is not a
                // number. Either way the catch returns the starting value 0.
                iTotalSize = Convert.ToInt64(strTotalSize);
                iCompletedSize = Convert.ToInt64(strCompletedSize);
                // Despite its name this ratio is seconds per byte, not bytes per second; it is
                // multiplied by the remaining bytes below.
                decimal ratioBytePerSecond = (decimal)ts.TotalSeconds / iCompletedSize;
                // If completed is larger than total the result is negative. For example, 10 s
                // elapsed for 1000 of 800 bytes gives 0.01 × -200 = -2.
                estTimeInSeconds = ratioBytePerSecond * (iTotalSize - iCompletedSize);
            }
            catch (Exception ex)
            {

            }
            return estTimeInSeconds;
        }
        #endregion
        
        /// <summary>
        /// Rebuilds a backslash path with a new VM folder and disk name while keeping the
        /// datastore. With four segments the old VM name stays as the second segment; with three it
        /// is dropped. Any other segment count returns an empty string.
        /// </summary>
        private string GetModifiedVMPath(string oldPath, string newVMName, string newVmdkName)
        {
            string strModVMPath = string.Empty;
            try
            {
                // RemoveEmptyEntries means leading or doubled backslashes do not add segments. For
                // example, "\\ds1\\vm\\d.vmdk" still splits into three items.
                string[] VMPathItems = oldPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                // Example: "ds1\\oldvm\\a\\b.vmdk" with new names "vm2" and "d.vmdk" gives
                // "ds1\\oldvm\\vm2\\d.vmdk".
                if (VMPathItems.Length == 4)
                {
                    string strDataStore = VMPathItems[0];
                    string strOldVMName = VMPathItems[1].ToString().Trim();
                    // DirectorySeparatorChar is a backslash on Windows, which matches the
                    // separator used for the split. Only the old VM name is trimmed. The datastore
                    // segment keeps any spaces it has.
                    strModVMPath = strDataStore + System.IO.Path.DirectorySeparatorChar + strOldVMName + System.IO.Path.DirectorySeparatorChar + newVMName + System.IO.Path.DirectorySeparatorChar + newVmdkName;
                }
                else if (VMPathItems.Length == 3)
                {
                    string strDataStore = VMPathItems[0];
                    strModVMPath = strDataStore + System.IO.Path.DirectorySeparatorChar + newVMName + System.IO.Path.DirectorySeparatorChar + newVmdkName;
                }
            }
            catch (Exception ex)
            {

            }
            return strModVMPath;
        }

        /// <summary>
        /// Builds the ordered set of settings keys for a new VM. The fixed keys come first in this
        /// order, then the SCSI controller entries sorted by key, so the output order does not
        /// depend on the order of the input dictionary.
        /// </summary>
        private OrderedDictionary PrepareHashTable(long vmSize, string guestId, int memoryMBInt, OrderedDictionary scsiControllers, int numberOfCPUInt, string networkAdapter, string networkAdapter1, string firmWare, int videoNumDisplayInt, long videoRamSizeInt, long videoGraphicsMemoryInt, bool videoGraphicsMemoryBool, bool video3dSupportBool, string video3dRender, bool video3GraphicsMemoryBool)
        {
            // OrderedDictionary keeps the order of insertion, so the keys come back in exactly the
            // order they are added below.
            OrderedDictionary ht = new OrderedDictionary();
            try
            {
                ht.Add("vmdkbytes", vmSize);
                ht.Add("guestid", guestId);
                // The key is spelled "memeory_inmb". Whatever reads this table must match that
                // spelling, so it must not be corrected here alone.
                ht.Add("memeory_inmb", memoryMBInt);
                ht.Add("numcpu", numberOfCPUInt);
                ht.Add("network_adapter", networkAdapter);
                ht.Add("network_adapter1", networkAdapter1);
                ht.Add("firmware", firmWare);
                ht.Add("videonumdisplay", videoNumDisplayInt);
                ht.Add("videoramsize", videoRamSizeInt);
                ht.Add("videographicsmemory", videoGraphicsMemoryInt);
                ht.Add("bvideoramsizespecified", videoGraphicsMemoryBool);
                ht.Add("bvideo3dsupport", video3dSupportBool);
                ht.Add("svideo3drender", video3dRender);
                ht.Add("bvideo3graphicsmemory", video3GraphicsMemoryBool);
                // A duplicate key makes OrderedDictionary.Add throw. The catch below then returns
                // the table filled up to that point.
                foreach (string scsi_key in scsiControllers.Keys.Cast<string>().ToList().OrderBy(key => key))
                {
                    ht.Add(scsi_key, scsiControllers[scsi_key]);
                }
            }
            catch (Exception ex)
            {

            }
            return ht;
        }

        /// <summary>
        /// Filters disk paths by sType. "vmnames" returns the distinct datastore\VM keys. "vmdk"
        /// returns the disk names under the key equal to sVmName, and "fullpath" returns the full
        /// paths under that key. The match ignores case and surrounding spaces. Paths that are
        /// neither three nor four segments long leave an empty key, so they match only an empty
        /// sVmName.
        /// </summary>
        private List<string> GetVmNameDetails(List<string> VmdkListItems, string sVmName, string sType)
        {
            List<string> vNameDetails = new List<string>();
            try
            {
                foreach (string vmdk in VmdkListItems)
                {
                    string sDataStore = string.Empty;
                    string sVmDetails = string.Empty;
                    string sFullPath = string.Empty;
                    string strVmname = string.Empty;
                    // Example: "vmdk=ds1\\vm1\\d1.vmdk" has three segments, so the key is
                    // "ds1\\vm1" and the disk is "d1.vmdk". "ds1\\vm1\\sub\\d2.vmdk" has four, so
                    // the key is "ds1\\vm1\\sub" and the disk is "d2.vmdk".
                    string[] lstVMDetails = vmdk.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if (lstVMDetails.Length == 4)
                    {
                        // The "vmdk=" prefix is stripped so the key starts with the datastore
                        // name.
                        sDataStore = lstVMDetails[0].ToString().Replace("vmdk=", string.Empty) + System.IO.Path.DirectorySeparatorChar + lstVMDetails[1].ToString().Trim();
                        sVmDetails = lstVMDetails[3].ToString().Trim();
                        // With four segments the key includes the third segment, and only the last
                        // segment is taken as the disk name.
                        sDataStore = sDataStore + System.IO.Path.DirectorySeparatorChar + lstVMDetails[2].ToString().Trim();
                        sFullPath = vmdk;
                    }
                    else if (lstVMDetails.Length == 3)
                    {
                        sDataStore = lstVMDetails[0].ToString().Replace("vmdk=", string.Empty) + System.IO.Path.DirectorySeparatorChar + lstVMDetails[1].ToString().Trim();
                        // In the three-segment case the disk name is taken without trimming, while
                        // the four-segment case trims it.
                        sVmDetails = lstVMDetails[2];
                        sFullPath = vmdk;
                    }
                    switch (sType)
                    {
                        case "vmnames":
                            // List.Contains compares with case, so keys that differ only in case
                            // are both listed for "vmnames". The "vmdk" and "fullpath" branches
                            // match sVmName without regard to case.
                            if (!vNameDetails.Contains(sDataStore))
                            {
                                vNameDetails.Add(sDataStore);
                            }
                            break;
                        case "vmdk":
                            // sVmName is only read in the "vmdk" and "fullpath" branches. A null
                            // value throws there, and the catch returns whatever was collected up
                            // to that point.
                            if (sVmName.Trim().ToLower() == sDataStore.Trim().ToLower())
                            {
                                if (!vNameDetails.Contains(sVmDetails))
                                {
                                    vNameDetails.Add(sVmDetails);
                                }
                            }
                            break;
                        case "fullpath":
                            if (sVmName.Trim().ToLower() == sDataStore.Trim().ToLower())
                            {
                                if (!vNameDetails.Contains(sFullPath))
                                {
                                    vNameDetails.Add(sFullPath);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return vNameDetails;
        }

        /// <summary>
        /// Clears the login form. The placeholder item goes through the SelectedVMWareIP setter,
        /// which sets the IP to empty and looks up saved details for an empty key. The port is left
        /// as it was.
        /// </summary>
        private void VMWareResetLoginDetailsCommandExecute(object o)
        {
            try
            {
                VMWareIPAdress = string.Empty;
                SelectedVMWareIP = new ComboBoxItem() { item = "" };
                VMWareUserName = string.Empty;
                VMWarePassword = string.Empty;
                // The event tells the view to clear its password box, because the password is not
                // data-bound.
                UpdateVMWarePassword?.Invoke(VMWarePassword);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns true when any character lies above 127, so it is really a non-ASCII test. Null
        /// or empty input is logged and gives false.
        /// </summary>
        public bool IsUnicode(string input)
        {
            try
            {
                if (string.IsNullOrEmpty(input))
                {
                    throw new ArgumentException("Input cannot be null or empty.");
                }
                // Any stops at the first matching character. For example, "café" returns true at
                // "é", whose code 233 is above 127.
                return input.Any(c => c > 127);
            }
            catch (ArgumentException ex)
            {
                ObjUtil.Write_Trace("Argument exception: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("An error occurred: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Fills the login fields from the saved entry for the selected IP. The containment test
        /// uses the raw item, but the lookup trims it, so an item with surrounding spaces that is
        /// present only untrimmed can throw. That exception is swallowed.
        /// </summary>
        public void VMWareLoginSelectionchanged()
        {
            try
            {
                VMLoginDetails vmobj = new VMLoginDetails();
                // If SelectedVMWareIP is null this line throws a NullReferenceException, which the
                // empty catch below swallows, so the form stays unchanged.
                if (VMWareDictLoginDetails.ContainsKey(SelectedVMWareIP.item))
                {
                    // VMLoginDetails is a struct, so vmobj holds a copy. Changes to vmobj would
                    // not reach the dictionary unless the copy were stored back.
                    vmobj = VMWareDictLoginDetails[SelectedVMWareIP.item.Trim()];
                    VMWareIPAdress = vmobj.ip;
                    VMWarePort = vmobj.port;
                    VMWareUserName = vmobj.username;
                    VMWarePassword = vmobj.Password;
                    UpdateVMWarePassword?.Invoke(VMWarePassword);
                    // The reset button is not shown while a connection attempt is in progress.
                    if (VMWareConnectingLabelVisible == false)
                        VMWareResetButtonVisible = true;
                    // The comparison is exact. Only the lowercase "vcenter" that
                    // SaveVMWareLoginDetails writes selects vCenter mode. Any other value, null
                    // included, selects ESX, and the checkbox setter updates VMwarehostType to
                    // match.
                    if (vmobj.hosttype == "vcenter")
                        VMWareVcenterChecked = true;
                    else
                        VMWareVcenterChecked = false;
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Reloads the saved credentials into the IP list and the dictionary. The hosttype argument
        /// is not used for filtering.
        /// </summary>
        private void LoadVMWareLoginDetails(string hosttype)
        {
            string sDataToParse = string.Empty;
            string sCredentials = string.Empty;
            string strPassword = string.Empty;
            string strIP = string.Empty;
            try
            {
                VMWareLoginErrorMessage = "";
                sCredentials = ObjUtil.Read_VMCredential();//This is read from the VMCredentials.ini file in ProgramData.
                if (string.IsNullOrEmpty(sCredentials))
                {
                    // An empty credentials file returns before the form and the IP list are
                    // cleared, so entries loaded earlier stay on screen.
                    return;
                }
                // Bare ampersands and apostrophes are escaped so that XmlReader can parse each
                // line. The save routines reverse this before writing the file.
                sCredentials = sCredentials.Replace("&", "&amp;");
                sCredentials = sCredentials.Replace("'", "&apos;");
                // Each non-empty line is handled as one self-contained <item .../> element.
                string[] lstVMData = sCredentials.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // The form is reset before parsing. If the file has no usable lines, the user sees
                // blank fields with the default port "443".
                VMWareIPcomboBoxitems.Clear();
                VMWareIPAdress = "";
                VMWarePort = "443";
                VMWareUserName = "";
                VMWarePassword = "";
                UpdateVMWarePassword?.Invoke(VMWarePassword);

                // The dictionary is not cleared here. An IP loaded earlier keeps its earlier
                // details even if the file now holds different values for it.
                foreach (string vmdata in lstVMData)
                {
                    VMLoginDetails LoginDetail = new VMLoginDetails();
                    // This is a plain substring test, so any line containing the letters "ip" is
                    // parsed. A line that is not well-formed XML throws, which ends the loop and
                    // skips every line after it.
                    if (vmdata.Contains("ip"))
                    {
                        XmlReader reader = XmlReader.Create(new StringReader(vmdata));
                        // Read moves to the first node, the item element, so GetAttribute can read
                        // its attributes. A missing attribute gives null.
                        reader.Read();
                        LoginDetail.hosttype = reader.GetAttribute("hosttype");
                        LoginDetail.ip = strIP = reader.GetAttribute("ip");
                        LoginDetail.port = reader.GetAttribute("port");
                        LoginDetail.username = reader.GetAttribute("username");
                        strPassword = reader.GetAttribute("password");
                        // Passwords are stored encrypted and decrypted here. The save methods
                        // encrypt them again with EncryptPwd before writing.
                        strPassword = GarviNix.Utility.Util.DecryptPwd(strPassword);
                        LoginDetail.Password = strPassword;
                        if (!string.IsNullOrEmpty(strIP))
                        {
                            ComboBoxItem cmbitems = new ComboBoxItem();
                            cmbitems.item = strIP;
                            VMWareIPcomboBoxitems.Add(cmbitems);
                        }
                        // Only the first entry per IP is kept in the dictionary. The combo box,
                        // however, still gets one entry per line, so duplicate IPs can show up
                        // twice.
                        if (!string.IsNullOrEmpty(strIP) && !VMWareDictLoginDetails.ContainsKey(strIP))
                            VMWareDictLoginDetails.Add(strIP, LoginDetail);

                        reader.Close();
                        reader = null;
                    }
                }
                // Selecting the first item loads its fields. This also happens through the
                // SelectedVMWareIP setter.
                if (VMWareIPcomboBoxitems.Count > 0)
                {
                    // The SelectedVMWareIP setter already loads this item's details, and the call
                    // on the next line loads them a second time with the same result.
                    SelectedVMWareIP = VMWareIPcomboBoxitems[0];
                    VMWareLoginSelectionchanged();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in Settings.LoadMapDriveDetails: " + ex.Message);
            }
        }
        /// <summary>
        /// Adds the IP of the first saved entry whose hosttype matches, and returns whether one was
        /// found. The loop breaks before reader.Close on a match.
        /// </summary>
        private bool LoadLoginDetailsVMHostType(string hosttype)
        {
            string sDataToParse = string.Empty;
            string sCredentials = string.Empty;
            bool success = false;
            try
            {
                sCredentials = ObjUtil.Read_VMCredential();//This is read from the VMCredentials.ini file in ProgramData.
                if (string.IsNullOrEmpty(sCredentials))
                {
                    return false;
                }
                sCredentials = sCredentials.Replace("&", "&amp;");
                sCredentials = sCredentials.Replace("'", "&apos;");
                string[] lstVMData = sCredentials.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string vmdata in lstVMData)
                {
                    VMLoginDetails LoginDetail = new VMLoginDetails();
                    if (vmdata.Contains("ip"))
                    {
                        XmlReader reader = XmlReader.Create(new StringReader(vmdata));
                        reader.Read();
                        LoginDetail.hosttype = reader.GetAttribute("hosttype");
                        // The host type is compared with case. The loop stops at the first match,
                        // and items are added to the IP list without clearing it first.
                        if (LoginDetail.hosttype == hosttype)
                        {
                            ComboBoxItem cmbitems = new ComboBoxItem();
                            cmbitems.item = reader.GetAttribute("ip");
                            VMWareIPcomboBoxitems.Add(cmbitems);
                            success = true;
                            break;
                        }

                        reader.Close();
                        reader = null;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return success;
        }

        /// <summary>
        /// Validates the form and, on the backup path, starts the async login. This is async void,
        /// so exceptions after the await stay inside this try and never reach the caller.
        /// </summary>
        public async void LogintoELXiCommandExecute(object o)
        {
            try
            {
                // The context is captured here so later work can post back to the UI thread.
                uiContext = SynchronizationContext.Current;
                IsVMWareLoginErrorMessageVisible = false;

                // Only dotted IPv4 addresses are accepted, with each octet between 0 and 255. Host
                // names and IPv6 addresses are rejected here.
                Regex regex = new Regex(@"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");


                if (string.IsNullOrEmpty(Instance.VMWareIPAdress) || !regex.IsMatch(Instance.VMWareIPAdress))
                {
                    VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_1");
                    // The "/vCenter" suffix is added only when the backup radio button is
                    // selected, in this check and in each check below.
                    if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                        VMWareLoginErrorMessage += "/vCenter";
                    IsVMWareLoginErrorMessageVisible = true;
                    return;
                }

                // The stored VMware version is cleared before each attempt. A successful login
                // response writes it back.
                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareVersion", string.Empty);

                // The PasswordBox is passed as the parameter because its password cannot be bound.
                if (o != null)
                {
                    VMWarePassword = (o as PasswordBox).Password;
                    Instance.VMWarePassword = VMWarePassword;
                }
                // The IP check is repeated inside this block, but the IP already passed the regex
                // above, so in practice only the port, user and password checks can fire here.
                if (string.IsNullOrEmpty(Instance.VMWareIPAdress) || string.IsNullOrEmpty(Instance.VMWarePort) || string.IsNullOrEmpty(Instance.VMWarePassword) || string.IsNullOrEmpty(Instance.VMWareUserName))
                {
                    IPAddress ip = null;
                    // IPAddress.TryParse is applied to the trimmed text as a second check on the
                    // address.
                    if (string.IsNullOrEmpty(Instance.VMWareIPAdress) || !(IPAddress.TryParse(Instance.VMWareIPAdress.Trim(), out ip)))
                    {
                        VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_1");
                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            VMWareLoginErrorMessage += "/vCenter";
                        IsVMWareLoginErrorMessageVisible = true;
                        return;
                    }
                    else if (string.IsNullOrEmpty(VMWarePort))
                    {
                        VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_2");
                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            VMWareLoginErrorMessage += "/vCenter";
                        IsVMWareLoginErrorMessageVisible = true;
                        return;
                    }
                    else if (string.IsNullOrEmpty(VMWareUserName))
                    {
                        VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_3");
                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            VMWareLoginErrorMessage += "/vCenter";
                        IsVMWareLoginErrorMessageVisible = true;
                        return;
                    }
                    else if (string.IsNullOrEmpty(VMWarePassword))
                    {
                        VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_4");
                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            VMWareLoginErrorMessage += "/vCenter";
                        IsVMWareLoginErrorMessageVisible = true;
                        return;
                    }
                }

                // vmLoginCmd is built but not used further in this method.
                VMwareLoginCommand vmLoginCmd = new VMwareLoginCommand(Instance.VMWareIPAdress, Instance.VMWarePort, Instance.VMWareUserName, Instance.VMWarePassword, Instance.VMwarehostType);

                var vmIP = Instance.VMWareIPAdress;
                var vmUser = Instance.VMWareUserName;
                var vmPass = Instance.VMWarePassword;
                var vmPort = Instance.VMWarePort;

                // In restore mode the method does nothing more after validation, and no login
                // request is sent from here.
                if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                {
                    // The await resumes on the context captured when the command started.
                    // Exceptions thrown by the task come back here and land in the catch below.
                    await VMwareBackupVM.PerformVMwareBackupLoginAsync(vmIP, vmUser, vmPass, vmPort);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Bumping the request id makes any pending login response compare as stale.
        /// </summary>
        private void CancelVMwareLoginCommandExecute(object o)
        {
            try
            {
                InvalidateVmwareLoginRequest();
                VMWareConnectingLabelVisible = false;
                // Once the pending request no longer counts, the reset button is shown again so
                // the user can edit the fields.
                VMWareResetButtonVisible = true;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Opens the folder picker with a localized title. An empty result, from cancel or error,
        /// leaves VMWareTempPath as it was.
        /// </summary>
        private void TempPathFileBrowserCommandExecute(object o)
        {
            string title = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR");

            string strBackupLocation = this.GetSelectedPath(title, o);
            if (!string.IsNullOrEmpty(strBackupLocation))
            {
                VMWareTempPath = strBackupLocation;
            }
        }
        /// <summary>
        /// Opens a modal folder picker owned by the window that contains obj. Returns the chosen
        /// full path, or an empty string on cancel or error. The owner is disabled before the
        /// dialog opens, and this method does not re-enable it.
        /// </summary>
        private string GetSelectedPath(string title, object obj)
        {
            try
            {
                TreeViewWindow treeViewWindow = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.MAPDRIVE, false, null, FileSelectionType.FOLDERS, true, "");
                UserControl ucontrol = obj as UserControl;
                // If obj is not a UserControl, GetWindow gets null and throws. The catch then logs
                // the error and returns an empty string.
                treeViewWindow.Owner = Window.GetWindow(ucontrol);
                treeViewWindow.Owner.IsEnabled = false;
                bool? result = treeViewWindow.ShowDialog();
                // ShowDialog blocks until the picker closes. Only an explicit true result leads to
                // reading the selection.
                if (result.Value == true)
                {
                    if (treeViewWindow.CustomTree.SelectedTreeItem != null)
                    {
                        string strSelectedFullPath = treeViewWindow.CustomTree.SelectedTreeItem.FullPath;
                        if (!string.IsNullOrWhiteSpace(strSelectedFullPath))
                        {
                            return strSelectedFullPath;
                        }
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                string sErrLocMsg = "Location: " + this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(sErrLocMsg);
                return string.Empty;
            }
        }
        /// <summary>
        /// Accepts only a folder named Constants.VMWARE_BKP_FOLDER. Any other choice shows a
        /// message and recurses to open the picker again, so the user gets asked until they cancel
        /// or pick a valid folder.
        /// </summary>
        private string GetSelectedPathforRestore(string title, object obj)
        {
            try
            {
                TreeViewWindow treeViewWindow = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.MAPDRIVE, false, null, FileSelectionType.FOLDERS, true, "");
                UserControl ucontrol = obj as UserControl;
                treeViewWindow.Owner = Window.GetWindow(ucontrol);
                treeViewWindow.Owner.IsEnabled = false;
                bool? result = treeViewWindow.ShowDialog();
                string strSelectedFullPath = "";
                if (result.Value == true)
                {
                    if (treeViewWindow.CustomTree.treeView.SelectedItem != null)
                    {
                        // The folder name must equal Constants.VMWARE_BKP_FOLDER exactly, case
                        // included. For example, a folder whose name differs only in case is
                        // rejected.
                        if ((treeViewWindow.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).Name.Equals(Constants.VMWARE_BKP_FOLDER))
                        {
                            strSelectedFullPath = (treeViewWindow.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                            if (!string.IsNullOrWhiteSpace(strSelectedFullPath))
                            {
                                // The chosen folder is also stored on the restore view model
                                // before it is returned, so the view shows it as the source
                                // folder.
                                VMwareRestoreVM.VMWareBackupSetFolder = strSelectedFullPath;//Sets the value to display the source folder.
                                return strSelectedFullPath;
                            }
                        }
                        else
                        {
                            IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_BACKUP_FOLDER") + "'" + Constants.VMWARE_BKP_FOLDER + "'", PopupType.INFO, WindowType.STANDARD, false);
                            // Each rejected choice adds another nested call. The path from the
                            // innermost call that ends with success or cancel becomes the result
                            // of every outer call.
                            strSelectedFullPath = GetSelectedPathforRestore(title, obj);
                        }
                    }
                }
                return strSelectedFullPath;
            }
            catch (Exception ex)
            {
                string sErrLocMsg = "Location: " + this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(sErrLocMsg);
                return string.Empty;
            }
        }
        #region Modified Backup ini file
        /// <summary>
        /// Sets or adds the line subtype=vcenter or subtype=esxi in the given ini file. Any server
        /// type other than "Vcenter" (ignoring case) counts as esxi. If the file is missing it is
        /// created with only that line. Only the first matching line is replaced.
        /// </summary>
        public void WriteSubtypeToIni(string serverType,string inipathFile)
        {
            string iniFilePath = inipathFile;
            // A null serverType throws here. The method has no try, so the exception reaches the
            // caller. For example, "VCENTER" gives "vcenter" and "ESXi" gives "esxi".
            string subtypeValue = serverType.Equals("Vcenter", StringComparison.OrdinalIgnoreCase) ? "vcenter" : "esxi";
            if (!File.Exists(iniFilePath))
            {
                SecureFile.WriteAllText(iniFilePath, $"subtype={subtypeValue}");
                return;
            }
            // Lines are kept as read, so other settings survive. Leading spaces are ignored when
            // matching, so "  SubType=esxi" is found and rewritten as "subtype=vcenter" without
            // the indent.
            List<string> lines = File.ReadAllLines(iniFilePath).ToList();
            bool subtypeFound = false;
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].TrimStart().StartsWith("subtype=", StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = $"subtype={subtypeValue}";
                    subtypeFound = true;
                    break;
                }
            }
            if (!subtypeFound)
            {
                lines.Add($"subtype={subtypeValue}");
            }
            SecureFile.WriteAllLines(iniFilePath, lines);
        }
        #endregion
		#region-- Location code
		/// <summary>
		/// Called with the destination-selection view model as sender. It records the local
		/// destination only when the backup is local-only. Otherwise selectedLocalDrive keeps its
		/// old value.
		/// </summary>
		internal void ConfigureBackupLocation(object sender,EventArgs e)
		{
            try
            {
                var obj = sender as OnlineLocalCloudDriveSelectionViewModel;
                if (VMwareBackupVM.VMWareLocalBackupOnly)
                    selectedLocalDrive = obj.LocalBackupDestination;
            }
            catch(Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VMWareViewModel.ConfigureBackupLocation: " + ex.Message.ToString());
            }
		}
        #endregion
        public void OnHelpVMWareRestoreCommandExecute(object o)
        {
            try
            {
                // The help page opens only when both the resource value and the base help URL are
                // non-empty. The two are joined by plain concatenation.
                if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("AdvHelpVmWVRst")) && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("AdvHelpVmWVRst"));
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns the path segment just before the first segment that starts with "[datastore", or
        /// an empty string when there is none or it is the first segment. Forward slashes are first
        /// normalized to backslashes.
        /// </summary>
        private string ExtractVMName(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    return string.Empty;

                // Example: "vmdk=host/vm1/[datastore1] vm1/d.vmdk" becomes host, vm1,
                // "[datastore1] vm1", d.vmdk. The match is at index 2, so "vm1" is returned.
                string[] Items = path.Replace("vmdk=", "")
                                     .Replace("/", "\\")
                                     .Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < Items.Length; i++)
                {
                    if (Items[i].StartsWith("[datastore", StringComparison.OrdinalIgnoreCase) && i >= 1)
                    {
                        return Items[i - 1];
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in ExtractVMName :" + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the saved backup.ini over the one in orgBackupiniFile, then deletes the saved
        /// copy. The copy must finish before the delete, or the original would be lost.
        /// </summary>
        public void RestoreBackupIni(string bkupinifile, string orgBackupiniFile)
        {
            try
            {
                // TrimEnd('\\') makes a folder path with or without a trailing backslash produce
                // the same backup.ini path.
                string originalini = Path.Combine(orgBackupiniFile.TrimEnd('\\'), "backup.ini");
                if (File.Exists(bkupinifile))
                {
                    // The third argument lets Copy overwrite an existing backup.ini.
                    File.Copy(bkupinifile, originalini, true);
                    ObjUtil.Write_Trace("Restored original backup.ini ");
                    SecureFile.Delete(bkupinifile);
                }
                else
                    ObjUtil.Write_Trace("Backup of ini file not found. Cannot restore original backup.ini");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in RestoreBackupIni :: " + ex.ToString());
            }
        }
        /// <summary>
        /// A value of "3" in the terminate file means cancel. Read errors count as not cancelled.
        /// </summary>
        internal bool CheckForRestoreCancel()
        {
            try
            {
                string sInputText = string.Empty;
                ObjUtil.Read_File_ASCII(Util.GetAppDataPath(), "sch_term_vmware_restore.txt", ref sInputText);
                // Trimming lets "3" followed by a line break count as a cancel. A value such as
                // "03" does not.
                if (sInputText.Trim() == "3")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Adds the last path segment of each VM entry to the cancelled set. The list passed by ref
        /// is only read.
        /// </summary>
        private void AddVMNameToCancelledCollection(ref List<string> lstVmNamesDetailsAll)
        {
            try
            {
                foreach (var name in lstVmNamesDetailsAll)
                {
                    // Takes the text after the last backslash. A name with no backslash is kept
                    // whole, because LastIndexOf returns -1.
                    string strName = name.Substring(name.LastIndexOf("\\") + 1);
                    // The Contains check lets each newly cancelled name be traced once. For
                    // example, "ds1\\vm1" adds and logs "vm1" only the first time it appears.
                    if (!VMwarerestoreVMCancelled.Contains(strName))
                    {
                        VMwarerestoreVMCancelled.Add(strName);
                        ObjUtil.Write_Trace("Cancelled VM: " + strName);
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareViewModel.AddVMNameToCancelledCollection: " + ex.Message.ToString());
            }
        }

        #region IPC Code (Listener)
        #region Property.
        /// <summary>
        /// Its value is set before the constructor body runs, and the constructor attaches the
        /// collection-changed handler to this instance.
        /// </summary>
        public ObservableCollection<VMDisplayModel> SelectedVMs { get; set; } = new ObservableCollection<VMDisplayModel>();


        #endregion
        #region -- Methods.
        /// <summary>
        /// Handles TCP messages off the UI thread. Changes to bound state go through
        /// Dispatcher.Invoke, and every exception is swallowed so the listener keeps running.
        /// </summary>
        public void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                // Messages are dispatched by their runtime type. Only AdvanceBackupResponse,
                // ProgressResponse and BackupRestoreResult are handled, and every other type is
                // ignored.
                if (message is AdvanceBackupResponse)
                {
                    AdvanceBackupResponse advResp = message as AdvanceBackupResponse;
                    AdvanceCommands type = advResp.CommandType;
                    switch (type)
                    {
                        case AdvanceCommands.VMwareLogin:
                            if (advResp != null)
                            {
                                if (advResp.IsSuccess)
                                {

                                    // Invoke is synchronous, so VMVersion is set before it is
                                    // written to the profile below.
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        VMVersion = advResp.VMVersion;
                                    }));
                                    try
                                    {//To store VMware login credentials
                                        // Each of IP, port and user name is kept as a
                                        // comma-separated autocomplete list in AutoComp.ini. A
                                        // value is appended only if it is not already present, and
                                        // Trim(',') removes the leading comma when the list was
                                        // empty.
                                        string ipaddrr = string.Empty;
                                        ObjUtil.ReadFromIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "IPAddress", ref ipaddrr);
                                        List<string> ipAdresses = new List<string>(ipaddrr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                        if (!ipAdresses.Contains(VMWareIPAdress))
                                        {
                                            ipaddrr = ipaddrr + "," + VMWareIPAdress;
                                            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "IPAddress", ipaddrr.Trim(','));
                                        }
                                        ipAdresses.Clear();
                                        ipaddrr = string.Empty;
                                        ObjUtil.ReadFromIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "Port", ref ipaddrr);
                                        ipAdresses = new List<string>(ipaddrr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                        if (!ipAdresses.Contains(VMWarePort))
                                        {
                                            ipaddrr = ipaddrr + "," + VMWarePort;
                                            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "Port", ipaddrr.Trim(','));
                                        }
                                        ipAdresses.Clear();
                                        ipaddrr = string.Empty;
                                        ObjUtil.ReadFromIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "UserName", ref ipaddrr);
                                        ipAdresses = new List<string>(ipaddrr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                        if (!ipAdresses.Contains(VMWareUserName))
                                        {
                                            ipaddrr = ipaddrr + "," + VMWareUserName;
                                            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + @"IBCOMMON\", "AutoComp.ini", "VMwareLogin", "UserName", ipaddrr.Trim(','));
                                        }
                                        ipAdresses.Clear();
                                    }
                                    catch (Exception ex)
                                    { }
                                    // The entry is saved from the current form fields, not from
                                    // the response, so whatever is in the fields when the reply
                                    // arrives is what gets stored.
                                    if (VMWareIPAdress != null)
                                        SaveVMWareLoginDetails();
                                    // VMVersion was set by the synchronous Invoke above, so the
                                    // version from the response is what gets written here.
                                    ObjUtil.WriteUserProfile(Util.GetAppDataPath() + @"IBCOMMON\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareVersion", VMVersion);
                                    // The DRIVESLIST host type saves the credentials but skips
                                    // updating the backup and restore screens.
                                    if (VMwarehostType != VMwareHostType.DRIVESLIST)
                                    {
                                        // This flag is set on the thread that delivered the
                                        // message, outside the dispatcher calls that follow.
                                        ServerBackupViewModel.Instance.IsVMwareLoginSuccess = true;
                                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                                        {

                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                // The as cast gives null if the response payload is
                                                // not a list of VirtualMachineInfo.
                                                VMWareVirtualMachines = advResp.Response as List<VirtualMachineInfo>;
                                                VMWareMachinesLoaded = true;
                                                VMWareConnectingLabelVisible = false;
                                                VMwareBackupVM.VMwareConnectSuccess();
                                            }));

                                        }
                                        // The backup and restore checks are independent, so if
                                        // both radio flags were true, both blocks would run.
                                        if (ServerBackupViewModel.Instance.IsVMWareRestoreRadioButton)//VMWare Restore
                                        {

                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                VMWareResetButtonVisible = false;
                                                VMWareConnectingLabelVisible = false;
                                                ServerBackupViewModel.Instance.IsVMWareRestoreTabVisible = true;
                                                IsLoginSucceed = false;
                                            }));
                                        }
                                    }
                                }
                                else
                                {
                                    // Error text is mapped to localized messages. An empty error
                                    // gets the generic message, known server phrases get specific
                                    // ones, and any other server text is shown unchanged.
                                    string strErrMessage;
                                    if (string.IsNullOrEmpty(advResp.ErrorMessage))
                                        strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_UNABLE_TO_CONN_VM_SERVER");
                                    else
                                    {
                                        strErrMessage = advResp.ErrorMessage;
                                        if (strErrMessage.Contains("The session is not authenticated."))
                                            strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_SESS_NOT_AUTH");
                                        else if (strErrMessage.Contains("Incorrect user name or password"))
                                            strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_6");
                                        else if (strErrMessage.Contains("Unable to connect to the remote server") || strErrMessage.Contains("The remote name could not be resolved"))
                                            strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_5");
                                    }
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        VMWareMachinesLoaded = true;
                                        VMWareConnectingLabelVisible = false;
                                        // The check-lock-check pattern shows the error popup at
                                        // most once until the flag is reset elsewhere.
                                        if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                        {
                                            // _object belongs to the single instance, so every
                                            // response uses the same lock. The lock is taken
                                            // inside the UI-thread invoke.
                                            lock (_object)
                                            {
                                                if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                                {
                                                    ServerBackupViewModel.Instance.VMWareErrorMsgShown = true;

                                                    BriveDorMessageBoxForm.Show(strErrMessage, PopupType.INFO, WindowType.TOPMOST, false);
                                                }
                                            }
                                        }
                                    }));
                                }
                            }
                            break;

                        case AdvanceCommands.VDDKDownload:
                            // The received flag is set after the handler returns, so it is also
                            // true after a failed download.
                            HandleVDDKDownloadResponse(advResp.IsSuccess, advResp.ErrorMessage);
                            bVDDKDownloadRespReceived = true;
                            break;
                    }
                }
                else if (message is ProgressResponse)
                {
                    try
                    {
                        string sPausebkp = string.Empty;
                        ProgressResponse resp = message as ProgressResponse;
                        // A failed-backup notice only hides the progress tab and skips all
                        // parsing.
                        if (resp.sCalledFrom.ToLower().Equals("vmwarebackupfailed"))
                        {
                            VMwareBackupVM.IsProgressTabVisible = false;
                            return;
                        }
                        string sdata = resp.Contents;
                        // StringSplitOptions.None keeps empty fields, so lst[0] is always the type
                        // field and lst[1] is the value later passed to UpdateBkpProgress.
                        string[] lst = sdata.Split(new string[] { "::" }, StringSplitOptions.None);
                        if (lst.Length == 0)
                        {
                            ObjUtil.Write_Trace("ERROR: VMware-Instance_MessageReceived()-Array empty. Contents value:" + sdata);
                            return;
                        }
                        ProgressType type;
                        try
                        {
                            string[] Contents = sdata.Split(new string[] { "::" }, StringSplitOptions.None);
                            AttributeDetails attribute = ProgressParser.GetAttributeDetailsFromXml(Contents, "backup");
                            // The destination is taken from the backup set name suffix or prefix,
                            // or from the numeric type in the first field: 23 is Express, 5 is
                            // Local and 1 is Online. short.Parse throws on a non-numeric field,
                            // and the catch then leaves the earlier selection in place.
                            if (attribute.fBackUpsetName.StartsWith("ExpressBackupSet_") || attribute.fBackUpsetName.ToLowerInvariant().EndsWith("[express]") || short.Parse(Contents[0]) == 23)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Express";
                            }
                            else if (attribute.fBackUpsetName.StartsWith("LocalBackupSet_") || attribute.fBackUpsetName.ToLowerInvariant().EndsWith("[local]") || short.Parse(Contents[0]) == 5)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Local";
                            }
                            else if (short.Parse(Contents[0]) == 1)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Online";
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error in SqlBackupViewModel.Instance_MessageReceived.SelectingTheBackuptypeRadioButton: " + ex.Message.ToString());
                        }
                        // Enum.Parse throws for a value that is not a ProgressType. The outer
                        // catch then drops the message silently.
                        type = (ProgressType)Enum.Parse(typeof(ProgressType), lst[0]);
                        // The Contains tests are case-sensitive. Example: a TOTAL message
                        // containing "MSG_ADV_VMWARE_BKPPROG" passes through the fourth clause,
                        // while a plain TOTAL message without VMware markers is ignored.
                        if (type == ProgressType.VMWARE || resp.Contents.Contains("VMware") || resp.Contents.Contains("IDVMwareBkset") || (type == ProgressType.TOTAL && (resp.Contents.Contains("IDVMwareBkset") || resp.Contents.Contains("MSG_ADV_VMWARE_BKPPROG"))) || (type == ProgressType.TOTALLOCAL && (resp.Contents.Contains("IDVMwareBkset") || resp.Contents.Contains("MSG_ADV_VMWARE_BKPPROG"))))
                        {
                            if (type == ProgressType.TOTALLOCAL)
                            {
                                islocalprogress = true;
                            }
                            else
                            {
                                islocalprogress = false;
                            }
                            bool isonline = false;
                            string currbackupsetName = string.Empty;
                            // The current backup set name is read from the profile entry named
                            // ExchangeCurrBackupSetName. It decides whether the progress counts as
                            // online and is passed along with it.
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref currbackupsetName);
                            // Set names ending in [local] or [express] count as not online. Every
                            // other name, including an empty one, counts as online.
                            if (currbackupsetName.Trim().ToLowerInvariant().EndsWith("[local]") || currbackupsetName.Trim().ToLowerInvariant().EndsWith("[express]"))
                            {
                                isonline = false;
                            }
                            else
                            {
                                isonline = true;
                            }
                            //filter out the backup failure notifications from dissolving the ui
                            if (resp.OpType == OpType.Backup || resp.Contents.Contains("VMware") || resp.Contents.Contains("IDVMwareBkset") || (resp.OpType == OpType.BackupApplication && !(resp.Contents.Contains("IDDiskImageBkset")) && !(resp.Contents.Contains("IDSystemImageBkset")) && !(resp.Contents.Contains("Disk Image local backup is in progress"))))
                            {
                                string sPausebkpSch = "";
                                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref sPausebkp);
                                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPausebkpSch);
                                // The destination kind, the operation type and the set name read
                                // above go along with the message, so the backup view model can
                                // choose how to show it.
                                VMwareBackupVM.UpdateBkpProgress(resp, lst[1], isonline, resp.OpType, currbackupsetName);
                            }
                        }
                    }
                    catch (ObjectDisposedException ex)
                    {
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else if (message is GarviNix.TCP.BackupRestoreResult)
                {
                    GarviNix.TCP.BackupRestoreResult Response = message as GarviNix.TCP.BackupRestoreResult;
                    string selectedIDEmailUser = "";
                    // Any backup or restore result clears the cached progress response, whatever
                    // its operation type.
                    cachedresponse = null;
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref selectedIDEmailUser);
                    // String.Compare with ignoreCase true matches "Backup", "backup" or "BACKUP".
                    if (String.Compare(Response.OpType, "Backup", true) == 0)
                    {
                        // Only scheduled backup results reset the progress UI here. Completion of
                        // a manual backup is not handled in this method.
                        if (Response.IsSchedule == true)//For Schedule
                        {
                            VMwareBackupVM.IsProgressTabVisible = false;
                            VMwareBackupVM.DummyProgressValue = 0;
                            // The stopwatch is stopped and reset, and the timer stopped, so the
                            // next backup starts its elapsed time from zero and the old display
                            // stops updating.
                            VMwareBackupVM.backupElapsed_Stopwatch.Stop();
                            VMwareBackupVM.backupElapsed_Stopwatch.Reset();
                            VMwareBackupVM.backupElapsed_Timer.Stop();
                            GarviNix.Utility.Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\" + "vmwbkp.txt");//vmwbkp.txt is deleted after backup gets completed(scheduled backup)
                            // After a scheduled backup finishes, the destination reverts to Online
                            // until a later progress message picks another.
                            CurrentOnlineLocalCloudDriveSelection = "Online";
                            VMwareBackupVM.VmwareBackupProgressInstance.ShowConnecting = false;
                            VMwareBackupVM.VmwareBackupProgressInstance.IsPauseVisible = false;
                            // The pause handler is detached so a later subscription does not make
                            // it fire twice.
                            ViewModelServices.BackupViewModelService.Instance.IsBackupPaused -= VMwareBackupVM.Instance_IsBackupPaused; 
                        }//End of Schedule    
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Set from progress messages to "Express", "Local" or "Online", and back to "Online" after
        /// a scheduled backup result. It raises no change notification.
        /// </summary>
        public string CurrentOnlineLocalCloudDriveSelection { get; set; }

        public event EventHandler<Util.StatusEventArgs> StopServicePolling;
        #endregion

        #endregion
        private string sVMWareSessionlog = string.Empty;
        #region -- Properties.
        #region HashTables.
        /// <summary>
        /// Keyed by trimmed IP. The save and remove-selected methods rebuild the credentials file
        /// from this dictionary, so it is the in-memory source for that file.
        /// </summary>
        public Dictionary<string, VMLoginDetails> VMWareDictLoginDetails = new Dictionary<string, VMLoginDetails>();
        /// <summary>
        /// UpdateDictionaryEsx clears it and fills it with the VM list of a single host IP.
        /// </summary>
        private Dictionary<string, List<VMWareVirtualMachineDetails>> VMwDictEsx = new Dictionary<string, List<VMWareVirtualMachineDetails>>();
        private Dictionary<string, List<VirtualMachineInfo>> VMwDictDataCenter = new Dictionary<string, List<VirtualMachineInfo>>();
        private Dictionary<string, List<VirtualMachineInfo>> VMwDictVCenter = new Dictionary<string, List<VirtualMachineInfo>>();
        public List<string> vmmc = new List<string>();
        #endregion

        #region DataStructure.
        /// <summary>
        /// A value type, so foreach and indexers return copies. Changing isChecked on an enumerated
        /// element does not change the list unless the element is stored back.
        /// </summary>
        public struct VMWareVirtualMachineDetails
        {
            public string strDataCentre;
            public string strIP;
            public string strVMName;
            public string strVMXPath;
            public string strVMSize;
            public string strMoref;
            public bool isVmOn;
            public bool isChecked;

        }
        /// <summary>
        /// A value type. Values read from VMWareDictLoginDetails are copies, so a change has to be
        /// written back with the indexer to take effect.
        /// </summary>
        public struct VMLoginDetails
        {
            public string hosttype;
            public string ip;
            public string port;
            public string username;
            public string Password;
        }
        #endregion

        #region other Variables.
        List<string> lstVMWareRestoreCheckedItems = new List<string>();
        private List<string> VMWareRestoreLogList = new List<string>();
        /// <summary>
        /// Sets of VM names by restore outcome. AddVMNameToCancelledCollection adds the last path
        /// segment of each cancelled VM to the cancelled set.
        /// </summary>
        HashSet<string> VmwarerestoreVMSuccess = new HashSet<string>();
        HashSet<string> VMwarerestoreVMFailure = new HashSet<string>();
        HashSet<string> VMwarerestoreVMCancelled = new HashSet<string>();
        public DateTime VMWarestartTime;
        Dictionary<string, string> VMwareCreatedVMCollection = new Dictionary<string, string>();
        Dictionary<string, string> VMwareCreatedVMMorefCollection = new Dictionary<string, string>();
        #endregion
        #endregion

        #region --Variables.
        List<string> VMwareSelectedCollection;
        BackgroundWorker bgwVMwareRestore;
        /// <summary>
        /// Set to true when a login response arrives, whether it reports success or failure.
        /// </summary>
        private bool VMWareMachinesLoaded = false;
        /// <summary>
        /// Field initializers run before the constructor body, so this resource is looked up once
        /// when the instance is created.
        /// </summary>
        readonly string IBWININI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        string sDrive = string.Empty;
        string IBIDVMWAREDATA = ResourceDictionary.Resources.GetResource("IBIDVMWAREBACKUP");
        /// <summary>
        /// Per-instance lock that guards the check-and-set of the error-shown flag in the login
        /// failure path.
        /// </summary>
        private object _object = new object();
        #endregion

        #region -- Properties.
        public VMwareBackupViewModel VMwareBackupVM { get; set; }
        public VMwareRestoreViewModel VMwareRestoreVM { get; set; }
        public RestoreGridViewModel OnlineRestoreTreeVM
        {
            get;
            private set;
        }
        private string onlineSelectedMachineDeviceID;
        private bool isOnlineRestore;

        public Window VMWareLoginwindow;
        bool _isCommonHeaderVisible = true;
        bool _isRestoreGridEnabled = true;
        bool _isVersionUIVisible = true;
        bool _isLoginSucceed = true;
        #endregion
        #region -- Variables.
        /// <summary>
        /// The setter stores the value only when it changes and raises no PropertyChanged, so
        /// bindings do not refresh from it.
        /// </summary>
        public string OnlineSelectedMachineDeviceID
        {
            get
            {
                return onlineSelectedMachineDeviceID;
            }
            set
            {
                if (onlineSelectedMachineDeviceID != value)
                {
                    onlineSelectedMachineDeviceID = value;
                }
            }
        }
        public bool MachineChangeDueToRefresh
        {
            get; set;
        }
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is the same.
        /// </summary>
        public bool IsOnlineRestore
        {
            get
            {
                return isOnlineRestore;
            }
            set
            {
                isOnlineRestore = value;
                RaisePropertyChanged("IsOnlineRestore");
            }
        }
        #endregion
        #region Commands
        public RelayCommand BrowseRestorePathCommand
        {
            get; private set;
        }
        public RelayCommand PasswordChangedCommand
        {
            get; set;
        }
        #region Restore
        /// <summary>
        /// Returns true only when the parameter is a Window. A null parameter or any other object
        /// gives false.
        /// </summary>
        private bool CanExecuteShowVMwarepopup(object parameter)
        {
            if (parameter is Window)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Backup
        private bool CanExecuteCloseVMwarePopupCommand()
        {
            return true;
        }
        #endregion
        private string _destinationFolder = string.Empty;
        public string DestinationFolder
        {
            get => _destinationFolder;
            set
            {
                if (_destinationFolder != value)
                {
                    _destinationFolder = value;
                    RaisePropertyChanged("DestinationFolder");
                }
            }
        }

        private RelayCommand _destinationFolderBrowseCommand;
        /// <summary>
        /// The command is created on the first read and reused after that. Assigning through the
        /// setter replaces it.
        /// </summary>
        public RelayCommand DestinationFolderBrowseCommand
        {
            get
            {
                if (_destinationFolderBrowseCommand == null)
                {
                    _destinationFolderBrowseCommand = new RelayCommand(BrowseDestinationFolder);
                }
                return _destinationFolderBrowseCommand;
            }
            set { _destinationFolderBrowseCommand = value; }
        }

        /// <summary>
        /// Opens a folder picker for the restore destination. It disables the owner window while
        /// the picker is open and enables it again once the picker closes. It then stores the
        /// chosen path and saves it to RestoreDestination.txt.
        /// </summary>
        private void BrowseDestinationFolder(object obj)
        {
            try
            {
                var treeViewWindow = new TreeViewWindow(
                    "Select the destination folder for virtual disk restore",
                    "",
                    false,
                    false,
                    false,
                    null,
                    FolderSelectionType.RESTORE,
                    false,
                    null,
                    FileSelectionType.ALL,
                    true,
                    "");

                // Set dialog owner
                var parentWindow = Window.GetWindow(obj as UserControl);
                // If obj is not inside a window, the picker opens without an owner and no window
                // is disabled.
                if (parentWindow != null)
                {
                    treeViewWindow.Owner = parentWindow;
                    parentWindow.IsEnabled = false;
                }

                // Show dialog and handle folder selection
                var result = treeViewWindow.ShowDialog();
                if (parentWindow != null)
                {
                    // The owner is enabled again as soon as the dialog returns, before the result
                    // is looked at, so a cancel also restores it.
                    parentWindow.IsEnabled = true;
                }

                if (result == true && treeViewWindow.CustomTree.SelectedTreeItem != null)
                {
                    var selectedPath = treeViewWindow.CustomTree.SelectedTreeItem?.FullPath;
                    if (!string.IsNullOrWhiteSpace(selectedPath))
                    {
                        DestinationFolder = selectedPath;
                        
                        // Save the selected path
                        try
                        {
                            // The IBCOMMON folder is created when missing. A failure while saving
                            // is only logged, and DestinationFolder keeps the new path.
                            string ibcommonPath = Path.Combine(GlobalOp.sAppPath, "IBCOMMON");
                            if (!Directory.Exists(ibcommonPath))
                            {
                                Directory.CreateDirectory(ibcommonPath);
                            }
                            
                            ObjUtil.WriteFile(ibcommonPath + "\\", "RestoreDestination.txt", DestinationFolder, Encoding.Unicode, false);
                        }
                        catch (Exception saveEx)
                        {
                            string sSaveError = "Error saving destination folder: " + saveEx.Message;
                            ObjUtil.Write_UITrace(sSaveError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string sErrLocMsg = "Location: " + this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace("Error in VMWareViewModel.BrowseDestinationFolder: " + sErrLocMsg);
                // Only failures outside the inner save block reach this point. They are logged and
                // shown to the user in a message box.
                MessageBox.Show("Error selecting destination folder. Please try again.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private bool isVMWareBackupTab;
        private bool isVMWareRestoreTab;
        bool isVMWareBackupTabVisible;
        private bool isLoginPageVisible;
        bool isVMWareRestoreTabEnabled;

        /// <summary>
        /// Selecting the backup tab clears the restore tab. The restore setter clears the other
        /// flag only when it receives true, so setting false there does not call back into this
        /// setter.
        /// </summary>
        public bool IsVMWareBackupTab
        {
            get => isVMWareBackupTab;
            set
            {
                if (isVMWareBackupTab != value)
                {
                    isVMWareBackupTab = value;
                    if (value) IsVMWareRestoreTab = false;
                }
                RaisePropertyChanged("IsVMWareBackupTab");
            }
        }

        /// <summary>
        /// The mirror of IsVMWareBackupTab. Example: with backup selected, setting this to true
        /// makes backup false, and both raise notifications.
        /// </summary>
        public bool IsVMWareRestoreTab
        {
            get => isVMWareRestoreTab;
            set
            {
                if (isVMWareRestoreTab != value)
                {
                    isVMWareRestoreTab = value;
                    if (value) IsVMWareBackupTab = false;
                }
                RaisePropertyChanged("IsVMWareRestoreTab");
            }
        }
        /// <summary>
        /// The field changes only when the value differs, but PropertyChanged is raised on every
        /// assignment.
        /// </summary>
        public bool IsVMWareBackupTabVisible
        {
            get { return isVMWareBackupTabVisible; }
            set
            {
                if (isVMWareBackupTabVisible != value)
                {
                    isVMWareBackupTabVisible = value;
                }
                RaisePropertyChanged("IsVMWareBackupTabVisible");
            }
        }
        public bool IsLoginPageVisible
        {
            get { return isLoginPageVisible; }
            set
            {
                isLoginPageVisible = value;
                RaisePropertyChanged("IsLoginPageVisible");
            }
        }
        public bool IsVMWareRestoreTabEnabled
        {
            get { return isVMWareRestoreTabEnabled; }
            set
            {
                if (isVMWareRestoreTabEnabled != value)
                {
                    isVMWareRestoreTabEnabled = value;
                }
                RaisePropertyChanged("IsVMWareRestoreTabEnabled");
            }
        }
        private bool _vmwareVcenterChecked = false;
        private string _vMWareIPAdress;
        private string _vMWarePort;
        private string _vMWareUserName;
        private string _vMWarePassword;
        private string _vMWareTempPath;
        private bool _vMWareResetButtonVisible;
        private bool _vMWareConnectingLabelVisible;
        private bool isLoginButtonEnabled;
        private string _vMWareRestoreLabelText;
        private List<VMWareVirtualMachineDetails> _VMWareVMDetails;
        private List<VMWareRestoreDetails> _VMWareRestoreVMDetails;
        bool isVMWareRestoreInProgress;
        bool isRestoreProgressTextVisible;
        bool isVMWareRestoreButtonEnabled;
        bool isVMWareRestoreRadioButton;
        bool isFullScreenExpand = false;
        private bool _isLeftGridVisible = true;
        private string vMWareLoginErrorMessage;
        private bool isVMWareLoginErrorMessageVisible;
        public bool IsLeftGridVisible
        {
            get => _isLeftGridVisible;
            // SetProperty stores the value and, in the usual base-class pattern, raises the change
            // for the given name.
            set => SetProperty(ref _isLeftGridVisible, value, "IsLeftGridVisible");
        }

        public bool IsFullScreenExpand
        {
            get => isFullScreenExpand;
            set
            {
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
                // The left grid is always shown as the inverse of full-screen mode, and the event
                // receives true when the grid is hidden.
                IsLeftGridVisible = !isFullScreenExpand;
                if (IsLeftGridVisible == false)
                    ChangeLeftGridSize?.Invoke(true);
                else
                    ChangeLeftGridSize?.Invoke(false);
            }
        }
        public string VMWareLoginErrorMessage
        {
            get
            {
                return vMWareLoginErrorMessage;
            }
            set
            {
                vMWareLoginErrorMessage = value;
                RaisePropertyChanged("VMWareLoginErrorMessage");
            }
        }
        public bool IsVMWareLoginErrorMessageVisible
        {
            get
            {
                return isVMWareLoginErrorMessageVisible;
            }
            set
            {
                isVMWareLoginErrorMessageVisible = value;
                RaisePropertyChanged("IsVMWareLoginErrorMessageVisible");
            }
        }
        /// <summary>
        /// Also sets VMwarehostType to VCENTER or ESX, but only when the value changes. Until the
        /// first change, VMwarehostType keeps the enum's default value.
        /// </summary>
        public bool VMWareVcenterChecked
        {
            get
            {
                return _vmwareVcenterChecked;
            }
            set
            {
                if (_vmwareVcenterChecked != value)
                {
                    _vmwareVcenterChecked = value;
                    if (_vmwareVcenterChecked == true)
                    {
                        VMwarehostType = VMwareHostType.VCENTER;
                        LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");
                    }
                    else
                    {
                        VMwarehostType = VMwareHostType.ESX;
                        LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");
                    }
                    RaisePropertyChanged("VMWareVcenterChecked");
                }
            }
        }

        #region backup

        /// <summary>
        /// Stored exactly as entered. SaveVMWareLoginDetails and the remove method trim it when
        /// they use it as a dictionary key.
        /// </summary>
        public string VMWareIPAdress
        {
            get
            {
                return _vMWareIPAdress;
            }
            set
            {
                if (_vMWareIPAdress != value)
                {
                    _vMWareIPAdress = value;
                    RaisePropertyChanged("VMWareIPAdress");
                }
            }
        }
        public string VMWarePort
        {
            get
            {
                return _vMWarePort;
            }
            set
            {
                if (_vMWarePort != value)
                {
                    _vMWarePort = value;
                    RaisePropertyChanged("VMWarePort");
                }
            }
        }
        public string VMWareUserName
        {
            get
            {
                return _vMWareUserName;
            }
            set
            {
                if (_vMWareUserName != value)
                {
                    _vMWareUserName = value;
                    RaisePropertyChanged("VMWareUserName");
                }
            }
        }
        public string VMWarePassword
        {
            get
            {
                return _vMWarePassword;
            }
            set
            {
                if (_vMWarePassword != value)
                {
                    _vMWarePassword = value;
                    RaisePropertyChanged("VMWarePassword");
                }
            }
        }
        public string VMWareTempPath
        {
            get
            {
                return _vMWareTempPath;
            }
            set
            {
                if (_vMWareTempPath != value)
                {
                    _vMWareTempPath = value;
                    RaisePropertyChanged("VMWareTempPath");
                }
            }
        }
        public bool VMWareResetButtonVisible
        {
            get
            {
                return _vMWareResetButtonVisible;
            }
            set
            {
                if (_vMWareResetButtonVisible != value)
                {
                    _vMWareResetButtonVisible = value;
                    RaisePropertyChanged("VMWareResetButtonVisible");
                }
            }
        }

        /// <summary>
        /// Changing this also sets IsLoginButtonEnabled to the opposite value, so the login button
        /// is disabled while the connecting label is shown.
        /// </summary>
        public bool VMWareConnectingLabelVisible
        {
            get
            {
                return _vMWareConnectingLabelVisible;
            }
            set
            {
                if (_vMWareConnectingLabelVisible != value)
                {
                    _vMWareConnectingLabelVisible = value;
                    IsLoginButtonEnabled = !value;
                    RaisePropertyChanged("VMWareConnectingLabelVisible");
                }
            }
        }

        /// <summary>
        /// IsLoginButtonEnabled propert, determines as to whether Login button is enabled or not
        /// </summary>
        public bool IsLoginButtonEnabled
        {
            get { return isLoginButtonEnabled; }
            set
            {
                if (isLoginButtonEnabled != value)
                {
                    isLoginButtonEnabled = value;
                    // The value is forwarded to ServerBackupViewModel before this view model
                    // raises its own notification.
                    ServerBackupViewModel.Instance.IsLoginButtonEnabled = value;
                    RaisePropertyChanged("IsLoginButtonEnabled");
                }
            }
        }

        #endregion
        /// <summary>
        /// Filled on the UI thread from a successful backup-mode login response. It raises no
        /// change notification.
        /// </summary>
        public List<VirtualMachineInfo> VMWareVirtualMachines { get; set; }
        #region Restore
        public string VMWareRestoreLabelText
        {
            get
            {
                return _vMWareRestoreLabelText;
            }
            set
            {
                if (_vMWareRestoreLabelText != value)
                {
                    _vMWareRestoreLabelText = value;
                    RaisePropertyChanged("VMWareRestoreLabelText");
                }
            }
        }
        public List<VMWareVirtualMachineDetails> VMWareVMDetails
        {
            get
            {
                return _VMWareVMDetails;
            }
            set
            {
                if (_VMWareVMDetails != value)
                {
                    _VMWareVMDetails = value;
                    RaisePropertyChanged("VMWareVMDetails");
                }
            }
        }

        public List<VMWareRestoreDetails> VMWareRestoreVMDetails
        {
            get
            {
                return _VMWareRestoreVMDetails;
            }
            set
            {
                if (_VMWareRestoreVMDetails != value)
                {
                    _VMWareRestoreVMDetails = value;
                    RaisePropertyChanged("VMWareRestoreVMDetails");
                }
            }
        }

        private ObservableCollection<EncryptionComboBoxitem> _VMWarecomboBoxitems;
        public ObservableCollection<EncryptionComboBoxitem> VMWarecomboBoxitems
        {

            get
            {
                return _VMWarecomboBoxitems;
            }
            set
            {
                if (_VMWarecomboBoxitems != value)
                {
                    _VMWarecomboBoxitems = value;
                    RaisePropertyChanged("VMWarecomboBoxitems");
                }
            }
        }
        private EncryptionComboBoxitem _VMWareselectedEncryption;
        public EncryptionComboBoxitem VMWareSelectedEncryption
        {
            get { return _VMWareselectedEncryption; }
            set
            {
                if (_VMWareselectedEncryption != value)
                {
                    _VMWareselectedEncryption = value;
                    RaisePropertyChanged("VMWareSelectedEncryption");
                }
            }
        }
        private ObservableCollection<ComboBoxItem> _VMWareIPcomboBoxitems;
        public ObservableCollection<ComboBoxItem> VMWareIPcomboBoxitems
        {

            get
            {
                return _VMWareIPcomboBoxitems;
            }
            set
            {
                if (_VMWareIPcomboBoxitems != value)
                {
                    _VMWareIPcomboBoxitems = value;
                    RaisePropertyChanged("VMWareIPcomboBoxitems");
                }
            }
        }

        private ComboBoxItem _selectedVMWareIP;
        /// <summary>
        /// Null is ignored. A new item copies its text into VMWareIPAdress and loads that IP's
        /// saved details before the change notification is raised.
        /// </summary>
        public ComboBoxItem SelectedVMWareIP
        {
            get { return _selectedVMWareIP; }
            set
            {
                if (_selectedVMWareIP != value && value != null)
                {
                    _selectedVMWareIP = value;
                    VMWareIPAdress = _selectedVMWareIP.item;
                    VMWareLoginSelectionchanged();
                    RaisePropertyChanged("SelectedVMWareIP");
                }
            }
        }

        public bool IsVMWareRestoreInProgress
        {
            get
            {
                return isVMWareRestoreInProgress;
            }
            set
            {
                if (isVMWareRestoreInProgress != value)
                {
                    isVMWareRestoreInProgress = value;
                    RaisePropertyChanged("IsVMWareRestoreInProgress");
                }
            }
        }
        public bool IsRestoreProgressTextVisible
        {
            get { return isRestoreProgressTextVisible; }
            set
            {
                isRestoreProgressTextVisible = value;
                RaisePropertyChanged("IsRestoreProgressTextVisible");
            }
        }
        public bool IsVMWareRestoreButtonEnabled
        {
            get
            {
                return isVMWareRestoreButtonEnabled;
            }
            set
            {
                isVMWareRestoreButtonEnabled = value;
                RaisePropertyChanged("IsVMWareRestoreButtonEnabled");
            }
        }


        /// <summary>
        /// The label text is resolved once when the instance is created. Later language changes go
        /// through Instance_ApplicationLanguageChanged.
        /// </summary>
        private string loginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");
        public string LoginButtonContent
        {
            get
            {
                return loginButtonContent;
            }
            set
            {
                if (loginButtonContent != value)
                {
                    loginButtonContent = value;
                    RaisePropertyChanged("LoginButtonContent");
                }
            }
        }

        public bool IsVMWareRestoreRadioButton
        {
            get
            {
                return isVMWareRestoreRadioButton;
            }
            set
            {
                isVMWareRestoreRadioButton = value;
                RaisePropertyChanged("IsVMWareRestoreRadioButton");
            }
        }

        #endregion
        /// <summary>
        /// Read by loadVMWareLogindata to choose "esx" or "vcenter". A value of DRIVESLIST makes a
        /// successful login skip the backup and restore screen updates.
        /// </summary>
        public VMwareHostType VMwarehostType { get; set; }
        public string VMVersion { get; set; }

        #region -- Commands
        public RelayCommand VMWareViewCommand { get; set; }

        public RelayCommand OpenVMWareBackupLoginWindowCommand
        {
            get;
            set;
        }
        public RelayCommand OpenVMWareRestoreLoginWindowCommand
        {
            get;
            set;
        }
        public RelayCommand LogintoELXiCommand
        {
            get;
            set;
        }
        public RelayCommand CancelVMwareLoginCommand
        {
            get;
            set;
        }
        public RelayCommand VMWareResetLoginDetailsCommand
        {
            get;
            set;
        }
        public RelayCommand VMWareRestoreNowCommand
        {
            get;
            set;
        }
        public RelayCommand TempPathFileBrowserCommand
        {
            get;
            set;
        }
        public RelayCommand BackupSetFileBrowserCommand
        {
            get;
            set;
        }
        public RelayCommand VMWareRemoveSelectedCredentialsCommand
        {
            get;
            set;
        }
        public RelayCommand VMWareRemoveAllCredentialsCommand
        {
            get;
            set;
        }
        public RelayCommand OnHelpVMWareRestoreCommand
        {
            get;
            set;
        }
        public RelayCommand CloudRestoreCommand
        {
            get;
            set;
        }
        #endregion
        #endregion
        #region -- VMWareDestination.

        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }
        public bool VmwareRestoreCancelled { get; set; }
        /// <summary>
        /// Removes the selected IP from the dictionary and the list, then selects the first
        /// remaining item or resets the form. Last, it clears the credentials file and writes back
        /// every remaining entry.
        /// </summary>
        public void VMWareRemoveSelectedCredentialsCommandExecute(object o)
        {
            try
            {
                // A null SelectedVMWareIP throws here, and the empty catch leaves both the
                // dictionary and the file unchanged.
                if (VMWareDictLoginDetails.ContainsKey(SelectedVMWareIP.item.ToString().Trim()))
                {
                    VMWareDictLoginDetails.Remove(SelectedVMWareIP.item.ToString().Trim());
                    VMWareIPcomboBoxitems.Remove(SelectedVMWareIP);
                    if (VMWareIPcomboBoxitems.Count == 0)
                    {
                        VMWareResetLoginDetailsCommandExecute(new object());
                        VMWareResetButtonVisible = false;
                    }
                    else
                        SelectedVMWareIP = VMWareIPcomboBoxitems[0];
                    VMWareLoginSelectionchanged();
                    // The file is cleared first, then each remaining entry is appended as one
                    // encrypted line, in the same format SaveVMWareLoginDetails uses.
                    ObjUtil.Write_VMCredential("", true);
                    string strPassword = string.Empty;
                    string sAppendString = string.Empty;
                    foreach (var loginDetails in VMWareDictLoginDetails)
                    {
                        strPassword = loginDetails.Value.Password;
                        strPassword = GarviNix.Utility.Util.EncryptPwd(strPassword);
                        sAppendString = "<item hosttype=\"" + loginDetails.Value.hosttype + "\" ip=\"" + loginDetails.Value.ip + "\" port=\"" + string.Format("{0}", loginDetails.Value.port) + "\" username=\"" + loginDetails.Value.username + "\" password=\"" + strPassword + "\"/>" + Environment.NewLine;
                        // Restores literal ampersands and apostrophes, reversing the escaping done
                        // on load, so the file holds the raw text.
                        sAppendString = sAppendString.Replace("&amp;", "&");
                        sAppendString = sAppendString.Replace("&apos;", "'");
                        ObjUtil.Write_VMCredential(sAppendString.Trim(), false);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
       
        /// <summary>
        /// Clears the form and the credentials file, then empties the dictionary and the IP list,
        /// so a later load starts from nothing.
        /// </summary>
        public void VMWareRemoveAllCredentialsCommandExecute(object o)
        {
            try
            {
                VMWareResetLoginDetailsCommandExecute(new object());
                ObjUtil.Write_VMCredential("", true);
                VMWareDictLoginDetails.Clear();
                VMWareIPcomboBoxitems.Clear();
                VMWareResetButtonVisible = false;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region -- VMWareLogIn.
        public void loadVMWareLogindata()
        {
            try
            {
                string hosttype = "";
                // Only ESX maps to "esx". VCENTER, DRIVESLIST and any other value map to
                // "vcenter".
                if (VMwarehostType == VMwareHostType.ESX)
                    hosttype = "esx";
                else
                    hosttype = "vcenter";
                LoadVMWareLoginDetails(hosttype);
            }
            catch (Exception ex)
            {

            }
        }
        #region Restore

		/// <summary>
		/// Queries vCenter for its ESXi hosts. When none are returned, the user is told and the
		/// restore button is disabled. Exceptions leave the button enabled with an empty list.
		/// </summary>
		public void LoadVcenterHostsForRestore()
		{
			try
			{
				IsVMWareRestoreButtonEnabled = true;
				List<string> hostslist = new List<string>();
				try
				{
					string errMessage = string.Empty;
					// The host list is filled through ref. The error text is logged after every
					// call, including when it is empty.
					new VmwareStreamingClient().GetVcenterHostList(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref hostslist, ref errMessage);
					ObjUtil.Write_Trace($"GetVcenterHostList error ::{errMessage}");

					if (hostslist == null || hostslist.Count == 0)
					{
						BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_VMWARE_VCENTER_NO_ESXI"), PopupType.INFO, WindowType.STANDARD, false);
						ObjUtil.Write_Trace("Error VMW-NULL-01: VcenterHosts returned null. Parameters: IP=" + VMWareIPAdress + ", User=" + VMWareUserName + ", Port=" + VMWarePort);
						IsVMWareRestoreButtonEnabled = false;
						return;
					}
				}
				catch (NullReferenceException nullEx)
				{
					ObjUtil.Write_Trace("Error VMW-NULL-02: NullReferenceException in VcenterHosts. Message: " + nullEx.Message + ", StackTrace: " + nullEx.StackTrace);
					// After an exception the list is replaced with an empty one, and the restore
					// button stays enabled from the first step.
					hostslist = new List<string>(); // Ensure not null
				}
				catch (Exception hostEx)
				{
					ObjUtil.Write_Trace("Error VMW-NULL-03: Exception in VcenterHosts. Message: " + hostEx.Message + ", StackTrace: " + hostEx.StackTrace);
					hostslist = new List<string>(); // Ensure not null
				}

				if (hostslist != null)
				{
					var count = hostslist.Count;
				}
			}
			catch (Exception ex)
			{
			}
		}
        /// <summary>
        /// Marks ChildNode as checked when a VM in the backup set matches it on IP, name, size and
        /// VMX path, all compared exactly. As a side effect, the temp path is set from the first
        /// entry of the set.
        /// </summary>
        private bool VerifyIfChecked(ref VMWareVirtualMachinesModel ChildNode, string backupSet, string ip, string datacenter = "")
        {
            try
            {
                string currentusername = string.Empty;
                string vmMorefId = string.Empty;
                // Without the utility object, nothing can be read and the node stays unchecked.
                if (ObjUtil == null)
                    return false;
                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref currentusername);
                // The backup set content is read for the profile's current user name. A null list
                // throws on Count, and the catch returns false.
                List<Util.VMListDetails> lstvmlist = ObjUtil.GetVMwareBackupsetContent(currentusername, backupSet);
                if (lstvmlist.Count > 0)
                {
                    VMWareTempPath = lstvmlist[0].VMServerDetails.BackupPath;
                    foreach (var item in lstvmlist)
                    {
                        // All four comparisons are exact and case-sensitive, so a VM whose size
                        // string is formatted differently does not match.
                        if (ip.Equals(item.VMIP) && ChildNode.VMName.Equals(item.VMName) && ChildNode.VMSize.Equals(item.VMSize) && ChildNode.VMXPath.Equals(item.VMXPath))
                        {
                            ChildNode.IsChecked = true;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.VerifyIfChecked" + ex.ToString());
                return false;
            }
        }
		/// <summary>
		/// Replaces the whole dictionary with a single entry for this host IP. Both branches fill
		/// the same fields, except that ESX leaves the datacenter empty.
		/// </summary>
		public void UpdateDictionaryEsx(string VMWareLocalIPAdress, List<VirtualMachineInfo> VMWareVirtualMachinesinfo, VMwareHostType Hosttype)
		{
			try
			{
				// A null list returns before Clear, so the previous dictionary contents stay in
				// place.
				if (VMWareVirtualMachinesinfo == null) return;

				VMwDictEsx.Clear();
				// The struct is reused across iterations. This works only because Add stores a
				// copy of a value type.
				VMWareVirtualMachineDetails VMWareVMDetail = new VMWareVirtualMachineDetails();
				List<VMWareVirtualMachineDetails> lstVMDetail = new List<VMWareVirtualMachineDetails>();

				foreach (var item in VMWareVirtualMachinesinfo)
				{
					if (Hosttype == VMwareHostType.ESX)  // ESX
					{
						VMWareVMDetail.strDataCentre = string.Empty;
						VMWareVMDetail.strVMName = item.strVMName;
						VMWareVMDetail.strVMXPath = item.strVMXPath;
						VMWareVMDetail.isVmOn = item.isVmOn;
						VMWareVMDetail.strMoref = item.moRef;
						long longvalue = item.strVMSize;
						VMWareVMDetail.strVMSize = longvalue.ToString();
					}
					else // vCenter
					{
						VMWareVMDetail.strDataCentre = item.strDataCentre;
						VMWareVMDetail.strVMName = item.strVMName;
						VMWareVMDetail.strVMXPath = item.strVMXPath;
						VMWareVMDetail.isVmOn = item.isVmOn;
						VMWareVMDetail.strMoref = item.moRef;
						long longvalue = item.strVMSize;
						VMWareVMDetail.strVMSize = longvalue.ToString();
					}

					// This overwrites the raw byte count set above with a formatted size string.
					VMWareVMDetail.strVMSize = Util.FormatSize(Convert.ToInt64(item.strVMSize));
					VMWareVMDetail.strIP = item.host;
					lstVMDetail.Add(VMWareVMDetail);
				}

				// Clear ran earlier, so this Add cannot meet a duplicate key. A null IP throws,
				// and the dictionary stays empty.
				VMwDictEsx.Add(VMWareLocalIPAdress, lstVMDetail);
			}
			catch (Exception ex)
			{
			}
		}
		#endregion
		#endregion
		#region Helper Methods
		/// <summary>
		/// Rewrites the whole credentials file. It clears the file, replaces the current IP's
		/// entry, then writes one encrypted line per dictionary entry. An explicit serverType takes
		/// precedence over the vCenter checkbox.
		/// </summary>
		public void SaveVMWareLoginDetails(VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.DEFAULT)
		{
			string AppendString = string.Empty;
			string IPAdress = string.Empty;
			string strPassword = string.Empty;
			try
			{

				// The file is truncated before the new entries are built. An exception after this
				// point leaves it partly written or empty.
				ObjUtil.Write_VMCredential("", true);
				// The key is the trimmed IP. Removing the entry first lets the Add below replace
				// an existing entry instead of throwing on a duplicate key.
				if (Instance.VMWareDictLoginDetails.ContainsKey(Instance.VMWareIPAdress.Trim()))
				{
					this.VMWareDictLoginDetails.Remove(Instance.VMWareIPAdress.Trim());
				}
				VMLoginDetails LoginDetail = new VMLoginDetails();

                // DEFAULT defers to the checkbox. VCENTER gives "vcenter", and every other
                // non-default value gives "esx".
                if (serverType != VMWARETYPE.DEFAULT)
                    LoginDetail.hosttype = serverType == VMWARETYPE.VCENTER ? "vcenter" : "esx";
                else
                    LoginDetail.hosttype = VMWareVcenterChecked ? "vcenter" : "esx";
                LoginDetail.ip = Instance.VMWareIPAdress.Trim();
				LoginDetail.port = Instance.VMWarePort.Trim();
				LoginDetail.username = Instance.VMWareUserName.Trim();
				// The password is stored as typed. Only the IP, port and user name are trimmed.
				LoginDetail.Password = Instance.VMWarePassword;
				Instance.VMWareDictLoginDetails.Add(Instance.VMWareIPAdress.Trim(), LoginDetail);
				foreach (var loginDetails in VMWareDictLoginDetails)
				{
					strPassword = loginDetails.Value.Password;
					// Each password is encrypted again every time the file is written, because the
					// dictionary holds plain text.
					strPassword = GarviNix.Utility.Util.EncryptPwd(strPassword);
					AppendString = "<item hosttype=\"" + loginDetails.Value.hosttype + "\" ip=\"" + loginDetails.Value.ip + "\" port=\"" + string.Format("{0}", loginDetails.Value.port) + "\" username=\"" + loginDetails.Value.username + "\" password=\"" + strPassword + "\"/>" + Environment.NewLine;
					// This undoes the escaping done on load so the file keeps raw characters. Note
					// that a value containing a double quote would break the attribute.
					AppendString = AppendString.Replace("&amp;", "&");
					AppendString = AppendString.Replace("&apos;", "'");
					ObjUtil.Write_VMCredential(AppendString.Trim(), false);
				}
			}
			catch (Exception ex)
			{

			}
		}
		public void StopRestoreTransfer(bool stop)
		{
			try
			{
				// A value of "3" asks the running restore to stop, and "0" clears the request.
				// This is the same convention that CheckForRestoreCancel reads.
				ObjUtil.WriteintoUTF8file(CurrentUserData.AppPath, "restore_term_" + CurrentUserData.Username + ".txt", stop ? "3" : "0", true);
			}
			catch (Exception ex)
			{
				ObjUtil.Write_UITrace("Error in RestoreCommonGrid.StopRestoreTransfer: " + ex.Message.ToString());
			}
		}
		/// <summary>
		/// Copies the password box text into the model. A parameter that is not a PasswordBox is
		/// ignored, and only WaitHandleCannotBeOpenedException is caught here.
		/// </summary>
		void PasswordChangedCommandExecute(object parameter)
		{
			try
			{
				PasswordBox passwordBox = parameter as PasswordBox;
				if (passwordBox != null)
				{
					Instance.VMWarePassword = passwordBox.Password;
				}
			}
			catch (WaitHandleCannotBeOpenedException ex)
			{

				ObjUtil.Write_UITrace("Error in VMWareViewModel.PasswordChangedCommandExecute: " + ex.Message);
			}
		}

		#endregion
        #region Login Helper.
		/// <summary>
		/// Starts at 0 and only grows, through Interlocked.Increment in the two methods below.
		/// </summary>
		private int _vmwareLoginRequestId;

		public int VmwareLoginRequestId => _vmwareLoginRequestId;

		/// <summary>
		/// The id only ever grows, through an atomic increment. A response is current only if it
		/// carries the latest id.
		/// </summary>
		public int BeginNewVmwareLoginRequest()
		{
			return Interlocked.Increment(ref _vmwareLoginRequestId);
		}

		public void InvalidateVmwareLoginRequest()
		{
			// Same increment, with the result discarded. Example: a login started with id 1
			// becomes stale once this moves the counter to 2.
			Interlocked.Increment(ref _vmwareLoginRequestId);
		}

		#region -- Helper Methods.
		/// <summary>
		/// Turns a byte-count string into display text. Any conversion or parse failure returns
		/// "0", so "abc" gives "0".
		/// </summary>
		private string FormatSize(string bytes)
		{
			try
			{
				return Util.FormatSize(Int64.Parse(Util.ConvertToType("int64", bytes))).ToString();
			}
			catch
			{
				return "0";
			}
		}
		/// <summary>
		/// Replaces only the last occurrence of Find. The source is returned unchanged when there
		/// is no match or on error, for example when an argument is null.
		/// </summary>
		public string ReplaceLastOccurrence(string Source, string Find, string Replace)
		{
			try
			{
				int place = Source.LastIndexOf(Find);

				if (place == -1)
					return Source;

				// Example: Source "a.b.b", Find "b", Replace "c". LastIndexOf gives 4, so the
				// result is "a.b.c".
				return Source.Remove(place, Find.Length).Insert(place, Replace);
			}
			catch (Exception)
			{
				return Source;
			}
		}
		#endregion
		#endregion

        /// <summary>
        /// Delegate for AddChildrenToTreeView. It takes no arguments, so handlers must read any
        /// tree data from the view model.
        /// </summary>
        public delegate void AddChildrenToTreeViewHandler();
        /// <summary>
        /// Delegate for UpdateVMWarePassword. It receives the new password text, which the view
        /// puts into its unbound password box.
        /// </summary>
        public delegate void UpdateVMWarePasswordHandler(string val);
	}
}
