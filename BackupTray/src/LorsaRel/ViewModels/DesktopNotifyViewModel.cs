/*
 * Fills the desktop pop-up shown after a scheduled backup or restore: the file counts, the
 * localized messages and labels, and the flags that show or hide each row, the check box and the
 * upgrade link. ShowBackupNotificationScreen1 is the main path. It writes the counts, turns the
 * ErrMsg code from the common settings file into a message, takes the link flag from
 * IsShowUpgrade, strips the report-link phrase through CheckAndSetErrorMessage, calls
 * SetVisibilityForGrids with the error or success layout, and then clears ErrMsg. SetErrorMessage
 * is a second path: GetTimeDiffNotification builds missed-backup alerts once enough time has
 * passed and records Popup_Time, so the next alert waits for a new threshold. Inside a layout,
 * InitializeResources resets the labels before ChangeDisplayTextToRestore refines them, and the
 * partner-plan check runs last so it has the final say on the link.
 */
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using LorsaRel.ViewModels.TCP;
using LorsaRel.ViewModels.Utility;
using LorsaRel.View_Models;
using LorsaRel.Views;
using LorsaRel.Views.Windows;
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;

namespace LorsaRel.ViewModels
{
    /// <summary>
    /// View model for the desktop pop-up. It reads almost all of its state from the per-user
    /// settings files under AppPath + IBCOMMON, and it is shared with
    /// TrayViewModelService.Instance.desktopViewModel, which several methods update instead of this
    /// instance.
    /// </summary>
    public class DesktopNotifyViewModel : BaseViewModel
    {
        #region "Variables"

        /// <summary>
        /// loggedInUser has no initialiser, so LoggedInUser is null until SetUserName runs. The
        /// other strings on this line start empty. userQuota backs UserQuota, whose setter compares
        /// before raising a change, so assigning "" to UserQuota before any other value raises
        /// nothing.
        /// </summary>
        string loggedInUser, sSchedulerDateTime = "",sSmallDate="",sBackupsetname="",sDesktopName="",userQuota=string.Empty,strTempUsrName="";
        /// <summary>
        /// bShowDesktopNotification starts true. isFlowDirRightToLeft backs IsFlowDirRightToLeft.
        /// Flow_DirectionChanged sets it once, from CurrentLanguage, at the end of the constructor,
        /// and nothing else in this class changes it afterwards.
        /// </summary>
        bool bShowDesktopNotification  = true, isFlowDirRightToLeft;
        /// <summary>
        /// Each command field stays null until its property getter first runs; the getter then
        /// wraps the private handler in a RelayCommand. A setter can swap in a different command,
        /// and the getter then returns that one instead of building its own.
        /// </summary>
        private RelayCommand updateQuota,reactivateAccountCommand, closePopUp, upgardeSpace,moreCmnd;
        /// <summary>
        /// Static, so the value read by the most recent constructor is shared by every instance. It
        /// names the per-user server settings file under AppPath + IBCOMMON + "\" + user name,
        /// which holds keys such as PLAN, SUBACC, QUOTALIMIT, Notify_Err and the notification
        /// dates.
        /// </summary>
        public static string IBWINSERVERINI { get; private set; }
        /// <summary>
        /// Backing field for UserProfile, which holds the name read from the UserName key. Several
        /// settings paths are built from its trimmed value, so a null here makes those reads throw
        /// into their catch blocks.
        /// </summary>
        string userProfile;
        /// <summary>
        /// Backing field for CancelledAccount. CheckAndSetErrorMessage and the status layout set it
        /// to true, and ShowBackupNotificationScreen1 clears it only when IsLoginChanged is also
        /// true.
        /// </summary>
        bool cancelledAccount;
        string quotaDetails, moreStorage;
        string filesConsideredForBackup;
        string statusTitle;
        string filesAlreadyPresentInAccount;
        string filesFailedToBackup;
        string filesBackedUpNow;
        string scheduledTime;
        string errorMessage;
        string quotaUsed;
        string totalQuota;
        bool quotaExceeded;
        string syncUpdateStatus;
        string totalFiles;
        string alreadyPresentFiles;
        string backedFiles;
        string filesFailed;
        bool errFilesVisibility;
        bool alreadyPresentFilesVisibility;
        bool filesConsideredForBackupVisibility;
        bool filesBackedUpNowVisibility;
        bool statsVisible;
        /// <summary>
        /// Backing field for IsDontShowNotificationSelected. Each real change of the property also
        /// writes the desktopnotify flag to the common settings file.
        /// </summary>
        bool isDontShowNotificationSelected;
        /// <summary>
        /// The day-count branches of GetTimeDiffNotification set this to true, and the value is
        /// then copied into Is7daysalert. No code in this class sets it back to false, so after one
        /// such alert the flag stays true for the rest of this instance.
        /// </summary>
        bool is7daysalert;
        /// <summary>
        /// Set from the is7daysalert argument of SetVisibilityForGrids. Only the error layout reads
        /// it, to decide whether the "don't show" check box appears.
        /// </summary>
        bool ShowCheckBox;
         /// <summary>
         /// SetVisibilityForGrids sets this from CheckforMobileOnlyAcc. It decides the early return
         /// for backups that are not local, and the forced upgrade link in the success layout.
         /// </summary>
         bool bIsMobileOnlyAcc;
        bool isSubAcc;
        bool dontShowNotificationVisibility;
        bool setQuotaDisplay;
        string  quotaPercent, strNextTrfValue = "";
        bool syncStatusVisibility,  upgradeNowVisibility;
        /// <summary>
        /// Becomes true when the next-run text from SetNotificationVariableCounts contains "no
        /// scheduled jobs". It is not cleared afterwards, so later alerts on this instance keep the
        /// no-schedule wording of the missed-backup prefix.
        /// </summary>
        bool bNoSchJob;
        bool linkvis;
        private RelayCommand openSendErrorReport;
        /// <summary>
        /// GetTimeDiffNotification sets this when enough whole days have passed since the last
        /// pop-up. It lets the alert path run even when Notify_Err is not "1", and it passes the
        /// hour threshold check on its own.
        /// </summary>
        bool bNoSchBackup;
        /// <summary>
        /// Whole days used in the missed-backup messages. GetTimeDiffNotification writes it just
        /// before building the text, and a value of zero or less ends that method without an alert.
        /// </summary>
        double nDiffDays;


        /// <summary>
        /// Monitor object for UpgradeAccount. It is private and locked only there, so the TryEnter
        /// in that method is the only contention on it.
        /// </summary>
        private object lockUpgradeButton = new object();

        /// <summary>
        /// Prefix for the missed-backup messages. It is reset and rebuilt on each pass through
        /// GetTimeDiffNotification that reaches the reason lookup, and it is read only after that
        /// reset.
        /// </summary>
        private string TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST = string.Empty;

        #endregion

        /// <summary>
        /// Win32 FindWindow, declared here with an int handle. Passing null as the class name
        /// matches a top-level window by its title alone, and a result of 0 means that no window
        /// matched.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// Win32 SetForegroundWindow, called on a handle returned by FindWindow. SetLastError is
        /// on, so a failure code could be read with Marshal.GetLastWin32Error, but this class does
        /// not read it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetForegroundWindow(int hWnd);

        /// <summary>
        /// Folder resource read once in the constructor. Every settings path in this class starts
        /// with AppPath + IBCOMMON, and the private setter keeps outside code from changing it.
        /// </summary>
        public string IBCOMMON { get; private set; }

        /// <summary>
        /// File name of the common settings file under AppPath + IBCOMMON. It holds machine-wide
        /// keys such as UserName, ErrMsg, LastSchBkpset, CURRBACC and the job counts.
        /// </summary>
        public string IBWINIDRIVEINI { get; private set; }

        /// <summary>
        /// Passed as the third argument of most ReadUserProfile and WriteUserProfile calls. The
        /// sync reads pass "Sync" in that position instead.
        /// </summary>
        public string ELMERAIDRIVE { get; private set; }

        /// <summary>
        /// File name of the scheduler data that CheckforEmptySchJob reads one line at a time, with
        /// one scheduled job on each line.
        /// </summary>
        public string SCHDATAFILE { get; private set; }

        /// <summary>
        /// Raise Close App Event
        /// </summary>
        public event CloseApp CloseAppEvent;

        /// <summary>
        /// The resource keys are read before any other step, because every later settings read
        /// builds its path from IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE and IBWINSERVERINI.
        /// </summary>
        public DesktopNotifyViewModel()
        {
            // This trace is written on every construction, before any resource is read.
            ObjUtil.Write_TrayTrace("DesktopNotificationViewmodel");
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            SCHDATAFILE = AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            // Subscribes to the TCP tray client's backup progress responses before any settings
            // are read.
            TcpOperations();
            // This must run before GetQuotaValue, because that call reads UserProfile.
            SetUserName();
            // Reads ErrMsg from the common file and traces it. The returned text is not kept, so
            // this call only produces the trace.
            GetErrorInfo();
            // Hands the user name that SetUserName just stored, together with this instance, to
            // the tray's quota helper.
            TrayViewModelService.Instance.QuotaHelper.GetQuotaValue(UserProfile, this);
            // This handler and the ones below are added to long-lived singletons. Each constructed
            // instance adds its own set, and no method in this class removes them, so every
            // instance built receives these events.
            TrayViewModelService.Instance.UpdateSyncUpdateStatusEvent += Instance_UpdateSyncUpdateStatusEvent;
            // IsSubAccount writes its flags to the shared tray model only, never to this instance.
            IsSubAccount();
            TrayViewModelService.Instance.BackupStatusVisible += Instance_BackupStatusVisible;
            // Incoming TCP messages reach Instance_MessageReceived, which passes only TCPCommand
            // messages on.
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
            TrayViewModelService.Instance.ShowUpgradeWindowEvent += Instance_ShowUpgradeWindowEvent;
            TrayViewModelService.Instance.SetGridVisibilityEvent += Instance_SetGridVisibilityEvent;
            TrayViewModelService.Instance.UpdateScheduledTimeEvent += Instance_UpdateScheduledTimeEvent;
            // This passes the shared tray view model rather than this instance. When that model is
            // null, InitializeResources does nothing.
            InitializeResources(TrayViewModelService.Instance.desktopViewModel);
            // Runs last. It reads CurrentLanguage from the common file and sets only the layout
            // direction.
            Flow_DirectionChanged();
        }

        public void Instance_ShowBackupNotificationEvent()
        {
        }

        /// <summary>
        /// Replaces the next-run text on this instance. A later SetVisibilityForGrids call may
        /// overwrite it again.
        /// </summary>
        private void Instance_UpdateScheduledTimeEvent(string message)
        {
            ScheduledTime = message;
        }

        private void Instance_SetGridVisibilityEvent(DesktopNotification obj)
        {
            string strUserName = string.Empty;
            // The cast throws InvalidCastException when the window's DataContext is of another
            // type, and a null obj throws before the cast. This handler catches neither.
            DesktopNotifyViewModel viewModel = (DesktopNotifyViewModel)obj.DataContext;
            // Reads the logged-in user name from the common file into a local.
            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
        }

        /// <summary>
        /// Name shown for the signed-in account. The setter raises a change only when the value
        /// differs, so setting the same name twice notifies once.
        /// </summary>
        public string LoggedInUser
        {
            get
            {
                return loggedInUser;
            }
            set
            {
                if (loggedInUser != value)
                {
                    loggedInUser = value;
                    RaisePropertyChanged("LoggedInUser");
                }
            }
        }

        private string loggedInUser1stLetter;

        /// <summary>
        /// Avatar letter. Unlike LoggedInUser, this setter raises a change on every assignment,
        /// even when the letter is the same.
        /// </summary>
        public string LoggedInUser1stLetter
        {
            get
            {
                return loggedInUser1stLetter;
            }
            set
            {
                loggedInUser1stLetter = value;
                RaisePropertyChanged("LoggedInUser1stLetter");
            }
        }

        /// <summary>
        /// Quota text. A change is raised only when the new value differs, so assigning "" over the
        /// initial empty value raises nothing.
        /// </summary>
        public string UserQuota
        {
            get
            {
                return userQuota;
            }
            set
            {
                if (userQuota != value)
                {
                    userQuota = value;
                    RaisePropertyChanged("UserQuota");
                }
            }
        }

        /// <summary>
        /// Bound to the pop-up's flow direction. Flow_DirectionChanged sets it to true only for the
        /// two right-to-left languages it checks.
        /// </summary>
        public bool IsFlowDirRightToLeft
        {
            get
            {
                return isFlowDirRightToLeft;
            }
            set
            {
                isFlowDirRightToLeft = value;
                RaisePropertyChanged("IsFlowDirRightToLeft");
            }
        }

        //Commands
        public RelayCommand UpdateQuota
        {
            get
            {
                // The command is built on first read and then reused, so every binding to this
                // property shares one RelayCommand.
                if (updateQuota == null)
                {
                    updateQuota = new RelayCommand(UpdateQuotaCommand);
                }
                return updateQuota;
            }
            set
            {
                updateQuota = value;
            }
        }
        /// <summary>
        /// Built lazily like the other commands. Running it opens the reactivation link for the
        /// user named in the common settings file.
        /// </summary>
        public RelayCommand ReactivateAccountCommand
        {
            get
            {

                if (reactivateAccountCommand == null)
                {
                    reactivateAccountCommand = new RelayCommand(ReactivateAccountCommandExecute);
                }
                return reactivateAccountCommand;
            }
            set
            {
                reactivateAccountCommand = value;

            }
        }

        /// <summary>
        /// Built lazily. Running it raises CloseAppEvent, which needs a handler attached first.
        /// </summary>
        public RelayCommand ClosePopUp
        {
            get
            {
                if (closePopUp == null)
                {
                    closePopUp = new RelayCommand(ClosePopUpCommand);
                }
                return closePopUp;
            }
            set
            {
                closePopUp = value;
            }
        }

        /// <summary>
        /// Built lazily. Running it starts UpgradeAccount on a new thread, so the click returns at
        /// once.
        /// </summary>
        public RelayCommand UpgardeSpace
        {
            get
            {
                if (upgardeSpace == null)
                {
                    upgardeSpace = new RelayCommand(UpgardeSpaceCommand);
                }
                return upgardeSpace;
            }
            set
            {
                upgardeSpace = value;
            }
        }

        /// <summary>
        /// Built lazily. Running it opens the file named by SessionFile in notepad.
        /// </summary>
        public RelayCommand MoreCmnd
        {
            get
            {
                if (moreCmnd == null)
                {
                    moreCmnd = new RelayCommand(MorecmndExecute);
                }
                return moreCmnd;
            }
            set
            {
                moreCmnd = value;
            }
        }

        /// <summary>
        /// Holds the logged-in user name. SetUserName and SetVisibilityForGrids write it, and
        /// UpgradeAccount, SetErrorMessage and the success layout read it. The last two call Trim
        /// on it, so a null value makes them throw into their catch blocks.
        /// </summary>
        public string UserProfile
        {
            get
            {
                return userProfile;
            }
            set
            {
                userProfile = value;
                RaisePropertyChanged("UserProfile");
            }
        }

        /// <summary>
        /// Raises a change only when the value differs, so repeated sets to true notify once.
        /// </summary>
        public bool CancelledAccount
        {
            get
            {
                return cancelledAccount;
            }
            set
            {
                if (cancelledAccount != value)
                {
                    cancelledAccount = value;
                    RaisePropertyChanged("CancelledAccount");
                }
            }
        }

        /// <summary>
        /// Quota sentence. InitializeResources builds it from TotalQuota, and the storage-full
        /// variant of the success layout replaces it with the used-and-allowed-space message.
        /// </summary>
        public string QuotaDetails
        {
            get
            {
                return quotaDetails;
            }
            set
            {
                quotaDetails = value;
                RaisePropertyChanged("QuotaDetails");
            }
        }
        /// <summary>
        /// Upgrade prompt text. InitializeResources sets the default, and the storage-full variant
        /// of the success layout replaces it with the further-backup prompt.
        /// </summary>
        public string MoreStorage
        {
            get
            {
                return moreStorage;
            }
            set
            {
                moreStorage = value;
                RaisePropertyChanged("MoreStorage");
            }
        }

        /// <summary>
        /// Label text for the "considered" row, not the number itself; TotalFiles carries the
        /// number. ChangeDisplayTextToRestore switches this label between backup and restore
        /// wording.
        /// </summary>
        public string FilesConsideredForBackup
        {
            get
            {
                return filesConsideredForBackup;
            }
            set
            {
                filesConsideredForBackup = value;
                RaisePropertyChanged("FilesConsideredForBackup");
            }
        }

        /// <summary>
        /// Heading of the pop-up. InitializeResources sets a fixed English default, and
        /// ChangeDisplayTextToRestore then replaces it with a localized title for backup, restore,
        /// local or express jobs.
        /// </summary>
        public string StatusTitle
        {
            get
            {
                return statusTitle;
            }
            set
            {
                statusTitle = value;
                RaisePropertyChanged("StatusTitle");
            }
        }
        public string FilesAlreadyPresentInAccount
        {
            get
            {
                return filesAlreadyPresentInAccount;
            }
            set
            {
                filesAlreadyPresentInAccount = value;
                RaisePropertyChanged("FilesAlreadyPresentInAccount");
            }
        }
        public string FilesFailedToBackup
        {
            get
            {
                return filesFailedToBackup;
            }
            set
            {
                filesFailedToBackup = value;
                RaisePropertyChanged("FilesFailedToBackup");
            }
        }
        public string FilesBackedUpNow
        {
            get
            {
                return filesBackedUpNow;
            }
            set
            {
                filesBackedUpNow = value;
                RaisePropertyChanged("FilesBackedUpNow");
            }
        }
        /// <summary>
        /// Holds the next-run text, the cut-off notice, the cancelled-account text or, in the error
        /// layout, the error text. Whichever writer runs last decides what is shown.
        /// </summary>
        public string ScheduledTime
        {
            get
            {
                return scheduledTime;
            }
            set
            {
                scheduledTime = value;
                RaisePropertyChanged("ScheduledTime");
            }
        }
        /// <summary>
        /// Raises a change only when the text differs. SetErrorMessageIfOperationFailed and
        /// ShowBackupNotificationScreen1 clear it before they build a new message, so a stale error
        /// is not shown.
        /// </summary>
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

        public string QuotaUsed
        {
            get
            {
                return quotaUsed;
            }
            set
            {
                quotaUsed = value;
                RaisePropertyChanged("QuotaUsed");
            }
        }

        public string TotalQuota
        {
            get
            {
                return totalQuota;
            }
            set
            {
                totalQuota = value;
                RaisePropertyChanged("TotalQuota");
            }
        }

        public bool QuotaExceeded
        {
            get
            {
                return quotaExceeded;
            }
            set
            {
                quotaExceeded = value;
                RaisePropertyChanged("QuotaExceeded");
            }
        }

        /// <summary>
        /// Sync line text. The tray's sync-status event writes it on this instance, and
        /// UpdateSyncStatus writes it on the shared tray model.
        /// </summary>
        public string SyncUpdateStatus
        {
            get
            {
                return syncUpdateStatus;
            }
            set
            {
                syncUpdateStatus = value;
                RaisePropertyChanged("SyncUpdateStatus");
            }
        }

        /// <summary>
        /// File count as text. Both the error and success layouts set it to an empty string instead
        /// of "0" when no files were considered.
        /// </summary>
        public string TotalFiles
        {
            get
            {
                return totalFiles;
            }
            set
            {
                totalFiles = value;
                RaisePropertyChanged("TotalFiles");
            }
        }
        public string AlreadyPresentFiles
        {
            get
            {
                return alreadyPresentFiles;
            }
            set
            {
                alreadyPresentFiles = value;
                RaisePropertyChanged("AlreadyPresentFiles");
            }
        }
        public string BackedFiles
        {
            get
            {
                return backedFiles;
            }
            set
            {
                backedFiles = value;
                RaisePropertyChanged("BackedFiles");
            }
        }
        public string FilesFailed
        {
            get
            {
                return filesFailed;
            }
            set
            {
                filesFailed = value;
                RaisePropertyChanged("FilesFailed");
            }
        }
        /// <summary>
        /// Shows the failed-files row. The success layout sets it from the error count, while the
        /// error layout only sets it to true when errors exist and otherwise leaves the old value.
        /// </summary>
        public bool ErrFilesVisibility
        {
            get
            {
                return errFilesVisibility;
            }
            set
            {
                errFilesVisibility = value;
                RaisePropertyChanged("ErrFilesVisibility");
            }
        }
        /// <summary>
        /// Hidden for advanced local backups whose local encryption flag is "0", and in the
        /// storage-full variant of the success layout.
        /// </summary>
        public bool AlreadyPresentFilesVisibility
        {
            get
            {
                return alreadyPresentFilesVisibility;
            }
            set
            {
                alreadyPresentFilesVisibility = value;
                RaisePropertyChanged("AlreadyPresentFilesVisibility");
            }
        }
        public bool FilesConsideredForBackupVisibility
        {
            get
            {
                return filesConsideredForBackupVisibility;
            }
            set
            {
                filesConsideredForBackupVisibility = value;
                RaisePropertyChanged("FilesConsideredForBackupVisibility");
            }
        }
        public bool FilesBackedUpNowVisibility
        {
            get
            {
                return filesBackedUpNowVisibility;
            }
            set
            {
                filesBackedUpNowVisibility = value;
                RaisePropertyChanged("FilesBackedUpNowVisibility");
            }
        }
        /// <summary>
        /// Shows the statistics block. Besides the layouts, the tray's BackupStatusVisible event
        /// and SetErrorMessage set it, and SetErrorMessage always sets it to false.
        /// </summary>
        public bool StatsVisible
        {
            get
            {
                return statsVisible;
            }
            set
            {
                statsVisible = value;
                RaisePropertyChanged("StatsVisible");
            }
        }
        /// <summary>
        /// Bound to the "don't show" check box. The setter saves the choice through
        /// UpdateDesktopNotifyInFile before it raises the change.
        /// </summary>
        public bool IsDontShowNotificationSelected
        {
            get
            {
                return isDontShowNotificationSelected;
            }
            set
            {
                if (isDontShowNotificationSelected != value)
                {
                    isDontShowNotificationSelected = value;
                    // Only a real change reaches the file, so assigning the same value again
                    // writes nothing.
                    UpdateDesktopNotifyInFile();
                    RaisePropertyChanged("IsDontShowNotificationSelected");
                }
            }
        }
        /// <summary>
        /// The stored flag is the inverse of the check box. A ticked "don't show" box writes "0",
        /// and a clear box writes "1".
        /// </summary>
        private void UpdateDesktopNotifyInFile()
        {
            try
            {
                // Failures are only traced. The check box keeps its new state even when the file
                // write fails.
                ObjUtil.WriteUserProfile(AppPath + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", IsDontShowNotificationSelected ? "0" : "1");
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in UpdateDesktopNotifyInFile " + e.Message);
            }
        }

        /// <summary>
        /// Copy of the seven-day flag that callers read after GetTimeDiffNotification. Its setter
        /// raises no change event, so bindings are not told when it changes.
        /// </summary>
        public bool Is7daysalert
        {
            get
            {
                return is7daysalert;
            }
            set
            {
                if (is7daysalert != value)
                {
                    is7daysalert = value;
                    
                }
            }
        }
   

        /// <summary>
        /// Decides whether the upgrade link should show for the user in the common settings file.
        /// An empty user name, and any exception, give true.
        /// </summary>
        public bool IsShowUpgrade()
        {
            // The locals start as empty strings. If a read leaves a value unchanged, the
            // comparisons below see "" and not null, and the two byte counts start at zero.
            string sUsrName = "", sPlan2 = "", sUsed2 = "", sQuota = "", dataCenter = string.Empty;
            string subAcc = string.Empty, strMachinetype = string.Empty;
            double ddUsed = 0, ddTquota = 0;
            try
            {
                // The user comes from the common file, and every later read uses that user's
                // server file.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsrName);
                if (string.IsNullOrEmpty(sUsrName))
                {
                    return true;
                }

                sUsrName = sUsrName.Trim();
                // SUBACC and ACCTYPE are read before the plan, so these accounts return before any
                // quota value is parsed.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref subAcc);

                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref strMachinetype);
                // Sub accounts and the "ibwin" account type never get the link. Both values are
                // compared case-insensitively after trimming.
                if (subAcc.Trim().ToLowerInvariant() == "true" || strMachinetype.Trim().ToLowerInvariant() == "ibwin")
                {
                    // This clears the flag on the shared tray model, while the Personal, Paid and
                    // Unpaid branches below clear the flag on this instance.
                    TrayViewModelService.Instance.desktopViewModel.UpgradeNowVisibility = false;
                    return false;
                }

                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan2);
                // USPACEBYTES holds the used space and TQUOTA the total. Both are parsed as whole
                // numbers below, and DATACENTER is read for the private-cloud test.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref sUsed2);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sQuota);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref dataCenter);
                // A missing usage or quota value counts as zero, so Convert.ToInt64 does not throw
                // on an empty string.
                if (sUsed2 == "")
                    sUsed2 = "0";
                if (sQuota == "")
                    sQuota = "0";

                // Convert.ToInt64 throws on text that is not a whole number, such as "12.5". That
                // lands in the catch, which returns true.
                ddUsed = Convert.ToInt64(sUsed2);
                ddTquota = Convert.ToInt64(sQuota);

                // Business plans and private-cloud data centres return false before the usage is
                // compared.
                if (sPlan2.Trim().ToLowerInvariant() == ("BUSINESS").ToLowerInvariant() || dataCenter.ToUpper() == "PRIVATECLOUD")
                {
                    return false;
                }

                else if (sPlan2.Trim().ToLowerInvariant() == ("Personal").ToLowerInvariant() || sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant())
                {
                    // Personal and Paid plans hide the link while usage is below quota. For
                    // example, 40 used against a quota of 100 returns false, and 100 used against
                    // 100 falls through.
                    if (ddTquota > ddUsed)
                    {
                        // Only this instance's flag is cleared here. The shared tray model keeps
                        // whatever value it had.
                        UpgradeNowVisibility = false;
                        return false;
                    }
                }
                // A Paid plan at or over quota, or an Unpaid plan, returns true but clears
                // UpgradeNowVisibility. The caller sees true even though this property is false.
                if (sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant() && ddTquota <= ddUsed)
                {
                    UpgradeNowVisibility = false;
                    return true;
                }
                else if (sPlan2.Trim().ToLowerInvariant() == ("Unpaid").ToLowerInvariant())
                {
                    UpgradeNowVisibility = false;
                    return true;
                }
                // Any other plan, including an empty PLAN or a Personal plan at or over quota,
                // reaches this line and returns true without changing UpgradeNowVisibility.
                return true;

            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.IsShowUpgrade(): " + e.Message);
                // Any exception, such as a byte count that is not numeric, makes this method show
                // the link.
                return true;
            }
        }
        #region Flow_DirectionChanged
        private void Flow_DirectionChanged()
        {
            try
            {
                string strLang = string.Empty;                
                // Reads the UI language code from the common file. The codes are compared exactly,
                // so "ar-sa" in lower case keeps the pop-up left-to-right.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref strLang);
                // Only Arabic and Hebrew switch the pop-up to right-to-left. Any other value, or
                // an empty one, leaves it left-to-right.
                IsFlowDirRightToLeft = (strLang == "ar-SA" || strLang == "he-IL") ? true : false;
                
            }
            catch (Exception e)
            {
                // Failures are only traced, and the flag keeps its previous value.
                ObjUtil.Write_UITrace("Error in FileFolderSelectionViewModel.Flow_DirectionChanged: " + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Check whether the show upgrade link should be shown.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="bUpdateMainScreen"></param>
        /// <returns></returns>
        public bool IsShowUpgrade(string strUserName, bool bUpdateMainScreen)
        {
            // Unlike the parameterless overload, this one tests QUOTALIMIT through
            // CheckforQuotaExceed instead of comparing byte counts. It ignores ACCTYPE and
            // DATACENTER, and it never writes UpgradeNowVisibility.
            string sPlan2 = "", subAcc = "";
            bool bQuotaexceed = false;
            bool bResult = true;//If any error , upgradeVisibility is true.
            try
            {
                // Only an exact empty string returns early. A null name reaches Trim and is
                // caught, which also returns true.
                if (strUserName == "")
                {                    
                    return true;
                }
                strUserName = strUserName.Trim();
                // The caller's name picks the server file, so this can answer for a user other
                // than the one in the common file.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref subAcc);
                if (subAcc.Trim().ToLowerInvariant() == "true".ToLowerInvariant())
                {
                    return false;
                }
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan2);
                // The quota flag is read before the plan is checked, even for plans whose result
                // does not depend on it.
                bQuotaexceed = CheckforQuotaExceed(strUserName);
                // Outcomes: BUSINESS gives false, and Personal or Paid under quota gives false.
                // Paid over quota and Unpaid give true. Any other plan, or Personal over quota,
                // keeps the initial true; for example, "Personal" with QUOTALIMIT "1" returns
                // true.
                if (sPlan2.Trim().ToLowerInvariant() == ("BUSINESS").ToLowerInvariant())
                {
                    bResult = false;
                }
                else if ((sPlan2.Trim().ToLowerInvariant() == ("Personal").ToLowerInvariant() || sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant()) && bQuotaexceed == false)
                {
                    bResult = false;
                }
                else if (sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant())
                {
                    if (bQuotaexceed != false)
                    {
                        bResult = true;
                    }
                }
                else if (sPlan2.Trim().ToLowerInvariant() == ("Unpaid").ToLowerInvariant())
                {
                    bResult = true;
                }
                
                // This only raises the main-screen flag. The result returned to the caller does
                // not depend on it.
                if (bUpdateMainScreen)
                {
                    TrayViewModelService.Instance.UpdateUpgardeStorageVisibility = true;
                }

                return bResult;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.IsShowUpgrade: " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Check Whether the quota exceed message is to be shown.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <returns></returns>
        public bool CheckforQuotaExceed(string strUserName)
        {
            // Only a QUOTALIMIT of "1" after trimming counts as exceeded. Empty, "0" or "01" all
            // return false, and so does any read error.
            string strQuotadata = string.Empty;
            try
            {
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref strQuotadata);
                if (strQuotadata.Trim() == "1")
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.CheckforQuotaExceed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Convert date time.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ConvertAndGetDateTime(string dateTime, string format = "g")
        {
            // Stays empty if parsing fails, so callers get "" for input that cannot be read as a
            // date.
            string strConvertedDate = string.Empty;
            try
            {
                // The current culture decides the output. With "g", the result is a short date
                // followed by a short time, separated by spaces.
                strConvertedDate = DateTime.Parse(dateTime).ToString(format, CultureInfo.CurrentCulture);
            }

            catch (Exception e)
            {
                // The input is also parsed with the current culture, so stored text must be in a
                // form that culture accepts. When it is not, the error is traced and "" is
                // returned.
                ObjUtil.Write_UITrace("error in ConvertAndGetDateTime " + e.Message.ToString());
            }
            return strConvertedDate;
        }

        /// <summary>
        /// Set the Visibility of the grids
        /// </summary>
        /// <param name="notificationObj"></param>
        /// <param name="type"></param>
        /// <param name="nTotCnt"></param>
        /// <param name="nTotSyncCnt"></param>
        /// <param name="nTotErrCnt"></param>
        /// <param name="nTotBkdCnt"></param>
        /// <param name="strNextTransferTime"></param>
        /// <param name="bShowUpgrade"></param>
        /// <param name="bShowUpgrade1"></param>
        public void SetVisibilityForGrids(DesktopNotification notificationObj, string type,long nTotCnt, long nTotSyncCnt, long nTotErrCnt, long nTotBkdCnt, string strNextTransferTime, bool bShowUpgrade, bool bShowUpgrade1,bool is7daysalert = false)
        {
           
            try
            {
                
                // The view model is the window's data context and can be a different instance from
                // this one. Several reads below still use this instance's LoggedInUser and
                // UserProfile.
                DesktopNotifyViewModel viewModel = (DesktopNotifyViewModel)notificationObj.DataContext; 
                string strTmpType = string.Empty;
                string strMsg = string.Empty;
                bool bIsLocalBackup = false;
                string currentProfileName = string.Empty;
                string sLoginName = string.Empty;
                string desktopnotify = string.Empty;
                // The "don't show" check box is hidden for the seven-day alerts.
                ShowCheckBox = !is7daysalert;
                // desktopnotify is read from the common file. Only the value "1" changes anything
                // here.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref desktopnotify);
                // The stored "1" means notifications are enabled, so a stale ticked box is cleared
                // to match. Going through the property setter writes the flag back to the file.
                if (desktopnotify == "1")
                {
                    if (viewModel.IsDontShowNotificationSelected == true)
                        viewModel.IsDontShowNotificationSelected = false;
                }
                // This name feeds the quota helper, the SUBACC read and, further down, both name
                // properties of viewModel.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sLoginName);
           
                // Runs before InitializeResources, so the quota sentence built there uses whatever
                // TotalQuota holds after this call.
                TrayViewModelService.Instance.QuotaHelper.GetQuotaValue(sLoginName, viewModel);
               
                // Resets the row labels to backup wording. ChangeDisplayTextToRestore replaces
                // them afterwards for restore jobs and device backups.
                InitializeResources(viewModel);
                // Reads viewModel.LoggedInUser before it is reassigned below, so this check uses
                // the name from an earlier fill. A null name throws here, and the catch skips the
                // whole layout.
                bIsMobileOnlyAcc = ObjUtil.CheckforMobileOnlyAcc(viewModel.LoggedInUser.Trim());

                string strSubUserName = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sLoginName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSubUserName);

                // For "status", currentProfileName stays empty, so the type lookup and the local
                // check below see an empty name.
                if (type != "status")
                {
                    // LastSchBkpset names the last scheduled set. It also sets the name that the
                    // error layout puts into the cancelled-operation message it compares against.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref currentProfileName);
                }
                // The set type is looked up with this instance's LoggedInUser, not viewModel's.
                BackupSetType? type1 = ObjUtil.GetBackupsetType(currentProfileName, LoggedInUser.Trim());
                // A backup counts as local when its set type is IDMachine or its name ends in
                // "[local]", in any case.
                if (type1 == BackupSetType.IDMachine || currentProfileName.ToLowerInvariant().EndsWith("[local]"))
                    bIsLocalBackup = true;

                // Both name properties now get the name from the common file, replacing what the
                // view model held. The sync status that follows is set before the layout, so the
                // success layout can still hide the sync line through ShowSyncNotify.
                viewModel.LoggedInUser = sLoginName;

                viewModel.UserProfile = sLoginName;

                //Update Sync Message
                UpdateSyncStatus(viewModel);
                //Display initials if Name not available
                if (!string.IsNullOrEmpty(sLoginName))
                {
                    viewModel.LoggedInUser1stLetter = sLoginName.Substring(0, 1).ToUpper();
                }

                // Mobile-only accounts see no statistics unless the backup was local. Returning
                // here skips the type-specific layout and the partner-plan override below.
                if (bIsMobileOnlyAcc && !bIsLocalBackup)
                {
                    viewModel.StatsVisible = false;
                    viewModel.DontShowNotificationVisibility = false;
                    viewModel.ErrorMessage = string.Empty;
                    viewModel.ScheduledTime = string.Empty;
                    viewModel.SyncStatusVisibility = false;
                    viewModel.UpgradeNowVisibility = true;
                    return;
                }

                // Defaults for every layout. Each case below adjusts them, and a type that matches
                // no case keeps them exactly as set here.
                viewModel.StatsVisible = true;

                viewModel.DontShowNotificationVisibility = true;
                viewModel.UpgradeNowVisibility = true;

                // The labels are set before the switch, so that restore jobs get restore wording
                // in every layout.
                ChangeDisplayTextToRestore(viewModel);
                // The layout name is matched case-insensitively after trimming.
                type = type.Trim().ToLowerInvariant();

                // The switch uses the trimmed, lower-cased name. Any other name reaches default
                // and keeps the defaults set above.
                switch (type)
                {
                    // ShowBackupNotificationScreen1 uses this layout for every recognised error
                    // code and for quota-exceeded results.
                    case "errornotification":
                        {
                            // The error layout starts with the statistics hidden. Only the two
                            // recognised messages below bring them back.
                            viewModel.StatsVisible = false;
                            if (ShowCheckBox)
                                viewModel.DontShowNotificationVisibility = true;
                            else
                                viewModel.DontShowNotificationVisibility = false;

                            // In the error layout, the error text is shown in the scheduled-time
                            // slot.
                            viewModel.ScheduledTime = viewModel.ErrorMessage;
                            // In the error layout, the link follows bShowUpgrade directly. The
                            // partner check at the end of this method can still hide it.
                            if (bShowUpgrade)
                            {
                                viewModel.UpgradeNowVisibility = true;
                            }
                            else
                            {
                                viewModel.UpgradeNowVisibility = false;
                            }

                                // Only the quota-exceeded message and the cancelled-operation
                                // message for the current set bring the file counts back. Both are
                                // compared with the full localized text, so any change to the
                                // wording breaks this match.
                                if ((viewModel.ErrorMessage == LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA")) || 
                                    (viewModel.ErrorMessage == Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL"), currentProfileName)))
                                {
                                    viewModel.StatsVisible = true;
                                    // A zero total hides the "considered" row instead of showing
                                    // 0.
                                    if (nTotCnt > 0)
                                    {
                                        viewModel.TotalFiles = Convert.ToString(nTotCnt);
                                        viewModel.FilesConsideredForBackupVisibility = true;
                                    }
                                    else
                                    {
                                        viewModel.TotalFiles = string.Empty;
                                        viewModel.FilesConsideredForBackupVisibility = false;
                                    }
                                    // The "already present" row is shown even when its count is
                                    // zero.
                                    viewModel.AlreadyPresentFiles = Convert.ToString(nTotSyncCnt);
                                    viewModel.AlreadyPresentFilesVisibility = true;
                                    // When there are no errors, this branch leaves
                                    // ErrFilesVisibility as it was, because it only ever sets it
                                    // to true.
                                    if (nTotErrCnt > 0)
                                    {
                                        viewModel.FilesFailed = Convert.ToString(nTotErrCnt);
                                        viewModel.ErrFilesVisibility = true;
                                    }
                                    // The backed-up row is shown even when its count is zero.
                                    viewModel.BackedFiles = Convert.ToString(nTotBkdCnt);
                                    viewModel.FilesBackedUpNowVisibility = true;
                                }
                                break;
                        }

                    case "desktopnotification":  //Desktop notification for successful backup and scheduled backup

                        {
                            // Mobile-only accounts always get the upgrade link here, whatever the
                            // caller passed.
                            if (bIsMobileOnlyAcc)
                            {
                                // Mobile-only accounts get no quota line in this layout.
                                viewModel.SetQuotaDisplay = false;
                                bShowUpgrade = true;
                            }
                            else
                            {
                                string strTquota = string.Empty;
                                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + UserProfile.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref strTquota);
                                // The quota line is shown only when the used bytes are above zero.
                                // A value that is not numeric throws into the outer catch.
                                if (!string.IsNullOrEmpty(strTquota) && Convert.ToDouble(Convert.ToInt64(strTquota)) > 0)
                                {
                                    // When the used bytes are zero or empty, SetQuotaDisplay keeps
                                    // the value it already had, because this branch only sets it
                                    // to true.
                                    viewModel.SetQuotaDisplay = true;
                                }
                            }
                            string syncNotify = string.Empty;
                            // The doubled backslash gives a path ending in "\\". This section is
                            // "Sync" rather than ELMERAIDRIVE.
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + UserProfile.Trim() + @"\" + @"\", IBWINSERVERINI, @"Sync", @"ShowSyncNotify", ref syncNotify);
                            // A "0" in ShowSyncNotify hides the sync line, even when
                            // UpdateSyncStatus turned it on.
                            if (!string.IsNullOrEmpty(syncNotify) && syncNotify == "0" && viewModel.SyncStatusVisibility == true)
                                viewModel.SyncStatusVisibility = false;

                            // Cleared here and filled again below from the cut-off notice and the
                            // next-run text.
                            viewModel.ScheduledTime = string.Empty;
                            viewModel.StatsVisible = true;

                            viewModel.DontShowNotificationVisibility = true;
                            // The success layout shows no error text.
                            viewModel.ErrorMessage = string.Empty;
                            
                        if (nTotCnt > 0)
                        {
                            viewModel.TotalFiles = Convert.ToString(nTotCnt);
                            viewModel.FilesConsideredForBackupVisibility = true;
                        }
                        else
                        {
                            viewModel.TotalFiles = string.Empty;
                            viewModel.FilesConsideredForBackupVisibility = false;
                        }
                        viewModel.AlreadyPresentFiles = Convert.ToString(nTotSyncCnt);
                        // The failed count is always written. Whether its row is shown is decided
                        // below from nTotErrCnt.
                        viewModel.FilesFailed = Convert.ToString(nTotErrCnt);
                        viewModel.BackedFiles = Convert.ToString(nTotBkdCnt);

                        // The abort flag comes from the common file, while the cut-off time below
                        // is read from the user's server file under sLoginName.
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_sch", ref strTmpType);
                        // An abort flag of "1" prefixes the next-run text with the cut-off time of
                        // the aborted job.
                        if (!string.IsNullOrEmpty(strTmpType) && strTmpType == "1")
                        {
                            string strLocalErrorMessage = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sLoginName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "CUTOFFTIME_ABORT", ref strLocalErrorMessage);

                            try
                            {
                                // Only the time part of the "g" format is kept. Index 1, or 1 and
                                // 2, are the pieces after the date. For example, "3/4/2020 5:06
                                // PM" gives "5:06  PM".
                                string[] strArrayday = ConvertAndGetDateTime(strLocalErrorMessage.ToString(), "g").Split(' ');
                                if (strArrayday.Length > 2)
                                {
                                    strLocalErrorMessage = strArrayday[1] + "  " + strArrayday[2];
                                }
                                else
                                {
                                    // When the conversion failed, the array holds only one item
                                    // and this index throws. The catch leaves the raw stored value
                                    // in the message.
                                    strLocalErrorMessage = strArrayday[1];
                                }
                            }
                            catch (Exception)
                            {
                                ObjUtil.WriteTrayTrace("Error while converting the time");
                            }

                            // The notice ends with a line break, so the next-run text starts on
                            // its own line: the cut-off text, then the time, such as "5:06  PM",
                            // then a new line.
                            strMsg = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CUTOFFTIME_LOG") + strLocalErrorMessage + Environment.NewLine;
                        }
                        // With no abort, strMsg is empty and only the next-run text shows.
                        viewModel.ScheduledTime = strMsg + strNextTransferTime;

                        // Read after the counts so that its result can hide the "already present"
                        // row below.
                        bool bIsAdvanceLocalBackup = CheckIsAdvanceLocalBackup();
                        if (nTotErrCnt > 0)
                        {
                            viewModel.StatsVisible = true;
                            viewModel.ErrFilesVisibility = true;
                        }
                        else
                        {
                            viewModel.ErrFilesVisibility = false;
                        }
                        // Advanced local image, SQL or VMware backups with local encryption set to
                        // "0" hide the "already present" row.
                        viewModel.AlreadyPresentFilesVisibility = !bIsAdvanceLocalBackup;
                        // The backed-up row is shown in this layout unless the storage-full
                        // variant below hides it.
                        viewModel.FilesBackedUpNowVisibility = true;

                        if (bShowUpgrade)
                        {
                            viewModel.UpgradeNowVisibility = true;
                            // The second upgrade flag swaps the counts for the storage-full
                            // wording.
                            if (bShowUpgrade1)
                            {
                                // The storage-full variant hides all four count rows and shows
                                // only the quota and upgrade texts.
                                viewModel.FilesConsideredForBackupVisibility = false;
                                viewModel.AlreadyPresentFilesVisibility = false;
                                viewModel.ErrFilesVisibility = false;
                                viewModel.FilesBackedUpNowVisibility = false;
                                viewModel.QuotaDetails = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USED_ALLOWED_SPACE");
                                viewModel.MoreStorage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FUTHER_BACKUP_UPGRADE");
                            }
                        }
                        else
                        {
                            // Reached only for accounts that are not mobile-only and whose caller
                            // passed false for bShowUpgrade.
                            viewModel.UpgradeNowVisibility = false;
                        }
                        break;
                    }

                    case "status":
                        {
                            // The status layout shows only the next-run text, with no statistics
                            // and no check box.
                            viewModel.StatsVisible = false;
                            viewModel.DontShowNotificationVisibility = false;
                            viewModel.ScheduledTime = strNextTransferTime;
                            viewModel.ErrorMessage = string.Empty;
                            // The percentage is reset to "0%" here, and nothing else in this
                            // layout sets it.
                            viewModel.QuotaPercent = "0%";
                            string strAccountStatus = string.Empty;
                            // Cleared first, so a status pop-up for an active account does not
                            // keep a cancelled flag from earlier.
                            viewModel.CancelledAccount = false;
                            // "C" and "E" from the account check mean cancelled or expired. In
                            // either case the next-run text is replaced, and the upgrade link is
                            // hidden whatever bShowUpgrade says.
                            if (ObjUtil.CheckForCancelAccount(sLoginName, "", ref strAccountStatus))
                            {
                                // Only these two codes act. When the check returns true with any
                                // other status, nothing in this block runs, the else branch below
                                // is skipped, and the link keeps the visibility set before the
                                // switch.
                                if (!string.IsNullOrEmpty(strAccountStatus) && (strAccountStatus == "C" || strAccountStatus == "E"))
                                {
                                    bShowUpgrade = false;
                                    viewModel.ScheduledTime = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_CANC");
                                    viewModel.CancelledAccount = true;
                                    viewModel.UpgradeNowVisibility = false;
                                }
                            }
                            else
                            {
                                // These English phrases are matched in the scheduler text and
                                // replaced with the localized "no jobs" message.
                                if (strNextTransferTime.Contains("No scheduled backup job") || strNextTransferTime.Contains("no scheduled jobs"))
                                {
                                    viewModel.ScheduledTime = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NOT_SCH_ANY_JOBS");
                                }
                                if (bShowUpgrade)
                                {
                                    viewModel.UpgradeNowVisibility = true;
                                }
                                else
                                {
                                    viewModel.UpgradeNowVisibility = false;
                                }
                            }
                            break;
                        }

                    default:
                        break;
                }
                // This runs last, so a partner plan always hides the upgrade link, whatever the
                // layout set.
                UpdateVisibilityForRalvabexAccount(viewModel);

            }
            catch (Exception e)
            {
                // Any exception ends the layout part-way, so the flags keep whatever was set
                // before the failure, and the partner check is skipped.
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.SetVisibiltyForGrids: " + e.Message);
            }
        }
        #region "RestoreColumns"
        /// <summary>
        /// Update Visibility of values for Account Which has logged onto Ralvabex.
        /// </summary>
        /// <param name="viewModel"></param>
        private void UpdateVisibilityForRalvabexAccount(DesktopNotifyViewModel viewModel)
        {
            try
            {
                // The partner check reads the user from the common file again, rather than using
                // the view model's name.
                string strPlan = string.Empty;
                string strUserName = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref strPlan);

                // Only the plan "PARTNER", in any case, hides the link. This step never makes the
                // link visible.
                if (strPlan.Trim().ToLowerInvariant() == ("PARTNER").ToLowerInvariant())
                {
                    viewModel.UpgradeNowVisibility = false;
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.UpdateVisibilityForRalvabexAccount: " + e.Message);
            }
        }


        /// <summary>
        /// Check if local backup is advanced local backup
        /// </summary>
        /// <returns></returns>
        private bool CheckIsAdvanceLocalBackup()
        {
            // The result stays false unless the last set matches one of the names below and its
            // local-encryption key is exactly "0" after trimming.
            bool bRet = false;
            try
            {
                string strBackupType = string.Empty;
                // Read from the common file, the same key that SetVisibilityForGrids uses for its
                // local-backup test.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref strBackupType);
                // The image set names are matched exactly, after trimming. The SQL and VMware
                // names are matched as substrings.
                if (strBackupType.Trim() == "IDDiskImageBkset[Local]")
                {
                    strBackupType = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageLocalEnc", ref strBackupType);
                    if (strBackupType.Trim() == "0")
                        bRet = true;
                }
                else if (strBackupType.Trim() == "IDSystemImageBkset[Local]")
                {
                    strBackupType = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageHDDLocalEnc", ref strBackupType);
                    if (strBackupType.Trim() == "0")
                        bRet = true;
                }
                else if (strBackupType.Trim().Contains("IDSQLServerBkset"))
                {
                    // The SQL name, and the VMware name below, are substring matches, so Express
                    // sets of these types also count when their flag is "0".
                    strBackupType = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQLServerLocalEnc", ref strBackupType);
                    if (strBackupType.Trim() == "0")
                        bRet = true;
                }
                else if (strBackupType.Trim().Contains("IDVMwareBkset"))
                {
                    strBackupType = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareLocalEnc", ref strBackupType);
                    if (strBackupType.Trim() == "0")
                        bRet = true;
                }
            }
            catch (Exception e)
            {
                // Errors give false, which keeps the "already present" row visible.
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.CheckIsAdvanceLocalBackup: " + e.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Change display text to report the restore status column.
        /// </summary>
        /// <param name="vm"></param>
        public void ChangeDisplayTextToRestore(DesktopNotifyViewModel vm)
        {
            try
            {
                string strjobtype = string.Empty;
                // A new Util is built from AppPath and ExePath for these reads, instead of using
                // the shared ObjUtil.
                Util objUtil = new Util(AppPath, ExePath);
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SCH_JOBTYPE", ref strjobtype);
                // Only an exact "2" selects the restore wording. Any other value, including an
                // empty one, gives the backup wording.
                if (strjobtype.Equals("2"))
                {
                    vm.FilesConsideredForBackup = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_CONS_RESTORE");
                    vm.FilesFailedToBackup = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_FAIL_RESTORE");
                    vm.FilesBackedUpNow = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_NOW_RESTORE");
                    vm.FilesAlreadyPresentInAccount = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_LOC");
                    vm.StatusTitle = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_STATUS");
                }
                else
                {
                    vm.FilesConsideredForBackup = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_CONS_BACKUP");
                    vm.FilesFailedToBackup = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_FAIL_BACKUP");
                    vm.FilesBackedUpNow = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_NOW_BACKUP");
                    vm.FilesAlreadyPresentInAccount = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_ACC");
                    vm.StatusTitle = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_STATUS");
                    string BackupsetType = string.Empty;
                    // Read only in the backup branch. Restore jobs keep the generic restore
                    // wording with no device refinement.
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref BackupsetType);
                    // Backup wording is then refined for device backups. These need a last set
                    // name and a CURRBACC user; without either the generic wording stays.
                    if (!string.IsNullOrEmpty(BackupsetType))
                    {
                        string CurUser = string.Empty;
                        objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CURRBACC", ref CurUser);
                        if (!string.IsNullOrEmpty(CurUser))
                        {
                            // Non-Express IDMachine sets and any "[local]" set are reported as
                            // local backups. Express IDMachine sets get the express title.
                            if ((!BackupsetType.Contains("Express") && objUtil.GetBackupsetType(BackupsetType, CurUser) == BackupSetType.IDMachine) || BackupsetType.ToLowerInvariant().EndsWith("[local]"))
                            {
                                vm.FilesAlreadyPresentInAccount = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_DEVC");
                                vm.StatusTitle = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOCAL_BKP_STATUS");
                            }
                            else if (objUtil.GetBackupsetType(BackupsetType, CurUser) == BackupSetType.IDMachine && BackupsetType.Contains("Express"))
                            {
                                vm.FilesAlreadyPresentInAccount = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FILES_PRESENT_DEVC");
                                vm.StatusTitle = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EXPRESS_BKP_STATUS");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.ChangeDisplayTextToRestore: " + e.Message);
            }
        }
        #endregion
        #region GetQuotaExceedMessageStatus

        /// <summary>
        /// Check Whether the quota exceed message is needed to be shown.
        /// </summary>
        /// <param name="strUsrName"></param>
        /// <param name="bQuotaExceeded"></param>
        /// <returns></returns>
        public bool GetQuotaExceedMessageStatus(string strUsrName, bool bQuotaExceeded)
        {
            // Outcomes: BUSINESS, Personal or Paid under quota, Paid over quota, and Unpaid all
            // give true. Personal over quota and any other plan give false; for example,
            // "Personal" with bQuotaExceeded true returns false.
            string sPlan2 = "";
            bool bResult = false;
            try
            {
                // Trim throws on a null name, and the catch then returns false.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUsrName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan2);
                if (sPlan2.Trim().ToLowerInvariant() == ("BUSINESS").ToLowerInvariant())
                {
                    bResult = true;
                }
                else if ((sPlan2.Trim().ToLowerInvariant() == ("Personal").ToLowerInvariant() || sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant()) && bQuotaExceeded == false)
                {
                    bResult = true;
                }
                else if (sPlan2.Trim().ToLowerInvariant() == ("Paid").ToLowerInvariant())
                {
                    if (bQuotaExceeded != false)
                    {
                        bResult = true;
                    }
                }

                // This is a separate if rather than an else-if, so an Unpaid plan gives true
                // whatever the branches above decided.
                if (sPlan2.Trim().ToLowerInvariant() == ("Unpaid").ToLowerInvariant())
                {
                    bResult = true;
                }
                return bResult;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.GetQuotaExceedMessageStatus: " + e.Message);
                return false;
            }
        }
        #endregion
        #region "STATSVISIBLE"

        /// <summary>
        /// Backup Status Visibile
        /// </summary>
        /// <param name="value"></param>
        void Instance_BackupStatusVisible(bool value)
        {
            // Set directly from the tray's BackupStatusVisible event, with no further checks.
            StatsVisible = value;
        }
        #endregion
        #region SubUserNmae
        /// <summary>
        /// Only marks the shared model as a sub account. A non-sub account leaves the earlier flags
        /// untouched.
        /// </summary>
        private void IsSubAccount()
        {
            // If the shared tray model is null, setting its flags throws, and the exception is
            // only traced.
            try
            {
                string subUser = string.Empty;
                string username = string.Empty;
                // The key is written "Username" here but "UserName" elsewhere. Whether the lookup
                // ignores case depends on ReadUserProfile.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Username", ref username);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref subUser);
                if (subUser.Trim().ToLowerInvariant() == "true")
                {
                    TrayViewModelService.Instance.desktopViewModel.IsSubAcc = true;
                    // For a sub account, the "don't show" box is made visible on the shared model.
                    TrayViewModelService.Instance.desktopViewModel.DontShowNotificationVisibility = true;
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.IsSubAccount: " + e.Message);
            }
        }

        /// <summary>
        /// Only IsSubAccount sets this, and it does so on the shared tray model.
        /// </summary>
        public bool IsSubAcc
        {
            get
            {
                return isSubAcc;
            }
            set
            {
                isSubAcc = value;
                RaisePropertyChanged("IsSubAcc");
            }
        }

        /// <summary>
        /// Visibility of the "don't show" box. The layouts and IsSubAccount set it, and the error
        /// layout ties it to ShowCheckBox.
        /// </summary>
        public bool DontShowNotificationVisibility
        {
            get
            {
                return dontShowNotificationVisibility;
            }
            set
            {
                dontShowNotificationVisibility = value;
                RaisePropertyChanged("DontShowNotificationVisibility");
            }
        }

        /// <summary>
        /// The success layout sets this to true when the used bytes are above zero, and to false
        /// for mobile-only accounts.
        /// </summary>
        public bool SetQuotaDisplay
        {
            get
            {
                return setQuotaDisplay;
            }
            set
            {
                setQuotaDisplay = value;
                RaisePropertyChanged("SetQuotaDisplay");
            }
        }
        #endregion

        /// <summary>
        /// Raises a change only when the value differs. The status layout sets it to "0%".
        /// </summary>
        public string QuotaPercent
        {
            get
            {
                return quotaPercent;
            }
            set
            {
                if (quotaPercent != value)
                {
                    quotaPercent = value;
                    RaisePropertyChanged("QuotaPercent");
                }
            }
        }

        /// <summary>
        /// UpdateSyncStatus shows this line. The mobile-only early return hides it, and so does a
        /// ShowSyncNotify value of "0" in the success layout.
        /// </summary>
        public bool SyncStatusVisibility
        {
            get
            {
                return syncStatusVisibility;
            }
            set
            {
                syncStatusVisibility = value;
                RaisePropertyChanged("SyncStatusVisibility");
            }
        }

        /// <summary>
        /// Raises a change only when the value differs. Both IsShowUpgrade overloads' callers, the
        /// layouts and the partner check write it, and the partner check runs last in
        /// SetVisibilityForGrids.
        /// </summary>
        public bool UpgradeNowVisibility
        {
            get
            {
                return upgradeNowVisibility;
            }
            set
            {
                if (upgradeNowVisibility != value)
                {
                    upgradeNowVisibility = value;
                    RaisePropertyChanged("UpgradeNowVisibility");
                }
            }
        }

        private static string GetCallStack()
        {
            // StackTrace(true) includes file and line details when symbol files are available.
            return new StackTrace(true).ToString();
        }

        /// <summary>
        /// Update the sync status shown in the notification.
        /// </summary>
        /// <param name="vm"></param>
        public void UpdateSyncStatus(DesktopNotifyViewModel vm)
        {
            try
            {
                string strSyncEnabled = string.Empty;
                string strUserName = string.Empty;
                // SyncEnabled is read from the "Sync" section of the logged-in user's server file.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref strSyncEnabled);
                // Sync counts as on when a move is in progress on the tray, or when SyncEnabled
                // holds anything other than "0". For example, "1" turns the line on, while "" or
                // "0" takes the branch below.
                if (TrayViewModelService.Instance.moveInProgress || (!string.IsNullOrEmpty(strSyncEnabled) && !string.Equals(strSyncEnabled, "0")))
                {
                    // An empty status text leaves the visibility unchanged, even when sync is
                    // enabled.
                    if (!string.IsNullOrEmpty(TrayViewModelService.Instance.SyncUpdateStatusInDesktopNotify))
                    {
                        vm.SyncStatusVisibility = true;
                        // The text goes to the shared tray model while the visibility goes to vm,
                        // so the two can end up on different instances.
                        TrayViewModelService.Instance.desktopViewModel.SyncUpdateStatus = TrayViewModelService.Instance.SyncUpdateStatusInDesktopNotify;
                    }
                }
                else if (TrayViewModelService.Instance.desktopViewModel != null)
                {
                    vm.SyncStatusVisibility = false;
                }
            }
            catch (Exception)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.UpdateSyncStatus ");
            }
        }

        /// <summary>
        /// Open the session file in notepad.
        /// </summary>
        /// <param name="obj"></param>
        private void MorecmndExecute(object obj)
        {
            string strSessionFile = "";
            try
            {
                // SessionFile in the common file holds the path to open.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SessionFile", ref strSessionFile);
                // A blank or whitespace-only path does nothing.
                if (strSessionFile.Trim() != "")
                {
                    // Embedded quotes are stripped and the whole path is re-quoted, so that a path
                    // containing spaces reaches notepad as one argument.
                    Process.Start("notepad.exe", "\"" + strSessionFile.Trim().Replace("\"", "") + "\"");
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.MorecmndExecute: " + e.Message);
            }
        }

        /// <summary>
        /// Upgrade space
        /// </summary>
        /// <param name="obj"></param>
        private void UpgardeSpaceCommand(object obj)
        {
            // Runs on a worker thread so that the one-second debounce in UpgradeAccount does not
            // block the UI thread.
            new Thread(new ThreadStart(UpgradeAccount)).Start();
        }

        #region "QUOTA"

        /// <summary>
        /// Update Quota
        /// </summary>
        private async void UpdateQuotaCommand(object obj)
        {
        }
        #endregion
        #region "CLOSEAPP"

        /// <summary>
        /// Close App
        /// </summary>
        /// <param name="obj"></param>
        private void ClosePopUpCommand(object obj)
        {
            // Throws if no handler is attached, since Invoke is called without a null check.
            CloseAppEvent.Invoke();
        }
        #endregion
        private void Instance_UpdateSyncUpdateStatusEvent(string message)
        {
            try
            {
                // The setter raises a change for each message. The catch only traces the error.
                SyncUpdateStatus = message;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.Instance_UpdateSyncUpdateStatusEvent: " + e.Message);
            }
        }

        /// <summary>
        /// Initialises the resources.
        /// </summary>
        /// <param name="vm">Desktop notify view model</param>
        private void InitializeResources(DesktopNotifyViewModel vm)
        {
            try
            {
                if (vm != null)
                {
                    // These labels use GetLocalizationString, while ChangeDisplayTextToRestore
                    // uses GetLocalizedMessage with other keys and overwrites these labels during
                    // a layout.
                    vm.FilesConsideredForBackup = LocalizationUtility.GetLocalizationString("MSG_LOG_FILES_CONSIDERED_FOR_BKP");
                    vm.FilesAlreadyPresentInAccount = LocalizationUtility.GetLocalizationString("MSG_LOG_FILES_ALREADY_PRESENT_IN_ACCT");
                    vm.FilesFailedToBackup = LocalizationUtility.GetLocalizationString("MSG_LOG_FILES_FAILED_TO_BKP");
                    vm.FilesBackedUpNow = LocalizationUtility.GetLocalizationString("MSG_LOG_FILES_BKDUP_NOW");
                    // This title is a fixed English string. Only ChangeDisplayTextToRestore
                    // replaces it with localized text.
                    vm.StatusTitle = "Backup Status";
                    // When TotalQuota is empty, QuotaDetails keeps its previous text.
                    if (!string.IsNullOrEmpty(vm.TotalQuota))
                    {
                        // The quota text is joined to TotalQuota with no separator, so any spacing
                        // has to come from the resource string.
                        vm.QuotaDetails = LocalizationUtility.GetLocalizationString("MSG_DATA_PROTECTED_UPTO") + vm.TotalQuota.ToString();
                    }

                    vm.MoreStorage = LocalizationUtility.GetLocalizationString("MSG_MORE_SPACE");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.InitializeResources: " + ex.Message);
            }
        }

        /// <summary>
        /// Show Upgrade Event
        /// </summary>
        private void Instance_ShowUpgradeWindowEvent()
        {          
        }

        /// <summary>
        /// Reactivate Account Command
        /// </summary>
        /// <param name="obj"></param>
        private void ReactivateAccountCommandExecute(object obj)
        {
            try             
            {
                string s_UserName = string.Empty;
                // The name is read from the common file when the command runs, not taken from
                // UserProfile.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref s_UserName);
                // The resource link and the user name are joined with no separator added, and the
                // result is handed to Util.OpenHelpUrl.
                Util.OpenHelpUrl(AppResource.ResourceDictionary.Resources.GetResource("ReActivateLink") + s_UserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.ReactivateAccountCommandExecute: " + ex.Message);
            }
        }

        private void Instance_MessageReceived(object sender, GarviNix.TCP.TCPMessage message)
        {
            // Messages of other types are dropped without a trace.
            if (message is GarviNix.TCP.TCPCommand)
            {
                RemoteLoadMethod(message as GarviNix.TCP.TCPCommand);
            }
        }

        /// <summary>
        /// Remote Load Method
        /// </summary>
        /// <param name="tCPCommand"></param>
        private void RemoteLoadMethod(GarviNix.TCP.TCPCommand tCPCommand)
        {
            switch (tCPCommand.Command)
            {
                default:
                    break;
            }
        }
        #region Quota Exceed

        /// <summary>
        /// Upgrade Account
        /// </summary>
        private void UpgradeAccount()
        {
            // Clicks that arrive while an upgrade request holds the lock are dropped rather than
            // queued.
            if (Monitor.TryEnter(this.lockUpgradeButton))
            {
                string strUsername = "";
                try
                {
                    // The empty check uses this instance's UserProfile, but the name passed on
                    // comes from the shared tray model.
                    if (!string.IsNullOrEmpty(UserProfile))
                    {
                        strUsername = TrayViewModelService.Instance.desktopViewModel.UserProfile;
                    }
                    else
                    {
                        // Falls back to the common file when this instance has no name yet.
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUsername);
                    }
                    // Passes the "upgrade" link request and the user name to the tray service.
                    TrayViewModelService.Instance.RaiseCallBriveDorWebLinks("upgrade", strUsername);                 
                }
                catch (Exception ex)
                {
                    // Errors are only traced. The method still sleeps and releases the lock below.
                    ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.UpgradeAccount: " + ex.Message);
                }

                // The lock is kept for one second after the request, so a double click opens the
                // link only once. The Exit is outside any finally, but the try above catches every
                // exception.
                System.Threading.Thread.Sleep(1000);
                Monitor.Exit(this.lockUpgradeButton);
            }
        }
        #endregion
        #region <Errormessage>

        /// <summary>
        /// set error message
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="strErrString"></param>
        public void SetErrorMessage(DesktopNotifyViewModel viewModel, string strErrString)
        {
            try
            {
                // This trace marks entry, before any settings are read.
                ObjUtil.Write_TrayTrace("SetErrorMessage()");
                bool bIsLocalBackup = false;
                string strBackupType = string.Empty;
                string strOpType = string.Empty;
                // The per-profile job file names the operation. When it is empty or missing, the
                // operation defaults to "Backup".
                ObjUtil.Read_File_ASCII(AppPath + "\\" + IBCOMMON + "\\", "ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt", ref strOpType);
                // LastSchBkpset from the common file decides whether the failure belongs to a
                // local backup.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref strBackupType);
                if(string.IsNullOrEmpty(strOpType))
                {
                    strOpType = "Backup";
                }
                // Uses this instance's UserProfile after Trim. A null name throws into the catch
                // before any message is built.
                if (ObjUtil.GetBackupsetType(strBackupType, UserProfile.Trim()) == BackupSetType.IDMachine || strBackupType.ToLowerInvariant().EndsWith("[local]"))
                    bIsLocalBackup = true;
                // strErrString reaches GetTimeDiffNotification as its user-name argument, where an
                // empty value falls back to the logged-in user.
                SetErrorMessageIfOperationFailed(viewModel, strErrString, bIsLocalBackup, strOpType);
                // Statistics are always hidden after an error message is set, whatever the message
                // builder decided.
                viewModel.StatsVisible = false;
                // Re-reads SUBACC, so the shared model's sub-account flags match the current user
                // after the message is built.
                IsSubAccount();
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.SetErrorMessage: " + e.Message);
            }
        }

        /// <summary>
        /// Clear the error message and build the notification message.
        /// </summary>
        private void SetErrorMessageIfOperationFailed(DesktopNotifyViewModel viewModel, string strErrString, bool bIsLocalBackup, string OpType)
        {
            try
            {
                ObjUtil.Write_TrayTrace("SetErrorMessageIfOperationFailed()");
                // The old message is cleared first, so a pop-up with no new condition shows no
                // stale error.
                if (!string.IsNullOrEmpty(viewModel.ErrorMessage))
                {
                    viewModel.ErrorMessage = string.Empty;
                }
                // Builds the missed or failed message, or leaves it empty when no alert is due.
                GetTimeDiffNotification(strErrString, viewModel);
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.SetErrorMessageIfOperationFailed: " + e.Message);
            }
        }

        /// <summary>
        /// When true, ShowBackupNotificationScreen1 clears a cancelled flag left over from the
        /// previous account.
        /// </summary>
        public bool IsLoginChanged { get; set; }

        /// <summary>
        /// Build the drive not connected message.
        /// </summary>
        private string GetDriveNotConnectedMessage(string strBackupTypeKey, string strDrive)
        {
            // The drive letter is formatted as "X:\". An empty letter gives ":\".
            return string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DRIVE_NOT_CONNECTED"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizationString(strBackupTypeKey), string.Format("{0}:\\", strDrive));
        }

        /// <summary>
        /// Set the drive not connected message, reading the fallback drive when no drive is known.
        /// </summary>
        private void SetDriveMessageWithFallback(DesktopNotifyViewModel viewModel, string strBackupTypeKey, string strDrive, string strFallbackKey)
        {
            // When a drive is known, the fallback key is never read. An empty drive replaces the
            // first message with one built from the fallback key.
            viewModel.ErrorMessage = GetDriveNotConnectedMessage(strBackupTypeKey, strDrive);
            if (string.IsNullOrEmpty(strDrive))
            {
                string strFallbackDrive = string.Empty;
                // The fallback key is read from the common file. When it is empty as well, the
                // message names ":\".
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, strFallbackKey, ref strFallbackDrive);
                viewModel.ErrorMessage = GetDriveNotConnectedMessage(strBackupTypeKey, strFallbackDrive);
            }
        }

        /// <summary>
        /// Set the error message for a scheduled backup whose destination drive is not connected.
        /// </summary>
        private void CheckDriveConnectionStatusForSchBackup(DesktopNotifyViewModel viewModel, string SelectedBackupSet, string strUserName)
        {
            try
            {
                // Default key for names that match none of the set types below.
                string strDriveKey = "PortableDrive";
                // Only the final else branch uses strDriveKey. Every named set type has its own
                // key.
                if (SelectedBackupSet.StartsWith("LocalBackupSet_"))
                {
                    // Names starting with "LocalBackupSet_" use the local drive key, but only when
                    // none of the named set types below matches first.
                    strDriveKey = "LocalPortableDrive";
                }
                // The user's server-file folder, used by the machine, Hyper-V, VMware, SQL and
                // system-state branches.
                string strServerPath = AppPath + IBCOMMON + "\\" + strUserName + "\\";
                // The common settings folder, used by the image, Exchange and fallback reads.
                string strCommonPath = AppPath + IBCOMMON + "\\";
                // Oracle and SharePoint read the drive from a machine-local settings file under
                // Util.GetLocalPath(), not from the per-user files.
                string strLocalIniPath = string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI);
                // The name is trimmed and lower-cased once, so the comparisons below ignore case.
                // The final wording check still uses the original name.
                string strSelected = SelectedBackupSet.Trim().ToLower();
                string strDrive = string.Empty;

                // The constant is joined to "[Local]" and lower-cased the same way, so any case in
                // the stored name matches.
                if (strSelected == (Constants.SYSTEM_BKPSET + "[Local]").Trim().ToLower())
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "LocalPortableDrive");
                }
                else if (strSelected == (Constants.SYSTEM_BKPSET + "[Express]").Trim().ToLower())
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "EMBEXPRESSBACKUPPATH", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "PortableDrive");
                }
                else if (strSelected == "iddiskimagebkset[local]" || strSelected == "idsystemimagebkset[local]")
                {
                    // Disk-image and system-image sets share one path key for Local and one for
                    // Express.
                    ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "LocalPortableDrive");
                }
                else if (strSelected == "iddiskimagebkset[express]" || strSelected == "idsystemimagebkset[express]")
                {
                    ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGEXPRESSBACKUPPATH", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "PortableDrive");
                }
                else if (strSelected.Contains("idoraclebkset") && strSelected.Contains("[express]"))
                {
                    // Oracle paths come from the machine-local file named by strLocalIniPath under
                    // Util.GetLocalPath().
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), strLocalIniPath, ELMERAIDRIVE, "ORACLE_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "PortableDrive");
                }
                else if (strSelected.Contains("idoraclebkset") && strSelected.Contains("[local]"))
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), strLocalIniPath, ELMERAIDRIVE, "ORACLE_LOCALDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "LocalPortableDrive");
                }
                else if (strSelected == (Constants.SHP_BKPSET + "[Local]").Trim().ToLower())
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), strLocalIniPath, ELMERAIDRIVE, "SHAREPOINT_LOCALDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "LocalPortableDrive");
                }
                else if (strSelected == (Constants.SHP_BKPSET + "[Express]").Trim().ToLower())
                {
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(), strLocalIniPath, ELMERAIDRIVE, "SHAREPOINT_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "PortableDrive");
                }
                else if (strSelected.Contains((Constants.EXCH_BKPSET ?? "").Trim().ToLower()))
                {
                    // Exchange sets have no fallback key, so an empty drive shows ":\".
                    if (strSelected.EndsWith("[express]"))
                    {
                        // Exchange matching is a substring test, so any remaining name that
                        // contains the constant lands here whatever its suffix. Names not ending
                        // in "[express]" get the local wording.
                        ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "APIEXCHANGE_EXPRESSDRIVE", ref strDrive);
                        viewModel.ErrorMessage = GetDriveNotConnectedMessage("BACKUPTYPE_EXPRESS", strDrive);
                    }
                    else
                    {
                        ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "APIEXCHANGE_LOCALDRIVE", ref strDrive);
                        viewModel.ErrorMessage = GetDriveNotConnectedMessage("BACKUPTYPE_LOCAL", strDrive);
                    }
                }
                else if (strSelected.Contains((Constants.EXCH_BRICK_BKPSET ?? "").Trim().ToLower()))
                {
                    // Same split as the Exchange branch, with its own pair of drive keys and no
                    // fallback.
                    if (strSelected.EndsWith("[express]"))
                    {
                        ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "EXCHBRICK_EXPRESSDRIVE", ref strDrive);
                        viewModel.ErrorMessage = GetDriveNotConnectedMessage("BACKUPTYPE_EXPRESS", strDrive);
                    }
                    else
                    {
                        ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "EXCHBRICK_LOCALDRIVE", ref strDrive);
                        viewModel.ErrorMessage = GetDriveNotConnectedMessage("BACKUPTYPE_LOCAL", strDrive);
                    }
                }
                else if (strSelected == "idhypervbkset[local]")
                {
                    // Hyper-V names must match exactly, while the VMware, SQL and system-state
                    // names below only need to contain the type and the suffix.
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "HYPERV_LOCALDRIVE", ref strDrive);
                    // Hyper-V, VMware, SQL and system-state sets use the same key name for the
                    // fallback, but read it from the common settings file instead of the user's
                    // server file.
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "HYPERV_LOCALDRIVE");
                }
                else if (strSelected == "idhypervbkset[express]")
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "HYPERV_EXPRESSDRIVE");
                }
                else if (strSelected.Contains("idvmwarebkset") && strSelected.Contains("[express]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "VMWARE_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "VMWARE_EXPRESSDRIVE");
                }
                else if (strSelected.Contains("idvmwarebkset") && strSelected.Contains("[local]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "VMWARE_LOCALDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "VMWARE_LOCALDRIVE");
                }
                else if (strSelected.Contains("idsqlserverbkset") && strSelected.Contains("[express]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "SQL_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "SQL_EXPRESSDRIVE");
                }
                else if (strSelected.Contains("idsqlserverbkset") && strSelected.Contains("[local]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "SQL_LOCALDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "SQL_LOCALDRIVE");
                }
                else if (strSelected.Contains("idsystemstatebkset") && strSelected.Contains("[express]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "SYSTEMSTATE_EXPRESSDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_EXPRESS", strDrive, "SYSTEMSTATE_EXPRESSDRIVE");
                }
                else if (strSelected.Contains("idsystemstatebkset") && strSelected.Contains("[local]"))
                {
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "SYSTEMSTATE_LOCALDRIVE", ref strDrive);
                    SetDriveMessageWithFallback(viewModel, "BACKUPTYPE_LOCAL", strDrive, "SYSTEMSTATE_LOCALDRIVE");
                }
                else
                {
                    // For example, "LocalBackupSet_Docs" reads LocalPortableDrive and gets the
                    // local wording, while any other unmatched name reads PortableDrive.
                    ObjUtil.ReadUserProfile(strCommonPath, IBWINIDRIVEINI, ELMERAIDRIVE, strDriveKey, ref strDrive);
                    // Any name that contains "local" gets the local wording. Everything else is
                    // treated as Express.
                    viewModel.ErrorMessage = GetDriveNotConnectedMessage(SelectedBackupSet.ToLower().Contains("local") ? "BACKUPTYPE_LOCAL" : "BACKUPTYPE_EXPRESS", strDrive);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace(" CheckDriveConnectionStatusForSchBackup  " + ex.Message);
            }
        }

        /// <summary>
        /// Check the error message for the error report link and the cancelled account.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns>The message with the link text removed, or empty</returns>
        public string CheckAndSetErrorMessage(string errorMessage)
        {
            try
            {
                ObjUtil.Write_TrayTrace("CheckAndSetErrorMessage()");
                // The link phrase is English and matched case-sensitively, so a message without
                // that exact phrase keeps its text.
                string strHyperlinkText = "send the error report";
                string strFinalErrorMessage = string.Empty;
                // Empty or null input returns "" without touching any flag.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    if (errorMessage.Contains(strHyperlinkText))
                    {
                        // strFinalErrorMessage stays "" unless the phrase was found, so callers
                        // replace ErrorMessage only when a replacement happened.
                        ReplaceTextWithHyperLink(errorMessage, strHyperlinkText, ref strFinalErrorMessage);
                    }
                    // Any message containing both "account" and "cancelled" marks the shared model
                    // as cancelled, whatever its language.
                    if (errorMessage.Contains("account") && errorMessage.Contains("cancelled"))
                    {
                        TrayViewModelService.Instance.desktopViewModel.CancelledAccount = true;
                    }
                }
                return strFinalErrorMessage;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in CheckAndSetErrorMessage " + e.Message);
                return "";
            }
        }

        public bool LinkVisibility
        {
            get
            {
                return linkvis;
            }
            set
            {
                if (linkvis != value)
                {
                    linkvis = value;
                }
                RaisePropertyChanged("linkvisibility");
            }
        }

        private void ReplaceTextWithHyperLink(string errorMessage, string hyperlinkText, ref string finalErrorMessage)
        {
            try
            {
                // For example, "Please send the error report now" becomes "Please   now", where
                // the single space takes the place of the phrase between its two surrounding
                // spaces.
                ObjUtil.Write_TrayTrace("ReplaceTextWithHyperLink()");
                // The link is made visible before the text changes, and it stays visible
                // afterwards, since nothing in this class hides it.
                LinkVisibility = true;
                // The link text becomes a single space, and the report link is made visible
                // separately through LinkVisibility.
                finalErrorMessage = errorMessage.Replace(hyperlinkText, " ");
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in ReplaceTextWithHyperLink " + e.Message);
            }
        }

        /// <summary>
        /// Built lazily like the other commands, and reused afterwards.
        /// </summary>
        public RelayCommand OpenSendErrorReport
        {
            get
            {
                if (openSendErrorReport == null)
                {
                    openSendErrorReport = new RelayCommand(OpenSendErrorReportCommand);
                }
                return openSendErrorReport;
            }
            set
            {
                openSendErrorReport = value;
            }
        }

        /// <summary>
        /// Show the send error report window, or bring it to front if already open.
        /// </summary>
        /// <param name="obj"></param>
        private void OpenSendErrorReportCommand(object obj)
        {
            // Dispatched to the UI thread because the window has to be created there. Any caller
            // thread blocks until this finishes.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // FindWindow returns 0 when no top-level window has this title. In that case a new
                // window is opened; otherwise the existing one is brought to front.
                int hWnd = FindWindow(null, "SendErrorReport");
                if (hWnd == 0)
                {
                    // The new window is centred on screen and shown without blocking, so the
                    // dispatcher call returns once it is open.
                    new SendErrorReport() { WindowStartupLocation = WindowStartupLocation.CenterScreen }.Show();
                    return;
                }
                // Only the existing window is activated. No second window is created.
                SetForegroundWindow(hWnd);
            }));
        }

        /// <summary>
        /// Convert a yyyyMMddHHmmss string to a date.
        /// </summary>
        private DateTime ConvertToDateTime(string strDate)
        {
            // Characters 0 to 3 give the year, 4 and 5 the month, 6 and 7 the day, 8 and 9 the
            // hour, 10 and 11 the minute, and 12 and 13 the second. A shorter string makes
            // Substring throw, and out-of-range parts make the DateTime constructor throw.
            return new DateTime(int.Parse(Util.ConvertToType("Int32", strDate.Substring(0, 4))), int.Parse(Util.ConvertToType("Int32", strDate.Substring(4, 2))), int.Parse(Util.ConvertToType("Int32", strDate.Substring(6, 2))),
                int.Parse(Util.ConvertToType("Int32", strDate.Substring(8, 2))), int.Parse(Util.ConvertToType("Int32", strDate.Substring(10, 2))), int.Parse(Util.ConvertToType("Int32", strDate.Substring(12, 2))));
        }

        /// <summary>
        /// Build the missed or failed scheduled backup message when the notification period has passed.
        /// </summary>
        /// <param name="strErrUserName"></param>
        /// <param name="viewModel"></param>
        private void GetTimeDiffNotification(string strErrUserName, DesktopNotifyViewModel viewModel)
        {
            try
            {
                // These receive the outputs of SetNotificationVariableCounts. Only
                // strNextTransferTime is used afterwards.
                long nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt;
                string strNextTransferTime;
                bool bShowNotification;
                int iDays = 0;
                string strLastSuccBkp = string.Empty;
                string strPopupTime = string.Empty;
                string strNotifyErr = "";
                string strDateFailed = "";
                string strUserName = string.Empty;
                string strMessage = string.Empty;
                string strNotifyMsg = string.Empty;
                string strBackupsetName = "";

                ObjUtil.Write_TrayTrace("strErrUserName1 = " + strErrUserName);
                // The logged-in user is read first. It serves as the fallback below and is later
                // used for Popup_Time, Notifymsg and the account check.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                // An empty user from the caller falls back to the logged-in user. Popup_Time is
                // still written for the logged-in user.
                if (string.IsNullOrEmpty(strErrUserName))
                {
                    strErrUserName = strUserName;
                }
                ObjUtil.Write_TrayTrace("strErrUserName2 = " + strErrUserName);
                // Days configured for this user, clamped to 1 through 30, with 2 for empty or
                // too-small values.
                iDays = ReadNoofDaysforNotification(strErrUserName);
                // The schedule check chooses between the 2-day and 7-day thresholds for the
                // no-backup alert below.
                bool bEmptySchJob = CheckforEmptySchJob(strErrUserName);
                // strErrUserName's server file supplies Notify_Err, SchAlert and the dates read in
                // this method.
                string strServerPath = AppPath + IBCOMMON + "\\" + strErrUserName + "\\";
                ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "Notify_Err", ref strNotifyErr);
                ObjUtil.Write_TrayTrace("Notify_Err = " + strNotifyErr);
                ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "Popup_Time", ref strPopupTime);
                // Date of the last successful backup, in the 14-digit or 8-digit form that
                // ConvertToDateTime accepts after padding.
                ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "LastSuccBkp_Noti", ref strLastSuccBkp);
                // Dates stored as yyyyMMdd get midnight appended. For example, an 8-digit date
                // becomes 14 digits ending in "000000".
                if (strLastSuccBkp.Length == 8)
                {
                    strLastSuccBkp += "000000";
                }
                // With no pop-up recorded yet, the last successful backup is used as the starting
                // point.
                if (string.IsNullOrEmpty(strPopupTime))
                {
                    strPopupTime = strLastSuccBkp;
                }
                else if (strPopupTime.Length == 8)
                {
                    strPopupTime += "000000";
                }
                if (!string.IsNullOrEmpty(strPopupTime))
                {
                    // A malformed Popup_Time makes ConvertToDateTime throw, and the outer catch
                    // then ends the whole method with no message.
                    TimeSpan tsSinceLastPopup = DateTime.Now.Subtract(ConvertToDateTime(strPopupTime));
                    // With no scheduled job, the no-backup alert starts after 2 whole days since
                    // the last pop-up. Otherwise it starts after 7. The casts truncate, so 6.9
                    // days counts as 6.
                    if (bEmptySchJob)
                    {
                        // bNoSchBackup is a field and is never reset here, so once set it stays
                        // set for this instance.
                        if ((int)tsSinceLastPopup.TotalDays >= 2)
                            bNoSchBackup = true;
                    }
                    else if ((int)tsSinceLastPopup.TotalDays >= 7)
                    {
                        bNoSchBackup = true;
                    }
                }
                ObjUtil.Write_TrayTrace("sTmpPopDate block ended");

                // StripNull cleans the raw value before the "1" test. Either a recorded error or
                // the no-backup state enters the alert path.
                if (Util.StripNull(strNotifyErr, false).Trim() == "1" || bNoSchBackup)
                {
                    string strSchAlert = string.Empty;
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "SchAlert", ref strSchAlert);
                    // An alert setting of "0" clears the pending error and message so that they do
                    // not return, and shows nothing.
                    if (strSchAlert == "0")
                    {
                        // The reset is written to strErrUserName's server file.
                        ObjUtil.WriteUserServerProfile("Notify_Err", "0", strErrUserName);
                        ObjUtil.WriteUserServerProfile("Notifymsg", "", strErrUserName);
                        viewModel.ErrorMessage = string.Empty;
                        return;
                    }
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "DateFailed", ref strDateFailed);
                    // Popup_Time is read again as stored, so the earlier fallback to the last
                    // success no longer applies. When the stored value is empty, the failure date
                    // stands in for it instead.
                    ObjUtil.ReadUserProfile(strServerPath, IBWINSERVERINI, ELMERAIDRIVE, "Popup_Time", ref strPopupTime);
                    // For the no-backup alert without a recorded failure, the last successful
                    // backup date stands in for the failure date.
                    if (string.IsNullOrEmpty(strDateFailed) && bNoSchBackup)
                    {
                        strDateFailed = strLastSuccBkp;
                    }
                    if (string.IsNullOrEmpty(strPopupTime))
                    {
                        // For example, with no stored pop-up time, the pop-up time becomes the
                        // failure time, so the gap from failure to pop-up starts at zero.
                        strPopupTime = strDateFailed;
                    }
                    if (strDateFailed.Length == 8)
                    {
                        strDateFailed += "000000";
                    }
                    if (strPopupTime.Length == 8)
                    {
                        strPopupTime += "000000";
                    }
                    // Only a complete 14-character failure date continues. Anything else leaves
                    // strMessage empty, so the current ErrorMessage is kept.
                    if (!string.IsNullOrEmpty(strDateFailed) && strDateFailed.Length == 14)
                    {
                        // A failure date or pop-up time that is not 14 digits at this point makes
                        // ConvertToDateTime throw into the outer catch.
                        DateTime dtFailed = ConvertToDateTime(strDateFailed);
                        DateTime dtPopup = ConvertToDateTime(strPopupTime);
                        TimeSpan tsSincePopup = DateTime.Now.Subtract(dtPopup);
                        // Gap from the failure to the last pop-up, used for the day count when no
                        // successful backup is recorded.
                        TimeSpan tsFailed = dtPopup.Subtract(dtFailed);
                        // The threshold is the configured days times 24. For example, 3 days gives
                        // 72 hours since the last pop-up.
                        int iHours = int.Parse(Util.ConvertToType("Int32", iDays.ToString())) * 24;
                        // With a 3-day setting, 71.9 hours since the pop-up truncates to 71, which
                        // is below 72, so no message is built unless bNoSchBackup is set.
                        if ((int)tsSincePopup.TotalHours >= iHours || bNoSchBackup)
                        {
                            if (!string.IsNullOrEmpty(strLastSuccBkp))
                            {
                                if (strLastSuccBkp.Length == 8)
                                {
                                    strLastSuccBkp += "000000";
                                }
                                // When a successful backup is known, the day count runs from it to
                                // now. Otherwise it runs from the failure to the last pop-up.
                                tsFailed = DateTime.Now.Subtract(ConvertToDateTime(strLastSuccBkp));
                            }
                            // Whole days only. For example, 2.8 days gives 2. Zero or fewer days
                            // shows nothing and does not update Popup_Time.
                            nDiffDays = Math.Round(Math.Truncate(tsFailed.TotalDays), 0);
                            // Returning here also skips the Is7daysalert copy and the link
                            // stripping at the end of this branch.
                            if (nDiffDays <= 0)
                            {
                                return;
                            }
                            DateTime dtNow = DateTime.Now;
                            // Popup_Time is written in the same 14-digit form that
                            // ConvertToDateTime reads back.
                            string strNow = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, dtNow.Second);
                            // Written once the day count is positive and before the reason is
                            // looked up, so the next threshold counts from now even when the
                            // reason leaves the message empty.
                            ObjUtil.WriteUserServerProfile("Popup_Time", strNow, strUserName);
                            string strAccountStatus = string.Empty;
                            // Only the status text is used here. The bool result of the check is
                            // not read.
                            ObjUtil.CheckForCancelAccount(strUserName, "", ref strAccountStatus);
                            // Cancelled and expired accounts replace every other reason.
                            if (strAccountStatus == "C")
                            {
                                strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_CANC");
                            }
                            else if (strAccountStatus == "E")
                            {
                                strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_EXP");
                            }
                            else
                            {
                                // Called only for the next-run text. The counts it returns are not
                                // used here.
                                SetNotificationVariableCounts(false, out nTotCnt, out nTotSyncCnt, out nTotErrCnt, out nTotBkdCnt, out strNextTransferTime, out bShowNotification);
                                // The match on the scheduler text ignores case.
                                if (strNextTransferTime.ToLowerInvariant().Contains("no scheduled jobs"))
                                {
                                    bNoSchJob = true;
                                }
                                // Notifymsg comes from the logged-in user's server file, while
                                // Notify_Err came from strErrUserName's file.
                                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "Notifymsg", ref strNotifyMsg);
                                ObjUtil.Write_TrayTrace("sNotifymsg = " + strNotifyMsg);
                                // The prefix is reset on each call, so a change in the "no jobs"
                                // state takes effect at once.
                                TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST = string.Empty;
                                if (!bNoSchJob)
                                {
                                    TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST");
                                }
                                else
                                {
                                    TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_NO_SCH_JOB");
                                }
                                if (strNotifyMsg != "")
                                {
                                    // The stored reasons are compared in upper case. A reason not
                                    // listed below leaves strMessage empty.
                                    if (strNotifyMsg.ToUpper() == "MISSEDBACKUP")
                                    {
                                        is7daysalert = true;
                                        // For example, with nDiffDays at 3, the message is the
                                        // prefix, "3", a space and the localized days text.
                                        strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + nDiffDays.ToString() + " " + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "NOSCHEDULEJOB")
                                    {
                                        // This message has no day count, and it does not set the
                                        // seven-day flag.
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_YOU_HAV_NOT_SCHD_ANY_JOBS");
                                    }
                                    else if (strNotifyMsg.ToUpper().IndexOf("NOBACUPSETDATA_") > -1)
                                    {
                                        is7daysalert = true;
                                        // The set name follows the prefix only when the prefix
                                        // starts the value. IndexOf also accepts it later in the
                                        // string, where Substring then cuts at a fixed length.
                                        strBackupsetName = strNotifyMsg.Substring("NOBACUPSETDATA_".Length);
                                        strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + nDiffDays.ToString() + " " + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGINFAILED_CANCEL")
                                    {
                                        // Cancelled-account and maintenance login failures use
                                        // fixed texts with no day count.
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_CANC");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGINFAILED_MAINTENANCE")
                                    {
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_MNTC");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGINFAILED_BLOCKED")
                                    {
                                        is7daysalert = true;
                                        strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + nDiffDays.ToString() + " " + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGINFAILED_PWD_RESET")
                                    {
                                        is7daysalert = true;
                                        // MSG_DAYS receives the day count in its placeholder.
                                        // After it come the connection error, the reset text, a
                                        // blank line and the note.
                                        strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), nDiffDays.ToString()) + ". " + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET") + Environment.NewLine + Environment.NewLine + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGINFAILED_EXPIRE")
                                    {
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_EXP");
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOCALPERMISSIONDENIED")
                                    {
                                        string strPortableDrive = string.Empty;
                                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strPortableDrive);
                                        // The drive letter, ":\", the portable folder resource and
                                        // a closing "\'." are appended to the permission text.
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_PERM") + strPortableDrive + ":\\" + AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath") + "\\'.";
                                    }
                                    else if (strNotifyMsg.ToUpper() == "DRIVENOTCONNECTED")
                                    {
                                        string strDrive = string.Empty;
                                        // strBackupsetName is set only by the NOBACUPSETDATA_
                                        // branch, so here it is always empty and the final branch
                                        // is taken.
                                        if (strBackupsetName == "IDMachineBkset[Local]")
                                        {
                                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", ref strDrive);
                                            strMessage = GetDriveNotConnectedMessage("BACKUPTYPE_LOCAL", strDrive);
                                        }
                                        else if (strBackupsetName == "IDDiskImageBkset[Local]" || strBackupsetName == "IDSystemImageBkset[Local]")
                                        {
                                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", ref strDrive);
                                            new DriveInfo(strDrive);
                                            strMessage = GetDriveNotConnectedMessage("BACKUPTYPE_LOCAL", strDrive);
                                        }
                                        else
                                        {
                                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strDrive);
                                            strMessage = GetDriveNotConnectedMessage(strBackupsetName.ToLower().Contains("local") ? "BACKUPTYPE_LOCAL" : "BACKUPTYPE_EXPRESS", strDrive);
                                        }
                                    }
                                    else if (strNotifyMsg.ToUpper() == "DEVICENOTCONNECTED")
                                    {
                                        string strPortableDriveName = string.Empty;
                                        // PortableNameAndType is read from the common file.
                                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref strPortableDriveName);
                                        // The stored value separates its fields with a backspace
                                        // character. The name is used only when there are at least
                                        // two fields; otherwise it stays empty.
                                        string[] Arrdata1 = strPortableDriveName.Split(new[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                                        string sDrivename = string.Empty;
                                        if (Arrdata1.Length > 1)
                                        {
                                            sDrivename = Arrdata1[0];
                                        }
                                        // The first placeholder receives the "unable to continue"
                                        // text and the second the device name, which may be empty.
                                        strMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DEVICE_NOT_CONNECTED"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), sDrivename);
                                    }
                                    else if (strNotifyMsg.ToUpper() == "MOBILEONLY")
                                    {
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY") + ".";
                                    }
                                    else if (strNotifyMsg.ToUpper() == "SERVICENOTRUNNING")
                                    {
                                        is7daysalert = true;
                                        // The day-count prefix comes first, then two line breaks,
                                        // then the description and the service-stopped text with
                                        // the product name.
                                        strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), nDiffDays.ToString()) + "\n\n" + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DESCRIPTION") + string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + ".";
                                    }
                                    else if (strNotifyMsg.ToUpper() == "SHUTDOWN_INTERRUPTED_BKP")
                                    {
                                        // These two reasons append fixed English endings to the
                                        // localized prefix.
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + "machine has shut down unexpectedly.";
                                    }
                                    else if (strNotifyMsg.ToUpper() == "LOGOFF_INTERRUPTED_BKP")
                                    {
                                        strMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + "machine has logged off unexpectedly.";
                                    }
                                }
                                else
                                {
                                    // With no stored reason, the generic "for assistance" wording
                                    // is used, with the day count.
                                    is7daysalert = true;
                                    strMessage = TEMP_MSG_SCHBKP_NOT_TAKEN_FOR_PAST + nDiffDays.ToString() + " " + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST");
                                }
                            }
                        }
                    }
                    // Goes through the property so that the field and the caller see the same
                    // value, even though the setter raises no change event.
                    Is7daysalert = is7daysalert;
                    if (!string.IsNullOrEmpty(strMessage))
                    {
                        // An empty strMessage leaves ErrorMessage as it was, and
                        // SetErrorMessageIfOperationFailed has already cleared it.
                        viewModel.ErrorMessage = strMessage;
                    }
                    // Link text is stripped even from a message left over from an earlier call.
                    string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                    if (!string.IsNullOrEmpty(finalErrorMessage))
                    {
                        viewModel.ErrorMessage = finalErrorMessage;
                    }
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in GetTimeDiffNotification : " + e.Message);
            }
        }

        /// <summary>
        /// Read the number of days after which the notification is shown.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <returns></returns>
        private int ReadNoofDaysforNotification(string strUserName)
        {
            // Starts as "0". If the read leaves it there, the lower bound below turns it into 2.
            string strDays = "0";
            try
            {
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NoofDays", ref strDays);
                // Examples: "" gives 2, "0" or "-5" gives 2, "45" gives 30, and "10" stays 10.
                if (strDays.Trim() == "")
                {
                    strDays = "2";
                }
                if (int.Parse(Util.ConvertToType("Int32", strDays)) > 30)
                {
                    strDays = "30";
                }
                else if (int.Parse(Util.ConvertToType("Int32", strDays)) < 1)
                {
                    strDays = "2";
                }
                return int.Parse(Util.ConvertToType("Int32", strDays));
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.ReadNoofDaysforNotification: " + e.Message);
                // A value that does not convert makes this return 7, unlike the 2 used for an
                // empty value.
                return 7;
            }
        }

        /// <summary>
        /// Check whether the user has no scheduled job.
        /// </summary>
        /// <param name="sUserName"></param>
        /// <returns></returns>
        private bool CheckforEmptySchJob(string sUserName)
        {
            bool bEmpty = false;
            string strSchData = string.Empty;
            try
            {
                // Without the scheduler file, the schedule counts as empty.
                if (File.Exists(AppPath + IBCOMMON + "\\" + SCHDATAFILE))
                {
                    ObjUtil.Read_File(AppPath + IBCOMMON + "\\", SCHDATAFILE, ref strSchData);
                    if (!string.IsNullOrEmpty(strSchData))
                    {
                        // Lines are split on '\n' only, so with CRLF line endings a trailing '\r'
                        // stays on each line and reaches LoadToSchedulerStruct.
                        string[] strLines = strSchData.Split('\n');
                        for (int i = 0; i < strLines.Length; i++)
                        {
                            // Empty lines are skipped. If every line is empty, as with "\n\n",
                            // none is parsed and the result stays false.
                            if (strLines[i] != "")
                            {
                                GlobalType.Scheduledval schValue = default(GlobalType.Scheduledval);
                                ObjUtil.LoadToSchedulerStruct(strLines[i], ref schValue);
                                // A line counts as a job only when it has a set name, a schedule
                                // day, and a user name equal to sUserName with matching case. The
                                // first such line ends the search with false.
                                if (!string.IsNullOrEmpty(schValue.BackupsetName) && !string.IsNullOrEmpty(schValue.username) && schValue.username == sUserName && !string.IsNullOrEmpty(schValue.ScheduledForDay))
                                {
                                    bEmpty = false;
                                    break;
                                }
                                else
                                {
                                    // Lines for other users, or lines without a day, mark the
                                    // schedule empty until a matching line is found.
                                    bEmpty = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An existing but empty file also means no jobs, but unlike a missing file
                        // it does not update the scheduler helper.
                        bEmpty = true;
                    }
                }
                else
                {
                    // A missing scheduler file is also recorded as an empty schedule in the
                    // scheduler helper.
                    TrayViewModelService.Instance.SchedulerHelper.AddToIniParams("ScheduleEmpty", "1");
                    TrayViewModelService.Instance.SchedulerHelper.GetbEmptySch = true;
                    bEmpty = true;
                }
                return bEmpty;
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.CheckforEmptySchJob: " + e.Message);
                // An error reports a non-empty schedule, so the no-backup alert uses the 7-day
                // threshold.
                return false;
            }
        }

        private string GetErrorInfo()
        {
            string strErrString = "";
            // ErrMsg holds the last job's error code in the common file.
            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", ref strErrString);
            ObjUtil.Write_TrayTrace(" GetErrorInfo() - strErrString - value is :  " + strErrString);
            return strErrString;
        }

        /// <summary>
        /// Read the counts of the last job and the next scheduled time.
        /// </summary>
        public void SetNotificationVariableCounts(bool bUseCurrentLoginUser, out long nTotCnt, out long nTotSyncCnt, out long nTotErrCnt, out long nTotBkdCnt, out string strNextTransferTime, out bool bShownotification)
        {
            string strUserName = "";
            string strValue = "";
            try
            {
                // Every out value is set first, so an early throw still leaves them defined, and
                // the catch then resets them all.
                nTotCnt = 0;
                nTotSyncCnt = 0;
                nTotErrCnt = 0;
                nTotBkdCnt = 0;
                strNextTransferTime = "";
                // Notifications are on unless the zero-count check below turns them off.
                bShownotification = true;

                strValue = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CONSIDERCNT", ref strValue);
                // An empty value counts as 0. A value that does not convert throws, and the catch
                // resets every count.
                nTotCnt = strValue != "" ? long.Parse(Util.ConvertToType("Int64", strValue)) : 0;

                strValue = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SYNCCNT", ref strValue);
                // Same pattern for the already-present count: empty gives 0, and bad text goes to
                // the catch.
                nTotSyncCnt = strValue != "" ? long.Parse(Util.ConvertToType("Int64", strValue)) : 0;

                strValue = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ERRORCNT", ref strValue);
                nTotErrCnt = strValue != "" ? long.Parse(Util.ConvertToType("Int64", strValue)) : 0;

                strValue = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BACKEDUPCNT", ref strValue);
                nTotBkdCnt = strValue != "" ? long.Parse(Util.ConvertToType("Int64", strValue)) : 0;

                // A job that considered no files, and has no error text, should not raise a
                // pop-up.
                if (nTotCnt == 0)
                {
                    string strErrString = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", ref strErrString);
                    // Any text in ErrMsg keeps the pop-up on, even when no files were considered.
                    if (string.IsNullOrEmpty(strErrString))
                    {
                        bShownotification = false;
                    }
                }
                // When bUseCurrentLoginUser is true, CURRBACC is skipped and the logged-in user
                // from UserName is used.
                if (!bUseCurrentLoginUser)
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CURRBACC", ref strUserName);
                }
                // A CURRBACC of "0" is treated as no user, the same as empty.
                if (string.IsNullOrEmpty(strUserName) || strUserName.Trim() == "0")
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                }
                // The scheduler data for the chosen user is loaded before the next-run text is
                // built from it.
                TrayViewModelService.Instance.SchedulerHelper.GetImmediateSchedulerData(strUserName);
                string strSchedulerTime = string.Empty;
                // This also updates the shared tray model, not only the returned text.
                TrayViewModelService.Instance.SchedulerHelper.SetSchedulerTime(strUserName, TrayViewModelService.Instance.desktopViewModel, out strSchedulerTime);
                strNextTransferTime = strSchedulerTime;
            }
            catch (Exception e)
            {
                nTotCnt = 0;
                nTotSyncCnt = 0;
                nTotErrCnt = 0;
                nTotBkdCnt = 0;
                strNextTransferTime = "";
                bShownotification = false;
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.SetNotificationVariableCounts: " + e.Message);
            }
        }

        private void SetUserName()
        {
            try
            {
                string strUserName = string.Empty;
                // UserName in the common file is the only source for both name properties.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                // LoggedInUser raises a change only for a new value, while UserProfile raises one
                // every time.
                LoggedInUser = strUserName;
                UserProfile = strUserName;
                if (!string.IsNullOrEmpty(UserProfile))
                {
                    // Only the first character is shown, in upper case, as the avatar letter. An
                    // empty name leaves the previous letter.
                    LoggedInUser1stLetter = UserProfile.Substring(0, 1).ToUpper();
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.SetUserName: " + e.Message);
            }
        }

        private void TcpOperations()
        {
            // Attaches BackupProgressResponseReceived to the TCP tray client singleton.
            TCPTrayClientOperations.Instance.BackupProgressResponseReceived += BackupProgressResponseReceived;
        }

        /// <summary>
        /// Show Backup Notification Screen
        /// </summary>
        /// <param name="frmNotify"></param>
        public void ShowBackupNotificationScreen1(ref DesktopNotification frmNotify, string strUserName, long nTotCnt, long nTotSyncCnt, long nTotErrCnt, long nTotBkdCnt, string strNextTransferTime, string OpType, bool bQuotaExceededMessage)
        {
            try
            {
                // The results go to the window's own view model, which may be a different instance
                // from this one.
                DesktopNotifyViewModel viewModel = (DesktopNotifyViewModel)frmNotify.DataContext;
                // The counts are written as plain numbers, "0" included, before any layout runs.
                // The layouts may then replace TotalFiles with an empty string.
                viewModel.TotalFiles = nTotCnt.ToString();
                viewModel.BackedFiles = nTotBkdCnt.ToString();
                viewModel.AlreadyPresentFiles = nTotSyncCnt.ToString();
                viewModel.FilesFailed = nTotErrCnt.ToString();
                ObjUtil.Write_TrayTrace("ShowBackupNotificationScreen1 called");
                // The old text is cleared, so a code that sets no message shows nothing from an
                // earlier pop-up.
                if (!string.IsNullOrEmpty(viewModel.ErrorMessage))
                {
                    viewModel.ErrorMessage = string.Empty;
                }
                // A cancelled flag from the previous account is dropped only after a login change.
                if (IsLoginChanged && viewModel.CancelledAccount)
                {                    
                    viewModel.CancelledAccount = false;
                }

                // With no user, or the "0" placeholder, only the counts are filled and ErrMsg is
                // left untouched.
                if (string.IsNullOrEmpty(strUserName) || strUserName == "0")
                {
                    return;
                }

                string BackupsetType = string.Empty;
                bool bIsLocalBackup = false;
                // LastSchBkpset serves both the local-backup test and, as BackupsetType, the set
                // name in several messages.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref BackupsetType);
               
                // A backup counts as local when its set type is IDMachine for this user, or when
                // its name ends in "[local]" in any case.
                if (ObjUtil.GetBackupsetType(BackupsetType, strUserName.Trim()) == BackupSetType.IDMachine || BackupsetType.ToLowerInvariant().EndsWith("[local]"))
                    bIsLocalBackup = true;
                
                // All four counts at zero means no files were processed, so the stored ErrMsg code
                // explains why.
                if (nTotCnt == 0 && nTotSyncCnt == 0 && nTotErrCnt == 0 && nTotBkdCnt == 0)
                {
                    string strErrString = "";
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", ref strErrString);
                    ObjUtil.Write_TrayTrace("ShowBackupNotificationScreen1 Received strErrString :" + strErrString);
                    // Most codes below follow the same steps: set ErrorMessage, take the link flag
                    // from IsShowUpgrade(strUserName, false), strip the report-link phrase, and
                    // show the error layout. The caller's bQuotaExceededMessage is replaced on
                    // those paths.
                    if (strErrString != "")
                    {
                        // For advanced sets, the detailed reason is read from a text file the job
                        // leaves behind. Read failures are ignored and the message stays as it
                        // was.
                        if (strErrString.ToUpper() == "ADVERROR")
                        {
							string CurProfName = string.Empty;
                            // CurProfName re-reads the same key that filled BackupsetType.
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref CurProfName);

                            if (!string.IsNullOrEmpty(CurProfName))
                            {
                                try
                                {
                                    // The prefixes are matched case-sensitively, so only these
                                    // exact spellings pick a detailed-error file.
                                    if (CurProfName.Trim().StartsWith("IDSystemstateBkset"))
                                    {
                                        string dnfile = AppPath + IBCOMMON + "\\sysstatebkperr.txt";
                                        if (System.IO.File.Exists(dnfile))
                                        {
                                            // The whole file becomes the message.
                                            viewModel.ErrorMessage = System.IO.File.ReadAllText(dnfile);
                                        }
                                    }
                                    else if (CurProfName.Trim().StartsWith("IDORACLEBkset"))
                                    {
                                        string dnfile = AppPath + IBCOMMON + "\\oraclebkperr.txt";
                                        if (System.IO.File.Exists(dnfile))
                                        {
                                            viewModel.ErrorMessage = System.IO.File.ReadAllText(dnfile);
                                        }
                                    }

                                }
                                catch
                                {
                                }

                                string strUseVss = string.Empty;
                                // Same settings file, with the folder and the file name split
                                // differently.
                                ObjUtil.ReadUserProfile(AppPath + IBCOMMON, @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "USEVSS", ref strUseVss);
                                // Snapshot-disabled failures apply only to the machine and
                                // system-state set names listed here, matched exactly.
                                if (!string.IsNullOrEmpty(strUseVss) && strUseVss == "0" && (CurProfName == "IDMachineBkset" || CurProfName == "IDSystemstateBkset" || CurProfName == "IDMachineBkset[Express]" ||
                                    CurProfName == "IDMachineBkset[Local]" || CurProfName == "IDSystemstateBkset[Local]" || CurProfName == "IDSystemstateBkset[Express]"))
                                {
                                    // The test ignores case. Every listed name starts with
                                    // IDMachineBkset or IDSystemstateBkset, so it chooses between
                                    // machine and system-state wording.
                                    string sSystemBackupName = (!string.IsNullOrEmpty(CurProfName) && CurProfName.StartsWith("IDMachineBkset", StringComparison.OrdinalIgnoreCase)) ? "Entire machine backup" : "System state backup";
                                    // This message is English text and is not localized.
                                    viewModel.ErrorMessage = "Unable to perform " + sSystemBackupName + " because 'Snapshots for backup' is disabled. ";

                                    // The last set name is blanked, so this reason is not reported
                                    // again for the next job.
                                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", " ");
                                }
                            }
                            else
                            {
                                // Reached only when there is no last set name.
                                viewModel.ErrorMessage = "Failed to continue the backup operation. Reason: There are no files to backup.";
                            }

                            // Passing false leaves the main-screen upgrade flag alone. Only the
                            // returned result is used.
                            if (IsShowUpgrade(strUserName, false))
                            {
                                // The upgrade result decides whether the error layout shows the
                                // upgrade link.
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            // Shows the error layout, with the second upgrade flag false.
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "NOBACUPSETDATA")
                        {
                            // The set name from LastSchBkpset fills the no-files message.
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKP_ERR_NO_FILES"), BackupsetType);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "NORESTORESETDATA")
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RST_ERR_NO_FILES");
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "PVTKEYMISMATCH" || strErrString.ToUpper() == "PVTKEYMISMATCH_RST")
                        {
                            if (strErrString.ToUpper() == "PVTKEYMISMATCH")
                            {
                                // Dedup users get a different resource text for the key mismatch.
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            }
                            else if (strErrString.ToUpper() == "PVTKEYMISMATCH_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "OPRCANCEL" || strErrString.ToUpper() == "OPRCANCEL_RST")
                        {
                            if (strErrString.ToUpper() == "OPRCANCEL")
                            {
                                // Built with the same key and set name that SetVisibilityForGrids
                                // compares against, so a cancelled backup brings the counts back
                                // in the error layout, provided CheckAndSetErrorMessage leaves the
                                // text unchanged.
                                viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL"), BackupsetType);
                            }
                            else if (strErrString.ToUpper() == "OPRCANCEL_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "UNAMEPSWMISMATCH" || strErrString.ToUpper() == "UNAMEPSWMISMATCH_RST")
                        {
                            if (strErrString.ToUpper() == "UNAMEPSWMISMATCH")
                            {
                                // Local backups name operation type 16, and other backups name
                                // type 1.
                                if (bIsLocalBackup)
                                    viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_16"));
                                else
                                    viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            }
                            else if (strErrString.ToUpper() == "UNAMEPSWMISMATCH_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED_CANCEL")
                        {
                            // The caller's operation name, in lower case, fills the placeholder.
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_CANC"), OpType.ToLowerInvariant());
                            // Cancelled and expired accounts never show the upgrade link.
                            bQuotaExceededMessage = false;
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED_MAINTENANCE")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_MNTC"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);

                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED_BLOCKED")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_BLOCKED"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED_PWD_RESET")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET") + Environment.NewLine + Environment.NewLine + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED_EXPIRE")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_EXP"), OpType.ToLowerInvariant());
                            bQuotaExceededMessage = false;
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOGINFAILED")
                        {
                            // Two-line message: the operation-specific failure first, then the
                            // emailed reason and the generic login text.
                            string strLoginFailureReason = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR"), OpType.ToLowerInvariant()) + Environment.NewLine +
                                                            GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_EMAIL_REASON") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_GENERIC_MSG");
                            viewModel.ErrorMessage = strLoginFailureReason;
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "SCH_DISABLED")
                        {
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DISABLE_SCH_JOB"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "LOCALPERMISSIONDENIED")
                        {
                            string strData3 = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strData3);
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_PERM") + strData3 + ":\\" + AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath") + @"\'.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "DRIVENOTCONNECTED")
                        {
                            // The set name from LastSchBkpset picks the drive key and the wording.
                            CheckDriveConnectionStatusForSchBackup(viewModel , BackupsetType, strUserName);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "DEVICENOTCONNECTED")
                        {
                            string strPortableDriveName = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref strPortableDriveName);
                            string[] Arrdata1 = strPortableDriveName.Split(new[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                            string sDrivename = string.Empty;
                            if (Arrdata1.Length > 1)
                            {
                                sDrivename = Arrdata1[0];
                            }
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DEVICE_NOT_CONNECTED"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), sDrivename);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strErrString.ToUpper() == "MOBILEONLY")
                        {
                            // Unlike the mobile-only text in GetTimeDiffNotification, this one has
                            // no full stop appended.
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY");
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            // The last argument is the second upgrade flag. It is true from here
                            // on, but the error layout does not read it.
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);

                        }
                        else if (strErrString.ToUpper() == "MISSEDBACKUP")
                        {
                        }

                        else if (strErrString.ToUpper() == "SERVICENOTRUNNING")
                        {
                            // Adds the follow-steps text and the restart steps, which use the
                            // service display name, separated by blank lines.
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\n\n" + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_FAIL_FOLLOW_STEPS") + "\n\n" + string.Format(AppResource.MKeys.MSG_SERVICE_RESTART_STEPS, AppResource.ResourceDictionary.Resources.GetResource("ServiceDisplayName"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "EVS_ERR_DEVICEID_INVALID")
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + "failed to get the device information";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "EVS_ERR_DEVICEID_DELETED")
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "DRIVE_NOT_CONNECTED")
                        {
                            // "Note: " is prefixed to a resource text that is used without
                            // localization lookup.
                            viewModel.ErrorMessage = "Note: " + AppResource.MKeys.MSG_MAPPEDDRIVE_DISCONNECTED;
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "EVS_LOGIN_ERR_UNAUTH_USER")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + AppResource.MKeys.MSG_SCHBKPRST_ERR_UNAUTHORIZED_ACC;
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "EVS_ERR_DEVICEID_NOT_FOUND")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "POWERINSUFFICIENT")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "Backup failed due to insufficient power.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "SHUTDOWN_INTERRUPTED_BKP")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "machine has shut down unexpectedly.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "LOGOFF_INTERRUPTED_BKP")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "machine has logged off unexpectedly.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "IDMACHINEBKSETERR")
                        {
                            // No text is set for this code, so the error layout shows the empty
                            // message left by the clear at the top.
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strErrString.ToUpper() == "DECODEFAILED")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("UTIL_DECODE_FAILED");
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else
                        {
                            // A non-empty code that matches none of the branches above.
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            // Unknown codes fall back to the quota check. Local backups never get
                            // the quota message.
                            if (CheckforQuotaExceed(strUserName) && (bIsLocalBackup == false))//check the backupType is local
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA");
                                string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                                if (!string.IsNullOrEmpty(finalErrorMessage))
                                {
                                    viewModel.ErrorMessage = finalErrorMessage;
                                }
                                SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                            }
                            else
                            {
                                // Without a quota problem, an unknown code shows the success
                                // layout. ErrorMessage was cleared at the top, and the success
                                // layout clears it again.
                                string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                                if (!string.IsNullOrEmpty(finalErrorMessage))
                                {
                                    viewModel.ErrorMessage = finalErrorMessage;
                                }
                                // With no quota problem, the normal success layout is shown, with
                                // the counts.
                                SetVisibilityForGrids(frmNotify, "desktopnotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                            }
                        }
                        // Clearing ErrMsg once a code has been handled stops the same code from
                        // showing again on the next pop-up.
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", "");
                    }
                    else
                    {
                        // No code and no files: the upgrade flag and the quota check still run.
                        if (IsShowUpgrade(strUserName, false))
                        {
                            bQuotaExceededMessage = true;
                        }
                        else
                        {
                            bQuotaExceededMessage = false;
                        }
                        // Local backups skip the quota message and go straight to the success
                        // layout.
                        if (CheckforQuotaExceed(strUserName) && (bIsLocalBackup == false))//check the backupType is local
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA");
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else
                        {
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            // Shows the success layout with all four counts at zero.
                            SetVisibilityForGrids(frmNotify, "desktopnotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                    }
                }
                else
                {
                    // Files were processed, but an error may still have been recorded during
                    // upload.
                    string strUploadMsg = "";
                    // ErrMsg is read again for the case where files were processed.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", ref strUploadMsg);
                    if (strUploadMsg != "")
                    {
                        // This code is handled only when files were processed.
                        if (strUploadMsg.ToUpper() == "UNEXPECTEDERR")
                        {
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_BKP_UNEXP_ERR"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "PVTKEYMISMATCH" || strUploadMsg.ToUpper() == "PVTKEYMISMATCH_RST")
                        {
                            if (strUploadMsg.ToUpper() == "PVTKEYMISMATCH")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            }
                            else if (strUploadMsg.ToUpper() == "PVTKEYMISMATCH_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg == "OPRCANCEL" || strUploadMsg == "OPRCANCEL_RST")
                        {
                            // This code and its restore variant are compared exactly as stored,
                            // without ToUpper.
                            if (strUploadMsg == "OPRCANCEL")
                            {
                                viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL"), BackupsetType);
                            }
                            else if (strUploadMsg == "OPRCANCEL_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "OPRCANCEL_VERIFYBACKUPSETNOW")
                        {
                            // This cancel reason, like the exclude-list, forced-restart and
                            // missing-device reasons below, names operation type 1.
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_BACKUPSETVERIFYNOWCLICKED"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "OPRCANCEL_EXCLUDELISTCHANGED")
                        {
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_EXCLUDELISTCHANGED"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "OPRCANCEL_FORCERESTART")
                        {
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_OP_FORCERESTART"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "OPRCANCEL_DEVICEID_NOT_FOUND")
                        {
                            viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_OP_DEVICEID_NOT_FOUND"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg == "UNAMEPSWMISMATCH" || strUploadMsg == "UNAMEPSWMISMATCH_RST")
                        {
                            // Compared exactly as stored, without ToUpper, like the cancel codes
                            // above.
                            if (strUploadMsg == "UNAMEPSWMISMATCH")
                            {
                                if (bIsLocalBackup)
                                    viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_16"));
                                else
                                    viewModel.ErrorMessage = Util.GetMsg(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH"), LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_1"));
                            }
                            else if (strUploadMsg == "UNAMEPSWMISMATCH_RST")
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH");
                            }
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGINFAILED_CANCEL")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_CANC"), OpType.ToLowerInvariant());
                            bQuotaExceededMessage = false;
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGINFAILED_MAINTENANCE")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_MNTC"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGINFAILED_EXPIRE")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_EXP"), OpType.ToLowerInvariant());
                            bQuotaExceededMessage = false;
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGINFAILED_BLOCKED")
                        {
                            viewModel.ErrorMessage = string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKPRST_ERR_ACC_BLOCKED"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGINFAILED_PWD_RESET")
                        {
                            viewModel.ErrorMessage = string.Format(
                                LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET") + Environment.NewLine + Environment.NewLine + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE"), OpType.ToLowerInvariant());
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "SERVICENOTRUNNING")
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + string.Format(LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\n\n" + LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_FAIL_FOLLOW_STEPS") + "\n\n" + string.Format(AppResource.MKeys.MSG_SERVICE_RESTART_STEPS, AppResource.ResourceDictionary.Resources.GetResource("ServiceDisplayName"));
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                        else if (strUploadMsg.ToUpper() == "DRIVE_NOT_CONNECTED")
                        {
                            viewModel.ErrorMessage = "Note: " + AppResource.MKeys.MSG_MAPPEDDRIVE_DISCONNECTED;
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            // From this code on, the second upgrade flag passed to the layout is
                            // true, as in the first half.
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "EVS_LOGIN_ERR_UNAUTH_USER")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + AppResource.MKeys.MSG_SCHBKPRST_ERR_UNAUTHORIZED_ACC;
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "EVS_ERR_DEVICEID_NOT_FOUND")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "SHUTDOWN_INTERRUPTED_BKP")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "machine has shut down unexpectedly.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "LOGOFF_INTERRUPTED_BKP")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + "machine has logged off unexpectedly.";
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "EVS_ERR_DEVICEID_DELETED")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + (UtilDedup.Instance.IsDedupServerUser(strUserName) ? AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL : AppResource.MKeys.EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP);
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "DECODEFAILED")
                        {
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("UTIL_DECODE_FAILED");
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else if (strUploadMsg.ToUpper() == "DESTDRIVEFULL")
                        {
                            // Destination-full text from the GarviNix resource manager.
                            viewModel.ErrorMessage = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH") + GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("DEST_DRIVE_FULL");
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else
                        {
                            // An upload code that matches none of the branches above.
                            if (IsShowUpgrade(strUserName, false))
                            {
                                bQuotaExceededMessage = true;
                            }
                            else
                            {
                                bQuotaExceededMessage = false;
                            }
                            // Unknown upload codes also fall back to the quota check, and then to
                            // the success layout.
                            if (CheckforQuotaExceed(strUserName) && (bIsLocalBackup == false))//check the backupType is local
                            {
                                viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA");
                                string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                                if (!string.IsNullOrEmpty(finalErrorMessage))
                                {
                                    viewModel.ErrorMessage = finalErrorMessage;
                                }
                                SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                            }
                            else
                            {
                                string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                                if (!string.IsNullOrEmpty(finalErrorMessage))
                                {
                                    viewModel.ErrorMessage = finalErrorMessage;
                                }
                                SetVisibilityForGrids(frmNotify, "desktopnotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                            }
                        }
                        // ErrMsg is cleared here, and again after the whole chain.
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", "");
                    }
                    else
                    {
                        if (IsShowUpgrade(strUserName, false))
                        {
                            bQuotaExceededMessage = true;
                        }
                        else
                        {
                            bQuotaExceededMessage = false;
                        }
                        if (CheckforQuotaExceed(strUserName) && (bIsLocalBackup == false))//check the backupType is local
                        {
                            viewModel.ErrorMessage = LorsaRel.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA");
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "errornotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, true);
                        }
                        else
                        {
                            string finalErrorMessage = CheckAndSetErrorMessage(viewModel.ErrorMessage);
                            if (!string.IsNullOrEmpty(finalErrorMessage))
                            {
                                viewModel.ErrorMessage = finalErrorMessage;
                            }
                            SetVisibilityForGrids(frmNotify, "desktopnotification", nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, bQuotaExceededMessage, false);
                        }
                    }
                }
                // ErrMsg is cleared on every path that got past the user check, including when it
                // was already empty.
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", "");
            }
            catch (Exception e)
            {
                // e.ToString() logs the full stack trace, while the other traces here log only
                // e.Message.
                ObjUtil.Write_TrayTrace("Error in DestopNotifyViewModel.ShowBackupNotificationScreen1(), Reason: " + e.ToString());
            }
        }
        private void BackupProgressResponseReceived(object sender, GarviNix.TCP.ProgressResponse e)
        {
        }
        /// <summary>
        /// Signature of CloseAppEvent: no arguments and no result, so a handler learns nothing
        /// about which pop-up asked to close.
        /// </summary>
        public delegate void CloseApp();
        #endregion
    }
}
