/*
 * Restores a backed-up Hyper-V virtual machine, or only its virtual disks, from a backup folder,
 * and checks whether a backup folder can be used as a restore source. ExpressVMRestore reads the
 * user's choices from the wizard ini and builds a map of disk names to sizes. On the VM path it
 * also uses the backup's backup.ini, stores virtual capacities in the shared
 * expressBackupDiskVirtualSize field and creates or reuses a VM. It then checks free space and
 * hands the disk mapping to RestoreDiskFromMappedDisk. Cancellation is polled between stages, and
 * undo actions are queued on rollbackManager.
 */
namespace Hyperv
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Management.Automation;
    using System.Security.Principal;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using HypervBackup;

    public partial class vmbackup
    {
        /// <summary>
        /// Returns true only when the disks were restored; a failed power-on after that still
        /// counts as success. Outcomes are reported through writerestoreresult as "success",
        /// "cancelled" or "failed:: reason".
        /// </summary>
        public bool ExpressVMRestore(string vmname, string vmid, string backupfolder, string wizardIni)
        {
            // The capacity map is a shared field, so it is emptied first to keep sizes from an
            // earlier run out of this run's log lines.
            expressBackupDiskVirtualSize.Clear();
            // Its fields are set only after a VM has been created, so rollbacks before that point
            // receive defaults here.
            ExpressCreateVMDetails currExpressCreateVMDetails = new ExpressCreateVMDetails();

            try
            {
                writetrace("Entered Express vm restore for vmname: " + vmname + ", vmid: " + vmid + ", backupfolder: " + backupfolder + ", Config: " + wizardIni);
                // Resets the flag so a cancel left over from an earlier run does not stop this one
                // straight away.
                isCancelinProgress = false;
                writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
                // Queues a "start vmms" (Hyper-V Virtual Machine Management service) action before
                // anything else, so every later rollback in this method includes it.
                rollbackManager.Register("Service Start", () =>
                {
                    executecancel_restore("net.exe", "start vmms", true);
                });

                // Nothing has been changed yet, so the queued steps are cleared here instead of
                // being rolled back.
                if (isCancelinProgress || checkforRestorecancel())
                {
                    writetrace("Returning ExpressVMRestore for vmname: " + vmname + " >> Cancelled by User");
                    isCancelinProgress = true;
                    writerestoreresult("cancelled");
                    rollbackManager.Clear(isCancelinProgress);
                    return false;
                }

                // Wizard selections (express simple restore path)
                if (!File.Exists(wizardIni))
                {
                    writetrace("Wizard Selection details file cannot be found");
                    writerestoreresult("failed:: Cannot confirm user selection");
                    return false;
                }

                DirectoryInfo backupfolderDIR = new DirectoryInfo(backupfolder);
                string selectedVMName = backupfolderDIR.Name;
                bool restoreAsVM = false, powerOffBeforeRestore = false, powerOnAfterRestore = false, overwriteExisting = false;
                string selectedSubType = string.Empty, destinationPath = string.Empty, overwriteTargetVM = string.Empty;
                string restoredNewVMID = string.Empty;
                long totalAvailableSpaceToRestore = 0;
                Dictionary<string, long> AllDicSizes = new Dictionary<string, long>();
                Dictionary<string, string> currMappedRestore = new Dictionary<string, string>();

                try
                {
                    // Only a restoreType value containing "VirtualEnvironment" selects the VM
                    // path; any other value, including an empty one, selects the disk-only path.
                    restoreAsVM = ReadIniFile(wizardIni, "Streaming", "restoreType").Contains("VirtualEnvironment");

                    if (restoreAsVM)
                    {
                        // Powering off is the default; only a BehaviourOptions value containing
                        // "IgnoreAndContinue" turns it off.
                        powerOffBeforeRestore = !ReadIniFile(wizardIni, "Streaming", "BehaviourOptions").Contains("IgnoreAndContinue");
                        powerOnAfterRestore = ReadIniFile(wizardIni, "Streaming", "PowerOnAfterRestore").Contains("True");
                        overwriteExisting = ReadIniFile(wizardIni, "Streaming", "OverwriteExistingVMs").Contains("True");
                        // When overwriting, the target is the VM named like the backup folder's
                        // last segment. Otherwise the SelectedVM key of that name gives the
                        // target, with surrounding backslashes and quotes removed, e.g.
                        // "\"NewVM\"" becomes NewVM.
                        overwriteTargetVM = overwriteExisting ? selectedVMName : ReadIniFile(wizardIni, "SelectedVM", selectedVMName).Trim().TrimStart(new char[] { '\\', '\"' }).TrimEnd(new char[] { '\\', '\"' });
                    }
                    else
                    {
                        // The subtype is appended to each disk's base name in the destination
                        // mapping below, so it acts as the new file extension.
                        selectedSubType = ReadIniFile(wizardIni, "Streaming", "subType").Trim().TrimStart(new char[] { '\\', '\"' }).TrimEnd(new char[] { '\\', '\"' });
                        destinationPath = ReadIniFile(wizardIni, "Streaming", "destination").Trim().TrimStart(new char[] { '\\', '\"' }).TrimEnd(new char[] { '\\', '\"' });
                    }
                }
                catch (Exception ex)
                {
                    writetrace("Wizard Selection details cannot be parsed: " + ex.Message);
                    writerestoreresult("failed:: User selection cannot be processed");
                    return false;
                }

                // Backup metadata (must exist for VM path)
                if (!File.Exists(Path.Combine(backupfolder, "backup.ini")) & restoreAsVM)
                {
                    writetrace("backup.ini file cannot be found");
                    writerestoreresult("failed:: File Missing " + Path.Combine(backupfolder, "backup.ini"));
                    return false;
                }

                // Parse in backup.ini
                try
                {
                    // Get List of total backup files (all .vhd* files inside backup folder)
                    if (!restoreAsVM)
                    {
                        // The "*.vhd*" pattern also matches names such as ".vhdx.tmp", so the
                        // case-sensitive EndsWith test keeps only names ending exactly in ".vhd"
                        // or ".vhdx". Because subfolders are searched too, two files with the same
                        // name make Add throw, and the catch below reports this as a parse
                        // failure.
                        foreach (FileInfo fi in backupfolderDIR.EnumerateFiles("*.vhd*", SearchOption.AllDirectories).ToArray())
                        {
                            if (fi.Name.EndsWith(".vhdx") || fi.Name.EndsWith(".vhd"))
                            {
                                totalAvailableSpaceToRestore += fi.Length;
                                AllDicSizes.Add(fi.Name, fi.Length);
                                // For example, "data.vhdx" with destination D:\Restore and subtype
                                // ".vhd" maps to D:\Restore\data.vhd.
                                currMappedRestore.Add(fi.Name, Path.Combine(destinationPath, Path.GetFileNameWithoutExtension(fi.Name) + selectedSubType));
                            }
                        }
                    }
                    else
                    {
                        string iniFilePath = Path.Combine(backupfolder, "backup.ini");
                        string backupConfigVersion = ReadIniFile(iniFilePath, "VMDET", "Configversion");
                        string backupDisks = ReadIniFile(iniFilePath, "Allvhds", "list");
                        // On the VM path the disk list decides which files are restored, so an
                        // empty list stops the restore.
                        if (string.IsNullOrWhiteSpace(backupDisks))
                        {
                            writetrace("VHD List Empty, Failure to map");
                            writerestoreresult("failed:: Associated VHD List could not be determined");
                            return false;
                        }

                        // Splits the list on the ch_6 separator into disk file names; empty
                        // entries can result and are skipped by the warning loop below.
                        string[] backupDiskset = Regex.Split(backupDisks, ch_6.ToString());
                        // get the associated vhds from the Files in folder
                        // store it in dictionary
                        foreach (FileInfo fi in backupfolderDIR.EnumerateFiles("*.vhd*", SearchOption.AllDirectories).ToArray())
                        {
                            if (fi.Name.EndsWith(".vhdx") || fi.Name.EndsWith(".vhd"))
                            {
                                // Only files named in backup.ini are counted, matched exactly and
                                // case-sensitively; any other virtual disk in the folder is
                                // ignored.
                                if (backupDiskset.Contains(fi.Name))
                                {
                                    totalAvailableSpaceToRestore += fi.Length;
                                    AllDicSizes.Add(fi.Name, fi.Length);
                                    // Stores the virtual capacity, which is logged below; the file
                                    // length is passed along with the full path.
                                    expressBackupDiskVirtualSize[fi.Name] = GetVirtualDiskCapacity(fi.FullName, fi.Length);
                                }
                            }
                        }
                        // A listed disk that is missing only produces a warning, and the restore
                        // goes on with the disks that were found.
                        foreach (string disk in backupDiskset)
                        {
                            if (!string.IsNullOrWhiteSpace(disk) && !AllDicSizes.ContainsKey(disk))
                            {
                                writetrace("[WARNING] Disk " + disk + " is listed in backup.ini but was not found in " + backupfolder);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    writetrace("backup.ini details cannot be parsed: " + ex.Message);
                    writerestoreresult("failed:: backup.ini cannot be processed");
                    return false;
                }

                writetrace("[ExpressRestore] Mode=" + (restoreAsVM ? (overwriteExisting ? "OverwriteExistingVM" : "RestoreAsNewVM") : "VirtualDiskOnly")
                    + ", SelectedVM=" + selectedVMName + ", Target=" + (restoreAsVM ? overwriteTargetVM : destinationPath) + ", DiskSubType=" + selectedSubType
                    + ", " + string.Format("PowerOffBeforeRestore={0}, PowerOnAfterRestore={1}, Disks={2}, TotalBytes={3}",
                               powerOffBeforeRestore, powerOnAfterRestore, AllDicSizes.Count, totalAvailableSpaceToRestore));
                // Only the VM path fills the capacity map, so disk-only entries are logged without
                // a VirtualSize.
                foreach (var availableBackupDisk in AllDicSizes)
                {
                    long backupVirtualSize;
                    writetrace(string.Format("[ExpressRestore] Backup disk: {0}, Size={1}", availableBackupDisk.Key, availableBackupDisk.Value)
                        + (expressBackupDiskVirtualSize.TryGetValue(availableBackupDisk.Key, out backupVirtualSize) ? string.Format(", VirtualSize={0}", backupVirtualSize) : string.Empty));
                }

                // The VM has still not been created, so clearing the queue is enough.
                if (isCancelinProgress || checkforRestorecancel())
                {
                    writetrace("Returning ExpressVMRestore for vmname: " + vmname + " >> Cancelled by User");
                    isCancelinProgress = true;
                    writerestoreresult("cancelled");
                    rollbackManager.Clear(isCancelinProgress);
                    return false;
                }

                if (restoreAsVM)
                {
                    string newVMIDtmp = string.Empty;
                    bool sysDefaultsWereUsed = false;
                    // Turns the power-off flag back into the behaviour string that the VM creation
                    // step takes.
                    string createBehavior = powerOffBeforeRestore ? "PowerOffAndRestore" : "IgnoreAndContinue";

                    // On the VM path, currMappedRestore and destinationPath start empty and are
                    // filled by this call, so the later space check and disk copy use the
                    // locations it chooses. On failure, newVMIDtmp holds the text that is reported
                    // as the error.
                    if (!Create_HyperV_VM_Express(overwriteTargetVM, Path.Combine(backupfolder, "backup.ini"), ref restoredNewVMID, AllDicSizes, ref newVMIDtmp, ref currMappedRestore,
                        ref destinationPath, ref sysDefaultsWereUsed, createBehavior, !overwriteExisting))
                    {
                        writetrace("VM creation failed");

                        // A cancel during VM creation is reported as "cancelled" rather than as a
                        // creation failure.
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            isCancelinProgress = true;
                            writetrace("Returning ExpressVMRestore for vmname: " + vmname + " >> Cancelled by User");
                            writerestoreresult("cancelled");
                            rollbackManager.Clear(isCancelinProgress);
                            return false;
                        }

                        // No VM details have been recorded yet, so the rollback receives the
                        // default details.
                        RollbackFailedExpressRestore(currExpressCreateVMDetails);
                        writerestoreresult("failed:: VM creation failed for " + overwriteTargetVM + ", error:" + newVMIDtmp);
                        return false;
                    }
                    else
                    {
                        // Recording these details lets the later failure and cancel paths know
                        // that a VM exists and whether it was newly created.
                        currExpressCreateVMDetails.IsRestoreAsVM = true;
                        currExpressCreateVMDetails.IsOverWrite = overwriteExisting;
                        currExpressCreateVMDetails.OriginalVMName = vmname;
                        currExpressCreateVMDetails.CreatedVMName = overwriteTargetVM;
                        currExpressCreateVMDetails.VMID_CreatedVM = restoredNewVMID;
                    }
                }

                // A VM may now exist. A newly created VM (not an overwrite) gets a delete step
                // queued first, then Rollback runs the queued steps and any errors are logged
                // before the queue is cleared.
                if (isCancelinProgress || checkforRestorecancel())
                {
                    if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                    {
                        rollbackManager.Register("5Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM, () =>
                        {
                            remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName);
                        });
                    }
                    writetrace("Returning ExpressVMRestore for vmname: " + vmname + " >> Cancelled by User");
                    isCancelinProgress = true;
                    writerestoreresult("cancelled");
                    rollbackManager.Rollback();
                    if (rollbackManager.HasErrors)
                    {
                        writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
                    }
                    rollbackManager.Clear(isCancelinProgress);
                    return false;
                }

                // "Overwrite in Folder" into an existing VM target may legitimately need zero or small extra space, so the
                // whole-backup check is skipped in that case. "Restore As VM" still needs its full size.
                if (!overwriteExisting || !restoreAsVM)
                {
                    // A negative value means the free space is unknown; the check is then skipped
                    // rather than failing. For example, 50 GB of backup disks against 40 GB free
                    // fails the restore.
                    long availableFreeSpaceDriveToRestoreTo = GetAvailableFreeSpace(destinationPath);
                    if (availableFreeSpaceDriveToRestoreTo < 0)
                    {
                        writetrace("Free space of " + destinationPath + " could not be determined, skipping the space check.");
                    }
                    else if (availableFreeSpaceDriveToRestoreTo < totalAvailableSpaceToRestore)
                    {
                        writetrace("Insufficient Drivespace for Restore.");
                        RollbackFailedExpressRestore(currExpressCreateVMDetails);
                        writerestoreresult(string.Format("failed:: Insufficient Drivespace for Restore. Space Needed for restore is {0}, while available space is {1}", totalAvailableSpaceToRestore, availableFreeSpaceDriveToRestoreTo));
                        return false;
                    }
                }

                // The same cancel handling as above, repeated so that a cancel during the space
                // check also removes a newly created VM.
                if (isCancelinProgress || checkforRestorecancel())
                {
                    if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                    {
                        rollbackManager.Register("6Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM, () =>
                        {
                            remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName);
                        });
                    }
                    writetrace("Returning ExpressVMRestore for vmname: " + vmname + " >> Cancelled by User");
                    isCancelinProgress = true;
                    writerestoreresult("cancelled");
                    rollbackManager.Rollback();
                    if (rollbackManager.HasErrors)
                    {
                        writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
                    }
                    rollbackManager.Clear(isCancelinProgress);
                    return false;
                }

                // Filled by RestoreDiskFromMappedDisk with the reason when the disk restore fails.
                string RestoreMessage = string.Empty;
                // Restore Them And register restore cancel
                if (RestoreDiskFromMappedDisk(ref currMappedRestore, AllDicSizes, ref backupfolder, ref RestoreMessage, ref overwriteExisting, currExpressCreateVMDetails))
                {
                    // EnsureVmTurnedOn is called only for a VM restore with power-on selected, and
                    // a failure to start only adds a warning.
                    if (powerOnAfterRestore && restoreAsVM && !EnsureVmTurnedOn(overwriteTargetVM))
                    {
                        writetrace("[WARNING] VM " + overwriteTargetVM + " was restored but could not be powered on.");
                    }
                    writetrace("Successfully restored VM: " + overwriteTargetVM);
                    writerestoreresult("success");
                    // After success, Clear is used instead of Rollback, so none of the queued undo
                    // steps are run.
                    rollbackManager.Clear(false);
                    return true;
                }
                else
                {
                    // Failure Cases, remove VMs [if created new]
                    // Return message
                    writetrace("Failed to restored disks to VM: " + overwriteTargetVM);
                    RollbackFailedExpressRestore(currExpressCreateVMDetails);
                    // If a cancel was flagged during the disk copy, no "failed" result is written
                    // here.
                    if (!isCancelinProgress)
                    {
                        writerestoreresult("failed:: Failed to restore disks to " + overwriteTargetVM + " with error " + RestoreMessage);
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any unexpected exception rolls back what was recorded and then reaches the
                // generic "failed" result below.
                writetrace("Exception while Express Restore: " + ex.Message + ", Stack: " + ex.StackTrace);
                RollbackFailedExpressRestore(currExpressCreateVMDetails);
            }

            writetrace("End, Failure");
            writerestoreresult("failed");
            rollbackManager.Clear(false);
            return false;
        }

        // Reports why a backup should not be offered as a restore source ("" means it can be used for a restore).
        private bool IsBackupRestorable(string inipath, string vmid, string backupfolder, out string problem)
        {
            // Returns false together with a reason; true always comes with an empty problem,
            // because problem is set only before returning false.
            problem = string.Empty;
            try
            {
                if (!File.Exists(inipath))
                {
                    // Without a backup.ini the backup is still tried.
                    return true;
                }

                // The status is read from the section named by vmid and compared to "failure"
                // ignoring case; a missing or any other status passes.
                if (string.Equals(readini(inipath, vmid, "status", "").Trim(), "failure", StringComparison.OrdinalIgnoreCase))
                {
                    problem = "the backup of this virtual machine is incomplete (it was cancelled or did not finish). Back up the virtual machine again.";
                    return false;
                }

                string diskList = readini(inipath, "Allvhds", "list", "");
                if (string.IsNullOrWhiteSpace(diskList))
                {
                    problem = "the backup has no disk information, so no disk can be restored.";
                    return false;
                }

                // Splits on ch_6 without a regex. Each non-empty name must exist directly in
                // backupfolder, whereas the restore itself also searches subfolders.
                foreach (string disk in diskList.Split(ch_6))
                {
                    if (!string.IsNullOrWhiteSpace(disk) && !File.Exists(backupfolder + "\\" + disk))
                    {
                        problem = "the backup disk '" + disk + "' is missing from the backup folder.";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error while checking counts as restorable, so an unreadable backup.ini does
                // not hide the backup.
                writetrace("[IsBackupRestorable] Could not check the backup, continuing: " + ex.Message);
            }

            return true;
        }
    }
}
