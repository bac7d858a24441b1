/*
 * Builds the list of network drive mappings shown in settings. It merges three sources into one
 * list: entries read from the IBCOMMON file under the log path, network drives reported by
 * DriveInfo, and drive subkeys under the registry's Network key. The merged list is then
 * de-duplicated, drives that are disconnected and absent from the registry are dropped,
 * credentials and an open state are resolved, and the Drives and arrMapDetails collections are
 * filled. The first drive is selected, and the surviving entries are written back to IBCOMMON with
 * encrypted passwords. A semaphore lets only one load run at a time.
 */
using GarviNix;
using GarviNix.Utility;
using GarviNix.Utility.UNC;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Delegates

        /// <summary>
        /// Callback signatures with no parameters that the view-model exposes as delegate types.
        /// </summary>
        public delegate void FocusPasswordHandler();
        public delegate void FocusNetworkUserNameHandler();
        public delegate void FocusNetworkPasswordHandler();
        public delegate void FocusUserNameHandler();
        public delegate void SyncDeleteWindowOpenHandler(bool status);
        public delegate void SetFocus();
        public delegate void PasswordSet(string password);
        /// <summary>
        /// Unlike the other delegates, this one returns a list of strings to its caller.
        /// </summary>
        public delegate List<string> OpenInsertFileBrowserCommand();

        #endregion Delegates

        #region Methods

        /// <summary>
        /// The method is async void, so callers cannot await it. The semaphore makes overlapping
        /// calls run one after another, and the finally block releases it even if an exception
        /// escapes.
        /// </summary>
        private async void LoadMapDriveDetails()
        {
            // The wait comes before any shared collection is touched, so a second call cannot
            // clear arrMapDetails while the first is still filling it.
            await _semaphore.WaitAsync();
            try
            {
                ObjUtil.Write_Trace(string.Format("SettingViewModel.LoadMapDriveDetails() : Start loading the map drive details"));
                UncUtil objUncUtil = new UncUtil(GlobalOp.sLogPath, FILEPATHNAME);
                string Pwd = string.Empty;
                try
                {
                    Util objUtil = new Util(GlobalOp.sLogPath, FILEPATHNAME);
                    // Each load replaces Drives with a new collection, so drives from the previous
                    // load are not kept.
                    Drives = new ObservableCollection<string>();
                    List<MapDriveJsonEntry> entryMapDr = Util.ReadMapDriveEntries(ObjUtil, GlobalOp.sLogPath + "IBCOMMON");

                    var systemDrives = DriveInfo.GetDrives();

                    #region Add mapped drive info to IBCOMMON file - 15218

                    string strDrives = string.Empty;
                    List<string> driveN = new List<string>();
                    // Only drives that DriveInfo reports as Network are considered here.
                    foreach (var drive in systemDrives)
                    {
                        if (drive.DriveType == DriveType.Network)
                        {
                            strDrives = strDrives + drive.ToString() + "\n";
                            driveN.Add(drive.Name);
                            // Drives are matched on the first letter only, ignoring case. For
                            // example, a stored "z:" entry matches the drive "Z:\", so no second
                            // entry is added. A new entry takes "Z:" from Substring(0, 2) and has
                            // blank credentials.
                            if (!entryMapDr.Any(e => !string.IsNullOrEmpty(e.Drive) && e.Drive[0].ToString().Equals(drive.Name[0].ToString(), StringComparison.OrdinalIgnoreCase)))
                            {
                                entryMapDr.Add(new MapDriveJsonEntry()
                                {
                                    Drive = drive.Name.Substring(0, 2),
                                    Unc = objUncUtil.GetUNCPath(drive.Name.Substring(0, 2)),
                                    IsOpen = "False",
                                    Authunticate = "1",
                                    Machine = "",
                                    UserName = "",
                                    Password = ""
                                });
                            }
                        }
                    }

                    #endregion Add mapped drive info to IBCOMMON file - 15218

                    #region Commont to HKEY_CURRENT_USER  - 15218

                    //To have information of mapped drive to enable MapDrive  - 15218
                    //mapped drives are available in HKEY_CURRENT_USER
                    List<string> driveLetterToDelete = new List<string>();
                    // The subkey names under Network in the current user's hive fill the list. The
                    // local machine hive is read only if that first read finds nothing.
                    Util.ReadSubKeysFromRegistry("HKEY_CURRENT_USER", "Network", ref driveLetterToDelete);
                    //if that is emply then check in HKEY_LOCAL_MACHINE, because in RMM Moniforing mapped drive
                    //is availabe in HKEY_LOCAL_MACHINE
                    if (driveLetterToDelete.Count <= 0)
                        Util.ReadSubKeysFromRegistry("HKEY_LOCAL_MACHINE", "Network", ref driveLetterToDelete);

                    string strRemotePath = "";
                    foreach (var driveLetter1 in driveLetterToDelete)
                    {
                        // A registry drive is added only if no known entry shares its first
                        // letter. Its remote path comes from the current user's hive first and
                        // from the local machine hive as a fallback.
                        if (!entryMapDr.Any(e => !string.IsNullOrEmpty(e.Drive) && e.Drive[0].ToString().Equals(driveLetter1[0].ToString(), StringComparison.OrdinalIgnoreCase)))
                        {
                            object obj1 = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Network\\" + driveLetter1[0].ToString(), "RemotePath");
                            if (obj1 != null)
                            {
                                strRemotePath = obj1.ToString();
                            }
                            else
                            {
                                obj1 = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Network\\" + driveLetter1[0].ToString(), "RemotePath");
                                if (obj1 != null)
                                {
                                    strRemotePath = obj1.ToString();
                                }
                            }

                            // An entry is created only when a remote path is found. It records the
                            // current profile name as its user name.
                            if (!string.IsNullOrEmpty(strRemotePath))
                            {
                                entryMapDr.Add(new MapDriveJsonEntry()
                                {
                                    Drive = driveLetter1[0].ToString() + ":",
                                    Unc = strRemotePath,
                                    IsOpen = "False",
                                    Authunticate = "1",
                                    Machine = "",
                                    UserName = Util.GetCurrentProfilename(),
                                    Password = ""
                                });
                            }
                        }
                    }

                    #endregion Commont to HKEY_CURRENT_USER  - 15218

                    List<string> listDrvs = new List<string>();
                    arrMapDetails.Clear();
                    arrMapInitDetails.Clear();
                    foreach (var map in entryMapDr)
                    {
                        MapDetails newMapItem = new MapDetails();
                        newMapItem.driveletter = map.Drive;
                        // Entries with an empty drive string are skipped. A drive string already
                        // seen is also skipped, and this comparison is an exact, case-sensitive
                        // string match.
                        if (string.IsNullOrEmpty(newMapItem.driveletter) || listDrvs.Contains(newMapItem.driveletter))
                            continue;

                        listDrvs.Add(newMapItem.driveletter);
                        bool isConnectedToNetwork = CheckMapDrive.IsNetworkDriveConnected(newMapItem.driveletter);
                        // A disconnected drive is kept only when its letter, with the trailing
                        // colon removed, matches a registry subkey name exactly. For example, a
                        // disconnected "Y:" is kept only if a subkey named "Y" was found.
                        if (!isConnectedToNetwork)
                        {
                            if (!driveLetterToDelete.Contains(newMapItem.driveletter.TrimEnd(':'))) continue;
                        }

                        string UNC_Path = objUncUtil.GetUNCPath($"{newMapItem.driveletter[0]}:");
                        newMapItem.isopen = false;
                        MapDriveUNCInfo mpUNCInfo = ObjUtil.ReadMapInformation(newMapItem.driveletter.Substring(0, 1), map.Unc, true, false);

                        ObjUtil.Write_Trace($"Adding map drive :{newMapItem.driveletter}");
                        // The live UNC path is preferred. The stored Unc is used only when the
                        // lookup returns an empty string.
                        newMapItem.sharepath = string.IsNullOrEmpty(UNC_Path) ? map.Unc : UNC_Path;
                        // A non-numeric Authunticate makes Convert.ToUInt16 throw. The catch below
                        // then logs the error and ends the whole load.
                        newMapItem.authenticate = Convert.ToUInt16(map.Authunticate);
                        if (mpUNCInfo != null)
                        {
                            // Details from ReadMapInformation are used only when the stored Unc
                            // equals the chosen share path or there is no live UNC path. Otherwise
                            // the user name and password stay unset.
                            if (map.Unc == newMapItem.sharepath || string.IsNullOrEmpty(UNC_Path))
                            {
                                newMapItem.username = mpUNCInfo.UserName;
                                newMapItem.Password = mpUNCInfo.Password;
                            }
                        }
                        else
                        {
                            newMapItem.username = map.UserName;
                            // When ReadMapInformation returns nothing, the stored user name and
                            // the decrypted stored password are used.
                            Pwd = map.Password;
                            Pwd = Util.DecryptPwd(Pwd);
                            newMapItem.Password = Pwd;
                        }
                        // The open state is checked only for connected drives, so a disconnected
                        // drive keeps isopen as false.
                        if (isConnectedToNetwork)
                            newMapItem.isopen = await CheckMapDrive.IsOpenNetworkMapDrive($"{newMapItem.driveletter}", ObjUtil, "");

                        if (newMapItem.isopen)
                        {
                            // An open drive is always marked with authenticate 1. An empty user
                            // name becomes the domain followed by "\System", such as
                            // "CORP\System", or just "System" when there is no domain.
                            newMapItem.authenticate = 1;
                            if (string.IsNullOrEmpty(newMapItem.username))
                            {
                                var domain = Environment.UserDomainName;
                                if (!string.IsNullOrEmpty(domain))
                                {
                                    newMapItem.username = $@"{domain}\System";
                                }
                                else
                                {
                                    newMapItem.username = "System";
                                }
                            }
                            else if (mpUNCInfo != null)
                            {
                                // This branch takes the user name from ReadMapInformation when it
                                // returned details; otherwise the stored user name is kept.
                                newMapItem.username = mpUNCInfo.UserName;
                            }
                            // An empty password becomes "System". Otherwise, the password from
                            // ReadMapInformation replaces the current one when those details
                            // exist.
                            newMapItem.Password = string.IsNullOrEmpty(newMapItem.Password) ? "System" : (mpUNCInfo != null ? mpUNCInfo.Password : newMapItem.Password);
                        }
                        if (!arrMapDetails.Contains(newMapItem))
                        {
                            // Drives is changed on the application's dispatcher thread, while
                            // arrMapDetails and arrMapInitDetails are filled on the calling
                            // thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Drives.Add(newMapItem.driveletter);
                            });
                            arrMapDetails.Add(newMapItem);
                            arrMapInitDetails.Add(newMapItem);
                        }
                    }

                    if (arrMapDetails.Count > 0)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Selecting the first drive and running the selection-changed handler
                            // on the dispatcher makes the shown details match arrMapDetails[0].
                            MapDriveEnabled = true;
                            SelectedDrive = arrMapDetails[0].driveletter;
                            SelectionChangedCommandExecute(null);
                        });

                        #region Calling Read Map Drive Entries from IBCONFIG file  - Add map drive

                        // The file contents are rebuilt from arrMapDetails. IBCOMMON therefore
                        // ends up listing only the drives that survived the filtering above, each
                        // with its drive normalised to its first character plus a colon.
                        List<MapDriveJsonEntry> entry = new List<MapDriveJsonEntry>();
                        foreach (var map in arrMapDetails)
                        {
                            ObjUtil.Write_Trace($"count :{arrMapDetails.Count}");
                            // The log masks the password through GetMaskedString instead of
                            // writing it in full.
                            ObjUtil.Write_Trace($"deatils :{map.driveletter} - {map.sharepath} - {map.username} - {ObjUtil.GetMaskedString(map.Password, 0)} - {map.isopen}");
                            String username = map.username;
                            String password1 = map.Password;
                            int authunticate = map.authenticate;
                            Boolean isOpen = map.isopen;
                            // Only a password that is not blank is encrypted. A blank or null
                            // password is written trimmed or as null.
                            if (!string.IsNullOrEmpty(password1?.Trim()))
                            {
                                password1 = Util.EncryptPwd(password1);
                            }
                            entry.Add(new MapDriveJsonEntry()
                            {
                                Drive = map.driveletter[0] + ":",
                                Unc = map.sharepath,
                                Authunticate = authunticate.ToString(),
                                IsOpen = isOpen.ToString(),
                                Machine = "",
                                UserName = username,
                                Password = password1?.Trim()
                            }
                            );
                        }
                        // This branch adds one entry per element of arrMapDetails, which is
                        // non-empty here, so the file is written whenever this branch runs.
                        if (entry.Count > 0)
                            Util.WriteMapDriveEntries(ObjUtil, GlobalOp.sLogPath + "IBCOMMON", entry);

                        #endregion Calling Read Map Drive Entries from IBCONFIG file  - Add map drive
                    }
                    else
                    {
                        // When no drive survives, the user name, drive name and both password
                        // fields are cleared.
                        UserName = "";
                        DriveName = "";
                        password = "";
                        Password = "";
                    }
                }
                catch (Exception e)
                {
                    // Errors from loading are logged here and not rethrown, so execution continues
                    // to VerifyConnection_Enable.
                    ObjUtil.Write_UITrace($"Error in SettingsViewModel.LoadMapDriveDetails: {e.Message}");
                }

                // This runs after a successful load and after a handled failure, with null
                // arguments in both cases.
                VerifyConnection_Enable(null, null);

                objUncUtil = null;
            }
            catch
            {
            }
            finally
            {
                // The release happens in the finally block, so the next queued load can start even
                // if this one failed.
                _semaphore.Release();
            }
        }

        #endregion Methods
    }
}
