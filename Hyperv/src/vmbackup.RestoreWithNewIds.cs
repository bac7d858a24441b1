/*
 * Restores a Hyper-V virtual machine from a backup folder as a new machine with new identifiers,
 * and also removes, renames or creates virtual machines through PowerShell. Both restore methods
 * read Hypervbackup.ini in the backup folder and pick a drive with room for the backed-up
 * configuration and disk files. They then create a Virtual_disk folder with a per-run subfolder,
 * register each created folder or moved file with rollbackManager, and call power_vmrestore_newid.
 * When that call fails and Get_netorkadaptererror reports a network adapter problem, they retry
 * through removenetworkadapterandexecute. A cancel check after each step runs the registered
 * rollback and writes "cancelled" through writerestoreresult. The duplicate-parent variant also
 * moves attached disk files into the backup folder root before the restore, moves them back
 * afterwards, and reattaches disks through attachidescscicontroller.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Management;

namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Returns false when no drive has room, on cancel, or when an exception escapes to the
        /// outer catch; otherwise it returns the result of the last restore step that ran, which is
        /// attachidescscicontroller when disks were found and a new VM id came back.
        /// </summary>
        public bool generatenewidrestore_withduplicateparent(string vmname, string vmid, string backupfolder)
        {
            bool retvalue = false;
            string vhddestinationpath;

            // Full original paths of disk files moved into the backup folder root, in move order;
            // the loop after the restore walks this list to move each file back.
            List<string> movefilelist = new List<string>();

            // Maps each moved file's original path to its new path in the backup folder root, so
            // the move-back loop can find where the file went.
            Hashtable hsmovefile = new Hashtable();

            // Set once an attached disk with a path entry in the ini is found, even if no file is
            // actually moved; together with a non-empty newvmid it gates the final
            // delete-and-reattach step.
            bool nchangeidecontroller = false;
            // Bare file names (no folder) of the moved disks; used later to delete files of the
            // same name from the destination folder before reattaching.
            List<string> newvhdnamerestore = new List<string>();

            try
            {
                writetrace("Enetered generatenewidrestore_withduplicateparent");
                // Every setting this method reads comes from this ini file inside the backup
                // folder.
                string backupiniPath = backupfolder + "\\Hypervbackup.ini";
                string configpath = "";
                string vhdsourcepath = "";
                string virtualmachinepath="";
                vhddestinationpath = "";
                // When Config/ConfigurationFile is missing, configpath stays empty and is passed
                // as an empty string to the restore calls.
                string duplicateconfigi = readini(backupiniPath, "Config", "ConfigurationFile", "");
                if (duplicateconfigi.Length > 0)
                {
                    configpath = backupfolder + "\\configuration\\";
                    configpath += duplicateconfigi;
                }
                // Needed space is the sum of the configuration and disk file sizes; for example
                // 1,000,000 bytes of configuration plus 40,000,000,000 bytes of disks needs
                // 40,001,000,000 free bytes.
                long totaldiskspace = 0;
                vhdsourcepath = backupfolder;
                string pathSysDrive = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                totaldiskspace = total_filesize_config(backupfolder);
                totaldiskspace += total_filesize_vhd(backupfolder, false);
                // Substring(0, 3) keeps a drive root such as "C:\" from the system directory's
                // root, so the system drive is measured first.
                System.IO.DriveInfo rootdrive = new System.IO.DriveInfo(pathSysDrive.Substring(0, 3));
                string availabledrive = "";

                // The system drive is preferred; only when its free space falls short does
                // getdrivefreespace fill availabledrive with another drive, or leave it empty.
                if (rootdrive.AvailableFreeSpace >= totaldiskspace)
                    availabledrive = pathSysDrive.Substring(0, 3);
                else
                    getdrivefreespace(totaldiskspace, ref availabledrive);


                // An empty availabledrive means no drive had enough space; the method returns
                // before creating anything, so there is nothing to roll back yet.
                if (availabledrive.Length < 1)
                    return false;
                // availabledrive ends with a separator, so "C:\" becomes "C:\Virtual_disk".
                vhddestinationpath = availabledrive + "Virtual_disk";
                // CreateDirectory does nothing when the folder already exists.
                System.IO.Directory.CreateDirectory(vhddestinationpath);

                writetrace("[Added Rollback] 9Directory");
                // The rollback lambda captures the variable vhddestinationpath itself, so it
                // recursively deletes whatever path that variable holds at the time Rollback runs.
                rollbackManager.Register("9Directory: " + vhddestinationpath, () =>
                {
                    System.IO.Directory.Delete(vhddestinationpath, true);
                });

                //copying duplicateparent in root directory
                string paretdirname = readini(backupiniPath, vmid, "Duplicate_parent", "");
                // The Duplicate_parent key in the section named by vmid switches the disk-moving
                // step on; when it is missing no files are moved and the reattach step is skipped.
                if (paretdirname.Length > 0)
                {
                    // Attach_controller/ID lists controller serials separated by '#'; for example
                    // "A#B#" splits into "A", "B" and an empty entry, and the empty entry is
                    // skipped below.
                    string controllerid = readini(backupiniPath, "Attach_controller", "ID", "");
                    if (controllerid.Length > 0)
                    {
                        string[] controllserial = controllerid.Split('#');
                        if (controllserial.Length > 0)
                        {
                            for (int i = 0; i < controllserial.Length; i++)
                            {
                                if (controllserial[i] != "")
                                {
                                    string vhdname;
                                    // Each serial names a key under Attach_disk; colons are
                                    // stripped from its value so it can serve as the ini section
                                    // name checked for a path entry.
                                    string Attach_disk = readini(backupiniPath, "Attach_disk", controllserial[i], "");
                                    if (Attach_disk.Length > 0)
                                    {
                                        Attach_disk = Attach_disk.Replace(":", "");
                                        if (readini(backupiniPath, Attach_disk, "path", "").Length > 0)
                                        {
                                            vhdname = getlastindexvhd(Attach_disk);
                                            // dirname selects the subfolder of the backup folder
                                            // that is scanned, recursively, for disk files.
                                            string dirname = getdirindexvhd(Attach_disk);

                                            nchangeidecontroller = true;
                                            // Every file under the subfolder is visited, and each
                                            // one that passes the extension test is moved into the
                                            // backup folder root.
                                            foreach (string newPath in System.IO.Directory.GetFiles(backupfolder + "\\" + dirname, "*.*",
                                                System.IO.SearchOption.AllDirectories))
                                            {
                                                // EndsWith is case-sensitive by default, so files
                                                // ending in upper-case ".VHD" or ".VHDX" are not
                                                // moved.
                                                if (newPath.EndsWith(".vhd") || newPath.EndsWith(".vhdx"))
                                                {
                                                    Attach_disk = newPath;
                                                    vhdname = getlastindexvhd(Attach_disk);
                                                    try
                                                    {
                                                        writetrace("Moving file to root directory Source ::" + Attach_disk + " Destination" + backupfolder + "\\" + vhdname);
                                                        
                                                        // A file whose name already exists in the backup
                                                        // folder root is skipped, so it is never recorded,
                                                        // moved or moved back.
                                                        if (!System.IO.File.Exists(backupfolder + "\\" + vhdname))
                                                        {
                                                            // The original path is recorded before the move; if
                                                            // Move throws, the path remains in movefilelist
                                                            // without an entry in hsmovefile, and the move-back
                                                            // loop skips it.
                                                            movefilelist.Add(Attach_disk);
                                                            writetrace("[Added Rollback] 10Moving File,Moving file to root directory Source ::" + Attach_disk + " Destination" + backupfolder + "\\" + vhdname);
                                                            System.IO.File.Move(Attach_disk, backupfolder + "\\" + vhdname);
                                                            // Copies into locals give the rollback lambda fixed
                                                            // paths, whereas Attach_disk is reassigned for each
                                                            // file found.
                                                            string movedsource = Attach_disk;
                                                            string movedtarget = backupfolder + "\\" + vhdname;
                                                            // On rollback the file is moved from the root back
                                                            // to where it came from.
                                                            rollbackManager.Register("10Moving File: " + movedtarget + "," + movedsource, () =>
                                                            {
                                                                System.IO.File.Move(movedtarget, movedsource);
                                                            });

                                                            newvhdnamerestore.Add(vhdname);
                                                            hsmovefile.Add(Attach_disk, backupfolder + "\\" + vhdname);
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        // A failed move is only logged; the scan continues
                                                        // with the next file.
                                                        writetrace("error in Filemove " + e.ToString());
                                                    }

                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                  

                }


                //virtual_machine parent folder diskpermission required

                try
                {
                    // Grants full control on the Virtual_disk root to the fixed SID, inherited by
                    // subfolders and files; a failure is logged and the restore goes on.
                    System.IO.DirectoryInfo virmDirInfos = new System.IO.DirectoryInfo(vhddestinationpath);
                    System.Security.AccessControl.DirectorySecurity hyperAdmin = virmDirInfos.GetAccessControl();
                    System.Security.Principal.WindowsIdentity.GetCurrent();
                    System.Security.AccessControl.FileSystemAccessRule rules = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier("S-1-5-83-0"), System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                        System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    hyperAdmin.AddAccessRule(rules);
                    virmDirInfos.SetAccessControl(hyperAdmin);
                }
                catch (Exception x)
                {
                    writetrace("error in generatenewidrestore_withduplicateparent " + x.ToString());
                }
                try
                {
                    System.IO.DirectoryInfo virmDirInfos = new System.IO.DirectoryInfo(vhddestinationpath);
                    System.Security.AccessControl.DirectorySecurity hyperAdmin = virmDirInfos.GetAccessControl();
                    System.Security.Principal.WindowsIdentity.GetCurrent();
                    // Adds the same inheritable full-control grant for the BUILTIN Hyper-V
                    // Administrators group by name; if the name cannot be resolved, the catch logs
                    // it.
                    System.Security.AccessControl.FileSystemAccessRule rules = new System.Security.AccessControl.FileSystemAccessRule("BUILTIN\\Hyper-V Administrators", System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                        System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    hyperAdmin.AddAccessRule(rules);
                    virmDirInfos.SetAccessControl(hyperAdmin);
                }
                catch (Exception s)
                {
                    writetrace("Error generatenewidrestore_withduplicateparent" + s.ToString());
                }
                // Per-run folder named from the converted VM name and the current tick count, so
                // repeated restores of the same VM get separate folders, for example
                // "C:\Virtual_disk\<name>_<ticks>".
                vhddestinationpath = availabledrive + "Virtual_disk" + "\\" + ConvertMachineNameForHyperV(vmname) + "_" + DateTime.Now.Ticks.ToString();
                writetrace("[Added Rollback] 11Directory, vhddestinationpath is " + vhddestinationpath);
                System.IO.Directory.CreateDirectory(vhddestinationpath);
                // Registered after creation, so Rollback deletes this per-run folder and
                // everything the restore put into it.
                rollbackManager.Register("11Directory: " + vhddestinationpath, () =>
                {
                    System.IO.Directory.Delete(vhddestinationpath, true);
                });
                try
                {
                    // Applies both grants directly to the per-run folder as well; each failure is
                    // logged independently.
                    System.IO.DirectoryInfo virmDirInfos = new System.IO.DirectoryInfo(vhddestinationpath);
                    System.Security.AccessControl.DirectorySecurity hyperAdmin = virmDirInfos.GetAccessControl();
                    System.Security.Principal.WindowsIdentity.GetCurrent();
                    System.Security.AccessControl.FileSystemAccessRule rules = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier("S-1-5-83-0"), System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                        System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    hyperAdmin.AddAccessRule(rules);
                    virmDirInfos.SetAccessControl(hyperAdmin);
                }
                catch (Exception vm)
                {
                    writetrace("error in generatenewidrestore_withduplicateparent " + vm.ToString());
                }
                try
                {
                    System.IO.DirectoryInfo virmDirInfos = new System.IO.DirectoryInfo(vhddestinationpath);
                    System.Security.AccessControl.DirectorySecurity hyperAdmin = virmDirInfos.GetAccessControl();
                    System.Security.Principal.WindowsIdentity.GetCurrent();
                    System.Security.AccessControl.FileSystemAccessRule rules = new System.Security.AccessControl.FileSystemAccessRule("BUILTIN\\Hyper-V Administrators", System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                        System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    hyperAdmin.AddAccessRule(rules);
                    virmDirInfos.SetAccessControl(hyperAdmin);
                }
                catch (Exception x)
                {
                    writetrace("error in generatenewidrestore_withduplicateparent " + x.ToString());
                }
                //vmname Virtual machine path
                virtualmachinepath = vhddestinationpath;
                string newIDVhdname = "";
                writetrace("power_vmrestore backupfolder" + backupfolder);
                writetrace("power_vmrestore vmid " + vmid);
                writetrace("power_vmrestore configpath" + configpath);
                writetrace("power_vmrestore vhdsourcepath " + vhdsourcepath);
                writetrace("power_vmrestore vhddestinationpath " + vhddestinationpath);
                writetrace("power_vmrestore virtualmachinepath " + virtualmachinepath);
                string newvmid = "";
                // power_vmrestore_newid fills newvmid and newIDVhdname by reference; if newvmid
                // stays empty, the reattach step further down is skipped.
                bool sts = power_vmrestore_newid(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath, ref newvmid,ref newIDVhdname);
                // The cancel check runs before sts is examined, so a cancel overrides even a
                // successful restore; every registered folder and move is undone, and Clear
                // receives the cancel flag.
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
                if (sts == false)
                {
                    // Get_netorkadaptererror decides whether the failure comes from a network
                    // adapter; only in that case is the restore retried.
                    bool isnetworkadaptererro = Get_netorkadaptererror(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath,ref newIDVhdname);
                    writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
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
                    if (isnetworkadaptererro)
                    {
                        string strnetworkerror = "";
                        // The retry's result replaces sts, and newvmid can be set by this call
                        // too.
                        sts = removenetworkadapterandexecute(vhdsourcepath, vhddestinationpath, configpath, virtualmachinepath, ref newvmid, ref strnetworkerror);
                        writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
                        // Cancel is checked again after the retry, with the same rollback and
                        // "cancelled" result.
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
                    }
                }
                // Moves every recorded disk back to its original path whatever the restore
                // outcome; failures here are logged but do not change the return value.
                for (int i = 0; i < movefilelist.Count; i++)
                {
                    writetrace("nchangeidecontroller true");
                    nchangeidecontroller = true;
                    string mvsp = "";
                    try
                    {
                        // The Hashtable indexer returns null for a missing key rather than
                        // throwing, which leaves mvsp empty and the entry skipped.
                        mvsp = (string)hsmovefile[movefilelist[i].ToString()];
                    }
                    catch (Exception x)
                    {
                        writetrace("error in movefilist[k]" + x.ToString());
                    }
                    if (!string.IsNullOrEmpty(mvsp))
                    {
                        try
                        {
                            writetrace(" Filemove to originalSource ::" + mvsp + " Destiantion::" + movefilelist[i].ToString());
                            // Moves the file from the backup folder root back to its original
                            // subfolder path.
                            System.IO.File.Move(mvsp, movefilelist[i].ToString());
                        }
                        catch (Exception x)
                        {
                            writetrace("error in Filemove to original" + x.ToString());
                        }

                    }
                }
                // Reattaching needs both an attached disk found in the ini and a VM id returned by
                // the restore.
                if (nchangeidecontroller == true)
                {
                    if(newvmid.Length>0)
                    {
                        for(int i =0;i<newvhdnamerestore.Count;i++)
                        {
                            
                            try
                            {
                                // Removes files in the destination folder that share a moved
                                // disk's name; File.Delete does not throw when the file is absent,
                                // and other errors are logged and skipped.
                                System.IO.File.Delete(vhddestinationpath + "\\" + newvhdnamerestore[i]);
                            }
                            catch (Exception c)
                            {
                                writetrace("File.delete" + c.ToString());
                            }
                        }
                        // attachidescscicontroller's result replaces the restore status as the
                        // method's return value.
                        sts = attachidescscicontroller(backupfolder, backupiniPath, newvmid, vmid, vhddestinationpath,vmname);   
                    }
                }
                return sts;
            }
            catch (Exception e)
            {
                // Any unhandled exception is logged and false is returned; registered rollback
                // actions are not run on this path.
                writetrace("Error generatenewidrestore_withduplicateparent1" + e.ToString());
            }
            return retvalue;
        }
  
        /// <summary>
        /// Same restore flow as the duplicate-parent variant but without moving disk files or
        /// reattaching; only the Hyper-V Administrators grant is applied, and only to the
        /// Virtual_disk root. Returns false on no space, cancel or exception, otherwise the status
        /// of the last restore attempt.
        /// </summary>
        public bool generatenewidrestore(string vmname, string vmid, string backupfolder)
        {
            bool retvalue = false;
            string vhddestinationpath;
            try
            {
                writetrace("generatenewidrestore"); 
                string backupiniPath = backupfolder + "\\Hypervbackup.ini";
                string configpath = "";
                string vhdsourcepath = "";
                string virtualmachinepath = "";
                vhddestinationpath = "";
                // A missing ConfigurationFile leaves configpath empty for the restore call.
                string duplicateconfigi = readini(backupiniPath, "Config", "ConfigurationFile", "");
                if (duplicateconfigi.Length > 0)
                {
                    configpath = backupfolder + "\\configuration\\";
                    configpath += duplicateconfigi;
                }
                long totaldiskspace = 0;
                vhdsourcepath = backupfolder;
                string pathSysDrive = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                // Required space is the configuration plus disk file sizes in the backup folder,
                // compared first against the system drive.
                totaldiskspace = total_filesize_config(backupfolder);
                totaldiskspace += total_filesize_vhd(backupfolder, false);
                System.IO.DriveInfo rootdrive = new System.IO.DriveInfo(pathSysDrive.Substring(0, 3));
                string availabledrive = "";

                // The system drive is used when it has room; otherwise getdrivefreespace picks a
                // drive or leaves availabledrive empty.
                if (rootdrive.AvailableFreeSpace >= totaldiskspace)
                    availabledrive = pathSysDrive.Substring(0, 3);
                else
                    getdrivefreespace(totaldiskspace, ref availabledrive);


                // With no drive large enough, the method returns false before any folder is
                // created.
                if (availabledrive.Length < 1)
                    return false;
                vhddestinationpath = availabledrive + "Virtual_disk";
                System.IO.Directory.CreateDirectory(vhddestinationpath);
                writetrace("[Added Rollback] 12Directory, vhddestinationpath is " + vhddestinationpath);
                // The lambda captures the variable, so on rollback it deletes the path
                // vhddestinationpath holds at that time.
                rollbackManager.Register("12Directory: " + vhddestinationpath, () =>
                {
                    System.IO.Directory.Delete(vhddestinationpath, true);
                });
                try
                {
                    // Inheritable full control for the Hyper-V Administrators group on the
                    // Virtual_disk root; a failure is only logged.
                    System.IO.DirectoryInfo virmDirInfos = new System.IO.DirectoryInfo(vhddestinationpath);
                    System.Security.AccessControl.DirectorySecurity hyperAdmin = virmDirInfos.GetAccessControl();
                    System.Security.Principal.WindowsIdentity.GetCurrent();
                    System.Security.AccessControl.FileSystemAccessRule rules = new System.Security.AccessControl.FileSystemAccessRule("BUILTIN\\Hyper-V Administrators", System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit |
                        System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                    hyperAdmin.AddAccessRule(rules);
                    virmDirInfos.SetAccessControl(hyperAdmin);
                }
                catch (Exception x)
                {
                    writetrace("error in generatenewidrestore " + x.ToString());
                }
                // Per-run subfolder from the converted VM name plus the tick count, so each
                // restore of the same VM gets its own folder.
                vhddestinationpath = availabledrive + "Virtual_disk" + "\\" + ConvertMachineNameForHyperV(vmname) + "_" + DateTime.Now.Ticks.ToString();
                writetrace("[Added Rollback] 13Directory, vhddestinationpath is " + vhddestinationpath);
                System.IO.Directory.CreateDirectory(vhddestinationpath);
                rollbackManager.Register("13Directory: " + vhddestinationpath, () =>
                {
                    System.IO.Directory.Delete(vhddestinationpath, true);
                });
                //vmname Virtual machine path
                virtualmachinepath = vhddestinationpath;
                string newIDvhdname = "";
                writetrace("power_vmrestore backupfolder" + backupfolder);
                writetrace("power_vmrestore vmid " + vmid);
                writetrace("power_vmrestore configpath" + configpath);
                writetrace("power_vmrestore vhdsourcepath " + vhdsourcepath);
                writetrace("power_vmrestore vhddestinationpath " + vhddestinationpath);
                writetrace("power_vmrestore virtualmachinepath " + virtualmachinepath);
                string newvmid = ""; 
                // newvmid and newIDvhdname come back by reference; newIDvhdname is passed on to
                // the network adapter check below.
                bool sts = power_vmrestore_newid(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath, ref newvmid,ref newIDvhdname);
                // A cancel overrides the restore status: registered actions are rolled back and
                // "cancelled" is written before returning false.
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
                if (sts == false)
                {
                    // Only a failure that Get_netorkadaptererror attributes to a network adapter
                    // leads to the retry through removenetworkadapterandexecute.
                    bool isnetworkadaptererro = Get_netorkadaptererror(backupfolder, vmid, vmname, configpath, vhdsourcepath, vhddestinationpath, virtualmachinepath, ref newIDvhdname);
                    writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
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
                    if (isnetworkadaptererro)
                    {
                        string strnetworkerror = "";
                        // The retry's result becomes the return value unless a cancel follows it.
                        sts = removenetworkadapterandexecute(vhdsourcepath, vhddestinationpath, configpath, virtualmachinepath, ref newvmid, ref strnetworkerror);
                        writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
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
                    }
                }
                // Returns the status of the last attempt, either the first restore or the network
                // adapter retry.
                return sts;
            }
            catch (Exception e)
            {
                writetrace("Error in  generatenewidrestore" + e.ToString());
            }
           return retvalue;
           
        }
        /// <summary>
        /// Overwrites hypvrest.txt in the IBCOMMON folder under get_iblocalpath() with the given
        /// text; the method is static, and write errors are only logged.
        /// </summary>
        public static void writerestoreresult(string content)
        {
            try
            {
                System.IO.File.WriteAllText(get_iblocalpath() +
                      "\\IBCOMMON\\hypvrest.txt", content);
            }
            catch (Exception e)
            {
                writetrace("writerestoreresult" + e.ToString());
            }
        }
        /// <summary>
        /// Removes every VM whose id matches vmid through a PowerShell pipeline; returns true
        /// unless the error stream has records or an exception is thrown, so a vmid that matches no
        /// VM still returns true.
        /// </summary>
        public bool remove_vm_new(string vmid, string vm)
        {
            bool retvalue=true;
            try
            {
                // Single quotes are doubled so the id stays inside the PowerShell single-quoted
                // literal, and a null vmid is treated as an empty string.
                string commandText = "get-vm | Where-Object {$_.vmid -eq '" + (vmid ?? "").Replace("'", "''") + "'} | remove-vm -force";
                writetrace("remove_vm_new: " + commandText);

                // Each call opens its own runspace, which the using block disposes when the call
                // ends.
                using (System.Management.Automation.Runspaces.Runspace thisRunspace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace())
                {
                    thisRunspace.Open();
                    try
                    {
                        System.Management.Automation.RunspaceInvoke scriptInvoker = new System.Management.Automation.RunspaceInvoke(thisRunspace);
                        // The execution policy is set for this runspace only; a failure is logged
                        // and the removal still runs.
                        scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                    }
                    catch (Exception c)
                    {
                        writetrace("Exception in runspace scriptInvoker: " + c.ToString());
                    }
                    {
                        using (System.Management.Automation.PowerShell thisPowerShell = System.Management.Automation.PowerShell.Create())
                        {
                            thisPowerShell.Runspace = thisRunspace;
                            thisPowerShell.AddScript(commandText);
                            // This is how we associated output with our PSDataCollection
                            System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject> output = new
                                System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject>();
                            thisPowerShell.Streams.Error.Clear();
                            thisPowerShell.Streams.Warning.Clear();
                            // The pipeline runs asynchronously with no input, and its results
                            // collect in output; the loop polls once a second until it completes.
                            IAsyncResult async = thisPowerShell.BeginInvoke<System.Management.Automation.PSObject, System.Management.Automation.PSObject>(null, output);
                            writetrace("Waiting for pipeline to finish...");
                            while (async.IsCompleted == false)
                            {
                                Thread.Sleep(1000);
                            }
                            writetrace("Completed pipeline execution");
                            // Only error-stream records count as failure; warnings are cleared
                            // beforehand and never examined.
                            if (thisPowerShell.Streams.Error.Count > 0)
                            {
                                retvalue = false;
                                foreach (System.Management.Automation.ErrorRecord err in thisPowerShell.Streams.Error)
                                {
                                    writetrace("Error in remove_vm_new: " + err.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Error in remove_vm_new: " + e.ToString());
                retvalue = false;
            }
            return retvalue;
        }
        /// <summary>
        /// Returns true only when more than one VM carries the name vm, in which case the VM with
        /// id vmid is renamed and NewName receives the new name, or an empty string if the rename
        /// failed. With one or no match, NewName is left unchanged.
        /// </summary>
        public bool CheckVMWithSameNameExistsandRename(string vmid, string vm, ref string NewName)
        {
            bool flag = false;
            writetrace("Entered CheckVMWithSameNameExistsandRename");

            try
            {
                // Single quotes in the name are doubled so it stays a valid PowerShell string
                // literal; only the Name and Id columns come back.
                string commandText = "Get-VM | Where-Object {$_.VMName -eq'" + (vm ?? "").Replace("'", "''") + "'} | Select-Object Name, Id";
                writetrace("Query:: " + commandText);
                using (System.Management.Automation.Runspaces.Runspace thisRunspace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace())
                {
                    thisRunspace.Open();
                    try
                    {
                        System.Management.Automation.RunspaceInvoke scriptInvoker = new System.Management.Automation.RunspaceInvoke(thisRunspace);
                        scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                    }
                    catch (Exception c)
                    {
                        writetrace("Exception in runspace scriptInvoker " + c.ToString());
                    }
                    {
                        using (System.Management.Automation.PowerShell thisPowerShell = System.Management.Automation.PowerShell.Create())
                        {
                            thisPowerShell.Runspace = thisRunspace;
                            thisPowerShell.AddScript(commandText);

                            // This is how we associated output with our PSDataCollection
                            System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject> output = new
                                System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject>();
                            thisPowerShell.Streams.Error.Clear();
                            thisPowerShell.Streams.Warning.Clear();
                            // Polls the asynchronous query once a second; matching VMs are
                            // collected in output.
                            IAsyncResult async = thisPowerShell.BeginInvoke<System.Management.Automation.PSObject, System.Management.Automation.PSObject>(null, output);
                            writetrace("Waiting for pipeline to finish...");
                            while (async.IsCompleted == false)
                            {
                                Thread.Sleep(1000);
                            }
                            writetrace("completed for pipeline to finish...");
                            // Query errors are logged and leave the flag false.
                            if (thisPowerShell.Streams.Error.Count > 0)
                            {
                                flag = false;
                                foreach (System.Management.Automation.ErrorRecord err in thisPowerShell.Streams.Error)
                                {
                                    writetrace("Error in CheckVMWithSameNameExistsandRename" + err.ToString());
                                }
                            }
                            if (output != null)
                            {
                                writetrace(string.Format("PowerShell Query Output Size:: {0}", output.Count));
                                // If there is more than one VM with the same name, then continue with renaming.
                                if (output.Count > 1)
                                {
                                    // A count of exactly one keeps the flag false and no rename
                                    // happens.
                                    flag = true;
                                    writetrace(" multiple VM with same name found, VM::" + vm + ", renaming the current VM with ID::" + vmid);
                                    // NewName is assigned even when the rename fails, which sets
                                    // it to an empty string.
                                    string newName = NewName = RenameVMtoAvoidNameCollision(vmid, vm);
                                    writetrace(string.Format("Renaming Successful:: {0}, NewVmName::{1}", !string.IsNullOrEmpty(newName), newName));
                                }
                            }
                            else
                            {
                                flag = false;
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the flag keeps whatever value it had
                // when the exception was thrown.
                writetrace("Exception while getting list of VM with name " + vm + ":: Exception: " + e.Message);
            }

            return flag;
        }
        /// <summary>
        /// Renames the VM with id vmid to the old name plus "_" and the current tick count, for
        /// example "web01" becomes "web01_&lt;ticks&gt;". Returns the new name only when the error
        /// stream stays empty, otherwise an empty string.
        /// </summary>
        public string RenameVMtoAvoidNameCollision(string vmid, string vmname)
        {
            bool success = false;
            string corveptr = "'";
            string newVmName = string.Empty;

            writetrace("Entered RenameVMtoAvoidNameCollision");

            try
            {
                //Set unique new VM name by adding timestamp for the sake of uniqueness.
                newVmName = vmname + "_" + DateTime.Now.Ticks.ToString();

                // Both the id and the new name are wrapped in single quotes with inner quotes
                // doubled, so names containing apostrophes stay valid PowerShell literals.
                string commandText = "Rename-VM -VM $(Get-VM | Where-Object {$_.VMId -eq " + corveptr + (vmid ?? "").Replace("'", "''") + corveptr + "}) -NewName " + corveptr + newVmName.Replace("'", "''") + corveptr;
                writetrace("Query:: " + commandText);

                using (System.Management.Automation.Runspaces.Runspace thisRunspace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace())
                {
                    thisRunspace.Open();
                    try
                    {
                        System.Management.Automation.RunspaceInvoke scriptInvoker = new System.Management.Automation.RunspaceInvoke(thisRunspace);
                        scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                    }
                    catch (Exception c)
                    {
                        writetrace("Exception in runspace scriptInvoker " + c.ToString());
                    }
                    {
                        using (System.Management.Automation.PowerShell thisPowerShell = System.Management.Automation.PowerShell.Create())
                        {
                            thisPowerShell.Runspace = thisRunspace;
                            thisPowerShell.AddScript(commandText);
                            // This is how we associated output with our PSDataCollection
                            System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject> output = new
                                System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject>();
                            thisPowerShell.Streams.Error.Clear();
                            thisPowerShell.Streams.Warning.Clear();
                            // Runs the rename asynchronously and polls once a second until it
                            // finishes.
                            IAsyncResult async = thisPowerShell.BeginInvoke<System.Management.Automation.PSObject, System.Management.Automation.PSObject>(null, output);
                            writetrace("Waiting for pipeline to finish...");
                            while (async.IsCompleted == false)
                            {
                                Thread.Sleep(1000);
                            }
                            writetrace("completed for pipeline to finish...");
                            // Success depends only on an empty error stream; an id that matches no
                            // VM makes Rename-VM fail, and that failure lands in the error stream.
                            if (thisPowerShell.Streams.Error.Count > 0)
                            {
                                success = false;
                                foreach (System.Management.Automation.ErrorRecord err in thisPowerShell.Streams.Error)
                                {
                                    writetrace("Error in RenameVMtoAvoidNameCollision" + err.ToString());
                                }
                            }
                            else
                            {
                                success = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Exception while Renaming VM with name " + vmname + ":: Exception: " + e.Message);
            }

            // An exception leaves success false, so the caller gets an empty string.
            return (success ? newVmName : string.Empty);
        }
        /// <summary>
        /// vmid is both input and output: on entry it names the ini section to read, and on success
        /// it is replaced with the Id of the newly created VM. Returns true only when New-VM
        /// produces an output record.
        /// </summary>
        public bool create_vm(string vmName, string backupfolder, ref string vmid)
        {
            string backupconf = backupfolder + "\\Hypervbackup.ini";
            // Defaults are generation 1 and 2147483648 bytes (2 GiB) of startup memory, used when
            // the ini has no value for them.
            int vmGeneration = 1;
            UInt64 memoryStartup = 2147483648;

            //read global and memory startup by looking up Hypervbackup.ini here in target folder.
            try
            {
                // Generation and MemoryStartup are read from the section named by the incoming
                // vmid.
                string strGeneration = readini(backupconf, vmid, "Generation","");
                string strMemoryStartup = readini(backupconf, vmid, "MemoryStartup", "");

                // Values that cannot be parsed throw into the catch, which keeps the default for
                // anything not yet assigned; for example Generation "2" with MemoryStartup "abc"
                // gives generation 2 and 2 GiB.
                if (!string.IsNullOrEmpty(strGeneration))
                    vmGeneration = Convert.ToInt32(strGeneration);

                if (!string.IsNullOrEmpty(strMemoryStartup))
                    memoryStartup = Convert.ToUInt64(strMemoryStartup);
            }
            catch (Exception ex)
            {
                writetrace("Exception while assigning generation or startup memory: " + ex.Message);
            }

            try
            {
                using (System.Management.Automation.Runspaces.Runspace thisRunspace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace())
                {
                    thisRunspace.Open();
                    try
                    {
                        System.Management.Automation.RunspaceInvoke scriptInvoker = new System.Management.Automation.RunspaceInvoke(thisRunspace);
                        // Policy failures are logged and do not stop the creation.
                        scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                    }
                    catch (Exception e)
                    {
                        writetrace("Exception in runspace scriptInvoker: " + e.ToString());
                    }

                    using (System.Management.Automation.PowerShell thisPowerShell = System.Management.Automation.PowerShell.Create())
                    {
                        thisPowerShell.Runspace = thisRunspace;

                        // The command is built with AddCommand and AddParameter rather than a
                        // script string, so vmName needs no quoting.
                        thisPowerShell.
                            AddCommand("New-VM").
                                AddParameter("Name", vmName).
                                AddParameter("Generation", vmGeneration).
                                AddParameter("MemoryStartupBytes", memoryStartup);

                        // This is how we associated output with our PSDataCollection
                        System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject> powershellOutput = new System.Management.Automation.PSDataCollection<System.Management.Automation.PSObject>();
                        thisPowerShell.Streams.Error.Clear();
                        thisPowerShell.Streams.Warning.Clear();
                        // Polls the asynchronous New-VM call every two seconds, writing a trace
                        // line on each wait.
                        var async = thisPowerShell.BeginInvoke<System.Management.Automation.PSObject, System.Management.Automation.PSObject>(null, powershellOutput);
                        writetrace("Waiting for pipeline to finish...");
                        while (async.IsCompleted == false)
                        {
                            writetrace("Waiting for pipeline to finish...");
                            Thread.Sleep(2000);
                        }

                        writetrace("Completed pipeline execution");

                        // Errors are only logged here; the return value depends solely on whether
                        // an output record arrived.
                        if (thisPowerShell.Streams.Error.Count > 0)
                        {
                            foreach (System.Management.Automation.ErrorRecord err in thisPowerShell.Streams.Error)
                            {
                                writetrace("Error in create_vm: " + err.ToString());
                            }
                        }

                        // The first output record supplies the new Id, which is written to vmid
                        // before the method returns true; any further records are ignored.
                        foreach (var record in powershellOutput)
                        {
                            var name = (string)record.Properties["Name"].Value;
                            var id = record.Properties["Id"].Value;
                            vmid = id.ToString();
                            writetrace(string.Format("Successfully created VM: {0}, ID: {1}", name, id));
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Exception in create_vm: " + e.Message);
            }
            // Reached when New-VM produced no output or an exception was thrown; vmid then keeps
            // its incoming value.
            return false;
        }  
    }
}
