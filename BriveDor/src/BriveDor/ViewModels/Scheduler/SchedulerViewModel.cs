using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Windows.Controls;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Application = System.Windows.Application;
using BackupSetRecords = System.Collections.Generic.KeyValuePair<string, BriveDor.ViewModels.Scheduler.SchedulerRecord>;
using LocalizationUtility = IDUserControlLib.ViewModels.Utility.LocalizationUtility;
using UserControl = System.Windows.Controls.UserControl;

namespace BriveDor.ViewModels.Scheduler
{
    public class SchedulerViewModel : BaseViewModels.BaseViewModel
    {
     
        /// <summary>
        /// Suggestion list file, one address per line, kept under AppPath plus IBCOMMON;
        /// LoadEmailData reads it once in the constructor and SaveChangesCommandExecute rewrites it
        /// after each successful save.
        /// </summary>
        const string EMAIL_SUGGESTION_FILE = "EmailSuggestions.txt";
        #region private variables
        /// <summary>
        /// Set to true by SaveChanges when the saved record is new or differs from prevRecord, and
        /// by SaveChangesCommandExecute after a successful save; cleared at the start of a save and
        /// before a delete.
        /// </summary>
        private bool isClickedSaveChanges;
        /// <summary>
        /// Set by SaveChanges when a save turns into a delete while the all-jobs list is hidden, so
        /// the saved message is still raised; SaveChangesCommandExecute clears it after raising the
        /// message.
        /// </summary>
        private bool isShowSavePopupRequired;
        /// <summary>
        /// Context of the thread that ran the constructor. LoadAllScheduledItems rebuilds
        /// SchedulerAllItems through Send on it, so the rebuild runs synchronously on that thread
        /// even when a refresh starts elsewhere.
        /// </summary>
        private SynchronizationContext uiContext;
        /// <summary>
        /// Created only in Instance_UpdateSchedulerForFirstLogin; UpdateDefaultData calls
        /// RecommendedTimeDefault on it, so the first-login handler has to run before defaults can
        /// be written. Other methods build their own local SchUtil.
        /// </summary>
        private SchUtil schPresenter;
        /// <summary>
        /// Record held in SchedulerModel for the selected set before a save; SaveChanges compares
        /// it with currentRecord afterwards to decide whether the save counts as a change.
        /// </summary>
        private SchedulerRecord prevRecord = null;
        private SchedulerRecord currentRecord = null;
        /// <summary>
        /// Set by WriteOrUpdateSchedulerDataToJsonFile just before DeleteSchedule() runs; when true
        /// that method deletes SelectedBackupSet, otherwise the set of SelectedSchedulerItem.
        /// SaveChangesCommandExecute resets it to false.
        /// </summary>
        private bool isdeleteScheule = false;
        /// <summary>
        /// Gates the no-scheduled-jobs popup shown by the IsAllScheduledJobsVisible setter when the
        /// list is empty; callers that hide the list quietly set it to false around the assignment
        /// and back to true afterwards.
        /// </summary>
        private bool ShowNoScheduleMessage = true;
        private bool isSchedulerBackButtonVisible;
        /// <summary>
        /// Starts at today's date with a random evening or early-morning hour from GenRandomDate,
        /// which is static so it can be used in a field initializer.
        /// </summary>
        private DateTime customTime = GenRandomDate();
        /// <summary>
        /// Cleared while UpdateIsDailySchedule runs so that its assignment to IsDailySchedule does
        /// not push the same value back onto all seven day flags through SetWeekDaysValue.
        /// </summary>
        private bool shouldUpdateWeekdays = true;
        private ObservableCollection<string> backupSetItems;
        private string selectedBackupSet;
        private string selectAllDayText;
        private bool isEmailNotifyChecked = false;
        private bool isDailySchedule = false;
        private bool isMondayChecked = false;
        private bool isTuesdayChecked = false;
        private bool isWednesdayChecked = false;
        private bool isThursdayChecked = false;
        private bool isDisabledVisible = false;
        private bool isFridayChecked = false;
        private bool isSaturdayChecked = false;
        private bool isSundayChecked = false;
        private bool isNotifyErrorsAlwaysChecked = false;
        private bool isNotifyErrorsOnFailureChecked = false;
        private bool isCutOffTimeChecked = false;
        private bool isNotifyOnDesktopLocked;
        private bool isStartBackupOnCompLocked;
        private bool isCutOffTimeLocked = false;
        private bool isDaysLocked = false;
        private bool isTimeLocked = false;
        private bool isEmailNotifyLocked = false;
        private bool isDeleteLocked = false;
        private bool isImmediateBackupChecked = false;
        private string backupSetType;
        private bool isHourlyScheduleChecked = false;
        private bool isNotifyOnDesktopChecked = false;
        private bool isStartBackupOnCompOnChecked = false;
        public bool m_fetchingData = false;
        private bool isBackButtonVisible = false;
        private DateTime cutoffTimerText;
        /// <summary>
        /// Holds SchedulerRecords, keyed by backup set name and filled only with the current user's
        /// lines, and CurrentRecord, taken from the cur_rec attribute of the file header.
        /// </summary>
        private SchedulerJsonModel schedulerModel;
        private string scheduledBackupSet;
        private ObservableCollection<SchedulerDataModel> schedulerAllItems;
        private ObservableCollection<EmailData> availableEmailData;
        private SchedulerDataModel selectedSchedulerItem;
        private bool isAllScheduledJobsVisible;
        private bool isValidSchedule;
        /// <summary>
        /// Backing field of SchData. Instance_UpdateSchedulerForFirstLogin also reads the raw
        /// schedule file into it, so it holds file text until UpdateSchDataString or another
        /// SchData assignment replaces it with display text.
        /// </summary>
        private string schdata = string.Empty;
        private string emailId = string.Empty;
        /// <summary>
        /// True only inside UpdateDailySchedule; while set, UpdateIsDailySchedule forces
        /// IsDailySchedule to false as the day flags are cleared, instead of deriving it from the
        /// days.
        /// </summary>
        private bool shouldUpdateCustomSchedule = false;

        #endregion

        #region Constructor
        public SchedulerViewModel()
        {
            // Assigned first because SelectedBackupSet, LoadAllScheduledItems and the save path
            // all read SchedulerModel.SchedulerRecords; the SchedulerModel setter ignores null, so
            // it stays non-null from here on.
            SchedulerModel = new SchedulerJsonModel();
            uiContext = SynchronizationContext.Current;
            SchedulerAllItems = new ObservableCollection<SchedulerDataModel>();
            // In InitializeSchedulerTabSettings, status true fills the backup set dropdown, while
            // status false runs the unsaved-changes check.
            ViewModelServices.ViewModelService.Instance.SchedulerVisibleStatusReceived += InitializeSchedulerTabSettings;
            BackupSetItems = new ObservableCollection<string>();
            SelectAllDayText = LocalizationUtility.GetLocalizationString("DAILY");


            // commands
            SaveChangesCommand = new RelayCommand(
                 (o) => { SaveChangesCommandExecute(); },
                 (o) => { return true; }
             );

            CutOffTimeCommand = new RelayCommand(
                 (o) => { chkCutoffTime_Click(); },
                 (o) => { return true; }
             );

            GoToPreviousTabCommand = new RelayCommand(
                 (o) => { GoToPreviousTabCommandExecute(); },
                 (o) => { return true; }
             );

            RefreshCommand = new RelayCommand(
                 (o) => { RefreshCommandExecute(); },
                 (o) => { return true; }
             );

            CheckModifyParameterCommand = new RelayCommand(
                 (o) => { CheckModifyingParameters(); },
                 (o) => { return true; }
             );

            DeleteCommand = new RelayCommand(
                 (o) => { DeleteCommandExecute(); },
                 (o) => { return true; }
             );

            ViewManageScheduledJobsCommand = new RelayCommand(
                 (o) => { ViewManageScheduledJobsCommandExecute(); },
                 (o) => { return true; }
             );


            SchedulerBackButtonCommand = new RelayCommand(
                 (o) => { SchedulerBackButtonCommandExecute(); },
                 (o) => { return true; }
             );

            // Passes false, so this command re-enables all schedulers without the confirmation
            // that a save asks for.
            EnableScheduleCommand = new RelayCommand(
                 (o) => { EnableScheduleCommandExecute(false); },
                 (o) => { return true; }
             );

            CloseCommand = new RelayCommand(
                (o) => { CloseCommandExecute(); },
                (o) => { return true; });

            // Built without a can-execute delegate, unlike the other commands here, and hands its
            // command parameter to the handler.
            onHelpSchedulerCommand = new RelayCommand(
                (o) => { onHelpSchedulerCommandExecute(o); });

            // set default cutoff time as 5 am
            CutoffTimerText = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 5, 0, 0);
            // These service events trigger first-login defaults, reloads from the file, lock
            // refreshes and back-button visibility; each handler catches and logs its own
            // exceptions except the back-button one, which only sets a property.
            ViewModelServices.ViewModelService.Instance.UpdateSchedulerForFirstLogin += Instance_UpdateSchedulerForFirstLogin;
            ViewModelServices.ViewModelService.Instance.RefreshScheduler += Instance_RefreshScheduler; ;
            ViewModelServices.ViewModelService.Instance.UpdateLockScheduler += Instance_UpdateLockScheduler;
            ViewModelServices.ViewModelService.Instance.UpdateSchedulerBackButtonVisibility += Instance_UpdateBackButtonVisibility;
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;

            // Loaded once; successful saves add to this collection and write it back, so new
            // addresses appear without rereading the file.
            AvailableEmailData = LoadEmailData();
        }
        #endregion
        /// <summary>
        /// Returns a collection that is empty when the file is missing or cannot be read. Blank
        /// lines are dropped by RemoveEmptyEntries, and each remaining line becomes one EmailData
        /// inserted in sorted position. An exception is logged and whatever was added before it is
        /// returned.
        /// </summary>
        private ObservableCollection<EmailData> LoadEmailData()
        {
            ObservableCollection<EmailData> emailData = new ObservableCollection<EmailData>();

            try
            {
                string strFullPath = AppPath + IBCOMMON + "\\" + EMAIL_SUGGESTION_FILE;
                if (File.Exists(strFullPath))
                {
                    string[] suggestions;
                    // A false result from the read helper is treated as failure and ends with the
                    // empty collection, without looking at any lines.
                    if (!ObjUtil.ReadFileAllLines(strFullPath, out suggestions, StringSplitOptions.RemoveEmptyEntries))
                    {
                        ObjUtil.Write_UITrace("LoadEmailData:Error reading file");
                        return emailData;
                    }

                    if (suggestions != null)
                    {
                        foreach (string suggestion in suggestions)
                        {
                            emailData.AddSorted(new EmailData(suggestion));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                {
                    ObjUtil.Write_UITrace(ex.Message ?? "");
                }
            }

            return emailData;
        }

        /// <summary>
        /// Handles commands from the TCP wrapper; both commands are ignored until login has
        /// succeeded. SERVICENOTIFICATION marks the scheduler as launched from the tray, selects
        /// the scheduler tab, opens the all-jobs list and maximizes the window; OPEN_SCHEDULER asks
        /// the service to show the scheduler for the name in the command contents. Other messages
        /// and commands are ignored, and any exception is logged to both the TCP log and the UI
        /// trace.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is TCPCommand)
                {
                    TCPCommand data = message as TCPCommand;
                    if (data.Command == Commands.SERVICENOTIFICATION)
                    {
                        ShellViewModel shellViewModel = ShellViewModel.Instance();
                        if (shellViewModel.IsLoginSuccessful)
                        {
                            // Set before the tab is selected and the list requested, because
                            // RequestFromTrayToLaunchAllScheduledJobs checks this flag.
                            ViewModelServices.ViewModelService.Instance.IsSchedulerLaunchedFromTray = true;
                            shellViewModel.IsSchedulerTabSelected = true;
                            RequestFromTrayToLaunchAllScheduledJobs();
                            shellViewModel.InvokeWindowMaximizeStateEvent();
                        }
                    }
                    else if (data.Command == Commands.OPEN_SCHEDULER)
                    {
                        ShellViewModel shellViewModel = ShellViewModel.Instance();
                        if (shellViewModel.IsLoginSuccessful)
                        {
                            ViewModelServices.ViewModelService.Instance.SetSchedulerVisibility(true, data.Contents);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("Manage all scheduled jobs message received exception :" + ex.ToString() + Environment.NewLine);
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.Instance_MessageReceived: " + ex.Message);
            }
        }
        /// <summary>
        /// Opens the all-jobs list only when the launch came from the tray and no set name is
        /// waiting from the activity logs; such a pending name takes priority and is consumed by
        /// InitializeSchedulerTabSettings instead.
        /// </summary>
        private void RequestFromTrayToLaunchAllScheduledJobs()
        {
            try
            {
                if (ViewModelServices.ViewModelService.Instance.IsSchedulerLaunchedFromTray && string.IsNullOrEmpty(ViewModelServices.ViewModelService.Instance.ActivityLogsSelectedBackupsetName))
                {
                    // Invoked synchronously on the application dispatcher so that the setter,
                    // which rebuilds bound collections and can show a popup, runs on the UI thread
                    // whatever thread called this.
                    Application.Current.Dispatcher.Invoke(() => { IsAllScheduledJobsVisible = true; });
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.RequestFromTrayToLaunchAllScheduledJobs: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Reloads the file and the jobs list; an empty selection is passed as "", which lets
        /// RefreshCommandExecute select the first stored record, while a non-empty one has its
        /// preferences reapplied. isCompleteRefresh false reloads data without touching the
        /// selection.
        /// </summary>
        private void Instance_RefreshScheduler(bool isCompleteRefresh)
        {
            try
            {
                if (string.IsNullOrEmpty(SelectedBackupSet))
                {
                    RefreshCommandExecute("", isCompleteRefresh);
                }
                else
                {
                    RefreshCommandExecute(SelectedBackupSet, isCompleteRefresh);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.Instance_RefreshScheduler: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs when the user starts editing. The set name comes from SelectedBackupSet, or from
        /// the selected list row when it is empty. While a scheduled backup is in progress and
        /// either it is this set or this set's row carries a status (LoadAllScheduledItems puts the
        /// in-progress text there), the edit is refused with a popup and the stored preferences are
        /// reapplied, discarding the change.
        /// </summary>
        private void CheckModifyingParameters()
        {
            try
            {
                string backupsetname = string.Empty;
                if (String.IsNullOrEmpty(this.SelectedBackupSet))
                {
                    backupsetname = this.SelectedSchedulerItem.BackupSetName;
                }
                else
                {
                    backupsetname = this.SelectedBackupSet;
                }
                if (ViewModelServices.ViewModelService.Instance.IsSchedulerBackupInProgress && (ViewModelServices.ViewModelService.Instance.OnGoingBackupsetName == backupsetname || !string.IsNullOrEmpty(SchedulerAllItems?.Where(a => a.BackupSetName.Equals(backupsetname)).FirstOrDefault().Status)))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SCH_MODIFY_FAILED"), PopupType.ERROR, WindowType.NORMAL);
                    SetPreferencesForSelectedBackupset(backupsetname);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.ChangeScheduleCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Derives the six lock flags from the remote-manage lock string for the user, reading the
        /// user name from the shared ini when none is given. Strings shorter than 22 characters
        /// leave the flags as they were. Only File sets, and sets of the other type tested whose
        /// name does not contain "express", can be locked; for every other set all flags become
        /// false.
        /// </summary>
        private void UpdateLockSchedularData(string userName)
        {
            try
            {
                if (String.IsNullOrEmpty(userName))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON +
                                  "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", out userName);
                }
                string schSettings = ObjUtil.GetRemoteManageLockSettings(userName);
                bool isBackupSetType = false;
                if (!String.IsNullOrEmpty(schSettings) && schSettings.Length >= 22)
                {
                    // Six flags are read from consecutive characters, starting at 10 or, for the
                    // second type tested below, at 16; the pre-increments step through them. From
                    // 10 the reads cover indexes 10 to 15, from 16 they cover 16 to 21, which is
                    // why the string must be at least 22 long.
                    int schDetailsIndex = 10;

                    if (string.IsNullOrEmpty(this.SelectedBackupSet))
                    {
                        // Assigning the default name runs the SelectedBackupSet setter, which
                        // calls this method again; the nested call finds a selection and computes
                        // the flags, and this call then computes them once more.
                        this.SelectedBackupSet = ViewModelUtility.DefaultBackupSetName;
                    }

                    if (!string.IsNullOrEmpty(this.SelectedBackupSet))
                    {
                        var backupSetType = ObjUtil.GetBackupsetType(this.SelectedBackupSet, userName);
                        // The lower-cased name is tested for "express", so a set of that type
                        // whose name contains it in any case stays unlocked.
                        if ((backupSetType == GarviNix.Utility.BackupSetType.File) || ((backupSetType == GarviNix.Utility.BackupSetType.MySQL) && (!this.SelectedBackupSet.ToLower().Contains("express"))))
                        {
                            isBackupSetType = true;
                        }
                        if (backupSetType == GarviNix.Utility.BackupSetType.MySQL)
                        {
                            schDetailsIndex = 16;
                        }
                    }

                    // A character counts as locked only when it is '1'; any other character, and
                    // every set that is not lockable, gives false.
                    IsTimeLocked = (isBackupSetType && schSettings[schDetailsIndex] == '1') ? true : false;
                    IsDaysLocked = (isBackupSetType && schSettings[++schDetailsIndex] == '1') ? true : false;
                    IsCutOffTimeLocked = (isBackupSetType && schSettings[++schDetailsIndex] == '1') ? true : false;
                    IsEmailNotifyLocked = (isBackupSetType && schSettings[++schDetailsIndex] == '1') ? true : false;
                    IsNotifyOnDesktopLocked = (isBackupSetType && schSettings[++schDetailsIndex] == '1') ? true : false;
                    IsStartBackupOnCompLocked = (isBackupSetType && schSettings[++schDetailsIndex] == '1') ? true : false;
                    // Delete is locked when the set is lockable and any of the five setting locks
                    // in IsAnySchedulerSettingLocked is on; it has to follow the assignments above
                    // because it reads them.
                    IsDeleteLocked = isBackupSetType && IsAnySchedulerSettingLocked() ? true : false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.UpdateLockSchedularData: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The start-backup lock is not part of this test, so that flag alone does not lock
        /// deletion.
        /// </summary>
        private bool IsAnySchedulerSettingLocked()
        {
            return IsTimeLocked || IsDaysLocked || IsCutOffTimeLocked || IsEmailNotifyLocked || IsNotifyOnDesktopLocked;
        }

        private void Instance_UpdateLockScheduler(string userName)
        {
            try
            {
                UpdateLockSchedularData(userName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.Instance_RefreshScheduler: " + ex.Message.ToString());
            }
        }

        private void Instance_UpdateBackButtonVisibility(bool val)
        {
            IsSchedulerBackButtonVisible = val;
        }

        #region Updating of SchedulerInfo file

        /// <summary>
        /// Handler for the service's first-login event. A missing or empty schedule file, or a file
        /// with no record whose ProfileUser matches the current profile name ignoring case, gets
        /// the default schedule written and the selected set published as CurrentBackupSet. The
        /// profile names are written afterwards unless an exception was thrown first.
        /// </summary>
        private void Instance_UpdateSchedulerForFirstLogin()
        {
            try
            {
                //intialize the schUtil
                schPresenter = new SchUtil(CurrentUserData.AppPath);
                //try to read the scheduler file.
                ObjUtil.Read_File($"{CurrentUserData.AppPath}\\{IBCOMMON}\\", ClientConstants.SCHDATAFILE, out schdata);

                // The file text is read into the schdata field that backs SchData; an empty read
                // is treated the same as a missing file.
                if (string.IsNullOrEmpty(schdata)) // if not exist, then update the default data
                {
                    UpdateDefaultData();
                    ViewModelServices.ViewModelService.Instance.CurrentBackupSet = SelectedBackupSet;
                }
                else    //if the file exist, check whether any entry available. if entry available load the data for the current user.
                {
                    LoadScheduleJsonData();

                    //check if the user has entered schedules
                    bool userSchExist = SchedulerModel.SchedulerRecords.Any(r => string.Equals(r.Value.ProfileUser, CurrentUserData.ProfileName, StringComparison.OrdinalIgnoreCase));
                    // Records were loaded only for the current user name, but this check also
                    // needs one belonging to the current profile; without it, defaults are created
                    // for this profile.
                    if (!(SchedulerModel.SchedulerRecords.Count > 0 && userSchExist)) // if there is no entry, set the default settings for the current user and save the changes.
                    {
                        UpdateDefaultData();
                        ViewModelServices.ViewModelService.Instance.CurrentBackupSet = SelectedBackupSet;
                    }
                }
                ObjUtil.WriteProfileNames();

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.Instance_UpdateSchedulerForFirstLogin: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Writes the default schedule only when the FirstLogin value can be read from the user's
        /// server ini, the account is not mobile-only, and that value is "0" or empty. The default
        /// set is selected, which loads its current state, the recommended time comes from
        /// schPresenter, and email notice is switched on when the stored EmailUserName contains
        /// '@'. All seven days, daily and desktop notification are turned on, and the record is
        /// added as a NewFile operation, which clears CurrentRecord and rewrites the file.
        /// </summary>
        private void UpdateDefaultData()
        {
            string firstLogin = "";
            string backupsetName = "";
            try
            {
                if (ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}\\{IBCOMMON}\\{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "FirstLogin", out firstLogin) &&
                    !ObjUtil.CheckforMobileOnlyAcc(CurrentUserData.Username))
                {
                    if (firstLogin == "0" || firstLogin == "")
                    {
                        //updating default values for scheduler tab

                        //using the default backupset
                        this.SelectedBackupSet = ViewModelUtility.DefaultBackupSetName;

                        // schPresenter must already exist; Instance_UpdateSchedulerForFirstLogin
                        // creates it before calling this method.
                        this.CustomTime = schPresenter.RecommendedTimeDefault();

                        // updating email address in scheduler from username
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}\\{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", out backupsetName);
                        // The variable reused here holds the stored EmailUserName, not a set name;
                        // a value without '@' leaves email notice off.
                        if (backupsetName != "" && backupsetName.Contains("@"))
                        {
                            IsEmailNotifyChecked = true;
                            EmailId = backupsetName;
                        }

                        // making all the days active
                        IsMondayChecked = IsTuesdayChecked = IsWednesdayChecked = IsThursdayChecked = IsFridayChecked = IsSaturdayChecked = IsSundayChecked = true;
                        // When the day setters above change a flag, UpdateIsDailySchedule already
                        // turns IsDailySchedule on, and this assignment then changes nothing.
                        IsDailySchedule = true;
                        IsNotifyOnDesktopChecked = true;
                        WriteOrUpdateSchedulerDataToJsonFile(JsonOperationType.NewFile);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.UpdateDefaultData : {ex.Message.ToString()}");
            }
        }
        /// <summary>
        /// Refuses to run while the service is stopped. The set name falls back to the selected row
        /// when SelectedBackupSet is empty. When the selected row shows the in-progress status, the
        /// record is not removed from the file: after confirmation the running job is ended through
        /// EditScheduledJob and a RemoteManageSchCommand with empty schedule data is sent.
        /// Otherwise, after confirmation, the set is deleted from the model and the file, and the
        /// same empty command is sent.
        /// </summary>
        private void DeleteCommandExecute()
        {
            try
            {
                if(Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OPERATION_FAILED_SS"), PopupType.ERROR, WindowType.NORMAL);
                    return;
                }
                string backupsetnamevalue = string.Empty;
                if (String.IsNullOrEmpty(this.SelectedBackupSet))
                {
                    backupsetnamevalue = this.SelectedSchedulerItem.BackupSetName;
                }
                else
                {
                    backupsetnamevalue = this.SelectedBackupSet;
                }
                // With deletion locked, the error popup is shown and the method stops when Show
                // returns true.
                if (this.IsDeleteLocked == true && BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_DELETE_LOCK_RECORD")), PopupType.ERROR, WindowType.NORMAL))
                {
                    return;
                }  

                // LoadAllScheduledItems sets a running job's Status to the localized MSG_INPRGS text.
                if (this.SelectedSchedulerItem.Status == LocalizationUtility.GetLocalizationString("MSG_INPRGS"))
                {

                    // Declining leaves the running job and its record as they are.
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SCH_IN_PROG_NO_SCH_JOB")) + " ", PopupType.QUESTION, WindowType.NORMAL))
                    {
                        this.isClickedSaveChanges = false;
                        // EditScheduledJob receives the name resolved above, which falls back to
                        // the selected row when nothing is selected in the dropdown.
                        EditScheduledJob(backupsetnamevalue);
                        TCPClientOperations.Instance.SendMessage(new RemoteManageSchCommand(CurrentUserData.Username, this.SelectedSchedulerItem.BackupSetName, "", CurrentUserData.ProfileName, string.Empty, ""));
                    }
                    else
                    {
                        return;
                    }   
                    
                    
                }
                else if (BriveDorMessageBoxForm.ShowYesNoDialog(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_DELETE_RECORD_CONFIRM")) + " " + this.SelectedBackupSet + "?", PopupType.QUESTION, WindowType.NORMAL))
                {
                    this.isClickedSaveChanges = false; 
                    // Goes through WriteOrUpdateSchedulerDataToJsonFile, which sets
                    // isdeleteScheule so that DeleteSchedule removes SelectedBackupSet, and then
                    // rewrites the file.
                    WriteOrUpdateSchedulerDataToJsonFile(JsonOperationType.DeleteSchedule);

                    TCPClientOperations.Instance.SendMessage(new RemoteManageSchCommand(CurrentUserData.Username, backupsetnamevalue, "", CurrentUserData.ProfileName, string.Empty, ""));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.DeleteCommandExecute : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Ends a running schedule in three steps through a Util built for the app and exe paths:
        /// the termination file named by the scheduletermfile resource, then ChangeSchFileData with
        /// "0" and an empty value, then "&lt;set&gt;_Edited" set to "1" in the server profile of
        /// GlobalOp.sUsername. Errors go to the general trace rather than the UI trace.
        /// </summary>
        private void EditScheduledJob(string sCurrBksetName)
        {
            Util ObjLUtility = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
            try
            {
                string strEngMessage = "";
                strEngMessage = ResourceDictionary.Resources.GetResource("scheduletermfile");
                //Creating a termination file
                ObjLUtility.WriteintoUTF8file(GlobalOp.sLogPath, strEngMessage, "3", true);
                ObjLUtility.ChangeSchFileData("0", "");
                ObjLUtility.WriteUserServerProfile(sCurrBksetName + "_Edited", "1", GlobalOp.sUsername);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in SchedulerEdit" + ex.Message);
            }
        }

        /// <summary>
        /// Clears and reloads the current user's records from the file and rebuilds the jobs list.
        /// With isUpdateRequired false nothing else changes. Otherwise, with no backupSet given and
        /// records present, the first record's key is selected, and an empty selection becomes the
        /// default set. A given backupSet then has its preferences applied without becoming the
        /// selection, while with none given the first list row is selected, which sets
        /// SelectedBackupSet again through the row setter.
        /// </summary>
        private void RefreshCommandExecute(string backupSet = "", bool isUpdateRequired = true)
        {
            try
            {
                SchedulerModel.SchedulerRecords.Clear();
                LoadScheduleJsonData();

                LoadAllScheduledItems();
                if (isUpdateRequired)
                {
                    if (SchedulerModel.SchedulerRecords.Count > 0 && string.IsNullOrEmpty(backupSet))
                    {
                        SelectedBackupSet = SchedulerModel.SchedulerRecords.FirstOrDefault().Key;
                    }
                    else if (string.IsNullOrEmpty(SelectedBackupSet))
                    {
                        SelectedBackupSet = ViewModelUtility.DefaultBackupSetName;
                    }

                    if (!String.IsNullOrEmpty(backupSet))
                    {
                        SetPreferencesForSelectedBackupset(backupSet);
                    }
                    else if (SchedulerAllItems.Count > 0)
                    {
                        SelectedSchedulerItem = SchedulerAllItems.FirstOrDefault();
                    }

                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.RefreshCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Refuses to run while the service is stopped, then reloads. With records the list is
        /// shown; with none, ShowNoScheduleMessage is set so the setter's empty-list branch shows
        /// the no-jobs popup, and the controls return to defaults for the selected set.
        /// </summary>
        private void ViewManageScheduledJobsCommandExecute()
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OPERATION_FAILED_SS"), PopupType.ERROR, WindowType.NORMAL);
                    return;
                }
                RefreshCommandExecute();
                if (SchedulerModel.SchedulerRecords.Count > 0)
                {
                    IsAllScheduledJobsVisible = true;
                }
                else
                {
                    ShowNoScheduleMessage = true;
                    IsAllScheduledJobsVisible = false;
                    SetControlsToDefaults(SelectedBackupSet);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.ViewManageScheduledJobsCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hands the back action to the server backup view model and marks the scheduler tab as no
        /// longer selected in the shared service.
        /// </summary>
        private void SchedulerBackButtonCommandExecute()
        {
            ServerBackup.ServerBackupViewModel.Instance.SchedulerBackButtonClick();
            ViewModelServices.ViewModelService.Instance.IsSchedulerTabSelected = false;
        }

        /// <summary>
        /// Acts only when DisableAllSchdulers in the shared ini is "1". From a save the user is
        /// asked first, and declining leaves all schedulers disabled while the caller's save goes
        /// on; from EnableScheduleCommand the flag is cleared without asking. Re-enabling writes
        /// "0", sends IS_SCHEDULER_RUNNING with "0" as a message that is not profile specific, and
        /// refreshes the schedule text.
        /// </summary>
        private void EnableScheduleCommandExecute(bool isFromSaveChanges = true)
        {
            try
            {
                string enable = "";
                ObjUtil.ReadUserProfile($"{GlobalOp.sAppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", out enable);
                if (enable != "" && enable == "1")
                {
                    if (isFromSaveChanges)
                    {
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_POPUP_ENABLEALLSCHEDULED_JOBS"), PopupType.QUESTION, WindowType.NORMAL))
                        {
                            ObjUtil.WriteUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.IS_SCHEDULER_RUNNING, "0") { IsProfileSpecific = false });
                            UpdateSchDataString();
                        }
                    }
                    else
                    {
                        ObjUtil.WriteUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.IS_SCHEDULER_RUNNING, "0") { IsProfileSpecific = false });
                        UpdateSchDataString();
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.EnableScheduleCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// ShowNoScheduleMessage is dropped while hiding so that an empty list does not raise the
        /// no-jobs popup from the setter, then restored so later explicit requests still show it.
        /// </summary>
        private void CloseCommandExecute()
        {
            try
            {
                ShowNoScheduleMessage = false;
                IsAllScheduledJobsVisible = false;
                ShowNoScheduleMessage = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.CloseCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns to the previous tab, passing ScheduledBackupSet, which GetItems set to the
        /// selection made when the dropdown was filled.
        /// </summary>
        private void GoToPreviousTabCommandExecute()
        {
            try
            {
                ViewModelServices.ViewModelService.Instance.GoToPreviousTab(ScheduledBackupSet);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.GoToPreviousTabCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Opens the help link only when both the HelpSchLink resource and the base help URL are
        /// non-empty; the link is their plain concatenation.
        /// </summary>
        protected void onHelpSchedulerCommandExecute(object o)
        {
            try
            {
                if (!String.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpSchLink")) &&
                    !String.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpSchLink"));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.onHelpSchedulerCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs the save in a fixed order: a mobile-only account gets an information popup (setting
        /// IsUpgradeRequired when Show returns true) and nothing is saved; a stopped service gets
        /// an error; then disabled schedulers may be re-enabled. When email notice is on, an empty
        /// or invalid address stops the save and sets the service flags that keep the tab open and
        /// focus the email box. After SaveChanges succeeds, the saved message is raised,
        /// IsSchedulerChanged is set and the address list file is rewritten; a failed save shows a
        /// fixed error text.
        /// </summary>
        private void SaveChangesCommandExecute(bool shouldShowSavedMessage=true)
        {
            try
            {
                if (ObjUtil.CheckforMobileOnlyAcc(CurrentUserData.Username))
                {
                    if (BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY"), PopupType.INFO, WindowType.NORMAL))
                    {
                        ViewModelServices.ViewModelService.Instance.IsUpgradeRequired = true;
                    }
                    return;
                }
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SAVE_FAILED_SS"), PopupType.ERROR, WindowType.NORMAL);
                    return;
                }
                EnableScheduleCommandExecute();
                isClickedSaveChanges = false;
                isdeleteScheule = false;
                JsonOperationType operationType = JsonOperationType.NewFile;
                // A fresh SchUtil does the validation here, so this check does not depend on the
                // first-login presenter.
                if (IsEmailNotifyChecked)
                {
                    SchUtil schPresenter = new SchUtil(CurrentUserData.AppPath);
                    if (String.IsNullOrEmpty(EmailId) || !schPresenter.ValidateMailid(EmailId))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_INVALID_EMAIL_ADDRESS"), PopupType.ERROR, WindowType.NORMAL);
                        ViewModelServices.ViewModelService.Instance.IsStaySchedulerTabSelected = true;
                        ViewModelServices.ViewModelService.Instance.IsInvalidEmailEntered = true;
                        ViewModelServices.ViewModelService.Instance.BringShedulerEmailFocus = true;
                        return;
                    }
                }
                

                // The operation passed in is only a starting value; SaveChanges replaces it from
                // the current records and flags.
                if (SaveChanges(operationType))
                {
                    isClickedSaveChanges = true;

                    if (isClickedSaveChanges || isShowSavePopupRequired )
                    {
                        ViewModelServices.ViewModelService.Instance.RaiseSavedMessage();
                        isShowSavePopupRequired = false;
                    }
                    ViewModelServices.ViewModelService.Instance.IsSchedulerChanged = true;
                    // add EmailId to the EmailSuggestions.txt
                    string folderPath = AppPath + IBCOMMON + "\\";
                    string strFullFilePath = folderPath + EMAIL_SUGGESTION_FILE;
                    // Matching is exact and case-sensitive, so an address that differs only in
                    // case is added as another entry. New addresses go to the end rather than into
                    // sorted position; with "a@x" listed and "b@y" entered, the file is deleted
                    // and written again in Unicode as "a@x", a newline, "b@y".
                    if (!AvailableEmailData.Any(x => x.EmailText == EmailId))
                    {
                        AvailableEmailData.Add(new EmailData(EmailId));
                    }
                    string emailToSave = string.Join("\n", AvailableEmailData.Select(x => x.EmailText));

                    if (File.Exists(strFullFilePath))
                    {
                        Util.DeleteFileEx(strFullFilePath);
                    }
                    ObjUtil.WriteFile(folderPath, EMAIL_SUGGESTION_FILE, emailToSave, Encoding.Unicode, false);
                }
                else
                {
                    BriveDorMessageBoxForm.Show("Error Occurred while Scheduling Job", PopupType.ERROR, WindowType.NORMAL);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.SaveChangesCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Chooses the operation from the stored records and the current flags, applies it through
        /// WriteOrUpdateSchedulerDataToJsonFile, refreshes the text and the list, and sends the
        /// schedule to the service as XML built from a Scheduledval. Returns true unless an
        /// exception is thrown along the way; the incoming operation is overwritten whenever
        /// SchedulerModel is set.
        /// </summary>
        private bool SaveChanges(JsonOperationType OperationType)
        {
            try
            {
                if (SchedulerModel != null)
                {
                    // No records at all gives NewFile; records without the selected set give
                    // NewSchedule; the selected set with nothing checked (IsEqualToDefault) gives
                    // DeleteSchedule; the selected set with any day, immediate, hourly or cutoff
                    // flag gives Update. For example, unticking every day of a stored set and
                    // saving deletes its schedule.
                    if (SchedulerModel.SchedulerRecords.Count > 0)
                    {
                        if (SchedulerModel.SchedulerRecords.ContainsKey(SelectedBackupSet))
                        {
                            prevRecord = SchedulerModel.SchedulerRecords[SelectedBackupSet];
                            if (IsEqualToDefault())
                            {
                                OperationType = JsonOperationType.DeleteSchedule;
                                if (!IsAllScheduledJobsVisible)
                                    isShowSavePopupRequired = true;
                            }
                            else
                            {
                                OperationType = JsonOperationType.Update;
                            }
                        }
                        else
                        {
                            OperationType = JsonOperationType.NewSchedule;
                        }
                    }
                    else
                    {
                        OperationType = JsonOperationType.NewFile;
                    }
                }

                //Save it to the File
                WriteOrUpdateSchedulerDataToJsonFile(OperationType);

                // For a delete the structure stays unfilled, so the XML sent at the end is built
                // from an empty schedule for the set.
                GarviNix.Utility.GlobalType.Scheduledval schstruct = new GarviNix.Utility.GlobalType.Scheduledval();

                
                // For every other operation the selected set must now be in the records; if
                // building the record failed, the indexer throws and the save reports false.
                if (OperationType != JsonOperationType.DeleteSchedule)
                {
                    FillStruct(ref schstruct, SchedulerModel.SchedulerRecords[SelectedBackupSet]);
                    currentRecord = SchedulerModel.SchedulerRecords[SelectedBackupSet];
                    if ((prevRecord == null) && (currentRecord != null))
                    {
                        isClickedSaveChanges = true;
                    }
                    else if (!prevRecord.Equals(currentRecord))
                    {
                        isClickedSaveChanges = true;
                    }
                }
                UpdateSchDataString();

                LoadAllScheduledItems();

                string strxmldata1 = string.Empty;
                string strxmldata = string.Empty;
                // strxmldata1 goes out empty; only the XML built from schstruct is sent, along
                // with the user, set and profile names.
                Util.BuildRemoteManageXMLOutput(schstruct, ref strxmldata);
                TCPClientOperations.Instance.SendMessage(new RemoteManageSchCommand(CurrentUserData.Username, SelectedBackupSet, strxmldata1, CurrentUserData.ProfileName, strxmldata, ""));
                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.SaveChanges: {ex.Message.ToString()}");
            }
            return false;
        }

        /// <summary>
        /// Copies a stored record into the Scheduledval used for the remote-manage XML; the two
        /// times are doubles in the record and become strings here through Convert.ToString. A
        /// failure is logged and leaves only the fields assigned so far.
        /// </summary>
        private void FillStruct(ref GarviNix.Utility.GlobalType.Scheduledval schstruct, SchedulerRecord record)
        {
            try
            {
                schstruct.Actualtransfer = Convert.ToString(record.ScheduleTime);
                schstruct.BackupsetName = record.BackupSetName;
                schstruct.Mirroring = record.MirrorOption;
                schstruct.mailnoti = record.MailNotification;
                schstruct.Mailto = record.EmailIds;
                schstruct.CuttOffTime = record.CutoffTime;
                schstruct.Nexttransfer = Convert.ToString(record.NextTransferTime);
                schstruct.Drive = record.DriveName;
                schstruct.ProfileUser = record.ProfileUser;
                schstruct.recordno = record.RecordNo;
                schstruct.Frequency = record.ScheduleFrequency;
                schstruct.destination = record.DestinationPath;
                schstruct.EncOption = record.EncryptOption;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.FillStruct: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the summary text for the selection. Precedence is immediate, then hourly, then
        /// all seven days, then some days, then no event; after that, a DisableAllSchdulers value
        /// of "1" replaces the text with the enable-all label and shows the disabled marker.
        /// </summary>
        private void UpdateSchDataString()
        {
            try
            {
                IsDisabledVisible = false;
                if (IsImmediateBackupChecked)
                {
                    SchData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_IMMED");
                }
                else if (IsHourlyScheduleChecked)
                {
                    SchData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_HOURLY");
                }
                else if (IsSundayChecked && IsMondayChecked && IsTuesdayChecked && IsWednesdayChecked && IsThursdayChecked && IsFridayChecked && IsSaturdayChecked)
                {
                    // The converted CustomTime is split on spaces; part 1 follows the "at" label
                    // and, when there are more than two parts, part 2 follows after two spaces, so
                    // the parts "d", "10:30", "PM" end the text with "10:30  PM" and a two-part
                    // result ends with the time alone.
                    var dt = ViewModelServices.ViewModelService.Instance.ConvertAndGetDateTime(CustomTime.ToFormattedString(), "g").Split(' ');

                    if (dt.Length > 2)
                        SchData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_DAILY") + LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_AT") + dt[1] + "  " + dt[2];
                    else
                        SchData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_DAILY") + LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_AT") + dt[1];
                }
                else if (IsSundayChecked || IsMondayChecked || IsTuesdayChecked || IsWednesdayChecked || IsThursdayChecked || IsFridayChecked || IsSaturdayChecked)
                {
                    var dt = ViewModelServices.ViewModelService.Instance.ConvertAndGetDateTime(CustomTime.ToFormattedString(), "g").Split(' ');

                    SchData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_ON");
                    if (IsMondayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_MON") + ", ";
                    if (IsTuesdayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_TUE") + ", ";
                    if (IsWednesdayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_WED") + ", ";
                    if (IsThursdayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_THU") + ", ";
                    if (IsFridayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_FRI") + ", ";
                    if (IsSaturdayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_SAT") + ", ";
                    if (IsSundayChecked)
                        SchData += LocalizationUtility.GetLocalizationString("CHK_SUN") + ", ";

                    if (SchData != "")
                    {
                        // Each day appended ", "; the last two characters are removed before the
                        // time is added. Days are listed Monday first, so Monday and Friday give
                        // the "on" label, the Monday and Friday labels joined by a comma, then the
                        // time.
                        SchData = SchData.Remove(SchData.Length - 2, 2);
                        if (dt.Length > 2)
                            SchData += " " + LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_AT") + dt[1] + "  " + dt[2];
                        else
                            SchData += " " + LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_AT") + dt[1];
                    }
                }
                else
                {
                    SchData = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SCH_BKP_STAT_NO_EVENT");
                }
                string enable = "";

                // Read after the text is built, so a disabled state replaces any schedule
                // description.
                ObjUtil.ReadUserProfile($"{GlobalOp.sAppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", out enable);
                if (enable != "" && enable == "1")
                {
                    IsDisabledVisible = true;
                    SchData = LocalizationUtility.GetLocalizationString("LBL_MENU_ENABLE_ALL_THE_SCHEDULED_JOBS");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.UpdateSchDataString: {ex.Message.ToString()}");
            }
        }
        
        /// <summary>
        /// Applies one operation to the in-memory records and then rewrites the schedule file from
        /// them in every case, including DeleteFile, which changes nothing in memory.
        /// </summary>
        private void WriteOrUpdateSchedulerDataToJsonFile(JsonOperationType OperationType)
        {
            try
            {
                switch (OperationType)
                {
                    case JsonOperationType.NewFile:
                        CreateOrUpdateSchedule(OperationType);
                        break;
                    case JsonOperationType.NewSchedule:
                        CreateOrUpdateSchedule(OperationType);
                        break;
                    case JsonOperationType.Update:
                        CreateOrUpdateSchedule(OperationType);
                        break;
                    case JsonOperationType.DeleteSchedule:
                        isdeleteScheule = true;
                        DeleteSchedule();
                        break;
                    case JsonOperationType.DeleteFile:
                        break;
                }
                WriteToSchduleJSONFile();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.WriteOrUpdateSchedulerDataToJsonFile: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Picks the name to delete: SelectedBackupSet when reached from a delete operation,
        /// otherwise the selected row. Nothing happens while the jobs list is empty, even if the
        /// records hold the set.
        /// </summary>
        private void DeleteSchedule()
        {
            try
            {
                string backupSet = string.Empty;
                if (isdeleteScheule == true)
                {
                    backupSet = SelectedBackupSet;
                }
                else
                {
                    backupSet = SelectedSchedulerItem.BackupSetName;
                }
                if (SchedulerAllItems.Count > 0)
                {
                    DeleteSchedule(backupSet);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.DeleteSchedule: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Removes the set from the records and its row from the list; an unknown name changes
        /// nothing. If rows remain, the first becomes selected, which moves SelectedBackupSet and
        /// loads that set's preferences. If none remain, the list is hidden without the no-jobs
        /// popup and the controls return to defaults.
        /// </summary>
        private void DeleteSchedule(string backupSet)
        {
            try
            {
                if (SchedulerModel.SchedulerRecords.ContainsKey(backupSet))
                {
                    SchedulerModel.SchedulerRecords.Remove(backupSet);
                    SchedulerDataModel item = SchedulerAllItems.Where(a => a.BackupSetName.Equals(backupSet)).FirstOrDefault();
                    SchedulerAllItems.Remove(item);
                    if (SchedulerAllItems.Count > 0)
                    {
                        SelectedSchedulerItem = SchedulerAllItems.FirstOrDefault();
                    }
                    else
                    {
                        ShowNoScheduleMessage = false;
                        IsAllScheduledJobsVisible = false;
                        SetControlsToDefaults(SelectedBackupSet);
                        ShowNoScheduleMessage = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error while deleting the schedule in SchedulerViewModel.DeleteSchedule: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Rewrites the whole schedule data file. The header's status and cur_rec are read before
        /// the file is truncated, because truncating first would lose them. The header is written
        /// back first, followed by other users' record lines as read and one line per record.
        /// </summary>
        private void WriteToSchduleJSONFile()
        {
            string status = string.Empty;
            string cur_rec = string.Empty;
            try
            {
                SchedulerJsonModel schedulerModel = SchedulerModel;
                string appendXML = string.Empty;
                status = ObjUtil.CustomXMLReadTagValue($"{CurrentUserData.AppPath}\\{IBCOMMON}\\", ClientConstants.SCHDATAFILE, "status");
                cur_rec = ObjUtil.CustomXMLReadTagValue($"{CurrentUserData.AppPath}\\{IBCOMMON}\\", ClientConstants.SCHDATAFILE, "cur_rec");
                // The file is shared by all users; the lines of other users' records are read
                // here too and written back after the header.
                string strbackupdata = string.Empty;
                ObjUtil.Read_File($"{CurrentUserData.AppPath}\\{IBCOMMON}\\", ClientConstants.SCHDATAFILE, out strbackupdata);
                // make the file empty 
                SecureFile.WriteAllText($"{CurrentUserData.AppPath}\\IBCOMMON\\" + ClientConstants.SCHDATAFILE, "", Encoding.Unicode);
                // Defaults written into the rebuilt header: status "0" when it was missing or
                // empty, cur_rec left empty; for example status 1 and cur_rec 3 give the header
                // <item status="1" cur_rec="3"/>.
                if (string.IsNullOrEmpty(status))
                {
                    status = "0";
                }

                if (string.IsNullOrEmpty(cur_rec))
                {
                    cur_rec = "";
                }
                appendXML = "<item status=\"" + status + "\" cur_rec=\"" + cur_rec + "\"/>";
                WriteLineTOXml(appendXML);
                // Lines are split on '\n' and kept only when they parse to a set name and belong
                // to another user name; the old header and the current user's lines are dropped
                // here because the current user's records are written next from the model. The
                // trailing '\r' of a CRLF line is trimmed before the line is written back.
                foreach (string line in strbackupdata.Split('\n'))
                {
                    GarviNix.Utility.GlobalType.Scheduledval record = new GarviNix.Utility.GlobalType.Scheduledval();
                    Util.LoadSchedulerStructure(line, ref record);
                    if (!string.IsNullOrEmpty(record.BackupsetName) && record.username.Trim() != CurrentUserData.Username)
                    {
                        WriteLineTOXml(line.TrimEnd('\r'));
                    }
                }


                // Record numbers are reassigned from 1 in the order the records are enumerated,
                // and the counter moves before the frequency check, so a skipped record leaves a
                // gap: with three records whose second has no frequency, the lines written carry
                // recno 1 and 3.
                int recno = 0;
                if (schedulerModel.SchedulerRecords.Count > 0)
                {
                    foreach (BackupSetRecords record in schedulerModel.SchedulerRecords)
                    {
                        recno = recno + 1;
                        appendXML = string.Empty;
                        SchedulerRecord value = record.Value;

                        // Records with an empty frequency are not written, so saving the file
                        // drops them.
                        if (!string.IsNullOrEmpty(value.ScheduleFrequency))
                        {
                            // Stored times are numeric; each is turned into a DateTime string in
                            // the current culture and parsed back with the culture's short date
                            // plus long time pattern, so it can be written in the invariant
                            // "MM-dd-yyyy H:mm:ss" form that UpdateJsonFromXML parses. If the
                            // parse fails, the culture string is written unchanged.
                            string nextTransferTime = Util.LongtoDatetime(value.NextTransferTime.ToString()).ToString();
                            string scheduleTime = Util.LongtoDatetime(value.ScheduleTime.ToString()).ToString();

                            string nextTransferTime2 = string.Empty;
                            string scheduleTime2 = string.Empty;

                            string format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                            try
                            {
                                nextTransferTime2 = DateTime.ParseExact(nextTransferTime, format, CultureInfo.CurrentCulture).ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                nextTransferTime2 = nextTransferTime;
                            }

                            try
                            {
                                scheduleTime2 = DateTime.ParseExact(scheduleTime, format, CultureInfo.CurrentCulture).ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                scheduleTime2 = scheduleTime;
                            }

                            string cutoff_time = string.Empty;
                            // The cutoff keeps only its time of day, written in the current
                            // culture's long time format; when the conversion gives null the
                            // attribute is left empty.
                            DateTime? cutoffDateTime = Util.LongtoDatetime(value.CutoffTime.ToString());

                            if (cutoffDateTime != null)
                            {
                                cutoff_time = cutoffDateTime.Value.ToLongTimeString();
                            }

                            appendXML = "<item recno=\"" + recno.ToString() + "\" bksetname=\"" + value.BackupSetName + "\" nxttrftime=\"" + nextTransferTime2 + "\" schtime=\"" + scheduleTime2 + "\" dstpath=\"" + value.DestinationPath + "\" encopt=\"" + value.EncryptOption + "\" mirropt=\"" + value.MirrorOption + "\" mailnoti=\"" + value.MailNotification + "\" email=\"" + value.EmailIds + "\" uname=\"" + value.UserName + "\" freq=\"" + value.ScheduleFrequency + "\" cutoff=\"" + cutoff_time + "\" ProfileUser=\"" + value.ProfileUser + "\" Drive=\"" + value.DriveName
                            + "\"/>";
                            
                            // desktopnotify and MISSEDBACKUP are single ini values, not per set,
                            // so each record written stores the same current checkbox states
                            // again.
                            ObjUtil.WriteUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", IsNotifyOnDesktopChecked ? "1" : "0");
                            ObjUtil.WriteUserProfile($"{AppPath}\\{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", IsStartBackupOnCompOnChecked ? "1" : "0");
                            WriteLineTOXml(appendXML);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.WriteToSchduleJSONFile: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Appends one line to the schedule file in Unicode after tracing it;
        /// WriteToSchduleJSONFile empties the file first, so these appends build a fresh file.
        /// </summary>
        private void WriteLineTOXml(string strxml)
        {
            ObjUtil.Write_Scheduler_Trace("Writing schedule data: " + strxml);
            ObjUtil.File_WriteAppend($"{AppPath}\\{IBCOMMON}\\", ClientConstants.SCHDATAFILE, strxml, true, true, 0, Encoding.Unicode);
        }

        /// <summary>
        /// Builds a record from the current controls and stores it under the selected set. NewFile
        /// first clears CurrentRecord; Update changes the existing entry through
        /// UpdateExistingSchedulerRecord, while NewFile and NewSchedule create one with
        /// CreateNewSchedulerRecord and add it under its BackupSetName. A null record from a failed
        /// build leaves the records untouched.
        /// </summary>
        private void CreateOrUpdateSchedule(JsonOperationType OperationType)
        {
            try
            {
                SchedulerJsonModel schedulerModel = SchedulerModel;

                if (OperationType == JsonOperationType.NewFile)
                {
                    schedulerModel.CurrentRecord = "";
                }
                SchedulerRecord record = null;
                if (OperationType == JsonOperationType.Update)
                {
                    record = UpdateExistingSchedulerRecord();
                }
                else
                {
                    record = CreateNewSchedulerRecord();
                }

                if (schedulerModel.SchedulerRecords != null)
                {
                    if (record != null)
                    {
                        if (OperationType == JsonOperationType.Update && schedulerModel.SchedulerRecords.ContainsKey(SelectedBackupSet))
                        {
                            schedulerModel.SchedulerRecords[SelectedBackupSet] = record;
                        }
                        else
                        {
                            schedulerModel.SchedulerRecords.Add(record.BackupSetName, record);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.CreateOrUpdateSchedule: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Rewrites the stored record of the selected set from the controls and returns that same
        /// dictionary entry. Mirror, destination, encryption, record number and profile fields keep
        /// their stored values, and when no schedule type is chosen the frequency and next transfer
        /// time stay as they were. On an exception null is returned, so the caller stores nothing.
        /// </summary>
        private SchedulerRecord UpdateExistingSchedulerRecord()
        {
            try
            {
                SchedulerRecord schedulerModel = SchedulerModel.SchedulerRecords[SelectedBackupSet];

                // Mail code "3" means errors always and "2" means on failure, matching how
                // SetPreferencesForSelectedBackupset reads them back. A null address gives "0"; a
                // blank one leaves the previous code in place.
                if (IsEmailNotifyChecked)
                {
                    if (EmailId != null)
                    {
                        schedulerModel.EmailIds = EmailId;
                        if (schedulerModel.EmailIds.Trim() != "")
                        {
                            schedulerModel.MailNotification = IsNotifyErrorsAlwaysChecked ? "3" : "2";
                        }
                    }
                    else
                    {
                        schedulerModel.MailNotification = "0";
                    }
                }
                else
                {
                    schedulerModel.MailNotification = "0";
                }

                // The typed address replaces the stored one even when notification is off.
                if (EmailId != null)
                {
                    schedulerModel.EmailIds = EmailId;
                }

                // The cutoff is stored as the numeric form of the cutoff picker value, or as an
                // empty string when the option is off.
                if (IsCutOffTimeChecked)
                {
                    schedulerModel.CutoffTime = (Util.DatetimeToLong(CutoffTimerText).ToString());
                }
                else
                {
                    schedulerModel.CutoffTime = "";
                }

                // Immediate and hourly store their next run as now or one hour from now; a day
                // schedule needs CustomTime other than DateTime.MinValue and at least one ticked
                // day.
                if (IsImmediateBackupChecked)
                {
                    schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now));
                    schedulerModel.ScheduleFrequency = "Immediate";
                }
                else if (IsHourlyScheduleChecked)
                {
                    schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now.AddHours(1)));
                    schedulerModel.ScheduleFrequency = "Hourly";
                }
                else if (CustomTime != DateTime.MinValue && IsAnyDayChecked())
                {
                    // The comma-separated day digits are stored without commas, so Monday,
                    // Wednesday and Friday become "246".
                    string Frequency = GetScheduleFrequency();
                    schedulerModel.ScheduleFrequency = Frequency.Replace(",", "");

                    string[] days = Frequency.Split(',');
                    int firstday = 0;

                    DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    DateTime resultTime;

                    resultTime = DateTime.Now;

                    // frequency days start with 1 for sunday, DayOfWeek starts with 0
                    firstday = Convert.ToInt32(Frequency.Split(',').First()) - 1;
                    // Each ticked day is projected forward from CustomTime with ClosestWeekDay,
                    // keeping its time of day; the start date counts only while the current minute
                    // is not past CustomTime, and the earliest result wins. For example, with
                    // CustomTime a Wednesday at 22:00, now 21:00, and Monday and Friday ticked,
                    // Monday gives the following Monday and Friday gives the Friday two days
                    // later, so Friday is stored.
                    resultTime = ClosestWeekDay(CustomTime, (DayOfWeek)firstday, now <= CustomTime, true);

                    if (days.Count() == 1)
                    {
                        schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(resultTime));
                    }
                    else
                    {
                        foreach (string day in days)
                        {
                            int addday = Convert.ToInt32(day) - 1;
                            var datetemp = ClosestWeekDay(CustomTime, (DayOfWeek)(addday), now <= CustomTime, true);
                            if (datetemp < resultTime)
                            {
                                resultTime = datetemp;
                            }
                        }
                        schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(resultTime));
                    }
                }

                // ScheduleTime records when the schedule was saved, as the numeric form of the
                // current time.
                schedulerModel.ScheduleTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now));
                string strdrive = string.Empty;
                strdrive = UpdateDriveForScheduler();
                if (!string.IsNullOrEmpty(strdrive))
                {
                    schedulerModel.DriveName = strdrive.Trim();
                }
                else
                {
                    schedulerModel.DriveName = "";
                }
               
                schedulerModel.DeskTopNotification = IsNotifyOnDesktopChecked ? "1" : "0";
                schedulerModel.StartMissedBackup = IsStartBackupOnCompOnChecked ? "1" : "0";
               

                return schedulerModel;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.CreateNewSchedulerRecord: " + ex.Message.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds a record for the selected set from the controls, with the same mail, cutoff and
        /// next-run rules as UpdateExistingSchedulerRecord, plus the fields an existing record
        /// keeps: user name, mirror option and destination, encryption option and profile user.
        /// InitializeSchedulerTabSettings also calls it only to compare the controls with the
        /// stored record. Returns null on an exception.
        /// </summary>
        private SchedulerRecord CreateNewSchedulerRecord()
        {
            try
            {
                SchedulerRecord schedulerModel = new SchedulerRecord();
                schedulerModel.UserName = CurrentUserData.Username;

                if (!string.IsNullOrEmpty(SelectedBackupSet))
                {
                    schedulerModel.BackupSetName = SelectedBackupSet;
                }

                if (IsEmailNotifyChecked)
                {
                    if (EmailId != null)
                    {
                        schedulerModel.EmailIds = EmailId;
                        if (schedulerModel.EmailIds.Trim() != "")
                        {
                            schedulerModel.MailNotification = IsNotifyErrorsAlwaysChecked ? "3" : "2";
                        }
                    }
                    else
                    {
                        schedulerModel.MailNotification = "0";
                    }
                }
                else
                {
                    schedulerModel.MailNotification = "0";
                }

                if (IsCutOffTimeChecked)
                {
                    schedulerModel.CutoffTime = (Util.DatetimeToLong(CutoffTimerText).ToString());
                }
                else
                {
                    schedulerModel.CutoffTime = "";
                }

                if (IsImmediateBackupChecked)
                {
                    schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now));
                    schedulerModel.ScheduleFrequency = "Immediate";
                }
                else if (IsHourlyScheduleChecked)
                {
                    schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now.AddHours(1)));
                    schedulerModel.ScheduleFrequency = "Hourly";
                }
                else if (CustomTime != DateTime.MinValue && IsAnyDayChecked())
                {
                    string Frequency = GetScheduleFrequency();
                    schedulerModel.ScheduleFrequency = Frequency.Replace(",", "");

                    string[] days = Frequency.Split(',');
                    int firstday = 0;

                    DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    DateTime resultTime;

                    resultTime = DateTime.Now;

                    // frequency days start with 1 for sunday, DayOfWeek starts with 0
                    firstday = Convert.ToInt32(Frequency.Split(',').First()) - 1;
                    resultTime = ClosestWeekDay(CustomTime, (DayOfWeek)firstday, now <= CustomTime, true);

                    if (days.Count() == 1)
                    {
                        schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(resultTime));
                    }
                    else
                    {
                        foreach (string day in days)
                        {
                            int addday = Convert.ToInt32(day) - 1;
                            var datetemp = ClosestWeekDay(CustomTime, (DayOfWeek)(addday), now <= CustomTime, true);
                            if (datetemp < resultTime)
                            {
                                resultTime = datetemp;
                            }
                        }
                        schedulerModel.NextTransferTime = Math.Round((double)Util.DatetimeToLong(resultTime));
                    }
                }

                schedulerModel.ScheduleTime = Math.Round((double)Util.DatetimeToLong(DateTime.Now));

                string mirror;

                // MIRROR comes from the user's own server ini; only "0" can lead to a non-mirrored
                // destination.
                ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}IBCOMMON\\{CurrentUserData.Username}\\",
                    ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "MIRROR", out mirror);
                var type = ObjUtil.GetBackupsetType(schedulerModel.BackupSetName, CurrentUserData.Username);
                // A non-mirrored record needs MIRROR "0", a set type other than the one tested and
                // a name not ending in "[local]" in any case. Its destination is read with
                // Read_File_Line from the file named by LocalBackupDestinationDrive in the user
                // folder, or becomes "//<computer name>//" when that read gives an empty string.
                // Every other record is mirrored with destination "/".
                if (mirror == "0" && !type.Equals(GarviNix.Utility.BackupSetType.MySQL) && 
                    !schedulerModel.BackupSetName.ToLowerInvariant().EndsWith("[local]"))
                {
                    schedulerModel.MirrorOption = "0"; string destination = "";
                    ObjUtil.Read_File_Line($"{CurrentUserData.AppPath}IBCOMMON\\"
                    + $"{CurrentUserData.Username}\\",
                    CurrentUserData.LocalBackupDestinationDrive, out destination);
                    if (destination != "") schedulerModel.DestinationPath = destination;
                    else schedulerModel.DestinationPath =
                        "//" + ObjUtil.GetCompName(CurrentUserData.Username) + "//";
                }
                else
                {
                    schedulerModel.MirrorOption = "1"; schedulerModel.DestinationPath = "/";
                }

                // Encryption defaults to "0" and becomes "1" only when the account type is "IBWIN"
                // and ENCON is "1".
                schedulerModel.EncryptOption = "0";
                string acctype = "";
                ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}IBCOMMON\\{CurrentUserData.Username}\\" +
                    "", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "ACCTYPE", out acctype);

                if (acctype == "IBWIN")
                {
                    string encflag = "";
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}IBCOMMON\\{CurrentUserData.Username}\\", 
                        ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "ENCON", out encflag);
                    if (encflag == "1") schedulerModel.EncryptOption = "1";
                }
                // ProfileUser is the field that Instance_UpdateSchedulerForFirstLogin matches
                // against the current profile name.
                schedulerModel.ProfileUser = Util.CurrentUser(CurrentUserData.AppPath);
                string strdrive = string.Empty;
                strdrive = UpdateDriveForScheduler();
                if (!string.IsNullOrEmpty(strdrive))
                {
                    schedulerModel.DriveName = strdrive.Trim();
                }
                else
                {
                    schedulerModel.DriveName = "";
                }
              
                schedulerModel.DeskTopNotification = IsNotifyOnDesktopChecked ? "1" : "0";
                schedulerModel.StartMissedBackup = IsStartBackupOnCompOnChecked ? "1" : "0";
               
                return schedulerModel;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.CreateNewSchedulerRecord: {ex.Message.ToString()}");
                return null;
            }
        }

        /// <summary>
        /// Returns the drive recorded for the selected set's family, read from ini files; the first
        /// matching branch wins, so the order of the tests matters. Most families read a
        /// set-specific key from the user's server ini or the shared ini and fall back to the
        /// generic local or express portable drive, or to the same key in the shared ini. Names
        /// matching no branch use driveDefault. A null selection or any read error ends in the
        /// catch and returns whatever was found so far.
        /// </summary>
        private string UpdateDriveForScheduler()
        {
            string driveName = string.Empty;
            try
            {
                string driveDefault = "PortableDrive";
                ObjUtil.Write_UITrace("Selected BackupSetName inside CreateNewSchedulerRecord  " + SelectedBackupSet);
                // This prefix test is case-sensitive, unlike the later name comparisons, which
                // lower-case both sides.
                if (SelectedBackupSet.StartsWith("LocalBackupSet_"))
                {
                    driveDefault = "LocalPortableDrive";
                }
                // Exact matches come before the Contains tests below; for example, the system set
                // with "[Local]" reads EMBLOCALBACKUPPATH from the user's server ini and, when
                // that is empty, LocalPortableDrive from the shared ini.
                if (SelectedBackupSet.Trim().ToLower() == (Constants.SYSTEM_BKPSET + "[Local]").Trim().ToLower())
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == (Constants.SYSTEM_BKPSET + "[Express]").Trim().ToLower())
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBEXPRESSBACKUPPATH", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == "IDDiskImageBkset[Local]".Trim().ToLower() || SelectedBackupSet.Trim().ToLower() == "IDSystemImageBkset[Local]".Trim().ToLower())
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                
                else if (SelectedBackupSet.Trim().ToLower() == "IDDiskImageBkset[Express]".Trim().ToLower() || SelectedBackupSet.Trim().ToLower() == "IDSystemImageBkset[Express]".Trim().ToLower())
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGEXPRESSBACKUPPATH", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.ToLower().Contains("IDORACLEBkset".ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Express]".ToLower()))//Oracle
                 {
                    string strexpressdrive = string.Empty;
                    // These branches pass Util.GetLocalPath() as the folder and join IBCOMMON and
                    // the ini name into the file argument instead of using
                    // CurrentUserData.AppPath; the fallback still reads the shared ini under
                    // AppPath.
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "ORACLE_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains("IDORACLEBkset".ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Local]".ToLower()))//Oracle
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "ORACLE_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == (Constants.SHP_BKPSET + "[Local]").Trim().ToLower())
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == (Constants.SHP_BKPSET + "[Express]").Trim().ToLower())
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }

                else if (SelectedBackupSet.Trim().ToLower().Contains((Constants.EXCH_BKPSET ?? "").Trim().ToLower()))
                {
                    string strlocaldrive = string.Empty;
                    // These two families have no fallback: the express or local key is chosen by a
                    // lower-case "[express]" suffix, and an absent key gives whatever the read
                    // returns.
                    if (SelectedBackupSet.Trim().ToLower().EndsWith("[express]"))
                    {
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\",
                            IBWINIDRIVEINI, ELMERAIDRIVE, "APIEXCHANGE_EXPRESSDRIVE", out strlocaldrive);
                    }
                    else
                    {
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\",
                            IBWINIDRIVEINI, ELMERAIDRIVE, "APIEXCHANGE_LOCALDRIVE", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains((Constants.EXCH_BRICK_BKPSET ?? "").Trim().ToLower()))
                {
                    string strlocaldrive = string.Empty;
                    if (SelectedBackupSet.Trim().ToLower().EndsWith("[express]"))
                    {
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", 
                            IBWINIDRIVEINI, ELMERAIDRIVE, "EXCHBRICK_EXPRESSDRIVE", out strlocaldrive);
                    }
                    else
                    {
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", 
                            IBWINIDRIVEINI, ELMERAIDRIVE, "EXCHBRICK_LOCALDRIVE", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == "IDHyperVBkset[Local]".Trim().ToLower())//Hyper-V
                {
                    // This branch and several below fall back to the same key in the shared ini,
                    // not to a generic portable drive.
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "HYPERV_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HYPERV_LOCALDRIVE", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == "IDHyperVBkset[Express]".Trim().ToLower())//Hyper-V
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HYPERV_EXPRESSDRIVE", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains("IDVMwareBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Express]".Trim().ToLower()))
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "VMWARE_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMWARE_EXPRESSDRIVE", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }

                else if (SelectedBackupSet.Trim().ToLower().Contains("IDVMwareBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Local]".Trim().ToLower()))
                {
                    string localdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "VMWARE_LOCALDRIVE", out localdrive);
                    if (string.IsNullOrEmpty(localdrive))
                    {
                        localdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMWARE_LOCALDRIVE", out localdrive);
                    }
                    driveName = localdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains("IDSQLServerBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Express]".Trim().ToLower()))//Microsoft SQL
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "SQL_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQL_EXPRESSDRIVE", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains("IDSQLServerBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Local]".Trim().ToLower()))//Microsoft SQL
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "SQL_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQL_LOCALDRIVE", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }


                else if (SelectedBackupSet.Trim().ToLower() == (Constants.OFFICE365_BKPSET + "[Local]").Trim().ToLower())//Office 365
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "OFFICE365_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else if (SelectedBackupSet.Trim().ToLower() == (Constants.OFFICE365_BKPSET + "[Express]").Trim().ToLower())//Office 365
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath(),
                        $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "OFFICE365_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }

                else if (SelectedBackupSet.Trim().ToLower().Contains("IDSystemStateBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Express]".Trim().ToLower()))
                {
                    string strexpressdrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "SYSTEMSTATE_EXPRESSDRIVE", out strexpressdrive);
                    if (string.IsNullOrEmpty(strexpressdrive))
                    {
                        strexpressdrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SYSTEMSTATE_EXPRESSDRIVE", out strexpressdrive);
                    }
                    driveName = strexpressdrive;
                }
                else if (SelectedBackupSet.Trim().ToLower().Contains("IDSystemStateBkset".Trim().ToLower()) && SelectedBackupSet.Trim().ToLower().Contains("[Local]".Trim().ToLower()))
                {
                    string strlocaldrive = string.Empty;
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\" +
                        $"{CurrentUserData.Username}\\", IBWINSERVERINI, ELMERAIDRIVE, "SYSTEMSTATE_LOCALDRIVE", out strlocaldrive);
                    if (string.IsNullOrEmpty(strlocaldrive))
                    {
                        strlocaldrive = string.Empty;
                        ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SYSTEMSTATE_LOCALDRIVE", out strlocaldrive);
                    }
                    driveName = strlocaldrive;
                }
                else
                {
                    // driveDefault is PortableDrive unless the name starts with "LocalBackupSet_",
                    // in which case it is LocalPortableDrive.
                    ObjUtil.ReadUserProfile($"{CurrentUserData.AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, driveDefault, out driveName);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.UpdateDriveForScheduler: {ex.Message.ToString()}");
            }

            return driveName;
        }

        /// <summary>
        /// Returns start moved forward to the next given weekday within 0 to 6 days, keeping its
        /// time. For a Friday start and a Monday target, (1 - 5 + 7) % 7 = 3, so three days are
        /// added; a start already on the target day gets 0.
        /// </summary>
        public static DateTime GetNextWeekday(DateTime start, DayOfWeek day)
        {
            // The (... + 7) % 7 ensures we end up with a value in the range [0, 6]
            int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }

        /// <summary>
        /// Moves date to the nearest given weekday, keeping the time of day. searchForward true
        /// looks ahead, false looks back, and null keeps whichever side lies within three days.
        /// includeStartDate false skips a match on the start day by a whole week. The argument
        /// check is caught inside the method, so an invalid combination logs the error and returns
        /// date unchanged.
        /// </summary>
        public DateTime ClosestWeekDay(DateTime date, DayOfWeek weekday, bool includeStartDate = true, bool? searchForward = true)
        {
            try
            {
                if (searchForward == null && !includeStartDate)
                {
                    throw new ArgumentException("if searching in both directions, start date must be a valid result");
                }

                DayOfWeek dayOfWeek = date.DayOfWeek;

                // The raw difference uses DayOfWeek numbering, Sunday 0 to Saturday 6. For a
                // Thursday date and a Tuesday target it is 2 - 4 = -2: forward adds 7 to reach 5
                // days ahead, backward keeps -2.
                int daysToAdd = weekday - dayOfWeek;
                if (searchForward.HasValue)
                {
                    if (daysToAdd < 0 && searchForward.Value)
                    {
                        daysToAdd += 7;
                    }
                    else if (daysToAdd > 0 && !searchForward.Value)
                    {
                        daysToAdd = daysToAdd - 7;
                    }
                    else if (daysToAdd == 0 && !includeStartDate)
                    {
                        daysToAdd = searchForward.Value ? 7 : -7;
                    }
                }
                else
                {
                    //search both directions
                    if (daysToAdd < -3) //more than half a week ago
                    {
                        // Both directions: a difference below -3 moves into the next week and one
                        // above 3 into the previous week, so a Saturday date with a Monday target
                        // (1 - 6 = -5) becomes +2.
                        daysToAdd += 7;
                    }
                    else if (daysToAdd > 3) //more than half a week in the future
                    {
                        daysToAdd -= 7;
                    }
                }

                return date.AddDays(daysToAdd);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ClosestWeekDay : " + ex.Message.ToString());
                return date;
            }
        }

        /// <summary>
        /// Encodes the ticked days as digits, comma-separated in ascending order with the last
        /// comma trimmed; Monday plus Wednesday gives "2,4" and no day gives an empty string.
        /// </summary>
        private string GetScheduleFrequency()
        {
            string strsch = "";
            try
            {
                if (IsSundayChecked)
                {
                    strsch += "1,";
                }
                if (IsMondayChecked)
                {
                    strsch += "2,";
                }
                if (IsTuesdayChecked)
                {
                    strsch += "3,";
                }
                if (IsWednesdayChecked)
                {
                    strsch += "4,";
                }
                if (IsThursdayChecked)
                {
                    strsch += "5,";
                }
                if (IsFridayChecked)
                {
                    strsch += "6,";
                }
                if (IsSaturdayChecked)
                {
                    strsch += "7,";
                }
                return strsch.TrimEnd(',');
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.GetScheduleFrequency: " + ex.Message.ToString());
                return string.Empty;
            }
        }

        private void EditSchedulerModel()
        {

        }

        #endregion

        #region Properties
        public RelayCommand SaveChangesCommand { get; set; }
        public RelayCommand CutOffTimeCommand { get; set; }
        public RelayCommand RefreshCommand { get; set; }
        public RelayCommand CheckModifyParameterCommand { get; set; }
        public RelayCommand DeleteCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand GoToPreviousTabCommand { get; set; }
        public RelayCommand ViewManageScheduledJobsCommand { get; set; }
        public RelayCommand SchedulerBackButtonCommand { get; set; }
        public RelayCommand EnableScheduleCommand { get; set; }
        public RelayCommand onHelpSchedulerCommand { get; set; }

        public bool IsSchedulerBackButtonVisible
        {
            get { return isSchedulerBackButtonVisible; }
            set
            {
                isSchedulerBackButtonVisible = value;
                RaisePropertyChanged("IsSchedulerBackButtonVisible");
            }
        }

        /// <summary>
        /// Fills the dropdown with the user's backup sets and picks the selection: the requested
        /// name when the unfiltered list contains it ignoring case, with the back button shown,
        /// otherwise the first dropdown item with the back button hidden. Assigning
        /// SelectedBackupSet loads that set's preferences, and ScheduledBackupSet keeps a copy for
        /// returning to the previous tab.
        /// </summary>
        private void GetItems(string backupSetName)
        {
            try
            {
                List<string> lst_names = new List<string>();
                ViewModelUtility.GarviNixUtility.ReadXMLBackupset(CurrentUserData.Username, ref lst_names);
                BackupSetItems = UpdateItemsForDropdown(lst_names);

                // The membership test ignores case, but the item is then picked from
                // BackupSetItems by exact equality, so the name has to appear there as written to
                // be selected.
                if (!string.IsNullOrWhiteSpace(backupSetName) && lst_names.Any(word => word.Equals(backupSetName, StringComparison.OrdinalIgnoreCase)))
                {
                    SelectedBackupSet = BackupSetItems.Where(x => x == backupSetName).FirstOrDefault();
                    IsBackButtonVisible = true;
                }
                else
                {
                    SelectedBackupSet = BackupSetItems.FirstOrDefault();
                    IsBackButtonVisible = false;
                }

                this.ScheduledBackupSet = this.SelectedBackupSet;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.GetItems: {ex.Message.ToString()}");
            }
        }

        /// <summary>
        /// Default, local, express and mapped-drive sets are listed only when they end with the
        /// current profile suffix, unless the product key contains "ElmeRa". BackupNowSet_ sets
        /// are always left out.
        /// </summary>
        private ObservableCollection<string> UpdateItemsForDropdown(List<string> lstBackupset)
        {
            ObservableCollection<string> newList = new ObservableCollection<string>();
            try
            {
                // Profile suffixes are stripped so the Contains tests below match a set of any
                // profile; with a base name "Base" and profile "P1", both "Base_P1" and "Base_P2"
                // pass the test, and the suffix check then decides which are kept.
                string defaultBackupsetName = ViewModelUtility.DefaultBackupSetName.Replace("_" + CurrentUserData.ProfileName, "");
                string localBackupsetName = ViewModelUtility.LocalBackupSetName.Replace("_" + CurrentUserData.ProfileName, "");
                string MappedDriveBackupsetName = ViewModelUtility.MappedDriveBackupSetName.Replace("_" + CurrentUserData.ProfileName, "");
                string ExpressBackupSetName = ViewModelUtility.ExpressBackupSetName.Replace("_" + CurrentUserData.ProfileName, "");
                string BackupNowSet = "BackupNowSet_";

                // Sets matching none of the four base names are kept unless their name contains
                // "BackupNowSet_" in any case.
                foreach (string backupset in lstBackupset)
                {
                    if (backupset.ToLowerInvariant().Contains(defaultBackupsetName.ToLowerInvariant()) ||
                        backupset.ToLowerInvariant().Contains(localBackupsetName.ToLowerInvariant()) ||
                        backupset.ToLowerInvariant().Contains(ExpressBackupSetName.ToLowerInvariant()) ||
                        backupset.ToLowerInvariant().Contains(MappedDriveBackupsetName.ToLowerInvariant()))
                    {
                        // This suffix check is case-sensitive, unlike the lower-cased base-name
                        // tests above.
                        if (backupset.EndsWith("_" + CurrentUserData.ProfileName))
                            newList.Add(backupset);
                        else if (ELMERAIDRIVE.Contains("ElmeRa"))
                            newList.Add(backupset);
                    }
                    else if (!backupset.ToLowerInvariant().Contains(BackupNowSet.ToLowerInvariant()))
                    {
                        newList.Add(backupset);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.GetItems: {ex.Message.ToString()}");
            }
            return newList;
        }

        /// <summary>
        /// Called from every day setter. Any ticked day turns daily on and clears immediate and
        /// hourly; no ticked day turns daily off; during UpdateDailySchedule daily is forced off.
        /// The label reads DAILY when all seven days or none are ticked and CUSTOM for any other
        /// mix.
        /// </summary>
        private void UpdateIsDailySchedule()
        {
            try
            {

                // Restored at the end of the try, so the IsDailySchedule assignments below leave
                // the day flags alone.
                shouldUpdateWeekdays = false;
                if (!shouldUpdateCustomSchedule)
                {
                    if (IsMondayChecked || IsTuesdayChecked || IsThursdayChecked || IsWednesdayChecked || IsFridayChecked || IsSaturdayChecked || IsSundayChecked)
                    {
                        IsDailySchedule = true;
                        IsImmediateBackupChecked = false;
                        IsHourlyScheduleChecked = false;
                    }
                    else
                    {
                        IsDailySchedule = false;
                    }
                }
                else
                {
                    IsDailySchedule = false;
                }


                // Ticking Monday alone gives CUSTOM; ticking the remaining six then gives DAILY
                // again.
                if (IsMondayChecked && IsTuesdayChecked && IsThursdayChecked && IsWednesdayChecked && IsFridayChecked && IsSaturdayChecked && IsSundayChecked ||
                    !IsMondayChecked && !IsTuesdayChecked && !IsThursdayChecked && !IsWednesdayChecked && !IsFridayChecked && !IsSaturdayChecked && !IsSundayChecked)
                {
                    SelectAllDayText = LocalizationUtility.GetLocalizationString("DAILY");
                }
                else
                {
                    SelectAllDayText = LocalizationUtility.GetLocalizationString("CUSTOM");
                }
                shouldUpdateWeekdays = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.UpdateIsDailySchedule: " + ex.Message.ToString());
            }
        }

        public ObservableCollection<string> BackupSetItems
        {
            get
            {
                return backupSetItems;
            }
            set
            {
                if (backupSetItems != value)
                {
                    backupSetItems = value;
                    RaisePropertyChanged("BackupSetItems");
                }
            }
        }

        /// <summary>
        /// Every assignment, even of the same value, runs the full chain: type label, lock flags,
        /// publication as the service's CurrentBackupSet, a reload from the file when the name has
        /// no record, and then the name's preferences or the defaults. Preferences are applied
        /// before the change notification is raised.
        /// </summary>
        public string SelectedBackupSet
        {
            get
            {
                return selectedBackupSet;
            }
            set
            {
                selectedBackupSet = value;
                UpdateBackupsetType(selectedBackupSet);
                UpdateLockSchedularData(CurrentUserData.Username);

                ViewModelServices.ViewModelService.Instance.CurrentBackupSet = selectedBackupSet;

                // A name with no record triggers a reload of the current user's records, so the
                // lookup that follows sees the file's latest content.
                if (!SchedulerModel.SchedulerRecords.ContainsKey(value))
                {
                    LoadScheduleJsonData();
                }

                SetPreferencesForSelectedBackupset(value);
                RaisePropertyChanged("SelectedBackupSet");
            }
        }
        /// <summary>
        /// Copies the stored record for the given name onto the controls, or resets them to
        /// defaults when there is none.
        /// </summary>
        private void SetPreferencesForSelectedBackupset(string selectedBackupSet)
        {
            try
            {
                ObjUtil.Write_UITrace($"Setting preferences for backupset : {selectedBackupSet}");
                IDictionary<string, SchedulerRecord> backupSetRecords = SchedulerModel.SchedulerRecords;
                if (backupSetRecords.ContainsKey(selectedBackupSet))
                {
                    if (backupSetRecords[selectedBackupSet] is SchedulerRecord record)
                    {
                        // Frequency "immediate" or "hourly" sets that option; anything else is
                        // read as day digits, so "246" ticks Monday, Wednesday and Friday and
                        // clears the other four.
                        string scheduleFrequency = record.ScheduleFrequency.ToString().ToLower();

                        if (scheduleFrequency == "immediate")
                        {
                            IsImmediateBackupChecked = true;
                        }
                        else if (scheduleFrequency == "hourly")
                        {
                            IsHourlyScheduleChecked = true;
                        }
                        else
                        {
                            IsSundayChecked = scheduleFrequency.Contains("1");
                            IsMondayChecked = scheduleFrequency.Contains("2");
                            IsTuesdayChecked = scheduleFrequency.Contains("3");
                            IsWednesdayChecked = scheduleFrequency.Contains("4");
                            IsThursdayChecked = scheduleFrequency.Contains("5");
                            IsFridayChecked = scheduleFrequency.Contains("6");
                            IsSaturdayChecked = scheduleFrequency.Contains("7");
                            SchData = ParseScheduleData(scheduleFrequency);
                        }
                        // CustomTime is taken from the stored next transfer time, so the picker
                        // shows the next run rather than the time first chosen.
                        DateTime? dt = Util.LongtoDatetime(record.NextTransferTime.ToString());

                        if (dt != null)
                        {
                            CustomTime = Convert.ToDateTime(dt);
                        }
                        

                        // Rebuilds the summary from the flags set above, replacing the text from
                        // ParseScheduleData.
                        UpdateSchDataString();

                        if (!string.IsNullOrWhiteSpace(record.CutoffTime))
                        {
                            IsCutOffTimeChecked = true;
                            DateTime? cutoffDateTime = Util.LongtoDatetime(record.CutoffTime.ToString());
                            if (cutoffDateTime != null)
                            {
                                CutoffTimerText = Convert.ToDateTime(cutoffDateTime);
                            }
                        }
                        else
                        {
                            IsCutOffTimeChecked = false;
                        }

                        // IsEmailNotifyChecked is set first because turning it on forces
                        // errors-always on; the next two lines then set both choices from the
                        // code. For "2" the setter turns errors-always on, the next line turns it
                        // off, and on-failure is turned on.
                        IsEmailNotifyChecked = (record.MailNotification == "3" || record.MailNotification == "2");
                        IsNotifyErrorsAlwaysChecked = record.MailNotification == "3";
                        IsNotifyErrorsOnFailureChecked = record.MailNotification == "2";

                        if (!string.IsNullOrWhiteSpace(record.EmailIds.ToString()))
                        {
                            // Commas in the stored address list are shown as semicolons.
                            EmailId = record.EmailIds.Replace(',', ';').Trim();
                        }
                        else
                        {
                            EmailId = string.Empty;
                        }

                        string notification = "";
                        // Desktop and missed-backup flags come from the shared ini rather than the
                        // record, and are copied into the record object as well.
                        ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", out notification);
                        record.DeskTopNotification = notification;

                        notification = "";
                        ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", out notification);
                        record.StartMissedBackup = notification;

                        IsNotifyOnDesktopChecked = record.DeskTopNotification == "1";
                        IsStartBackupOnCompOnChecked = record.StartMissedBackup == "1";

                    }
                }
                else
                {
                    SetControlsToDefaults(selectedBackupSet);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.SetPreferencesForSelectedBackupset: {ex.Message.ToString()}");
            }
        }
        /// <summary>
        /// When the cutoff box is ticked, a confirmation shows the cutoff time in 12-hour form if
        /// the culture's short time pattern starts with "h", otherwise in 24-hour form. Accepting
        /// keeps the option on; declining turns it off. On declining, and on unticking,
        /// "&lt;set&gt;_Cutoff" in the server profile of GlobalOp.sUsername is cleared.
        /// </summary>
        private void chkCutoffTime_Click()
        {
            try
            {
                if (IsCutOffTimeChecked)
                {
                    string strmsg;
                    if (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.StartsWith("h"))
                    {
                        strmsg = LocalizationUtility.GetLocalizedMessage("MSG_UHAV_SET") + CutoffTimerText.ToString("hh:mm:ss tt") + LocalizationUtility.GetLocalizedMessage("MSG_CUT_OFF_SCHBKPOP");
                    }
                    else
                    {
                        strmsg = LocalizationUtility.GetLocalizedMessage("MSG_UHAV_SET") + CutoffTimerText.ToString("HH:mm:ss") + LocalizationUtility.GetLocalizedMessage("MSG_CUT_OFF_SCHBKPOP");
                    }

                    if (BriveDorMessageBoxForm.ShowYesNoDialog(String.Format(strmsg), PopupType.QUESTION, WindowType.NORMAL) == true)
                    {
                        return;
                    }
                    IsCutOffTimeChecked = false;
                    ObjUtil.WriteUserServerProfile(SelectedBackupSet + "_Cutoff", string.Empty, GlobalOp.sUsername);
                }
                else
                {
                    ObjUtil.WriteUserServerProfile(SelectedBackupSet + "_Cutoff", string.Empty, GlobalOp.sUsername);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.chkCutoffTime_Click: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Builds a text from the frequency digits, Sunday first. The all-days test reads the day
        /// flags, which SetPreferencesForSelectedBackupset assigns just before calling this, while
        /// the list uses the digits: "17" gives the weekday label followed by the Sunday and
        /// Saturday labels.
        /// </summary>
        private string ParseScheduleData(string frequency)
        {
            try
            {
                string schData = string.Empty;
                if (IsSundayChecked && IsMondayChecked && IsTuesdayChecked && IsWednesdayChecked && IsThursdayChecked && IsFridayChecked && IsSaturdayChecked)
                {
                    schData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_DAILY");
                }
                else
                {
                    schData = LocalizationUtility.GetLocalizationString("LBL_SCH_DETAILS_WEEKDAY");
                    if (frequency.Contains("1"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_SUN") + ", ";
                    }
                    if (frequency.Contains("2"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_MON") + ", ";
                    }
                    if (frequency.Contains("3"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_TUE") + ", ";
                    }
                    if (frequency.Contains("4"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_WED") + ", ";
                    }
                    if (frequency.Contains("5"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_THU") + ", ";
                    }
                    if (frequency.Contains("6"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_FRI") + ", ";
                    }
                    if (frequency.Contains("7"))
                    {
                        schData += LocalizationUtility.GetLocalizationString("CHK_SAT") + ", ";
                    }
                    if (schData != "")
                    {
                        schData = schData.Remove(schData.Length - 2, 2);
                    }
                }

                return schData;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.ParseScheduleData: " + ex.Message.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Resets the controls for a set with no stored record: a new random time, no days, no
        /// hourly, no immediate, no cutoff and no email notice. Desktop notification follows the
        /// shared ini and counts as on when the value is empty; missed-backup counts as off when
        /// empty. The email box is prefilled with the user name when it is a valid address.
        /// </summary>
        private void SetControlsToDefaults(string SelectedBackupset)
        {
            try
            {
                ObjUtil.Write_UITrace("Setting scheduler to default for backupset : " + SelectedBackupset);
                CustomTime = GenRandomDate();
                IsSundayChecked = false;
                IsMondayChecked = false;
                IsTuesdayChecked = false;
                IsWednesdayChecked = false;
                IsThursdayChecked = false;
                IsFridayChecked = false;
                IsSaturdayChecked = false;
                IsHourlyScheduleChecked = false;


                string notification = "";
                ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", out notification);
                if (string.IsNullOrEmpty(notification))
                {
                    IsNotifyOnDesktopChecked = true;
                }
                else
                {
                    IsNotifyOnDesktopChecked = notification == "1";
                }


                notification = "";
                ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", out notification);
                if (string.IsNullOrEmpty(notification))
                {
                    IsStartBackupOnCompOnChecked = false;
                }
                else
                {
                    IsStartBackupOnCompOnChecked = notification == "1";
                }

                // The cutoff picker returns to 5:00 on the same fixed base date that
                // UpdateJsonFromXML uses when it normalizes stored cutoffs.
                CutoffTimerText = new DateTime(1970, 1, 1, 5, 0, 0);
                SchUtil schPresenter = new SchUtil(CurrentUserData.AppPath);
                if (!String.IsNullOrEmpty(CurrentUserData.Username) &&
                    schPresenter.ValidateMailid(CurrentUserData.Username))
                {
                    EmailId = CurrentUserData.Username;
                }
                else
                {
                    EmailId = string.Empty;
                }
                IsImmediateBackupChecked = false;
                IsEmailNotifyChecked = false;
                IsCutOffTimeChecked = false;
                UpdateSchDataString();

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.SetControlsToDefaults: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The records are emptied before parsing, so a parse that stops on an exception leaves
        /// only the lines read before it.
        /// </summary>
        private void LoadScheduleJsonData()
        {
            try
            {
                ObjUtil.Write_UITrace("Loading Schedule data to json model");
                SchedulerModel.SchedulerRecords.Clear();
                UpdateJsonFromXML();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.LoadScheduleJsonData: {ex.Message.ToString()}");
            }
        }

        /// <summary>
        /// Parses the shared schedule file line by line. Any non-empty line that yields no set name
        /// is treated as the header and only supplies CurrentRecord from cur_rec; lines of other
        /// user names are skipped; the current user's lines become SchedulerRecord entries, and a
        /// duplicate set name keeps the first line. An exception, such as a time not in the
        /// expected form, is caught outside the loop, so later lines are not loaded.
        /// </summary>
        private void UpdateJsonFromXML()
        {
            try
            {
                string strbackupdata = string.Empty;
                string[] strlines = null;
                if (File.Exists($"{AppPath}{IBCOMMON}\\{ClientConstants.SCHDATAFILE}"))
                {
                    ObjUtil.Read_File($"{AppPath}{IBCOMMON}\\", ClientConstants.SCHDATAFILE, out strbackupdata);
                    if (strbackupdata.Trim() != "")
                    {
                        strlines = strbackupdata.Split('\n');
                        if (strlines.Length > 0)
                        {
                            for (int i = 0; i < strlines.Length; i++)
                            {
                                if (strlines[i] != "")
                                {
                                    GarviNix.Utility.GlobalType.Scheduledval record = new GarviNix.Utility.GlobalType.Scheduledval();
                                    Util.LoadSchedulerStructure(strlines[i], ref record);
                                    if (string.IsNullOrEmpty(record.BackupsetName))
                                    {
                                        SchedulerModel.CurrentRecord = Util.GetAttributeValue("cur_rec=\"", strlines[i]);
                                    }
                                    else if (record.username.Trim() == CurrentUserData.Username)
                                    {
                                        SchedulerRecord schedulerModel = new SchedulerRecord();
                                        schedulerModel.BackupSetName = record.BackupsetName;
                                        DateTime xmldt;
                                        // Next transfer time must be in the invariant "MM-dd-yyyy
                                        // H:mm:ss" form that WriteToSchduleJSONFile writes;
                                        // seconds are dropped before it is stored as a number.
                                        xmldt = DateTime.ParseExact(record.Nexttransfer, "MM-dd-yyyy H:mm:ss",
                                            CultureInfo.InvariantCulture);
                                        xmldt = new DateTime(xmldt.Year, xmldt.Month, xmldt.Day, xmldt.Hour, xmldt.Minute, 0);
                                        schedulerModel.NextTransferTime = Util.DatetimeToLong(xmldt);
                                        // An empty schedule time is replaced by the current time,
                                        // formatted and parsed with the same pattern.
                                        DateTime xmldt1 = DateTime.ParseExact(string.IsNullOrEmpty(record.Actualtransfer) ? DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture) : record.Actualtransfer, "MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
                                        schedulerModel.ScheduleTime = Util.DatetimeToLong(xmldt1);
                                        schedulerModel.DestinationPath = record.destination;
                                        schedulerModel.EncryptOption = record.EncOption;
                                        schedulerModel.MirrorOption = record.Mirroring;
                                        schedulerModel.MailNotification = string.IsNullOrEmpty(record.mailnoti) ? "0" : record.mailnoti;
                                        schedulerModel.EmailIds = record.Mailto;
                                        schedulerModel.UserName = record.username;
                                        schedulerModel.ScheduleFrequency = record.ScheduledForDay;
                                        schedulerModel.RecordNo = record.recordno;
                                        DateTime CutOffTime123 = DateTime.Now;
                                        string notification;
                                        if (!string.IsNullOrEmpty(record.CuttOffTime))
                                        {
                                            // The cutoff may have been written in either the
                                            // current culture's long-time format or an invariant
                                            // one. The culture pattern is tried first, then the
                                            // invariant conversion.
                                            DateTime CutOffTime;
                                            try //in some places they are using current system culture and in other places invariant culture
                                            {
                                                CutOffTime = DateTime.ParseExact(record.CuttOffTime, CultureInfo.CurrentCulture.DateTimeFormat
                               .LongTimePattern,
                                  CultureInfo.InvariantCulture);

                                            }
                                            catch (Exception)
                                            {
                                                CutOffTime = Convert.ToDateTime(record.CuttOffTime, CultureInfo.InvariantCulture);

                                            }
                                            // Only the time of day is kept, moved onto a fixed
                                            // base date, so a cutoff parsed as 23:15:00 is stored
                                            // as the numeric form of 23:15:00 on that date
                                            // whatever date it carried.
                                            CutOffTime123 = new DateTime(1970, 1, 1, CutOffTime.Hour,
                                                   CutOffTime.Minute, CutOffTime.Second);
                                            schedulerModel.CutoffTime = Util.DatetimeToLong(CutOffTime123).ToString();
                                        }
                                        else
                                        {
                                            schedulerModel.CutoffTime = record.CuttOffTime;
                                        }


                                        schedulerModel.ProfileUser = record.ProfileUser;
                                        schedulerModel.DriveName = record.Drive;

                                        notification = "";
                                        ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", out notification);
                                        schedulerModel.DeskTopNotification = notification;

                                        notification = "";
                                        ObjUtil.ReadUserProfile($"{AppPath}{IBCOMMON}\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MISSEDBACKUP", out notification);
                                        schedulerModel.StartMissedBackup = notification;
                                        if (!SchedulerModel.SchedulerRecords.ContainsKey(schedulerModel.BackupSetName))
                                        {
                                            SchedulerModel.SchedulerRecords.Add(schedulerModel.BackupSetName, schedulerModel);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in UpdateJsonFromXML : {ex.Message.ToString()}");
            }
        }
        /// <summary>
        /// Returns the record held in SchedulerModel for the name, provided the schedule file
        /// exists and is not blank; the file's content is not parsed. The entry is read with the
        /// indexer, and any exception is logged and gives null, as does a missing or blank file.
        /// </summary>
        private SchedulerRecord LoadSchedulerRecord(string BackupsetName)
        {
            try
            {
                string strfile = $"{CurrentUserData.AppPath}\\IBCOMMON\\" + ClientConstants.SCHDATAFILE;
                if (string.IsNullOrEmpty(strfile))
                {
                    return null;
                }
                if (!File.Exists(strfile))
                {
                    return null;
                }
                using (StreamReader sr = new System.IO.StreamReader(strfile))
                {
                    

                    string contents = sr.ReadToEnd();

                    if (!String.IsNullOrWhiteSpace(contents))
                    {
                        SchedulerRecord schedulerModel = SchedulerModel.SchedulerRecords[BackupsetName];

                        if (schedulerModel != null && schedulerModel.BackupSetName == BackupsetName)
                        {
                                return schedulerModel;
                        }

                    }
                    else
                    {
                        ObjUtil.Write_UITrace("WPF BriveDor=>File doesn't contain scheduled jobs " + CurrentUserData.AppPath + "\\IBCOMMON\\" + ClientConstants.SCHDATAFILE); 
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.LoadSchedulerRecord: " + ex.Message.ToString());
                return null;
            }
        }

        public string SelectAllDayText
        {
            get
            {
                return selectAllDayText;
            }
            set
            {
                if (selectAllDayText != value)
                {
                    selectAllDayText = value;
                    RaisePropertyChanged("SelectAllDayText");
                }
            }
        }

        /// <summary>
        /// Draws four random bytes, reads them as an unsigned integer and reduces it modulo the
        /// range, so the result lies from minValue up to but not including maxValue: (20, 23) gives
        /// 20, 21 or 22. maxValue must be greater than minValue; equal values make the modulus
        /// zero.
        /// </summary>
        private static int GetSecureRandomInt(int minValue, int maxValue)
        {
            byte[] randomNumber = new byte[4];

            using (System.Security.Cryptography.RNGCryptoServiceProvider rng =
                        new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomNumber);
            }

            uint randomUint = BitConverter.ToUInt32(randomNumber, 0);
            int randomInt = minValue + (int)(randomUint % (uint)(maxValue - minValue));

            return randomInt;
        }
        /// <summary>
        /// Returns today's date with a random hour and minute. With the exclusive upper bounds, the
        /// hour is 20 to 22 or 0 to 5, chosen by a draw of 0 or 1, and the minute is 0 to 58.
        /// </summary>
        private static DateTime GenRandomDate()
        {
            var dateResult = DateTime.Now.Date;

            // Generate a random hour and minite from 8 PM to 6 AM
            int hourResult1 = GetSecureRandomInt(20, 23), hourResult2 = GetSecureRandomInt(0, 6);

            // Randomly pick one of the hours
            var hourResult = GetSecureRandomInt(0, 2) == 0 ? hourResult1 : hourResult2;

            // generate a minute
            int minuteResult = GetSecureRandomInt(0, 59);

            // combine both
            dateResult = dateResult.Add(new TimeSpan(hourResult, minuteResult, 0));

            return dateResult;
        }

        public DateTime CustomTime
        {
            get
            {
                return customTime;
            }
            set
            {
                if (customTime != value)
                {
                    // Seconds and fractions are dropped, so 21:37:45 becomes 21:37:00.
                    customTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
                    RaisePropertyChanged("CustomTime");
                }
            }
        }

        /// <summary>
        /// Maps the name to a type label; the checks run in order, so a name starting with
        /// "Default" or "Mapped" (case-sensitive) gets the standard label even if it also contains
        /// "[local]". A null name ends in the catch and leaves the label unchanged.
        /// </summary>
        private void UpdateBackupsetType(string backupset)
        {
            try
            {
                if (backupset.StartsWith("Default") || backupset.StartsWith("Mapped"))
                {
                    BackupSetType = LocalizationUtility.GetLocalizationString("LBL_BKPSETTYPE_SCHCTRL");
                }
                else if (backupset.ToLowerInvariant().StartsWith("local") || backupset.ToLowerInvariant().Contains("[local]"))
                {
                    BackupSetType = LocalizationUtility.GetLocalizationString("LBL_LOCAL_BKPSETTYPE_SCHCTRL");
                }
                else if (backupset.ToLowerInvariant().StartsWith("express") || backupset.ToLowerInvariant().Contains("[express]"))
                {
                    BackupSetType = LocalizationUtility.GetLocalizationString("LBL_EXP_BKPSETTYPE_SCHCTRL");
                }
                else
                {
                    BackupSetType = LocalizationUtility.GetLocalizationString("LBL_BKPSETTYPE_SCHCTRL");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in UpdateBackupsetType : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Turning notification on selects errors-always as the default choice; turning it off
        /// clears both choices and the service's invalid-email and stay-on-tab flags, so an earlier
        /// invalid address no longer holds the user on the tab.
        /// </summary>
        public bool IsEmailNotifyChecked
        {
            get { return isEmailNotifyChecked; }
            set
            {
                if (isEmailNotifyChecked != value)
                {
                    isEmailNotifyChecked = value;
                    if (isEmailNotifyChecked)
                    {
                        IsNotifyErrorsAlwaysChecked = true;
                    }
                    else
                    {
                        IsNotifyErrorsAlwaysChecked = false;
                        IsNotifyErrorsOnFailureChecked = false;
                        ViewModelServices.ViewModelService.Instance.IsInvalidEmailEntered = false;
                        ViewModelServices.ViewModelService.Instance.IsStaySchedulerTabSelected = false;
                    }
                    RaisePropertyChanged("IsEmailNotifyChecked");
                }
            }
        }
        /// <summary>
        /// When shouldUpdateWeekdays is true, a change is copied to all seven days;
        /// UpdateIsDailySchedule clears that flag while it assigns, so its assignments leave the
        /// days alone. In both cases cutoff and email notice are switched off when neither daily,
        /// immediate nor hourly remains.
        /// </summary>
        public bool IsDailySchedule
        {
            get { return isDailySchedule; }
            set
            {
                if (isDailySchedule != value)
                {
                    isDailySchedule = value;
                    if (shouldUpdateWeekdays)
                    {
                        SetWeekDaysValue(value);
                    }
                    UpdateCutoffTimeIsChecked();
                    CheckEmailNotification();

                    RaisePropertyChanged("IsDailySchedule");
                }
            }
        }

        /// <summary>
        /// Email notice needs some schedule type, so it is cleared when daily, immediate and hourly
        /// are all off.
        /// </summary>
        private void CheckEmailNotification()
        {
            try
            {
                if (!this.IsDailySchedule && !this.IsImmediateBackupChecked && !this.IsHourlyScheduleChecked)
                {
                    IsEmailNotifyChecked = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CheckEmailNotification : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Cutoff follows the same rule as email notice: with no schedule type left it is switched
        /// off.
        /// </summary>
        private void UpdateCutoffTimeIsChecked()
        {
            if (this.IsDailySchedule == false && this.IsHourlyScheduleChecked == false && this.IsImmediateBackupChecked == false)
            {
                this.IsCutOffTimeChecked = false;
            }
        }

        /// <summary>
        /// Assigns the seven day flags one by one; each changed flag runs UpdateIsDailySchedule,
        /// which leaves IsDailySchedule matching the days once the last flag is set.
        /// </summary>
        private void SetWeekDaysValue(bool value)
        {
            IsMondayChecked = value;
            IsTuesdayChecked = value;
            IsWednesdayChecked = value;
            IsThursdayChecked = value;
            IsFridayChecked = value;
            IsSaturdayChecked = value;
            IsSundayChecked = value;
        }
        /// <summary>
        /// Every day setter follows this pattern: a changed value updates the field, then
        /// UpdateIsDailySchedule rederives daily mode and the DAILY or CUSTOM label before the
        /// change is announced.
        /// </summary>
        public bool IsMondayChecked
        {
            get { return isMondayChecked; }
            set
            {
                if (isMondayChecked != value)
                {
                    isMondayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsMondayChecked");
                }
            }
        }
        public bool IsTuesdayChecked
        {
            get { return isTuesdayChecked; }
            set
            {
                if (isTuesdayChecked != value)
                {
                    isTuesdayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsTuesdayChecked");
                }
            }
        }
        public bool IsWednesdayChecked
        {
            get { return isWednesdayChecked; }
            set
            {
                if (isWednesdayChecked != value)
                {
                    isWednesdayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsWednesdayChecked");
                }
            }
        }
        public bool IsThursdayChecked
        {
            get { return isThursdayChecked; }
            set
            {
                if (isThursdayChecked != value)
                {
                    isThursdayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsThursdayChecked");
                }
            }
        }

        /// <summary>
        /// Raises a change on every assignment; the first-login read writes the field directly and
        /// raises nothing.
        /// </summary>
        public string SchData
        {
            get { return schdata; }
            set
            {
                schdata = value;
                RaisePropertyChanged("SchData");
            }
        }

        public bool IsDisabledVisible
        {
            get { return isDisabledVisible; }
            set
            {
                isDisabledVisible = value;
                RaisePropertyChanged("IsDisabledVisible");
            }
        }
        public bool IsFridayChecked
        {
            get { return isFridayChecked; }
            set
            {

                if (isFridayChecked != value)
                {
                    isFridayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsFridayChecked");
                }
            }
        }
        public bool IsSaturdayChecked
        {
            get { return isSaturdayChecked; }
            set
            {
                if (isSaturdayChecked != value)
                {
                    isSaturdayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsSaturdayChecked");
                }
            }
        }
        public bool IsSundayChecked
        {
            get { return isSundayChecked; }
            set
            {
                if (isSundayChecked != value)
                {
                    isSundayChecked = value;
                    UpdateIsDailySchedule();
                    RaisePropertyChanged("IsSundayChecked");
                }
            }
        }

        public bool IsNotifyErrorsAlwaysChecked
        {
            get { return isNotifyErrorsAlwaysChecked; }
            set
            {
                if (isNotifyErrorsAlwaysChecked != value)
                {
                    isNotifyErrorsAlwaysChecked = value;
                    RaisePropertyChanged("IsNotifyErrorsAlwaysChecked");
                }
            }
        }

        public bool IsNotifyErrorsOnFailureChecked
        {
            get { return isNotifyErrorsOnFailureChecked; }
            set
            {
                if (isNotifyErrorsOnFailureChecked != value)
                {
                    isNotifyErrorsOnFailureChecked = value;
                    RaisePropertyChanged("IsNotifyErrorsOnFailureChecked");
                }
            }
        }
        public bool IsCutOffTimeChecked
        {
            get { return isCutOffTimeChecked; }
            set
            {
                if (isCutOffTimeChecked != value)
                {
                    isCutOffTimeChecked = value;
                    RaisePropertyChanged("IsCutOffTimeChecked");
                }
            }
        }
        /// <summary>
        /// Like the other lock properties below, it is set only by UpdateLockSchedularData and
        /// raises a change on every assignment, even an unchanged one.
        /// </summary>
        public bool IsNotifyOnDesktopLocked
        {
            get { return isNotifyOnDesktopLocked; }
            set
            {
                isNotifyOnDesktopLocked = value;
                RaisePropertyChanged("IsNotifyOnDesktopLocked");
            }
        }
        public bool IsStartBackupOnCompLocked
        {
            get { return isStartBackupOnCompLocked; }
            set
            {
                isStartBackupOnCompLocked = value;
                RaisePropertyChanged("IsStartBackupOnCompLocked");
            }
        }
        public bool IsCutOffTimeLocked
        {
            get { return isCutOffTimeLocked; }
            set
            {
                isCutOffTimeLocked = value;
                RaisePropertyChanged("IsCutOffTimeLocked");
            }
        }


        public bool IsDaysLocked
        {
            get { return isDaysLocked; }
            set
            {
                isDaysLocked = value;
                RaisePropertyChanged("IsDaysLocked");
            }
        }

        public bool IsTimeLocked
        {
            get { return isTimeLocked; }
            set
            {
                isTimeLocked = value;
                RaisePropertyChanged("IsTimeLocked");
            }
        }

        public bool IsEmailNotifyLocked
        {
            get { return isEmailNotifyLocked; }
            set
            {
                isEmailNotifyLocked = value;
                RaisePropertyChanged("IsEmailNotifyLocked");
            }
        }

        public bool IsDeleteLocked
        {
            get { return isDeleteLocked; }
            set
            {
                isDeleteLocked = value;
                RaisePropertyChanged("IsDeleteLocked");
            }
        }
        /// <summary>
        /// The field is assigned before the follow-up calls so they see immediate as on. Turning it
        /// on moves CustomTime to now, clears hourly through UpdateUncheckedValue and clears all
        /// days through UpdateDailySchedule; turning it off leaves the days alone. Cutoff and email
        /// notice are then cleared if no schedule type remains.
        /// </summary>
        public bool IsImmediateBackupChecked
        {
            get { return isImmediateBackupChecked; }
            set
            {
                if (isImmediateBackupChecked != value)
                {
                    isImmediateBackupChecked = value;
                    if (IsImmediateBackupChecked == true)
                    {
                        CustomTime = DateTime.Now;
                    }
                    // When hourly is cleared here, its setter sees immediate already on and so
                    // keeps cutoff and email notice.
                    UpdateUncheckedValue(0);
                    UpdateDailySchedule(value);
                    UpdateCutoffTimeIsChecked();
                    CheckEmailNotification();
                    RaisePropertyChanged("IsImmediateBackupChecked");
                }
            }
        }
        public string BackupSetType
        {
            get { return backupSetType; }
            set
            {
                backupSetType = value;
                RaisePropertyChanged("BackupSetType");
            }
        }

        /// <summary>
        /// Turning it on moves CustomTime an hour ahead and clears immediate and all days. Because
        /// the field is assigned first, the email and cutoff checks, including those run from the
        /// IsDailySchedule setter as the days are cleared, see hourly as on and keep both options.
        /// </summary>
        public bool IsHourlyScheduleChecked
        {
            get { return isHourlyScheduleChecked; }
            set
            {
                if (isHourlyScheduleChecked != value)
                {
                    isHourlyScheduleChecked = value;
                    if (IsHourlyScheduleChecked == true)
                    {
                        CustomTime = DateTime.Now.AddHours(1);
                    }
                    UpdateUncheckedValue(1);
                    CheckEmailNotification();
                    UpdateDailySchedule(value);
                    UpdateCutoffTimeIsChecked();
                    RaisePropertyChanged("IsHourlyScheduleChecked");
                }
            }
        }
        public bool IsNotifyOnDesktopChecked
        {
            get { return isNotifyOnDesktopChecked; }
            set
            {
                if (isNotifyOnDesktopChecked != value)
                {
                    isNotifyOnDesktopChecked = value;
                    RaisePropertyChanged("IsNotifyOnDesktopChecked");
                }
            }
        }

        public bool IsStartBackupOnCompOnChecked
        {
            get { return isStartBackupOnCompOnChecked; }
            set
            {
                if (isStartBackupOnCompOnChecked != value)
                {
                    isStartBackupOnCompOnChecked = value;
                    RaisePropertyChanged("IsStartBackupOnCompOnChecked");
                }
            }
        }

        public string EmailId
        {
            get
            {
                return emailId;
            }
            set
            {
                if (emailId != value)
                {
                    emailId = value;
                    RaisePropertyChanged("EmailId");
                }
            }
        }

        public bool FetchingData
        {
            get { return m_fetchingData; }
            set
            {
                m_fetchingData = value;
                RaisePropertyChanged("FetchingData");
            }
        }

        public bool IsBackButtonVisible
        {
            get { return isBackButtonVisible; }
            set
            {
                if (isBackButtonVisible != value)
                {
                    isBackButtonVisible = value;
                    RaisePropertyChanged("IsBackButtonVisible");
                }
            }
        }

        public DateTime CutoffTimerText
        {
            get { return cutoffTimerText; }
            set
            {
                if (cutoffTimerText != value)
                {
                    cutoffTimerText = value; RaisePropertyChanged("CutoffTimerText");
                }
            }
        }

        /// <summary>
        /// Ignores null, so after the constructor the model is never null and callers read
        /// SchedulerRecords without a null check.
        /// </summary>
        public SchedulerJsonModel SchedulerModel
        {
            get { return schedulerModel; }
            set
            {
                if (value != null)
                {
                    schedulerModel = value;
                }
            }
        }

        /// <summary>
        /// Copy of the selection taken when the dropdown is filled; GoToPreviousTabCommandExecute
        /// passes it back to the service.
        /// </summary>
        public string ScheduledBackupSet
        {
            get { return scheduledBackupSet; }
            set
            {
                if (scheduledBackupSet != value)
                {
                    scheduledBackupSet = value;
                    UpdateBackupsetType(selectedBackupSet);
                    RaisePropertyChanged("ScheduledBackupSet");
                }
            }
        }

        /// <summary>
        /// Ignores null and the instance already held; LoadAllScheduledItems assigns the result of
        /// ClearAllItems here before refilling it.
        /// </summary>
        public ObservableCollection<SchedulerDataModel> SchedulerAllItems
        {
            get { return schedulerAllItems; }
            set
            {
                if (value != null && this.SchedulerAllItems != value)
                {
                    schedulerAllItems = value;
                    RaisePropertyChanged("SchedulerAllItems");
                }
            }
        }

        public ObservableCollection<EmailData> AvailableEmailData
        {
            get { return availableEmailData; }
            set
            {
                if (value != null && availableEmailData != value)
                {
                    availableEmailData = value;
                    RaisePropertyChanged("AvailableEmailData");
                }
            }
        }

        /// <summary>
        /// Selecting a row pushes its set name into SelectedBackupSet, which loads that set's
        /// preferences; null and the current row are ignored, so reselecting the same row does
        /// nothing.
        /// </summary>
        public SchedulerDataModel SelectedSchedulerItem
        {
            get { return selectedSchedulerItem; }
            set
            {
                if (value != null && this.SelectedSchedulerItem != value)
                {
                    selectedSchedulerItem = value;
                    this.SelectedBackupSet = value.BackupSetName;
                    RaisePropertyChanged("SelectedSchedulerItem");
                }
            }
        }
        /// <summary>
        /// Every assignment, even of the current value, runs the whole block. The list is rebuilt
        /// when its row count differs from the record count, and the first row's set becomes the
        /// selection, loading its preferences. An empty list forces the value to false and shows
        /// the no-jobs popup unless ShowNoScheduleMessage is false.
        /// </summary>
        public bool IsAllScheduledJobsVisible
        {
            get { return isAllScheduledJobsVisible; }
            set
            {
                isAllScheduledJobsVisible = value;
                if (SchedulerAllItems.Count != SchedulerModel.SchedulerRecords.Count)
                {
                    LoadAllScheduledItems();
                }
                if (SchedulerAllItems.Count > 0)
                {
                    SelectedSchedulerItem = SchedulerAllItems.FirstOrDefault();
                    SelectedBackupSet = SelectedSchedulerItem.BackupSetName;
                    // Hiding the list while its first row names a set the dropdown does not
                    // contain moves the selection to BackupSetItems[0].
                    if (!value && BackupSetItems!=null && BackupSetItems.Count > 0 && !BackupSetItems.Contains(selectedBackupSet))
                    {
                        this.SelectedBackupSet = BackupSetItems[0];
                    }

                }
                else
                {
                    if (ShowNoScheduleMessage == true)
                    {
                        BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_NO_SCH_JOBS")), PopupType.ERROR, WindowType.NORMAL);
                    }
                    isAllScheduledJobsVisible = false;
                }
                RaisePropertyChanged("IsAllScheduledJobsVisible");
            }
        }

        public bool IsValidSchedule
        {
            get
            {
                return isValidSchedule;
            }
            set
            {
                if (isValidSchedule != value)
                {
                    isValidSchedule = value;
                    RaisePropertyChanged("IsValidSchedule");
                }
            }
        }

        #endregion
        /// <summary>
        /// Rebuilds the jobs list from the records on the captured UI context with Send, so the
        /// caller waits for the rebuild. Each row gets the user name, set name and next transfer
        /// time; the row whose RecordNo equals the header's cur_rec, ignoring case, gets the
        /// localized in-progress status that DeleteCommandExecute and CheckModifyingParameters
        /// test. With no records the list is only cleared.
        /// </summary>
        private void LoadAllScheduledItems()
        {
            try
            {
                if (SchedulerModel != null && SchedulerModel.SchedulerRecords.Count > 0)
                {
                    uiContext.Send(x =>
                    {
                        try
                        {
                            SchedulerAllItems = SchedulerAllItems.ClearAllItems();
                            foreach (BackupSetRecords backupSet in SchedulerModel.SchedulerRecords)
                            {
                                SchedulerDataModel record = new SchedulerDataModel();
                                record.UserName = backupSet.Value.UserName;
                                record.NextTransferTime = Util.LongtoDatetime(backupSet.Value.NextTransferTime.ToString());
                                record.BackupSetName = backupSet.Value.BackupSetName;
                                // With cur_rec "2", the record numbered "2" is shown as in
                                // progress and every other row has an empty status.
                                if ((backupSet.Value.RecordNo != null) && (backupSet.Value.RecordNo.ToLower() == SchedulerModel.CurrentRecord.ToLower()))
                                {
                                    record.Status = LocalizationUtility.GetLocalizationString("MSG_INPRGS");
                                }
                                else
                                {
                                    record.Status = "";
                                }
                                SchedulerAllItems.Add(record);
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace($"Error in SchedulerViewModel.LoadAllScheduledItems (UI Context1): {ex.Message.ToString()}");
                        }
                    }, null);
                }
                else if(SchedulerModel.SchedulerRecords.Count == 0)
                {
                    uiContext.Send(x =>
                    {
                        try
                        {
                            SchedulerAllItems = SchedulerAllItems.ClearAllItems();
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace($"Error in SchedulerViewModel.LoadAllScheduledItems (UI Context2): {ex.Message.ToString()}");
                        }
                    }, null);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SchedulerViewModel.LoadAllScheduledItems: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Used when immediate or hourly is turned on: the seven days are cleared with
        /// shouldUpdateCustomSchedule set, so each UpdateIsDailySchedule keeps daily off, and daily
        /// is then set off explicitly. Nothing happens when value is false.
        /// </summary>
        private void UpdateDailySchedule(bool value)
        {
            if (value)
            {
                shouldUpdateCustomSchedule = true;
                this.IsMondayChecked = false;
                this.IsTuesdayChecked = false;
                this.IsWednesdayChecked = false;
                this.IsThursdayChecked = false;
                this.IsFridayChecked = false;
                this.IsSaturdayChecked = false;
                this.IsSundayChecked = false;
                IsDailySchedule = false;
                shouldUpdateCustomSchedule = false;
            }
        }

        /// <summary>
        /// Keeps immediate and hourly exclusive: 0 means immediate was just changed and clears
        /// hourly, 1 means hourly was just changed and clears immediate; other codes do nothing.
        /// </summary>
        private void UpdateUncheckedValue(int backupValue)
        {
            try
            {
                switch (backupValue)
                {
                    case 0:
                        if (IsImmediateBackupChecked == true && IsHourlyScheduleChecked == true)
                        {
                            IsHourlyScheduleChecked = false;
                        }
                        break;
                    case 1:
                        if (IsHourlyScheduleChecked == true && IsImmediateBackupChecked == true)
                        {
                            IsImmediateBackupChecked = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.UpdateUncheckedValue: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handler for the visibility event. With status true after a save was stopped by an
        /// invalid address, it only resets the invalid-address and stay-on-tab flags and requests
        /// focus for the email box. Otherwise it may open the all-jobs list for a tray launch,
        /// takes a set name waiting from the activity logs and clears it so it is used once,
        /// refreshes locks and clears the tray flag. Status true then fills the dropdown; status
        /// false checks for unsaved changes.
        /// </summary>
        public void InitializeSchedulerTabSettings(bool status, string backupSetName = "")
        {
            try
            {
                if (status && ViewModelServices. ViewModelService.Instance.IsInvalidEmailEntered)
                {
                    ViewModelServices.ViewModelService.Instance.IsInvalidEmailEntered = false;
                    ViewModelServices.ViewModelService.Instance.IsStaySchedulerTabSelected = false;
                    ViewModelServices.ViewModelService.Instance.BringShedulerEmailFocus = true;
                    return;
                }
                RequestFromTrayToLaunchAllScheduledJobs();
                if (!string.IsNullOrEmpty(ViewModelServices.ViewModelService.Instance.ActivityLogsSelectedBackupsetName))
                {
                    backupSetName = ViewModelServices.ViewModelService.Instance.ActivityLogsSelectedBackupsetName;
                    ViewModelServices.ViewModelService.Instance.ActivityLogsSelectedBackupsetName = string.Empty;
                }
                UpdateLockSchedularData(CurrentUserData.Username);
                ViewModelServices.ViewModelService.Instance.IsSchedulerLaunchedFromTray = false;
                if (status)
                {
                    ObjUtil.Write_UITrace("InitializeScheduler with status = " + status.ToString() + " and backupsetname = " + backupSetName);
                    GetItems(backupSetName);
                }
                else
                {
                    // The controls are captured as a new record and compared with the stored one
                    // through SchedulerRecord.Equals, or, when the set has no record, tested
                    // against the default of nothing checked.
                    bool isSchedulerChanged = false;
                    SchedulerRecord schedulerRecord = CreateNewSchedulerRecord();

                    if (SchedulerModel.SchedulerRecords.Count > 0)
                    {
                        if (SchedulerModel.SchedulerRecords.ContainsKey(SelectedBackupSet))
                        {
                            SchedulerRecord loadedschedulerRecord = LoadSchedulerRecord(SelectedBackupSet);
                            isSchedulerChanged = !(schedulerRecord.Equals(loadedschedulerRecord));
                        }
                        else
                        {
                            isSchedulerChanged = !IsEqualToDefault();
                        }
                    }
                    else
                    {
                        isSchedulerChanged = !IsEqualToDefault();
                    }
                    // Accepting saves through the normal save path; declining restores the stored
                    // record or the defaults and clears the stay-on-tab flag.
                    if (isSchedulerChanged)
                    {
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_SETTINGS_CHANGED"), PopupType.QUESTION, WindowType.NORMAL))
                        {
                            SaveChangesCommandExecute(shouldShowSavedMessage: false);
                        }
                        else
                        {
                            if (SchedulerModel.SchedulerRecords.Count < 1 || !SchedulerModel.SchedulerRecords.ContainsKey(SelectedBackupSet))
                            {
                                SetControlsToDefaults(SelectedBackupSet);
                            }
                            else if (SchedulerModel.SchedulerRecords.ContainsKey(SelectedBackupSet))
                            {
                                SetPreferencesForSelectedBackupset(SelectedBackupSet);
                            }
                            ViewModelServices.ViewModelService.Instance.IsStaySchedulerTabSelected = false;
                        }
                    }
                    if (IsAllScheduledJobsVisible)
                    {
                        IsAllScheduledJobsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in SchedulerViewModel.InitializeSchedulerTabSettings: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// True when no day, immediate, hourly or cutoff option is on; email and desktop settings
        /// are not considered. SaveChanges turns such a save of a stored set into a delete, and
        /// InitializeSchedulerTabSettings treats it as unchanged for a set with no record.
        /// </summary>
        private bool IsEqualToDefault()
        {
            return !(IsMondayChecked || IsTuesdayChecked || IsWednesdayChecked || IsThursdayChecked || IsFridayChecked || IsSaturdayChecked || IsSundayChecked ||
                    IsImmediateBackupChecked || IsHourlyScheduleChecked || IsCutOffTimeChecked );
        }

        public void OnShouldUpdateCustomSchedule(bool value)
        {

        }

        /// <summary>
        /// True when at least one day is ticked; together with a CustomTime other than
        /// DateTime.MinValue it is required before a day schedule's next run is computed.
        /// </summary>
        private bool IsAnyDayChecked()
        {
            return (IsMondayChecked || IsTuesdayChecked || IsThursdayChecked || IsWednesdayChecked || IsFridayChecked || IsSaturdayChecked || IsSundayChecked);
        }
    }

}
