/*
 * Drives a single-mailbox restore screen. The user picks a .pst file through a tree dialog and
 * selects a mailbox node in ExchangeBrickLevelRestoreData. The restore-now command then builds a
 * settings string, writes it to ExchBrickRstSet.txt and starts
 * MSExchangeServer.DoBricklevelRestore with EBLRestoreCompleted attached. While a restore runs,
 * CalculateBrickRestoreProgress parses a pipe-separated progress file, derives elapsed and
 * remaining time, writes a one-line item record for the UI and pushes the figures into
 * ServerProgressVM. Initialization, the start step and the completion handler keep
 * IsEBLRestoreInProgress and IsBrickRestoreEnabled as opposites.
 */
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Scheduler;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using System.Net;
using BriveDor.ViewModels.ServerBackup.ExchangeServer;
using System.Linq;
using GarviNix.Utility;
using GarviNix.AppResource;
using AppResource = GarviNix.AppResource;
using System.Windows.Interop;
using System.Web;
using System.Windows;
using System.Management;
using ExchDBBkp;
using System.Security.Principal;

namespace BriveDor.ViewModels.ServerBackup.BrickExchange
{
    public class BrickExchangeRestoreViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by ExchangeBrickLevelRestoreNowCommandExecute and read by EBLRestoreCompleted,
        /// so it stays null until a restore has been started through that command.
        /// </summary>
        SynchronizationContext uiContext;
        bool isBrickRestoreEnabled = false;
        private bool _isEBLRestoreInProgress = false;
        bool isProgressTabVisible = false;
        private string _exchangeBrickLevelRestoreFilePath;
        private bool _exchangeBrickLevelReplaceData;
        private ObservableCollection<ExchangeBrickLevelModel> _exchangeBrickLevelRestoreData;
        private ExchangeBrickLevelModel _exchangeBrickLevelSelectedItem;
        private bool isCircularProgressVisible = false;
        public RelayCommand ExchangeBrickLevelRestoreNowCommand
        {
            get; set;
        }
        public RelayCommand RestoreFileBrowseCommand
        {
            get; set;
        }
        public RelayCommand OnHelpExcBrickRestoreCommand { get; set; }
        /// <summary>
        /// Filled by UpdateBrickRestoreProgress; created in the constructor before the screen is
        /// reset.
        /// </summary>
        public ServerBackupProgressViewModel ServerProgressVM { get; set; }

        public bool IsEBLRestoreInProgress
        {
            get { return _isEBLRestoreInProgress; }
            set
            {
                if (_isEBLRestoreInProgress != value)
                {
                    _isEBLRestoreInProgress = value;
                    RaisePropertyChanged(nameof(IsEBLRestoreInProgress));
                }
            }
        }

        public bool IsBrickRestoreEnabled
        {
            get
            {
                return isBrickRestoreEnabled;
            }
            set
            {
                if (isBrickRestoreEnabled != value)
                {
                    isBrickRestoreEnabled = value;
                    RaisePropertyChanged(nameof(IsBrickRestoreEnabled));
                }
            }
        }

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
                    RaisePropertyChanged(nameof(IsProgressTabVisible));
                }
            }
        }
        public string ExchangeBrickLevelRestoreFilePath
        {
            get
            {
                return _exchangeBrickLevelRestoreFilePath;
            }
            set
            {
                if (_exchangeBrickLevelRestoreFilePath != value)
                {
                    _exchangeBrickLevelRestoreFilePath = value;
                    RaisePropertyChanged(nameof(ExchangeBrickLevelRestoreFilePath));
                }

            }

        }

        public bool ExchangeBrickLevelReplaceData
        {
            get
            { return _exchangeBrickLevelReplaceData; }
            set
            {
                if (_exchangeBrickLevelReplaceData != value)
                {
                    _exchangeBrickLevelReplaceData = value;
                    RaisePropertyChanged(nameof(ExchangeBrickLevelReplaceData));
                }


            }
        }

        public ObservableCollection<ExchangeBrickLevelModel> ExchangeBrickLevelRestoreData
        {
            get
            {
                return _exchangeBrickLevelRestoreData;
            }
            set
            {
                if (_exchangeBrickLevelRestoreData != value)
                {
                    _exchangeBrickLevelRestoreData = value;
                    RaisePropertyChanged(nameof(ExchangeBrickLevelRestoreData));
                }
            }

        }

        public ExchangeBrickLevelModel ExchangeBrickLevelSelectedItem
        {
            get
            {
                return _exchangeBrickLevelSelectedItem;
            }
            set
            {
                if (_exchangeBrickLevelSelectedItem != value)
                {
                    _exchangeBrickLevelSelectedItem = value;
                    RaisePropertyChanged(nameof(ExchangeBrickLevelSelectedItem));
                }
            }
        }
        public bool IsCircularProgressVisible
        {
            get
            {
                return isCircularProgressVisible;
            }
            set
            {

                // Unlike the other properties, this raises PropertyChanged on every set, even when
                // the value is unchanged.
                isCircularProgressVisible = value;
                RaisePropertyChanged(nameof(IsCircularProgressVisible));

            }
        }

        /// <summary>
        /// The browse and restore commands get a CanExecute that returns true, so the commands
        /// themselves never disable. The help command uses the overload without a CanExecute
        /// delegate.
        /// </summary>
        public BrickExchangeRestoreViewModel()
        {
            RestoreFileBrowseCommand = new RelayCommand((o) =>
            {
                BrickExchangeServerRestoreFileBrowseCommandExecute(o);

            }, (o) =>
            {
                return true;
            });
            ExchangeBrickLevelRestoreNowCommand = new RelayCommand((o) =>
            {
                ExchangeBrickLevelRestoreNowCommandExecute(o);

            }, (o) =>
            {
        return true;
    });
            OnHelpExcBrickRestoreCommand = new RelayCommand((o) =>
            {
                OnHelpExcBrickRestoreCommandExecute(o);

            });
            ServerProgressVM = new ServerBackupProgressViewModel();
            Initialize_ExchangeBrickLevelRestore_View();
        }

        /// <summary>
        /// Opens help only when both Util.HelpURL and the "AdvHelpBrickRst" resource are non-empty,
        /// joining them by plain concatenation. Any exception is swallowed so a help failure never
        /// reaches the screen.
        /// </summary>
        public void OnHelpExcBrickRestoreCommandExecute(object o)
        {
            try
            {

                if (!String.IsNullOrEmpty(AppResource.ResourceDictionary.Resources.GetResource("AdvHelpBrickRst")) && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + AppResource.ResourceDictionary.Resources.GetResource("AdvHelpBrickRst"));
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Puts the screen in its idle state: no restore running, restore allowed and no file
        /// chosen.
        /// </summary>
        public void Initialize_ExchangeBrickLevelRestore_View()
        {
           
            try
            {
                IsEBLRestoreInProgress = false;
                IsBrickRestoreEnabled = true;
                ExchangeBrickLevelRestoreFilePath = string.Empty;
                
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Validates the chosen file, clears old progress files and gathers domain, server, mailbox
        /// and option values into a Brick_Value. It then serializes them and starts the restore.
        /// Any exception ends the method with only a UI trace entry.
        /// </summary>
        private void ExchangeBrickLevelRestoreNowCommandExecute(object o)
        {

            try
            {
                uiContext = SynchronizationContext.Current;
                bool bClusterEnabled_EXCH = false;
                string sBricklistfilename = string.Empty;
                string folderpath = string.Empty;


                // An empty or null path stops here with a prompt, before any file is deleted or
                // written.
                if (string.IsNullOrEmpty(ExchangeBrickLevelRestoreFilePath))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BRICK_SELECTPSTFILE_RESTORE"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Info, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.Popup);
                    return;
                }

                // Removes the progress file that CalculateBrickRestoreProgress reads, plus a UI
                // progress file, so figures from an earlier run are not shown for this one.
                Util.DeleteFileEx(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "exchbrickrstprogress_ui.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\ExchBrickRestoreProgress.txt");

                string sClusterEnabled = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\",
                    IBWINIDRIVEINI, ELMERAIDRIVE, "ClusterEXCH", ref sClusterEnabled);

                // Only the exact profile value "1" turns clustering on; an empty or missing value
                // means not clustered.
                if (sClusterEnabled == "1")
                {
                    bClusterEnabled_EXCH = true;
                }
                else
                {
                    bClusterEnabled_EXCH = false;
                }

                if (bClusterEnabled_EXCH ||
                    ExchangeServerUtil.sExchangeVersion == 2013 ||
                    ExchangeServerUtil.sExchangeVersion == 2010)
                {
                    sBricklistfilename = ExchangeBrickLevelRestoreFilePath;
                }

                // Reads the default naming context from the LDAP root, for example
                // "DC=sales,DC=local". It splits on commas and drops the first three characters of
                // each part, giving "sales.local".
                DirectoryEntry rootDSE = new DirectoryEntry("LDAP://RootDSE");
                string domainname = (string)rootDSE.Properties["defaultNamingContext"][0];
                string Domain = string.Empty;
                if (!string.IsNullOrEmpty(domainname))
                {
                    string[] separatedomainname = domainname.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    Domain = string.Join(".", separatedomainname.Cast<string>().Select(str => str.Substring(3)).ToArray());
                }

                String strLocal_Machine_name = Dns.GetHostName();

                BrickExchangeControlViewModel.Brick_Value argVal;
                argVal = new BrickExchangeControlViewModel.Brick_Value();
                // The local-only flag on the shared backup view model picks the backup set name,
                // adding "[Local]" to the constant.
                if (BrickExchangeControlViewModel.Instance.BrickExchangeBackupVM.ExchangeBrickLevlLocalBackupOnly)
                    argVal.sBackupSetName = Constants.EXCH_BRICK_BKPSET + "[Local]";
                else
                    argVal.sBackupSetName = Constants.EXCH_BRICK_BKPSET;
                string sTargetpath = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKBKSET");

                String usersname = string.Empty;
                // Every restore asks for this same folder list. Joined, it becomes
                // "Inbox;Outbox;...;Folders;" with a trailing semicolon.
                List<String> folderlist = new List<String>() { "Inbox", "Outbox", "Deleted Items", "Sent Items", "Calender", "Drafts", "Contacts", "Journals", "Tasks", "Notes", "Folders" };
                string folderNames = string.Empty;
                string[] arr = folderlist.ToArray();
                folderNames = string.Format("{0};", String.Join(";", arr));
                argVal.sFoldersname = folderNames;
                // Only a selected node that has a parent starts a restore. A node without a parent
                // ends the method silently, and no selection at all throws into the catch.
                if (ExchangeBrickLevelSelectedItem.Parent != null)
                {
                    string mailboxPath = ExchangeBrickLevelSelectedItem.GetFullPath();
                    // Keeps the mailbox path after its first backslash, so "SRV\box1" becomes
                    // "US_box1;".
                    usersname = "US_" + (mailboxPath.Substring(mailboxPath.IndexOf('\\') + 1)) + ";";
                    folderpath = ExchangeBrickLevelSelectedItem.Name;
                    argVal.sDomainName = Domain;
                    // The server name always comes from the first item of
                    // ExchangeBrickLevelRestoreData, whichever node is selected.
                    argVal.sServerName = ExchangeBrickLevelRestoreData[0].Name;
                    argVal.sUsersname = usersname;
                    argVal.sFromDate = System.DateTime.Now.ToString("MM/dd/yyyy HH:MM:ss");
                    argVal.sToDate = System.DateTime.Now.ToString("MM/dd/yyyy HH:MM:ss");
                    argVal.sSubject = "";
                    argVal.sAttachment = "";
                    // Search, message and data options are sent as "0" and select-all as "1", with
                    // empty subject and attachment.
                    argVal.sSearchingOption = "0";
                    argVal.sMessageWise = "0";
                    argVal.sDatawise = "0";
                    argVal.sSelectAll = "1";

                    // An sExchangeVersion of 2013 is sent as 2010; any other value is converted to
                    // int unchanged.
                    if (ExchangeServerUtil.sExchangeVersion == 2013)
                    {
                        argVal.lexchversion = 2010;
                    }
                    else
                    {
                        argVal.lexchversion = (int)(ExchangeServerUtil.sExchangeVersion);
                    }

                    // Fields are joined in a fixed order, separated by two backspace characters.
                    // One more field is added, the restore path followed by a backslash, the
                    // IBIDEXCHBRICKBKSET resource and a backslash. It is left out only when
                    // clustering is off and sExchangeVersion is neither 2010 nor 2013; in that
                    // case the string ends at the version.
                    String slocaldir = "";
                    if (bClusterEnabled_EXCH == false)
                    {
                        if (ExchangeServerUtil.sExchangeVersion == 2010 || ExchangeServerUtil.sExchangeVersion == 2013)
                        {
                            slocaldir = argVal.sBackupSetName + "\b\b" +
                                argVal.sServerName + "\b\b" +
                                argVal.sDomainName + "\b\b" +
                                argVal.sSelectAll + "\b\b" +
                                argVal.sDatawise + "\b\b" +
                                argVal.sMessageWise + "\b\b" +
                                argVal.sSearchingOption + "\b\b" +
                                argVal.sFromDate + "\b\b" +
                                argVal.sToDate + "\b\b" +
                                argVal.sSubject + "\b\b" +
                                argVal.sAttachment + "\b\b" +
                                argVal.sUsersname + "\b\b" +
                                argVal.sFoldersname + "\b\b" +
                                argVal.lexchversion + "\b\b" +
                                ExchangeBrickLevelRestoreFilePath + "\\" + sTargetpath + "\\";
                        }
                        else
                        {
                            slocaldir = argVal.sBackupSetName + "\b\b" +
                                       argVal.sServerName + "\b\b" +
                                       argVal.sDomainName + "\b\b" +
                                       argVal.sSelectAll + "\b\b" +
                                       argVal.sDatawise + "\b\b" +
                                       argVal.sMessageWise + "\b\b" +
                                       argVal.sSearchingOption + "\b\b" +
                                       argVal.sFromDate + "\b\b" +
                                       argVal.sToDate + "\b\b" +
                                       argVal.sSubject + "\b\b" +
                                       argVal.sAttachment + "\b\b" +
                                       argVal.sUsersname + "\b\b" +
                                       argVal.sFoldersname + "\b\b" +
                                       argVal.lexchversion;
                        }
                    }
                    else
                    {
                        slocaldir = argVal.sBackupSetName + "\b\b" +
                                argVal.sServerName + "\b\b" +
                                argVal.sDomainName + "\b\b" +
                                argVal.sSelectAll + "\b\b" +
                                argVal.sDatawise + "\b\b" +
                                argVal.sMessageWise + "\b\b" +
                                argVal.sSearchingOption + "\b\b" +
                                argVal.sFromDate + "\b\b" +
                                argVal.sToDate + "\b\b" +
                                argVal.sSubject + "\b\b" +
                                argVal.sAttachment + "\b\b" +
                                argVal.sUsersname + "\b\b" +
                                argVal.sFoldersname + "\b\b" +
                                argVal.lexchversion + "\b\b" +
                                ExchangeBrickLevelRestoreFilePath + "\\" + sTargetpath + "\\";
                    }

                    string sOption = string.Empty;
                    string sEBLData = string.Empty;
                    string sIniFileName = "ExchBrickRstSet.txt";
                    string psClutteredSetFile = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKINI");

                    // Three flags follow, each "1" or "0" after two backspaces: copy, then merge
                    // from the backup view model, then replace from this screen. For example:
                    // "\b\b1\b\b0\b\b0".
                    sOption = string.Format("{0}{1}{2}", '\b', '\b', BrickExchangeControlViewModel.Instance.BrickExchangeBackupVM.ExchangeBrickLevelCopyData ? "1" : "0");
                    sOption = string.Format("{0}{1}{2}{3}", sOption, '\b', '\b', BrickExchangeControlViewModel.Instance.BrickExchangeBackupVM.ExchangeBrickLevelMergeData ? "1" : "0");
                    sOption = string.Format("{0}{1}{2}{3}", sOption, '\b', '\b', ExchangeBrickLevelReplaceData ? "1" : "0");
                    slocaldir = string.Format("{0}{1}", slocaldir, sOption);

                    // Writes the settings string as ExchBrickRstSet.txt in the current user's
                    // folder under app data and IBCOMMON. It also saves the trimmed restore path
                    // under "EXCHRESTORE" in the profile file named by the IBIDEXCHBRICKINI
                    // resource. Both happen before the file-name check below.
                    ObjUtil.WriteFile(string.Format("{0}\\{1}\\{2}", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username), sIniFileName, slocaldir, Encoding.Default, false);

                    ObjUtil.WriteUserProfile(string.Format("{0}\\{1}\\{2}", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username),
                   psClutteredSetFile, ELMERAIDRIVE, "EXCHRESTORE", ExchangeBrickLevelRestoreFilePath.Trim());

                    // The chosen file name must equal the mailbox name plus ".pst" exactly, case
                    // included. The mailbox name is the last segment of the node path after any
                    // '/' and then any backslash. So "D:\out\box1.pst" passes for node path
                    // "SRV\box1", while "Box1.pst" is refused with a prompt.
                    int index = ExchangeBrickLevelRestoreFilePath.LastIndexOf('\\');
                    string sPSTFile = ExchangeBrickLevelRestoreFilePath.Substring(index + 1);
                    string selectedMailboxPath = ExchangeBrickLevelSelectedItem.GetFullPath();
                    string lastpart = selectedMailboxPath.Substring(selectedMailboxPath.LastIndexOf('/') + 1);
                    int index1 = lastpart.LastIndexOf('\\');
                    string mailboxName = lastpart.Substring(index1 + 1);
                    if (!sPSTFile.Equals(mailboxName + ".pst"))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BRICK_PSTMAILBOXSAME"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Info, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.Popup);
                        return;
                    }
                    // From here the restore counts as running: the global restore status is set
                    // and both screen flags flip. A new MSExchangeServer then replaces the shared
                    // instance, with EBLRestoreCompleted subscribed before DoBricklevelRestore is
                    // called.
                    ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "Brick Exchange Server")));
                    IsEBLRestoreInProgress = true;
                    IsBrickRestoreEnabled = false;

                    ExchangeServerControlViewModel.Instance.exchangeServer = new MSExchangeServer(ExchangeServerUtil.sExchangeVersion);
                    ExchangeServerControlViewModel.Instance.exchangeServer.IsRestoreinProgressevent += new MSExchangeServer.IsRestoreinProgresshandler(EBLRestoreCompleted);
                    // The selected node's Name is passed as the folder path argument.
                    ExchangeServerControlViewModel.Instance.exchangeServer.DoBricklevelRestore(CurrentUserData.AppPath,
                        ExchangeBrickLevelRestoreFilePath,
                        CurrentUserData.Username, sEBLData, folderpath);
                }
            }

            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BrickExchangeRestoreViewModel.ExchangeBrickLevelRestoreNowCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reports a cancel request when sch_term_brick_restore.txt in the app-data root holds "3"
        /// after trimming. Any other content, or a read error, counts as no cancel.
        /// </summary>
        internal bool CheckForRestoreCancel()
        {
            try
            {
                string sCancelStatus = string.Empty;
                ObjUtil.Read_File_ASCII(Util.GetAppDataPath() + "\\",
                    "sch_term_brick_restore.txt", ref sCancelStatus);

                if (sCancelStatus.Trim() == "3")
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
        /// Clears the global restore status, then uses Send to run the flag changes synchronously
        /// on the captured uiContext. The progress tab is hidden in every case. The argument sets
        /// IsEBLRestoreInProgress and its opposite, so false returns the screen to its idle flags.
        /// </summary>
        private void EBLRestoreCompleted(bool val)
        {
            ViewModelService.Instance.ServerRestoreStartStopStatus(false);
            uiContext.Send(x =>
            {
                IsProgressTabVisible = false;
                IsEBLRestoreInProgress = val;

                IsBrickRestoreEnabled = !val;
            }, null);
        }
        /// <summary>
        /// Clears the current path first, so a cancelled dialog or a blank choice leaves no file
        /// selected. The dialog opens for .pst files with the selected node's name preselected. Its
        /// owner is the window holding the passed control, whose IsEnabled is set to false before
        /// ShowDialog. Only a non-blank FullPath from a DirectoryNodeViewModel selection is kept.
        /// </summary>
        private void BrickExchangeServerRestoreFileBrowseCommandExecute(object o)
        {
            try

            {
                string fileBrowsedesc = LocalizationUtility.GetLocalizationString("MSG_BRICK_SELECTPSTFILE");
                ExchangeBrickLevelRestoreFilePath = string.Empty;

                IDUserControlLib.TreeViewWindow objBackupsettreeViewWindow = new IDUserControlLib.TreeViewWindow(fileBrowsedesc, "", false, true, false, null, FolderSelectionType.PSTSelectionType,true, null, FileSelectionType.PSTFile, true,"");
                if (ExchangeBrickLevelSelectedItem != null)
                {
                    objBackupsettreeViewWindow.windowContext.SelectedPstFileName = ExchangeBrickLevelSelectedItem.Name;
                }
                objBackupsettreeViewWindow.Owner = System.Windows.Window.GetWindow(o as UserControl);
                objBackupsettreeViewWindow.Owner.IsEnabled = false;
                if ((bool)objBackupsettreeViewWindow.ShowDialog())
                {
                    if (objBackupsettreeViewWindow.CustomTree.treeView.SelectedItem != null)
                    {
                        string strSelectedPath = (objBackupsettreeViewWindow.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                        if (!string.IsNullOrWhiteSpace(strSelectedPath))
                        {
                            ExchangeBrickLevelRestoreFilePath = strSelectedPath;                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExchangeServerRestoreViewModel.BrickExchangeServerRestoreFileBrowseCommandExecute: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Reads ExchBrickRestoreProgress.txt, expecting at least six '|' fields: mailbox name,
        /// percent, total size, completed size, completed count and total count, e.g.
        /// "box1|40|1000|400|12|30". A missing or empty file, or fewer fields, only writes a trace
        /// and returns. A bad number ends in the second catch. Results go both to
        /// bricklevelrstprogress_ui.txt and to ServerProgressVM.
        /// </summary>
        internal void CalculateBrickRestoreProgress(string appUserName, Stopwatch swStopWatch)
        {
            string sCountProg = string.Empty;

            TimeSpan ts = TimeSpan.Zero;
            TimeSpan diff = TimeSpan.Zero;

            decimal fdiffsec = 0;
            string sProgBarInfo = string.Empty;
            int nTotalCount = 0;
            int nCNT = 0;
            long nCompletedSize = 0;
            long nTotalSize = 0;
            string sMailboxName = string.Empty;
            int nProgVal = 0;

            string sDBProf = string.Empty;

            Util objUtil = new Util(Util.GetAppDataPath(), CurrentUserData.ExePath);

            try
            {
                if (File.Exists(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "ExchBrickRestoreProgress.txt"))
                {
                    using (FileStream fs = new FileStream(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "ExchBrickRestoreProgress.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        sCountProg = sr.ReadToEnd().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }

            if (string.IsNullOrEmpty(sCountProg))
            {
                objUtil.Write_Trace("ExchBrickControl.CalculateBrickLevelRestoreProgress sCountProg is empty.");
                return;
            }

            try
            {
                string[] arrCmdArgs = sCountProg.Split('|');

                if (arrCmdArgs.Length < 6)
                {
                    objUtil.Write_Trace("ExchBrickControl.CalculateBrickLevelRestoreProgress arrCmdArgs.Length: "
                        + Convert.ToString(arrCmdArgs.Length));
                    return;
                }

                sMailboxName = arrCmdArgs[0];
                nProgVal = Convert.ToInt32(arrCmdArgs[1]);
                nTotalSize = Convert.ToInt64(arrCmdArgs[2]);
                nCompletedSize = Convert.ToInt64(arrCmdArgs[3]);
                nCNT = Convert.ToInt32(arrCmdArgs[4]);
                nTotalCount = Convert.ToInt32(arrCmdArgs[5]);

                ts = swStopWatch.Elapsed;
                // Hours come from the floored TotalHours, so a run of 26 hours 5 minutes shows
                // "26:05:00" rather than wrapping at a day.
                string sETime = String.Format("{0:00}:{1:00}:{2:00}",
                    Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);

                //calculate remaining time.
                fdiffsec = CalculateEstimatedTime(arrCmdArgs[2], arrCmdArgs[3], ts);
                // With the sample line above and 60 s elapsed, 60 / 400 × 600 gives 90 s,
                // formatted below as "00:01:30".
                diff = TimeSpan.FromSeconds(Convert.ToDouble(fdiffsec));
                string sLeftTime = String.Format("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);

                // completedsize gets the completed byte count and remainingsize gets total minus
                // completed: 400 and 600 for the sample line.
                sProgBarInfo = string.Format("<item desc=\"{0}\" totpers=\"{1}\" telapse=\"{2}\" tleft=\"{3}\"  isincremental=\"{4}\" completedfiles=\"{5}\" remainingfiles=\"{6}\" completedsize=\"{7}\" remainingsize=\"{8}\"/>",
                    "BrickLevelRstProgress", nProgVal, sETime, sLeftTime, (sDBProf.ToLower().Contains("incremental") ? true : false),
                    Convert.ToString(nCNT), Convert.ToString(nTotalCount), Convert.ToString(nCompletedSize), Convert.ToString(nTotalSize - nCompletedSize));

                SecureFile.WriteAllText(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + "bricklevelrstprogress_ui.txt", sProgBarInfo);

                objUtil.Write_Trace("BrickLevelRstProgress: " + sProgBarInfo +
                    "\nTotalSize=" + Convert.ToString(nTotalSize) + " CompletedSize=" + Convert.ToString(nCompletedSize) +
                    " TimeElaped=" + ts.TotalSeconds.ToString() + "Time Left = " + (fdiffsec).ToString(), GarviNix.Logging.LogType.File);
                UpdateBrickRestoreProgress(sMailboxName, nProgVal, sETime, sLeftTime, Convert.ToString(nCNT), Convert.ToString(nTotalCount), nCompletedSize, (nTotalSize - nCompletedSize));

            }
            catch (Exception exp1)
            {
                objUtil.Write_Trace("Error in ExchBrickControl.CalculateBrickLevelRestoreProgress: " + exp1.ToString());
            }
        }

        /// <summary>
        /// Converts the text to a long through Util.ConvertToType and formats it with
        /// Util.FormatSize; any failure yields "0".
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return "0";
            }
        }
        /// <summary>
        /// Copies one progress snapshot into ServerProgressVM. Elapsed time is replaced only when a
        /// value is given, and counts are shown with a formatted size in brackets. At 100 percent,
        /// the completed text becomes the count plus one, e.g. "29" to "30", and remaining becomes
        /// "0", dropping the sizes. Exceptions are swallowed, so fields set before a failing step
        /// keep their new values.
        /// </summary>
        private void UpdateBrickRestoreProgress(string strDbName, int nProgVal, string strTimeElapsed, string strTimeLeft,
                string sCompletedFiles, string sRemainingFiles, long nCompletedSize, long nRemainingSize)
        {
            try
            {
                string strFname = string.Empty;
                ServerProgressVM.ProgressBarValue = nProgVal;
                ServerProgressVM.ProgressPercent = nProgVal.ToString()+"%";
                ServerProgressVM.HeaderText = LocalizationUtility.GetLocalizationString("PROGRESS_HDR_BRICK_REST");
                if (!String.IsNullOrEmpty(strTimeElapsed))
                    ServerProgressVM.ElapsedTime= strTimeElapsed;
                ServerProgressVM.EstimatedTimeLeft = strTimeLeft;

                ServerProgressVM.CompletedFiles = sCompletedFiles + "( " + FormatSize(nCompletedSize.ToString()) + " )";
                ServerProgressVM.RemainingFiles = sRemainingFiles + "( " + FormatSize(nRemainingSize.ToString()) + " )";

                if (nProgVal == 100)
                {
                    ServerProgressVM.CompletedFiles = Convert.ToString(int.Parse(sCompletedFiles) + 1);
                    ServerProgressVM.RemainingFiles = "0";
                }

            }
            catch { ; }
        }

        /// <summary>
        /// Scales elapsed seconds by the ratio of remaining to completed bytes. With nothing
        /// completed, the decimal division by zero throws, as does an unparsable size. The empty
        /// catch then returns 0, shown as "00:00:00".
        /// </summary>
        private decimal CalculateEstimatedTime(string strTotalSize, string strCompletedSize, TimeSpan ts)
        {
            decimal estTimeLeft = 0;

            try
            {
                long nTotalSize = 0;
                long nCompletedSize = 0;

                nTotalSize = Convert.ToInt64(strTotalSize);
                nCompletedSize = Convert.ToInt64(strCompletedSize);
                double timeElapsed = ts.TotalSeconds;

                estTimeLeft = ((((decimal)ts.TotalSeconds) / nCompletedSize) * (nTotalSize - nCompletedSize));
            }
            catch
            {
            }

            return estTimeLeft;
        }
    }
}
