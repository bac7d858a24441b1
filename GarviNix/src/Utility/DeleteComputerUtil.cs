/*
 * Marks a user's profile as deleted and clears its local data. DeleteComputer writes the deletion
 * flag to both the registry value <profile>_RMDelete and the IsComputerDeleted setting, then calls
 * DeleteUserProfileInfo. It then stops backups, waits for them to end and sends a
 * RemoteManageDeleteComputer message over TCPIP. IsComputerDeleted reads the same two places and
 * reports true when either holds "1". DeleteUserProfileInfo removes matching schedule entries
 * through the list FillSchList loads, empties four backup sets, deletes per-user files and
 * registry values and resets flags; each method builds its own Util from the entry assembly folder
 * and the profile name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using static GarviNix.Utility.GlobalType;
using System.Threading;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using System.Reflection;
using GarviNix.Utility.CDP;
namespace GarviNix.Utility
{
    public static class DeleteComputerUtil
    {
        public static bool IsComputerDeleted(string username, string profilename)
        {


            // GetEntryAssembly can be null when the process was not started from a managed
            // executable, so this type's assembly is the fallback; the folder gets a trailing
            // backslash before it is passed to Util.
            string Assemblylocation = System.IO.Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(DeleteComputerUtil).Assembly).Location) + "\\";
            Util _objutil = new Util(Util.GetAppDataPath(), Assemblylocation, profilename);
            try
            {
                string IDRegPath = AppResource.ResourceDictionary.Resources.GetResource("IDREGPATH");
                string IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                string IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                string ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                object reg_IsDeleted = null;
                string IniIsDeleted = string.Empty;

                // The value name is the profile name plus "_RMDelete" under HKLM
                // SOFTWARE\<IDRegPath>\<username>; a null result becomes an empty regflag below.
                reg_IsDeleted = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDRegPath + "\\" + username + "\\", profilename + "_RMDelete");
                _objutil.ReadUserProfile(Util.GetAppDataPath() + "IBCOMMON\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", ref IniIsDeleted);
                string regflag = reg_IsDeleted != null ? reg_IsDeleted.ToString() : string.Empty;
                if (!string.IsNullOrWhiteSpace(regflag) || !string.IsNullOrWhiteSpace(IniIsDeleted))
                {
                    // Either source is enough, and both values are trimmed: a registry value of "
                    // 1 " with an empty setting gives true, while "0" in both gives false.
                    if (regflag.ToString().Trim() == "1" || IniIsDeleted.Trim() == "1")
                    {
                        _objutil.Write_Trace("DeleteComputerUtil.IsComputerDeleted :true");
                        return true;

                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are only traced; the method then falls through and reports false, so an
                // unreadable flag counts as not deleted.
                _objutil.Write_Trace("Error in IsComputerDeleted()" + ex);
                _objutil.Write_Trace(ex.StackTrace.ToString());
            }
            _objutil.Write_Trace("IsComputerDeleted :false");
            return false;

        }
        public static bool DeleteComputer(string username, string profilename, string reason = "")
        {


            string Assemblylocation = System.IO.Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(DeleteComputerUtil).Assembly).Location) + "\\";
            Util _objutil = new Util(Util.GetAppDataPath(), Assemblylocation, profilename);
            _objutil.Write_Trace("Delete computer called for profile : " + profilename + (string.IsNullOrEmpty(reason) ? string.Empty : ", reason : " + reason));
            try
            {
                string IDRegPath = AppResource.ResourceDictionary.Resources.GetResource("IDREGPATH");
                string IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                string IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                string ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                // Write the IsDelete flag 1 in registry and ini for easy searching
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDRegPath + "\\" + username + "\\", profilename + "_RMDelete", "1", "String");
                // Writes the same server-profile key that IsComputerDeleted reads, so once both
                // writes succeed IsComputerDeleted returns true for this profile.
                _objutil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", "1");

                // Delete User profile info related to specified computer info
                DeleteUserProfileInfo(username, profilename);

                // Stop any ongoing backup/restore operation related to the corresponding profile & user
                ServerOperationsManager.Instance.StopBackups();
                // StopBackups takes no user or profile; the loop below polls
                // IsBackupRestoreRunning to see whether the work has actually ended.
                _objutil.Write_Trace("DeleteComputer() : called StopBackups().");
                // Polls up to 10 times. While a backup or restore runs, each poll logs and waits 1
                // s; once nothing runs, it waits a further 5 s and leaves. If work is still
                // running after ten polls (about 10 s), the method carries on anyway. Example:
                // running on the first three polls gives about 3 s + 5 s of waiting.
                for (int i = 1; i <= 10; i++)
                {
                    if (ServerOperationsManager.Instance.IsBackupRestoreRunning())
                    {
                        _objutil.Write_Trace("Backup/Restore running for " + username + " and wait count is : " + i.ToString());
                    }
                    else
                    {
                        Thread.Sleep(5000);
                        break;
                    }
                    Thread.Sleep(1000);
                }
               
                // The message is sent whether or not the wait ended with the work stopped, and
                // true is returned regardless of what DeleteUserProfileInfo reported.
                TCPIP.Instance.SendMessage(new RemoteManageDeleteComputer(username,profilename,""));
                _objutil.Write_Trace("DeleteComputer : sent tcp msg RemoteManageDeleteComputer .Profile : " + profilename);
                return true;
            }
            catch (Exception ex)
            {
                // A failure at any step leaves the earlier steps applied, including the deletion
                // flags if they were already written, and returns false.
                _objutil.Write_Trace("Error in DeleteComputer()" + ex);
               
            }
            return false;
        }

        /// <summary>
        /// With isDeleteCompleteUser false, only schedules of this profile and user are removed;
        /// with true, every schedule of the user goes. The backup sets, files and flags cleared
        /// below are the same in both modes. Returns false at the first exception, leaving earlier
        /// steps applied.
        /// </summary>
        public static bool DeleteUserProfileInfo(string username, string profilename, bool isDeleteCompleteUser = false)
        {
            string Assemblylocation = System.IO.Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(DeleteComputerUtil).Assembly).Location) + "\\";
            Util _objutil = new Util(Util.GetAppDataPath(), Assemblylocation, profilename);
            try
            {
                _objutil.Set2FAValue(username, "1");
                // delete corresponding profile Schedule jobs
                string Filename = AppResource.ResourceDictionary.Resources.GetResource("schDataFile");
                string schdata = "";
                _objutil.Read_File(_objutil.APPDATA_PATH + "\\IBCOMMON\\", Filename, ref schdata);
                List<Scheduledval> scheduledvallist = FillSchList(schdata);

                SchBackup schBackup = new SchBackup(Util.GetAppDataPath(), Assemblylocation, ref scheduledvallist);
                // Walks from the end so that the indexes not yet visited stay valid if an entry
                // leaves the list during the loop.
                for (int i = scheduledvallist.Count - 1; i >= 0; i--)
                {
                    // Example: for user u and profile P, an entry (u, P) matches in both modes,
                    // while (u, Q) matches only when isDeleteCompleteUser is true.
                    if ((!isDeleteCompleteUser && (scheduledvallist[i].ProfileUser == profilename && scheduledvallist[i].username == username)) ||
                        (isDeleteCompleteUser && scheduledvallist[i].username == username))
                    {

                        schBackup.WriteSchData(scheduledvallist[i], scheduledvallist[i].username, true, false, false);
                    }                   
                }
                _objutil.Write_Trace("DeleteComputer() : Cleared all schedule jobs.");

                // Backup set names are fixed prefixes plus the profile name after
                // StripSpecialChars; each set is emptied by writing empty content.
                string defaultbkpSet = "Default BackupSet_" + Util.StripSpecialChars(profilename);
                string localbkpset = "LocalBackupSet_" + Util.StripSpecialChars(profilename);
                string expressBkpSet = "ExpressBackupSet_" + Util.StripSpecialChars(profilename);
                string mappedDrivesBkpSet = "MappedDriveBackupSet_Online_" + Util.StripSpecialChars(profilename);
                // delete corresponding profile backupset
                _objutil.WriteBackupSetContent(defaultbkpSet, username, string.Empty);
                _objutil.WriteBackupSetContent(localbkpset, username, string.Empty);
                _objutil.WriteBackupSetContent(expressBkpSet, username, string.Empty);
                _objutil.WriteBackupSetContent(mappedDrivesBkpSet, username, string.Empty);
                _objutil.Write_Trace("DeleteComputer() : Cleared all backupsets.");
                // Called after the sets are emptied, so the refresh sees their new, empty
                // contents.
                CDPBkpsetUtil.Instance.RefreshCDPDictionary();
                _objutil.Write_Trace("DeleteComputer() : called RefreshCDPDictionary()");

                string IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                string ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

                // The per-user folder under APPDATA_PATH; the user name is trimmed for the path
                // and for the three file names deleted next.
                string username_path = _objutil.APPDATA_PATH + "\\IBCOMMON\\" + username.Trim() + "\\";
                SecureFile.Delete(username_path + username.Trim() + ".txt");
                SecureFile.Delete(username_path + username.Trim() + "_chk");
                SecureFile.Delete(username_path + username.Trim() + "enctxt");
                _objutil.WriteUserServerProfile("FirstLogin", "0", username);
                _objutil.Write_Trace("DeleteComputer() : reset all ini flags.");

                string IDRegPath = AppResource.ResourceDictionary.Resources.GetResource("IDREGPATH");
                // NickName is removed from both the HKLM and the HKCU copy of the user's key.
                Util.DeleteValueFromRegistry("SOFTWARE\\" + IDRegPath + "\\" + username + "\\", "NickName", Microsoft.Win32.Registry.LocalMachine);
                Util.DeleteValueFromRegistry("SOFTWARE\\" + IDRegPath + "\\" + username + "\\", "NickName", Microsoft.Win32.Registry.CurrentUser);

                File.Delete(_objutil.APPDATA_PATH + _objutil.IBCOMMON + "\\" + username + "\\IBMPC.txt");

                if(ServerOperationsManager.Instance.IsBackupRunning(username, profilename, "backup"))
                {
                    _objutil.WriteUserServerProfile("ISBACKUPRUNNING", "1", username); //to check if the last backup failed or happening in the current cycle
                }
                else
                {
                    _objutil.WriteUserServerProfile("ISBACKUPRUNNING", "0", username);
                }
                // LASTBACKUPSTATUS_RM is reset to an empty string for the user.
                _objutil.WriteUserServerProfile("LASTBACKUPSTATUS_RM",string.Empty, username);

                // Only thin clients get the DeleteComputerForThinClient message.
                if (Util.IsThinClient)
                {
                    TCPIP.Instance.SendMessage(new DeleteComputerForThinClient(username, profilename,"0"));
                    _objutil.Write_Trace("DeleteComputer : sent tcp msg DeleteComputerForThinClient");
                }
            }
            catch (Exception ex)
            {
                _objutil.Write_Trace("DeleteUserProfileInfo() : Error " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the schedule list from SchUtil's items for "IBCOMMON". Each item is parsed by
        /// LoadSchedulerStructure into a fresh default Scheduledval. An item is kept only if
        /// BackupsetName is non-empty and username and recordno are non-null.
        /// </summary>
        private static List<Scheduledval> FillSchList(string schdata)
        {
            List<Scheduledval> Scheduledvalist = new List<Scheduledval>();
            try
            {
                SchUtil _objSchutil = new SchUtil(Util.GetAppDataPath());
                List<String> schitemlist = _objSchutil.GetSchListItems("IBCOMMON");

                for (int i = 0; i < schitemlist.Count; i++)
                {
                    Scheduledval objnew;
                    objnew = default(Scheduledval);
                    Util.LoadSchedulerStructure(schitemlist[i], ref objnew);
                    if (!String.IsNullOrEmpty(objnew.BackupsetName) && objnew.username != null && objnew.recordno != null)
                    {
                        Scheduledvalist.Add(objnew);
                    }
                }
                Scheduledvalist = Scheduledvalist.Distinct(new SchDataCompare()).ToList(); // remove duplicate entris i.e with same user name and record no
            }
            catch (Exception)
            {
            }
            // Any exception is swallowed, so the caller gets the entries gathered so far: an empty
            // list if nothing was added, or a list not yet deduplicated if the failure came before
            // Distinct.
            return Scheduledvalist;
        }
    }
}
