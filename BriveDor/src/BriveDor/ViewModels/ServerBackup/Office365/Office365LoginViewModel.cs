/*
 * Handles the Office 365 sign-in reply. The constructor captures the creating thread's
 * SynchronizationContext and subscribes to TCP messages. When a successful Office365Login reply
 * arrives, the mailbox names are sorted and turned into one collection, which the backup and
 * restore view models then share. The login view is then hidden in favour of whichever tab the
 * shared control view model has selected, while a failed login shows an error box instead. All UI
 * changes go synchronously through the captured context, because the message handler may run off
 * the UI thread.
 */
using System;
using BriveDor.ViewModels.BaseViewModels;
using System.Collections.ObjectModel;
using GarviNix.TCP;
using System.Linq;
using BriveDor.ViewModels.ViewModelServices;
using System.Collections.Generic;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System.Threading;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    public class Office365LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Captured in the constructor, so this view model must be created on the UI thread; if
        /// Current was null, each Send throws and the handler's outer catch only logs it.
        /// </summary>
        private SynchronizationContext uiContext;
        public Office365BackupViewModel Office365Backup { get; set; }
        public Office365RestoreViewModel Office365Restore { get; set; }
        public string UserName { get; internal set; }

        private bool _adminMessageVisible;
        public event EventHandler<EventArgs> OnLogin;

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged, unlike the
        /// mailbox and popup properties.
        /// </summary>
        public bool AdminMessageVisible
        {
            get { return _adminMessageVisible; }
            set
            {
                _adminMessageVisible = value;
                RaisePropertyChanged("AdminMessageVisible");
            }
        }
        /// <summary>
        /// Set true by a successful login reply and not reset here; the control view model reads it
        /// to decide whether tab commands switch the inner views.
        /// </summary>
        public bool IsLoginSuccess { get; set; }
        private ObservableCollection<Office365MailBoxDetails> _office365BackupMailBoxes;

        public ObservableCollection<Office365MailBoxDetails> Office365BackupMailBoxes
        {
            get { return _office365BackupMailBoxes; }
            set
            {
                if (_office365BackupMailBoxes != value)
                {
                    _office365BackupMailBoxes = value;
                    RaisePropertyChanged("Office365BackupMailBoxes");
                }
            }
        }
        private bool _isOffice365LoginViewVisible;
        public bool IsOffice365LoginViewVisible
        {
            get { return _isOffice365LoginViewVisible; }
            set
            {
                _isOffice365LoginViewVisible = value;
                RaisePropertyChanged("IsOffice365LoginViewVisible");
            }
        }
        private bool isServerPopupVisible;
        public bool IsServerPopupVisible
        {
            get { return isServerPopupVisible; }
            set
            {
                if (isServerPopupVisible != value)
                {
                    isServerPopupVisible = value;
                    RaisePropertyChanged("IsServerPopupVisible");
                }
            }
        }

        public Office365LoginViewModel(Office365BackupViewModel office365BackupVM, Office365RestoreViewModel office365RestoreVM)
        {
            Office365Backup = office365BackupVM;
            Office365Restore = office365RestoreVM;
            IsOffice365LoginViewVisible = true;
            Office365BackupMailBoxes = new ObservableCollection<Office365MailBoxDetails>();
            uiContext = SynchronizationContext.Current;
            // The handler receives every TCP message from the client and filters for
            // Office365Login replies itself.
            GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
            ViewModelService.Instance.ServerPopupVisibilityChangedEvent += ViewModelService_ServerPopupVisibleEventHandler;
        }
        private void ViewModelService_ServerPopupVisibleEventHandler(bool isServerPopupVisible)
        {
            this.IsServerPopupVisible = isServerPopupVisible;
        }
        /// <summary>
        /// Only Office365Login replies are handled; every other message is ignored.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is AdvanceBackupResponse)
                {
                    AdvanceBackupResponse response = message as AdvanceBackupResponse;
                    if (response.CommandType == AdvanceCommands.Office365Login)
                    {
                        if (!response.IsSuccess)
                        {
                            ObjUtil.Write_Trace("Office365Login - Error Message: " + response.ErrorMessage.ToString());
                            string sErrorMessage = string.Empty;
                            // A 404 or 401 in the server text gets the same credential-mismatch
                            // lead-in, with the raw text appended as the reason; any other error
                            // is shown as is.
                            if (response.ErrorMessage.Contains("(404)"))
                                sErrorMessage = "Unable to connect to server. Username or password mismatch." + "\n\n" + "Reason: " + response.ErrorMessage;
                            else if (response.ErrorMessage.Contains("(401)"))
                                sErrorMessage = "Unable to connect to server. Username or password mismatch." + "\n\n" + "Reason: " + response.ErrorMessage;
                            else
                                sErrorMessage = response.ErrorMessage;

                            // Send runs the message box on the UI thread and waits for that call
                            // to return before the handler exits.
                            uiContext.Send(x =>
                                BriveDorMessageBoxForm.Show(sErrorMessage, PopupType.Information), null
                            );
                            return;
                        }
                        // The flag is set before the mailbox list is checked, so it stays true
                        // even when the reply carries no mailboxes.
                        IsLoginSuccess = true;
                        ObservableCollection<Office365MailBoxDetails> databases = new ObservableCollection<Office365MailBoxDetails>();
                        if (response.Response != null)
                        {
                            // If Response is not a List<string>, result is null and Sort throws;
                            // the outer catch logs that after IsLoginSuccess was already set.
                            List<string> result = response.Response as List<string>;

                            // Sorted with the default string comparer before the collection is
                            // built, so mailboxes appear in alphabetical order.
                            result.Sort();

                            uiContext.Send(x =>
                            {
                                getOffice365BackupData(result);
                                // Both view models receive the very same collection instance, so
                                // later Clear and Add calls on it show up in all three.
                                Office365Backup.Office365BackupMailBoxes = Office365Restore.Office365RestoreMailBoxes = Office365BackupMailBoxes;
                                Office365Restore.UserName = UserName;
                            }, null);

                            // databases now points at the filled shared collection; when Response
                            // is null it stays the new empty one, which triggers the no-mailbox
                            // message below.
                            databases = Office365BackupMailBoxes;

                            try
                            {
                                string FinalResult = string.Empty;
                                // Builds a log line such as "#alpha#beta" for mailboxes alpha and
                                // beta.
                                foreach (Office365MailBoxDetails database in databases)
                                {
                                    FinalResult = FinalResult + "#" + database.MailBoxName;
                                }

                                ObjUtil.Write_UITrace("Office365 Login output: " + FinalResult);
                            }
                            catch (Exception ex)
                            {
                                ObjUtil.Write_UITrace("Error in Office365LoginViewModel.Instance_MessageReceived" + ex.ToString());
                            }
                        }
                        // The backup set content loads even when the count check below then stops
                        // the login flow.
                        uiContext.Send(x =>
                           {
                               Office365Backup.LoadOffice365BkpSetContent(Constants.OFFICE365_BKPSET);
                           }, null);
                        // With no mailboxes the login view stays visible and no inner view is
                        // switched.
                        if (databases == null || databases.Count <= 0)
                        {
                            uiContext.Send(x =>
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_OFFICE365_NO_DBS"), PopupType.Information), null
                            );
                            ObjUtil.Write_Trace(GarviNix.AppResource.MKeys.MSG_OFFICE365_NO_DBS);
                            return;
                        }
                        // Hides the login view and shows the inner view that matches the shared
                        // control view model's current tab flag.
                        uiContext.Send(x =>
                          {
                              IsOffice365LoginViewVisible = false;
                              if (Office365ControlViewModel.GetInstance.Office365Backup)
                              {
                                  Office365ControlViewModel.GetInstance.Office365BackupVM.IsOffice365BackupVisible = true;
                                  Office365ControlViewModel.GetInstance.Office365RestoreVM.IsOffice365RestoreVisible = false;
                              }
                              else
                              {
                                  Office365ControlViewModel.GetInstance.Office365BackupVM.IsOffice365BackupVisible = false;
                                  Office365ControlViewModel.GetInstance.Office365RestoreVM.IsOffice365RestoreVisible = true;
                              }
                          }, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365LoginViewModel.Instance_MessageReceived" + ex.ToString());
            }
        }
        /// <summary>
        /// Clears and refills the collection in place rather than replacing it, which keeps the
        /// reference the backup and restore view models hold. It is called inside uiContext.Send so
        /// the bound collection changes on the UI thread, and a null list leaves it empty.
        /// </summary>
        private void getOffice365BackupData(List<string> MailBoxes)
        {
            try
            {
                Office365BackupMailBoxes.Clear();
                if (MailBoxes != null)
                {
                    foreach (string MailBox in MailBoxes)
                    {
                        Office365BackupMailBoxes.Add(new Office365MailBoxDetails(MailBox));
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365LoginViewModel.getOffice365BackupData" + ex.ToString());
            }
        }
        /// <summary>
        /// Called by the control view model's LoadLoginScreen; the null-conditional call makes it a
        /// no-op when OnLogin has no subscribers.
        /// </summary>
        internal void RaiseLoginScreenEvent()
        {
            OnLogin?.Invoke(this, new EventArgs());
        }
    }
}
