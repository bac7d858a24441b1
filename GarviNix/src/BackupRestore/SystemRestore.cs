/*
 * Rebuilds disks from a system backup. SystemRestore_Dowork reads the backup's XML description
 * and, through restoreUtil, wipes and repartitions the target disks; it checks each diskpart
 * transcript with the Parse methods and copies the backed-up folders onto the new partitions.
 * Every command and its output is appended to SystemRestoreCmds.txt, progress and errors go to the
 * restore trace, and outcome flags go to systemrestore.ini. One call must run end to end, because
 * letters, boot settings and restoreUtil's counters carry over from one Disk element to the next.
 * Cancellation is polled through a file between steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Xml;
using System.Security.Principal;
using System.Windows.Forms;
using GarviNix;
using GarviNix.Utility;
using BriveDor.DiskImageBackup;
using BriveDor;
using System.Threading;
using System.Threading.Tasks;
using GarviNix.AppResource;
using System.Collections;
using System.Security.AccessControl;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Holds the state of one restore run; the public fields restoreOSdrive, bootMode and
    /// isExtIntDisk are set while SystemRestore_Dowork runs, so after it returns they describe the
    /// latest run, and erroroutput holds the message of the last failure exit.
    /// </summary>
    public class SystemRestore
    {
        /// <summary>
        /// Helper built in the constructor from the local path and startup folder; every trace
        /// line, session log entry and ini value in this class is written through it.
        /// </summary>
        Util objUtil;
        string strLocalPath;
        public bool OperationCancelled { get; set; }
        /// <summary>
        /// Resource values loaded once in the constructor; IBCOMMON names the folder under the
        /// local path that holds the command log and the ini files, while IBWINIDRIVEINI and
        /// ELMERAIDRIVE pick the profile entries read at the start of every restore.
        /// </summary>
        string APPLICATIONID = string.Empty;
        string IBCOMMON = string.Empty;
        string EXEPATH = "";
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        /// <summary>
        /// Cleared at the start of each run and set to a readable message on most failure exits;
        /// exits taken because checkforcancel reported a cancel return false and leave it empty.
        /// </summary>
        public string erroroutput { get; set; }
        /// <summary>
        /// File name produced by Util.CreateTimeStampFile at the start of each run; WriteLog
        /// appends to this file inside the profile's Session\Restore folder.
        /// </summary>
        public string sSessionlog = string.Empty;
        string ProfileName = string.Empty;
        public string UserName = string.Empty;
        /// <summary>
        /// Letter given to a system partition on a disk whose BootFromdisk attribute is true; stays
        /// empty when no such partition is restored.
        /// </summary>
        public string restoreOSdrive = "";
        /// <summary>
        /// Set to "mbr" or "gpt" by the system-partition blocks, so it reflects the last system
        /// partition handled.
        /// </summary>
        public string bootMode = string.Empty;
        /// <summary>
        /// Set to "fixed" or "external" from disksType when the boot drive of a BootFromdisk disk
        /// is restored; the same value is saved as RestoreDiskType in systemrestore.ini.
        /// </summary>
        public string isExtIntDisk = string.Empty;
        /// <summary>
        /// Resolves paths and resource names once. The helpers created here are reused by every
        /// run, so SystemRestore_Dowork resets restoreUtil's task array, counters and flags itself
        /// instead of relying on a fresh instance.
        /// </summary>
        public SystemRestore()
        {
            // Stored in the field; SystemRestore_Dowork reads GetLocalPath again into a local of
            // the same name for its own paths.
            strLocalPath = Util.GetLocalPath();
            EXEPATH = Application.StartupPath;
            APPLICATIONID = ResourceDictionary.Resources.GetResource("Id");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            objUtil = new Util(strLocalPath, EXEPATH);
            restoreUtil = new BriveDor.DiskImageBackup.RestoreUtil("username", "profileName");
        }

        /// <summary>
        /// Removes progress and trace files left by an earlier run, so the output appended during
        /// this run starts in empty files. Each file is checked before deletion; an exception on
        /// one file is logged and skips the deletions after it.
        /// </summary>
        private void DeleteDiskImageFiles()
        {
            try
            {
                // These paths use the literal folder name "IBCOMMON", while SystemRestore_Dowork
                // builds cmdPath from the IBCOMMON resource value; both refer to the same
                // SystemRestoreCmds.txt only when that resource holds this name. GetLocalPath's
                // result must end in a separator because names are appended directly.
                string LocalPath = Util.GetLocalPath();

                if (File.Exists(Application.StartupPath + "\\Progress_size.txt"))
                {
                    Util.DeleteFileEx(Application.StartupPath + "\\Progress_size.txt");
                }
                if (File.Exists(Application.StartupPath + "\\system_progress_ui.txt"))
                {
                    Util.DeleteFileEx(Application.StartupPath + "\\system_progress_ui.txt");
                }
                if (File.Exists(LocalPath + "IBCOMMON\\" + "SystemRestoreCmds.txt"))
                {
                    Util.DeleteFileEx(LocalPath + "IBCOMMON\\" + "SystemRestoreCmds.txt");
                }
                if (File.Exists(LocalPath + "IBCOMMON\\" + "AclTrace.txt"))
                {
                    Util.DeleteFileEx(LocalPath + "IBCOMMON\\" + "AclTrace.txt");
                }
                if (File.Exists(LocalPath + "IBCOMMON\\" + "Log.txt"))
                {
                    Util.DeleteFileEx(LocalPath + "IBCOMMON\\" + "Log.txt");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
        }

        /// <summary>
        /// Best-fit disk choice: among entries whose size is at least the requested size, the
        /// smallest is taken, its name returned and its entry removed. Example: entries of 500, 250
        /// and 100 for a requested 200 choose the 250 entry, leaving 500 and 100 for later calls.
        /// </summary>
        private string SelectDiskIndex(ref Hashtable disklist, string size)
        {
            string diskname = string.Empty;
            try
            {
                // size comes from the Disk element's Size attribute and must use the same unit as
                // the table values; a non-numeric string throws here and the catch makes the
                // method return an empty name.
                long partitionsize = Convert.ToInt64(size);
                string mindisk = string.Empty;
                long minsize = 0;
                foreach (DictionaryEntry diskdetail in disklist)
                {
                    // Table values are converted through ToString, so they may be stored as
                    // numbers or as numeric strings; anything else throws and ends the search.
                    long diskSize = Convert.ToInt64(diskdetail.Value.ToString());
                    if (diskSize >= partitionsize)
                    {
                        // A minsize of zero stands for "nothing chosen yet", so the first
                        // large-enough entry is taken outright and later ones replace it only when
                        // strictly smaller; among equal sizes the first met in hashtable order
                        // wins.
                        if (minsize == 0)
                        {
                            minsize = diskSize;
                            mindisk = diskdetail.Key.ToString();
                        }
                        else
                        {
                            if (diskSize < minsize)
                            {
                                minsize = diskSize;
                                mindisk = diskdetail.Key.ToString();
                            }
                        }
                    }
                }
                // Keys are split on spaces and the second word is returned. Example: a key "Disk
                // 2" gives "2", the name later passed to CleanDisk and used as the key into
                // disksType.
                if (mindisk != string.Empty)
                {
                    string[] disklist1 = mindisk.Split(' ');
                    if (disklist1[1] != string.Empty)
                    {
                        diskname = disklist1[1];
                    }
                }
                // The entry leaves the caller's table, which SystemRestore_Dowork passes by ref as
                // its own clone, so a later Disk element cannot be given the same target. When
                // nothing fits, mindisk is empty and an empty name is returned.
                disklist.Remove(mindisk);
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
            return diskname;
        }

        /// <summary>
        /// Appends one block to the command log. Each AppendAllText call opens and closes the file,
        /// so the pieces land in call order. Failures are logged and swallowed so that a log
        /// problem never stops a restore step.
        /// </summary>
        private void WriteCommandsOutput(string filePath, string output, bool isDateRequired = false)
        {
            try
            {
                // The optional stamp is local time in day/abbreviated-month/year
                // hours:minutes:seconds form, in brackets, followed by a colon and a line of its
                // own.
                if (isDateRequired)
                {
                    File.AppendAllText(filePath, DateTime.Now.ToString("[dd/MMM/yyyy HH:mm:ss]:"));
                    File.AppendAllText(filePath, System.Environment.NewLine);
                }

                File.AppendAllText(filePath, output);
                File.AppendAllText(filePath, System.Environment.NewLine);
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
        }

        /// <summary>
        /// Shared disk and copy helper. Its tasks array, counters, originalpath and
        /// isSpaceNotAvailable are set before each Enumerate call and read after it, so that order
        /// must be kept wherever a folder is copied.
        /// </summary>
        RestoreUtil restoreUtil;
        /// <summary>
        /// Set true when copying stops, both at the end and on most failure exits.
        /// </summary>
        bool isCopyCompleted;

        /// <summary>
        /// Checks the transcript of the system-partition script one step at a time and returns true
        /// only when every step shows its expected phrase; any missing phrase is traced with the
        /// text of that step.
        /// </summary>
        private bool ParseSystemPartitionCreationCommandOutput(string output, RestoreUtil.DiskType diskType)
        {
            bool bRetValue = false;
            try
            {
                if (string.IsNullOrEmpty(output))
                {
                    objUtil.Write_SystemBkpRestrTrace("[HDD Restore]: ParseSystemPartitionCreationCommandOutput(): output was empty", Util.Operation.RESTORE);
                    return bRetValue;
                }

                string[] outputLines = output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Splitting at every "DISKPART> " prompt makes segment 0 the text before the first
                // prompt and segment n the reply to the nth command, so the indexes below follow
                // the order of commands in the script.
                string[] outputParts = output.Split(new string[] { "DISKPART> " }, StringSplitOptions.RemoveEmptyEntries);
                // If the transcript has fewer segments than a branch reads, the index access
                // throws and the catch returns false after logging the exception.
                if (outputParts.Length > 0)
                {
                    // MBR expects six replies in order: disk selected, disk converted, partition
                    // created, formatted, marked active and letter assigned. Matching is a
                    // lower-cased substring test, so only the wording matters, not its case or
                    // position in the reply.
                    if (diskType == RestoreUtil.DiskType.MBR)
                    {
                        if (!outputParts[1].ToLowerInvariant().Contains("is now the selected disk."))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Selection of the disk failed. Output : " + outputParts[1], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[2].ToLowerInvariant().Contains("successfully converted"))

                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Conversion of the disk failed. Output : " + outputParts[2], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[3].ToLowerInvariant().Contains("succeeded in creating"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : System Partition Creation failed. Output : " + outputParts[3], Util.Operation.RESTORE);
                            return bRetValue;

                        }
                        if (!outputParts[4].ToLowerInvariant().Contains("successfully formatted"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Formatting of the disk failed. Output : " + outputParts[4], Util.Operation.RESTORE);
                            return bRetValue;

                        }
                        if (!outputParts[5].ToLowerInvariant().Contains("current partition as active"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Making partition as active failed. Output : " + outputParts[5], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[6].ToLowerInvariant().Contains("successfully assigned the drive letter"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Assigning of the drive letter failed. Output : " + outputParts[6], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                    }
                    else if (diskType == RestoreUtil.DiskType.GPT)
                    {
                        if (!outputParts[1].ToLowerInvariant().Contains("is now the selected disk."))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Selection of the disk failed. Output : " + outputParts[1], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[2].ToLowerInvariant().Contains("successfully converted"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Conversion of the disk failed. Output : " + outputParts[2], Util.Operation.RESTORE);
                            return bRetValue;

                        }
                        if (!outputParts[3].ToLowerInvariant().Contains("succeeded in creating"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : System Partition Creation failed. Output : " + outputParts[3], Util.Operation.RESTORE);
                            return bRetValue;

                        }
                        if (!outputParts[4].ToLowerInvariant().Contains("successfully formatted"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Formatting of the disk failed. Output : " + outputParts[4], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[5].ToLowerInvariant().Contains("successfully assigned the drive letter"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Assigning of the drive letter failed. Output : " + outputParts[5], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                    }
                }
                else
                {
                    objUtil.Write_SystemBkpRestrTrace("ParseSystemPartitionCreationCommandOutput() : Parsing error. Output passed was: " + output, Util.Operation.RESTORE);
                    return bRetValue;
                }
                // Reached when all expected phrases were found, and also when diskType is neither
                // MBR nor GPT, in which case no segment is checked at all.
                bRetValue = true;
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
            return bRetValue;
        }

        /// <summary>
        /// Success only when the lower-cased transcript contains "succeeded in cleaning" anywhere;
        /// empty output and any other text return false and are traced.
        /// </summary>
        private bool ParseCleanCommandOutput(string output)
        {
            bool bRetValue = false;
            try
            {
                if (string.IsNullOrEmpty(output))
                {
                    objUtil.Write_SystemBkpRestrTrace("[HDD Restore]: ParseCleanCommandOutput(): output was empty", Util.Operation.RESTORE);
                    return bRetValue;
                }
                else
                {
                    if (output.ToLowerInvariant().Contains("succeeded in cleaning"))
                    {
                        bRetValue = true;
                    }
                    else
                    {
                        objUtil.Write_SystemBkpRestrTrace("ParseCleanCommandOutput() : Cleaning of the disk failed. Output passed was: " + output, Util.Operation.RESTORE);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
            return bRetValue;
        }

        /// <summary>
        /// Checks the extended-partition transcript: for MBR, reply 1 must show the disk selected
        /// and reply 2 the partition created. For any other diskType a non-empty transcript that
        /// contains at least one prompt segment counts as success. The empty-output trace text
        /// carries the system-partition method's name.
        /// </summary>
        private bool ParseExtendedPartitionCreationCommandOutput(string output, RestoreUtil.DiskType diskType)
        {
            bool bRetValue = false;
            try
            {
                if (string.IsNullOrEmpty(output))
                {
                    objUtil.Write_SystemBkpRestrTrace("[HDD Restore]: ParseSystemPartitionCreationCommandOutput(): output was empty", Util.Operation.RESTORE);
                    return bRetValue;
                }

                string[] outputLines = output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string[] outputParts = output.Split(new string[] { "DISKPART> " }, StringSplitOptions.RemoveEmptyEntries);
                if (outputParts.Length > 0)
                {
                    if (diskType == RestoreUtil.DiskType.MBR)
                    {
                        if (!outputParts[1].ToLowerInvariant().Contains("is now the selected disk."))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseExtendedPartitionCreationCommandOutput() : Selection of the disk failed. Output : " + outputParts[1], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                        if (!outputParts[2].ToLowerInvariant().Contains("succeeded in creating"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("ParseExtendedPartitionCreationCommandOutput() : Extended Partition Creation failed. Output : " + outputParts[2], Util.Operation.RESTORE);
                            return bRetValue;
                        }
                    }
                }
                else
                {
                    objUtil.Write_SystemBkpRestrTrace("ParseExtendedPartitionCreationCommandOutput() : Parsing error. Output passed was: " + output, Util.Operation.RESTORE);
                    return bRetValue;
                }
                bRetValue = true;
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
            return bRetValue;
        }

        /// <summary>
        /// Checks the data-partition transcript: replies 1 to 4 must show disk selected, partition
        /// created, formatted and letter assigned. MBR and GPT transcripts are held to the same
        /// four replies.
        /// </summary>
        private bool ParseDrivePartitionCreationCommandOutput(string output, RestoreUtil.DiskType diskType)
        {
            bool bRetValue = false;
            try
            {
                if (string.IsNullOrEmpty(output))
                {
                    objUtil.Write_SystemBkpRestrTrace("[HDD Restore]: ParseDrivePartitionCreationCommandOutput(): output was empty", Util.Operation.RESTORE);
                    return bRetValue;
                }

                string[] outputLines = output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string[] outputParts = output.Split(new string[] { "DISKPART> " }, StringSplitOptions.RemoveEmptyEntries);
                if (outputParts.Length > 0)
                {
                    if (!outputParts[1].ToLowerInvariant().Contains("is now the selected disk."))
                    {
                        objUtil.Write_SystemBkpRestrTrace("ParseDrivePartitionCreationCommandOutput() : Selection of the disk failed. Output : " + outputParts[1], Util.Operation.RESTORE);
                        return bRetValue;
                    }
                    if (!outputParts[2].ToLowerInvariant().Contains("succeeded in creating"))
                    {
                        objUtil.Write_SystemBkpRestrTrace("ParseDrivePartitionCreationCommandOutput() : Drive Partition Creation failed. Output : " + outputParts[2], Util.Operation.RESTORE);
                        return bRetValue;


                    }
                    if (!outputParts[3].ToLowerInvariant().Contains("successfully formatted"))
                    {
                        objUtil.Write_SystemBkpRestrTrace("ParseDrivePartitionCreationCommandOutput() : Formatting of the disk failed. Output : " + outputParts[3], Util.Operation.RESTORE);
                        return bRetValue;


                    }
                    if (!outputParts[4].ToLowerInvariant().Contains("successfully assigned the drive letter"))
                    {
                        objUtil.Write_SystemBkpRestrTrace("ParseDrivePartitionCreationCommandOutput() : Assigning of the drive letter failed. Output : " + outputParts[4], Util.Operation.RESTORE);
                        return bRetValue;

                    }
                }
                else
                {
                    objUtil.Write_SystemBkpRestrTrace("ParseDrivePartitionCreationCommandOutput() : Parsing error. Output passed was: " + output, Util.Operation.RESTORE);
                    return bRetValue;
                }
                bRetValue = true;
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace(objUtil.FormatExceptionData(ex), Util.Operation.RESTORE);
            }
            return bRetValue;
        }

        /// <summary>
        /// Adds an allow rule granting FullControl to the single SID in the list and writes the ACL
        /// back to the directory. Failures in creating or adding the rule are logged separately and
        /// still let SetAccessControl run; a failure in reading or writing the ACL is logged by the
        /// outer catch.
        /// </summary>
        public void SetAcl_directory_root(string directory)
        {
            try
            {
                objUtil.Write_SystemBkpRestrTrace("Entered SetAcl_directory_root ::  " + directory, Util.Operation.RESTORE);
                DirectoryInfo dInfo1 = new System.IO.DirectoryInfo(directory);
                DirectorySecurity dSecurity1 = dInfo1.GetAccessControl();
                List<string> li = new List<string>();
                li.Add("S-1-1-0");
                foreach (string l in li)
                {
                    FileSystemAccessRule fileAccess = null;
                    try
                    {
                        // InheritOnly together with container and object inheritance means the
                        // rule does not apply to the directory itself, only to the subfolders and
                        // files that inherit from it.
                        fileAccess = new FileSystemAccessRule(new SecurityIdentifier(l), System.Security.AccessControl.FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_SystemBkpRestrTrace("error SetAcl_directory_root accessRule ::  " + ex.ToString(), Util.Operation.RESTORE);
                    }

                    try
                    {
                        if (fileAccess != null)
                            dSecurity1.AddAccessRule(fileAccess);
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_SystemBkpRestrTrace("error SetAcl_directory_root AddAccessRule ::  " + ex.ToString(), Util.Operation.RESTORE);
                    }
                }
                // Until this call the rule exists only in the in-memory DirectorySecurity; nothing
                // on disk changes before it.
                dInfo1.SetAccessControl(dSecurity1);
                objUtil.Write_SystemBkpRestrTrace("Completed SetAccessControl ::  " + directory, Util.Operation.RESTORE);

            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace("error SetAcl_directory_root SetAccessControl ::  " + ex.ToString(), Util.Operation.RESTORE);

            }
        }


        /// <summary>
        /// Gives each top-level subdirectory of directory inherit-only FullControl rules for two
        /// SIDs; deeper folders are affected only through inheritance. The whole loop sits in one
        /// try, so an error on one subdirectory is logged and every subdirectory after it is
        /// skipped.
        /// </summary>
        public void SetAcl_directory_fallback(string directory)
        {
            try
            {
                objUtil.Write_SystemBkpRestrTrace("Entered SetAcl_directory_fallback ::  " + directory, Util.Operation.RESTORE);
                string[] dirs = Directory.GetDirectories(directory, "*", SearchOption.TopDirectoryOnly);
                objUtil.Write_SystemBkpRestrTrace("Entered SetAcl_directory_fallback TopDirectoryOnly dir count::  " + dirs.Length, Util.Operation.RESTORE);


                // With no subdirectories nothing is read or written.
                if (dirs.Length >= 1)
                {

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(dirs[i].ToString());
                        DirectorySecurity dSecurity = dInfo.GetAccessControl();
                        List<string> l = new List<string>();
                        l.Add("S-1-15-2-1");
                        l.Add("S-1-15-2-2");
                        foreach (string item in l)
                        {
                            FileSystemAccessRule fileAccess = null;
                            try
                            {
                                // An invalid SID string throws here; the rule stays null and the
                                // add below is skipped for that SID while the other is still
                                // tried.
                                fileAccess = new FileSystemAccessRule(new SecurityIdentifier(item), System.Security.AccessControl.FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
                            }
                            catch (Exception ex)
                            {
                                objUtil.Write_SystemBkpRestrTrace("Error SetAcl_directory_fallback accessRule " + ex.ToString(), Util.Operation.RESTORE);
                            }

                            try
                            {
                                if (fileAccess != null)
                                    dSecurity.AddAccessRule(fileAccess);
                            }
                            catch (Exception ex)
                            {
                                objUtil.Write_SystemBkpRestrTrace("Error SetAcl_directory_fallback accessRule " + ex.ToString(), Util.Operation.RESTORE);
                            }

                        }
                        // Written once per subdirectory after both rules were added, so one
                        // SetAccessControl call carries both.
                        dInfo.SetAccessControl(dSecurity);
                        objUtil.Write_SystemBkpRestrTrace("completed  SetAcl_directory_fallback SetAccessControl ", Util.Operation.RESTORE);

                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace("Error  SetAcl_directory_fallback SetAccessControl " + ex.ToString(), Util.Operation.RESTORE);

            }
        }


        /// <summary>
        /// Applies the root rule first and then the child rules; both helpers catch their own
        /// errors, so the second still runs when the first fails.
        /// </summary>
        public void FallbackACL(string directory)
        {
            try
            {
                objUtil.Write_SystemBkpRestrTrace("entered FallbackACL", Util.Operation.RESTORE);
                SetAcl_directory_root(directory);
                SetAcl_directory_fallback(directory);
                objUtil.Write_SystemBkpRestrTrace("FallbackACL completed", Util.Operation.RESTORE);
            }
            catch (Exception ex)
            {
                objUtil.Write_SystemBkpRestrTrace("error in  FallbackACL::" + ex.ToString(), Util.Operation.RESTORE);
            }
        }

        /// <summary>
        /// Returns true when less than 5 GiB would be free on the partition (5368709120 bytes is 5
        /// × 1073741824). Example: total 107374182400 (100 GiB) and used 104152956928 (97 GiB)
        /// leave 3 GiB, so true. Non-numeric strings throw and the empty catch returns false.
        /// </summary>
        public bool checkcompressionrequired(string usedspace, string totalspace)
        {
            bool iscompression = false;
            try
            {
                long totalsize = Convert.ToInt64(totalspace);
                long usedsize = Convert.ToInt64(usedspace);
                if ((totalsize - usedsize) < 5368709120)
                {
                    iscompression = true;
                }
            }
            catch (Exception ex)
            {

            }
            return iscompression;
        }




        /// <summary>
        /// Reports a cancel only when SystemRestoreCancel.txt in the IBCOMMON folder holds exactly
        /// "3", with no spaces or line break. A missing file, other content or a read error counts
        /// as no cancel. SystemRestore_Dowork polls this between steps and returns false when it is
        /// set.
        /// </summary>
        public bool checkforcancel()
        {
            bool isCancel = false;
            try
            {
                String strfilename = Util.GetLocalPath() + "IBCOMMON\\" + "SystemRestoreCancel.txt";
                if (File.Exists(strfilename))
                {
                    StreamReader reader = new StreamReader(strfilename);
                    if (reader != null)
                    {
                        string status = reader.ReadToEnd();
                        reader.Close();
                        if (status == "3")
                        {
                            isCancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return isCancel;

        }

        /// <summary>
        /// Appends sLogMessage to the session log of the current profile. The path is built from
        /// ProfileName and sSessionlog, so both must be set first, as SystemRestore_Dowork does
        /// before its first call. Example: profile "p" and session file "s" give
        /// "\p\Session\Restore\s".
        /// </summary>
        public void WriteLog(string sLogMessage, int SuccErr)
        {
            try
            {
                objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", ProfileName, "Session", "Restore", sSessionlog), sLogMessage, 0);
            }
            catch (Exception ex)
            {
                // A log failure goes to the general trace instead, so logging never interrupts the
                // restore.
                objUtil.Write_Trace("Error in DiskImageBackup.WeiteLog: " + ex.ToString());
            }
        }
        /// <summary>
        /// Local time at which the latest restore began, taken right after the session header is
        /// written.
        /// </summary>
        public DateTime startTime;
        /// <summary>
        /// Restores every Disk element of the description at filepath from the folder tree at
        /// folderpath. disks maps disk keys to sizes for best-fit selection, disksType maps a
        /// chosen disk name to a type string, and issingledisk puts every backed-up disk onto the
        /// first disk chosen. Returns true only when every step passes.
        /// </summary>
        public bool SystemRestore_Dowork(Hashtable disks, string filepath, string folderpath, Hashtable disksType, bool issingledisk = false)
        {
            bool bRetValue = true;
            try
            {
                // Per-run reset: restoreUtil's tasks array and counters, the output fields, and
                // the files left by the last run are cleared before any disk is touched.
                restoreOSdrive = "";
                if (restoreUtil.tasks != null)
                {
                    restoreUtil.tasks = null;
                }
                // Enumerate is expected to fill this six-slot array and count its entries in
                // taskCount; each Task.WaitAll below waits on the whole array.
                restoreUtil.tasks = new Task<int>[6];
                restoreUtil.taskCount = 0;
                bool isaclapplyrequired = false;
                DeleteDiskImageFiles();
                OperationCancelled = false;
                objUtil.Write_SystemBkpRestrTrace("Entered SystemRestore", Util.Operation.RESTORE);
                isCopyCompleted = false;
                erroroutput = string.Empty;
                Hashtable partitionlist = new Hashtable();
                Hashtable partitionlistwithsize = new Hashtable();
                // A clone lets SelectDiskIndex remove chosen disks without emptying the caller's
                // table; the copy is shallow, which is enough because only keys are removed.
                Hashtable diskliststore = (Hashtable)disks.Clone();
                bool bootenabled = false;
                ProcessExecutionResult output = new ProcessExecutionResult();
                StringBuilder sbCommandBuilder = new StringBuilder();
                string strLocalPath = Util.GetLocalPath();
                // All commands and transcripts of this run are appended to this file, which
                // DeleteDiskImageFiles tried to remove first.
                string cmdPath = strLocalPath + IBCOMMON + "\\" + "SystemRestoreCmds.txt";
                restoreUtil.filesize = 0;
                restoreUtil.isSpaceNotAvailable = false;
                restoreUtil.filepathforprogress = string.Empty;
                List<string> restoredDriveList = new List<string>();
                // ProfileName must be read before the session header below, because the session
                // log path includes it.
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref ProfileName);
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref UserName);
                // CreateTimeStampFile fills sSessionlog by ref; the header and every later
                // WriteLog call go to that file.
                Util.CreateTimeStampFile(ref sSessionlog);
                objUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", ProfileName, "Session", "Restore", sSessionlog), "[HEADER:]", 0);
                startTime = DateTime.Now.ToLocalTime();
                WriteLog("Started system restore operation.", 1);
                string drivename = string.Empty;
                string oldsystemdrive = "";
                string changeddrive = "";
                string bootmode = "";
                // Passed to the boot command at the end; it starts as RAW and changes only to MBR
                // in the MBR branch of the first system-partition block, or to GPT for a non-MBR
                // boot drive.
                RestoreUtil.DiskType diskTypeCode = RestoreUtil.DiskType.RAW;
                XmlDocument myxml = new XmlDocument();
                // A missing or malformed description file throws here and ends the run through the
                // outer catch, before any disk is cleaned.
                myxml.Load(filepath);
                XmlNodeList mylist = myxml.GetElementsByTagName("Disk");
                XmlNodeList systemslist = myxml.GetElementsByTagName("SystemBackUp");
                long totalrestoresize = 0;
                // TotalSize is read from every SystemBackUp element, so the last one wins; the
                // value is only traced, and a parse error is logged without stopping the restore.
                try
                {
                    foreach (XmlElement state in systemslist)
                    {
                        totalrestoresize = Convert.ToInt64(state.GetAttribute("TotalSize"));
                        objUtil.Write_SystemBkpRestrTrace("TotalSize of backupset" + totalrestoresize.ToString(), Util.Operation.RESTORE);

                    }
                }
                catch (Exception ex)
                {
                    objUtil.Write_SystemBkpRestrTrace("Error in while getting the total size from state.xml " + ex.ToString(), Util.Operation.RESTORE);
                }

                // isWindowpartition and oldsystemdrivename implement issingledisk: once the first
                // disk has been cleaned both are set, and every later Disk element reuses that
                // disk without cleaning it again.
                bool isWindowpartition = false;
                string diskname = string.Empty;
                string oldsystemdrivename = string.Empty;

                foreach (XmlElement mytest in mylist)
                {
                    string testsize = mytest.GetAttribute("Index");
                    string status = mytest.GetAttribute("DiskType");
                    string val1 = mytest.GetAttribute("PartitionType");
                    string size = mytest.GetAttribute("Size");
                    // Without a disk fixed by issingledisk, each Disk element gets the smallest
                    // remaining disk that is at least as large as its Size attribute; when none
                    // fits, diskname is empty and the clean step below receives an empty name.
                    if (oldsystemdrivename == string.Empty)
                    {
                        diskname = SelectDiskIndex(ref diskliststore, size);
                    }
                    else
                    {
                        diskname = oldsystemdrivename;
                    }
                    sbCommandBuilder.Clear();
                    if (!isWindowpartition)
                    {
                        // The clean command and its output are logged before the transcript is
                        // judged, so the transcript is kept even when cleaning fails.
                        string cleanoutput = restoreUtil.CleanDisk(diskname, ref sbCommandBuilder);
                        WriteCommandsOutput(cmdPath, "*------------------------------Disk Clean Command---------------------*", true);
                        WriteCommandsOutput(cmdPath, "Command:", false);
                        WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                        WriteCommandsOutput(cmdPath, "Output:", false);
                        WriteCommandsOutput(cmdPath, cleanoutput, false);
                        if (!ParseCleanCommandOutput(cleanoutput))
                        {
                            bRetValue = false;
                            erroroutput = "Unable to format the disk,please try with another disk";
                            objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                            isCopyCompleted = true;
                            return bRetValue;
                        }
                        if (issingledisk)
                        {
                            isWindowpartition = true;
                            oldsystemdrivename = diskname;
                        }
                    }
                    // Checked after cleaning, so a cancel stops the run before any partition is
                    // created on the wiped disk.
                    if (checkforcancel())
                        return false;
                    XmlNodeList partlist = mytest.GetElementsByTagName("Partition");
                    // BootFromdisk marks the backed-up disk that the system started from; only its
                    // system and boot partitions feed the letters used by the boot command.
                    string BootFromdisk = mytest.GetAttribute("BootFromdisk");
                    foreach (XmlElement partition in partlist)
                    {
                        // Every Partition element first takes a free letter from
                        // GetAvailableDriveLetter2; the partition commands are then issued in
                        // document order.
                        drivename = restoreUtil.GetAvailableDriveLetter2();
                        string testsize1 = partition.GetAttribute("PartitionName");
                        string passoldvalue = partition.GetAttribute("IsSystem");
                        string passoldvalue1 = partition.GetAttribute("IsBoot");

                        // IsSystem and IsBoot both true: a system partition is created with a
                        // fixed size of "500", passed as the size in MB, and is filled from the
                        // backup's BCD folder instead of a drive-letter folder.
                        if (passoldvalue.ToLower().Equals("true") && passoldvalue1.ToLower().Equals("true"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("Entered Single parition IsSystesm and IsBoot true", Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("Entered Single parition" + testsize1 + "issystesm true", Util.Operation.RESTORE);

                            string systempartitionsize = partition.GetAttribute("Size");
                            string systemfolder = folderpath + "\\BCD";
                            string systemtype = partition.GetAttribute("PartitionType");
                            sbCommandBuilder.Clear();
                            RestoreUtil.DiskType systemDiskType = RestoreUtil.DiskType.RAW;
                            // Any PartitionType other than "mbr" in any case, including an empty
                            // one, is handled as GPT. The choice is saved as SystemPartitionType
                            // in systemrestore.ini.
                            if (systemtype.ToLower() == "mbr")
                            {
                                systemDiskType = RestoreUtil.DiskType.MBR;
                                bootMode = "mbr";
                                diskTypeCode = RestoreUtil.DiskType.MBR;

                                objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "SystemPartitionType", "MBR");
                                objUtil.Write_SystemBkpRestrTrace("Entered Single Parition typeRestoreUtil.DiskType.MBR", Util.Operation.RESTORE);
                            }
                            else
                            {
                                bootMode = "gpt";
                                systemDiskType = RestoreUtil.DiskType.GPT;
                                objUtil.Write_SystemBkpRestrTrace("Entered Single Parition typeRestoreUtil.DiskType.GPT", Util.Operation.RESTORE);
                                objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "SystemPartitionType", "GPT");

                            }
                            // Only a BootFromdisk disk sets restoreOSdrive and oldsystemdrive;
                            // without oldsystemdrive the boot command at the end is skipped.
                            if (BootFromdisk.ToLower() == "true")
                            {
                                restoreOSdrive = drivename;
                                oldsystemdrive = drivename;
                                objUtil.Write_SystemBkpRestrTrace("Entered Single Parition typeBootFromDisk", Util.Operation.RESTORE);
                            }
                            string sysybReservPartSizeInMB = "500";
                            List<string> prepareCommands = restoreUtil.PrepareSystemPartitionCommand(diskname, drivename, systemDiskType, sysybReservPartSizeInMB);
                            string outputsystempartition = restoreUtil.CreateSystemPartition(prepareCommands, ref sbCommandBuilder);
                            // The transcript is judged before it is logged, but both happen before
                            // the failure return, so a failed transcript still reaches the command
                            // log.
                            bool issystempartitioncompleted = ParseSystemPartitionCreationCommandOutput(outputsystempartition, systemDiskType);
                            WriteCommandsOutput(cmdPath, "*------------------------------MBR/GPT partition Creation---------------------*", true);
                            WriteCommandsOutput(cmdPath, "Command:", false);
                            WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                            WriteCommandsOutput(cmdPath, "Output:", false);
                            WriteCommandsOutput(cmdPath, outputsystempartition, false);
                            if (!issystempartitioncompleted)
                            {
                                bRetValue = false;
                                erroroutput = "Unable to create system parition using diskpart";
                                objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                isCopyCompleted = true;
                                return bRetValue;
                            }
                            // Copy counters and taskCount are zeroed so the totals traced after
                            // WaitAll belong to this folder alone.
                            restoreUtil.failedFileCount = 0;
                            restoreUtil.CopiedFileCount = 0;
                            restoreUtil.CopieddirCount = 0;
                            restoreUtil.failedDirectoryCount = 0;
                            restoreUtil.taskCount = 0;
                            if (systemfolder.EndsWith("\\"))
                            {
                                systemfolder = systemfolder.TrimEnd('\\');
                            }
                            // originalpath is the source folder without its first three
                            // characters, the drive root. Example: "E:\Backup\BCD" gives
                            // "Backup\BCD". folderpath is therefore expected to begin with a drive
                            // root such as "E:\".
                            restoreUtil.originalpath = systemfolder.Substring(3);
                            if (Directory.Exists(systemfolder))
                            {
                                objUtil.Write_SystemBkpRestrTrace("Entered Enumeration path" + systemfolder, Util.Operation.RESTORE);
                                // Enumerate gets the whole BCD tree as source and the new
                                // partition's root, letter plus colon, as target.
                                restoreUtil.Enumerate(systemfolder, "*", System.IO.SearchOption.AllDirectories, drivename + ":", RestoreUtil.EntryType.All);
                                // Read right after Enumerate and before WaitAll, so a lack of
                                // space stops the run without waiting for the queued tasks; this
                                // exit leaves isCopyCompleted unchanged.
                                if (restoreUtil.isSpaceNotAvailable)
                                {
                                    bRetValue = false;
                                    erroroutput = "There is not enough space on the disk.";
                                    objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                    return bRetValue;
                                }
                                objUtil.Write_SystemBkpRestrTrace("Enumeration completed for " + systemfolder, Util.Operation.RESTORE);
                                // WaitAll only runs when at least one task was counted, and the
                                // counts are traced after it, once the queued work has ended.
                                if (restoreUtil.taskCount > 0)
                                {
                                    var tasklist = restoreUtil.tasks;
                                    Task.WaitAll(tasklist);
                                }
                            }
                            else
                            {
                                // A missing BCD folder ends the run, since the system partition
                                // would stay empty.
                                bRetValue = false;
                                erroroutput = "Unable to to find BCD Boot File Folder " + systemfolder + ", Please check Systesm Backup folder";
                                objUtil.Write_SystemBkpRestrTrace("Unable to to find BCD Boot File Folder, Please check Systesm Backup folder", Util.Operation.RESTORE);
                                isCopyCompleted = true;
                                return bRetValue;
                            }
                            restoreUtil.filepathforprogress = string.Empty;
                            objUtil.Write_SystemBkpRestrTrace(" * ------------------------------copy results for the directory => " + systemfolder + "-------------------- - * ", Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("Copied Files Count ------> " + restoreUtil.CopiedFileCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("Copied directory Count ------> " + restoreUtil.CopieddirCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("failed Files Countt ------> " + restoreUtil.failedFileCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("failed directory Countt ------> " + restoreUtil.failedDirectoryCount, Util.Operation.RESTORE);

                        }

                        // IsSystem true and IsBoot false: a separate system partition sized from
                        // its Size attribute and filled from the same BCD folder. This if stands
                        // apart from the one above, so its else branch also runs for partitions
                        // the first block handled; there the name filters decide what else
                        // happens.
                        if (passoldvalue.ToLower().Equals("true") && passoldvalue1.ToLower().Equals("false"))
                        {

                            string systempartitionsize = partition.GetAttribute("Size");
                            string systemfolder = folderpath + "\\BCD";
                            string systemtype = partition.GetAttribute("PartitionType");
                            sbCommandBuilder.Clear();
                            RestoreUtil.DiskType diskType1 = RestoreUtil.DiskType.RAW;
                            if (systemtype.ToLower() == "mbr")
                            {
                                bootMode = "mbr";
                                diskType1 = RestoreUtil.DiskType.MBR;
                                objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "SystemPartitionType", "MBR");
                            }
                            else
                            {
                                bootMode = "gpt";
                                diskType1 = RestoreUtil.DiskType.GPT;
                                objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "SystemPartitionType", "GPT");
                            }
                            if (BootFromdisk.ToLower() == "true")
                            {
                                restoreOSdrive = drivename;
                                oldsystemdrive = drivename;
                            }

                            // Bytes are turned into whole MB, rounded up. Example: 1073741824
                            // bytes give "1024", while 1073741825 bytes give "1025" because
                            // Math.Ceiling rounds any fraction up.
                            string partitionsizeintomb = Convert.ToString(Math.Ceiling(Convert.ToInt64(systempartitionsize) / (1024.0 * 1024.0)));
                            List<string> prepareCommands = restoreUtil.PrepareSystemPartitionCommand(diskname, drivename, diskType1, partitionsizeintomb);
                            string outputsystempartition = restoreUtil.CreateSystemPartition(prepareCommands, ref sbCommandBuilder);
                            bool issystempartitioncompleted = ParseSystemPartitionCreationCommandOutput(outputsystempartition, diskType1);
                            WriteCommandsOutput(cmdPath, "*------------------------------MBR/GPT partition Creation---------------------*", true);
                            WriteCommandsOutput(cmdPath, "Command:", false);
                            WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                            WriteCommandsOutput(cmdPath, "Output:", false);
                            WriteCommandsOutput(cmdPath, outputsystempartition, false);
                            if (!issystempartitioncompleted)
                            {
                                bRetValue = false;
                                erroroutput = "Unable to create system parition using diskpart";
                                objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                isCopyCompleted = true;
                                return bRetValue;
                            }
                            restoreUtil.failedFileCount = 0;
                            restoreUtil.CopiedFileCount = 0;
                            restoreUtil.CopieddirCount = 0;
                            restoreUtil.failedDirectoryCount = 0;
                            restoreUtil.taskCount = 0;
                            if (systemfolder.EndsWith("\\"))
                            {
                                systemfolder = systemfolder.TrimEnd('\\');
                            }
                            restoreUtil.originalpath = systemfolder.Substring(3);
                            if (Directory.Exists(systemfolder))
                            {
                                objUtil.Write_SystemBkpRestrTrace("Entered Enumeration path" + systemfolder, Util.Operation.RESTORE);
                                restoreUtil.Enumerate(systemfolder, "*", System.IO.SearchOption.AllDirectories, drivename + ":", RestoreUtil.EntryType.All);
                                if (restoreUtil.isSpaceNotAvailable)
                                {
                                    bRetValue = false;
                                    erroroutput = "There is not enough space on the disk.";
                                    objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                    return bRetValue;
                                }
                                objUtil.Write_SystemBkpRestrTrace("Enumeration completed for " + systemfolder, Util.Operation.RESTORE);
                                if (restoreUtil.taskCount > 0)
                                {
                                    var tasklist = restoreUtil.tasks;
                                    Task.WaitAll(tasklist);
                                }
                            }
                            else
                            {
                                bRetValue = false;
                                erroroutput = "Unable to to find BCD Boot File Folder " + systemfolder + ", Please check Systesm Backup folder";
                                objUtil.Write_SystemBkpRestrTrace("Unable to to find BCD Boot File Folder, Please check Systesm Backup folder", Util.Operation.RESTORE);
                                return bRetValue;
                            }
                            restoreUtil.filepathforprogress = string.Empty;
                            objUtil.Write_SystemBkpRestrTrace(" * ------------------------------copy results for the directory => " + systemfolder + "-------------------- - * ", Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("Copied Files Count ------> " + restoreUtil.CopiedFileCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("Copied directory Count ------> " + restoreUtil.CopieddirCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("failed Files Countt ------> " + restoreUtil.failedFileCount, Util.Operation.RESTORE);
                            objUtil.Write_SystemBkpRestrTrace("failed directory Countt ------> " + restoreUtil.failedDirectoryCount, Util.Operation.RESTORE);

                        }
                        else
                        {
                            // Data partitions. A fresh letter replaces the one taken at the top of
                            // the loop; names starting with "recovery" or "reserved", in any case,
                            // create nothing and copy nothing.
                            if (checkforcancel())
                                return false;
                            drivename = restoreUtil.GetAvailableDriveLetter2();
                            if (!testsize1.ToLower().StartsWith("recovery") && !testsize1.ToLower().StartsWith("reserved"))
                            {
                                // An MBR extended partition is only a container: once it is
                                // created, continue moves to the next element without copying,
                                // recording a letter or adding a restored root.
                                if ((val1.ToLower() == "mbr") && (testsize1.ToLower() == "extended"))
                                {
                                    objUtil.Write_SystemBkpRestrTrace("Entered mbr extended partition", Util.Operation.RESTORE);
                                    sbCommandBuilder.Clear();
                                    // The extended size uses the same ceiling conversion from
                                    // bytes to MB as the system partition.
                                    string extendpartitionsizeinmb = Convert.ToString(Math.Ceiling(Convert.ToInt64(partition.GetAttribute("Size")) / (1024.0 * 1024.0)));
                                    List<string> prepareCommands = restoreUtil.PrepareDriveextendedPartitionCommand(diskname, extendpartitionsizeinmb);
                                    string commandout = restoreUtil.CreateDrivePartition(prepareCommands, ref sbCommandBuilder);
                                    bool isextendedpartitioncompleted = ParseExtendedPartitionCreationCommandOutput(commandout, RestoreUtil.DiskType.MBR);
                                    WriteCommandsOutput(cmdPath, "*------------------------------Drive partition Creation---------------------*");
                                    WriteCommandsOutput(cmdPath, "Command:");
                                    WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString());
                                    WriteCommandsOutput(cmdPath, "Output:");
                                    WriteCommandsOutput(cmdPath, commandout);
                                    if (!isextendedpartitioncompleted)
                                    {
                                        bRetValue = false;
                                        erroroutput = "Unable to create MBR Extended parition using diskpart Size::" + extendpartitionsizeinmb;
                                        objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                        isCopyCompleted = true;
                                        return bRetValue;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                // Names of three or four characters are treated as drive names
                                // whose first character is the original letter; any other name
                                // creates nothing.
                                if (testsize1.Length == 3 || testsize1.Length == 4)
                                {
                                    if (checkforcancel())
                                        return false;
                                    objUtil.Write_SystemBkpRestrTrace("Entered Drive parition " + testsize1, Util.Operation.RESTORE);
                                    string LogdriveName = "";
                                    string IsLogicalDrive = "";
                                    LogdriveName = testsize1.Substring(0, 1);
                                    string reterivalLogicalDrive = string.Empty;
                                    string origodrivename = drivename;
                                    {
                                        // If the original letter is free on this machine it is
                                        // tried first and the GetAvailableDriveLetter2 letter is
                                        // kept in origodrivename as fallback. Example: a backup
                                        // "D:\" with no D: present sets drivename to "D"; if
                                        // diskpart then fails, the retry below uses the fallback
                                        // letter.
                                        if (!Directory.Exists(LogdriveName + ":\\"))
                                        {
                                            objUtil.Write_SystemBkpRestrTrace("Assigning Original driveLetter name::" + LogdriveName, Util.Operation.RESTORE);
                                            origodrivename = drivename;
                                            drivename = LogdriveName;
                                            reterivalLogicalDrive = LogdriveName;
                                        }
                                    }
                                    string drivesize = partition.GetAttribute("Size");
                                    string usedspace = partition.GetAttribute("UsedSpace");
                                    // Sizes come from the backed-up partition; a true result puts
                                    // the partition into partitionlistwithsize, which only the
                                    // metadata path uses.
                                    bool compressionrequired = checkcompressionrequired(usedspace, drivesize);
                                    string driveparsizeinmb = Convert.ToString(Math.Ceiling(Convert.ToInt64(drivesize) / (1024.0 * 1024.0)));
                                    // The restore source for a data partition is the folder named
                                    // after its original letter, for example folderpath plus "\D".
                                    string restorefolder = folderpath + "\\" + LogdriveName;
                                    string drivetype = partition.GetAttribute("PartitionType");
                                    string isbootdrive = partition.GetAttribute("IsBoot");
                                    string filesystem = partition.GetAttribute("FileSystem");
                                    // XmlElement.GetAttribute returns an empty string when an
                                    // attribute is absent, so a missing IsLogicalDrive is read as
                                    // a primary partition.
                                    try
                                    {
                                        IsLogicalDrive = partition.GetAttribute("IsLogicalDrive");
                                    }
                                    catch (Exception ex)
                                    { }                                    
                                    // For the boot drive of a BootFromdisk disk, the target's
                                    // fixed or external type is recorded and changeddrive holds
                                    // the letter in lower case. A diskname missing from disksType
                                    // yields null, and the ToLower call then throws into the outer
                                    // catch.
                                    if (isbootdrive.ToLower() == "true")
                                    {
                                        if (BootFromdisk.ToLower() == "true")
                                        {
                                            if (disksType.Count > 0)
                                            {
                                                if (((string)disksType[diskname]).ToLower().Contains("fixed"))
                                                {
                                                    isExtIntDisk = "fixed";
                                                    objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "RestoreDiskType", "fixed");
                                                }
                                                else
                                                {
                                                    isExtIntDisk = "external";
                                                    objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "RestoreDiskType", "external");

                                                }

                                            }
                                            else
                                            {
                                                objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "RestoreDiskType", "");
                                            }
                                            changeddrive = drivename.ToLower();
                                            objUtil.Write_SystemBkpRestrTrace("OSdrive name " + changeddrive, Util.Operation.RESTORE);
                                        }
                                        // bootmode is the local value that gates the boot command;
                                        // the bootMode field is set only by the system-partition
                                        // blocks.
                                        if (drivetype.ToLower() == "mbr")
                                        {
                                            bootmode = "mbr";
                                        }
                                        else
                                        {
                                            // Only a non-MBR boot drive changes diskTypeCode here;
                                            // an MBR boot drive leaves whatever a system partition
                                            // set.
                                            diskTypeCode = RestoreUtil.DiskType.GPT;
                                            bootmode = "gpt";
                                        }
                                    }
                                    RestoreUtil.DiskType diskType = RestoreUtil.DiskType.RAW;
                                    if (drivetype.ToLower() == "mbr")
                                    {
                                        diskType = RestoreUtil.DiskType.MBR;
                                    }
                                    else
                                    {
                                        diskType = RestoreUtil.DiskType.GPT;
                                    }
                                    sbCommandBuilder.Clear();
                                    if (checkforcancel())
                                        return false;
                                    // MBR logical drives use the extended-logical command builder;
                                    // every other partition uses PrepareDrivePartitionCommand2
                                    // below.
                                    if (drivetype.ToLower() == "mbr" && IsLogicalDrive.ToLower()=="true")
                                    {
                                        if (checkforcancel())
                                            return false;
                                        List<string> prepareCommands = restoreUtil.PrepareDrivePartitionCommand_forextlogical(diskname, drivename.ToLower(), diskType, driveparsizeinmb, filesystem);
                                        string outputDrivePartition = restoreUtil.CreateDrivePartition(prepareCommands, ref sbCommandBuilder);
                                        bool isdrivepartitioncompleted = ParseDrivePartitionCreationCommandOutput(outputDrivePartition, diskType);
                                        WriteCommandsOutput(cmdPath, "*------------------------------Drive partition Creation---------------------*", false);
                                        WriteCommandsOutput(cmdPath, "Command:", false);
                                        WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                                        WriteCommandsOutput(cmdPath, "Output:", false);
                                        WriteCommandsOutput(cmdPath, outputDrivePartition, false);
                                        if (!isdrivepartitioncompleted)
                                        {
                                            {
                                                bRetValue = false;
                                                // A retry happens only when the original letter had
                                                // been tried. When it succeeds, the fallback letter
                                                // becomes drivename, so partitionlist and the copy
                                                // target use the letter that was really assigned.
                                                if (reterivalLogicalDrive != "" && origodrivename != "")
                                                {
                                                    sbCommandBuilder.Clear();
                                                    prepareCommands = restoreUtil.PrepareDrivePartitionCommand_forextlogical(diskname, origodrivename.ToLower(), diskType, driveparsizeinmb, filesystem);
                                                    outputDrivePartition = restoreUtil.CreateDrivePartition(prepareCommands, ref sbCommandBuilder);
                                                    isdrivepartitioncompleted = ParseDrivePartitionCreationCommandOutput(outputDrivePartition, diskType);
                                                    WriteCommandsOutput(cmdPath, "*------------------------------Drive partition Creation---------------------*", false);
                                                    WriteCommandsOutput(cmdPath, "Command:", false);
                                                    WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                                                    WriteCommandsOutput(cmdPath, "Output:", false);
                                                    WriteCommandsOutput(cmdPath, outputDrivePartition, false);
                                                }
                                                if (isdrivepartitioncompleted)
                                                {
                                                    bRetValue = true;
                                                    drivename = origodrivename;
                                                }
                                            }
                                            // Reached when the first attempt failed and either no
                                            // retry was possible or the retry failed too.
                                            if (!isdrivepartitioncompleted)
                                            {
                                                erroroutput = "Unable to create  Extended Logical drive parition using diskpart for Drive " + LogdriveName;
                                                objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                                isCopyCompleted = true;
                                                return bRetValue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (checkforcancel())
                                            return false;
                                        List<string> prepareCommands = restoreUtil.PrepareDrivePartitionCommand2(diskname, drivename.ToLower(), diskType, driveparsizeinmb, filesystem);
                                        string outputDrivePartition = restoreUtil.CreateDrivePartition(prepareCommands, ref sbCommandBuilder);
                                        bool isdrivepartitioncompleted = ParseDrivePartitionCreationCommandOutput(outputDrivePartition, diskType);
                                        WriteCommandsOutput(cmdPath, "*------------------------------Drive partition Creation---------------------*", false);
                                        WriteCommandsOutput(cmdPath, "Command:", false);
                                        WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                                        WriteCommandsOutput(cmdPath, "Output:", false);
                                        WriteCommandsOutput(cmdPath, outputDrivePartition, false);
                                        if (!isdrivepartitioncompleted)
                                        {
                                            {
                                                bRetValue = false;
                                                // Same retry as for logical drives, with the
                                                // fallback letter in the primary-partition command.
                                                if (reterivalLogicalDrive != "" && origodrivename != "")
                                                {
                                                    sbCommandBuilder.Clear();

                                                    prepareCommands = restoreUtil.PrepareDrivePartitionCommand2(diskname, origodrivename.ToLower(), diskType, driveparsizeinmb, filesystem);
                                                    outputDrivePartition = restoreUtil.CreateDrivePartition(prepareCommands, ref sbCommandBuilder);
                                                    isdrivepartitioncompleted = ParseDrivePartitionCreationCommandOutput(outputDrivePartition, diskType);
                                                    WriteCommandsOutput(cmdPath, "*------------------------------Drive partition Creation---------------------*", false);
                                                    WriteCommandsOutput(cmdPath, "Command:", false);
                                                    WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString(), false);
                                                    WriteCommandsOutput(cmdPath, "Output:", false);
                                                    WriteCommandsOutput(cmdPath, outputDrivePartition, false);
                                                }
                                                if (isdrivepartitioncompleted)
                                                {
                                                    bRetValue = true;
                                                    drivename = origodrivename;
                                                }
                                            }
                                            if (!isdrivepartitioncompleted)
                                            {
                                                bRetValue = false;
                                                erroroutput = "Unable to create drive parition using diskpart for Drive " + LogdriveName;
                                                objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                                isCopyCompleted = true;
                                                return bRetValue;
                                            }
                                        }
                                    }
                                    // partitionlist maps original letter to restored letter for
                                    // SystemRestoreACL. Adding the same original letter twice
                                    // throws, which ends the run through the outer catch.
                                    partitionlist.Add(LogdriveName.ToLower(), drivename.ToLower());
                                    if (compressionrequired)
                                    {
                                        partitionlistwithsize.Add(drivename.ToLower(), drivesize + usedspace);
                                    }
                                    if (restorefolder.EndsWith("\\"))
                                    {
                                        restorefolder = restorefolder.TrimEnd('\\');
                                    }
                                    // Same three-character strip as for the BCD folder, so
                                    // "E:\Backup\D" gives "Backup\D".
                                    restoreUtil.originalpath = restorefolder.Substring(3);
                                    // Without SystemMetadata.dat this drive's folder is copied
                                    // here; with it no copy happens in this method, and only
                                    // isaclapplyrequired is set so that SystemRestoreACL is called
                                    // once all partitions exist.
                                    if (!File.Exists(folderpath + "\\SystemMetadata.dat"))
                                    {
                                        isaclapplyrequired = false;
                                        restoreUtil.failedFileCount = 0;
                                        restoreUtil.CopiedFileCount = 0;
                                        restoreUtil.CopieddirCount = 0;
                                        restoreUtil.failedDirectoryCount = 0;
                                        restoreUtil.taskCount = 0;
                                        // The source folder must exist before copying; this exit
                                        // and the one after the copy set erroroutput but write no
                                        // trace line.
                                        if (!Directory.Exists(restorefolder))
                                        {
                                            bRetValue = false;
                                            erroroutput = restorefolder + " directory does not exist in the Backup folder";
                                            return bRetValue;
                                        }
                                        if (checkforcancel())
                                            return false;
                                        // The target is the letter that diskpart actually
                                        // assigned, after any fallback.
                                        restoreUtil.Enumerate(restorefolder, "*", System.IO.SearchOption.AllDirectories, drivename + ":", RestoreUtil.EntryType.All);
                                        if (restoreUtil.isSpaceNotAvailable)
                                        {
                                            bRetValue = false;
                                            erroroutput = "There is not enough space on the disk.";
                                            objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);

                                            return bRetValue;
                                        }
                                        objUtil.Write_SystemBkpRestrTrace("Enumeration completed for " + restorefolder, Util.Operation.RESTORE);                                            
                                        if (restoreUtil.taskCount > 0)
                                        {
                                            var tasklist = restoreUtil.tasks;
                                            Task.WaitAll(tasklist);
                                        }

                                        // Checked again after the copy to notice the backup source
                                        // disappearing while it ran.
                                        if (!Directory.Exists(restorefolder))
                                        {
                                            erroroutput = restorefolder + " Directory does not exist\nCheck whether backup disk is removed from the system";
                                            return false;
                                        }
                                        // Roots collected here get the fallback ACL pass after a
                                        // successful boot command.
                                        restoredDriveList.Add(drivename + ":\\");
                                        objUtil.Write_SystemBkpRestrTrace(" * ------------------------------copy results for the directory => " + restorefolder + "-------------------- - * ", Util.Operation.RESTORE);
                                        objUtil.Write_SystemBkpRestrTrace("Copied Files Count ------> " + restoreUtil.CopiedFileCount, Util.Operation.RESTORE);
                                        objUtil.Write_SystemBkpRestrTrace("Copied directory Count ------> " + restoreUtil.CopieddirCount, Util.Operation.RESTORE);
                                        objUtil.Write_SystemBkpRestrTrace("failed Files Count ------> " + restoreUtil.failedFileCount, Util.Operation.RESTORE);
                                        objUtil.Write_SystemBkpRestrTrace("failed directory Countt ------> " + restoreUtil.failedDirectoryCount, Util.Operation.RESTORE);
                                        // Up to 100 failed files per partition are tolerated; 101
                                        // or more end the restore with the count in erroroutput.
                                        if (restoreUtil.failedFileCount > 100)
                                        {
                                            bRetValue = false;
                                            erroroutput = "Unable to copy the files to parition " + drivename + " Failed copy count::" + restoreUtil.failedFileCount;
                                            objUtil.Write_SystemBkpRestrTrace(erroroutput, Util.Operation.RESTORE);
                                            isCopyCompleted = true;
                                            return bRetValue;
                                        }
                                    }
                                    else
                                    {
                                        // Because this flag is set inside the loop and never
                                        // cleared there, a single partition seen with metadata
                                        // present sends the whole run to the metadata path.
                                        isaclapplyrequired = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Last cancel check before the ACL and boot steps.
                if (checkforcancel())
                    return false;
                // Counters and the progress path are reset, then Deserialise receives both letter
                // maps and the shared restoreUtil by ref.
                if (isaclapplyrequired)
                {
                    restoreUtil.failedFileCount = 0;
                    restoreUtil.CopiedFileCount = 0;
                    restoreUtil.CopieddirCount = 0;
                    restoreUtil.failedDirectoryCount = 0;
                    restoreUtil.taskCount = 0;
                    restoreUtil.filepathforprogress = string.Empty;
                    SystemRestoreACL restoretracemetadata = new SystemRestoreACL();
                    restoretracemetadata.Deserialise(folderpath + "\\SystemMetadata.dat", partitionlist, partitionlistwithsize, ref restoreUtil);
                }
                objUtil.Write_SystemBkpRestrTrace("size of copied data is  " + restoreUtil.filesize, Util.Operation.RESTORE);
                // The boot command needs all three values: bootmode from a boot drive,
                // changeddrive from a boot drive on a BootFromdisk disk, and oldsystemdrive from a
                // system partition on such a disk. Otherwise the run ends without it and
                // bootenabled stays false.
                if (bootmode.Length > 1 && changeddrive.Length > 0 && oldsystemdrive.Length > 0)
                {
                    WriteCommandsOutput(cmdPath, "Started boot command...");
                    sbCommandBuilder.Clear();
                    // Receives diskTypeCode and the new letters of the boot drive and the system
                    // partition; the command text comes back in sbCommandBuilder for the log.
                    string bcdoutput = restoreUtil.RunBCDBootCommand(diskTypeCode, changeddrive, oldsystemdrive, ref sbCommandBuilder);
                    if (!string.IsNullOrEmpty(bcdoutput))
                    {
                        WriteCommandsOutput(cmdPath, "*------------------------------Output of boot command execution---------------------*", true);
                        WriteCommandsOutput(cmdPath, "Command:");
                        WriteCommandsOutput(cmdPath, sbCommandBuilder.ToString());
                        WriteCommandsOutput(cmdPath, "Output:");
                        WriteCommandsOutput(cmdPath, bcdoutput);
                        // Output that contains "Failure", with that exact case, counts as failure;
                        // empty output fails as well. Either way the outcome is saved as
                        // BcdBootStatus in systemrestore.ini.
                        if (bcdoutput.Contains("Failure"))
                        {
                            objUtil.Write_SystemBkpRestrTrace("[New_System_Restore]: Execution of Boot command failed. Output: " + bcdoutput, Util.Operation.RESTORE);
                            objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "BcdBootStatus", "failure");
                            bRetValue = false;
                            erroroutput = "Execution of Boot command failed. Output: " + bcdoutput;
                            return bRetValue;
                        }
                        else
                        {
                            objUtil.Write_SystemBkpRestrTrace("[New_System_Restore]: Execution of Boot command success.", Util.Operation.RESTORE);
                            objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "BcdBootStatus", "success");
                        }
                        bootenabled = true;
                    }
                    else
                    {
                        objUtil.Write_SystemBkpRestrTrace("[New_System_Restore]: Execution of Boot command failed. Output: " + bcdoutput, Util.Operation.RESTORE);
                        objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "BcdBootStatus", "failure");
                        bRetValue = false;
                        erroroutput = "Execution of Boot command failed. Output: " + bcdoutput;
                        return bRetValue;
                    }
                    WriteCommandsOutput(cmdPath, "Finished boot command...");
                }
                // Marks the end of copying before the optional ACL pass.
                isCopyCompleted = true;
                // The ACL fallback runs only after a boot command ran and when the metadata path
                // was not used; each restored root gets the root rule and then the child rules.
                if (bootenabled && !isaclapplyrequired)
                {
                    objUtil.Write_SystemBkpRestrTrace("Applying Acl started ", Util.Operation.RESTORE);

                    foreach (string s in restoredDriveList)
                    {
                        objUtil.Write_SystemBkpRestrTrace("Applying Acl Fallback logic " + s, Util.Operation.RESTORE);
                        FallbackACL(s);
                    }
                    objUtil.Write_SystemBkpRestrTrace("Applying Acl has been completed ", Util.Operation.RESTORE);
                    objUtil.Write_SystemBkpRestrTrace("check AclTrace for more info ", Util.Operation.RESTORE);
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception, including a thrown diskpart or XML step, ends the run
                // with the exception message in erroroutput.
                bRetValue = false;
                isCopyCompleted = true;
                erroroutput = ex.Message;
                objUtil.Write_SystemBkpRestrTrace("error in system restore::" + ex.ToString(), Util.Operation.RESTORE);
            }
            // RestoreStatus is written only here, so it records runs that reach the end or throw;
            // the early returns inside the try leave the previous value in the ini.
            objUtil.WriteUserProfile(strLocalPath + IBCOMMON + "\\", "systemrestore.ini", "DiskRestore", "RestoreStatus", bRetValue.ToString());
            return bRetValue;
        }
    }
}
