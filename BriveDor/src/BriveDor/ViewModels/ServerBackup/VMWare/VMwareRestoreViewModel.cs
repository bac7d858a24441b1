/*
 * Drives the VMware restore wizard by holding the connection fields, wizard step flags and restore
 * options that the views bind to; most setters raise a change notification only when the value
 * actually changes. Saved credentials are parsed as one XML element per line and indexed by IP in
 * VMWareDictLoginDetails. Choosing an IP through SelectedVMWareIP copies that entry's address,
 * port, user, password and host type into the fields. The ShowVMwarepopup command runs Next and
 * then opens a modal restore window over its owner. BackCommand walks the step flags backwards and
 * closes that window when it leaves the dialog's first page. Login attempts get ids from a counter
 * that is only changed atomically, so a caller can compare the id it started with against the
 * current one.
 */
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.Views.Windows;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml;
using TreeControls.Tree;
using VmwareBackup;
using static VmwareBackup.VmwareStreamingClient;
using static GarviNix.Utility.Util;
using static BriveDor.ViewModels.ServerBackup.VMWare.VMWareViewModel;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
		public TreeList _treeList;
		public long StartMillisecond;
		public DateTime VMWarestartTime;
		private bool isVMAuthListCompleted;
		private System.Windows.Window _vmwarePopupWindow;
		private RelayCommand _nextCommand;
		private RelayCommand _backCommand;
		private RelayCommand _showVMwarepopupCommand;
		private RelayCommand _closeVMwarePopupCommand;
		private bool TreeLoaded;
		private bool islocalprogress;
		private bool VMWareMachinesLoaded;
		public Window VMWareLoginwindow;
		private string selectedLocalDrive;
		private string selectedExpressDrive;
		private bool bVDDKDownloadRespReceived;
		private BehaviourOption _selectedBehaviour;
		public bool IsBackupSetFolderSelected;
		public bool IsAnyVMChecked;
		/// <summary>
		/// Login attempt counter; it is changed only through Interlocked.Increment in
		/// BeginNewVmwareRestoreLoginRequest and InvalidateVmwareRestoreLoginRequest, and read
		/// through VmwareRestoreLoginRequestId.
		/// </summary>
		private int _vmwareRestoreLoginRequestId = 0;
		private ServerBackupProgressViewModel _vmwareRestoreProgressInstance;
		private string _vMWareIPAdress;
		private VMWARETYPE _selectedServerType;
		private ObservableCollection<string> _esxiHostRestoreItems;
		private string _vMWarePort;
		private string _vMWareUserName;
		private string _vMWarePassword;
		private bool _isRestoreProgressTabVisible;
		private ObservableCollection<string> _esxiDataStoreRestoreItems;
		private string _selectedDataStoreForRestore;
		private ObservableCollection<ComboBoxItem> _VMWareIPcomboBoxitems;
		private bool _isStep1Visible;
		private bool _isStep2Visible;
		private bool __isStep3Visible;
		private bool __isStep4Visible;
		private bool _isVirtualDiskRestoreSelected;
		private bool _vMWareResetButtonVisible;
		private bool _isHostSelectionVisible;
		private bool _vmwareVcenterChecked;
		private string _restoreDiskPath;
		private bool isWaterMarkVisible;
		private bool isProgressTabVisible;
		private ComboBoxItem _selectedVMWareIP;
		private bool restoreWizardBackButtonVisible;


		private string _selectedEsxiHostForRestore;
		private RestoreGridViewModel _restoreTree;
		private bool _nextButtonEnabled;
		private bool isVMWareRestoreButtonEnabled;
		private bool _overwriteExistingVMs;
		private bool isVMWareLoginErrorMessageVisible;
		private bool _isCloudRestoreStepVisible;
		private string vMWareLoginErrorMessage;
		private RestoreCommonHeaderGrid restoreCommonHeaderVM;
		private ObservableCollection<GarviNix.Utility.ComboBoxItemDeviceID> _streamingRestoreMachineList;
		private RestoreSourceMode _restoreSourceMode;
		private bool _vMWareLocalBackupOnly;
		private string _vMWareRestoreLabelText;
		private bool isLoginButtonEnabled;
		private ObservableCollection<VMWareVirtualMachinesModel> _VMWareTreeBackupData;
		private bool _vMWareConnectingLabelVisible;
		private bool isRestoreProgressTextVisible;
		private bool _isDedupServerUser;
		private bool _isRestoreFromBKPFolder;
		private bool _isRestoreFromLocal;
		private bool _isRestoreFromCloud;
		private Util objUtil = new Util();
		public AuthListType RestoreTreeType;
		private VMWareViewModel viewModel;
		private SynchronizationContext uiContext;
		public TreeList _treeList1;
		private System.ComponentModel.BackgroundWorker bgwVMwareRestore;
		private System.ComponentModel.BackgroundWorker bgwVMwareRestoreBkp;
		private Stopwatch backupElapsed_Stopwatch;
		private System.Timers.Timer backupElapsed_Timer;
		private bool _isVMWareRestoreInProgress;
		private ProgressResponse cachedresponse;
		private bool bcachedresponserecieved;
		private bool bPauseBackup;
		private string _vMWareTempPath;
		private bool _isAnyItemChecked;
		private VmSnapShotViewModel rrestoreSnapShotHeaderVM;
		private string _vMWareBackupSetFolder;
		private ObservableCollection<VMWareVirtualMachinesModel> _VMWareTreeRestoreData;
		private ComboBoxItemDeviceID selectedMachine;
		public bool isSelectedMachine;
		private bool isSnapshotViewVisible;
		private bool _isTreeLoading;
		private int subscriptionCount;
		private AuthList _authList;
		private AuthList _authlist;
		/// <summary>
		/// Maps a tree node to its child nodes; it is created empty with the instance, so it is not
		/// null before first use.
		/// </summary>
		private Dictionary<TreeDetails, List<TreeDetails>> parent_children=new Dictionary<TreeDetails, List<TreeDetails>>();
		/// <summary>
		/// Two-level map used for vCenter trees: a top node maps to its middle nodes, and each
		/// middle node maps to its own child list.
		/// </summary>
		private Dictionary<TreeDetails, Dictionary<TreeDetails, List<TreeDetails>>> parent_children_Vcenter=new Dictionary<TreeDetails, Dictionary<TreeDetails, List<TreeDetails>>>();
		private bool isRefreshClicked;
		public event SnapShotViewHandler SnapShotViewClosed;
		public event SnapShotViewHandler SnapShotViewOpened;
		public event AddChildrenToTreeViewHandler AddChildrenToTreeView;
        /// <summary>
        /// Returns the same list instance as SearchSelectedVms, so a change made through either
        /// property is visible through the other.
        /// </summary>
        public List<string> AuthListSelectedVms {
			get
			{
				return _selectedVms;
			}
		}
		public List<string> SearchSelectedVms {
			get {
				return _selectedVms;
			}
		}
		public event VMWareViewModel.UpdateVMWarePasswordHandler UpdateVMWarePassword;
		public bool VMWareAnyOneRestoreFail { get; set; }
		public bool isVMWareRestoreProgressSubScribed { get; set; }
		public Queue<string> RootFoldersToQueryVms {
			get
			{
				return _rootFoldersToQueryVms;
			}
		}
		public event GridViewColumnWidthHandler GridViewColumnWidth;
		public GarviNix.Utility.Util.VMwareHostType VMwarehostType {  get; set; }
		public string VMVersion { get; set; }
		#region commands
		public RelayCommand VMWareViewCommand { get; set; }
        public RelayCommand OpenVMWareBackupLoginWindowCommand { get; set; }
        public RelayCommand OpenVMWareRestoreLoginWindowCommand { get; set; }
        public RelayCommand LogintoELXiCommand {  get; set; }
        public RelayCommand VMWareScheduleNowCommand { get; set; }
        public RelayCommand VMWareResetLoginDetailsCommand { get; set; }
        public RelayCommand VMWareRestoreNowCommand { get; set; }
        public RelayCommand TempPathFileBrowserCommand { get; set; }
        public RelayCommand BackupSetFileBrowserCommand { get; set; }
        public RelayCommand VMWareRemoveSelectedCredentialsCommand { get; set; }
        public RelayCommand VMWareRemoveAllCredentialsCommand { get; set; }
        public RelayCommand OnHelpVMWareRestoreCommand { get; set; }
        public RelayCommand CloudRestoreCommand { get; set; }
        
		public List<VirtualMachineInfo> VMWareVirtualMachines { get; set; }
        public RelayCommand CancelVMwareLoginCommand { get; set; }
        public ServerBackupProgressViewModel VmwareBackupProgressInstance { get; set; }
		public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }
		public string CurrentOnlineLocalCloudDriveSelection { get; set; }
		public int DummyProgressValue { get; set; }
		#endregion
		public event System.Action<bool> ChangeLeftGridSize;
		/// <summary>
		/// Static, so one value is shared by every instance of this view model rather than kept per
		/// wizard.
		/// </summary>
		public static bool bVDDKDownLoadSuccess {
			get;
			set;
		}

		/// <summary>
		/// A plain read of the counter; 32-bit reads are atomic, so it never sees a half-written
		/// value while another thread increments it.
		/// </summary>
		public int VmwareRestoreLoginRequestId {
			get { return _vmwareRestoreLoginRequestId; }
		}

		/// <summary>
		/// Atomically raises the counter and returns the new value; for example, 0 becomes 1 and 1
		/// is returned. A caller can keep that id, because any later Begin or Invalidate call makes
		/// it differ from VmwareRestoreLoginRequestId.
		/// </summary>
		public int BeginNewVmwareRestoreLoginRequest()
		{
			return Interlocked.Increment(ref _vmwareRestoreLoginRequestId);
		}

		/// <summary>
		/// Raises the counter without handing out the new value, so every id returned earlier stops
		/// matching; for example, after Begin returned 3, the current value becomes 4.
		/// </summary>
		public void InvalidateVmwareRestoreLoginRequest()
		{
			Interlocked.Increment(ref _vmwareRestoreLoginRequestId);
		}
		public ServerBackupProgressViewModel VmwareRestoreProgressInstance
		{
			get { return _vmwareRestoreProgressInstance; }
			set
			{
				if (_vmwareRestoreProgressInstance == value) return;
				_vmwareRestoreProgressInstance = value;
				RaisePropertyChanged("VmwareRestoreProgressInstance");
			}
		}

		public string VMWareIPAdress
		{
			get { return _vMWareIPAdress; }
			set
			{
				if (_vMWareIPAdress != value)
				{
					_vMWareIPAdress = value;
					RaisePropertyChanged("VMWareIPAdress");
				}
			}
		}

		public VmwareBackup.VMWARETYPE SelectedServerType
		{
			get { return _selectedServerType; }
			set
			{
				if (_selectedServerType != value)
				{
					_selectedServerType = value;
					RaisePropertyChanged("SelectedServerType");
				}
			}
		}
		/// <summary>
		/// Does nothing unless the parameter is a Window and the source is cloud or local; cloud is
		/// tested first, so it wins if both flags are set. Next runs first when it is allowed, so
		/// the wizard has already advanced when the dialog appears. ShowDialog then blocks until
		/// the dialog closes, with the owner disabled.
		/// </summary>
		private void ExecuteShowVMwarepopup(object parameter)
		{
			if (IsRestoreFromCloud)
			{
				if (!(parameter is System.Windows.Window owner))
					return;
				if (NextCommand.CanExecute(null))
				{
					NextCommand.Execute(null);
				}
				var vmWarePopupWindow = new Views.Windows.Server_Backup.VMware.VMwareRestoreWindow
				{
					Owner = owner,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				};
				// The datastore choice and list are cleared before each display, so choices from
				// an earlier run do not carry into the new dialog.
				ResetDataStoreState();
				// Kept so that ExecuteBack can close this dialog when the wizard steps back past
				// the dialog's first page.
				_vmwarePopupWindow = vmWarePopupWindow;
				owner.IsEnabled = false;
				vmWarePopupWindow.ShowDialog();
			}
			else if (IsRestoreFromLocal)
			{

				if (!(parameter is System.Windows.Window localOwner))
					return;
				if (NextCommand.CanExecute(null))
				{
					NextCommand.Execute(null);
				}

				// Checked again after Next has run; for local restores, the dialog opens only if
				// OnRestoreTreeCheckedChanged(false) also returns true.
				if (IsRestoreFromLocal && OnRestoreTreeCheckedChanged(false))
				{
					var vmWarePopupWindow = new Views.Windows.Server_Backup.VMware.VMwareRestoreWindow
					{
						Owner = localOwner,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					};
					ResetDataStoreState();
					_vmwarePopupWindow = vmWarePopupWindow;
					localOwner.IsEnabled = false;
					vmWarePopupWindow.ShowDialog();
				}
			}
		}
		/// <summary>
		/// The null-conditional Clear leaves a missing list alone instead of throwing.
		/// </summary>
		private void ResetDataStoreState()
		{
			SelectedDataStoreForRestore = null;
			EsxiDataStoreRestoreItems?.Clear();
		}
		/// <summary>
		/// Created on first access and reused afterwards; the command parameter is the owner
		/// window, and CanExecute rejects anything that is not a Window.
		/// </summary>
		public ICommand ShowVMwarepopupCommand
		{
			get
			{
				if(_showVMwarepopupCommand == null)
				{
					_showVMwarepopupCommand = new RelayCommand(window => ExecuteShowVMwarepopup(window), window => CanExecuteShowVMwarepopup(window));
				}
				return _showVMwarepopupCommand;
			}
		}
		private bool CanExecuteShowVMwarepopup(object parameter)
		{
			// The command can only execute if the parameter is a Window.
			if (parameter is System.Windows.Window)
			{
				return true;
			}
			return false;
		}
		public StreamingRestoreSettings RestoreSettings { get; set; }


		/// <summary>
		/// Created lazily on first access, like the other wizard commands, and reused afterwards.
		/// </summary>
		public ICommand CloseVMwarePopupCommand
		{
			get
			{
				if (_closeVMwarePopupCommand == null)
				{
					_closeVMwarePopupCommand = new RelayCommand(_ => ExecuteCloseVMwarePopup(), _ => CanExecuteCloseVMwarePopupCommand());
				}
				return _closeVMwarePopupCommand;
			}
		}

		public ObservableCollection<string> EsxiHostRestoreItems
		{
			get { return _esxiHostRestoreItems; }
			set
			{
				if (_esxiHostRestoreItems != value)
				{
					_esxiHostRestoreItems = value;
					RaisePropertyChanged("EsxiHostRestoreItems");
				}
			}
		}
		public string RestoreDiskExtension
		{
			get
			{
				return _restoreDiskExtension;
			}
			set
			{
				if (_restoreDiskExtension != value)
				{
					_restoreDiskExtension = value;
					RaisePropertyChanged("RestoreDiskExtension");
				}
			}
		}
		public string VMWarePort
		{
			get { return _vMWarePort; }
			set
			{
				if (_vMWarePort != value)
				{
					_vMWarePort = value;
					RaisePropertyChanged("VMWarePort");
				}
			}
		}
		/// <summary>
		/// Reads and writes RestoreSettings directly, so RestoreSettings must be assigned before
		/// this property is bound; otherwise access throws NullReferenceException.
		/// </summary>
		public bool OverWriteExistingVM
		{
			get
			{
				return RestoreSettings.overWriteExistingVM;
			}
			set
			{
				if (RestoreSettings.overWriteExistingVM != value)
				{
					RestoreSettings.overWriteExistingVM = value;
					RaisePropertyChanged("OverWriteExistingVM");
				}
			}
		}
		/// <summary>
		/// Like OverWriteExistingVM, this is stored only in RestoreSettings, which must not be
		/// null.
		/// </summary>
		public bool PowerOnAfterRestore
		{
			get
			{
				return RestoreSettings.powerOnAfterRestore;
			}
			set
			{
				if (RestoreSettings.powerOnAfterRestore != value)
				{
					RestoreSettings.powerOnAfterRestore = value;
					RaisePropertyChanged("PowerOnAfterRestore");
				}
			}
		}
		public string VMWareUserName
		{
			get { return _vMWareUserName; }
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
			get { return _vMWarePassword; }
			set
			{
				if (_vMWarePassword != value)
				{
					_vMWarePassword = value;
					RaisePropertyChanged("VMWarePassword");
				}
			}
		}
		/// <summary>
		/// Enablement comes from CanExecuteNext; executing it changes the step and then
		/// re-evaluates the visibilities.
		/// </summary>
		public ICommand NextCommand
		{
			get
			{
				if (_nextCommand == null)
				{
					_nextCommand = new RelayCommand(
						_ =>
						{
							ExecuteNextAndReEvaluateVisibilities();
						},
						_ => CanExecuteNext()
					);
				}
				return _nextCommand;
			}
		}

		/// <summary>
		/// UpdateCommandStates runs after the change so that Next and Back enablement is recomputed
		/// against the new page.
		/// </summary>
		public bool IsRestoreProgressTabVisible
		{
			get { return _isRestoreProgressTabVisible; }
			set
			{
				if (_isRestoreProgressTabVisible != value)
				{
					_isRestoreProgressTabVisible = value;
					RaisePropertyChanged("IsRestoreProgressTabVisible");
					UpdateCommandStates();
				}
			}
		}
		/// <summary>
		/// CanExecuteBack depends on this flag, so the command states are refreshed whenever it
		/// flips.
		/// </summary>
		public bool IsInitialStepVisible
		{
            get
            {
                return _isInitialStepVisible;
            }
            set
			{
				if (_isInitialStepVisible != value)
				{
					_isInitialStepVisible = value;
					RaisePropertyChanged("IsInitialStepVisible");
					UpdateCommandStates();
				}
			}
		}

        public ICommand BackCommand
		{
			get
			{
				if (_backCommand == null)
				{
					_backCommand = new RelayCommand(
						_ =>
						{
							ExecuteBackAndReEvaluateVisibilities();
						},
						_ => CanExecuteBack()
					);
				}
				return _backCommand;
			}
		}
		/// <summary>
		/// Back is available on every page except the initial one.
		/// </summary>
		private bool CanExecuteBack()
        {
            return !IsInitialStepVisible;
        }
		public ObservableCollection<ComboBoxItem> VMWareIPcomboBoxitems
		{
			get { return _VMWareIPcomboBoxitems; }
			set
			{
				if (_VMWareIPcomboBoxitems != value)
				{
					_VMWareIPcomboBoxitems = value;
					RaisePropertyChanged("VMWareIPcomboBoxitems");
				}
			}
		}
		/// <summary>
		/// Rebuilds the IP list from the stored credentials. The fields are reset first, with the
		/// port set to 443. Each non-empty line containing "ip" is then read as one XML element
		/// whose hosttype, ip, port, username and encrypted password attributes fill a
		/// VMLoginDetails. At the end, the first IP is selected and its details are copied in. Any
		/// exception is traced and leaves whatever was added up to that point.
		/// </summary>
		private void LoadVMWareLoginDetails(string hosttype)
		{
			string ip = string.Empty;
			string encPwd = string.Empty;
			string password = string.Empty;
			string data = string.Empty;
			try
			{
				data = ObjUtil.Read_VMCredential();
				// With no stored data the method returns before any clearing, so the current
				// fields and list stay as they were.
				if (string.IsNullOrEmpty(data))
					return;

				// Bare '&' and apostrophes are escaped so XmlReader can parse each stored line; an
				// already escaped "&amp;" would be escaped twice.
				data = data.Replace("&", "&amp;");
				data = data.Replace("'", "&apos;");
				VMWareViewModel.VMLoginDetails objLoginDetail;
				// Splitting on both CR and LF with RemoveEmptyEntries gives one entry per line for
				// either line ending; for example, "a\r\nb" yields "a" and "b".
				char[] delimiter = new char[] { '\r', '\n' };
				string[] symLinksArray = data.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

				// The list and fields are cleared before parsing, and the blank password is also
				// passed to UpdateVMWarePassword subscribers.
				VMWareIPcomboBoxitems.Clear();
				VMWareIPAdress = "";
				VMWarePort = "443";
				VMWareUserName = "";
				VMWarePassword = "";

				UpdateVMWarePassword?.Invoke(VMWarePassword);

				foreach (string symLinks in symLinksArray)
				{
					objLoginDetail = new VMWareViewModel.VMLoginDetails();
					// This is a substring test, so a line with "ip" anywhere in it is parsed; Read
					// moves to its first node so that GetAttribute reads that element's
					// attributes.
					if (symLinks.Contains("ip"))
					{
						XmlReader xmlReader = XmlReader.Create(new StringReader(symLinks));
						xmlReader.Read();
						objLoginDetail.hosttype = xmlReader.GetAttribute("hosttype");
						// A missing ip attribute gives null, and the entry is then left out of
						// both the list and the dictionary.
						objLoginDetail.ip = ip = xmlReader.GetAttribute("ip");
						objLoginDetail.port = xmlReader.GetAttribute("port");
						objLoginDetail.username = xmlReader.GetAttribute("username");
						encPwd = xmlReader.GetAttribute("password");


						password = GarviNix.Utility.Util.DecryptPwd(encPwd);

						objLoginDetail.Password = password;
						if (!string.IsNullOrEmpty(ip))
						{
							ComboBoxItem item = new ComboBoxItem { item = ip };
							VMWareIPcomboBoxitems.Add(item);
						}

						// The first line for an IP wins in the dictionary, while a repeated IP
						// still adds another item to the list.
						if (!string.IsNullOrEmpty(ip) && !VMWareDictLoginDetails.ContainsKey(ip))
							VMWareDictLoginDetails.Add(ip, objLoginDetail);

						xmlReader.Close();
						xmlReader = null;
					}
				}

				// Assigning the first entry goes through the SelectedVMWareIP setter, which copies
				// the details only when the value differs; the explicit call below fills the
				// fields either way.
				if (VMWareIPcomboBoxitems.Count > 0)
				{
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
		/// Maps VMwarehostType to "esx" for ELXi or "vcenter" for any other value, then reloads the
		/// saved logins; exceptions are swallowed.
		/// </summary>
		public void loadVMWareLogindata()
		{
			try
			{
				string enuhosttype = "";
				if (this.VMwarehostType == GarviNix.Utility.Util.VMwareHostType.ELXi)
				{
					enuhosttype = "esx";
				}
				else
				{
					enuhosttype = "vcenter";
				}

				LoadVMWareLoginDetails(enuhosttype);
			}
			catch (Exception ex)
			{
			}
		}
		/// <summary>
		/// The step is moved first, so the back button is evaluated against the new step flags.
		/// </summary>
		private void ExecuteBackAndReEvaluateVisibilities()
		{
			ExecuteBack();
			EvaluateAndUpdateWizardBackButtonVisibility();
		}

		/// <summary>
		/// Moves the wizard one page back, testing pages from the furthest (the progress tab) to
		/// the earliest, so the furthest visible page decides the target. Each branch clears every
		/// flag and then sets one page, leaving exactly one page flag on. If none of the listed
		/// pages is visible, the call does nothing.
		/// </summary>
		private void ExecuteBack()
		{
			void ClearAllSteps()
			{
				IsInitialStepVisible = false;
				IsCloudRestoreStepVisible = false;
				IsStep1Visible = false;
				IsStep2Visible = false;
				IsStep3Visible = false;
				IsStep4Visible = false;
				IsHostSelectionVisible = false;
				IsRestoreProgressTabVisible = false;
			}

            // Leaving the progress tab returns to the login page, step 2.
            if (IsRestoreProgressTabVisible)
            {
				ClearAllSteps();
                IsStep2Visible = true;
            }
            else if (IsStep4Visible)
            {
				ClearAllSteps();
				// Cloud and backup-folder restores go back to step 3. Other sources return to the
				// login page with the saved logins reloaded, the error hidden and the datastore
				// choice cleared on the VMwareRestoreVM held by VMWareViewModel.Instance.
				if (IsRestoreFromCloud || IsRestoreFromBKPFolder)
				{
					IsStep3Visible = true;
				}
				else 
				{
					loadVMWareLogindata();
					IsVMWareLoginErrorMessageVisible = false;
					VMWareLoginErrorMessage = string.Empty; // Clear Message
					VMWareViewModel.Instance.VMwareRestoreVM.EsxiDataStoreRestoreItems?.Clear();
					VMWareViewModel.Instance.VMwareRestoreVM.SelectedDataStoreForRestore = string.Empty;
					IsStep2Visible = true;
					ShowConnectButton();
				}
				
            }
			else if (IsStep3Visible)
			{
				// Step 3 always returns to the login page with the same reset, so the user
				// connects again before choosing a datastore.
				ClearAllSteps();
				loadVMWareLogindata();
				IsVMWareLoginErrorMessageVisible = false;
				VMWareLoginErrorMessage = string.Empty; // Clear Message
				VMWareViewModel.Instance.VMwareRestoreVM.EsxiDataStoreRestoreItems?.Clear();
				VMWareViewModel.Instance.VMwareRestoreVM.SelectedDataStoreForRestore = string.Empty;
				IsStep2Visible = true;
				ShowConnectButton();
			}
            else if (IsStep2Visible)
            {
				ClearAllSteps();
				// For cloud restores, step 1 comes before login. For other sources, step 2 is the
				// dialog's first page, so the dialog is closed; _vmwarePopupWindow must have been
				// set by showing the popup.
				if (IsRestoreFromCloud == true)
					IsStep1Visible = true;
				else
				{
					ClearAllSteps();
					_vmwarePopupWindow.Close();
					_vmwarePopupWindow = null;
					IsInitialStepVisible = true;
				}
			}
            else if (IsStep1Visible || IsCloudRestoreStepVisible)
            {
				// Step 1 and the cloud step are the first pages, so Back closes the dialog and
				// returns to the initial page.
				ClearAllSteps();
                _vmwarePopupWindow.Close();
                _vmwarePopupWindow = null;
                IsInitialStepVisible = true;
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

		public string LoginButtonContent
		{
			get => loginButtonContent;
			set
			{
				if (loginButtonContent != value)
				{
					loginButtonContent = value;
					RaisePropertyChanged(nameof(LoginButtonContent));
				}
			}
		}

		public bool IsHostSelectionVisible
		{
			get { return _isHostSelectionVisible; }
			set
			{
				this._isHostSelectionVisible = value;
				RaisePropertyChanged("IsHostSelectionVisible");
			}
		}

		/// <summary>
		/// Keeps VMwarehostType and the login button text in step with the checkbox: true selects
		/// vCenter and false selects ELXi. Both change only when the value actually flips.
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
					if (_vmwareVcenterChecked)
					{
						this.VMwarehostType = GarviNix.Utility.Util.VMwareHostType.vCenter;
						LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_VCENTER");
                    }
					else
					{
						this.VMwarehostType = GarviNix.Utility.Util.VMwareHostType.ELXi;
						LoginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");
                    }
					RaisePropertyChanged("VMWareVcenterChecked");
				}
			}
		}
		/// <summary>
		/// Copies the saved entry for the selected IP into the connection fields and passes the
		/// password to UpdateVMWarePassword subscribers. A host type of "vcenter" checks vCenter;
		/// any other value unchecks it and hides host selection. An IP with no saved entry changes
		/// nothing, and a null selection throws inside the try and is swallowed.
		/// </summary>
		public void VMWareLoginSelectionchanged()
		{
			try
			{
				VMWareViewModel.VMLoginDetails objLoginDetail = new VMWareViewModel.VMLoginDetails();
				if (VMWareDictLoginDetails.ContainsKey(SelectedVMWareIP.item))
				{
					objLoginDetail = VMWareDictLoginDetails[SelectedVMWareIP.item.Trim()];

					VMWareIPAdress = objLoginDetail.ip;
					VMWarePort = objLoginDetail.port;
					VMWareUserName = objLoginDetail.username;

					VMWarePassword = objLoginDetail.Password;

					UpdateVMWarePassword?.Invoke(VMWarePassword);
					VMWareResetButtonVisible = true;
					if (objLoginDetail.hosttype == "vcenter")
					{
						VMWareVcenterChecked = true;
					}
					else
					{
						VMWareVcenterChecked = false;
						IsHostSelectionVisible = false;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// A virtual-disk restore needs a path, so the restore button is re-evaluated before the
		/// change is raised.
		/// </summary>
		public string RestoreDiskPath
		{
			get
			{
				return _restoreDiskPath;
			}
			set
			{
				if (_restoreDiskPath == value)
					return;
				_restoreDiskPath = value;
				EvaluateIsVMwareRestoreButtonEnabled();
				RaisePropertyChanged("RestoreDiskPath");
				UpdateCommandStates();
			}
		}
		/// <summary>
		/// Notifies even when the value is unchanged. Assigning false resets
		/// VmwareBackupProgressInstance, which must then be non-null.
		/// </summary>
		public bool IsProgressTabVisible
		{
			get
			{
				return isProgressTabVisible;
			}
			set
			{
				this.isProgressTabVisible = value;
				if (!value)
					VmwareBackupProgressInstance.ProgressReset(true);
				RaisePropertyChanged("IsProgressTabVisible");
			}
		}
		/// <summary>
		/// Null is ignored, so binding cannot clear the selection. A new item sets the address
		/// first, and the remaining fields are then copied from the saved details.
		/// </summary>
		public ComboBoxItem SelectedVMWareIP
		{
			get
			{
				return _selectedVMWareIP;
			}
			set
			{
				if (_selectedVMWareIP != value  && value != null)
				{
					_selectedVMWareIP = value;
					VMWareIPAdress = _selectedVMWareIP.item;
					VMWareLoginSelectionchanged();
					RaisePropertyChanged("SelectedVMWareIP");
				}
			}
		}
		public bool IsStep1Visible
		{
			get { return _isStep1Visible; }
			set
			{
				if (_isStep1Visible != value)
				{
					_isStep1Visible = value;
					RaisePropertyChanged("IsStep1Visible");
				}
			}
		}
		public bool RestoreWizardBackButtonVisible
		{
			get { return restoreWizardBackButtonVisible; }
			set
			{
				restoreWizardBackButtonVisible = value;
				RaisePropertyChanged("RestoreWizardBackButtonVisible");
			}
		}

		/// <summary>
		/// For cloud restores, Back shows once the wizard is past the initial page and step 1,
		/// unless a connection is running with host selection hidden; for example, step 3 with the
		/// connecting label hidden gives true. For local restores, Back shows past the initial page
		/// and step 2 while no connection is running. With neither source, only a trace is written
		/// and visibility is unchanged.
		/// </summary>
		public void EvaluateAndUpdateWizardBackButtonVisibility()
		{
					if (IsRestoreFromCloud == true)
					{
						if ((IsInitialStepVisible == false && IsStep1Visible == false) &&
							(VMWareConnectingLabelVisible == false || IsHostSelectionVisible == true))
							RestoreWizardBackButtonVisible = true;
						else
							RestoreWizardBackButtonVisible = false;
					}
					else if (IsRestoreFromLocal == true)
					{
						if ((IsInitialStepVisible == false && IsStep2Visible == false) &&
							(VMWareConnectingLabelVisible == false))
							RestoreWizardBackButtonVisible = true;
						else
							RestoreWizardBackButtonVisible = false;
					}
					else
					{
						ObjUtil.Write_Trace("EvaluateAndUpdateWizardBackButtonVisibility: Neither Local nor Cloud restore is selected.");
					}
		}
		public string SelectedEsxiHostForRestore
		{
			get { return _selectedEsxiHostForRestore; }
			set
			{
				if (_selectedEsxiHostForRestore != value)
				{
					_selectedEsxiHostForRestore = value;
					RaisePropertyChanged("SelectedEsxiHostForRestore");
				}
			}
		}

		public bool IsLoginSucceed
		{
			get
			{
				return _isLoginSucceed;
			}
			set
			{
				if (_isLoginSucceed != value)
				{
					_isLoginSucceed = value;
					RaisePropertyChanged("IsLoginSucceed");
				}
			}
		}

		/// <summary>
		/// Every change re-runs the back-button evaluation, so the source and connecting flags
		/// should already hold their final values when a step is set.
		/// </summary>
		public bool IsStep2Visible
		{
			get { return _isStep2Visible; }
			set
			{
				if (_isStep2Visible != value)
				{
					_isStep2Visible = value;
					RaisePropertyChanged("IsStep2Visible");
					ShowConnectButton();
					EvaluateAndUpdateWizardBackButtonVisibility();
				}
			}
		}

		public bool IsStep3Visible
		{
			get { return __isStep3Visible; }
			set
			{
				if (__isStep3Visible != value)
				{
					__isStep3Visible = value;
					RaisePropertyChanged("IsStep3Visible");
					ShowConnectButton();
					EvaluateAndUpdateWizardBackButtonVisibility();
				}
			}
		}

		public bool IsStep4Visible
		{
			get { return __isStep4Visible; }
			set
			{
				if (__isStep4Visible != value)
				{
					__isStep4Visible = value;
					RaisePropertyChanged("IsStep4Visible");
					EvaluateAndUpdateWizardBackButtonVisibility();
				}
			}
		}
		
		public bool NextButtonEnabled
		{
			get { return _nextButtonEnabled; }
			set
			{
				if (_nextButtonEnabled != value)
				{
					_nextButtonEnabled = value;
					RaisePropertyChanged("NextButtonEnabled");
				}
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
		/// Enabled unless a virtual-disk restore is selected with no disk path. For example,
		/// virtual disk with an empty path gives false, virtual disk with any non-empty path gives
		/// true, and vSphere restore gives true.
		/// </summary>
		private void EvaluateIsVMwareRestoreButtonEnabled()
		{
			if (_isVirtualDiskRestoreSelected == true && !string.IsNullOrEmpty(RestoreDiskPath))
			{
				IsVMWareRestoreButtonEnabled = true;
			}
			else if (_isVirtualDiskRestoreSelected == false)
				IsVMWareRestoreButtonEnabled = true;
			else
			{
				IsVMWareRestoreButtonEnabled = false;
			}
		}
		/// <summary>
		/// Only the two listed options touch RestoreSettings, which must be set, and they set its
		/// two flags as opposites; any other value just records the choice.
		/// </summary>
		public BehaviourOption SelectedBehaviour
		{
			get { return _selectedBehaviour; }
			set
			{
				if (_selectedBehaviour == value) return;

				_selectedBehaviour = value;

				if (value == BehaviourOption.PowerOffAndRestore)
				{
					RestoreSettings.powerOffAndContinue = true;
					RestoreSettings.ignoreAndContinuePoweredOnVM = false;
				}
				else if (value == BehaviourOption.IgnorAndRestore)
				{
					RestoreSettings.powerOffAndContinue = false;
					RestoreSettings.ignoreAndContinuePoweredOnVM = true;
				}

				RaisePropertyChanged("SelectedBehaviour");
			}
		}

		public bool OverwriteExistingVMs
		{
			get { return _overwriteExistingVMs; }
			set
			{
				if (_overwriteExistingVMs != value)
				{
					_overwriteExistingVMs = value;
					RaisePropertyChanged("OverwriteExistingVMs");
				}
			}
		}

		/// <summary>
		/// True only while step 2 is showing, host selection is hidden and no connection is in
		/// progress.
		/// </summary>
		private bool ShowConnectButton()
		{
			if (IsStep2Visible && 
				IsHostSelectionVisible == false && 
				VMWareConnectingLabelVisible == false)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Turning this on turns virtual-disk restore off. Each setter clears the other only on
        /// true, so both can be false but these setters never leave both true. The inequality guard
        /// stops the mutual calls from recursing.
        /// </summary>
        public bool IsVSphereRestoreSelected
        {
            get => _isVSphereRestoreSelected;
            set
            {
                if (_isVSphereRestoreSelected != value)
                {
                    _isVSphereRestoreSelected = value;
                    RaisePropertyChanged("IsVSphereRestoreSelected");
					if (value)
					{
						IsVirtualDiskRestoreSelected = false;
                    }

                }
            }
        }

		/// <summary>
		/// The restore button depends on this flag together with RestoreDiskPath, so it is
		/// re-evaluated before the change is raised.
		/// </summary>
		public bool IsVirtualDiskRestoreSelected
		{
			get => _isVirtualDiskRestoreSelected;
			set
			{
				if (_isVirtualDiskRestoreSelected != value)
				{
					_isVirtualDiskRestoreSelected = value;
					EvaluateIsVMwareRestoreButtonEnabled();
					RaisePropertyChanged("IsVirtualDiskRestoreSelected");
					if (value)
					{
						IsVSphereRestoreSelected = false;
                    }
                }
			}
		}

		public bool IsConnectButtonVisible
		{
			get { return _isConnectButtonVisible; }
			set
			{
				if (_isConnectButtonVisible != value)
				{
					_isConnectButtonVisible = value;
					RaisePropertyChanged("IsConnectButtonVisible");
				}
			}
		}

	}
}
