/*
 * Drives the Exchange Server restore screen: the chosen backup-set folder's ExchBackupINI.ini is
 * read into a list of database entries. The user then checks entries, or picks one entry for a
 * recovery database, and the restore command packs that choice into an argument array for a
 * BackgroundWorker. For versions 2000, 2003 and 2007 the worker restores each name in turn. For
 * 2010 and 2013 it runs ExchangeRestore on its own thread and polls every five seconds, turning a
 * pipe-separated progress file into progress-view values and checking a cancel file. uiContext
 * must be captured by the restore command before the worker starts, because DoWork and the
 * completion handler route flag changes through it.
 */
namespace BriveDor.ViewModels.ServerBackup.ExchangeServer
{
    using ExchDBBkp;
    using GarviNix;
    using GarviNix.AppResource;
    using AppResource = GarviNix.AppResource;
    using GarviNix.Logging;
    using GarviNix.Utility;
    using BriveDor.Properties;
    using BriveDor.ViewModels;
    using BriveDor.ViewModels.BaseViewModels;
    using BriveDor.ViewModels.ServerBackup.CommonControls;
    using BriveDor.ViewModels.Utility;
    using BriveDor.ViewModels.ViewModelServices;
    using BriveDor.Views.Windows;
    using BriveDor.Views.Windows.Restore;
    using IDUserControlLib.ViewModels;
    using IDUserControlLib.ViewModels.Commands;
    using IDUserControlLib.ViewModels.MessageBoxServices;
    using IDUserControlLib.ViewModels.Utility;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// View model behind the Exchange restore panel. It owns the database list, the location
    /// choice, the progress child view model and the worker that runs the restore.
    /// </summary>
    public class ExchangeServerRestoreViewModel : BaseViewModel
    {
        #region Declarations and Static variables

        /// <summary>
        /// Resolved once, when the type is first used, from the resource dictionary. DoWork passes
        /// it as the INI file name when it reads the stored UserName from the profile.
        /// </summary>
        private static string IBWININI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");

        /// <summary>
        /// Runs MSExchangeServerRestoreBGWorker_DoWork with the argument array built by
        /// MSExchangeServerRestoreNowCommandExecute. Its completion handler resets the UI flags.
        /// </summary>
        private BackgroundWorker MSExchangeServerRestoreBGWorker;
        private bool _isMSExchangeServerRestoreInProgress = false; //this flag will disable the controls till restore is finished
        /// <summary>
        /// Set only in MSExchangeServerRestoreNowCommandExecute. DoWork and RunWorkerCompleted call
        /// Send on it, so a worker started any other way would find it null.
        /// </summary>
        private SynchronizationContext uiContext;

        /// <summary>
        /// Entries parsed from the backup INI. The collection is replaced as a whole by the Fill
        /// methods rather than edited in place, apart from Ischecked flags.
        /// </summary>
        private ObservableCollection<MSEXchangeServerDatabaseDetails> _MSExchangeServerRestoreDBDetails;
        private string _msExchangeServerRecoveryDB;
        private string _msExchangeServerServerBackupSetFolder;
        private bool isProgressTabVisible = false;

        /// <summary>
        /// In recovery-database mode this is the only entry that stays checked when the restore
        /// starts.
        /// </summary>
        private MSEXchangeServerDatabaseDetails selectedDatabase;
        private bool _msExchangeServerOriginalLocation;
        private bool _isMsExchangeServerRecoveryDB;

        #endregion

        #region Commands

        public RelayCommand MSExchangeServerRestoreNowCommand { get; set; }
        public RelayCommand RestoreFileBrowseCommand { get; set; }
        /// <summary>
        /// Child view model that receives the progress values computed by
        /// CalculateExchRestoreProgress.
        /// </summary>
        public ServerBackupProgressViewModel ServerProgressVM { get; set; }
        public RelayCommand MSExchangeServerHowToRestoreCommand { get; set; }

        /// <summary>
        /// Help command 
        /// </summary>
        public RelayCommand OnHelpExcServerRestoreCommand { get; set; }
        #endregion

        #region Properties

        public bool IsProgressTabVisible
        {
            get
            {
                return isProgressTabVisible;
            }
            set
            {
                if (value != isProgressTabVisible)
                {
                    isProgressTabVisible = value;
                    RaisePropertyChanged("IsProgressTabVisible");
                }
            }
        }
        public bool IsMSExchangeServerRestoreInProgress
        {
            get { return _isMSExchangeServerRestoreInProgress; }
            set
            {
                if (_isMSExchangeServerRestoreInProgress != value)
                {
                    _isMSExchangeServerRestoreInProgress = value;
                    RaisePropertyChanged("IsMSExchangeServerRestoreInProgress");
                }
            }
        }
        private bool isExchangeRestoreEnabled = true;
        /// <summary>
        /// Starts true. DoWork sets it false for 2010 and 2013 restores, and the completion handler
        /// and the DoWork catch set it back to true.
        /// </summary>
        public bool IsExchangeRestoreEnabled
        {
            get { return isExchangeRestoreEnabled; }
            set
            {
                if (isExchangeRestoreEnabled != value)
                {
                    isExchangeRestoreEnabled = value;
                    RaisePropertyChanged("IsExchangeRestoreEnabled");
                }
            }
        }

        #region Restore Panel properties

        public ObservableCollection<MSEXchangeServerDatabaseDetails> MSExchangeServerRestoreDBDetails
        {
            get
            {
                return _MSExchangeServerRestoreDBDetails;
            }
            set
            {
                if (_MSExchangeServerRestoreDBDetails != value)
                {
                    _MSExchangeServerRestoreDBDetails = value;
                    RaisePropertyChanged("MSExchangeServerRestoreDBDetails");
                }
            }
        }
        

        public string MSExchangeServerRecoveryDB
        {
            get
            {
                return _msExchangeServerRecoveryDB;
            }
            set
            {
                if (_msExchangeServerRecoveryDB != value)
                {
                    _msExchangeServerRecoveryDB = value;
                    RaisePropertyChanged("MSExchangeServerRecoveryDB");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises the change notification even when the same
        /// value is assigned again.
        /// </summary>
        public MSEXchangeServerDatabaseDetails SelectedDatabase
        {
            get { return selectedDatabase; }
            set { selectedDatabase = value; RaisePropertyChanged("SelectedDatabase"); }
        }
        public bool MSExchangeServerOriginalLocation
        {
            get
            {
                return _msExchangeServerOriginalLocation;
            }
            // Turning this on clears everything tied to a recovery-database restore: the recovery
            // name, the selection and every checkbox. This happens before the new value is stored.
            // Turning it off changes no other state.
            set
            {
                if (_msExchangeServerOriginalLocation != value)
                {
                    if (value)
                    {
                        MSExchangeServerRecoveryDB = string.Empty;
                        SelectedDatabase = null;
                        if (MSExchangeServerRestoreDBDetails != null)
                        {
                            foreach (MSEXchangeServerDatabaseDetails item in MSExchangeServerRestoreDBDetails)
                            {
                                item.Ischecked = false;
                            }
                        }
                    }
                    _msExchangeServerOriginalLocation = value;
                    RaisePropertyChanged("MSExchangeServerOriginalLocation");
                }
            }
        }
        public bool IsMsExchangeServerRecoveryDB
        {
            get
            {
                return _isMsExchangeServerRecoveryDB;
            }
            set
            {
                if (_isMsExchangeServerRecoveryDB != value)
                {
                    _isMsExchangeServerRecoveryDB = value;
                    RaisePropertyChanged("IsMsExchangeServerRecoveryDB");
                }
            }
        }

        public string MSExchangeServerServerBackupSetFolder
        {
            get
            {
                return _msExchangeServerServerBackupSetFolder;
            }
            set
            {
                if (_msExchangeServerServerBackupSetFolder != value)
                {
                    _msExchangeServerServerBackupSetFolder = value;
                    // Only a non-empty folder reloads the database list. Setting the folder to
                    // empty leaves the old list in place, which is why
                    // Initialize_MSExchangeServerBackup_View clears the list itself.
                    if (!string.IsNullOrEmpty(_msExchangeServerServerBackupSetFolder)) UpdateMSExchangeRestoreView();
                    RaisePropertyChanged("MSExchangeServerServerBackupSetFolder");
                }
            }
        }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the commands, wires both worker events, creates the progress view model and then
        /// resets the view. uiContext is not set here.
        /// </summary>
        public ExchangeServerRestoreViewModel()
        {
            MSExchangeServerRestoreNowCommand = new RelayCommand(o => { MSExchangeServerRestoreNowCommandExecute(o); },
             o => true);
            RestoreFileBrowseCommand = new RelayCommand(o => { ExchangeServerRestoreFileBrowseCommandExecute(o); },
              o => true);
            MSExchangeServerHowToRestoreCommand = new RelayCommand(o => { MSExchangeServerHowToRestoreCommandExecute(o); },
             o => true);

            // Unlike the other commands, this one is built without an explicit can-execute
            // delegate.
            OnHelpExcServerRestoreCommand = new RelayCommand(o => { OnHelpExcServerRestoreCommandExecute(o); });

            MSExchangeServerRestoreBGWorker = new BackgroundWorker();
            MSExchangeServerRestoreBGWorker.DoWork += MSExchangeServerRestoreBGWorker_DoWork;
            MSExchangeServerRestoreBGWorker.RunWorkerCompleted += MSExchangeServerRestoreBGWorker_RunWorkerCompleted;

            IsMSExchangeServerRestoreInProgress = false;

            ServerProgressVM = new ServerBackupProgressViewModel();
            // At construction the list is still null and the location flag is false. Setting the
            // flag to true therefore takes its clearing branch, which only blanks the recovery
            // name and selection.
            Initialize_MSExchangeServerBackup_View();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Opens help only when both the base help URL and the AdvHelpExchRst resource are
        /// non-empty, and joins them as one URL. Every exception is swallowed, so a failed open
        /// shows nothing to the user.
        /// </summary>
        public void OnHelpExcServerRestoreCommandExecute(object o)
        {
            try
            {
                if (!string.IsNullOrEmpty(Util.HelpURL) && !string.IsNullOrEmpty(AppResource.ResourceDictionary.Resources.GetResource("AdvHelpExchRst")))
                {
                    Util.OpenHelpUrl(Util.HelpURL + AppResource.ResourceDictionary.Resources.GetResource("AdvHelpExchRst"));
                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the panel to its starting state. The folder is emptied, the list is cleared in
        /// place, and original-location mode is chosen, which also clears the recovery selection
        /// when the flag changes.
        /// </summary>
        public void Initialize_MSExchangeServerBackup_View()
        {
            try
            {
                MSExchangeServerServerBackupSetFolder = string.Empty;
                if (MSExchangeServerRestoreDBDetails != null)
                    MSExchangeServerRestoreDBDetails.Clear();
                MSExchangeServerOriginalLocation = true;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.Initialize_MSExchangeServerBackup_View: " + ex.Message.ToString());
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called from the DoWork polling loop. It reads the progress file, derives elapsed and
        /// remaining time, writes a one-line item to exchrstprogress_ui.txt and pushes the values
        /// to ServerProgressVM. appUserName plays no part in the result.
        /// </summary>
        private void CalculateExchRestoreProgress(string appUserName, Stopwatch swStopWatch)
        {
            string sCountProg = string.Empty;
            TimeSpan ts = TimeSpan.Zero;
            TimeSpan remainingTIme = TimeSpan.Zero;
            decimal decNumerator = 0;
            string sExchRestoreProgress = string.Empty;
            int nCompletedFiles = 0;
            int nRemainingFiles = 0;
            long nCompletedSize = 0;
            long nTotalSize = 0;
            string sDbprefix = string.Empty;
            int nProgVal = 0;
            string sExchRestFilterset = string.Empty;
            Util clUtilTemp = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath);

            try
            {
                //read RestoreProgress.txt only if it exists. 
                if (System.IO.File.Exists(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "Exchange_RestoreProgress.txt"))
                {
                    // The FileShare.Read mode makes the open throw if another process holds the
                    // file for writing. That exception is traced, sCountProg stays empty and this
                    // poll is skipped.
                    using (System.IO.FileStream strRstProgFile = new System.IO.FileStream(GarviNix.Utility.Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "Exchange_RestoreProgress.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        using (System.IO.StreamReader strRdr = new System.IO.StreamReader(strRstProgFile))
                        {
                            sCountProg = strRdr.ReadToEnd();
                            sCountProg = sCountProg.Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clUtilTemp.Write_Trace(clUtilTemp.FormatExceptionData(ex));
            }

            if (string.IsNullOrEmpty(sCountProg))
            {
                clUtilTemp.Write_Trace("ExchangeServerControl.CalculateExchRestoreProgress sCountProg is empty.");
                return;
            }

            try
            {
                // Expected layout: name|percent|total size|completed size|completed
                // files|remaining files. Extra fields are ignored. A non-numeric field makes a
                // Convert call throw into the catch below.
                string[] arrCountProg = sCountProg.Split('|');
                if (arrCountProg.Length < 6)
                {
                    clUtilTemp.Write_Trace("ExchangeServerControl.CalculateExchRestoreProgress arrCmdArgs.Length: " + Convert.ToString(arrCountProg.Length));
                    return;
                }

                sDbprefix = arrCountProg[0]; //DB name or item name
                nProgVal = Convert.ToInt32(arrCountProg[1]);
                nTotalSize = Convert.ToInt64(arrCountProg[2]);
                nCompletedSize = Convert.ToInt64(arrCountProg[3]);
                nCompletedFiles = Convert.ToInt32(arrCountProg[4]);
                nRemainingFiles = Convert.ToInt32(arrCountProg[5]);

                ts = swStopWatch.Elapsed;
                // Hours come from Math.Floor of TotalHours, so an elapsed time of 25 hours 3
                // minutes shows as "25:03:00" instead of wrapping.
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}", Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);

                // Example: "DB1|40|1000|400|4|6" after 60 seconds gives 60 / 400 * (1000 - 400) =
                // 90 seconds left, shown below as "00:01:30".
                decNumerator = CalculateEstimatedTime(arrCountProg[2], arrCountProg[3], ts);

                remainingTIme = TimeSpan.FromSeconds(Convert.ToDouble(decNumerator));
                // Only the Hours, Minutes and Seconds components are used, so any whole days in
                // the estimate do not appear in this text.
                string strEstimatedTimeLeft = String.Format("{0:00}:{1:00}:{2:00}", remainingTIme.Hours, remainingTIme.Minutes, remainingTIme.Seconds);

                // Remaining size is derived rather than read. In the example above it is 1000 -
                // 400 = 600.
                sExchRestoreProgress = String.Format(
                 "<item desc=\"{0}\" totpers=\"{1}\" telapse=\"{2}\" tleft=\"{3}\"  isincremental=\"{4}\" " +
                 "completedfiles=\"{5}\" remainingfiles=\"{6}\" completedsize=\"{7}\" remainingsize=\"{8}\"/>",
                 "ExchangeRstProgress",
                 nProgVal,
                 elapsedTime,
                 strEstimatedTimeLeft,
                 (sExchRestFilterset.ToLower().Contains("incremental")) ? true : false,
                 Convert.ToString(nCompletedFiles),
                 Convert.ToString(nRemainingFiles),
                 Convert.ToString(nCompletedSize),
                 Convert.ToString(nTotalSize - nCompletedSize));

                // The UI progress line is written before the trace and before the view model
                // update. A failure here skips both of those steps.
                SecureFile.WriteAllText(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "exchrstprogress_ui.txt", sExchRestoreProgress);

                clUtilTemp.Write_Trace("ExchangeRstProgress: " + sExchRestoreProgress + "\nTotalSize=" + Convert.ToString(nTotalSize)
                + " CompletedSize=" + Convert.ToString(nCompletedSize) + " TimeElaped=" +
                ts.TotalSeconds.ToString() + "Time Left = " + decNumerator.ToString(), LogType.INFO);

                UpdateExchangeRestoreProgress(sDbprefix, nProgVal, elapsedTime, strEstimatedTimeLeft, Convert.ToString(nCompletedFiles), Convert.ToString(nRemainingFiles), nCompletedSize, nTotalSize - nCompletedSize);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in ExchangeServerControl.CalculateExchRestoreProgress: " + ex.ToString());
            }
        }

        /// <summary>
        /// Time elapsed / Total Size = Time Left/Remaining Size
        /// </summary>
        private decimal CalculateEstimatedTime(String strTotalSize, String strCompletedSize, TimeSpan ts)
        {
            decimal decNumerator = 0;
            try
            {
                long tSize = 0;
                long cSize = 0;
                tSize = Convert.ToInt64(strTotalSize);
                cSize = Convert.ToInt64(strCompletedSize);

                double totalElapsedSeconds = ts.TotalSeconds;
                decNumerator = ((Decimal)ts.TotalSeconds / cSize) * ((Decimal)tSize - cSize);
            }
            catch
            {
            }
            return decNumerator;
        }

        /// <summary>
        /// checks whether the restore was cancelled
        /// </summary>
        private bool CheckForRestoreCancel()
        {
            try
            {
                string value = "";
                ObjUtil.Read_File_ASCII(GarviNix.Utility.Util.GetAppDataPath() + "\\", "sch_term_exch_restore.txt", ref value);

                if (value.Trim() == "3")
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies one progress sample into ServerProgressVM. Each count is shown followed by its
        /// formatted size in parentheses.
        /// </summary>
        private void UpdateExchangeRestoreProgress(string strDbName, int nProgVal, string strTimeElapsed,
            string strTimeLeft, string sCompletedFiles, string sRemainingFiles, long nCompletedSize, long nRemainingSize)
        {
            try
            {
                string ProgressPercent = string.Empty;
                try
                {
                    ServerProgressVM.ProgressBarValue = nProgVal;
                    ServerProgressVM.ProgressPercent = nProgVal.ToString() + "%";
                    ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("PROGRESS_HDR_EXCHANGE_SERV");
                    // An empty elapsed string keeps the previous elapsed value on screen rather
                    // than blanking it.
                    if (!string.IsNullOrEmpty(strTimeElapsed))
                        ServerProgressVM.ElapsedTime = strTimeElapsed;
                    
                   ServerProgressVM.EstimatedTimeLeft = strTimeLeft;
                    ServerProgressVM.CompletedFiles = sCompletedFiles + "( " + FormatSize(nCompletedSize.ToString()) + " )";
                    ServerProgressVM.RemainingFiles = sRemainingFiles + "( " + FormatSize(nRemainingSize.ToString()) + " )";
                    // At 100 percent both counts are overwritten without sizes. The completed
                    // count is raised by one, so "4" becomes "5", and the remaining count becomes
                    // "0". A non-numeric completed count throws into the empty catch.
                    if (nProgVal == 100)
                    {
                        ServerProgressVM.CompletedFiles = Convert.ToString(int.Parse(sCompletedFiles) + 1);
                        ServerProgressVM.RemainingFiles = "0";
                    }
                }
                catch (Exception) { }
            }
            catch { }
        }

        /// <summary>
        /// Converts the byte count through Util.ConvertToType and Util.FormatSize. Any parse or
        /// format failure yields "0".
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {                
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch { return "0"; }
        }

        private void ExchangeServerRestoreFileBrowseCommandExecute(object o)
        {
            try
            {
                // An empty result, such as a cancelled dialog, leaves the current folder
                // untouched.
                string sSelectedPath = ExchangeServerUtil.GetSelectedPath(Resources.EXCH_BACKUP_LOCATION_TITLE, o, true);

                if (string.IsNullOrEmpty(sSelectedPath)) return;

                // Only a folder whose last path segment is exactly BriveDorExchBackupset is
                // accepted, with the comparison being case-sensitive. A trailing backslash is
                // ignored when the segment is extracted.
                if (sSelectedPath.TrimEnd('\\').Substring(sSelectedPath.TrimEnd('\\').LastIndexOf('\\') + 1).Equals(@"BriveDorExchBackupset"))
                    MSExchangeServerServerBackupSetFolder = sSelectedPath;
                else
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_EXCH_SELECT_FOLDER"), PopupType.INFO, WindowType.OK_ONLY);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.ExchangeServerRestoreFileBrowseCommandExecute: " + ex.Message.ToString());
            }


        }

        /// <summary>
        /// Shows the restore steps dialog in its informational mode (constructor argument true),
        /// owned by the window that contains the UserControl passed as the command parameter.
        /// </summary>
        private void MSExchangeServerHowToRestoreCommandExecute(object o)
        {

            try
            {
                RestoreStepsWindow wnd = new RestoreStepsWindow();
                ExchangeServerRestoreStepsViewModel reportsViewModel = new ExchangeServerRestoreStepsViewModel(true);
                wnd.DataContext = reportsViewModel;
                // If the parameter is not inside a window, Window.GetWindow or the Owner access
                // below throws and the error is only traced.
                wnd.Owner = Window.GetWindow(o as UserControl);
                wnd.Owner.IsEnabled = true;
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                wnd.ShowDialog();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.MSExchangeServerHowToRestoreCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reads ExchBackupINI.ini from the selected folder into a machine name and a table, then
        /// fills the list in the layout for the current version. For versions other than the five
        /// listed, the list is left unchanged.
        /// </summary>
        private void UpdateMSExchangeRestoreView()
        {
            try
            {

                // The INI name is appended to the folder with a leading backslash, so the folder
                // is expected without a trailing one.
                string textFilePath = _msExchangeServerServerBackupSetFolder + @"\ExchBackupINI.ini";
                string sMachineName = "";
                string sBackupNode = "";
                string strVersion = string.Empty;
                Hashtable exchDataTable = new Hashtable();


                ExchangeServerControlViewModel.Instance.exchangeServer.ReadExchangeBackupIni(textFilePath, ref sMachineName, ref sBackupNode, ref exchDataTable);


                if (ExchangeServerUtil.sExchangeVersion == 2003 || ExchangeServerUtil.sExchangeVersion == 2007 || ExchangeServerUtil.sExchangeVersion == 2000)
                {
                    Fill2007MSExchangeRestoreView(sMachineName, exchDataTable);
                }
                else if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                {
                    Fill2013MSExchangeRestoreDBData(sMachineName, exchDataTable);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.UpdateMSExchangeRestoreView: " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Two-level lookup: the server name's value is a backspace-separated (\x8) list of keys,
        /// and each key's value is a backspace-separated list of database entries. Empty pieces
        /// from doubled or trailing separators are skipped.
        /// </summary>
        private void Fill2007MSExchangeRestoreView(string sServerName, Hashtable exchangeDataTable)
        {
            try
            {
                ObservableCollection<MSEXchangeServerDatabaseDetails> newMSExchangeServerRestoreDBDetails = new ObservableCollection<MSEXchangeServerDatabaseDetails>();
                // A missing server or key gives a null table value. ToString then throws, the
                // error is traced and the current list is kept.
                String[] sLItems = exchangeDataTable[sServerName].ToString().Split('\b');//\x8
                foreach (var item in sLItems)
                {
                    if (item != String.Empty)
                    {
                        String[] sSgItems = exchangeDataTable[item].ToString().Split('\b');//\x8

                        foreach (var strItem in sSgItems)
                        {
                            if (strItem != String.Empty)
                            {
                                newMSExchangeServerRestoreDBDetails.Add(new MSEXchangeServerDatabaseDetails(strItem));
                            }

                        }
                    }
                }
                // Assigned only after every key has been read, so a failure part way through never
                // shows a partial list.
                MSExchangeServerRestoreDBDetails = newMSExchangeServerRestoreDBDetails;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.Fill2007MSExchangeRestoreView: " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Single-level lookup: the server's value is a backspace-separated list of database
        /// entries. A server name of "0" skips the update entirely.
        /// </summary>
        private void Fill2013MSExchangeRestoreDBData(string servername, Hashtable m_ExchDb)
        {
            try
            {
                ObservableCollection<MSEXchangeServerDatabaseDetails> newMSExchangeServerRestoreDBDetails = new ObservableCollection<MSEXchangeServerDatabaseDetails>();
                if (servername != "0")
                {

                    object strInfo = m_ExchDb[servername];
                    // A server missing from the table still replaces the list, this time with an
                    // empty collection.
                    if (strInfo != null)
                    {
                        string[] szInfo = strInfo.ToString().Split('\x8');
                        for (int nIndex = 0; nIndex < szInfo.Length; nIndex++)
                        {
                            if (szInfo[nIndex] != "")
                            {
                                MSEXchangeServerDatabaseDetails newdbDetails = new MSEXchangeServerDatabaseDetails(szInfo[nIndex]);
                                newMSExchangeServerRestoreDBDetails.Add(newdbDetails);
                            }
                        }
                    }
                    MSExchangeServerRestoreDBDetails = newMSExchangeServerRestoreDBDetails;

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.Fill2013MSExchangeRestoreDBData: " + ex.Message.ToString());
            }

        }


        /// <summary>
        /// Runs on the worker thread. It resets the progress files and starts the stopwatch, then
        /// restores according to the version and the argument layout built by the restore command.
        /// It finally stores a bool result for RunWorkerCompleted.
        /// </summary>
        private void MSExchangeServerRestoreBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string sMachineName = "";
            string sBackupNode = "";
            int tries = 0;
            int failures = 0;
            var bSuccess = false;
            Hashtable exchDataTable = new Hashtable();
            string sUsername = string.Empty;
            Stopwatch sw = null;
            string sCommand = string.Empty;
            try
            {
                // Deleting both progress files first keeps a finished earlier run from being read
                // as this run's progress.
                ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + "\\" + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "UserName", ref sUsername);
                Util.DeleteFileEx(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "exchrstprogress_ui.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "Exchange_RestoreProgress.txt");

                sw = new Stopwatch();
                sw.Reset();
                sw.Start();
            }
            catch { }

            try
            {
                if (e.Argument != null && e.Argument is object[])
                {
                    object[] args1 = e.Argument as object[];

                    // Index 0 is always the backup-set folder, and the INI is re-read here rather
                    // than reusing the list shown on screen.
                    ExchangeServerControlViewModel.Instance.exchangeServer.ReadExchangeBackupIni(args1[0].ToString() + @"\ExchBackupINI.ini", ref sMachineName, ref sBackupNode, ref exchDataTable);

                    ObjUtil.Write_Trace("Started ExchangeServer  restore operation.");

                    if (ExchangeServerUtil.sExchangeVersion == 2000 || ExchangeServerUtil.sExchangeVersion == 2003 || ExchangeServerUtil.sExchangeVersion == 2007)
                    {
                        // For these versions index 2 holds the selected names as a string array;
                        // see the layout comment in the restore command.
                        string[] DBs = args1[2] as string[];

                        if (DBs != null)
                        {
                            foreach (string item in DBs)
                            {
                                // Each name is written to the exchange profile and restored on its
                                // own. tries and failures are reset between names, and bSuccess
                                // ends up holding the result for the last name only.
                                ExchangeServerControlViewModel.Instance.exchangeServer.WriteExchangeProfile(ref exchDataTable, args1[0].ToString() + @"\", item, (int)ExchangeServerUtil.sExchangeVersion, ref tries, ref failures);
                                bSuccess = ExchangeServerControlViewModel.Instance.exchangeServer.ExchSrvrRestore(args1[1].ToString(), args1[0].ToString() + @"\ExchBackupINI.ini", ExchangeServerUtil.sExchangeVersion);
                                tries = 0;
                                failures = 0;
                            }
                        }



                    }

                    else if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                    {
                        string sRecDBName = null;

                        // The original-location layout has only two elements, so args1[2] throws
                        // here and sRecDBName stays null. The recovery layout supplies the
                        // recovery database name at this index.
                        try
                        {
                            sRecDBName = args1[2].ToString().Trim();
                        }
                        catch (Exception)
                        { }

                        ViewModelService.Instance.ServerRestoreStartStopStatus(true, String.Format(GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "Exchange Server")));//Restore Exchange Server Progress
                        // Send blocks until the UI thread has applied the flags, so the controls
                        // are disabled before the restore thread starts.
                        uiContext.Send(x =>  
                        {
                            IsMSExchangeServerRestoreInProgress = true;
                            IsExchangeRestoreEnabled = false;
                        }, null);

                        List<String> lstDatabases = args1[1] as List<String>;

                        // ExchangeRestore runs on a separate thread so this worker can keep
                        // polling progress and the cancel file while it works.
                        Thread t = new Thread(new ThreadStart(() =>
                        {
                            bSuccess = ExchangeServerControlViewModel.Instance.exchangeServer.ExchangeRestore(lstDatabases, ViewModels.Utility.CurrentUserData.Username, args1[0].ToString(), sRecDBName, ExchangeServerUtil.sExchangeVersion);
                        }));
                        t.Name = "ExchRestoreThread";
                        t.Start();

                        // A do-while always waits at least one 5-second interval before the first
                        // check, even when the restore thread finishes sooner.
                        do
                        {
                            Thread.Sleep(5000);
                            CalculateExchRestoreProgress(sUsername, sw);


                            if (CheckForRestoreCancel())
                            {
                                ObjUtil.Write_Trace("Exchange restore operation canceled by user.");
                                // Leaving the loop does not stop the restore thread. DoWork goes
                                // on to report whatever bSuccess holds at that moment.
                                break;
                            }


                        } while (t.IsAlive);
                    }


                    ObjUtil.Write_Trace("Completed ExchangeServer  restore operation.");
                }
                else
                {
                    ObjUtil.Write_Trace("Null arguments for  bgRestore_DoWork of ExchServer.");
                }
            }
            catch (Exception ex)
            {
                ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                uiContext.Send(x => { IsMSExchangeServerRestoreInProgress = false; IsProgressTabVisible = false; IsExchangeRestoreEnabled = true; }, null);

                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.MSExchangeServerRestoreBGWorker_DoWork: " + ex.Message.ToString());
            }
            // Set outside the try, so RunWorkerCompleted always receives a bool.
            e.Result = bSuccess;
        }

        /// <summary>
        /// Both outcomes reset the same three flags before showing their message. The restore
        /// status is cleared only when the result is a bool.
        /// </summary>
        private void MSExchangeServerRestoreBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result is Boolean)
                {
                    if ((bool)e.Result)
                    {
                        uiContext.Send(x =>
                        {
                            IsProgressTabVisible = false;
                            IsMSExchangeServerRestoreInProgress = false;
                            IsExchangeRestoreEnabled = true;
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_RESTORECOMPLETE"), PopupType.INFO, WindowType.OK_ONLY);
                        }, null);

                    }
                    else
                    {

                        uiContext.Send(x =>
                        {
                            IsProgressTabVisible = false;
                            IsMSExchangeServerRestoreInProgress = false;
                            IsExchangeRestoreEnabled = true;
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_RESTOREFAILED"), PopupType.INFO, WindowType.OK_ONLY);
                        }, null);
                    }
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.MSExchangeServerRestoreBGWorker_RunWorkerCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Validates the selection, builds the name list for the current version, asks for
        /// confirmation in the restore steps dialog and starts the worker with the argument array
        /// that DoWork expects.
        /// </summary>
        private void MSExchangeServerRestoreNowCommandExecute(object o)
        {

            // Must run before RunWorkerAsync, because the worker's handlers send UI updates
            // through this context.
            uiContext = SynchronizationContext.Current; //Right initialized instance - Very important

            try
            {
                String dbNames = string.Empty;
                // In recovery-database mode the checkboxes are forced to match the single selected
                // row, so the checked-item queries below find exactly that entry.
                if (IsMsExchangeServerRecoveryDB)
                {
                    foreach (MSEXchangeServerDatabaseDetails item in MSExchangeServerRestoreDBDetails)
                    {
                        if (item == SelectedDatabase)
                            item.Ischecked = true;
                        else
                            item.Ischecked = false;
                    }
                }
                if (ExchangeServerUtil.sExchangeVersion == 2000 || ExchangeServerUtil.sExchangeVersion == 2003 || ExchangeServerUtil.sExchangeVersion == 2007)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (MSEXchangeServerDatabaseDetails item in MSExchangeServerRestoreDBDetails)
                    {
                        if (item.Ischecked)
                        {
                            string dbName = item.DBName;

                            // An entry named "SG" is changed before it is added: it gets a "D_"
                            // prefix when the backup view's MSExchangeServerBackup flag is set,
                            // and a trailing \x8 otherwise. Every name goes on its own line.
                            if (item.DBName == "SG")
                            {
                                dbName = ExchangeServerControlViewModel.Instance.ExchangeServerBackupVM.MSExchangeServerBackup ? string.Format("D_{0}", dbName) : string.Format("{0}{1}", dbName, '\x8');
                                sb.AppendLine(dbName);
                            }
                            else
                            {
                                sb.AppendLine(dbName);
                            }

                        }
                    }
                    dbNames = sb.ToString();
                }
                else if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                {
                    if (MSExchangeServerOriginalLocation)
                    {
                        string[] arrystudent = (from item in MSExchangeServerRestoreDBDetails where item.Ischecked select item.DBName).ToArray();
                        // This joined string only feeds the empty-selection check below. The
                        // worker receives a rebuilt list instead.
                        dbNames = string.Join("\r\n", arrystudent);
                    }
                    else
                    {
                        try
                        {
                            // First throws when nothing is checked. dbNames then stays empty and
                            // the empty-selection message below handles it, after the
                            // recovery-name check.
                            dbNames = (from item in MSExchangeServerRestoreDBDetails where item.Ischecked select item.DBName).First();

                        }
                        catch (Exception) { }
                        if (string.IsNullOrEmpty(MSExchangeServerRecoveryDB))
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_REC_DB"), PopupType.INFO, WindowType.OK_ONLY);
                            return;
                        }
                    }
                }
                // Reached for every version. Versions other than the five listed also end here,
                // because dbNames was never filled.
                if (string.IsNullOrEmpty(dbNames))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_SELECTPUBFOLDER_RESTORE"), PopupType.INFO, WindowType.OK_ONLY);
                    return;
                }

                ExchangeServerRestoreStepsViewModel reportsViewModel = new ExchangeServerRestoreStepsViewModel(false);
                RestoreStepsWindow wnd = new RestoreStepsWindow();
                wnd.DataContext = reportsViewModel;
                wnd.Owner = Window.GetWindow(o as UserControl);
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Modal confirmation in action mode (constructor argument false). The restore goes
                // ahead only if the dialog sets Restore to true.
                wnd.ShowDialog();

                if (!reportsViewModel.Restore)
                    return;

                IsProgressTabVisible = true;
                ServerProgressVM.ProgressReset(false);
                if (ExchangeServerUtil.sExchangeVersion == 2000 || ExchangeServerUtil.sExchangeVersion == 2003 || ExchangeServerUtil.sExchangeVersion == 2007)
                {
                    ExchangeServerControlViewModel.Instance.exchangeServer.GetExchangeStatusinfo();

                    // For the older versions, index 1 is the temporary path and index 2 is the
                    // array of selected names, split from the newline-joined string. DoWork casts
                    // index 2 to string[], so this layout must stay in step with that cast.
                    MSExchangeServerRestoreBGWorker.RunWorkerAsync(new object[] { MSExchangeServerServerBackupSetFolder, ExchangeServerControlViewModel.Instance.ExchangeServerBackupVM.MSExchangeServerTempPath, dbNames.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries) });
                }
                else if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                {
                    if (MSExchangeServerOriginalLocation)
                    {
                        List<string> DBs = (from item in MSExchangeServerRestoreDBDetails where item.Ischecked select item.DBName).ToList();

                        // Layout for original location: index 0 is the folder and index 1 is the
                        // list of checked names, which DoWork casts to List<String>.
                        MSExchangeServerRestoreBGWorker.RunWorkerAsync(new object[] { MSExchangeServerServerBackupSetFolder, DBs});
                    }
                    else
                    {
                        String recDbName = MSExchangeServerRecoveryDB;
                        dbNames = (from item in MSExchangeServerRestoreDBDetails where item.Ischecked select item.DBName).First();
                        string strDBGuid = "";
                        string strMachineName = "";
                        string strRecoveryDB = "";
                        string strRestoreToMachineName = "";

                        bool bRes = false;
                        try
                        {
                            // Looks up the recovery database named by the user. A false return or
                            // an exception blocks the restore with the dismount message below.
                            bRes = Exch_db.getrecoverydatabaseguid(recDbName, ref strDBGuid, ref strMachineName,
        ref strRecoveryDB, ref strRestoreToMachineName);
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.MSExchangeServerRestoreNowCommandExecute: " + ex.Message.ToString());
                        }
                        if (!bRes)
                        {
                            IsProgressTabVisible = false;
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_EXCH_DB_DISMOUNT"), PopupType.INFO, WindowType.OK_ONLY);

                            return;
                        }
                        // Recovery layout: index 0 is the folder, index 1 is a one-item list
                        // holding the first checked name, and index 2 is the recovery database
                        // name that DoWork trims.
                        MSExchangeServerRestoreBGWorker.RunWorkerAsync(new object[] { MSExchangeServerServerBackupSetFolder, new List<String>() { dbNames }, recDbName });
                    }
                }
            }
            catch (Exception ex)
            {
                IsProgressTabVisible = false;
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.MSExchangeServerRestoreNowCommandExecute: " + ex.Message.ToString());
            }
        }
        #endregion
    }
}
