/*
 * Tracks disk-image tab selections in one lazily created shared instance and authenticates network
 * drives used as backup destinations. CheckMapDrive resolves a drive letter to its UNC path. If
 * the drive is already open, it records it and stops there; otherwise it shows an authentication
 * dialog and writes the entered credentials into the mapped-drives file. ConnectToNetworkLocation
 * reduces a UNC path to its host, pings it, then runs a net-use check on a background task. While
 * the task runs it keeps pumping the UI dispatcher and watches for a termination file, and it
 * returns the connected path through its ref argument.
 */
using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDorModels.DiskImage;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.Utility;
using BriveDorModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using static GarviNix.Utility.Constants;
using static BriveDor.ViewModels.Utility.CurrentUserData;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace BriveDor.ViewModels.ViewModelServices
{
    public class DiskImageViewModelService : BaseViewModel
    {
        private static readonly object padlock = new object();
        private static DiskImageViewModelService instance = null;

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists, and the inner
        /// check keeps racing threads from creating two.
        /// </summary>
        public static DiskImageViewModelService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new DiskImageViewModelService();
                        }
                    }
                }

                return instance;
            }
        }

        public NetworkFilepathModel FilepathModel
        {
            get
            {
                // Built on first read from AppPath, ExePath and ProfileName. Assigning null makes
                // the next read build a fresh one.
                filepathModel ??= new NetworkFilepathModel(AppPath, ExePath, ProfileName);
                return filepathModel;
            }
            set => filepathModel = value;
        }

        private NetworkFilepathModel filepathModel;

        public delegate void DiskImageBackupTabSelection(int selectedTab);
        public event DiskImageBackupTabSelection LoadDiskImageBackup;

        private int diskImageBackupSelected = 0;
        public int DiskImageBackupSelected
        {
            get
            {
                return diskImageBackupSelected;
            }
            set
            {
                // The tab setters here, and IsDiskCloneVisible, raise their event on every
                // assignment, including when the value is unchanged.
                diskImageBackupSelected = value;
                LoadDiskImageBackup?.Invoke(value);
            }
        }

        public delegate void EntireMCTabSelection(int selectedTab);
        public event EntireMCTabSelection LoadEntireMCTabSelection;

        public delegate void DiskImageShowMainPage(bool show);
        public event DiskImageShowMainPage DiskImageShowMainPageView;

        bool isDiskCloneVisible;
        public bool IsDiskCloneVisible
        {
            get
            {
                return isDiskCloneVisible;
            }
            set
            {
                isDiskCloneVisible = value;
                DiskImageShowMainPageView?.Invoke(value);
            }
        }

        private int entireMCTabSelected = 0;
        public int EntireMCTabSelected
        {
            get
            {
                return entireMCTabSelected;
            }
            set
            {
                entireMCTabSelected = value;
                LoadEntireMCTabSelection?.Invoke(value);
            }
        }

        private DiskImageViewModelService()
        {
            // IBCOMMON is looked up once here and is used by both methods below, to build the
            // mapped-drives file path and the termination-file path.
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Holds the last authentication dialog shown by CheckMapDrive; its DataContext supplies
        /// the credentials that are saved afterwards.
        /// </summary>
        public MapDriveAuthWindow MapDriveDetails { get; private set; }

        /// <summary>
        /// Returns true when the letter maps to an already open network drive or when the user
        /// completes the dialog. It returns false for an empty UNC path, a dialog that ends with a
        /// false Result, or any exception, which is logged.
        /// </summary>
        public async Task<bool> CheckMapDrive(string strExpressDrive)
        {
            try
            {
                // Getting the network share location of the drive
                string sDestDriveLetter = strExpressDrive;
                string strUNCPath = ObjUtil.LetterToUNCPath(sDestDriveLetter);

                // A drive letter with no network share stops here with an info message naming that
                // letter.
                if (string.IsNullOrEmpty(strUNCPath.Trim()))
                {
                    BriveDorMessageBoxForm.Show(
                        LocalizationUtility.GetLocalizationString("MSG_POPUP_IMG_UNC_PATH") + sDestDriveLetter,
                        PopupType.Info,
                        WindowType.MessageBox,
                        false
                    );
                    return false;
                }

                // Local variables
                bool showAuthWindow = true;

                // An already open drive only has its details saved and returns immediately. No
                // dialog is shown, and the mapped-drives file below is not rewritten.
                if (await IDUserControlLib.ViewModels.Utility.CheckMapDrive.IsOpenNetworkMapDrive(sDestDriveLetter, ObjUtil, ""))
                {
                    IDUserControlLib.ViewModels.Utility.CheckMapDrive.SaveOpenNetworkMapDriveDetails(sDestDriveLetter, strUNCPath, ObjUtil, true);
                    showAuthWindow = false;
                    return true;
                }

                if (showAuthWindow)
                {
                    // Showing popup window authentication
                    MapDriveDetails = new MapDriveAuthWindow(sDestDriveLetter, strUNCPath, true);

                    var windows = Application.Current.Windows;
                    // The dialog is owned by the window whose ToString equals "BriveDor.Shell", so
                    // CenterOwner centres it over that window; if none matches, Owner stays unset.
                    foreach (Window item in windows)
                    {
                        if (item.ToString().Equals("BriveDor.Shell")) MapDriveDetails.Owner = item;
                    }
                    MapDriveDetails.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    MapDriveDetails.ShowDialog();

                    // A false Result on the dialog's view model means authentication was not
                    // completed, so nothing is written.
                    if (!((MapDriveAuthWindowViewModel)MapDriveDetails.DataContext).Result)
                    {
                        return false;
                    }
                }

                // Updating mappedDrives.txt file with latest newUnc path and uservalidate information
                string newUnc = ((MapDriveAuthWindowViewModel)MapDriveDetails?.DataContext)?.UNCPath;
                string newUsername = ((MapDriveAuthWindowViewModel)MapDriveDetails?.DataContext)?.Username;
                string newPassword = Util.EncryptPwd(((MapDriveAuthWindowViewModel)MapDriveDetails.DataContext).Password);
                string newDrive = ((MapDriveAuthWindowViewModel)MapDriveDetails?.DataContext)?.MapDriveLetter + ":";
                string mappedDrivesTxtFilePath = GlobalOp.sAppPath + IBCOMMON + "\\IDMappedDrives.txt";
                // Existing entries are read before the file is deleted, so the rewrite below
                // starts from the current contents.
                var ExistingMappedDrives = Util.ReadMapDriveEntries(ObjUtil, GlobalOp.sAppPath + IBCOMMON);

                if (File.Exists(mappedDrivesTxtFilePath))
                {
                    Util.Delete(false, mappedDrivesTxtFilePath);
                }

                // An entry whose Drive starts with the same character as the requested letter gets
                // its Unc, user name and password replaced; the comparison is case-sensitive.
                // Otherwise a new entry is built with Authunticate "1" and an empty Machine.
                var updatedList = Util.UpsertMapDriveEntry(
                        ExistingMappedDrives,
                        entry => !string.IsNullOrEmpty(entry.Drive) && sDestDriveLetter[0] == entry.Drive[0],
                        entry =>
                        {
                            entry.Unc = newUnc;
                            entry.UserName = newUsername;
                            entry.Password = newPassword;
                        },
                        () => new MapDriveJsonEntry
                        {
                            Drive = newDrive,
                            Unc = newUnc,
                            Authunticate = "1",
                            Machine = "",
                            UserName = newUsername,
                            Password = newPassword
                        }, false);
                Util.WriteMapDriveEntries(ObjUtil, GlobalOp.sAppPath + IBCOMMON, updatedList);

                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CheckMapDrive: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// On success, writes the connected UNC path to both BackupPath and ObjUtil.newPathUNC and
        /// returns true. On a failed ping, a failed check, the termination file or an exception, it
        /// returns false and leaves BackupPath unchanged.
        /// </summary>
        public bool ConnectToNetworkLocation(string uncPath, string userName, string password, ref string BackupPath)
        {
            try
            {
                // Local variables
                string serverName = uncPath.Trim();
                string strUsername = userName;
                string strPassword = password;
                string server = serverName;
                bool result = false;
                bool ping = false;
                string newUncPath = string.Empty;
                List<string> listError = new();

                // Reduces the path to its host name. For example, \\srv\share\dir loses the
                // leading backslashes, giving srv\share\dir, then everything from the next
                // backslash, giving srv.
                if (serverName.StartsWith(@"\\"))
                {
                    server = server.Substring(server.IndexOf(@"\\") + 2).Trim();
                }

                if (server.Contains(@"\"))
                {
                    server = server.Substring(0, server.IndexOf(@"\")).Trim();
                }

                // The ping runs on a background task while this thread sleeps in 100 ms steps and
                // pumps the dispatcher at Background priority, so the UI keeps handling messages
                // while the method stays synchronous.
                var ping_task = new Task(() => ping = ObjUtil.PingDrive(server));
                ping_task.Start();
                while (!ping_task.IsCompleted)
                {
                    System.Threading.Thread.Sleep(100);
                    // Allows UI to be responsive and not freeze UI until ping_task finish
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { }));
                }
                if (!ping)
                {
                    ObjUtil.Write_UITrace("ConnectToNetworkLocation: ping returned false for server: " + uncPath);
                    return false;
                }

                ObjUtil.Write_UITrace("ConnectToNetworkLocation: ping returned true for server: " + uncPath);
                server = @"\\" + server;
                // The check gets the full trimmed path, not just the host; through the lambda's
                // captured locals it fills listError and newUncPath.
                var task = new Task(() => result = ObjUtil.CheckNetUseCommand(serverName, strUsername, strPassword, ref listError, ref newUncPath, "", false));
                task.Start();

                while (!task.IsCompleted)
                {
                    // If the termination file exists under APPDATA_PATH plus IBCOMMON, the wait
                    // ends and the method returns false without waiting for the task to finish.
                    if (File.Exists(ObjUtil.APPDATA_PATH + IBCOMMON + @"\" + Constants.MapTerminationFile))
                    {
                        ObjUtil.Write_UITrace("ConnectToNetworkLocation: Constants.MapTerminationFile File Exists terminating thread");
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { }));
                        return false;
                    }
                    System.Threading.Thread.Sleep(100);
                    // Allows UI to be responsive and not freeze UI until task finish.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { }));
                }

                if (result)
                {
                    ObjUtil.Write_UITrace("ConnectToNetworkLocation: CheckNetUse returned true for server: " + serverName);
                    ObjUtil.newPathUNC = newUncPath;
                    BackupPath = newUncPath;
                    ObjUtil.Write_UITrace("ConnectToNetworkLocation: Connected to the server: " + serverName);
                }
                else
                {
                    ObjUtil.Write_UITrace("ConnectToNetworkLocation: CheckNetUse returned false for server: " + uncPath);
                    // Only the error chosen by GetErrorByPriority from listError is logged; the
                    // caller gets just false.
                    string error = ObjUtil.GetErrorByPriority(listError);
                    ObjUtil.Write_UITrace("Could not connect to the server: " + serverName);
                    ObjUtil.Write_UITrace("Error: " + error);
                }

                return result;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ConnectToNetworkLocation: " + ex.ToString());
                return false;
            }
        }
    }
}
