/*
 * Runs the restore tab's "restore now" command and its search flow. RestoreNowButtonCommandExecute
 * passes a chain of guard checks (restore already running, destination reachable, writable and
 * large enough, items selected, service running, drive ready). It then either hands off to the
 * restore-to-original window or asks for a destination folder, confirms device trust, locks the
 * restore UI and starts the real restore on a new thread. Device trust lives in the shared
 * IS_WHITELISTED flag: IsWhiteListDevice sets it from a server call bounded by RunWithTimeout, and
 * IstrustedDevice falls back to a one-time-code dialog while it is false. Search requests arrive
 * through Instance_SearchTextReceived, which passes them to Search; Search resets the shared
 * paging lists and sets up whichever tree (account, express or local) matches the search type.
 */
#region "Import Directives"

using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Collections.Generic;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.Views.Windows.Restore;

using GarviNix.TCP;

using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib;
using GarviNix;
using BriveDor.ViewModels.EVSOperations;
using System.Management;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Reflection;
using System.Web;

using BriveDor.ViewModels;
using System.Security.Cryptography;

using DralaTec;
#endregion

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// Handles the restore button, and is also called for drag-drop restores and for the
        /// follow-up after the restore-to-original window. Each guard below shows a message and
        /// returns. Because of this, IsRestoreInProgress is only set to true at the very end, just
        /// before the worker thread starts. Since the method is async void, callers cannot await
        /// it. Any exception, including one after an await, ends up in the outer catch.
        /// </summary>
        public async void RestoreNowButtonCommandExecute(object obj, bool isDragDropRestore = false, string dragDropRestoreSet = "", bool isRtoRestore = false)
        {
            try
            {
                // Rejects a second press before any awaited I/O starts.
                if(ViewModelService.Instance.IsRestoreInProgress)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_UNABLE_RESTORE"), PopupType.Information,
                               WindowType.OK);
                    return;
                }
                // Item1 of the returned tuple says whether the directory exists; Item2 is the text
                // shown after the path when it does not.
                var restrcheck = await CheckMapDrive.CheckDirectoryExistsAsync(RestoreLocation);
                if(!restrcheck.Item1)
                {
                    BriveDorMessageBoxForm.Show(RestoreLocation + " : " + restrcheck.Item2, PopupType.Information,
                               WindowType.OK);
                    return;
                }

                // Write access and free space are only checked for a chosen destination; when
                // restoring to the original location, RestoreLocation is not where files go.
                if (!IsRestoreToOrigChecked && !await ObjUtil.ChkforWriteAccess_Folder(RestoreLocation, true))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RST_WRITE_PER_DENIED"), PopupType.Information, WindowType.OK);
                    return;
                }

                if (!IsRestoreToOrigChecked && !ObjUtil.CheckDiskSpace(CurrentUserData.Username, RestoreLocation))
                {
                    BriveDorMessageBoxForm.Show(GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_INSUFFICIENTSPACE"), RestoreLocation),
                                        PopupType.Information, WindowType.OK);

                    return;
                }



                string selectAtleastOneItem = LocalizationUtility.GetLocalizationString("VISUALCUE_RESTORE_CONTENT_FOR_FILES");
                //no need to check restore items incase of drag drop restore
                if (!isDragDropRestore)
                {
                    List<String> list = new List<String>();
                    
                    if (!isDragDropRestore)
                    {
                        
                        // Gets the items selected for restore in the tree that matches the current
                        // restoreType.
                        list = RestoreViewModelService.Instance.GetRestroreList(restoreType);
                    }
                    else
                    {
                        list = new List<string>();
                        list.Add(dragDropRestoreSet);
                    }

                    // flag reset : As Search Grid is Control display while restore initiation, 
                    // flag will remain false and restore will fail in case of restore search item.
                    UnsetSearchInProgress();
                    // An empty selection stops here. Drag-drop restores skip this check because
                    // the dropped set is itself the selection.
                    if (!list.Any())
                    {
                            BriveDorMessageBoxForm.Show(selectAtleastOneItem, PopupType.Information, WindowType.OK);
                            return;
                    }
                }
              
                // Resets the stored abort reason to "0" in the profile before a new attempt
                // begins.
                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + Path.DirectorySeparatorChar, IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_restore", "0");



                // A stopped background service ends the command with the failed-state popup.
                if ((GarviNix.Utility.Util.IsServiceStopped()))
                {
                    IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.ShowServiceStopmessage(IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Failed, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.OK);
                    return;
                }

                // Checked again because the awaits above give another restore the chance to start
                // in between.
                if (ViewModelService.Instance.IsRestoreInProgress)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_UNABLE_RESTORE"), PopupType.Information,
                               WindowType.OK);
                    return;
                }

                // Only local and express restores read from a drive, so only they need the
                // readiness check.
                if (IsLocalRestoreVisible || IsExpressRestoreVisible)
                {
                    string drive = IsExpressRestoreVisible ? ExpressDriveSelectedItem : DriveSelectedItem;
                    // Paths starting with a backslash (network shares) skip DriveInfo, which only
                    // accepts drive roots and throws for UNC paths.
                    if (!drive.StartsWith("\\") && !new System.IO.DriveInfo(drive).IsReady)
                    {

                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_DRIVE_NOT_CONNECTED"), drive), PopupType.Information,
                                               WindowType.OK);
                        return;
                    }
                }
                //Delete the streaming file if exist
                string streamPath = ViewModelUtility.GetStreamingFilePath("Streaming_Restore.ini");
                // Removes the streaming files of any earlier restore before starting a new one.
                if (System.IO.File.Exists(streamPath))
                    GarviNix.Utility.SecureFile.Delete(streamPath);
                string hyperstreamPath = ViewModelUtility.GetStreamingFilePath("hyper_restore_streaming.ini");
                if (System.IO.File.Exists(hyperstreamPath))
                    GarviNix.Utility.SecureFile.Delete(hyperstreamPath);

                // Sends the stop command to the service over TCP before the new restore is set up.
                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, false));

                // Restore to original is handed to the window raised by RaiseRtoWindowEvent, and
                // this call ends there. isRtoRestore marks the call that comes back from that
                // window, so it does not loop. The WimlibLocalTreeview type is excluded and
                // continues down the normal path.
                if (IsRestoreToOrigChecked && !isRtoRestore && restoreType != AuthListType.WimlibLocalTreeview)
                {
                    Nullable<bool> resultInit = RaiseRtoWindowEvent?.Invoke(true);
                    bool rtoWindowResult = resultInit.Value;
                    IsRestoreToOrigChecked = true;
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + Path.DirectorySeparatorChar, IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "1");
                    return;
                }
                else
                {
                    // Records "0" so the profile reflects that this restore goes to a chosen
                    // location.
                    if (!IsRestoreToOrigChecked)
                    {
                        ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + Path.DirectorySeparatorChar, IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "0");
                    }
                }

                #region "Restore Location Chooser"

                // The folder chooser appears only when the inline location settings are hidden and
                // this is not a drag-drop restore.
                if ((IsRestoreLocationSettingsVisible == false) && !isDragDropRestore)
                {
                    // In case of Local Restore ask for drop location

                    

                    // In DeDup/Snap/Trash restore option is visible.
                    // Hence if Restore to Original is not checked then take input from user.
                    if (IsLocalRestoreVisible || !IsRestoreToOrigChecked)
                    {
                        // Prepare the Tree to select the Restore Location.
                        // Same Tree is used to select the Restore Drive.
                        try
                        {
                            // Display File Folder selection window.
                            TreeViewWindow tvw = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("MSG_WHERE_RESTORE"), "", false, false, false, null, FolderSelectionType.Restore);

                            // The dialog is owned by the window hosting the UserControl passed in
                            // obj, and that window is disabled while the dialog is open.
                            tvw.Owner = Window.GetWindow(obj as System.Windows.Controls.UserControl);
                            tvw.Owner.IsEnabled = false;

                            BriveDor.ViewModels.FolderSelection.FileFolderSelectionViewModel filefolder = tvw.DataContext as BriveDor.ViewModels.FolderSelection.FileFolderSelectionViewModel;
                            filefolder.IsRestoreButtonVisible = true;
                            // ShowDialog returns a nullable result; both null and false
                            // (cancelled) abort the restore.
                            Nullable<bool> result = tvw.ShowDialog();
                            if (result.HasValue)
                            {
                                filefolder.IsRestoreButtonVisible = false;
                                this.SetRestoreLocationVisibility();
                                // Save Settings 
                                if ((result == true)&& tvw.CustomTree.treeView.SelectedItem != null)
                                {
                                    // The selected node is read as a DirectoryNodeViewModel. A
                                    // blank path keeps the previous RestoreLocation, and the
                                    // restore carries on with it.
                                    string folderPath = (tvw.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                                    if (!string.IsNullOrWhiteSpace(folderPath))
                                    {
                                        RestoreLocation = folderPath;
                                        // The chosen destination is saved as Unicode text in
                                        // RestoreDestination.txt under the app path.
                                        ObjUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + Path.DirectorySeparatorChar, "RestoreDestination.txt", this.RestoreLocation, Encoding.Unicode);
                                    }
                                }
                                else
                                {
                                    // The dialog box was cancelled
                                    // Abort the restore process.
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any error while choosing the location aborts the restore; the log
                            // entry records the type and method name.
                            var ErrorMessage = "Location: " + this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();

                            ObjUtil.Write_UITrace("Error in RestoreViewModel.ChangeRestoreLocation: " + ErrorMessage);
                            return;
                        }
                    }
                }

                #endregion
                // Write access is checked again for non-online restores, because the chooser above
                // may have changed RestoreLocation.
                if (!IsOnlineRestoreVisible && !await ObjUtil.ChkforWriteAccess_Folder(RestoreLocation, true))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RST_WRITE_PER_DENIED"), PopupType.Information, WindowType.OK);
                    return;
                }
                // The in-progress flag is checked once more after the last await, since another
                // restore may have started while it was pending.
                if (ViewModelService.Instance.IsRestoreInProgress)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_UNABLE_RESTORE"), PopupType.Information,
                               WindowType.OK);
                    return;
                }
                // Trust is required only for tree types other than LocalTreeview and
                // WimlibLocalTreeview. IstrustedDevice can block on a modal one-time-code dialog.
                if(restoreType != AuthListType.LocalTreeview && restoreType != AuthListType.WimlibLocalTreeview && !IstrustedDevice())
                {
                    ViewModelService.Instance.IsRestoreInProgress = false;
                    return;
                }
                // From here on the restore counts as running; every return above leaves the flag
                // untouched.
                ViewModelService.Instance.IsRestoreInProgress = true;
                // Send runs the delegate synchronously on the UI context, so the button grid is
                // hidden before the code below goes on.
                this.uiContext.Send(delegate
                {
                    this.IsRestoreButtonGridVisible = false;
                    return;
                }, null);
                this.IsRestoreOptionEnabled = false;
                this.IsFileBrowserButtonEnabled = false;
                RestoreTrashHeaderVM.IsTrashBackButtonEnabled = false;
                RestoreCommonHeaderVM.IsRestoreHeaderEnabled = false;

                //show Restore result grid
                RestoreViewModelService.Instance.ShowProgressGrid(true);

                // The progress bar starts hidden while the stop button is enabled and the elapsed
                // timer is started.
                RestoreProgressViewModel.Instance.IsProgressBarVisible = false;
                RestoreProgressViewModel.Instance.StopButtonContent = true;
                RestoreProgressViewModel.Instance.StartTimer();
                RestoreProgressViewModel.Instance.IsStopButtonEnabled = true;
                // The restore itself runs on a new thread so the command handler does not block.
                // The thread is a foreground thread by default. obj and the drag-drop arguments
                // are passed through; isRtoRestore is not.
                Thread t = new Thread(() => RestoreCommonGrid.RestoreNowCommandExecute(obj, isDragDropRestore, dragDropRestoreSet));
                t.Start();

            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message from this catch.
                ObjUtil.Write_UITrace("error in RestoreViewModel.RestoreNowButtonCommandExecute: " + ex?.ToString());
            }
        }
        /// <summary>
        /// Opens help only when both the help base URL and the "HelpRestoreLink" resource are
        /// non-empty; the resource is appended to the base URL.
        /// </summary>
        protected void onHelpRestoreCommandExecute(object o)
        {
            try
            {
                if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpRestoreLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                {
                    GarviNix.Utility.Util.OpenHelpUrl(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpRestoreLink"));
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("error in : RestoreViewModel.onHelpRestoreCommandExecute:" + ex.Message.ToString());
            }
        }

        #endregion

        #region Private Methods

        //To verify if they are the restoring from trusted device
        internal bool IstrustedDevice()
        {
            // When IS_WHITELISTED is already true, the method returns true without any network
            // call. Otherwise it sends a one-time code, shows TrustComputerWindow modally over the
            // shell window, and returns that window's status. On success the flag is cached, so
            // later checks skip the code. If the code cannot be sent, a failure message with a
            // support link is shown. Exceptions return false.
            try {
                if (!GarviNix.Utility.Util.IS_WHITELISTED)
                {
                    BriveDor.ViewModels.Utility.TrustComputerWindowHelper tch = new BriveDor.ViewModels.Utility.TrustComputerWindowHelper();
                    if (tch.SendOtp())
                    {
                        BriveDor.Views.Windows.Restore.TrustComputerWindow trustComputerWnd = new BriveDor.Views.Windows.Restore.TrustComputerWindow(tch.Email);
                        uiContext.Send(delegate
                        {
                            trustComputerWnd.Owner = ShellViewModel.Instance(App.CommandLineArgs).ShellWindow;
                            trustComputerWnd.Owner.IsEnabled = false;
                            trustComputerWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            trustComputerWnd.ShowDialog();
                            return;
                        }, null);
                        // Safe to read here because uiContext.Send does not return until the modal
                        // dialog has closed.
                        if (trustComputerWnd._status)
                        {
                            GarviNix.Utility.Util.IS_WHITELISTED = true;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        // The failure message is shown on the UI context before returning false.
                        uiContext.Send(delegate
                        {
                            IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.ShowWithHyperLink(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FAIL_OPERATION"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Information, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.OK, IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SUPPORT_ASSISTANCE"), @"https://www.backupvendor.example/support");
                            return;
                        },null);
                        
                        return false;
                    }
                }
                return true;
            }catch (Exception ex)
            {
                ObjUtil.Write_Trace("error in RestoreViewModel.IstrustedDevice: " + ex?.ToString());
                return false;
            }
        }
        /// <summary>
        /// 29110 - check if device is in trusted list 
        /// </summary>
        /// <param name="exepath"></param>
        /// <param name="apppath"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void IsWhiteListDevice(String exepath, String apppath, string username, string password)
        {
            // strOutVal is captured by the lambda and filled on the worker thread. It is read only
            // after RunWithTimeout has joined that thread. A timeout or an empty response sets
            // IS_WHITELISTED to false. A non-empty response is parsed, and the parse result
            // decides the flag.
            String strOutVal;
            try
            {
                strOutVal = "";
                // The server call gets at most two minutes; after that the worker thread is
                // aborted.
                if (!RunWithTimeout(() => IsWhiteListApi(apppath, exepath, username, password, out strOutVal), TimeSpan.FromMinutes(2)))
                {
                    ObjUtil.Write_Trace("Error : Time out error from Iswhitelistapi ");
                    GarviNix.Utility.Util.IS_WHITELISTED = false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strOutVal))
                    {
                        ObjUtil.Write_Trace("Successfully got script Iswhitelistapi " );
                        // The raw response goes to the trace log only in encrypted form.
                        ObjUtil.Write_Trace(GarviNix.Utility.Util.EncryptString(strOutVal));
                        ParseIsWhitelistApi(strOutVal);
                    }
                    else
                    {
                        GarviNix.Utility.Util.IS_WHITELISTED = false;

                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("error in IsWhiteListDevice : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Encrypts the user name and password separately with the key from GetAESKey. It sends
        /// them as a JSON object with the fields "username" and "password" by POST to the
        /// trusted-check endpoint, and returns the response body in strOutVal. Any exception leaves
        /// strOutVal empty, which IsWhiteListDevice treats as not whitelisted.
        /// </summary>
        private void IsWhiteListApi(String LOCALPATH, String FILEPATHNAME, string userName, string password, out String strOutVal)
        {
            try
            {
                string baseUrl = "www.backupvendor.example";
                GarviNix.Connect.HttpConnect _http = new GarviNix.Connect.HttpConnect(LOCALPATH, FILEPATHNAME);

                string endpoint = string.Empty, contentType = "application/json";
                string _aesKey = GarviNix.Utility.Util.GetAESKey();
                byte[] _iv = null;
                string strEncryptedUserName = GarviNix.Utility.Util.AESEncrypt(System.Text.Encoding.UTF8.GetBytes(userName), System.Text.Encoding.UTF8.GetBytes(_aesKey), out _iv);
                string strEncryptedPassword = GarviNix.Utility.Util.AESEncrypt(System.Text.Encoding.UTF8.GetBytes(password), System.Text.Encoding.UTF8.GetBytes(_aesKey), out _iv);
                endpoint = "/brivedor/login/trusted/check/ip";
                Dictionary<string, string> jsonRequest = new Dictionary<string, string>();
                jsonRequest.Add("username", strEncryptedUserName);
                jsonRequest.Add("password", strEncryptedPassword);
                string request = JObject.FromObject(jsonRequest).ToString();
                // The response body is written to strOutVal by ExecutePost.
                _http.ExecutePost(baseUrl, endpoint, request, false, "POST", out strOutVal, contentType);
            }
            catch (Exception ex)
            {
                // Guarantees the out value is set even when the request fails.
                strOutVal = "";
            }
        }

        /// <summary>
        /// Only a "message" of "SUCCESS" can set the flag true, and it takes the value from
        /// desc.is_trusted. For example, {"message":"SUCCESS","desc":{"is_trusted":true}} sets
        /// IS_WHITELISTED to true. Any other message sets it to false. Malformed JSON or missing
        /// fields are swallowed by the catch, which leaves the flag as it was.
        /// </summary>
        private void ParseIsWhitelistApi(string strOutVal)
        {
            try
            {
                JObject m_jsonObject = JObject.Parse(strOutVal);

                #region Parsing Code

                if ((string)m_jsonObject["message"] == "SUCCESS")
                {
                    String ip;
                    JObject app = (JObject)m_jsonObject["desc"];
                    bool isWhitelisted;

                    ip = (string)app["ip"];
                    isWhitelisted = (bool)app["is_trusted"];
                    GarviNix.Utility.Util.IS_WHITELISTED = isWhitelisted;
                }
                else
                {
                    
                    // Tells apart a desc that is an object with ip/is_trusted fields from a desc
                    // that is an error string. The check is on the whole serialized object text.
                    if (m_jsonObject.ToString().Contains("ip") || m_jsonObject.ToString().Contains("is_trusted"))
                    {
                        JObject app = (JObject)m_jsonObject["desc"];
                        String ip;
                        bool isWhitelisted;
                        ip = (string)app["ip"];
                        isWhitelisted = (bool)app["is_trusted"];
                    }
                    else
                    {
                        // The error text in desc is logged before the flag is cleared.
                        string desc = (string)m_jsonObject["desc"];
                        ObjUtil.Write_Trace("Error : WhitelistApi response has error : " + desc);
                    }
                    GarviNix.Utility.Util.IS_WHITELISTED = false;
                }
                #endregion
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs the given thread and aborts it if it does not finish within the timeout
        /// </summary>
        /// <param name="threadStart"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private bool RunWithTimeout(ThreadStart threadStart, TimeSpan timeout)
        {
            // Starts the delegate on its own thread and waits up to the timeout. Join returns
            // false if the thread is still running, and in that case the thread is aborted. The
            // return value says whether the work finished in time; any exception here also yields
            // false.
            try {
                Thread thread = new Thread(threadStart);
                thread.Start();

                bool isComplete = thread.Join(timeout);

            if (!isComplete)
                thread.Abort();

                return isComplete;
            }catch(Exception ex)
            {
                ObjUtil.Write_Trace("error in RunWithTimeout : " + ex?.ToString());
                return false;
            }
            

            
        }

        /// <summary>
        /// Clears the search flag on all three trees, because a restore can start from any of their
        /// search grids.
        /// </summary>
        private void UnsetSearchInProgress()
        {
            RestoreOnlineTreeVM.IsSearchInProgress = false;
            RestoreWimlibLocalTreeVM.IsSearchInProgress = false;
            RestoreExpressTreeVM.IsSearchInProgress = false;
        }


        /// <summary>
        /// This method will register to all search header events
        /// </summary>
        private void SearchHeaderEventsRegister()
        {
            try
            {
                // Each handler is removed before it is added, so repeated registration leaves
                // exactly one subscription per event and a handler never runs twice.
                SearchResultHeaderVM.GoBackEvent -= SearchResultHeaderVM_GoBackEvent;
                SearchResultHeaderVM.GoBackEvent += SearchResultHeaderVM_GoBackEvent;


                SearchResultHeaderVM.DeleteEvent -= SearchResultHeaderVM_DeleteEvent;
                SearchResultHeaderVM.DeleteEvent += SearchResultHeaderVM_DeleteEvent;

                 SearchResultHeaderVM.ShareEvent -= SearchResultHeaderVM_ShareEvent;
                SearchResultHeaderVM.ShareEvent += SearchResultHeaderVM_ShareEvent;
            }
            catch (Exception)
            {

            }
        }

        private void RestoreNowCommandExecute(object o)
        {

        }

        private void DeviceRegistration_BucketCreationComleted()
        {
            try
            {
                // Refreshes the cached DeviceId from the device info of the current user.
                CurrentUserData.DeviceId = ObjUtil.GetDeviceInfo(CurrentUserData.Username).DeviceID;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.DeviceRegistration_BucketCreationComleted: " + ex.Message.ToString());
            }
        }

        private void RestoreTypeServiceEventsRegister()
        {
            try
            {
                // These additions are not preceded by removals as in SearchHeaderEventsRegister,
                // so every call adds one more handler for each event.
                ViewModelService.Instance.RestoreTabSelectedStatusReceived += Instance_TabSelectedStatusReceived;
                ViewModelService.Instance.LoginStatusReceived += new ViewModelService.LoginStatusHandler(Instance_LoginStatusReceived);
                ViewModelService.Instance.TrashViewOpened += new ViewModelService.TrashViewHandler(Instance_TrashViewOpened);
                ViewModelService.Instance.SnapShotViewOpened += new ViewModelService.SnapShotViewHandler(Instance_SnapShotViewOpened);
                ViewModelService.Instance.SnapShotViewClosed += new ViewModelService.SnapShotViewHandler(Instance_SnapShotViewClosed);
                ViewModelService.Instance.SearchTextReceived += new ViewModelService.SearchHandler(Instance_SearchTextReceived);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreTypeServiceEventsRegister: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hides the restore selection, normalises the search text and header location, runs
        /// Search, then clears the header's any-item-checked state.
        /// </summary>
        private void Instance_SearchTextReceived(string searchText, bool IsItOnline, string path, SearchType type)
        {
            this.IsRestoreSelectionVisible = false;

            
            // Blank or whitespace text becomes "*", so the search matches everything.
            if (string.IsNullOrEmpty(searchText.Trim()))
            {
                searchText = "*";
            }
            // Builds the header location from the path. For example, "/Docs/Work/" is trimmed to
            // "Docs/Work", then becomes "Docs/Work/]" and finally "Docs\Work\]", after the
            // localized LOCATION prefix.
            if(SearchResultHeaderVM != null && !string.IsNullOrEmpty(path))
            {
                SearchResultHeaderVM.SearchLocation = LocalizationUtility.GetLocalizationString("LOCATION") +
                (path.Trim(new char[] { '/' }) + "/]").Replace("/", "\\");
            }
            else if (string.IsNullOrEmpty(path) && SearchResultHeaderVM != null)
            {
                SearchResultHeaderVM.SearchLocation = string.Empty;
            }
            

            Search(searchText, path, type);

           

            RestoreCommonHeaderVM.IsAnyItemChecked = false;
        }

        private void Search(string searchText, string path, SearchType type = SearchType.Account)
        {
            try
            {
                // If none of the three restore views is visible, the online view is shown as the
                // default.
                if (!IsRestoreOnlineVisible && !IsLocalRestoreVisible && !IsExpressRestoreVisible)
                    IsRestoreOnlineVisible = true;

                  // Text from Instance_SearchTextReceived is never blank at this point. Blank text
                  // from ExecuteSearch returns here, after the default view has been set.
                  if (string.IsNullOrWhiteSpace(searchText))
                      return;

                //To rtetain the mouse over highlight property
                previousItemCheckedState = restoreCommonGrid.IsAnyItemChecked;
                // The previous checked state is saved first so it can be restored later; then all
                // checks are cleared for the new result set.
                RestoreViewModelService.Instance.SetItemChecked(false);
                SearchResultHeaderVM.IsVisible = true;
                SearchResultHeaderVM.IsVersionVisible = false;
                this.RestoreCommonGrid.IsVersionUIVisible = false;

                IsSearchTextBoxVisible = true;
                IsRestoreSnapTrashVisible = false;
                // Disable the Options panel.

                IsRestoreOptionEnabled = false;
                // Resets the shared paging lists to a single starting entry: page "0", an empty
                // type and ref id "0".
                RestoreGridViewModel.SearchPages = new List<string>() { "0" };
                RestoreGridViewModel.SearchFrestypes = new List<string>() { "" };
                RestoreGridViewModel.SearchRefIds = new List<string>() { "0" };

                // An account search uses the online tree. SearchText receives
                // IsRestoreLocalVisible before it is cleared, so this order matters.
                if (type == SearchType.Account)
                {
                    RestoreOnlineTreeVM.ResetProperties(AuthListType.OnlineTreeview);
                    RestoreOnlineTreeVM.IsSearchGridEnabled = true;
                    RestoreOnlineTreeVM.SearchText(searchText, path, IsRestoreLocalVisible);
                    IsRestoreLocalVisible = false;
                    RestoreOnlineTreeVM.IsSearchCMVisible = true;
                    RestoreOnlineTreeVM.IsFolderSizeCMVisible = true;
                    RestoreOnlineTreeVM.IsCircularProgressVisible = true;
                    RestoreOnlineTreeVM.IsAllSearchItemSelected = false;
                    // When the header has no location, or only the root form, it shows the account
                    // root label instead.
                    if (string.IsNullOrEmpty(SearchResultHeaderVM.SearchLocation) || SearchResultHeaderVM.SearchLocation.Equals("[Location: \\]"))
                    {
                        SearchResultHeaderVM.SearchLocation = LocalizationUtility.GetLocalizationString("LOCATION") + "My account\\]";
                    }

                    SearchResultHeaderVM.IsOnlineSearch = true;
                    SearchResultHeaderVM.SearchHeaderName = LocalizationUtility.GetLocalizedMessage("DEVICESEARCH");
                }
                else if (type == SearchType.Express)
                {
                    // An express search uses the express tree, reset with the LocalTreeview type,
                    // and hides the online view.
                    IsRestoreOnlineVisible = false;
                    RestoreExpressTreeVM.ResetProperties(AuthListType.LocalTreeview);
                    RestoreExpressTreeVM.IsSearchGridEnabled = true;
                    RestoreExpressTreeVM.IsSearchCMVisible = true;
                    RestoreExpressTreeVM.IsFolderSizeCMVisible = true;
                    RestoreExpressTreeVM.IsCircularProgressVisible = true;
                    RestoreExpressTreeVM.IsAllSearchItemSelected = false;

                    if (string.IsNullOrEmpty(SearchResultHeaderVM.SearchLocation) || SearchResultHeaderVM.SearchLocation.Equals("[Location: \\]"))
                    {
                        SearchResultHeaderVM.SearchLocation = LocalizationUtility.GetLocalizationString("LOCATION") + "My Device\\]";
                    }

                    // Here the default location is set before SearchText runs, unlike the account
                    // branch.
                    RestoreExpressTreeVM.SearchText(searchText, path, IsRestoreLocalVisible);
                    IsRestoreOnlineVisible = false;

                    SearchResultHeaderVM.IsOnlineSearch = false;
                    SearchResultHeaderVM.SearchHeaderName = LocalizationUtility.GetLocalizedMessage("DEVICESEARCH");
                }
                else if (type == SearchType.Local)
                {
                    // A local search uses the wimlib tree. It is the only branch that shows the
                    // version picker and passes the extra true argument to SearchText.
                    RestoreWimlibLocalTreeVM.ResetProperties(AuthListType.WimlibLocalTreeview);
                    
                    RestoreWimlibLocalTreeVM.IsSearchGridEnabled = true;
                    RestoreWimlibLocalTreeVM.IsSearchCMVisible = true;
                    RestoreWimlibLocalTreeVM.IsFolderSizeCMVisible = true;
                    RestoreWimlibLocalTreeVM.IsCircularProgressVisible = true;
                    RestoreWimlibLocalTreeVM.IsAllSearchItemSelected = false;

                    if (string.IsNullOrEmpty(SearchResultHeaderVM.SearchLocation) || SearchResultHeaderVM.SearchLocation.Equals("[Location: \\]"))
                    {
                        SearchResultHeaderVM.SearchLocation = LocalizationUtility.GetLocalizationString("LOCATION") + "My Device\\]";
                    }

                    RestoreWimlibLocalTreeVM.SearchText(searchText, path, IsRestoreLocalVisible, true);
                    IsRestoreOnlineVisible = false;

                    SearchResultHeaderVM.IsOnlineSearch = false;
                    // The version list is copied from the service so the header can offer wimlib
                    // versions for the results.
                    SearchResultHeaderVM.IsVersionVisible = true;
                    SearchResultHeaderVM.WimlibVersionList = RestoreViewModelService.Instance.WimlibVersionList;
                    SearchResultHeaderVM.SearchHeaderName = LocalizationUtility.GetLocalizedMessage("DEVICESEARCH");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ExecuteSearch: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs an account search at the search path stored in the service. Unlike
        /// Instance_SearchTextReceived, it does not replace blank text with "*".
        /// </summary>
        private void ExecuteSearch(string searchText)
        {
            Search(searchText, ViewModelService.Instance.SearchPath, SearchType.Account);
        }

        private void RestoreTreeVM_SelectedItemsListModeified()
        {
            try
            {
                // RTO and the item-checked state are enabled when any of the three trees has a
                // selection, and disabled only when all three are empty.
                if (RestoreOnlineTreeVM.SelectedItemsList.Count == 0
                    && RestoreExpressTreeVM.SelectedItemsList.Count == 0
                    && RestoreWimlibLocalTreeVM.SelectedItemsList.Count == 0)
                {
                    RestoreViewModelService.Instance.SetItemChecked(false);
                    RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = false;
                }
                else
                {
                    RestoreViewModelService.Instance.SetItemChecked(true);
                    RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreTreeVM_SelectedItemsListModeified: " + ex.Message.ToString());
            }
        }

        private void SearchResultHeaderVM_DeleteEvent()
        {
            try
            {

                // A trust check is needed only when deleting online items; a failed check returns
                // before the confirmation prompt.
                if (ViewModelService.Instance.IsRestoreOnlineChecked)
                {
                    if (!IstrustedDevice())
                        return;
                }

                if (IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_DELETESELECTED"), PopupType.Question, WindowType.OK))
                {
                   
                    // Online mode deletes from the online tree; any other mode deletes from the
                    // express tree.
                    if (ViewModelService.Instance.IsRestoreOnlineChecked)
                    {
                        RestoreOnlineTreeVM.DeleteSearchResultSelectedItems();
                    }
                    else
                    {
                        RestoreExpressTreeVM.DeleteSearchResultSelectedItems();
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SearchResultHeaderVM_DeleteEvent: " + ex.Message.ToString());
            }
        }

        #endregion
    }
}
