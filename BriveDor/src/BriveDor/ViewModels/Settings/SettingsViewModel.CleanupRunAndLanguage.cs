/*
 * Runs an archive cleanup scan, then handles the dialog, settings and language changes for the
 * settings view model. ContinueCleanup starts the scan on a task and polls its counters for
 * progress messages. Batches of found items arrive through HandleFilesAdded, which adds them to
 * the list shown in frmSyncDelete and appends them to a per-user ArchiveCleanup.txt. The length of
 * that file and the ratio of selected to scanned files then choose the progress code that
 * UpdateStatus turns into a UI state. The rest keeps an initial-settings dictionary, fills
 * credentials for mapped drives and UNC shares, and switches the UI language.
 */
using GarviNix.LDB;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.UNC;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Private Variables
        private static readonly object fileLock = new object();
        /// <summary>
        /// Static, so HandleFilesAdded calls from every instance and every scan thread run one at a
        /// time, and file appends never interleave.
        /// </summary>
        private static readonly object AC_lock = new object();
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the selected-file count when the scan finishes. If an exception escapes, it
        /// returns nTotalCount instead, which is 0 unless the scan already finished and the total
        /// was read.
        /// </summary>
        private long ContinueCleanup()
        {
            List<string> lstOutput = new List<string>();
            string sCompName = "";
            string strFileCountPrompt = "";
            long nSelCount = 0;

            long nTotalCount = 0;
            var bkpsetfile = string.Empty;
            var objGlbOpr = new Client.Utility.GlobalOperation();
            // Built with the app path, exe path and current profile name; its
            // ArchiveCleanupItemsLoaded event feeds HandleFilesAdded while the scan runs.
            var objLDBOPer = new GarviNix.LDB.ServerEVSLDBOperations(objGlbOpr.sAppPath, objGlbOpr.sEXEPath, Util.GetCurrentProfilename());
            //Register event once for UI updates           
            objLDBOPer.ArchiveCleanupItemsLoaded += HandleFilesAdded;
            try
            {
                // HandleFilesAdded appends to this same path. It is deleted first so that its
                // length after the scan reflects only this run's items.
                var archiveCleanupOutfile = objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\ArchiveCleanup.txt";
                //delete if exits
                if (Util.FileExists(archiveCleanupOutfile))
                {
                    Util.DeleteFileEx(archiveCleanupOutfile);
                }
                isThreadStop = false;
                nFileCount = 0;
                sCompName = ObjUtil.GetCompName(objGlbOpr.sUsername);

                // Clears the stored total before scanning; it is written again below only when the
                // new total is non-zero.
                ObjUtil.WriteUserProfile(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TotalFileCount", string.Empty);
                lstOutput.Clear();
                bkpsetfile = objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\" + ObjUtil.GetBackupsetFilename("Default BackupSet_" + Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename), objGlbOpr.sUsername, false) + ".txt";

                // Perform processing in the background thread
                var threadgen = new Task(() =>
                {
                    // nTotalCount is passed by value and is still 0 here; nFileCount is passed by
                    // ref, so the count the scan sets is readable after Wait.
                    objLDBOPer.DB_VerifyDBforSync(objGlbOpr.sUsername, sCompName, bkpsetfile, false, nTotalCount, ref nFileCount, lstSelArchiveItems);
                });

                threadgen.Start();

                // Report progress while thread execution has not completed
                do
                {
                    try
                    {
                        #region download_file_show_success

                        bgwArchiveCleanup.ReportProgress(4, LocalizationUtility.GetLocalizedMessage("MSG_FILES_SCAN") + objLDBOPer.nTotalFileCount.ToString() + "\n" + LocalizationUtility.GetLocalizedMessage("MSG_FILES_SCANNING") + objLDBOPer.sCurrentFile);
                        // A synchronous Invoke at Background priority returns only after the
                        // dispatcher has handled queued work of higher priority, such as the
                        // record additions HandleFilesAdded posts, so the UI can catch up.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                        // The stop flag is checked only when the sampled count is a multiple of
                        // 100 (0, 100, 200, …), so a stop request waits until the scan count lands
                        // on such a value.
                        if (objLDBOPer.nTotalFileCount % 100 == 0)
                        {
                            Task.Delay(15);
                            if (isThreadStop)
                            {
                                // Sets the operations object's stop flag and cancels the worker,
                                // then leaves the loop; Wait below still blocks until the scan
                                // task returns.
                                objLDBOPer.isCleanupThreadStop = true;
                                this.bgwArchiveCleanup.CancelAsync();
                                break;
                            }
                        }
                        #endregion download_file_show_success
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_UITrace("Error in ArchiveCleanupViewModel.ThreadGenerateList: " + ex.ToString());
                    }
                    Task.Delay(1);
                } while (threadgen.Status == TaskStatus.Running);
                // Waiting here ensures lstOutput, nTotalFileCount and nFileCount are final before
                // they are read.
                threadgen.Wait();

                if (!isThreadStop)
                {
                    lstOutput = objLDBOPer.lstOutput;
                    nTotalCount = objLDBOPer.nTotalFileCount;
                    if (nTotalCount != 0)
                    {
                        ObjUtil.WriteUserProfile(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TotalFileCount", nTotalCount.ToString());
                    }
                    // An existing, non-empty output file means at least one batch reached
                    // HandleFilesAdded; otherwise code 2 ("no items to delete") is reported.
                    if (System.IO.File.Exists(archiveCleanupOutfile) && new FileInfo(archiveCleanupOutfile).Length > 0)
                    {
                        nSelCount = nFileCount;

                        //Calculate percentage
                        double x = (double)(nSelCount * 100) / nTotalCount;
                        strFileCountPrompt = nTotalCount.ToString();
                        double nChosenPercent = 0;
                        nChosenPercent = SelectedFilePercent;
                        this.ArchiveCleanupGeneratingLabel = false;
                        if (x > nChosenPercent)
                        {
                            // The localized message is filled with the total, the selected count
                            // and the chosen percent, in that order.
                            bgwArchiveCleanup.ReportProgress(3, Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_CLEANINGNOWABORTED"), new string[] { strFileCountPrompt, nSelCount.ToString(), SelectedFilePercent.ToString() }));
                        }
                        else
                        {
                            bgwArchiveCleanup.ReportProgress(1, string.Empty);
                        }
                    }
                    else
                    {
                        bgwArchiveCleanup.ReportProgress(2, string.Empty);
                    }
                }
                else
                {
                    bgwArchiveCleanup.ReportProgress(0, string.Empty);
                }
                // Code 0 is reported on every path that reaches this line, after whichever code
                // was reported above.
                bgwArchiveCleanup.ReportProgress(0, string.Empty);
                return nSelCount;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsVM.btnContinue_Click: " + ex.ToString());
                return nTotalCount;
            }
        }

        /// <summary>
        /// Code 3 shows the supplied warning and closes the delete list. Code 4 puts strMsg into
        /// the generating label as live scan text. Codes other than 1–4 reset the cleanup button
        /// text and hide the generating label.
        /// </summary>
        public void UpdateStatus(int showCase, string strMsg)
        {
            try
            {
                //showCase - 0:Cancelled/ No files found, 1:Loaded, 2:No items in selection to delete
                if (showCase == 1)
                {
                    ObservableCollection<string> lstRecords = new ObservableCollection<string>();
                    lstRecords = LstViewArchiveCleanupRecords;
                    // Publishes the selected count to the shared service before the delete list
                    // opens.
                    ViewModelService.Instance.ArchiveCleanUpFilesCount = nFileCount;
                    frmSyncDelete.Filelist.ItemsSource = lstRecords;
                    // The owner window is disabled while the delete list is shown, and the list is
                    // kept on top.
                    frmSyncDelete.Owner.IsEnabled = false;
                    frmSyncDelete.Show();
                    frmSyncDelete.Topmost = true;
                    ShowOperationMessage = true;
                }
                else if (showCase == 2)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_NOITEMSTODELETE"), PopupType.Warning, WindowType.DefaultWindow, false);
                    // Recurses with code 0 so the button and label are reset after the warning.
                    UpdateStatus(0, string.Empty);
                }
                else if (showCase == 3)
                {
                    BriveDorMessageBoxForm.Show(strMsg, PopupType.Warning, WindowType.DefaultWindow, false);
                    // The first batch opened the delete list before the share was known: it closes.
                    frmSyncDelete.Close();
                }
                else if (showCase == 4)
                {
                    ArchiveCleanupGeneratingLabelContent = strMsg;
                }
                else
                {
                    this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
                    ArchiveCleanupGeneratingLabel = false;
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsVM.UpdateStatus: " + ex.ToString());
            }
        }

        /// <summary>
        /// Event handler to handle files added to the ObservableCollection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        #region ArchiveCleanup_handle_filesAdded

        public void HandleFilesAdded(object sender, ArchiveCleanupItemsArgs args)
        {
            lock (AC_lock)
            {
                try
                {
                    foreach (var item in args.archiveCleanupLst)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { LstViewArchiveCleanupRecords.Add(item); }));
                    }
                    // Visibility is read on the form's own dispatcher. If the list is not shown
                    // yet, code 1 is reported so it opens; otherwise the source is reset to the
                    // same collection.
                    if (!frmSyncDelete.Dispatcher.Invoke(new Func<bool>(() => frmSyncDelete.IsVisible)))
                        bgwArchiveCleanup.ReportProgress(1, string.Empty);
                    else
                    {
                        frmSyncDelete.Dispatcher.Invoke(new Action(() => { frmSyncDelete.Filelist.ItemsSource = LstViewArchiveCleanupRecords; }));
                    }
                    var objGlbOpr = new Client.Utility.GlobalOperation();
                    // Each batch is written one item per line with a trailing newline, so the next
                    // batch starts on a new line. Errors here go only to the console, not the UI
                    // trace.
                    SecureFile.AppendAllText(objGlbOpr.sAppPath + IBCOMMON + "\\" + objGlbOpr.sUsername + "\\ArchiveCleanup.txt", string.Join(Environment.NewLine, args.archiveCleanupLst.ToArray()) + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    // Handle file writing error (e.g., log or display an error message)
                    Console.WriteLine("Error handling files added: " + ex.Message);
                }
            }
        }
        #endregion
        #endregion


        #region backup and Restore settings properties

        /// <summary>
        /// Any value containing a space is ignored silently, with no error or notification. An
        /// equal value raises no change, and a null value throws from Contains.
        /// </summary>
        public string BackUpLocation
        {
            get { return backUpLocation; }
            set
            {
                if (!value.Contains(" "))
                {
                    if(value!=backUpLocation)
                    {
                        backUpLocation = value;
                        RaisePropertyChanged("BackUpLocation");
                    }
                }
            }
        }
       

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsFullPath
        {
            get { return isFullPath; }
            set
            {
                isFullPath = value;
                RaisePropertyChanged("IsFullPath");
            }
        }


        /// <summary>
        /// Like IsFullPath, raises a change notification on every assignment.
        /// </summary>
        public bool AutoPause
        {
            get { return autoPause; }
            set
            {
                autoPause = value;
                RaisePropertyChanged("AutoPause");
            }
        }

        #endregion

        #region Add_Get_elmeRa_Settings
        /// <summary>
        /// Creates the dictionary on first use, then inserts or overwrites, so repeated keys keep
        /// the last value. Failures are logged with the key and value.
        /// </summary>
        private void AddToBriveDorInitialSettings(string key, string value)
        {
            try
            {
                if (InitialSettings == null)
                {
                    InitialSettings = new Dictionary<string, string>();
                }
                if (!InitialSettings.ContainsKey(key))
                {
                    InitialSettings.Add(key, value);
                }
                else
                {
                    InitialSettings[key] = value;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsVM, AddToBriveDorInitialSettings: key,value " + key + "," + value + ";" + ex.Message);
            }
        }

        /// <summary>
        /// Returns "" for a missing key or a null dictionary (the null case is caught), so a stored
        /// empty value and an absent one look the same to callers.
        /// </summary>
        private string GetInitialSettings(string key)
        {
            try
            {
                if (InitialSettings.TryGetValue(key, out string value))
                {
                    return value;
                }
                else
                {
                    ObjUtil.Write_UITrace("The given key '" + key + "' was not present in the InitialSettings dictionary.");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsVM, GetInitialSettings: key - " + key + ";" + ex.Message);
            }
            return "";
        }
        #endregion

        private void CancelCommandExecute(object obj)
        {
            // Signals the window close with false; nothing happens if no handler is attached.
            SyncWindowCloseReceived?.Invoke(false);
        }

        #region Map network drive methods
        /// <summary>
        /// Relies on Drives and arrMapDetails sharing the same order, since the combo index picks
        /// the detail entry. With no selection, index 0 is used; an entry not found gives -1, and
        /// the resulting failure is caught and logged.
        /// </summary>
        private void SelectionChangedCommandExecute(object obj)
        {
            int index = 0;
            string uncDriveLetter;
            var uncUtil = new UncUtil(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            if (SelectedDrive != null)
            {
                index = Drives.ToList().FindIndex(x => x == SelectedDrive);
            }
            try
            {

                if (arrMapDetails.Count == 0)
                {
                    return;
                }

                MapDetails mapItem = arrMapDetails[index];
                string arrMapDriveUNC = arrMapDetails[index].sharepath;
                uncDriveLetter = uncUtil.GetUNCPath(arrMapDetails[index].driveletter);

                // Stored share paths may hold XML-escaped & and ', so they are unescaped before
                // comparing with the drive's current UNC path. A current path without a colon that
                // differs marks the entry as not authenticated.
                if (arrMapDriveUNC.Replace("&amp;", "&").Replace("&apos;", "'") != uncDriveLetter && (!uncDriveLetter.Contains(":")))
                {
                    // UNC changed
                    mapItem.authenticate = 1; // 0-authenticated, 1-not authenticated.
                    uncUtil.GetUNCPath(arrMapDetails[index].driveletter);
                    // The changed item is written back into the list so the authenticate flag
                    // persists for later selections.
                    arrMapDetails[index] = mapItem;
                }

                // The network map drive flag is opened only for entries marked 0 (authenticated).
                if (arrMapDetails[index].authenticate == 0)
                {
                    IsOpenNetworkMapDrive = true;
                }
                else
                {
                    IsOpenNetworkMapDrive = false;
                }
                
                UserName = arrMapDetails[index].username;
                // The field is set first and then the property is assigned the same value, so the
                // property setter runs with the stored password.
                this.password = arrMapDetails[index].Password;
                this.Password = this.password;
                DriveName = arrMapDetails[index].sharepath;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SelectionChangedCommandExecute: " + ex.Message);
            }

        }

        private void NetworkSelectionChangedCommandExecute(object obj)
        {
            int index = 0;
            var uncUtil = new UncUtil(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            if (SelectedUNCPath != null)
            {
                // Same index lookup as for drives, against SharePaths and arrUNCDetails; a missing
                // path gives -1 and the failure is logged.
                index = SharePaths.ToList().FindIndex(x => x == SelectedUNCPath);
            }
            try
            {
                NetworkUserName = arrUNCDetails[index].username;
                this.networkpassword = arrUNCDetails[index].Password;
                this.NetworkPassword = this.networkpassword;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SelectionChangedCommandExecute: " + ex.Message);
            }

        }
        #endregion

        #region Language combo change methods
        /// <summary>
        /// Does nothing when the service is stopped or the chosen language is already active.
        /// </summary>
        private void CurrentLanguageChanged()
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_OPERATION_FAILED_SS"), PopupType.Warning, WindowType.DefaultWindow, false);
                    return;
                }

                if (SelectedLanguage != null)
                {
                    var newlanguage = ValueforSelectedlanguage(SelectedLanguage);
                    if (LocalizationResourceManager.Instance.UserChosenLanguage == newlanguage)
                    {
                        return;
                    }
                    // The UI culture is set to en-US, then to the still-current language, and
                    // later to the new one, before localization is reconfigured.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                    // The outgoing language is stored as the previous one before the new one
                    // replaces it.
                    LocalizationResourceManager.Instance.UserChosenPrevLanguage = LocalizationResourceManager.Instance.UserChosenLanguage;
                    LocalizationResourceManager.Instance.UserChosenLanguage = newlanguage;
                    // Persists the choice to the profile so it can be read back later.
                    ObjUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", newlanguage);
                    ViewModelService.Instance.CurrentFlowDirectionChanged(SelectedLanguage);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                    LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
                    // Tells the connected process about the new language over TCP.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ChangeLang, newlanguage));
                    // The frequency combo, CDP settings and cleanup button text are rebuilt after
                    // the culture and resource manager are switched.
                    LoadFrequencyCombo();
                    LoadCDPSettings();
                    ViewModelService.Instance.CurrentLanguageChanged(SelectedLanguage);
                    this.CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.CurrentLanguageChanged: " + ex.Message);
            }
        }
        /// <summary>
        /// Maps a native language name to its culture code; for example, "Norsk Bokmål" gives
        /// "nb-NO". Unknown names and null fall to the default, "en-US".
        /// </summary>
        private string ValueforSelectedlanguage(string selectedLanguage)
        {
            string value = string.Empty;
            try
            {
                switch (selectedLanguage)
                {
                    case "English":
                        value = "en-US";
                        break;
                    case "Español":
                        value = "es-ES";
                        break;
                    case "Deutsch":
                        value = "de-DE";
                        break;
                    case "日本語":
                        value = "ja-JP";
                        break;
                    case "Français":
                        value = "fr-FR";
                        break;
                    case "Português":
                        value = "pt-PT";
                        break;
                    case "Italiano":
                        value = "it-IT";
                        break;
                    case "Nederlands":
                        value = "nl-NL";
                        break;
                    case "Polski":
                        value = "pl-PL";
                        break;
                    case "Türkçe":
                        value = "tr-TR";
                        break;
                    case "Bahasa Indonesia":
                        value = "id-ID";
                        break;
                    case "Tiếng Việt":
                        value = "vi-VN";
                        break;
                    case "한국어":
                        value = "ko-KR";
                        break;
                    case "Українська":
                        value = "uk-UA";
                        break;
                    case "العربية":
                        value = "ar-SA";
                        break;
                    case "Magyar":
                        value = "hu-HU";
                        break;
                    case "Svenska":
                        value = "sv-SE";
                        break;
                    case "Română":
                        value = "ro-RO";
                        break;
                    case "Ελληνικά":
                        value = "el-GR";
                        break;
                    case "Dansk":
                        value = "da-DK";
                        break;
                    case "עברית":
                        value = "he-IL";
                        break;
                    case "Slovenčina":
                        value = "sk-SK";
                        break;
                    case "ไทย":
                        value = "th-TH";
                        break;
                    case "Български":
                        value = "bg-BG";
                        break;
                    case "Norsk Bokmål":
                        value = "nb-NO";
                        break;
                    case "Bahasa Melayu":
                        value = "ms-MY";
                        break;
                    case "Čeština":
                        value = "cs-CZ";
                        break;

                    default:
                        value = "en-US";
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ValueforSelectedlanguage : " + ex.Message);
                value = "en-US";
            }
            return value;
        }
        #endregion

        /// <summary>
        /// Pairs a lookup key with the text shown for a theme choice.
        /// </summary>
        public class ThemeOption
        {
            public string Key { get; set; }
            public string DisplayName { get; set; }
        }
    }
}
