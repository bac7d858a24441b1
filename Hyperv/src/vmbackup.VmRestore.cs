/*
 * Restores a Hyper-V virtual machine from a backup folder described by Hypervbackup.ini, and
 * supplies the static helpers that backup and restore code share: cancel checks against marker
 * files, the trace log, a disk-chain comparison, a parent-disk ini writer and a running backup
 * size total. vm_restore reads the ini and takes one of two routes. If the VM still exists, it
 * copies configuration, snapshot and disk files back over it and re-imports it. If it does not, it
 * rebuilds the VM through one of three new-id procedures. Between nearly every step it polls
 * checkforRestorecancel, and on a cancel it runs the undo actions registered with rollbackManager.
 * Every trace line goes through writetrace, which finds the service folder once through
 * get_iblocalpath and appends to a log in its IBCOMMON subfolder.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Management;
using System.Threading;
using System.Linq;
using System.Management.Automation;
using IDVirtualDiskConvert;
using System.Text;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Reflection;
using System.Management.Automation.Runspaces;
using HypervBackup;
using System.Diagnostics.Eventing.Reader;
namespace Hyperv
{
    /// <summary>
    /// Core Class for Components Level Backup for HyperV-Backup
    /// </summary>
    public partial class vmbackup
    {
        #region vm_restore
        /// <summary>
        /// Returns true only when the chosen restore route finished without failure and no cancel
        /// was seen; each return path writes a result string through writerestoreresult and calls
        /// rollbackManager.Clear. The route depends on checkvmid: a VM that is found gets its files
        /// overwritten in place and is re-imported, while one that is not found gets one of three
        /// new-id restores chosen by ini flags. Any exception in the body falls to the outer catch,
        /// which reports failed and clears without running Rollback.
        /// </summary>
        public bool vm_restore(string vmname, string vmid, string backupfolder)
        {
            try
            {
                writetrace("Entered vm_restore for vmname: " + vmname + ", vmid: " + vmid + ", backupfolder: " + backupfolder);
                // The cancel flag is an instance field, so it is reset here; otherwise a cancel
                // left over from an earlier restore on the same object would end this one at the
                // first check.
                this.isCancelinProgress = false;
                writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                // Registered before any other undo action, so every Rollback below includes
                // starting the vmms service through net.exe.
                rollbackManager.Register("Service Start", () => { 
                    executecancel_restore("net.exe", "start vmms", true);
                });
                // Cancel checks made before anything on disk has changed only clear the manager
                // and do not call Rollback; the later checks, made after files or VMs have been
                // touched, call Rollback first. Each check honours the field and also polls the
                // marker file through checkforRestorecancel.
                if (isCancelinProgress || checkforRestorecancel())
                {
                    writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
                    isCancelinProgress = true;
                    writerestoreresult("cancelled");
                    rollbackManager.Clear(isCancelinProgress);
                    return false;
                }

                // All restore metadata comes from the ini inside the backup folder; backupfolder
                // is expected without a trailing separator, since the file name is appended after
                // a single backslash.
                string inipath = backupfolder + "\\Hypervbackup.ini";
                string RestoreCheckStatus;
                // IsBackupRestorable returns its reason in RestoreCheckStatus, and that text is
                // passed on unchanged after "failed:: " in the result.
                if (!IsBackupRestorable(inipath, vmid, backupfolder, out RestoreCheckStatus))
                {
                    writetrace("vm_restore: " + vmname + " (" + vmid + ") was not restored, " + RestoreCheckStatus + " backupfolder: " + backupfolder);
                    writerestoreresult(string.Concat("failed:: ", RestoreCheckStatus));
                    rollbackManager.Clear(false);
                    return false;
                }

                // Trace only: the disk count splits the Allvhds list on ch_6 and counts only
                // entries that are not blank, so a list ending in a separator is not over-counted.
                writetrace(string.Format("vm_restore: backup of {0} ({1}) checked, status={2}, disks={3}",
                    vmname, vmid,
                    readini(inipath, vmid, "status", ""),
                    readini(inipath, "Allvhds", "list", "").Split(ch_6).Count(x => !string.IsNullOrWhiteSpace(x))));

                ushort oldVmStatus = 0;
                // checkvmid fills oldVmStatus by reference when it finds the VM; true selects the
                // in-place restore below, false selects the new-id restore in the else branch.
                if (checkvmid(vmid, ref oldVmStatus))
                {
                    writetrace("Entered vm_restore for vmname: " + vmname + ", vmid: " + vmid);
                    // Any status other than 3 makes ShutdownVMById run before files are
                    // overwritten; with status 3 the VM is left as it is.
                    if (oldVmStatus != 3)
                    {
                        ShutdownVMById(vmid);
                    }

                    // Set false by any failed copy. Copying continues past a failure so that every
                    // file is attempted, and at the end this flag alone decides between import and
                    // a failed result.
                    bool b_config = true;
                    #region vm configuration files
                    // Without the VirtualMachineFiles list there is nothing to re-import, so the
                    // restore fails here; by this point the VM may already have been shut down,
                    // but nothing has been removed.
                    if (readini(inipath, "Source Config", "VirtualMachineFiles", "").Length > 0)
                    {
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
                            isCancelinProgress = true;
                            writerestoreresult("cancelled");
                            rollbackManager.Clear(isCancelinProgress);
                            return false;
                        }
                        // The existing VM is removed before its files are overwritten and is
                        // brought back only by the import near the end. When any copy fails, that
                        // import does not run and the VM stays removed.
                        remove_vm_new(vmid, vmname);
                    }
                    else
                    {
                        writetrace("configuration/snapshot files not found for " + vmname);
                        writerestoreresult("failed");
                        rollbackManager.Clear(false);
                        return false;
                    }
                    #endregion
                    #region snapshot restore
                    // Two ch_6-separated ini lists are read, Snapshots/configfile and Source
                    // Config/SnapshotFiles; the copy runs only when both are non-empty and hold
                    // the same number of entries.
                    string backedUpSnapshot = readini(inipath, "Snapshots", "configfile", "");
                    string snapShotPath = readini(inipath, "Source Config", "SnapshotFiles", "");
                    if (snapShotPath.Length > 0 && backedUpSnapshot.Length > 0)
                    {
                        // Going by the code rather than the names, splitBackedUpSnap holds the
                        // SnapshotFiles destination paths, and the copy loop reads only this
                        // array; the Snapshots configfile list contributes just its count and
                        // whether each index is non-empty.
                        string[] splitBackedUpSnap = snapShotPath.Split(ch_6);
                        string[] splitSnapShotPath = backedUpSnapshot.Split(ch_6);
                        writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
                            isCancelinProgress = true;
                            writerestoreresult("cancelled");
                            rollbackManager.Clear(isCancelinProgress);
                            return false;
                        }
                        if (splitBackedUpSnap.Length > 0 && splitSnapShotPath.Length > 0)
                        {
                            // A count mismatch only writes a trace and skips every snapshot copy
                            // without clearing b_config, so the restore can still go on to report
                            // success.
                            if (splitBackedUpSnap.Length == splitSnapShotPath.Length)
                            {
                                writetrace("Entered configuration\\Snapshots for vmid: " + vmid);
                                for (int j = 0; j < splitBackedUpSnap.Length; j++)
                                {
                                    if (splitBackedUpSnap[j].Length > 0 && splitSnapShotPath[j].Length > 0)
                                    {
                                        // The file name is the text after the last backslash; with
                                        // no backslash, LastIndexOf gives -1 and the whole string
                                        // is kept. For example, C:\VMs\Snapshots\ABC.vmcx yields
                                        // ABC.vmcx, which is copied from
                                        // backupfolder\configuration\Snapshots\ABC.vmcx back to
                                        // that full original path.
                                        string srcSnapshotName = splitBackedUpSnap[j].Substring(splitBackedUpSnap[j].LastIndexOf("\\") + 1);
                                        writetrace("Started restoring configuration\\Snapshots for file " + srcSnapshotName + " to " + splitBackedUpSnap[j]);
                                        // write_File takes a source, a destination and the vmid
                                        // and reports success as a bool; a false result is traced
                                        // and recorded in b_config, but the loop goes on.
                                        if (!write_File((backupfolder + "\\configuration\\Snapshots\\" + srcSnapshotName), splitBackedUpSnap[j], vmid))
                                        {
                                            b_config = false;
                                            writetrace("Failed to restore configuration\\Snapshots for file " + srcSnapshotName + " to " + splitBackedUpSnap[j]);
                                        }
                                        else
                                        {
                                            writetrace("successfully restored configuration\\Snapshots for file " + srcSnapshotName + " to " + splitBackedUpSnap[j]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                writetrace("mismatch in snapshots count");
                            }
                        }
                    }
                    #endregion
                    #region check for cancel for snapshot restore
                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                    // From here on, a cancel runs Rollback, traces RollbackErrors when HasErrors
                    // is set, and then clears with the cancel flag true.
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                    #endregion
                    #region bkp VM configuration path
                    // Virtual Machines/configfile and Source Config/VirtualMachineFiles are paired
                    // the same way as the snapshot lists: they must have equal counts, and
                    // VirtualMachineFiles supplies both the file name and the destination path.
                    string configfile = readini(inipath, "Virtual Machines", "configfile", "");
                    writetrace("restore backedUpVm ::" + configfile);
                    string vmFiles = readini(inipath, "Source Config", "VirtualMachineFiles", "");

                    string importvmpath = "";
                    writetrace("restore vmFiles :: " + vmFiles);
                    if (vmFiles.Length > 0 && configfile.Length > 0)
                    {
                        string[] splitvmFiles = vmFiles.Split(ch_6);
                        string[] splitconfigfile = configfile.Split(ch_6);
                        if (splitvmFiles.Length > 0 && splitconfigfile.Length > 0)
                        {
                            if (splitvmFiles.Length == splitconfigfile.Length)
                            {
                                writetrace("Entered Virtual Machine config restore files");
                                for (int j = 0; j < splitvmFiles.Length; j++)
                                {
                                    if (splitvmFiles[j].Length > 0 && splitconfigfile[j].Length > 0)
                                    {
                                        string vmFile = splitvmFiles[j].Substring(splitvmFiles[j].LastIndexOf("\\") + 1);
                                        // The .vmcx entry, matched without regard to case because
                                        // the name is lowered first, becomes the file to import.
                                        // If several entries end in .vmcx, the last one in the
                                        // list wins; if none does, importvmpath stays empty and no
                                        // import happens.
                                        if (vmFile.ToLower().EndsWith(".vmcx"))
                                        {
                                            importvmpath = splitvmFiles[j];
                                        }
                                        writetrace("Stared restoreing file \\configuration\\Virtual Machines\\" + vmFile + " to " + splitvmFiles[j]);
                                        // Each copy writes the backed-up file over the original
                                        // absolute path it came from.
                                        if (!write_File((backupfolder + "\\configuration\\Virtual Machines\\" + vmFile), splitvmFiles[j], vmid))
                                        {
                                            writetrace("Failed to restore file \\configuration\\Virtual Machines\\" + vmFile);
                                            b_config = false;
                                        }
                                        else
                                        {
                                            writetrace("Successfully restored file \\configuration\\Virtual Machines\\" + vmFile + " to " + splitvmFiles[j]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // As with the snapshots, a count mismatch only writes a trace;
                                // importvmpath then stays empty, so no import follows, yet success
                                // can still be reported.
                                writetrace("mismatch in  configuration files ");
                            }
                        }
                    }
                    #endregion
                    #region check for cancel for vm config restore
                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                    #endregion
                    #region vhd file
                    // Allvhds/list names each backed-up disk. Each name is both a file directly
                    // under backupfolder and an ini section whose path key holds the original
                    // location to write it back to.
                    string listvhds = readini(inipath, "Allvhds", "list", "");
                    if (listvhds.Length > 0)
                    {
                        string[] splitvhds = listvhds.Split(ch_6);
                        if (splitvhds.Length > 0)
                        {
                            for (int j = 0; j < splitvhds.Length; j++)
                            {
                                if (splitvhds[j].Length > 0)
                                {
                                    #region check for cancel on each vhd
                                    // Cancel is polled both before and after each disk, so a
                                    // cancel takes effect between disk copies instead of only
                                    // after all of them.
                                    if (isCancelinProgress || checkforRestorecancel())
                                    {
                                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                                    #endregion
                                    string backedupvhd = splitvhds[j];
                                    // A missing path key gives an empty string, because that is
                                    // the default passed to readini.
                                    string vhdsourcepath = readini(inipath, backedupvhd, "path", "");
                                    if (vhdsourcepath != null || vhdsourcepath.Length > 0)
                                    {
                                        writetrace("Stared restoreing file " + backupfolder + "\\" + backedupvhd + "to" + vhdsourcepath);
                                        // Disks are written straight to their original paths,
                                        // replacing whatever is there.
                                        if (!write_File((backupfolder + "\\" + backedupvhd), vhdsourcepath, vmid))
                                        {
                                            writetrace("Failed to restoring file " + backupfolder + "\\" + backedupvhd + "to" + vhdsourcepath);
                                            b_config = false;
                                        }
                                    }

                                    #region check for cancel after each vhd
                                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                                    if (isCancelinProgress || checkforRestorecancel())
                                    {
                                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion

                    // Import runs only when every copy succeeded and a .vmcx was found; when every
                    // copy succeeds but no .vmcx was listed, success is still reported without any
                    // import.
                    if (b_config)
                    {
                        string vmvhdpath2 = "";
                        if (importvmpath.Length > 0)
                        {
                            writetrace("success attaching import-vm" + importvmpath);
                            // Imports the VM from the restored .vmcx at its original path.
                            power_vmrestore_sameconfig(importvmpath, ref vmvhdpath2);
                            writetrace("[Added Rollback] 14Remove, Same Config");
                            // Registered only after the import, so a cancel at the next check
                            // removes the newly imported VM in addition to running the earlier
                            // service-start action.
                            rollbackManager.Register("14Remove: " + vmname + "," + vmid, () => {
                                remove_vm_new(vmid, vmname);
                            });

                            string newVmName = string.Empty;
                            // When CheckVMWithSameNameExistsandRename returns true with a
                            // non-empty newVmName, that name replaces vmname, which from here on
                            // appears only in trace text.
                            if (CheckVMWithSameNameExistsandRename(vmid, vmname, ref newVmName) && !string.IsNullOrEmpty(newVmName))
                            {
                                vmname = newVmName;
                            }
                        }
                        writerestoreresult("success");
                        writetrace("Completed restore successfully to same virtual machine " + vmname);
                    }
                    else
                    {
                        // The failed result is written, but the method still reaches the cancel
                        // check below and then returns b_config, which is false here.
                        writerestoreresult("failed:: one or more files could not be copied from the backup.");
                        writetrace("failed to restore virtual machine to same virtual machine " + vmname);
                    }

                    #region check for cancel after restore
                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                    // A cancel seen after the result was written replaces it with cancelled and
                    // rolls back, which includes removing the VM imported above.
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                    #endregion
                    // The in-place route ends by calling Clear with false, without running
                    // Rollback.
                    rollbackManager.Clear(false);
                    return b_config;
                }
                else
                {
                    bool bsucces = false;
                    writetrace("Enetered restoring with new id");
                    #region check for cancel
                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                    #endregion
                    // Duplicate_Child_snap must read exactly lowercase true to match, whereas
                    // Duplicate_pfound below is compared after ToLower, so its case does not
                    // matter.
                    string disk_child_snap = readini(inipath, vmid, "Duplicate_Child_snap", "");
                    if (disk_child_snap == "true")
                    {
                        writetrace("Enetered Multiple_disk_child_merge function with multiple name and snapshots");
                        Hashtable nametovhdictemp = new Hashtable();
                        // Multiple_disk_child_merge fills nametovhdictemp by reference, and that
                        // same table is handed to vm_duplicate_restore. vm_duplicate_restore runs
                        // only if the merge returned true; a failed merge leaves bsucces false,
                        // and failed is reported.
                        bool status_multiple_restore = Multiple_disk_child_merge(vmname, vmid, backupfolder, ref nametovhdictemp);
                        #region check for cancel            
                        writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                        #endregion
                        if (status_multiple_restore)
                        {
                            bsucces = vm_duplicate_restore(vmname, vmid, inipath, ref nametovhdictemp);
                        }
                        #region check for cancel
                        writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                        #endregion
                        if (bsucces == true)
                        {
                            writetrace("nnew2 true, Success");
                            writerestoreresult("success");
                        }
                        else
                        {
                            writetrace("nnew2 false, Failure");
                            writerestoreresult("failed");
                        }
                        rollbackManager.Clear(false);
                        // This branch returns on its own and never reaches the Duplicate_pfound
                        // check.
                        return bsucces;
                    }

                    string duplicateparentfound = readini(inipath, vmid, "Duplicate_pfound", "");
                    #region check for cancel
                    writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                    #endregion
                    // When this flag reads true, generatenewidrestore_withduplicateparent performs
                    // the whole restore; otherwise the normal new-id procedure below builds a
                    // fresh location on a drive with enough space.
                    if (duplicateparentfound.ToLower().ToString() == "true")
                    {
                        writetrace("Enetered restoring to newid for vm with parent duplicate");
                        // The bool returned by generatenewidrestore_withduplicateparent alone
                        // decides between success and failed here.
                        bsucces = generatenewidrestore_withduplicateparent(vmname, vmid, backupfolder);
                        #region check for cancel
                        writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                        #endregion
                        if (bsucces)
                        {
                            writetrace("nnew3 true, Success");
                            writerestoreresult("success");
                        }
                        else
                        {
                            writetrace("nnew3 false, Failure");
                            writerestoreresult("failed");
                        }
                        rollbackManager.Clear(false);
                        return bsucces;
                    }
                    else
                    {                        
                        writetrace("Enetered restoring with new id normal procedure");
                        #region backup configuration files path
                        string configpath = "", vhdsourcepath = "", vhddestinationpath = "", virtualmachinepath = "";
                        // Config/ConfigurationFile names the config file under
                        // backupfolder\configuration; when the key is missing, configpath stays
                        // empty and is still passed to power_vmrestore.
                        string configfile = readini(inipath, "Config", "ConfigurationFile", "");
             
                        if (configfile.Length > 0)
                        {
                            configpath = backupfolder + "\\configuration\\";

                            configpath += configfile;
                        }
                        
                        long size = 0;
                        // In the new-id route, the disk source is the backup folder itself.
                        vhdsourcepath = backupfolder;
                        //Get the free drive space for restoring
                        string drivename = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                        // The space needed is the backed-up configuration size plus the disk size
                        // in backupfolder, as totalled by total_filesize_config and by
                        // total_filesize_vhd called with false.
                        size = total_filesize_config(backupfolder);
                        size += total_filesize_vhd(backupfolder, false);
                        // GetPathRoot of the system directory gives the system drive root, such as
                        // C:\, and its first three characters name the drive whose free space is
                        // checked.
                        DriveInfo drive = new DriveInfo(drivename.Substring(0,3));

                        string freedrivename = "";
                        // The system drive is preferred when it has at least size bytes free;
                        // otherwise getdrivefreespace may supply another drive root by reference.
                        // An empty result means no drive qualified, and the restore fails before
                        // any folder is created.
                        if (drive.AvailableFreeSpace >= size)
                        {
                            freedrivename = drivename.Substring(0,3);
                        }
                        else
                        {
                            getdrivefreespace(size, ref freedrivename);
                        }
                        if (freedrivename.Length < 1)
                        {
                            writetrace("Restore Drive length issue, Failure");
                            writerestoreresult("failed");
                            rollbackManager.Clear(false);
                            return false;
                        }
                        // Disks go under a Virtual_disk folder at the drive root; for example, C:\
                        // plus Virtual_disk gives C:\Virtual_disk. This relies on freedrivename
                        // ending with a separator, as a root like C:\ does, and CreateDirectory
                        // does nothing when the folder already exists.
                        vhddestinationpath = freedrivename + "Virtual_disk";
                        Directory.CreateDirectory(vhddestinationpath); 
                        
                        try
                        {
                            DirectoryInfo dInfo = new DirectoryInfo(vhddestinationpath);
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            var principal = WindowsIdentity.GetCurrent();
                            // Grants the local Hyper-V Administrators group full control,
                            // inherited by subfolders and files; if this fails, the error is only
                            // traced and the restore continues.
                            FileSystemAccessRule accessRule = new FileSystemAccessRule("BUILTIN\\Hyper-V Administrators",
                            FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                            PropagationFlags.None, AccessControlType.Allow);

                            dSecurity.AddAccessRule(accessRule);
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch (Exception ex)
                        {
                            writetrace("error in vmrestore" + ex.ToString());
                        }
                        // Each run gets its own subfolder named from
                        // ConvertMachineNameForHyperV(vmname) plus the current DateTime ticks,
                        // such as C:\Virtual_disk\Name_<ticks>, so repeated restores of the same
                        // VM get separate folders.
                        vhddestinationpath = freedrivename + "Virtual_disk" + "\\" + ConvertMachineNameForHyperV(vmname) + "_" + DateTime.Now.Ticks.ToString();
                        writetrace("[Added Rollback] 16Directory,vhddestinationpath is " + vhddestinationpath);
                        Directory.CreateDirectory(vhddestinationpath);

                        // Registered right after the folder is created, so a cancel deletes the
                        // whole run folder recursively, including any disks already copied into
                        // it; the shared Virtual_disk parent stays.
                        rollbackManager.Register("16Directory: " + vhddestinationpath, () => {
                            Directory.Delete(vhddestinationpath, true);
                        });

                        
                        try
                        {
                            // The same group grant is applied to the run folder itself, and a
                            // failure here is likewise only traced.
                            DirectoryInfo dInfo = new DirectoryInfo(vhddestinationpath);
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            var principal = WindowsIdentity.GetCurrent();
                            FileSystemAccessRule accessRule = new FileSystemAccessRule("BUILTIN\\Hyper-V Administrators",
                                FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                PropagationFlags.None, AccessControlType.Allow);
                            dSecurity.AddAccessRule(accessRule);
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch (Exception ex)
                        {
                            writetrace("error in generatenewidrestore  normal procedure " + ex.ToString());
                        }
                        // The VM's own files go into the same run folder as its disks.
                        virtualmachinepath = vhddestinationpath;
                        //Restoring configuration and Virtual disk files
                        string vmvhdpath1 = "";
                        writetrace("power_vmrestore backupfolder" +backupfolder);
                        writetrace("power_vmrestore vmid " + vmid);
                        writetrace("power_vmrestore configpath" + configpath);
                        writetrace("power_vmrestore vhdsourcepath " + vhdsourcepath);
                        writetrace("power_vmrestore vhddestinationpath " + vhddestinationpath);                        
                        writetrace("power_vmrestore virtualmachinepath " + virtualmachinepath);   
                        string errorfilepath = "";
                        // power_vmrestore receives the backup folder as the disk source and the
                        // run folder as both the disk and the VM destination; vmvhdpath1 is filled
                        // by reference and then passed on to the adapter check below.
                        bool bsucces2 = power_vmrestore(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath, ref vmvhdpath1,false);
                        #region check for cancel
                        writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                        #endregion
                        if (bsucces2 == false)
                        {
                            writetrace("Entered Get_netorkadaptererror");
                            // After a failure, Get_netorkadaptererror is called with the same
                            // paths to decide whether the failure was a network adapter error.
                            // Only then is removenetworkadapterandexecute tried, and its result
                            // replaces bsucces2; any other failure goes straight to failed.
                            bool aNetworkAdapterError = Get_netorkadaptererror(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath, ref vmvhdpath1);
                            #region check for cancel
                            writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                            if (isCancelinProgress || checkforRestorecancel())
                            {
                                writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                            #endregion
                            if (aNetworkAdapterError)
                            {
                                string error = "";
                                writetrace("Entered Get_netorkadaptererror resolution");
                                // errorfilepath and error are passed by reference; the retry
                                // receives the run folder paths and configpath but neither vmid
                                // nor vmname.
                                bsucces2 = removenetworkadapterandexecute(vhdsourcepath, vhddestinationpath, configpath, virtualmachinepath, ref errorfilepath, ref error);
                                #region check for cancel
                                writetrace(string.Format("Value of CancelFlag:: {0}", this.isCancelinProgress));
                                if (isCancelinProgress || checkforRestorecancel())
                                {
                                    writetrace("Returning vm_restore for vmname: " + vmname + " >> Cancelled by User");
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
                                #endregion
                            }

                        }
                        if (bsucces2 == false)
                        {
                            writetrace("bsucces false, Failure");
                            writerestoreresult("failed");
                        }
                        else
                        {
                            writetrace("bsucces true, Success");
                            writerestoreresult("success");
                        }
                        rollbackManager.Clear(false);
                        // The normal new-id route ends with Clear(false) and no Rollback, whether
                        // bsucces2 is true or false.
                        return bsucces2;
                        #endregion

                    }
                   
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception ends in the shared failure tail below, which writes failed, calls
                // Clear(false) and returns false; Rollback is not run on this path.
                writetrace("power_vmrestore Error::" + ex.ToString());
            }
            writetrace("End, Failure");
            writerestoreresult("failed");
            rollbackManager.Clear(false);
            return false;
        }
        private void SetDirectoryPermissions(string path, string identity, FileSystemRights rights)
        {
            // Adds one allow rule for identity with the given rights, inherited by subfolders and
            // files, to the directory's existing ACL; exceptions from reading or writing the ACL
            // propagate to the caller.
            DirectoryInfo dInfo = new DirectoryInfo(path);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            FileSystemAccessRule accessRule = new FileSystemAccessRule(identity,
                rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow);
            dSecurity.AddAccessRule(accessRule);
            dInfo.SetAccessControl(dSecurity);
        }
        #endregion
        /// <summary>
        /// Getting ib local service path
        /// </summary>
        /// <returns>ib local service path</returns>
        /// 
        public static string get_iblocalpath()
        {
            // The service path is the first line of IBLocalService.txt next to the executing
            // assembly, read as ASCII. A missing file or any exception gives an empty string, and
            // an empty file makes ReadLine return null, so null is returned in that case.
            string path = "";
            try
            {
                string basedir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string file = Path.Combine(basedir, "IBLocalService.txt");
                if (File.Exists(file))
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.ASCII))
                    {
                        path = sr.ReadLine();
                    }
                }
            }
            catch { }
            return path;
        }
        /// <summary>
        /// To abort process
        /// </summary>
        public void AbortOperation()
        {
            writetrace("Operation aborted");
            // Only the static checkforcancel reads this flag; checkforRestorecancel does not, so
            // aborting does not by itself end a restore.
            abort = true;
        }
        /// <summary>
        /// Checking wheteher backup status is cancel by checking in sch_term.txt file
        /// </summary>
        /// <returns></returns>
        public static bool checkforcancel()
        {
            bool b_result = false;
            try
            {
                // A backup counts as cancelled when the first line of sch_term.txt in the service
                // folder is exactly 3, or when abort is set. An exception, such as a null service
                // path reaching Path.Combine, skips the abort test and returns whatever was set
                // before it.
                string path = get_iblocalpath();
                path = Path.Combine(path, "sch_term.txt");
                if (File.Exists(path))
                {
                    using (StreamReader sr = new StreamReader(path, Encoding.ASCII))
                    {
                        if (sr.ReadLine() == "3")
                        {
                            vmbackup.writetrace("Check for cancel returned true");
                            b_result = true;
                        }
                    }
                }
                // abort is tested after the file is read, so it forces true even when the marker
                // file is absent.
                if (abort)
                {
                    vmbackup.writetrace("Operation aborted and abort = true");
                    b_result = true;
                }
            }
            catch { }
            return b_result;
        }
        /// <summary>
        /// Checking wheteher restore status is cancel by checking in hyperv_rest_sch_term.txt file
        /// </summary>
        /// <returns></returns>
        public static bool checkforRestorecancel()
        {
            bool res = false;
            string path = get_iblocalpath();
            // Unlike checkforcancel, the restore marker lives under IBCOMMON, and the path is
            // built by plain concatenation, so it is right only when the service path ends with a
            // separator.
            path += "IBCOMMON\\hyperv_rest_sch_term.txt";
            try
            {
                if (File.Exists(path))
                {
                    StreamReader sr_FilechildState = new StreamReader(path, Encoding.ASCII);
                    if (sr_FilechildState != null)
                    {
                        string childrularstate = sr_FilechildState.ReadLine();
                        // Only an exact first line of 3 means cancel; any other content, a missing
                        // file or an exception reads as not cancelled.
                        if (childrularstate == "3")
                        {
                            vmbackup.writetrace("Restore::Check for cancel returned true");
                            res = true;
                        }
                        else
                        {
                            res = false;
                        }
                        sr_FilechildState.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                vmbackup.writetrace("Exception while checking cancellation:: " + ex.Message + " ");
                res = false;
            }

            return res;
        }
        #region comparehashtable
        /// <summary>
        /// Hashtable comparison for hashtable having disk path as key and chain of vhds as values
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns>Comparison status</returns>
        public static bool comparehashtable(Hashtable v1, Hashtable v2)
        {
            // The tables match when they have the same count and every key in v1 has an entry in
            // v2 whose key and value are equal after trimming, ignoring case. Each v1 entry is
            // found by a linear scan of v2, so the cost grows with the product of the two sizes.
            bool bresult = false;
            try
            {
                // Two empty tables pass this count test, but the loop below never runs, so bresult
                // stays false and they compare as unequal. A null table, key or value throws
                // inside the try and also yields false.
                if (v1.Count != v2.Count)
                {
                    return false;
                }
                foreach (DictionaryEntry dekey in v1)
                {
                    // Reset for each key so that a match found for an earlier key cannot carry
                    // over; the first key without a match breaks out of the loop with false.
                    bresult = false;
                    foreach (DictionaryEntry devalue in v2)
                    {
                        // Example: a v1 entry C:\a.vhdx → C:\a.vhdx matches a v2 entry with key "
                        // c:\A.VHDX " and value c:\a.vhdx, because both sides are trimmed and
                        // compared without case.
                        if (string.Equals(devalue.Key.ToString().Trim(), dekey.Key.ToString().Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.Equals(devalue.Value.ToString().Trim(), dekey.Value.ToString().Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                bresult = true;
                                break;
                            }
                        }
                    }
                    if (bresult == false)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                vmbackup.writetrace("Error in comparehashtable: " + ex.ToString());
            }
            return bresult;
        }
        #endregion
        #region trace and error
        /// <summary>
        /// Writting backup status for each operation in log file
        /// </summary>
        /// <param name="tracecontent"></param>
        public static void writetrace(string tracecontent)
        {
            try
            {
                // The service folder is looked up once and cached in the static iblocalpath; while
                // the lookup keeps returning empty or null, it is retried on every call.
                if (string.IsNullOrEmpty(iblocalpath))
                {
                    iblocalpath = get_iblocalpath();
                }
                // Path.Combine throws when the lookup returned null, and the catch then drops the
                // message silently.
                string commondir = Path.Combine(iblocalpath, "IBCOMMON");
                
                if (!Directory.Exists(commondir))
                {
                    Directory.CreateDirectory(commondir);
                }

                // Appends to Hypervbkptrace.txt in IBCOMMON, creating the file if needed. The
                // timestamp has minute resolution, so entries within one minute share a stamp, and
                // every failure is swallowed, so logging cannot interrupt the caller.
                using (StreamWriter sw = new StreamWriter(Path.Combine(commondir , "Hypervbkptrace.txt"),true))
                {
                    sw.WriteLine(String.Format("{0:MM/dd/yyyy H:mm} :: {1}", DateTime.Now, tracecontent));
                }
            }
            catch { }
        }
        #endregion
        #region write_parentdisk
        /// <summary>
        /// Writing parent virtual disk path in to ini file
        /// </summary>
        /// <param name="inipath"></param>
        /// <param name="vmid"></param>
        /// <param name="diskcoll"></param>
        public void write_parentdisk(string inipath, string vmid, ref Hashtable diskcoll)
        {
            try
            {
                // An empty table writes nothing, so whatever parent_disk value the ini already
                // holds stays.
                if (diskcoll.Count > 0)
                {
                    // Only the keys, which are the parent disk paths, are written, joined with
                    // ch_6 into the parent_disk key of the vmid section; Hashtable key order is
                    // not defined, so the order in the ini can vary.
                    string CollectionToString = String.Join(ch_6.ToString(), diskcoll.Keys.Cast<string>().ToArray<string>());
                    writeini(inipath, vmid, "parent_disk", CollectionToString);
                }
            }
            catch { }
        }
        #endregion
        #region getbackupsetsize
        /// <summary>
        /// Calculating total backup size
        /// </summary>
        /// <param name="diskpath"></param>
        public static void getbackupsetsize(Hashtable diskpath)
        {
            try
            {
            	// Adds to the static backup_size_disk without resetting it, so repeated calls add
            	// up. Each key is counted once if its file exists; when the value differs from the
            	// key, the value is split on ch_6 with empty parts dropped, and each existing file
            	// in it is added too.
            	vmbackup.writetrace ("Entered getbackupsetsize. Disk Entry Count: " + diskpath.Count);
                foreach (DictionaryEntry dic in diskpath)
                {
                    writetrace(string.Format("getbackupsetsizetemp => key: {0}, value: {1}", dic.Key, dic.Value));
                    // Missing files are skipped instead of failing the total.
                    if (File.Exists(dic.Key.ToString()))
                    {
                        FileInfo finfo = new FileInfo(dic.Key.ToString());
                        backup_size_disk = backup_size_disk + finfo.Length;
                        writetrace(string.Format("Total getbackupsetsize: {0}", backup_size_disk));
                    }
                    // Example: key a.vhdx of 10 bytes whose value lists b.avhdx of 3 bytes and
                    // c.avhdx of 4 bytes adds 17 in total; an entry whose value equals its key
                    // adds only the key's file.
                    if (dic.Key.ToString() != dic.Value.ToString())
                    {
                        writetrace("Processing parent-child relationship");
                        foreach (string childpath in dic.Value.ToString().Split(new char[] { ch_6 }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string path = childpath;
                            if (File.Exists(path))
                            {
                                FileInfo finfo = new FileInfo(path);
                                backup_size_disk = backup_size_disk + finfo.Length;
                                writetrace(string.Format("Total getbackupsetsize: {0}", backup_size_disk));
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
            	vmbackup.writetrace ("Error in getbackupsetsize: " + ex.ToString());
            }
        }
        #endregion
    }
}
