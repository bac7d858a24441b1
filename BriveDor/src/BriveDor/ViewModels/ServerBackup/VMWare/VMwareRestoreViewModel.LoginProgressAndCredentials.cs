/*
 * Drives the restore side of the VMware screen: it checks and starts an ESXi/vCenter login, opens
 * folder pickers for the temp path, the backup set folder and the virtual-disk destination, and
 * follows a running restore through progress and completion events from
 * TCPClientOperations.Instance. When a completion for "VMRestore" arrives, both event handlers are
 * unsubscribed first, the progress UI is reset on the dispatcher, and then the per-VM result file
 * is read, deleted and shown as a summary. Saved logins live in VMWareDictLoginDetails and
 * VMWareIPcomboBoxitems, which the remove commands keep in step before rewriting the credential
 * store. SelectedVMs items are watched so IsFormValid stays current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using GarviNix;
using GarviNix.Log;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using AttributeDetails = Client.Utility.AttributeDetails;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, TreeControls.Tree.ITreeModel
    {
        /// <summary>
        /// Temp folder used by VMware restore; filled from the local folder picker in
        /// TempPathFileBrowserCommandExecute, and only raises a change notification when the new
        /// value differs.
        /// </summary>
        public string VMWareTempPath
        {
            get { return _vMWareTempPath; }
            set
            {
                if (_vMWareTempPath != value)
                {
                    _vMWareTempPath = value;
                    this.RaisePropertyChanged("VMWareTempPath");
                }
            }
        }


        /// <summary>
        /// Validates the login fields in a fixed order: the IP must match the IPv4 pattern, then
        /// port, user name and password must be non-empty. Each failure shows one localized
        /// message, with "/vCenter" appended in backup mode, and returns. The login itself is only
        /// awaited in restore mode when vSphere restore is chosen and virtual-disk restore is not.
        /// </summary>
        public async void LogintoELXiCommandExecute(object o)
        {
            try
            {
                // While the connecting label is showing, the Connect button is hidden and Next
                // disabled so a second attempt can't start from the UI.
                if (VMWareConnectingLabelVisible)
                {
                    IsConnectButtonVisible = false;
                    NextButtonEnabled = false;
                }
                // Captured before any await, so uiContext holds the context of the calling (UI)
                // thread.
                uiContext = SynchronizationContext.Current;
                IsVMWareLoginErrorMessageVisible = false;
                Regex regex = new Regex("^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
                if (String.IsNullOrEmpty(VMWareIPAdress) || !regex.IsMatch(VMWareIPAdress))
                {
                    VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_1");
                    if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                    {
                        VMWareLoginErrorMessage += "/vCenter";
                    }
                    IsVMWareLoginErrorMessageVisible = true;
                    return;
                }
                else
                {
                    // Runs as soon as the IP passes, so VMwareVersion in the IBCOMMON profile is
                    // cleared even when a later field check fails.
                    ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareVersion", string.Empty);
                }
                // Only entered when some field is empty. The checks return on the first problem,
                // so with both port and user name empty only VMWARE_LOGIN_ERR_2 is shown.
                if (String.IsNullOrEmpty(VMWareIPAdress) ||
                    String.IsNullOrEmpty(VMWarePort) ||
                    String.IsNullOrEmpty(VMWarePassword) ||
                    String.IsNullOrEmpty(VMWareUserName))
                {
                    {
                        IPAddress IP = null;
                        // The IP is checked again here with IPAddress.TryParse on the trimmed
                        // text.
                        if (string.IsNullOrEmpty(VMWareIPAdress) || !IPAddress.TryParse(VMWareIPAdress.Trim(), out IP))
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_1");
                            if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            {
                                VMWareLoginErrorMessage += "/vCenter";
                            }
                            IsVMWareLoginErrorMessageVisible = true;
                            return;
                        }
                        if (String.IsNullOrEmpty(VMWarePort))
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_2");
                            if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            {
                                VMWareLoginErrorMessage += "/vCenter";
                            }
                            IsVMWareLoginErrorMessageVisible = true;
                            return;
                        }
                        if (String.IsNullOrEmpty(VMWareUserName))
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_3");
                            if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            {
                                VMWareLoginErrorMessage += "/vCenter";
                            }
                            IsVMWareLoginErrorMessageVisible = true;
                            return;
                        }
                        if (String.IsNullOrEmpty(VMWarePassword))
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_4");
                            if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                            {
                                VMWareLoginErrorMessage += "/vCenter";
                            }
                            IsVMWareLoginErrorMessageVisible = true;
                            return;
                        }
                    }
                }
                VMwareLoginCommand objCmd = new VMwareLoginCommand(VMWareIPAdress, VMWarePort, VMWareUserName, VMWarePassword, VMwarehostType);
                // Copies taken before the await so the login uses the values as they were when the
                // command ran.
                string vIPAdress = VMWareIPAdress, Username = VMWareUserName, Password = VMWarePassword, VMPort = VMWarePort;
                if (!ServerBackupViewModel.Instance.IsVMWareBackupRadioButton && !IsVirtualDiskRestoreSelected && IsVSphereRestoreSelected)
                {
                    await PerformVMwareRestoreLoginAsync(vIPAdress, Username, Password, VMPort);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drops the pending login request, hides the connecting label, lets ShowConnectButton
        /// decide whether Connect reappears, and re-enables Back.
        /// </summary>
        private void CancelVMwareRestoreLoginCommandExecute(object o)
        {
            try
            {
                InvalidateVmwareRestoreLoginRequest();
                VMWareConnectingLabelVisible = false;
                IsConnectButtonVisible = ShowConnectButton();
                IsBackButtonEnabled = true;
            }
            catch (Exception exp)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(exp));
            }
        }

        /// <summary>
        /// Shows a local-folder tree dialog owned by the window that contains obj, disabling that
        /// owner first. Returns the selected item's FullPath, or an empty string when the dialog is
        /// cancelled, nothing is selected, the path is blank or anything throws.
        /// </summary>
        private String GetSelectedPath(String title, object obj)
        {
            try
            {

                TreeViewWindow folderbrowser = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.Local, false, null, FileSelectionType.None, true);
                // If obj is not a UserControl this is null, Window.GetWindow then throws
                // ArgumentNullException, and the catch returns an empty string.
                UserControl usercontrol = obj as UserControl;
                folderbrowser.Owner = Window.GetWindow(usercontrol);
                folderbrowser.Owner.IsEnabled = false;
                if (folderbrowser.ShowDialog().Value && folderbrowser.CustomTree.SelectedTreeItem != null)
                {
                    String Path = folderbrowser.CustomTree.SelectedTreeItem.FullPath;

                    if (!String.IsNullOrWhiteSpace(Path))
                    {
                        return Path;
                    }
                }
                return String.Empty;
            }
            catch (Exception exp)
            {
                String exstr = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + exp.ToString();
                ObjUtil.Write_UITrace(exstr);
                return String.Empty;
            }
        }

        /// <summary>
        /// Accepts only a folder named VMWARE_BKP_FOLDER_BKP or VMWARE_BKP_FOLDER_TWO_STEP. Picking
        /// one sets VMWareBackupSetFolder and IsBackupSetFolderSelected, and IsRestoreFromBKPFolder
        /// tells which of the two it was. Any other folder shows a warning and reopens the picker.
        /// </summary>
        private String GetSelectedPathforRestore(String title, object obj)
        {
            try
            {
                TreeViewWindow folderbrowser = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.Local, false, null, FileSelectionType.None, true);
                UserControl usercontrol = obj as UserControl;
                folderbrowser.Owner = Window.GetWindow(usercontrol);
                folderbrowser.Owner.IsEnabled = false;
                bool? result = folderbrowser.ShowDialog();
                String Path = String.Empty;

                // A cancelled or closed dialog (false or null) falls to the else branch and
                // returns the still-empty Path.
                if (result.HasValue && result.Value)
                {
                    DirectoryNodeViewModel selectedItem = folderbrowser.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel;
                    if (selectedItem != null)
                    {
                        String selectedfoldername = selectedItem.Name;
                        Path = selectedItem.FullPath;
                        // A blank path is returned without setting any of the backup-set flags.
                        if (String.IsNullOrWhiteSpace(Path))
                        {
                            return Path;
                        }
                        // The single | evaluates both comparisons; the result is the same as with
                        // ||.
                        if (selectedfoldername == Constants.VMWARE_BKP_FOLDER_BKP |
                            selectedfoldername == Constants.VMWARE_BKP_FOLDER_TWO_STEP)
                        {
                            if (selectedfoldername == Constants.VMWARE_BKP_FOLDER_BKP)
                            {
                                IsRestoreFromBKPFolder = true;
                                VMWareBackupSetFolder = Path;
                                IsBackupSetFolderSelected = true;
                                ObjUtil.Write_Trace("VmWare_Restore_Assigned_Bkp_selectedPath: " + Path);
                            }
                            else
                            {
                                IsRestoreFromBKPFolder = false;
                                VMWareBackupSetFolder = Path;
                                IsBackupSetFolderSelected = true;
                                ObjUtil.Write_Trace("VmWare_Restore_Assigned_TwoStep_selectedPath: " + Path);
                            }
                        }
                        else
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_BACKUP_FOLDER") + "'"
                            + Constants.VMWARE_BKP_FOLDER_BKP + "' or '" + Constants.VMWARE_BKP_FOLDER_TWO_STEP + "'", PopupType.WarningMessageAlert, WindowType.Modern, false);
                            // Each rejected pick opens a fresh dialog and returns that call's
                            // result, so the loop ends only on a valid folder or a cancel.
                            return GetSelectedPathforRestore(title, obj);
                        }

                    }
                }
                else
                {
                    return Path;
                }

                // Reached after OK when the selection is not a DirectoryNodeViewModel, returning
                // an empty string.
                return Path;
            }
            catch (Exception exp)
            {
                String exstr = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + exp.ToString();

                ObjUtil.Write_UITrace(exstr);
                return String.Empty;
            }
        }

        /// <summary>
        /// A cancelled or empty pick leaves the previous VMWareTempPath unchanged.
        /// </summary>
        private void TempPathFileBrowserCommandExecute(object o)
        {
            String Title = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR");
            String tempPath = GetSelectedPath(Title, o);
            if (!string.IsNullOrEmpty(tempPath))
            {
                VMWareTempPath = tempPath;
            }
        }

        /// <summary>
        /// Splits Contents on "::" keeping empty parts ("a::::b" gives "a", "", "b") and parses
        /// them as a "restore" progress record. The record only reaches the progress view, and the
        /// tab is only shown, when parsing returns details and the progress view is not paused.
        /// </summary>
        private void ParseProgressMessage(ProgressResponse response)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = response.ProfileName;
                AttributeDetails attributeDetails = ProgressParser.GetAttributeDetailsFromXml(response.Contents.Split(new string[] { "::" }, StringSplitOptions.None), "restore");
                if (attributeDetails != null && !RestoreProgressViewModel.Instance.IsBackupPaused)
                {
                    RestoreProgressViewModel.Instance.FillVmwareRestoreProgress(attributeDetails);
                    IsRestoreProgressTabVisible = true;
                }
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ParseProgressMessage: " + exp.Message.ToString());
            }
        }

        /// <summary>
        /// Handler for TCPClientOperations progress events; it records the profile name before
        /// parsing.
        /// </summary>
        public void RestoreProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = e.ProfileName;
                ParseProgressMessage(e);
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreProgressResponseReceived: " + exp.Message.ToString());
            }
        }

        /// <summary>
        /// Runs the reset synchronously on the UI dispatcher, so it can be called from a non-UI
        /// thread and the bound properties change on the UI thread. It is the same reset as on
        /// completion, without unsubscribing.
        /// </summary>
        public void DisableVmwareProgressControls()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
            {
                IsRestoreProgressTextVisible = false;
                IsVMWareRestoreInProgress = false;
                IsRestoreProgressTabVisible = false;
                if (IsSnapshotViewVisible)
                {
                    IsSnapshotBackButtonEnabled = true;
                }
                VmwareRestoreProgressInstance.IsElapsedTimeVisible = false;
                VmwareRestoreProgressInstance.ProgressReset(true);
                VmwareRestoreProgressInstance.HeaderText = string.Empty;
            });
            }
            catch(Exception exp)
            {
                ObjUtil.Write_UITrace("Error in VmwareRestoreViewModel.DisableVmwareProgressControls: " + exp.Message.ToString());
            }
            
        }
        /// <summary>
        /// Unsubscribes both TCP handlers before touching the UI, so no further progress or
        /// completion events reach this instance until they are subscribed again.
        /// isVMWareRestoreProgressSubScribed records that state.
        /// </summary>
        public void RestoreCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                TCPClientOperations.Instance.RestoreProgressResponseReceived -= RestoreProgressResponseReceived;
                TCPClientOperations.Instance.RestoreCompletedMessageReceived -= RestoreCompletedMessageReceived;
                ViewModelService.Instance.IsRestoreInProgress = false;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    isVMWareRestoreProgressSubScribed = false;
                
                IsRestoreProgressTextVisible = false;
                IsVMWareRestoreInProgress = false;
                IsRestoreProgressTabVisible = false;
                // Returning to vSphere restore mode re-enables the login path in
                // LogintoELXiCommandExecute.
                IsVSphereRestoreSelected = true;
                if (IsSnapshotViewVisible)
                {
                    IsSnapshotBackButtonEnabled = true;
                }
                VmwareRestoreProgressInstance.IsElapsedTimeVisible = false;
                VmwareRestoreProgressInstance.ProgressReset(true);
                VmwareRestoreProgressInstance.HeaderText = string.Empty;
                });
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Error in VmwareRestoreViewModel.RestoreCompletedMessageReceived: " + exp.Message.ToString());
            }
            finally
            {
                // In finally, so the summary still appears for "VMRestore" even if the UI reset
                // above threw.
                if (e.OpType.Equals("VMRestore")) ShowSummaryDialogBoxForOnlineRestore();
            }
        }

        /// <summary>
        /// Reads IBCOMMON\&lt;user&gt;\VMwareStreamingRestoresetDataResult.txt, where each line is
        /// "&lt;vm&gt;\Success" or "&lt;vm&gt;\Failed" and other lines are ignored. The VM names
        /// are sorted into two lists and joined into one message that the user sees on the UI
        /// thread. If the file cannot be read, ReadAllLines throws, the error is logged and no
        /// dialog appears.
        /// </summary>
        private void ShowSummaryDialogBoxForOnlineRestore()
        {

            try
            {
                PopupResult result;
                // Both lists are cleared first so names from an earlier restore don't carry over.
                VmwarerestoreVMSuccess.Clear();
                VMwarerestoreVMFailure.Clear();
                string fileName = "VMwareStreamingRestoresetDataResult";
                string filePath = Util.GetAppDataPath() + "IBCOMMON\\" + CurrentUserData.Username + '\\' + fileName + ".txt";
                var lines = File.ReadAllLines(filePath);
                StringBuilder resultStringBuilder = new StringBuilder();
                resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY1"));
                resultStringBuilder.AppendLine();
                {
                    foreach (string line in lines)
                    {
                        // For example, "VM01\Success" adds "VM01" to the success list; the suffix
                        // test ignores case.
                        if (line.EndsWith("\\Success", StringComparison.OrdinalIgnoreCase))
                        {
                            // Remove "\Success" from the end of the line
                            string vmname = line.Substring(0, line.LastIndexOf("\\Success"));
                            VmwarerestoreVMSuccess.Add(vmname);
                        }
                        else if (line.EndsWith("\\Failed", StringComparison.OrdinalIgnoreCase))
                        {
                            // Remove "\Failed" from the end of the line
                            string vmname = line.Substring(0, line.LastIndexOf("\\Failed"));
                            VMwarerestoreVMFailure.Add(vmname);
                        }
                    }
                    // Each section is only added when it has names, so with no matching lines the
                    // message is just the header and a blank line.
                    if (VmwarerestoreVMSuccess.Count > 0)
                    {
                        resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY2"));
                        resultStringBuilder.AppendLine(string.Join(", ", VmwarerestoreVMSuccess));
                    }
                    if (VMwarerestoreVMFailure.Count > 0)
                    {
                        resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY3"));
                        resultStringBuilder.AppendLine(string.Join(", ", VMwarerestoreVMFailure));
                    }
                }
                // The file is deleted before the dialog opens, so each result file produces one
                // summary.
                if (File.Exists(filePath))
                {
                    SecureFile.Delete(filePath);
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    result = BriveDorMessageBoxForm.ShowRestoreSummary(resultStringBuilder.ToString(), PopupType.SuccessMessageAlert, WindowType.Modern, false,false);
                    // Choosing the link button sets IsViewLogClicked for other view models to act
                    // on.
                    if (result == PopupResult.LinkButton)
                        ViewModelService.Instance.IsViewLogClicked = true;
                });
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Error in VmwareRestoreViewModel.ShowRestoreSummary: " + exp.Message.ToString());
            }
        }

        /// <summary>
        /// Removes the selected saved login by its trimmed item text from both the dictionary and
        /// the combo list. If any remain, the first one is selected; otherwise the fields are reset
        /// and the reset button hidden. The credential store is then cleared and rewritten, one
        /// line per remaining entry with the password encrypted. For example, removing B from A, B,
        /// C rewrites the store with A and C.
        /// </summary>
        public void VMWareRemoveSelectedCredentialsCommandExecute(object o)
        {
            try
            {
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
                    {
                        SelectedVMWareIP = VMWareIPcomboBoxitems[0];
                    }
                    VMWareLoginSelectionchanged();
                    // The true flag clears the store; each later call with false adds one line.
                    ObjUtil.Write_VMCredential("", true);
                    string password = string.Empty, data = string.Empty;
                    foreach (KeyValuePair<string, VMWareViewModel.VMLoginDetails> item in VMWareDictLoginDetails)
                    {
                        password = item.Value.Password;
                        password = Util.EncryptPwd(password);
                        // Builds one self-closing item element carrying hosttype, ip, port,
                        // username and the encrypted password.
                        data = "<item hosttype=\"" + item.Value.hosttype + "\" ip=\"" + item.Value.ip + "\" port=\"" + string.Format("{0}", item.Value.port) + "\" username=\"" + item.Value.username + "\" password=\"" + password + "\"/>" + Environment.NewLine;
                        // Turns "&amp;" and "&apos;" that appear in any field back into plain
                        // characters before the line is written.
                        data = data.Replace("&amp;", "&");
                        data = data.Replace("&apos;", "'");
                        ObjUtil.Write_VMCredential(data.Trim(), false);
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Resets the login fields, then clears the credential store, the dictionary and the combo
        /// list, and hides the reset button.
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
            catch (Exception) { }
        }
        public void OnHelpVMWareRestoreCommandExecute(object o)
        {
            try
            {
                // The help page opens only when both the resource key and Util.HelpURL are
                // non-empty; the URL is the two joined directly.
                if (!String.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpVmWVRst")) && !String.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpVmWVRst"));
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Loads the machine list with RestorePCDetails; a failure there gives an empty collection
        /// instead of null. Because of ConfigureAwait(false), the code after the await may run off
        /// the UI thread, so the list is assigned through Dispatcher.Invoke.
        /// </summary>
        public async Task CloudRestoreCommandExecute(object o)
        {
            try
            {
                ObservableCollection<ComboBoxItemDeviceID> machines = null;

                try
                {
                    var task = RestorePCDetails();
                    machines = await task.ConfigureAwait(false);
                }
                catch (Exception)
                {
                    machines = null;
                }

                // Marshal the result back To the UI thread
                Application.Current.Dispatcher.Invoke(() =>
                {
                    StreamingRestoreMachineList = machines ?? new ObservableCollection<ComboBoxItemDeviceID>();
                });

                // Invoke is synchronous, so the list is already set here; SelectedMachine becomes
                // its first entry, or null when it is empty.
                var machine = StreamingRestoreMachineList.FirstOrDefault();
                SelectedMachine = machine;
            }
            catch (Exception)
            {
            }
        }

        public RelayCommand PasswordChangedCommand { get; set; }


        /// <summary>
        /// PasswordBox.Password is not a dependency property and can't be bound, so the view passes
        /// the control itself and the text is copied into VMWarePassword. Any other parameter is
        /// ignored.
        /// </summary>
        private void PasswordChangedCommandExecute(object parameter)
        {
            try
            {
                PasswordBox txtbox = parameter as PasswordBox;
                if (txtbox != null)
                {
                    VMWarePassword = txtbox.Password;
                }
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Error in VMWareViewModel.PasswordChangedCommandExecute: " + exp.Message);
            }
        }

        /// <summary>
        /// Opens the RestorePath tree picker owned by the main window, which is disabled while it
        /// shows. A null dialog result counts as a cancel. On a valid directory node,
        /// RestoreDiskPath is set first and then the IBCOMMON folder under GlobalOp.sAppPath is
        /// created if missing.
        /// </summary>
        private void BrowseRestorePathCommandExecute()
        {
            try
            {
                TreeViewWindow folderbrowser = new TreeViewWindow(LocalizationUtility.GetLocalizationString("VMW_VIRTUAL_DISK_DEST"), "", false, false, false, null, FolderSelectionType.RestorePath, false, null, FileSelectionType.None, true);
                Window parentWindow = System.Windows.Application.Current?.MainWindow;
                if (parentWindow != null)
                {
                    // Set the owner of the TreeViewWindow to the main window
                    folderbrowser.Owner = parentWindow;

                    // Disable the main window to make the TreeViewWindow stay above it
                    parentWindow.IsEnabled = false;
                }
                if (folderbrowser.ShowDialog().GetValueOrDefault())
                {
                    DirectoryNodeViewModel restoreFileBrowserTreeViewSelectedItem = folderbrowser.CustomTree?.treeView?.SelectedItem as DirectoryNodeViewModel;
                    if (restoreFileBrowserTreeViewSelectedItem != null)
                    {
                        RestoreDiskPath = restoreFileBrowserTreeViewSelectedItem.FullPath;
                        try
                        {
                            string appDataPath = Path.Combine(GlobalOp.sAppPath, "IBCOMMON");
                            if (!Directory.Exists(appDataPath))
                            {
                                Directory.CreateDirectory(appDataPath);
                            }

                        }
                        catch (Exception ex)
                        {
                            string message = $"Error saving destination folder: {ex.Message}";
                            ObjUtil.Write_UITrace(message);
                        }

                    }
                }
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("BrowseRestorePathCommand error: " + exp.Message);
            }
        }

        #region VirtualDiskrestore
        /// <summary>
        /// Only IsValid changes on a VM row are passed on, as a change to IsFormValid.
        /// </summary>
        private void VMItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(VMDisplayModel.IsValid))
                {
                    RaisePropertyChanged(nameof(IsFormValid));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace($"Exception in VMItem_PropertyChanged :" + ex.Message);
            }
        }
        /// <summary>
        /// True when every selected VM is valid, and also when SelectedVMs is empty, because All on
        /// an empty sequence returns true.
        /// </summary>
        public bool IsFormValid => SelectedVMs.All(vm => vm.IsValid);
        /// <summary>
        /// Attaches the validity handler to added rows and detaches it from removed ones, so
        /// removed rows stop affecting the form. IsFormValid is raised on every change so the form
        /// is checked again.
        /// </summary>
        private void SelectedVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.NewItems != null)
                {
                    foreach (VMDisplayModel item in e.NewItems)
                    {
                        item.PropertyChanged += VMItem_PropertyChanged;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (VMDisplayModel item in e.OldItems)
                    {
                        item.PropertyChanged -= VMItem_PropertyChanged;
                    }
                }
                RaisePropertyChanged(nameof(IsFormValid));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace($"Exception in SelectedVMs_CollectionChanged :" + ex.Message);
            }
        }
        #endregion
        public RelayCommand BrowseRestorePathCommand { get; private set; }
        public RelayCommand RefreshDevicesCommand { get; set; }
    }
}
