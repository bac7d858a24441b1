/*
 * Runs one virtual machine's disk backup, either full or incremental, and either as raw copies
 * into a backup set on disk or as a streaming split. The caller's hard_disk table maps each disk
 * path to a string of chained disk paths. The method checks that map, turns each chain into an
 * ordered list and checks free space; for a full backup to disk it first recreates the backup
 * folder and exports the configuration. Each disk is then handed to an external helper process.
 * The helper's outcome is read from hyperop.txt in the assembly folder and written to backup.ini
 * through writeini, together with each disk's tracking value. Progress is shared through text
 * files under the IBCOMMON folder, and the caller learns the outcome from the ref error string,
 * the ini status and the flags on HyperVSplit.Instance.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using System.Diagnostics;

using System.Management.Automation;

using System.Text.RegularExpressions;

using Microsoft.Win32;

using System.Management;

using System.Security.Principal;

using System.IO;

using System.Reflection;

using System.Linq;

using System.Security.AccessControl;

using IDVirtualDiskConvert;

/* Purpose of this class is to implement VM disk backup related functionality */
namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Drives a single VM backup from disk discovery to tracking-value capture. Zero disks,
        /// duplicate child names, missing disks and a full backup folder that could not be deleted
        /// all return with error set. Most failures after that are written as status failure in
        /// backup.ini, and usually as isSplitGenerationFailed, without setting error. Only the
        /// outer catch copies an exception message into error. ParentDiskName is used only in the
        /// streaming split commands.
        /// </summary>
        public void vm_backup(string vmname, string vmid, string backupfolder, ref string error, List<string> hypervMachines, bool isStreaming, Hashtable hard_disk, HypervDiskData hypervDiskData, BackupType backuptype, string ParentDiskName = "")
        {
            try
            {
                writetrace("[vm_backup][Start] Backup operation started. VM name: " + vmname);
                writetrace("[vm_backup][Start] VM identifier: " + vmid);
                writetrace("[vm_backup][Initialization] Resetting the DLL abort flag to false.");
                // abort is set to true by the incremental branch when changefile.txt is missing.
                // Clearing it at the start keeps one call's value from carrying into the next call
                // on the same instance.
                abort = false;
                //No direct function available to get only child snap path. it provide only path and name of snap including parent, so getting parent path
                List<string> parentpath = new List<string>();
                // Disk images and backup.ini go to the parent of backupfolder, not into
                // backupfolder itself. Trailing separators are trimmed first so that the parent is
                // found: "D:\B\VM1\Full\" becomes "D:\B\VM1\Full" and then "D:\B\VM1". When
                // GetDirectoryName yields null, the empty string is used, and inifilepath becomes
                // just "\backup.ini".
                string backuplocationpath = Path.GetDirectoryName(backupfolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)) ?? string.Empty;
                // path is filled with the VM's disk listing before any copy. The full branch
                // compares it with a listing taken after the copy, and a difference fails the
                // backup.
                Hashtable path = new Hashtable();
                // snapname collects the disk file names seen by the full loop. A second disk with
                // the same file name makes Hashtable.Add throw, and that exception is what marks
                // duplicate naming.
                Hashtable snapname = new Hashtable();
                // totalsize is the amount added to the HypervBackupSize.txt running total by the
                // incremental branch. The full branch adds backup_size_disk directly instead.
                long totalsize = 0;
                // ibdir is the base folder whose IBCOMMON subfolder holds the shared size and
                // progress text files read and written below.
                string ibdir = get_iblocalpath();
                CreateRunspaceandQueryVM(vmid);
                // backup.ini sits beside backupfolder. Every status, tracking value, Backupcount,
                // chk_cancel and Snapshot_found entry for this VM is written or read there, with
                // vmid passed to writeini and readini.
                string inifilepath = backuplocationpath + "\\backup.ini";

                // The result of this first call only decides a trace line. The call passes false
                // here, while the finally block calls it again with !isStreaming.
                if (IsRecoveryCheckPointExist(vmname, vmid, false))
                {
                    writetrace("[vm_backup][Checkpoint Validation] A recovery checkpoint exists for the VM. Continuing the backup operation.");
                }
                //Check If Disk used by Snapshot is not found. Some times If disk is detatched vm manager service skip that disk for that snapshot
                //Backup is not happening for those disks
                ndisknot_found = false;
                // ndisknot_found is cleared just above, before GetVMMachines_Path and the
                // duplicate checks run. Only a missing disk reported during this call therefore
                // stops the backup at the check further down.
                writetrace("[vm_backup][Disk Discovery] Starting virtual disk discovery. VM name: " + vmname + ", VM ID: " + vmid);
                writetrace(string.Format("[vm_backup][Disk Discovery] Initial hard disk count: {0}", hard_disk.Count));
                // With no disks there is nothing to back up. cancelSplitOp tells the split side to
                // stop, error carries the reason, and the return still runs the finally block.
                if (hard_disk.Count == 0)
                {
                    HyperVSplit.Instance.cancelSplitOp = true;
                    error = "Hard Disk count is zero skipping backup";
                    writetrace("[vm_backup][Disk Discovery][Error] No virtual hard disks were found for the VM. Backup will be skipped.");
                    return;
                }
                // hard_disk goes in by ref, and ht is cloned only after this call, so the loops
                // see whatever the call leaves in the table. The list returned here is cleared or
                // replaced before each disk in both loops, so it never reaches a copy command.
                parentpath = GetVMMachines_Path("\\root\\virtualization\\v2", vmid, ref hard_disk);

                //Checking for directory for backupset
                if (!Directory.Exists(backuplocationpath))
                {
                    Directory.CreateDirectory(backuplocationpath);
                }
                //get parent and child path by checking be.avhd it it is child
                Hashtable ht = new Hashtable();
                // ht is a shallow copy of hard_disk. Every later loop and the size calculations
                // walk ht rather than hard_disk.
                ht = (Hashtable)hard_disk.Clone();
                writetrace(string.Format("[vm_backup][Disk Discovery] Disk collection created. Disk count: {0}", ht.Count));
                //Checking for duplicate child
                if (checking_for_childdup(ht))
                {
                    // A duplicate child name ends the backup with error set before any folder is
                    // deleted or any disk copied. A child that shares its parent's name, checked
                    // next, only adds a warning.
                    writetrace("[vm_backup][Disk Validation][Error] Duplicate child snapshot names were detected. Backup will be skipped.");
                    error = "Duplicate name child snapshot found skipping backup";
                    return;
                }
                //Checking for duplicate parent
                if (checkforduplicateparent_child(ht))
                {
                    // This case is only logged. The duplicate file name check in the full loop
                    // below still applies to it.
                    writetrace("[vm_backup][Disk Validation][Warning] A child snapshot has the same name as its parent disk.");
                }
                // A missing disk reported during discovery or by the checks above ends the backup
                // here, before the backup folder is touched.
                if (ndisknot_found == true)
                {
                    writetrace("[vm_backup][Disk Discovery][Error] One or more virtual disks could not be found. Backup will be marked as failed.");
                    error = "Disk not found error";
                    return;

                }

                Boolean f_configs = false;

                // Only a full backup to disk rebuilds the folder and exports the configuration. A
                // streaming full backup keeps f_configs false and goes ahead on isStreaming alone.
                if (backuptype == BackupType.FULL && !isStreaming)
                {
                    if (System.IO.Directory.Exists(backupfolder))
                    {
                        // The existence check that follows catches a delete that left the folder
                        // in place. In that case the backup stops with error set rather than
                        // writing into the old set.
                        DeleteBackupsetfolder(backupfolder);
                    }
                    //Creating directory for new backup folder
                    if (!System.IO.Directory.Exists(backupfolder))
                    {
                        System.IO.Directory.CreateDirectory(backupfolder);
                    }
                    else
                    {
                        writetrace("[vm_backup][Full Backup][Error] The existing backup directory could not be deleted. Backup cannot continue.");
                        error = "Existing backup folder could not be deleted";
                        return;
                    }
                    string vmconfig_errmsg = "";
                    // The configuration is exported to a configuration folder beside backupfolder,
                    // and Write_Configfile records it in backup.ini. The result in f_configs
                    // decides, together with the space check below, whether any disk is copied.
                    f_configs = exportsnapshot(vmname, vmid, backuplocationpath + "\\configuration", inifilepath, ref vmconfig_errmsg);
                    Write_Configfile(backuplocationpath + "\\configuration", inifilepath);

                    //If recovery checkpont exist putting warning 
                    if (vmconfig_errmsg.Length > 1)
                    {
                        // This branch is reached when exportsnapshot put more than one character
                        // into vmconfig_errmsg. It is only logged, and f_configs keeps the export
                        // result.
                        writetrace("[vm_backup][Checkpoint Validation][Warning] Recovery checkpoint type detected. Backup processing will continue with the recorded checkpoint status.");

                    }
                }
                //Get machine version and machine type to be included in backup ini
                writetrace("[vm_backup][VM Configuration] Updating backup INI with VM details. VM name: " + vmname);
                string errmsg = "";
                // A failed configuration version lookup comes back through errmsg. It is traced,
                // and the backup carries on.
                get_VmConfigurationVersion(vmid, ref errmsg);
                if (errmsg.Length > 0)
                {
                    writetrace("[vm_backup][VM Configuration][Error] Failed to retrieve the VM configuration version. Details: " + errmsg);
                }
                try
                {
                    string hostComputerName = System.Environment.MachineName;
                }
                catch (Exception e)
                {
                    writetrace("[vm_backup][VM Configuration][Error] Failed to write the host computer name to the backup INI. Exception: " + e.ToString());
                }
                //status for export management
                if (!isStreaming)
                {
                    if (f_configs)
                    {
                        writetrace("[vm_backup][Configuration Export] VM configuration export completed successfully.");
                    }
                    else
                    {
                        writetrace("[vm_backup][Configuration Export][Error] VM configuration export failed. Disk backup processing will not continue.");
                    }
                }
                //If backuptype full cheak vmmanagement is ok and then calculate remaining vhd size
                if (backuptype == BackupType.FULL && !isStreaming)
                {
                    //Calculate remaining virtual disk size.
                    backup_size_disk = 0;
                    // getbackupsetsize sets the backup_size_disk field from the chains in ht,
                    // which is why the field is zeroed just before. Since totalsize started at
                    // zero, it simply equals that value here.
                    getbackupsetsize(ht);
                    totalsize = totalsize + backup_size_disk;
                    //Get total size of virtual disk have to be copied
                    DriveInfo drive;
                    long freespace = 0;
                    writetrace(string.Format("[vm_backup][Full Backup][Size Validation] Calculated backup size. Total backed-up size: {0} bytes, Required disk size: {1} bytes", totalsize, backup_size_disk));
                    // A path that starts with two backslashes is a network share, which DriveInfo
                    // does not accept, so FreeSpace is asked instead. A local path uses its first
                    // three characters as the drive root; for example, "D:\B\VM1\Full" gives
                    // "D:\".
                    if (backupfolder.StartsWith("\\\\"))
                    {
                        freespace = FreeSpace(backupfolder);
                    }
                    else
                    {
                        drive = new DriveInfo(backupfolder.Substring(0, 3));
                        freespace = drive.AvailableFreeSpace;
                    }
                    // Too little space sets f_configs to false. No disk is then copied, and the
                    // backup is marked failed after the disk loop.
                    if (freespace < backup_size_disk)
                    {
                        // Nothing is subtracted for an existing set, because the full branch has
                        // just recreated the folder. For example, 5,000 bytes free against a
                        // backup_size_disk of 8,000 fails the check.
                        writetrace("[vm_backup][Full Backup][Space Validation][Error] Insufficient free space is available. Backup will be skipped.");
                        writetrace("[vm_backup][Full Backup][Space Validation] Backup drive: " + backupfolder.Substring(0, 3) + ", Available free space: " + Convert.ToString(freespace) + " bytes, Required space: " + Convert.ToString(backup_size_disk) + " bytes");
                        f_configs = false;
                    }
                }
                //If vm configuration exported
                if (f_configs || isStreaming)
                {
                    // This listing is skipped when neither the export and space checks nor
                    // streaming allow copying. path then stays empty and is compared empty after
                    // the loop.
                    GetVMMachinesvhdrecursive(vmname, vmid, ref path);
                }

                long sizeconversion = 0;
                try
                {
                    // The first line of HypervTotalSize.txt is the overall size. A missing file,
                    // an unreadable line or a value of zero leaves sizeconversion at 0, and
                    // GetBackupTotalSize then works the total out over hypervMachines.
                    if (File.Exists(ibdir + "\\IBCOMMON\\HypervTotalSize.txt"))
                    {
                        StreamReader sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervTotalSize.txt");
                        if (sr != null)
                        {
                            sizeconversion = System.Convert.ToInt64(sr.ReadLine());
                            sr.Close();
                        }
                    }
                }
                catch
                {
                    writetrace("[vm_backup][Progress][Warning] Failed to read HypervTotalSize.txt. The total backup size will be recalculated.");
                }
                if (sizeconversion == 0)
                {
                    writetrace("[vm_backup][Progress] Hyper-V total size was not available in the progress file. Calculating the total backup size.");
                    GetBackupTotalSize(hypervMachines, backupfolder, ref sizeconversion, isStreaming, backuptype);
                    writetrace(string.Format("[vm_backup][Progress] Total Hyper-V backup size calculated successfully: {0} bytes", sizeconversion));
                }

                // hsGuids maps each copied disk path to the text found in hyperguid.txt after its
                // copy, and the entries are matched against reference points after the loop.
                // Hashtable.Add throws for a key that is already present, and that exception
                // reaches the outer catch.
                Hashtable hsGuids = new Hashtable();
                // The helper executables, and the files they exchange with this method
                // (hyperop.txt, hyperguid.txt, changefile.txt and TrackingId.txt), are all looked
                // up in the folder of the running assembly.
                string dllFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (backuptype == BackupType.FULL)
                {
                    writetrace("[vm_backup][Full Backup][Start] Full backup selected for VM: " + vmname);
                    string str_vhd = "";
                    foreach (DictionaryEntry vhd in ht)
                    {
                        //get disk controller no
                        string s_controllerno = vhd.Value.ToString();
                        str_vhd = str_vhd + vhd.Key + ch_6;
                        string s_val = vhd.Key.ToString().Replace("\\", " ");
                    }
                    string cmdline = "";
                    string vhdfile_list = "";
                    // A failed configuration export or too little space copies no disk.
                    Boolean f_chk = f_configs || isStreaming;
                    string str_vhdlist = "";
                    Boolean f_vhd_cancel = false;
                    string s_foldernm = "";
                    bool f_dupli_name = false;
                    //newcode to resolve path and child
                    string str_incremental_disk_path = "";
                    long processedTotalsize = 0;
                    long totalPBBSize = 0;
                    StreamReader sr = null;

                    // totalPBBSize, the percentage denominator, is read once from the same
                    // HypervTotalSize.txt. If that file is absent it stays 0, and no percentage is
                    // written during this backup; sizeconversion from above is not used for it.
                    if (System.IO.File.Exists(ibdir + "\\IBCOMMON\\HypervTotalSize.txt"))
                    {
                        sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervTotalSize.txt");
                        if (sr != null)
                        {
                            totalPBBSize = System.Convert.ToInt64(sr.ReadLine());
                            sr.Close();
                        }
                    }
                    // Each ht entry is one disk with its chain. The break statements in the inner
                    // loop only leave that loop, so cancellation or a failed disk ends this outer
                    // loop at the two checks that follow.
                    foreach (DictionaryEntry vhdvhdvhd in ht)
                    {
                        if (f_vhd_cancel)
                        {
                            writetrace("[vm_backup][Full Backup][Cancellation] Cancellation was already detected. Exiting the disk collection loop.");
                            break;
                        }
                        if (!f_chk)
                        {
                            writetrace("[vm_backup][Full Backup][Error] A previous disk backup failed. Remaining disks will not be processed.");
                            break;
                        }
                        writetrace("[vm_backup][Full Backup][Disk] Preparing disk chain for VM: " + vmname);
                        // parentpath is rebuilt for each disk: first the table key, then each
                        // non-empty part of the value. For example, a value of P1, separator, P2,
                        // separator gives [key, P1, P2], while a value equal to the key gives
                        // [key] alone.
                        parentpath.Clear();
                        //Adding to list the parent disk virtual dics and avhds
                        string vmchildpath = vhdvhdvhd.Key.ToString();
                        parentpath.Add(vmchildpath);
                        int index = vmchildpath.LastIndexOf("\\");
                        // s_foldernm is the text after the last backslash, so "C:\VMs\a.avhdx"
                        // gives "a.avhdx". A second disk with that name makes snapname.Add throw,
                        // which sets f_dupli_name. The flag is never cleared, so every later disk
                        // in this call is also stored under its full path.
                        s_foldernm = vmchildpath.Substring(index + 1);
                        try
                        {
                            snapname.Add(s_foldernm, s_foldernm);
                        }
                        catch (Exception)
                        {
                            f_dupli_name = true;
                        }
                        string s_val = vhdvhdvhd.Value.ToString();

                        // The value is trimmed only when it ends with ch_6. Leading ch_6
                        // characters are then trimmed too, so the split does not start or end with
                        // empty parts; any empty parts that remain are skipped.
                        if (s_val.EndsWith(ch_6.ToString()) == true)
                        {
                            s_val = s_val.TrimEnd(ch_6);
                            s_val = s_val.TrimStart(ch_6);

                        }
                        if (vmchildpath != s_val)
                        {
                            string[] s1 = System.Text.RegularExpressions.Regex.Split(s_val, ch_6.ToString());
                            for (int i = 0; i < s1.Length; i++)
                            {
                                if (s1[i] != "")
                                {
                                    parentpath.Add(s1[i]);
                                }
                            }

                        }

                        //Updating all vhds
                        for (int b = 0; b < parentpath.Count; b++)
                        {
                            str_vhdlist = str_vhdlist + parentpath[b] + ch_6.ToString();
                        }
                        //begin with the virtual disk to be processed
                        for (int idx = isStreaming ? (parentpath.Count - 1) : 0; idx < parentpath.Count; idx++)
                        {
                            // Streaming sends only the last path of the chain, so for three paths
                            // only index 2 runs. A copy to disk walks indexes 0, 1 and 2 in order,
                            // one helper run each. Cancellation is checked before every run: the
                            // status is set to failure and the inner loop ends, and f_vhd_cancel
                            // then stops the outer loop.
                            f_vhd_cancel = checkforcancel();
                            if (f_vhd_cancel)
                            {
                                HyperVSplit.Instance.cancelSplitOp = true;
                                f_chk = false;
                                writetrace("[vm_backup][Full Backup][Cancellation] Cancellation request detected before disk processing. Marking the backup as failed.");
                                writeini(inifilepath, vmid, "status", "failure");
                                break;
                            }
                            writetrace("[vm_backup][Full Backup][Disk] Starting backup for virtual disk: " + parentpath[idx]);
                            string filename = getlastindexvhd(parentpath[idx]);
                            var str_single_vhd = "";
                            // With duplicate names, the output is named after the full source path
                            // with colons removed, so "C:\VMs\a.vhdx" becomes "C\VMs\a.vhdx". Two
                            // disks called a.vhdx in different folders therefore get different
                            // outputs. A directory built by getdirindexvhd from that name is
                            // created under backuplocationpath before the copy writes there.
                            if (f_dupli_name)
                            {
                                vhdfile_list = vhdfile_list + "\u0006" + parentpath[idx];
                                string s1 = parentpath[idx];
                                filename = s1.Replace(":", "");
                                s1 = getdirindexvhd(filename);
                                System.IO.Directory.CreateDirectory(backuplocationpath + "\\" + s1);
                            }
                            if (isStreaming)
                            {
                                writetrace("[vm_backup][Full Backup][Streaming] Preparing one-step streaming backup command.");
                                string vhdFileName = Path.GetFileName(vhdvhdvhd.Key.ToString());
                                string inputvhdx = $"{backuplocationpath}\\{vhdFileName}";
                                // The trailing backslashes of backupfolder are doubled: "D:\B\"
                                // has one, so one more is appended, giving "D:\B\\". Under the
                                // usual Windows command-line rules, a single backslash before the
                                // closing quote would escape that quote. The doubled form makes
                                // the argument end as "D:\B\". A path without trailing backslashes
                                // is passed unchanged.
                                cmdline = $"split \"{backupfolder + new string('\\', backupfolder.Length - backupfolder.TrimEnd('\\').Length)}\" \"{parentpath[idx]}\" \"{ParentDiskName}\"";
                                // A hyperop.txt left from an earlier run is removed before the
                                // streaming helper starts, so the status read after it exits comes
                                // from this run. A failed delete is only traced.
                                if (File.Exists(dllFolderPath + "\\hyperop.txt"))
                                {
                                    try { File.Delete(dllFolderPath + "\\hyperop.txt"); }
                                    catch (Exception e)
                                    {
                                        writetrace("[vm_backup][Full Backup][Cleanup][Error] Failed to delete hyperop.txt before disk processing. Exception: " + e.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // The copy to disk passes the source disk, the output file under
                                // backuplocationpath and 4096. The last argument is left empty
                                // here, whereas the incremental branch passes the path of
                                // changefile.txt in that position.
                                cmdline = $"RawIO \"{parentpath[idx]}\" \"{backuplocationpath + "\\" + filename}\" 4096 \"\"";
                            }
                            str_single_vhd = filename + ch_6 + str_single_vhd;
                            str_incremental_disk_path = str_incremental_disk_path + ch_6 + filename;
                            writetrace("[vm_backup][Full Backup][Process] Starting backup process with command line: " + cmdline);

                            ProcessStartInfo Info = new ProcessStartInfo();
                            // Streaming runs elralia.exe and copies to disk run hypervdisk.exe,
                            // both from dllFolderPath and without a window. UseShellExecute has to
                            // be false for RedirectStandardOutput to be allowed.
                            if (isStreaming)
                            {
                                Info.FileName = dllFolderPath + "\\elralia.exe";
                            }
                            else
                            {
                                Info.FileName = dllFolderPath + "\\hypervdisk.exe";
                            }
                            Info.Arguments = cmdline;
                            Info.UseShellExecute = false;
                            Info.ErrorDialog = false;
                            Info.CreateNoWindow = true;
                            Info.Verb = "runas";
                            Info.RedirectStandardOutput = true;
                            Process Proc;
                            Proc = Process.Start(Info);

                            // The helper is polled once a second until it exits. A cancellation
                            // kills it and sets the flags, but the loop still waits for HasExited.
                            // A failed Kill is only traced, so the wait then lasts until the
                            // helper ends on its own.
                            do
                            {
                                f_vhd_cancel = checkforcancel();
                                if (f_vhd_cancel)
                                {
                                    f_chk = false;
                                    HyperVSplit.Instance.cancelSplitOp = true;
                                    writetrace("[vm_backup][Full Backup][Cancellation] Cancellation request detected while the backup process is running. Terminating the process.");
                                    try
                                    {
                                        Proc.Kill();
                                    }
                                    catch (Exception e)
                                    {
                                        writetrace("[vm_backup][Full Backup][Cancellation][Warning] Failed to terminate the running backup process. Exception: " + e.ToString());
                                    }
                                }
                                else
                                {
                                    /* Export % calculation (09/01/2021) */
                                    try
                                    {
                                        // The percentage adds the bytes of earlier VMs from
                                        // HypervBackupSize.txt, the bytes of disks finished in
                                        // this call (processedTotalsize) and the current count in
                                        // HypervProgress.txt. It multiplies that sum by 100 and
                                        // divides by totalPBBSize, using integer division. For
                                        // example, 4,000 + 1,000 + 500 = 5,500, and 5,500 × 100 /
                                        // 10,000 writes 55. Any read or parse error is swallowed,
                                        // so that tick simply skips its update.
                                        if (File.Exists(ibdir + "\\IBCOMMON\\HypervProgress.txt"))
                                        {
                                            long progSize = 0;
                                            long backSize = 0;
                                            if (File.Exists(ibdir + "\\IBCOMMON\\HypervBackupSize.txt"))
                                            {
                                                sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervBackupSize.txt");
                                                if (sr != null)
                                                {
                                                    backSize = System.Convert.ToInt64(sr.ReadLine());
                                                    sr.Close();
                                                }
                                            }

                                            sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervProgress.txt");
                                            if (sr != null)
                                            {
                                                progSize = backSize + processedTotalsize + System.Convert.ToInt64(sr.ReadLine());
                                                sr.Close();
                                            }
                                            if (totalPBBSize > 0)
                                            {
                                                StreamWriter sw = new StreamWriter(ibdir + "\\IBCOMMON\\HypervProgressPercentage.txt", false);
                                                if (sw != null)
                                                {
                                                    sw.WriteLine((progSize * 100) / totalPBBSize);
                                                    sw.Close();
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // isSplitStarted is set again on every tick that sees no
                                    // cancellation.
                                    HyperVSplit.Instance.isSplitStarted = true;
                                }
                                System.Threading.Thread.Sleep(1000);
                            }
                            while (Proc.HasExited == false);
                            // The exit code is only traced; the success of the disk is decided by
                            // hyperop.txt below.
                            writetrace("[vm_backup][Full Backup][Process] Backup process exited. Exit code: " + Convert.ToString(Proc.ExitCode));

                            //Checking for operation aborted bc of vmgwp service
                            if (f_vhd_cancel)
                            {
                                // A cancellation seen during the poll marks the split as failed
                                // and leaves the chain. f_chk was already cleared inside the poll
                                // loop.
                                HyperVSplit.Instance.isSplitGenerationFailed = true;
                                writeini(inifilepath, vmid, "status", "failure");
                                break;
                            }

                            //Checking status succesfullr exported
                            if (File.Exists(dllFolderPath + "\\hyperop.txt"))
                            {
                                // The helper's verdict is the whole text of hyperop.txt, which
                                // after lowercasing must equal "success" exactly; "Success"
                                // passes, and any other text fails the disk. A missing file also
                                // counts as a failure. Either failure clears f_chk, which stops
                                // the rest of the chain and the remaining disks.
                                if (File.ReadAllText(dllFolderPath + "\\hyperop.txt").ToString().ToLower() == "success")
                                {
                                    writetrace("[vm_backup][Full Backup][Success] Disk backup completed successfully: " + parentpath[idx]);
                                    writeini(inifilepath, vmid, "status", "success");
                                    // On success the ini status becomes success, and
                                    // writebackupvhd records the output file name. A later failure
                                    // in the same call overwrites that status with failure.
                                    writebackupvhd(filename, vmid, inifilepath);
                                    /* Export % calculation (09/01/2021) */
                                    StreamWriter sw;
                                    // The final count for this disk moves from HypervProgress.txt
                                    // into processedTotalsize, and the file is reset to "0". The
                                    // next disk's progress therefore starts from zero, and the
                                    // poll does not count these bytes twice. For example, 1,000
                                    // plus a final 700 gives 1,700.
                                    if (File.Exists(ibdir + "\\IBCOMMON\\HypervProgress.txt"))
                                    {
                                        sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervProgress.txt");
                                        if (sr != null)
                                        {
                                            processedTotalsize += Convert.ToInt64(sr.ReadLine());
                                            writetrace("[vm_backup][Full Backup][Progress] Accumulated virtual disk backup size: " + processedTotalsize + " bytes");
                                            sr.Close();
                                        }

                                        try
                                        {
                                            sw = new StreamWriter(ibdir + "\\IBCOMMON\\HypervProgress.txt", false);
                                            if (sw != null)
                                            {
                                                sw.WriteLine("0");
                                                sw.Close();
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            writetrace("[vm_backup][Full Backup][Progress][Error] Failed to reset the Hyper-V progress file. Exception: " + e.ToString());
                                        }
                                    }
                                    /* Export % calculation 09/01/2021 */

                                    //ADDITION OF RCT LOGIC
                                    //Start - Captuing RCTID switch
                                    cmdline = $"GetVirtualDiskInformation \"{parentpath[idx]}\" \"\" \"\" \"\"";
                                    // After each successful copy the helper runs again with
                                    // GetVirtualDiskInformation on the source disk. The text it
                                    // leaves in hyperguid.txt is stored in hsGuids under that
                                    // disk's path. If no hyperguid.txt exists, the disk gets no
                                    // entry.
                                    writetrace("[vm_backup][Full Backup][RCT] Retrieving virtual disk tracking information with command line: " + cmdline);
                                    executeprocess(dllFolderPath + "\\hypervdisk.exe", cmdline, 0);

                                    if (File.Exists(dllFolderPath + "\\hyperguid.txt"))
                                    {
                                        string rctid = File.ReadAllText(dllFolderPath + "\\hyperguid.txt");
                                        hsGuids.Add(parentpath[idx], rctid);
                                    }

                                    //End - Captuing RCT switch
                                }
                                else
                                {
                                    writetrace("[vm_backup][Full Backup][Error] Backup process reported failure for virtual disk: " + parentpath[idx]);
                                    writeini(inifilepath, vmid, "status", "failure");
                                    f_chk = false;
                                    break;
                                }
                            }
                            else
                            {
                                HyperVSplit.Instance.isSplitGenerationFailed = true;
                                writetrace("[vm_backup][Full Backup][Error] Backup status file was not found. Disk backup is treated as failed: " + parentpath[idx]);
                                writeini(inifilepath, vmid, "status", "failure");
                                f_chk = false;
                                break;
                            }
                        }
                    }

                    // f_chk is false here after a cancellation, a failed export or space check, or
                    // a failed disk. The status is then forced to failure, whichever disk wrote it
                    // last.
                    if (!f_chk)
                    {
                        // Backup failed for one or more disks. Mark backup as failed.
                        HyperVSplit.Instance.isSplitGenerationFailed = true;
                        writeini(inifilepath, vmid, "status", "failure");
                        f_chk = false;
                    }
                    else
                    {
                        /* Export % calculation 09/01/2021 */
                        long totalBackSizeTillNow = 0;
                        // On success, the chain size of this VM is added to the running total in
                        // HypervBackupSize.txt. For example, 4,000 + 2,500 writes 6,500, which the
                        // next VM's percentage reads as work already done.
                        if (File.Exists(ibdir + "\\IBCOMMON\\HypervBackupSize.txt"))
                        {
                            sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervBackupSize.txt");
                            if (sr != null)
                            {
                                totalBackSizeTillNow = System.Convert.ToInt64(sr.ReadLine());
                                sr.Close();
                            }
                        }

                        StreamWriter sw2 = null;
                        sw2 = new StreamWriter(ibdir + "\\IBCOMMON\\HypervBackupSize.txt", false);
                        if (sw2 != null)
                        {
                            sw2.WriteLine(totalBackSizeTillNow + backup_size_disk);
                            sw2.Close();
                        }
                    }

                    // The disks are listed again after copying and compared with the listing in
                    // path taken before. A disk set that changed while the copy ran fails the
                    // backup.
                    Hashtable ht1 = new Hashtable();
                    //New code to check disks case sensitive matching now
                    GetVMMachinesvhdrecursive(vmname, vmid, ref ht1);
                    if (!comparehashtable(path, ht1))
                    {
                        writeini(inifilepath, vmid, "status", "failure");
                    }

                    // Tracking values are matched only for copies to disk. convert_referencepoint
                    // returns reference-point strings for the VM. For each captured value, the
                    // part before its last colon is compared with the same part of every list
                    // item.
                    if (!isStreaming)
                    {
                        //Start - Check if RCT IDs to be updated - against each vhdx - vhd implementation
                        List<string> vhdlist = new List<string>();
                        vhdlist = convert_referencepoint(hypervDiskData, vmid);

                        if (hsGuids.Count > 0 && vhdlist.Count > 0)
                        {
                            foreach (DictionaryEntry vhdRC in hsGuids)
                            {
                                string vId = vhdRC.Value.ToString();
                                string vId1 = "";
                                string vId2 = "";

                                for (int v = 0; v < vhdlist.Count; v++)
                                {
                                    int frstindx = vId.LastIndexOf(":");
                                    if (frstindx > 0)
                                    {
                                        vId1 = vId.Substring(0, frstindx);
                                    }

                                    int lastindx = vhdlist[v].LastIndexOf(":");
                                    if (lastindx > 0)
                                    {
                                        vId2 = vhdlist[v].Substring(0, lastindx);
                                    }

                                    // On a match, the list item is written to backup.ini under the
                                    // disk path with its backslashes removed. For example,
                                    // "abc:12" and "abc:40" both give "abc", so "abc:40" is stored
                                    // under "C:VMsa.vhdx" for "C:\VMs\a.vhdx". The incremental
                                    // branch reads that key back as the disk's tracking id.
                                    if (vId1 == vId2)
                                    {
                                        string s_val1 = vhdRC.Key.ToString().Replace("\\", "");
                                        writeini(inifilepath, vmid, s_val1, vhdlist[v]);
                                    }
                                }
                            }
                            //End - Check if RCT IDs to be updated - against each vhdx - vhd implementation
                        }
                        else
                        {
                            // With no captured values or no reference points, nothing is stored
                            // for the next incremental run, so the backup is marked failed.
                            writeini(inifilepath, vmid, "status", "failure");
                            writetrace("[vm_backup][Full Backup][RCT][Error] Unable to update disk tracking information. Reference point count: " + Convert.ToString(vhdlist.Count));
                            f_chk = false;
                        }
                    }

                }
                else   //Else incremental backup
                {
                    // Any backuptype other than FULL lands here, but only INCREMENTAL does any
                    // work. For other values the method only sets the completion flags at the end.
                    Boolean f_chk = true;
                    bool f_vhd_cancel = false;
                    string cmdline = "";
                    if (backuptype == BackupType.INCREMENTAL)
                    {
                        writetrace("[vm_backup][Incremental Backup][Start] Incremental backup started. VM name: " + vmname);
                        writetrace("[vm_backup][Incremental Backup][Start] VM identifier: " + vmid);

                        string str_vhd = "";
                        foreach (DictionaryEntry vhd in ht)
                        {
                            //get disk controller no
                            string s_controllerno = vhd.Value.ToString();
                            str_vhd = str_vhd + vhd.Key + ch_6;
                            string s_val = vhd.Key.ToString().Replace("\\", " ");
                        }
                        backup_size_disk = 0;
                        // backup_size_disk is recomputed for the current chains and compared with
                        // what backupfolder already holds, as measured by total_filesize_vhd. If
                        // that measurement throws, the method returns without writing a status.
                        getbackupsetsize(ht);
                        //Get Size of existing vhd and add that  with totalsize and for newly added vhd or change vhd add to backup_size_disk
                        long backupset_size_change = 0;
                        try
                        {
                            writetrace("[vm_backup][Incremental Backup][Size Validation] Calculating the current backup folder size.");
                            DirectoryInfo dirinfo = new DirectoryInfo(backupfolder);
                            backupset_size_change = total_filesize_vhd(backupfolder, isStreaming);
                        }
                        catch (Exception er)
                        {
                            writetrace("[vm_backup][Incremental Backup][Size Validation][Error] Failed to calculate the backup folder size. Exception: " + er.ToString());
                            return;
                        }
                        writetrace("[vm_backup][Incremental Backup][Size Validation] Current backup folder size: " + Convert.ToString(backupset_size_change) + " bytes");
                        //Check Free Space if additional space is required    
                        {
                            long free_space = 0;
                            long spaceavailable = 0;
                            try
                            {
                                // Only the growth of the set needs new space: chains of 12,000
                                // bytes against an existing set of 9,000 give 3,000. A result of
                                // zero or less, or a streaming run, skips the free-space check
                                // entirely.
                                spaceavailable = backup_size_disk - backupset_size_change;
                                writetrace("[vm_backup][Incremental Backup][Space Validation] Additional free space required: " + Convert.ToString(spaceavailable) + " bytes");
                            }
                            catch (Exception err)
                            {
                                writetrace("[vm_backup][Incremental Backup][Space Validation][Error] Failed to calculate the required free space. Exception: " + err.ToString());
                            }
                            if (spaceavailable > 0 && !isStreaming)
                            {
                                if (backupfolder.StartsWith("\\\\"))
                                {
                                    free_space = FreeSpace(backupfolder);
                                    writetrace("[vm_backup][Incremental Backup][Space Validation] Available free space on the network backup location: " + Convert.ToString(free_space) + " bytes");
                                }
                                else
                                {
                                    // If DriveInfo fails, free_space stays 0. Any positive need
                                    // then fails the comparison, and the backup returns with
                                    // status failure.
                                    try
                                    {
                                        DriveInfo drive = new DriveInfo(backupfolder.Substring(0, 3));
                                        free_space = drive.AvailableFreeSpace;
                                        writetrace("[vm_backup][Incremental Backup][Space Validation] Backup drive: " + backupfolder.Substring(0, 3) + ", Available free space: " + Convert.ToString(free_space) + " bytes");
                                    }
                                    catch (Exception er)
                                    {
                                        writetrace("[vm_backup][Incremental Backup][Space Validation][Error] Failed to retrieve available free space. Exception: " + er.ToString());
                                    }
                                }
                                try
                                {
                                    writetrace("[vm_backup][Incremental Backup][Space Validation] Comparing available free space " + Convert.ToString(free_space) + " bytes against required space " + Convert.ToString(spaceavailable) + " bytes.");
                                    if (free_space < spaceavailable)
                                    {
                                        writetrace("[vm_backup][Incremental Backup][Space Validation][Error] Available free space is less than the required space. Backup will be skipped.");
                                        writeini(inifilepath, vmid, "status", "failure");
                                        return;
                                    }
                                }
                                catch (Exception er)
                                {
                                    writetrace("[vm_backup][Incremental Backup][Space Validation][Error] An error occurred while validating free space. Exception: " + er.ToString());
                                }
                            }
                            //Now checking for vhd change and vhd not existing
                            bool isPartialDownload = false;
                            // totalbyteprocessed_incrd sums the final progress counts of the disks
                            // finished in this call. isSplitPartialDownload, declared just above,
                            // becomes true once any disk has a chain value that differs from its
                            // key, and it is not reset for later disks.
                            long totalbyteprocessed_incrd = 0;
                            foreach (DictionaryEntry vhdname in ht)
                            {
                                parentpath.Clear();
                                if (f_vhd_cancel)
                                {
                                    f_chk = false;
                                    writetrace("[vm_backup][Incremental Backup][Cancellation] Cancellation was detected. Exiting the disk collection loop.");
                                    break;
                                }
                                if (!f_chk)
                                {
                                    writetrace("[vm_backup][Incremental Backup][Error] A previous disk backup failed. Remaining disks will not be processed.");
                                    break;
                                }

                                //Check Snapshot has changed
                                string s_val1 = readini(inifilepath, vmid, "Snapshot_found", "");
                                getdirindexvhd(vhdname.Key.ToString());
                                // When backup.ini says Snapshot_found is "true", the disk itself
                                // joins the list only if backup.ini already holds an entry under
                                // its path without backslashes. Otherwise it is always included.
                                // In both cases the chain parts from the value are appended after
                                // it.
                                if (s_val1 == "true")
                                {
                                    string s_val2 = vhdname.Key.ToString().Replace("\\", "");
                                    if (readini(inifilepath, vmid, s_val2, "") != "")
                                    {
                                        parentpath.Add(vhdname.Key.ToString());
                                    }
                                }
                                //Else old vhd chain
                                else
                                {
                                    parentpath.Add(vhdname.Key.ToString());
                                }

                                string s_vhdlist = vhdname.Value.ToString();
                                if (s_vhdlist.EndsWith(ch_6.ToString()) == true)
                                {
                                    s_vhdlist = s_vhdlist.TrimEnd(ch_6);
                                    s_vhdlist = s_vhdlist.TrimStart(ch_6);

                                }
                                if (vhdname.Key.ToString() != s_vhdlist)
                                {
                                    string[] s1 = System.Text.RegularExpressions.Regex.Split(s_vhdlist, ch_6.ToString());
                                    for (int i = 0; i < s1.Length; i++)
                                    {
                                        isPartialDownload = true;
                                        if (s1[i] != "")
                                        {
                                            parentpath.Add(s1[i]);
                                        }
                                    }
                                }

                                if (parentpath.Any())
                                {
                                    // Streaming works only on the last path of the list, while a
                                    // copy to disk processes every path in list order. If the key
                                    // was left out and the value adds nothing, the list is empty
                                    // and the disk is skipped.
                                    var potentialVHDs = isStreaming
                                                        ? new List<string>() { parentpath.Last() } // take only the VHD of interest
                                                        : parentpath;

                                    writetrace(string.Format("[vm_backup][Incremental Backup][Disk] Number of virtual disk paths selected for processing: {0}", potentialVHDs.Count));

                                    foreach (string potentialVHD in potentialVHDs)
                                    {
                                        string is_trackingid = string.Empty;

                                        // For streaming, the tracking id comes from TrackingId.txt
                                        // split at '#'. Only a file with exactly two parts yields
                                        // an id, which is the first part; otherwise the id is
                                        // empty. With no file the method returns at once, without
                                        // setting a status or error.
                                        if (isStreaming)
                                        {
                                            string trackingfile = Path.Combine(dllFolderPath, "TrackingId.txt");
                                            if (File.Exists(trackingfile))
                                            {
                                                writetrace("[vm_backup][Incremental Backup][Tracking ID] Reading the tracking ID and disk size from TrackingId.txt.");
                                                string[] tracking_arr = File.ReadAllText(trackingfile).Split(new char[] { '#' });
                                                if (tracking_arr.Length == 2)
                                                {
                                                    is_trackingid = tracking_arr[0];
                                                }
                                            }
                                            else
                                            {
                                                writetrace("[vm_backup][Incremental Backup][Tracking ID][Error] TrackingId.txt was not found. No change tracking information is available, so the backup will be aborted.");
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // For a copy to disk, the id is the value a previous
                                            // full run stored under the path without backslashes.
                                            // A path without one is skipped only when
                                            // isPartialDownload is set; otherwise it goes on with
                                            // an empty id.
                                            is_trackingid = readini(inifilepath, vmid, potentialVHD.Replace("\\", ""), "");
                                            if (isPartialDownload && is_trackingid == string.Empty) //there are no reference points but there is potential os vhdx downloads
                                            {
                                                continue;
                                            }
                                        }

                                        var hypervDiskSize = "";
                                        var hypervDiskInfo = "";

                                        // hypervDiskSize is filled as text and converted to a
                                        // number for GetIncrementalChanges. The ten-second pause
                                        // follows every lookup, so a list of n paths waits at
                                        // least 10 × n seconds.
                                        GetVirtualHardDiskInfo_ForBackup(potentialVHD, ref hypervDiskSize, ref hypervDiskInfo);
                                        System.Threading.Thread.Sleep(10000);
                                        if (hypervDiskSize.Length <= 0)
                                        {
                                            writetrace("[vm_backup][Incremental Backup][Disk Information][Error] Unable to retrieve the full virtual disk size for: " + potentialVHD);
                                        }

                                        // This disk's ranges changed since its tracking id, of its
                                        // whole virtual size, into changefile.txt (one file for all
                                        // disks, so it is asked for just before this disk's copy).
                                        bool nochange = false;
                                        long changedSize = 0;
                                        GetIncrementalChanges(potentialVHD, Convert.ToInt64(hypervDiskSize), is_trackingid, ref nochange, ref changedSize);

                                        //Now processing
                                        if (File.Exists(dllFolderPath + "\\hyperop.txt"))
                                        {
                                            // hyperop.txt from the previous disk is deleted first,
                                            // so an earlier "success" cannot be read as this
                                            // disk's result. A failed delete is only traced.
                                            try
                                            {
                                                File.Delete(dllFolderPath + "\\hyperop.txt");
                                            }
                                            catch (Exception e)
                                            {
                                                writetrace("[vm_backup][Incremental Backup][Cleanup][Error] Failed to delete hyperop.txt before disk processing. Exception: " + e.ToString());
                                            }
                                        }

                                        // Without changefile.txt the disk fails: abort is set, and
                                        // both loops end through f_chk.
                                        if (File.Exists(dllFolderPath + "\\changefile.txt"))

                                        {

                                            writetrace("[vm_backup][Incremental Backup][Change Tracking] Change file found and will be processed: " + dllFolderPath + "\\changefile.txt");
                                            //Vhd implementation handle duplicate files because of different path
                                            string filename = getlastindexvhd(potentialVHD);
                                            if (checkforduplicatepath(inifilepath, vmid, potentialVHD))
                                            {
                                                string s1 = potentialVHD;
                                                filename = s1.Replace(":", "");

                                            }
                                            // Streaming gives the split helper the path under
                                            // backuplocationpath named after the key's file name,
                                            // then the chain path, ParentDiskName and inc. A copy
                                            // to disk passes changefile.txt as the last RawIO
                                            // argument. Both runs give executeprocess the running
                                            // total as its third argument, whereas tracking
                                            // lookups pass 0.
                                            if (isStreaming)
                                            {
                                                string vhdFileName = Path.GetFileName(vhdname.Key.ToString());
                                                string inputvhdx = backuplocationpath + "\\" + vhdFileName;
                                                cmdline = $"split \"{inputvhdx}\" \"{potentialVHD}\" \"{ParentDiskName}\" inc";
                                                writetrace("[vm_backup][Incremental Backup][Streaming][Process] Starting incremental streaming backup with command line: " + cmdline);
                                                HyperVSplit.Instance.isSplitStarted = true;
                                                executeprocess(dllFolderPath + "\\elralia.exe", cmdline, totalbyteprocessed_incrd);
                                            }
                                            else
                                            {
                                                cmdline = $"RawIO \"{potentialVHD}\" \"{backuplocationpath + "\\" + filename}\" 4096 \"{dllFolderPath}\\changefile.txt\"";
                                                writetrace("[vm_backup][Incremental Backup][Process] Starting incremental disk backup with command line: " + cmdline);
                                                executeprocess(dllFolderPath + "\\hypervdisk.exe", cmdline, totalbyteprocessed_incrd);
                                            }
                                            writetrace("[vm_backup][Incremental Backup][Process] Incremental backup process execution completed. Validating the reported status.");
                                            // On success, the final count moves from
                                            // HypervProgress.txt into totalbyteprocessed_incrd and
                                            // the file is reset to "0". Errors in that step are
                                            // swallowed, so progress can lag while the backup
                                            // carries on.
                                            if (File.Exists(dllFolderPath + "\\hyperop.txt"))
                                            {
                                                if (File.ReadAllText(dllFolderPath + "\\hyperop.txt").ToString().ToLower() == "success")
                                                {
                                                    writetrace("[vm_backup][Incremental Backup][Success] Incremental backup completed successfully for VM: " + vmname);
                                                    writetrace("[vm_backup][Incremental Backup][Success] Incremental backup completed successfully for virtual disk: " + potentialVHD);
                                                    writeini(inifilepath, vmid, "status", "success");
                                                    writebackupvhd(filename, vmid, inifilepath);     //Checking whether file exists or not
                                                    /* Export % calculation (09/01/2021) */

                                                    try
                                                    {
                                                        StreamReader sr = null;
                                                        if (File.Exists(ibdir + "\\IBCOMMON\\HypervProgress.txt"))
                                                        {
                                                            sr = new StreamReader(ibdir + "\\IBCOMMON\\HypervProgress.txt");
                                                            if (sr != null)
                                                            {
                                                                totalbyteprocessed_incrd += Convert.ToInt64(sr.ReadLine());
                                                                sr.Close();
                                                            }

                                                            StreamWriter sw = new StreamWriter(ibdir + "\\IBCOMMON\\HypervProgress.txt", false);
                                                            if (sw != null)
                                                            {
                                                                sw.WriteLine("0");
                                                                sw.Close();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    /* Export % calculation 09/01/2021 */

                                                    //ADDITION OF RCT LOGIC
                                                    //Start - Captuing RCTID switch
                                                    cmdline = $"GetVirtualDiskInformation \"{potentialVHD}\" \"\" \"\" \"\"";
                                                    writetrace("[vm_backup][Incremental Backup][RCT] Retrieving the latest virtual disk tracking ID with command line: " + cmdline);
                                                    executeprocess(dllFolderPath + "\\hypervdisk.exe", cmdline, 0);

                                                    // In this branch, cancellation is checked only after
                                                    // a successful copy and tracking lookup. It marks
                                                    // failure, records chk_cancel as true and leaves the
                                                    // chain, and the outer loop then stops at its cancel
                                                    // check.
                                                    f_vhd_cancel = checkforcancel();
                                                    if (f_vhd_cancel)
                                                    {
                                                        writeini(inifilepath, vmid, "status", "failure");
                                                        HyperVSplit.Instance.cancelSplitOp = true;
                                                        f_chk = false;
                                                        writeini(inifilepath, vmid, "status", "failure");
                                                        writeini(inifilepath, vmid, "chk_cancel", "true");
                                                        break;
                                                    }

                                                    if (File.Exists(dllFolderPath + "\\hyperguid.txt"))
                                                    {
                                                        string rctid = File.ReadAllText(dllFolderPath + "\\hyperguid.txt");
                                                        writetrace("[vm_backup][Incremental Backup][RCT] Latest tracking information retrieved for the virtual disk. Tracking value: " + rctid);
                                                        // The new tracking text is stored in hsGuids, and
                                                        // continue moves on to the next path of the same
                                                        // chain.
                                                        hsGuids.Add(potentialVHD, rctid);
                                                    }
                                                    //End - Captuing RCT switch
                                                    HyperVSplit.Instance.isSplitGenerationCompleted = true;
                                                    continue;
                                                }
                                                else
                                                {
                                                    // A failed status clears f_chk, and a missing status
                                                    // file further down does the same. The break leaves
                                                    // the chain, and the outer loop then ends at its
                                                    // f_chk check.
                                                    HyperVSplit.Instance.isSplitGenerationFailed = true;
                                                    writetrace("[vm_backup][Incremental Backup][Error] Incremental backup process reported failure for VM: " + vmname);
                                                    writetrace("[vm_backup][Incremental Backup][Error] Incremental backup process reported failure for virtual disk: " + potentialVHD);
                                                    writeini(inifilepath, vmid, "status", "failure");
                                                    //break from the chain
                                                    f_chk = false;
                                                    break;

                                                }
                                            }
                                            else
                                            {
                                                HyperVSplit.Instance.isSplitGenerationFailed = true;
                                                writeini(inifilepath, vmid, "status", "failure");
                                                f_chk = false;
                                                break;
                                            }
                                        }
                                        //If file not found
                                        else
                                        {
                                            writetrace("[vm_backup][Incremental Backup][Change Tracking][Error] changefile.txt was not found for VM: " + vmname + ". Incremental backup will be marked as failed.");
                                            writeini(inifilepath, vmid, "status", "failure");
                                            f_chk = false;
                                            HyperVSplit.Instance.isSplitGenerationFailed = true;
                                            abort = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!f_chk)
                            {
                                // Backup failed for one or more disks. Mark backup as failed.
                                writeini(inifilepath, vmid, "status", "failure");
                                f_chk = false;
                            }
                            else
                            {
                                /* Export % calculation 09/01/2021 */
                                totalsize += (backup_size_disk - backupset_size_change);
                                // totalsize gains the growth of the set: 12,000 − 9,000 adds 3,000
                                // to the running total in HypervBackupSize.txt. A set larger than
                                // the chains gives a negative growth, which lowers that total.
                                long totalBackSizeTillNow = 0;

                                if (File.Exists(get_iblocalpath() + "\\IBCOMMON\\HypervBackupSize.txt"))
                                {
                                    StreamReader sr = new StreamReader(get_iblocalpath() + "\\IBCOMMON\\HypervBackupSize.txt");
                                    if (sr != null)
                                    {
                                        totalBackSizeTillNow = System.Convert.ToInt64(sr.ReadLine());
                                        sr.Close();
                                    }
                                }

                                StreamWriter sw = null;
                                sw = new StreamWriter(get_iblocalpath() + "\\IBCOMMON\\HypervBackupSize.txt", false);
                                if (sw != null)
                                {
                                    sw.WriteLine(totalBackSizeTillNow + totalsize);
                                    sw.Close();
                                }

                                // Backupcount counts successful incremental runs in backup.ini:
                                // "4" becomes "5", and a missing entry starts at "1". A value that
                                // is not numeric makes Convert.ToInt32 throw into the outer catch.
                                string backedUpDiskCount = readini(inifilepath, vmid, "Backupcount", "");
                                if (backedUpDiskCount.Length > 0)
                                {
                                    int backupcount = Convert.ToInt32(backedUpDiskCount);
                                    backupcount++;
                                    writeini(inifilepath, vmid, "Backupcount", backupcount.ToString());
                                }
                                else
                                {
                                    writeini(inifilepath, vmid, "Backupcount", "1");
                                }
                            }

                            Hashtable ht1 = new Hashtable();

                            //New code to check disks case sensitive matching now
                            GetVMMachinesvhdrecursive(vmname, vmid, ref ht1);

                            if (!isStreaming)
                            {
                                //Start - Check if RCT IDs to be updated - vhdx - vhd implementation
                                List<string> vhdlist = new List<string>();
                                vhdlist = convert_referencepoint(hypervDiskData, vmid);
                                // With no disks in ht or no reference points from
                                // convert_referencepoint, the backup is marked failed.
                                if (ht.Count > 0 && vhdlist.Count > 0)
                                {
                                    foreach (DictionaryEntry vhdRC in hsGuids)
                                    {
                                        string vId = vhdRC.Value.ToString();
                                        string vId1 = "";
                                        string vId2 = "";
                                        for (int v = 0; v < vhdlist.Count; v++)
                                        {
                                            int frstindx = vId.LastIndexOf(":");
                                            if (frstindx > 0)
                                            {
                                                vId1 = vId.Substring(0, frstindx);
                                            }

                                            int lastindx = vhdlist[v].LastIndexOf(":");
                                            if (lastindx > 0)
                                            {
                                                vId2 = vhdlist[v].Substring(0, lastindx);
                                            }
                                        }
                                    }
                                    //End - Check if RCT IDs to be updated - vhd
                                }
                                else
                                {
                                    writeini(inifilepath, vmid, "status", "failure");
                                    writetrace("[vm_backup][Incremental Backup][RCT][Error] Unable to update disk tracking information. Reference point count: " + Convert.ToString(vhdlist.Count));
                                    f_chk = false;
                                }
                            }
                        }
                    }
                }

                // These flags are set on every path that reaches this line, including failed ones;
                // failure is carried by isSplitGenerationFailed and the ini status. Early returns
                // and exceptions skip them.
                HyperVSplit.Instance.isSplitGenerationCompleted = true;
                HyperVSplit.Instance.isSplitOperationCompleted = true;


            }
            catch (Exception e)
            {
                // Any exception not handled by a local catch ends up here, for example from a
                // StreamReader or StreamWriter on the IBCOMMON files. Only its message is returned
                // through error.
                writetrace("[vm_backup][Unhandled Error] An unhandled exception occurred during the VM backup operation. Exception: " + e.ToString());
                error = e.Message;
                return;
            }
            finally
            {
                // This runs on every exit, including each early return and the catch above. It
                // passes !isStreaming, where the call at the start passes false.
                IsRecoveryCheckPointExist(vmname, vmid, !isStreaming); // Always call this function in finally, in case any exception occurs it will clear checkpoint.
            }
        }

    }
}
