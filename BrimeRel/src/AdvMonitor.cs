/*
 * Runs an entire machine backup for one user, then sets up the shared EntireMachineBackup
 * singleton for a full or an incremental pass. StartSystemBackup first parses the command string
 * and clears the previous EMB folder. It then checks free space, the Windows version, excluded
 * volumes, the open-file setting and VSS. If all pass, it launches SystemBackUp.exe on a worker
 * thread and polls the terminate file and globalpath.txt, and on a "3" result it retries once with
 * the fallback volume list. Once state.xml exists, it merges the collected disk elements into it,
 * writes the admin status file and chooses full or incremental. IsEnoughSpaceAvailableForDB gates
 * the incremental choice, and ValidateDB unzips the metadata database and checks that it opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

using System.Security.Permissions;

using System.ServiceProcess;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Security.Principal;


using GarviNix.BackupRestore;
using GarviNix.Utility;

namespace BrimeRel
{
    /// <summary>
    /// Monitor Advanced settings changes thru the Viewer and updates Windows User level Registry 
    /// </summary>
    partial class AdvMonitor
    {
        /// <summary>
        /// For system backup
        /// </summary>
        /// <param name="sCmdArgs"></param>
        /// <param name="termfile"></param>
        public bool StartSystemBackup(string sCmdArgs, string termfile, string strAdmStatus, string sSessionFile = null)
        {

            // Inner handlers cover only the EMB folder delete and the used-space sum; any other
            // exception reaches the outer catch, which traces the message and makes the method
            // return false.
            try
            {
                string strText = "";
                bool isCanceled = false;
                string strBackUpStatus = string.Empty;
                string cmdArgs = string.Empty;
                string sSessionlog = string.Empty;
                string ApplicationStartupPath = string.Empty;
                string bitlockVolumes = string.Empty;
                // InternalDiskInfo is not a local, so it can keep data between calls; it is
                // emptied before this run collects disk information.
                InternalDiskInfo.Clear();
                List<XmlElement> diskXmlelements = new List<XmlElement>();
                // With XmlResolver set to null, loading state.xml into this document later
                // resolves no external entities or DTD references.
                XmlDocument diskxmlreport = new XmlDocument() { XmlResolver = null };
                string arg2 = "";
                string username = string.Empty;
                bool isOnlineBackup = false;
                bool previousBitMapError = false;
                string userName = string.Empty;
                string embInrementalPath = string.Empty;
                objUtil.Write_Trace("Entered AdvMonitor.StartSystemBackup() diskinfo changes");
                // Arguments are separated by the character with code 8, and empty pieces are
                // dropped, so a blank field shifts the later positions. Example:
                // "IDMachineBkset[Local]", "x", "C:\App", "bob" gives arg2
                // "IDMachineBkset[Local]", startup path "C:\App" and username "bob"; index 1 is
                // never read.
                string[] values = sCmdArgs.Split(new char[] { (char)8 }, StringSplitOptions.RemoveEmptyEntries);
                // With fewer than two pieces nothing is taken: arg2 and ApplicationStartupPath
                // stay empty and the user name is later read from the profile INI.
                if (values.Length > 1)
                {
                    arg2 = values[0];
                    ApplicationStartupPath = values.Length > 2 ? values[2] : string.Empty;
                    username = values.Length > 3 ? values[3] : string.Empty;
                    // Only the exact value "IDMachineBkset" counts as online;
                    // "IDMachineBkset[Local]" fails this ordinal Equals, although it still matches
                    // the "local" test below.
                    if (values[0].Equals("IDMachineBkset"))
                        isOnlineBackup = true;
                }
                // Without a session file a new timestamped log file is created and its name
                // returned through ref; otherwise the caller's log is reused.
                if (string.IsNullOrEmpty(sSessionFile))
                {
                    Util.CreateTimeStampFile(ref sSessionlog);
                }
                else
                    sSessionlog = sSessionFile;
                objUtil.Write_Log(sSessionlog, "[HEADER:]", 0);
                // A BitlockedVolumes.txt left from an earlier run is removed before the volumes
                // are gathered again.
                if (System.IO.File.Exists(ApplicationStartupPath + "\\BitlockedVolumes.txt"))
                    System.IO.File.Delete(ApplicationStartupPath + "\\BitlockedVolumes.txt");


                objUtil.Write_Trace("[TRACE ADDED][AdvMonitor.StartSystemBackup()] Before Del EMB Folder");
                // The EMB working folder of the current user is removed; a failure here is only
                // traced, so the backup still goes on, and the checks after deletion only log
                // whether the folder survived.
                try
                {
                    userName = Util.CurrentUser(objUtil.APPDATA_PATH);
                    string folderPath = strLocalPath + IBCOMMON;
                    // Without the trailing backslash, "C:\Data\Common" plus "bob" would run
                    // together as "C:\Data\Commonbob".
                    if (!folderPath.EndsWith(@"\"))
                    {
                        folderPath = folderPath + @"\";
                    }
                    embInrementalPath = folderPath + userName + @"\" + "EMB";
                    if (Directory.Exists(embInrementalPath + @"\"))
                    {
                        GarviNix.Utility.Util.ForceDeleteDirectory(embInrementalPath + @"\");
                        objUtil.Write_Trace("[TRACE ADDED][AdvMonitor.StartSystemBackup()] Deleting EMB Folder");
                        if (Directory.Exists(embInrementalPath + @"\"))
                        {
                            objUtil.Write_Trace("[TRACE ADDED][AdvMonitor.StartSystemBackup()] Folder exists after Util.ForceDeleteDirectory. " + embInrementalPath);
                        }
                        else
                        {
                            objUtil.Write_Trace("[TRACE ADDED][AdvMonitor.StartSystemBackup()] Folder does not exists after Util.ForceDeleteDirectory. " + embInrementalPath);
                        }


                    }

                }
                catch (Exception ex)
                {

                    objUtil.Write_Trace("Error in AdvMonitor.StartSystemBackup-Util.ForceDeleteDirectory: " + ex.ToString());
                }

                objUtil.Write_Trace("[TRACE ADDED][AdvMonitor.StartSystemBackup()] After Del EMB Folder");
                // When the command string carried no user name, it is read from the UserName key
                // of the IBWINIDRIVEINI profile under APPDATA_PATH.
                if (String.IsNullOrEmpty(username))
                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
                // The status is read before the next call sets it to true, so backupCount holds
                // what the previous run left; further down, only a value of 1 can lead to an
                // incremental backup.
                int backupCount = EntireMachineBackup.Instance.GetBackupStatus(username);
                EntireMachineBackup.Instance.SetBackupStatus(username, true);
                if (File.Exists(ApplicationStartupPath + @"\globalpath.txt"))
                    Util.DeleteFileEx(ApplicationStartupPath + @"\globalpath.txt");
                DriveInfo windowsDriveInfo = new DriveInfo(Environment.GetEnvironmentVariable("SystemDrive"));
                // The limit is 400 × 1024 × 1024 = 419,430,400 bytes; at or below it the run
                // stops, marks globalpath.txt with "3" and returns true.
                if (windowsDriveInfo.AvailableFreeSpace <= 400 * 1024 * 1024) // 400 MB
                {
                    //task has been failed since windows os drive is out of space
                    objUtil.Write_Log(sSessionlog, "Entire Machine Backup failure, Reason: Operating System Drive has insufficient space for Machine Backup snapshot creation, Please have Freespace more than 1 GB for successfull backup", 2);
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                    return true;
                }
                var volumesList = string.Empty;

                double windowsversion = 0;


                // getAllVolumes fills the disk XML elements, bitlockVolumes, volumesList and
                // windowsversion through its ref parameters and returns the primary volume list;
                // bitlockVolumes is later split on '#'.
                var fallback_volumesList = getAllVolumes(ref diskXmlelements, diskxmlreport, ref bitlockVolumes, ref volumesList, ref windowsversion);
                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - Volumes: " + fallback_volumesList);
                // Versions 6.0 and lower stop the run, while 6.1 passes; unlike the other early
                // exits, which return true, this one returns false.
                if (windowsversion <= 6.0)
                {
                    objUtil.Write_Log(sSessionlog, GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_POPUP_CLONE_WIN7_ONLY"), 2);
                    objUtil.Write_Trace("Entire Machine Backup supported for Windows 7 and above operating system, Skipping the Backup: " + windowsversion.ToString());
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                    return false;
                }
                // The exclusion key follows arg2: containing "local" picks Local, else containing
                // "express" picks Express, else Online. "local" is tested first, so an arg2
                // holding both picks Local; "IDMachineBkset[Local]" reads
                // SystemVolumesExclude_Local.
                string prefix = "SystemVolumesExclude_Online";
                if (arg2.ToLower().Contains("local"))
                {
                    prefix = "SystemVolumesExclude_Local";
                }
                else if (arg2.ToLower().Contains("express"))
                {
                    prefix = "SystemVolumesExclude_Express";
                }
                string drivesToExclude = string.Empty;
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, prefix, ref drivesToExclude);
                // Exclusions are applied to the primary list, the fallback list and the disk XML,
                // so both snapshot attempts and the disk data in state.xml see the same volumes.
                if (!string.IsNullOrEmpty(drivesToExclude))
                {

                    fallback_volumesList = RemoveExcludedVolumes(fallback_volumesList, drivesToExclude);
                    bitlockVolumes = RemoveExcludedVolumes(bitlockVolumes, drivesToExclude);
                    objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - Volumes after exclusion: " + fallback_volumesList);
                    objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - Fallback volumes after exclusion: " + bitlockVolumes);
                    RemoveExcludedPartitionsFromXml(diskXmlelements, drivesToExclude);
                    // Example: "D:\#E:\" becomes ["D:", "E:"], and the activity-log text ends with
                    // ": D: , E:".
                    var donotincluding_volumesList = drivesToExclude.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                                                                     .Select(d => d.TrimEnd(new char[] { '\\' })).ToList<string>();
                    //Make sure the below logic is in sync with GetExcludedDrivesForDisplayLog()
                    EntireMachineBackup.Instance.ExcludedDrivesLogMessage =
                    GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("EMB_EXCLUDED_DRIVE_ACTIVITY_LOG")
                                                            + ": " +
                                                            string.Join(" , ", donotincluding_volumesList);
                }
                // When no volume is left, volumesList only picks a more specific log line ("1"
                // span disk, "2" BitLocker on the OS drive); in every case globalpath.txt gets "3"
                // and true is returned.
                if (string.IsNullOrEmpty(fallback_volumesList))
                {
                    if (!string.IsNullOrEmpty(volumesList))
                    {
                        if (volumesList == "1")
                        {
                            objUtil.Write_Log(sSessionlog, "Entire Machine Backup failure:: Span disk found, Skipping the Backup." +
                                                          "Reason:Shadow Copy cannot be created for disk", 2);
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Span disk found, Skiping the Backup");
                        }
                        else if (volumesList == "2")
                        {
                            objUtil.Write_Log(sSessionlog, "Failed to proceed with the entire machine backup. Reason: The OS drive is BitLocker-encrypted. As an alternative, we recommend performing a file/folder backup to ensure your data remains protected.", 2);
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Os drive is bit locked, Skiping the Backup");
                            objUtil.Write_Trace("Failed to proceed with the entire machine backup. Reason: The OS drive is BitLocker-encrypted. As an alternative, we recommend performing a file/folder backup to ensure your data remains protected.");
                        }
                    }
                    objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Volumes list is empty for disk ");
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                    objUtil.Write_Log(sSessionlog, "Error while getting volumes from disk", 2);
                    return true;
                }
                string strTemp = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);


                // This state.xml path is passed to the backup process and is also the file this
                // method waits for after that process ends.
                string statefile = strLocalPath + IBCOMMON + "\\state.xml";
                string strStateFileParams = "/statefile=\"" + statefile + "\"";
                string strRecParams = "/r";
                string strSkipParams = "/skipdenied";
                string verbosityparams = "/verbosity=3";
                // volparams starts as the primary list, but a non-empty SystemVolumes value in the
                // INI replaces it outright, and the exclusions above were applied only to
                // fallback_volumesList.
                string volparams = fallback_volumesList;
                string drivestoincludeSystemBKP = string.Empty;
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SystemVolumes", ref drivestoincludeSystemBKP);
                if (!string.IsNullOrEmpty(drivestoincludeSystemBKP))
                    volparams = drivestoincludeSystemBKP;
                // Result has the form /statefile="<local path><IBCOMMON>\state.xml" /verbosity=3
                // /r /skipdenied <volumes> with a trailing space.
                string strCmdLine = strStateFileParams + " " + verbosityparams +
                                                      " " + strRecParams + " " + strSkipParams +
                                                      " " + volparams + " ";

                // The fallback command differs only in its volume part: it always uses
                // bitlockVolumes and ignores SystemVolumes.
                string fallbackstrCmdLine = strStateFileParams + " " + verbosityparams +
                                                                  " " + strRecParams + " " + strSkipParams +
                                                                  " " + bitlockVolumes + " ";

                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - strCmdLine: " + strCmdLine);



                // cmdArgs is what the worker thread passes to the process; it is reassigned before
                // the fallback thread starts.
                cmdArgs = strCmdLine;
                string useVss = string.Empty;
                objUtil.ReadUserProfile(APPPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "USEVSS", ref useVss);
                // Only the exact string "0" disables the run; an empty or missing USEVSS value
                // continues. This INI is read under APPPATH, not APPDATA_PATH.
                if ("0".Equals(useVss))
                {

                    objUtil.Write_Log(sSessionlog, "Cannot initialize VSS. User has disabled Open File Backup in Settings", 2);
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                    objUtil.Write_Trace("User has disabled Open File Backup in Settings");
                    return true;
                }
                // A VSS initialization failure ends the run as failed with a localized message and
                // true is returned.
                if (!initializevss())
                {
                    objUtil.Write_Log(sSessionlog, GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_SYS_BKP_COM_FAIL"), 2);
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                    objUtil.Write_Trace("error in initilaising the vss service");
                    return true;
                }

               // USN journal information is collected for the bitlockVolumes list before any
               // snapshot process starts.
               UsnJournal.UsnProgram.GetUsnInfoForNtFsVolumes(bitlockVolumes, objUtil);
                try
                {
                    // Used space is summed as TotalSize minus AvailableFreeSpace per volume,
                    // taking the first character as the drive letter; e.g. C: with 500 GB total
                    // and 200 GB free adds 300 GB. Empty pieces of the split are skipped, and any
                    // exception writes EmbSize as 0 instead.
                    long totalUsedSpace = 0;
                    foreach (string vol in bitlockVolumes.Split(new[] { '#' }))
                    {
                        if (vol != string.Empty)
                        {
                            DriveInfo priDriveInfo = new DriveInfo(vol.Substring(0, 1));
                            totalUsedSpace += priDriveInfo.TotalSize - priDriveInfo.AvailableFreeSpace;

                        }

                    }
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", totalUsedSpace.ToString());
                }
                catch (Exception)
                {
                    int totalUsedSpace = 0;
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", totalUsedSpace.ToString());
                }
                // The process runs on its own thread so that this thread can poll the terminate
                // file while it works.
                Thread thdSys = new Thread(delegate ()
                    {

                        LaunchSystemBkpProcess("\"" + ApplicationStartupPath + "\\" + "SystemBackUp.exe" + "\"",
                                                                      cmdArgs, termfile, strAdmStatus);


                    });
                thdSys.Start();
                // The terminate file is polled once a second. A "3" there is a cancel request, and
                // globalpath.txt is written as "3" so later readers see the run as failed. The
                // loop ends when the backup process, or a cancel, creates globalpath.txt, or when
                // the process's thread ended without it, which is written as a failure ("3").
                do
                {

                    objUtil.ReadUTF8file(strLocalPath, termfile, ref strText, -1);
                    if (strText.Trim() == "3")
                    {
                        objUtil.Write_Trace("emb backup cancelled, breaking while loop1");
                        File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                        return true;
                    }
                    Thread.Sleep(1000);
                }
                while (!File.Exists(ApplicationStartupPath + @"\globalpath.txt") && thdSys.IsAlive);
                if (!File.Exists(ApplicationStartupPath + @"\globalpath.txt"))
                    File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");


                string globalpathvalue = string.Empty;
                // A "3" in globalpath.txt after the first attempt triggers one retry with the
                // fallback command; any other value goes straight on.
                objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", Encoding.ASCII, ref globalpathvalue);
                if (!string.IsNullOrEmpty(globalpathvalue))
                {
                    if (globalpathvalue.Trim() == "3")
                    {
                        objUtil.Write_Trace("error while creating the snapshots continuing with second method");
                        // The file is deleted first so the second loop waits for a fresh result
                        // instead of ending on the old "3".
                        if (File.Exists(ApplicationStartupPath + @"\globalpath.txt"))
                            Util.DeleteFileEx(ApplicationStartupPath + @"\globalpath.txt");

                        cmdArgs = fallbackstrCmdLine;
                        objUtil.Write_Trace("Continuing Fallback shadow copy with second method cmdargs::" + cmdArgs);
                        Thread thdSys2 = new Thread(delegate ()
                        {

                            LaunchSystemBkpProcess("\"" + ApplicationStartupPath + "\\" + "SystemBackUp.exe" + "\"",
                                                             cmdArgs, termfile, strAdmStatus);


                        });
                        thdSys2.Start();
                        // Same polling as the first attempt: cancel on "3" in the terminate file,
                        // exit when globalpath.txt appears or the thread ends.
                        do
                        {

                            objUtil.ReadUTF8file(strLocalPath, termfile, ref strText, -1);
                            if (strText.Trim() == "3")
                            {
                                objUtil.Write_Trace("emb backup cancelled, breaking while loop2");
                                File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");
                                return true;
                            }
                            Thread.Sleep(1000);
                        }
                        while (!File.Exists(ApplicationStartupPath + @"\globalpath.txt") && thdSys2.IsAlive);
                        if (!File.Exists(ApplicationStartupPath + @"\globalpath.txt"))
                            File.WriteAllText(ApplicationStartupPath + @"\globalpath.txt", "3");


                        string globalpathvalue2 = string.Empty;
                        objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", Encoding.ASCII, ref globalpathvalue2);
                        // A second "3" is final: the localized failure is logged and true is
                        // returned; any other value continues to the state.xml step.
                        if (!string.IsNullOrEmpty(globalpathvalue2))
                        {
                            if (globalpathvalue2.Trim() == "3")
                            {
                                objUtil.Write_Log(sSessionlog, GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_EMB_COM_FAIL"), 2);
                                objUtil.Write_Trace("error while creating the snapshots , check systembkptrce file for more info");
                                return true;
                            }
                        }
                    }

                }

                // There is no timeout and no cancel check here: the method sleeps in one-second
                // steps until state.xml exists.
                do
                {
                    System.Threading.Thread.Sleep(1000);
                } while (!File.Exists(statefile));

                // Reset for each run; only the catch below sets it back to true when the disk data
                // could not be merged.
                EntireMachineBackup.Instance.isDiskInfoUpdateFailed = false;

                try
                {
                    EntireMachineBackup.Instance.diskXmlelement = diskXmlelements;
                    EntireMachineBackup.Instance.stateXmlreport = diskxmlreport;
                    diskxmlreport.Load(statefile);
                    var crowd = diskxmlreport.GetElementsByTagName("BriveDorCopyState");

                    foreach (XmlElement diskElement in diskXmlelements)
                    {
                        // All disk elements go under the first BriveDorCopyState node. If the tag
                        // is missing, crowd[0] throws and the catch sets isDiskInfoUpdateFailed
                        // instead of failing the backup.
                        crowd[0].AppendChild(diskElement);
                    }
                    // The document is saved before the computer name is added, because
                    // AddAttributeToStateXml works on the file path, not on this in-memory
                    // document.
                    diskxmlreport.Save(statefile);
                    diskXmlelements.Clear();
                    //Adding computer name as attribute to StateXml
                    objUtil.AddAttributeToStateXml(Util.GetHostName(), "ComputerName", statefile);
                }
                catch (Exception statexmlexception)
                {
                    EntireMachineBackup.Instance.isDiskInfoUpdateFailed = true;

                    objUtil.Write_Trace("error while adding disk information to state.xml " + statexmlexception.ToString());
                }
                Thread.Sleep(100);

                // The terminate file is read once more after the merge; the admin status file gets
                // "3" if cancelled and "1" otherwise, in UTF-16.
                objUtil.ReadUTF8file(strLocalPath, termfile, ref strText, -1);
                if (strText.Trim() == "3")
                    isCanceled = true;
                Thread.Sleep(100);

                if (isCanceled)
                {
                    objUtil.WriteFile(strLocalPath + IBCOMMON + @"\", strAdmStatus, "3", Encoding.Unicode, false);
                }
                else
                {
                    objUtil.WriteFile(strLocalPath + IBCOMMON + @"\", strAdmStatus, "1", Encoding.Unicode, false);
                }

                // Reset each run; set only when arg2 equals "IDMachineBkset[Local]" ignoring case
                // and EMBLocalBackupBlock is on.
                EntireMachineBackup.Instance.EMBBlockCurrentLocalBackup = false;
                if (arg2.ToLowerInvariant().Equals("IDMachineBkset[Local]".ToLowerInvariant()) && EntireMachineBackup.Instance.EMBLocalBackupBlock)
                {
                    EntireMachineBackup.Instance.EMBBlockCurrentLocalBackup = true;
                    objUtil.Write_SystemBkpRestrTrace("AdvMonitor: EMB Local backup using USN is blocked");
                }

                // The EMB folder uses userName from Util.CurrentUser, while the metadata paths
                // below use username from the arguments or the INI; the two can differ.
                userName = Util.CurrentUser(objUtil.APPDATA_PATH);
                string rootPath = strLocalPath + IBCOMMON;
                if (!rootPath.EndsWith(@"\"))
                {
                    rootPath = rootPath + @"\";
                }
                embInrementalPath = rootPath + userName + @"\" + "EMB";
                // EMBdbZipPath is the file whose existence is checked before an incremental, and
                // ValidateDB unzips it into the folder of EMBdbPath.
                EntireMachineBackup.Instance.EMBdbPath = rootPath + @"\" + username + @"\IDACLUpload\" + objUtil.GetCompName(username) + @"\IDMachineBackup\" + Util.GetHostName() + @"\IDMetadata_db.dat";
                EntireMachineBackup.Instance.EMBdbZipPath = rootPath + @"\" + username + @"\IDACLUpload\" + objUtil.GetCompName(username) + @"\IDMachineBackup\" + Util.GetHostName() + @"\IDMetadata.dat";
                EntireMachineBackup.Instance.OperationType = EntireMachineBackupType.NonApplicable;
                List<string> lstcompleteDrives = new List<string>();
                // Besides the returned dictionary, GetVolumesFromGlobalPath fills
                // lstcompleteDrives; the dictionary's count is one of the conditions for an
                // incremental backup.
                Dictionary<string, string> globalVolumes = GetVolumesFromGlobalPath(ApplicationStartupPath, lstcompleteDrives);
                string zipdbFolder = rootPath + @"\" + username + @"\IDACLUpload\";
                if (!Directory.Exists(zipdbFolder))
                {
                    Directory.CreateDirectory(zipdbFolder);
                }
                EntireMachineBackupProcessManager embPM = new EntireMachineBackupProcessManager();
                embPM.Compress_Directory(zipdbFolder);


                EntireMachineBackup.Instance.Initialize(ApplicationStartupPath);

                // The EMB folder is deleted again here, after Initialize, and DBOperation.txt
                // under the enumeration folder is removed too.
                if (Directory.Exists(embInrementalPath + @"\"))
                {
                    GarviNix.Utility.Util.ForceDeleteDirectory(embInrementalPath + @"\");
                }
                string DBOperationPath = EntireMachineBackup.Instance.EnumerationFolderPath + "DBOperation.txt";
                if (File.Exists(DBOperationPath))
                {
                    Util.DeleteFileEx(DBOperationPath);
                }

                int backupCount1 = 0;
                // For a blocked local run none of these checks happen and backupCount keeps its
                // earlier value. Otherwise backupCount is forced to 0 (full) for a non-dedup user,
                // a missing zip, or 1 GiB or less free; the bitmap-error check runs only when
                // backupCount is still 1 and backupCount1 is above 0.
                if (!EntireMachineBackup.Instance.EMBBlockCurrentLocalBackup)
                {
                    if (UtilDedup.Instance.IsDedupServerUser(username))
                    {
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor: Dedup User:" + username);
                        backupCount1 = EntireMachineBackup.Instance.GetBackupCount(username, arg2.ToLowerInvariant().Equals("IDMachineBkset".ToLowerInvariant()));
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor: backupCount:" + backupCount1);
                        if (!File.Exists(EntireMachineBackup.Instance.EMBdbZipPath))
                        {
                            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: EMB zip does not exist, going for full backup");
                            backupCount = 0;
                        }
                        if (!IsEnoughSpaceAvailableForDB(rootPath))
                        {
                            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: enough space not available, going for full backup");
                            backupCount = 0;
                        }
                        if (backupCount == 1 && backupCount1 > 0)
                        {
                            previousBitMapError = ProcessDrivesForBitmapError(ApplicationStartupPath, volparams, termfile, strAdmStatus, objUtil, globalVolumes, username, sSessionlog);
                        }
                    }
                    else
                    {
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor: Non Dedup User going for full backup:" + username);
                        backupCount = 0;
                    }
                }
                if (backupCount == 1)
                {
                    objUtil.Write_SystemBkpRestrTrace("AdvMonitor:globalVolumes.Count:" + globalVolumes.Count);
                    // Incremental needs all three: at least one volume from globalpath,
                    // backupCount1 above 0 and a dedup user. Example: a dedup user with two
                    // volumes and count 3 gets Incremental, while count 0 gets Full.
                    EntireMachineBackup.Instance.OperationType = globalVolumes.Count > 0 && backupCount1 > 0 && UtilDedup.Instance.IsDedupServerUser(username) ? EntireMachineBackupType.Incremental : EntireMachineBackupType.Full;
                    objUtil.Write_SystemBkpRestrTrace("AdvMonitor: EntireMachineBackup.Instance.OperationType:" + EntireMachineBackup.Instance.OperationType);
                    // When CheckIfFullScanRequired returns true, even an Incremental type takes
                    // the else branch, which overwrites the type with Full.
                    if (EntireMachineBackup.Instance.OperationType == EntireMachineBackupType.Incremental && UsnJournal.UsnProgram.CheckIfFullScanRequired(globalVolumes, objUtil, username, isOnlineBackup) == false)
                    {
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor: System Backup considered for incremental backup of volumes:" + volparams);
                        objUtil.Write_Trace("AdvMonitor: System Backup considered for incremental backup of volumes:" + volparams);
                        // The set stays marked empty unless at least one drive in
                        // lstcompleteDrives is queued for a rescan below.
                        EntireMachineBackup.Instance.isEmptyBackupSet = true;
                        if (lstcompleteDrives.Count > 0)
                        {
                            // Each listed drive gets a fresh folder under EMB holding
                            // <drive>_file1.txt with the single line "RESCAN" in UTF-16, and is
                            // registered as enumeration-complete with zero files and no snapshot
                            // path.
                            foreach (string driveLetter in lstcompleteDrives)
                            {
                                string driveFolder = embInrementalPath + @"\" + driveLetter;
                                if (!driveFolder.EndsWith(@"\"))
                                {
                                    driveFolder = driveFolder + @"\";
                                }
                                if (Directory.Exists(driveFolder))
                                {
                                    Util.ForceDeleteDirectory(driveFolder);
                                }
                                Util.CreateDirStructure(driveFolder);
                                using (FileStream fs = File.Open(driveFolder + @"\" + driveLetter + "_file1.txt", FileMode.Create, FileAccess.Write, FileShare.Write))
                                {
                                    using (StreamWriter writer = new StreamWriter(fs, Encoding.Unicode))
                                    {
                                        writer.WriteLine("RESCAN");
                                    }
                                }
                                EntireMachineBackup.Instance.AddDrive(new EntireMachineBackupDriveInfo() { Drive = driveLetter, EnumerationCompleteStatus = EnumerationStatus.Completed, SnapshotPath = "", TotalFilesCount = 0 });

                            }
                            EntireMachineBackup.Instance.isEmptyBackupSet = false;
                        }
                        // The incremental backup runs on its own thread; this method does not wait
                        // for it and returns right away.
                        Thread thdSysBackup = new Thread(delegate ()
                        {
                            IncrementalEMBBackup(ApplicationStartupPath, volparams, termfile, strAdmStatus, objUtil, globalVolumes, username, isOnlineBackup, sSessionlog, previousBitMapError);
                        });
                        thdSysBackup.Start();
                    }
                    else
                    {
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor: System Backup considered for Full backup:" + volparams);
                        objUtil.Write_Trace("AdvMonitor: System Backup considered for Full backup:" + volparams);
                        // A full backup resets the stored count to 0 and deletes the zipped and
                        // unzipped metadata database.
                        EntireMachineBackup.Instance.OperationType = EntireMachineBackupType.Full;
                        EntireMachineBackup.Instance.SetBackupCountForCurrentBackup(username, isOnlineBackup, 0, true);
                        DeleteDBFile(EntireMachineBackup.Instance.EMBdbZipPath, EntireMachineBackup.Instance.EMBdbPath, zipdbFolder);
                    }
                }
                else
                {
                    objUtil.Write_SystemBkpRestrTrace("AdvMonitor: System Backup considered for Full backup" + volparams);
                    objUtil.Write_Trace("AdvMonitor: System Backup considered for Full backup" + volparams);
                    EntireMachineBackup.Instance.OperationType = EntireMachineBackupType.Full;
                    EntireMachineBackup.Instance.SetBackupCountForCurrentBackup(username, isOnlineBackup, 0, true);
                    DeleteDBFile(EntireMachineBackup.Instance.EMBdbZipPath, EntireMachineBackup.Instance.EMBdbPath, zipdbFolder);
                }

                // A run that was not cancelled is a success; any exception returns false.
                return !isCanceled;
            }
            catch (Exception arex)
            {
                objUtil.Write_Trace("Error in StartSystemBackup: " + arex.Message.ToString());

            }

            // Reached only after the outer catch has traced an exception.
            return false;
        }

        /// <summary>
        /// Returns true only when the free space on the root of the path is strictly above 1 × 1024
        /// × 1024 × 1024 = 1,073,741,824 bytes; a null or empty path, or any exception, returns
        /// false. TotalFreeSpace ignores per-user disk quotas.
        /// </summary>
        public bool IsEnoughSpaceAvailableForDB(string path)
        {
            bool returnvalue = false;
            long mintotalspace = 1 * 1024 * 1024 * 1024;
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    // For "C:\Data\Common\" GetPathRoot gives "C:\", lowercased to "c:\", which
                    // DriveInfo accepts.
                    DriveInfo di = new DriveInfo(Path.GetPathRoot(path).ToLower());
                    if (di.TotalFreeSpace > mintotalspace)
                    {
                        returnvalue = true;
                        objUtil.Write_SystemBkpRestrTrace("IsEnoughSpaceAvailableForDB:YES: Total Free space available in drive:" + di.Name + " with space:" + di.TotalFreeSpace);
                    }
                    else
                    {
                        objUtil.Write_SystemBkpRestrTrace("IsEnoughSpaceAvailableForDB:NO: Total Free space available in drive:" + di.Name + " with space:" + di.TotalFreeSpace);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace("Exception in IsEnoughSpaceAvailableForDB:" + ex.Message);
            }
            return returnvalue;
        }
        /// <summary>
        /// Returns true only when the zip extracts, the database file exists afterwards, and
        /// SystemBackupACL opens it and runs SetInitialFlagsForUpdate without throwing; a missing
        /// file after extraction returns false without an exception.
        /// </summary>
        public bool ValidateDB()
        {
            bool returnValue = false;
            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: Entered ValidateDB");
            // GetDirectoryName returns the folder without a trailing separator, so one is appended
            // before extracting into it.
            string strUnZipPath = Path.GetDirectoryName(EntireMachineBackup.Instance.EMBdbPath);

            if (!strUnZipPath.EndsWith(@"\"))
                strUnZipPath += @"\";
            try
            {
                new EntireMachineBackupProcessManager().DotNetUnZipFile(EntireMachineBackup.Instance.EMBdbZipPath, strUnZipPath);
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace("ValidateDB: DotNetUnZipFile failed:" + ex.Message);
                return returnValue;
            }
            if (File.Exists(EntireMachineBackup.Instance.EMBdbPath))
            {
                SystemBackupACL systemBackUpacl = null;
                try
                {
                    systemBackUpacl = SystemBackupACL.GetInstance(EntireMachineBackup.Instance.EMBdbPath, EntireMachineBackup.Instance.EnumerationFolderPath);
                    systemBackUpacl.SetInitialFlagsForUpdate();
                    // DisposeItems is called on both the success path and the failure path
                    // whenever the instance was created.
                    systemBackUpacl.DisposeItems();
                    objUtil.Write_SystemBkpRestrTrace("ValidateDB: Validation of DB passed");
                    returnValue = true;
                }
                catch (Exception ex)
                {
                    objUtil.Write_SystemBkpRestrTrace("ValidateDB: Validation of DB failed:" + ex.Message);
                    if (systemBackUpacl != null)
                        systemBackUpacl.DisposeItems();
                }
            }
            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: Exiting ValidateDB");
            return returnValue;
        }
    }
}
