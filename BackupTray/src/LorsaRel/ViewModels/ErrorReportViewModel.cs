namespace LorsaRel.ViewModels
{
	using GarviNix;
	using GarviNix.AppResource;
	using GarviNix.Connect;
	using GarviNix.Log;
	using GarviNix.Scheduler;
	using GarviNix.Utility;
	using IDUserControlLib.ViewModels.BaseViewModels;
	using IDUserControlLib.ViewModels.Commands;
	using IDUserControlLib.ViewModels.MessageBoxServices;
	using IDUserControlLib.ViewModels.Utility;
	using Ionic.Zip;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net.Mail;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Web;
	using Util = GarviNix.Utility.Util;
	/// <summary>
	/// ViewModel associated with user control SendErrorReport
	/// </summary>
	/// <remarks>
	///**********************************************************
	/// Description		: This class is the view model associated with the user control SendErrorReport view.
	///					  The functionalitis provided in this class is to initialize the UI controls, bind the user
	///					  supplied inputs to the business layer (Model) and initiate sending the error reports to the 
	///					  server.
	///**********************************************************	
	/// </remarks>
	public class ErrorReportViewModel : BaseViewModel, INotifyDataErrorInfo, IDataErrorInfo
	{
		#region Delegates
		/// <summary>
		/// Handler to close application
		/// </summary>
		public delegate void CloseApp();

		/// <summary>
		/// Handler to hide application
		/// </summary>
		public delegate void HideWindowHandler();
		#endregion

		#region Events
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
		/// <summary>
		/// Handles in closing the applcaition when launched from console
		/// </summary>
		public event CloseApp CloseAppEvent;

		public event HideWindowHandler HideWindowEvent;
		#endregion

		#region Properties

		private bool bSuccess;
		/// <summary>
		/// Product application version
		/// </summary>
		public int IDRIVEAPPLICATION = (int)AppResource.ProductApplications.Mobile;

		/// <summary>
		/// Product name used in the report subject
		/// </summary>
		private string strPortable = string.Empty;

		/// <summary>
		/// Portable path read from the resources
		/// </summary>
		private string strPortablePath = string.Empty;
		private string FILEPATHNAME = string.Empty;
		private string guidFolderNameOnE2ForSER;
		private string zipFileLocalPathForSER;

		/// <summary>
		/// To find host name of machine, operating system and internet explorer version in machine
		/// </summary>
		private SchUtil schUtil;
		private string errorMessage = string.Empty;
        public string IBCOMMON { get; private set; }
        public string IBWINSERVERINI { get; private set; }
        public string IBWINIDRIVEINI { get; private set; }
        public string ELMERAIDRIVE { get; private set; }
        public string SCHDATAFILE { get; private set; }

        /// <summary>
        /// BackgroundWorker instance for 'Send' functionality
        /// Added to avoid UI hang & handle BackupDirChanged and LogDirChanged events
        /// </summary>
        private BackgroundWorker bgSendErrorReport;

		/// <summary>
		/// current logged in UserProfile
		/// </summary>
		private string userName;

		/// <summary>
		/// Set to true if Flow direction is right to left
		/// </summary>
		private bool isFlowDirRightToLeft;

		/// <summary>
		/// Lets set read only
		/// </summary>
		private bool isUserNameReadOnly;

		/// <summary>
		/// All email suggestion will be held in this collection to bind with textbox for autocompletion
		/// </summary>
		private ObservableCollection<string> emilSuggestionList;

		/// <summary>
		/// All ticket number suggestions used for autocompletion
		/// </summary>
		private ObservableCollection<string> ticketsuggestionList;

		/// <summary>
		/// All contact number suggestions used for autocompletion
		/// </summary>
		private ObservableCollection<string> contactSuggestionList;

		/// <summary>
		/// Email address from where user is sending request
		/// </summary>
		private string emailAddress;

		/// <summary>
		/// Contact number of the user
		/// </summary>
		private string contactNo;

		/// <summary>
		/// Ticket number the report refers to
		/// </summary>
		private string ticketNum;

		/// <summary>
		/// To track whether email suggestion list should open or not
		/// </summary>
		private bool isEmailSuggestionOpen;

		/// <summary>
		/// Used to set the visibility status of the contact number validation message
		/// </summary>
		private bool _contactNoErrorMessageVisible;

		/// <summary>
		/// To track whether contact suggestion list should open or not
		/// </summary>
		private bool isContactOpen;

		/// <summary>
		/// To track whether ticket suggestion list should open or not
		/// </summary>
		private bool isTicketOpen;

		/// <summary>
		/// To track whether send report button should be enabled or not
		/// </summary>
		private bool canSendErrorReport;

		/// <summary>
		/// To track whether send report button is enbled or not
		/// </summary>
		private bool isSendEnable;

		/// <summary>
		/// To track whether send report process is in progress or not
		/// </summary>
		private bool isReportSendingInProgress;

		/// <summary>
		/// to track whether message error exists or not
		/// </summary>
		private bool messageError;

		/// <summary>
		/// To display an action status message to the user
		/// </summary>
		private string statusMessage;
		[DllImport("kernel32.dll", EntryPoint = "GetSystemDefaultLangID")]
		private static extern ushort GetSystemDefaultLangID();

		/// <summary>
		/// To indicate whether send error report operation succeeded or not
		/// </summary>
		private bool sendStatus;
		[DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLCID")]
		private static extern ushort GetUserDefaultLCID();

		/// <summary>
		/// To display the error message for message
		/// </summary>
		private string errorMessageDisplay;
		[DllImport("kernel32", EntryPoint = "GetLocaleInfo")]
		private static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

		/// <summary>
		/// Gets or sets the current logged in username
		/// </summary>
		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
				this.RaisePropertyChanged("UserName");
				this.UpdateUserNameReadOnlyValue();
			}
		}

		/// <summary>
		/// Gets or set the IsFlowDirRightToLeft
		/// </summary>
		public bool IsFlowDirRightToLeft
		{
			get
			{
				return this.isFlowDirRightToLeft;
			}

			set
			{
				this.isFlowDirRightToLeft = value;
				this.RaisePropertyChanged("IsFlowDirRightToLeft");
			}
		}

		/// <summary>
		/// Gets or sets the UserNameReadOnly
		/// </summary>
		public bool IsUserNameReadOnly
		{
			get
			{
				return this.isUserNameReadOnly;
			}

			set
			{
				this.isUserNameReadOnly = value;
				this.RaisePropertyChanged("IsUserNameReadOnly");
			}
		}

		/// <summary>
		/// To update user name read only
		/// </summary>
		private void UpdateUserNameReadOnlyValue()
		{
			try
			{
				string userName = "", passwd = "";
				ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
				if (userName != "")
				{
					// The password file is read from the user's own folder, named after the
					// trimmed user name with a ".txt" extension.
					ObjUtil.Read_File(this.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", ref passwd);
					passwd = Util.DecryptPwd(passwd);
				}

				// Editing the user name is allowed when no profile is saved, or when a profile and
				// password exist but no name is set yet; otherwise the field is locked.
				if ((string.IsNullOrEmpty(userName) && (string.IsNullOrEmpty(passwd))))
					IsUserNameReadOnly = false;
				else if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(passwd) && string.IsNullOrEmpty(this.UserName))
					IsUserNameReadOnly = false;
				else
					IsUserNameReadOnly = true;
			}
			catch (Exception ex)
			{
				ObjUtil.Write_TrayTrace("Error while updating username in UpdateUserNameReadOnlyValue " + ex.Message);
			}
		}

		/// <summary>
		/// Gets or sets the Email Suggestion List
		/// </summary>
		public ObservableCollection<string> EmailSuggestionList
		{
			get
			{
				return this.emilSuggestionList;
			}

			set
			{
				// PropertyChanged is raised even when the same collection is set again, so
				// bindings refresh after it is refilled in place.
				if (this.emilSuggestionList != value)
				{
					this.emilSuggestionList = value;
				}
				this.RaisePropertyChanged("EmailSuggestionList");
			}
		}


		/// <summary>
		/// Gets or sets the Ticket Suggestion List
		/// </summary>
		public ObservableCollection<string> TicketSuggestionList
		{
			get
			{
				return this.ticketsuggestionList;
			}

			set
			{
				if (this.ticketsuggestionList != value)
				{
					this.ticketsuggestionList = value;
				}
				this.RaisePropertyChanged("TicketSuggestionList");
			}
		}

		/// <summary>
		/// Gets or sets the Contact Suggestion List
		/// </summary>
		public ObservableCollection<string> ContactSuggestionList
		{
			get
			{
				return this.contactSuggestionList;
			}

			set
			{
				if (this.contactSuggestionList != value)
				{
					this.contactSuggestionList = value;
				}
				this.RaisePropertyChanged("ContactSuggestionList");
			}
		}

		/// <summary>
		/// Gets or sets the email address
		/// </summary>
		public string EmailAddress
		{
			get
			{
				return this.emailAddress;
			}

			set
			{
				if (value != this.emailAddress)
				{
					this.emailAddress = value;
					this.RaisePropertyChanged("EmailAddress");
				}
			}
		}
		/// <summary>
		/// Gets or sets the contact number
		/// </summary>
		public string ContactNo
		{
			get
			{
				return this.contactNo;
			}
			set
			{
				if (value != this.contactNo)
				{
					this.contactNo = value;
					this.RaisePropertyChanged("ContactNo");
				}
			}
		}

		/// <summary>
		/// Gets or sets the ticket number
		/// </summary>
		public string TicketNum
		{
			get
			{
				return this.ticketNum;
			}
			set
			{
				if (value != this.ticketNum)
				{
					this.ticketNum = value;
					this.RaisePropertyChanged("TicketNum");
				}
			}
		}
		/// <summary>
		/// Backing field for property Message
		/// </summary>
		private string message;
		/// <summary>
		/// Gets or sets the message
		/// </summary>
		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				if (this.message != value)
				{
					this.message = value;
					this.RaisePropertyChanged("Message");
				}
			}
		}
		/// <summary>
		/// Gets or sets the is email suggestion open
		/// </summary>
		public bool IsEmailSuggestionOpen
		{
			get
			{
				return this.isEmailSuggestionOpen;
			}
			set
			{
				if (value != this.isEmailSuggestionOpen)
				{
					this.isEmailSuggestionOpen = value;
					this.RaisePropertyChanged("IsEmailSuggestionOpen");
				}
			}
		}
		/// <summary>
		/// Returns the Message validation text field visibility status and also sets the visibility status to the text field.
		/// </summary>
		public bool ContactNoErrorMessageVisible
		{
			get
			{
				return this._contactNoErrorMessageVisible;
			}
			set
			{
				this._contactNoErrorMessageVisible = value;
				this.RaisePropertyChanged("ContactNoErrorMessageVisible");
			}
		}
		/// <summary>
		/// Gets or sets the is contact open
		/// </summary>
		public bool IsContactOpen
		{
			get
			{
				return this.isContactOpen;
			}
			set
			{
				if (value != this.isContactOpen)
				{
					this.isContactOpen = value;
					this.RaisePropertyChanged("IsContactOpen");
				}
			}
		}

		/// <summary>
		/// Gets or sets the is ticket open
		/// </summary>
		public bool IsTicketOpen
		{
			get
			{
				return this.isTicketOpen;
			}
			set
			{
				if (value != this.isTicketOpen)
				{
					this.isTicketOpen = value;
					this.RaisePropertyChanged("IsTicketOpen");
				}
			}
		}


		/// <summary>
		/// gets or sets the send report status
		/// </summary>
		public bool CanSendErrorReport
		{
			get
			{
				return this.canSendErrorReport;
			}

			set
			{
				this.canSendErrorReport = value;
				this.RaisePropertyChanged("CanSendErrorReport");
			}
		}

		/// <summary>
		/// gets or sets the send report button status
		/// </summary>
		public bool IsSendEnable
		{
			get
			{
				return this.isSendEnable;
			}

			set
			{
				this.isSendEnable = value;
				this.RaisePropertyChanged("IsSendEnable");
			}
		}

		/// <summary>
		/// gets or sets the send report status
		/// </summary>
		public bool IsReportSendingInProgress
		{
			get
			{
				return this.isReportSendingInProgress;
			}

			set
			{
				this.isReportSendingInProgress = value;
				this.RaisePropertyChanged("IsReportSendingInProgress");
			}
		}

		/// <summary>
		/// Gets or sets the message error
		/// </summary>
		public bool MessageError
		{
			get
			{
				return this.messageError;
			}

			set
			{
				this.messageError = value;
				this.RaisePropertyChanged("MessageError");
			}
		}

		/// <summary>
		/// Gets or sets the action status message
		/// </summary>
		public string StatusMessage
		{
			get
			{
				return this.statusMessage;
			}

			set
			{
				this.statusMessage = value;
				this.RaisePropertyChanged("StatusMessage");
			}
		}

		/// <summary>
		/// Gets or sets the send report status
		/// </summary>
		public bool SendStatus
		{
			get
			{
				return this.sendStatus;
			}

			set
			{
				this.sendStatus = value;
				this.RaisePropertyChanged("SendStatus");
			}
		}

		/// <summary>
		/// Gets or sets the error message display
		/// </summary>
		public string ErrorMessageDisplay
		{
			get
			{
				return this.errorMessageDisplay;
			}

			set
			{
				this.errorMessageDisplay = value;
				this.RaisePropertyChanged("ErrorMessageDisplay");
			}
		}
		#region Commands
		/// <summary>
		/// Backing field for MessageChangedCommand property
		/// </summary>
		private RelayCommand messageChangedCommand;

		/// <summary>
		/// Gets or sets the MessageChangedCommand
		/// </summary>
		public RelayCommand MessageChangedCommand
		{
			get
			{
				if (this.messageChangedCommand == null)
				{
					this.messageChangedCommand = new RelayCommand(this.MessageChangedCommandExecute);
				}

				return this.messageChangedCommand;
			}

			set
			{
				this.messageChangedCommand = value;
			}
		}

		/// <summary>
		/// The action to be performed when the message text changes.
		/// Clears the displayed message error once a message has been entered.
		/// </summary>
		/// <param name="obj">Command parameter</param>
		private void MessageChangedCommandExecute(object obj)
		{
			try
			{
				// Message must not be null here; a null value throws and the exception is passed
				// on to the caller.
				if (!string.IsNullOrEmpty(this.Message.Trim()))
				{
					this.ErrorMessageDisplay = string.Empty;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Backing field for AutoListChanged property
		/// </summary>
		private RelayCommand autoListChanged;

		/// <summary>
		/// Gets or sets the AutoListChanged
		/// </summary>
		public RelayCommand AutoListChanged
		{
			get
			{
				if (this.autoListChanged == null)
				{
					this.autoListChanged = new RelayCommand(this.AutoListChangedCommand);
				}

				return this.autoListChanged;
			}

			set
			{
				this.autoListChanged = value;
			}
		}

		/// <summary>
		/// Backing field for ContactChanged property
		/// </summary>
		private RelayCommand contactChanged;

		/// <summary>
		/// Gets or sets the ContactChanged
		/// </summary>
		public RelayCommand ContactChanged
		{
			get
			{
				if (this.contactChanged == null)
				{
					this.contactChanged = new RelayCommand(this.ContactChangedCommand);
				}

				return this.contactChanged;
			}

			set
			{
				this.contactChanged = value;
			}
		}

		/// <summary>
		/// Backing field for the send report command
		/// </summary>
		private RelayCommand sendReport;

		/// <summary>
		/// Backing field for CancelCommand property
		/// </summary>
		private RelayCommand closePopUp;

		/// <summary>
		/// Gets or sets the value of the CloseCommand property
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				if (this.closePopUp == null)
				{
					this.closePopUp = new RelayCommand(this.ClosePopUpCommand);
				}

				return this.closePopUp;
			}
			set
			{
				this.closePopUp = value;
			}
		}

		private bool IsUpdateSource;

		/// <summary>
		/// Gets or sets the value of the SendCommand property
		/// </summary>
		public RelayCommand OKCommand { get; private set; }
		
		#endregion
		#endregion

		#region Ctor
		/// <summary>
		/// Initializes a new instance of the ErrorReportViewModel class.
		/// </summary>
		public ErrorReportViewModel()
		{
			// Sets the user interface accroding to application versions
			this.SetAppliactionDetails();
			this.EmailAddress = string.Empty;
			this.IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
			this.IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
			this.ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
			this.IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
			// "Id" must parse as a short; a missing or non-numeric value throws here and the view
			// model is not created.
			this.IDRIVEAPPLICATION = short.Parse(ResourceDictionary.Resources.GetResource("Id"));
			this.SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");
			// Spaces and letter case are ignored when comparing the product name, so the subject
			// prefix comes from the product name for that product and from the StrPortable
			// resource for all others.
			if (Util.ProductName.ToLowerInvariant().Trim().Replace(" ", "").Equals("evnoniabackup"))
			{
				this.strPortable = Util.ProductName;

			}
			else
			{
				this.strPortable = ResourceDictionary.Resources.GetResource("StrPortable");
			}

			this.strPortablePath = ResourceDictionary.Resources.GetResource("StrPortablePath");
			// Reads the language setting, so the IBCOMMON and related names must already be loaded
			// above.
			this.Flow_DirectionChanged();
			this.FILEPATHNAME = string.Empty;

			// Create user folder if it is not exists
			if (!Directory.Exists(this.AppPath + IBCOMMON + "\\"))
			{
				Directory.CreateDirectory(this.AppPath + IBCOMMON + "\\");
			}
			this.schUtil = new SchUtil(this.AppPath);
			this.TicketSuggestionList = new ObservableCollection<string>();
			this.ContactSuggestionList = new ObservableCollection<string>();
			this.EmailSuggestionList = new ObservableCollection<string>();
			this.IsEmailSuggestionOpen = false;
			this.IsContactOpen = false;
			this.IsTicketOpen = false;
			this.CanSendErrorReport = true;
			this.IsSendEnable = true;
			this.IsReportSendingInProgress = false;
			this.Message = string.Empty;
			this.MessageError = false;
			this.SendStatus = false;
			// Runs after the suggestion lists and flags are set; it may set EmailAddress and
			// ContactNo from saved settings.
			this.InitialiseSendReport();

			this.bgSendErrorReport = new BackgroundWorker();
			this.bgSendErrorReport.DoWork += this.bgSendErrorReport_DoWork;
			this.bgSendErrorReport.RunWorkerCompleted += this.bgSendErrorReport_RunWorkerCompleted;
			this.OKCommand = new RelayCommand(o => this.OKCommandExecute(o), p => true);  
			this.FillEmailSuggestionList();
			this.FillContactSuggestionList();
			this.FillTicketSuggestionList();

			
		}
		#endregion

		#region Private methods
		public const int WM_NCLBUTTONDOWN = 0xA1;
		public const int HT_CAPTION = 0x2;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool ReleaseCapture();

		/// <summary>
		/// To close PopUp
		/// </summary>
		/// <param name="obj"></param> 
		private void ClosePopUpCommand(object obj)
		{
			CloseAppEvent?.Invoke();
		}

		/// <summary>
		/// Command called when OCmmand button clciked
		/// </summary>
		/// <param name="obj"></param>       
		private void OKCommandExecute(object obj)
		{
			try
			{
				string strSubject = string.Empty;
				this.SendStatus = false;
				// Checks run in order: required fields, e-mail format, then phone length; the
				// first failure stops the send and leaves its message showing.
				if (!this.ValidateInput())
				{
					return;
				}

				// ValidateEmailAddress returns true when the address is invalid, so true here
				// means stop.
				if (this.ValidateEmailAddress())
				{
					return;
				}

				if (this.ValidatePhoneNo())
					return;

				if (string.IsNullOrEmpty(this.TicketNum))
				{
					strSubject = this.strPortable + " Windows error report";
				}
				else
				{
					// A ticket number is added to the subject in the form "[#123]".
					strSubject = this.strPortable + " Windows error report [#" + this.TicketNum + "]";
				}

				string strContent = this.Message.Trim();
				string[] strcredentials = { this.EmailAddress, this.ContactNo, strSubject, strContent };
				this.StatusMessage = LocalizationUtility.GetLocalizationString("MSG_SEND_FEDBK_RPT");
				this.SendStatus = true;
				this.CanSendErrorReport = false;

				// The e-mail and contact number are saved under the user's folder before sending,
				// and InitialiseSendReport reads them back the next time the window opens.
				this.ObjUtil.WriteUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE,
				"EmailSendErrRep", this.EmailAddress);

				this.ObjUtil.WriteUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE,
				"ContactNoSendErrRep", this.ContactNo);
				// A second click while a send is running is only logged, so only one report is
				// sent at a time.
				if (!this.bgSendErrorReport.IsBusy)
				{
					this.IsSendEnable = false;
					this.IsReportSendingInProgress = true;
					this.bgSendErrorReport.RunWorkerAsync(strcredentials);
				}
				else
				{
					this.ObjUtil.Write_TrayTrace("Error: BackgroundWorker is busy.");
				}
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.OKCommandExecute " + e.Message.ToString());
			}
		}

		/// <summary>
		/// To validate the phone number
		/// </summary>
		private bool ValidatePhoneNo()
		{
			try
			{
				// ContactNo must not be null here; a null value throws and is logged, and the
				// method then returns false, so the send continues.
				string strPhoneNumber = this.ContactNo.Replace("+", "");
				// The length is counted after removing '+' characters, so "+1234567" counts as 7
				// digits; an empty number is allowed.
				if ((!string.IsNullOrEmpty(this.ContactNo)) && (strPhoneNumber.Length < 7 || strPhoneNumber.Length > 20))
				{
					this.ContactNoErrorMessageVisible = true;
					return true;
				}
				else
				{
					this.ContactNoErrorMessageVisible = false;
				}
				return false;
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ValidatePhoneNo: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// To fill ContactNo suggestion List
		/// </summary>
		public void FillContactSuggestionList()
		{
			string strContact = string.Empty;

			try
			{
				if (this.ContactSuggestionList != null && this.ContactSuggestionList.Count > 0)
				{
					// The existing collection is cleared and refilled rather than replaced, so
					// controls bound to it keep the same instance.
					this.ContactSuggestionList.Clear();
				}

				if (this.ContactSuggestionList == null)
				{
					this.ContactSuggestionList = new ObservableCollection<string>();
				}

				// Proceed to check whether configuration file exists in user profile
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "ContactNo", ref strContact);
				if (!string.IsNullOrEmpty(strContact))
				{
					//Split the entries with comma
					string[] strContactNo = strContact.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

					foreach (string strContactToAdd in strContactNo)
					{
						this.ContactSuggestionList.Add(strContactToAdd);
					}
				}
				else
				{
					this.IsContactOpen = false;
				}
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.FillContactSuggestionList " + e.Message.ToString());
			}
		}

		/// <summary>
		/// //To fill TicketNum suggestion List
		/// </summary>
		public void FillTicketSuggestionList()
		{
			string strTicketNum = string.Empty;

			try
			{
				if (this.TicketSuggestionList != null && this.TicketSuggestionList.Count > 0)
				{
					this.TicketSuggestionList.Clear();
				}

				if (this.TicketSuggestionList == null)
				{
					this.TicketSuggestionList = new ObservableCollection<string>();
				}

				this.TicketSuggestionList.Clear();
				// Proceed to check whether configuration file exists in user profile
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", @"TicketNo", ref strTicketNum);
				if (!string.IsNullOrEmpty(strTicketNum))
				{
					//Split the entries with comma
					string[] strTicketNumber = strTicketNum.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

					foreach (string strTicketToAdd in strTicketNumber)
					{
						this.TicketSuggestionList.Add(strTicketToAdd);
					}
				}
				else
				{
					this.IsTicketOpen = false;
				}
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.FillTicketSuggestionList " + e.Message.ToString());
			}
		}

		/// <summary>
		/// To handle ContactChangedCommand property
		/// </summary>
		/// <param name="obj">contact suggestion as parameter</param>
		private void ContactChangedCommand(object obj)
		{
			if (obj == null)
			{
				return;
			}

			this.ContactNo = obj.ToString();
			this.IsContactOpen = false;
		}

		/// <summary>
		/// To handle AutoListChanged event
		/// </summary>
		/// <param name="obj">email suggestions as parameter</param>
		private void AutoListChangedCommand(object obj)
		{
			if (obj == null)
			{
				return;
			}

			this.EmailAddress = obj.ToString();
			this.IsEmailSuggestionOpen = false;
		}

		/// <summary>
		/// To fill EmailSuggestionList
		/// </summary>
		public void FillEmailSuggestionList()
		{
			try
			{
				if (!string.IsNullOrEmpty(errorMessage))
				{
					errorMessage = string.Empty;
				}

				string strEmail = string.Empty;
				if (this.EmailSuggestionList != null && this.EmailSuggestionList.Count > 0)
				{
					this.EmailSuggestionList.Clear();
				}

				if (this.EmailSuggestionList == null)
				{
					this.EmailSuggestionList = new ObservableCollection<string>();
				}

				// Proceed to check whether configuration file exists in user profile
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "EmailId", ref strEmail);
				if (!string.IsNullOrEmpty(strEmail))
				{
					//Split the entries with comma
					string[] strData = strEmail.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

					foreach (string strStartTime in strData)
					{
						this.EmailSuggestionList.Add(strStartTime);
					}
				}
				else
				{
					this.IsEmailSuggestionOpen = false;
				}
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.FillEmailSuggestionList " + e.Message.ToString());
			}
		}
			/// <summary>
			/// Method to Extract Selected(Saved) email from SendReportFlowEmail
			/// </summary>
		private void InitialiseSendReport()
		{
			try
			{
				string strSendRepUserName = string.Empty;

				//Read current username from the settings
				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strSendRepUserName);
				this.UserName = strSendRepUserName;

				//read saved email address from accounts/commom/IBWinDriveIni.ini
				this.ObjUtil.ReadUserProfile(this.AppPath+ @"\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", ref strSendRepUserName);
				// An address saved for the account is used only if it contains '@'; otherwise the
				// e-mail and contact number saved by an earlier report are used instead.
				if (!string.IsNullOrEmpty(strSendRepUserName) && (strSendRepUserName.Contains("@")))
				{
					//if email is saved, assign the last saved email as the email id of current user
					this.EmailAddress = strSendRepUserName;
				}
				else
				{
					//if email is not saved read saved email from account/commom/username/IBWinServerIni.ini
					strSendRepUserName = string.Empty;
					this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EmailSendErrRep", ref strSendRepUserName);

					if (!string.IsNullOrEmpty(strSendRepUserName))
					{
						//if email is saved, assign the last saved email as the email id of current user
						this.EmailAddress = strSendRepUserName;
					}

					strSendRepUserName = string.Empty;
					this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ContactNoSendErrRep", ref strSendRepUserName);

					if (!string.IsNullOrEmpty(strSendRepUserName))
					{
						//if Contact number is saved, assign the last saved number as the Contact of current user
						this.ContactNo = strSendRepUserName;
					}
				}

			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.InitialiseSendReport: " + e.Message);
			}
		}

		/// <summary>
		/// To change Flow Direction at runtime
		/// </summary>
		private void Flow_DirectionChanged()
		{
			try
			{
				string strType = string.Empty;

				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref strType);

				// Only Arabic (ar-SA) and Hebrew (he-IL) switch the layout to right-to-left.
				if (strType == "ar-SA" || strType == "he-IL")
				{
					this.IsFlowDirRightToLeft = true;
				}
				else
				{
					this.IsFlowDirRightToLeft = false;
				}
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_UITrace("Error in FileFolderSelectionViewModel.Flow_DirectionChanged: " + e.Message);
			}
		}

		/// <summary>
		/// Backgound Worker RunWorkerCompleted event - Verify if the report is successfully sent to the email address entered and display 
		/// </summary>
		private void bgSendErrorReport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				string emailToPopulate = string.Empty;

				//Email address popup Autocompletion
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "EmailId", ref emailToPopulate);
				// The stored value is a comma-separated list; empty entries are dropped so a
				// leading or doubled comma does not add a blank suggestion.
				List<string> listEmaill = new List<string>(emailToPopulate.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

				string[] emailListTosave = this.EmailAddress.Replace(';', ',').Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				
				foreach (string item in emailListTosave)
				{
					if (!listEmaill.Contains(item))
					{
						emailToPopulate = emailToPopulate + "," + item;
					}
				}
				this.ObjUtil.WriteIntoIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "EmailId", emailToPopulate.Trim(new char[] { ',' }));

				//Contact number popup Autocompletion
				emailToPopulate = string.Empty;
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "ContactNo", ref emailToPopulate);
				listEmaill = new List<string>(emailToPopulate.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
				// The contact and ticket numbers are stored as a single value each; if the field
				// is empty, nothing is added to the list, but the Trim below still drops the
				// trailing comma.
				if (!listEmaill.Contains(this.ContactNo))
				{
					emailToPopulate = emailToPopulate + "," + this.ContactNo;
					this.ObjUtil.WriteIntoIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "ContactNo", emailToPopulate.Trim(new char[] { ',' }));
				}

				//Ticket number popup Autocompletion
				emailToPopulate = string.Empty;
				this.ObjUtil.ReadFromIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "TicketNo", ref emailToPopulate);
				listEmaill = new List<string>(emailToPopulate.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
				if (!listEmaill.Contains(this.TicketNum))
				{
					emailToPopulate = emailToPopulate + "," + this.TicketNum;
					this.ObjUtil.WriteIntoIni(this.AppPath + IBCOMMON + "\\", "AutoComp.ini", "SendErrReport", "TicketNo", emailToPopulate.Trim(new char[] { ',' }));
				}

				// Re-enables sending whether the report succeeded or failed, so the user can retry
				// after a failure.
				this.CanSendErrorReport = true;
				this.SendStatus = true;

				// bSuccess is only written by the worker; if DoWork threw, it keeps its earlier
				// value, which is false unless a previous send succeeded.
				if (this.bSuccess)
				{
					// The window is hidden before the modal confirmation is shown, and the close
					// event is raised only after the user dismisses it.
					this.HideWindowEvent?.Invoke();
					BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_ERR_REPORT_SENT"), PopupType.Information, WindowType.ErrorReportWindow);
					this.CloseAppEvent?.Invoke();

					// Runs on a pool thread so that ending the other processes does not hold up
					// the UI thread while the window closes.
					Task.Run(() => { this.KillProcess(); });
				}
				else
				{
					this.StatusMessage = LocalizationUtility.GetLocalizationString("MSG_ERR_REPORT_FAILED");
				}
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.bgSendErrorReport_RunWorkerCompleted: " + ex.Message.ToString());
			}
		}

		/// <summary>
		/// Ends every running process with this name; a failure on any one is logged and stops the
		/// loop for the rest.
		/// </summary>
		private void KillProcess()
		{
			try
			{
				Process[] partddPro = Process.GetProcessesByName("id_tray_util");
				if (partddPro.Length != 0)
				{
					foreach (Process handler in partddPro)
					{
						handler.Kill();
					}
				}
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.KillProcess: " + ex.Message.ToString());
			}
		}

		/// <summary>
		/// To get system settings
		/// </summary>
		/// <returns>returns system settings</returns>
		private string GetSystemSettings()
		{
			string explorerVersion = string.Empty;
			string OS = string.Empty;
			string OSBit = string.Empty;
			string OSVersion = string.Empty;
			string ProxyStatus = string.Empty;
			string System_Settings = string.Empty;
			string storageTQuota = string.Empty;
			string symVer = string.Empty;
			string uSpaceBytes = string.Empty;
			string svalue = string.Empty;

			try
			{
				symVer = Util.GetAppVersion();

				object m_value;
				m_value = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\Microsoft\Internet Explorer", "Version");
				if (m_value != null)
				{
					explorerVersion = m_value.ToString();
				}
				else
				{
					m_value = Util.ReadFromRegistry("HKEY_CURRENT_USER", @"SOFTWARE\Microsoft\Internet Explorer", "Version");
					if (m_value != null)
					{
						explorerVersion = m_value.ToString();
					}
				}
				OS = Util.GetOperatingSystem();
				OSBit = Convert.ToString(Util.getOSArchitecture()).Trim() + " Bit";
				OSVersion = Environment.OSVersion.Version.ToString().Trim();

				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref storageTQuota);
				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref uSpaceBytes);
				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref svalue);

				if (string.IsNullOrEmpty(storageTQuota))
				{
					storageTQuota = "0";
				}
				// An empty quota reads as "0" so Convert.ToInt64 does not throw; a non-numeric
				// value still throws and the whole method returns an empty string.
				storageTQuota = Util.FormatSize(Convert.ToInt64(storageTQuota));

				if (string.IsNullOrEmpty(uSpaceBytes))
				{
					uSpaceBytes = "0";
				}
				uSpaceBytes = Util.FormatSize(Convert.ToInt64(uSpaceBytes));

				System_Settings = "<<< Feedback from " + Util.ProductName + " - version: " + symVer + ">>>\n";
				System_Settings += "Operating system:  " + OS + " " + OSBit + " - version: " + OSVersion + "\n";

				// A failure reading the .NET version only drops that line rather than ending the
				// whole report.
				try
				{
					System_Settings += ".Net version Installed:  " + Util.GeDotNetVersion() + "\n";

				}
				catch { }


				System_Settings += "Browser: Internet Explorer version  " + explorerVersion + "\n";
				System_Settings += "Computer Name: " + this.ObjUtil.GetCompName(this.UserName) + "\n";

				// The profile name falls back from the app's current user to the profile name,
				// then to the Windows account name, using the first non-empty value.
				string strProfileName = Util.CurrentUser(this.AppPath);
				if (string.IsNullOrEmpty(strProfileName))
				{
					strProfileName = Util.GetCurrentProfilename();
					if (string.IsNullOrEmpty(strProfileName))
					{
						strProfileName = Environment.UserName;
					}
				}

				ProxyStatus = (this.ObjUtil.GetProxyStatus() ? "Yes" : "No");
				System_Settings += "Profile Name: " + strProfileName + "\n";
				System_Settings += "Proxy server: " + ProxyStatus + "\n";
				System_Settings += "Gateway IP: " + this.GetPublicIP() + "\n";

				string s_Option = "";
				if (Util.IsThinClient)
				{
					s_Option = "[T]";
				}

				// "[D]" marks a dedup user or server and "[T]" a thin client in the user line of
				// the report.
				if (UtilDedup.Instance.IsDedupServerUser(this.UserName) || UtilDedup.Instance.IsDedupServer)
				{
					System_Settings = System_Settings + string.Format("{0} Username", Util.ProductName) + ": " + this.UserName + " [D]" + s_Option + "\n";
				}
				else
				{
					System_Settings = System_Settings + string.Format("{0} Username", Util.ProductName) + ": " + this.UserName + " " + s_Option + "\n";
				}

				// Managing Dedup and Optimize resource configuration
				string sDedupResourceFlag = "";
				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISDDENABLEDACCOUNT", ref sDedupResourceFlag);
				System_Settings += "DD Enabled = " + sDedupResourceFlag + "\n";

				// The optimize line is added only when the account has dedup enabled ("1") and
				// DEDUPCHECKED reads "0".
				if (sDedupResourceFlag == "1")
				{
					sDedupResourceFlag = "";
					this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\" + this.UserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DEDUPCHECKED", ref sDedupResourceFlag);
					if (sDedupResourceFlag == "0")
					{
						System_Settings += "Optimize CPU Resources = 1\n";
					}
				}

				System_Settings += string.Format("CPU Throttle : {0}%", this.ObjUtil.GetCPUThrottleValue()) + "\n";

				// The total quota is left out when SUBACC reads "true", in any letter case.
				if (svalue.ToLowerInvariant() != "true")
				{
					System_Settings = System_Settings + "Total Quota: " + storageTQuota + "\n";
				}

				System_Settings = System_Settings + "MAC-ID: " + this.ObjUtil.GetUUID(true) + "\n";
				System_Settings = System_Settings + MKeys.MSG_USED_SPACE + uSpaceBytes + "\n";

				// "{0}" and "{1}" are left as literal placeholders in the text for the e-mail
				// address and phone number.
				System_Settings = System_Settings + "E-mail address: {0}\n";
				System_Settings = System_Settings + "Contact phone number: {1}\n";
				System_Settings = System_Settings + "Technical issues/comments/suggestions:\n\n";

				string tlsConnectedStatus = string.Empty;
                string tlsProtocolVersion = string.Empty;

                this.ObjUtil.UpdateTLSStatus(ref tlsConnectedStatus, ref tlsProtocolVersion);

				if (!string.IsNullOrEmpty(tlsConnectedStatus))
				{
					System_Settings += "TLS: " +
						tlsConnectedStatus + "\n";

					if (!string.IsNullOrEmpty(tlsProtocolVersion))
					{
						System_Settings += "TLS Version(s): " +
							tlsProtocolVersion + "\n";
					}
				}
				
				return System_Settings;
			}
			catch(Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.GetSystemSettings: " + ex.Message);

				return string.Empty; 
			}
		}

		/// <summary>
		/// Fetches the users public IP
		/// </summary>
		private string GetPublicIP()
		{
			string sResponse = string.Empty;

			try
			{
				string sServerAddress = ResourceDictionary.Resources.GetResource("Server");
				HttpConnect httpCon = new HttpConnect(this.AppPath, this.AppPath);
				if (httpCon.ExecutePost(sServerAddress, @"/brivedor/app/getRemoteIP", string.Empty, false, "POST", out sResponse, "application/x-www-form-urlencoded"))
				{
					this.ObjUtil.Write_Trace("Gateway: " + sResponse);

					// Only the "remoteIp" attribute of the JSON reply is returned; a failed post
					// or exception yields an empty string, so the report still builds.
					return Util.GetJsonAttribValue("remoteIp", sResponse);
				}
				else
				{
					return string.Empty;
				}
			}
			catch (Exception ex)
			{

				this.ObjUtil.Write_Trace("GetPublicIP: " + ex.Message);

				return string.Empty;
			}
		}
		/// <summary>
		/// Backgound Worker DoWork event - Send error report functionality
		/// </summary>
		private void bgSendErrorReport_DoWork(object sender, DoWorkEventArgs e)
		{
			string strUserName = string.Empty;

			try
			{
				this.ObjUtil.ReadUserProfile(this.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
				
				// The argument is the array built in OKCommandExecute, in the order e-mail,
				// contact number, subject, content; the indexes below depend on that order.
				string[] sCredentials = (string[])e.Argument;
				// This runs on a worker thread, so only bSuccess is set here; the UI properties
				// are updated in RunWorkerCompleted, which the BackgroundWorker raises on the
				// thread that started it.
				this.bSuccess = this.ObjUtil.SendErrorReport(strUserName, sCredentials[0], sCredentials[1], sCredentials[2], sCredentials[3]);
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_Trace("Error in ErrorReportViewModel.bgSendErrorReport_DoWork: " + ex.Message.ToString());
			}
		}

		/// <summary>
		/// Constructs the E2 file path used to upload the zip file to the server
		/// </summary>
		/// <returns></returns>
		private string GetE2Path()
		{
			try
			{
				// The "N" format gives 32 hex digits with no dashes, so the value can be used
				// directly as a folder name.
				string guidFolderNameOnE2 = Guid.NewGuid().ToString("N");
				guidFolderNameOnE2ForSER = guidFolderNameOnE2;
				string zipFileName = userName + ".zip";
				// The zip is named after the user name, so each user has one fixed local zip path
				// that a later run overwrites or deletes.
				zipFileLocalPathForSER = Path.Combine( AppPath, zipFileName);

				string todaysDate = DateTime.Now.Date.ToString("MM-dd-yyyy");
				string zipFileNameOnly = Path.GetFileName(zipFileLocalPathForSER);
				// The remote path is date\guid\file, e.g. "03-15-2024\<32 hex digits>\alice.zip";
				// the GUID keeps reports sent on the same day apart.
				string filePathOnE2 = todaysDate + "\\" + guidFolderNameOnE2 + "\\" + zipFileNameOnly; 

				return filePathOnE2;
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.GetE2Path: " + ex.Message.ToString());

				return null;
			}
		}
		/// <summary>
		/// Zips the accessible files of the application folder for send error reports
		/// </summary>
		/// <returns>returns true if the zip file was created</returns>
		private bool ZipEntireBriveDorFolder()
		{
			bool isZipped = false;
			try
			{
				List<string> filesToZip = null;
				// Lets delete the previous zip just in case if it is left over somehow, which can create concurrency issue while making the new zip.
				try
				{
					// zipFileLocalPathForSER is set by GetE2Path, which must run first; otherwise
					// the path is null and File.Exists returns false.
					if (File.Exists(zipFileLocalPathForSER))
					{
						Util.ForceDeleteFile(zipFileLocalPathForSER);
						this.ObjUtil.Write_TrayTrace("Deleted the previous zip file with the path " + zipFileLocalPathForSER + " that existed before creating the latest zip");
					}
				}
				catch (Exception ex)
				{
					// if it is unable to delete, it is unable to zip right now.
					this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ZipEntireBriveDorFolder: failed to delete the existing zip file: " + zipFileLocalPathForSER + ". Error: " + ex.Message);
					return false;
				}
				// Then, find out the files which we can access
				try
				{
					// Inaccessible subfolders are skipped and logged inside GetAccessibleFiles, so
					// only an unexpected error reaches the catch below.
					filesToZip = GetAccessibleFiles(this.AppPath).ToList();
				}
				catch (Exception ex)
				{
					this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ZipEntireBriveDorFolder: Error accessing the BriveDor folder: " + ex.Message);
					return false;
				}

				if (filesToZip.Count == 0)
				{
					this.ObjUtil.Write_TrayTrace("The folder BriveDor inside program data is empty");
					return false;
				}

				// The zip is built in memory and written only on Save, so the file on disk can be
				// removed again before saving.
				using (ZipFile zip = new ZipFile(zipFileLocalPathForSER)) // if file exists, file will be overwritten
				{
					foreach (string file in filesToZip)
					{
						try
						{
							string fileExtension = Path.GetExtension(file);
							// Collapses doubled separators, which appear when AppPath already ends
							// in a backslash and another is joined to it.
							var filePath = file.Replace("\\\\", "\\");
							// excluded and encrypted files are not added to the zip
							if (File.Exists(filePath) && (this.HasFileAccess(filePath)) && !this.ObjUtil.GeneralExcludedFileForSERZipping(filePath) && !this.ObjUtil.EncryptedFileToExcludeForSERZipping(filePath))
							{
								zip.AddFile(filePath);
							}
						}
						catch (Exception ex)
						{
							this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ZipEntireBriveDorFolder: Error in ErrorReportViewModel.ZipEntireBriveDorFolder: Failed to add file to zip: " + file + ". Error: " + ex.Message);
						}
					}
					try
					{
						// lets delete the previous zip first, just in case if it is still left over by anychance
						if (File.Exists(zipFileLocalPathForSER))
						{
							Util.ForceDeleteFile(zipFileLocalPathForSER);
							// Gives the forced delete a short time to finish before the existence
							// check below.
							Thread.Sleep(50);
						}

						// if still not deleted, save the new zip inside a new folder
						if (File.Exists(zipFileLocalPathForSER))
						{
							// If the old zip cannot be removed, the new one goes into a folder
							// named after the same GUID used for the remote path, and the field is
							// pointed there so later steps use the file that was actually written.
							Directory.CreateDirectory(Path.Combine(this.AppPath, guidFolderNameOnE2ForSER));
							string newZipFileLocalPathForSER = Path.Combine(this.AppPath, guidFolderNameOnE2ForSER, Path.GetFileName(zipFileLocalPathForSER));
							zip.Save(newZipFileLocalPathForSER);
							zipFileLocalPathForSER = newZipFileLocalPathForSER;
						}
						else
						{
							zip.Save();
						}
					}
					catch (Exception ex)
					{
						this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ZipEntireBriveDorFolder: Failed to save the zip file: " + zipFileLocalPathForSER + ". Error: " + ex.Message);
						return false;
					}
				}
				// Success is judged by the file being present after saving, not by the save call
				// alone.
				isZipped = File.Exists(zipFileLocalPathForSER);
				return isZipped;
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ZipEntireBriveDorFolder: " + ex.Message.ToString());
				return isZipped;
			}
		}
		/// <summary>
		/// Walks the tree depth-first and returns whatever it could list; a folder that cannot be
		/// read contributes no files, but its siblings are still visited.
		/// </summary>
		private List<string> GetAccessibleFiles(string path)
		{
			List<string> accessibleFiles = new List<string>();

			try
			{
				// Try to get all files in the current directory
				accessibleFiles.AddRange(Directory.GetFiles(path));

				// Iterate over all subdirectories and recursively call this method
				foreach (string subDirectory in Directory.GetDirectories(path))
				{
					try
					{
						accessibleFiles.AddRange(GetAccessibleFiles(subDirectory));
					}
					catch (UnauthorizedAccessException ex)
					{
						// Handle or log inaccessible subdirectories
						ObjUtil.Write_TrayTrace("Access denied to folder '" + subDirectory + "': " + ex.Message);
					}
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// Handle or log inaccessible directory
				ObjUtil.Write_TrayTrace("Access denied to folder '" + path + "': " + ex.Message);
			}
			catch (Exception ex)
			{
				// Handle or log other exceptions
				ObjUtil.Write_TrayTrace("Error accessing folder '" + path + "': " + ex.Message);
			}

			return accessibleFiles;
		}

		private bool HasFileAccess(string filePath)
		{
			try
			{
				// Opening with FileShare.Read fails for a file another process holds open for
				// writing, so such files are left out of the zip.
				using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return true;
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.HasFileAccess: Failed to access file: " + filePath + ". Error: " + ex.Message);
				return false;
			}
			catch (Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.HasFileAccess: Failed to access file: " + filePath + ". Error: " + ex.Message);
				return false;
			}
		}
		/// <summary>
		/// Connects to the E1 and send the error report
		/// </summary>
		/// <param name="strToEmailId">to email id</param>
		/// <param name="strFromEmailId">from email id</param>
		/// <param name="strSubject">subject</param>
		/// <param name="strContent">content</param>
		/// <returns>returns true after reports sent to the server</returns>
		private bool SendReportToServer(string strToEmailId, string strFromEmailId, string strSubject, string strContent)
		{
			string strArgument = string.Empty;
			string strResponse = string.Empty;
			string strServerAddress = string.Empty;
			string strMachineType = ResourceDictionary.Resources.GetResource("Id");
			string strPageName = "/cgi-bin/Notify_unicode?";
			try
			{
				// The server expects addresses separated by commas, so semicolons typed by the
				// user are converted.
				strToEmailId = strToEmailId.Replace(";", ",");
				// Each value is URL-encoded because the body is sent as
				// application/x-www-form-urlencoded; an unencoded '&' or '=' in the message would
				// split the fields.
				strArgument = "EMAIL=" + HttpUtility.UrlEncode(strToEmailId);
				strArgument = strArgument + "&SUBJECT=" + HttpUtility.UrlEncode(strSubject);
				strArgument = strArgument + "&CONTENT=" + HttpUtility.UrlEncode(strContent);
				strArgument = strArgument + "&user_email=" + HttpUtility.UrlEncode(strFromEmailId);

				// Resource "Id" equal to "1" selects the configured server and the "/sc" prefix on
				// the page path; any other value uses the fixed host.
				if (strMachineType == "1")
				{
					strServerAddress = ResourceDictionary.Resources.GetResource("ServerName");
					strPageName = "/sc" + strPageName;
				}
				else
				{
					strServerAddress = "webdav.reports.example";
				}

				HttpConnect httpCon = new HttpConnect(this.AppPath, this.ExePath);
				if (httpCon.ExecutePost(strServerAddress, strPageName, strArgument, false, "POST", out strResponse, "application/x-www-form-urlencoded"))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.SendReportToServer: " + ex.Message);
				return false; 
			}

		}
		private const uint LOCALE_SYSTEM_DEFAULT = 0x400;

		private const uint LOCALE_SDECIMAL = 14;								//decimal separator 
		public const int LOCALE_ILANGUAGE = 0x00000001;							// language id
		public const int LOCALE_SLANGUAGE = 0x00000002;							// localized name of language
		public const int LOCALE_SENGLANGUAGE = 0x00001001;						// English name of language
		public const int LOCALE_SABBREVLANGNAME = 0x00000003;					// abbreviated language name
		public const int LOCALE_SNATIVELANGNAME = 0x00000004;					// native name of language
		public const int LOCALE_STHOUSAND = 0xF;								// thousand separator
		public const int LOCALE_SDATE = 29;										// date separator
		public const int LOCALE_STIME = 30;										// time separator
		public const int LOCALE_SSHORTDATE = 31;								// short date format string
		public const int LOCALE_SLONGDATE = 32;									// long date format string
		public const int LOCALE_STIMEFORMAT = 0x00001003;						// time format string

		public const int LOCALE_ICOUNTRY = 0x00000005;							// country code
		public const int LOCALE_SCOUNTRY = 0x00000006;							// localized name of country
		public const int LOCALE_SENGCOUNTRY = 0x00001002;						// English name of country
		public const int LOCALE_SABBREVCTRYNAME = 0x00000007;					// abbreviated country name
		public const int LOCALE_SNATIVECTRYNAME = 0x00000008;					// native name of country

		public const int LOCALE_IGEOID = 0x0000005b;

		/// <summary>
		/// To fetch the system regional Information
		/// </summary>
		/// <param name="sInfoType">Info Type</param>
		/// <returns>Returns the system regional Information</returns>
		private string GetSystemRegionalInfo(string sInfoType)
		{
			try
			{
				ushort langID = 0;
				string getInformation = string.Empty;
				// "CodePage" (in any letter case) reads the system default language; every other
				// value reads the user default locale.
				if (sInfoType.ToLowerInvariant() == "CodePage".ToLowerInvariant())
				{
					langID = GetSystemDefaultLangID();
				}
				else
				{
					langID = GetUserDefaultLCID();
				}
				StringBuilder sb = new StringBuilder(256);

				// get information related to locale ID
				int num;
				// GetLocaleInfo returns the character count including the terminating null, so
				// Substring(0, num - 1) drops it; a return of 0 means the call failed and the item
				// is left out.
				num = GetLocaleInfo(langID, LOCALE_ILANGUAGE, sb, sb.Capacity);
				if (num > 0)
				{
					// The same StringBuilder is reused for every query; each call overwrites it
					// and only the first num - 1 characters are read.
					getInformation += "Locale ID: " + sb.ToString().Substring(0, num - 1) + "\n";
				}

				//  //get information related to country
				num = GetLocaleInfo(langID, LOCALE_SCOUNTRY, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Country: " + sb.ToString().Substring(0, num - 1) + "  ";
				}

				num = GetLocaleInfo(langID, LOCALE_SABBREVCTRYNAME, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "(" + sb.ToString().Substring(0, num - 1) + ")\n";
				}

				// //get information related to language
				num = GetLocaleInfo(langID, LOCALE_SLANGUAGE, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Language: " + sb.ToString().Substring(0, num - 1) + "\n";
				}
				// //get information related to decimal separator 
				num = GetLocaleInfo(langID, LOCALE_SDECIMAL, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Decimal: " + sb.ToString().Substring(0, num - 1) + "\n";
				}
				// //get information related to thousand separator 
				num = GetLocaleInfo(langID, LOCALE_STHOUSAND, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Thousands: " + sb.ToString().Substring(0, num - 1) + "\n";
				}
				// //get information related to long time formatting strings
				num = GetLocaleInfo(langID, LOCALE_STIMEFORMAT, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Time Format: " + sb.ToString().Substring(0, num - 1) + "\n";
				}
				// //get information related to short date format
				num = GetLocaleInfo(langID, LOCALE_SSHORTDATE, sb, sb.Capacity);
				if (num > 0)
				{
					getInformation += "Short Date: " + sb.ToString().Substring(0, num - 1);
				}
				return getInformation;
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.GetSystemRegionalInfo: " + e.Message);
				return string.Empty;
			}
		}
		/// <summary>
		/// To set application details
		/// </summary>
		private void SetAppliactionDetails()
		{
			this.IDRIVEAPPLICATION = (int)AppResource.ProductApplications.Brivedor;
			ResourceDictionary.Resources.LoadResources((int)AppResource.ProductApplications.Brivedor);
		}
		#endregion

		public bool HasErrors { get; set; }

		/// <summary>
		///   Gets the IDataErrorInfo implementation
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns></returns>
		public string this[string columnName]
		{
			get
			{

				if (columnName == "EmailAddress")
				{
					// Validation runs only for a non-empty address, so clearing the field does not
					// show a format error while typing.
					if (!string.IsNullOrEmpty(EmailAddress))
						ValidateEmailAddress();
				}
				// Always returns an empty string; the errors are reported through
				// INotifyDataErrorInfo and GetErrors instead.
				return string.Empty;
			}
		}

		/// <summary>
		/// Checks if Email address is valid
		/// </summary>
		/// <returns>true if the email is invalid else false</returns>
		public bool ValidateEmailAddress()
		{
			//API call to check the if taken emailaddress is valid.
			if (!schUtil.ValidateMailid(EmailAddress))
			{
				errorMessage = LocalizationUtility.GetLocalizationString("MSG_VALID_EMAIL");// "Please enter valid email id";
				HasErrors = true;
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("EmailAddress"));
				return true;
			}
			else
			{
				errorMessage = string.Empty;
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("EmailAddress"));
				return false;
			}
		}

		/// <summary>
		/// Check the TextBox containt is valid or not.
		/// </summary>
		/// <returns></returns>
		private bool IsValidMessage()
		{
			if (!IsUpdateSource)
				return false;

			// Returns false whenever IsUpdateSource is false.
			if (string.IsNullOrEmpty(EmailAddress) && (!string.IsNullOrEmpty(Message)))
			{
				return true;
			}
			return false;
		}

		public string Error { get; }

		private bool IsValidEmail(string email)
		{
			try
			{
				var addr = new MailAddress(email);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public System.Collections.IEnumerable GetErrors(string propertyName)
		{
			// Returns null when there are no errors, which WPF treats as no errors for the
			// property.
			if (string.IsNullOrEmpty(propertyName) || !HasErrors)
			{
				return null;
			}

			if (propertyName == "EmailAddress")
			{
				return new List<string> { this.errorMessage };
			}

			return null;
		}

		/// <summary>
		/// Validates the input from the user and displays error message
		/// </summary>
		public bool ValidateInput()
		{
			// A missing e-mail is reported before a missing message; the message is checked only
			// once an address is present.
			if (ValidateLogin())
			{
				HasErrors = true;
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("EmailAddress"));
			}
			else if (ValidateMessage())
			{
				MessageError = true;
				HasErrors = true;
				ErrorMessageDisplay = LocalizationUtility.GetLocalizationString("MSG_ERR_REPORT_ERR_MSG");
				ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("Message"));
			}
			else
			{
				MessageError = false;
				HasErrors = false;
				return true;
			}
			return false;
		}

		private bool ValidateMessage()
		{
			// An empty address never counts as a message error here, because ValidateLogin has
			// already reported it.
			if (string.IsNullOrEmpty(this.EmailAddress))
			{
				return false;
			}
			if (string.IsNullOrEmpty(this.Message?.Trim()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// To validate email from text box content
		/// </summary>
		private bool ValidateLogin()
		{
			try
			{
				// EmailAddress must not be null; a null value throws, is logged, and the method
				// returns false, as if an address had been given.
				if (string.IsNullOrEmpty(this.EmailAddress.Trim()))
				{
					errorMessage = LocalizationUtility.GetLocalizationString("MSG_ERR_REPORT_ERR_EMAIL"); // "Please fill email address.";
					return true;
				}

				return false;
			}
			catch (Exception e)
			{
				this.ObjUtil.Write_TrayTrace("Error in ErrorReportViewModel.ValidateLogin: " + e.Message);
				return false; 
			}

		}
        void KillUtilityProcess()
        {
            this.KillProcess();
        }
    }
}
