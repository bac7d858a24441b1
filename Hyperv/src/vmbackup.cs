/*
 * Helps with Hyper-V VM backup and restore. It merges 512 MB split chunk files back into a
 * VHD/VHDX, and it decides between a full and an incremental backup from an INI state file. It
 * turns snapshots into reference points through the local root\virtualization\v2 WMI namespace to
 * collect resilient change tracking ids, and it runs external tools while polling for
 * cancellation. The INI helpers readini, writeini and writeini_append wrap INIFile and only log
 * errors, so callers get empty strings or nothing instead of exceptions. Progress moves through
 * text files in the IBCOMMON folder (HypervTotalSize.txt, HypervBackupSize.txt,
 * HypervProgress.txt, HypervProgressPercentage.txt), which several methods here read and write.
 * Many methods log through writetrace and return a fallback value such as false, -1, empty or null
 * rather than throw.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.Management.Automation;
using System.Security.Principal;
using System.Security.Cryptography;
using HypervBackup;
using IDVirtualDiskConvert;
using IDVirtualDiskConvert.Streams;


namespace Hyperv
{
    public partial class vmbackup
    {
        // Auxilary custom functions below

        public static bool MergeSplitFileIntoMasterHyperv(string sourceFilePath, string destinationFilePath, long readChunkSize, int _abortCheckFreq, int _coolDownCPUTimeSlices, ref bool isAborted, ref string ErrorMessage)
        {
            // Both values are declared outside the try so the outer catch can put them into
            // ErrorMessage and the trace, even when the failure happens before they are worked
            // out.
            long capacity = 0;
            long minBytestoRead = 0;
            try
            {
                writetrace("[MergeSplitFileIntoMasterHyperv] : Entered MergeSplitFileIntoMasterHyperv ");
                // Extract position from source filename
                var fileName = Path.GetFileName(sourceFilePath);
                // The chunk number is the text after the last underscore of the source file name.
                // For example "disk_3" gives "3", so the chunk lands at offset 3 * 512 MB. A name
                // that carries other text after that number makes TryParse fail.
                var lastUnderscore = fileName.LastIndexOf('_');
                if (lastUnderscore == -1)
                {
                    // This assignment and the one at 47 are replaced by the outer catch, which
                    // sets ErrorMessage to its own text holding the exception message and returns
                    // false. The caller never receives the exception.
                    ErrorMessage = "Invalid split file format - missing chunk number";
                    throw new InvalidOperationException("[MergeSplitFileIntoMasterHyperv] : Invalid split file format - missing chunk number");
                }

                var splitFileChunkNumber = long.TryParse(fileName.Substring(lastUnderscore + 1), out long chunkNum)
                    ? chunkNum
                    : -1;

                if (splitFileChunkNumber == -1)
                {
                    ErrorMessage = "Invalid split file format - chunk number not found";
                    throw new InvalidOperationException("[MergeSplitFileIntoMasterHyperv] : Invalid split file format - chunk number not found");
                }

                // This function currently support vhdx/avhdx vhd/avhd only.
                var vhdExtension = Path.GetExtension(destinationFilePath).ToLowerInvariant();
                // The destination's lower-cased extension picks the disk format, so ".VHDX" and
                // ".vhdx" behave the same. Only these four extensions are accepted.
                IDVirtualDiskConvert.VirtualDisk disk = null;
                if (vhdExtension == ".vhd" || vhdExtension == ".avhd")
                {
                    disk = new IDVirtualDiskConvert.Vhd.Disk(destinationFilePath, FileAccess.ReadWrite);
                }
                else if (vhdExtension == ".vhdx" || vhdExtension == ".avhdx")
                {
                    disk = new IDVirtualDiskConvert.Vhdx.Disk(destinationFilePath, FileAccess.ReadWrite);
                }
                else
                {
                    ErrorMessage = "[MergeSplitFileIntoHyperVDisk] Extension " + vhdExtension + " not supported for file: " + destinationFilePath;
                    writetrace("[MergeSplitFileIntoMasterHyperv] Extension " + vhdExtension + " not supported for file: " + destinationFilePath);
                    // Here disk is still null, so nothing has been opened and nothing needs
                    // disposing before returning.
                    return false; // returning explicitly as throwing exception will not be ideal for the function calling this one.
                }

                // If Capacity cannot be read, capacity stays 0. The byte count worked out below
                // then falls back to the full split size, assuming the disk is a multiple of it.
                try
                {
                    capacity = disk.Capacity;
                }
                catch (Exception ex)
                {
                    ErrorMessage = "[MergeSplitFileIntoHyperVDisk] Unable to determine Capacity of the Virtual Disk. Continuing Assuming it's multiple of split size";
                    writetrace($"[MergeSplitFileIntoHyperVDisk] Unable to determine Capacity {capacity} of the Virtual Disk. Continuing Assuming it's multiple of split size: {ex.Message}");
                }



                // The disk is disposed after its content stream, because the inner using ends
                // first. Writes go through the disk's Content stream, not the raw file, so they
                // land at virtual disk offsets.
                using (disk)
                using (SparseStream contentStream = disk.Content)
                {
                    // Each chunk holds 512 MB of disk content. Chunk 3, for example, starts at 3 *
                    // 536870912 = 1610612736 bytes.
                    const long MAX_SPLIT_SIZE = 536870912L; // 512 MB

                    // Split size * splitFileChunkNumber gives the start position in the vhd / vhdx in bytes.
                    // Chunk numbers start at 0.

                    var startPosition = splitFileChunkNumber * MAX_SPLIT_SIZE;

                    contentStream.Seek(startPosition, SeekOrigin.Begin);
                    // readChunkSize is also cast to int in the Read call, so it has to be positive
                    // and fit in an int.
                    var buffer = new byte[readChunkSize];
                    int read;
                    int currentLoop = 0;

                    // Optimized for the Sparse stream to only read and write split size, not the entire disk size as divided
                    minBytestoRead = capacity > 0 ? Math.Min(MAX_SPLIT_SIZE, capacity - startPosition) : MAX_SPLIT_SIZE;

                    writetrace($"[MergeSplitFileIntoHyperVDisk] : Merging Split File: {sourceFilePath} into Virtual Disk: {destinationFilePath} at Offset: {startPosition}, Bytes to Merge: {minBytestoRead}");

                    // With a known capacity, the last chunk is cut short. For example, capacity
                    // 1300000000 and chunk 2 give a start of 1073741824, so 226258176 bytes remain
                    // instead of 512 MB. If the start is at or past the capacity, remaining is
                    // zero or negative. Zero ends the loop at once, and a negative count makes
                    // Read throw, which the outer catch turns into false.
                    long remaining = minBytestoRead;

                    // FileShare.ReadWrite lets the split file be opened even while another handle
                    // has it open for writing.
                    using (var fs = File.Open(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var reader = new BinaryReader(fs))
                    {
                        // The loop ends when remaining reaches 0, because a count of 0 makes Read
                        // return 0, or when the source file runs out first. A source shorter than
                        // remaining is not treated as an error.
                        while ((read = reader.Read(buffer, 0, (int)Math.Min(readChunkSize, remaining))) > 0)
                        {
                            // Check for abort every _abortCheckFreq iterations
                            if (currentLoop > 0 && (currentLoop % _abortCheckFreq) == 0)
                            {
                                // isAborted is passed by ref, so a flag set by the caller is seen
                                // here, but only once every _abortCheckFreq writes.
                                // _abortCheckFreq must be non-zero, since the modulo by zero
                                // throws and the outer catch turns that into false.
                                if (isAborted)
                                {
                                    writetrace($"[MergeSplitFileIntoMasterHyperv] : Stopping MergeProcess as Operation Aborted for SourceFile: {sourceFilePath}, destinationFile: {destinationFilePath}");
                                    // Bytes already written for this chunk stay in the virtual
                                    // disk, and ErrorMessage is left unchanged on abort.
                                    return false; // returning explicitly as throwing exception will not be ideal for the function calling this one.
                                }
                                // The sleep runs after every check, aborted or not, which
                                // throttles the copy. With a frequency of 100, every 100 writes
                                // are followed by one sleep, and resetting the counter restarts
                                // the count.
                                Thread.Sleep(_coolDownCPUTimeSlices);
                                currentLoop = 0;
                            }

                            // Only the bytes actually read are written, so a short final read does
                            // not push stale buffer contents into the disk.
                            contentStream.Write(buffer, 0, read);
                            remaining -= read;
                            currentLoop++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure returns false and leaves ErrorMessage with the exception text plus
                // the capacity and byte count. A capacity of 0 in this message means it was never
                // read.
                ErrorMessage = $"Exception in [MergeSplitFileIntoHyperVDisk] : {ex.Message}, Calculated Disk Capacity:{capacity}, MinBytestoRead:{minBytestoRead}";
                writetrace($"[MergeSplitFileIntoMasterHyperv] : Exception in MergeSplitFileIntoMasterHyperv : {ex.Message}, Calculated Disk Capacity:{capacity}, MinBytestoRead:{minBytestoRead}");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Follows the Msvm_MostCurrentSnapshotInBranch association from the VM to its snapshot
        /// settings and returns the last instance enumerated, logging each path and name. It
        /// returns null when there are none, and any WMI error is passed on to the caller.
        /// </summary>
        private static ManagementObject GetLastVirtualSystemSnapshot(ManagementObject vm)
        {
            try
            {
                ManagementObjectCollection snapshots = vm.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_MostCurrentSnapshotInBranch", null, null, "Dependent", "Antecedent", false, null);
                ManagementObject chosenSnapshot = null;
                foreach (ManagementObject snapshot in snapshots)
                {
                    writetrace(snapshot.Path.Path);
                    writetrace(snapshot["ElementName"].ToString());
                    chosenSnapshot = snapshot;
                }
                return chosenSnapshot;
            }
            
            
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sets full_inc to "FULLBACKUP" or "INCBACKUP" and m_inc to the stored backup count, or
        /// "1" when a new full chain starts. An incremental backup is chosen only when the INI
        /// exists, the last status is "success", every disk id matches, every listed disk file
        /// exists in backuppath, the count is between 1 and 14, and check_for_virtualmachine
        /// accepts backuppath.
        /// </summary>
        public void getFull_IncStatus(string vmname, string vm_id,string inipath, string key, ref string full_inc,ref string m_inc,Hashtable diskcollection, string backuppath,ref string changeid)
        {
            m_inc = "";
            try
            {
                if (File.Exists(inipath))
                {
                    INIFile vmbackupini = new INIFile(inipath);
                    m_inc = vmbackupini.GetValue(key, "Backupcount", "");
                    // A missing or non-success status of the last run forces a full backup. In
                    // that case m_inc keeps whatever count was stored.
                    if (vmbackupini.GetValue(key, "status", "").ToLower() != "success")
                    {
                        full_inc = "FULLBACKUP";
                        return;
                    }
                    int backupcount = 0;
                    if (!string.IsNullOrEmpty(m_inc))
                    {
                        // A non-numeric Backupcount makes Convert.ToInt32 throw, and the catch
                        // then selects a full backup with m_inc "1".
                        backupcount = Convert.ToInt32(m_inc);
                    }

                    foreach (DictionaryEntry entry in diskcollection)
                    {
                        string diskid = entry.Value.ToString();
                        string disksection = entry.Key.ToString();
                        // The disk path's backslashes become spaces to form the INI key in the
                        // vm_id section, so "C:\VMs\a.vhdx" is read as "C: VMs a.vhdx". A missing
                        // key reads as empty and never matches a non-empty id.
                        disksection = disksection.Replace("\\", " ");

                        // The comparison ignores case. Any disk whose stored id differs from its
                        // current id forces a full backup.
                        if (readini(inipath, vm_id, disksection, "").ToLower().ToString() != diskid.ToLower().ToString())
                        {
                            full_inc = "FULLBACKUP";
                            return;
                        }
                    }

                    bool diskfoundinpath = true;
                    // The Allvhds list holds file names split by ch_6. Each non-empty name is
                    // looked up directly under backuppath, and the first missing file ends the
                    // scan.
                    string diskfiles = readini(inipath, "Allvhds", "list", "");
                    if (diskfiles.Length > 0)
                    {
                        string[] diskfilearray = Regex.Split(diskfiles, ch_6.ToString());
                        if (diskfilearray.Length != 0)
                        {
                            for (int diskfilecounter = 0; diskfilecounter < diskfilearray.Length; diskfilecounter++)
                            {
                                if (diskfilearray[diskfilecounter] != "")
                                {
                                    var filepathsingle = backuppath + "\\" + diskfilearray[diskfilecounter];

                                    if (!File.Exists(filepathsingle))
                                    {
                                        diskfoundinpath = false;
                                        writetrace("Disk doesn't exist on selected path, going for full in full in Full_IncStatus");
                                        full_inc = "FULLBACKUP";
                                        break;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty or absent list means the previous backup set cannot be checked,
                        // so a full backup is taken.
                        full_inc = "FULLBACKUP";
                        writetrace("Can't read path,Path length is 0,going for full in full in Full_IncStatus");
                        return;
                    }
                    if (!diskfoundinpath)
                    {
                        full_inc = "FULLBACKUP";
                        writetrace("Path not found,going for full in full in Full_IncStatus");
                        return;
                    }

                    // A count of 0 or 15 and above starts a new chain and resets m_inc to "1". For
                    // example "15" gives FULLBACKUP, while "7" gives INCBACKUP with m_inc left at
                    // "7".
                    if (backupcount >= 15 || backupcount == 0)
                    {
                        writetrace("Full Backup option selected");
                        full_inc = "FULLBACKUP";
                        m_inc = "1";
                    }
                    else
                    {
                        writetrace("Incremental Backup option selected");
                        full_inc = "INCBACKUP";
                        if (!check_for_virtualmachine(backuppath))
                        {
                            // When check_for_virtualmachine rejects backuppath, this overrides the
                            // incremental choice. m_inc keeps the stored count.
                            full_inc = "FULLBACKUP";
                        }
                    }
                }
                else
                {
                    // With no INI there is no prior chain, so this is treated as the first backup
                    // of a new chain.
                    writetrace("Ini file not found");
                    full_inc = "FULLBACKUP";
                    m_inc = "1";
                    writetrace("Full Backup option selected");
                }
            }
            catch (Exception ex)
            {
                // Any exception falls back to a full backup, so a broken state file never yields
                // an incremental backup.
                writetrace("error in getFull_IncStatus +::" + ex.ToString());
                full_inc = "FULLBACKUP";
                m_inc = "1";
            }

        }
        /// <summary>
        /// Opens the INI, sets one value and flushes it to disk. Errors are only logged, so the
        /// caller cannot tell whether the write took place.
        /// </summary>
        public static void writeini(string inipath, string section, string key, string value)
        {
            try
            {
                INIFile vmbackupini = new INIFile(inipath);
                vmbackupini.SetValue(section, key, value);
                vmbackupini.Flush();
            }
            catch (Exception ex)
            {
                writetrace("Error in writeini: " + ex.ToString());
            }
        }
        public static void writeini_append(string inipath, string section, string key, string value)
        {
            try
            {
                INIFile vmbackupini = new INIFile(inipath);
                string prevvalue = vmbackupini.GetValue(section, key, "");
                if (!string.IsNullOrEmpty(prevvalue))
                {
                    value = prevvalue + "\u0006" + value;
                }
                vmbackupini.SetValue(section, key, value);
                vmbackupini.Flush();
            }
            catch (Exception ex)
            {
                writetrace("Error in writeini_append: " + ex.ToString());
            }
        }
        /// <summary>
        /// Calls DestroyReferencePoint on the reference point service in the local v2 namespace. It
        /// returns true for return value 0, and for 4096 (a job was started) only when
        /// WmiUtilities.ValidateOutput accepts the job. Other return values and exceptions give
        /// false.
        /// </summary>
        public static bool destroy_referencepoint(ManagementObject referencepoint)
        {
            try
            {
                ManagementScope configScope = new ManagementScope(@"root\virtualization\v2");
                ManagementObject virtualSystemReferencePointService = WmiUtilities.GetVirtualSystemReferencePointService(configScope);



                // Get the input parameters for the method.
                ManagementBaseObject inParams = virtualSystemReferencePointService.GetMethodParameters("DestroyReferencePoint");

                // Set the input parameters.
                inParams["AffectedReferencePoint"] = referencepoint;

                // Invoke the method .
                ManagementBaseObject outParams = virtualSystemReferencePointService.InvokeMethod("DestroyReferencePoint", inParams, null);
                // ReturnValue is read as UInt32. The same cast is used in the comparisons below.
                writetrace(string.Format("PS::Job return value : {0}", (UInt32)outParams["ReturnValue"]));



                // Check to see if job is created
                if ((UInt32)outParams["ReturnValue"] == 4096)
                {
                    if (WmiUtilities.ValidateOutput(outParams, configScope))
                    {
                        ManagementObject Job = new ManagementObject((string)outParams["Job"]);
                        return true;
                    }
                    writetrace("PS::Refer Validate Output Error Message");
                    return false;
                }
                else if ((UInt32)outParams["ReturnValue"] == 0)
                {
                    writetrace("PS::destroy_referencepoint success");
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                writetrace("Error in destroy_referencepoint " + ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Finds the snapshot settings whose ElementName equals hypervDiskData.snapshotId and whose
        /// VirtualSystemIdentifier equals vid, ignoring case, and converts that snapshot into a
        /// reference point. It returns the non-empty resilient change tracking ids of the resulting
        /// reference points. The list is empty when nothing matches, the call returns 0, the job
        /// fails, or an exception occurs; an exception keeps the ids gathered before it.
        /// </summary>
        public static List<string> convert_referencepoint(HypervDiskData hypervDiskData, string vid)
        {
            string element = hypervDiskData.snapshotId;
            List<string> lstResilienceChangeIds = new List<string>();
            try
            {
                writetrace("Enetered convert_referencepoint element :: " + element);
                writetrace("Enetered convert_referencepoint vid " + vid);
                var mgmtScope = new ManagementScope(@"root\virtualization\v2");
                var mgmtScope2 = new ManagementScope(@"\\.\root\virtualization\v2");

                var vmManagementService = WmiUtilities.GetVirtualMachineSnapshotService(mgmtScope);


                // Snapshot settings are reached through the snapshot service's
                // Msvm_VirtualSystemsettingData association, and every matching entry is handled,
                // not just the first.
                var searcher = vmManagementService.GetRelated("Msvm_VirtualSystemsettingData");
                foreach (ManagementObject vmCollection in searcher)
                {
                    var properties1 = vmCollection.Properties;
                    var name = (string)vmCollection["ElementName"];
                    ManagementObject referencepoint = null;
                    var virtualsystemidentifier = (string)vmCollection["VirtualSystemIdentifier"];

                    if ((element.ToLower().ToString() == name.ToLower().ToString()) && (virtualsystemidentifier.ToLower().ToString() == vid.ToLower().ToString()))
                    {
                        vmCollection.GetRelated("Msvm_VirtualSystemSettingData");
                        writetrace("Getting MethodParameters for ConvertToReferencePoint");
                        ManagementBaseObject inParams = vmManagementService.GetMethodParameters("ConvertToReferencePoint");
                        inParams["AffectedSnapshot"] = vmCollection;

                        ManagementBaseObject outParams = vmManagementService.InvokeMethod("ConvertToReferencePoint", inParams, null);
                        writetrace(string.Format("Job return value : {0}", (UInt32)outParams["ReturnValue"]));

                        // The ids are only readable from the job's related
                        // Msvm_VirtualSystemReferencePoint objects. A direct return of 0 yields no
                        // reference point, so no ids are collected for it.
                        if ((UInt32)outParams["ReturnValue"] == 4096) // Async job started
                        {
                            writetrace("convert_referencepoint is returned 4096");
                            // Check to see if job is created, if it's still running then wait for it to finish.
                            if (WmiUtilities.ValidateOutput(outParams, mgmtScope))
                            {
                                var job = new ManagementObject((string)outParams["Job"]);
                                writetrace("convert_referencepoint Job was success");
                                foreach (var referencepoint2 in job.GetRelated("Msvm_VirtualSystemReferencePoint"))
                                {
                                    referencepoint = (ManagementObject)referencepoint2; //This is the object you're looking for!!!
                                    var properties = referencepoint.Properties;

                                    string[] resilienceChangeids = (string[])referencepoint["ResilientChangeTrackingIdentifiers"];
                                    for (int resilenceChangeIdsLoop = 0; resilenceChangeIdsLoop < resilienceChangeids.Length; resilenceChangeIdsLoop++)
                                    {
                                        // Empty ids are dropped, so the list holds only usable
                                        // change tracking ids.
                                        if (resilienceChangeids[resilenceChangeIdsLoop].Length > 0)
                                        {
                                            writetrace("Entered resilence_changeid element " + element);
                                            lstResilienceChangeIds.Add(resilienceChangeids[resilenceChangeIdsLoop]);
                                            writetrace("Enetered resilence_changeid vid " + resilienceChangeids[resilenceChangeIdsLoop]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                writetrace("PS::Refer Validate Output Error Message for convert_referencepoint");
                            }
                        }
                        else if ((UInt32)outParams["ReturnValue"] == 0)
                        {
                            writetrace("PS::convert_referencepoint JOB success");
                        }
                        else
                        {
                            writetrace("PS::convert_referencepoint JOB failure");
                        }

                        // Delete reference point after operation is complete
                        if (referencepoint != null)
                        {
                            writetrace("Entered destroy_referencepoint element " + element);
                            writetrace("Entered destroy_referencepoint  " + referencepoint);
                            // The reference point is destroyed only when
                            // HyperVSplit.Instance.isBackupOperationCompleted is set. Otherwise it
                            // stays in place after this call.
                            if (HyperVSplit.Instance.isBackupOperationCompleted)
                            {
                                var result = destroy_referencepoint(referencepoint);
                                writetrace(string.Format("PS::destroy_referencepoint result:{0}", result));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in convert_referencepoint  " + ex.ToString());
            }
            return lstResilienceChangeIds;
        }


        /// <summary>
        /// Converts the snapshot named element of VM vid into a reference point, then destroys that
        /// reference point, and reports whether the destroy succeeded. It returns true straight
        /// away when the conversion returns 0. It returns false for other failures, when nothing
        /// matches, or on an exception.
        /// </summary>
        private static bool Delete_RestoreRecoveryPoint(string element, string vid)
        {
            bool deleted = false; ;
            var lstResilienceChangeIds = new List<string>();
            try
            {
                writetrace("Enetered Delete_RestoreRecoveryPoint element :: " + element);
                writetrace("Enetered Delete_RestoreRecoveryPoint vid " + vid);
                var mgmtScope = new ManagementScope(@"root\virtualization\v2");
                var mgmtScope2 = new ManagementScope(@"\\.\root\virtualization\v2");

                var vmManagementService = WmiUtilities.GetVirtualMachineSnapshotService(mgmtScope);


                var searcher = vmManagementService.GetRelated("Msvm_VirtualSystemsettingData");
                foreach (ManagementObject vmCollection in searcher)
                {
                    var properties1 = vmCollection.Properties;
                    var name = (string)vmCollection["ElementName"];
                    ManagementObject referencepoint = null;
                    var virtualsystemidentifier = (string)vmCollection["VirtualSystemIdentifier"];

                    if ((element.ToLower().ToString() == name.ToLower().ToString()) && (virtualsystemidentifier.ToLower().ToString() == vid.ToLower().ToString()))
                    {
                        vmCollection.GetRelated("Msvm_VirtualSystemSettingData");
                        writetrace("Getting MethodParameters for ConvertToReferencePoint in Delete_RestoreRecoveryPoint");
                        ManagementBaseObject inParams = vmManagementService.GetMethodParameters("ConvertToReferencePoint");
                        inParams["AffectedSnapshot"] = vmCollection;

                        ManagementBaseObject outParams = vmManagementService.InvokeMethod("ConvertToReferencePoint", inParams, null);
                        writetrace(string.Format("Job return value : {0}", (UInt32)outParams["ReturnValue"]));

                        // Check to see if job is created
                        if ((UInt32)outParams["ReturnValue"] == 4096) // Async job started
                        {
                            writetrace("ConvertToReferencePoint JOB in Delete_RestoreRecoveryPoint has returned 4096");
                            if (WmiUtilities.ValidateOutput(outParams, mgmtScope))
                            {
                                ManagementObject Job = new ManagementObject((string)outParams["Job"]);
                                writetrace("PS::ConvertToReferencePoint JOB in Delete_RestoreRecoveryPoint success");
                                foreach (ManagementObject referencepoint2 in Job.GetRelated("Msvm_VirtualSystemReferencePoint"))
                                {
                                    referencepoint = referencepoint2; //This is the object you're looking for!!!
                                    var properties = referencepoint.Properties;
                                    string[] resilienceChangeids = (string[])referencepoint["ResilientChangeTrackingIdentifiers"];
                                    // The destroy runs inside this loop, so a reference point with
                                    // an empty id array is never destroyed and deleted stays
                                    // false. The break limits it to one destroy per reference
                                    // point.
                                    for (int resilenceChangeIdsLoop = 0; resilenceChangeIdsLoop < resilienceChangeids.Length; resilenceChangeIdsLoop++)
                                    {
                                        if (referencepoint != null)

                                        {
                                            writetrace("Entered destroy_referencepoint element " + element);
                                            writetrace("Entered destroy_referencepoint  " + referencepoint);

                                            deleted = destroy_referencepoint(referencepoint);
                                            break;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                writetrace("PS::Delete_RestoreRecoveryPoint Convert reference Job: Refer Validate Output Error Message");
                            }
                        }
                        else if ((UInt32)outParams["ReturnValue"] == 0)
                        {
                            writetrace("PS::Delete_RestoreRecoveryPoint success");
                            deleted = true;
                            return deleted;
                        }
                        else
                        {
                            writetrace("PS::Delete_RestoreRecoveryPoint Job Failed");
                            deleted = false;
                            return deleted;
                        }
                        // Only the first matching snapshot is handled; the method returns as soon
                        // as it has been processed.
                        return deleted;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in Delete_RestoreRecoveryPoint  " + ex.ToString());
            }
            return deleted;
        }
        /// <summary>
        /// Returns string.Empty when the file is missing, the key is absent or reading fails. The
        /// value argument is not used as a default; it only appears in the error trace.
        /// </summary>
        public static string readini(string inipath, string section, string key, string value)
        {
            string str = string.Empty;
            try
            {
                if (File.Exists(inipath))
                {
                    INIFile vmbackupini = new INIFile(inipath);
                    str = vmbackupini.GetValue(section, key, string.Empty);
                }
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error in readini - section: {0}, value: {1}, error: {2}", section, value, ex));
            }
            return str;
        }
        public static string getlastindexvhd(string vhdpath)
        {
            try
            {
                // Returns the text after the last backslash, so "D:\VM\a.vhdx" gives "a.vhdx". A
                // path with no backslash gives an empty string rather than the input, and a null
                // path ends in the catch with an empty string.
                var lastBackslashIndex = vhdpath.LastIndexOf('\\');
                return lastBackslashIndex >= 0 ? vhdpath.Substring(lastBackslashIndex + 1) : string.Empty;
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error in getlastindexvhd: {0}", ex));
                return string.Empty;
            }
        }
        public static string getdirindexvhd(string vhdpath)
        {
            try
            {
                // Returns the text before the last backslash, so "D:\VM\a.vhdx" gives "D:\VM". A
                // path with no backslash gives an empty string.
                var lastBackslashIndex = vhdpath.LastIndexOf('\\');
                return lastBackslashIndex >= 0 ? vhdpath.Substring(0, lastBackslashIndex) : string.Empty;
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error in getdirindexvhd: {0}", ex));
                return string.Empty;
            }
        }



        public static void DeleteBackupsetfolder(string Folderpath)
        {
            if (!Directory.Exists(Folderpath))
            {
                return;
            }

            // Tries up to 7 times, one second apart, and stops as soon as the folder is gone. An
            // exception on the seventh try is rethrown, but a folder that still exists after seven
            // tries without an exception leaves the method silently.
            for (int ri = 0; ri < 7; ri++)
            {
                try
                {
                    ForceDeleteDirectory(Folderpath);
                    if (!Directory.Exists(Folderpath))
                    {
                        break;
                    }
                    Thread.Sleep(1 * 1000);
                }
                catch
                {
                    if (ri == 6)
                        throw;
                    Thread.Sleep(1 * 1000);
                }
            }


        }

        /// <summary>
        /// Clears attributes and deletes files folder by folder, then removes the whole tree with
        /// Delete(true). Every failure is ignored, so callers have to check afterwards whether the
        /// folder still exists.
        /// </summary>
        public static void ForceDeleteDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            var dirInfo = new DirectoryInfo(path);
            // An explicit stack walks subfolders without recursion. Files are removed as folders
            // are popped, and emptied folders are left for the final recursive delete.
            var dirsToDelete = new Stack<DirectoryInfo>();
            dirsToDelete.Push(dirInfo);

            while (dirsToDelete.Count > 0)
            {
                var currentDir = dirsToDelete.Pop();
                try
                {
                    // Resetting attributes to Normal clears read-only and similar flags that would
                    // otherwise block the deletes.
                    currentDir.Attributes = FileAttributes.Normal;
                    foreach (var dir in currentDir.GetDirectories())
                    {
                        dirsToDelete.Push(dir);
                    }
                    foreach (var file in currentDir.GetFiles())
                    {
                        try
                        {
                            file.Attributes = FileAttributes.Normal;
                            file.Delete();

                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            try
            {
                dirInfo.Delete(true);
            }
            catch
            {
            }
        }
        /// <summary>
        /// progressFilePath is used as the base folder containing IBCOMMON. The method writes the
        /// whole-run percentage from the bytes done by earlier operations (HypervBackupSize.txt)
        /// plus doneBytes in this one, over the total in HypervTotalSize.txt.
        /// </summary>
        private static void PublishBackupPercentage(string progressFilePath, long doneBytes)
        {
            try
            {
                var commonDir = progressFilePath + @"\IBCOMMON\";
                var totalSizePath = commonDir + "HypervTotalSize.txt";
                var backupSizePath = commonDir + "HypervBackupSize.txt";
                var outPath = commonDir + "HypervProgressPercentage.txt";

                // Total bytes covering the whole backup run.
                long totalBytes = 0;
                var totalText = ReadTextOrNull(totalSizePath);
                // A missing, non-numeric, zero or negative total leaves
                // HypervProgressPercentage.txt as it was, which also avoids dividing by zero.
                if (totalText == null || !long.TryParse(totalText.Trim(), out totalBytes) || totalBytes <= 0)
                {
                    // Total is not reliable; leave the displayed value untouched.
                    return;
                }

                // Sizes of disks completed by earlier operations of this run.
                // HypervBackupSize.txt may be missing or unreadable: count as 0
                // and keep going with the files processed in this operation.
                long priorBytes = 0;
                var priorText = ReadTextOrNull(backupSizePath);
                if (priorText != null)
                {
                    long.TryParse(priorText.Trim(), out priorBytes);
                }

                // Integer division truncates. For example, total 1000, prior 300 and done 254 give
                // 554 * 100 / 1000 = 55. The result is then clamped to the range 0 to 100.
                var percentage = (priorBytes + doneBytes) * 100L / totalBytes;
                if (percentage < 0)
                {
                    percentage = 0;
                }
                if (percentage > 100)
                {
                    percentage = 100;
                }

                // Retry a few times in case the reader is mid-read and the
                // replacement is momentarily blocked.
                var expectedText = percentage.ToString();
                // Each attempt writes and then reads the value back. It stops at the first match
                // and otherwise tries up to 5 times, 100 ms apart.
                for (int attempt = 0; attempt < 5; attempt++)
                {
                    WriteProgressValue(outPath, percentage);
                    var writtenText = ReadTextOrNull(outPath);
                    if (writtenText != null && writtenText.Trim() == expectedText)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                // Periodic display update only; the next poll retries.
            }
        }

        /// <summary>
        /// Returns null for both a missing file and a read failure, so callers can tell "no value"
        /// from an empty file.
        /// </summary>
        private static string ReadTextOrNull(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Puts back a value captured with ReadTextOrNull: null deletes the file so that "absent"
        /// is restored, and any other text overwrites it.
        /// </summary>
        private static void RestoreTextFile(string path, string text)
        {
            try
            {
                if (text == null)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                else
                {
                    File.WriteAllText(path, text);
                }
            }
            catch (Exception)
            {
                // Best-effort restore of a display value.
            }
        }

        /// <summary>
        /// Returns the process's cumulative WriteTransferCount, the bytes written by all of its
        /// I/O, or -1 when the counters cannot be read.
        /// </summary>
        private static long GetCurrentProcessWriteBytes()
        {
            try
            {
                IO_COUNTERS counters;
                using (var proc = Process.GetCurrentProcess())
                {
                    if (GetProcessIoCounters(proc.Handle, out counters))
                    {
                        return (long)counters.WriteTransferCount;
                    }
                }
            }
            catch (Exception)
            {
                // Counter unavailable; callers treat -1 as invalid.
            }
            return -1;
        }

        /// <summary>
        /// Returns the bytes written by this process since the startWriteBytes baseline, capped at
        /// totalBytes when that is positive. For example, start 5000, current 8000 and total 2000
        /// give 3000, capped to 2000. A -1 baseline, or a current value of -1 or below the
        /// baseline, gives 0. Every write by the process is counted, not only the restore copy.
        /// </summary>
        private static long GetRestoreCopiedBytes(long startWriteBytes, long totalBytes)
        {
            var currentWriteBytes = GetCurrentProcessWriteBytes();
            if (startWriteBytes < 0 || currentWriteBytes < startWriteBytes)
            {
                return 0;
            }

            var copiedBytes = currentWriteBytes - startWriteBytes;
            if (totalBytes > 0 && copiedBytes > totalBytes)
            {
                copiedBytes = totalBytes;
            }

            return copiedBytes;
        }
        /// <summary>
        /// Adds up the lengths of changed regions for every disk to back up, using hypervdisk.exe
        /// GetVirtualDiskInformation between each disk's last backed-up snapshot id and its current
        /// change id. It returns -1 as soon as any disk's total cannot be known, and the finally
        /// block removes the helper's output files.
        /// </summary>
        private long GetIncrementalChangedBytes(string vmid, string inipath, Hashtable diskcolletion, string backuploc)
        {
            long totalBytes = 0;
            var changeFilePath = backuploc + @"\changefile.txt";
            var statusFilePath = backuploc + @"\hyperop.txt";
            try
            {
                // readini returns string.Empty when the value is missing.
                var snapshotFound = readini(inipath, vmid, "Snapshot_found", "") == "true";
                bool isMerge = false;

                foreach (DictionaryEntry entry in diskcolletion)
                {
                    List<string> disks = new List<string>();
                    var diskKey = entry.Key.ToString();
                    if (!snapshotFound)
                    {
                        disks.Add(diskKey);
                    }
                    else
                    {
                        // With a snapshot, only disks whose key (backslashes removed, so
                        // "C:\VMs\a.vhdx" becomes "C:VMsa.vhdx") has a stored id are counted.
                        if (readini(inipath, vmid, diskKey.Replace("\\", ""), "") != "")
                        {
                            disks.Add(diskKey);
                        }
                    }

                    var chaindisk = entry.Value.ToString();

                    // When an entry's value differs from its key, the value is a ch_6-separated
                    // chain of further disks, and each non-empty part is added.
                    if (diskKey != chaindisk)
                    {
                        foreach (var disktocopy in Regex.Split(chaindisk, ch_6.ToString()))
                        {
                            isMerge = true;

                            if (disktocopy != "")
                            {
                                disks.Add(disktocopy);
                            }
                        }
                    }

                    // isMerge and the forced snapshotFound are never reset within the loop. Once
                    // any entry carries a chain, every later entry also uses the snapshot rule and
                    // the merge skip below.
                    if (isMerge)
                    {
                        snapshotFound = true;
                    }

                    foreach (var disktocopy in disks)
                    {
                        // Merge-chain disks without a recorded snapshot id are skipped.
                        var lastBackedUpSnapshotOfDisk = readini(inipath, vmid, disktocopy.Replace("\\", ""), "");
                        if (isMerge && lastBackedUpSnapshotOfDisk == "")
                        {
                            continue;
                        }

                        string diskChangeId = "";
                        string diskResilienceChangeId = "";
                        GetVirtualHardDiskInfo_ForBackup(disktocopy, ref diskChangeId, ref diskResilienceChangeId);
                        // Without a current change id there is no end point for the query, so the
                        // total is unknown.
                        if (diskChangeId.Length == 0)
                        {
                            return -1;
                        }

                        // Old output is removed before each run so a previous disk's result is
                        // never read as this disk's result.
                        if (File.Exists(changeFilePath))
                        {
                            File.Delete(changeFilePath);
                        }
                        if (File.Exists(statusFilePath))
                        {
                            File.Delete(statusFilePath);
                        }

                        // Example: GetVirtualDiskInformation "C:\VMs\a.vhdx" <lastId> <currentId>
                        // "D:\bk"\changefile.txt. The tool runs from backuploc, and executeprocess
                        // blocks until it exits or is killed on cancel.
                        var cmdline = "GetVirtualDiskInformation \"" + disktocopy + "\" " + lastBackedUpSnapshotOfDisk + " " + diskChangeId + " \"" + backuploc + "\"" + @"\changefile.txt";
                        executeprocess(backuploc + @"\hypervdisk.exe", cmdline);

                        // A missing or non-success status, or a missing
                        // changefile.txt, means the ranges could not be read.
                        var statusValue = File.Exists(statusFilePath)
                            ? File.ReadAllText(statusFilePath).Trim().ToLower()
                            : "";
                        if (statusValue != "success" || !File.Exists(changeFilePath))
                        {
                            writetrace("[vm_backup][Incremental Backup][Progress] Could not read the changed ranges of " + disktocopy + ", total unknown");
                            return -1;
                        }

                        // Only positive region lengths are added, so empty or malformed regions do
                        // not reduce the total.
                        foreach (var region in ReadChangeFile(changeFilePath))
                        {
                            if (region.Length > 0)
                            {
                                totalBytes += region.Length;
                            }
                        }
                    }
                }
                return totalBytes;
            }
            catch (Exception ex)
            {
                writetrace("[vm_backup][Incremental Backup][Progress] Error while calculating changed bytes: " + ex.Message);
                // An exception anywhere gives -1, which callers read as the same "unknown total"
                // as a failed tool run.
                return -1;
            }
            finally
            {
                // Do not leave the estimation pass's changefile.txt and
                // hyperop.txt behind in the backup directory.
                try
                {
                    if (File.Exists(changeFilePath))
                    {
                        File.Delete(changeFilePath);
                    }
                }
                catch (Exception)
                {
                    // Best effort cleanup only.
                }
                try
                {
                    if (File.Exists(statusFilePath))
                    {
                        File.Delete(statusFilePath);
                    }
                }
                catch (Exception)
                {
                    // Best effort cleanup only.
                }
            }
        }

        private static void WriteProgressValue(string path, long value)
        {
            // Write to a temporary file first and then replace, so a reader
            // polling the output file never sees a half-written value.
            var tempPath = path + ".tmp";
            // If writing the temporary file throws, the exception reaches the caller.
            // PublishBackupPercentage catches it.
            File.WriteAllText(tempPath, value.ToString());
            try
            {
                if (File.Exists(path))
                {
                    // File.Replace needs an existing destination, so the first write moves the
                    // temporary file into place instead.
                    File.Replace(tempPath, path, null);
                }
                else
                {
                    File.Move(tempPath, path);
                }
            }
            catch (Exception)
            {
                // On failure the temporary file is removed and the error is swallowed. The
                // previous value stays, and the caller's read-back sees the mismatch.
                try
                {
                    File.Delete(tempPath);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void executeprocess(string exepath, string strcmdline, long backedupSize = 0)
        {
            // This check sits outside the try, so a blank path throws ArgumentNullException to the
            // caller without being logged.
            if (string.IsNullOrWhiteSpace(exepath))
                throw new ArgumentNullException("exepath");

            try
            {
                var startInfo = new ProcessStartInfo(exepath, strcmdline)
                {
                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,
                    Verb = "runas",
                    RedirectStandardOutput = true
                };

                using (var exep = Process.Start(startInfo))
                {
                    // Standard output is redirected and read asynchronously with an empty handler,
                    // so the child's output is consumed and it does not stall on a full pipe.
                    exep.OutputDataReceived += (s, ev) => { };
                    exep.BeginOutputReadLine();
                    var localPath = get_iblocalpath();
                    long totalSize = 0;

                    // Read total size upfront
                    try
                    {
                        var totalSizeFile = Path.Combine(localPath, "IBCOMMON", "HypervTotalSize.txt");
                        if (File.Exists(totalSizeFile))
                        {
                            // The total is read once before polling, so later changes to
                            // HypervTotalSize.txt are not seen. A bad value is only logged and
                            // leaves totalSize at 0, which turns off the percentage update.
                            totalSize = Convert.ToInt64(File.ReadAllText(totalSizeFile));
                        }
                    }
                    catch (Exception ex)
                    {
                        writetrace("Error reading total size: " + ex.Message);
                    }

                    // Polls every 100 ms until the child exits.
                    while (!exep.HasExited)
                    {
                        if (checkforcancel())
                        {
                            // cancelSplitOp is set before the child is killed.
                            HyperVSplit.Instance.cancelSplitOp = true;
                            writetrace("Checkforcancel returned true");
                            try { exep.Kill(); exep.WaitForExit(); } catch (Exception ex) { writetrace("Error killing process: " + ex.Message); }
                            break;
                        }
                        else if (strcmdline.StartsWith("RawIO"))
                        {
                            try
                            {
                                var progressFilePath = Path.Combine(localPath, "IBCOMMON", "HypervProgress.txt");
                                if (File.Exists(progressFilePath))
                                {
                                    writetrace("from rawio executeprocess");
                                    long backedupFilesSize = 0;
                                    string backedupFilesSizeFile = Path.Combine(localPath, "IBCOMMON", "HypervBackupSize.txt");
                                    if (File.Exists(backedupFilesSizeFile))
                                    {
                                        backedupFilesSize = Convert.ToInt64(File.ReadAllText(backedupFilesSizeFile));
                                    }

                                    var progressValue = File.ReadAllText(progressFilePath);
                                    // Progress adds three sources: earlier operations from
                                    // HypervBackupSize.txt, the caller's backedupSize, and the
                                    // child's own count in HypervProgress.txt. For example, 2000 +
                                    // 1000 + 500 over a total of 10000 writes "35".
                                    long totalProcessedBytes = backedupFilesSize + backedupSize + Convert.ToInt64(progressValue);

                                    if (totalSize > 0)
                                    {
                                        // The percentage is written straight to the file, not
                                        // through WriteProgressValue, and it is only written when
                                        // the total is positive.
                                        File.WriteAllText(Path.Combine(localPath, "IBCOMMON", "HypervProgressPercentage.txt"),
                                            (totalProcessedBytes * 100 / totalSize).ToString());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                writetrace("Exception in progress update: " + ex.Message);
                            }
                        }

                        Thread.Sleep(100);
                    }

                    // After a cancel-driven break, the process has been killed and waited for
                    // before ExitCode is read.
                    writetrace($"Process {exepath} exited with code: {exep.ExitCode}");
                }
            }
            catch (Exception e)
            {
                writetrace("Error in executeprocess: " + e.Message);
                // After logging, the exception is rethrown so failures to start or watch the tool
                // reach the caller.
                throw;
            }
        }

        public static void executeprocess_restore(string exepath, string strcmdline, string progressDestination = null)
        {
            try
            {
                var startInfo = new ProcessStartInfo(exepath, strcmdline)
                {
                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,
                    Verb = "runas",
                    RedirectStandardOutput = true
                };
                var localPath = get_iblocalpath();
                // CopyProgressFallback is built from HypervProgress.txt and the optional
                // destination. It is polled on every loop pass and completed after the process
                // exits.
                var fallbackProgress = new CopyProgressFallback(
                    Path.Combine(localPath, "IBCOMMON", "HypervProgress.txt"),
                    progressDestination);
                var proc = Process.Start(startInfo);
                proc.OutputDataReceived += (s, ev) => { };
                proc.BeginOutputReadLine();
                // The do-while always sleeps and polls at least once, even when the process exits
                // immediately.
                do
                {
                    Thread.Sleep(100);
                    fallbackProgress.Poll();
                    if (checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore >> Cancelled by User");
                        // On a cancel, the result "cancelled" is written, the process is killed
                        // and waited for, the rollbackManager actions run, and rollbackManager is
                        // cleared. Rollback errors are only logged.
                        writerestoreresult("cancelled");
                        proc.Kill();
                        proc.WaitForExit();
                        rollbackManager.Rollback();
                        if (rollbackManager.HasErrors)
                        {
                            writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
                        }
                        rollbackManager.Clear(false);
                    }
                } while (!proc.HasExited);
                // Complete runs only on the normal path. If an exception is thrown, it is skipped
                // along with the exit code log.
                fallbackProgress.Complete();
                writetrace("New Process:" + exepath + " value: " + Convert.ToString(proc.ExitCode));
            }
            catch (Exception e)
            {
                // All exceptions, including a failure to start the process, are only logged. The
                // caller cannot tell whether the tool ran.
                writetrace("Error in executeprocess" + e.ToString());
            }
        }

        /// <summary>
        /// Connects the scope and returns the first instance of the named WMI class. It returns
        /// null when the class has no instances or any step fails.
        /// </summary>
        public static ManagementObject GetServiceObject(ManagementScope scope, string serviceName)
        {
            try
            {
                //Connect to the C# WMI Management Scope 
                scope.Connect();
                //Create the path for WMI using the provided .Net Class Name 
                ManagementPath wmiPath = new ManagementPath(serviceName);
                using (ManagementClass wmiClass = new ManagementClass(scope, wmiPath, null))
                {
                    //Remember to Dispose of the Obects for memory management!! 
                    using (ManagementObjectCollection wmiObjectCollection = wmiClass.GetInstances())
                        foreach (ManagementBaseObject virtualMachineServiceObject in wmiObjectCollection)
                        {
                            return virtualMachineServiceObject as ManagementObject;
                        }
                }
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error in GetServiceObject: {0}", ex));
            }

            return null;
        }

        /**
        * Gets the current User Account details
        * @return String defines Current Usser Account Details
        **/
        private static string GetCurrentUserAccountDetails()
        {
            try
            {
                string accountDetails = WindowsIdentity.GetCurrent().Name;
                writetrace("Current User: " + accountDetails);

                return accountDetails;
            }
            catch (Exception e)
            {
                writetrace(string.Format("Exception getting User Account: {0}", e));
                return string.Empty;
            }

        }
    }
}
