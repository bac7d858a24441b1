/*
 * Drives a WPF page that builds, saves, schedules and deletes a SharePoint Server backup set. The
 * constructor wires four RelayCommands, resets the view, loads the web-application tree from a
 * Sharepoint instance into MSSharePointBackupData, and reads back the previously saved temporary
 * path. Three mode handlers (online, express, local) take an
 * OnlineLocalCloudDriveSelectionViewModel as sender and set IsBrivedorExpressCloudBackup and
 * LocalBackupOnly. These two flags later choose the set name (SHP_BKPSET plus "[Express]",
 * "[Local]" or nothing) and which profile keys are read and written. Saving validates input,
 * writes the checked tree into a per-user INI through WritePrivateProfileString, records paths in
 * the user profile and registers the set; scheduling saves first, and deletion undoes these
 * records.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using SharepointLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TreeControls.Tree;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.FolderSelection;
using BriveDorModels;
using static GarviNix.Utility.Constants;
using IDUserControlLib;


namespace BriveDor.ViewModels.ServerBackup.MS_SharePoint
{
    /// <summary>
    /// Wherever both mode flags are tested, express is checked before local; when both are false
    /// the set is the online one.
    /// </summary>
    public class MSSharePointServerBackupViewModel : BaseViewModel
    {
        string sDrive = string.Empty;
        string strTempBackupLocation = string.Empty;
        private string encryptedBackupLocation;
        /// <summary>
        /// Bound visibility of the left panel, kept as the inverse of IsFullScreenExpand by that
        /// property's setter.
        /// </summary>
        private bool _isLeftGridVisible = true;
        public bool IsLeftGridVisible
        {
            get => _isLeftGridVisible;
            set
            {
                SetProperty(ref _isLeftGridVisible, value);
            }
        }
        /// <summary>
        /// Raised with true when the left grid is hidden for full screen and with false when it is
        /// shown again, so the view can resize its layout.
        /// </summary>
        public event Action<bool> ChangeLeftGridSize;
        bool isFullScreenExpand;
        public bool IsFullScreenExpand
        {
            get => isFullScreenExpand;
            set
            {
                // Unlike the other setters here, this one raises the change and the event even
                // when the value is unchanged.
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
                IsLeftGridVisible = !isFullScreenExpand;

                if (!IsLeftGridVisible)
                {
                    ChangeLeftGridSize?.Invoke(true);
                }
                else
                {
                    ChangeLeftGridSize?.Invoke(false);
                }
            }
        }
        /// <summary>
        /// Base path captured once at construction; profile writes use it, while profile reads call
        /// Util.GetLocalPath() each time.
        /// </summary>
        string ibLocalpath = Util.GetLocalPath();
        public static string IBIDSHAREPOINTBKSET = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBIDSHAREPOINTBKSET");
        /// <summary>
        /// Resource-provided file name of the per-user set INI, combined with the app data path,
        /// IBCOMMON and the user name in both save and delete.
        /// </summary>
        public static string IBSPBKPSETINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBIDSHAREPOINTBKUPSETINI");
        public const string SPBKPINI = "spbackup.ini";
        /// <summary>
        /// Full paths of checked site collections gathered by VisitMSSharePointChildNodes; cleared
        /// at the start of each traversal.
        /// </summary>
        List<string> SharepointDatalist = new List<string>();
        /// <summary>
        /// Maps a parent node's Name to a '#'-joined string of its checked lists; filled during
        /// traversal and cleared after its sections are written.
        /// </summary>
        Hashtable SharepointHashTable = new Hashtable();

        /// <summary>
        /// Order matters: Initialize_MSSharePoint_View clears MSSharepointBackupsetPresent before
        /// ConfigureMSSharePointBackupSetControls may set it, and LoadData fills the tree before
        /// anything reads it. Any exception is only logged, so the view model is still constructed,
        /// possibly with an empty tree.
        /// </summary>
        public MSSharePointServerBackupViewModel()
        {
            try
            {
                IsBrowseButtonEnabled = true;
                SharepointInstance = new Sharepoint();
                MSSharePointServerBackupTempPathLabel = "SharePoint Server backup temporary path";
                MSSharePointBackupData = new ObservableCollection<MSSharePointModel>();

                // Every command's can-execute returns true, so availability is never limited
                // through CanExecute.
                BrowseFolderDialog = new RelayCommand(o => 
                { 
                    BrowseFolderDialogCommandExecute(o);                    
                },
                o =>
                {
                    return true;
                });

                MSSharePointSaveBackupsetCommand = new RelayCommand(o =>
                {
                   MSSharePointServerSaveCommandExecute(o);                    
                },
                o =>
                {
                    return true;
                });

                MSSharePointDeleteBackupSetCommand = new RelayCommand(o =>
                {
                    MSSharePointServerDeleteBackupsetCommandExecute(0);
                },
                o =>
                {
                    return true;
                });

                MSSharePointScheduleBackupSetCommand = new RelayCommand(o =>
                {
                    MSSharePointServerScheduleNowCommandExecute(o);                    
                },
                o =>
                {
                    return true;
                });

                Initialize_MSSharePoint_View();
                LoadData();
                ConfigureMSSharePointBackupSetControls();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in MSSharePointServerBackupViewModel.MSSharePointServerBackupViewModel" + ex.ToString());
            }
        }

        /// <summary>
        /// This will configure MSSharePoint Upper panel
        /// </summary>
        public void ConfigureMSSharePointBackupSetControls()
        {
            
            try
            {
                string strconfigFile = string.Format(@"{0}\{1}\{2}\",CurrentUserData.AppPath, IBCOMMON, CurrentUserData.Username);

                string Backuppath = string.Empty;
                string bkpsetfilename = string.Empty;
                if (IsBrivedorExpressCloudBackup)
                {
                    bkpsetfilename = Constants.SHP_BKPSET + "[Express]";
                }
                else if (LocalBackupOnly)
                {
                    bkpsetfilename = Constants.SHP_BKPSET + "[Local]";
                }
                bkpsetfilename = Constants.SHP_BKPSET;

                // Maps the set name to its stored base file name; the companion _bkpdata.txt holds
                // the temporary path on its first line, as written by MSSharePointSaveBackupSet.
                string BackupsetPath = ObjUtil.GetBackupsetFilename(bkpsetfilename, CurrentUserData.Username, false);
               string strBkpLoc = string.Empty;
                string configPath = string.Format(@"{0}\{1}\{2}\", CurrentUserData.AppPath, IBCOMMON, CurrentUserData.Username);

                ObjUtil.Read_File(configPath, BackupsetPath + "_bkpdata.txt", ref strBkpLoc);

                // The split treats '\r' and '\n' separately, so "D:\Temp\r\nC:\x.ini" gives
                // ["D:\Temp", "", "C:\x.ini"] and element 0 is the path. Split never returns an
                // empty array, so when the text is empty the path becomes an empty string.
                var BkpArr = strBkpLoc.Trim().Split(new[] { '\r', '\n' });
                if (BkpArr.Length > 0)
                {
                    MSSharePointServerBackupTempPath = BkpArr[0].Trim();
                }

                if (!string.IsNullOrEmpty(Backuppath))
                {
                    MSSharePointServerBackupTempPath = Backuppath;
                }

                List<string> backupsetlist = new List<string>();
                int iType = Convert.ToInt32(BackupSetType.Sharepoint);
                // Lists the names of SharePoint-type sets registered for the user. The present
                // flag is only raised here and never cleared, so it depends on the reset in
                // Initialize_MSSharePoint_View.
                ObjUtil.ReadXMLBackupset(CurrentUserData.Username, ref backupsetlist, iType);

                if (backupsetlist.Count > 0)
                {
                    if (backupsetlist.Contains(bkpsetfilename))
                    {
                        MSSharepointBackupsetPresent = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in MSSharePointServerBackupViewModel.ConfigureMSSharePointBackupSetControls" + ex.ToString());
            }
        }

        /// <summary>
        /// Resets the view to the state with no saved set and browsing enabled; the constructor
        /// calls it before the saved state is read.
        /// </summary>
        public void Initialize_MSSharePoint_View()
        {
            try
            {
                MSSharepointBackupsetPresent = false;
                IsBrowseButtonEnabled = true;
                MSSharePointServerBackupTempPathLabel = "SharePoint Server backup temporary path ";
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:Initialize_MSSharePoint_View" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Loads the mssharepoint data.
        /// </summary>
        private void LoadData()
        {
            try
            {
                List<SPNode> data = new List<SPNode>();
                // Asks the Sharepoint instance for its web applications; a null or empty result
                // keeps the empty collection made in the constructor and shows an information
                // popup instead.
                data = SharepointInstance.GetWebApplications();

                if (data != null && data.Count > 0)
                {
                    // Replaces the whole collection, which raises the MSSharePointBackupData
                    // change so the bound tree picks up the new items.
                    MSSharePointBackupData = MSSharePointModel.MSSharePointDataLoad(data);
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SHAREPOINT_BACKUP_LOAD_FAIL"), PopupType.Information, WindowType.Single, false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:LoadData" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Handler for switching to online mode: clears both flags here and on the sender, then
        /// shows the path saved under SHAREPOINT_ONLINEPATH. A sender of another type makes the
        /// cast yield null, and the resulting exception is only logged.
        /// </summary>
        public void ConfigureOnlineBackupControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsLocalCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsBrivedorExpressCloudBackup = false;
                LocalBackupOnly = false;
                IsBrivedorExpressCloudBackup = false;
                string Backuppath =string.Empty;

                MSSharePointServerBackupTempPathLabel = "SharePoint Server backup temporary path";
                // Online mode keeps only a path, with no destination drive, unlike the express and
                // local modes.
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_ONLINEPATH", ref Backuppath);
                IsBrowseButtonEnabled = true;
                MSSharePointServerBackupTempPath = Backuppath;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("MSSharePointServerBackupViewModel:ConfigureLocalBackupControls" + ex.Message.ToString());
            }
        }          
       

        /// <summary>
        /// Saves the set first and opens the scheduler only when saving succeeded; a stopped
        /// service ends the action before anything is written.
        /// </summary>
        private void MSSharePointServerScheduleNowCommandExecute(object o)
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SCHEDULE_FAILED_SS"), PopupType.Information, WindowType.Single, false);
                    return;
                }

                if (MSSharePointSaveBackupSet())
                {
                    string BackupSetname = string.Empty;
                    // Same name choice as save and delete, so the scheduler receives the name the
                    // set was just registered under, e.g. SHP_BKPSET + "[Local]" in local mode.
                    if (IsBrivedorExpressCloudBackup)
                    {
                        BackupSetname = Constants.SHP_BKPSET + "[Express]";
                    }
                    else if (LocalBackupOnly)
                    {
                        BackupSetname = Constants.SHP_BKPSET + "[Local]";
                    }
                    else
                    {
                        BackupSetname = Constants.SHP_BKPSET;
                    }

                    ViewModelService.Instance.SetSchedulerVisibility(true, BackupSetname);
                }                
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:MSSharePointServerScheduleNowCommandExecute" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Deletes the set for the current mode after a yes/no confirmation; answering no returns
        /// before any file or profile value changes.
        /// </summary>
        private void MSSharePointServerDeleteBackupsetCommandExecute(object o)
        {
            string BackupSetname = string.Empty;
            try
            {
                if (IsBrivedorExpressCloudBackup)
                {
                    BackupSetname = Constants.SHP_BKPSET + "[Express]";
                }
                else if (LocalBackupOnly)
                {
                    BackupSetname = Constants.SHP_BKPSET + "[Local]";
                }
                else
                {                    
                    BackupSetname = Constants.SHP_BKPSET;
                }

                if (!BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE"), BackupSetname), PopupType.SaveFailed, WindowType.Single))
                {
                    return;
                }

                // Built the same way as in MSSharePointSaveBackupSet, so the file removed here is
                // the one written there.
                string IBBKSETINI = string.Format(@"{0}\{1}\{2}\{3}", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username, IBSPBKPSETINI);
                // All following cleanup runs only when the set was removed from the backup set
                // list; a false result leaves everything as it is and shows no message.
                if (ObjUtil.RemoveBackupSet(BackupSetname, BackupSetType.Sharepoint,CurrentUserData.Username))
                {
                    // Only the profile keys of the current mode are blanked; keys of the other
                    // modes keep their values.
                    if (IsBrivedorExpressCloudBackup)
                    {
                        ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSDRIVE", string.Empty);
                        ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSPATH", string.Empty);
                    }
                    else if (LocalBackupOnly)
                    {
                        ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALDRIVE", string.Empty);
                        ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALPATH", string.Empty);
                    }
                    else 
                    {
                        ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_ONLINEPATH", string.Empty);
                    }
                    Util.DeleteFileEx(IBBKSETINI);
                    MSSharepointBackupsetPresent = false;
                    // This loop unchecks the top-level items only.
                    foreach (var item in MSSharePointBackupData)
                    {
                        item.IsChecked = false;
                    }
                    MSSharePointServerBackupTempPath = string.Empty;
                    // The scheduled job is removed last, after the on-screen state has been reset.
                    ObjUtil.RemoveBackupJob(BackupSetname, BackupSetType.Sharepoint, CurrentUserData.Username);
                }                
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:MSSharePointServerDeleteBackupsetCommandExecute" + ex.Message.ToString());
            }
        }       

        /// <summary>
        /// Puts the folder picked in the tree dialog into the path box. GetSelectedPath returns an
        /// empty string on cancel, so cancelling also clears the current path.
        /// </summary>
        private void BrowseFolderDialogCommandExecute(object o)
        {
            try
            {
                string szTitle = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR");
                string strFolder = GetSelectedPath(szTitle, o);
                MSSharePointServerBackupTempPath = strFolder;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:BrowseFolderDialogCommandExecute" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shows a modal folder tree owned by the window that hosts the UserControl passed as the
        /// command parameter. Returns the selected directory's FullPath, or an empty string when
        /// the dialog is not confirmed, nothing is selected or the path is blank. Errors are logged
        /// with this method's name and also yield an empty string.
        /// </summary>
        string GetSelectedPath(string title, object obj)
        {
            try
            {
                TreeViewWindow win = new TreeViewWindow(title, "", false, false);
                var uc = obj as System.Windows.Controls.UserControl;
                win.Owner = Window.GetWindow(uc);
                win.Owner.IsEnabled = false;
                bool? res = win.ShowDialog();
                if (res.Value && win.CustomTree.treeView.SelectedItem != null)
                {
                    // The cast expects DirectoryNodeViewModel items; any other item type gives
                    // null here, and the resulting exception returns an empty string.
                    string result = (win.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                    if(!string.IsNullOrWhiteSpace(result))
                    return result;
                }
                return "";
            }
            catch (Exception ex)
            {
                string strExMessage = "Location: " + this.GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(strExMessage);
                return "";
            }
        }

        /// <summary>
        /// Handler for express mode: sets the express flag and clears local. It loads the saved
        /// express path into the path box and the saved express drive into the sender's
        /// ExpressBackupDestination.
        /// </summary>
        public void ConfigureBrivedorExpressBackupControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsLocalCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                OnlineLocalCloudDriveSelectionViewModel objLocalCloud = sender as OnlineLocalCloudDriveSelectionViewModel;
                
                IsBrivedorExpressCloudBackup = true;
                LocalBackupOnly = false;

                string Backuppath = string.Empty;
                string bkdrivename=string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSPATH", ref Backuppath);
                MSSharePointServerBackupTempPath = Backuppath;
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSDRIVE", ref bkdrivename);
                // With no express drive stored yet, the drive falls back to PortableDrive, read
                // from the INI under GlobalOp.sAppPath rather than the local path.
                if (string.IsNullOrWhiteSpace(bkdrivename))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref bkdrivename);
                }
                objLocalCloud.ExpressBackupDestination = bkdrivename;

                // Express mode shows a localized label for the local encrypted path, while online
                // mode sets fixed English text and local mode leaves the label unchanged.
                MSSharePointServerBackupTempPathLabel = LocalizationUtility.GetLocalizationString("LBL_SHPT_LOCAL_ENC_BKP_PATH");
                IsBrowseButtonEnabled = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:ConfigureLocalBackupControls" + ex.Message.ToString());
            }
        }
        

        #region SAVE_BUTTON


        /// <summary>
        /// Shows a success popup only when MSSharePointSaveBackupSet returns true; every failure
        /// message comes from that method.
        /// </summary>
        private void MSSharePointServerSaveCommandExecute(object o)
        {
            try
            {
               if(MSSharePointSaveBackupSet())
               {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"), PopupType.Information, WindowType.Single, false);
               }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.MSSharePointServerSaveCommandExecute" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns true only when validation, the INI rewrite, the profile writes, the XML
        /// registration and the _bkpdata.txt write all complete. Failures inside
        /// SharePointSavebackupset are logged there and do not make this method return false.
        /// </summary>
        bool MSSharePointSaveBackupSet()
        {
            string bkpsetpath = string.Empty;
            try
            {
                // The checks run in this order and each shows its own message: a path is set, its
                // drive is ready, and at least one tree node is checked.
                if (string.IsNullOrEmpty(MSSharePointServerBackupTempPath))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SHP_SEL_TMP_LOC"), PopupType.Information, WindowType.Single, false);
                    return false;
                }
                
                if (!Util.IsDriveReady(MSSharePointServerBackupTempPath))
                {
                    // The first three characters give the drive root for the message, e.g.
                    // "E:\Backups" becomes "E:\".
                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), MSSharePointServerBackupTempPath.Substring(0, 3)), PopupType.Information, WindowType.Single, false);
                    return false;
                }
                
                if (!MSSharePointModel.IsAnyNodeChecked(MSSharePointBackupData))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SHP_SEL_WEBSITE_RST"), PopupType.Information, WindowType.Single, false);
                    return false;
                }

                // The set INI is removed before rewriting because WritePrivateProfileString only
                // adds or replaces keys, so sections from an earlier selection would otherwise
                // remain. A failed delete is ignored.
                string IBBKSETINI = string.Format(@"{0}\{1}\{2}\{3}", Util.GetAppDataPath(), IBCOMMON, CurrentUserData.Username, IBSPBKPSETINI);
                if (File.Exists(IBBKSETINI))
                {
                    try
                    {
                        SecureFile.Delete(IBBKSETINI);
                    }
                    catch { }
                }                

                SharePointSavebackupset(IBBKSETINI, MSSharePointServerBackupTempPath);

                //save the path...
                string bkupsetname = string.Empty;
                // Express writes a SharePointLocalEnc flag plus drive and path keys, local writes
                // drive and path keys, and online writes only the path. The drive values come from
                // encryptedBackupLocation, which ConfigureBackupLocation sets.
                if (IsBrivedorExpressCloudBackup)
                {
                    bkupsetname = Constants.SHP_BKPSET + "[Express]";
                    ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SharePointLocalEnc", "1");
                    ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSDRIVE", encryptedBackupLocation);
                    ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_EXPRESSPATH", MSSharePointServerBackupTempPath.Trim());
                }
                else if(LocalBackupOnly)
                {
                    bkupsetname = Constants.SHP_BKPSET + "[Local]";
                    ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALDRIVE", encryptedBackupLocation);
                    ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALPATH", MSSharePointServerBackupTempPath.Trim());
                }
                else
                {
                    bkupsetname = Constants.SHP_BKPSET;
                    ObjUtil.WriteUserProfile(ibLocalpath, $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_ONLINEPATH", MSSharePointServerBackupTempPath.Trim());
                }
               

                // After the set name is registered, _bkpdata.txt stores the temporary path and the
                // INI path on two lines in Unicode. ConfigureMSSharePointBackupSetControls reads
                // this file back and takes the first line.
                if (ObjUtil.WriteBackupSetXML(bkupsetname, CurrentUserData.Username, BackupSetType.Sharepoint))
                {
                    string strFilename = ObjUtil.GetBackupsetFilename(bkupsetname, CurrentUserData.Username,false);
                    if (!ObjUtil.WriteFile($@"{Util.GetAppDataPath()}\{IBCOMMON}\{CurrentUserData.Username}\", strFilename + "_bkpdata.txt", MSSharePointServerBackupTempPath + "\r\n" + IBBKSETINI, Encoding.Unicode, false))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }                
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.MSSharePointSaveBackupSet" + ex.Message.ToString());
                return false;
            }
            return true;
        }
       

        /// <summary>
        /// Writes the backup selection and the location into the INI at backupsetpath. When the
        /// first line of IBShpstatus.txt is not "1", the INI is deleted first; if that file cannot
        /// be read, the deletion is skipped and the error logged. After the tree is written, the
        /// status file is set to "1".
        /// </summary>
        private void SharePointSavebackupset(string backupsetpath, string backuplocation)
        {
            try
            {
                string EnableSP = "";
                try
                {
                    using (StreamReader tr = new StreamReader(Util.GetAppDataPath() + "\\IBCOMMON\\IBShpstatus.txt"))
                    {
                        EnableSP = tr.ReadLine();
                        tr.Close();
                    }
                    if (EnableSP != "1")
                    {
                        SecureFile.Delete(backupsetpath);
                    }
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.SharePointSavebackupset" + ex.Message.ToString());
                }

                TraverseMSSharePointTreeView(backupsetpath);

                SecureFile.WriteAllText(Util.GetAppDataPath() + "\\IBCOMMON\\IBShpstatus.txt", "1");

                if (backupsetpath != "")
                {
                    // The location goes under section BackupPath, key "Backup Location"; an empty
                    // backupsetpath skips only this write.
                    WritePrivateProfileString("BackupPath", "Backup Location", backuplocation, backupsetpath);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.SharePointSavebackupset" + ex.Message.ToString());
            }
        }       

        /// <summary>
        /// Checked top-level web applications go to section SPWebapplication, key Backup, each name
        /// followed by '#', so App1 and App2 give "App1#App2#". Unchecked web applications have
        /// their children visited, which fills SharepointDatalist and SharepointHashTable. A
        /// checked web application is written whole and its children are not visited.
        /// </summary>
        void TraverseMSSharePointTreeView(string Bksetsave)
        {
            try
            {
                TreeNode selectedNode = new TreeNode();
                string datatobackup = string.Empty;
                SharepointDatalist.Clear();

                foreach (MSSharePointModel item in MSSharePointBackupData)
                {
                    if (item.Tag is SharepointLib.SPNode)
                    {
                        SharepointLib.SPNode node = item.Tag as SharepointLib.SPNode;
                        if (item.IsChecked && node.Type == SharepointLib.SPNodeType.WebApplication)
                        {
                            datatobackup = datatobackup + node.Text.Trim() + "#";
                        }

                        if (!item.IsChecked)
                        {
                            foreach (var childnodes in item.Children)
                            {
                                VisitMSSharePointChildNodes(childnodes);
                            }
                        }
                    }
                }

                WritePrivateProfileString("SPWebapplication", "Backup", datatobackup, Bksetsave);
                string sitetobackup = string.Empty;
                // Site collections are joined with a leading '#', so two paths give "#p1#p2", the
                // opposite of the trailing form used for web applications; no sites gives an empty
                // value.
                for (int it = 0; it < SharepointDatalist.Count; it++)
                {
                    sitetobackup = sitetobackup + "#" + SharepointDatalist[it].ToString().Trim();
                }

                WritePrivateProfileString("SPSites", "Backup", sitetobackup, Bksetsave);

                // Each hashtable entry becomes its own section named after the parent, with the
                // joined lists under key "folders". Section SPFolder, key "keys", then lists those
                // section names with a leading '#'. Hashtable order is not defined, so key order
                // can vary between saves. Clearing here is what empties the table between saves,
                // since the traversal does not clear it at the start.
                if (SharepointHashTable.Count > 0)
                {
                    string hashkeystr = "";
                    System.Collections.IDictionaryEnumerator dicenum = SharepointHashTable.GetEnumerator();
                    while (dicenum.MoveNext())
                    {
                        string str = dicenum.Value.ToString();
                        string KeyHashtable = dicenum.Key.ToString();
                        WritePrivateProfileString(dicenum.Key.ToString().Trim(), "folders", str.Trim(), Bksetsave);
                        hashkeystr = hashkeystr.Trim() + "#" + KeyHashtable;
                    }
                    WritePrivateProfileString("SPFolder", "keys", hashkeystr.Trim(), Bksetsave);
                    hashkeystr = "";
                    SharepointHashTable.Clear();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.TraverseMSSharePointTreeView" + ex.Message.ToString());
            }
        }
       

        /// <summary>
        /// Recursive walk below an unchecked web application. A node with exactly one child first
        /// takes that child's check state, which changes the model shown in the tree. A checked,
        /// named node adds its full path when it is a site collection, or adds itself under its
        /// parent's Name when it is a list whose parent is unchecked. Children are visited only
        /// when the node ends unchecked, so a checked node's descendants are not written
        /// separately.
        /// </summary>
        private void VisitMSSharePointChildNodes(MSSharePointModel node)
        {
            try
            {
                if (node.Tag is SharepointLib.SPNode)
                {
                    SharepointLib.SPNode sp_node = node.Tag as SharepointLib.SPNode;
                    if (node.Children.Count == 1)
                    {
                        node.IsChecked = node.Children[0].IsChecked;
                    }
                    if (node.IsChecked && !string.IsNullOrEmpty(node.Name))
                    {
                        if(sp_node.Type== SharepointLib.SPNodeType.SiteCollection)
                        {
                            SharepointDatalist.Add(node.GetFullPath());
                        }
                        if (sp_node.Type == SharepointLib.SPNodeType.List && !node.Parent.IsChecked)
                        {
                            // The first list under a parent stores its own full path, '#' and its
                            // name; later lists append '#' and their name, so Docs then Tasks give
                            // GetFullPath(Docs) + "#Docs#Tasks". Entries are keyed by Name alone,
                            // so parents that share a name share one entry.
                            if (SharepointHashTable.Contains(node.Parent.Name.ToString()))
                            {
                                string str = SharepointHashTable[node.Parent.Name].ToString();
                                SharepointHashTable.Remove(node.Parent.Name);
                                str = str + "#" + node.Name;
                                SharepointHashTable.Add(node.Parent.Name, str);
                            }
                            else
                            {
                                SharepointHashTable.Add(node.Parent.Name, node.GetFullPath() + "#" + node.Name);
                            }
                        }
                    }
                    if (!node.IsChecked)
                    {                    
                        foreach (var childnodes in node.Children)
                        {
                            VisitMSSharePointChildNodes(childnodes);
                        }
                    }                
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel.VisitMSSharePointChildNodes" + ex.Message.ToString());
            }
        }

        #endregion


        /// <summary>
        /// Handler for local mode: sets LocalBackupOnly, clears express on both objects, and loads
        /// the saved local path and drive. The drive falls back to LocalPortableDrive and then to
        /// PortableDrive; the label is not changed.
        /// </summary>
        internal void ConfigureLocalCloudBackupControls(object sender, EventArgs e)
        {
            try
            {
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsBrivedorExpressCloudBackup = false;
                (sender as OnlineLocalCloudDriveSelectionViewModel).IsOnlineCloudBackup = false;
                OnlineLocalCloudDriveSelectionViewModel objLocalCloud = sender as OnlineLocalCloudDriveSelectionViewModel;

                string Backuppath = string.Empty;
                
                LocalBackupOnly = true;
                string bkdrivename = string.Empty;
                IsBrivedorExpressCloudBackup = false;                

                ObjUtil.ReadUserProfile(Util.GetLocalPath(), $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALPATH", ref Backuppath);
                MSSharePointServerBackupTempPath = Backuppath;

                ObjUtil.ReadUserProfile(Util.GetLocalPath(), $"\\{IBCOMMON}\\{IBWINIDRIVEINI}", ELMERAIDRIVE, "SHAREPOINT_LOCALDRIVE", ref bkdrivename);
                if (string.IsNullOrEmpty(bkdrivename))
                {
                    //select portable drive by default
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref bkdrivename);
                    if (string.IsNullOrEmpty(bkdrivename))
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref bkdrivename);
                    }

                }
                objLocalCloud.LocalBackupDestination = bkdrivename;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("MSSharePointServerBackupViewModel:ConfigureLocalCloudBackupControls" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Copies the destination drive chosen on the sender into encryptedBackupLocation, which
        /// save writes to the drive key. Local mode takes LocalBackupDestination, and any other
        /// mode takes ExpressBackupDestination.
        /// </summary>
        internal void ConfigureBackupLocation(object sender, EventArgs e)
        {
            try
            {
                OnlineLocalCloudDriveSelectionViewModel objLocalCloud = sender as OnlineLocalCloudDriveSelectionViewModel;
                if (LocalBackupOnly)
                {
                    encryptedBackupLocation = objLocalCloud.LocalBackupDestination;
                }
                else
                {
                    encryptedBackupLocation = objLocalCloud.ExpressBackupDestination;
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside MSSharePointServerBackupViewModel.ConfigureBackupLocation" + ex);
            }
        }

        ///Properties

        Sharepoint sharepointInstance;
        /// <summary>
        /// Created in the constructor and used by LoadData to fetch web applications.
        /// </summary>
        public Sharepoint SharepointInstance
        {
            get
            {
                return sharepointInstance;
            }

            set
            {
                sharepointInstance = value;
            }
        }

        public RelayCommand MSSharePointSaveBackupsetCommand { get; set; }
        public RelayCommand MSSharePointDeleteBackupSetCommand { get; set; }
        public RelayCommand MSSharePointScheduleBackupSetCommand { get; set; }
        public RelayCommand BrowseFolderDialog { get; set; }

        /// <summary>
        /// Win32 INI writer from kernel32: writes key=val under the named section in filePath,
        /// creating the file and section when they are missing.
        /// </summary>
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Raises a change only when the value differs. Browse, the mode handlers and the saved
        /// _bkpdata.txt set it, and delete clears it.
        /// </summary>
        public string MSSharePointServerBackupTempPath
        {
            get { return _msSharePointServerBackupTempPath; }
            set
            {
                if (_msSharePointServerBackupTempPath != value)
                {
                    _msSharePointServerBackupTempPath = value;
                    RaisePropertyChanged("MSSharePointServerBackupTempPath");
                }
            }
        }
        string _msSharePointServerBackupTempPath;

        public string MSSharePointServerBackupTempPathLabel
        {
            get { return _msSharePointServerBackupTempPathLabel; }
            set
            {
                if (_msSharePointServerBackupTempPathLabel != value)
                {
                    _msSharePointServerBackupTempPathLabel = value;
                    RaisePropertyChanged("MSSharePointServerBackupTempPathLabel");
                }
            }
        }
        string _msSharePointServerBackupTempPathLabel;

        /// <summary>
        /// Tested before LocalBackupOnly everywhere, so when true it decides the set name and
        /// profile keys.
        /// </summary>
        public bool IsBrivedorExpressCloudBackup
        {
            get { return _isBrivedorExpressCloudBackup; }
            set
            {
                if (_isBrivedorExpressCloudBackup != value)
                {
                    _isBrivedorExpressCloudBackup = value;
                    RaisePropertyChanged("IsBrivedorExpressCloudBackup");
                }
            }
        }
        bool _isBrivedorExpressCloudBackup;

        /// <summary>
        /// Set only by the mode handlers in this class and raises no change notification, so
        /// bindings to it do not refresh.
        /// </summary>
        public bool LocalBackupOnly
        {
            get;
            private set;
        }

        public bool IsBrowseButtonEnabled
        {
            get { return _isBrowseButtonEnabled; }
            set
            {
                SetProperty(ref _isBrowseButtonEnabled, value);
            }
        }
        bool _isBrowseButtonEnabled;          
        

        /// <summary>
        /// Replaced as a whole by LoadData; save and traversal read IsChecked from it, and delete
        /// unchecks its top-level items.
        /// </summary>
        public ObservableCollection<MSSharePointModel> MSSharePointBackupData
        {
            get
            {
                return _msSharePointBackupData;
            }
            set
            {
                if (_msSharePointBackupData != value)
                {
                    _msSharePointBackupData = value;                    
                    RaisePropertyChanged("MSSharePointBackupData");

                }
            }
        }
        private ObservableCollection<MSSharePointModel> _msSharePointBackupData;


        private bool _msSharepointBackupsetPresent;

        /// <summary>
        /// True when the SharePoint set name was found in the user's backup set list at startup;
        /// cleared by the view reset and on delete.
        /// </summary>
        public bool MSSharepointBackupsetPresent
        {
            get { return _msSharepointBackupsetPresent; }
            set
            {
                SetProperty(ref _msSharepointBackupsetPresent, value);
            }
        }
    }
}
